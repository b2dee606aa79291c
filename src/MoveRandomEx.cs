/*
 * Starts an endless linear ping-pong move on the axis named by axys, by a random -1.5 to 1.5 units
 * at speed 0.25 to 1 after a 1 to 3 second delay, and pauses it while a Player-tagged collider is
 * inside the trigger.
 */
using UnityEngine;

public class MoveRandomEx : MonoBehaviour {
	
	private iTweenEvent curr;
	public string axys = "y";
	
	void Start() {

		float delay = Random.Range (1f, 3f);
		float rand = Random.Range(-1.5f, 1.5f);
		float speed = Random.Range(0.25f, 1.0f);

		iTween.MoveBy(this.gameObject, iTween.Hash(
			axys, rand,
			"speed", speed,
			"delay", delay,
			"looptype", iTween.LoopType.pingPong,
			"easetype", iTween.EaseType.linear
		));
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
