/*
 * Editor tool that converts MDX models and BLP textures into Unity assets, opened from the Window
 * menu. OnGUI draws four path fields and two buttons. The BLP path decodes the first mipmap into a
 * Texture2D and stores it as an asset. The three MDX methods all take submeshes from
 * GetMdxAsSubmeshes, merge them with CombineMeshes and apply GetMatrix to every part. They differ
 * only in what they save: nothing, a mesh asset holding the parts as sub-assets, or a prefab plus
 * a mesh asset.
 */
using UnityEngine;
using System.Linq;
using System.IO;
using UnityEditor;
using CrystalMpq.DataFormats;

using Model = xgm.guru.w3_to_unity.Model;

public partial class TestWindow : EditorWindow {
	public string pathForMdx = string.Empty;
	public string pathForSave = string.Empty;
	public string pathForBlp = string.Empty;
	public string pathForSaveBlp = string.Empty;

	[MenuItem("Window/Test Mdx")]
	public static void Open() {
		GetWindow<TestWindow>(true, "mdx test window", true);
	}

	public void OnGUI() {
		pathForMdx = EditorGUILayout.TextField("Path for mdx", pathForMdx);
		pathForSave = EditorGUILayout.TextField("Path for save", pathForSave);
		// Each Save button uses only the pair of fields drawn just above it. Before exporting, the
		// first button logs the type of every asset stored at a fixed FBX path.
		if (GUILayout.Button("Save")) {
			var result = AssetDatabase.LoadAllAssetsAtPath("Assets/ocean_plane.fbx");
			foreach (var x in result) {
				Debug.Log(x.GetType());
			}
			SaveMdxAsGameObject(pathForMdx, pathForSave);
		}
		pathForBlp = EditorGUILayout.TextField("Path for blp", pathForBlp);
		pathForSaveBlp = EditorGUILayout.TextField("Path for save", pathForSaveBlp);
		if (GUILayout.Button("Save")) {
			SaveBlpAsPng(pathForBlp, pathForSaveBlp);
		}
	}

	private void SaveBlpAsPng(string pathForBlp, string pathForPng) {
		using (var stream = new FileStream(pathForBlp, FileMode.Open)) {
			var texture = new BlpTexture(stream, true);
			var texture2d = new Texture2D(texture.Width, texture.Height, TextureFormat.ARGB32, true);
			var bytes = texture.FirstMipmap.ToArray();
			// The pixel count is the byte length divided by four. For example, 16384 bytes give
			// 4096 Color32 values, each built from bytes 1, 2, 3 and 0 so that alpha moves from
			// first to last.
			Debug.Log(bytes.Length);
			// The first mipmap holds A, R, G, B bytes per pixel.
			texture2d.SetPixels32(Enumerable.Range(0, bytes.Length / 4).Select(i => new Color32(bytes[i * 4 + 1], bytes[i * 4 + 2], bytes[i * 4 + 3], bytes[i * 4])).ToArray());
			texture2d.Apply();
			// The pixels already live in texture2d, so the BLP reader can be disposed before the
			// asset is written.
			texture.Dispose();
			AssetDatabase.CreateAsset(texture2d, pathForPng);
		}
	}

	public static Mesh SaveMdxAsMesh(string pathForMdx, string pathForMesh) {
		var mesh = new Mesh();
		var submeshes = GetMdxAsSubmeshes(pathForMdx);
		// Passing false keeps each part as its own submesh, and passing true applies each
		// transform, so the mesh ends up with one submesh per part.
		mesh.CombineMeshes(
			submeshes.Select(x => new CombineInstance {
				mesh = x,
				transform = GetMatrix()
			}).ToArray(), false, true);
		AssetDatabase.CreateAsset(mesh, pathForMesh);
		// AddObjectToAsset needs the main asset to exist first; the parts are then stored inside
		// the same file.
		foreach (var x in submeshes) {
			AssetDatabase.AddObjectToAsset(x, mesh);
		}
		return mesh;
	}

	public static GameObject SaveMdxAsGameObject(string pathForMdx, string pathForMesh) {
		var go = new GameObject(Path.GetFileNameWithoutExtension(pathForMesh));
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		// The prefab is written to disk and then reloaded, so the edits below change the prefab
		// asset rather than the scene object.
		PrefabUtility.CreatePrefab(pathForMesh + ".prefab", go);
		
		var placeholder = AssetDatabase.LoadAssetAtPath(pathForMesh + ".prefab", typeof(GameObject)) as GameObject;
		var filter = placeholder.GetComponent<MeshFilter>();
		filter.sharedMesh = new Mesh();
		var submeshes = GetMdxAsSubmeshes(pathForMdx);
		filter.sharedMesh.CombineMeshes(
			submeshes.Select(x => new CombineInstance {
				mesh = x,
				transform = GetMatrix()
			}).ToArray(), false, true);
		var renderer = placeholder.GetComponent<MeshRenderer>();
		// The array is sized to match one submesh per part, and its entries start out null.
		renderer.sharedMaterials = new Material[submeshes.Length];

		filter.sharedMesh.name = Path.GetFileNameWithoutExtension(pathForMesh);
		// The combined mesh is saved as its own asset so the prefab can reference it. For example,
		// "Assets/footman" gives footman.prefab, footman.asset and a mesh named "footman".
		AssetDatabase.CreateAsset(filter.sharedMesh, pathForMesh + ".asset");

		// The scene object served only as a template for the prefab.
		DestroyImmediate(go);
		return placeholder;
	}

	public static Mesh GetMdxAsMesh(string pathForMdx) {
		var mesh = new Mesh();
		var submeshes = GetMdxAsSubmeshes(pathForMdx);
		mesh.CombineMeshes(
			submeshes.Select(x => new CombineInstance {
				mesh = x,
				transform = GetMatrix()
			}).ToArray(), false, true);
		return mesh;
	}

	private static Matrix4x4 GetMatrix() {
		var matrix = new Matrix4x4();
		// This rotates by -90 degrees about X with no translation or scaling, so a vertex at (0,
		// 0, 1) lands at (0, 1, 0).
		matrix.SetTRS(Vector3.zero, Quaternion.Euler(-90f, 0f, 0f), Vector3.one);
		return matrix;
	}
}
