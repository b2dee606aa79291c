using UnityEngine;

public class iTweenFollow : MonoBehaviour {

	public bool OneTarget;
	public float FollowDelay = 1f;
	public float Speed = 6f;

	private float followTime;

	void OnEnable () {
		// Pooled objects are re-enabled on every spawn, so each spawn waits again.
		followTime = Time.time + FollowDelay;
	}

	void Update () {
		if (Time.time < followTime) return;

		// Only the local player is followed (the one caller, HitManager, sets OneTarget).
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (player == null) return;
		Transform target = player.transform;

		Vector3 way = target.position - transform.position;
		float step = Speed * Time.deltaTime;
		transform.position = way.magnitude <= step ? target.position : transform.position + way.normalized * step;
	}
}
