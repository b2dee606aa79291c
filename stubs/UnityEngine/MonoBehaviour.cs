// Stand-in for UnityEngine: MonoBehaviour (script base: life cycle state, Invoke, coroutines) and message dispatch by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityStub;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this)); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName); }
		public bool IsInvoking() { return Engine.invokes.Exists(i => ReferenceEquals(i.owner, this)); }
		public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => ReferenceEquals(i.owner, this) && i.method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null, false); }
		public Coroutine StartCoroutine(string methodName, object value) { return StartCoroutine(methodName, value, true); }
		Coroutine StartCoroutine(string methodName, object value, bool hasValue)
		{
			MethodInfo m = Messages.Pick(GetType(), methodName, value, hasValue);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			object r = m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
			return r is IEnumerator e ? Scheduler.Start(this, e, methodName) : Scheduler.Finished();
		}
		public void StopCoroutine(string methodName) { Scheduler.Stop(this, methodName); }
	}
}

namespace UnityStub
{
	using UnityEngine;
	using Object = UnityEngine.Object;

	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> byName = new Dictionary<(Type, string), MethodInfo[]>();

		internal static MethodInfo[] Methods(Type type, string name)
		{
			if (byName.TryGetValue((type, name), out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			var seen = new HashSet<string>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					string sig = string.Join(",", Array.ConvertAll(m.GetParameters(), p => p.ParameterType.FullName));
					if (seen.Add(sig)) list.Add(m);
				}
			return byName[(type, name)] = list.ToArray();
		}

		internal static MethodInfo Pick(Type type, string name, object value, bool hasValue)
		{
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in Methods(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) none ??= m;
				else if (ps.Length == 1 && hasValue && one == null && Fits(ps[0].ParameterType, value)) one = m;
			}
			return one ?? none;
		}

		static bool Fits(Type t, object value)
		{
			if (value == null) return !t.IsValueType || Nullable.GetUnderlyingType(t) != null;
			return t.IsInstanceOfType(value);
		}

		internal static void Send(GameObject go, string method, object value, bool hasValue, SendMessageOptions options, int mode)
		{
			var targets = new List<GameObject>();
			if (mode == 1)
				for (Transform t = go.transform; t != null; t = t.parentTr) targets.Add(t.owner);
			else if (mode == 2) Descend(go.transform, targets);
			else targets.Add(go);
			bool received = false;
			foreach (GameObject target in targets)
			{
				if (!Object.Alive(target) || !target.activeInHierarchy) continue;
				foreach (Component c in target.comps.ToArray())
				{
					if (!(c is MonoBehaviour mb) || c.destroyed) continue;
					MethodInfo[] all = Methods(mb.GetType(), method);
					if (all.Length == 0) continue;
					received = true;
					MethodInfo m = Pick(mb.GetType(), method, value, hasValue);
					if (m == null)
					{
						int need = all[0].GetParameters().Length;
						Debug.LogError("Failed to call function " + method + " of class " + mb.GetType().Name + "\nCalling function " + method +
							" with " + (hasValue ? "1 parameter" : "no parameters") + " but the function requires " + need + ".");
						continue;
					}
					m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		static void Descend(Transform t, List<GameObject> list)
		{
			list.Add(t.owner);
			foreach (Transform c in t.children.ToArray()) Descend(c, list);
		}
	}
}
