/*
 * Runs one ostrich, local or remote, through a level: each frame it checks the dirt and oxygen
 * timers, tests whether the ostrich is under water and places the water ripple, and trigger and
 * controller hits turn pickups, enemies and rams into score, items, achievement events and deaths
 * through gmGlobal. Awake calls AwakeInit, which fixes IsMine and disables hitManager.
 * AttachPlayer must then run for each level before the pickup code can use hud and gmGlobal. For
 * the local player, AttachPlayer reads saved appearance and broadcasts it through the
 * ChangeRemoteOstrich RPC, which also spawns companion chickens. timeDirty and timeOxygen are
 * expiry times, and any value at or below zero means the effect is off.
 */
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Every copy of an ostrich carries this component; each branch that only the owner may run, such
/// as scoring, HUD messages and saved preferences, is gated on IsMine.
/// </summary>
public class GameManager : Photon.MonoBehaviour
{	
	private SteamManager steamManager;
	
	private ParticleSystem ripple;
	private Vector3 ripplePos;
	
	private CharacterController charController;
	
	/// <summary>
	/// Static, so all ostriches share it: AttachPlayer sets it from the child count of "Rolls", and
	/// FoundRoll lowers it for whichever copy collects a roll.
	/// </summary>
	private static int rollsTotal;
	
	private GameObject Water;
	private GameObject firework;
	private GameObject activeSpawnPoint;
	
	private GameObject MagicChest;
	
	private HUDText hud;
	
	private int fishCatched;
	
	private GameObject item0Frame;
	private GameObject item0;
	
	/// <summary>
	/// Start at -10 so the first egg can never count as a chain, because Time.time minus -10 is
	/// always at least 10 seconds.
	/// </summary>
	private float timeSinceLastEgg = -10.0f;
	private float timeSinceDoubleEgg = -10.0f;
	
	/// <summary>
	/// Both hold Time.time deadlines; IsDirty and IsOxygen read any positive value as active, and
	/// -10 is the reset value.
	/// </summary>
	private float timeDirty = -10.0f;
	public float timeOxygen = -10.0f;
	
	private int dirtCount;
	
	public AudioClip HitSoundAmphora;
	public AudioClip HitSound;
	
	public GameObject DirtPrefab;
	public AudioClip DirtSound;
	
	private OstrichController oController;
	private HitManager hitManager;
	
	public GameObject BubblePrefab;
	private ParticleSystem FeatherFX;
	
	[HideInInspector]
	public AiChicken[] chickens = new AiChicken[5];
	
	public bool IsMine { get; protected set; }
	
	/// <summary>
	/// Spot of the last ram; another ram within 0.8 units of it is ignored, so resting against the
	/// same object does not hit it again.
	/// </summary>
	private Vector3 ramPosition = Vector3.zero;
	
	private GameManagerGlobal gmGlobal;
	private GameObject MainCameraObject;
	
	public Texture[] Skins;
	
	/// <summary>
	/// Total is counted once per level in AttachPlayer (local player only) and drives the "ALL
	/// Seashells" bonus.
	/// </summary>
	private int seaShellTotal;
	private int seaShellCurrent;
	
	/// <summary>
	/// Lets AwakeInit run once, whether Awake or other code calls it first.
	/// </summary>
	private bool isInitiated = false;
	
	public GameObject prize;
	
	/////////////////////////////////////////////////////////
	
	public GameObject companion;
	
	private Transform trans;
	private Transform wtrans;
	
	private void Awake()
    {	
		trans = transform;
		steamManager = FindObjectOfType<SteamManager>();
		if (!isInitiated) AwakeInit();
	}
    void OnLevelWasLoaded()
    {
	}
	public void AwakeInit()
	{	
		if (isInitiated)
			return;
		isInitiated = true;
		
		// True offline, or when this client owns the photonView; every later local or remote
		// branch reads this flag.
		IsMine = !PhotonNetwork.connected || photonView.isMine;
		
		oController = GetComponent<OstrichController>();
		charController = GetComponent<CharacterController>();
		
		hitManager = GetComponent<HitManager>();
		// Stays off until AttachPlayer enables it for the level.
		hitManager.enabled = false;
		
		if (!IsMine)
		{
			//Set player2 tags
			NetworkHelper.Instance.player2 = gameObject;
			// Remote copies are registered as player2 and renamed; the local copy instead keeps
			// oController off until AttachPlayer turns it on.
			gameObject.tag = "Player2";
			gameObject.name = "Ostrich2";
		}
		else
		{
			//Disable oController
			oController.enabled = false;
		}
		
		// Update plays, stops and moves this child every frame, so the prefab needs a "Ripple"
		// child.
		ripple = trans.FindChild("Ripple").GetComponent<ParticleSystem>();
		
		// The ostrich survives level loads, which is why AttachPlayer resets its per-level
		// counters and timers.
		DontDestroyOnLoad(gameObject);
	}
	
	public void AttachSounds()
	{
		StepSound[] stepSounds = gameObject.GetComponentsInChildren<StepSound>();
		// Hands oController to every StepSound under the ostrich.
		foreach (StepSound s in stepSounds)
		{
			s.AttachController(oController);
		}
	}
	
	/// <summary>
	/// Binds the ostrich to a level's GameManagerGlobal: resets timers and counters, looks up scene
	/// objects by name and picks the spawn point. Remote copies stop after ChangeOstrich; the local
	/// one also enables control, reads saved appearance, sends it to all clients and moves to the
	/// spawn.
	/// </summary>
	public void AttachPlayer(GameManagerGlobal globalManager)
	{	
		timeSinceLastEgg = -10.0f;
		timeSinceDoubleEgg = -10.0f;
		timeDirty = -10.0f;
		fishCatched = 0;
		dirtCount = 0;
		timeOxygen = -10.0f;
		
		if (IsMine)
		{
			// Clears any bubble or dirt still attached from the previous level.
			RemoveOxygen();
			RemoveDirt();
		}
		
		gmGlobal = globalManager;
		
		hud = GameObject.Find("HUDText").GetComponent<HUDText>();
		
		// Non-master clients prefer "SpawnPoint00M" and fall back to "SpawnPoint00" when the scene
		// lacks it.
		if (PhotonNetwork.connected && !PhotonNetwork.isMasterClient)
		{
			activeSpawnPoint = GameObject.Find("SpawnPoint00M");
			
			if (activeSpawnPoint == null)
				activeSpawnPoint = GameObject.Find("SpawnPoint00");
		}
		else
		{
			activeSpawnPoint = GameObject.Find("SpawnPoint00");
		}
		
		FeatherFX = gameObject.GetComponentInChildren<ParticleSystem>();
			
		MagicChest = GameObject.Find("MagicChest");
		
		Water = GameObject.Find("Water");
		if (Water != null) wtrans = Water.transform;
		
		GameObject rolls = GameObject.Find("Rolls");
		if (rolls != null)
		{
			// Each AttachPlayer call, remote copies included, overwrites the shared static count.
			rollsTotal = rolls.transform.childCount;
		}
		
		hitManager.enabled = true;
		
		// Saved volume, 0.5 when never set.
		float volume = PlayerPrefs.GetFloat("SetSound", 0.5f);
		gameObject.audio.volume = volume;
		
		// A remote copy gets no camera, chest, control or appearance broadcast; its looks arrive
		// from its owner's RPC.
		if (!IsMine)
		{	
			hitManager.ChangeOstrich();
			return;
		}
		
		
		MainCameraObject = GameObject.Find("MainCamera");
		
		if (MagicChest != null)
		{	
			// The chest stays hidden until FoundRoll brings rollsTotal to zero.
			MagicChest.SetActive(false);
		}
		
		//Enable oController
		oController.enabled = true;
		oController.AttachPlayerComponent(globalManager);
		
		item0Frame = GameObject.Find("ItemFrame");
		if (item0Frame != null) item0Frame.SetActive(false);
		
		int currentHat = PlayerPrefs.GetInt("KeyHatOn", 0);
		// A hat outside 0 to 99 and glasses outside 0 to 2 fall back to 0; the skin is not clamped
		// here, ChangeRemoteOstrich handles its ranges.
		if (currentHat > 99 || currentHat < 0) currentHat = 0;
		int currentGlasses = PlayerPrefs.GetInt("oGlasses", 0);
		if (currentGlasses > 2 || currentGlasses < 0) currentGlasses = 0;
		
		float width = PlayerPrefs.GetFloat("oWidth", 1.0f);
		float height = PlayerPrefs.GetFloat("oHeight", 1.0f);
		float tailScale = PlayerPrefs.GetFloat("oTail", 1.0f);
		int ostrichSkin = PlayerPrefs.GetInt("oSkin", 0);
		
		GameObject[] sshells = GameObject.FindGameObjectsWithTag("Shell");
		// Counted here so the Shell pickup can report "n of total".
		seaShellTotal = sshells.Length;
		seaShellCurrent = 0;
		
		if (PhotonNetwork.connected)
		{
			if (photonView.isMine)
			{
				// PhotonTargets.All includes the sender, so the local copy applies its own look
				// through the same RPC; offline it is called directly. The five m_comp values are
				// companion upgrades, negative meaning an empty slot.
				photonView.RPC("ChangeRemoteOstrich", PhotonTargets.All, currentHat, currentGlasses, ostrichSkin, width, height, tailScale,
				steamManager.m_comp[0],steamManager.m_comp[1],steamManager.m_comp[2],steamManager.m_comp[3],steamManager.m_comp[4]);
			}
		}
		else
		{
			ChangeRemoteOstrich(currentHat, currentGlasses, ostrichSkin, width, height, tailScale,
				steamManager.m_comp[0],steamManager.m_comp[1],steamManager.m_comp[2],steamManager.m_comp[3],steamManager.m_comp[4]);
		}
		// Placed last, after appearance and companions have been applied.
		trans.position = activeSpawnPoint.transform.position;
	}
	
	
	void Update()
	{	
		// An expired dirt timer is reset before RemoveDirt runs, so the branch fires only once.
		if (IsDirty && timeDirty <= Time.time)
		{
			timeDirty = -10.0f;
			RemoveDirt();
		}
		
		// When oxygen runs out, the bonus sound plays and the bubble is removed.
		if (IsOxygen && timeOxygen <= Time.time)
		{
			timeOxygen = -10.0f;
			gmGlobal.PlayBonus();
			RemoveOxygen();
		}
		
		// The top of the collider stands for the head height in the checks below.
		float hy = gameObject.collider.bounds.max.y;
		// Above height 70 any oxygen bubble is removed.
		if (hy > 70) RemoveOxygen();
		
		bool wIsClose = false;
		if (Water != null)
			wIsClose = Vector3.Distance(wtrans.position, trans.position) < wtrans.localScale.x;
		
		// Under water means the surface is above the collider top. The static isLifeRemoved flag
		// blocks further kills while a life is being taken.
		if (Water != null && wtrans.position.y > hy && wIsClose && !GameManagerGlobal.isLifeRemoved)
		{	
			if (!IsOxygen && IsMine)
			{
				KillMe(0);
			}
		}
		else
		{
			// Anywhere other than under water, the oxygen deadline is pushed to now plus 25, so
			// the 25-second countdown only runs while submerged. Example: surfacing at t=100 and
			// diving sets the deadline to 125; at 125 the bubble goes, and the next frame under
			// water calls KillMe(0).
			if (IsOxygen)
			timeOxygen = Time.time + 25.0f;
		}
		
		if (Water == null)
			return;
		
		if (wIsClose)
		{
			// Feet at or below the surface: the ripple plays while moving and stops when still;
			// every branch keeps it 0.01 above the water.
			if (trans.position.y <= wtrans.position.y)
			{
				if (!ripple.isPlaying && charController.velocity != Vector3.zero)
				{
					ripple.Play();
				}
				
				if (charController.velocity == Vector3.zero)
				{
					ripple.Stop();
				}
				
				ripplePos = ripple.transform.position;
				ripplePos.y = wtrans.position.y + 0.01f;
				ripple.transform.position = ripplePos;
				
			}else
			{
				ripplePos = ripple.transform.position;
				ripplePos.y = wtrans.position.y + 0.01f;
			  	ripple.transform.position = ripplePos;
			  	
				ripple.Stop();
			}
		}else
		{
		  	ripplePos = ripple.transform.position;
			ripplePos.y = wtrans.position.y + 0.01f;
			ripple.transform.position = ripplePos;
			
			ripple.Stop();
		}
	}
	
	
	/// <summary>
	/// Runs on every client's copy of the sending ostrich. It applies hat and glasses by message,
	/// scales the parent and tail, chooses the skin texture and resizes the controller; for the
	/// local player it also spawns companions.
	/// </summary>
	[RPC]
	void ChangeRemoteOstrich(int currentHat, int currentGlasses, int ostrichSkin, float width, float height, float tailScale, int comp1, int comp2, int comp3, int comp4, int comp5)
	{
		if (currentHat < 0) currentHat = 0;
		// SendMessage also reaches PutHatOn and PutGlassesOn in this class, which save the ids for
		// the local player.
		gameObject.SendMessage("PutHatOn", currentHat);
		
		if (currentGlasses < 0) currentGlasses = 0;
		gameObject.SendMessage("PutGlassesOn", currentGlasses);
		
		// The parent transform carries the body scale, so the ostrich must have a parent.
		GameObject ostrJont = trans.parent.gameObject;
		
		Vector3 ls = ostrJont.transform.localScale;
		
		// Depth follows width: a width above 0.9 gives depth 1, otherwise width/1.33, so 0.8 gives
		// about 0.60.
		ls.x = width;
		if (ls.x > 0.9f)
		{
			ls.z = 1.0f;
		}
		else
		{
			ls.z = ls.x / 1.33f;
		}
		
		ls.y = height;
		ostrJont.transform.localScale = ls;
		
		Transform tailmod = SearchHierarchyForBone(transform, "TailMod");
		// Only the tail's x and y are scaled; z stays 1.
		tailmod.localScale = new Vector3(tailScale, tailScale, 1.0f);
		
		Texture sskin = null;
		
		// A negative id picks the current subscribed item's texture when its index and texture are
		// valid, else defaultWorkshopTexture, else Skins[0]. Ids 0 to 10 index Skins; larger ids
		// use defaultWorkshopTexture, and a null result leaves the material unchanged.
		if (ostrichSkin < 0) //Workshop or Default
		{
			if (steamManager.UgcCurrentSkinIndex >= 0 &&
				steamManager.UgcCurrentSkinIndex < steamManager.ugcSubscribedItems.Length &&
			    steamManager.ugcSubscribedItems[steamManager.UgcCurrentSkinIndex] != null &&
			    steamManager.ugcSubscribedItems[steamManager.UgcCurrentSkinIndex].skinTexture != null)
			{
				sskin = steamManager.ugcSubscribedItems[steamManager.UgcCurrentSkinIndex].skinTexture;
			}
			else if (steamManager.defaultWorkshopTexture != null)
			{
				sskin = steamManager.defaultWorkshopTexture;
			}
			else
			{
				sskin = Skins[0];
			}
		}
		else if (ostrichSkin < 11 && ostrichSkin >= 0)
		{
			sskin = Skins[ostrichSkin];
		}
		else
		{
			sskin = steamManager.defaultWorkshopTexture;
		}
		
		if (sskin != null)
		{
			Transform obod = SearchHierarchyForBone(transform, "_duToonOstrich_25176");
				
			foreach (var mm in obod.renderer.materials)
			{ 
				// Only materials whose name contains "ToonOstrich" receive the skin.
				if (mm.name.Contains("ToonOstrich"))
				{
					mm.SetTexture("_MainTex", sskin);
				}
			}
		}
		
		charController.height = 1.4f;
		// Depth above 0.9 happens only when width is above 0.9; the radius then follows height, so
		// height 1.2 gives radius 0.6.
		if (ls.z > 0.9f)
			charController.radius = 0.5f * ls.y;
		
		// Companions spawn only for the local player and never on islands 11 or 13.
		if (IsMine && (gmGlobal.IslandId != 11) && (gmGlobal.IslandId != 13))
		{
		for (int i = 0; i < 5; i++)
		{
			int upgrade = -1;
			// Maps loop index i to comp1 through comp5, so slot i gets upgrade comp(i+1).
			switch(i)
			{
				case 0: upgrade = comp1; break;
				case 1: upgrade = comp2; break;
				case 2: upgrade = comp3; break;
				case 3: upgrade = comp4; break;
				case 4: upgrade = comp5; break;
			}
			
			
			// Each non-negative upgrade spawns a chicken 0.7 to 1.0 units ahead and 0.2 up; online
			// through PhotonNetwork.Instantiate so other clients get it too, offline from the "FX"
			// pool.
			if (upgrade >= 0)
			{
				Transform npackTrans = null;
				
				if (PhotonNetwork.connected)
				{
					npackTrans = (PhotonNetwork.Instantiate(companion.name, trans.position + trans.root.forward * Random.Range(0.7f, 1.0f) + Vector3.up * 0.2f,
				                                 Quaternion.identity, 0)).transform;
				}
				else
				{
					npackTrans = PoolManager.Pools["FX"].Spawn(companion, trans.position + trans.root.forward * Random.Range(0.7f, 1.0f) + Vector3.up * 0.2f,
				                                 Quaternion.identity);
				}
				
				AiChicken npackAi = npackTrans.GetComponent<AiChicken>();
				npackAi.isCompanion = true;
				npackAi.owner = trans;
				npackAi.compId = i;
				npackAi.CheckUpgradeSize(upgrade);
				
				
				// Recorded so DestroyCompanions can remove it later.
				chickens[i] = npackAi;
			}
		}
		}
		
	}
	
	
	
	/// <summary>
	/// Calls DestroyMe on every companion and clears its slot; a second call finds all slots empty
	/// and does nothing.
	/// </summary>
	public void DestroyCompanions()
	{
		for (int i = 0; i < 5; i++)
		{
			if (chickens[i] != null)
			{
				chickens[i].DestroyMe();
				chickens[i] = null;
			}
		}
	}
	
	/// <summary>
	/// For the local player: ignored while a life is already being removed; records the killer id;
	/// in the "Nest" level it only teleports to the spawn and returns, skipping the RPC. Otherwise
	/// it sets the flag, removes a life and blocks the ostrich. Ids used here: 0 for drowning, 1
	/// for enemies whose name contains "keleton", 3 for other enemies.
	/// </summary>
	public void KillMe(int enemyId)
	{	
		if (IsMine)
		{
		
		if (GameManagerGlobal.isLifeRemoved)
			return;
		
		GameManagerGlobal.KilledBy = enemyId;
		
		if (Application.loadedLevelName.Equals("Nest"))
		{
			trans.position = activeSpawnPoint.transform.position;
			return;
		}
		
		GameManagerGlobal.isLifeRemoved = true;
		
		
		gmGlobal.RemoveLifeRemote();
		SendMessage("HeadDownAndBlock");
		
		}
		

		
		if (PhotonNetwork.connected && photonView.isMine)
		{	
			// The owner tells the other clients, so their copy shows the loss.
			photonView.RPC("LifeRemovedMessage", PhotonTargets.Others, enemyId);
		}
	}
	
	
	/// <summary>
	/// Runs on the other clients and shows the owner's player name in red.
	/// </summary>
	[RPC] public void LifeRemovedMessage(int enemyId)
	{
		string who = string.Format("{0} lost a life!", photonView.owner.name);
		
		hud.Add(who, Color.red, 0f);
	}
	
	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// Terrain contact is skipped before any tag check.
		if (hit.collider is TerrainCollider)
			return;
		
		bool canHit = hit.gameObject.tag == "Amphora" ||
			hit.gameObject.tag == "Chest" || hit.gameObject.tag == "Boombox" ||
			hit.gameObject.tag == "Fence" || hit.gameObject.tag == "Sign";
		
		// Ramming needs perk 2, full speed and one of the five tags above.
		if (gmGlobal.ActivePerk == 2 && canHit && oController.IsFullSpeed)
		{
			float dist = Vector3.Distance(ramPosition, trans.position);
			if (dist < 0.8f)
				return;
			
			ramPosition = trans.position;
			AudioClip clip = hit.gameObject.tag == "Amphora" ? HitSoundAmphora : HitSound;
			
			gameObject.audio.PlayOneShot(clip);
			
			// Base damage is 10; a remote copy sends 1010.
			int damage = 10;
			if (!IsMine)
				damage += 1000;
			
			// Targets without a HitObject receiver are skipped silently; the ostrich then stops.
			hit.gameObject.SendMessage("HitObject", damage, SendMessageOptions.DontRequireReceiver);
			
			SendMessage("FullStop");
		}
	}
	
	/// <summary>
	/// Only id 0 is handled: an active carried item and its frame are hidden and true is returned;
	/// any other case returns false.
	/// </summary>
	public bool UseObject(int id, string name)
	{
		switch(id)
		{
		case 0:
			if (item0 != null && item0.activeSelf)
			{
				item0.SetActive(false);
				item0Frame.SetActive(false);
				return true;
			}
			break;
		}
		
		return false;
	}
	
	/// <summary>
	/// Sorts triggers by tag. Scores, HUD text and achievements mostly apply only to IsMine, while
	/// hiding picked objects applies to every copy, so all clients show the same world.
	/// </summary>
	void OnTriggerEnter(Collider cc)
	{
		if (cc.gameObject.tag == "Egg")
		{
			
			// Egg chains: an egg at t=10 sets the last-egg time; one at t=11 (under 1.4 s) gives
			// Double and marks t=11; one at t=12 (under 3 s after the double) gives Triple and
			// clears the mark. The last-egg time refreshes only after a 3-second gap.
			if (IsMine && Time.time - timeSinceDoubleEgg < 3.0f)
			{
				hud.Add("Bonus! \"Triple Egg Chain!\"", Color.yellow, 0f);
				gmGlobal.SetScore(450, true);

				gmGlobal.DoReportEvent(SteamManager.Achievement.EGG_CHAIN);
				
				timeSinceDoubleEgg = -10.0f;
				
			}else if (IsMine && Time.time - timeSinceLastEgg < 1.4f)
			{
				hud.Add("Bonus! \"Double Egg!\"", Color.yellow, 0f);
				gmGlobal.SetScore(150, true);
				
				timeSinceDoubleEgg = Time.time;
				
				gmGlobal.DoReportEvent(SteamManager.Achievement.LICENSE_TO_EGG);
				
			}else if (Time.time - timeSinceLastEgg > 3.0f)
			{
				timeSinceLastEgg = Time.time;
			}
			
			gmGlobal.PlayEgg();
			
			// Base score 250; green gives 400, and purple adds the current score, doubling it.
			int sc = 250;
			bool extra = false;
			
			if (cc.gameObject.name.Contains("EggYellow"))
			{
				// Glowing and Giant eggs become the carried item: the collider goes off, and the
				// local copy moves the egg into item0Frame on layer 9 at scale 45, turned 45,45;
				// remote copies just hide it.
				iTween.Pause(cc.gameObject);
				hud.Add("You found [00FF00]Glowing Egg[-]!\nBring it to Broken Portal!", Color.yellow, 3.0f);
				sc = 250;
				cc.collider.enabled = false;
				
				if(IsMine)
				{
					cc.gameObject.layer = 9;
					cc.transform.position = Vector3.zero;
					// item0Frame is looked up only in the local AttachPlayer and must exist here.
					cc.transform.parent = item0Frame.transform;
				
					cc.transform.localPosition = Vector3.zero;
					cc.transform.localScale = new Vector3(45, 45, 45);
				
					Quaternion desiredRotation = Quaternion.identity;
					desiredRotation.eulerAngles = new Vector3(45,45,0);
					cc.transform.rotation = Quaternion.identity;
					cc.transform.localRotation = desiredRotation;
				
					item0 = cc.gameObject;
					if (item0Frame != null) item0Frame.SetActive(true);
				}else
				{
					cc.gameObject.SetActive(false);
				}
				
			}else if (cc.gameObject.name.Contains("EggGiant"))
			{
				hud.Add("You found [00FF00]Giant Egg[-]!\nBring it to the Great Ostrich statue!", Color.yellow, 3.0f);
				sc = 250;
				cc.collider.enabled = false;
				
				if(IsMine)
				{
					cc.gameObject.layer = 9;
					cc.transform.position = Vector3.zero;
					cc.transform.parent = item0Frame.transform;
				
					cc.transform.localPosition = Vector3.zero;
					cc.transform.localScale = new Vector3(45, 45, 45);
				
					Quaternion desiredRotation = Quaternion.identity;
					desiredRotation.eulerAngles = new Vector3(45,45,0);
					cc.transform.rotation = Quaternion.identity;
					cc.transform.localRotation = desiredRotation;
				
					item0 = cc.gameObject;
					if (item0Frame != null) item0Frame.SetActive(true);
				}else
				{
					cc.gameObject.SetActive(false);
				}
				
			}else
			{
				// Any other egg simply disappears.
				cc.gameObject.SetActive(false);
			}
			
			// Tested after the block above, so any egg name can also earn the green or purple
			// score.
			if (cc.gameObject.name.Contains("EggGreen"))
			{
				hud.Add("You found [00FF00]Uncommon Egg[-]!", Color.yellow, 1.0f);
				sc = 400;
				extra = true;
				
			}else if (cc.gameObject.name.Contains("EggPurple"))
			{
				hud.Add("You found [00FF00]Rare Egg[-]! Current Score Doubled!", Color.yellow, 3.0f);
				sc = gmGlobal.score;
				extra = true;
				
				if (IsMine)
					gmGlobal.DoReportEvent(SteamManager.Achievement.RARE_EGG);
			}else
			{
				extra = false;
			}
			
			if (IsMine)
				gmGlobal.SetScore(sc, extra);
			
			// Called on every copy, not only the local one.
			gmGlobal.FoundEgg();
		}
		
		else if (cc.gameObject.tag.Contains("BonusSphere"))
		{
			// The sphere's x scale sets the points: above 0.59 gives 50, above 0.49 gives 25,
			// above 0.39 gives 10, above 0.29 gives 5, otherwise 1; a 0.45 sphere gives 10.
			int sc2 = 1;
			float sphereSize = cc.gameObject.transform.localScale.x;
			if (sphereSize > 0.59f)
			{
				sc2 = 50;
			}else if (sphereSize > 0.49f)
			{
				sc2 = 25;
			}else if (sphereSize > 0.39f)
			{
				sc2 = 10;
			}else if (sphereSize > 0.29f)
			{
				sc2 = 5;
			}
			
			if (IsMine)
			{
				// The extra flag is true only when the tag is exactly "BonusSphere".
				gmGlobal.SetScore(sc2, cc.gameObject.tag == "BonusSphere");
			}
			else if (PhotonNetwork.connected)
			{
				// A remote copy forwards the points to the other clients through the
				// SetScoreRemote RPC.
				photonView.RPC("SetScoreRemote", PhotonTargets.Others, sc2, cc.gameObject.tag == "BonusSphere");
			}
			
			gmGlobal.PlayBonus();
			
			// Returned to the "FX" pool, so spheres must come from it.
			PoolManager.Pools["FX"].Despawn(cc.transform);
		}
		
		else if (cc.tag == "EggSpecial")
		{
			// Only the owner handles special eggs; every copy hides them.
			if (IsMine)
			{
				gmGlobal.PlayEgg();
				
				int eggScore = 400;
				if (cc.gameObject.name.Contains("EggPurple"))
				{
					hud.Add("You found [00FF00]Rare Egg[-]! Current Score Doubled!", Color.yellow, 3.0f);
					eggScore = gmGlobal.score;
				
					gmGlobal.DoReportEvent(SteamManager.Achievement.RARE_EGG);
				}
				else if (cc.gameObject.name.Contains("EggYellowComp"))
				{
					eggScore = 10;
					// Takes the first slot whose m_comp value is negative and sets its upgrade to
					// 0; with no free slot, the egg just scores 10.
					int compIndex = -1;
					for (int i = 0; i < 5; i++)
					{
						if (steamManager.m_comp[i] < 0)
						{
							compIndex = i;
							break;
						}
					}
					
					if (compIndex >= 0)
					{
						steamManager.m_comp[compIndex] = 0;
						// On island 13 only the message is shown; elsewhere the chicken spawns as
						// in ChangeRemoteOstrich.
						if (gmGlobal.IslandId == 13)
						{
							hud.Add("You found [FFFF00]Golden Chicken Egg[-]. Hatch it for a Pet Companion!", Color.magenta, 5.0f);
						}
						else
						{
							Transform npackTrans = null;
				
							if (PhotonNetwork.connected)
							{
								npackTrans = (PhotonNetwork.Instantiate(companion.name, trans.position + trans.root.forward * Random.Range(0.7f, 1.0f) + Vector3.up * 0.2f,
				                                           Quaternion.identity, 0)).transform;
							}
							else
							{
								npackTrans = PoolManager.Pools["FX"].Spawn(companion, trans.position + trans.root.forward * Random.Range(0.7f, 1.0f) + Vector3.up * 0.2f,
				                                           Quaternion.identity);
							}
						
							AiChicken npackAi = npackTrans.GetComponent<AiChicken>();
							npackAi.isCompanion = true;
							npackAi.owner = trans;
							npackAi.compId = compIndex;
							chickens[compIndex] = npackAi;
						
							npackAi.CheckUpgradeSize(steamManager.m_comp[compIndex]);
							
							hud.Add("You got new [FFFF00]Pet Companion[-]!", Color.magenta, 5.0f);
							
							// Filling slot 2 or higher, the third or later companion, reports
							// FULL_PRIDE.
							if (compIndex > 1)
							{	
								gmGlobal.DoReportEvent(SteamManager.Achievement.FULL_PRIDE);
							}
						}
					}
				}
				
				gmGlobal.SetScore(eggScore, true);
			}
			cc.gameObject.SetActive(false);
		}
		else if (cc.gameObject.tag == "Roll")
		{	
			gmGlobal.PlayEgg();
			
			cc.gameObject.SetActive(false);
			if (IsMine)
				gmGlobal.SetScore(50);
			// Runs on every copy, so the shared rollsTotal drops for each client's copy that
			// touches the roll.
			FoundRoll();
		
		}else if (cc.gameObject.tag == "Fruit")
		{	
			cc.gameObject.SetActive(false);
			if (IsMine)
			{
				gmGlobal.PlayEgg();
				gmGlobal.SetScore(10, true);
			}
		
		}else if (cc.gameObject.tag == "Bug")
		{	
			cc.gameObject.SetActive(false);
			if (IsMine)
			{
				gmGlobal.PlayEgg();
				gmGlobal.SetScore(25, true);
			}
		
		}else if (cc.gameObject.tag == "PhotoPaper")
		{
			cc.gameObject.SetActive(false);
			if (IsMine)
			{
				gmGlobal.PlayEgg();
				
				int max = 5;
				
				// Integer Random.Range excludes its upper bound, so this yields 1 to 4 cartridges.
				int ph = UnityEngine.Random.Range(1, max);
				gmGlobal.UpdatePhotoCounter(ph);
				
				hud.Add("You found [00FF00]Photo Cartridge[-] x" + ph, Color.yellow, 1.0f);
			}
		}
		else if (cc.gameObject.tag == "Bonus250")
		{
			cc.gameObject.SetActive(false);
			if (IsMine)
			{	
				gmGlobal.PlayEgg();
				gmGlobal.SetScore(150);
				
				// Static counter shared by all ostriches.
				GameManagerGlobal.butterfly++;
				gmGlobal.DoReportEvent(SteamManager.Achievement.ENTOMOLOGIST);
			}
		}
		else if (cc.gameObject.tag == "Fish")
		{	
			cc.gameObject.SetActive(false);
			if (IsMine)
			{	
				gmGlobal.PlayEgg();
				// Reset in AttachPlayer, so it counts per level; island 6 reports every fish,
				// island 2 only the third.
				fishCatched++;
				
				gmGlobal.SetScore(100);
				
				if (gmGlobal.IslandId == 6)
				{
					gmGlobal.DoReportEvent(SteamManager.Achievement.MUDFISH);
				}
				else if (gmGlobal.IslandId == 2 && fishCatched == 3)
				{
					gmGlobal.DoReportEvent(SteamManager.Achievement.FISHER);
				}
			}
		}
		else if (cc.gameObject.tag == "Shell")
		{
			cc.gameObject.SetActive(false);
			if (IsMine)
			{	
				gmGlobal.PlayEgg();
				gmGlobal.SetScore(100);
				
			seaShellCurrent++;
			
			string smsg;
			// With 4 shells, the fourth shows the ALL message and adds 250 more points.
			if(seaShellCurrent == seaShellTotal)
			{
				smsg = string.Format("You found [00FF00]ALL[-] Seashells! +250 points.");
				gmGlobal.SetScore(250);
			}else
			{
				smsg = string.Format("You found Seashell! [[00FF00]{0}[-] of [00FF00]{1}[-]]", seaShellCurrent, seaShellTotal);
			}
			
			hud.Add(smsg, Color.yellow, 2.0f);
			}
		}else if (cc.gameObject.tag == "MagicRoll")
		{
			
				gmGlobal.PlayEgg();
			cc.gameObject.SetActive(false);
			
			if (IsMine)
			{
			gmGlobal.DoReportEvent(SteamManager.Achievement.TREASURE_ISLAND);
			
			gmGlobal.SetScore(1500);
			
			// On island 2 with no eggs found this adds a 500 bonus; otherwise, once eggs were
			// found, it calls DoLostProgress(500).
			if (gmGlobal.IslandId == 2 && gmGlobal.eggsFound == 0)
			{
				hud.Add("Bonus! \"No Time for Eggs\"", Color.yellow, 0f);
				gmGlobal.SetScore(500, true);
			}else if (gmGlobal.eggsFound > 0)
			{
				gmGlobal.DoLostProgress(500);
			}
			}
			
		}else if (cc.gameObject.tag == "SpawnPoint")
		{	
			// A new checkpoint deactivates the old one and becomes the respawn point; touching the
			// active one again changes nothing.
			if (activeSpawnPoint != null && activeSpawnPoint != cc.gameObject)
			{
				activeSpawnPoint.SetActive(false);
				
				activeSpawnPoint = cc.gameObject;
			}
		}
		else if (cc.gameObject.tag == "Finish")
		{	
			// Other clients are told first; then only the owner pauses and ends the level.
			if (PhotonNetwork.connected && photonView.isMine)
			{
				photonView.RPC("FinishMsgRemote", PhotonTargets.Others);
			}
			
			if (IsMine)
			{
				cc.gameObject.SetActive(false);
				SendMessage("PauseGame");
				
				// Island 11 starts the grand finale; the achievement depends on difficulty, the
				// finish count rises only on the first finish, and a start time above 300 adds
				// another event.
				if (gmGlobal.IslandId == 11)
				{	
					GameManagerGlobal.IsGrandFinale = true;
				
					MusicManager.Instance.TurnAdditionalMusic(true);
					
					if (steamManager.Difficulty > 0)
					{
						gmGlobal.DoReportEvent(SteamManager.Achievement.ESCAPE_MASTER);
					}
					else
					{
						gmGlobal.DoReportEvent(SteamManager.Achievement.GRAND_FINALE);
					}
				
					steamManager.UnlockPhotoFilter(3);
				
					if (steamManager.m_is_finished == 0)
					{
						steamManager.m_is_finished = 1;
						steamManager.m_games_completed ++;
					}
				
					if (LabelTime.startTime > 300.0f)
					{
						gmGlobal.DoReportEvent(SteamManager.Achievement.SERIOUS_INTENTIONS);
					}
				
					MainCameraObject.SendMessage("GrandFinale");
					
					gmGlobal.HideGui();
					
				}else
				{
					// Any other island ends the game and removes companions.
					gmGlobal.GameOver();
					DestroyCompanions();
				}
			}
		}
		else if (cc.gameObject.tag == "Enemy")
		{	
			float dist = Vector3.Distance(cc.transform.position, trans.position);
			// Only counts when the enemy's origin is within 4 units, not on any overlap of the
			// trigger.
			if (dist < 4.0f)
			{
				if (cc.gameObject.name.Contains("keleton"))
				{
					KillMe(1);
				}
				else
				{
					KillMe(3);
				}
			}
			
		}else if (cc.gameObject.tag == "Dirt")
		{
			// The first dirt contact attaches "RoadDirt" clones to both toes, limits speed and
			// plays a sound; the local player also counts it, and the fifth counts reports DIRTY.
			if (!IsDirty)
			{
				Transform ft = SearchHierarchyForBone(trans, "rToe");
				GameObject clone = (GameObject)Instantiate(DirtPrefab, ft.position, ft.rotation);
				clone.name = "RoadDirt";
				clone.transform.parent = ft;
				
				Transform ft1 = SearchHierarchyForBone(trans, "lToe");
				GameObject clone1 = (GameObject)Instantiate(DirtPrefab, ft1.position, ft1.rotation);
				clone1.name = "RoadDirt";
				clone1.transform.parent = ft1;
				
				SendMessage("RestrictSpeed", true);
				
				gameObject.audio.PlayOneShot(DirtSound);
				if (IsMine)
				{
					hud.Add("Your feet are shackled", Color.yellow, 3.0f);
	
					dirtCount ++;
					
					if (dirtCount == 5)
					{
						gmGlobal.DoReportEvent(SteamManager.Achievement.DIRTY);
					}
				}

				
			}
			
			// While inside, the deadline is pushed 300 s ahead; OnTriggerExit shortens it to 10 s,
			// so dirt drops off 10 s after leaving.
			timeDirty = Time.time + 300.0f;
			
		}else if (cc.gameObject.tag == "AirSource")
		{
			// Only one bubble is attached, but each touch refreshes the 25-second deadline.
			if (!IsOxygen)
			{
				Transform hd = SearchHierarchyForBone(trans, "head");
				GameObject cloneb = (GameObject)Instantiate(BubblePrefab, hd.position, hd.rotation);
				cloneb.name = "OxygenBubble";
				cloneb.transform.parent = hd;
			}
			
			timeOxygen = Time.time + 25.0f;
		}
	}
	
	void OnTriggerExit(Collider cc)
	{
		if (cc.gameObject.tag == "Dirt")
		{
			timeDirty = Time.time + 10.0f;
		}
	}
	
	public bool IsOxygen
	{
		get { return timeOxygen > 0.0f; }
	}
	
	/// <summary>
	/// Adds points sent by a remote copy, for example from a bonus sphere.
	/// </summary>
	[RPC] public void SetScoreRemote(int score, bool extra)
	{
		gmGlobal.SetScore(score, extra);
	}
	
	[RPC] public void FinishMsgRemote()
	{
		// Marks the finish so a later disconnect is not shown, then names the finisher in green.
		NetworkHelper.Instance.hideDisconnected = true;
		string who = string.Format("{0} finished!", photonView.owner.name);
		hud.Add(who, Color.green, 3.0f);
	}
	
	public bool IsDirty
	{
		get { return timeDirty > 0.0f; }
	}
	
	public void RemoveDirt()
	{	
		Transform ft = SearchHierarchyForBone(trans, "rToe");
		// Returns early when the right toe has no "RoadDirt" child; only then are both clones
		// removed and speed freed.
		if (ft.childCount == 0) return;
		
		Transform dd = ft.FindChild("RoadDirt");
		
		if (dd == null)
			return;
		
		Destroy(dd.gameObject);
		
		Transform ft2 = SearchHierarchyForBone(trans, "lToe");
		dd = ft2.FindChild("RoadDirt");
		Destroy(dd.gameObject);
		
		SendMessage("RestrictSpeed", false);
	}
	
	/// <summary>
	/// Removes the head bubble and resets the timer; with no bubble, timeOxygen is left as it is.
	/// </summary>
	public void RemoveOxygen()
	{
		Transform hd = SearchHierarchyForBone(trans, "head");
		Transform dd = hd.FindChild("OxygenBubble");
		
		if (dd == null)
			return;
		
		Destroy(dd.gameObject);
		
		timeOxygen = -10.0f;
	}
	
	/// <summary>
	/// Depth-first search that matches by substring and tests the node before its children, so
	/// "Toe" returns whichever of rToe or lToe comes first; returns null when nothing matches.
	/// </summary>
	public Transform SearchHierarchyForBone(Transform current, string name)
	{
		// check if the current bone is the bone we're looking for, if so return it
        if (current.name.Contains(name))
        {
		   	return current;
        }
        // if not, search each of the current bone's children.
        for (int i = 0; i < current.childCount; ++i)
        {
		   	Transform found = SearchHierarchyForBone(current.GetChild(i), name);
		   	if (found != null)
		   	{
				return found;
		   	}
        }
		// bone not found
		return null;
		
	}
	
	void FoundRoll()
	{
		// With 3 rolls, the first pickup says "Collect 2 more"; reaching 0 shows the Magic Chest.
		rollsTotal--;
		
		if (rollsTotal > 0)
		{
			hud.Add(string.Format("You found a [00FF00]piece of Treasure Map[-]\nCollect {0} more to reveal a treasure!", rollsTotal), Color.yellow, 5.0f);
		}else
		{
			hud.Add("Magic Chest appeared on the Island!", Color.yellow, 5.0f);
         	if (MagicChest != null)
				MagicChest.SetActive(true);
		}
	}
	
	/// <summary>
	/// Back to the active checkpoint with dirt and oxygen cleared; speed is freed directly, because
	/// RemoveDirt frees it only when dirt was found.
	/// </summary>
	public void ReSpawn()
	{	
		if (ripple != null)
			ripple.Stop();
		
		trans.position = activeSpawnPoint.transform.position;
		
		RemoveDirt();
		RemoveOxygen();
		oController.RestrictSpeed(false);
	}
	
	public void FireFeathers()
	{
		// Integer range, so 10 to 19 feathers.
		FeatherFX.Emit(Random.Range(10, 20));
	}
	
	public GameObject ActiveSpawnPoint
	{
		get
		{
			return activeSpawnPoint;
		}
	}
	
	/// <summary>
	/// Receives the SendMessage calls from ChangeRemoteOstrich; these save hat and glasses choices
	/// only for the local player.
	/// </summary>
	private void PutHatOn(int hatId)
	{	
		if (IsMine)
			PlayerPrefs.SetInt("KeyHatOn", hatId);
	}
	
	
	private void PutCurrentHatOff()
	{
		if (IsMine)
			PlayerPrefs.SetInt("KeyHatOn", 0);
	}
	
	private void PutGlassesOn(int gId)
	{
		if (IsMine)
			PlayerPrefs.SetInt("oGlasses", gId);
	}
	
	private void PutCurrentGlassesOff()
	{
		if (IsMine)
			PlayerPrefs.SetInt("oGlasses", 0);
	}
	
	/// <summary>
	/// Ids 0 to 98 index Skins; anything else uses defaultWorkshopTexture. The id is saved for the
	/// local player.
	/// </summary>
	private void SkinAdd(int skinId)
	{
		Transform obod = SearchHierarchyForBone(transform, "_duToonOstrich_25176");
		
		Texture sskin = steamManager.defaultWorkshopTexture;
		
		if (skinId < 99 && skinId >= 0)
		{
			sskin = Skins[skinId];
		}
		
		foreach (var m in obod.renderer.materials)
			{ 
				if (m.name.Contains("ToonOstrich"))
				{
					m.SetTexture("_MainTex", sskin);
				}
			}
		
		
		if (IsMine)
			PlayerPrefs.SetInt("oSkin", skinId);
	}
	
	public void CreatePack()
	{
	}
	
	
	/// <summary>
	/// Forwards added points with progress flag false; SetScoreRemoteProg passes true.
	/// </summary>
	[RPC] public void SetScoreRemote(int addscore)
	{
		gmGlobal.SetScoreRemotely(addscore, false);
	}
	
	[RPC] public void SetScoreRemoteProg(int addscore)
	{
		gmGlobal.SetScoreRemotely(addscore, true);
	}
	
	/// <summary>
	/// Forwards straight to gmGlobal.DropYEgg.
	/// </summary>
	[RPC] public void DropYEgg(int index, int eggIndex)
	{
		gmGlobal.DropYEgg(index, eggIndex);
		
	}
	
	
	[RPC] private void DropBugs(int num, Vector3 pos)
	{
		string bugname = "Bug";
		// Counts above 100 spawn the "BugAway" prefab instead; 103 spawns 3 of them.
		if (num > 100)
		{
			num -= 100;
			bugname = "BugAway";
		}
		
		GameObject res=(GameObject)Resources.Load(bugname, typeof(GameObject));
		for (int i = 0; i < num; i++)
		{
			GameObject egg = (GameObject)Instantiate(res, pos, Quaternion.identity);
		}
	}
	
	
	
	[RPC] private void DropEgg(int id, Vector3 pos)
	{
		GameObject res = null;
		
		// Id 1 gives EggPurple, 3 ChickenRing, 2 PhotoPaper with the prefab's rotation, and any
		// other id EggGreen.
		if (id == 1)
		{
			res=(GameObject)Resources.Load("EggPurple", typeof(GameObject));
		}
		else if (id == 2)
		{
			res=(GameObject)Resources.Load("PhotoPaper", typeof(GameObject));
			Instantiate(res, pos, res.transform.rotation);
			return;
		}
		else if (id == 3)
		{
			res=(GameObject)Resources.Load("ChickenRing", typeof(GameObject));
		}
		else
		{
			res=(GameObject)Resources.Load("EggGreen", typeof(GameObject));
		}
	
		GameObject egg = (GameObject)Instantiate(res, pos, Quaternion.identity);
	}
}
