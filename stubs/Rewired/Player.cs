// Stand-in for Rewired's Player (Rewired): buttons and axes by action name, and the controllers and maps
// assigned to the player. Button state comes from ReInput's stand-in API (Press/Hold/Release/SetAxis).
using System.Collections.Generic;

namespace Rewired
{
    public class Player
    {
        readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(),
            up = new HashSet<string>(), tapped = new HashSet<string>();
        internal readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public int id { get; }
        public string name { get; }
        public ControllerHelper controllers { get; }

        internal Player(int id, string name) { this.id = id; this.name = name; controllers = new ControllerHelper(this); }

        public bool GetButton(string actionName) => held.Contains(actionName);
        public bool GetButtonDown(string actionName) => down.Contains(actionName);
        public bool GetButtonUp(string actionName) => up.Contains(actionName);
        public float GetAxis(string actionName) => axes.TryGetValue(actionName, out float v) ? v : 0f;
        internal bool AnyButton => held.Count > 0;

        /// <summary>
        /// Rewired reads button state from controller input through the maps; here it changes only
        /// through these calls. A pressed action stays held until EndFrame, which clears the edges
        /// first and then releases it, so GetButtonUp answers true during the following frame.
        /// </summary>
        internal void Press(string action) { Hold(action); tapped.Add(action); }
        internal void Hold(string action) { if (held.Add(action)) { down.Add(action); up.Remove(action); } }
        internal void Release(string action) { if (held.Remove(action)) up.Add(action); }
        internal void EndFrame()
        {
            down.Clear(); up.Clear();
            foreach (var a in tapped) Release(a);
            tapped.Clear();
        }

        public class ControllerHelper
        {
            readonly Player owner;
            internal readonly List<Joystick> joysticks = new List<Joystick>();
            internal ControllerHelper(Player owner) { this.owner = owner; }
            public MapHelper maps { get; } = new MapHelper();
            public bool hasKeyboard { get; internal set; }
            // The one keyboard, whether or not this player has it.
            public Keyboard Keyboard => ReInput.controllers.Keyboard;
            public int joystickCount => joysticks.Count;
            public IList<Joystick> Joysticks => joysticks.AsReadOnly();

            public void AddController(ControllerType controllerType, int controllerId, bool removeFromOtherPlayers)
            {
                Controller c = ReInput.controllers.Find(controllerType, controllerId);
                if (c == null) return;
                if (removeFromOtherPlayers)
                    foreach (var p in ReInput.players.AllPlayers)
                        if (p != owner)
                        {
                            if (c is Keyboard) p.controllers.hasKeyboard = false;
                            else p.controllers.joysticks.Remove((Joystick)c);
                        }
                if (c is Keyboard) hasKeyboard = true;
                else if (!joysticks.Contains((Joystick)c)) joysticks.Add((Joystick)c);
            }

            // Maps are kept by category and layout; with no controller map data they do not change what
            // the actions answer.
            public class MapHelper
            {
                readonly Dictionary<string, bool> enabled = new Dictionary<string, bool>();
                public void SetMapsEnabled(bool state, string categoryName)
                {
                    foreach (var k in new List<string>(enabled.Keys))
                        if (k.StartsWith(categoryName + "/")) enabled.Remove(k);
                    enabled[categoryName] = state;
                }
                public void SetMapsEnabled(bool state, string categoryName, string layoutName) { enabled[categoryName + "/" + layoutName] = state; }
            }
        }
    }
}
