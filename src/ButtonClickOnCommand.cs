/*
 * Turns a press of the cancel control into a click on the assigned button while it is active,
 * unless GuiAssignKey.noEscape is set, which swallows that one press and clears the flag.
 */
using UnityEngine;
using InControl;

public class ButtonClickOnCommand : MonoBehaviour
{

    public UIButtonKeys button;

    void Update()
    {
        if (InputManager.ActiveDevice.GetControl(GameManagerGlobal.InputControlCancel).WasPressed &&
            button.gameObject.activeInHierarchy)
        {
            if (!GuiAssignKey.noEscape)
            {
                button.BroadcastMessage("OnClick");
            }
            else
            {
                GuiAssignKey.noEscape = false;
            }
        }
    }

}
