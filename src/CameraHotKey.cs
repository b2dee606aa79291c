using UnityEngine;
using InControl;

[RequireComponent(typeof (UILabel))]
public class CameraHotKey : MonoBehaviour {
	// Use this for initialization
	void Awake ()
	{
		var device = InputManager.ActiveDevice as UnityInputDevice;
		// Stored as the int form of InputControlType; defaults to Action5 if unset.
		var action=(InputControlType)PlayerPrefs.GetInt("PhotoIC", (int)InputControlType.Action5);
		UILabel label=GetComponent<UILabel>();
        label.text=device.GetControl(action).Handle;
	}
}
