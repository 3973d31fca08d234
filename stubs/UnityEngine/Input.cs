// Stand-in for the Unity engine, written for this project: not a renderer.
// Screen, IMGUI events, GUI, Cursor and Gizmos. GUI and Cursor record what they were asked to
// show, so a host can read it back.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum EventType
    {
        MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel,
        Repaint, Layout, Ignore,
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, Equals = 61,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadEnter = 271,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        RightCommand = 309, LeftCommand = 310,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Screen
    {
        // Settable here (the host decides the screen); default 800 x 600, windowed.
        public static int width { get; set; } = 800;
        public static int height { get; set; } = 600;
        public static bool fullScreen { get; set; }
    }

    // An IMGUI event. mousePosition is in pixels with y measured from the TOP of the screen.
    public class Event
    {
        // A new event starts at the pointer position of the last event delivered.
        public Event() { mousePosition = Engine.mousePosition; }

        // Set only while OnGUI runs; null otherwise.
        public static Event current { get; internal set; }

        public EventType type { get; set; }
        public Vector2 mousePosition { get; set; }
        public int button { get; set; }
        public Vector2 delta { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public bool alt { get; set; }
        public bool control { get; set; }
        public bool command { get; set; }
        public bool shift { get; set; }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color color { get; set; } = Color.white;

        // Stand-in only: what the last frame's OnGUI calls showed (cleared at each frame's GUI pass).
        public static List<string> windowTitles { get; } = new List<string>();
        public static List<string> labels { get; } = new List<string>();

        public static void Label(Rect position, string text) { labels.Add(text); }

        public static void DragWindow(Rect position) { }

        // Runs the window function at once and returns the rect unchanged (nothing is dragged).
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            windowTitles.Add(text);
            func?.Invoke(id);
            return clientRect;
        }
    }

    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            lastTexture = texture;
            lastHotspot = hotspot;
            lastMode = cursorMode;
        }

        // Stand-in only: the arguments of the last SetCursor call.
        public static Texture2D lastTexture { get; private set; }
        public static Vector2 lastHotspot { get; private set; }
        public static CursorMode lastMode { get; private set; }

        internal static void Clear() { lastTexture = null; lastHotspot = Vector2.zero; lastMode = CursorMode.Auto; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
