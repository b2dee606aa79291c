/*
 * Runs the game's two-player co-op over Photon and also the single-player start, from one helper
 * object that persists across scenes. Connect starts the connection, and Photon callbacks then
 * advance Stage: 1 while connecting, 2 while joining a room filtered by level and password, 3 once
 * in a room, 4 when an opponent is found and the local player is spawned, and 5 once position sync
 * runs. Stage falls back to 0 when idle or after a failure. StartMultiplayer polls until player2
 * is assigned through its public setter. StopMultiPlayer undoes the session after any kind of
 * disconnect.
 */
using System.Collections;
using ExitGames.Client.Photon;
using Steamworks;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class NetworkHelper : Photon.MonoBehaviour
{
    private const int port = 25015;
	public GameObject playerPrefab;
    public GameObject playerPrefab2;
	
    private Vector3 lastPlayerPosition;
	private Quaternion lastPlayerRotation;

    private SteamManager steamManager;
    public bool hideDisconnected;
    /// <summary>
    /// The local difficulty saved by Connect. It is compared with the room's "dif" value to decide
    /// whether a temporary difficulty is set on join and cleared to -1 when the session stops.
    /// </summary>
    private int difficultyOriginal;
    private string RoomPassword = string.Empty;
    private int _stage;
    /// <summary>
    /// When true, every Stage change is broadcast as "connection_stage" with the new value.
    /// </summary>
    public bool BroadcastStageInfo;
    public int LevelId = -1;
	
    /// <summary>
    /// Cached helper, filled on the first GetInstance call.
    /// </summary>
    protected static NetworkHelper instance = null;
    private HUDText hudGlobal;

    public static NetworkHelper Instance
    {
        get
        {
            return GetInstance();
        }
    }

	public GameObject main_player {
		get;
		protected set;
	}
	
	public GameObject player2 {
		get;
		set;
	}

	public string OpponentName {
		get;
		protected set;
	}

    public string ErrorMsg
    {
        get;
        protected set;
    }

    public static bool IsPlayerReady;

    public int difficulty
    {
        get;
        protected set;
    }

    public bool IsBonusActive
    {
        get;
        protected set;
    }

    public int Stage
    {
        get
        {
            return _stage;
        }
        protected set
        {   
            _stage = value;
            if (BroadcastStageInfo) {
                Messenger<int>.Broadcast("connection_stage", _stage);
            }
        }
    }

    /// <summary>
    /// Runs after each scene load. steamManager is assigned only here, so a level must have loaded
    /// before Connect or StopMultiPlayer use it. hudGlobal is left as it was when the scene has no
    /// HUDTextGlobal object.
    /// </summary>
    public void OnLevelWasLoaded()
    {
        steamManager = FindObjectOfType<SteamManager>();

        var gHUD = GameObject.Find("HUDTextGlobal");
        if (gHUD != null)
        {
            hudGlobal = gHUD.GetComponent<HUDText>();
        }
    }

    public void LoadNewLevel(string levelName)
    {
        // An empty level name is ignored.
        if (levelName == string.Empty) return;

        if (levelName == Application.loadedLevelName && main_player != null)
        {
            // Reloading the same scene moves the current player far above the level first, so it
            // is out of the way during the delay. After a co-op Disconnect there is none to move.
            main_player.transform.position = new Vector3(0f, 1000f, 0f);
        }

        // WaitForSeconds in DelayedLoad uses scaled time, so a paused time scale of 0 would stall
        // the load forever.
        Time.timeScale = 1f;
        StartCoroutine(DelayedLoad(levelName));
    }

    private IEnumerator DelayedLoad(string levelName)
    {
        yield return new WaitForSeconds(1.5f);
        // While connected, Photon's loader is used. Otherwise the scene loads through Unity
        // directly.
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.LoadLevel(levelName);
        }
        else
        {
            Application.LoadLevel(levelName);
        }
    }

    /// <summary>
    /// On the first call, this loads the "MainHelper" prefab from Resources, takes its
    /// NetworkHelper and keeps the copy across scene loads. Every later call returns that same
    /// object.
    /// </summary>
    public static NetworkHelper GetInstance()
    {
        if (instance != null) return instance;

        GameObject prefab = Resources.Load("MainHelper", typeof(GameObject)) as GameObject;
        GameObject copy = Instantiate(prefab) as GameObject;
        instance = copy.GetComponent<NetworkHelper>();
        DontDestroyOnLoad(copy);
        
        instance.ErrorMsg = string.Empty;
        instance.OpponentName = string.Empty;

        return instance;
    }

	/// <summary>
	/// Deactivates both player objects rather than destroying them. The finally blocks clear each
	/// reference even if SetActive throws.
	/// </summary>
	public void DestroyPhantoms() {
		if (main_player != null) {
			try {
                main_player.SetActive(false);
			} finally {
				main_player = null;
			}
		}
		if (player2 != null) {
			try {
                player2.SetActive(false);
			} finally {
				player2 = null;
			}
		}
	}
	
    /// <summary>
    /// Resets the difficulty to the local setting and clears any old players. A connection starts
    /// only when Photon is fully disconnected. Otherwise only ErrorMsg is set and Stage stays as it
    /// was.
    /// </summary>
    public void Connect(string password)
    {
        hideDisconnected = false;
        RoomPassword = password;

        difficultyOriginal = steamManager.Difficulty;
        difficulty = difficultyOriginal;
        
        ErrorMsg = string.Empty;
        DestroyPhantoms();

        if (!PhotonNetwork.connected && PhotonNetwork.connectionState == ConnectionState.Disconnected)
        {
            ErrorMsg = string.Empty;
            Stage = 1;

            PhotonNetwork.offlineMode = false;
            // Objects of a player who leaves are not removed automatically;
            // OnPhotonPlayerDisconnected deactivates player2 itself.
            PhotonNetwork.autoCleanUpPlayerObjects = false;
            PhotonNetwork.playerName = SteamFriends.GetPersonaName();
            PhotonNetwork.isMessageQueueRunning = true;
            PhotonNetwork.ConnectUsingSettings("17");
        }
        else
        {
            ErrorMsg = "Please try again later, still disconnecting...";
        }
    }

    private void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        // Both full-server causes get a readable message; any other cause shows its enum name.
        if (cause == DisconnectCause.DisconnectByServerUserLimit || cause == DisconnectCause.MaxCcuReached)
        {
            ErrorMsg = "Server is FULL, please try again later.";
        }
        else
        {
            ErrorMsg = cause.ToString();
        }

        Stage = 0;
    }

	void OnJoinedLobby() {
        // LevelId starts at -1, so nothing happens until a level id of 1 or more is set.
        if (LevelId < 1) return;
        // Back in the lobby from a room (Stage 3) means a same-named player was left: make an own room.
        if (Stage == 3) { OnPhotonRandomJoinFailed(); return; }

        Stage = 2;
        // Only open rooms for two players whose "lvl" and "pwd" equal these values can match. For
        // example, level 4 with password "" never joins a level 4 room that has a password.
        Hashtable propertiesToSet = new Hashtable() { { "lvl", LevelId}, {"pwd", RoomPassword } };
        PhotonNetwork.JoinRandomRoom(propertiesToSet, 2);
	}

	void OnPhotonRandomJoinFailed() {
        if (LevelId < 1) return;

        // "lvl" and "pwd" are exposed to the lobby so that JoinRandomRoom can filter on them.
        // "dif" stays room-only and is read by the joining side in OnJoinedRoom.
        var rto = new RoomOptions() { 
            isVisible = true, 
            isOpen = true, 
            maxPlayers = 2,
            customRoomProperties = new Hashtable() { { "lvl", LevelId }, { "pwd", RoomPassword }, { "dif", difficulty } },
            customRoomPropertiesForLobby = new string[] { "lvl", "pwd" } };
        
        PhotonNetwork.CreateRoom(null, rto, null);
	}

	public void Disconnect() {
		// Removes this player's buffered RPCs and networked player before StopMultiPlayer finishes
		// the disconnect.
		if ( PhotonNetwork.connected  )
		{
			PhotonNetwork.RemoveRPCs( PhotonNetwork.player );
			if ( main_player != null ) {
				PhotonNetwork.Destroy(main_player);
				main_player = null;
			}
			StartCoroutine(StopMultiPlayer());
		}
		// Need to reset stage variable, otherwise moving between multiplayer levels will break the game.
		Stage = 0;
	}
	
	/// <summary>
	/// This is the room creator's side. A newcomer with a different name closes and hides the room,
	/// and the local player is then spawned. A newcomer with the same name is ignored here because
	/// it leaves on its own in OnJoinedRoom.
	/// </summary>
	void OnPhotonPlayerConnected(PhotonPlayer player) {
        if (PhotonNetwork.room.open == true && !PhotonNetwork.playerName.Equals(player.name))
        {
            PhotonNetwork.room.open = false;
            PhotonNetwork.room.visible = false;
            
            OpponentName = player.name;

            Stage = 4;
            CreateMultiPlayer();
        }
	}

	/// <summary>
	/// Clears the leaver's RPCs, removes the partner's companions, hides its ostrich and then ends
	/// the session.
	/// </summary>
	void OnPhotonPlayerDisconnected(PhotonPlayer player) {
		PhotonNetwork.RemoveRPCs(player);
        // player2 is still null when the partner leaves before its ostrich appears.
        if (player2 != null)
        {
            GameManager gm = player2.GetComponent<GameManager>();
            gm.DestroyCompanions();
            player2.SetActive(false);
        }
		StartCoroutine(StopMultiPlayer());
	}

    /// <summary>
    /// This is the joining side. With a player count of 1 this player created the room and waits
    /// for OnPhotonPlayerConnected. With a count of 2 the room already holds its creator.
    /// </summary>
    private void OnJoinedRoom()
    {
        Stage = 3;

        if (PhotonNetwork.room.playerCount == 2)
        {
            // Two players with the same name cannot be told apart, so this side leaves and makes
            // its own room once back in the lobby (OnJoinedLobby).
            if (PhotonNetwork.playerName.Equals(PhotonNetwork.otherPlayers[0].name))
            {
                // if the name is the same
                PhotonNetwork.LeaveRoom();
            } else if (PhotonNetwork.room.open == true)
            {
                PhotonNetwork.room.open = false;
                PhotonNetwork.room.visible = false;

                OpponentName = PhotonNetwork.otherPlayers[0].name;
                // The creator's difficulty wins. For example, a local value of 1 against a room
                // value of 2 sets tempDifficulty to 2 until StopMultiPlayer sets it back to -1.
                difficulty = (int)PhotonNetwork.room.customProperties["dif"];
                if (difficulty != difficultyOriginal)
                {
                    steamManager.tempDifficulty = difficulty;
                }
                Stage = 4;
                CreateMultiPlayer();
            }
        }
    }

    void OnConnectionFail(DisconnectCause cause) {
		StartCoroutine(StopMultiPlayer());
	}
	
	/// <summary>
	/// Asks Photon to disconnect, stops the position sync and polls every 0.5 s until the
	/// connection is gone. Only then does it reset the difficulty, show the notice unless
	/// hideDisconnected is set, clear player2 and set Stage to 0.
	/// </summary>
	IEnumerator StopMultiPlayer() {
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }
	
		CancelInvoke("CheckPosition");
		
        while (PhotonNetwork.connected)
        {
            yield return new WaitForSeconds(0.5f);
        }

        if (difficultyOriginal != difficulty)
        {
            steamManager.tempDifficulty = -1;
        }

        if (!hideDisconnected && hudGlobal != null)
        {
            hudGlobal.Add("Ostrich disconnected", Color.yellow, 1f);
        }

        if (player2 != null)
        {
            player2 = null;
        }

        Stage = 0;
	}
	
	void CreateMultiPlayer() {

        // A stored "oType" above 0 selects playerPrefab2, and 0 or a missing key selects
        // playerPrefab. OnStartSingle makes the same choice.
        var index = PlayerPrefs.GetInt("oType", 0);
        var prefab = playerPrefab;
        if (index > 0) {
            prefab = playerPrefab2;
        }

        // Photon looks the prefab up by its name.
        main_player = PhotonNetwork.Instantiate(prefab.name, Vector3.zero, Quaternion.identity, 0);
        main_player.name = "Ostrich1";
        var gm = main_player.GetComponent<GameManager>();
        gm.AwakeInit();
	
		StartCoroutine(StartMultiplayer());
	}
	
	IEnumerator StartMultiplayer() {

        IsPlayerReady = false;
        IsBonusActive = false;
        // player2 presence is a confirmation that both players are ready. Doesn't need for the enter command.
        while (player2 == null && PhotonNetwork.connected)
        {
            yield return new WaitForSeconds(1f);
        }

        // If the connection dropped while waiting, the coroutine ends without starting the sync or
        // setting Stage to 5.
        if (!PhotonNetwork.connected)
        {
            yield break;
        }

		// Pauses the dispatch of incoming Photon messages; Connect turns it back on for the next
		// session.
		PhotonNetwork.isMessageQueueRunning = false;
		
	
		// Position sync
		InvokeRepeating("CheckPosition", 0.1f, 0.1f);
	
		Stage = 5;

        IsPlayerReady = true;
	}

	/// <summary>
	/// Called every 0.1 s, it sends an RPC to the other player only when the position or rotation
	/// differs from the last value sent. A player standing still therefore sends nothing.
	/// </summary>
	void CheckPosition() {
		// check connection
		if ( ! PhotonNetwork.connected ) return;
	
		if ( main_player != null ) {
			if ( main_player.transform.position != lastPlayerPosition ||
				main_player.transform.rotation != lastPlayerRotation ) {
				
				lastPlayerPosition = main_player.transform.position;
				lastPlayerRotation = main_player.transform.rotation; // add rotation for other player to be in the same direction.

                PhotonView pview = PhotonView.Get(main_player);
                pview.RPC("ChangePlayerPosition", PhotonTargets.Others, lastPlayerPosition, lastPlayerRotation);
			}
		}
	}

    /// <summary>
    /// Spawns the player locally without Photon. IsPlayerReady is false during the setup and true
    /// afterwards.
    /// </summary>
    public void OnStartSingle(bool isBonus)
    {
        IsPlayerReady = false;
        IsBonusActive = isBonus;

        DestroyPhantoms();
        PhotonNetwork.isMessageQueueRunning = false;
        var index = PlayerPrefs.GetInt("oType", 0);
        var prefab = playerPrefab;
        if (index > 0)
        {
            prefab = playerPrefab2;
        }
        main_player = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
        main_player.name = "Ostrich1";
        var gm = main_player.GetComponent<GameManager>();
        gm.AwakeInit();

        IsPlayerReady = true;
    }
}
