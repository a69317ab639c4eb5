// Part of the stand-in for the Unity engine: immediate-mode GUI that records what it would draw.
using System.Collections.Generic;

namespace UnityEngine {
    public static class GUI {
        public static GUISkin skin { get; set; }
    }

    // Sizes are not laid out: nothing is drawn.
    public sealed class GUILayoutOption {
        internal GUILayoutOption() { }
    }

    public static class GUILayout {
        // Host API: the texts of the boxes and buttons drawn by the last frame's OnGUI calls,
        // and clicks queued by button text (a button reports one queued click when drawn).
        public static readonly List<string> Drawn = new List<string>();
        internal static readonly List<string> clicks = new List<string>();

        public static void QueueClick(string buttonText) { clicks.Add(buttonText); }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

        public static void Box(string text) { Drawn.Add(text); }

        public static bool Button(string text, params GUILayoutOption[] options) {
            Drawn.Add(text);
            return clicks.Remove(text);
        }

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical() { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
    }
}
