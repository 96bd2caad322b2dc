/*
 * Wraps a Rewired player so gameplay code can query buttons and axes by action name through one
 * object, with each call forwarding directly to Rewired. IsUsingKeyboard reports whether the most
 * recently used controller was a keyboard or a mouse.
 */
using UnityEngine;
using Rewired;
using Rewired.ControllerExtensions;

public class PlayerInput {
    private Rewired.Player player;

    public PlayerInput(Rewired.Player player) {
        this.player = player;
    }

    public bool GetButton(string actionName) {
        return player.GetButton(actionName);
    }

    public bool GetButtonDown(string actionName) {
        return player.GetButtonDown(actionName);
    }

    public bool GetButtonUp(string actionName) {
        return player.GetButtonUp(actionName);
    }

    public float GetAxis(string axisName) {
        return player.GetAxis(axisName);
    }

    public float GetAxisRaw(string axisName) {
        return player.GetAxisRaw(axisName);
    }

    public bool IsUsingKeyboard() {
        Rewired.Controller lastActive = player.controllers.GetLastActiveController();
        // Returns false when no controller has been used yet.
        return lastActive != null && (lastActive.type == ControllerType.Keyboard || lastActive.type == ControllerType.Mouse);
    }
}
