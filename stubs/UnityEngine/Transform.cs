// Stand-in for UnityEngine: Transform, the position/rotation/scale hierarchy of GameObjects.
using System.Collections;
using System.Collections.Generic;
using UnityStub;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTr;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lpos = Vector3.zero;
		Quaternion lrot = Quaternion.identity;
		Vector3 lscale = Vector3.one;

		public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
		public Quaternion localRotation { get { return lrot; } set { lrot = value; } }
		public Vector3 localScale { get { return lscale; } set { lscale = value; } }

		public Vector3 position
		{
			get { return parentTr == null ? lpos : parentTr.TransformPoint(lpos); }
			set { lpos = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentTr == null ? lrot : parentTr.rotation * lrot; }
			set { lrot = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Multiplies scales axis by axis and ignores parent rotation, whereas Unity's lossyScale
		/// comes from the world matrix, so rotated non-uniform parents give other values.
		/// </summary>
		public Vector3 lossyScale { get { return parentTr == null ? lscale : Vector3.Scale(parentTr.lossyScale, lscale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(lpos, lrot, lscale);
				return parentTr == null ? m : parentTr.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = lpos + lrot * Vector3.Scale(lscale, p);
			return parentTr == null ? v : parentTr.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = parentTr == null ? p : parentTr.InverseTransformPoint(p);
			v = Quaternion.Inverse(lrot) * (v - lpos);
			return new Vector3(Div(v.x, lscale.x), Div(v.y, lscale.y), Div(v.z, lscale.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public void Translate(Vector3 translation) { position = position + rotation * translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 eulerAngles) { lrot = lrot * Quaternion.Euler(eulerAngles); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }
		public void LookAt(Transform target) { if (target != null) LookAt(target.position); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d);
		}

		public Transform root { get { Transform t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
		public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, parentTr)) return;
			for (Transform t = parent; t != null; t = t.parentTr)
				if (ReferenceEquals(t, this)) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = owner.activeInHierarchy;
			if (parentTr != null) parentTr.children.Remove(this);
			parentTr = parent;
			if (parent != null) parent.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				lscale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.HierarchyActiveChanged(owner, was);
		}
		// uGUI: a RectTransform takes the place of the plain Transform, keeping its hierarchy and local values.
		internal RectTransform BecomeRect()
		{
			var r = new RectTransform();
			Transform t = r;
			t.owner = owner;
			t.parentTr = parentTr;
			t.lpos = lpos;
			t.lrot = lrot;
			t.lscale = lscale;
			t.children.AddRange(children);
			foreach (Transform c in children) c.parentTr = r;
			if (parentTr != null) parentTr.children[parentTr.children.IndexOf(this)] = r;
			owner.comps[owner.comps.IndexOf(this)] = r;
			owner.tr = r;
			return r;
		}
		internal void AttachRaw(Transform parent)
		{
			parentTr = parent;
			parent.children.Add(this);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Walks a copy of the children, so children moved during a foreach are still visited;
		/// Unity's enumerator reads the live children by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Transform FindChild(string name) { return Find(name); }
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.owner.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
	}
}
