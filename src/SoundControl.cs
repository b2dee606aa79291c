using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class SoundControl : MonoBehaviour
{
	public string AudioBundle;
	public string AudioName;
	/// <summary>
	/// Shared by all instances: a name's position in LoadedList is its slot in clips, which grows
	/// with the list. A failed load clears its name there.
	/// </summary>
	public static List<string> LoadedList = new List<string>();
	public static AudioClip[] clips = new AudioClip[5];
	public static object locker = new object();

	private bool loaded;
	public float SoundMod = 1f;
	private int clipIndex = -1;

	public SoundControl()
	{
	}

	private void Start()
	{
		base.gameObject.audio.volume = PlayerPrefs.GetFloat("SetSound", 0.4f) * this.SoundMod;
	}

	private void Update()
	{
		// Runs once on the first frame.
		if (!this.loaded)
		{
			this.loaded = true;
			if (!string.IsNullOrEmpty(this.AudioName) && base.gameObject.audio.clip == null)
			{
				base.StartCoroutine(this.Download());
			}
		}
	}

	private IEnumerator Download()
	{
		int proposedIndex = -1;
		lock (locker)
		{
			// The first instance to register a name loads it; later ones reuse its slot.
			clipIndex = LoadedList.IndexOf(AudioName);
			if (clipIndex < 0)
			{
				LoadedList.Add(AudioName);
				proposedIndex = LoadedList.Count - 1;
				if (proposedIndex >= clips.Length)
				{
					Array.Resize(ref clips, proposedIndex + 1);
				}
			}
		}
		if (clipIndex >= 0)
		{
			// Polls every second until the first load fills the slot, or fails and clears the name.
			while (clips[clipIndex] == null && LoadedList[clipIndex] == AudioName)
			{
				yield return new WaitForSeconds(1.0f);
			}
			base.gameObject.audio.clip = clips[clipIndex];
			base.gameObject.audio.Play();

		}
		else
		{
			AssetBundleLoader assetBundleLoader = new AssetBundleLoader();
			if ((string.IsNullOrEmpty(this.AudioName) ? false : base.gameObject.audio.clip == null))
			{
				yield return base.StartCoroutine(assetBundleLoader.LoadBundle<AudioClip>(1, this.AudioName, this.AudioBundle));
				if (assetBundleLoader.Obj != null)
				{
					// The slot is filled only on success.
					clips[proposedIndex] = assetBundleLoader.Obj as AudioClip;
					base.gameObject.audio.clip = clips[proposedIndex];
					base.gameObject.audio.Play();
				}
			}
			if (clips[proposedIndex] == null)
			{
				// A later instance with this name loads it again.
				LoadedList[proposedIndex] = null;
			}
		}
	}
}
