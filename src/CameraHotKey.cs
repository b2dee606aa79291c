using UnityEngine;
using InControl;

[RequireComponent(typeof (UILabel))]
public class CameraHotKey : MonoBehaviour {
	// Use this for initialization
	void Awake ()
	{
		// Any device names its controls, a pad that another backend serves too.
		var device = InputManager.ActiveDevice;
		// Stored as the int form of InputControlType; defaults to Action4 (14), as GameManagerGlobal reads it.
		var action=(InputControlType)PlayerPrefs.GetInt("PhotoIC", (int)InputControlType.Action4);
		UILabel label=GetComponent<UILabel>();
        label.text=device.GetControl(action).Handle;
	}
}
