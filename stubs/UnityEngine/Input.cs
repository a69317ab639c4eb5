// Part of the stand-in for the Unity engine: Input and Screen, both set by the host.
using System.Collections.Generic;

namespace UnityEngine {
    public static class Input {
        static readonly HashSet<string> queued = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();

        public static int touchCount { get; private set; }

        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString()); }
        public static bool GetKeyDown(string name) { return down.Contains(name.ToLowerInvariant()); }

        // Host API: the touch count stays until changed; a pressed key is down during the next frame.
        public static void SetTouchCount(int count) { touchCount = count; }
        public static void PressKey(KeyCode key) { PressKey(key.ToString()); }
        public static void PressKey(string name) { queued.Add(name.ToLowerInvariant()); }

        internal static void BeginFrame() {
            down.UnionWith(queued);
            queued.Clear();
        }

        internal static void EndFrame() { down.Clear(); }

        internal static void Clear() {
            queued.Clear();
            down.Clear();
            touchCount = 0;
        }
    }

    public enum KeyCode {
        BackQuote = 96,
        L = 108
    }

    public static class Screen {
        internal const int defaultWidth = 1024, defaultHeight = 768;

        public static int width { get; private set; } = defaultWidth;
        public static int height { get; private set; } = defaultHeight;

        // Host API; a window or full screen looks the same here.
        public static void SetResolution(int width, int height, bool fullscreen) {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
