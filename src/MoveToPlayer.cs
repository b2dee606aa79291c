/*
 * Follows the main player's x, z and rotation while keeping its own height; once Time.time reaches
 * 1 both interpolation factors clamp to 1, so it snaps straight to the player each frame.
 */
using UnityEngine;

public class MoveToPlayer : MonoBehaviour {

	GameObject player;

	void Start () {
		player = NetworkHelper.Instance.main_player;
	}
	
	void Update () {
		Vector3 newPos = player.transform.position;
		newPos.y = this.transform.position.y;
		this.transform.position = Vector3.Lerp(this.transform.position, newPos, Mathf.SmoothStep(0f, 1f, Time.time));
		this.transform.rotation = Quaternion.Slerp (this.transform.rotation, player.transform.rotation, Time.time);
	}
}
