// Unity engine stand-in (runtime core): plain .NET versions of the engine types that src calls.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch { }

    // Nothing is pressed: the host clicks the UI directly (Down and Up would hold for one frame).
    public static class Input
    {
        internal static readonly HashSet<int> held = new HashSet<int>();
        static HashSet<int> now = new HashSet<int>(), before = new HashSet<int>();
        internal static Vector3 mouse;

        internal static void NextFrame() { before = now; now = new HashSet<int>(held); }
        internal static void Reset() { held.Clear(); now.Clear(); before.Clear(); mouse = new Vector3(0f, 0f, 0f); }
        static int Mouse(int button) { return -1 - button; }

        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetMouseButton(int button) { return now.Contains(Mouse(button)); }
        public static bool GetMouseButtonDown(int button) { return now.Contains(Mouse(button)) && !before.Contains(Mouse(button)); }
        public static bool GetMouseButtonUp(int button) { return !now.Contains(Mouse(button)) && before.Contains(Mouse(button)); }
        public static bool GetKeyUp(KeyCode key) { return !now.Contains((int)key) && before.Contains((int)key); }
    }
}
