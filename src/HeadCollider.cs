/*
 * Handles triggers touching the head: objects tagged Some are hidden and add 50 points through the
 * GameManagerGlobal on OstrichModel, and other contacts are logged by name.
 */
using UnityEngine;

public class HeadCollider : MonoBehaviour {
	private GameObject player; 
	private GameManagerGlobal gameManager;
	
	void Awake() {
		var ostrichModel = GameObject.Find("OstrichModel");
		gameManager = ostrichModel.GetComponent(typeof(GameManagerGlobal)) as GameManagerGlobal;
	}
	
	void Update() {
	
	}
	
	void OnTriggerEnter(Collider cc) {
		if (cc.gameObject.tag != "Hint" && !(cc is TerrainCollider)) {
			print(cc.gameObject.name);
		}
		
		if (cc.gameObject.tag == "Some") {
			gameManager.PlayEgg();
			cc.gameObject.SetActive(false);
			gameManager.SetScore(50, false, false);
		}
	}
	
	void OnCollisionEnter(Collision col) {
		print(col.gameObject.name);
	}
}
