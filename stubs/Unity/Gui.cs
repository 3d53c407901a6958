// Stand-in for the Unity editor: UnityEngine's immediate-mode GUI (Event, styles, skins, GUI,
// GUILayout, GUIUtility) that src/ calls. Not Unity itself: the layout is a simple flow, and the
// "renderer" writes one line per control to standard output during Repaint.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine {
	public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8, Used = 12 }
	public enum FocusType { Native = 0, Keyboard = 1, Passive = 2 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}

	/// <summary>One shared Event.current; each sent event is copied into it, as Unity reuses its event.</summary>
	public class Event {
		/// <summary>
		/// Never null here, unlike Unity, where Event.current is null outside GUI code.
		/// </summary>
		public static Event current { get; } = new Event();
		public EventType type { get; set; } = EventType.Layout;
		public int button { get; set; }
		public KeyCode keyCode { get; set; }
		public char character { get; set; }
		public Vector2 mousePosition { get; set; }
		public bool control { get; set; }
		public bool shift { get; set; }
		public bool alt { get; set; }

		public void Use() { type = EventType.Used; }
		/// <summary>
		/// Gives the type whatever the control, unlike Unity, which filters mouse events by
		/// GUIUtility.hotControl.
		/// </summary>
		public EventType GetTypeForControl(int controlID) { return type; }

		internal void CopyFrom(Event e) {
			type = e.type; button = e.button; keyCode = e.keyCode; character = e.character;
			mousePosition = e.mousePosition; control = e.control; shift = e.shift; alt = e.alt;
		}
	}

	public class GUIContent {
		public string text { get; set; }
		public string tooltip { get; set; }
		public Texture image { get; set; }
		public GUIContent() : this(string.Empty) { }
		public GUIContent(string text) : this(text, string.Empty) { }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(Texture image) : this(string.Empty) { this.image = image; }
		public GUIContent(GUIContent src) { text = src.text; tooltip = src.tooltip; image = src.image; }
	}

	public class GUIStyleState {
		public Color textColor { get; set; }
		internal GUIStyleState Copy() { return new GUIStyleState { textColor = textColor }; }
	}

	public class GUIStyle {
		public string name { get; set; } = string.Empty;
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public GUIStyleState hover { get; set; } = new GUIStyleState();
		public GUIStyleState active { get; set; } = new GUIStyleState();
		public GUIStyleState focused { get; set; } = new GUIStyleState();
		public GUIStyleState onNormal { get; set; } = new GUIStyleState();
		public GUIStyleState onHover { get; set; } = new GUIStyleState();
		public GUIStyleState onActive { get; set; } = new GUIStyleState();
		public GUIStyleState onFocused { get; set; } = new GUIStyleState();
		public RectOffset padding { get; set; } = new RectOffset();
		public RectOffset margin { get; set; } = new RectOffset();
		public RectOffset border { get; set; } = new RectOffset();
		public RectOffset overflow { get; set; } = new RectOffset();
		public Vector2 contentOffset { get; set; }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }
		public bool stretchWidth { get; set; }
		public bool stretchHeight { get; set; }
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public bool richText { get; set; }
		public bool wordWrap { get; set; }
		public Font font { get; set; }

		public GUIStyle() { }

		/// <summary>Copies every value, with new RectOffset and GUIStyleState objects.</summary>
		public GUIStyle(GUIStyle other) {
			foreach (var p in typeof(GUIStyle).GetProperties().Where(p => p.CanWrite)) {
				var v = p.GetValue(other);
				if (v is GUIStyleState s) v = s.Copy();
				if (v is RectOffset o) v = new RectOffset(o.left, o.right, o.top, o.bottom);
				p.SetValue(this, v);
			}
		}

		public static GUIStyle none { get { return new GUIStyle { name = "none" }; } }

		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }

		/// <summary>
		/// The control id is ignored here, so no hover or focus state is drawn; Unity picks the
		/// drawn state from it.
		/// </summary>
		public void Draw(Rect position, GUIContent content, int controlID) { Draw(position, content, (string)null); }

		/// <summary>The stand-in's renderer: one line per control, during Repaint only.</summary>
		internal void Draw(Rect position, GUIContent content, string state) {
			if (Event.current.type != EventType.Repaint)
				return;
			var a = GUI.matrix.MultiplyPoint3x4(new Vector3(position.x, position.y, 0));
			var b = GUI.matrix.MultiplyPoint3x4(new Vector3(position.x + position.width, position.y + position.height, 0));
			Console.WriteLine("{0} [{1}] \"{2}\"{3}{4}", new Rect(a.x, a.y, b.x - a.x, b.y - a.y), name, content?.text,
				state == null ? string.Empty : " " + state, GUI.enabled ? string.Empty : " disabled");
		}

		public override string ToString() { return "GUIStyle '" + name + "'"; }
	}

	public class GUISkin : Object {
		public GUIStyle button { get; set; }
		public GUIStyle box { get; set; }
		public GUIStyle label { get; set; }
		public GUIStyle toggle { get; set; }
		public GUIStyle textField { get; set; }
		public GUIStyle textArea { get; set; }
		public GUIStyle scrollView { get; set; }
		public GUIStyle horizontalScrollbar { get; set; }
		public GUIStyle verticalScrollbar { get; set; }
		public GUIStyle[] customStyles { get; set; }

		/// <summary>Finds a built-in or custom style by name, ignoring case; null when there is none.</summary>
		public GUIStyle GetStyle(string styleName) {
			// An unknown name gives null from GetStyle, and from the implicit string conversion,
			// in this stub, whereas Unity's GetStyle logs an error and returns an error style;
			// FindStyle's null matches Unity.
			return new[] { button, box, label, toggle, textField, textArea, scrollView, horizontalScrollbar, verticalScrollbar }
				.Concat(customStyles).FirstOrDefault(x => string.Equals(x.name, styleName, StringComparison.OrdinalIgnoreCase));
		}
		public GUIStyle FindStyle(string styleName) { return GetStyle(styleName); }

		static readonly Dictionary<int, GUISkin> builtin = new Dictionary<int, GUISkin>();

		/// <summary>The editor's skins: Game 0, Inspector 1, Scene 2.</summary>
		internal static GUISkin Builtin(int kind) {
			if (!builtin.TryGetValue(kind, out var skin)) {
				// Styles are made from a name alone, with no padding, margin, font or fixed size,
				// unlike Unity's built-in skins.
				Func<string, GUIStyle> s = n => new GUIStyle { name = n };
				builtin[kind] = skin = new GUISkin {
					name = new[] { "GameSkin", "InspectorSkin", "SceneSkin" }[kind],
					button = s("button"), box = s("box"), label = s("label"), toggle = s("toggle"),
					textField = s("textfield"), textArea = s("textarea"), scrollView = s("scrollview"),
					horizontalScrollbar = s("horizontalscrollbar"), verticalScrollbar = s("verticalscrollbar"),
					customStyles = new[] { "minibutton", "PreButton", "IN Title", "ProgressBarBack", "TL LogicBar parentgrey",
						"HelpBox", "Radio", "OL Elem", "numberField" }.Select(s).ToArray()
				};
			}
			return skin;
		}
	}

	public sealed class GUILayoutOption {
		internal enum Kind { Width, Height, MinWidth, MaxWidth, MinHeight, MaxHeight, ExpandWidth, ExpandHeight }
		internal readonly Kind kind;
		internal readonly float value;
		internal GUILayoutOption(Kind kind, float value) { this.kind = kind; this.value = value; }
	}

	/// <summary>The simple layout flow: vertical groups stack, horizontal groups place left to right.</summary>
	internal static class Layout {
		internal const float LineHeight = 18f, RowWidth = 100f;

		class Group {
			public bool horizontal;
			public Rect rect;
			public float cursor, extent;
			public GUIStyle style;
			public GUILayoutOption[] options;
		}

		static readonly List<Group> stack = new List<Group>();
		internal static Rect lastRect;

		internal static void Reset(float width) {
			stack.Clear();
			stack.Add(new Group { rect = new Rect(0, 0, width, 0) });
			lastRect = new Rect();
		}

		static Group top { get { return stack[stack.Count - 1]; } }

		static float Size(GUIStyle style, GUILayoutOption[] options, bool width, float size) {
			var fixedSize = style == null ? 0 : width ? style.fixedWidth : style.fixedHeight;
			if (fixedSize > 0) size = fixedSize;
			foreach (var o in options ?? new GUILayoutOption[0]) {
				if (o.kind == (width ? GUILayoutOption.Kind.Width : GUILayoutOption.Kind.Height)) size = o.value;
				if (o.kind == (width ? GUILayoutOption.Kind.MinWidth : GUILayoutOption.Kind.MinHeight)) size = Math.Max(size, o.value);
				if (o.kind == (width ? GUILayoutOption.Kind.MaxWidth : GUILayoutOption.Kind.MaxHeight)) size = Math.Min(size, o.value);
			}
			return size;
		}

		static Vector2 Cursor(Group g) {
			return g.horizontal ? new Vector2(g.rect.x + g.cursor, g.rect.y) : new Vector2(g.rect.x, g.rect.y + g.cursor);
		}

		static float DefaultWidth(Group g) { return g.horizontal ? RowWidth : g.rect.width; }

		static void Place(Rect r) {
			var g = top;
			g.cursor += g.horizontal ? r.width : r.height;
			g.extent = Math.Max(g.extent, g.horizontal ? r.height : r.width);
			lastRect = r;
		}

		internal static Rect Next(GUIStyle style, GUILayoutOption[] options, float height = LineHeight) {
			var p = Cursor(top);
			var r = new Rect(p.x, p.y, Size(style, options, true, DefaultWidth(top)), Size(style, options, false, height));
			Place(r);
			return r;
		}

		internal static void Space(float pixels) { top.cursor += pixels; }

		internal static void Begin(bool horizontal, GUIStyle style, GUILayoutOption[] options) {
			var p = Cursor(top);
			stack.Add(new Group {
				horizontal = horizontal, style = style, options = options,
				rect = new Rect(p.x, p.y, Size(style, options, true, DefaultWidth(top)), 0)
			});
		}

		internal static void End() {
			if (stack.Count < 2)
				throw new InvalidOperationException("EndLayoutGroup: BeginLayoutGroup must be called first.");
			var g = top;
			stack.RemoveAt(stack.Count - 1);
			var width = g.horizontal ? Math.Max(g.rect.width, g.cursor) : g.rect.width;
			Place(new Rect(g.rect.x, g.rect.y, width, Size(g.style, g.options, false, g.horizontal ? g.extent : g.cursor)));
		}
	}

	/// <summary>What each kind of control does with the current event.</summary>
	internal static class Controls {
		internal static bool Clicked(Rect r) {
			var e = Event.current;
			// A click counts on MouseDown here, while Unity's buttons and toggles act on the
			// MouseUp that follows a MouseDown on them.
			if (!GUI.enabled || e.type != EventType.MouseDown || !r.Contains(e.mousePosition))
				return false;
			e.Use();
			return true;
		}

		internal static bool Button(Rect r, GUIContent content, GUIStyle style) {
			GUIUtility.GetControlID(FocusType.Passive);
			style.Draw(r, content, (string)null);
			return Clicked(r);
		}

		internal static bool Toggle(Rect r, bool value, GUIContent content, GUIStyle style) {
			GUIUtility.GetControlID(FocusType.Passive);
			if (Clicked(r))
				value = !value;
			style.Draw(r, content, value ? "on" : "off");
			return value;
		}

		/// <summary>A text field: a click takes keyboard focus, typed characters and Backspace edit.</summary>
		internal static string Edit(Rect r, string text, int maxLength, GUIStyle style) {
			var id = GUIUtility.GetControlID(FocusType.Keyboard);
			var e = Event.current;
			if (Clicked(r)) {
				GUIUtility.keyboardControl = id;
			} else if (GUI.enabled && e.type == EventType.KeyDown && GUIUtility.keyboardControl == id) {
				// Only Backspace and appended characters edit the text here; there is no caret or
				// selection, so arrows and Delete do nothing, unlike Unity's text fields.
				if (e.keyCode == KeyCode.Backspace) {
					text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
					e.Use();
				} else if (e.character != '\0') {
					text += e.character;
					e.Use();
				}
			}
			if (maxLength >= 0 && text.Length > maxLength)
				text = text.Substring(0, maxLength);
			style.Draw(r, new GUIContent(text), GUIUtility.keyboardControl == id ? "focused" : null);
			return text;
		}

		internal static int IntField(Rect r, int value, GUIStyle style) {
			var text = Edit(r, value.ToString(CultureInfo.InvariantCulture), -1, style);
			return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : value;
		}

		internal static float FloatField(Rect r, float value, GUIStyle style) {
			var text = Edit(r, value.ToString(CultureInfo.InvariantCulture), -1, style);
			return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : value;
		}

		internal static int SelectionGrid(int selected, GUIContent[] contents, int xCount, GUIStyle style, GUILayoutOption[] options) {
			var rows = (contents.Length + xCount - 1) / xCount;
			var r = Layout.Next(style, options, rows * Layout.LineHeight);
			GUIUtility.GetControlID(FocusType.Passive);
			var cellWidth = r.width / xCount;
			for (var i = 0; i < contents.Length; i++) {
				var cell = new Rect(r.x + i % xCount * cellWidth, r.y + i / xCount * Layout.LineHeight, cellWidth, Layout.LineHeight);
				if (Clicked(cell))
					selected = i;
				style.Draw(cell, contents[i], i == selected ? "on" : null);
			}
			return selected;
		}
	}

	public static class GUI {
		public static GUISkin skin { get; set; } = GUISkin.Builtin(1);
		public static bool enabled { get; set; } = true;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static Color backgroundColor { get; set; } = Color.white;

		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Controls.Button(position, content, style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { style.Draw(position, content, (string)null); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { style.Draw(position, content, (string)null); }
		public static string TextArea(Rect position, string text, GUIStyle style) { return Controls.Edit(position, text, -1, style); }

		public static void SetNextControlName(string name) { GUIUtility.nextName = name; }
		public static void FocusControl(string name) {
			if (GUIUtility.names.TryGetValue(name, out var id))
				GUIUtility.keyboardControl = id;
		}
	}

	public static class GUILayout {
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Kind.Width, width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Kind.Height, height); }
		public static GUILayoutOption MinWidth(float width) { return new GUILayoutOption(GUILayoutOption.Kind.MinWidth, width); }
		public static GUILayoutOption MaxWidth(float width) { return new GUILayoutOption(GUILayoutOption.Kind.MaxWidth, width); }
		public static GUILayoutOption MinHeight(float height) { return new GUILayoutOption(GUILayoutOption.Kind.MinHeight, height); }
		public static GUILayoutOption MaxHeight(float height) { return new GUILayoutOption(GUILayoutOption.Kind.MaxHeight, height); }
		/// <summary>
		/// Layout here never reads ExpandWidth or ExpandHeight, so these options change nothing,
		/// unlike Unity.
		/// </summary>
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(GUILayoutOption.Kind.ExpandWidth, expand ? 1 : 0); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(GUILayoutOption.Kind.ExpandHeight, expand ? 1 : 0); }

		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) {
			return Controls.Button(Layout.Next(style, options), content, style);
		}
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(new GUIContent(text), style, options); }
		public static bool Button(string text, params GUILayoutOption[] options) { return Button(new GUIContent(text), GUI.skin.button, options); }

		public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options) {
			style.Draw(Layout.Next(style, options), content, (string)null);
		}
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { Box(new GUIContent(text), style, options); }

		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) {
			style.Draw(Layout.Next(style, options), content, (string)null);
		}
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(new GUIContent(text), style, options); }
		public static void Label(string text, params GUILayoutOption[] options) { Label(new GUIContent(text), GUI.skin.label, options); }

		public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options) {
			return Controls.Toggle(Layout.Next(style, options), value, content, style);
		}

		public static int SelectionGrid(int selected, GUIContent[] contents, int xCount, GUIStyle style, params GUILayoutOption[] options) {
			return Controls.SelectionGrid(selected, contents, xCount, style, options);
		}
		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options) {
			return SelectionGrid(selected, texts.Select(x => new GUIContent(x)).ToArray(), xCount, style, options);
		}

		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return TextField(text, -1, style, options); }
		public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) {
			return Controls.Edit(Layout.Next(style, options), text, maxLength, style);
		}
		public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { return TextField(text, -1, style, options); }
		public static string TextArea(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) { return TextField(text, maxLength, style, options); }

		public static void Space(float pixels) { Layout.Space(pixels); }
		/// <summary>
		/// Adds no space here, unlike Unity, where it takes up the room left in the group.
		/// </summary>
		public static void FlexibleSpace() { Layout.Space(0); }

		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { Layout.Begin(true, style, options); }
		public static void BeginHorizontal(params GUILayoutOption[] options) { Layout.Begin(true, GUIStyle.none, options); }
		public static void EndHorizontal() { Layout.End(); }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { Layout.Begin(false, style, options); }
		public static void EndVertical() { Layout.End(); }

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) {
			return BeginScrollView(scrollPosition, GUI.skin.scrollView, options);
		}
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) {
			return BeginScrollView(scrollPosition, false, false, GUI.skin.horizontalScrollbar, GUI.skin.verticalScrollbar, style, options);
		}
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical,
			GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUIStyle background, params GUILayoutOption[] options) {
			GUIUtility.GetControlID(FocusType.Passive);
			Layout.Begin(false, background, options);
			// The position comes back unchanged, and nothing is clipped or scrolled here; Unity
			// returns the position the user scrolled to.
			return scrollPosition;
		}
		public static void EndScrollView() { Layout.End(); }
	}

	public static class GUILayoutUtility {
		public static Rect GetLastRect() { return Layout.lastRect; }
		/// <summary>
		/// The content is ignored, so the rect gets the default size; Unity measures the content
		/// with the style.
		/// </summary>
		public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return Layout.Next(style, options); }
	}

	public static class GUIUtility {
		static int lastId;
		internal static string nextName;
		internal static readonly Dictionary<string, int> names = new Dictionary<string, int>();
		internal static Vector2 windowOrigin;

		public static int hotControl { get; set; }
		public static int keyboardControl { get; set; }

		/// <summary>Ids count up from 1 in each pass; a name set by GUI.SetNextControlName goes to the next id.</summary>
		public static int GetControlID(FocusType focus) {
			var id = ++lastId;
			if (nextName != null)
				names[nextName] = id;
			nextName = null;
			return id;
		}
		public static int GetControlID(int hint, FocusType focus, Rect position) { return GetControlID(focus); }

		public static Vector2 GUIToScreenPoint(Vector2 guiPoint) { return guiPoint + windowOrigin; }

		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) {
			AroundPivot(Matrix4x4.Scale(new Vector3(scale.x, scale.y, 1f)), pivotPoint);
		}
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) {
			AroundPivot(Matrix4x4.Rotate(Quaternion.Euler(0f, 0f, angle)), pivotPoint);
		}
		static void AroundPivot(Matrix4x4 m, Vector2 pivot) {
			GUI.matrix = Matrix4x4.Translate(new Vector3(pivot.x, pivot.y, 0)) * m * Matrix4x4.Translate(new Vector3(-pivot.x, -pivot.y, 0)) * GUI.matrix;
		}

		/// <summary>Starts a fresh GUI pass: layout cursor, control ids, matrix, enabled, background colour.</summary>
		internal static void BeginPass(Rect window) {
			lastId = 0;
			nextName = null;
			windowOrigin = new Vector2(window.x, window.y);
			Layout.Reset(window.width);
			GUI.matrix = Matrix4x4.identity;
			GUI.enabled = true;
			GUI.backgroundColor = Color.white;
		}
	}
}
