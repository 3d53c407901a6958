/*
 * Loads an MDX model file and turns each geoset into its own Unity Mesh with positions, normals,
 * UVs and triangles, and MdxToMesh forwards to the single-mesh loader.
 */
using UnityEngine;
using UnityEditor;
using System.IO;
using xgm.guru.w3_to_unity.Model;
using xgm.guru.w3_to_unity.ModelFormats;
using System.Collections.Generic;
using System.Linq;

public partial class TestWindow : EditorWindow
{
    /// <summary>
    /// The older name of GetMdxAsMesh.
    /// </summary>
    public static Mesh MdxToMesh(string path)
    {
        return GetMdxAsMesh(path);
    }

    /// <summary>
    /// One mesh per geoset, in the model's order.
    /// </summary>
    public static Mesh[] GetMdxAsSubmeshes(string path)
    {
        var mdx = new CMdx();
        var model = new CModel();
        using (var st = new FileStream(path, FileMode.Open))
            mdx.Load("wall", st, model);

        var meshes = new Mesh[model.Geosets.Count];
        foreach (var g in model.Geosets)
        {
            var m = new Mesh();
            // Needs the geoset's material to have at least one layer with a texture; the name is
            // only logged.
            var imgName = g.Material.Object.Layers[0].Texture.Object.FileName;
            Debug.Log(imgName);
            m.vertices = g.Vertices.Select(x => x.Position).ToArray();
            m.normals = g.Vertices.Select(x => x.Normal).ToArray();
            m.uv = g.Vertices.Select(x => x.TexturePosition).ToArray();

            var faceIndices = new List<int>();
            foreach (var f in g.Faces)
            {
                // Each vertex's ObjectId serves as a triangle index, so it must equal that
                // vertex's position in g.Vertices.
                faceIndices.Add(f.Vertex1.ObjectId);
                faceIndices.Add(f.Vertex2.ObjectId);
                faceIndices.Add(f.Vertex3.ObjectId);
            }
            m.triangles = faceIndices.ToArray();

            // The slot comes from the geoset's ObjectId, not loop order, so any ObjectId outside 0
            // to Count-1 throws.
            meshes[g.ObjectId] = m;
        }
        return meshes;
    }
}
