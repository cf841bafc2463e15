// Stand-in for Rewired's ReInput (Rewired): players 0..3 plus the System player, the keyboard and the
// joysticks, and connect/disconnect events. Real: buttons and axes answer, by action name, what the host
// or a test pressed through the stand-in API below; edges advance at the end of each engine frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick, Custom }

    public class ControllerStatusChangedEventArgs : EventArgs
    {
        public string name { get; }
        public int controllerId { get; }
        public ControllerType controllerType { get; }
        public ControllerStatusChangedEventArgs(string name, int controllerId, ControllerType controllerType)
        {
            this.name = name; this.controllerId = controllerId; this.controllerType = controllerType;
        }
    }

    public static class ReInput
    {
        public const int SystemPlayerId = 9999999;
        public static PlayerHelper players { get; private set; }
        public static ControllerHelper controllers { get; private set; }
        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;

        static ReInput()
        {
            Clear();
            EngineLoop.FrameEnd += () => { foreach (var p in players.AllPlayers) p.EndFrame(); };
            EngineLoop.Resetting += Clear;
        }

        // Four players; the keyboard starts on player 0 and no joystick is connected.
        static void Clear()
        {
            ControllerConnectedEvent = ControllerDisconnectedEvent = ControllerPreDisconnectEvent = null;
            var all = new List<Player> { new Player(SystemPlayerId, "System") };
            for (int i = 0; i < 4; i++) all.Add(new Player(i, "Player" + i));
            players = new PlayerHelper(all);
            controllers = new ControllerHelper();
            players.GetPlayer(0).controllers.hasKeyboard = true;
        }

        // stand-in API: the action is down during the next frame and released at its end.
        public static void Press(int player, string action) { players.GetPlayer(player).Press(action); }
        // stand-in API: the action goes down and stays held until Release.
        public static void Hold(int player, string action) { players.GetPlayer(player).Hold(action); }
        // stand-in API
        public static void Release(int player, string action) { players.GetPlayer(player).Release(action); }
        // stand-in API: the axis keeps this value until set again.
        public static void SetAxis(int player, string axis, float value) { players.GetPlayer(player).axes[axis] = value; }

        // stand-in API: plugs in a joystick (lowest free id), gives it to the first player without one
        // and raises ControllerConnectedEvent. A name with "DualShock" gets a PS4GamepadExtension.
        public static Joystick ConnectJoystick(string name)
        {
            int id = 0;
            while (controllers.joysticks.Exists(j => j.id == id)) id++;
            var joy = new Joystick(id, name);
            controllers.joysticks.Add(joy);
            for (int i = 0; i < players.playerCount; i++)
            {
                var pc = players.GetPlayer(i).controllers;
                if (pc.joystickCount == 0) { pc.joysticks.Add(joy); break; }
            }
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(name, id, ControllerType.Joystick));
            return joy;
        }

        // stand-in API: raises ControllerPreDisconnectEvent, unplugs the joystick, then raises ControllerDisconnectedEvent.
        public static void DisconnectJoystick(Joystick joystick)
        {
            var args = new ControllerStatusChangedEventArgs(joystick.name, joystick.id, ControllerType.Joystick);
            ControllerPreDisconnectEvent?.Invoke(args);
            controllers.joysticks.Remove(joystick);
            foreach (var p in players.AllPlayers) p.controllers.joysticks.Remove(joystick);
            joystick.isConnected = false;
            ControllerDisconnectedEvent?.Invoke(args);
        }

        public class PlayerHelper
        {
            readonly List<Player> all;
            internal PlayerHelper(List<Player> all) { this.all = all; AllPlayers = all.AsReadOnly(); }
            public int playerCount => all.Count - 1;
            public int allPlayerCount => all.Count;
            public IList<Player> AllPlayers { get; }
            // Null for an id that is no player.
            public Player GetPlayer(int playerId)
            {
                if (playerId == SystemPlayerId) return all[0];
                return playerId >= 0 && playerId < all.Count - 1 ? all[playerId + 1] : null;
            }
        }

        public class ControllerHelper
        {
            internal readonly List<Joystick> joysticks = new List<Joystick>();
            public Keyboard Keyboard { get; } = new Keyboard();
            public int joystickCount => joysticks.Count;
            public IList<Joystick> Joysticks => joysticks.AsReadOnly();
            internal Controller Find(ControllerType type, int id)
            {
                if (type == ControllerType.Keyboard) return Keyboard;
                return type == ControllerType.Joystick ? joysticks.Find(j => j.id == id) : null;
            }
        }
    }
}
