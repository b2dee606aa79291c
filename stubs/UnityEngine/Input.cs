// Stand-in for UnityEngine: Input, holding the key, mouse-button and axis state the host sets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Input
	{
		static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);

		internal static void Set(KeyCode key, bool down)
		{
			if (down) pending.Add(key);
			else pending.Remove(key);
		}
		internal static void Roll()
		{
			before.Clear();
			before.UnionWith(now);
			now.Clear();
			now.UnionWith(pending);
		}
		internal static void Clear()
		{
			pending.Clear();
			now.Clear();
			before.Clear();
			axes.Clear();
		}

		public static bool GetKey(KeyCode key) { return now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return before.Contains(key) && !now.Contains(key); }
		public static float GetAxisRaw(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
		/// <summary>
		/// Always empty in this stub, unlike Unity, which lists the connected joysticks.
		/// </summary>
		public static string[] GetJoystickNames() { return new string[0]; }
	}
}
