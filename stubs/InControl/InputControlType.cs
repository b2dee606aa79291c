// Stand-in for InControl: the control ids (ints persisted in PlayerPrefs, so the numbers are fixed).
namespace InControl
{
	public enum InputControlType
	{
		None = 0,
		LeftStickX = 1,
		LeftStickY = 2,
		RightStickX = 3,
		RightStickY = 4,
		DPadX = 5,
		DPadY = 6,
		Action1 = 11,
		Action2 = 12,
		Action3 = 13,
		Action4 = 14,
		LeftTrigger = 15,
		RightTrigger = 16,
		LeftBumper = 17,
		RightBumper = 18,
		Action5 = 19,
		Menu = 20,
		ScrollWheel = 21,
		Button0 = 54,
		Button1, Button2, Button3, Button4, Button5, Button6, Button7, Button8, Button9,
		Button10, Button11, Button12, Button13, Button14, Button15, Button16, Button17, Button18, Button19
	}
}
