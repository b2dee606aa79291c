/*
 * Button for rebinding one action, stored under KeyName. While enabled it follows the active input
 * device, showing that device's current binding and setting the helper labels and cursor for
 * keyboard or pad. A click starts a coroutine that waits for the next press and saves it in
 * PlayerPrefs. Keyboard bindings are saved under KeyName and pad bindings under KeyName + "J". If
 * the cancel control is held when the press is taken, the old binding stays.
 */
using System;
using System.Collections;
using InControl;
using OI;
using UnityEngine;

public class GuiAssignKey : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances; a click sets it when capture starts.
    /// </summary>
    public static bool noEscape;

    public string KeyName;

    /// <summary>
    /// Fallback values, used as InputControlType, when no binding is saved for the keyboard or pad
    /// key.
    /// </summary>
    public int KeyDefault = -1;

    public int KeyDefaultG = -1;

    private InputControlType CurrentValue;

    private KeyCode CurrentValueKey;

    private UILabel label;

    private bool isCapturing;

    private UILabel instructionsKeyLabel;

    private UILabel moveKeyLabel;

    private UILabel cameraKeyLabel;

    private UILabel cancelKeyLabel;

    private UIButtonKeys uiButtonsKeys;

    private HUDText hudGlobal;

    private void Awake()
    {
        hudGlobal = GameObject.Find("HUDTextGlobal").GetComponent<HUDText>();
        uiButtonsKeys = base.GetComponent<UIButtonKeys>();
        label = base.GetComponentInChildren<UILabel>();
        instructionsKeyLabel = GameObject.Find("InstructionsKeyLabel").GetComponent<UILabel>();
        moveKeyLabel = GameObject.Find("01LabelKeysMovement").GetComponent<UILabel>();
        cameraKeyLabel = GameObject.Find("02LabelCamKeys").GetComponent<UILabel>();
        cancelKeyLabel = GameObject.Find("05LabelCancel").GetComponent<UILabel>();
    }

    private void OnEnable()
    {
        InputManager.OnActiveDeviceChanged += ControllerChange;
        // Applying the current device at once makes the labels correct before any device change
        // happens.
        ControllerChange(InputManager.ActiveDevice);
    }

    private void ControllerChange(InputDevice inputDevice)
    {
        instructionsKeyLabel.text = "Input device: " + inputDevice.Name;
        // A device without a Unity profile (a pad that another backend serves) counts as a pad.
        UnityInputDevice unityInputDevice = InputManager.ActiveDevice as UnityInputDevice;
        if (unityInputDevice != null && unityInputDevice.Profile.Name.Contains("Keyboard"))
        {
            // Keyboard bindings read KeyName and pad bindings read KeyName + "J", so each device
            // keeps its own binding.
            CurrentValue = (InputControlType)PlayerPrefs.GetInt(KeyName, KeyDefault);
            moveKeyLabel.text = "Arrow Keys or WASD";
            cameraKeyLabel.text = "Mouse Move / Wheel to Zoom";
            cancelKeyLabel.text = "Escape";
            Screen.lockCursor = false;
            Screen.showCursor = true;
        }
        else
        {
            CurrentValue = (InputControlType)PlayerPrefs.GetInt(KeyName + "J", KeyDefaultG);
            moveKeyLabel.text = "Left Stick";
            cameraKeyLabel.text = "Right Stick / D-Pad Y to Zoom";
            cancelKeyLabel.text = inputDevice.GetControl(InputControlType.Action2).Handle;
            Screen.lockCursor = true;
            Screen.showCursor = false;
        }
        // The label shows the bound control's handle on the device that was passed in.
        label.text = inputDevice.GetControl(CurrentValue).Handle;
    }

    private void OnDisable()
    {
        InputManager.OnActiveDeviceChanged -= ControllerChange;
    }

    private void OnClick()
    {
        // Clicks while a capture is running, including its closing 0.75 s wait, are ignored.
        if (isCapturing)
        {
            return;
        }
        // Keyboard navigation of this button is off while a press is awaited.
        uiButtonsKeys.enabled = false;
        noEscape = true;
        isCapturing = true;
        label.text = "?";
        instructionsKeyLabel.text = "Press Button to Assign, Escape to Cancel";
        StartCoroutine(CheckKeyPress());
    }

    private IEnumerator CheckKeyPress()
    {
        // The device and its keyboard test are fixed when capture starts, so a device change
        // during capture still polls the old device.
        InputDevice device = InputManager.ActiveDevice;
        UnityInputDevice unityDevice = device as UnityInputDevice;
        bool isKeyboard = unityDevice != null && unityDevice.Profile.Name.Contains("Keyboard");
        // Two fixed-update waits keep a press left over from the click that started capture from
        // being taken as the new binding.
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        bool isPressed = false;
        int pressedId = -1;
        InputControl pressedControl = null;
        while (!isPressed)
        {
            // AnyButton is tested first, then bumpers and triggers one by one; the first pressed
            // control is kept and ends the loop.
            isPressed = device.AnyButton.WasPressed;
            if (!isPressed)
            {
                isPressed = device.LeftBumper.WasPressed;
                if (isPressed)
                {
                    pressedControl = device.LeftBumper;
                    break;
                }
                isPressed = device.RightBumper.WasPressed;
                if (isPressed)
                {
                    pressedControl = device.RightBumper;
                    break;
                }
                isPressed = device.LeftTrigger.WasPressed;
                if (isPressed)
                {
                    pressedControl = device.LeftTrigger;
                    break;
                }
                isPressed = device.RightTrigger.WasPressed;
                if (isPressed)
                {
                    pressedControl = device.RightTrigger;
                    break;
                }
            }
            else
            {
                pressedControl = device.AnyButton;
                break;
            }
            // Only a keyboard binds raw keys; a pad binds its own controls.
            if (!isPressed && isKeyboard)
            {
                // Key codes from 32 up to 272 are scanned, and the lowest code pressed down this
                // frame wins.
                for (int i = 32; i < 273; i++)
                {
                    if (Input.GetKeyDown((KeyCode)i))
                    {
                        isPressed = true;
                        pressedId = i;
                        break;
                    }
                }
            }
            // The loop polls once per frame until something is pressed.
            yield return 0;
        }
        // Cancel is checked after the press is taken, so pressing cancel itself ends the loop and
        // restores the old handle without saving anything.
        if (device.GetControl(GameManagerGlobal.InputControlCancel).IsPressed)
        {
            label.text = device.GetControl(CurrentValue).Handle;
            isCapturing = false;
            instructionsKeyLabel.text = string.Empty;
            UICamera.selectedObject = gameObject;
            uiButtonsKeys.enabled = true;
        }
        else
        {
            if (isKeyboard)
            {
                // A raw key is mapped by the keyboard profile under KeyName + "K". The control it
                // now drives becomes the saved value.
                if (pressedId > 0)
                {
                    label.text = ((KeyCode)pressedId).ToString();
                    CurrentValue = ((KeyboardAndMouseProfileOI)unityDevice.Profile).SetKeyboardSource(KeyName + "K", (KeyCode)pressedId);
                }
                else
                {
                    // A device control was pressed, so its target control is stored directly.
                    CurrentValue = pressedControl.Target;
                    label.text = device.GetControl(CurrentValue).Handle;
                }
                PlayerPrefs.SetInt(KeyName, (int)CurrentValue);
                PlayerPrefs.Save();
            }
            else
            {
                CurrentValue = pressedControl.Target;
                label.text = device.GetControl(CurrentValue).Handle;
                PlayerPrefs.SetInt(KeyName + "J", (int)CurrentValue);
                PlayerPrefs.Save();
            }
            instructionsKeyLabel.text = string.Empty;
            UICamera.selectedObject = gameObject;
            // For 0.75 s isCapturing stays set, so OnClick is still ignored and the press just
            // assigned cannot start a new capture.
            yield return new WaitForSeconds(0.75f);
            isCapturing = false;
            uiButtonsKeys.enabled = true;
        }
    }
}
