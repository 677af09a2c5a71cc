// Stand-in for the Unity engine (UnityEngine.dll): Input. No device: nothing is pressed, no touch, the mouse rests at
// (0,0). Tests set input through the stand-in-only members PressKey/ReleaseKey/SetMouseButton/SetMousePosition/SetAxis/
// SetTouches; a press or release set between frames shows as GetKeyDown/GetKeyUp during the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }
    public enum IMECompositionMode { Auto = 0, On = 1, Off = 2 }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
    }

    public sealed partial class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> s_DownFrame = new Dictionary<KeyCode, int>();
        static readonly Dictionary<KeyCode, int> s_UpFrame = new Dictionary<KeyCode, int>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static Touch[] s_Touches = new Touch[0];
        static Vector3 s_MousePosition;

        static Input() { Engine.ResetHooks += ResetState; }

        static void ResetState()
        {
            s_Held.Clear(); s_DownFrame.Clear(); s_UpFrame.Clear(); s_Axes.Clear();
            s_Touches = new Touch[0];
            s_MousePosition = Vector3.zero;
            acceleration = Vector3.zero;
            inputString = "";
        }

        static int EventFrame { get { return Engine.InFrame ? Time.frameCount : Time.frameCount + 1; } }

        // ---- stand-in only: what a test presses ----
        public static void PressKey(KeyCode key) { if (s_Held.Add(key)) s_DownFrame[key] = EventFrame; }
        public static void ReleaseKey(KeyCode key) { if (s_Held.Remove(key)) s_UpFrame[key] = EventFrame; }
        public static void SetMouseButton(int button, bool pressed) { if (pressed) PressKey(KeyCode.Mouse0 + button); else ReleaseKey(KeyCode.Mouse0 + button); }
        public static void SetMousePosition(Vector3 position) { s_MousePosition = position; }
        public static void SetAxis(string axisName, float value) { s_Axes[axisName] = value; }
        public static void SetTouches(params Touch[] touches) { s_Touches = touches ?? new Touch[0]; }

        // ---- Unity's API ----
        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { int f; return s_DownFrame.TryGetValue(key, out f) && f == Time.frameCount; }
        public static bool GetKeyUp(KeyCode key) { int f; return s_UpFrame.TryGetValue(key, out f) && f == Time.frameCount; }
        public static bool GetKey(string name) { return GetKey(KeyOf(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyOf(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyOf(name)); }
        /// <summary>
        /// No buttons are configured in this stub, so every name reads false. Unity looks the name
        /// up in the Input Manager and throws an ArgumentException for a name not defined there.
        /// </summary>
        public static bool GetButton(string buttonName) { return false; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static bool GetButtonUp(string buttonName) { return false; }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        /// <summary>
        /// Any axis never set reads 0, where Unity throws an ArgumentException for an axis not
        /// defined in the Input Manager. No smoothing is applied, so GetAxis and GetAxisRaw give
        /// the same value.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return s_Axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        public static void ResetInputAxes() { s_Axes.Clear(); }

        /// <summary>
        /// A name not listed here maps to KeyCode.None and so reads as never pressed, where Unity
        /// throws an ArgumentException for an unknown key name. Only single letters or digits and
        /// the few names below are known.
        /// </summary>
        static KeyCode KeyOf(string name)
        {
            if (string.IsNullOrEmpty(name)) return KeyCode.None;
            if (name.Length == 1 && char.IsLetterOrDigit(name[0])) return (KeyCode)char.ToLowerInvariant(name[0]);
            switch (name)
            {
                case "space": return KeyCode.Space;
                case "escape": return KeyCode.Escape;
                case "return": case "enter": return KeyCode.Return;
                case "tab": return KeyCode.Tab;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                default: return KeyCode.None;
            }
        }

        public static Vector3 mousePosition { get { return s_MousePosition; } }
        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
        public static bool mousePresent { get { return true; } }
        public static bool anyKey { get { return s_Held.Count > 0; } }
        public static bool anyKeyDown { get { foreach (var f in s_DownFrame.Values) if (f == Time.frameCount) return true; return false; } }
        public static string inputString { get; private set; } = "";
        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static Touch GetTouch(int index) { return s_Touches[index]; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool touchSupported { get { return true; } }
        public static Vector3 acceleration { get; set; }
        /// <summary>
        /// This is fixed at LandscapeLeft whatever the setup, while Unity reports the device's real
        /// orientation.
        /// </summary>
        public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.LandscapeLeft; } }
        public static IMECompositionMode imeCompositionMode { get; set; }
        public static string compositionString { get { return ""; } }
        public static Vector2 compositionCursorPos { get; set; }
        public static bool imeIsSelected { get { return false; } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Exclaim = 33,
        DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41, Asterisk = 42,
        Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263,
        Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269,
        KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        F13 = 294, F14 = 295, F15 = 296,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310,
        LeftWindows = 311, RightWindows = 312, AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
        JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333
    }
}
