// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI. Only what the game's code calls,
// plus the host's hooks marked "Host hook".
//
// How a host drives it, once per GUI event: set Event.current to the event (a Layout, a key or mouse
// event, or a Repaint), then send "OnGUI" to the game's objects. A Repaint event clears
// GUI.DrawnForHost; every label, box, button, toggle and text field drawn during it is recorded there
// with its screen rect, text and style. Every event carries the mouse position (Event.mousePosition,
// from the top left). A mouse event is aimed at that point or, if Event.targetTextForHost is set, at
// the controls whose text is that text. A ScrollWheel event scrolls the scroll view under the mouse.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
        Ignore = 11,
        Used = 12
    }

    [Flags]
    public enum EventModifiers
    {
        None = 0,
        Shift = 1,
        Control = 2,
        Alt = 4,
        Command = 8
    }

    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2
    }

    /// <summary>One GUI event. The host makes one and hands it to Event.current.</summary>
    public sealed class Event
    {
        private static Event currentEvent = new Event { type = EventType.Layout };

        /// <summary>The event being handled. Host hook: setting it starts a new GUI pass and
        /// updates Input from a key or mouse event.</summary>
        public static Event current
        {
            get { return currentEvent; }
            set
            {
                currentEvent = value ?? new Event { type = EventType.Layout };
                currentEvent.rawType = currentEvent.type;
                GUI.BeginPass(currentEvent);
                Input.Observe(currentEvent);
            }
        }

        public EventType type { get; set; }
        /// <summary>The type the event had when it became current, even after it was used.</summary>
        public EventType rawType { get; private set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public EventModifiers modifiers { get; set; }
        /// <summary>Mouse button: 0 left, 1 right, 2 middle.</summary>
        public int button { get; set; }
        /// <summary>Scroll wheel movement of a ScrollWheel event; y is positive when scrolled down (toward the user).</summary>
        public Vector2 delta { get; set; }
        /// <summary>Host hook: aims a mouse event at the controls showing this text instead of at a point.</summary>
        public string targetTextForHost { get; set; }

        internal Vector2 rawMousePosition;

        /// <summary>Mouse position from the top left, inside the current scroll view's coordinates.</summary>
        public Vector2 mousePosition
        {
            get { return this == currentEvent ? rawMousePosition - GUI.Origin : rawMousePosition; }
            set { rawMousePosition = this == currentEvent ? value + GUI.Origin : value; }
        }

        public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp; } }

        public void Use() { type = EventType.Used; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    /// <summary>Measures text as if every character had the same width (0.55 of the font size) and
    /// every line a height of 1.3 font sizes.</summary>
    public class GUIStyle
    {
        public GUIStyle() { normal = new GUIStyleState(); fontSize = 12; }

        public string name { get; set; }
        public GUIStyleState normal { get; set; }
        /// <summary>Host hook (engine API): size of the text in pixels.</summary>
        public int fontSize { get; set; }
        /// <summary>Host hook (engine API): whether CalcHeight wraps long lines.</summary>
        public bool wordWrap { get; set; }

        private float CharWidth { get { return (float)Math.Ceiling(fontSize * 0.55f); } }
        private float LineHeight { get { return (float)Math.Ceiling(fontSize * 1.3f); } }

        public Vector2 CalcSize(GUIContent content)
        {
            string[] lines = (content.text ?? "").Split('\n');
            int longest = 0;
            foreach (string line in lines)
                longest = Math.Max(longest, line.Length);
            return new Vector2(longest * CharWidth, lines.Length * LineHeight);
        }

        public float CalcHeight(GUIContent content, float width)
        {
            if (!wordWrap)
                return CalcSize(content).y;
            int perLine = Math.Max(1, (int)(width / CharWidth));
            int lineCount = 0;
            foreach (string line in (content.text ?? "").Split('\n'))
            {
                int used = 0;
                lineCount++;
                foreach (string word in line.Split(' '))
                {
                    int needed = used == 0 ? word.Length : used + 1 + word.Length;
                    if (used > 0 && needed > perLine)
                    {
                        lineCount++;
                        used = word.Length;
                    }
                    else
                        used = needed;
                    while (used > perLine)
                    {
                        lineCount++;
                        used -= perLine;
                    }
                }
            }
            return lineCount * LineHeight;
        }
    }

    /// <summary>The host fills a skin's styles, as the engine's editor would.</summary>
    public class GUISkin
    {
        public GUIStyle[] customStyles { get; set; } = new GUIStyle[0];
        public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
        public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
        public GUIStyle window { get; set; } = new GUIStyle { name = "window" };
    }

    public class GUIContent
    {
        public string text { get; set; }
    }

    /// <summary>Typing always goes to the end of the text in the stand-in, so the caret is always there.</summary>
    public class TextEditor
    {
        public void MoveTextEnd() { }
    }

    public static class GUIUtility
    {
        private static readonly Dictionary<int, object> stateObjects = new Dictionary<int, object>();

        /// <summary>Id of the control with keyboard focus, 0 if none.</summary>
        public static int keyboardControl { get { return GUI.FocusedControlId; } }

        public static object GetStateObject(Type t, int controlID)
        {
            object state;
            if (!stateObjects.TryGetValue(controlID, out state) || state.GetType() != t)
                stateObjects[controlID] = state = Activator.CreateInstance(t);
            return state;
        }
    }

    public static class GUI
    {
        /// <summary>Host hook: what the last Repaint pass drew.</summary>
        public sealed class DrawnForHostItem
        {
            /// <summary>Label, Box, Button, RepeatButton, Toggle, TextField, PasswordField or TextArea.</summary>
            public string Kind;
            /// <summary>Where on the screen, from the top left.</summary>
            public Rect Rect;
            public string Text;
            /// <summary>The style it was drawn with, which measures its text.</summary>
            public GUIStyle Style;
        }

        /// <summary>Host hook: every label, box, button, toggle and text field of the last Repaint, in drawing order.</summary>
        public static readonly List<DrawnForHostItem> DrawnForHost = new List<DrawnForHostItem>();

        private struct Clip
        {
            public Vector2 Origin;
            public Rect Visible;
            public string Name;
            public Vector2 Scrolled;
        }

        private static readonly Stack<Clip> clips = new Stack<Clip>();
        private static string nextControlName;
        private static int controlCount;
        private static string focusedControlName;
        /// <summary>Scroll positions set by the wheel, for the scroll view's next BeginScrollView.</summary>
        private static readonly Dictionary<string, Vector2> wheelScrolled = new Dictionary<string, Vector2>();
        /// <summary>Whether the focused control was drawn in the current pass; a control no longer
        /// drawn loses the keyboard focus, as in the engine.</summary>
        private static bool focusedControlDrawn;

        public static GUISkin skin { get; set; } = new GUISkin();
        public static int depth { get; set; }

        /// <summary>Screen position of the current coordinates' origin.</summary>
        internal static Vector2 Origin { get { return clips.Count == 0 ? Vector2.zero : clips.Peek().Origin; } }

        internal static int FocusedControlId { get { return focusedControlName == null ? 0 : focusedControlName.GetHashCode() | 1; } }

        internal static void BeginPass(Event e)
        {
            if (!focusedControlDrawn)
                focusedControlName = null;
            focusedControlDrawn = false;
            clips.Clear();
            nextControlName = null;
            controlCount = 0;
            if (e.type == EventType.Repaint)
                DrawnForHost.Clear();
        }

        public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, style); }

        public static void Box(Rect position, string text, GUIStyle style) { Record("Box", position, text, style); }

        public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }

        /// <summary>True on the mouse-up of a click aimed at it.</summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            NextControl();
            Record("Button", position, text, style);
            return Clicked(position, text);
        }

        public static bool RepeatButton(Rect position, string text) { return RepeatButton(position, text, skin.button); }

        /// <summary>True on each repaint while the left mouse button is held over it, and on the mouse-up.</summary>
        public static bool RepeatButton(Rect position, string text, GUIStyle style)
        {
            NextControl();
            Record("RepeatButton", position, text, style);
            Event e = Event.current;
            if (e.type == EventType.Repaint)
                return Input.GetKey(KeyCode.Mouse0) && IsUnderMouse(position, text);
            return Clicked(position, text);
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            NextControl();
            Record("Toggle", position, (value ? "[x] " : "[ ] ") + text, skin.button);
            return Clicked(position, text) ? !value : value;
        }

        public static string TextField(Rect position, string text) { return EditText("TextField", position, text, false, '\0'); }

        public static string PasswordField(Rect position, string password, char maskChar) { return EditText("PasswordField", position, password, false, maskChar); }

        public static string TextArea(Rect position, string text) { return EditText("TextArea", position, text, true, '\0'); }

        public static void SetNextControlName(string name) { nextControlName = name; }

        public static void FocusControl(string name) { focusedControlName = string.IsNullOrEmpty(name) ? null : name; focusedControlDrawn = true; }

        /// <summary>Left mouse down (or up) on the slider sets the value from where it is aimed.</summary>
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            NextControl();
            Event e = Event.current;
            if ((e.type == EventType.MouseDown || e.type == EventType.MouseUp) && e.button == 0 && IsUnderMouse(position, null) && position.width > 0f)
            {
                float fraction = Mathf.Clamp01((e.mousePosition.x - position.x) / position.width);
                value = leftValue + (rightValue - leftValue) * fraction;
                e.Use();
            }
            return value;
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            return BeginScrollView(position, scrollPosition, viewRect, false, false);
        }

        /// <summary>Drawing up to EndScrollView happens in viewRect's coordinates, scrolled by
        /// scrollPosition (kept inside viewRect) and seen through position. After the wheel has
        /// scrolled it, the scroll position the wheel set.</summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            string name = NextControl();
            Vector2 scrolled;
            if (wheelScrolled.TryGetValue(name, out scrolled))
            {
                scrollPosition = scrolled;
                wheelScrolled.Remove(name);
            }
            scrollPosition.x = Math.Max(0f, Math.Min(scrollPosition.x, viewRect.width - position.width));
            scrollPosition.y = Math.Max(0f, Math.Min(scrollPosition.y, viewRect.height - position.height));
            Vector2 outer = Origin;
            Rect onScreen = new Rect(position.x + outer.x, position.y + outer.y, position.width, position.height);
            Clip clip = new Clip();
            clip.Origin = new Vector2(onScreen.x - scrollPosition.x - viewRect.x, onScreen.y - scrollPosition.y - viewRect.y);
            clip.Visible = clips.Count == 0 ? onScreen : Intersect(clips.Peek().Visible, onScreen);
            clip.Name = name;
            clip.Scrolled = scrollPosition;
            clips.Push(clip);
            return scrollPosition;
        }

        /// <summary>A wheel event over the scroll view scrolls it by 20 pixels per unit of
        /// Event.delta, as in the engine; the innermost view under the mouse takes it.</summary>
        public static void EndScrollView()
        {
            if (clips.Count == 0)
                return;
            Clip clip = clips.Pop();
            Event e = Event.current;
            if (e.type == EventType.ScrollWheel && clip.Visible.Contains(e.rawMousePosition))
            {
                wheelScrolled[clip.Name] = clip.Scrolled + e.delta * 20f;
                e.Use();
            }
        }

        /// <summary>Nothing is drawn.</summary>
        public static void DrawTexture(Rect position, Texture image) { }

        /// <summary>Nothing is drawn.</summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }

        private static string NextControl()
        {
            controlCount++;
            string name = nextControlName ?? ("#" + controlCount);
            if (name == focusedControlName)
                focusedControlDrawn = true;
            nextControlName = null;
            return name;
        }

        private static Rect ToScreen(Rect position)
        {
            Vector2 origin = Origin;
            return new Rect(position.x + origin.x, position.y + origin.y, position.width, position.height);
        }

        private static Rect Intersect(Rect a, Rect b)
        {
            float xMin = Math.Max(a.xMin, b.xMin), yMin = Math.Max(a.yMin, b.yMin);
            float xMax = Math.Min(a.xMax, b.xMax), yMax = Math.Min(a.yMax, b.yMax);
            return new Rect(xMin, yMin, Math.Max(0f, xMax - xMin), Math.Max(0f, yMax - yMin));
        }

        private static void Record(string kind, Rect position, string text, GUIStyle style)
        {
            if (Event.current.rawType != EventType.Repaint)
                return;
            DrawnForHost.Add(new DrawnForHostItem { Kind = kind, Rect = ToScreen(position), Text = text ?? "", Style = style });
        }

        /// <summary>Whether the current event is aimed at this control: by its text when the event
        /// names one, otherwise by the mouse being inside its visible rect.</summary>
        private static bool IsUnderMouse(Rect position, string text)
        {
            Event e = Event.current;
            if (e.targetTextForHost != null)
                return text != null && text == e.targetTextForHost;
            Vector2 point = e.rawMousePosition;
            if (clips.Count > 0 && !clips.Peek().Visible.Contains(point))
                return false;
            return ToScreen(position).Contains(point);
        }

        /// <summary>A mouse-down of any button aimed at the control is taken by it, as in the
        /// engine; the mouse-up is the click.</summary>
        private static bool Clicked(Rect position, string text)
        {
            Event e = Event.current;
            if (!e.isMouse || !IsUnderMouse(position, text))
                return false;
            e.Use();
            return e.rawType == EventType.MouseUp;
        }

        private static string EditText(string kind, Rect position, string text, bool multiline, char maskChar)
        {
            string name = NextControl();
            text = text ?? "";
            Event e = Event.current;
            if (e.isMouse && e.button == 0 && IsUnderMouse(position, text))
            {
                focusedControlName = name;
                focusedControlDrawn = true;
                e.Use();
            }
            else if (e.type == EventType.KeyDown && focusedControlName == name)
            {
                if (e.keyCode == KeyCode.Backspace || e.character == '\b')
                {
                    if (text.Length > 0)
                        text = text.Substring(0, text.Length - 1);
                    e.Use();
                }
                else if (e.character == '\n' || e.character == '\r')
                {
                    if (multiline)
                    {
                        text += "\n";
                        e.Use();
                    }
                }
                else if (e.character >= ' ')
                {
                    text += e.character;
                    e.Use();
                }
            }
            Record(kind, position, maskChar == '\0' ? text : new string(maskChar, text.Length), skin.textField);
            return text;
        }
    }
}
