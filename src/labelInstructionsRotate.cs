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
		// A new lambda is added on every enable and never removed, so handlers pile up across
		// enable cycles.
		InputManager.OnActiveDeviceChanged += inputDevice => ControllerChange(inputDevice);
		ControllerChange(InputManager.ActiveDevice);
	}



	
	
	void ControllerChange(InputDevice inputDevice) {
		// This reads InputManager.ActiveDevice and ignores the inputDevice argument, then casts it
		// without a null check.
		var unityInputDevice = InputManager.ActiveDevice as UnityInputDevice;
		
		if (unityInputDevice.Profile.Name.Contains("Keyboard")) {
			lbl.text = mouseMsg;
		} else {
			// "#Action2#" in controllerMsg is replaced with the current Action2 button name, so
			// the label follows the connected pad.
			if(controllerMsg.Contains("#Action2#")) {
				lbl.text = controllerMsg.Replace("#Action2#", unityInputDevice.Action2.Handle) ;
			} else {
				lbl.text = controllerMsg;
			}
		}
	}
}
