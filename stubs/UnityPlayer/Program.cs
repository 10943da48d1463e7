// Stand-in for the Unity player: it plays the engine's part for the game's scripts. It builds the
// scene objects the scripts look up, calls their messages each frame, feeds GUI input read from a
// script file and prints what the game draws. It renders nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

internal static class Program
{
    private const float FrameSeconds = 1f / 60f;
    private static readonly List<GameObject> scene = new List<GameObject>();
    private static Assembly game;
    /// <summary>Where the mouse is, from the top left; every event the host sends carries it.</summary>
    private static Vector2 mouse = new Vector2(640, 400);

    private static int Main(string[] args)
    {
        // The player's command-line switches may follow the script; the game reads them itself.
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: mono UnityPlayer.exe <script> [player switches]");
            return 2;
        }
        string[] steps = File.ReadAllLines(args[0]);
        game = Assembly.Load("Assembly-CSharp");
        Screen.SetDisplayForHost(1280, 800);

        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        Component logic = AddComponent(camera, game.GetType("MainCameraLogic", true));
        FillSceneStyles(logic);
        GameObject audio = new GameObject("audio");
        audio.AddComponent<AudioSource>();
        scene.Add(camera);
        scene.Add(audio);
        Send("OnEnable");
        Send("Start");

        foreach (string line in steps)
        {
            string step = line.Trim();
            if (step.Length == 0 || step.StartsWith("#"))
                continue;
            Console.WriteLine("> " + step);
            int space = step.IndexOf(' ');
            string verb = space < 0 ? step : step.Substring(0, space);
            string rest = space < 0 ? "" : step.Substring(space + 1);
            string[] words = rest.Split(' ');
            switch (verb)
            {
                case "frames":
                    for (int i = int.Parse(rest); i > 0 && !Application.QuitRequestedForHost; i--)
                        Frame();
                    break;
                case "seconds":
                    // Paced to the wall clock, as the player runs, so another process on the
                    // network gets the same time.
                    System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
                    for (int i = 1; i <= (int)(float.Parse(rest) / FrameSeconds) && !Application.QuitRequestedForHost; i++)
                    {
                        Frame();
                        double ahead = i * FrameSeconds - clock.Elapsed.TotalSeconds;
                        if (ahead > 0)
                            System.Threading.Thread.Sleep((int)(ahead * 1000));
                    }
                    break;
                case "click":
                    Click(rest);
                    break;
                case "clickat":
                    ClickAt(PointIn(words, 0), 0);
                    break;
                case "rclickat":
                    ClickAt(PointIn(words, 0), 1);
                    break;
                case "drag":
                    mouse = PointIn(words, 0);
                    Frame(new Event { type = EventType.MouseDown, button = 0 });
                    mouse = PointIn(words, 2);
                    Frame();
                    Frame(new Event { type = EventType.MouseUp, button = 0 });
                    break;
                case "hover":
                    mouse = PointIn(words, 0);
                    Frame();
                    break;
                case "scroll":
                    mouse = PointIn(words, 0);
                    Frame(new Event { type = EventType.ScrollWheel, delta = new Vector2(0f, float.Parse(words[2])) });
                    Frame();
                    break;
                case "type":
                    foreach (char c in rest)
                        Frame(new Event { type = EventType.KeyDown, character = c });
                    Frame();
                    break;
                case "key":
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), rest);
                    Frame(new Event { type = EventType.KeyDown, keyCode = key });
                    Frame(new Event { type = EventType.KeyUp, keyCode = key });
                    break;
                case "hold":
                case "release":
                    Frame(new Event { type = verb == "hold" ? EventType.KeyDown : EventType.KeyUp, keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), rest) });
                    break;
                case "screen":
                    foreach (GUI.DrawnForHostItem item in GUI.DrawnForHost)
                        if (item.Text.Length > 0 || (item.Kind != "Label" && item.Kind != "Box"))
                            Console.WriteLine("  {0} ({1},{2} {3}x{4}) {5}", item.Kind, item.Rect.x, item.Rect.y, item.Rect.width, item.Rect.height, item.Text.Replace("\n", " / "));
                    break;
                case "quit":
                    object instance = game.GetType("Game", true).GetField("Instance", BindingFlags.Public | BindingFlags.Static).GetValue(null);
                    instance.GetType().GetMethod("ForceClose", Type.EmptyTypes).Invoke(instance, null);
                    Frame();
                    break;
                default:
                    Console.Error.WriteLine("unknown step: " + step);
                    return 2;
            }
            if (Application.QuitRequestedForHost)
                break;
        }
        Send("OnApplicationQuit");
        Console.WriteLine("exit");
        return 0;
    }

    private static Component AddComponent(GameObject gameObject, Type type)
    {
        MethodInfo add = typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type);
        return (Component)add.Invoke(gameObject, null);
    }

    /// <summary>The scene's own settings: every GUIStyle and GUISkin field the inspector would fill.</summary>
    private static void FillSceneStyles(Component logic)
    {
        foreach (FieldInfo field in logic.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.FieldType == typeof(GUIStyle))
                field.SetValue(logic, new GUIStyle { name = field.Name, fontSize = 12 });
            else if (field.FieldType == typeof(GUISkin))
            {
                GUISkin skin = new GUISkin { customStyles = new GUIStyle[64] };
                for (int i = 0; i < skin.customStyles.Length; i++)
                    skin.customStyles[i] = new GUIStyle { name = "custom" + i, fontSize = 12 };
                field.SetValue(logic, skin);
            }
        }
    }

    private static void Send(string message)
    {
        foreach (GameObject gameObject in scene)
            gameObject.SendMessage(message);
    }

    /// <summary>One frame: Update, coroutines, rendering, then OnGUI for layout, each input event and repaint.</summary>
    private static void Frame(params Event[] input)
    {
        Time.AdvanceFrameForHost(FrameSeconds);
        Send("Update");
        MonoBehaviour.RunCoroutinesForHost();
        Send("OnPostRender");
        OnGUI(new Event { type = EventType.Layout });
        foreach (Event e in input)
        {
            OnGUI(new Event { type = EventType.Layout });
            OnGUI(e);
        }
        OnGUI(new Event { type = EventType.Repaint });
    }

    private static void OnGUI(Event e)
    {
        e.mousePosition = mouse;
        Event.current = e;
        Send("OnGUI");
    }

    /// <summary>Presses and releases the left button on the control last drawn with this text: the
    /// topmost (last drawn) control under the middle of the text's first line, else that point.</summary>
    private static void Click(string text)
    {
        GUI.DrawnForHostItem target = GUI.DrawnForHost.FindLast(item => item.Text == text);
        if (target == null)
        {
            Console.WriteLine("  nothing on screen shows \"" + text + "\"");
            return;
        }
        GUIStyle style = target.Style ?? new GUIStyle();
        Vector2 line = style.CalcSize(new GUIContent { text = target.Text.Split('\n')[0] });
        Vector2 middle = new Vector2(target.Rect.x + (style.wordWrap ? Math.Min(line.x, target.Rect.width) : line.x) / 2, target.Rect.y + line.y / 2);
        GUI.DrawnForHostItem control = GUI.DrawnForHost.FindLast(item => item.Kind != "Label" && item.Kind != "Box" && item.Rect.Contains(middle));
        ClickAt(control == null ? middle : new Vector2(control.Rect.x + control.Rect.width / 2, control.Rect.y + control.Rect.height / 2), 0);
    }

    /// <summary>Moves the mouse to a point of the screen, where it stays, and presses and releases a
    /// button there (0 left, 1 right).</summary>
    private static void ClickAt(Vector2 point, int button)
    {
        mouse = point;
        Frame(new Event { type = EventType.MouseDown, button = button });
        Frame(new Event { type = EventType.MouseUp, button = button });
    }

    /// <summary>The point whose x and y are the words at index and index + 1.</summary>
    private static Vector2 PointIn(string[] words, int index)
    {
        return new Vector2(float.Parse(words[index]), float.Parse(words[index + 1]));
    }
}
