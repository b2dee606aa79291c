/*
 * At start, fades the scene in from a full overlay over one second, then destroys the overlay that
 * iTween created.
 */
using UnityEngine;
using System.Collections;

public class iTweenCameraFadeIn: MonoBehaviour {
    Hashtable ht;
    GameObject background;
	// Use this for initialization
	void Awake () {
	    ht = new Hashtable();
		    
		    ht.Add("amount", 1f);
		    ht.Add("time", 1f);
			ht.Add("oncomplete", "FadeInComplete");
            ht.Add("oncompletetarget", this.gameObject);

		// The overlay is created in Awake so it already covers the view before Start begins the
		// fade.
		background = iTween.CameraFadeAdd();
	}

    void Start()
    {
        iTween.CameraFadeFrom(ht);
    }

    void FadeInComplete()
    {
        GameObject.Destroy(background);
    }
}
