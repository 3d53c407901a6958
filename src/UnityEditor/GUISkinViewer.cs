/*
 * Editor window for browsing the custom styles of a GUISkin, chosen as an asset or taken from the
 * built-in inspector skin. Each OnGUI pass rebuilds showStyles by case-insensitive substring match
 * on find and lists their names in a one-column grid whose selection is index. The selected style
 * is previewed once per state slot through DrawStyle, next to a reflection dump of its other
 * properties. DrawStyle reads showStyles and index, so it depends on both being set earlier in the
 * same pass. Arrow presses are captured at the top and applied after layout.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Monads;
using UnityEngine;
using UnityEditor;
using E = UnityEngine.Event;

namespace UnityEditor {
	public class GUISkinViewer : EditorWindow {
		public GUISkin guiSkin;
		public Vector2 scrollPos;
		public GUIStyle[] showStyles;
		public string find = string.Empty;
		public int index;

		[MenuItem("Window/Supporting/GUISkin Viewer")]
		public static void Create() {
			GetWindow<GUISkinViewer>(true, "GUISkin Viewer", true);
		}

		public void OnGUI() {
			var up = guievent.downKeyIs(KeyCode.UpArrow);
			var down = guievent.downKeyIs(KeyCode.DownArrow);

			using (OptionGui.group_horizontal(StylePack.expand_width(true))) {
				using (OptionGui.group_vertical(StylePack.width(300))) {
					OptionGui.textfield(ref find, StylePack.label("Find"));
					guiSkin = EditorGUILayout.ObjectField("GUISkin", guiSkin, typeof(GUISkin), false) as GUISkin;
					if (OptionGui.button("Pick Unity editor skin")) {
						guiSkin = EditorGUIUtility.GetBuiltinSkin(EditorSkin.Inspector);
					}

					if (guiSkin != null) {
						var styles = guiSkin.customStyles;
						// An empty find matches every style, because IndexOf with an empty string
						// returns 0.
						showStyles = styles.Where(x => x.name.IndexOf(find, StringComparison.OrdinalIgnoreCase) != -1).ToArray();
						using (OptionGui.group_scroll(ref scrollPos, StylePack.control_name("styleList"))) {
							index = GUILayout.SelectionGrid(index, showStyles.Select(x => x.name).ToArray(), 1, "OL Elem");
							// A narrower filter can leave index past the end. For example, with
							// index 7 and only 3 matches, index resets to 0.
							if (index >= showStyles.Length) {
								index = 0;
							}
						}

						// Indexing an empty showStyles would throw, so the name row is skipped
						// when nothing matches.
						if (showStyles.Length > 0) {
							using (OptionGui.group_horizontal()) {
								GUILayout.Label(showStyles[index].name);
								if (GUILayout.Button("copy")) {
									EditorGUIUtility.systemCopyBuffer = showStyles[index].name;
								}
							}
						}
					}
				}

				using (OptionGui.group_vertical()) {
					// showStyles is assigned only while a skin is set, so the skin check must come
					// first.
					if (guiSkin != null && showStyles.Length > 0) {
						using (OptionGui.group_horizontal()) {
							using (OptionGui.group_vertical(StylePack.expand_width(true))) {
								DrawStyle(x => x.normal, "normal");
								DrawStyle(x => x.hover, "hover");
								DrawStyle(x => x.active, "active");
								DrawStyle(x => x.focused, "focused");
							}

							// Hovering a preview column focuses the style list, so the arrow keys keep
							// working.
							if (GUILayoutUtility.GetLastRect().Contains(E.current.mousePosition)) {
								OptionGui.control_focus("styleList");
							}

							using (OptionGui.group_vertical(StylePack.expand_width(true))) {
								DrawStyle(x => x.onNormal, "onNormal");
								DrawStyle(x => x.onHover, "onHover");
								DrawStyle(x => x.onActive, "onActive");
								DrawStyle(x => x.onFocused, "onFocused");
							}

							if (GUILayoutUtility.GetLastRect().Contains(E.current.mousePosition)) {
								OptionGui.control_focus("styleList");
							}
						}

						// Every public getter except the state slots is listed, and static ones
						// are invoked with a null target as well.
						var getters = typeof(GUIStyle).GetMethods().Where(x => x.Name.StartsWith("get_") && x.ReturnType != typeof(GUIStyleState)).ToArray();
						foreach (var getter in getters) {
							// Substring(4) strips the "get_" prefix, so "get_fontSize" shows as
							// "fontSize"; richText makes the bold tags render.
							var text = string.Format("<b>{0}</b>: {1}", getter.Name.Substring(4), getter.Invoke(showStyles[index], null));
							GUILayout.Label(text, new GUIStyle("label") { richText = true });
						}
					}
				}
			}

			// Arrow handling is skipped when no skin is chosen, because there is no list to move
			// through.
			if (guiSkin == null) {
				return;
			}

			// Moving up stops at the first entry, and Repaint shows the new highlight right away.
			if (up) {
				index--;
				if (index < 0) {
					index = 0;
				}
				guievent.Use();
				Repaint();
			}

			// With 3 styles at index 2, down gives 3, which clamps to 2; with an empty list,
			// Math.Max keeps index at 0.
			if (down) {
				index++;
				if (index >= showStyles.Length) {
					index = Math.Max(showStyles.Length - 1, 0);
				}
				guievent.Use();
				Repaint();
			}
		}

		/// <summary>
		/// DrawStyle copies the selected style and replaces its normal slot with the requested
		/// state, so an idle Box draws that state's look. For example, the "hover" box shows the
		/// hover background and text color.
		/// </summary>
		public void DrawStyle(Func<GUIStyle, GUIStyleState> state, string text) {
			if (guiSkin != null) {
				var newStyle = new GUIStyle(showStyles[index]) { normal = state(showStyles[index]) };
				GUILayout.Box(text, newStyle);
			}
		}
	}
}
