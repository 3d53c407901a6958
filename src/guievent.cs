/*
 * Answers questions about a single IMGUI Event: mouse button down or up, key down or up, repaint,
 * modifier keys and hotkey strings. The event is kept in _e. Pick chooses a given event, Default
 * takes Event.current, and the first query falls back to Default if none was chosen. The chosen
 * event stays until changed, so after a Pick the queries keep reading it. Use, pos and screenPos
 * read Event.current instead.
 */
using System;
using UnityEngine;

public static class guievent
{
    private static Event _e;

    public static void Default()
    {
        _e = Event.current;
    }

    public static void Pick(Event @event)
    {
        _e = @event;
    }

    private static Event e
    {
        get
        {
            if (_e == null) Default();
            return _e;
        }
    }


    public static bool downLeft { get { return e.type == EventType.MouseDown && e.button == 0; } }
    public static bool downRight { get { return e.type == EventType.MouseDown && e.button == 1; } }
    public static bool downMiddle { get { return e.type == EventType.MouseDown && e.button == 2; } }
    public static bool downMouse { get { return e.type == EventType.MouseDown; } }

    public static bool upLeft { get { return e.type == EventType.MouseUp && e.button == 0; } }
    public static bool upRight { get { return e.type == EventType.MouseUp && e.button == 1; } }
    public static bool upMiddle { get { return e.type == EventType.MouseUp && e.button == 2; } }
    public static bool upMouse { get { return e.type == EventType.MouseUp; } }

    public static bool downKey { get { return e.type == EventType.KeyDown; } }
    public static bool upKey { get { return e.type == EventType.KeyUp; } }
    public static bool downKeyIs(KeyCode keyCode) { return downKey && e.keyCode == keyCode; }
    public static bool upKeyIs(KeyCode keyCode) { return upKey && e.keyCode == keyCode; }

    public static bool repaint { get { return e.type == EventType.Repaint; } }



    /// <summary>
    /// Marks Event.current used, not the event chosen with Pick.
    /// </summary>
    public static void Use()
    {
        Event.current.Use();
    }

    public static Vector2 pos { get { return Event.current.mousePosition; } }
    public static Vector2 screenPos { get { return GUIUtility.GUIToScreenPoint(Event.current.mousePosition); } }
    public static bool ctrl { get { return e.control; } }
    public static bool shift { get { return e.shift; } }
    public static bool alt { get { return e.alt; } }

    /// <summary>
    /// The hotkey is lowercased, split on '+' and trimmed, and every part must hold. A single
    /// character is cast to KeyCode and must match the key of a KeyDown event; lowercasing matters
    /// because letter KeyCodes equal their lowercase character codes. The names alt, ctrl, control
    /// and shift check the modifier flags. For example, "Ctrl + S" is true only on KeyDown of S
    /// with control held. Modifiers not named are not checked, so "s" also matches with ctrl held.
    /// An empty part, as in "ctrl+", adds no condition.
    /// </summary>
    public static bool useHotkeyDown(string hotkey)
    {
	    hotkey = hotkey.ToLower();
        string[] hotkeyInOrder = hotkey.Split('+');
        for (int n = 0; n < hotkeyInOrder.Length; n++)
        {
            hotkeyInOrder[n] = hotkeyInOrder[n].Trim();
        }
        for (int n = 0; n < hotkeyInOrder.Length; n++)
        {
            if (hotkeyInOrder[n].Length == 1)
            {
                if (downKeyIs((KeyCode)hotkeyInOrder[n][0]) == false)
                    return false;
            }
            else
            {
                switch (hotkeyInOrder[n])
                {
                    case "alt": if (alt == false) return false; break;
                    case "ctrl":
                    case "control": if (ctrl == false) return false; break;
                    case "shift": if (shift == false) return false; break;
                    default:
                        for (int m = 0; m < hotkeyInOrder[n].Length; m++)
                        {
                            if (downKeyIs((KeyCode)hotkeyInOrder[n][m]) == false)
                                return false;
                        }
                        break;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Parses the hotkey the same way, but compares e.keyCode without checking the event type, so a
    /// key-up event with the same key and modifiers also matches.
    /// </summary>
    public static bool useHotkey(string hotkey)
    {
	    hotkey = hotkey.ToLower();
        string[] hotkeyInOrder = hotkey.Split('+');
        for (int n = 0; n < hotkeyInOrder.Length; n++)
        {
            hotkeyInOrder[n] = hotkeyInOrder[n].Trim();
        }
        for (int n = 0; n < hotkeyInOrder.Length; n++)
        {
            if (hotkeyInOrder[n].Length == 1)
            {

            if ((int)e.keyCode != hotkeyInOrder[n][0])
                return false;
            }
            else
            {
            switch (hotkeyInOrder[n])
            {
                case "alt":
                    if (alt == false)
                        return false;
                        break;
                case "ctrl":
                case "control":
                    if (ctrl == false)
                        return false;
                        break;
                case "shift":
                    if (shift == false)
                        return false;
                        break;
                default:
                        for (int m = 0; m < hotkeyInOrder[n].Length; m++)
                        {
                            if ((int)e.keyCode != hotkeyInOrder[n][m])
                                return false;
                        }
                        break;
                }
            }
        }
        return true;
    }
}
