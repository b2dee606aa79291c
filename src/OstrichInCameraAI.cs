/*
 * Rewinds the idle animation when this object rises above 7.2 after having dropped below 7. The
 * gap between the two heights stops it rewinding over and over while it hovers near one level.
 */
using UnityEngine;

public class OstrichInCameraAI : MonoBehaviour {

    private Animation anim;
    bool rewind = false;
    
    void Awake()
    {
	anim = GetComponent<Animation>();
    }
    
    // Update is called once per frame
    void Update () {
	if (transform.position.y < 7)
	    rewind = true;
	else {
	    if (rewind)
		if (transform.position.y > 7.2)  {
		    anim.Rewind("idle");
		    rewind = false;
		}
	}
    }
}
