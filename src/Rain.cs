/*
 * Each physics step, moves this object to the main player's horizontal position at the water's
 * height; if Awake found no player, it stays put.
 */
using UnityEngine;

public class Rain : MonoBehaviour {
	
	public GameObject Water;
	
	private GameObject Player;
	private Transform ptrans;
	private Transform wtrans;
	private Transform trans;
	
	void Awake() {
		Player = NetworkHelper.Instance.main_player;
		if (Player != null) {
			ptrans = Player.transform;
		}
		wtrans = Water.transform;
		trans = gameObject.transform;
	}
	
	void FixedUpdate() {
		if(ptrans == null) {
			return;
		}
		
		Vector3 pos = ptrans.position;
		pos.y = wtrans.position.y;
		
		trans.position = pos;
	}
}
