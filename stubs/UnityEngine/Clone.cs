// Stand-in for UnityEngine: Object.Instantiate's deep copy of a GameObject tree, its components and their fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStub
{
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly FieldInfo enabledField = typeof(Behaviour).GetField("isEnabled", BindingFlags.Instance | BindingFlags.NonPublic);
		static readonly MethodInfo shallow = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				// A shallow copy, so arrays, lists and other referenced objects stay shared with
				// the original, while Unity's Instantiate copies serialized fields.
				var copy = (Object)shallow.Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component from, Component to)>();
			var made = new List<GameObject>();
			GameObject root = CopyTree(source, null, map, pairs, made);
			root.name = source.name + "(Clone)";
			foreach (var (from, to) in pairs) CopyFields(from, to, map);
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			foreach (GameObject go in made) Engine.AddObject(go);
			foreach (GameObject go in made)
				foreach (Component c in go.comps.ToArray())
					if (c is MonoBehaviour mb) Engine.ComponentAdded(mb);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs, List<GameObject> made)
		{
			var go = new GameObject(src.name, false);
			if (src.transform is RectTransform) pairs.Add((src.transform, go.transform.BecomeRect()));
			made.Add(go);
			map[src] = go;
			map[src.transform] = go.transform;
			go.tag = src.tag;
			go.layer = src.layer;
			go.isStatic = src.isStatic;
			go.selfActive = src.selfActive;
			if (parent != null) go.transform.AttachRaw(parent);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.comps)
			{
				if (ReferenceEquals(c, src.transform) || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.owner = go;
				go.comps.Add(copy);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in src.transform.children) CopyTree(child.owner, go.transform, map, pairs, made);
			return go;
		}

		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] found)) return found;
			var list = new List<FieldInfo>();
			Type stop = typeof(MonoBehaviour).IsAssignableFrom(type) ? typeof(MonoBehaviour) : typeof(Transform).IsAssignableFrom(type) ? typeof(Transform) : typeof(Component);
			for (Type t = type; t != null && t != stop; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					list.Add(f);
			if (stop == typeof(MonoBehaviour)) list.Add(enabledField);
			return fieldCache[type] = list.ToArray();
		}

		/// <summary>
		/// Copies every instance field, private and [NonSerialized] ones included, while Unity's
		/// Instantiate copies only serialized fields and leaves the rest at their defaults.
		/// </summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a)
			{
				var copy = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) list.Add(Remap(item, map));
				return list;
			}
			// Any other reference, such as an instance of a [Serializable] class, is shared with
			// the original rather than copied as Unity does.
			return v;
		}
	}
}
