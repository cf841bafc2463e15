// Stand-in for DevToDev's analytics SDK (DevToDev): plain; events stay in the process, the last ones kept in a list.
using System.Collections.Generic;

namespace DevToDev
{
    public class CustomEventParams
    {
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>(); // stand-in API
        public void AddParam(string key, string value) { Values[key] = value; }
        public void AddParam(string key, double value) { Values[key] = value; }
        public void AddParam(string key, long value) { Values[key] = value; }
    }

    public static class Analytics
    {
        // stand-in API: the last events sent (name, params or null), oldest first, at most 100.
        public static readonly List<KeyValuePair<string, CustomEventParams>> Sent = new List<KeyValuePair<string, CustomEventParams>>();
        static Analytics() { UnityEngine.EngineLoop.Resetting += () => Sent.Clear(); }
        public static void CustomEvent(string eventName) { CustomEvent(eventName, null); }
        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            if (Sent.Count >= 100) Sent.RemoveAt(0);
            Sent.Add(new KeyValuePair<string, CustomEventParams>(eventName, eventParams));
        }
    }
}
