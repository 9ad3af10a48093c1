// Stand-in for UnityEngine (the Unity engine runtime): the immediate-mode GUI used from OnGUI.
// Nothing is drawn; labels, buttons, toggles and windows are recorded in EngineHost.GUIDrawn, and
// a button or toggle reacts to a host tap on its text (EngineHost.TapGUI).
using System;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color color { get; set; } = Color.white;

        static bool Tapped(string text)
        {
            int index = EngineHost.taps.IndexOf(text ?? string.Empty);
            if (index < 0)
                return false;
            EngineHost.taps.RemoveAt(index);
            return true;
        }

        public static bool Button(Rect position, string text)
        {
            EngineHost.GUIDrawn.Add("button: " + text);
            return Tapped(text);
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            bool result = Tapped(text) ? !value : value;
            EngineHost.GUIDrawn.Add("toggle: " + text + (result ? " (on)" : " (off)"));
            return result;
        }

        public static void Label(Rect position, string text) => EngineHost.GUIDrawn.Add("label: " + text);

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            EngineHost.GUIDrawn.Add("window: " + text);
            func(id);
            return clientRect;
        }

        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;

        public static void EndScrollView() { }
    }

    public static class GUILayout
    {
        public static void Label(string text) => EngineHost.GUIDrawn.Add("label: " + text);
    }
}
