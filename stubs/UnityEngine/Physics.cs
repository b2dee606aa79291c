// Stand-in for UnityEngine: colliders, rigidbodies and physics queries over collider world bounds (no simulation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
		FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
		public Bounds bounds { get { return WorldBounds(); } }

		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		internal static float MaxAbs(float a, float b) { return Math.Max(Math.Abs(a), Math.Abs(b)); }

		internal virtual bool RayHit(Vector3 o, Vector3 d, float radius, out float dist, out Vector3 point, out Vector3 normal)
		{
			Bounds b = WorldBounds();
			point = normal = Vector3.zero;
			dist = 0f;
			// A sphere cast whose start already lies within radius of the bounds reports no hit
			// here, whereas Unity's SphereCastAll returns such overlapping colliders with distance
			// zero.
			if (radius > 0f ? b.SqrDistance(o) <= radius * radius : Inside(b, o)) return false;
			Bounds e = b;
			e.Expand(radius * 2f);
			if (!e.IntersectRay(new Ray(o, d), out dist)) return false;
			Vector3 c = o + d * dist;
			point = b.ClosestPoint(c);
			Vector3 lo = e.min, hi = e.max;
			float best = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float dl = Math.Abs(c[i] - lo[i]), dh = Math.Abs(c[i] - hi[i]);
				if (dl < best) { best = dl; normal = Vector3.zero; normal[i] = -1f; }
				if (dh < best) { best = dh; normal = Vector3.zero; normal[i] = 1f; }
			}
			return true;
		}

		static bool Inside(Bounds b, Vector3 p)
		{
			Vector3 lo = b.min, hi = b.max;
			return p.x > lo.x && p.x < hi.x && p.y > lo.y && p.y < hi.y && p.z > lo.z && p.z < hi.z;
		}

		internal virtual bool Overlaps(Vector3 p, float radius) { return WorldBounds().SqrDistance(p) <= radius * radius; }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>
		/// Queries use this axis-aligned box around the eight transformed corners, so a rotated box
		/// answers as its larger enclosing box rather than as the oriented box Unity tests.
		/// </summary>
		internal override Bounds WorldBounds()
		{
			Transform t = transform;
			Vector3 h = size * 0.5f;
			Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
			return b;
		}
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;

		Vector3 WorldCenter() { return transform.TransformPoint(center); }
		float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return radius * Math.Max(MaxAbs(s.x, s.y), Math.Abs(s.z));
		}

		internal override Bounds WorldBounds() { return new Bounds(WorldCenter(), Vector3.one * (2f * WorldRadius())); }

		internal override bool Overlaps(Vector3 p, float r) { return Vector3.Distance(p, WorldCenter()) <= r + WorldRadius(); }

		internal override bool RayHit(Vector3 o, Vector3 d, float radius, out float dist, out Vector3 point, out Vector3 normal)
		{
			Vector3 c = WorldCenter();
			float wr = WorldRadius(), R = wr + radius;
			point = normal = Vector3.zero;
			dist = 0f;
			Vector3 oc = o - c;
			float cc = Vector3.Dot(oc, oc) - R * R;
			if (radius > 0f ? Vector3.Distance(o, c) <= R : cc < 0f) return false;
			float bq = Vector3.Dot(oc, d), disc = bq * bq - cc;
			if (disc < 0f) return false;
			dist = -bq - (float)Math.Sqrt(disc);
			if (dist < 0f) return false;
			normal = (o + d * dist - c).normalized;
			point = c + normal * wr;
			return true;
		}
	}

	public sealed class TerrainCollider : Collider
	{
		/// <summary>
		/// Every terrain is a flat slab one unit thick, its top at the object's height and reaching
		/// 100000 units each way, where Unity's terrain collider follows the heightmap.
		/// </summary>
		internal override Bounds WorldBounds()
		{
			float top = transform.position.y;
			Bounds b = new Bounds();
			b.SetMinMax(new Vector3(-100000f, top - 1f, -100000f), new Vector3(100000f, top, 100000f));
			return b;
		}
	}

	public sealed class CharacterController : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public Vector3 center { get; set; } = Vector3.zero;
		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }

		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * MaxAbs(s.x, s.z), h = height * Math.Abs(s.y);
			return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, Math.Max(h, 2f * r), 2f * r));
		}

		public CollisionFlags Move(Vector3 motion)
		{
			Transform t = transform;
			Vector3 from = t.position, to = from + motion;
			CollisionFlags flags = CollisionFlags.None;
			Terrain land = Terrain.activeTerrain;
			// Without an active terrain the ground here is the plane y = 0, so the controller is
			// held above it; Unity has no such floor.
			float ground = land != null ? land.SampleHeight(to) : 0f;
			if (to.y < ground)
			{
				to.y = ground;
				flags = CollisionFlags.Below;
			}
			t.position = to;
			isGrounded = flags == CollisionFlags.Below || (to.y <= ground + 1e-4f && motion.y <= 0f);
			float dt = Time.deltaTime;
			velocity = dt > 0f ? (to - from) / dt : Vector3.zero;
			// Nothing blocks the move, but the solid colliders the controller now touches are reported as Unity does.
			Bounds me = WorldBounds();
			foreach (Object o in FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c != this && c.enabled && !c.isTrigger && c.gameObject.activeInHierarchy && c.WorldBounds().Intersects(me))
					SendMessage("OnControllerColliderHit", new ControllerColliderHit(this, c), SendMessageOptions.DontRequireReceiver);
			}
			return flags;
		}
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		/// <summary>
		/// Velocity changes at once, with Force and Acceleration scaled by Time.deltaTime, where
		/// Unity applies forces at the next physics step over Time.fixedDeltaTime.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: velocity += force * (Time.deltaTime / m); break;
				case ForceMode.Acceleration: velocity += force * Time.deltaTime; break;
				case ForceMode.Impulse: velocity += force / m; break;
				default: velocity += force; break;
			}
		}
		/// <summary>
		/// The position is ignored, so no torque or angular velocity results, unlike Unity.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { AddForce(force, mode); }
		/// <summary>
		/// The transform moves at once, where Unity moves the body during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
	}

	public class Joint : Component
	{
		public float breakForce { get; set; } = float.PositiveInfinity;
	}

	public sealed class HingeJoint : Joint { }

	public struct RaycastHit
	{
		internal Collider hitCollider;

		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get { return hitCollider; } }
		public Transform transform { get { return hitCollider != null ? hitCollider.transform : null; } }
		public Rigidbody rigidbody { get { return hitCollider != null ? hitCollider.attachedRigidbody : null; } }
	}

	public class Collision
	{
		public Collision(Collider other) { collider = other; }

		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public class ControllerColliderHit
	{
		public ControllerColliderHit(CharacterController controller, Collider other)
		{
			this.controller = controller;
			collider = other;
		}

		public CharacterController controller { get; private set; }
		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		int mask;

		public int value { get { return mask; } set { mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.mask = intVal; return m; }
	}

	public class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c != null && c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
			}
		}

		static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float distance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			if (d == Vector3.zero) return hits;
			foreach (Collider c in Colliders(layerMask))
			{
				float dist;
				Vector3 point, normal;
				if (c.RayHit(origin, d, radius, out dist, out point, out normal) && dist <= distance)
				{
					RaycastHit h = new RaycastHit();
					h.hitCollider = c;
					h.point = point;
					h.normal = normal;
					h.distance = dist;
					hits.Add(h);
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
		{
			return Cast(origin, 0f, direction, distance, DefaultRaycastLayers).Count > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			return Cast(origin, 0f, direction, distance, layerMask).Count > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			List<RaycastHit> hits = Cast(origin, 0f, direction, distance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			return Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end), layerMask);
		}
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance)
		{
			return Cast(origin, radius, direction, distance, DefaultRaycastLayers).ToArray();
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			var list = new List<Collider>();
			foreach (Collider c in Colliders(AllLayers))
				if (c.Overlaps(position, radius)) list.Add(c);
			return list.ToArray();
		}
		public static void IgnoreCollision(Collider collider1, Collider collider2) { }
	}
}
