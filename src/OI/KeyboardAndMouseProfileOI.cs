/*
 * Builds an InControl keyboard-and-mouse profile in which six action buttons (run, jump, hide,
 * hit, photo, dance) take their keys from PlayerPrefs. The constructor first fills ButtonMappings
 * with default keys. It then reads the entries at indices 4 to 9 into public fields and overwrites
 * their Source and Handle with the saved key, or with the same default when nothing is saved.
 * SetKeyboardSource later rebinds one of those fields by its pref name, stores the choice and
 * returns the control type it drives. Movement, look and scroll axes have no saved settings and
 * stay fixed.
 */
using InControl;
using UnityEngine;
namespace OI{
	// This is same keyboard profile, but with hardcoded bindings
	// replaced with prefmaps
	public class KeyboardAndMouseProfileOI : UnityInputDeviceProfile
	{
		/// <summary>
		/// Filled in this order from ButtonMappings indices 4 to 9 in the constructor;
		/// SetKeyboardSource rebinds keys only through these fields.
		/// </summary>
		public InControl.InputControlMapping InputControlMapRun;
		public InControl.InputControlMapping InputControlMapJump;
		public InControl.InputControlMapping InputControlMapHide;
		public InControl.InputControlMapping InputControlMapHit;
		public InControl.InputControlMapping InputControlMapPhoto;
		public InControl.InputControlMapping InputControlDance;
		
		public KeyboardAndMouseProfileOI() : base()
		{
			Name         = "Keyboard/Mouse";
			Meta         = "A keyboard and mouse combination profile appropriate for FPS.";
			
			// Limits this profile to the three desktop platforms named here.
			SupportedPlatforms = new []
			{
				"Windows",
				"Mac",
				"Linux"
			};
			
			// With full sensitivity, a lower dead zone of 0 and an upper of 1, no part of the
			// input range is trimmed at either end.
			Sensitivity      = 1.0f;
			LowerDeadZone    = 0.0f;
			UpperDeadZone    = 1.0f;
			
			// Entry positions matter: indices 4 to 9 are read by number below, so inserting or
			// reordering entries before or among them would attach the saved keys to the wrong
			// controls. Escape and the middle mouse button both feed Action2.
			ButtonMappings = new [] {
				new InputControlMapping {
					// Unity numbers mouse buttons 0 left, 1 right, 2 middle, which is why the
					// middle and right sources look swapped.
					Handle       = "Left Mouse Button",
					Target       = InputControlType.Action1,
					Source       = MouseButton0
				},
				new InputControlMapping {
					Handle       = "Middle Mouse Button",
					Target       = InputControlType.Action2,
					Source       = MouseButton2
				},
				new InputControlMapping {
					Handle       = "Right Mouse Button",
					Target       = InputControlType.Action3,
					Source       = MouseButton1
				},
				new InputControlMapping {
					Handle       = "Esc",
					Target       = InputControlType.Action2,
					Source       = KeyCodeButton( KeyCode.Escape )
				},
				new InputControlMapping {
					Handle       = "B15",
					Target       = InputControlType.Button15,
					Source       = KeyCodeButton( KeyCode.Z)
				},
				new InputControlMapping {
					Handle       = "B16",
					Target       = InputControlType.Button16,
					Source       = KeyCodeButton( KeyCode.Space)
				},
				new InputControlMapping {
					Handle       = "B17",
					Target       = InputControlType.LeftTrigger,
					Source       = KeyCodeButton( KeyCode.Q)
				},
				new InputControlMapping {
					Handle       = "B18",
					Target       = InputControlType.RightBumper,
					Source       = KeyCodeButton( KeyCode.E)
				},
				new InputControlMapping {
					Handle       = "T",
					Target       = InputControlType.Action4,
					Source       = KeyCodeButton( KeyCode.T)
				},
				new InputControlMapping {
					Handle       = "B17",
					Target       = InputControlType.Button17,
					Source       = KeyCodeButton( KeyCode.KeypadMinus)
				},
				new InputControlMapping {
					Handle       = "Shift",
					Target       = InputControlType.LeftBumper,
					Source       = KeyCodeButton( KeyCode.LeftShift, KeyCode.RightShift )
				},
				new InputControlMapping {
					Handle       = "Ctrl",
					Target       = InputControlType.Button11,
					Source       = KeyCodeButton( KeyCode.LeftControl, KeyCode.RightControl )
				},
				new InputControlMapping {
					Handle       = "Alt",
					Target       = InputControlType.Button12,
					Source       = KeyCodeButton( KeyCode.LeftAlt, KeyCode.RightAlt, KeyCode.AltGr )
				}
				
			};
			// Index 4 is the Z entry targeting Button15. The stored int is cast back to KeyCode,
			// and when "RunICK" was never saved GetInt returns the Z default. The Handle becomes
			// the enum name, e.g. Space gives "Space".
			InputControlMapRun = ButtonMappings[4];
			KeyCode keyRun=(KeyCode)PlayerPrefs.GetInt("RunICK",(int)KeyCode.Z);
			InputControlMapRun.Source = KeyCodeButton(keyRun);
			InputControlMapRun.Handle = keyRun.ToString();

			// Index 5 is the Space entry, so jump drives Button16.
			InputControlMapJump = ButtonMappings[5];
			KeyCode keyJump=(KeyCode)PlayerPrefs.GetInt("JumpICK",(int)KeyCode.Space);
			InputControlMapJump.Source = KeyCodeButton(keyJump);
			InputControlMapJump.Handle = keyJump.ToString();

			// Index 6 is the Q entry, so hide drives LeftTrigger; its duplicated "B17" handle is
			// replaced here by the key name.
			InputControlMapHide = ButtonMappings[6];
			KeyCode keyHide=(KeyCode)PlayerPrefs.GetInt("HideICK",(int)KeyCode.Q);
			InputControlMapHide.Source = KeyCodeButton(keyHide);
			InputControlMapHide.Handle = keyHide.ToString();

			// Index 7 is the E entry, so hit drives RightBumper.
			InputControlMapHit = ButtonMappings[7];		
			KeyCode keyHit=(KeyCode)PlayerPrefs.GetInt("HitICK",(int)KeyCode.E);
			InputControlMapHit.Source = KeyCodeButton(keyHit);
			InputControlMapHit.Handle = keyHit.ToString();

			// Index 8 is the T entry, so photo drives Action4.
			InputControlMapPhoto = ButtonMappings[8];
			KeyCode keyPhoto=(KeyCode)PlayerPrefs.GetInt("PhotoICK",(int)KeyCode.T);
			InputControlMapPhoto.Source = KeyCodeButton(keyPhoto);
			InputControlMapPhoto.Handle = keyPhoto.ToString();

			// Index 9 is the keypad-minus entry, so dance drives Button17.
			InputControlDance = ButtonMappings[9];
			KeyCode keyDance=(KeyCode)PlayerPrefs.GetInt("DanceICK",(int)KeyCode.KeypadMinus);
			InputControlDance.Source = KeyCodeButton(keyDance);
			InputControlDance.Handle = keyDance.ToString();

			// Two key pairs feed each left-stick axis, so WASD and the arrow keys both move; each
			// pair lists the negative key first, e.g. A gives -X and D gives +X. Mouse motion and
			// the scroll wheel are read raw and scaled by 0.1.
			AnalogMappings = new [] {
				new InputControlMapping {
					Handle       = "Move X",
					Target       = InputControlType.LeftStickX,
					Source       = KeyCodeAxis( KeyCode.A, KeyCode.D )
				},
				new InputControlMapping {
					Handle       = "Move Y",
					Target       = InputControlType.LeftStickY,
					Source       = KeyCodeAxis( KeyCode.S, KeyCode.W )
				},
				new InputControlMapping {
					Handle       = "Move X Alternate",
					Target       = InputControlType.LeftStickX,
					Source       = KeyCodeAxis( KeyCode.LeftArrow, KeyCode.RightArrow )
				},
				new InputControlMapping {
					Handle       = "Move Y Alternate",
					Target       = InputControlType.LeftStickY,
					Source       = KeyCodeAxis( KeyCode.DownArrow, KeyCode.UpArrow )
				},
				new InputControlMapping {
					Handle       = "Look X",
					Target       = InputControlType.RightStickX,
					Source       = MouseXAxis,
					Raw          = true,
					Scale        = 0.1f
				},
				new InputControlMapping {
					Handle       = "Look Y",
					Target       = InputControlType.RightStickY,
					Source       = MouseYAxis,
					Raw          = true,
					Scale        = 0.1f
				},
				new InputControlMapping {
					Handle       = "Look Z",
					Target       = InputControlType.ScrollWheel,
					Source       = MouseScrollWheel,
					Raw          = true,
					Scale        = 0.1f
				}
			};
		}
		/// <summary>
		/// Compares keyname with the six pref names the constructor reads. On a match it rebinds
		/// that mapping, writes the pref and saves it at once, so the next constructed profile
		/// loads the new key. It returns the mapping's Target, e.g. ("JumpICK", KeyCode.J) returns
		/// Button16.
		/// </summary>
		public InputControlType SetKeyboardSource(string keyname, KeyCode keycode)
		{
			if (keyname == "RunICK") {
				InputControlMapRun.Source = KeyCodeButton(keycode);
				InputControlMapRun.Handle =  keycode.ToString();
				PlayerPrefs.SetInt(keyname,(int)keycode);
				PlayerPrefs.Save();
				return InputControlMapRun.Target;
			}
			if (keyname == "JumpICK") {
				InputControlMapJump.Source = KeyCodeButton(keycode);
				InputControlMapJump.Handle =  keycode.ToString();
				PlayerPrefs.SetInt(keyname,(int)keycode);
				PlayerPrefs.Save();
				return InputControlMapJump.Target;
			}
			if (keyname == "HideICK") {
				InputControlMapHide.Source = KeyCodeButton(keycode);
				InputControlMapHide.Handle =  keycode.ToString();
				PlayerPrefs.SetInt(keyname,(int)keycode);
				PlayerPrefs.Save();
				return InputControlMapHide.Target;
			}
			if (keyname == "HitICK") {
				InputControlMapHit.Source = KeyCodeButton(keycode);
				InputControlMapHit.Handle =  keycode.ToString();
				PlayerPrefs.SetInt(keyname,(int)keycode);
				PlayerPrefs.Save();
				return InputControlMapHit.Target;
			}
			if (keyname == "PhotoICK") {
				InputControlMapPhoto.Source = KeyCodeButton(keycode);
				InputControlMapPhoto.Handle =  keycode.ToString();
				PlayerPrefs.SetInt(keyname,(int)keycode);
				PlayerPrefs.Save();
				return InputControlMapPhoto.Target;
			}
			if (keyname == "DanceICK") {
				InputControlDance.Source = KeyCodeButton(keycode);
				InputControlDance.Handle =  keycode.ToString();
				PlayerPrefs.SetInt(keyname,(int)keycode);
				PlayerPrefs.Save();
				return InputControlDance.Target;
			}
			// Any other name changes nothing, saves nothing and reports None.
			return InputControlType.None;
		}
	}
}
