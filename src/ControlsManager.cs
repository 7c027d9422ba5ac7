/*
 * Joins two Input names for each logical button, one for the keyboard and one platform-suffixed
 * name for the controller, and answers every query from both. Init must run before any query,
 * because the name tables stay null until then. updateRecentInputDevice switches RecentDevice only
 * when exactly one device shows activity in a frame.
 */
using System.Collections.Generic;
using UnityEngine;

// Maps the game's buttons to a keyboard input and a controller input, and tracks which
// device the player used last (the button sprites follow it).
public class ControlsManager
{
    public enum ButtonType
    {
        Horizontal,
        Vertical,
        LookHorizontal,
        LookVertical,
        Jump,
        Walk,
        Interact,
        Climb,
        Pause,
        Back
    }

    public enum InputDevice { keyboard, controller }

    public InputDevice RecentDevice = InputDevice.keyboard;

    private Dictionary<ButtonType, string> keyboardNames;
    private Dictionary<ButtonType, string> controllerNames;

    public void Init()
    {
        // Controller inputs carry the platform in their name: JumpWin on Windows, JumpMac elsewhere
        string suffix = Application.platform.ToString().StartsWith("Windows") ? "Win" : "Mac";

        keyboardNames = new Dictionary<ButtonType, string>();
        keyboardNames[ButtonType.Horizontal] = "Horizontal";
        keyboardNames[ButtonType.Vertical] = "Vertical";
        keyboardNames[ButtonType.LookHorizontal] = "Mouse X";
        keyboardNames[ButtonType.LookVertical] = "Mouse Y";
        keyboardNames[ButtonType.Jump] = "Jump";
        keyboardNames[ButtonType.Walk] = "Walk";
        keyboardNames[ButtonType.Interact] = "Interact";
        keyboardNames[ButtonType.Climb] = "Climb";
        keyboardNames[ButtonType.Pause] = "Pause";
        keyboardNames[ButtonType.Back] = "Back";

        controllerNames = new Dictionary<ButtonType, string>();
        foreach (ButtonType button in System.Enum.GetValues(typeof(ButtonType)))
        {
            // Every enum value gets a name: Jump gives JumpWin, and LookHorizontal gives
            // LookHorizontalWin.
            controllerNames[button] = button.ToString() + suffix;
        }

        RecentDevice = InputDevice.keyboard;
    }

    public bool GetButtonDown(ButtonType button)
    {
        return Input.GetButtonDown(keyboardNames[button]) || Input.GetButtonDown(controllerNames[button]);
    }

    public bool GetButton(ButtonType button)
    {
        return Input.GetButton(keyboardNames[button]) || Input.GetButton(controllerNames[button]);
    }

    // The stronger of the two devices' values
    public float GetAxis(ButtonType button)
    {
        float keyboard = Input.GetAxis(keyboardNames[button]);
        float controller = Input.GetAxis(controllerNames[button]);
        // Keyboard 0.3 and controller -0.8 give -0.8; when both are the same size, the keyboard
        // value wins.
        return Mathf.Abs(controller) > Mathf.Abs(keyboard) ? controller : keyboard;
    }

    // Called every frame: follow the device whose input is in use
    public void updateRecentInputDevice()
    {
        bool keyboardUsed = false;
        bool controllerUsed = false;
        foreach (ButtonType button in keyboardNames.Keys)
        {
            keyboardUsed |= inputUsed(keyboardNames[button]);
            controllerUsed |= inputUsed(controllerNames[button]);
        }

        // If both devices were used, or neither, the previous device stays.
        if (controllerUsed && !keyboardUsed)
        {
            RecentDevice = InputDevice.controller;
        }
        else if (keyboardUsed && !controllerUsed)
        {
            RecentDevice = InputDevice.keyboard;
        }
    }

    private static bool inputUsed(string inputName)
    {
        return Input.GetButton(inputName) || Input.GetAxisRaw(inputName) != 0f;
    }
}
