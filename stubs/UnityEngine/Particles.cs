// Stand-in for UnityEngine: ParticleSystem (play state and an emitted-particle list that ages with time; nothing is drawn).
using System;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float lifetime { get; set; }
		}

		Particle[] parts = new Particle[0];
		float lastAge = float.NaN;

		public bool isPlaying { get; private set; }
		public float startLifetime { get; set; } = 5f;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }

		/// <summary>
		/// Particles move and expire only when Emit, GetParticles or SetParticles runs, by the
		/// Time.time passed since the previous such call; Unity simulates them every frame while
		/// playing.
		/// </summary>
		void Age()
		{
			float now = Time.time, dt = float.IsNaN(lastAge) ? 0f : now - lastAge;
			lastAge = now;
			if (dt <= 0f || parts.Length == 0) return;
			var kept = new System.Collections.Generic.List<Particle>();
			foreach (Particle p in parts)
			{
				Particle q = p;
				q.lifetime = p.lifetime - dt;
				q.position = p.position + p.velocity * dt;
				if (q.lifetime > 0f) kept.Add(q);
			}
			parts = kept.ToArray();
		}

		public void Emit(int count)
		{
			Age();
			if (count <= 0) return;
			var more = new Particle[parts.Length + count];
			Array.Copy(parts, more, parts.Length);
			for (int i = parts.Length; i < more.Length; i++)
			{
				more[i].position = transform.position;
				more[i].lifetime = startLifetime;
			}
			parts = more;
		}

		public int GetParticles(Particle[] particles)
		{
			Age();
			int n = Math.Min(particles.Length, parts.Length);
			Array.Copy(parts, particles, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			Age();
			var copy = new Particle[Math.Max(0, Math.Min(size, particles.Length))];
			Array.Copy(particles, copy, copy.Length);
			parts = copy;
		}
	}
}
