// Stand-in for DevToDev's analytics SDK (DevToDev): plain; nothing leaves the process.
using System.Collections.Generic;

namespace DevToDev
{
    public class CustomEventParams
    {
        readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public void AddParam(string key, string value) { Values[key] = value; }
        public void AddParam(string key, double value) { Values[key] = value; }
        public void AddParam(string key, long value) { Values[key] = value; }
    }

    public static class Analytics
    {
        /// <summary>
        /// Events are dropped here, whereas the real SDK reports them to DevToDev.
        /// </summary>
        public static void CustomEvent(string eventName) { }
        public static void CustomEvent(string eventName, CustomEventParams eventParams) { }
    }
}
