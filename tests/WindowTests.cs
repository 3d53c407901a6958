/*
 * Opens each editor window through its menu item inside a temporary project, feeds it layout,
 * repaint, mouse and key events, and checks the drawn lines, each giving a style name, quoted text
 * and on or off state, along with the files and assets it saves. Clicks use fixed coordinates, so
 * they depend on each window's layout: a header moves up when a section above it folds.
 */
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;
using Xunit;

/// <summary>The windows, opened through their menu items and driven through SendEvent.</summary>
public class WindowTests : ProjectTest {
	[Fact]
	public void W3ImporterShowsTheModelAndFoldsSections() {
		File.WriteAllBytes("Assets/PhoenixSwordsman.mdx",
			Files.Mdx(new[] { "Textures\\a.blp", "Textures\\b.blp" }, Files.Triangle(0, 0), Files.Triangle(1, 1), Files.Triangle(2, 0)));
		var window = Menu("Window/W3Importer");
		var lines = Draw(window);
		Assert.Contains(lines, x => x.Contains("[PreButton] \"PhoenixSwordsman.mdx\""));
		Assert.Contains(lines, x => x.Contains("[HelpBox] \"Textures\\a.blp\""));
		Assert.Contains(lines, x => x.Contains("[HelpBox] \"Textures\\b.blp\""));
		Assert.Contains(lines, x => x.Contains("имеют 3 ссылок"));
		Assert.Equal(2, lines.Count(x => x.Contains("[Radio]")));
		Assert.Contains(lines, x => x.Contains("[minibutton] \"...\""));
		Assert.Contains(lines, x => x.Contains("[toggle]") && x.EndsWith(" off"));
		Assert.Contains(lines, x => x.Contains("[button] \"OK\""));
		Assert.Contains(lines, x => x.Contains("[button] \"Отмена\""));

		Click(window, 10, 20); // the Paths header
		lines = Draw(window);
		// Folding Paths hides its rows, including the Warcraft 3 path field, and leaves Textures
		// open.
		Assert.Contains(lines, x => x.Contains("[IN Title] \"Paths\" off"));
		Assert.DoesNotContain(lines, x => x.Contains("Warcraft 3 path"));
		Assert.Contains(lines, x => x.Contains("[IN Title] \"Textures\" on"));

		Click(window, 10, 38); // the Textures header, moved up
		lines = Draw(window);
		Assert.DoesNotContain(lines, x => x.Contains("[HelpBox]"));
	}

	/// <summary>
	/// Focuses the text field at height y by clicking at x 300, then sends each character as its
	/// own KeyDown event.
	/// </summary>
	void TypeInto(EditorWindow window, float y, string text) {
		Click(window, 300, y);
		Type(window, text);
	}

	[Fact]
	public void TestMdxSavesThePrefabAndCombinedMesh() {
		File.WriteAllBytes("Assets/model.mdx", Files.Mdx(new[] { "a.blp", "b.blp" }, Files.Triangle(3, 0), Files.Triangle(4, 1)));
		var window = Menu("Window/Test Mdx");
		TypeInto(window, 0, "Assets/model.mdx");
		TypeInto(window, 18, "Assets/saved");
		// A layout and repaint pass runs after typing and before the click at y 36 that saves.
		Draw(window);
		Click(window, 10, 36);

		Assert.True(File.Exists("Assets/saved.prefab"));
		Assert.True(File.Exists("Assets/saved.asset"));
		var prefab = (GameObject)AssetDatabase.LoadAssetAtPath("Assets/saved.prefab", typeof(GameObject));
		var mesh = prefab.GetComponent<MeshFilter>().sharedMesh;
		Assert.Same(mesh, AssetDatabase.LoadAssetAtPath("Assets/saved.asset", typeof(Mesh)));
		// The mesh takes its name from the last part of the save path, and the renderer gets one
		// empty material slot per submesh.
		Assert.Equal("saved", mesh.name);
		Assert.Equal(new Material[2], prefab.GetComponent<MeshRenderer>().sharedMaterials);
		Assert.Equal(2, mesh.subMeshCount);
		// Submesh 1 indices are offset by the three vertices of the first geoset, so 0, 1, 2
		// become 3, 4, 5.
		Assert.Equal(new[] { 3, 4, 5 }, mesh.GetTriangles(1));
		// -90 degrees about X: (x, y, z) becomes (x, z, -y).
		var expected = new[] { new Vector3(0, 3, 0), new Vector3(1, 3, 0), new Vector3(0, 3, -2) };
		for (var i = 0; i < 3; i++) {
			Assert.Equal(expected[i].x, mesh.vertices[i].x, 4);
			Assert.Equal(expected[i].y, mesh.vertices[i].y, 4);
			Assert.Equal(expected[i].z, mesh.vertices[i].z, 4);
		}
		// The written normal (0, 0, 1) turns into (0, 1, 0) under the same rotation.
		Assert.Equal(1f, mesh.normals[0].y, 4);
	}

	[Fact]
	public void TestMdxSavesTheBlpAsTexture() {
		File.WriteAllBytes("Assets/t.blp", Files.Blp(2, 3, 0, new byte[] { 10, 20, 30, 0 }, null, new byte[6]));
		var window = Menu("Window/Test Mdx");
		TypeInto(window, 54, "Assets/t.blp");
		TypeInto(window, 72, "Assets/t.asset");
		Draw(window);
		// Output is cleared after drawing, so only what the save click prints is compared.
		output.GetStringBuilder().Clear();
		Click(window, 10, 90);

		Assert.Equal("24", output.ToString().Trim());
		var texture = (Texture2D)AssetDatabase.LoadAssetAtPath("Assets/t.asset", typeof(Texture2D));
		Assert.Equal(2, texture.width);
		Assert.Equal(3, texture.height);
		Assert.Contains("size 2x3", File.ReadAllText("Assets/t.asset"));
		// All six pixels use palette index 0 from the zero mipmap; its bytes 10, 20, 30 come out
		// reversed as RGBA(30, 20, 10, 255), with alpha 255 although the fourth palette byte is 0.
		Assert.Contains("pixels: " + string.Join(" ", Enumerable.Repeat("RGBA(30, 20, 10, 255)", 6)), File.ReadAllText("Assets/t.asset"));
	}

	static string Selected(string[] lines) {
		// Gives the text between the first pair of quotes on the one list element drawn in its on
		// state.
		return lines.Single(x => x.Contains("[OL Elem]") && x.EndsWith(" on")).Split('"')[1];
	}

	[Fact]
	public void GUISkinViewerListsFindsSelectsAndCopies() {
		var window = Menu("Window/Supporting/GUISkin Viewer");
		Assert.DoesNotContain(Draw(window), x => x.Contains("[OL Elem]"));
		Click(window, 10, 40); // Pick Unity editor skin
		var lines = Draw(window);
		// Picking the editor skin lists 9 styles and selects the first, minibutton, whose eight
		// state names are drawn in its own style.
		Assert.Equal(9, lines.Count(x => x.Contains("[OL Elem]")));
		Assert.Equal("minibutton", Selected(lines));
		foreach (var state in new[] { "normal", "hover", "active", "focused", "onNormal", "onHover", "onActive", "onFocused" })
			Assert.Contains(lines, x => x.Contains("[minibutton] \"" + state + "\""));
		Assert.Contains(lines, x => x.Contains("\"<b>name</b>: minibutton\""));
		Assert.Contains(lines, x => x.Contains("\"<b>fontStyle</b>: Normal\""));

		Key(window, KeyCode.DownArrow);
		// DownArrow moved the selection to PreButton, which the copy button puts on the system
		// clipboard.
		Click(window, 110, 220); // copy
		Assert.Equal("PreButton", EditorGUIUtility.systemCopyBuffer);

		Click(window, 150, 5); // Find
		Type(window, "BAR");
		lines = Draw(window);
		// BAR matches without regard to case, and the second match is selected, the same position
		// PreButton held before.
		Assert.Equal(new[] { "ProgressBarBack", "TL LogicBar parentgrey" }, lines.Where(x => x.Contains("[OL Elem]")).Select(x => x.Split('"')[1]));
		Assert.Equal("TL LogicBar parentgrey", Selected(lines));
		// Arrow keys stay inside the list: DownArrow at the last item and a second UpArrow at the
		// first change nothing.
		Key(window, KeyCode.DownArrow);
		Assert.Equal("TL LogicBar parentgrey", Selected(Draw(window)));
		Key(window, KeyCode.UpArrow);
		Key(window, KeyCode.UpArrow);
		Assert.Equal("ProgressBarBack", Selected(Draw(window)));

		Type(window, "zz");
		Key(window, KeyCode.DownArrow);
		lines = Draw(window);
		Assert.DoesNotContain(lines, x => x.Contains("[OL Elem]"));
		// With no match left, DownArrow leaves index at 0.
		Assert.Equal(0, ((GUISkinViewer)window).index);
	}

	[Fact]
	public void CssGUIIconsLoadFromTheIconsFolder() {
		Directory.CreateDirectory("Assets/cssGUI/Icons");
		foreach (var name in new[] { "Save", "Copy", "Cut", "Paste", "File", "File_add", "File_edit", "File_delete", "Folder", "Search", "Tools" })
			File.WriteAllBytes("Assets/cssGUI/Icons/" + name + ".png", Files.PngHeader(16, 16));
		// Reads every public static field of cssGUIIcons by reflection; each must be a Texture2D
		// whose width, 16, comes from the PNG header written above.
		var icons = typeof(cssGUIIcons).GetFields().Select(x => x.GetValue(null)).ToArray();
		Assert.Equal(11, icons.Length);
		Assert.All(icons, x => Assert.Equal(16, Assert.IsType<Texture2D>(x).width));
	}
}
