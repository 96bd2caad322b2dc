// Stand-in for the Rewired input plug-in: four players whose buttons and axes the console host sets.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick }

    public class Controller
    {
        public ControllerType type;
    }

    public static class ReInput
    {
        public static PlayerHelper players { get; private set; } = new PlayerHelper();

        // Stand-in only: fresh players for a new game.
        public static void Reset() => players = new PlayerHelper();

        public class PlayerHelper
        {
            readonly Player[] list = { new Player(), new Player(), new Player(), new Player() };
            public Player GetPlayer(int playerId) => playerId >= 0 && playerId < list.Length ? list[playerId] : null;
        }
    }

    public class Player
    {
        readonly Dictionary<string, (bool pressed, int frame)> buttons = new Dictionary<string, (bool, int)>();
        readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public readonly ControllerHelper controllers = new ControllerHelper();

        public bool GetButton(string actionName) => buttons.TryGetValue(actionName, out var b) && b.pressed;
        public bool GetButtonDown(string actionName) => GetButton(actionName) && buttons[actionName].frame == Time.frameCount;
        public bool GetButtonUp(string actionName) => buttons.TryGetValue(actionName, out var b) && !b.pressed && b.frame == Time.frameCount;
        public float GetAxis(string actionName) => axes.TryGetValue(actionName, out var value) ? value : 0;
        public float GetAxisRaw(string actionName) => GetAxis(actionName);

        // Stand-in only: a change shows as Down or Up in the next frame.
        public void SetButton(string actionName, bool pressed) => buttons[actionName] = (pressed, Time.frameCount + 1);
        public void SetAxis(string actionName, float value) => axes[actionName] = value;

        public class ControllerHelper
        {
            // Stand-in only: the host names the controller used last.
            public Controller lastActive = new Controller { type = ControllerType.Joystick };
            public Controller GetLastActiveController() => lastActive;
        }
    }
}

namespace Rewired.ControllerExtensions
{
    static class Marker { }
}
