/*
 * Gives the object's iTweenEvent a random 1 to 3 second delay and pauses its tweens while a
 * Player-tagged collider is inside its trigger.
 */
using UnityEngine;

public class MoveRandom : MonoBehaviour {

	private iTweenEvent tweenEvent;

	void Start() {
		tweenEvent = (iTweenEvent)GetComponent(typeof(iTweenEvent));
		tweenEvent.delay = Random.Range (1f, 3f);
	}
	
	void OnTriggerEnter(Collider cc){
		if (cc.gameObject.tag == "Player")
		{
			iTween.Pause(this.gameObject);
		}
	}

	void OnTriggerExit(Collider cc){
		if (cc.gameObject.tag == "Player")
		{
			iTween.Resume(this.gameObject);
		}
	}


}
