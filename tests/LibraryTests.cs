/*
 * Exercises OptionGui, StylePack and the guidata, guievent, W3Settings, SerializableRect and
 * System.Monads helpers through ProjectTest's Pass. Pass runs a GUI callback for an event type or
 * a full Event and, judging by the assertions, returns one line per drawn control giving its rect,
 * style name, text and state flags. Several tests hand one callback to a series of passes, so a
 * click or key in one pass shows up in the values read after the next. StylePack keeps its
 * registered packs in static state shared by every test in the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Monads;
using System.Reflection;
using UnityEditor;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>OptionGui and StylePack, run in GUI passes of a window.</summary>
public class OptionGuiTests : ProjectTest {
	[Fact]
	public void EveryControlFamilyDrawsWithItsPacks() {
		var lines = Pass(EventType.Repaint, () => {
			OptionGui.button("Button", StylePack.width(50), StylePack.enabled(false));
			OptionGui.box(StylePack.height(30));
			OptionGui.minibutton("Mini", StylePack.label("Named"));
			OptionGui.toggle(true, "Toggle", StylePack.hidden(5));
			OptionGui.label("Label", StylePack.hidden(5));
			OptionGui.textarea("Area", StylePack.style(GUI.skin.GetStyle("HelpBox")));
			OptionGui.textfield("Field", StylePack.color_background(Color.white));
			OptionGui.intfield(7);
			OptionGui.floatfield(1.5f);
			OptionGui.objectfield<Material>(null);
			OptionGui.vectorfield(new Vector3(1, 2, 3));
			OptionGui.selection_grid(1, new[] { new GUIContent("x"), new GUIContent("y") }, 2, GUI.skin.button);
			OptionGui.render("Render", "PreButton");
			OptionGui.popup(new GUIContent("Popup"), 0, new[] { "a" }, GUI.skin.button);
			OptionGui.objectfield(new Rect(0, 300, 100, 18), null);
		});
		// Unsized controls fill the 600-wide window in 18-high rows stacked downward, so the
		// 30-high box moves the next row from 18 to 48. The label pack draws a 100-wide "Named:"
		// before the minibutton on the same row. hidden(5) cuts "Toggle" to the five characters
		// "To..." but leaves "Label" whole. The two-column grid splits 600 into two 300-wide cells
		// and marks the selected one on.
		Assert.Equal(new[] {
			"(0, 0, 50, 18) [button] \"Button\" disabled",
			"(0, 18, 600, 30) [box] \"\"",
			"(0, 48, 100, 18) [label] \"Named:\"",
			"(100, 48, 100, 18) [minibutton] \"Mini\"",
			"(0, 66, 600, 18) [toggle] \"To...\" on",
			"(0, 84, 600, 18) [label] \"Label\"",
			"(0, 102, 600, 18) [HelpBox] \"Area\"",
			"(0, 120, 600, 18) [textfield] \"Field\"",
			"(0, 138, 600, 18) [numberField] \"7\"",
			"(0, 156, 600, 18) [numberField] \"1.5\"",
			"(0, 174, 600, 18) [textfield] \"None (Material)\"",
			"(0, 192, 600, 18) [textfield] \"(1, 2, 3)\"",
			"(0, 210, 300, 18) [button] \"x\"",
			"(300, 210, 300, 18) [button] \"y\" on",
			"(0, 228, 600, 18) [PreButton] \"Render\"",
			"(0, 246, 600, 18) [button] \"Popup\"",
			"(0, 246, 600, 18) [button] \"Popup\"",
			"(0, 300, 100, 18) [textfield] \"None (Object)\"",
		}, lines);
	}

	[Fact]
	public void WrappingPacksUnwindInStackOrder() {
		var during = new Color();
		var after = new List<object>();
		var pivot = StylePack.render_scale(3f, new Vector2(0, 28));
		var lines = Pass(EventType.Repaint, () => {
			// The P: prefix is drawn unscaled and enabled, while L is doubled and disabled. The L
			// line matches a layout rect of (105, 5, 100, 18), placed after the 100-wide prefix
			// and the space of 5, which the scale of 2 turns into (210, 10, 200, 36).
			OptionGui.label("L", StylePack.space(5), StylePack.render_scale(2f), StylePack.enabled(false), StylePack.label("P"),
				StylePack.color_background(new Color(0, 0, 0)), StylePack.style_action(s => during = GUI.backgroundColor));
			after.AddRange(new object[] { GUI.enabled, GUI.matrix, GUI.backgroundColor });
			// The row below L starts at 5 + 18 + 5 = 28, the pivot's own y. Scaling by 3 about it
			// keeps y at 28 and turns 600 by 18 into 1800 by 54.
			OptionGui.label("Next", StylePack.vertical_centrize(), StylePack.render_scale(3f, new Vector2(0, 28)));
			// render_inverse applies the reciprocal scale about the origin, so the next row at 28
			// + 18 = 46 becomes y 23, and 600 by 18 becomes 300 by 9.
			OptionGui.label("Inverse", StylePack.render_inverse(), StylePack.render_scale(2f));
			after.Add(GUI.matrix);
			OptionGui.begin_matrix(Matrix4x4.Scale(new Vector3(2, 2, 1)));
			// The pack's scale acts after the begun matrix: the row at 64 doubles to 128, then
			// scaling by 3 about y 28 gives 28 + 100 × 3 = 328, and the size grows sixfold to 3600
			// by 108.
			OptionGui.label("Pivot", pivot);
			after.Add(GUI.matrix);
			OptionGui.end();
		});
		Assert.Equal(new[] {
			"(0, 0, 100, 18) [label] \"P:\"",
			"(210, 10, 200, 36) [label] \"L\" disabled",
			"(0, 28, 1800, 54) [label] \"Next\"",
			"(0, 23, 300, 9) [label] \"Inverse\"",
			"(0, 328, 3600, 108) [label] \"Pivot\"",
		}, lines);
		Assert.Equal(new Color(0, 0, 0), during);
		Assert.Equal(new object[] { true, Matrix4x4.identity, Color.white, Matrix4x4.identity, Matrix4x4.Scale(new Vector3(2, 2, 1)) }, after);
	}

	[Fact]
	public void NamedPackComesBeforeASkinStyleAndAnUnknownNameThrows() {
		// A pack registered under a skin style's name takes precedence over the skin's style, so
		// line a draws as Radio, while PreButton, which is not registered, still comes from the
		// skin.
		StylePack.RegisterPack("HelpBox", false, StylePack.style(GUI.skin.GetStyle("Radio")));
		var lines = Pass(EventType.Repaint, () => {
			OptionGui.render("a", "HelpBox");
			OptionGui.render("b", "PreButton");
		});
		Assert.Equal(new[] { "(0, 0, 600, 18) [Radio] \"a\"", "(0, 18, 600, 18) [PreButton] \"b\"" }, lines);
		var error = Assert.Throws<Exception>(() => Pass(EventType.Repaint, () => OptionGui.render("c", "NoSuchStyle")));
		Assert.Contains("NoSuchStyle", error.Message);
	}

	[Fact]
	public void RefOverloadsReportOnlyAChange() {
		var text = "ab";
		var number = 1;
		var on = false;
		var changes = new List<bool>();
		Action gui = () => {
			changes.Add(OptionGui.textfield(ref text));
			changes.Add(OptionGui.intfield(ref number));
			changes.Add(OptionGui.toggle(ref on, "t"));
		};
		// The rows are the textfield at y 0, the intfield at 18 and the toggle at 36. The click at
		// y 40 flips the toggle (the sixth result). The click at y 20 changes nothing but leaves
		// the intfield taking keys, so the typed 5 turns 1 into 15 (the eleventh result) while the
		// text stays ab.
		Pass(EventType.Repaint, gui);
		Pass(new Event { type = EventType.MouseDown, mousePosition = new Vector2(5, 40) }, gui);
		Pass(new Event { type = EventType.MouseDown, mousePosition = new Vector2(5, 20) }, gui);
		Pass(new Event { type = EventType.KeyDown, character = '5' }, gui);
		Assert.Equal(new[] { false, false, false, false, false, true, false, false, false, false, true, false }, changes);
		Assert.Equal(("ab", 15, true), (text, number, on));
	}

	[Fact]
	public void EndClosesTheInnermostGroup() {
		Rect inner = default(Rect), outer = default(Rect);
		Pass(EventType.Repaint, () => {
			OptionGui.begin_vertical(StylePack.width(50));
			OptionGui.begin_horizontal();
			OptionGui.label("x");
			OptionGui.label("y");
			OptionGui.end();
			inner = GUILayoutUtility.GetLastRect();
			OptionGui.end();
			outer = GUILayoutUtility.GetLastRect();
		});
		// The horizontal group spans its two labels at 200 wide, while the vertical group keeps
		// its fixed width of 50. A further end with no group open throws.
		Assert.Equal(new Rect(0, 0, 200, 18), inner);
		Assert.Equal(new Rect(0, 0, 50, 18), outer);
		Assert.Throws<ArgumentOutOfRangeException>(() => OptionGui.end());
	}

	[Fact]
	public void PopupResultReachesOnlyTheControlThatOpenedIt() {
		int a = 0, b = 0;
		Action gui = () => {
			a = OptionGui.popup(new GUIContent("A"), a, new[] { "x", "y", "z" }, GUI.skin.button);
			b = OptionGui.popup(new GUIContent("B"), b, new[] { "x", "y", "z" }, GUI.skin.button);
		};
		var lines = Pass(new Event { type = EventType.MouseDown, mousePosition = new Vector2(5, 20) }, gui);
		Assert.Equal(new[] { "menu 0: x (selected)", "menu 1: y", "menu 2: z" }, lines);
		EditorUtility.SelectCustomMenuItem(2);
		// The click at y 20 fell on B's row, so once item 2 is picked, the next pass hands it only
		// to B. A stays 0, and PopupCallback.instance is cleared.
		Pass(EventType.Layout, gui);
		Assert.Equal((0, 2), (a, b));
		Assert.Null(PopupCallback.instance);
	}

	/// <summary>
	/// Starts the toggle's style at the given font style, applies the pack after it, and reads the
	/// resulting fontStyle through style_action.
	/// </summary>
	static FontStyle Apply(FontStyle start, StylePack pack) {
		var result = start;
		OptionGui.toggle(false, "x", StylePack.font_style(start), pack, StylePack.style_action(s => result = s.fontStyle));
		return result;
	}

	[Fact]
	public void BoldAndItalicSetAndClearOnEachFontStyle() {
		FontStyle N = FontStyle.Normal, B = FontStyle.Bold, I = FontStyle.Italic, BI = FontStyle.BoldAndItalic;
		var starts = new[] { N, B, I, BI };
		var results = new List<FontStyle[]>();
		Pass(EventType.Layout, () => {
			foreach (var pack in new[] { StylePack.bold(), StylePack.bold(false), StylePack.italic(true), StylePack.italic(false) })
				results.Add(starts.Select(x => Apply(x, pack)).ToArray());
		});
		// bold sets the bold part and bold(false) clears it, keeping italic, so Italic becomes
		// BoldAndItalic and BoldAndItalic becomes Italic. italic works the same way on the italic
		// part.
		Assert.Equal(new[] { B, B, BI, BI }, results[0]);
		Assert.Equal(new[] { N, N, I, I }, results[1]);
		Assert.Equal(new[] { I, BI, I, BI }, results[2]);
		Assert.Equal(new[] { N, B, N, B }, results[3]);
	}

	[Fact]
	public void AlignPacksMoveTheRowOrColumnOfEachAnchor() {
		var packs = new Dictionary<string, Func<int, int, int>> {
			["align_left"] = (row, column) => row * 3,
			["align_right"] = (row, column) => row * 3 + 2,
			["align_center_x"] = (row, column) => 3 + column,
			["align_center_y"] = (row, column) => row * 3 + 1,
			["align_top"] = (row, column) => column,
			["align_bottom"] = (row, column) => 6 + column,
		};
		Pass(EventType.Layout, () => {
			foreach (var pack in packs) {
				// Anchors 0 to 8 run row by row, so the row is anchor / 3 and the column is anchor
				// % 3. align_left and align_right change only the column, and align_top and
				// align_bottom only the row. align_center_x moves to the middle row and
				// align_center_y to the centre column, so LowerRight (8) becomes MiddleRight (5)
				// or LowerCenter (7) respectively.
				for (var anchor = 0; anchor < 9; anchor++) {
					var result = TextAnchor.UpperLeft;
					var align = (StylePack)typeof(StylePack).GetMethod(pack.Key).Invoke(null, null);
					OptionGui.label("x", StylePack.align((TextAnchor)anchor), align, StylePack.style_action(s => result = s.alignment));
					Assert.Equal((TextAnchor)pack.Value(anchor / 3, anchor % 3), result);
				}
			}
		});
	}

	static int FontSize(string key) {
		var size = -1;
		OptionGui.label("x", StylePack.pack(key), StylePack.style_action(s => size = s.fontSize));
		return size;
	}

	[Fact]
	public void RegisteredPacksChainTheOpenParent() {
		int child = 0, after = 0;
		// Registering with true returns a scope, and packs registered while it is open chain to
		// it. So test-child reports size 20, while test-after, registered once the scope is
		// disposed, reports 0.
		using (StylePack.RegisterPack("test-parent", true, StylePack.font_size(20))) {
			StylePack.RegisterPack("test-child", false, StylePack.bold());
		}
		StylePack.RegisterPack("test-after", false, StylePack.bold());
		Pass(EventType.Layout, () => {
			child = FontSize("test-child");
			after = FontSize("test-after");
		});
		Assert.Equal((20, 0), (child, after));
		// A missing name throws with the name in the message, unless the second argument is true,
		// which gives null instead.
		Assert.Contains("test-missing", Assert.Throws<Exception>(() => StylePack.pack("test-missing")).Message);
		Assert.Null(StylePack.pack("test-missing", true));
	}

	[Fact]
	public void PacksLoadLazilyThroughTheDelegate() {
		var cssPacks = typeof(StylePack).GetField("cssPacks", BindingFlags.Static | BindingFlags.NonPublic);
		// Nulls the private cache through reflection so that the next lookup must load the packs
		// again.
		cssPacks.SetValue(null, null);
		var loads = 0;
		StylePack.loadCssPacksDelegate = () => {
			loads++;
			StylePack.RegisterPack("lazy", false, StylePack.font_size(9));
		};
		try {
			// The delegate runs on the first lookup and not on the second, so packs load once and
			// not before they are first needed.
			Assert.Equal(0, loads);
			Assert.NotNull(StylePack.pack("lazy"));
			Assert.NotNull(StylePack.pack("lazy"));
			Assert.Equal(1, loads);
		} finally {
			StylePack.loadCssPacksDelegate = null;
		}
	}
}

/// <summary>guidata, guievent, W3Settings, SerializableRect and System.Monads.</summary>
public class HelperTests : ProjectTest {
	[Fact]
	public void GuidataKeepsControlDataAndReplaysRepaintRects() {
		var data = guidata.getOrCreate(4242);
		Assert.Same(data, guidata.getOrCreate(4242));
		data.data = "text";
		// Asking for an int while data holds a string gives 0 and, as the next line shows, stores
		// that 0 in place of the string.
		Assert.Equal(0, data.GetDataOrDefault<int>());
		Assert.Equal(0, data.data);

		var rects = new List<Rect>();
		var types = new List<EventType>();
		Action gui = () => {
			OptionGui.label("x", StylePack.height(30));
			rects.Add(guidata.getLastRect());
			types.Add(Event.current.type);
			data.RegisterAsLastRect();
			rects.Add(data.rect);
			data.Apply();
			rects.Add(data.rect);
		};
		Pass(EventType.MouseDown, gui);
		Pass(EventType.Repaint, gui);
		Pass(EventType.MouseDown, gui);
		var label = new Rect(0, 0, 600, 30);
		// In each pass the rects are getLastRect, then data.rect after RegisterAsLastRect, then
		// data.rect after Apply. The first MouseDown sees only empty rects. The Repaint pass
		// records the 600 by 30 label, but only Apply copies it into data. The second MouseDown
		// gets the label rect back from all three.
		Assert.Equal(new[] { new Rect(), new Rect(), new Rect(), label, new Rect(), label, label, label, label }, rects);
		Assert.Equal(new[] { EventType.Used, EventType.Repaint, EventType.MouseDown }, types);

		var last = default(Rect);
		Assert.Equal(2, Pass(EventType.Repaint, () => {
			OptionGui.label("a");
			OptionGui.setLastRect(ref last);
			OptionGui.label("b");
		}).Length);
		Assert.Equal(new Rect(0, 0, 600, 18), last);
	}

	[Fact]
	public void GuieventMatchesHotkeysOnTheCurrentOrPickedEvent() {
		var results = new List<bool>();
		Action gui = () => results.AddRange(new[] {
			guievent.useHotkeyDown("ctrl+s"), guievent.useHotkeyDown("Ctrl + Shift + S"), guievent.useHotkeyDown("d"),
			guievent.useHotkey("ctrl+s"), guievent.useHotkey("alt+s"), guievent.downKeyIs(KeyCode.S)
		});
		Pass(new Event { type = EventType.KeyDown, keyCode = KeyCode.S, control = true }, gui);
		Pass(new Event { type = EventType.KeyUp, keyCode = KeyCode.S, control = true }, gui);
		// On KeyDown S with Ctrl, both hotkey calls match ctrl+s but not the combinations that
		// need Shift, Alt or another key, and downKeyIs(S) holds. On KeyUp, only
		// useHotkey("ctrl+s") still matches.
		Assert.Equal(new[] { true, false, false, true, false, true, false, false, false, true, false, false }, results);

		// Pick makes guievent read the given event instead of the current one until Default
		// restores it. The finally block makes sure that happens even when an assertion fails.
		guievent.Pick(new Event { type = EventType.MouseDown, button = 1 });
		try {
			Assert.True(guievent.downRight);
			Assert.False(guievent.downLeft);
		} finally {
			guievent.Default();
		}
		Assert.False(guievent.downRight);
	}

	[Fact]
	public void W3SettingsIsCreatedOnceTakesSubObjectsAndReloads() {
		const string path = "Assets/Importers/Warcraft 3/Editor/Settings.asset";
		var settings = W3Settings.Get();
		Assert.True(File.Exists(path));
		Assert.Same(settings, W3Settings.Get());

		settings.RegisterObject(new Material { name = "sub" });
		// The material is stored as a sub-asset, so the path holds two assets and the file text
		// names it.
		Assert.Equal(2, AssetDatabase.LoadAllAssetsAtPath(path).Length);
		Assert.Contains("Material \"sub\"", File.ReadAllText(path));

		settings.Refresh();
		Assert.Same(settings, W3Settings.Get());
		Object.DestroyImmediate(settings);
		var created = W3Settings.Get();
		Assert.NotSame(settings, created);
		Assert.True(created != null);
	}

	[Fact]
	public void SerializableRectTreatsNullAsEmpty() {
		SerializableRect none = null;
		Assert.True(none == new SerializableRect());
		Assert.True(none != new SerializableRect(1, 0, 0, 0));
		Assert.Equal(new SerializableRect(new Vector2(1, 2), 3, 4), new SerializableRect(1, 2, new Vector2(3, 4)));
		// + and - work field by field: (1, 2, 10, 10) + (1, 1, 5, 5) is (2, 3, 15, 15), and the
		// difference is (0, 1, 5, 5).
		Assert.Equal(new Rect(2, 3, 15, 15), (Rect)(new SerializableRect(1, 2, 10, 10) + new SerializableRect(1, 1, 5, 5)));
		Assert.Equal(new Rect(0, 1, 5, 5), (Rect)(new SerializableRect(1, 2, 10, 10) - new SerializableRect(1, 1, 5, 5)));
	}

	[Fact]
	public void MonadsTolerateNullSources() {
		Dictionary<string, int> noDictionary = null;
		var dictionary = new Dictionary<string, int> { ["a"] = 1 };
		// On a dictionary, With gives the value or 0, and Return gives the value or the fallback,
		// whether the dictionary is null or the key is missing. Do on a null dictionary returns
		// null without calling the action.
		Assert.Equal((0, 7, 1, 7), (noDictionary.With("a"), noDictionary.Return("a", 7), dictionary.With("a"), dictionary.Return("b", 7)));
		Assert.Null(noDictionary.Do((k, v) => throw new Exception()));

		IEnumerable<int> noSequence = null;
		Assert.Null(noSequence.Do(x => throw new Exception()));
		Assert.Null(noSequence.With(x => x + 1));
		var seen = new List<int>();
		// Do on a sequence runs the action at once and returns the items as an array. The indexed
		// form passes each position, giving 3 × 10 + 0 = 30.
		Assert.Equal(new[] { 1, 2 }, Assert.IsType<int[]>(new List<int> { 1, 2 }.Do(x => seen.Add(x))));
		new List<int> { 3 }.Do((x, i) => seen.Add(x * 10 + i));
		Assert.Equal(new[] { 1, 2, 30 }, seen);
		var calls = 0;
		var lazy = new List<int> { 1, 2 }.With(x => { calls++; return x * 2; });
		Assert.Equal(0, calls);
		Assert.Equal(new[] { 2, 4 }, lazy);

		int? none = null, three = 3;
		// On a null int?, With gives 0, Return gives the fallback 5 and Recover gives the supplied
		// 9. On 3, If keeps the value when the test passes and gives null when it fails, and IfNot
		// returns the value when the test fails.
		Assert.Equal((0, 5, 9), (none.With(x => x.Value), none.Return(x => 1, 5), none.Recover(() => 9)));
		Assert.True(none.IsNull() && !none.IsNotNull() && none.If(x => true) == null && none.Do(x => throw new Exception()) == null);
		Assert.Equal((6, 3, 3), (three.With(x => x.Value * 2), three.If(x => x > 2).Value, three.Recover(() => 9)));
		Assert.Null(three.If(x => x > 5));
		Assert.Equal(3, three.IfNot(x => x > 5));

		string noString = null;
		Assert.Equal((0, 3), (noString.With(x => x.Length), "abc".With(x => x.Length)));
	}
}
