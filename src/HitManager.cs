using UnityEngine;
using System.Collections.Generic;
using InControl;

/// <summary>
/// Drives melee hits for one ostrich. IsMine tells the owning instance from its network copies, so
/// each hit is scored once and mirrored to the other clients.
/// </summary>
public class HitManager : Photon.MonoBehaviour {

	public bool IsMine {get;protected set;}

	public GameObject DeadTree;
	public GameObject DeadTree1;
	public AudioClip HitSound;
	public AudioClip HitSoundAmphora;
	public AudioClip HitSoundAmphora2;

	public GameObject BonusSphere;

	bool superHit;

	private GameManagerGlobal gameManager;
	GameObject originalPlayer;
	GameManager originalGameManager;
	ExploderObject exploder;

	GameObject PhotoPaper;
	GameObject EggUncommon;
	GameObject EggRare;
	GameObject Butterfly;
	GameObject Skin;
	SteamManager steamManager;
	public Material[] SkinMAterials;
	List<GameObject> hitObjects = new List<GameObject>();

	public void OnLevelWasLoaded() {
		// Levels below index 3 carry no ostrich to wire up, so nothing is looked up there.
		if(Application.loadedLevel < 3)
			return;
		// Lets only call ostrich change when:
		// 1) We are not using photon
		// 2) We are using photon and the hit manager belongs to us.
		// This will save bandwidth. Just because it is called by me we dont need
		// broadcast to all other clients
		// Its better to pass the information manually to the photon instance of this player
		// The only problem is that the reference will be null, in this case we will search it on
		// awake
		if (! PhotonNetwork.connected || photonView.isMine)
			ChangeOstrich ();
	}
	
	void Awake(){
		// Offline every instance counts as the owner, so the checks below behave the same in
		// single-player.
		IsMine = !PhotonNetwork.connected || photonView.isMine;
		steamManager = FindObjectOfType<SteamManager> ();
	}
	void Start(){
		// In the editor the level-load callback may never fire for the first scene, so the owner
		// wires its references here too.
		if (Application.isEditor && IsMine)
			ChangeOstrich ();
	}

	public void ChangeOstrich(){
		// Editor or
		// Instantiate by photon network
		if (IsMine) {
			if (transform.parent != null)
				gameManager = transform.parent.GetComponent<GameManagerGlobal> ();
			if (NetworkHelper.Instance.player2!=null)
				originalGameManager = NetworkHelper.Instance.player2.GetComponent<GameManager> ();
		} else {
			// This is not mine, instantiate by parent link
			originalPlayer = NetworkHelper.Instance.main_player;
			// Assumes main_player is set and has a parent with GameManagerGlobal; a copy created
			// before that throws here.
			gameManager = originalPlayer.transform.parent.GetComponent<GameManagerGlobal> ();
			originalGameManager = originalPlayer.GetComponent<GameManager> ();
		}
		// Needs an object tagged ExplosionObject in the scene, or the lookup returns null and the
		// next line throws.
		GameObject exploderGO = GameObject.FindGameObjectWithTag ("ExplosionObject");
		exploder = exploderGO.GetComponent<ExploderObject> ();
	}

	public void HitObject () {
		// ChangeOstrich has not run yet, so hits before wiring are dropped.
		if (gameManager == null)
			return;
		// The probe point sits 0.7 ahead of and 0.3 below the collider centre, roughly where the
		// beak lands.
		Vector3 centroGameObject = collider.bounds.center + gameObject.transform.forward*0.7f- gameObject.transform.up*0.3f;
		// Hit object will only be called for someone if the hit manager is mine.
		// If its not mine, we just ignore this command. This way reduces the bandwidth
		// required to ensure sinchronicity for this type of call
		if (PhotonNetwork.connected){
			// A connected copy that is not the owner sends nothing; only the owner broadcasts, and
			// the RPC runs on every client including itself.
			if (photonView.isMine){
				// When mine then we can do a rpc for all players
				photonView.RPC("HitObjectRemote",PhotonTargets.All,centroGameObject);
			}
		}else{
			// Can hit its object because we are in the editor
			HitObjectRemote(centroGameObject);
		}
	}

	/// <summary>
	/// This function called locally:
	/// Editor mode
	/// And when any hit manager at any instance has HitObject called
	/// </summary>
	[RPC]
	public void HitObjectRemote(Vector3 hitPoint){
		int steamMultiplier = 1;
		int playerLevel = steamManager.PlayerLevel;
		// Double points need both a level above 12 and the BRAWLER achievement; level 12 exactly
		// still gives x1.
		if (playerLevel > 12 && steamManager.IsAchieved (SteamManager.Achievement.BRAWLER)) {
			steamMultiplier = 2;
		}
		// Radius 0.33 around the hit point. One collider can be found several times per object,
		// which the list below guards against.
		Collider[] objectsFound = Physics.OverlapSphere (hitPoint, 0.33f);

		// Carries over between loop passes, so a tag with no branch reuses the previous object's
		// value.
		int hit = 1;

		hitObjects.Clear();
		bool isEnemy = false;
		foreach (Collider cc in objectsFound) {

			if (cc.gameObject.tag == "Untagged")
				continue;
			// This is just a collider hit manager
			// you cant hit yourself
			if (cc.gameObject.tag == "Player" && IsMine)
				continue;

			if (cc.gameObject.tag == "Player2" && !IsMine)
				continue;

			// An object with several colliders is handled once per hit.
			if (hitObjects.Contains(cc.gameObject))
				continue;
			// Ok we are hitting someone or something
			hitObjects.Add(cc.gameObject);
			bool vibrateController = false;

			AudioClip soundHit = HitSound;

			if (cc.gameObject.tag == "Amphora" ) {
				// Range with int bounds excludes the upper bound, so this yields 0 or 1 with equal
				// odds.
				int soundAmphora = UnityEngine.Random.Range (0, 2);
				// Choose randomly between those 
				if (soundAmphora == 1) {
					soundHit = HitSoundAmphora2;
				} else {
					soundHit = HitSoundAmphora;
				}
				hit = 10*steamMultiplier;
				vibrateController = true;
			} else if (cc.gameObject.tag == "Switch") {
				hit = 10*steamMultiplier;
				vibrateController = true;
				iTween.PunchRotation (gameObject, new Vector3 (20, 0, 0), 1);
			} else if (cc.gameObject.tag == "Fence") {	
				hit = (superHit ? 25 : 15)*steamMultiplier;
				vibrateController = true;
			} else if (cc.gameObject.tag == "Tree") {				
				// Disabling the collider and clearing the tag stops a fallen tree from being hit
				// again, since Untagged is skipped above.
				cc.enabled = false;
				cc.gameObject.tag = "Untagged";
				cc.gameObject.SendMessage("PlayCrack");

				// OnlyApplies When Photon network is connected:
				// Or if the client has these electronic joints as mine
				// Wether someone has one, it will do the hit, reducing errors
				if (!PhotonNetwork.connected || (photonView.isMine || cc.gameObject.hingeJoint != null)){
					cc.gameObject.rigidbody.isKinematic = false;
					float forceMul = 1f;
					// Hinged trees get double impulse to swing around the joint.
					if (cc.hingeJoint != null)
						forceMul = 2;

					Vector3 dirForce = gameObject.transform.forward * forceMul;
					// Pushing 3 units above the pivot tips the tree over instead of sliding it.
					cc.gameObject.rigidbody.AddForceAtPosition (dirForce, cc.transform.position + Vector3.up * 3,ForceMode.Impulse);
					// Trees score a flat 25 with no multiplier or super hit, and score directly as
					// well as through the message below.
					hit = 25;
					gameManager.SetScore (25, false, false);
					vibrateController = true;
				}else{
					// This means that we are not either not connected or the tree is not
					// Our (Did not find the electronic joint on the tree8
					vibrateController = false;
					// On other clients only the sound plays; vibrateController stays false, so no
					// score message is sent.
					gameObject.audio.PlayOneShot (soundHit);
				}
				
			} else if (cc.gameObject.tag == "Sign") {
				hit = (superHit ? 25 : 10)*steamMultiplier;
				vibrateController = true;
			} else if (cc.gameObject.tag == "Chest") {
				hit = (superHit ? 25 : 15)*steamMultiplier;
				vibrateController = true;
			} else if (cc.gameObject.tag == "Locker") {
				// Lockers and bridges react but award no points.
				hit = 0;
				vibrateController = true;
			}else if (cc.gameObject.tag == "Idol") {
				hit = (superHit ? 25 : 1)*steamMultiplier;
				vibrateController = true;
			}else if (cc.gameObject.tag == "Pumpkin") {
				// Only works when photon is connected and this hitmanager is bounded to the player
				if (!PhotonNetwork.connected || photonView.isMine) {
					cc.gameObject.SendMessage ("TakeControl", SendMessageOptions.DontRequireReceiver);
					hit = (superHit ? 25 : 1)*steamMultiplier;
					CreateBonus (1, cc.gameObject);
					// Example: super hit with BRAWLER gives (forward + up) * 0.5 * 2 * 2, twice
					// the base push per factor.
					Vector3 dirForce = (gameObject.transform.forward + Vector3.up) * 0.5f * steamMultiplier * (superHit ? 2 : 1);
					cc.rigidbody.AddForceAtPosition (dirForce, cc.bounds.center, ForceMode.Impulse);
					vibrateController = true;
				}else{
					vibrateController = false;
					gameObject.audio.PlayOneShot (soundHit);
				}
			}else if (cc.gameObject.tag == "Bridge") {

				Vector3 dirForce = gameObject.transform.forward * 0.7f * steamMultiplier * (superHit ? 2 : 1);
				cc.rigidbody.AddForceAtPosition (dirForce, cc.bounds.max, ForceMode.Impulse);
				hit = 0;
				vibrateController = true;
			}else if (cc.gameObject.tag == "Boombox") {
				hit = (superHit ? 25 : 10)*steamMultiplier;
				vibrateController = true;
				iTween.PunchRotation (gameObject, new Vector3 (20, 0, 0), 1);
			}else if (cc.gameObject.tag == "Enemy") {
				hit = (superHit ? 10 : 1)*steamMultiplier;
				vibrateController = true;
				// An enemy hit suppresses the explosion effect after the loop.
				isEnemy = true;

			}else if (PhotonNetwork.connected && cc.gameObject.tag == "Player2" && photonView.isMine) {
				// We are in photon network, and the one that hit is ours
				hit = (superHit ? 5 : 1)*steamMultiplier;
				vibrateController = false;
				// The Sound is always played, sense we are the one who hited
				gameObject.audio.PlayOneShot (soundHit);
				// If we hitted this object precisston directly, we dont require anything other
				// than this. Because when we hit us, the rpc gets routed
				// And the score of the opponent will be changed aswell
				HitAnotherPlayer (hit, cc.gameObject);
			}
			if (vibrateController) {
				gameObject.audio.PlayOneShot (soundHit);
				// Loser by default is 1000
				if (!IsMine)
					hit+=1000;
				cc.gameObject.SendMessage("HitObject", hit, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		if(!isEnemy)   {
			// Runs once per hit, not per object, and only if no enemy was among the targets.
			exploder.transform.position = hitPoint + Vector3.forward*0.3f;
			exploder.Explode();
			hitObjects.Clear();
		}
	}

	public void HitAnotherPlayer(int hit, GameObject player2){
		iTween.PunchRotation (player2, new Vector3 (20, 0, 0), 1);

		originalGameManager.FireFeathers();
		if (PhotonNetwork.connected) {
			// Goes to Others only; the hitter already played its own effects above.
			photonView.RPC("RemoveScore", PhotonTargets.Others, hit);
		}
		
		// We send the remove score, its retrieved by the proper player object
		// If networking functionality is not available then, this call doesnt reach the
		// opponent
		if (gameManager.score_opponent > 0)
		{
			CreateBonus(hit, player2);		
		}
	}

	private void CreateBonus(int hit, GameObject go) {
		Vector3 scaleVector = new Vector3(0.2f, 0.2f, 0.2f);
		
		// One sphere per point of damage, so a zero hit spawns none.
		for (int i = 0; i <  hit; i++) {				
			Transform bonus = PathologicalGames.PoolManager.Pools["FX"].Spawn(BonusSphere, go.transform.position + new Vector3(0, Random.Range(1.8f, 2f), 0), Quaternion.Euler(Random.Range(0f, 90f), Random.Range(0f, 90f), Random.Range(0f, 90f)));
			bonus.localScale = scaleVector;
			bonus.tag = "BonusSphere";				
			iTweenFollow follow = bonus.GetComponent<iTweenFollow>();
			follow.OneTarget = true;
			// Ignoring both colliders lets spheres leave the hitter and target instead of bouncing
			// off them.
			Physics.IgnoreCollision(gameObject.collider, bonus.collider);
			Physics.IgnoreCollision(go.collider, bonus.collider);
            
			// Random sign plus 250 to 400 magnitude scatters spheres sideways while 550 lifts them
			// up.
			int rotationOne = Random.Range(0, 2) == 0 ? -1 : 1;
			float forceOne = Random.Range(250f, 400f) * rotationOne;
			
			int rotationTwo = Random.Range(0, 2) == 0 ? -1 : 1;
			float forceTwo = Random.Range(250f, 400f) * rotationTwo;
			
			bonus.rigidbody.AddForce(new Vector3(forceOne, 550, forceTwo));
		}
	}
	
	public void SuperHit(bool activate) {
		superHit = activate;
	}

	[RPC]
	public void RemoveScore(int score) {
		// Play the sound, we got hit
		if (!IsMine) {
			gameObject.audio.PlayOneShot (HitSound);
			gameManager.RemoveScore (score);
			Vector3 backForce = originalPlayer.transform.position+
					gameObject.transform.forward*0.5f+originalPlayer.transform.up*0.5f;
			// The victim is knocked back only if nothing lies within 1 unit ahead, so it is not
			// pushed into walls.
			if (!Physics.Raycast (originalPlayer.collider.bounds.center, gameObject.transform.forward, 1f))
				originalPlayer.transform.position = backForce;
			iTween.PunchRotation (originalPlayer, new Vector3 (20, 0, 0), 1);
			originalGameManager.FireFeathers();
		}
	}

	[RPC]
	void DropFruit(int id, Vector3 pos){
		GameObject fruitMesh = null;

		// Ids outside 0 to 2 leave fruitMesh null and Instantiate fails.
		switch(id){
		case 0:
			fruitMesh = (GameObject) Resources.Load("Ananas", typeof(GameObject));
			break;
		case 1:
			fruitMesh = (GameObject)Resources.Load("banana", typeof(GameObject));
			break;
		case 2:
			fruitMesh = (GameObject) Resources.Load("papaya", typeof(GameObject));
			break;
		}
		Instantiate (fruitMesh, pos, Quaternion.identity);
	}
}
