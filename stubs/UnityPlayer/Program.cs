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

    private static int Main(string[] args)
    {
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: mono UnityPlayer.exe <script>");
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
                    string[] xy = rest.Split(' ');
                    ClickAt(new Vector2(float.Parse(xy[0]), float.Parse(xy[1])));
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
                case "screen":
                    foreach (GUI.DrawnForHostItem item in GUI.DrawnForHost)
                        if (item.Text.Length > 0 || item.Kind == "TextField" || item.Kind == "TextArea" || item.Kind == "PasswordField")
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
        Event.current = e;
        Send("OnGUI");
    }

    /// <summary>Presses and releases the left button on the control last drawn with this text: the
    /// smallest button under the text's corner when the text is a label drawn over a button, else
    /// the text's own centre.</summary>
    private static void Click(string text)
    {
        GUI.DrawnForHostItem target = GUI.DrawnForHost.FindLast(item => item.Text == text);
        if (target == null)
        {
            Console.WriteLine("  nothing on screen shows \"" + text + "\"");
            return;
        }
        Vector2 corner = new Vector2(target.Rect.x + 1, target.Rect.y + 1);
        foreach (GUI.DrawnForHostItem item in GUI.DrawnForHost)
            if (item.Kind != "Label" && item.Kind != "Box" && item.Rect.Contains(corner)
                && (target.Kind == "Label" || item.Rect.width * item.Rect.height < target.Rect.width * target.Rect.height))
                target = item;
        ClickAt(new Vector2(target.Rect.x + target.Rect.width / 2, target.Rect.y + target.Rect.height / 2));
    }

    /// <summary>Presses and releases the left button on a point of the screen.</summary>
    private static void ClickAt(Vector2 point)
    {
        Frame(new Event { type = EventType.MouseDown, button = 0, mousePosition = point });
        Frame(new Event { type = EventType.MouseUp, button = 0, mousePosition = point });
    }
}
