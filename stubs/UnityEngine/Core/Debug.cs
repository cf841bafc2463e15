// Stand-in for Unity's Debug and Gizmos (UnityEngine): log lines go to Console.Out. Drawing calls
// and Break do nothing.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Warnings, errors and exceptions differ from plain logs only by a text prefix on the same
    /// stream, with no context object.
    /// </summary>
    public static class Debug
    {

        static void Write(string line) { Console.Out.WriteLine(line); }
        static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Write(Text(message));
        public static void LogWarning(object message) => Write("Warning: " + Text(message));
        public static void LogError(object message) => Write("Error: " + Text(message));
        public static void LogException(Exception exception) => Write("Exception: " + exception);
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
