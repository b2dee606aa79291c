/*
 * Patrols an enemy back and forth along an iTweenPath. At each end it pauses StopDelay seconds on
 * an idle clip, then switches to a run clip as the next leg starts. Only the child model at
 * enemyCurrentIndex in transEnemies stays active, and that index also selects the clip names.
 * Offline or master clients drive the tween, and the master sends pose and animation state every
 * 0.2 s. Followers lerp the pose and replay state changes in LateUpdate.
 */
using UnityEngine;

public class AiSkeleton : Photon.MonoBehaviour
{
	public enum CharacterState
	{
		Idle = 0,
		Walking = 1,
		Trotting = 2,
		Running = 3,
		Jumping = 4,
		Kicking = 5
	}

	public Transform[] transEnemies;
	public int enemyCurrentIndex;
	
	public float RunAnimationSpeed = 0.6f;
	public float StopDelay = 3f;
	public float Speed = 5f;
	
	private Animation _animation;
	private Transform trans;
	private Vector3[] path;
	private Vector3[] pathReverted;
	public string PathName;
	public bool NoEasy;
	private CharacterState _characterState;
	
	private string runClipName = "run";
	private string idleClipName = "idle";

	private void Awake()
	{
		trans = transform;
		
		iTweenPath tweenPath = GetComponent<iTweenPath>();
		path = tweenPath.nodesForward();
		pathReverted = tweenPath.nodesReverted();
		
		// Every model except the one at enemyCurrentIndex is deactivated. The index must be valid
		// for transEnemies, because Start reads its Animation.
		for (int i = 0; i < transEnemies.Length; i++)
		{
			if (i != enemyCurrentIndex) transEnemies[i].gameObject.SetActive(false);
		}

		// Index 0 keeps the default run and idle clip names.
		if (enemyCurrentIndex == 1)
		{
			idleClipName = "idle2";
			runClipName = "move2";
		}
		else if (enemyCurrentIndex == 2)
		{
			idleClipName = "fly";
			runClipName = "fly";
		}
	}
	
	void Start()
	{
		steamManager = GameObject.FindObjectOfType(typeof(SteamManager)) as SteamManager;
		// With NoEasy set, the enemy is deactivated on difficulty 0.
		if (NoEasy && steamManager.Difficulty == 0)
		{
			gameObject.SetActive(false);
		}
		
		_animation = transEnemies[enemyCurrentIndex].GetComponent<Animation>();
		_animation[runClipName].speed = RunAnimationSpeed;
		
		if (!PhotonNetwork.connected || PhotonNetwork.isMasterClient)
		{
			MoveForward();
		}
		else
		{
			isNetworking = true;
			multiplayerPosition = trans.position;
			multiplayerRotation = trans.rotation;
		}

		if (PhotonNetwork.connected && PhotonNetwork.isMasterClient)
		{
			InvokeRepeating("CheckPosition", 0.2f, 0.2f);
		}
	}

	private void LateUpdate()
	{
		if (PhotonNetwork.connected)
		{
			// Multiplayer mode. Not Master? So interpolate enemy position
			if (!PhotonNetwork.isMasterClient)
			{
				// The clip is retriggered only when the received state differs from the local one,
				// so CrossFade is not restarted every frame. Any state other than Idle plays the
				// run clip.
				if (multiplayerState != _characterState)
				{
					if (multiplayerState == CharacterState.Idle)
					{
						IdleAnimate();
					}
					else
					{
						MoveAnimate();
					}
				}

				trans.position = Vector3.Lerp(trans.position, multiplayerPosition, Time.deltaTime * 8.0f);
				trans.rotation = Quaternion.Lerp(trans.rotation, multiplayerRotation, Time.deltaTime * 8.0f);
			}
		}
		else if (isNetworking)
		{
			// was in mp, now leave
			isNetworking = false;
			MoveForward();
		}
	}

	/// <summary>
	/// MoveForward and MoveBack call each other through oncomplete, forming an endless loop. Each
	/// shows idle during the delay, and onstart switches to the run clip when the tween begins.
	/// </summary>
	void MoveForward()
	{
		IdleAnimate();
		iTween.MoveTo(gameObject, iTween.Hash("path", path, "speed", Speed, "easetype", iTween.EaseType.linear,
														"movetopath", true, "delay", StopDelay, "orienttopath", true, "looktime", 1.0f,
														"oncomplete", "MoveBack", "onstart", "MoveAnimate"));
	}

	void MoveBack()
	{
		IdleAnimate();
		iTween.MoveTo(gameObject, iTween.Hash("path", pathReverted, "speed", Speed, "easetype", iTween.EaseType.linear,
			"movetopath", true, "delay", StopDelay, "orienttopath", true, "looktime", 1.0f,
			"oncomplete", "MoveForward", "onstart", "MoveAnimate"));
	}	
	
	private void MoveAnimate()
	{
		_characterState = CharacterState.Running;
		_animation.CrossFade(runClipName);
	}	

	private void IdleAnimate()
	{
		_characterState = CharacterState.Idle;
		_animation.CrossFade(idleClipName);
	}	

	private void HitObject(int hit)
	{
		// The hit reaction only punches the rotation for one second; the patrol carries on.
		iTween.PunchRotation(gameObject, new Vector3(20f, 0, 0), 1);
	}

	private Vector3 multiplayerPosition;
	private Quaternion multiplayerRotation;
	private CharacterState multiplayerState;

	[RPC]
	void ChangeEnemyPosition(Vector3 newPosition, Quaternion newRotation, int state)
	{
		// The state arrives as an int and is cast back. Any value other than Idle ends up on the
		// run clip in LateUpdate.
		multiplayerState = (CharacterState)state;
		multiplayerPosition = newPosition;
		multiplayerRotation = newRotation;
		if (Vector3.Distance(multiplayerPosition, trans.position) > 10.0f)
		{
			trans.position = multiplayerPosition;
		}
	}

	private bool isNetworking;
	private SteamManager steamManager;
	
	void CheckPosition()
	{
		if (!PhotonNetwork.connected)
			return;
		
		// State travels only with pose updates, so a state change while the transform is unchanged
		// is not sent.
		if (trans.position != multiplayerPosition || trans.rotation != multiplayerRotation)
		{
			multiplayerPosition = trans.position;
			multiplayerRotation = trans.rotation;
			photonView.RPC("ChangeEnemyPosition", PhotonTargets.Others, multiplayerPosition, multiplayerRotation, (int)_characterState);
		}
	}
}
