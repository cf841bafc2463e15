// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin): plain. Nothing is
// drawn and no button is ever clicked; styles keep the values they are given.
namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize;
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle(), textArea = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin { get; } = new GUISkin();
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
    }

    public static class GUILayout
    {
        public static bool Button(string text) { return false; }
        public static void Label(string text) { }
        public static string TextArea(string text) { return text; }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
    }
}
