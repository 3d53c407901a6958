using UnityEngine;
using UnityEditor;
using System.IO;
using welvoza.guru.w3_to_unity.Model;
using welvoza.guru.w3_to_unity.ModelFormats;
using System.Collections.Generic;
using System.Linq;

public class TestWindow : EditorWindow
{
    string pathForMdx = "";
    string pathForSave = "";

    public static void Open()
    {
        GetWindow<TestWindow>(true, "mdx test window", true);
    }

    public void OnGUI()
    {
        pathForMdx = EditorGUILayout.TextField("Path for mdx", pathForMdx);
        pathForSave = EditorGUILayout.TextField("Path for save", pathForSave);

        if (GUILayout.Button("Save"))
        {
            var mesh = MdxToMesh(pathForMdx);
            AssetDatabase.CreateAsset(mesh, pathForSave);
        }
    }

    public static Mesh MdxToMesh(string path)
    {
        var mesh = new Mesh();
        var mdx = new CMdx();
        var model = new CModel();
        // The stream closes right after loading; the geosets are read from model afterwards.
        using (var st = new FileStream(path, FileMode.Open))
            mdx.Load("wall", st, model);

        var cis = new List<CombineInstance>();
        foreach (var g in model.Geosets)
        {
            var ci = new CombineInstance();

            var m = new Mesh();
            var imgName = g.Material.Object.Layers[0].Texture.Object.FileName;
            Debug.Log(imgName);
            // Positions, normals and UVs come from the same vertex list, so the three arrays match
            // in length and order.
            m.vertices = g.Vertices.Select(x => x.Position).ToArray();
            m.normals = g.Vertices.Select(x => x.Normal).ToArray();
            m.uv = g.Vertices.Select(x => x.TexturePosition).ToArray();

            var faceIndices = new List<int>();
            foreach (var f in g.Faces)
            {
                // The ObjectId values serve as indices into this geoset's vertex array, three per
                // triangle.
                faceIndices.Add(f.Vertex1.ObjectId);
                faceIndices.Add(f.Vertex2.ObjectId);
                faceIndices.Add(f.Vertex3.ObjectId);
            }
            // Assigned after the vertices because Unity rejects triangle indices that fall outside
            // the current vertex array.
            m.triangles = faceIndices.ToArray();

            ci.mesh = m;
            ci.subMeshIndex = g.ObjectId;
            cis.Add(ci);
        }

        // Passing false keeps each geoset as its own submesh instead of merging them into one.
        mesh.CombineMeshes(cis.ToArray(), false);
        return mesh;
    }
}
