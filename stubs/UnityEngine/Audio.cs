// Stand-in for UnityEngine: AudioSource and AudioClip (state only, nothing sounds).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public AudioClip() { }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }

		public float length { get; private set; }
	}

	public sealed class AudioSource : Behaviour
	{
		bool playing;
		float startedAt;

		public AudioClip clip { get; set; }
		/// <summary>
		/// Not clamped to 0..1 here, unlike Unity's volume.
		/// </summary>
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public AudioClip lastOneShot { get; private set; }

		public bool isPlaying
		{
			get
			{
				if (playing && !loop && clip != null && clip.length > 0f && Time.realtimeSinceStartup - startedAt >= clip.length / System.Math.Max(pitch, 0.01f))
					playing = false;
				return playing;
			}
		}

		public void Play()
		{
			playing = clip != null;
			startedAt = Time.realtimeSinceStartup;
		}
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
	}
}
