/*
 * Wraps Unity IMGUI and editor controls in static methods that all take a params list of StylePack
 * entries, which may nest. Each drawing method runs the packs' before-actions, then builds a copy
 * of the base GUIStyle, rewrites the displayed text and collects layout options. It then calls the
 * Unity control and runs the after-actions in mirrored order. Begin methods open a layout or state
 * scope and push its closing closure onto one shared static stack; end() or disposing the returned
 * object pops the newest closure, so scopes must close in the reverse order they were opened. A
 * name passed as packOrStyle becomes a leading pack, taken from a registered pack or a skin style.
 * render and popup carry a control id that a context-menu result is matched against on a later GUI
 * pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEditor;
using UnityEngine;

/// <summary>
/// Styled unity gui
/// </summary>
public static partial class OptionGui {
	/// <summary>
	/// Reads and writes Unity's global GUI.enabled flag directly, the same flag that begin_enabled
	/// saves and restores.
	/// </summary>
	public static bool enabled { get { return GUI.enabled; } set { GUI.enabled = value; } }
	/// <summary>
	/// Default style names are turned into GUIStyle objects by GUIStyle's implicit string
	/// conversion, which looks the name up in whatever GUI.skin is current at the time of the call.
	/// </summary>
	private const string minibuttonDefaultStyle = "minibutton";
	private const string labelDefaultStyle = "label";
	/// <summary>
	/// Stack of closing closures shared by every begin_* method and every caller; the last entry
	/// closes the most recently opened scope. A begin without a matching end shifts every later
	/// end() onto the wrong closure.
	/// </summary>
	private static List<Action> endActions = new List<Action>();

	/// <summary>
	/// Returns the caller's own style only when options is null; otherwise it works on a copy, so
	/// styleChanged edits land on the copy and not on the caller's or the skin's instance. Packs
	/// apply in array order: an advanced "style" value replaces the working copy with a fresh copy
	/// of that style, dropping earlier edits; nested packs then apply recursively, then
	/// styleChanged runs. Example: [A with style S, B whose styleChanged sets fontSize 20] gives S
	/// with fontSize 20, while [B, A] gives plain S. An empty params array is not null, so it still
	/// yields a copy.
	/// </summary>
	private static GUIStyle _getStyle(GUIStyle style, StylePack[] options) {
		if (options == null)
			return style;
		style = new GUIStyle(style);
		for (int i = 0; i < options.Length; i++) {
			var _style = options[i].GetAdvanced("style");
			if (_style != null)
				style = new GUIStyle(_style as GUIStyle);
			if (options[i].options != null)
				style = _getStyle(style, options[i].options);
			if (options[i].styleChanged != null)
				options[i].styleChanged(style);
		}
		return style;
	}

	/// <summary>
	/// Flattens the GUILayoutOption arrays of all packs depth-first, in array order, with each
	/// pack's own options ahead of those of its nested packs. It returns null only for a null list;
	/// an empty params list gives an empty array, which GUILayout treats as no options.
	/// </summary>
	private static GUILayoutOption[] _getOptions(StylePack[] options) {
		if (options == null)
			return null;
		var lst = new List<GUILayoutOption>();
		for (int i = 0; i < options.Length; i++) {
			if (options[i].option != null)
				lst.AddRange(options[i].option);
			if (options[i].options != null)
				lst.AddRange(_getOptions(options[i].options));
		}
		return lst.ToArray();
	}

	/// <summary>
	/// Returns null when either argument is null. Only the contentString functions of top-level
	/// packs are collected; nested packs are not searched, unlike in _getStyle. With no functions
	/// the original array is returned as is. Otherwise each element is copied and its text run
	/// through the functions in order, so f then g gives g(f(text)) and the caller's contents stay
	/// untouched.
	/// </summary>
	private static GUIContent[] _getContent(GUIContent[] contents, StylePack[] options) {
		if (options == null)
			return null;
		if (contents == null)
			return null;
		var funcs = new List<Func<string, string>>();
		for (int i = 0; i < options.Length; i++) {
			if (options[i].contentString != null)
				funcs.Add(options[i].contentString);
		}
		if (funcs.Count == 0)
			return contents;
		var ar = new GUIContent[contents.Length];
		for (int i = 0; i < contents.Length; i++) {
			ar[i] = new GUIContent(contents[i]);
			for (int j = 0; j < funcs.Count; j++)
				ar[i].text = funcs[j](ar[i].text);
		}
		return ar;
	}

	/// <summary>
	/// Returns the caller's instance only when options and the text are both null; in every other
	/// case it works on a copy, so the caller's content keeps its text even when a contentString
	/// function changes it.
	/// </summary>
	private static GUIContent _getContent(GUIContent content, StylePack[] options) {
		if (options == null && content.text == null)
			return content;
		content = new GUIContent(content);
		content.text = _getContent(content.text, options);
		return content;
	}

	/// <summary>
	/// Runs the string through each top-level pack's contentString in array order, skipping nested
	/// packs. A null string is returned at once, so the functions never receive null.
	/// </summary>
	private static string _getContent(string str, StylePack[] options) {
		if (options == null)
			return str;
		if (str == null)
			return str;
		for (int i = 0; i < options.Length; i++) {
			if (options[i].contentString != null)
				str = options[i].contentString(str);
		}
		return str;
	}

	/// <summary>
	/// Walks the packs from last to first and, for each one, runs its nested packs' before-actions
	/// before its own. _actionsAfter walks in exactly the reverse order, so the two calls pair up
	/// like brackets. Example: for [A with nested [B], C], the before-actions run C, B, A and the
	/// after-actions run A, B, C, so the pack whose before-action runs last is the first to be
	/// undone.
	/// </summary>
	private static void _actionsBefore(StylePack[] options) {
		if (options == null)
			return;
		for (int i = options.Length - 1; i >= 0; i--) {
			if (options[i].options != null)
				_actionsBefore(options[i].options);
			if (options[i].actionBeforeElement != null)
				options[i].actionBeforeElement();
		}
	}
	/// <summary>
	/// Runs each pack's own after-action before those of its nested packs, in array order; the
	/// element drawn between the two calls sees whatever GUI state the before-actions left.
	/// </summary>
	private static void _actionsAfter(StylePack[] options) {
		if (options == null)
			return;
		for (int i = 0; i < options.Length; i++) {
			if (options[i].actionAfterElement != null)
				options[i].actionAfterElement();
			if (options[i].options != null)
				_actionsAfter(options[i].options);
		}
	}

	#region button
	/// <summary>
	/// Layout button that the other layout button overloads forward to. Before-actions run first,
	/// so any GUI state they change is in effect while GUILayout.Button draws. The result is true
	/// on the pass where the button is clicked.
	/// </summary>
	public static bool button(GUIContent content, GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		var result = GUILayout.Button(_getContent(content, options), _getStyle(style, options), _getOptions(options));
		_actionsAfter(options);
		return result;
	}
	public static bool button(GUIContent content, params StylePack[] options) {
		return button(content, GUI.skin.button, options);
	}
	/// <summary>
	/// The named pack or skin style is placed ahead of the caller's packs, so it applies first and
	/// the caller's packs can override it. GUI.skin.button stays the base style unless some pack
	/// replaces it.
	/// </summary>
	public static bool button(GUIContent content, string packOrStyle, params StylePack[] options) {
		return button(content, GUI.skin.button, _mergeOptions(packOrStyle, options));
	}
	public static bool button(Texture2D tex, GUIStyle style, params StylePack[] options) {
		return button(new GUIContent(tex), style, options);
	}
	public static bool button(Texture2D tex, params StylePack[] options) {
		return button(new GUIContent(tex), options);
	}
	public static bool button(string title, GUIStyle style, params StylePack[] options) {
		return button(new GUIContent(title), style, options);
	}
	public static bool button(string title, params StylePack[] options) {
		return button(new GUIContent(title), options);
	}

	/// <summary>
	/// Fixed-rect variant: GUI.Button takes no layout options, so the packs' GUILayoutOption
	/// entries have no effect here.
	/// </summary>
	public static bool button(Rect rect, GUIContent content, GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		var result = GUI.Button(rect, _getContent(content, options), _getStyle(style, options));
		_actionsAfter(options);
		return result;
	}
	public static bool button(Rect rect, GUIContent content, params StylePack[] options) {
		return button(rect, content, GUI.skin.button, options);
	}
	public static bool button(Rect rect, GUIContent content, string packOrStyle, params StylePack[] options) {
		return button(rect, content, GUI.skin.button, _mergeOptions(packOrStyle, options));
	}
	public static bool button(Rect rect, Texture2D tex, GUIStyle style, params StylePack[] options) {
		return button(rect, new GUIContent(tex), style, options);
	}
	public static bool button(Rect rect, Texture2D tex, params StylePack[] options) {
		return button(rect, new GUIContent(tex), options);
	}
	public static bool button(Rect rect, string title, GUIStyle style, params StylePack[] options) {
		return button(rect, new GUIContent(title), style, options);
	}
	public static bool button(Rect rect, string title, params StylePack[] options) {
		return button(rect, new GUIContent(title), options);
	}
	#endregion
	#region box
	/// <summary>
	/// Draws a box with empty content, so contentString functions have nothing to change; only the
	/// style and the layout options shape it.
	/// </summary>
	public static void box(GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		GUILayout.Box(new GUIContent(), _getStyle(style, options), _getOptions(options));
		_actionsAfter(options);
	}
	public static void box(params StylePack[] options) {
		box(GUI.skin.box, options);
	}
	public static void box(Texture2D tex, GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		GUILayout.Box(new GUIContent(tex), _getStyle(style, options), _getOptions(options));
		_actionsAfter(options);
	}
	public static void box(Texture2D tex, params StylePack[] options) {
		box(tex, GUI.skin.box, options);
	}

	/// <summary>
	/// Starts from GUIStyle.none rather than the skin's box style, so the look comes entirely from
	/// the merged pack or named style. An unknown name throws from _mergeOptions before anything is
	/// drawn.
	/// </summary>
	public static void box(Rect rect, string packOrStyle, params StylePack[] options) {
		options = _mergeOptions(packOrStyle, options);
		_actionsBefore(options);
		GUI.Box(rect, new GUIContent(), _getStyle(GUIStyle.none, options));
		_actionsAfter(options);
	}
	public static void box(Rect rect, GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		GUI.Box(rect, new GUIContent(), _getStyle(style, options));
		_actionsAfter(options);
	}
	public static void box(Rect rect, params StylePack[] options) {
		box(rect, GUI.skin.box, options);
	}
	public static void box(Rect rect, Texture2D tex, GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		GUI.Box(rect, new GUIContent(tex), _getStyle(style, options));
		_actionsAfter(options);
	}
	public static void box(Rect rect, Texture2D tex, params StylePack[] options) {
		box(rect, tex, GUI.skin.box, options);
	}
	#endregion
	#region minibutton
	/// <summary>
	/// Uses the current skin's "minibutton" style, looked up by name on every call, as the base for
	/// the packs.
	/// </summary>
	public static bool minibutton(GUIContent content, params StylePack[] options) {
		_actionsBefore(options);
		var result = GUILayout.Button(_getContent(content, options), _getStyle(minibuttonDefaultStyle, options), _getOptions(options));
		_actionsAfter(options);
		return result;
	}
	public static bool minibutton(Texture2D tex, params StylePack[] options) {
		return minibutton(new GUIContent(tex), options);
	}
	public static bool minibutton(string title, params StylePack[] options) {
		return minibutton(new GUIContent(title), options);
	}
	#endregion
	#region toggle
	/// <summary>
	/// Returns the state reported by GUILayout.Toggle; the value passed in is only what gets
	/// displayed, so callers must keep the result.
	/// </summary>
	public static bool toggle(bool value, GUIContent content, GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		var result = GUILayout.Toggle(value, _getContent(content, options), _getStyle(style, options), _getOptions(options));
		_actionsAfter(options);
		return result;
	}
	public static bool toggle(bool value, string title, GUIStyle style, params StylePack[] options) {
		return toggle(value, new GUIContent(title), style, options);
	}
	public static bool toggle(bool value, Texture2D tex, GUIStyle style, params StylePack[] options) {
		return toggle(value, new GUIContent(tex), style, options);
	}
	public static bool toggle(bool value, GUIContent content, params StylePack[] options) { return toggle(value, content, GUI.skin.toggle, options); }
	public static bool toggle(bool value, string title, params StylePack[] options) { return toggle(value, title, GUI.skin.toggle, options); }
	public static bool toggle(bool value, Texture2D texture, params StylePack[] options) { return toggle(value, texture, GUI.skin.toggle, options); }

	/// <summary>
	/// Returns true only on the pass where the user flipped the toggle, and writes the new state
	/// into value then; on every other pass value is left untouched.
	/// </summary>
	public static bool toggle(ref bool value, GUIContent title, GUIStyle style, params StylePack[] options) {
		var result = toggle(value, new GUIContent(title), style, options);
		if (result == value)
			return false;
		value = result;
		return true;
	}
	public static bool toggle(ref bool value, string title, GUIStyle style, params StylePack[] options) {
		var result = toggle(value, new GUIContent(title), style, options);
		if (result == value)
			return false;
		value = result;
		return true;
	}
	public static bool toggle(ref bool value, Texture2D tex, GUIStyle style, params StylePack[] options) {
		var result = toggle(value, new GUIContent(tex), style, options);
		if (result == value)
			return false;
		value = result;
		return true;
	}
	public static bool toggle(ref bool value, GUIContent content, params StylePack[] options) { return toggle(ref value, content, GUI.skin.toggle, options); }
	public static bool toggle(ref bool value, string title, params StylePack[] options) { return toggle(ref value, title, GUI.skin.toggle, options); }
	public static bool toggle(ref bool value, Texture2D texture, params StylePack[] options) { return toggle(ref value, texture, GUI.skin.toggle, options); }
	#endregion
	#region label
	public static void label(GUIContent content, GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		GUILayout.Label(_getContent(content, options), _getStyle(style, options), _getOptions(options));
		_actionsAfter(options);
	}
	/// <summary>
	/// The default base is the skin's "label" style, passed by name.
	/// </summary>
	public static void label(GUIContent content, params StylePack[] options) {
		label(content, labelDefaultStyle, options);
	}
	public static void label(Texture2D tex, GUIStyle style, params StylePack[] options) {
		label(new GUIContent(tex), style, options);
	}
	public static void label(Texture2D tex, params StylePack[] options) {
		label(new GUIContent(tex), options);
	}
	public static void label(string text, GUIStyle style, params StylePack[] options) {
		label(new GUIContent(text), style, options);
	}
	/// <summary>
	/// Shows text.ToString(), so a null object reference throws here before anything is drawn.
	/// </summary>
	public static void label(object text, GUIStyle style, params StylePack[] options) {
		label(new GUIContent(text.ToString()), style, options);
	}
	public static void label(string text, params StylePack[] options) {
		label(new GUIContent(text), options);
	}
	public static void label(object text, params StylePack[] options) {
		label(new GUIContent(text.ToString()), options);
	}

	/// <summary>
	/// Fixed-rect label; as in the other Rect overloads, the packs' layout options are not used.
	/// </summary>
	public static void label(Rect rect, GUIContent content, GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		GUI.Label(rect, _getContent(content, options), _getStyle(style, options));
		_actionsAfter(options);
	}
	public static void label(Rect rect, GUIContent content, params StylePack[] options) {
		label(rect, content, labelDefaultStyle, options);
	}
	public static void label(Rect rect, Texture2D tex, GUIStyle style, params StylePack[] options) {
		label(rect, new GUIContent(tex), style, options);
	}
	public static void label(Rect rect, Texture2D tex, params StylePack[] options) {
		label(rect, new GUIContent(tex), options);
	}
	public static void label(Rect rect, string text, GUIStyle style, params StylePack[] options) {
		label(rect, new GUIContent(text), style, options);
	}
	public static void label(Rect rect, object text, GUIStyle style, params StylePack[] options) {
		label(rect, new GUIContent(text.ToString()), style, options);
	}
	public static void label(Rect rect, string text, params StylePack[] options) {
		label(rect, new GUIContent(text), options);
	}
	public static void label(Rect rect, object text, params StylePack[] options) {
		label(rect, new GUIContent(text.ToString()), options);
	}
	#endregion
	#region textbox
	/// <summary>
	/// A null text is shown and edited as an empty string. The field receives the text after the
	/// contentString functions, so the string it returns is the rewritten text plus the user's
	/// edit, not the caller's original.
	/// </summary>
	public static string textarea(string text, GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		var result = GUILayout.TextArea(_getContent(text ?? string.Empty, options), _getStyle(style, options), _getOptions(options));
		_actionsAfter(options);
		return result;
	}
	public static string textarea(string text, params StylePack[] options) {
		return textarea(text, GUI.skin.textArea, options);
	}
	public static string textarea(Rect r, string text, params StylePack[] options) {
		_actionsBefore(options);
		var result = GUI.TextArea(r, _getContent(text ?? string.Empty, options), _getStyle(GUI.skin.textArea, options));
		_actionsAfter(options);
		return result;
	}
	/// <summary>
	/// maxLength caps how many characters the user can type into the field.
	/// </summary>
	public static string textarea(string text, int maxLength, GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		var result = GUILayout.TextArea(_getContent(text ?? string.Empty, options), maxLength, _getStyle(style, options), _getOptions(options));
		_actionsAfter(options);
		return result;
	}
	public static string textarea(string text, int maxLength, params StylePack[] options) {
		return textarea(text, maxLength, GUI.skin.textArea, options);
	}
	/// <summary>
	/// Stores the edit and returns true only when the returned text differs from the caller's
	/// string. Because null is displayed as empty, a null text comes back as "" and reports true
	/// once; after that it stays "".
	/// </summary>
	public static bool textarea(ref string text, GUIStyle style, params StylePack[] options) {
		var result = textarea(text, style, options);
		if (text == result)
			return false;
		text = result;
		return true;
	}
	public static bool textarea(ref string text, params StylePack[] options) {
		return textarea(ref text, GUI.skin.textArea, options);
	}
	public static bool textarea(ref string text, int maxLength, GUIStyle style, params StylePack[] options) {
		var result = textarea(text, maxLength, style, options);
		if (text == result)
			return false;
		text = result;
		return true;
	}
	public static bool textarea(ref string text, int maxLength, params StylePack[] options) {
		return textarea(ref text, maxLength, GUI.skin.textArea, options);
	}
	#endregion
	#region textfield
	/// <summary>
	/// Single-line counterpart of textarea, with the same null-to-empty handling and text
	/// rewriting.
	/// </summary>
	public static string textfield(string text, GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		var result = GUILayout.TextField(_getContent(text ?? string.Empty, options), _getStyle(style, options), _getOptions(options));
		_actionsAfter(options);
		return result;
	}
	public static string textfield(string text, params StylePack[] options) {
		return textfield(text, GUI.skin.textField, options);
	}
	public static string textfield(string text, int maxLength, GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		var result = GUILayout.TextField(_getContent(text ?? string.Empty, options), maxLength, _getStyle(style, options), _getOptions(options));
		_actionsAfter(options);
		return result;
	}
	public static string textfield(string text, int maxLength, params StylePack[] options) {
		return textfield(text, maxLength, GUI.skin.textField, options);
	}
	/// <summary>
	/// Same change detection as the ref textarea overloads: true only when the returned string
	/// differs from the one passed in.
	/// </summary>
	public static bool textfield(ref string text, GUIStyle style, params StylePack[] options) {
		var result = textfield(text, style, options);
		if (text == result)
			return false;
		text = result;
		return true;
	}
	public static bool textfield(ref string text, params StylePack[] options) {
		return textfield(ref text, GUI.skin.textField, options);
	}
	public static bool textfield(ref string text, int maxLength, GUIStyle style, params StylePack[] options) {
		var result = textfield(text, maxLength, style, options);
		if (text == result)
			return false;
		text = result;
		return true;
	}
	public static bool textfield(ref string text, int maxLength, params StylePack[] options) {
		return textfield(ref text, maxLength, GUI.skin.textField, options);
	}
	#endregion
	#region space
	/// <summary>
	/// Inserts a fixed gap of space pixels along the current layout direction.
	/// </summary>
	public static void space(int space) {
		GUILayout.Space(space);
	}
	/// <summary>
	/// Flexible space that absorbs leftover room, for example pushing the following controls to the
	/// far side of a horizontal group.
	/// </summary>
	public static void space() {
		GUILayout.FlexibleSpace();
	}
	#endregion
	#region group
	/// <summary>
	/// Opens the horizontal group now and pushes the matching close onto endActions. The
	/// after-actions run only when end() pops that closure, so the packs' GUI state stays in effect
	/// for every control inside the group. The closure captures the options array itself, so
	/// changing its entries before the group closes changes which after-actions run.
	/// </summary>
	public static void begin_horizontal(GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		GUILayout.BeginHorizontal(_getStyle(style, options), _getOptions(options));
		endActions.Add(() => {
			GUILayout.EndHorizontal();
			_actionsAfter(options);
		});
	}
	/// <summary>
	/// GUIStyle.none draws no background, so the group only arranges its contents.
	/// </summary>
	public static void begin_horizontal(params StylePack[] options) {
		begin_horizontal(GUIStyle.none, options);
	}
	public static void begin_vertical(GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		GUILayout.BeginVertical(_getStyle(style, options), _getOptions(options));
		endActions.Add(() => {
			GUILayout.EndVertical();
			_actionsAfter(options);
		});
	}
	public static void begin_vertical(params StylePack[] options) {
		begin_vertical(GUIStyle.none, options);
	}

	/// <summary>
	/// Opens a horizontal group with a scroll view inside it; scroll is updated immediately with
	/// the position Unity returns for this pass. The pushed closure ends the scroll view before the
	/// group, keeping Unity's begin/end nesting intact.
	/// </summary>
	public static void begin_horizontal(ref Vector2 scroll, GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		GUILayout.BeginHorizontal(_getStyle(style, options), _getOptions(options));
		scroll = GUILayout.BeginScrollView(scroll);
		endActions.Add(() => {
			GUILayout.EndScrollView();
			GUILayout.EndHorizontal();
			_actionsAfter(options);
		});
	}
	public static void begin_horizontal(ref Vector2 scroll, params StylePack[] options) {
		begin_horizontal(ref scroll, GUIStyle.none, options);
	}
	public static void begin_vertical(ref Vector2 scroll, GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		GUILayout.BeginVertical(_getStyle(style, options), _getOptions(options));
		scroll = GUILayout.BeginScrollView(scroll);
		endActions.Add(() => {
			GUILayout.EndScrollView();
			GUILayout.EndVertical();
			_actionsAfter(options);
		});
	}
	public static void begin_vertical(ref Vector2 scroll, params StylePack[] options) {
		begin_vertical(ref scroll, GUIStyle.none, options);
	}

	/// <summary>
	/// Plain scroll view: only the packs' layout options are used, and no style is built.
	/// </summary>
	public static void begin_scroll(ref Vector2 scrollPos, params StylePack[] options) {
		_actionsBefore(options);
		scrollPos = GUILayout.BeginScrollView(scrollPos, _getOptions(options));
		endActions.Add(() => {
			GUILayout.EndScrollView();
			_actionsAfter(options);
		});
	}
	/// <summary>
	/// Builds the scroll view style from the skin's scrollView style plus the merged packs, uses
	/// the skin's default scrollbars and forces neither bar to show.
	/// </summary>
	public static void begin_scroll(ref Vector2 scrollPos, string packOrStyle, params StylePack[] options) {
		options = _mergeOptions(packOrStyle, options);
		_actionsBefore(options);
		scrollPos = GUILayout.BeginScrollView(scrollPos, false, false, GUI.skin.horizontalScrollbar, GUI.skin.verticalScrollbar, _getStyle(GUI.skin.scrollView, options), _getOptions(options));
		endActions.Add(() => {
			GUILayout.EndScrollView();
			_actionsAfter(options);
		});
	}
	/// <summary>
	/// Returns a disposable whose Dispose calls end(), so a using block closes the scroll view;
	/// scrollPos has already been written when this call returns.
	/// </summary>
	public static IDisposable group_scroll(ref Vector2 scrollPos, string packOrStyle, params StylePack[] options) {
		begin_scroll(ref scrollPos, packOrStyle, options);
		return new _Group();
	}
	public static IDisposable group_scroll(ref Vector2 scrollPos, params StylePack[] options) {
		begin_scroll(ref scrollPos, options);
		return new _Group();
	}
	/// <summary>
	/// Pops and runs the most recent closing action. Called with nothing open, it throws
	/// ArgumentOutOfRangeException because the index is -1. The entry is removed before it runs, so
	/// a closure that throws still leaves the stack one entry shorter.
	/// </summary>
	public static void end() {
		var act = endActions[endActions.Count - 1];
		endActions.RemoveAt(endActions.Count - 1);
		act();
	}
	/// <summary>
	/// Holds no state: disposing it closes whatever scope is newest on the shared stack, not
	/// necessarily the one it was returned with. Every begin inside its using block must therefore
	/// be matched by an end before the block exits, and disposing twice closes two scopes.
	/// </summary>
	private class _Group : IDisposable {
		public void Dispose() {
			OptionGui.end();
		}
	}
	public static IDisposable group_horizontal(params StylePack[] options) {
		begin_horizontal(options);
		return new _Group();
	}
	/// <summary>
	/// The named pack or style goes first among the packs; the base style is still GUIStyle.none
	/// from the overload this forwards to.
	/// </summary>
	public static IDisposable group_horizontal(string packOrStyle, params StylePack[] options) {
		begin_horizontal(_mergeOptions(packOrStyle, options));
		return new _Group();
	}
	public static IDisposable group_horizontal(GUIStyle style, params StylePack[] options) {
		begin_horizontal(style, options);
		return new _Group();
	}
	public static IDisposable group_vertical(params StylePack[] options) {
		begin_vertical(options);
		return new _Group();
	}
	public static IDisposable group_vertical(string packOrStyle, params StylePack[] options) {
		begin_vertical(_mergeOptions(packOrStyle, options));
		return new _Group();
	}
	public static IDisposable group_vertical(GUIStyle style, params StylePack[] options) {
		begin_vertical(style, options);
		return new _Group();
	}
	public static IDisposable group_horizontal(ref Vector2 scroll, params StylePack[] options) {
		begin_horizontal(ref scroll, options);
		return new _Group();
	}
	public static IDisposable group_horizontal(ref Vector2 scroll, GUIStyle style, params StylePack[] options) {
		begin_horizontal(ref scroll, style, options);
		return new _Group();
	}
	public static IDisposable group_vertical(ref Vector2 scroll, params StylePack[] options) {
		begin_vertical(ref scroll, options);
		return new _Group();
	}
	public static IDisposable group_vertical(ref Vector2 scroll, GUIStyle style, params StylePack[] options) {
		begin_vertical(ref scroll, style, options);
		return new _Group();
	}
	#endregion

	/// <summary>
	/// Saves the current enabled flag, sets the new one and pushes a closure that restores it.
	/// Nesting works because each closure holds the value it replaced. Example: with enabled true,
	/// begin_enabled(false) then begin_enabled(true) gives an inner end that restores false and an
	/// outer end that restores true.
	/// </summary>
	public static void begin_enabled(bool enabled) {
		var enabledOld = OptionGui.enabled;
		OptionGui.enabled = enabled;
		endActions.Add(() => { OptionGui.enabled = enabledOld; });
	}

	public static IDisposable group_enabled(bool enabled) {
		begin_enabled(enabled);
		return new _Group();
	}

	#region render
	/// <summary>
	/// Describes a control reserved by render or popup: its rect, its control id and whether it may
	/// take keyboard focus. The computed properties read Event.current on each access, so they
	/// describe the event being processed now, not the one at creation.
	/// </summary>
	public class _ControlInfo {
		/// <summary>
		/// Filtered for this id through GetTypeForControl, so it can differ from the raw
		/// Event.current.type that keyDown reads while another control holds hot or keyboard
		/// control.
		/// </summary>
		public EventType eventType { get { return Event.current.GetTypeForControl(id); } }
		/// <summary>
		/// True whenever the mouse is inside rect; it does not look at keyboard or hot control.
		/// </summary>
		public bool focused { get { return rect.Contains(Event.current.mousePosition); } }
		public bool keyDown { get { return Event.current.type == EventType.KeyDown; } }
		public bool keyUp { get { return eventType == EventType.KeyUp; } }
		/// <summary>
		/// Checks for button index 0 on any event type, so it only means something together with a
		/// mouse event check.
		/// </summary>
		public bool mouseLeft { get { return Event.current.button == 0; } }

		public bool mayBeKeyboardFocus;
		public Rect rect;
		public int id;

		/// <summary>
		/// Internal constructor: code outside this assembly gets instances only from the methods
		/// here.
		/// </summary>
		internal _ControlInfo() { }

		/// <summary>
		/// Passing true makes this control the hot control, and also the keyboard control when
		/// mayBeKeyboardFocus is set. Passing false clears hotControl only and leaves keyboard
		/// focus where it is.
		/// </summary>
		public void SetActive(bool value) {
			if (value) {
				GUIUtility.hotControl = id;
				if (mayBeKeyboardFocus)
					GUIUtility.keyboardControl = id;
			} else
				GUIUtility.hotControl = 0;
		}

		/// <summary>
		/// Opens an editor context menu anchored at rect with selectedId marked; the overloads
		/// without selectedId pass -1. The choice is not returned here: the callback built by
		/// PopupCallback.SetValueStandart gets this control's id, and CustomMenuApply picks the
		/// value up on a later GUI pass.
		/// </summary>
		public void CustomMenuDisplay(int selectedId, GUIContent[] variants) {
			EditorUtility.DisplayCustomMenu(rect, variants, selectedId, PopupCallback.SetValueStandart(id), null);
		}
		public void CustomMenuDisplay(GUIContent[] variants) {
			CustomMenuDisplay(-1, variants);
		}
		/// <summary>
		/// Each string is wrapped in a GUIContent in the same order, so menu indexes equal string
		/// indexes.
		/// </summary>
		public void CustomMenuDisplay(int selectedId, string[] variants) {
			CustomMenuDisplay(selectedId, variants.Select(x => new GUIContent(x)).ToArray());
		}
		public void CustomMenuDisplay(string[] variants) {
			CustomMenuDisplay(-1, variants);
		}
		public void CustomMenuDisplay(int selectedId, List<GUIContent> variants) {
			EditorUtility.DisplayCustomMenu(rect, variants.ToArray(), selectedId, PopupCallback.SetValueStandart(id), null);
		}
		public void CustomMenuDisplay(List<GUIContent> variants) {
			CustomMenuDisplay(-1, variants);
		}
		public void CustomMenuDisplay(int selectedId, List<string> variants) {
			CustomMenuDisplay(selectedId, variants.Select(x => new GUIContent(x)).ToArray());
		}
		public void CustomMenuDisplay(List<string> variants) {
			CustomMenuDisplay(-1, variants);
		}
		/// <summary>
		/// Returns false and leaves index alone unless PopupCallback reports a value for this id;
		/// in that case it writes the chosen index and returns true. GetControlID ids depend on the
		/// order of calls within a pass, so the control must sit in the same position both on the
		/// pass that opened the menu and on the pass that applies the choice.
		/// </summary>
		public bool CustomMenuApply(ref int index) {
			if (!PopupCallback.IsForControl(id))
				return false;
			index = PopupCallback.GetValue<int>();
			return true;
		}
	}

	/// <summary>
	/// Reserves a layout rect sized for the final content and style, takes a control id for it and
	/// draws the style only on Repaint events; input handling is left to the caller through the
	/// returned info. With mayBeFocus true the id is keyboard-focusable, and SetActive(true) also
	/// takes keyboard control.
	/// </summary>
	public static _ControlInfo render(GUIContent content, GUIStyle style, bool mayBeFocus, params StylePack[] options) {
		_actionsBefore(options);
		style = _getStyle(style, options);
		content = _getContent(content, options);
		var opts = _getOptions(options);
		var info = new _ControlInfo {
			rect = GUILayoutUtility.GetRect(content, style, opts),
			mayBeKeyboardFocus = mayBeFocus,
		};
		// The hint is a hash of one fixed string shared by all render calls. It only separates
		// these ids from controls with other hints, so ids still depend on call order.
		info.id = GUIUtility.GetControlID("render_lorvozo".GetHashCode(), mayBeFocus ? FocusType.Keyboard : FocusType.Passive, info.rect);
		// Other event types still reserve the rect and the id but draw nothing, which keeps the
		// layout and id sequences the same across passes.
		if (Event.current.type == EventType.Repaint)
			style.Draw(info.rect, content, info.id);
		_actionsAfter(options);
		return info;
	}

	/// <summary>
	/// Uses GUIStyle.none as the base and no keyboard focus, so any visible style must come from
	/// the merged pack or named skin style.
	/// </summary>
	public static _ControlInfo render(GUIContent content, string packOrStyle, params StylePack[] options) {
		options = _mergeOptions(packOrStyle, options);
		return render(content, GUIStyle.none, false, options);
	}
	public static _ControlInfo render(string content, string packOrStyle, params StylePack[] options) {
		options = _mergeOptions(packOrStyle, options);
		return render(new GUIContent(content), GUIStyle.none, false, options);
	}
	public static _ControlInfo render(Texture2D content, string packOrStyle, params StylePack[] options) {
		options = _mergeOptions(packOrStyle, options);
		return render(new GUIContent(content), GUIStyle.none, false, options);
	}

	public static _ControlInfo render(string text, GUIStyle style, bool mayBeFocus, params StylePack[] options) {
		return render(new GUIContent(text), style, mayBeFocus, options);
	}
	public static _ControlInfo render(Texture2D tex, GUIStyle style, bool mayBeFocus, params StylePack[] options) {
		return render(new GUIContent(tex), style, mayBeFocus, options);
	}
	#endregion

	#region matrix
	public static void begin_matrix(Matrix4x4 matrix) {
		var oldMatrix = GUI.matrix;
		GUI.matrix = matrix;
		endActions.Add(() => {
			GUI.matrix = oldMatrix;
		});
	}
	public static IDisposable group_matrix(Matrix4x4 matrix) {
		begin_matrix(matrix);
		return new _Group();
	}
	#endregion

	#region controlGroup
	public static void control_focus(string controlName) {
		GUI.FocusControl(controlName);
	}
	#endregion

	#region popup
	/// <summary>
	/// Reserves a zero-size rect at position, opens the menu only when show is true, then applies
	/// any pending result for this id. It returns either the chosen index or the index passed in.
	/// The call has to run on every pass, including the one after a selection, for the pending
	/// value to be picked up.
	/// </summary>
	public static int popup(Vector2 position, bool show, int index, string[] variants) {
		var info = new _ControlInfo {
			rect = new Rect(position.x, position.y, 0, 0)
		};
		info.id = GUIUtility.GetControlID("render_lorvozo_popup".GetHashCode(), FocusType.Passive, info.rect);
		if (show)
			info.CustomMenuDisplay(index, variants);
		info.CustomMenuApply(ref index);
		return index;
	}

	/// <summary>
	/// render reserves the rect and the id that the menu result is matched against; the GUI.Button
	/// over the same rect detects the click that opens the menu. The caller's index is returned
	/// unchanged until a selection arrives on a later pass.
	/// </summary>
	public static int popup(GUIContent content, int index, string[] variants, GUIStyle style, params StylePack[] options) {
		var info = render(content, style, false, options);
		if (GUI.Button(info.rect, _getContent(content, options), _getStyle(style, options)))
			info.CustomMenuDisplay(index, variants);
		info.CustomMenuApply(ref index);
		return index;
	}
	/// <summary>
	/// variants is invoked only when the button is clicked, so the list is built only when the menu
	/// opens.
	/// </summary>
	public static int popup(GUIContent content, int index, Func<string[]> variants, GUIStyle style, params StylePack[] options) {
		var info = render(content, style, false, options);
		if (GUI.Button(info.rect, _getContent(content, options), _getStyle(style, options)))
			info.CustomMenuDisplay(index, variants());
		info.CustomMenuApply(ref index);
		return index;
	}
	/// <summary>
	/// The menu shows strs applied to each item. After a selection, variants() is invoked again and
	/// action receives the item at the chosen index, so that list must still hold the same items in
	/// the same order as when the menu was shown. An index of -1 skips the action.
	/// </summary>
	public static int popup<T>(GUIContent content, int index, Func<IList<T>> variants, Func<T, string> strs, Action<T> action, GUIStyle style, params StylePack[] options) {
		var info = render(content, style, false, options);
		if (GUI.Button(info.rect, _getContent(content, options), _getStyle(style, options)))
			info.CustomMenuDisplay(index, variants().Select(strs).ToArray());
		if (info.CustomMenuApply(ref index) && index != -1) action(variants()[index]);
		return index;
	}
	public static int popup<T>(GUIContent content, int index, Func<IList<T>> variants, Func<T, string> strs, Action<T> action, params StylePack[] options) {
		// Uses the skin's "button" style, by name, as the base for both render and the click test.
		var info = render(content, "button", false, options);
		if (GUI.Button(info.rect, _getContent(content, options), _getStyle("button", options)))
			info.CustomMenuDisplay(index, variants().Select(strs).ToArray());
		if (info.CustomMenuApply(ref index) && index != -1) action(variants()[index]);
		return index;
	}
	/// <summary>
	/// Merges the named pack or style first, then forwards to the overload with the "button" base
	/// style.
	/// </summary>
	public static int popup<T>(GUIContent content, int index, Func<IList<T>> variants, Func<T, string> strs, Action<T> action, string packOrStyle, params StylePack[] options) {
		return popup<T>(content, index, variants, strs, action, _mergeOptions(packOrStyle, options));
	}
	#endregion
	#region selection grid
	/// <summary>
	/// contents pass through the top-level contentString functions before display; the returned
	/// index is the one GUILayout.SelectionGrid reports, with xCount items per row.
	/// </summary>
	public static int selection_grid(int indexSelected, GUIContent[] contents, int xCount, GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		var result = GUILayout.SelectionGrid(indexSelected, _getContent(contents, options), xCount, _getStyle(style, options), _getOptions(options));
		_actionsAfter(options);
		return result;
	}
	#endregion

	#region intfield
	/// <summary>
	/// Editor-only number field drawn in rect; it returns the edited number, or the value passed in
	/// when nothing was typed.
	/// </summary>
	public static int intfield(Rect rect, int value, GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		var result = EditorGUI.IntField(rect, value, _getStyle(style, options));
		_actionsAfter(options);
		return result;
	}
	public static int intfield(Rect rect, int value, params StylePack[] options) {
		return intfield(rect, value, EditorStyles.numberField, options);
	}
	/// <summary>
	/// Writes the number back and returns true only when it changed on this pass.
	/// </summary>
	public static bool intfield(Rect rect, ref int value, GUIStyle style, params StylePack[] options) {
		var result = intfield(rect, value, style, options);
		if (result != value) {
			value = result;
			return true;
		}
		return false;
	}
	public static bool intfield(Rect rect, ref int value, params StylePack[] options) {
		return intfield(rect, ref value, EditorStyles.numberField, options);
	}

	public static int intfield(int value, GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		var result = EditorGUILayout.IntField(value, _getStyle(style, options), _getOptions(options));
		_actionsAfter(options);
		return result;
	}
	public static int intfield(int value, params StylePack[] options) {
		return intfield(value, EditorStyles.numberField, options);
	}
	public static bool intfield(ref int value, GUIStyle style, params StylePack[] options) {
		var result = intfield(value, style, options);
		if (result != value) {
			value = result;
			return true;
		}
		return false;
	}
	public static bool intfield(ref int value, params StylePack[] options) {
		return intfield(ref value, EditorStyles.numberField, options);
	}
	#endregion
	#region floatfield
	public static float floatfield(Rect rect, float value, GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		var result = EditorGUI.FloatField(rect, value, _getStyle(style, options));
		_actionsAfter(options);
		return result;
	}
	/// <summary>
	/// Passes the style name "numberField", while the other defaults here use
	/// EditorStyles.numberField directly.
	/// </summary>
	public static float floatfield(Rect rect, float value, params StylePack[] options) {
		return floatfield(rect, value, "numberField", options);
	}
	public static bool floatfield(Rect rect, ref float value, GUIStyle style, params StylePack[] options) {
		var result = floatfield(rect, value, style, options);
		if (result != value) {
			value = result;
			return true;
		}
		return false;
	}
	public static bool floatfield(Rect rect, ref float value, params StylePack[] options) {
		return floatfield(rect, ref value, EditorStyles.numberField, options);
	}

	public static float floatfield(float value, GUIStyle style, params StylePack[] options) {
		_actionsBefore(options);
		var result = EditorGUILayout.FloatField(value, _getStyle(style, options), _getOptions(options));
		_actionsAfter(options);
		return result;
	}
	public static float floatfield(float value, params StylePack[] options) {
		return floatfield(value, EditorStyles.numberField, options);
	}
	public static bool floatfield(ref float value, GUIStyle style, params StylePack[] options) {
		var result = floatfield(value, style, options);
		if (result != value) {
			value = result;
			return true;
		}
		return false;
	}
	public static bool floatfield(ref float value, params StylePack[] options) {
		return floatfield(ref value, EditorStyles.numberField, options);
	}
	#endregion

	#region objectfield
	/// <summary>
	/// The accepted type is value's runtime type, or UnityEngine.Object when value is null.
	/// Example: with a Material assigned, only Materials can be picked or dropped; with null, any
	/// object is accepted. Only the packs' before- and after-actions run here; their style and
	/// layout parts are not used.
	/// </summary>
	public static UnityEngine.Object objectfield(Rect rect, UnityEngine.Object value, bool allowSceneObject, params StylePack[] options) {
		_actionsBefore(options);
		var result = EditorGUI.ObjectField(rect, value, value != null ? value.GetType() : typeof(UnityEngine.Object), allowSceneObject);
		_actionsAfter(options);
		return result;
	}
	public static UnityEngine.Object objectfield(Rect rect, UnityEngine.Object value, params StylePack[] options) {
		return objectfield(rect, value, true, options);
	}
	public static bool objectfield(Rect rect, ref UnityEngine.Object value, bool allowSceneObject, params StylePack[] options) {
		var result = objectfield(rect, value, allowSceneObject, options);
		if (result != value) {
			value = result;
			return true;
		}
		return false;
	}
	public static bool objectfield(Rect rect, ref UnityEngine.Object value, params StylePack[] options) {
		return objectfield(rect, ref value, true, options);
	}

	public static T objectfield<T>(T value, params StylePack[] options) where T : UnityEngine.Object {
		return objectfield(value, true, options);
	}
	/// <summary>
	/// The field is restricted to T and its result is cast with as, so anything that is not a T
	/// comes back null. The packs' layout options apply here, but their style does not.
	/// </summary>
	public static T objectfield<T>(T value, bool allowSceneObject, params StylePack[] options) where T : UnityEngine.Object {
		_actionsBefore(options);
		var result = EditorGUILayout.ObjectField(value, typeof(T), allowSceneObject, _getOptions(options));
		_actionsAfter(options);
		return result as T;
	}
	public static bool objectfield<T>(ref T value, bool allowSceneObject, params StylePack[] options) where T : UnityEngine.Object {
		var result = objectfield(value, allowSceneObject, options);
		if (result != value) {
			value = result;
			return true;
		}
		return false;
	}
	public static bool objectfield<T>(ref T value, params StylePack[] options) where T : UnityEngine.Object {
		return objectfield(ref value, true, options);
	}
	#endregion
	#region vectorfield
	/// <summary>
	/// Drawn with an empty label; only the packs' layout options and actions are used.
	/// </summary>
	public static Vector2 vectorfield(Vector2 vector, params StylePack[] options) {
		_actionsBefore(options);
		var result = EditorGUILayout.Vector2Field(new GUIContent(), vector, _getOptions(options));
		_actionsAfter(options);
		return result;
	}
	public static Vector3 vectorfield(Vector3 vector, params StylePack[] options) {
		_actionsBefore(options);
		var result = EditorGUILayout.Vector3Field(new GUIContent(), vector, _getOptions(options));
		_actionsAfter(options);
		return result;
	}
	public static Vector4 vectorfield(Vector4 vector, params StylePack[] options) {
		_actionsBefore(options);
		var result = EditorGUILayout.Vector4Field(string.Empty, vector, _getOptions(options));
		_actionsAfter(options);
		return result;
	}
	/// <summary>
	/// Unity's vector != is approximate, so an edit smaller than its tolerance reports false and
	/// leaves vector unchanged.
	/// </summary>
	public static bool vectorfield(ref Vector2 vector, params StylePack[] options) {
		var result = vectorfield(vector, options);
		if (result != vector) {
			vector = result;
			return true;
		}
		return false;
	}
	public static bool vectorfield(ref Vector3 vector, params StylePack[] options) {
		var result = vectorfield(vector, options);
		if (result != vector) {
			vector = result;
			return true;
		}
		return false;
	}
	public static bool vectorfield(ref Vector4 vector, params StylePack[] options) {
		var result = vectorfield(vector, options);
		if (result != vector) {
			vector = result;
			return true;
		}
		return false;
	}
	#endregion
	/// <summary>
	/// Resolves packname first as a registered pack through StylePack.pack, then as a style in the
	/// current GUI.skin wrapped by StylePack.style, and throws an Exception naming it if neither
	/// exists. The result is a new array with that pack at index 0: it applies before the caller's
	/// packs in style and text processing, its before-action runs last and its after-action runs
	/// first. The caller's array is not modified.
	/// </summary>
	private static StylePack[] _mergeOptions(string packname, StylePack[] options) {
		var css = StylePack.pack(packname, true);
		if (css == null) {
			var style = GUI.skin.FindStyle(packname);
			if (style == null)
				throw new Exception("Отсутствуют пак или стиль с именем '" + packname + "'");
			css = StylePack.style(style);
		}
		if (options != null) {
			var lst = new List<StylePack>(options);
			lst.Insert(0, css);
			return lst.ToArray();
		}
		return new[] { css };
	}

	/// <summary>
	/// Copies GUILayoutUtility.GetLastRect into rect only while guievent.repaint is true. On other
	/// passes rect keeps its value; if it still equals default(Rect), the current event is consumed
	/// with Use(), so controls later in this pass see it as already used.
	/// </summary>
	public static void setLastRect(ref Rect rect) {
		if (!guievent.repaint) {
			if (rect == default(Rect)) Event.current.Use();
			return;
		}
		rect = GUILayoutUtility.GetLastRect();
	}

	/// <summary>
	/// Shortcuts to the current GUI.skin, which can also be set, and to the built-in editor skins,
	/// fetched from EditorGUIUtility on each access.
	/// </summary>
	public static class skins {
		public static GUISkin current { get { return GUI.skin; } set { GUI.skin = value; } }
		public static GUISkin inspector { get { return EditorGUIUtility.GetBuiltinSkin(EditorSkin.Inspector); } }
		public static GUISkin game { get { return EditorGUIUtility.GetBuiltinSkin(EditorSkin.Game); } }
		public static GUISkin scene { get { return EditorGUIUtility.GetBuiltinSkin(EditorSkin.Scene); } }
	}

	/// <summary>
	/// Takes the next control id with FocusType.Native and no hint, so the id depends only on call
	/// order within the pass.
	/// </summary>
	public static int getControlId() {
		return GUIUtility.GetControlID(FocusType.Native);
	}
	public static int getControlId(FocusType focusType) {
		return GUIUtility.GetControlID(focusType);
	}
}
