// Stand-in of the game engine (UnityEngine): Input, whose keys, buttons and axes the host sets (nothing is pressed otherwise).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // Per key or button: held now, and the frame in which the last change is seen (Down/Up hold for that frame only).
        class State { public bool held; public int changeFrame = -1; }
        static readonly Dictionary<string, State> states = new Dictionary<string, State>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        static State Get(string k) { if (!states.TryGetValue(k, out var s)) states[k] = s = new State(); return s; }
        static void Set(string k, bool down)
        {
            var s = Get(k);
            if (s.held == down) return;
            s.held = down;
            s.changeFrame = Time.frameCount + 1;
        }
        static bool Down(string k) => states.TryGetValue(k, out var s) && s.held && s.changeFrame == Time.frameCount;
        static bool Up(string k) => states.TryGetValue(k, out var s) && !s.held && s.changeFrame == Time.frameCount;
        static bool Held(string k) => states.TryGetValue(k, out var s) && s.held;

        public static void SetKey(KeyCode key, bool down) => Set("key:" + key, down);
        public static void SetButton(string name, bool down) => Set("button:" + name, down);
        public static void SetAxis(string name, float value) => axes[name] = value;
        internal static void Reset() { states.Clear(); axes.Clear(); mousePosition = Vector3.zero; }

        public static bool GetKey(KeyCode key) => Held("key:" + key);
        public static bool GetKeyDown(KeyCode key) => Down("key:" + key);
        public static bool GetKeyUp(KeyCode key) => Up("key:" + key);
        /// <summary>
        /// An unknown button name is just false here, while Unity throws an ArgumentException for a
        /// button that is not set up.
        /// </summary>
        public static bool GetButton(string name) => Held("button:" + name);
        public static bool GetButtonDown(string name) => Down("button:" + name);
        public static bool GetButtonUp(string name) => Up("button:" + name);
        /// <summary>
        /// An unknown axis gives 0 here, while Unity throws an ArgumentException.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        /// <summary>
        /// This returns the same value as GetAxis, while in Unity only GetAxis smooths keyboard
        /// input.
        /// </summary>
        public static float GetAxisRaw(string name) => GetAxis(name);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}
