/*
 * Fades the screen out over FadeTime with iTween's camera fade while a random hint shows, then
 * loads the named level through NetworkHelper. FadeCamera is reached by message; CameraMapInit,
 * for example, sends it with MainMenu.
 */
using UnityEngine;
using System.Collections;

public class iTweenCameraFade: MonoBehaviour {
	
	public float FadeTime = 1.5f;
	public float delay = 0.1f;

    private HUDText hud;
    void Start()
    {
        var go = GameObject.Find("HUDTextGlobal");
        if (go != null)
        {
            hud = go.GetComponent<HUDText>();
        }
    }

 public void FadeCamera(string nextLevel) {
        // Relies on the HUDTextGlobal object found in Start.
        hud.Add(GuiStrings.GetRandomHint(), Color.white, 5);

		iTween.CameraFadeAdd();
        Hashtable ht = new Hashtable();
		ht.Add("amount", 1f);
		ht.Add("time", FadeTime);
		ht.Add("oncomplete", "FadeComplete");
        ht.Add("oncompleteparams", nextLevel);
		ht.Add("oncompletetarget", this.gameObject);
        // Lets the fade finish even when the time scale is 0, as in a paused game.
        ht.Add("ignoretimescale", true);
		
		iTween.CameraFadeTo(ht);
	}
	
	void FadeComplete(string levelName) {
		// An empty name fades out without loading anything.
		if (levelName != string.Empty)
			NetworkHelper.Instance.LoadNewLevel(levelName);
	}
}
