// Stand-in for InControl: a device (its controls by InputControlType) and the device a UnityInputDeviceProfile drives.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public class InputDevice
	{
		readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();
		readonly List<InputControl> buttons = new List<InputControl>();

		// The active device while none is attached.
		public static readonly InputDevice Null = new InputDevice("NullInputDevice");

		public InputDevice(string name)
		{
			Name = name;
			Direction = new TwoAxisInputControl();
		}

		public string Name { get; protected set; }
		public TwoAxisInputControl Direction { get; private set; }

		public InputControl GetControl(InputControlType inputControlType)
		{
			InputControl control;
			return controls.TryGetValue(inputControlType, out control) ? control : InputControl.Null;
		}

		public InputControl AnyButton
		{
			get
			{
				foreach (InputControl control in buttons)
					if (control.WasPressed) return control;
				foreach (InputControl control in buttons)
					if (control.IsPressed) return control;
				return InputControl.Null;
			}
		}

		/// <summary>
		/// Only these controls have properties in this stub, unlike InControl's device, which also
		/// has Action4, the stick buttons and two-axis LeftStick, RightStick and DPad.
		/// </summary>
		public InputControl LeftStickX { get { return GetControl(InputControlType.LeftStickX); } }
		public InputControl LeftStickY { get { return GetControl(InputControlType.LeftStickY); } }
		public InputControl RightStickX { get { return GetControl(InputControlType.RightStickX); } }
		public InputControl RightStickY { get { return GetControl(InputControlType.RightStickY); } }
		public InputControl DPadX { get { return GetControl(InputControlType.DPadX); } }
		public InputControl DPadY { get { return GetControl(InputControlType.DPadY); } }
		public InputControl Action1 { get { return GetControl(InputControlType.Action1); } }
		public InputControl Action2 { get { return GetControl(InputControlType.Action2); } }
		public InputControl Action3 { get { return GetControl(InputControlType.Action3); } }
		public InputControl LeftBumper { get { return GetControl(InputControlType.LeftBumper); } }
		public InputControl RightBumper { get { return GetControl(InputControlType.RightBumper); } }
		public InputControl LeftTrigger { get { return GetControl(InputControlType.LeftTrigger); } }
		public InputControl RightTrigger { get { return GetControl(InputControlType.RightTrigger); } }
		public bool MenuWasPressed { get { return GetControl(InputControlType.Menu).WasPressed; } }

		protected IEnumerable<InputControl> Controls { get { return controls.Values; } }

		protected void AddControl(InputControlType target, Func<string> handle, bool button)
		{
			InputControl control;
			if (!controls.TryGetValue(target, out control))
			{
				control = new InputControl(target, handle);
				controls[target] = control;
			}
			if (button && !buttons.Contains(control)) buttons.Add(control);
		}

		protected virtual void UpdateControls()
		{
		}

		// Reads every control for this frame; true when a control was pressed (the device was used).
		internal bool Update()
		{
			UpdateControls();
			Vector2 stick = new Vector2(LeftStickX, LeftStickY);
			Vector2 pad = new Vector2(DPadX, DPadY);
			Direction.UpdateValue(pad.sqrMagnitude > stick.sqrMagnitude ? pad : stick);
			foreach (InputControl control in controls.Values)
				if (control.WasPressed) return true;
			return false;
		}
	}

	public class UnityInputDevice : InputDevice
	{
		public UnityInputDevice(UnityInputDeviceProfile profile) : base(profile.Name)
		{
			Profile = profile;
			AddMappedControls();
		}

		public UnityInputDeviceProfile Profile { get; protected set; }

		// Mappings are re-read every frame, so a replaced Source, Handle or mapping array takes effect at once.
		protected override void UpdateControls()
		{
			AddMappedControls();
			var values = new Dictionary<InputControlType, float>();
			Read(Profile.ButtonMappings, values);
			Read(Profile.AnalogMappings, values);
			foreach (InputControl control in Controls)
			{
				float value;
				values.TryGetValue(control.Target, out value);
				control.UpdateValue(value);
			}
		}

		void AddMappedControls()
		{
			foreach (InputControlMapping mapping in Profile.ButtonMappings) AddFor(mapping.Target, true);
			foreach (InputControlMapping mapping in Profile.AnalogMappings) AddFor(mapping.Target, false);
		}

		void AddFor(InputControlType target, bool button)
		{
			AddControl(target, () => HandleOf(target), button);
		}

		string HandleOf(InputControlType target)
		{
			foreach (InputControlMapping mapping in Profile.ButtonMappings)
				if (mapping.Target == target) return mapping.Handle;
			foreach (InputControlMapping mapping in Profile.AnalogMappings)
				if (mapping.Target == target) return mapping.Handle;
			return "None";
		}

		// Several mappings onto one target: the one with the largest magnitude wins.
		void Read(InputControlMapping[] mappings, Dictionary<InputControlType, float> values)
		{
			foreach (InputControlMapping mapping in mappings)
			{
				if (mapping.Source == null) continue;
				float value = mapping.Source.GetValue();
				if (!mapping.Raw) value = Profile.ApplyDeadZones(value);
				value *= mapping.Scale;
				float old;
				if (!values.TryGetValue(mapping.Target, out old) || Math.Abs(value) > Math.Abs(old))
					values[mapping.Target] = value;
			}
		}
	}
}
