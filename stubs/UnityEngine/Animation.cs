// Stand-in for UnityEngine: legacy Animation, AnimationState and AnimationClip (playing states advance their time, nothing is posed).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class TrackedReference { }

	public class Motion : Object { }

	public sealed class AnimationClip : Motion
	{
		public AnimationClip() { }
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }

		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal Animation anim;
		float t, spd = 1f, lastSync;
		bool on;

		internal AnimationState(Animation anim, AnimationClip clip, string name)
		{
			this.anim = anim;
			this.clip = clip;
			this.name = name;
			lastSync = Time.time;
		}

		internal AnimationState CopyFor(Animation owner)
		{
			Sync();
			return new AnimationState(owner, clip, name) { t = t, spd = spd, on = on, weight = weight, wrapMode = wrapMode, layer = layer };
		}

		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public bool enabled { get { Sync(); return on; } set { Sync(); on = value; } }
		public float time { get { Sync(); return t; } set { Sync(); t = value; } }
		public float speed { get { return spd; } set { Sync(); spd = value; } }
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		WrapMode Mode
		{
			get
			{
				if (wrapMode != WrapMode.Default) return wrapMode;
				if (clip != null && clip.wrapMode != WrapMode.Default) return clip.wrapMode;
				return anim.wrapMode != WrapMode.Default ? anim.wrapMode : WrapMode.Once;
			}
		}

		internal void Sync()
		{
			float now = Time.time, dt = now - lastSync;
			lastSync = now;
			if (!on || dt <= 0f || !anim.enabled || !anim.gameObject.activeInHierarchy) return;
			t += dt * spd;
			if (Mode == WrapMode.Once && (spd > 0f ? t >= length : spd < 0f && t <= 0f))
			{
				on = false;
				t = 0f;
			}
		}
	}

	public sealed class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();
		AnimationClip defaultClip;

		public WrapMode wrapMode { get; set; }

		List<AnimationState> States
		{
			get
			{
				if (states.Count > 0 && states[0].anim != this)
				{
					var own = new List<AnimationState>();
					foreach (AnimationState s in states) own.Add(s.CopyFor(this));
					states = own;
				}
				return states;
			}
		}

		public AnimationClip clip
		{
			get { return defaultClip; }
			set
			{
				defaultClip = value;
				if (value != null && this[value.name] == null) AddClip(value, value.name);
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in States)
					if (s.name == name) return s;
				return null;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			List<AnimationState> list = new List<AnimationState>(States);
			list.RemoveAll(s => s.name == newName);
			list.Add(new AnimationState(this, clip, newName));
			states = list;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.clip : null;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States)
					if (s.enabled) return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play() { return defaultClip != null && Play(defaultClip.name); }
		public bool Play(string animation)
		{
			AnimationState target = this[animation];
			if (target == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in States)
				if (s != target && s.layer == target.layer && s.enabled)
				{
					s.enabled = false;
					s.time = 0f;
				}
			target.enabled = true;
			target.weight = 1f;
			return true;
		}

		/// <summary>
		/// Switches at once with no blending, unlike Unity, which fades over a default of 0.3
		/// seconds.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }

		public void Stop()
		{
			foreach (AnimationState s in States) Stop(s);
		}
		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null) Stop(s);
		}
		static void Stop(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
		}

		public void Rewind(string name)
		{
			AnimationState s = this[name];
			if (s != null) s.time = 0f;
		}
	}
}
