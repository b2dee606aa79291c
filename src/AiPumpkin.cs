/*
 * Drives a networked physics ball. At wake-up it picks one of two visual shapes, and it awards a
 * one-time goal bonus when it enters a trigger tagged Gate. It also plays sand and water sounds
 * and shows a surface ripple. In multiplayer, the client whose HitObject fires runs CheckPosition,
 * which sends the pose to other clients through ChangeBallPosition. Those clients set
 * otherInControl, and Update lerps them toward the last received pose. Together, kickedSelf and
 * otherInControl decide which side sends and which side follows.
 */
using UnityEngine;
using System.Collections;

public class AiPumpkin : Photon.MonoBehaviour
{
	private HUDText hud;
	private GameManagerGlobal gameManager;
	private bool bonusRewarded;	
	private Vector3 multiplayerPosition;
	private Quaternion multiplayerRotation;
	private int changesTry;
	
	public bool UsualItem;
	public bool isSimple;
	public AudioClip FallSandSound;
	public AudioClip FallWaterSound;
	private float timeStarted;
	private GameObject Water;
	private bool underwaterPlayed;

	private void Awake()
	{
		if (!isSimple)
		{
			// Unless UsualItem or isSimple is set, the choice follows the local clock. Inside a
			// fixed month-and-day window Shape0 stays visible. Outside it, Shape1 stays visible
			// and the object is renamed.
			if (UsualItem || (System.DateTime.Now.Month == 10 && System.DateTime.Now.Day > 9) ||
				(System.DateTime.Now.Month == 11 && System.DateTime.Now.Day < 11))
			{
				gameObject.transform.FindChild("Shape1").renderer.enabled = false;
			}
			else
			{
				gameObject.transform.FindChild("Shape0").renderer.enabled = false;
				gameObject.name = "Papaya";
			}
		}

		// hud and gameManager are set only when an object named OstrichModel exists, and the Gate
		// bonus in OnTriggerEnter relies on both.
		GameObject go = GameObject.Find("OstrichModel");
		if (go != null)
		{
			gameManager = go.GetComponent<GameManagerGlobal>();
			hud = GameObject.Find("HUDText").GetComponent<HUDText>();
		}

		// Seeding the network pose with the spawn pose means CheckPosition sends nothing until the
		// ball actually moves or turns.
		multiplayerPosition = transform.position;
		multiplayerRotation = transform.rotation;
		timeStarted = Time.time;

		Water = GameObject.Find("Water");
		ripple = gameObject.transform.FindChild("Ripple").GetComponent<ParticleSystem>();
	}

	void OnTriggerEnter(Collider cc)
	{
		// bonusRewarded limits the +100 goal bonus to once per ball instance.
		if (!bonusRewarded && cc.tag == "Gate")
		{
			bonusRewarded = true;
			hud.Add("Gooooaaaal! +100 points!", Color.yellow, 3.0f);
			gameManager.SetScore(100, true);
			gameManager.DoReportEvent(SteamManager.Achievement.GOAL);
		}

		// sounds
		if (Time.time - timeStarted <= 1.0f ||
			gameObject.rigidbody.velocity == Vector3.zero ||
			!audio.enabled)
			return;

		// This is reached only when the ball has existed for over a second since Awake, is moving,
		// and has audio enabled. Only terrain contacts make a sound.
		if (cc is TerrainCollider && FallSandSound != null)
		{
			audio.PlayOneShot(FallSandSound);
		}
	}

	private void HitObject(int hit)
	{
		// kickedSelf stops a second CheckPosition coroutine from starting while one is still
		// running.
		if (PhotonNetwork.connected && !kickedSelf)
		{
			StartCoroutine("CheckPosition");
		}
	}

	void TakeControl()
	{
		// This clears local follow mode and tells every other client to follow this one instead.
		otherInControl = false;
		if (PhotonNetwork.connected)
		{
			photonView.RPC("TakeControlRemote", PhotonTargets.Others);
		}
	}

	[RPC]
	void TakeControlRemote()
	{
		otherInControl = true;
	}

	private bool otherInControl = false;
	private bool kickedSelf = false;

	/// <summary>
	/// Polls every 0.1 s. A move beyond 0.3 units or a turn beyond the 9 tolerance resends the pose
	/// and resets changesTry. After 70 unchanged polls in a row (about 7 s), or once another client
	/// takes over, the loop ends and clears kickedSelf.
	/// </summary>
	IEnumerator CheckPosition()
	{
		kickedSelf = true;
		changesTry = 0;

		while (PhotonNetwork.connected && !otherInControl && changesTry < 70)
		{
			if (Vector3.Distance(multiplayerPosition, transform.position) > 0.3f
				|| !transform.rotation.AlmostEquals(multiplayerRotation, 9f))
			{
				changesTry = 0;
				multiplayerPosition = transform.position;
				multiplayerRotation = transform.rotation;
				photonView.RPC("ChangeBallPosition", PhotonTargets.Others, multiplayerPosition, multiplayerRotation);
			}
			else
			{
				changesTry++;
			}

			yield return new WaitForSeconds(0.1f);
		}

		kickedSelf = false;
	}

	private void Update()
	{
		// Only the follower interpolates; while this client is sending, its own physics drives the
		// transform. With deltaTime*8 at 60 fps, each frame closes about 13% of the remaining gap.
		if (otherInControl && !kickedSelf)
		{
			if (Vector3.Distance(multiplayerPosition, transform.position) > 0.3f)
			{
				transform.position = Vector3.Lerp(transform.position, multiplayerPosition, Time.deltaTime * 8.0f);
			}

			if (!transform.rotation.AlmostEquals(multiplayerRotation, 9f))
			{
				transform.rotation = Quaternion.Lerp(transform.rotation, multiplayerRotation, Time.deltaTime * 8.0f);
			}
		}

		// water
		if (Water != null && FallWaterSound != null)
		{
			// underwaterPlayed latches, so the splash plays once per dive and rearms on surfacing.
			if (Water.transform.position.y > transform.position.y)
			{
				if (!underwaterPlayed)
				{
					underwaterPlayed = true;
					audio.PlayOneShot(FallWaterSound);

					// The ripple starts only if it isn't already playing and the ball is moving.
					// StopRipple ends it one second later.
					if (!ripple.isPlaying && rigidbody.velocity != Vector3.zero)
					{
						ripplePos = ripple.transform.position;
						ripple.Play();
						Invoke("StopRipple", 1);
					}
				}

				// While under water, the ripple is held 0.01 above the water plane, at the x and z
				// captured when it started.
				ripplePos.y = Water.transform.position.y + 0.01f;
				ripple.transform.position = ripplePos;
			}
			else
			{
				underwaterPlayed = false;
			}
		}
	}

	void StopRipple()
	{
		ripple.Stop();
	}

	[RPC]
	void ChangeBallPosition(Vector3 newPosition, Quaternion newRotation)
	{
		// Receiving a pose makes this client a follower. Clearing kickedSelf lets Update start
		// interpolating, and any running CheckPosition loop exits on its next poll because
		// otherInControl is now set.
		otherInControl = true;
		kickedSelf = false;
		multiplayerPosition = newPosition;
		multiplayerRotation = newRotation;
	}

	private ParticleSystem ripple;
	private Vector3 ripplePos;
}
