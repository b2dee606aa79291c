// Stand-in for iTween: Hashtable-driven tweens (move, path, scale, punch, colour, audio volume, values, camera fade) run frame by frame.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only these curves exist here. iTween's EaseType also has spring, bounce, back, elastic and
	/// others; those names fail to parse and fall back to easeOutExpo.
	/// </summary>
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo }
	public enum LoopType { none, loop, pingPong }

	public class CameraFadeOverlay : MonoBehaviour
	{
		public float amount;
	}

	static GameObject cameraFade;

	string kind;
	Dictionary<string, object> args;
	float duration = 1f, delay, waiting, running, stepTime;
	EaseType ease = EaseType.easeOutExpo;
	LoopType loopType;
	bool ignoreTimeScale, paused, started, reverse, done;
	System.Func<System.Action<float>> begin;
	System.Action<float> apply;
	System.Func<object> current;
	System.Action undo;

	public static Hashtable Hash(params object[] args)
	{
		// An odd argument count throws here; iTween's Hash logs an error and returns null instead.
		if (args.Length % 2 != 0)
			throw new System.ArgumentException("iTween.Hash needs key/value pairs");
		Hashtable h = new Hashtable(args.Length / 2);
		for (int i = 0; i < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween t = Launch(target, "move", args);
		Transform tr = target.transform;
		bool local = t.Bool("islocal", false);
		if (t.args.ContainsKey("path"))
		{
			Vector3[] nodes = t.Nodes("path");
			t.Setup(() =>
			{
				List<Vector3> pts = new List<Vector3>(nodes);
				Vector3 here = local ? tr.localPosition : tr.position;
				if (t.Bool("movetopath", true) && (pts.Count == 0 || pts[0] != here))
					pts.Insert(0, here);
				float[] acc = new float[pts.Count];
				for (int i = 1; i < pts.Count; i++)
					acc[i] = acc[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
				t.FromSpeed(acc[acc.Length - 1]);
				// The tween moves along straight segments between the nodes, by distance; iTween's
				// path moves follow a Catmull-Rom curve through the nodes.
				return p => t.Place(tr, local, Along(pts, acc, p));
			});
		}
		else
		{
			t.Setup(() =>
			{
				Vector3 from = local ? tr.localPosition : tr.position;
				Vector3 to = t.Axes(t.Vec("position", from));
				t.FromSpeed(Vector3.Distance(from, to));
				return p => t.Place(tr, local, from + (to - from) * p);
			});
		}
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		iTween t = Launch(target, "move", args);
		Transform tr = target.transform;
		t.Setup(() =>
		{
			Vector3 amount = t.Axes(t.Vec("amount", Vector3.zero));
			bool world = t.args.ContainsKey("space") && t.args["space"].ToString() == "World";
			Vector3 from = tr.position;
			Vector3 to = from + (world ? amount : tr.rotation * amount);
			t.FromSpeed(amount.magnitude);
			return p => tr.position = from + (to - from) * p;
		});
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		iTween t = Launch(target, "scale", Hash("scale", scale, "time", time));
		Transform tr = target.transform;
		t.Setup(() =>
		{
			Vector3 from = tr.localScale;
			return p => tr.localScale = from + (scale - from) * p;
		});
	}

	public static void PunchPosition(GameObject target, Hashtable args)
	{
		iTween t = Launch(target, "punchposition", args);
		Transform tr = target.transform;
		Vector3 amount = t.Axes(t.Vec("amount", Vector3.zero));
		bool world = t.args.ContainsKey("space") && t.args["space"].ToString() == "World";
		Vector3 applied = Vector3.zero;
		t.undo = () => { tr.position = tr.position - applied; applied = Vector3.zero; };
		t.Setup(() => p =>
		{
			Vector3 offset = amount * Punch(p);
			if (!world)
				offset = tr.rotation * offset;
			tr.position = tr.position + (offset - applied);
			applied = offset;
		});
	}

	public static void PunchRotation(GameObject target, Vector3 amount, float time)
	{
		iTween t = Launch(target, "punchrotation", Hash("amount", amount, "time", time));
		Transform tr = target.transform;
		Vector3 applied = Vector3.zero;
		t.undo = () => { tr.Rotate(-applied.x, -applied.y, -applied.z); applied = Vector3.zero; };
		t.Setup(() => p =>
		{
			Vector3 d = amount * Punch(p) - applied;
			tr.Rotate(d.x, d.y, d.z);
			applied = applied + d;
		});
	}

	public static void ColorTo(GameObject target, Hashtable args)
	{
		iTween t = Launch(target, "color", args);
		t.Setup(() =>
		{
			List<Material> mats = new List<Material>();
			if (t.Bool("includechildren", true))
			{
				foreach (Renderer r in target.GetComponentsInChildren<Renderer>())
					mats.Add(r.material);
			}
			else if (target.renderer != null)
				mats.Add(target.renderer.material);
			Color[] from = new Color[mats.Count];
			for (int i = 0; i < mats.Count; i++)
				from[i] = mats[i].color;
			Color to = from.Length > 0 ? from[0] : new Color(1f, 1f, 1f, 1f);
			if (t.args.ContainsKey("color"))
				to = (Color)t.args["color"];
			to.r = t.Float("r", to.r); to.g = t.Float("g", to.g); to.b = t.Float("b", to.b); to.a = t.Float("a", to.a);
			return p =>
			{
				for (int i = 0; i < mats.Count; i++)
					mats[i].color = Mix(from[i], to, p);
			};
		});
	}

	public static void AudioTo(GameObject target, Hashtable args)
	{
		iTween t = Launch(target, "audio", args);
		t.Setup(() =>
		{
			AudioSource source = t.args.ContainsKey("audiosource") ? (AudioSource)t.args["audiosource"] : target.audio;
			if (source == null)
				return p => { };
			// Only volume is tweened; a pitch key, which iTween's AudioTo also animates, is
			// ignored.
			float from = source.volume, to = t.Float("volume", from);
			return p => source.volume = from + (to - from) * p;
		});
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween t = Launch(target, "value", args);
		object a = t.args["from"], b = t.args["to"];
		object value = a;
		t.current = () => value;
		t.Setup(() =>
		{
			if (a is Vector3)
				return p => value = (Vector3)a + ((Vector3)b - (Vector3)a) * p;
			if (a is Color)
				return p => value = Mix((Color)a, (Color)b, p);
			float fa = System.Convert.ToSingle(a), fb = System.Convert.ToSingle(b);
			return p => value = fa + (fb - fa) * p;
		});
	}

	/// <summary>
	/// Creates an object that holds only a fade amount; iTween's CameraFadeAdd builds a full-screen
	/// textured overlay that actually darkens the view.
	/// </summary>
	public static GameObject CameraFadeAdd()
	{
		if (cameraFade == null)
		{
			cameraFade = new GameObject("iTween Camera Fade");
			cameraFade.AddComponent<CameraFadeOverlay>();
		}
		return cameraFade;
	}

	public static void CameraFadeTo(Hashtable args)
	{
		Fade(args, false);
	}

	public static void CameraFadeFrom(Hashtable args)
	{
		Fade(args, true);
	}

	static void Fade(Hashtable args, bool from)
	{
		if (cameraFade == null)
		{
			UnityStub.Engine.Print("iTween Error: CameraFade requires CameraFadeAdd() first");
			return;
		}
		CameraFadeOverlay overlay = cameraFade.GetComponent<CameraFadeOverlay>();
		iTween t = Launch(cameraFade, "fade", args);
		float amount = t.Float("amount", 1f);
		float rest = overlay.amount;
		if (from)
			overlay.amount = amount;
		t.Setup(() =>
		{
			float a = overlay.amount, b = from ? rest : amount;
			return p => overlay.amount = a + (b - a) * p;
		});
	}

	public static void Pause(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>())
			t.paused = true;
	}

	public static void Resume(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>())
			t.paused = false;
	}

	static iTween Launch(GameObject target, string kind, Hashtable args)
	{
		foreach (iTween old in target.GetComponents<iTween>())
		{
			if (!old.done && old.kind == kind && kind != "value")
				old.Stop();
		}
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = new Dictionary<string, object>();
		foreach (DictionaryEntry e in args)
			t.args[e.Key.ToString().ToLowerInvariant()] = e.Value;
		t.duration = t.Float("time", 1f);
		t.delay = t.waiting = t.Float("delay", 0f);
		t.ignoreTimeScale = t.Bool("ignoretimescale", false);
		t.ease = t.Parse("easetype", EaseType.easeOutExpo);
		t.loopType = t.Parse("looptype", LoopType.none);
		return t;
	}

	void Setup(System.Func<System.Action<float>> begin)
	{
		this.begin = begin;
	}

	void FromSpeed(float distance)
	{
		if (args.ContainsKey("speed"))
		{
			float speed = Float("speed", 1f);
			duration = speed > 0f ? distance / speed : 0f;
		}
	}

	void Stop()
	{
		if (undo != null)
			undo();
		done = true;
		Destroy(this);
	}

	void Update()
	{
		if (done || paused || begin == null)
			return;
		float dt = ignoreTimeScale ? UnityStub.Engine.FrameStep : Time.deltaTime;
		stepTime = dt;
		if (waiting > 0f)
		{
			waiting -= dt;
			return;
		}
		if (!started)
		{
			started = true;
			apply = begin();
			Callback("onstart", null);
		}
		running += dt;
		float raw = duration > 0f ? System.Math.Min(running / duration, 1f) : 1f;
		float p = reverse ? 1f - raw : raw;
		apply(kind.StartsWith("punch") ? p : Ease(ease, p));
		Callback("onupdate", current);
		if (raw < 1f)
			return;
		if (loopType == LoopType.none)
		{
			done = true;
			Callback("oncomplete", null);
			Destroy(this);
			return;
		}
		running = 0f;
		waiting = delay;
		if (loopType == LoopType.pingPong)
			reverse = !reverse;
		else
			apply(Ease(ease, 0f));
	}

	void Callback(string key, System.Func<object> value)
	{
		object name;
		if (!args.TryGetValue(key, out name) || name == null)
			return;
		object target;
		GameObject go = args.TryGetValue(key + "target", out target) && target is GameObject ? (GameObject)target : gameObject;
		if (go == null)
			return;
		object arg = value != null ? value() : (args.ContainsKey(key + "params") ? args[key + "params"] : null);
		if (arg != null)
			go.SendMessage(name.ToString(), arg, SendMessageOptions.DontRequireReceiver);
		else
			go.SendMessage(name.ToString(), SendMessageOptions.DontRequireReceiver);
	}

	void Place(Transform tr, bool local, Vector3 pos)
	{
		Vector3 before = local ? tr.localPosition : tr.position;
		if (local)
			tr.localPosition = pos;
		else
			tr.position = pos;
		Vector3 dir = pos - before;
		if (!Bool("orienttopath", false) || dir.sqrMagnitude < 1e-8f)
			return;
		float look = Float("looktime", 0f);
		Quaternion face = Quaternion.LookRotation(local && tr.parent != null ? tr.parent.rotation * dir : dir);
		tr.rotation = look > 0f ? Quaternion.Slerp(tr.rotation, face, System.Math.Min(stepTime / look, 1f)) : face;
	}

	static Vector3 Along(List<Vector3> pts, float[] acc, float p)
	{
		if (pts.Count == 1)
			return pts[0];
		float d = acc[acc.Length - 1] * p;
		for (int i = 1; i < pts.Count; i++)
		{
			if (d <= acc[i] || i == pts.Count - 1)
			{
				float seg = acc[i] - acc[i - 1];
				float f = seg > 0f ? (d - acc[i - 1]) / seg : 1f;
				return pts[i - 1] + (pts[i] - pts[i - 1]) * f;
			}
		}
		return pts[pts.Count - 1];
	}

	Vector3[] Nodes(string key)
	{
		object v = args[key];
		Transform[] trs = v as Transform[];
		if (trs == null)
			return (Vector3[])v;
		Vector3[] nodes = new Vector3[trs.Length];
		for (int i = 0; i < trs.Length; i++)
			nodes[i] = trs[i].position;
		return nodes;
	}

	Vector3 Vec(string key, Vector3 fallback)
	{
		object v;
		if (!args.TryGetValue(key, out v))
			return fallback;
		return v is Transform ? ((Transform)v).position : (Vector3)v;
	}

	Vector3 Axes(Vector3 v)
	{
		return new Vector3(Float("x", v.x), Float("y", v.y), Float("z", v.z));
	}

	float Float(string key, float fallback)
	{
		object v;
		return args.TryGetValue(key, out v) && v != null ? System.Convert.ToSingle(v) : fallback;
	}

	bool Bool(string key, bool fallback)
	{
		object v;
		return args.TryGetValue(key, out v) && v is bool ? (bool)v : fallback;
	}

	T Parse<T>(string key, T fallback) where T : struct
	{
		object v;
		T result;
		if (!args.TryGetValue(key, out v) || v == null)
			return fallback;
		if (v is T)
			return (T)v;
		return System.Enum.TryParse(v.ToString(), true, out result) ? result : fallback;
	}

	static Color Mix(Color a, Color b, float p)
	{
		return new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p);
	}

	static float Punch(float p)
	{
		return p >= 1f ? 0f : Mathf.Sin(p * Mathf.PI * 5f) * (1f - p) * (1f - p);
	}

	static float Ease(EaseType e, float t)
	{
		switch (e)
		{
			case EaseType.linear: return t;
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return t * (2f - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
			case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
				return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
			default: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		}
	}
}
