/*
 * Runs one level's session around the player object. Awake attaches the local player and any
 * networked opponent, places a random share of eggs, and grabs the HUD and menu objects.
 * OnLevelWasLoaded clears the public static session state, which outlives scene loads. SetScore,
 * RemoveScore and SetScoreRemotely move the static progressDone ratio, and Update watches that
 * ratio to grant timed double or triple points and extra lives at fixed thresholds. Update also
 * switches perks and toggles the pause menu, and medal messages queue into a looping coroutine.
 * Losing a life respawns the player, offers a life bought with gold, or calls GameOver, whose
 * ShowFinalGui coroutine totals the bonuses, saves the score and disconnects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using InControl;

using PathologicalGames;

using UnityEngine;

public class GameManagerGlobal : Photon.MonoBehaviour
{
    /// <summary>
    /// These seven bindings are read through the statics. ControllerChange overwrites all of them
    /// from PlayerPrefs, and OnLevelWasLoaded calls it on every load, so these initial values hold
    /// only until that first call.
    /// </summary>
    public static InputControlType InputControlCancel = InputControlType.Action2;
    public static InputControlType InputControlHit    = InputControlType.RightBumper;
    public static InputControlType InputControlPhoto  = InputControlType.Action4;
    public static InputControlType InputControlHide   = InputControlType.LeftTrigger;
    public static InputControlType InputControlRun    = InputControlType.LeftBumper;
    public static InputControlType InputControlJump   = InputControlType.Action1;
    public static InputControlType InputControlDance  = InputControlType.RightTrigger;

    /// <summary>
    /// The session flags are static, so they keep their values across scene loads; OnLevelWasLoaded
    /// clears them for each new level.
    /// </summary>
    public static bool IsGameOver     = false;
    public static bool IsGamePaused   = false;
    public static bool IsGrandFinale  = false;
    /// <summary>
    /// 0 means no perk and 1 to 5 match the five perk checkboxes. Only SetActivePerk changes this
    /// value, and SetScore reads 5 as a ten percent score boost.
    /// </summary>
    public        int  ActivePerk     = 0;
    public static bool isLifeRemoved  = false;
    public static int  KilledBy       = 0;
    public static int butterfly       = 0;

    public static int difficulty = 0;

    /// <summary>
    /// The photo counters are copied from SteamManager in Awake. UpdatePhotoCounter increments
    /// p_count and writes it back to SteamManager.
    /// </summary>
    public static int p_count     = 0;
    public static int p_published = 0;
    public static int p_pr        = 0;

    public int  IslandId;
    public bool NoMenuCamera;

    /// <summary>
    /// TotalScore is the progress denominator: progressDone is TotalScoreCurrent divided by it, so
    /// with the default 10, four progress points give 0.4. A value of zero would make both progress
    /// ratios infinite or NaN. TimeBonus is the par time in seconds, and EggPercent is the share of
    /// egg positions that get an egg, rounded up.
    /// </summary>
    public int TotalScore = 10;
    public int TimeBonus = 180;
    public float EggPercent = 0.5f;

    private GameObject pauseMenu;
    private GameObject menuMedal;
    private GameObject menuCamera;
    private GameObject menuMessageAchieve;

    private GameObject GuiEndObj;

    private List<int> PrizeFound = new List<int>();

    /// <summary>
    /// FoundFood picks one of these phrases at random for its HUD message.
    /// </summary>
    private string[] foodList = new string[]
    {
        "a clam", "a crab", "a sand worm", "a tasty rootlet", "a mussel", "a rotten fish", "a fruit", "an oyster", "a krill"
    };

    // Animation Control
    private int     bonus_awarded;
    /// <summary>
    /// bonus_awarded, declared just above, is the highest bonus tier reached (0 to 5) and makes
    /// each tier in Update fire only once. bonus_active is true only during a timed double or
    /// triple points window. bonus_fulltime is that window's length and serves as the slider's
    /// divisor.
    /// </summary>
    private bool    bonus_active;
    private float   bonus_fulltime;
    private UISlider progressBonus;
    private UILabel labelBonus;
    private GameObject BonusTimeGo;

    public AudioClip EggSound;
    public AudioClip SkeletonDeathSound;
    public AudioClip ExplosionDeathSound;
    public AudioClip LostLifeSound;
    public AudioClip BonusSound1;
    public AudioClip BonusSound2;
    public AudioClip BonusSound3;
    public AudioClip LobsterDeathSound;
    public AudioClip WindSound;
    public Transform FireWorks;
    public GameObject EggInstance;

    // Score Control
    private int TotalScoreCurrent = 0;
    /// <summary>
    /// TotalScoreCurrent, above, sums unmultiplied progress points and TotalLostCurrent sums the
    /// amounts passed to DoLostProgress. Both are divided by TotalScore to give the static
    /// progressDone and progressLost ratios.
    /// </summary>
    private int TotalLostCurrent = 0;
    public static float progressDone = 0.0f;
    public static float progressLost = 0.0f;
    /// <summary>
    /// Seconds left in the running timed bonus. It counts down with scaled time, so it freezes
    /// while Time.timeScale is 0.
    /// </summary>
    private float bonusStartTime;
    /// <summary>
    /// The previous frame's D-pad X value, kept so that holding the pad steps the perk only once.
    /// </summary>
    private float lastDPadX;
    private GameObject MenuBuyLife;
    public static bool MenuScreenshotActive = false;
    public static bool MenuBuyActive = false;
    private GameObject MenuRegisterNewPlayer;
    private SteamManager steamManager;
    private GameObject player;

    public GameManager CurrentGameManager;
    private TweenAlpha LostLifeText;
    private GameObject LostLifeTextGO;
    private GameObject Water;
    private string MedalName = string.Empty;
    private string MedalText = string.Empty;
    private string MedalHeader = "Medal Unlocked!";
    public UILabel MedalHeaderLabel;
    public UILabel MedalNameLabel;
    public UILabel MedalTextLabel;
    private UILabel ScoreText;
    private UILabel ScoreText2;
    private GameObject ClientServer;
    private GameObject MainCameraObject;
    private GameObject protoEggs;
    private GameObject eggsCountObject;

    private UICheckbox perk1;
    private UICheckbox perk2;
    private UICheckbox perk3;
    private UICheckbox perk4;
    private UICheckbox perk5;

    private UIButton perk1b;
    private UIButton perk2b;
    private UIButton perk3b;
    private UIButton perk4b;
    private UIButton perk5b;

    private HUDText hud;
    private HUDText hudBars;
    private HUDText hudGlobal;
    private HUDText hudScore;
    private UILabel EggsFoundLabel;
    private UILabel photoCounter;

    private GameObject photoGroup;

    /// <summary>
    /// The displayed score, including every multiplier. Unlike TotalScoreCurrent it is not capped
    /// and does not feed progress.
    /// </summary>
    public int score   { get; private set; }
    public int eggsFound { get; private set; }
    public int eggsTotal { get; private set; }
    public int foodFound { get; private set; }
    public int foodTotal { get; private set; }
    /// <summary>
    /// Gold eggs charged for the next bought life. Awake and BuyLifeShop reset it to 1, and each
    /// BuyLifeExternal doubles it, so successive purchases cost 1, 2, 4, 8.
    /// </summary>
    public static int LifePrice { get; private set; }

    /// <summary>
    /// AddedEggs holds the eggs DropYEgg spawns, indexed by draw order; Awake sizes it before any
    /// draw. teleportCount counts calls to TeleportFixed.
    /// </summary>
    private GameObject[] AddedEggs;
    private int teleportCount;

    /// <summary>
    /// Statics survive a scene load, so each load clears the flags, progress ratios and counters
    /// left by the last level. It also sets timeScale back to 1 in case that level ended paused.
    /// </summary>
    private void OnLevelWasLoaded()
    {
        IsGamePaused = false;

        // OnDestroy removes this handler, so a destroyed manager receives no device-change calls.
        InputManager.OnActiveDeviceChanged += this.ControllerChange;

        // The event fires only on later device changes, so the bindings for the device already
        // active are applied here.
        this.ControllerChange(InputManager.ActiveDevice);

        IsGrandFinale   = false;
        isLifeRemoved   = false;
        IsGameOver      = false;
        IsGamePaused    = false;
        Time.timeScale  = 1f;

        PrizeFound.Clear();
        score = 0;

        KilledBy       = 0;
        butterfly      = 0;

        bonus_awarded  = 0;
        bonus_active   = false;

        progressDone   = 0f;
        progressLost   = 0f;

        // In a networked level, Photon message processing resumes and the opponent label starts at
        // 0.
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.isMessageQueueRunning = true;
            this.AnimateGUITextValue2(0.0f);
        }
	}

    private void OnEnable()
    {
        // Messenger delivers medal and photo events by name. OnDisable removes both listeners, so
        // a disabled manager gets neither event.
        Messenger<int>.AddListener("medal_received", this.OnMedalReceived);
        Messenger<int>.AddListener("photo_changed",  this.SetupPhotoCamera);
    }

    private void OnDisable()
    {
        Messenger<int>.RemoveListener("medal_received", this.OnMedalReceived);
        Messenger<int>.RemoveListener("photo_changed",  this.SetupPhotoCamera);
    }

    private void OnDestroy()
    {
        InputManager.OnActiveDeviceChanged -= this.ControllerChange;
    }

    // Use this for initialization
	private void Start()
	{
        // Start runs after Awake, which sets ScoreText, player_level and the perk widgets this
        // method relies on.
        this.ScoreText.text  = "00000";
        this.ScoreText2.text = "00000";

        if (NetworkHelper.Instance.IsBonusActive)
        {
            this.hud.Add("Gift of Butterfly [00FF00]activated[-]. More points!", Color.yellow, 0f);
        }

        // Apply Skills
        if (this.player_level > 1)
        {
            // Above level 1 the perk saved by SetActivePerk is restored, defaulting to 1, and
            // SetActivePerk still refuses it if its level or achievement gate is unmet. At lower
            // levels, asking for 0 changes nothing while ActivePerk is already 0.
            int activePerkId = PlayerPrefs.GetInt("perkActive", 1);
            this.SetActivePerk(activePerkId);
        }
        else
        {
            this.SetActivePerk(0);
        }
	}

    /// <summary>
    /// Loads one of two binding sets from PlayerPrefs: keys ending in ICJ for joysticks and in IC
    /// otherwise. The fallback value in each GetInt applies when that key was never saved.
    /// </summary>
    private void ControllerChange(InputDevice inputDevice)
    {
        // A device without a Unity profile (a pad that another backend serves) counts as a joystick.
        UnityInputDevice current = inputDevice as UnityInputDevice;
        if (current == null || current.Profile.IsJoystick)
        {
            GameManagerGlobal.InputControlCancel = (InputControlType)PlayerPrefs.GetInt("CancelICJ", 12);
            GameManagerGlobal.InputControlHit    = (InputControlType)PlayerPrefs.GetInt("HitICJ",    18);
            GameManagerGlobal.InputControlPhoto  = (InputControlType)PlayerPrefs.GetInt("PhotoICJ",  14);
            GameManagerGlobal.InputControlHide   = (InputControlType)PlayerPrefs.GetInt("HideICJ",   13);
            GameManagerGlobal.InputControlRun    = (InputControlType)PlayerPrefs.GetInt("RunICJ",    17);
            GameManagerGlobal.InputControlJump   = (InputControlType)PlayerPrefs.GetInt("JumpICJ",   11);
            GameManagerGlobal.InputControlDance  = (InputControlType)PlayerPrefs.GetInt("DanceICJ",  16);
            // A joystick player needs no pointer, so the cursor is locked and hidden.
            Screen.lockCursor = true;
            Screen.showCursor = false;
        }
        else
        {
            GameManagerGlobal.InputControlCancel = (InputControlType)PlayerPrefs.GetInt("CancelIC", 12);
            GameManagerGlobal.InputControlHit    = (InputControlType)PlayerPrefs.GetInt("HitIC",    18);
            GameManagerGlobal.InputControlPhoto  = (InputControlType)PlayerPrefs.GetInt("PhotoIC",  14);
            GameManagerGlobal.InputControlHide   = (InputControlType)PlayerPrefs.GetInt("HideIC",   15);
            GameManagerGlobal.InputControlRun    = (InputControlType)PlayerPrefs.GetInt("RunIC",    17);
            GameManagerGlobal.InputControlJump   = (InputControlType)PlayerPrefs.GetInt("JumpIC",   70);
            GameManagerGlobal.InputControlDance  = (InputControlType)PlayerPrefs.GetInt("DanceIC",  66);
            // For mouse players, the cursor follows the pause state only in levels whose name
            // contains Island: free while paused and locked during play. Other levels leave it as
            // it is.
            if (Application.loadedLevelName.Contains("Island"))
            {
                Screen.lockCursor = !GameManagerGlobal.IsGamePaused;
                Screen.showCursor = GameManagerGlobal.IsGamePaused;
            }
        }
    }

    /// <summary>
    /// Follows the same rule as ControllerChange, so a device without a Unity profile counts as a
    /// joystick. The pause, game-over and buy-life steps use it to free the cursor only for mouse
    /// players.
    /// </summary>
    public static bool IsJoystick
    {
        get
        {
            UnityInputDevice current = InputManager.ActiveDevice as UnityInputDevice;
            return current == null || current.Profile.IsJoystick;
        }
    }

    /// <summary>
    /// Companions are removed before the reference is cleared, because CurrentGameManager is null
    /// afterwards. RemoveLife, BuyLifeShop and BuyLifeExternal all use CurrentGameManager, so
    /// ChangeOstrich has to run again before any of them.
    /// </summary>
    public void DestroyPlayer()
    {
        this.transform.localScale = Vector3.one;
        this.CurrentGameManager.DestroyCompanions();
        this.CurrentGameManager = null;
        UnityEngine.Object.Destroy(this.player);
    }

    /// <summary>
    /// Takes the player created by NetworkHelper, first starting a single-player session if there
    /// is none, and parents it under this object.
    /// </summary>
    public void ChangeOstrich()
    {
        this.player = NetworkHelper.Instance.main_player;
        if (this.player == null)
        {
            NetworkHelper.Instance.OnStartSingle(false);
            this.player = NetworkHelper.Instance.main_player;
        }

        this.player.transform.parent = this.gameObject.transform;

        // In a networked game the opponent gets a new holder object at this position and is
        // attached to this manager the same way as the local player.
        GameObject opponentPlayer = NetworkHelper.Instance.player2;
        if (opponentPlayer != null)
        {
            GameObject go = new GameObject("OstrichModel2");
            go.transform.position = this.transform.position;
            opponentPlayer.transform.parent = go.transform;

            GameManager opponentManager = opponentPlayer.GetComponent<GameManager>();
            opponentManager.AttachPlayer(this);
            opponentManager.AttachSounds();
        }

        this.CurrentGameManager = this.player.GetComponent<GameManager>();
        this.CurrentGameManager.AttachPlayer(this);
        this.CurrentGameManager.AttachSounds();
    }

    /// <summary>
    /// Awake needs every scene object it finds without a null check: MenuBuyLife,
    /// MenuRegisterNewPlayer, MenuMedal, the HUD texts, both score labels, the perk checkboxes,
    /// MenuObjects, LabelPicturesCount and CameraGroup. If any of them is absent, Awake throws.
    /// GameObject.Find only sees active objects, so each menu is found first and hidden afterwards,
    /// and later code works through the kept reference.
    /// </summary>
    private void Awake()
    {
        this.ClientServer = GameObject.Find("ClientServer");
        this.steamManager = UnityEngine.Object.FindObjectOfType<SteamManager>();

        this.ChangeOstrich();

        GameManagerGlobal.LifePrice = 1;

        // Only islands (IslandId above 0) get the bonus bar and score popups. Elsewhere
        // progressBonus stays null, which ShowFinalGui treats as the short end path.
        if (this.IslandId > 0)
        {
            this.hudScore = GameObject.Find("HUDTextScore").GetComponent<HUDText>();

            this.BonusTimeGo = GameObject.Find("BonusTime");
            this.progressBonus = this.BonusTimeGo.GetComponentInChildren<UISlider>();
            this.progressBonus.numberOfSteps = 300;
            this.labelBonus = this.BonusTimeGo.GetComponentInChildren<UILabel>();
            this.BonusTimeGo.SetActive(false);

            this.hudBars = GameObject.Find("HUDBars").GetComponent<HUDText>();
        }

        this.menuMessageAchieve = GameObject.Find("MenuMessages");
        if (this.menuMessageAchieve != null)
        {
            this.menuMessageAchieve.SetActive(false);
        }

        this.MenuBuyLife = GameObject.Find("MenuBuyLife");
        this.MenuBuyLife.SetActive(false);

        this.MenuRegisterNewPlayer = GameObject.Find("MenuRegisterNewPlayer");
        this.MenuRegisterNewPlayer.SetActive(false);

        GameObject go = GameObject.Find("MenuMedal");
        this.menuMedal = go;
        go.SetActive(false);

        this.hud = GameObject.Find("HUDText").GetComponent<HUDText>();
        this.hudGlobal = GameObject.Find("HUDTextGlobal").GetComponent<HUDText>();
        this.menuCamera = GameObject.Find("MenuCamera");
        GameObject eggsLabelObject = GameObject.Find("EggsFoundLabel");

        if (eggsLabelObject != null)
        {
            this.EggsFoundLabel = eggsLabelObject.GetComponent<UILabel>();
        }

        this.ScoreText  = GameObject.Find("LabelScore").GetComponent<UILabel>();
        this.ScoreText2 = GameObject.Find("LabelScoreOpponent").GetComponent<UILabel>();
        // The opponent's score label is shown only when a second player exists.
        this.ScoreText2.enabled = NetworkHelper.Instance.player2 != null;

        GameObject perk1go = GameObject.Find("CheckboxPerk1");

        this.perk1  = perk1go.GetComponent<UICheckbox>();
        this.perk1b = perk1go.GetComponent<UIButton>();

        GameObject perk2go = GameObject.Find("CheckboxPerk2");
        GameObject perk3go = GameObject.Find("CheckboxPerk3");
        GameObject perk4go = GameObject.Find("CheckboxPerk4");
        GameObject perk5go = GameObject.Find("CheckboxPerk5");

        this.perk2  = perk2go.GetComponent<UICheckbox>();
        this.perk2b = perk2go.GetComponent<UIButton>();

        this.perk3  = perk3go.GetComponent<UICheckbox>();
        this.perk4  = perk4go.GetComponent<UICheckbox>();
        this.perk5  = perk5go.GetComponent<UICheckbox>();


        this.perk3b = perk3go.GetComponent<UIButton>();
        this.perk4b = perk4go.GetComponent<UIButton>();
        this.perk5b = perk5go.GetComponent<UIButton>();

        GameObject menuObjects = GameObject.Find("MenuObjects");
        this.pauseMenu = menuObjects;

        // The main camera is kept so that pausing can switch it off and ContinueGame can switch it
        // back on.
        this.MainCameraObject = GameObject.Find("MainCamera");
        GameObject ostrichObject = GameObject.Find("OstrichInCamera");
        if (ostrichObject != null) ostrichObject.SetActive(false);

        menuObjects.SetActive(false);
        if (this.NoMenuCamera)
        {
            this.menuCamera.SetActive(false);
        }

        GameManagerGlobal.difficulty = this.steamManager.Difficulty;

        this.Water           = GameObject.Find("Water");
        this.LostLifeTextGO  = GameObject.Find("LostLifePanel");

        if (this.LostLifeTextGO != null)
        {
            this.LostLifeText = this.LostLifeTextGO.GetComponent<TweenAlpha>();
            this.LostLifeTextGO.SetActive(false);
        }

        this.GuiEndObj = GameObject.Find("MenuEndScreen");
        if (this.GuiEndObj != null)
        {
            this.GuiEndObj.SetActive(false);
        }

        this.eggsCountObject       = GameObject.Find("Eggs");

        // foodTotal counts the objects tagged Food at load. FoundFood compares against it for its
        // all-collected message.
        GameObject[] food          = GameObject.FindGameObjectsWithTag("Food");
        this.foodTotal             = food.Length;

        this.protoEggs = GameObject.Find("EggsProto");

        // Example: 7 positions with EggPercent 0.5 give Ceil(3.5) = 4 eggs. An EggPercent of 0
        // spawns none and leaves AddedEggs null.
        if ( this.protoEggs != null && this.EggInstance != null )
        {
            var egg_collection_size = this.protoEggs.transform.childCount;
            var egg_count           = (int) Mathf.Ceil(egg_collection_size * this.EggPercent);

            if (egg_count > 0)
            {
                this.AddedEggs = new GameObject[egg_count];

                // The seed is the clock's tick count cast to int, so egg placement changes from
                // run to run.
                UnityEngine.Random.seed = (int) System.DateTime.Now.Ticks;
                for (int i = 0; i < egg_count; ++i)
                {
                    // The integer Range upper bound is exclusive, so the index lies among the
                    // positions left: DropYEgg moves each drawn one out of "EggsProto".
                    var position_index = UnityEngine.Random.Range(0, this.protoEggs.transform.childCount);

                    // In a networked game only the master client draws positions and sends each
                    // one by RPC to all players, so every client places the same eggs. Other
                    // clients draw nothing here.
                    if (PhotonNetwork.connected)
                    {
                        if (PhotonNetwork.isMasterClient)
                        {
                            PhotonView pv = NetworkHelper.Instance.main_player.GetPhotonView();
                            pv.RPC("DropYEgg", PhotonTargets.All, position_index, i);
                        }
                    }
                    else
                    {
                        this.DropYEgg(position_index, i);
                    }
                }
            }
        }

        // This is counted after the spawn loop, so offline the new eggs are included along with
        // any egg positions the scene already placed under Eggs.
        if ( this.eggsCountObject != null )
        {
            this.eggsTotal = this.eggsCountObject.transform.childCount;
        }

        this.player_level = this.steamManager.PlayerLevel;

        this.HideDisabledSkills(this.player_level);

        if (this.player_level > 0 && this.steamManager.IsAchieved(SteamManager.Achievement.EGG_MASTER))
        {
            if (this.EggsFoundLabel != null)
            {
                this.EggsFoundLabel.text = "0/" + this.eggsTotal.ToString();
            }
        }

        // Starting at -1 lets FoundEgg raise the count to 0 and write the label in its usual
        // format.
        this.eggsFound = -1;
        this.FoundEgg();

        p_count         = this.steamManager.m_photo_count;
        p_published     = this.steamManager.m_photo_published;

        photoGroup      = GameObject.Find("CameraGroup");
        photoCounter    = GameObject.Find("LabelPicturesCount").GetComponent<UILabel>();

        // Shows or hides the photo HUD for the current achievement state; a change of 0 leaves the
        // count as it is.
        this.SetupPhotoCamera(0);
    }

    /// <summary>
    /// Clones EggInstance at the chosen EggsProto child and moves that child under Eggs, so it
    /// counts toward eggsTotal. index must be below EggsProto's current child count, and eggIndex
    /// must be below AddedEggs' length.
    /// </summary>
    public void DropYEgg(int index, int eggIndex)
    {
        if (this.protoEggs == null || this.eggsCountObject == null) return;

        Transform eggPosition = this.protoEggs.transform.GetChild(index);
        GameObject newEgg     = (GameObject)UnityEngine.Object.Instantiate(this.EggInstance, eggPosition.position, eggPosition.transform.rotation);
        newEgg.transform.parent = eggPosition;
        eggPosition.parent      = this.eggsCountObject.transform;
        this.AddedEggs[eggIndex]   = newEgg;
    }

    private void Update()
    {
        // The tiers fire in order, each at most once, one per frame and only while no timed bonus
        // runs. Above 0.33 progress gives 10 s of double points, above 0.5 a life, above 0.65 10 s
        // of triple points and above 0.8 another life. Reaching TotalScore only shows a message.
        // Example: if progress jumps from 0.2 to 0.9, double points start first, and the three
        // later tiers follow on separate frames once that window ends.
        if (!this.bonus_active)
        {
            if (progressDone > 0.33f && this.bonus_awarded < 1)
            {
                this.bonus_fulltime = 10f;
                this.bonus_awarded = 1;
                this.bonus_active = true;
                this.bonusStartTime = this.bonus_fulltime;
                this.labelBonus.text = "Double Points!";
                this.progressBonus.sliderValue = 1f;
                this.BonusTimeGo.SetActive(true);

                // Selects the entry the message panel shows when it is enabled; every tier here
                // passes 2.
                AUtoHidePanel.id_show_onstart = 2;
                if (this.menuMessageAchieve != null)
                {
                    this.menuMessageAchieve.SetActive(true);
                }
            }
            else if (progressDone > 0.5f && this.bonus_awarded < 2)
            {
                // A life tier has no timer and leaves bonus_active false, so the next tier can
                // fire on the following frame.
                this.bonus_fulltime = 0;
                this.bonus_awarded  = 2;

                RestoreLife();

                AUtoHidePanel.id_show_onstart = 2;
                if (this.menuMessageAchieve != null)
                {
                    this.menuMessageAchieve.SetActive(true);
                }
            }
            else if (progressDone > 0.65f && this.bonus_awarded < 3)
            {
                this.bonus_fulltime = 10f;
                this.bonus_awarded = 3;
                this.bonus_active = true;
                this.bonusStartTime = this.bonus_fulltime;
                this.labelBonus.text = "Triple Points!";
                this.progressBonus.sliderValue = 1f;
                this.BonusTimeGo.SetActive(true);

                AUtoHidePanel.id_show_onstart = 2;
                if (this.menuMessageAchieve != null)
                {
                    this.menuMessageAchieve.SetActive(true);
                }
            }
            else if (progressDone > 0.8f && this.bonus_awarded < 4)
            {
                this.bonus_fulltime = 0;
                this.bonus_awarded = 4;

                RestoreLife();

                AUtoHidePanel.id_show_onstart = 2;
                if (this.menuMessageAchieve != null)
                {
                    this.menuMessageAchieve.SetActive(true);
                }
            }
            else if (this.TotalScore <= TotalScoreCurrent && bonus_awarded < 5)
            {
                this.bonus_awarded = 5;

                AUtoHidePanel.id_show_onstart = 2;
                if (this.menuMessageAchieve != null)
                {
                    this.menuMessageAchieve.SetActive(true);
                }
            }
        }
        else
        {
            // Only the timed tiers set bonus_active, so bonus_fulltime is 10 here. The slider
            // falls from 1 toward 0; with 2.5 s left it reads 0.25.
            if (this.bonus_fulltime > 0f)
            {
                this.bonusStartTime -= Time.deltaTime;
                if (this.bonusStartTime <= 0f)
                {
                    this.bonus_active = false;
                    this.BonusTimeGo.SetActive(false);
                }
                else
                {
                    this.progressBonus.sliderValue = this.bonusStartTime / this.bonus_fulltime;
                }
            }
        }

        // dPadHeld reflects the previous frame, so pushing right past 0.5 steps the perk once per
        // press. SetActivePerk refuses values outside 0 to 5, so stepping stops at the ends
        // instead of wrapping.
        float dPadX = InputManager.ActiveDevice.DPadX;
        bool dPadHeld = Mathf.Abs(this.lastDPadX) > 0.5f;
        this.lastDPadX = dPadX;

        if (dPadX > 0.5f && !dPadHeld)
        {
            this.SetActivePerk(this.ActivePerk + 1);
        }
        else if (dPadX < -0.5f && !dPadHeld)
        {
            this.SetActivePerk(this.ActivePerk - 1);
        }
        else if (Input.GetKeyUp(KeyCode.Keypad1) || Input.GetKeyUp(KeyCode.Alpha1))
        {
            this.SetActivePerk(1);
        }
        else if (Input.GetKeyUp(KeyCode.Keypad2) || Input.GetKeyUp(KeyCode.Alpha2))
        {
            this.SetActivePerk(2);
        }
        else if (Input.GetKeyUp(KeyCode.Keypad3) || Input.GetKeyUp(KeyCode.Alpha3))
        {
            this.SetActivePerk(3);
        }
        else if (Input.GetKeyUp(KeyCode.Keypad4) || Input.GetKeyUp(KeyCode.Alpha4))
        {
            this.SetActivePerk(4);
        }
        else if (Input.GetKeyUp(KeyCode.Keypad5) || Input.GetKeyUp(KeyCode.Alpha5))
        {
            this.SetActivePerk(5);
        }

        // Cancel or Menu toggles the pause menu, but only during play on an island or in Nest. It
        // does nothing while the buy-life, screenshot or buy menu is open.
        if (InputManager.ActiveDevice.GetControl(GameManagerGlobal.InputControlCancel).WasPressed ||
            InputManager.ActiveDevice.MenuWasPressed
            )
        {
            if (!IsGameOver && !IsGrandFinale)
            {
                if (this.IslandId > 0 || Application.loadedLevelName == "Nest")
                {
                    if (!this.MenuBuyLife.activeSelf && !MenuScreenshotActive && !MenuBuyActive)
                    {
                        if (!GameManagerGlobal.IsGamePaused)
                        {
                            // Pausing frees the cursor only for mouse players, switches the music,
                            // hides the main camera when a menu camera exists and tells the player
                            // to pause. timeScale 0 freezes scaled timers, including the bonus
                            // countdown and every WaitForSeconds.
                            Screen.lockCursor = GameManagerGlobal.IsJoystick;
                            Screen.showCursor = !GameManagerGlobal.IsJoystick;

                            GameManagerGlobal.IsGamePaused = true;
                            this.ClientServer.SendMessage("TurnMenuMusic", true);

                            if (this.menuCamera != null)
                            {
                                this.MainCameraObject.SetActive(false);
                            }
                            this.pauseMenu.SetActive(true);

                            this.audio.PlayOneShot(this.WindSound);
                            player.SendMessage("PauseGame");

                            Time.timeScale = 0f;
                        }
                        else
                        {
                            // Resuming locks the cursor again, whatever the device.
                            ContinueGame();

                            Screen.lockCursor = true;
                            Screen.showCursor = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// StartFireworks was started by name, so this call stops it by name. The method also closes
    /// the registration menu and fades the camera toward the map.
    /// </summary>
    public void CloseEndGameScreen()
    {
        StopCoroutine("StartFireworks");
        StopCoroutine("ShowFinalGui");

        if (this.MenuRegisterNewPlayer.activeSelf) 
            this.MenuRegisterNewPlayer.SetActive(false);

        this.audio.PlayOneShot(this.WindSound);
        this.MainCameraObject.SendMessage("FadeCamera", "map");
    }

    /// <summary>
    /// Medal ids waiting to be shown, taken one at a time by DisplayMedalsDirect.
    /// </summary>
    private Queue<int> medalsQueue = new Queue<int>();

    /// <summary>
    /// Set when the display coroutine starts, so later medals only join the queue. It stays set
    /// because the coroutine loops without end.
    /// </summary>
    private bool working = false;

    private void OnMedalReceived(int medalId)
    {
        this.medalsQueue.Enqueue(medalId);
        if (!working)
        {
            working = true;
            StartCoroutine(DisplayMedalsDirect());
        }
    }

	/// <summary>
	/// Each queued medal is shown for 7 s, followed by a 1 s gap. An id with no entry in
	/// VisualizeAchievement leaves the name empty, so only the gap passes, and ids of 0 or less are
	/// dropped at once. An empty queue is checked again every 3 s. WaitForSeconds uses scaled time,
	/// so the display stalls while the game is paused.
	/// </summary>
	private System.Collections.IEnumerator DisplayMedalsDirect()
	{
	    while (true)
	    {
            if (this.medalsQueue.Count > 0)
            {
                int mId = this.medalsQueue.Dequeue();
                if (mId <= 0) continue;

                this.VisualizeAchievement(mId);
                if (!string.IsNullOrEmpty(this.MedalNameLabel.text))
                {
                    this.menuMedal.SetActive(true);
                    yield return new WaitForSeconds(7.0f);
                    this.menuMedal.SetActive(false);
                }

                yield return new WaitForSeconds(1.0f);
            }
            else
            {
                yield return new WaitForSeconds(3.0f);
            }
        }
    }

    /// <summary>
    /// Does nothing unless the game is paused, and otherwise undoes Update's pause steps. The main
    /// camera takes the menu camera's position before play resumes.
    /// </summary>
    public void ContinueGame()
    {
        if (!GameManagerGlobal.IsGamePaused) return;

        this.MainCameraObject.SetActive(true);
        this.ClientServer.SendMessage("TurnMenuMusic", false);

        if (this.menuCamera != null)
        {
            this.MainCameraObject.transform.position = this.menuCamera.transform.position;
        }

        this.pauseMenu.SetActive(false);

        this.audio.PlayOneShot(this.WindSound);
        Time.timeScale = 1f;
        GameManagerGlobal.IsGamePaused = false;

        player.SendMessage("ContinueGame");

        Screen.lockCursor = true;
        Screen.showCursor = false;
    }

    /// <summary>
    /// Requests for the current perk, or for a value outside 0 to 5, are ignored. Perks 1 to 5 need
    /// player levels 2, 3, 5, 7 and 9 plus a matching achievement, the same gates
    /// HideDisabledSkills uses. Perk 0 passes every gate and only turns off the current perk.
    /// </summary>
    public void SetActivePerk(int perkId)
    {
        if (this.ActivePerk == perkId || perkId < 0 || perkId > 5) return;

        int lvl = this.steamManager.PlayerLevel;

        if (perkId == 1)
        {
            if (lvl < 2)
            {
                return;
            }
            if (!this.steamManager.IsAchieved(SteamManager.Achievement.SHARP_VISION))
            {
                return;
            }
        }

        if (perkId == 2)
        {
            if (lvl < 3)
            {
                return;
            }
            if (!this.steamManager.IsAchieved(SteamManager.Achievement.FAST_WALKER))
            {
                return;
            }
        }

        if (perkId == 3)
        {
            if (lvl < 5)
            {
                return;
            }
            if (!this.steamManager.IsAchieved(SteamManager.Achievement.JUMPER))
            {
                return;
            }
        }

        if (perkId == 4)
        {
            if (lvl < 7)
            {
                return;
            }
            if (!this.steamManager.IsAchieved(SteamManager.Achievement.HEAVY_HITTER))
            {
                return;
            }
        }

        if (perkId == 5)
        {
            if (lvl < 9)
            {
                return;
            }
            if (!this.steamManager.IsAchieved(SteamManager.Achievement.SCORE_COLLECTOR))
            {
                return;
            }
        }

        // The choice is saved before the UI step, so Start restores it on the next level.
        PlayerPrefs.SetInt("perkActive", perkId);

        // Without the perk widgets nothing is applied, and ActivePerk keeps its old value.
        if (this.perk1 != null)
        {
            // The old perk is undone first. Leaving perk 0 or 1 stops the egg particles, leaving
            // speed sends a zero flag with the level, and jump and hit are switched off.
            switch (this.ActivePerk)
            {
                case 0:
                case 1:
                    if (this.eggsCountObject != null)
                    {
                        for (int i = 0; i < this.eggsTotal; i++)
                        {
                            ParticleSystem particles = this.eggsCountObject.transform.GetChild(i).particleSystem;
                            if (particles != null)
                            {
                                particles.Stop();
                            }
                        }
                    }
                    break;

                // Disable Speed
                case 2:
                    this.player.SendMessage("SuperSpeed", new Vector2(0f, lvl));
                    break;

                // Disable Jump
                case 3:
                    this.player.SendMessage("SuperJump", false);
                    break;

                // Disable Hit
                case 4:
                    this.player.SendMessage("SuperHit", false);
                    break;

                case 5:
                    break;
            }

            switch (perkId)
            {
                case 1:
                    if (this.eggsCountObject != null)
                    {
                        for (int i = 0; i < this.eggsTotal; i++)
                        {
                            ParticleSystem ps = this.eggsCountObject.transform.GetChild(i).particleSystem;
                            if (ps != null)
                            {
                                ps.startLifetime = 0.3f;
                                ps.Play();
                            }
                        }
                    }
                    this.perk1.isChecked = true;
                    this.hud.Add("Sharp Vision [00FF00]activated[-]", Color.yellow, 0f);
                    break;

                case 2:
                    this.perk2.isChecked = true;
                    // The Vector2 carries the on flag and the player level. The HUD names the
                    // Sprinter variant when the level is above 10 and SPRINTER is achieved.
                    this.player.SendMessage("SuperSpeed", new Vector2(1f, lvl));
                    if (lvl > 10 && this.steamManager.IsAchieved(SteamManager.Achievement.SPRINTER))
                    {
                        this.hud.Add("Sprinter (+30% to speed) [00FF00]activated[-]", Color.yellow, 0f);
                    }
                    else
                    {
                        this.hud.Add("Fast Walker [00FF00]activated[-]", Color.yellow, 0f);
                    }
                    break;

                case 3:
                    this.perk3.isChecked = true;
                    this.player.SendMessage("SuperJump", true);
                    this.hud.Add("Jumper [00FF00]activated[-]", Color.yellow, 0f);
                    break;

                case 4:
                    this.perk4.isChecked = true;
                    this.player.SendMessage("SuperHit", true);
                    this.hud.Add("Heavy Hitter [00FF00]activated[-]", Color.yellow, 0f);
                    break;

                case 5:
                    this.perk5.isChecked = true;
                    this.hud.Add("Score Collector [00FF00]activated[-]", Color.yellow, 0f);
                    break;
            }

            this.ActivePerk = perkId;
        }
    }

	/// <summary>
	/// Guarded so only the first call ends the game. Time is set back to 1 because the end-screen
	/// coroutine waits with scaled-time WaitForSeconds and would stall at timeScale 0. The pause and
	/// buy-life menus close, and the main camera, off while paused, takes the view back.
	/// </summary>
	public void GameOver()
	{
        if (GameManagerGlobal.IsGameOver) return;

		GameManagerGlobal.IsGameOver     = true;
        GameManagerGlobal.IsGrandFinale  = false;
        Time.timeScale                   = 1f;
        this.pauseMenu.SetActive(false);
        this.MenuBuyLife.SetActive(false);
        this.MainCameraObject.SetActive(true);

        // Switches to menu music, as pausing does.
        this.ClientServer.SendMessage("TurnMenuMusic", true);

        player.SendMessage("PauseGame");

        // In a networked game the opponent is paused as well.
        if (NetworkHelper.Instance.player2 != null)
        {
            NetworkHelper.Instance.player2.SendMessage("PauseGame");
        }

        Screen.lockCursor = GameManagerGlobal.IsJoystick;
        Screen.showCursor = !GameManagerGlobal.IsJoystick;

        // The end screen runs as a coroutine because it has to wait for the score save.
        StartCoroutine(ShowFinalGui());

        // The game is marked paused last, and ControllerChange reads this flag to keep the cursor
        // free on islands.
        GameManagerGlobal.IsGamePaused = true;
	}

	private IEnumerator ShowFinalGui()
	{
        // Passing -1 greys out all five perk buttons.
        this.HideDisabledSkills(-1);

        // Levels without the bonus bar skip scoring: the end screen opens, the player is detached,
        // reset to unit scale and hidden, and the camera fades toward MainMenu.
        if (this.progressBonus == null)
        {
            this.GuiEndObj.SetActive(true);
            if (player != null)
            {
                if (player.transform.parent != null)
                {
                    player.transform.parent = null;
                    player.transform.localScale = Vector3.one;
                    player.SetActive(false);
                }
            }
            this.MainCameraObject.SendMessage("FadeCamera", "MainMenu");

            yield break;
        }

        // 4 Scores
        this.timeBonus         = this.TimeBonus - LabelTime.startTime;
        if (IslandId == 11)
            this.timeBonus = LabelTime.startTime;

        if (this.timeBonus < 0f) this.timeBonus = 0f;
        this.formattedTimeBonus = this.FormatTime(this.timeBonus);

        this.lifeBonus = 0;
        // Only a run with lives left multiplies time by 10 and pays 100 per life times (difficulty
        // + 1). Example: 80 s becomes 800, and 2 lives at difficulty 1 give 400. The time bonus is
        // then capped at the score, so a score of 500 cuts 800 to 500.
        if (SteamManager.LivesCurrent >= 0)
        {
            this.timeBonus = this.timeBonus * 10f;
            this.lifeBonus = SteamManager.LivesCurrent * (GameManagerGlobal.difficulty + 1) * 100;
        }

        if (this.timeBonus > score) this.timeBonus = score;

        // Eggs become a percentage, then (int)(percentage * 0.04), which is squared and multiplied
        // by (difficulty + 1) and 75. Example: 5 of 10 eggs is 50%, shown as 50, which gives 2, so
        // 2 * 2 * 2 * 75 = 600 at difficulty 1. With no eggs on the level, each egg counts as 100%
        // and the factor is 5.
        this.eggsBonus = 0;
        if (this.eggsTotal > 0)
        {
            this.eggsBonus = this.eggsFound * (100.0f / this.eggsTotal);
        }
        else
        {
            this.eggsBonus = this.eggsFound * 100.0f;
        }
        this.formattedEggsBonus = ((int)this.eggsBonus).ToString();
        this.eggsBonus  = (int)(this.eggsBonus * 0.04);

        if (this.eggsTotal > 0)
        {
            this.eggsBonus = this.eggsBonus * this.eggsBonus * (GameManagerGlobal.difficulty + 1) * 75;
        }
        else
        {
            this.eggsBonus = this.eggsBonus * this.eggsBonus * (GameManagerGlobal.difficulty + 1) * 5;
        }

        // A food total of zero becomes 1 to avoid dividing by zero. Food becomes a percentage,
        // times 0.1, squared, times (difficulty + 1) and 5. Example: 3 of 4 is 75%, giving 7.5,
        // 56.25, 112.5 and finally 562.5.
        if (this.foodTotal == 0) this.foodTotal = 1;
        this.foodBonus  = this.foodFound * (100.0f / this.foodTotal);
        this.formattedFoodBonus = ((int)this.foodBonus).ToString();

        this.foodBonus  = this.foodBonus * 0.1f;
        this.foodBonus  = this.foodBonus * this.foodBonus * (GameManagerGlobal.difficulty + 1);
        this.foodBonus *= 5;

        // The sum is truncated to int: 500 + 500 + 400 + 600 + 562.5 gives 2562.
        GameManagerGlobal.completeScore  = (int) (this.score + this.timeBonus + this.lifeBonus + this.eggsBonus + this.foodBonus);
        // The gold count is read before SaveScore runs.
        this.goldEggsOnStart             = steamManager.Gold;

        if ( this.eggsTotal > 0 && this.eggsFound == this.eggsTotal )
        {
            this.DoReportEvent(SteamManager.Achievement.EGG_COLLECTOR);
        }

        // A run counts as won while lives are not negative. Progress is turned into a percentage
        // capped at 100, so FULL_HOUSE needs exactly 100.
        bool isWin      = SteamManager.LivesCurrent >= 0;
        int progress    = (int) (GameManagerGlobal.progressDone * 100f);
        if (progress > 100) progress = 100;

        this.GuiEndObj.SetActive(true);
        this.audio.PlayOneShot(this.WindSound);

        if ( progress > 99 && this.IslandId == 3)
        {
            this.DoReportEvent(SteamManager.Achievement.FULL_HOUSE);
        }

        if (this.IslandId == 1)
        {
            this.DoReportEvent(SteamManager.Achievement.ISLAND_COMPLETED);
        }

        // A positive opponent score marks a multiplayer game. Beating it counts as a win, and
        // every win from the third on reports SUPREMACY.
        if (this.score_opponent > 0)
        {
            this.steamManager.mp_total++;
            if (this.score > this.score_opponent)
            {
                SteamManager.IsNewBestCoop = true;

                this.steamManager.mp_won++;
                if (this.steamManager.mp_won > 2)
                {
                    this.DoReportEvent(SteamManager.Achievement.SUPREMACY);
                }
            }
        }

        // When SaveScore returns true, the message panel opens.
        bool retNotify = this.steamManager.SaveScore(this.IslandId, GameManagerGlobal.completeScore, isWin, this.eggsFound, progress, this.foodFound, LabelTime.startTime);
        if (retNotify && this.menuMessageAchieve != null)
        {
            this.menuMessageAchieve.SetActive(true);
        }

        // Checks every 0.5 s until SteamManager reports the score saved, so the disconnect below
        // comes after the save.
        while (!SteamManager.IsScoreSaved)
        {
            yield return new WaitForSeconds(0.5f);
        }

		NetworkHelper.Instance.hideDisconnected = true;
        NetworkHelper.Instance.Disconnect();

        // Fireworks follow a new best score or a new level. Starting the coroutine by name lets
        // CloseEndGameScreen stop it.
        if (SteamManager.IsNewBest || SteamManager.IsNewLevel)
        {
            base.StartCoroutine("StartFireworks", 15);
        }

        yield break;
    }

    /// <summary>
    /// Opens the message panel on the given entry, or does nothing when the scene has no panel.
    /// </summary>
    public void ShowMessageUI( int id )
    {
        if ( this.menuMessageAchieve == null ) return;
        AUtoHidePanel.id_show_onstart = id;
        this.menuMessageAchieve.SetActive(true);
    }

    /// <summary>
    /// Works in hundredths to split minutes from seconds and drops the fraction. Example: 80.7 s is
    /// 8070 hundredths, which gives 1 minute and (8070 % 6000) / 100 = 20 s, so 01:20. Minutes keep
    /// counting past an hour.
    /// </summary>
    private string FormatTime(float time)
    {
        int hundredths = (int)(time * 100f);
        int totalMinutes = hundredths / 60 / 100;
        int seconds = (hundredths % (60 * 100)) / 100;
        return string.Format("{0:00}:{1:00}", totalMinutes, seconds);
    }

    /// <summary>
    /// After 9 s, spawns count fireworks from the pool named FX near the FireWorks transform. Each
    /// one is offset by up to 0.5 in x and z, and they come 1 to 3 s apart in scaled time.
    /// </summary>
    private IEnumerator StartFireworks(int count)
    {
        int i = 0;
        yield return new WaitForSeconds(9f);
        while (i < count)
        {
            PoolManager.Pools["FX"].Spawn(this.FireWorks, this.FireWorks.position + new Vector3(UnityEngine.Random.Range(-0.5F, 0.5F), 0.0F, UnityEngine.Random.Range(-0.5F, 0.5F)), this.FireWorks.rotation);
            float seconds = UnityEngine.Random.Range(1.0F, 3.0F);
            yield return new WaitForSeconds(seconds);
            i++;
        }
    }

    /// <summary>
    /// Fills the medal labels from a fixed table. Header, name and text are reset first, so an
    /// unknown id leaves the name empty and DisplayMedalsDirect skips the panel. The gold egg line
    /// is appended for every id, so for 999 it is the only text.
    /// </summary>
    private void VisualizeAchievement(int medalId)
    {
        this.MedalName = string.Empty;
        this.MedalHeader = "Medal Unlocked!";
        this.MedalText = string.Empty;

        switch (medalId)
        {
        case 1:
            MedalName = "Thank you for watching!";
            MedalText = "You viewed the Intro.\n";
            break;

        case 2:
            MedalName = "Island Completed";
            MedalText = "You completed an island.\n";
            break;

        case 3:
            MedalName = "Island II Completed";
            MedalText = "You have completed the second island.\n";
            break;

        case 5:
            MedalName = "Island IV Completed";
            MedalText = "You completed the fourth island.\n";
            break;

        case 10:
            MedalName = "Straight to the gold!";
            MedalText = "You found a hidden bonus on the first island.\n";
            break;

        case 11:
            MedalName = "Skilled fisher";
            MedalText = "You caught all fish on the second island.\n";
            break;

        case 12:
            MedalName = "Full House";
            MedalText = "You collected all available bonuses on Tiny Island.\n";
            break;

        case 13:
            MedalName = "Ostrich the Barbarian";
            MedalText = "You destroyed an idol without using a super power.\n";
            break;

        case 14:
            MedalName = "Count on tree";
            MedalText = "You solved the tree puzzle on the first island.\n";
            break;

        case 15:
            MedalName = "No Legs!";
            MedalText = "You lowered a bridge without hitting it.\n";
            break;

        case 16:
            MedalName = "Network Restored!";
            MedalText = "You activated all portals on Island 4.\n";
            break;

        case 17:
            MedalName = "Work above everything";
            MedalText = "You fixed the broken portal before having fun.\n";
            break;

        case 18:
            MedalName = "License to Egg";
            MedalText = "You collected two eggs in the blink of an eye.\n";
            break;

        case 19:
            MedalName = "Triple Egg Chain!";
            MedalText = "You collected the third Egg in a split second.\n";
            break;

        case 50:
            MedalName = "Eggs Collector";
            MedalText = "You collected all eggs on some island.\n";
            break;

        case 51:
            MedalName = "Ostrich Trial";
            MedalText = "You name appeared in Online Rating table.\n";
            break;

        case 52:
            MedalName = "Treasure Island";
            MedalText = "You found the Treasure Island.\n";
            break;

        case 53:
            MedalName = "Rare Egg";
            MedalText = "You haven't seen such a Rare Egg before.\n";
            break;

        case 54:
            MedalName = "Bring me the Egg";
            MedalText = "You unraveled destiny of the giant egg.\n";
            break;

        case 55:
            MedalName = "Dirty, dirty Ostrich";
            MedalText = "You do like to play dirty, don't you?\n";
            break;

        case 56:
            MedalName = "Mud Fish";
            MedalText = "You found a fish in a mud!\n";
            break;

        case 57:
            MedalName = "Palm Down";
            MedalText = "You destroyed over 50 palm trees on one island!\n";
            break;

        case 58:
            MedalName = "Gourmet";
            MedalText = "You found the all hidden food on island six!\n";
            break;

        case 59:
            MedalName = "Entomologist";
            MedalText = "You caught 7 butterflies!\n";
            break;

        case 60:
            MedalName = "Grand Finale";
            MedalText = "You finished the game!\n";
            break;

        case 61:
            MedalName = "Serious Intentions";
            MedalText = "You survived on the cloud #11 for 5 minutes!\n";
            break;

        case 62:
            MedalName = "Goal!";
            MedalText = "You scored a goal while playing with food!\n";
            break;

        case 63:
            MedalName = "Labyrinth!";
            MedalText = "You found the location of Labyrinth\n";
            break;

        case 64:
            MedalName = "Look Ma, a Camera!";
            MedalText = "You found the Photo Camera!\n";
            break;

        case 65:
            MedalName = "I like to shoot things";
            MedalText = "You took 50 photos.\n";
            break;

        case 66:
            MedalName = "Cameraman";
            MedalText = "You took 250 photos.\n";
            break;

        case 67:
            MedalName = "From Ostrich Island with Love";
            MedalText = "You published a photo on Facebook.\n";
            break;

        case 68:
            MedalName = "I'm so cool!";
            MedalText = "You published 25 photos on Facebook.\n";
            break;

        case 69:
            MedalName = "Hatter";
            MedalText = "You collected all the ordinary hats.\n";
            break;

        case 70:
            MedalName = "Chameleon";
            MedalText = "You collected all the ordinary skins.\n";
            break;

        case 101:
            this.MedalHeader = "Statuette Unlocked!";
            this.MedalName = "Statuette of Osrik";
            MedalText = "Depicts Osrik, uncle of Ostrich.";
            break;

        case 102:
            this.MedalHeader = "Statuette Unlocked!";
            this.MedalName = "Statuette of Dedrik";
            MedalText = "Depicts Dedrik, grandpa of Ostrich.\n";
            break;

        case 103:
            this.MedalHeader = "Statuette Unlocked!";
            this.MedalName = "Statuette of Dagna";
            MedalText = "Depicts Dagna, niece of Ostrich.\n";
            break;

        case 104:
            MedalHeader = "Statuette Unlocked!";
            this.MedalName = "Statuette of Egbert";
            MedalText = "Depicts Egbert, brother of Ostrich.\n";
            break;

        case 105:
            this.MedalHeader = "Statuette Unlocked!";
            MedalName = "Statuette of Agmund";
            MedalText = "Depicts Agmund, cousin of Ostrich.\n";
            break;

        case 106:
            this.MedalHeader = "Statuette Unlocked!";
            MedalName = "Statuette of Morgen";
            MedalText = "Depicts Morgen, father of Ostrich.\n";
            break;

        case 107:
            this.MedalHeader = "Statuette Unlocked!";
            MedalName = "Statuette of Manfred";
            MedalText = "Depicts Manfred, nephew of Ostrich.\n";
            break;

        case 108:
            this.MedalHeader = "Statuette Unlocked!";
            this.MedalName = "Statuette of Alarice";
            MedalText = "Depicts Alarice, aunt of Ostrich.\n";
            break;

        case 109:
            this.MedalHeader = "Statuette Unlocked!";
            MedalName = "Statuette of Bathilda";
            MedalText = "Depicts Bathilda, sister of Ostrich.\n";
            break;

        case 110:
            this.MedalHeader = "Statuette Unlocked!";
            MedalName = "Statuette of Alda";
            MedalText = "Depicts Alda, mother of Ostrich.\n";
            break;

        case 111:
            this.MedalHeader = "Doll Unlocked!";
            this.MedalName = "Vanessa Doll";
            MedalText = "You found a beautiful doll.\n";
            break;

        case 200:
            this.MedalHeader = "Hat Unlocked!";
            this.MedalName = "Santa's Hat";
            MedalText = "You found the Santa's Hat!\n";
            break;

        case 201:
            this.MedalHeader = "Hat Unlocked!";
            this.MedalName = "Hat of See Dog";
            MedalText = "You found the Hat of See Dog!\n";
            break;

        case 202:
            this.MedalHeader = "Hat Unlocked!";
            this.MedalName = "Cowboy Hat";
            MedalText = "You found the Cowboy Hat!\n";
            break;

        case 203:
            this.MedalHeader = "Hat Unlocked!";
            this.MedalName = "Green Hat";
            MedalText = "You found the Green Hat!\n";
            break;

        case 204:
            this.MedalHeader = "Glasses Unlocked!";
            this.MedalName = "Sunglasses";
            MedalText = "You found the Sunglasses!\n";
            break;

        case 205:
            this.MedalHeader = "Hat Unlocked!";
            this.MedalName = "White Hat";
            MedalText = "You found the White Hat!\n";
            break;

        case 206:
            this.MedalHeader = "Hat Unlocked!";
            this.MedalName = "Peaked Cap";
            MedalText = "You found the Peaked Cap!\n";
            break;

        case 207:
            this.MedalHeader = "Hat Unlocked!";
            this.MedalName = "Strange Hat";
            MedalText = "You found the Strange Hat!\n";
            break;

        case 208:
            this.MedalHeader = "Hat Unlocked!";
            this.MedalName = "Elegant Hat";
            MedalText = "You found the Elegant Hat!\n";
            break;

        case 209:
            this.MedalHeader = "Hat Unlocked!";
            this.MedalName = "Cork Hat";
            MedalText = "You found the Cork Hat!\n";
            break;

        case 210:
            this.MedalHeader = "Hat Unlocked!";
            this.MedalName = "Bowler Hat";
            MedalText = "You found the Bowler Hat!\n";
            break;

        case 211:
            this.MedalHeader = "Hat Unlocked!";
            this.MedalName = "Pumpkin Head";
            MedalText = "You found the Pumpkin Head!\n";
            break;

        case 222:
            this.MedalHeader = "Glasses Unlocked!";
            this.MedalName = "Heart Glasses";
            MedalText = "You found the Heart-Shaped Glasses!\n";
            break;

        case 301:
            this.MedalHeader = "Skin Unlocked!";
            this.MedalName = "Domino";
            MedalText = "You found a new skin: \"Domino\"!\n";
            break;

        case 302:
            this.MedalHeader = "Skin Unlocked!";
            this.MedalName = "Lizard";
            MedalText = "You found a new skin: \"Lizard\"!\n";
            break;

        case 303:
            this.MedalHeader = "Skin Unlocked!";
            this.MedalName = "Tiger";
            MedalText = "You found a new skin: \"Tiger\"!\n";
            break;

        case 304:
            this.MedalHeader = "Skin Unlocked!";
            this.MedalName = "Striped";
            MedalText = "You found a new skin: \"Striped\"!\n";
            break;

        case 305:
            this.MedalHeader = "Skin Unlocked!";
            this.MedalName = "Black & White";
            MedalText = "You found a new skin: \"Black & White\"!\n";
            break;

        case 306:
            this.MedalHeader = "Skin Unlocked!";
            this.MedalName = "Cheetah";
            MedalText = "You found a new skin: \"Cheetah\"!\n";
            break;

        case 307:
            this.MedalHeader = "Skin Unlocked!";
            this.MedalName = "Collectible: \"Zebra\"";

            MedalText = "You found a new skin: \"Zebra\"!\n";
            break;

        case 308:
            this.MedalHeader = "Skin Unlocked!";
            this.MedalName = "Chicken";
            MedalText = "You found a new skin: \"Chicken\"!\n";
            break;

        case 309:
            this.MedalHeader = "Skin Unlocked!";
            this.MedalName = "Cow";
            MedalText = "You found a new skin: \"Cow\"!\n";
            break;

        case 310:
            this.MedalHeader = "Skin Unlocked!";
            this.MedalName = "Bamboo";
            MedalText = "You found a new skin: \"Bamboo\"!\n";
            break;

        case 500:
            this.MedalHeader = "Skill Unlocked!";
            this.MedalName = "Eggs Master";
            MedalText = "You got Eggs Master skill.\n";
            break;

        case 501:
            this.MedalHeader = "Ability Unlocked!";
            this.MedalName = "Sharp Vision";
            MedalText = "You got Sharp Vision ability.\n";
            break;

        case 502:
            this.MedalHeader = "Ability Unlocked!";
            this.MedalName = "Fast Walker";
            MedalText = "You got Fast Walker ability.\n";
            break;

        case 503:
            this.MedalHeader = "Ability Unlocked!";
            this.MedalName = "Jumper";
            MedalText = "You got Jumper ability.\n";
            break;

        case 504:
            this.MedalHeader = "Ability Unlocked!";
            this.MedalName = "Heavy Hitter";
            MedalText = "You got Heavy Hitter ability.\n";
            break;

        case 505:
            this.MedalHeader = "Ability Unlocked!";
            this.MedalName = "Score Collector";
            MedalText = "You got Score Collector ability.\n";
            break;

        case 506:
            this.MedalHeader = "Skill Unlocked!";
            this.MedalName = "Sprinter";
            MedalText = "You got Sprinter skill.\n";
            break;

        case 507:
            this.MedalHeader = "Skill Unlocked!";
            this.MedalName = "Brawler";
            MedalText = "You got Brawler skill.\n";
            break;

        case 550:
            this.MedalHeader = "Device Unlocked!";
            this.MedalName = "Egg Converter";
            MedalText = "You activated Egg Converter.\n";
            break;

        case 551:
            this.MedalHeader = "Device Upgraded!";
            MedalName = "Egg Converter Speed";
            MedalText = "You increased Egg Converter Speed.\n";
            break;

        case 552:
            this.MedalHeader = "Device Upgraded!";
            MedalName = "Egg Converter Superior";
            MedalText = "You increased Egg Converter efficiency.\n";
            break;

        case 553:
            this.MedalHeader = "Device Unlocked!";
            MedalName = "Life Restoration Device";
            MedalText = "You unlocked Life Restoration Device.\n";
            break;

        case 554:
            this.MedalHeader = "Device Unlocked!";
            MedalName = "Water Control Device";
            MedalText = "You unlocked Water Control Device.\n";
            break;

        case 555:
            this.MedalHeader = "Device Unlocked!";
            MedalName = "Multibrain Connector";
            MedalText = "You unlocked Brain Connector.\n";
            break;

        case 556:
            this.MedalHeader = "Device Upgraded!";
            MedalName = "Multibrain Connector Unlimited";
            MedalText = "You upgraded Brain Connector with Power Addon.\n";
            break;

        case 999:
            MedalHeader = "Gold Egg!";
            MedalName = "Gold Egg received!";
            break;
        }

        MedalText += "+1 Gold Egg.";

        this.MedalHeaderLabel.text = this.MedalHeader;
        this.MedalNameLabel.text   = this.MedalName;
        this.MedalTextLabel.text   = this.MedalText;
    }

    /// <summary>
    /// Disables each perk button whose level or achievement gate is unmet, with the same thresholds
    /// as SetActivePerk; it never enables a button. Passing -1, as ShowFinalGui and HideGui do,
    /// disables all five.
    /// </summary>
    public void HideDisabledSkills(int level)
    {
        if (level < 9 || !this.steamManager.IsAchieved(SteamManager.Achievement.SCORE_COLLECTOR))
        {
            perk5b.isEnabled = false;
        }

        if (level < 7 || !this.steamManager.IsAchieved(SteamManager.Achievement.HEAVY_HITTER))
        {
            perk4b.isEnabled = false;
        }

        if (level < 5 || !this.steamManager.IsAchieved(SteamManager.Achievement.JUMPER))
        {
            perk3b.isEnabled = false;
        }

        if (level < 3 || !this.steamManager.IsAchieved(SteamManager.Achievement.FAST_WALKER))
        {
            perk2b.isEnabled = false;
        }

        if (level < 2 || !this.steamManager.IsAchieved(SteamManager.Achievement.SHARP_VISION))
        {
            perk1b.isEnabled = false;
        }
    }

    /// <summary>
    /// iTween calls this on every step of the score animation. {0:00000} pads to five digits and
    /// rounds the in-between value, so 1234.6 shows as 01235.
    /// </summary>
    public void AnimateGUITextValue(float scorevalue)
    {
        this.ScoreText.text = string.Format("{0:00000}", scorevalue);
    }

    /// <summary>
    /// Formats the opponent label the same way, with the opponent's name in front.
    /// </summary>
    public void AnimateGUITextValue2(float scorevalue)
    {
        this.ScoreText2.text = NetworkHelper.Instance.OpponentName + string.Format(": {0:00000}", scorevalue);
    }
    #region Events handling

    /// <summary>
    /// Adds one life, up to a cap of 3. Island 11 never gets lives back.
    /// </summary>
    private void RestoreLife()
    {
        if (SteamManager.LivesCurrent >= 3 || this.IslandId == 11) return;
        ++SteamManager.LivesCurrent;
    }

    /// <summary>
    /// If the water has risen to twice the top of the spawn point's collider or higher, all lives
    /// go at once (-1); otherwise one life is lost. CurrentGameManager must be set.
    /// </summary>
    private IEnumerator RemoveLife()
    {
        if (this.Water != null && this.Water.transform.position.y >= this.CurrentGameManager.ActiveSpawnPoint.collider.bounds.max.y * 2f)
        {
            SteamManager.LivesCurrent = -1;
        }
        else
        {
            --SteamManager.LivesCurrent;
        }

        // With lives left and not on island 11, KilledBy picks the clip: 1 skeleton, 2 explosion,
        // 3 lobster at volume scale 20, any other value the generic clip. Kinds 1 to 3 also fire
        // feathers. After 3 s of the lost-life panel, the player respawns and resumes.
        if (SteamManager.LivesCurrent >= 0 && IslandId != 11)
        {
            AudioClip deathClip = this.LostLifeSound;
            float sscale = 1f;
            if (KilledBy == 1)
            {
                deathClip = this.SkeletonDeathSound;
            }
            else
            {
                if (KilledBy == 2)
                {
                    deathClip = this.ExplosionDeathSound;
                }
                else if (KilledBy == 3)
                {
                    deathClip = this.LobsterDeathSound;
                    sscale = 20f;
                }
            }

            this.audio.PlayOneShot(deathClip, sscale);

            if (KilledBy > 0 && KilledBy < 4)
            {
                this.CurrentGameManager.FireFeathers();
            }

            this.LostLifeTextGO.SetActive(true);
            this.LostLifeText.Play(true);
            yield return new WaitForSeconds(3f);
            this.LostLifeText.Reset();
            this.CurrentGameManager.ReSpawn();
            GameManagerGlobal.isLifeRemoved = false;
            player.SendMessage("ContinueGame");
        }
        else
        {
            // Once out of lives, an extra life is offered only if the gold covers LifePrice, and
            // the buy menu opens 2 s later with the game marked paused. Otherwise, and on island
            // 11 in every case, the game ends.
            if (SteamManager.LivesCurrent < 0 && IslandId != 11 && GameManagerGlobal.LifePrice <= steamManager.Gold)
            {
                PlayerPrefs.SetInt("lostall", 1);
                GameManagerGlobal.IsGamePaused = true;

                yield return new WaitForSeconds(2f);

                MenuBuyLife.SetActive(true);
                Screen.lockCursor = GameManagerGlobal.IsJoystick;
                Screen.showCursor = !GameManagerGlobal.IsJoystick;
            }
            else
            {
                GameOver();
            }
        }
        yield break;
    }

    /// <summary>
    /// Resumes after a life bought through the shop: the price goes back to 1, the player respawns,
    /// the menu closes and the player continues.
    /// </summary>
    public void BuyLifeShop()
    {
        GameManagerGlobal.LifePrice = 1;
        GameManagerGlobal.KilledBy  = 0;
        Time.timeScale              = 1f;
        GameManagerGlobal.IsGamePaused   = false;
        this.CurrentGameManager.ReSpawn();
        isLifeRemoved = false;
        this.MenuBuyLife.SetActive(false);
        player.SendMessage("ContinueGame");
    }

    /// <summary>
    /// Coroutine. If lives are still below zero after the purchase attempt, the game ends.
    /// Otherwise the next life costs twice as much, and play resumes the same way as in
    /// BuyLifeShop.
    /// </summary>
    public IEnumerator BuyLifeExternal()
    {
        bool success = this.steamManager.BuyLife(GameManagerGlobal.LifePrice);
        if (!success)
        {
            this.hudGlobal.Add("Not enough Gold Eggs or Network Error", Color.red, 5f);
        }

        if (SteamManager.LivesCurrent < 0)
        {
            this.MenuBuyLife.SetActive(false);
            this.GameOver();
            yield break;
        }

        GameManagerGlobal.LifePrice = GameManagerGlobal.LifePrice * 2;
        GameManagerGlobal.KilledBy  = 0;
        Time.timeScale              = 1f;
        GameManagerGlobal.IsGamePaused   = false;
        this.CurrentGameManager.ReSpawn();
        isLifeRemoved = false;
        this.MenuBuyLife.SetActive(false);
        player.SendMessage("ContinueGame");
    }

    /// <summary>
    /// The sound and the message panel appear only when UnlockAchievement returns true. The panel
    /// entry is 1 for GRAND_FINALE, for PAPARAZZI, for GIANT_EGG above difficulty 0, or when having
    /// all statuettes unlocks photo filter 5; otherwise it is 0.
    /// </summary>
    public bool DoReportEvent(SteamManager.Achievement achievement)
    {
        bool unlocked = this.steamManager.UnlockAchievement(achievement);
        if (unlocked)
        {
            this.audio.PlayOneShot(this.EggSound);
            int show = 0;

            if (achievement == SteamManager.Achievement.GRAND_FINALE || achievement == SteamManager.Achievement.PAPARAZZI)
            {
                show = 1;
            }

            if (achievement == SteamManager.Achievement.GIANT_EGG && this.steamManager.Difficulty > 0)
            {
                show = 1;
            }

            if (!this.steamManager.IsFilterUnlocked(5) && this.steamManager.IsAllStatuettesCollected)
            {
                this.steamManager.UnlockPhotoFilter(5);
                show = 1;
            }

            AUtoHidePanel.id_show_onstart = show;
            if (this.menuMessageAchieve != null)
            {
                this.menuMessageAchieve.SetActive(true);
            }
        }

        return unlocked;
    }

    /// <summary>
    /// Non-island levels ignore scores. Progress counts the raw points before any multiplier. Extra
    /// points skip progress and the tier multiplier but still get the perk and butterfly boosts.
    /// </summary>
    public void SetScore(int addscore, bool extra = false, bool isCollectible = false)
    {
        if (IslandId < 1) return;

        if (!extra)
        {
            TotalScoreCurrent += addscore;
            GameManagerGlobal.progressDone = (float)TotalScoreCurrent / (float)TotalScore;
            if (GameManagerGlobal.progressDone > 1)
            {
                GameManagerGlobal.progressDone = 1;
            }

            // Only during its timed window, tier 1 doubles the points and tier 3 triples them.
            // Example: 50 becomes 100 under double points.
            if (this.bonus_active)
            {
                if (this.bonus_awarded == 1)
                {
                    addscore = addscore * 2;
                }
                else
                {
                    if (this.bonus_awarded == 3)
                    {
                        addscore = addscore * 3;
                    }
                }
            }
        }

        // Score Collector multiplies by 1.1, and the result is rounded up to an int.
        float scoreMultiplier = ActivePerk == 5 ? 1.1f : 1;

        float prev = scoreMultiplier * addscore;

        addscore = (int)Mathf.Ceil(prev);

        // The butterfly bonus adds 1 per 25 points, and at least 1 for any score above 1. Example:
        // 100 becomes 104, 10 becomes 11, and 1 stays 1.
        if (NetworkHelper.Instance.IsBonusActive)
        {
            int buttFactor = addscore / 25;
            if (addscore > 1 && buttFactor == 0) buttFactor = 1;
            addscore += buttFactor;
        }

        // The popup is yellow for gains and red for zero or losses.
        if (addscore > 0)
        {
            this.hudScore.Add(addscore, Color.yellow, 0f);
        }
        else
        {
            this.hudScore.Add(addscore, Color.red, 0f);
        }

        // The label animates from the old score to the new one over 3 s through
        // AnimateGUITextValue, while score itself changes at once.
        Hashtable args = iTween.Hash(new object[]
        {
            "from",   score, 
            "to",     score + addscore, 
            "onUpdate", "AnimateGUITextValue", 
            "easeType", iTween.EaseType.easeInOutCubic,
            "time",   3f
        });

        iTween.ValueTo(base.gameObject, args);

        score += addscore;

        // Peers receive the final points. Extra points, island 13 points and collectible points
        // use SetScoreRemote; all others use SetScoreRemoteProg.
        if (PhotonNetwork.connected)
        {
            PhotonView pv = PhotonView.Get(player);
            if (extra || IslandId == 13 || isCollectible)
            {
                pv.RPC("SetScoreRemote", PhotonTargets.Others, addscore);
            }
            else
            {
                pv.RPC("SetScoreRemoteProg", PhotonTargets.Others, addscore);
            }
        }
    }

    /// <summary>
    /// Adds the opponent's points to score_opponent with the same 3 s label animation. With
    /// updateProgress set, they also raise the static progressDone, so the opponent's points move
    /// this client's bonus tiers.
    /// </summary>
    public void SetScoreRemotely(int addscore, bool updateProgress)
    {
        Hashtable args = iTween.Hash(new object[]
        {
            "from",   this.score_opponent, 
            "to",     this.score_opponent + addscore, 
            "onUpdate", "AnimateGUITextValue2", 
            "easeType", iTween.EaseType.easeInOutCubic,
            "time",   3f
        });

        iTween.ValueTo(base.gameObject, args);

        this.score_opponent += addscore;

        if (updateProgress)
        {
            TotalScoreCurrent += addscore;
            GameManagerGlobal.progressDone = (float)TotalScoreCurrent / (float)TotalScore;
            if (GameManagerGlobal.progressDone > 1)
            {
                GameManagerGlobal.progressDone = 1;
            }
        }
    }

    /// <summary>
    /// Ignored once progress points reach 0. The progress points clamp at 0, but score drops by the
    /// full amount, and peers receive the negative value.
    /// </summary>
    public void RemoveScore(int remove_score)
    {
        if (TotalScoreCurrent <= 0) return;

        TotalScoreCurrent -= remove_score;

        if (TotalScoreCurrent < 0) TotalScoreCurrent = 0;

        GameManagerGlobal.progressDone = (float)TotalScoreCurrent / (float)TotalScore;

        Hashtable args = iTween.Hash(new object[]
        {
            "from",   score, 
            "to",     score - remove_score, 
            "onUpdate", "AnimateGUITextValue", 
            "easeType", iTween.EaseType.easeInOutCubic,
            "time",   3f
        });

        iTween.ValueTo(base.gameObject, args);

        score -= remove_score;

        if (PhotonNetwork.connected)
        {
            PhotonView pv = PhotonView.Get(player);
            pv.RPC("SetScoreRemote", PhotonTargets.Others, -remove_score);
        }
    }

    /// <summary>
    /// Copied from SteamManager in Awake. It decides whether the eggs label shows a total and
    /// whether Start restores a saved perk.
    /// </summary>
    private int player_level = 0;

    public int score_opponent = 0;

    /// <summary>
    /// Totals and their display strings, written by ShowFinalGui.
    /// </summary>
    public static int completeScore;
    public string formattedTimeBonus;
    public float timeBonus;
    public int lifeBonus;
    public string formattedEggsBonus;
    public float eggsBonus;
    public string formattedFoodBonus;
    public float foodBonus;
    public int goldEggsOnStart;
    public static bool IsNewNameRegStarted;

    /// <summary>
    /// Raises eggsTotal by one. Above level 0 the label is rewritten in found/total form, which
    /// needs EggsFoundLabel to exist.
    /// </summary>
    public void AddEgg()
    {
        this.eggsTotal = this.eggsTotal + 1;
        if (this.player_level > 0)
        {
            this.EggsFoundLabel.text = this.eggsFound.ToString() + "/" + this.eggsTotal.ToString();
        }
    }
  
    /// <summary>
    /// Without the label nothing changes, eggsFound included. Otherwise the count goes up by one
    /// and the label shows found/total above level 0, or the bare count at level 0.
    /// </summary>
    public void FoundEgg()
    {
        if (this.EggsFoundLabel == null) return;

        this.eggsFound = this.eggsFound + 1;
        this.EggsFoundLabel.text = this.eggsFound.ToString();
        if (this.player_level > 0)
        {
            this.EggsFoundLabel.text += "/" + this.eggsTotal.ToString();
        }
    }

    public void HideGui()
    {
        this.HideDisabledSkills(-1);
    }

    /// <summary>
    /// Non-island levels ignore it. Example: an amount of 2 with TotalScore 10 sets progressLost to
    /// 0.2, and the HUD bars show Bonus Lost.
    /// </summary>
    public void DoLostProgress(int amount)
    {
        if (IslandId < 1) return;

        TotalLostCurrent += amount;
        GameManagerGlobal.progressLost = (float)TotalLostCurrent / (float)TotalScore;

        this.hudBars.Add("Bonus Lost", Color.gray, 0f);
    }

    /// <summary>
    /// Each food gives 50 progress points through SetScore. With addOnly it is counted silently,
    /// with no sound or message.
    /// </summary>
    public void FoundFood(bool addOnly)
    {
        this.SetScore(50, false);
        ++this.foodFound;

        if (addOnly) return;

        this.audio.PlayOneShot(this.EggSound);

        int foodNr = UnityEngine.Random.Range(0, this.foodList.Length);

        string msg = string.Empty;
        // The all-collected message appears when the count equals foodTotal, and on island 6 it
        // also reports GOURMET.
        if (this.foodFound == this.foodTotal)
        {
            msg = string.Format("You found {0}! [00FF00]ALL[-] the food collected!", this.foodList[foodNr], this.foodFound, this.foodTotal);
            if (this.IslandId == 6)
            {
                this.DoReportEvent(SteamManager.Achievement.GOURMET);
            }
        }
        else
        {
            msg = string.Format("You found {0}! [Food: [00FF00]{1}[-] of [00FF00]{2}[-]]", this.foodList[foodNr], this.foodFound, this.foodTotal);
        }

        this.hud.Add(msg, Color.yellow, 3f);
    }

    public void PlayEgg()
    {
        this.audio.PlayOneShot(this.EggSound);
    }

    /// <summary>
    /// The integer Range excludes 3, so each of the three clips plays with a one-in-three chance,
    /// at volume 0.2.
    /// </summary>
    public void PlayBonus()
    {
        var soundIndex = UnityEngine.Random.Range(0, 3);

        if (soundIndex == 0)
        {
            this.audio.PlayOneShot(this.BonusSound1, 0.2F);
        }
        else if (soundIndex == 1)
        {
            this.audio.PlayOneShot(this.BonusSound2, 0.2F);
        }
        else
        {
            this.audio.PlayOneShot(this.BonusSound3, 0.2F);
        }
    }

    /// <summary>
    /// The bonus fires only on exactly the third call on island 4, so later calls do not repeat it.
    /// </summary>
    public void TeleportFixed()
    {
        this.teleportCount++;

        if (IslandId == 4 && this.teleportCount == 3)
        {
            this.hud.Add("Bonus! \"[00FF00]Network Restored![-]\"", Color.yellow, 1.0f);
            this.SetScore(250, false);
            this.DoReportEvent(SteamManager.Achievement.NETWORK);
        }
    }

    /// <summary>
    /// Public entry point that starts the private RemoveLife coroutine.
    /// </summary>
    public void RemoveLifeRemote()
    {
        StartCoroutine(RemoveLife());
    }

    /// <summary>
    /// Runs for photo_changed and at the end of Awake. Without the CAMERA achievement the group
    /// stays hidden. The first showing applies initValue, and later calls only refresh the counter.
    /// </summary>
    public void SetupPhotoCamera(int initValue)
    {
        if (this.steamManager.IsAchieved(SteamManager.Achievement.CAMERA))
        {
            if (!photoGroup.activeSelf)
            {
                photoGroup.SetActive(true);
                this.UpdatePhotoCounter(initValue);
            }
            else
            {
                this.UpdatePhotoCounter(0);
            }
        }
        else
        {
            photoGroup.SetActive(false);
        }
    }

    /// <summary>
    /// change is added to the photos left; -1 marks a photo taken, which also raises p_count and
    /// reports SHOOTER exactly at the 50th. Example: 10 left with change -1 gives 9 left, and
    /// p_count goes from 49 to 50. Both values are written back to SteamManager.
    /// </summary>
    public void UpdatePhotoCounter(int change)
    {
        if (change == -1)
        {
            p_count++;
            if (p_count == 50)
            {
                this.DoReportEvent(SteamManager.Achievement.SHOOTER);
            }
        }

        int photosLeft = steamManager.m_photo_left + change;
        this.photoCounter.text = photosLeft.ToString();
        steamManager.m_photo_left = photosLeft;

        this.steamManager.m_photo_count = p_count;
    }

    #endregion
}
