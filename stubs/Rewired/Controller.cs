// Stand-in for Rewired's Controller, Keyboard and Joystick (Rewired) and PS4GamepadExtension
// (Rewired.Platforms.PS4). Any-button answers from the actions its player holds; vibration and the pad
// light are plain (kept values).
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public abstract class Controller
    {
        public int id { get; }
        public string name { get; }
        public ControllerType type { get; }
        public bool isConnected { get; internal set; } = true;
        protected Controller(int id, string name, ControllerType type) { this.id = id; this.name = name; this.type = type; }
        public abstract bool GetAnyButton();
    }

    public class Keyboard : Controller
    {
        internal Keyboard() : base(0, "Keyboard", ControllerType.Keyboard) { }
        // A held action counts as a keyboard button for players that have the keyboard and no joystick.
        public override bool GetAnyButton()
        {
            foreach (var p in ReInput.players.AllPlayers)
                if (p.controllers.hasKeyboard && p.controllers.joystickCount == 0 && p.AnyButton) return true;
            return false;
        }
    }

    public class Joystick : Controller
    {
        readonly float[] motors = new float[2];
        readonly List<object> extensions = new List<object>();
        internal Joystick(int id, string name) : base(id, name, ControllerType.Joystick)
        {
            if (name != null && name.Contains("DualShock")) extensions.Add(new Platforms.PS4.PS4GamepadExtension());
        }
        public bool supportsVibration => true;

        // A held action counts as a button of the first joystick of its player.
        public override bool GetAnyButton()
        {
            foreach (var p in ReInput.players.AllPlayers)
                if (p.controllers.joystickCount > 0 && p.controllers.Joysticks[0] == this && p.AnyButton) return true;
            return false;
        }

        public void SetVibration(float leftMotorLevel, float rightMotorLevel, float leftMotorDuration = 0f, float rightMotorDuration = 0f)
        {
            motors[0] = leftMotorLevel; motors[1] = rightMotorLevel;
        }
        public float GetVibration(int motorIndex) => motorIndex >= 0 && motorIndex < motors.Length ? motors[motorIndex] : 0f;
        public void StopVibration() { motors[0] = motors[1] = 0f; }

        public T GetExtension<T>() where T : class
        {
            foreach (var e in extensions) if (e is T t) return t;
            return null;
        }
    }
}

namespace Rewired.Platforms.PS4
{
    public class PS4GamepadExtension
    {
        public void SetLightColor(Color color) { }
        // No touchpad: never touched.
        public bool GetTouchPosition(int touchIndex, ref Vector2 position) => false;
    }
}
