// Stand-in for Unity's Input (UnityEngine): keyboard, mouse buttons and mouse position, answered
// from what the host or a test pressed through the stand-in API below.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(),
            up = new HashSet<KeyCode>(), tapped = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        static Input()
        {
            EngineLoop.FrameEnd += EndFrame;
            EngineLoop.Resetting += Clear;
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(ToKeyCode(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(ToKeyCode(name)); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        // stand-in API: the key is down for the next frame and released at its end.
        public static void PressKey(KeyCode key) { HoldKey(key); tapped.Add(key); }
        // stand-in API: the key goes down and stays held until ReleaseKey.
        public static void HoldKey(KeyCode key) { if (held.Add(key)) down.Add(key); }
        // stand-in API
        public static void ReleaseKey(KeyCode key) { if (held.Remove(key)) up.Add(key); }

        static void EndFrame()
        {
            down.Clear();
            up.Clear();
            foreach (var k in tapped) ReleaseKey(k);
            tapped.Clear();
        }

        static void Clear()
        {
            held.Clear(); down.Clear(); up.Clear(); tapped.Clear();
            mousePosition = Vector3.zero;
        }

        // Unity's key names: "a", "1", "space", "return", "escape", "up", "f1", "left shift", "mouse 0" ...
        static KeyCode ToKeyCode(string name)
        {
            string n = (name ?? "").ToLowerInvariant();
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') return KeyCode.A + (n[0] - 'a');
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
            switch (n)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
            }
            if (n.StartsWith("mouse ")) return KeyCode.Mouse0 + int.Parse(n.Substring(6));
            KeyCode k;
            if (n.Length > 0 && char.IsLetter(n[0]) && Enum.TryParse(n.Replace(" ", ""), true, out k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
