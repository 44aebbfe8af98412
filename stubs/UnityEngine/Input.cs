// Stand-in for UnityEngine.Input, KeyCode, Touch and TouchScreenKeyboard (Unity engine): input fed by
// the player through PlayerLoop.PressKey / PlayerLoop.Tap, seen by the next frame (a key is down in
// that frame and up in the one after; a tap is a touch and a mouse click lasting that frame).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
        Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    // The on-screen keyboard: the player has none, so it is never done.
    public class TouchScreenKeyboard
    {
        public string text { get; set; }
        public bool active { get; set; }
        public bool done { get; internal set; }
        public bool wasCanceled { get; internal set; }
    }

    public static class Input
    {
        static readonly List<KeyCode> s_QueuedKeys = new List<KeyCode>();
        static readonly List<Vector2> s_QueuedTaps = new List<Vector2>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static Touch[] s_Touches = new Touch[0];
        static Vector3 s_MousePosition;

        internal static void Press(KeyCode key) { s_QueuedKeys.Add(key); }
        internal static void Tap(Vector2 position) { s_QueuedTaps.Add(position); }

        internal static void NextFrame()
        {
            s_Up.Clear();
            s_Up.UnionWith(s_Held);
            s_Held.Clear();
            s_Down.Clear();
            s_Down.UnionWith(s_QueuedKeys);
            s_Held.UnionWith(s_QueuedKeys);
            s_QueuedKeys.Clear();
            var touches = new List<Touch>();
            foreach (var position in s_QueuedTaps)
            {
                // A tap is a Began touch for one frame. Unlike Unity, no frame ever reports it as
                // Moved or Ended, and fingerId is only its index among that frame's taps.
                touches.Add(new Touch { fingerId = touches.Count, position = position, rawPosition = position, phase = TouchPhase.Began });
                s_MousePosition = position;
            }
            s_Touches = touches.ToArray();
            s_QueuedTaps.Clear();
        }

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        public static bool anyKey { get { return s_Held.Count > 0 || s_Touches.Length > 0; } }

        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

        /// <summary>
        /// Unlike Unity's pointer position, this stays at the last tap until the next one.
        /// </summary>
        public static Vector3 mousePosition { get { return s_MousePosition; } }
        /// <summary>
        /// Unlike a Unity mouse click, a tap never shows as KeyCode.Mouse0 to GetKey or GetKeyDown.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && s_Touches.Length > 0; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_Touches.Length > 0; }
    }
}
