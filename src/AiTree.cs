/*
 * Handles a breakable palm tree. A hit records the time, breaks the hinge five seconds later, may
 * drop fruit, and advances one of two hit-counting games kept in the static currentHit. For four
 * seconds after a hit, a collider whose root name contains keleton is blown up through the shared
 * ExploderObject on every client. In multiplayer, the hitting client streams the tree's local pose
 * through ChangeTreePosition, and others lerp toward it while kinematic. Sand and water sounds and
 * a ripple follow the sphere collider.
 */
using UnityEngine;

public class AiTree : Photon.MonoBehaviour
{
	public bool CrackOnStart;
	public AudioClip CrackSound;
	public AudioClip FallSandSound;
	public AudioClip FallWaterSound;
	public AudioClip SkeleSound;

	public int palmId;
	public int palmMax;

	private HUDText hud;
	private Vector3 multiplayerPosition;
	private Quaternion multiplayerRotation;
	private Vector3 previousPosition;
	private Quaternion previousRotation;
	private int changesTry;
	private GameManagerGlobal gameManager;
	private static int skelDestroyed;

	private float hitTime = -100;
	private GameObject Water;
	private bool underwaterPlayed;
	private SphereCollider scollider;

	/// <summary>
	/// This counter is shared by all trees and reset on each level load. The value 999 marks the
	/// ordered palm game as failed.
	/// </summary>
	private static int currentHit = 0;
	void OnLevelWasLoaded()
	{
		currentHit = 0;
	}

	private void Awake()
	{
		GameObject go = GameObject.Find("OstrichModel");
		if (go != null)
		{
			this.gameManager = go.GetComponent<GameManagerGlobal>();
			this.hud = GameObject.Find("HUDText").GetComponent<HUDText>();
		}

		if (CrackOnStart)
		{
			audio.PlayOneShot(CrackSound);
		}

		// Both the last sent pose and the target pose start at the spawn pose, so nothing is sent
		// or applied until the tree moves.
		this.previousPosition = transform.localPosition;
		this.previousRotation = transform.localRotation;
		this.multiplayerPosition = transform.localPosition;
		this.multiplayerRotation = transform.localRotation;

		Water = GameObject.Find("Water");
		scollider = GetComponent<SphereCollider>();
		Transform rippleChild = gameObject.transform.FindChild("Ripple");
		if (rippleChild != null)
			ripple = rippleChild.GetComponent<ParticleSystem>();

		// search for explosion object
		GameObject expl = GameObject.FindGameObjectWithTag("ExplosionObject");
		if (expl != null)
		{
			exploder = expl.GetComponent<ExploderObject>();
		}
	}

	void PlayCrack()
	{
		audio.PlayOneShot(CrackSound);
	}

	public void OnTriggerEnter(Collider cc)
	{
		// check for skeletone
		if (hitTime + 4.0f > Time.time && cc.transform.root.name.Contains("keleton"))
		{
			// The skeleton check fires only within four seconds of this tree's last hit. In
			// multiplayer, DestroyTarget goes to all clients including this one, so the explosion
			// runs once everywhere.
			if (PhotonNetwork.connected)
			{
				photonView.RPC("DestroyTarget", PhotonTargets.All, cc.transform.root.position);
			}
			else
			{
				DestroyTarget(cc.transform.root.position);
			}

			// skelDestroyed is static and not reset by OnLevelWasLoaded, so it counts kills from
			// all trees. The achievement is reported on the fifth kill and on each later one.
			skelDestroyed++;
			if (skelDestroyed > 4)
			{
				gameManager.DoReportEvent(SteamManager.Achievement.RAPSODY);
			}
		}

		// Trees without a rigidbody stop here and make no contact sounds.
		if (rigidbody == null)
			return;

		// sounds
		if (Time.timeSinceLevelLoad <= 1 ||
			gameObject.rigidbody.velocity == Vector3.zero ||
			!audio.enabled)
			return;

		// Clearing FallSandSound after playing it means each tree plays the sand sound at most
		// once.
		if (cc is TerrainCollider && FallSandSound != null)
		{
			audio.PlayOneShot(FallSandSound);
			FallSandSound = null;
		}
	}

	[RPC]
	void DestroyTarget(Vector3 pos)
	{
		// With no exploder in the scene, a kill has no effect and gives no score.
		if (exploder != null)
		{
			exploder.transform.position = pos + Vector3.up;
			exploder.Explode();
			gameManager.SetScore(250, true);

			if (SkeleSound != null)
				audio.PlayOneShot(SkeleSound, 5);
		}
	}

	void HingeOut()
	{
		if (gameObject.hingeJoint != null)
		{
			// A near-zero break force lets the joint snap under almost any load.
			gameObject.hingeJoint.breakForce = 0.01f;
		}
	}

	private void HitObject(int hit)
	{
		hitTime = Time.time;
		Invoke("HingeOut", 5.0f);

		// palm game
		if (palmMax > 0)
		{
			// Trees with palmMax set form an ordered sequence, and each hit must come from the
			// next palmId. For example, with palmMax 3, hits on ids 1, 2, 3 award 150 points and
			// the achievement. Hitting ids 1 then 3 sets currentHit to 999 and reports lost
			// progress once.
			if (currentHit + 1 == palmId)
			{
				currentHit++;
				if (currentHit == palmMax)
				{
					if (hud != null)
					{
						hud.Add("Bonus! \"Count on tree\"", Color.green, 3.0f);
					}
					gameManager.DoReportEvent(SteamManager.Achievement.COUNT_TREE);
					gameManager.SetScore(150);
				}
			}
			else if (currentHit != 999)
			{
				currentHit = 999;
				gameManager.DoLostProgress(150);
			}
		}
		// game: Palm Down!
		else if (gameManager.IslandId == 6)
		{
			// On island 6, trees without palmMax share the same static counter, and the fiftieth
			// hit reports the achievement.
			currentHit++;
			if (currentHit == 50)
			{
				gameManager.DoReportEvent(SteamManager.Achievement.PALM_DOWN);
			}					
		}

		// friut
		int rnd = UnityEngine.Random.Range(0, 9);
		// Range(0, 9) returns 0 to 8, so rnd is 0 or 1 in two cases out of nine. Only the Ananas
		// and banana cases of DropFruit are reachable from here.
		if (rnd < 2)
		{
			Vector3 pos = gameObject.transform.position + Vector3.up * 3.0f;

			if (PhotonNetwork.connected)
			{
			    // Check not hit (there is no HingeJoint initially 'cos we need to drop down)
				if (gameObject.hingeJoint == null)
				{
					// Only a client whose tree has no hinge joint broadcasts the drop, and the RPC
					// then spawns the fruit on every client.
					photonView.RPC("DropFruit", PhotonTargets.All, rnd, pos);
				}
			}
			else
			{
				DropFruit(rnd, pos);
			}
		}

		if (PhotonNetwork.connected && gameObject.hingeJoint == null)
		{
			// In multiplayer, a tree without a hinge joint starts reporting its local pose every
			// 0.1 s.
			InvokeRepeating("CheckPosition", 0.1f, 0.1f);
		}
	}

	void CheckPosition()
	{
		// Stops once more than 70 unchanged polls have passed in a row (about 7 s), or when
		// offline. Any change resets the counter and sends the new local pose.
		if (!PhotonNetwork.connected || changesTry > 70)
		{
			CancelInvoke("CheckPosition");
			return;
		}

		if (this.previousPosition != transform.localPosition ||
			this.previousRotation != transform.localRotation)
		{
			this.changesTry = 0;
			this.previousPosition = transform.localPosition;
			this.previousRotation = transform.localRotation;
			photonView.RPC("ChangeTreePosition", PhotonTargets.Others, this.previousPosition, this.previousRotation);
		}
		else
		{
			this.changesTry++;
		}
	}

	private void Update()
	{
		// Followers apply the received pose only while their rigidbody is kinematic, so it never
		// competes with local physics.
		if (otherInControl && rigidbody.isKinematic)
		{
			if (multiplayerPosition != transform.localPosition)
			{
				transform.localPosition = Vector3.Lerp(transform.localPosition, multiplayerPosition, Time.deltaTime * 8.0f);
			}

			if (multiplayerRotation != transform.localRotation)
			{
				transform.localRotation = Quaternion.Lerp(transform.localRotation, multiplayerRotation, Time.deltaTime * 8.0f);
			}
		}
		
		// water
		if (Water != null && FallWaterSound != null && scollider != null)
		{
			// The sphere collider's centre, not the pivot, decides whether the tree is under
			// water.
			if (Water.transform.position.y > scollider.bounds.center.y)
			{
				if (!underwaterPlayed)
				{
					underwaterPlayed = true;
					audio.PlayOneShot(FallWaterSound);
				}

				if (ripple != null)
				{
					// The ripple plays while the tree moves in the water and stops once its
					// velocity is exactly zero. It tracks the collider centre, placed 0.01 above
					// the water plane.
					if (!ripple.isPlaying && rigidbody.velocity != Vector3.zero)
					{
						ripple.Play();
					}

					if (rigidbody.velocity == Vector3.zero)
					{
						ripple.Stop();
					}

					ripplePos = scollider.bounds.center;
					ripplePos.y = Water.transform.position.y + 0.01f;
					ripple.transform.position = ripplePos;
				}
			}
		}
	}

	[RPC]
	void DropFruit(int id, Vector3 pos)
	{
		GameObject fruit = null;
		// Maps the id to a prefab name loaded from Resources.
		switch (id)
		{
			case 0: fruit = Resources.Load("Ananas", typeof(GameObject)) as GameObject; break;
			case 1: fruit = Resources.Load("banana", typeof(GameObject)) as GameObject; break;
			case 2: fruit = Resources.Load("papaya", typeof(GameObject)) as GameObject; break;
		}

		Instantiate(fruit, pos, Quaternion.identity);
	}

	[RPC]
	void ChangeTreePosition(Vector3 newPosition, Quaternion newRotation)
	{
		// Any received pose puts this client into follow mode; nothing in this class clears it
		// again.
		otherInControl = true;
		multiplayerPosition = newPosition;
		multiplayerRotation = newRotation;
	}

	private bool otherInControl;
	private ParticleSystem ripple;
	private Vector3 ripplePos;
	private ExploderObject exploder;
}
