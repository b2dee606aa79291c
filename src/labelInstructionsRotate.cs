using UnityEngine;

using InControl;


/// <summary>
/// Shows mouseMsg for keyboard profiles and controllerMsg otherwise, refreshing whenever the active
/// device changes.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class LabelInstructionsRotate : MonoBehaviour {

	private SteamManager steamManager;
	public string controllerMsg;
	public string mouseMsg;
	
	
	private UILabel lbl;
	
	void Awake() {
		steamManager = FindObjectOfType<SteamManager>();
		lbl = GetComponent<UILabel>();
	}
	
	
	

	void OnEnable() {
		// Added on every enable and removed on every disable, so one handler at most is live.
		InputManager.OnActiveDeviceChanged += ControllerChange;
		ControllerChange(InputManager.ActiveDevice);
	}

	void OnDisable() {
		InputManager.OnActiveDeviceChanged -= ControllerChange;
	}



	
	
	void ControllerChange(InputDevice inputDevice) {
		// This reads InputManager.ActiveDevice and ignores the inputDevice argument. A device without
		// a Unity profile (a pad that another backend serves) counts as a pad.
		var unityInputDevice = InputManager.ActiveDevice as UnityInputDevice;
		
		if (unityInputDevice != null && unityInputDevice.Profile.Name.Contains("Keyboard")) {
			lbl.text = mouseMsg;
		} else {
			// "#Action2#" in controllerMsg is replaced with the current Action2 button name, so
			// the label follows the connected pad.
			if(controllerMsg.Contains("#Action2#")) {
				lbl.text = controllerMsg.Replace("#Action2#", InputManager.ActiveDevice.Action2.Handle) ;
			} else {
				lbl.text = controllerMsg;
			}
		}
	}
}
