/*
 * Guesses the connected pad's family from its reported name and turns gamepad id strings such as
 * "GAMEPAD_0_BUTTON" into short on-screen button labels. Awake stores the guess in a static field
 * that GetButtonName reads, so the labels match the pad family only after some object with this
 * component has woken.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputDeviceOi : MonoBehaviour {
    public enum ControllerType {None, XBox, PS3};
    /// <summary>
    /// Static, so it is shared by every instance and by GetButtonName; it keeps its last value
    /// across scenes and stays None until a pad is seen.
    /// </summary>
    public static ControllerType controllerType = ControllerType.None;

    static Dictionary<string, int> dz;

    void Awake()
    {
        SetGamepadType();
    }

    void OnClick()
    {

    }

    void SetGamepadType()
    {
        // Only the first name Unity reports is checked, by a case-insensitive "xbox" substring
        // test. Any other name counts as PS3, and with no joysticks the previous value is kept.
        string[] names = Input.GetJoystickNames();
        if (names.Length > 0) 
        {
            if (names[0].ToLower().Contains("xbox"))
            {
                controllerType = ControllerType.XBox;
            }
            else
            {
                controllerType = ControllerType.PS3;
            }
        }
    }

    public static string GetButtonName(string id)
    {
        // The default label is id with underscores turned into spaces, so "GAMEPAD_DPAD_UP"
        // becomes "GAMEPAD DPAD UP", while the switch still matches the raw id. For the back and
        // face buttons, None takes the PS3 names.
        string name = id.Replace("_", " ");

        switch (id)
        {
            case "GAMEPAD_LEFT_STICK_BUTTON":
                name = "LS BUTTON";
                break;

            case "GAMEPAD_RIGHT_STICK_BUTTON":
                name = "RS BUTTON";
                break;

            case "GAMEPAD_LEFT_TRIGGER":
                name = "LT";
                break;

            case "GAMEPAD_RIGHT_TRIGGER":
                name = "RT";
                break;

            case "GAMEPAD_LEFT_BUMPER":
                name = "LB";
                break;

            case "GAMEPAD_RIGHT_BUMPER":
                name = "RB";
                break;

            case "GAMEPAD_START_BUTTON":
                name = "START";
                break;

            case "GAMEPAD_BACK_BUTTON":

                if (controllerType == ControllerType.XBox)
                    name = "BACK";
                else
                    name = "SELECT";
                break;

            case "GAMEPAD_0_BUTTON":

                if (controllerType == ControllerType.XBox)
                    name = "A";
                else
                    name = "X";
                break;

            case "GAMEPAD_1_BUTTON":

                if (controllerType == ControllerType.XBox)
                    name = "B";
                else
                    name = "O";
                break;

            case "GAMEPAD_2_BUTTON":

                if (controllerType == ControllerType.XBox)
                    name = "Y";
                else
                    name = "TRIANGLE";
                break;

            case "GAMEPAD_3_BUTTON":

                if (controllerType == ControllerType.XBox)
                    name = "X";
                else
                    name = "SQUARE";
                break;
        }

        return name;
    }
}
