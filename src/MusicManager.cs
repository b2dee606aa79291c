/*
 * Plays one music track per scene on an AudioSource that survives scene loads, with an optional
 * ambient track on a separate source. The first instance becomes the persistent singleton; later
 * ones hand their scene's clip names and bundles to it and destroy themselves. ChangeMusic picks a
 * clip for a level index, calls Download to fetch missing clips from asset bundles through the
 * static LoadedClips cache, then crossfades: a 2-second fade-out of the current clip followed by
 * ReturnFromFade, which starts the new clip and fades it in to the saved music volume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	public AudioClip MenuMusic;
	public AudioClip LevelMusic;
	public AudioClip AdditionalMusic;
	public AudioClip AmbientMusic;

	public string MenuMusicBundle;
	public string LevelMusicBundle;
	public string AdditionalMusicBundle;
	public string AmbientMusicBundle;

	public string MenuMusicName;
	public string LevelMusicName;
	public string AdditionalMusicName;
	public string AmbientMusicName;

	public AudioSource AmbientAudioSource;

	public static Dictionary<string, AudioClip> LoadedClips  = new Dictionary<string, AudioClip>();

	private static MusicManager instance = null;	
	public static MusicManager Instance {
		get {
			return instance;
		}
	}

	private float volumePrevious;

	void Awake ()
	{
		if (instance != null && instance != this) {
			// A clip is kept only when this scene names the same track; otherwise it is cleared so
			// Download loads the new one.
			if (instance.LevelMusicName == LevelMusicName) {
				instance.LevelMusic = LevelMusic;
			} else {
				instance.LevelMusic = null;
			}

			if (instance.AdditionalMusicName == AdditionalMusicName) {
				instance.AdditionalMusic = AdditionalMusic;
			} else {
				instance.AdditionalMusic = null;
			}
			if (instance.MenuMusicName == MenuMusicName) {
				instance.MenuMusic = MenuMusic;
			} else {
				instance.MenuMusic = null;
			}
			if (instance.AmbientMusicName == AmbientMusicName) {
				instance.AmbientMusic = AmbientMusic;
			} else {
				instance.AmbientMusic = null;
			}

			instance.MenuMusicBundle = MenuMusicBundle;
			instance.LevelMusicBundle = LevelMusicBundle;
			instance.AdditionalMusicBundle = AdditionalMusicBundle;
			instance.AmbientMusicBundle = AmbientMusicBundle;

			instance.MenuMusicName = MenuMusicName;
			instance.LevelMusicName = LevelMusicName;
			instance.AdditionalMusicName = AdditionalMusicName;
			instance.AmbientMusicName = AmbientMusicName;

			if (!string.IsNullOrEmpty(AmbientMusicName)) {
				GameObject ambientObject = GameObject.Find ("Ambient");
				if (ambientObject!=null)
				{
					instance.AmbientAudioSource = ambientObject.GetComponent<AudioSource>();
					if (instance.AmbientMusic!=null){
						instance.AmbientAudioSource.clip = AmbientMusic;
						instance.AmbientAudioSource.audio.Play();
					}
				}
			}
			
			// Restarts music on the persistent instance with the new settings before this
			// duplicate is destroyed.
			instance.ChangeMusicDirectly();
			Destroy (gameObject);

		} else {
			instance = this;
			// transform.parent must not be null here; the parent is kept alive across scene loads
			// along with this object.
			DontDestroyOnLoad (transform.parent.gameObject);
			DontDestroyOnLoad (transform.gameObject);
		}
	}
	
	void Start ()
	{

		ChangeMusicDirectly();
	}

	IEnumerator Download ()
	{

		AssetBundleLoader assetBundleLoader = new AssetBundleLoader();
		if (!string.IsNullOrEmpty (AmbientMusicName) && AmbientMusic == null) 
		{
			// Another coroutine already holds this key, so this one waits instead of starting a
			// second load of the same bundle.
			if (LoadedClips.ContainsKey(AmbientMusicName)){
				while (AmbientMusic==null && LoadedClips.ContainsKey(AmbientMusicName)){
					yield return new WaitForSeconds(0.5f);
					LoadedClips.TryGetValue(AmbientMusicName, out AmbientMusic);
				}
			}
			else{
				// A null entry marks the load as in progress. Other callers seeing the key poll it
				// every 0.5 s until the clip appears, or until a failed load removes the entry.
				LoadedClips.Add(AmbientMusicName, null);

				yield return StartCoroutine (assetBundleLoader.LoadBundle<AudioClip>(1, AmbientMusicName, AmbientMusicBundle));

				if (assetBundleLoader.Obj != null) {
					AmbientMusic = assetBundleLoader.Obj as AudioClip; 
					LoadedClips[AmbientMusicName] = AmbientMusic;
					if (AmbientAudioSource!=null){
						AmbientAudioSource.clip = AmbientMusic;
						AmbientAudioSource.audio.Play();
					}
				}
				// A failed load removes the in-progress marker so waiters stop polling and a later
				// call can retry.
				if (AmbientMusic == null) {
					LoadedClips.Remove(AmbientMusicName);
				}
				yield return new WaitForSeconds(0.5f);
			}

		}
		
		if (LevelMusic == null) {
			if (LoadedClips.ContainsKey(LevelMusicName)){
				while (LevelMusic==null && LoadedClips.ContainsKey(LevelMusicName)){
					yield return new WaitForSeconds(0.5f);
					LoadedClips.TryGetValue(LevelMusicName, out LevelMusic);
				}
			}
			else{
				LoadedClips.Add(LevelMusicName, null);
				
				yield return StartCoroutine (assetBundleLoader.LoadBundle<AudioClip>(1, LevelMusicName, LevelMusicBundle));
				
				if (assetBundleLoader.Obj != null) {
					LevelMusic = assetBundleLoader.Obj as AudioClip; 
					LoadedClips[LevelMusicName] = LevelMusic;
				}
				if (LevelMusic == null) {
					LoadedClips.Remove(LevelMusicName);
				}
				yield return new WaitForSeconds(0.5f);
			}
		}

		// An empty menu name, or one equal to the level name, reuses the level clip instead of
		// loading again.
		if (!string.IsNullOrEmpty (MenuMusicName) && LevelMusicName != MenuMusicName) {
			if (MenuMusic == null) {
				if (LoadedClips.ContainsKey(MenuMusicName)){
					while (MenuMusic==null && LoadedClips.ContainsKey(MenuMusicName)){
						yield return new WaitForSeconds(0.5f);
						LoadedClips.TryGetValue(MenuMusicName, out MenuMusic);
					}
				}
				else{
					LoadedClips.Add(MenuMusicName, null);

					yield return StartCoroutine (assetBundleLoader.LoadBundle<AudioClip>(1, MenuMusicName, MenuMusicBundle));

					if (assetBundleLoader.Obj != null) {
						MenuMusic = assetBundleLoader.Obj as AudioClip; 
						LoadedClips[MenuMusicName] = MenuMusic;
					}
					if (MenuMusic == null) {
						LoadedClips.Remove(MenuMusicName);
					}
					yield return new WaitForSeconds(0.5f);
				}
			}
		} else {
			MenuMusic = LevelMusic;
		}

		if (!string.IsNullOrEmpty (AdditionalMusicName) && AdditionalMusicName != MenuMusicName && AdditionalMusicName != LevelMusicName) {
			if (AdditionalMusic == null) {
				if (LoadedClips.ContainsKey(AdditionalMusicName)){
					while (AdditionalMusic==null && LoadedClips.ContainsKey(AdditionalMusicName)){
						yield return new WaitForSeconds(0.5f);
						LoadedClips.TryGetValue(AdditionalMusicName, out AdditionalMusic);
					}
				}
				else{
					LoadedClips.Add(AdditionalMusicName, null);
					
					yield return StartCoroutine (assetBundleLoader.LoadBundle<AudioClip>(1, AdditionalMusicName, AdditionalMusicBundle));
					
					if (assetBundleLoader.Obj != null) {
						AdditionalMusic = assetBundleLoader.Obj as AudioClip; 
						LoadedClips[AdditionalMusicName] = AdditionalMusic;
					}
					if (AdditionalMusic == null) {
						LoadedClips.Remove(AdditionalMusicName);
					}
				}
			}
		} else if (AdditionalMusicName == MenuMusicName) {
			// Reached when the additional name is empty or matches the menu or level name; an
			// empty additional name with an empty menu name also lands here and takes MenuMusic.
			AdditionalMusic = MenuMusic;
		} else {
			AdditionalMusic = LevelMusic;
		}


	}

	public void ChangeMusicDirectly()
	{
		StartCoroutine (ChangeMusic (Application.loadedLevel));
	}

	public void ChangeVolume(float volume)
	{
		this.audio.volume = volume;
	}

	public void DimVolume(float volumeCoeff)
	{
		// Only one level is remembered: from 0.8, two calls with 0.5 give 0.4 then 0.2, and
		// RestoreVolume returns to 0.4, not 0.8.
		volumePrevious = this.audio.volume;
		this.audio.volume *= volumeCoeff;
	}

	public void RestoreVolume()
	{
		this.audio.volume = volumePrevious;
	}
		
	public void TurnMenuMusic(bool isOn)
	{
		if (isOn) {
			// Index 1 selects MenuMusic in AudioToPlayClip; turning it off returns to the current
			// scene's track.
			StartCoroutine (ChangeMusic (1));
		}
		else {
			StartCoroutine(ChangeMusic (Application.loadedLevel));			
		}

	}

	public void TurnAdditionalMusic(bool isOn)
	{
		if (isOn) {
			this.audio.loop = false;
			// 777 is the index AudioToPlayClip maps to AdditionalMusic.
			StartCoroutine (ChangeMusic (777));
		}
		else {
			StartCoroutine(ChangeMusic (Application.loadedLevel));
		}

	}

	AudioClip AudioToPlayClip(int levelIndex){
		// Any index other than 1, 2 or 777 falls back to LevelMusic.
		AudioClip result = LevelMusic;

		switch (levelIndex)
		{
		case 1:
			result = MenuMusic;
			break;
		case 2:
		case 777:
			result = AdditionalMusic;
			break;
		default:
			break;
		}

		return result;

	}

	IEnumerator ChangeMusic (int levelIndex)
	{
		// Only the additional track (777) plays once; every other track loops again.
		if (levelIndex != 777) {
			this.audio.loop = true;
		}
		AudioClip audioToPlay = AudioToPlayClip (levelIndex);
		// Download runs only when a level track name is configured; after it finishes, the clip is
		// looked up again from the fields it filled.
		if (audioToPlay == null && !string.IsNullOrEmpty(LevelMusicName)) {
			yield return StartCoroutine (Download ());
			audioToPlay = AudioToPlayClip(levelIndex);
		}

		if (audioToPlay != null) {
			// Clips are compared by name, so requesting the track already on the source does
			// nothing.
			if (this.audio == null || this.audio.clip == null || this.audio.clip.name != audioToPlay.name) {
				if (this.audio != null && this.audio.isPlaying) {
					// The fade-out's oncomplete calls the one-argument ReturnFromFade with the new
					// clip, which always fades in, even for the additional track.
					iTween.AudioTo (this.gameObject, iTween.Hash ("audiosource", this.audio, "volume", 0f, "time", 2.0f, "ignoretimescale", true, "oncomplete", "ReturnFromFade", "oncompleteparams", audioToPlay));
				} else {
					ReturnFromFade (audioToPlay, (levelIndex != 777));
				}
			}
		}

		yield return null;
	}
	
	void ReturnFromFade(AudioClip clip)
	{
		ReturnFromFade (clip, true);
	}

	void ReturnFromFade(AudioClip clip, bool fadein)
	{
		// The saved music volume defaults to 0.4; below 0.01 the method returns before touching
		// the clip, so after a fade-out the old clip is left playing at volume 0.
		float volume = PlayerPrefs.GetFloat ("SetMusic", 0.4f);
		
		if (volume < 0.01) {
			return;
		}

		this.audio.clip = clip;
		if (fadein) {
			this.audio.volume = 0;
			this.audio.Play ();
			// Fades in over 3 seconds, ignoring Time.timeScale so the fade still runs while time
			// is scaled down.
			iTween.AudioTo (this.gameObject, iTween.Hash ("audiosource", this.audio, "volume", volume, "time", 3.0f, "ignoretimescale", true));
		} else {
			this.audio.volume = volume;
			this.audio.Play ();
		}
	}
	
}
