/*
 * Builds small MDX files in memory, reads them into a CModel through CMdx, and checks both the
 * reader's object graph and the meshes TestWindow builds from a file under Assets. Each triangle
 * gets its own depth and material, so every geoset, its order and its texture can be told apart in
 * the results.
 */
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;
using xgm.guru.w3_to_unity.Model;
using xgm.guru.w3_to_unity.ModelFormats;
using Xunit;

/// <summary>The MDX reader and TestWindow's MDX to mesh calls.</summary>
public class MdxTests : ProjectTest {
	/// <summary>
	/// The fixed name test.mdx goes in with the stream; the rejection test expects that name in the
	/// error message.
	/// </summary>
	static CModel Load(byte[] bytes) {
		var model = new CModel();
		new CMdx().Load("test.mdx", new MemoryStream(bytes), model);
		return model;
	}

	[Fact]
	public void MdxToMeshCallsGiveOneMeshPerGeoset() {
		File.WriteAllBytes("Assets/m.mdx", Files.Mdx(new[] { "a.blp", "b.blp" }, Files.Triangle(3, 1), Files.Triangle(4, 0)));
		var submeshes = TestWindow.GetMdxAsSubmeshes("Assets/m.mdx");
		Assert.Equal(2, submeshes.Length);
		// Triangle(4, 0) is the second geoset, so submesh 1 keeps its raw positions, the (0, 0, 1)
		// normals the writer emits, UVs copied from x and y, and indices that restart at 0.
		Assert.Equal(new[] { new Vector3(0, 0, 4), new Vector3(1, 0, 4), new Vector3(0, 2, 4) }, submeshes[1].vertices);
		Assert.All(submeshes[1].normals, x => Assert.Equal(new Vector3(0, 0, 1), x));
		Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 2) }, submeshes[1].uv);
		Assert.Equal(new[] { 0, 1, 2 }, submeshes[1].triangles);

		var mesh = TestWindow.GetMdxAsMesh("Assets/m.mdx");
		Assert.Equal(2, mesh.subMeshCount);
		Assert.Equal(mesh.vertices, TestWindow.MdxToMesh("Assets/m.mdx").vertices);
		// The first vertex (0, 0, 3) turned -90 degrees about X becomes (0, 3, 0), so y is 3.
		Assert.Equal(3f, mesh.vertices[0].y, 4); // rotated, not collapsed by a zero matrix

		var saved = TestWindow.SaveMdxAsMesh("Assets/m.mdx", "Assets/m.asset");
		var assets = AssetDatabase.LoadAllAssetsAtPath("Assets/m.asset");
		Assert.Same(saved, assets[0]);
		// The saved mesh is the first of the three meshes stored at the path, and holds both
		// triangles: 2 × 3 = 6 vertices.
		Assert.Equal(3, assets.OfType<Mesh>().Count());
		Assert.Equal(6, saved.vertices.Length);
	}

	[Fact]
	public void ReaderSkipsUnreadChunksAndResolvesReferences() {
		var model = Load(Files.Mdx(new[] { "a.blp", "b.blp" }, Files.Triangle(0, 1), Files.Triangle(1, 0),
			new Files.Geoset { positions = new Vector3[4], triangles = new[] { 3, 2, 1, 0, 1, 2 }, material = 1 }));

		Assert.Equal(new[] { "a.blp", "b.blp" }, model.Textures.Select(x => x.FileName));
		Assert.Equal(new[] { 0, 1, 2 }, model.Geosets.Select(x => x.ObjectId));
		// Geoset materials 1, 0, 1 each pick the material whose one layer names the texture of the
		// same index, giving b, a, b; geosets 0 and 2 resolve to one shared material object.
		Assert.Equal(new[] { "b.blp", "a.blp", "b.blp" }, model.Geosets.Select(x => x.Material.Object.Layers[0].Texture.Object.FileName));
		Assert.Same(model.Geosets[0].Material.Object, model.Geosets[2].Material.Object);

		var geoset = model.Geosets[2];
		Assert.Equal(2, geoset.Faces.Count);
		Assert.Equal(new[] { 3, 2, 1, 0, 1, 2 }, geoset.Faces.SelectMany(f => new[] { f.Vertex1, f.Vertex2, f.Vertex3 }).Select(v => v.ObjectId));
		Assert.Same(geoset.Vertices[3], geoset.Faces[0].Vertex1);
	}

	[Fact]
	public void ReaderRejectsAStreamThatIsNotMdx() {
		var error = Assert.ThrowsAny<System.Exception>(() => Load(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }));
		Assert.Contains("test.mdx", error.Message);
	}
}
