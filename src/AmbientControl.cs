/*
 * Once a second, switches the ambient loop between a surface clip and an underwater clip. The
 * choice depends on whether the water plane is above the main player's collider and on the
 * player's oxygen state, and music is dimmed while under water. Clips named in the inspector but
 * not assigned are fetched from asset bundles on the first Update, using AssetBundleLoader.
 */
using UnityEngine;
using System.Collections;

public class AmbientControl : MonoBehaviour
{
	public AudioClip onSurfaceAudio;
	public AudioClip underWaterAudio;
	private AudioClip currectAudio;
	private GameObject Water;
	private GameObject player;
	private GameManager CurrentGameManager;

	private bool loaded;
	public string AudioBundleTop;
	public string AudioNameTop;

	public string AudioBundleBottom;
	public string AudioNameBottom;

	void Start()
	{
		currectAudio = onSurfaceAudio;
		// NetworkHelper's main player must already exist at Start and carry a GameManager
		// component.
		player = NetworkHelper.Instance.main_player;
		CurrentGameManager = player.GetComponent<GameManager>();
		Water = GameObject.Find("Water");
		InvokeRepeating("CheckWaterLevel", 1f, 1f);
	}

	void Update()
	{
		if (!loaded)
		{
			// The loaded flag makes this check run only on the first Update.
			loaded = true;

			if ((!string.IsNullOrEmpty(AudioNameTop) && onSurfaceAudio == null) || (!string.IsNullOrEmpty(AudioNameBottom) && underWaterAudio == null))
			{
				StartCoroutine(Download());
			}
		}
	}

	IEnumerator Download()
	{
		AssetBundleLoader assetLoader = new AssetBundleLoader();

		if (!string.IsNullOrEmpty(AudioNameTop) && onSurfaceAudio == null)
		{
			// One loader serves both loads. Obj is reset by each LoadBundle call, so each result
			// is read straight after its own load. The surface clip starts at once rather than
			// waiting for the next check.
			yield return StartCoroutine(assetLoader.LoadBundle<AudioClip>(1, AudioNameTop, AudioBundleTop));
			if (assetLoader.Obj != null)
			{
				onSurfaceAudio = assetLoader.Obj as AudioClip;
				audio.clip = onSurfaceAudio;
				audio.Play();
			}
			
			yield return new WaitForSeconds(0.5f);
		}

		if (!string.IsNullOrEmpty(AudioNameBottom) && underWaterAudio == null)
		{
			yield return StartCoroutine(assetLoader.LoadBundle<AudioClip>(1, AudioNameBottom, AudioBundleBottom));
			if (assetLoader.Obj != null)
			{
				underWaterAudio = assetLoader.Obj as AudioClip;
			}
		}
	}

	private void CheckWaterLevel()
	{
		if (GameManagerGlobal.IsGrandFinale && audio.isPlaying)
		{
			audio.Stop();
			return;
		}

		// The threshold sits half a unit above the top of the player's collider bounds.
		double characterY = player.collider.bounds.max.y + .5;

		if (Water != null)
		{
			if (Water.transform.position.y > characterY)
			{
				// Underwater audio also needs this object to be within the water's x scale of the
				// water's position, and IsOxygen to be set. Otherwise it falls through to the
				// surface clip.
				if (Vector3.Distance(Water.transform.position, transform.position) < Water.transform.localScale.x && CurrentGameManager.IsOxygen)
				{
					// Switching only when the clip actually changes keeps the loop from restarting
					// every second.
					if (underWaterAudio != null && currectAudio != underWaterAudio)
					{
						currectAudio = underWaterAudio;
						audio.clip = currectAudio;
						audio.Play();
						MusicManager.Instance.DimVolume(0.3f);
					}
					return;
				}
			}
		}

		if (onSurfaceAudio != null && currectAudio != onSurfaceAudio)
		{
			currectAudio = onSurfaceAudio;
			audio.clip = currectAudio;
			audio.Play();
			MusicManager.Instance.RestoreVolume();
		}
	}
}
