// Stand-in for InControl: one control of a device (button or axis) with frame-by-frame edges, and a two-axis control.
using System;
using UnityEngine;

namespace InControl
{
	public class InputControl
	{
		internal static readonly InputControl Null = new InputControl(InputControlType.None, null);

		readonly Func<string> handle;
		bool lastState;

		internal InputControl(InputControlType target, Func<string> handle)
		{
			Target = target;
			this.handle = handle;
		}

		public string Handle { get { return handle != null ? handle() : "None"; } }
		public InputControlType Target { get; private set; }
		public float Value { get; private set; }
		public bool IsPressed { get; private set; }
		public bool WasPressed { get { return IsPressed && !lastState; } }

		internal void UpdateValue(float value)
		{
			lastState = IsPressed;
			Value = value;
			IsPressed = value != 0f;
		}

		public static implicit operator bool(InputControl control) { return control != null && control.IsPressed; }
		public static implicit operator float(InputControl control) { return control == null ? 0f : control.Value; }
	}

	/// <summary>
	/// Only Vector here, unlike InControl, which also exposes X, Y, Up, Down, Left and Right.
	/// </summary>
	public class TwoAxisInputControl
	{
		public Vector2 Vector { get; private set; }

		internal void UpdateValue(Vector2 value) { Vector = value; }
	}
}
