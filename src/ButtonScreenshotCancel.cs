/*
 * Closes the screenshot menu on a click, or when the active input device presses the configured
 * cancel control while the menu is flagged open. Closing clears the flag, locks and hides the
 * cursor and restores time.
 */
using UnityEngine;
using InControl;

[RequireComponent(typeof (UIButton))]
public class ButtonScreenshotCancel : MonoBehaviour {
	private GameObject menuScreenshot;
	
	// Update is called once per frame
    void Update()
    {
        if (GameManagerGlobal.MenuScreenshotActive &&
            InputManager.ActiveDevice.GetControl(GameManagerGlobal.InputControlCancel).WasPressed)
            OnClick();
    }

	void OnClick ()
	{
        if (menuScreenshot == null)
            menuScreenshot = GameObject.Find("MenuScreenshot");
        GameManagerGlobal.MenuScreenshotActive = false;
        Screen.lockCursor = true;
        Screen.showCursor = false;
        Time.timeScale = 1f;
		menuScreenshot.SetActive(false);
	}
}
