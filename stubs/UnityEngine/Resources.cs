// Stand-in for UnityEngine: Resources.Load, answered from the prefabs the host registers.
using System;
using UnityStub;

namespace UnityEngine
{
	public sealed class Resources
	{
		public static Object Load(string path) { return Engine.GetPrefab(path); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject go = Engine.GetPrefab(path);
			if (go == null || systemTypeInstance.IsInstanceOfType(go)) return go;
			return typeof(Component).IsAssignableFrom(systemTypeInstance) ? go.GetComponent(systemTypeInstance) : null;
		}
	}
}
