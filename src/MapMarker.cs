/*
 * Starts a single-player game for an island and guards against a second start until the next level
 * loads. It tweens the main camera down and forward, disconnects the network helper and runs a
 * coroutine. The coroutine waits for the streamed level named after the island id and shows load
 * progress on a label. It then starts single play, polls until the player is ready and fades the
 * camera into that level.
 */
using UnityEngine;
using System.Collections;

public class MapMarker : MonoBehaviour
{
	UILabel Loading;

	void OnLevelWasLoaded()
	{
		isStarted = false;
	}

	void Awake()
	{
		Loading = GameObject.Find("LoadingLabel").GetComponent<UILabel>();
	}

	/// <summary>
	/// Static, so all markers share it: after one start, every other call returns early until
	/// OnLevelWasLoaded clears it.
	/// </summary>
	static bool isStarted = false;
	public void StartGame(int islandId, bool isButterfly)
	{
		if(isStarted) return;
		isStarted = true;
		TweenPosition tween = TweenPosition.Begin(Camera.main.gameObject, 1.5f, Camera.main.gameObject.transform.position - Vector3.up * 15 + Vector3.forward * 10);
		tween.method = UITweener.Method.EaseInOut;
		NetworkHelper.Instance.Disconnect();
		StartCoroutine(LoadLevel(islandId, isButterfly));
	}

	IEnumerator LoadLevel(int islandId, bool isButterfly)
	{
		string levelToLoad = string.Format("level{0}", islandId);
		if (!Application.CanStreamedLevelBeLoaded(levelToLoad)) {
			// wait for level to load
			if(Screen.width < 1024)
			{
				Vector3 newPos = Loading.transform.localPosition;
				newPos.x = 130f;
				Loading.transform.localPosition = newPos;
			}
			while (!Application.CanStreamedLevelBeLoaded(levelToLoad)) {
				Loading.text = string.Format("Loaded {0}%", (int)(Application.GetStreamProgressForLevel(levelToLoad) * 100));
				yield return new WaitForSeconds(1f);
			}

			Loading.text = string.Format("Loaded 100%");
			yield return new WaitForSeconds(1f);
		}


		NetworkHelper.Instance.OnStartSingle(isButterfly);
		yield return new WaitForSeconds(1f);
		while (!NetworkHelper.IsPlayerReady) {
			yield return new WaitForSeconds(0.5f);
		}
		iTweenCameraFade fadeControl = Camera.main.gameObject.GetComponent<iTweenCameraFade> ();
		fadeControl.FadeCamera (levelToLoad);
		yield break;
	}

}
