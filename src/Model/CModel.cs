using System.Collections.Generic;
using UnityEngine;

namespace xgm.guru.w3_to_unity.Model
{
    /// <summary>
    /// A Warcraft III model as read by ModelFormats.CMdx.
    /// </summary>
    public class CModel
    {
        public List<CTexture> Textures = new List<CTexture>();
        public List<CGeoset> Geosets = new List<CGeoset>();
    }

    /// <summary>
    /// A reference to another object of the model, resolved once the whole file is read.
    /// </summary>
    public class CObjectReference<T>
    {
        public T Object;
    }

    public class CTexture
    {
        /// <summary>
        /// Empty for a team-colour texture.
        /// </summary>
        public string FileName;
    }

    public class CMaterial
    {
        public List<CMaterialLayer> Layers = new List<CMaterialLayer>();
    }

    public class CMaterialLayer
    {
        public CObjectReference<CTexture> Texture = new CObjectReference<CTexture>();
    }

    public class CGeoset
    {
        /// <summary>
        /// The geoset's index in the model.
        /// </summary>
        public int ObjectId;
        public List<CGeosetVertex> Vertices = new List<CGeosetVertex>();
        public List<CGeosetFace> Faces = new List<CGeosetFace>();
        public CObjectReference<CMaterial> Material = new CObjectReference<CMaterial>();
    }

    public class CGeosetVertex
    {
        /// <summary>
        /// The vertex's index in its geoset.
        /// </summary>
        public int ObjectId;
        public Vector3 Position;
        public Vector3 Normal;
        /// <summary>
        /// From the first UV set.
        /// </summary>
        public Vector2 TexturePosition;
    }

    public class CGeosetFace
    {
        public CGeosetVertex Vertex1;
        public CGeosetVertex Vertex2;
        public CGeosetVertex Vertex3;
    }
}
