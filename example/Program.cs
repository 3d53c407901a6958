// Example host: does Unity's part for the editor windows in src/. It calls the [MenuItem] method
// whose path matches, then sends the focused window its events through the stand-in, which prints
// what the window draws on each Repaint.
//   dotnet run --project example -- "<menu path>" [click X Y | key KEYCODE | type TEXT]...
using System;
using System.Linq;
using System.Reflection;
using UnityEditor;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        var menus = typeof(TestWindow).Assembly.GetTypes()
            .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .SelectMany(m => m.GetCustomAttributes<MenuItem>().Select(a => (path: a.menuItem, method: m)))
            .ToList();
        var item = menus.FirstOrDefault(x => args.Length > 0 && x.path == args[0]);
        if (item.method == null)
        {
            Console.Error.WriteLine("Unknown menu path. The menu paths are:");
            menus.ForEach(x => Console.Error.WriteLine("  " + x.path));
            return 1;
        }
        item.method.Invoke(null, null);
        var window = EditorWindow.focusedWindow;
        Console.WriteLine("== " + args[0]);
        Draw(window);
        for (var i = 1; i < args.Length; i++)
        {
            var action = args[i];
            var argument = i + 1 < args.Length ? args[++i] : string.Empty;
            if (action == "click")
            {
                var y = float.Parse(args[++i]);
                Console.WriteLine("== click " + argument + " " + y);
                window.SendEvent(new Event { type = EventType.MouseDown, mousePosition = new Vector2(float.Parse(argument), y) });
            }
            else if (action == "key")
            {
                Console.WriteLine("== key " + argument);
                window.SendEvent(new Event { type = EventType.KeyDown, keyCode = Enum.Parse<KeyCode>(argument) });
            }
            else if (action == "type")
            {
                Console.WriteLine("== type " + argument);
                foreach (var c in argument)
                    window.SendEvent(new Event { type = EventType.KeyDown, character = c });
            }
            else
            {
                Console.Error.WriteLine("Unknown action '" + action + "': use click X Y, key KEYCODE or type TEXT.");
                return 1;
            }
            Draw(window);
        }
        return 0;
    }

    static void Draw(EditorWindow window)
    {
        window.SendEvent(new Event { type = EventType.Layout });
        window.SendEvent(new Event { type = EventType.Repaint });
    }
}
