/*
 * Moves a shark endlessly along an iTweenPath, restarting MoveForward each time the tween
 * completes. Offline, or on the master client, the tween runs locally. The master also broadcasts
 * the pose every 0.2 s through CheckSharkPosition. Other clients only lerp toward the received
 * pose in FixedUpdate, and they resume local tweening if the connection drops.
 */
using UnityEngine;

public class AiShark : Photon.MonoBehaviour
{
	public float RunAnimationSpeed = 0.6f;
	public float Speed = 5f;

	private Animation _animation;
	private Vector3[] path;
	public string PathName;

	private Vector3 multiplayerPosition;
	private Quaternion multiplayerRotation;
	private bool isNetworking;

	private void Awake()
	{
		iTweenPath tweenPath = GetComponent<iTweenPath>();
		path = tweenPath.nodesForward();
	}

	void Start()
	{
		_animation = GetComponent<Animation>();
		_animation["Animation"].speed = RunAnimationSpeed;

		// A missing photonView also counts as authority here, so the shark still moves on its own.
		if (!PhotonNetwork.connected || PhotonNetwork.isMasterClient || photonView == null)
		{
			MoveForward();
		}
		else
		{
			isNetworking = true;
			multiplayerPosition = transform.position;
			multiplayerRotation = transform.rotation;
		}

		if (PhotonNetwork.connected && PhotonNetwork.isMasterClient && photonView != null)
		{
			InvokeRepeating("CheckSharkPosition", 0.2f, 0.2f);
		}
	}

	void MoveForward()
	{
		iTween.MoveTo(gameObject, iTween.Hash("path", path, "speed", Speed,
			"easetype", iTween.EaseType.linear, "movetopath", true, "orienttopath", true, "looktime", 2.0f,
			"oncomplete", "MoveForward"));
	}

	private void FixedUpdate()
	{
		if (PhotonNetwork.connected)
		{
			// Multiplayer mode. Not Master? So interpolate enemy position
			if (!PhotonNetwork.isMasterClient)
			{
				transform.position = Vector3.Lerp(transform.position, multiplayerPosition, Time.deltaTime * 8.0f);
				transform.rotation = Quaternion.Lerp(transform.rotation, multiplayerRotation, Time.deltaTime * 8.0f);
			}
		}
		else if (isNetworking)
		{
			// was in mp, now leave
			isNetworking = false;
			MoveForward();
		}
	}

	[RPC]
	void ChangeEnemyPosition(Vector3 newPosition, Quaternion newRotation)
	{
		multiplayerPosition = newPosition;
		multiplayerRotation = newRotation;
		// Gaps over 10 units are snapped rather than lerped, so the follower does not slide
		// visibly across large distances.
		if (Vector3.Distance(multiplayerPosition, transform.position) > 10.0f)
		{
			transform.position = multiplayerPosition;
		}
	}

	void CheckSharkPosition()
	{
		if (!PhotonNetwork.connected)
			return;

		// The exact comparison sends an update on any change at all, at most five times a second.
		if (transform.position != multiplayerPosition || transform.rotation != multiplayerRotation)
		{
			multiplayerPosition = transform.position;
			multiplayerRotation = transform.rotation;
			photonView.RPC("ChangeEnemyPosition", PhotonTargets.Others, multiplayerPosition, multiplayerRotation);
		}
	}
}
