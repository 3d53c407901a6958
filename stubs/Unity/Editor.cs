// Stand-in for the Unity editor: the UnityEditor windows, editor controls, menus, skins and the
// asset database that src/ calls, and UnityEngine.Events. Not Unity itself: assets are kept in
// memory by path and written as plain-text files under the current directory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { listeners.ForEach(x => x()); }
	}
}

namespace UnityEditor.AnimatedValues {
	/// <summary>No animation here: faded follows target at once.</summary>
	public class AnimBool {
		bool value;
		public UnityEvent valueChanged = new UnityEvent();
		public AnimBool(bool value) { this.value = value; }
		public bool target {
			get { return value; }
			set {
				if (this.value == value) return;
				this.value = value;
				valueChanged.Invoke();
			}
		}
		public float faded { get { return value ? 1f : 0f; } }
	}
}

namespace UnityEditor {
	public enum EditorSkin { Game, Inspector, Scene }

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class MenuItem : Attribute {
		public string menuItem;
		public MenuItem(string itemName) { menuItem = itemName; }
	}

	public class EditorWindow : ScriptableObject {
		static readonly List<EditorWindow> windows = new List<EditorWindow>();
		public static EditorWindow focusedWindow { get; private set; }
		public Rect position { get; set; } = new Rect(0, 0, 600, 400);

		public static T GetWindow<T>(bool utility, string title, bool focus) where T : EditorWindow {
			return (T)GetWindow(typeof(T), utility, title, focus);
		}

		/// <summary>The open window of that type, or a new one; either becomes the focused window.</summary>
		public static EditorWindow GetWindow(Type t, bool utility, string title, bool focus) {
			var window = windows.FirstOrDefault(x => x != null && x.GetType() == t);
			if (window == null) {
				window = (EditorWindow)CreateInstance(t);
				window.name = title;
				windows.Add(window);
			}
			// An open window becomes focused here even when focus is false, unlike Unity, which
			// then leaves the focus where it is.
			return focusedWindow = window;
		}

		/// <summary>
		/// Does nothing in this stub, unlike Unity, where it queues a repaint of the window.
		/// </summary>
		public void Repaint() { }

		/// <summary>The host's entry: copies the event into Event.current and runs one GUI pass of OnGUI.</summary>
		public bool SendEvent(Event e) {
			Event.current.CopyFrom(e);
			GUIUtility.BeginPass(position);
			GetType().GetMethod("OnGUI", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
			// Always true here, whereas Unity's result tells whether the event was used.
			return true;
		}
	}

	public static class EditorGUI {
		/// <summary>
		/// Only stored in this stub: no field is indented by it, unlike Unity, where it indents
		/// editor fields.
		/// </summary>
		public static int indentLevel { get; set; }
		public static int IntField(Rect position, int value, GUIStyle style) { return Controls.IntField(position, value, style); }
		public static float FloatField(Rect position, float value, GUIStyle style) { return Controls.FloatField(position, value, style); }
		public static Object ObjectField(Rect position, Object obj, Type objType, bool allowSceneObjects) {
			return EditorGUILayout.Field(position, obj, objType);
		}
	}

	public static class EditorGUILayout {
		const float LabelWidth = 150f;

		/// <summary>One row: the label on the left, the field in the rest.</summary>
		static Rect Labelled(GUIContent label, GUIStyle style, GUILayoutOption[] options) {
			var r = Layout.Next(style, options);
			if (label == null)
				return r;
			var labelWidth = Math.Min(LabelWidth, r.width / 2);
			GUI.skin.label.Draw(new Rect(r.x, r.y, labelWidth, r.height), label, (string)null);
			return new Rect(r.x + labelWidth, r.y, r.width - labelWidth, r.height);
		}

		internal static Object Field(Rect r, Object obj, Type objType) {
			GUIUtility.GetControlID(FocusType.Keyboard);
			var text = obj == null ? "None" : obj.name;
			GUI.skin.textField.Draw(r, new GUIContent(text + " (" + objType.Name + ")"), (string)null);
			// The field only draws here, so the object never changes, unlike Unity, where the
			// object picker or drag and drop can set it.
			return obj;
		}

		public static string TextField(GUIContent label, string text, params GUILayoutOption[] options) {
			return Controls.Edit(Labelled(label, GUI.skin.textField, options), text, -1, GUI.skin.textField);
		}
		public static string TextField(string label, string text, params GUILayoutOption[] options) { return TextField(new GUIContent(label), text, options); }

		public static Object ObjectField(string label, Object obj, Type objType, bool allowSceneObjects, params GUILayoutOption[] options) {
			return Field(Labelled(new GUIContent(label), GUI.skin.textField, options), obj, objType);
		}
		public static Object ObjectField(Object obj, Type objType, bool allowSceneObjects, params GUILayoutOption[] options) {
			return Field(Layout.Next(GUI.skin.textField, options), obj, objType);
		}

		public static int IntField(int value, GUIStyle style, params GUILayoutOption[] options) { return Controls.IntField(Layout.Next(style, options), value, style); }
		public static float FloatField(float value, GUIStyle style, params GUILayoutOption[] options) { return Controls.FloatField(Layout.Next(style, options), value, style); }

		static T Vector<T>(GUIContent label, T value, GUILayoutOption[] options) {
			var r = Labelled(string.IsNullOrEmpty(label.text) ? null : label, GUI.skin.textField, options);
			GUIUtility.GetControlID(FocusType.Keyboard);
			GUI.skin.textField.Draw(r, new GUIContent(value.ToString()), (string)null);
			// The value is drawn but cannot be edited here; Unity's vector fields take typed
			// numbers.
			return value;
		}
		public static Vector2 Vector2Field(GUIContent label, Vector2 value, params GUILayoutOption[] options) { return Vector(label, value, options); }
		public static Vector3 Vector3Field(GUIContent label, Vector3 value, params GUILayoutOption[] options) { return Vector(label, value, options); }
		public static Vector4 Vector4Field(string label, Vector4 value, params GUILayoutOption[] options) { return Vector(new GUIContent(label), value, options); }

		/// <summary>
		/// The label takes a row of its own here, so the next control goes below it; in Unity, it
		/// sits to the left of the next control.
		/// </summary>
		public static void PrefixLabel(GUIContent label) { GUI.skin.label.Draw(Layout.Next(GUI.skin.label, null), label, (string)null); }

		public static bool ToggleLeft(string label, bool value, params GUILayoutOption[] options) {
			return Controls.Toggle(Layout.Next(GUI.skin.toggle, options), value, new GUIContent(label), GUI.skin.toggle);
		}

		public static bool BeginFadeGroup(float value) {
			Layout.Begin(false, GUIStyle.none, null);
			return value > 0;
		}
		public static void EndFadeGroup() { Layout.End(); }
	}

	public static class EditorGUIUtility {
		/// <summary>
		/// Held in memory here, not in the system clipboard as in Unity.
		/// </summary>
		public static string systemCopyBuffer { get; set; } = string.Empty;
		public static GUISkin GetBuiltinSkin(EditorSkin skin) { return GUISkin.Builtin((int)skin); }
	}

	public static class EditorStyles {
		public static GUIStyle numberField { get { return GUI.skin.GetStyle("numberField"); } }
	}

	public static class EditorUtility {
		public delegate void SelectMenuItemFunction(object userData, string[] options, int selected);

		static SelectMenuItemFunction menuCallback;
		static object menuUserData;
		static string[] menuOptions;

		/// <summary>Writes the numbered items; the host picks one with SelectCustomMenuItem.</summary>
		public static void DisplayCustomMenu(Rect position, GUIContent[] options, int selected, SelectMenuItemFunction callback, object userData) {
			menuOptions = options.Select(x => x.text).ToArray();
			menuCallback = callback;
			menuUserData = userData;
			for (var i = 0; i < menuOptions.Length; i++)
				Console.WriteLine("menu {0}: {1}{2}", i, menuOptions[i], i == selected ? " (selected)" : string.Empty);
		}

		/// <summary>The stand-in's hook for the host: picks item index of the menu shown last.</summary>
		public static void SelectCustomMenuItem(int index) {
			var callback = menuCallback;
			menuCallback = null;
			callback(menuUserData, menuOptions, index);
		}

		/// <summary>No dialog here: it is cancelled.</summary>
		public static string OpenFolderPanel(string title, string folder, string defaultName) {
			Console.WriteLine("OpenFolderPanel: " + title);
			return string.Empty;
		}
	}

	public static class AssetDatabase {
		static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();
		static readonly HashSet<string> loadedFromDisk = new HashSet<string>();

		static string Key(string path) { return Path.GetFullPath(path); }

		public static void CreateAsset(Object asset, string path) {
			var directory = Path.GetDirectoryName(Key(path));
			if (!Directory.Exists(directory))
				throw new DirectoryNotFoundException("Couldn't create asset file: no folder " + directory);
			asset.name = Path.GetFileNameWithoutExtension(path);
			Add(path, asset);
		}

		public static void AddObjectToAsset(Object objectToAdd, Object assetObject) {
			var list = assets.Values.FirstOrDefault(x => x.Contains(assetObject));
			if (list == null)
				throw new ArgumentException("AddObjectToAsset: the object is not an asset");
			list.Add(objectToAdd);
			Save();
		}

		public static Object LoadAssetAtPath(string assetPath, Type type) {
			return LoadAllAssetsAtPath(assetPath).FirstOrDefault(type.IsInstanceOfType);
		}

		/// <summary>What is held at the path; a .png file on disk loads as a Texture2D of its header's size.</summary>
		public static Object[] LoadAllAssetsAtPath(string assetPath) {
			if (!assets.ContainsKey(Key(assetPath)) && assetPath.EndsWith(".png", StringComparison.OrdinalIgnoreCase) && File.Exists(assetPath)) {
				var header = File.ReadAllBytes(assetPath);
				// Only the size is read, from the big-endian width and height in the PNG header;
				// the texture gets no pixels, unlike Unity's import.
				Func<int, int> be = i => header[i] << 24 | header[i + 1] << 16 | header[i + 2] << 8 | header[i + 3];
				var texture = new Texture2D(be(16), be(20), TextureFormat.ARGB32, false) { name = Path.GetFileNameWithoutExtension(assetPath) };
				assets[Key(assetPath)] = new List<Object> { texture };
				loadedFromDisk.Add(Key(assetPath));
			}
			return assets.TryGetValue(Key(assetPath), out var list) ? list.ToArray() : new Object[0];
		}

		public static string[] GetAllAssetPaths() {
			if (!Directory.Exists("Assets"))
				return new string[0];
			return Directory.GetFiles("Assets", "*", SearchOption.AllDirectories).Select(x => x.Replace('\\', '/')).ToArray();
		}

		/// <summary>
		/// Does nothing here; Unity imports assets changed on disk.
		/// </summary>
		public static void Refresh() { }

		internal static void Add(string path, Object asset) {
			assets[Key(path)] = new List<Object> { asset };
			loadedFromDisk.Remove(Key(path));
			Save();
		}

		/// <summary>Writes every held asset, so edits to loaded assets reach their files too.</summary>
		static void Save() {
			foreach (var pair in assets.Where(x => !loadedFromDisk.Contains(x.Key))) {
				if (Directory.Exists(Path.GetDirectoryName(pair.Key)))
					File.WriteAllLines(pair.Key, pair.Value.SelectMany(Describe));
			}
		}

		static IEnumerable<string> Describe(Object obj) {
			yield return obj.GetType().Name + " \"" + obj.name + "\"";
			if (obj is Mesh mesh) {
				yield return "  vertices: " + string.Join(" ", mesh.vertices);
				yield return "  normals: " + string.Join(" ", mesh.normals);
				yield return "  uv: " + string.Join(" ", mesh.uv);
				for (var i = 0; i < mesh.subMeshCount; i++)
					yield return "  submesh " + i + ": " + string.Join(" ", mesh.GetTriangles(i));
			}
			if (obj is GameObject go) {
				foreach (var c in go.components) {
					var filter = c as MeshFilter;
					var renderer = c as MeshRenderer;
					yield return "  " + c.GetType().Name + (filter != null ? " mesh \"" + filter.sharedMesh?.name + "\"" : string.Empty)
						+ (renderer != null ? " materials " + renderer.sharedMaterials.Length : string.Empty);
				}
			}
			if (obj is Texture2D texture) {
				yield return "  size " + texture.width + "x" + texture.height;
				yield return "  pixels: " + string.Join(" ", texture.pixels);
			}
		}
	}

	public static class PrefabUtility {
		/// <summary>Keeps a copy of the GameObject, with new components of the same types.</summary>
		public static GameObject CreatePrefab(string path, GameObject go) {
			var prefab = new GameObject(Path.GetFileNameWithoutExtension(path));
			// New default components carry no values over, such as a MeshFilter's mesh, unlike
			// Unity, whose prefab keeps them.
			prefab.components.AddRange(go.components.Select(x => (Component)Activator.CreateInstance(x.GetType())));
			AssetDatabase.Add(path, prefab);
			return prefab;
		}
	}
}
