// Stand-in for InControl: device profiles that map keys, mouse buttons and axes (read from UnityEngine.Input) to controls.
using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace InControl
{
	public interface InputControlSource
	{
		float GetValue();
	}

	public class InputControlMapping
	{
		public string Handle;
		public InputControlType Target;
		public InputControlSource Source;
		public bool Raw;
		public float Scale = 1f;
	}

	public class UnityInputDeviceProfile
	{
		protected static readonly InputControlSource MouseButton0 = new KeyCodeButtonSource(KeyCode.Mouse0);
		protected static readonly InputControlSource MouseButton1 = new KeyCodeButtonSource(KeyCode.Mouse1);
		protected static readonly InputControlSource MouseButton2 = new KeyCodeButtonSource(KeyCode.Mouse2);
		protected static readonly InputControlSource MouseXAxis = new AxisSource("Mouse X");
		protected static readonly InputControlSource MouseYAxis = new AxisSource("Mouse Y");
		protected static readonly InputControlSource MouseScrollWheel = new AxisSource("Mouse ScrollWheel");

		protected string[] SupportedPlatforms;
		protected string[] JoystickNames;

		public UnityInputDeviceProfile()
		{
			Name = GetType().Name;
			Meta = string.Empty;
			Sensitivity = 1f;
			LowerDeadZone = 0.2f;
			UpperDeadZone = 0.9f;
			ButtonMappings = new InputControlMapping[0];
			AnalogMappings = new InputControlMapping[0];
		}

		public string Name { get; protected set; }
		public string Meta { get; protected set; }
		public float Sensitivity { get; protected set; }
		public float LowerDeadZone { get; protected set; }
		public float UpperDeadZone { get; protected set; }
		public InputControlMapping[] ButtonMappings { get; protected set; }
		public InputControlMapping[] AnalogMappings { get; protected set; }

		public bool IsJoystick { get { return JoystickNames != null && JoystickNames.Length > 0; } }

		// SupportedPlatforms names ("Windows", "Mac", "Linux") are matched against the OS the process runs on.
		public bool IsSupportedOnThisPlatform
		{
			get
			{
				if (SupportedPlatforms == null || SupportedPlatforms.Length == 0) return true;
				// Only these three names are recognized, matched against the host OS; InControl
				// instead looks for each name inside its own platform string.
				foreach (string platform in SupportedPlatforms)
				{
					string p = platform.ToLowerInvariant();
					if (p == "windows" && RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return true;
					if ((p == "mac" || p == "osx") && RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return true;
					if (p == "linux" && RuntimeInformation.IsOSPlatform(OSPlatform.Linux)) return true;
				}
				return false;
			}
		}

		protected static InputControlSource KeyCodeButton(params KeyCode[] keyCodeList)
		{
			return new KeyCodeButtonSource(keyCodeList);
		}

		protected static InputControlSource KeyCodeAxis(KeyCode negativeKeyCode, KeyCode positiveKeyCode)
		{
			return new KeyCodeAxisSource(negativeKeyCode, positiveKeyCode);
		}

		// |value| below LowerDeadZone is 0, at or above UpperDeadZone is 1, linear between; then times Sensitivity.
		internal float ApplyDeadZones(float value)
		{
			float magnitude = Math.Abs(value);
			if (magnitude <= LowerDeadZone) return 0f;
			float range = UpperDeadZone - LowerDeadZone;
			magnitude = range > 0f ? Math.Min(1f, (magnitude - LowerDeadZone) / range) : 1f;
			return Math.Sign(value) * magnitude * Sensitivity;
		}

		sealed class KeyCodeButtonSource : InputControlSource
		{
			readonly KeyCode[] keys;

			public KeyCodeButtonSource(params KeyCode[] keys) { this.keys = keys; }

			public float GetValue()
			{
				foreach (KeyCode key in keys)
					if (Input.GetKey(key)) return 1f;
				return 0f;
			}
		}

		sealed class KeyCodeAxisSource : InputControlSource
		{
			readonly KeyCode negative, positive;

			public KeyCodeAxisSource(KeyCode negative, KeyCode positive)
			{
				this.negative = negative;
				this.positive = positive;
			}

			public float GetValue()
			{
				return (Input.GetKey(positive) ? 1f : 0f) - (Input.GetKey(negative) ? 1f : 0f);
			}
		}

		sealed class AxisSource : InputControlSource
		{
			readonly string axis;

			public AxisSource(string axis) { this.axis = axis; }

			public float GetValue() { return Input.GetAxisRaw(axis); }
		}
	}
}
