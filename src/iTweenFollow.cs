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

		Transform target = FindTarget();
		if (target == null) return;

		Vector3 way = target.position - transform.position;
		float step = Speed * Time.deltaTime;
		transform.position = way.magnitude <= step ? target.position : transform.position + way.normalized * step;
	}

	// OneTarget follows only the local player; otherwise the nearer of both ostriches.
	Transform FindTarget() {
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (OneTarget) return player != null ? player.transform : null;

		GameObject partner = GameObject.FindGameObjectWithTag("Player2");
		if (player == null) return partner != null ? partner.transform : null;
		if (partner == null) return player.transform;
		float toPlayer = Vector3.Distance(player.transform.position, transform.position);
		float toPartner = Vector3.Distance(partner.transform.position, transform.position);
		return toPlayer <= toPartner ? player.transform : partner.transform;
	}
}
