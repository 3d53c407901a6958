using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEditor;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in keeps static state (Event.current, GUI.skin, assets) and asset paths follow the
// current directory, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs in its own temporary Unity project folder, with standard output captured.
/// </summary>
public abstract class ProjectTest : IDisposable {
	readonly string oldDirectory = Directory.GetCurrentDirectory();
	readonly TextWriter oldOut = Console.Out;
	protected readonly string folder = Path.Combine(Path.GetTempPath(), "w3test-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter output = new StringWriter();

	protected ProjectTest() {
		Directory.CreateDirectory(Path.Combine(folder, "Assets"));
		Directory.SetCurrentDirectory(folder);
		Console.SetOut(output);
		GUIUtility.keyboardControl = 0;
	}

	public void Dispose() {
		Console.SetOut(oldOut);
		Directory.SetCurrentDirectory(oldDirectory);
		if (EditorWindow.focusedWindow != null)
			Object.DestroyImmediate(EditorWindow.focusedWindow);
		Directory.Delete(folder, true);
	}

	/// <summary>Calls the [MenuItem] method with this path, as Unity does, and gives the focused window.</summary>
	protected static EditorWindow Menu(string path) {
		var method = typeof(OptionGui).Assembly.GetTypes()
			.SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			.Single(m => m.GetCustomAttributes<MenuItem>().Any(a => a.menuItem == path));
		method.Invoke(null, null);
		return EditorWindow.focusedWindow;
	}

	/// <summary>Layout then Repaint; gives the lines drawn.</summary>
	protected string[] Draw(EditorWindow window) {
		output.GetStringBuilder().Clear();
		window.SendEvent(new Event { type = EventType.Layout });
		window.SendEvent(new Event { type = EventType.Repaint });
		return Lines();
	}

	/// <summary>One GUI pass of the test's code in a window; gives the lines written.</summary>
	protected string[] Pass(Event e, Action gui) {
		var host = ScriptableObject.CreateInstance<GuiHost>();
		host.gui = gui;
		output.GetStringBuilder().Clear();
		host.SendEvent(e);
		return Lines();
	}

	protected string[] Pass(EventType type, Action gui) {
		return Pass(new Event { type = type }, gui);
	}

	string[] Lines() {
		return output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(x => x.TrimEnd('\r')).ToArray();
	}

	protected static void Click(EditorWindow window, float x, float y) {
		window.SendEvent(new Event { type = EventType.MouseDown, mousePosition = new Vector2(x, y) });
	}

	protected static void Key(EditorWindow window, KeyCode key) {
		window.SendEvent(new Event { type = EventType.KeyDown, keyCode = key });
	}

	protected static void Type(EditorWindow window, string text) {
		foreach (var c in text)
			window.SendEvent(new Event { type = EventType.KeyDown, character = c });
	}
}

/// <summary>A window whose OnGUI runs the test's code, for the library's passes.</summary>
public class GuiHost : EditorWindow {
	public Action gui;
	void OnGUI() { gui(); }
}

/// <summary>Writes the files the tests read: MDX models, BLP textures, PNG headers.</summary>
public static class Files {
	public class Geoset {
		public Vector3[] positions;
		public int[] triangles;
		public int material;
	}

	/// <summary>
	/// A version 800 MDX: one material a texture, each with one layer; an unread SEQS chunk whose
	/// bytes look like tags comes before them, so it must be skipped by its size.
	/// </summary>
	public static byte[] Mdx(string[] textures, params Geoset[] geosets) {
		var file = new MemoryStream();
		var w = new BinaryWriter(file);
		w.Write(Encoding.ASCII.GetBytes("MDLX"));
		Chunk(w, "VERS", x => x.Write(800));
		Chunk(w, "SEQS", x => x.Write(Encoding.ASCII.GetBytes("GEOSTEXSMTLS")));
		Chunk(w, "TEXS", x => {
			foreach (var t in textures) {
				x.Write(0);
				x.Write(Encoding.ASCII.GetBytes(t.PadRight(260, '\0')));
				x.Write(0);
			}
		});
		Chunk(w, "MTLS", x => {
			for (var i = 0; i < textures.Length; i++) {
				x.Write(20 + 28 + 8); // material: size, priority, flags, LAYS, count; a layer with a KMTA track
				x.Write(0); x.Write(0);
				x.Write(Encoding.ASCII.GetBytes("LAYS")); x.Write(1);
				x.Write(28 + 8); x.Write(0); x.Write(0); x.Write(i); x.Write(-1); x.Write(0); x.Write(1f);
				x.Write(Encoding.ASCII.GetBytes("KMTA")); x.Write(0);
			}
		});
		Chunk(w, "GEOS", x => {
			foreach (var g in geosets) {
				var body = new MemoryStream();
				var b = new BinaryWriter(body);
				Section(b, "VRTX", g.positions, p => { b.Write(p.x); b.Write(p.y); b.Write(p.z); });
				Section(b, "NRMS", g.positions, p => { b.Write(0f); b.Write(0f); b.Write(1f); });
				Section(b, "PTYP", new[] { 4 }, b.Write);
				Section(b, "PCNT", new[] { g.triangles.Length }, b.Write);
				Section(b, "PVTX", g.triangles, t => b.Write((ushort)t));
				Section(b, "GNDX", g.positions, p => b.Write((byte)0));
				Section(b, "MTGC", new[] { 1 }, b.Write);
				Section(b, "MATS", new[] { 0 }, b.Write);
				b.Write(g.material); b.Write(0); b.Write(0);
				b.Write(new byte[28]);
				b.Write(2); b.Write(new byte[56]); // two sequence extents
				b.Write(Encoding.ASCII.GetBytes("UVAS")); b.Write(1);
				Section(b, "UVBS", g.positions, p => { b.Write(p.x); b.Write(p.y); });
				x.Write((int)body.Length + 4);
				x.Write(body.ToArray());
			}
		});
		return file.ToArray();
	}

	static void Chunk(BinaryWriter w, string tag, Action<BinaryWriter> write) {
		var body = new MemoryStream();
		write(new BinaryWriter(body));
		w.Write(Encoding.ASCII.GetBytes(tag));
		w.Write((int)body.Length);
		w.Write(body.ToArray());
	}

	static void Section<T>(BinaryWriter w, string tag, IList<T> items, Action<T> write) {
		w.Write(Encoding.ASCII.GetBytes(tag));
		w.Write(items.Count);
		foreach (var item in items) write(item);
	}

	public static Geoset Triangle(float z, int material) {
		return new Geoset { positions = new[] { new Vector3(0, 0, z), new Vector3(1, 0, z), new Vector3(0, 2, z) }, triangles = new[] { 0, 1, 2 }, material = material };
	}

	/// <summary>A BLP1 file; palette content when jpegHeader is null, else JPEG content.</summary>
	public static byte[] Blp(int width, int height, int alphaBits, byte[] palette, byte[] jpegHeader, byte[] mipmap) {
		var file = new MemoryStream();
		var w = new BinaryWriter(file);
		w.Write(Encoding.ASCII.GetBytes("BLP1"));
		w.Write(jpegHeader == null ? 1 : 0); w.Write(alphaBits); w.Write(width); w.Write(height); w.Write(4); w.Write(1);
		var offset = 156 + (jpegHeader == null ? 1024 : 4 + jpegHeader.Length);
		w.Write(offset); w.Write(new byte[60]);
		w.Write(mipmap.Length); w.Write(new byte[60]);
		if (jpegHeader == null) {
			w.Write(palette); w.Write(new byte[1024 - palette.Length]);
		} else {
			w.Write(jpegHeader.Length); w.Write(jpegHeader);
		}
		w.Write(mipmap);
		return file.ToArray();
	}

	/// <summary>The start of a PNG file: signature and IHDR with the size.</summary>
	public static byte[] PngHeader(int width, int height) {
		var bytes = new byte[33];
		new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(bytes, 0);
		BitConverter.GetBytes(width).Reverse().ToArray().CopyTo(bytes, 16);
		BitConverter.GetBytes(height).Reverse().ToArray().CopyTo(bytes, 20);
		return bytes;
	}
}
