// Stand-in for Unity's Input: the host sets keys, buttons, axes and the mouse for the coming frames; scripts read them.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Dictionary<string, (bool held, int downFrame, int upFrame)> states = new Dictionary<string, (bool, int, int)>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        // The host's side: a change made between frames shows in the next frame.
        public static void SetKey(KeyCode key, bool down) => Set("key:" + key, down);
        public static void SetButton(string buttonName, bool down) => Set("button:" + buttonName, down);
        public static void SetMouseButton(int button, bool down) => Set("key:" + (KeyCode.Mouse0 + button), down);
        public static void SetAxis(string axisName, float value) => axes[axisName] = Mathf.Clamp(value, -1f, 1f);
        public static void ResetAll() { states.Clear(); axes.Clear(); mousePosition = Vector3.zero; }

        static void Set(string id, bool down)
        {
            states.TryGetValue(id, out var s);
            if (s.held == down) return;
            int next = Time.frameCount + 1;
            states[id] = down ? (true, next, s.upFrame) : (false, s.downFrame, next);
        }
        static bool Held(string id) => states.TryGetValue(id, out var s) && s.held;
        static bool Down(string id) => states.TryGetValue(id, out var s) && s.held && s.downFrame == Time.frameCount;
        static bool Up(string id) => states.TryGetValue(id, out var s) && !s.held && s.upFrame == Time.frameCount;

        public static bool GetKey(KeyCode key) => Held("key:" + key);
        public static bool GetKeyDown(KeyCode key) => Down("key:" + key);
        public static bool GetKeyUp(KeyCode key) => Up("key:" + key);
        /// <summary>
        /// A name that does not parse gives KeyCode.None and so false here, where Unity throws an
        /// ArgumentException for an unknown key name.
        /// </summary>
        public static bool GetKey(string name) => GetKey(KeyOf(name));
        public static bool GetKeyDown(string name) => GetKeyDown(KeyOf(name));
        public static bool GetKeyUp(string name) => GetKeyUp(KeyOf(name));
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetButton(string buttonName) => Held("button:" + buttonName) || AxisHeld(buttonName);
        public static bool GetButtonDown(string buttonName) => Down("button:" + buttonName);
        public static bool GetButtonUp(string buttonName) => Up("button:" + buttonName);
        /// <summary>
        /// An axis that was never set reads 0 here, where Unity throws an ArgumentException for an
        /// axis not set up in the Input Manager; SetAxis values come back as set, with none of the
        /// sensitivity or gravity easing Unity applies.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        /// <summary>
        /// Any nonzero value becomes its sign here, where Unity's GetAxisRaw returns fractional
        /// values from an analog stick.
        /// </summary>
        public static float GetAxisRaw(string axisName) { var v = GetAxis(axisName); return v > 0f ? 1f : v < 0f ? -1f : 0f; }

        static bool AxisHeld(string name) => axes.TryGetValue(name, out var v) && v != 0f;
        static KeyCode KeyOf(string name)
        {
            name = name.Replace(" ", "");
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            return System.Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
        Joystick1Button0 = 350, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4, Joystick1Button5,
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    /// <summary>A fixed virtual screen; SetResolution changes it.</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; }
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        /// <summary>
        /// The new size shows at once, where Unity applies a resolution switch only when the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static Texture2D current { get; private set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => current = texture;
    }

    public static class SystemInfo
    {
        public static string graphicsDeviceName => "Null Device";
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public static class GUI
    {
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, Texture image) { }
    }

    /// <summary>Gizmos draw in the editor only: the calls keep the colour and draw nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawIcon(Vector3 center, string name) { }
    }
}
