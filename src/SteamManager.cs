/*
 * Holds the game's progress in memory and mirrors it to Steam user stats. Everything is read in
 * OnUserStatsReceived, and each change calls StoreStats, which writes every stat and counts
 * pending stores until OnUserStatsStored brings the count back to zero and ScoreStored tells the
 * end screen. Until the stats arrive, StoreStats writes nothing and only records an error.
 * Leaderboard work is a chain of Steam call results: WithBoard finds the island's board and queues
 * callers, UploadScore sends the score, RetrieveLeaderboardData downloads the rows around the
 * player and then the friends' rows, and RanksDone fills the end screen. Changes are announced
 * through Messenger events such as gold_changed, medal_received and photo_changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Steamworks;
using UnityEngine;

// Keeps the player's progress (eggs, gold eggs, level, islands, photos, companions, flags) and
// achievements in Steam stats, runs the egg shop, saves island scores to Steam leaderboards and loads
// the subscribed workshop skins. One instance lives across scene loads.
public class SteamManager : MonoBehaviour
{
	/// <summary>
	/// Each value's number is its index in infos and achieved, and ToString gives the name passed
	/// to Steam's SetAchievement and GetAchievement. IsCollectible and IsAllStatuettesCollected use
	/// ranges of this order, so inserting a value shifts them.
	/// </summary>
	public enum Achievement
	{
		ISLAND_COMPLETED, FISHER, FULL_HOUSE, COUNT_TREE, NETWORK, LICENSE_TO_EGG, EGG_CHAIN, EGG_COLLECTOR,
		TREASURE_ISLAND, RARE_EGG, GIANT_EGG, DIRTY, MUDFISH, PALM_DOWN, GOURMET, ENTOMOLOGIST,
		GRAND_FINALE, SERIOUS_INTENTIONS, GOAL, CAMERA, SHOOTER, PAPARAZZI,
		OSRIK, DEDRIK, DAGNA, EGBERT, AGMUND, MORGEN, MANFRED, ALARICE, BATHILDA, ALDA, DOLL,
		CHICK_ISLAND, ESCAPE_MASTER,
		// 35..46: hats 1..12 (HatControl), in the order of medals 200..211.
		SANTA_HAT, HAT_SEA, COWBOY_HAT, GREEN_HAT, SUNGLASSES, WHITE_HAT, PEAKED_HAT, STRANGE_HAT,
		ELEGANT_HAT, CORK_HAT, BOWLER_HAT, PUMPKIN_HEAD,
		HEART_GLASSES, APPRENTICE,
		// 49..58: skins 1..10 (SkinControl), in the order of medals 301..310.
		DOMINO, LIZARD, TIGER, STRIPED, BW, CHEETAH, ZEBRA, CHICKEN, COW, BAMBOO,
		EGG_MASTER, SHARP_VISION, FAST_WALKER, JUMPER, HEAVY_HITTER, SCORE_COLLECTOR, SPRINTER, BRAWLER,
		EGGS_CONVERTER, EGGS_CONVERTER_SPEED, EGGS_CONVERTER_SUPER, WATER_CONTROL,
		DOUBLE_CHICK, LOBSTER, RAPSODY, FULL_PRIDE, SUPREMACY,
	}

	/// <summary>
	/// Name and description copied out of infos by GetAchievementInfo.
	/// </summary>
	public class Achievement_t
	{
		public string m_strName;
		public string m_strDescription;
	}

	/// <summary>
	/// Cached per Steam user in friendImages; picture is null when Avatar could not read an image.
	/// </summary>
	public class Persona
	{
		public string name;
		public Texture2D picture;
	}

	/// <summary>
	/// One loaded workshop skin; the text form of id is what PlayerPrefs keeps to remember the
	/// chosen skin.
	/// </summary>
	public class UgcItem
	{
		public PublishedFileId_t id;
		public Texture skinTexture;
	}

	/// <summary>
	/// entries holds the global rows around the player (or the top five), entriesFriends holds the
	/// friends' rows; OnEntries clears and refills both.
	/// </summary>
	public class LeaderboardData
	{
		public BetterList<LeaderboardEntry_t> entries = new BetterList<LeaderboardEntry_t>();
		public BetterList<LeaderboardEntry_t> entriesFriends = new BetterList<LeaderboardEntry_t>();
	}

	private class AchievementInfo
	{
		public Achievement id;
		/// <summary>
		/// Id broadcast with medal_received when the achievement unlocks.
		/// </summary>
		public int medal;
		public string name;
		public string desc;

		public AchievementInfo(Achievement id, int medal, string name, string desc)
		{
			this.id = id;
			this.medal = medal;
			this.name = name;
			this.desc = desc;
		}
	}

	/// <summary>
	/// Index 0 of the per-island arrays holds no saved score: scores[0] is 0 and m_iPercent[0] is
	/// the average of islands 1 to 13.
	/// </summary>
	private const int IslandCount = 14;
	private const int MaxLives = 3;
	/// <summary>
	/// Size of ugcSubscribedItems; subscribed items past this count are not loaded.
	/// </summary>
	private const int MaxWorkshopSkins = 11;
	/// <summary>
	/// Photos added to m_photo_left per cartridge pack bought.
	/// </summary>
	private const int PhotoPack = 10;
	/// <summary>
	/// Medal id broadcast when the player gains a level.
	/// </summary>
	private const int GoldEggMedal = 999;

	// Medal 0: VisualizeAchievement has no pop-up for it.
	private static readonly AchievementInfo[] infos = Table(
		new AchievementInfo(Achievement.ISLAND_COMPLETED, 2, "Island Completed", "You completed an island."),
		new AchievementInfo(Achievement.FISHER, 11, "Skilled fisher", "You caught all fish on the second island."),
		new AchievementInfo(Achievement.FULL_HOUSE, 12, "Full House", "You collected all available bonuses on Tiny Island."),
		new AchievementInfo(Achievement.COUNT_TREE, 14, "Count on tree", "You solved the tree puzzle on the first island."),
		new AchievementInfo(Achievement.NETWORK, 16, "Network Restored!", "You activated all portals on Island 4."),
		new AchievementInfo(Achievement.LICENSE_TO_EGG, 18, "License to Egg", "You collected two eggs in the blink of an eye."),
		new AchievementInfo(Achievement.EGG_CHAIN, 19, "Triple Egg Chain!", "You collected the third Egg in a split second."),
		new AchievementInfo(Achievement.EGG_COLLECTOR, 50, "Eggs Collector", "You collected all eggs on some island."),
		new AchievementInfo(Achievement.TREASURE_ISLAND, 52, "Treasure Island", "You found the Treasure Island."),
		new AchievementInfo(Achievement.RARE_EGG, 53, "Rare Egg", "You haven't seen such a Rare Egg before."),
		new AchievementInfo(Achievement.GIANT_EGG, 54, "Bring me the Egg", "You unraveled destiny of the giant egg."),
		new AchievementInfo(Achievement.DIRTY, 55, "Dirty, dirty Ostrich", "You do like to play dirty, don't you?"),
		new AchievementInfo(Achievement.MUDFISH, 56, "Mud Fish", "You found a fish in a mud!"),
		new AchievementInfo(Achievement.PALM_DOWN, 57, "Palm Down", "You destroyed over 50 palm trees on one island!"),
		new AchievementInfo(Achievement.GOURMET, 58, "Gourmet", "You found the all hidden food on island six!"),
		new AchievementInfo(Achievement.ENTOMOLOGIST, 59, "Entomologist", "You caught 7 butterflies!"),
		new AchievementInfo(Achievement.GRAND_FINALE, 60, "Grand Finale", "You finished the game!"),
		new AchievementInfo(Achievement.SERIOUS_INTENTIONS, 61, "Serious Intentions", "You survived on the cloud #11 for 5 minutes!"),
		new AchievementInfo(Achievement.GOAL, 62, "Goal!", "You scored a goal while playing with food!"),
		new AchievementInfo(Achievement.CAMERA, 64, "Look Ma, a Camera!", "You found the Photo Camera!"),
		new AchievementInfo(Achievement.SHOOTER, 65, "I like to shoot things", "You took 50 photos."),
		new AchievementInfo(Achievement.PAPARAZZI, 0, "Paparazzi", "You took a photo of every trophy."),
		new AchievementInfo(Achievement.OSRIK, 101, "Statuette of Osrik", "Depicts Osrik, uncle of Ostrich."),
		new AchievementInfo(Achievement.DEDRIK, 102, "Statuette of Dedrik", "Depicts Dedrik, grandpa of Ostrich."),
		new AchievementInfo(Achievement.DAGNA, 103, "Statuette of Dagna", "Depicts Dagna, niece of Ostrich."),
		new AchievementInfo(Achievement.EGBERT, 104, "Statuette of Egbert", "Depicts Egbert, brother of Ostrich."),
		new AchievementInfo(Achievement.AGMUND, 105, "Statuette of Agmund", "Depicts Agmund, cousin of Ostrich."),
		new AchievementInfo(Achievement.MORGEN, 106, "Statuette of Morgen", "Depicts Morgen, father of Ostrich."),
		new AchievementInfo(Achievement.MANFRED, 107, "Statuette of Manfred", "Depicts Manfred, nephew of Ostrich."),
		new AchievementInfo(Achievement.ALARICE, 108, "Statuette of Alarice", "Depicts Alarice, aunt of Ostrich."),
		new AchievementInfo(Achievement.BATHILDA, 109, "Statuette of Bathilda", "Depicts Bathilda, sister of Ostrich."),
		new AchievementInfo(Achievement.ALDA, 110, "Statuette of Alda", "Depicts Alda, mother of Ostrich."),
		new AchievementInfo(Achievement.DOLL, 111, "Vanessa Doll", "You found a beautiful doll."),
		new AchievementInfo(Achievement.CHICK_ISLAND, 0, "Chicken Ring", "You found the ring of the City of Lost Chickens."),
		new AchievementInfo(Achievement.ESCAPE_MASTER, 0, "Escape Master", "You escaped on a harder difficulty."),
		new AchievementInfo(Achievement.SANTA_HAT, 200, "Santa's Hat", "You found the Santa's Hat!"),
		new AchievementInfo(Achievement.HAT_SEA, 201, "Hat of See Dog", "You found the Hat of See Dog!"),
		new AchievementInfo(Achievement.COWBOY_HAT, 202, "Cowboy Hat", "You found the Cowboy Hat!"),
		new AchievementInfo(Achievement.GREEN_HAT, 203, "Green Hat", "You found the Green Hat!"),
		new AchievementInfo(Achievement.SUNGLASSES, 204, "Sunglasses", "You found the Sunglasses!"),
		new AchievementInfo(Achievement.WHITE_HAT, 205, "White Hat", "You found the White Hat!"),
		new AchievementInfo(Achievement.PEAKED_HAT, 206, "Peaked Cap", "You found the Peaked Cap!"),
		new AchievementInfo(Achievement.STRANGE_HAT, 207, "Strange Hat", "You found the Strange Hat!"),
		new AchievementInfo(Achievement.ELEGANT_HAT, 208, "Elegant Hat", "You found the Elegant Hat!"),
		new AchievementInfo(Achievement.CORK_HAT, 209, "Cork Hat", "You found the Cork Hat!"),
		new AchievementInfo(Achievement.BOWLER_HAT, 210, "Bowler Hat", "You found the Bowler Hat!"),
		new AchievementInfo(Achievement.PUMPKIN_HEAD, 211, "Pumpkin Head", "You found the Pumpkin Head!"),
		new AchievementInfo(Achievement.HEART_GLASSES, 222, "Heart Glasses", "You found the Heart-Shaped Glasses!"),
		new AchievementInfo(Achievement.APPRENTICE, 0, "Apprentice", "You published a skin in the Workshop."),
		new AchievementInfo(Achievement.DOMINO, 301, "Domino", "You found a new skin: \"Domino\"!"),
		new AchievementInfo(Achievement.LIZARD, 302, "Lizard", "You found a new skin: \"Lizard\"!"),
		new AchievementInfo(Achievement.TIGER, 303, "Tiger", "You found a new skin: \"Tiger\"!"),
		new AchievementInfo(Achievement.STRIPED, 304, "Striped", "You found a new skin: \"Striped\"!"),
		new AchievementInfo(Achievement.BW, 305, "Black & White", "You found a new skin: \"Black & White\"!"),
		new AchievementInfo(Achievement.CHEETAH, 306, "Cheetah", "You found a new skin: \"Cheetah\"!"),
		new AchievementInfo(Achievement.ZEBRA, 307, "Zebra", "You found a new skin: \"Zebra\"!"),
		new AchievementInfo(Achievement.CHICKEN, 308, "Chicken", "You found a new skin: \"Chicken\"!"),
		new AchievementInfo(Achievement.COW, 309, "Cow", "You found a new skin: \"Cow\"!"),
		new AchievementInfo(Achievement.BAMBOO, 310, "Bamboo", "You found a new skin: \"Bamboo\"!"),
		new AchievementInfo(Achievement.EGG_MASTER, 500, "Eggs Master", "You got Eggs Master skill."),
		new AchievementInfo(Achievement.SHARP_VISION, 501, "Sharp Vision", "You got Sharp Vision ability."),
		new AchievementInfo(Achievement.FAST_WALKER, 502, "Fast Walker", "You got Fast Walker ability."),
		new AchievementInfo(Achievement.JUMPER, 503, "Jumper", "You got Jumper ability."),
		new AchievementInfo(Achievement.HEAVY_HITTER, 504, "Heavy Hitter", "You got Heavy Hitter ability."),
		new AchievementInfo(Achievement.SCORE_COLLECTOR, 505, "Score Collector", "You got Score Collector ability."),
		new AchievementInfo(Achievement.SPRINTER, 506, "Sprinter", "You got Sprinter skill."),
		new AchievementInfo(Achievement.BRAWLER, 507, "Brawler", "You got Brawler skill."),
		new AchievementInfo(Achievement.EGGS_CONVERTER, 550, "Egg Converter", "You activated Egg Converter."),
		new AchievementInfo(Achievement.EGGS_CONVERTER_SPEED, 551, "Egg Converter Speed", "You increased Egg Converter Speed."),
		new AchievementInfo(Achievement.EGGS_CONVERTER_SUPER, 552, "Egg Converter Superior", "You increased Egg Converter efficiency."),
		new AchievementInfo(Achievement.WATER_CONTROL, 554, "Water Control Device", "You unlocked Water Control Device."),
		new AchievementInfo(Achievement.DOUBLE_CHICK, 0, "Double Shot", "You saved two chickens in a split second."),
		new AchievementInfo(Achievement.LOBSTER, 0, "Lobster Ball", "You kicked a lobster into the gate."),
		new AchievementInfo(Achievement.RAPSODY, 0, "Rapsody", "You crushed five skeletons with palm trees."),
		new AchievementInfo(Achievement.FULL_PRIDE, 0, "Full Pride", "You have three pet companions."),
		new AchievementInfo(Achievement.SUPREMACY, 0, "Supremacy", "You won three co-op games."));

	// Island chain: winning an island opens these ones (3 comes with TREASURE_ISLAND, 6 with GIANT_EGG,
	// 13 with CHICK_ISLAND).
	private static readonly int[][] nextIslands = {
		new int[0], new[] { 2 }, new[] { 4 }, new int[0], new[] { 5 }, new[] { 7 }, new int[0],
		new[] { 8 }, new[] { 9 }, new[] { 10 }, new[] { 11 }, new[] { 12 }, new int[0], new int[0],
	};

	/// <summary>
	/// Reset to MaxLives in Awake and on each scene load; BuyLife can raise it above MaxLives.
	/// </summary>
	public static int LivesCurrent = MaxLives;
	/// <summary>
	/// Raised by UnlockAchievement for statuettes, the doll, the chick ring, hats and skins.
	/// </summary>
	public static int NewCollectibleCount;
	public static bool IsNewBest;
	public static bool IsNewBestCoop;
	public static bool IsNewLevel;
	public static bool IsRanksUpdated;
	/// <summary>
	/// False from SaveScore or ResetGame until ScoreStored runs after the pending stores complete
	/// or could not start.
	/// </summary>
	public static bool IsScoreSaved = true;
	/// <summary>
	/// Result of SteamAPI.Init in Awake; set back to false in OnDestroy after shutdown.
	/// </summary>
	public static bool IsSteamRunning;
	/// <summary>
	/// Latest failure text, copied to the end screen; SaveScore clears it at its start.
	/// </summary>
	public static string LastError = string.Empty;
	/// <summary>
	/// Static, so the prices survive when the instance is replaced; FillPrices runs only while the
	/// table is empty.
	/// </summary>
	public static Dictionary<int, int[]> Prises = new Dictionary<int, int[]>();
	public static List<int> WatchedItems = new List<int>();

	/// <summary>
	/// The kept copy; the lifecycle methods check instance == this because a duplicate still gets
	/// OnEnable, OnDisable and OnDestroy calls while it is being destroyed.
	/// </summary>
	private static SteamManager instance;

	public int tempDifficulty = -1;
	public int Eggs;
	public int Gold;
	public int PlayerLevel;
	/// <summary>
	/// Index into ugcSubscribedItems; 0 when the saved choice is not among the loaded skins.
	/// </summary>
	public int UgcCurrentSkinIndex;
	/// <summary>
	/// Filled from index 0 without gaps; slots after the last loaded skin are null.
	/// </summary>
	public UgcItem[] ugcSubscribedItems = new UgcItem[MaxWorkshopSkins];
	public Texture defaultWorkshopTexture;
	public Texture defaultWorkshopTexturePreview;
	public int eggsConsumed;
	public int eggsProduced;
	/// <summary>
	/// Keyed by Steam user; AddPersona adds an entry for each downloaded leaderboard row and never
	/// refreshes an existing one.
	/// </summary>
	public Dictionary<CSteamID, Persona> friendImages = new Dictionary<CSteamID, Persona>();
	public CSteamID m_SteamID;
	/// <summary>
	/// Saved as stats comp_0 to comp_4; -1 is also the value read back when a stat is missing.
	/// </summary>
	public int[] m_comp = { -1, -1, -1, -1, -1 };
	public int m_games_completed;
	/// <summary>
	/// Best progress per island, clamped to 0..100 in SaveScore.
	/// </summary>
	public int[] m_iPercent = new int[IslandCount];
	public int m_is_finished;
	public LeaderboardData[] m_leaderboards = new LeaderboardData[IslandCount];
	/// <summary>
	/// -1 until the stats load or when the stat was never set; 1 enables the friend-passed result
	/// of SaveScore and ticks the settings checkbox.
	/// </summary>
	public int m_notify = -1;
	public int m_photo_count;
	public int m_photo_left;
	public int m_photo_published;
	public int m_reviewed;
	public int mp_total;
	public int mp_won;

	/// <summary>
	/// Parallel to infos by Achievement index; overwritten from Steam in OnUserStatsReceived.
	/// </summary>
	private bool[] achieved = new bool[infos.Length];
	/// <summary>
	/// Best score per island; -1 while Steam is running but the stats have not arrived.
	/// </summary>
	private int[] scores = new int[IslandCount];
	/// <summary>
	/// Game+ count, raised by ResetGame and set back to 0 by ResetDifficulty.
	/// </summary>
	private int difficulty;
	private int experience;
	/// <summary>
	/// Bit i set means island i is unlocked; SaveScore sets bits from nextIslands, e.g. winning
	/// island 4 sets bit 5 (value 32).
	/// </summary>
	private int islands;
	/// <summary>
	/// Bit per photo filter; SaveScore sets bit 0 at 50% average progress and bit 4 at 100% on any
	/// island.
	/// </summary>
	private int filters;
	/// <summary>
	/// Bit per photo trophy; IsAllPhotoTaken reads -1 (all 32 bits) as complete.
	/// </summary>
	private int photoTrophies;
	/// <summary>
	/// Whole hours since the Unix epoch at the last converter check.
	/// </summary>
	private int converterTime;
	/// <summary>
	/// Fed hours not yet turned into a gold egg, kept below the converter period.
	/// </summary>
	private int converterHours;
	private bool statsReceived;
	/// <summary>
	/// Count of started StoreStats calls whose UserStatsStored_t callback has not come yet.
	/// </summary>
	private int storesPending;
	/// <summary>
	/// The end screen found by the last SaveScore; guiEndIsland is its island, and RanksDone fills
	/// it only for that island.
	/// </summary>
	private GuiEnd guiEnd;
	private int guiEndIsland = -1;
	/// <summary>
	/// Global rank from the last successful upload, used by RanksDone when the player is not among
	/// the downloaded rows.
	/// </summary>
	private int uploadedRank;
	private SteamLeaderboard_t[] boards = new SteamLeaderboard_t[IslandCount];
	/// <summary>
	/// Non-null while FindOrCreateLeaderboard is in flight for that island; holds the actions to
	/// run when the handle arrives.
	/// </summary>
	private List<Action<SteamLeaderboard_t>>[] boardWaiters = new List<Action<SteamLeaderboard_t>>[IslandCount];
	private bool[] boardFound = new bool[IslandCount];
	/// <summary>
	/// Kept in fields so OnDestroy can unregister them.
	/// </summary>
	private Steamworks.Callback<UserStatsReceived_t> statsReceivedCallback;
	private Steamworks.Callback<UserStatsStored_t> statsStoredCallback;
	private Steamworks.Callback<ItemInstalled_t> itemInstalledCallback;

	// A co-op match plays at the host's difficulty (tempDifficulty) until it is set back to -1.
	public int Difficulty
	{
		get { return tempDifficulty >= 0 ? tempDifficulty : difficulty; }
	}

	public bool IsAllPhotoTaken
	{
		// -1 has all 32 bits set, which UnlockPhotoTrophy reaches only after indices 0 to 31 are
		// all unlocked.
		get { return photoTrophies == -1; }
	}

	public bool IsAllStatuettesCollected
	{
		get
		{
			// Depends on OSRIK to ALDA being consecutive in the enum; DOLL is not checked.
			for (Achievement a = Achievement.OSRIK; a <= Achievement.ALDA; a++)
			{
				if (!IsAchieved(a)) return false;
			}
			return true;
		}
	}

	private void Awake()
	{
		// A second copy, created when a scene holding this object loads again, removes itself so
		// the first one keeps its state.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		// The static state belongs to no instance, so it is reset here.
		LivesCurrent = MaxLives;
		NewCollectibleCount = 0;
		IsNewBest = IsNewBestCoop = IsNewLevel = IsRanksUpdated = false;
		IsScoreSaved = true;
		LastError = string.Empty;
		WatchedItems.Clear();
		if (Prises.Count == 0) FillPrices();

		for (int i = 0; i < IslandCount; i++)
		{
			m_leaderboards[i] = new LeaderboardData();
		}
		// Empty textures are created when none is assigned in the inspector, so readers get a
		// non-null texture.
		if (defaultWorkshopTexture == null) defaultWorkshopTexture = Blank("WorkshopSkinTemplate", 256);
		if (defaultWorkshopTexturePreview == null) defaultWorkshopTexturePreview = Blank("WorkshopSkinPreview", 64);

		IsSteamRunning = SteamAPI.Init();
		// Without Steam, statsReceived never turns true, so StoreStats later only records the
		// error and ScoreStored runs at once.
		if (!IsSteamRunning)
		{
			LastError = "Steam is not running";
			return;
		}
		// Scores stay unknown (-1) until the stats arrive.
		for (int i = 0; i < IslandCount; i++) scores[i] = -1;
		m_SteamID = SteamUser.GetSteamID();
		// The callbacks are registered before RequestCurrentStats, so its UserStatsReceived_t
		// result has a handler when it comes.
		statsReceivedCallback = Steamworks.Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		statsStoredCallback = Steamworks.Callback<UserStatsStored_t>.Create(OnUserStatsStored);
		itemInstalledCallback = Steamworks.Callback<ItemInstalled_t>.Create(OnItemInstalled);
		SteamUserStats.RequestCurrentStats();
		LoadWorkshopItems();
		// Delivered at once, so scripts of the first scene see the stats in their Start.
		SteamAPI.RunCallbacks();
	}

	private void OnEnable()
	{
		// Only the kept instance listens, so a duplicate being destroyed neither adds nor removes
		// the listener.
		if (instance == this) Messenger<int, string>.AddListener("app_check", OnAppCheck);
	}

	private void OnDisable()
	{
		if (instance == this) Messenger<int, string>.RemoveListener("app_check", OnAppCheck);
	}

	private void Update()
	{
		// Pumps Steam callbacks and call results each frame; the stats and leaderboard handlers
		// all run from here.
		if (instance == this && IsSteamRunning) SteamAPI.RunCallbacks();
	}

	private void Start()
	{
		// Covers the first scene; OnLevelWasLoaded covers the later ones.
		ShowNotify();
	}

	private void OnLevelWasLoaded(int level)
	{
		if (instance != this) return;
		LivesCurrent = MaxLives;
		ShowNotify();
	}

	// The settings checkbox shows the saved notify choice; ButtonNotifyFriends finds the value it
	// already holds, so nothing is stored.
	private void ShowNotify()
	{
		ButtonNotifyFriends notify = FindObjectOfType<ButtonNotifyFriends>();
		// The checkbox is set only after the stats have loaded and a choice was saved (m_notify 0
		// or more).
		if (statsReceived && m_notify >= 0 && notify != null) notify.GetComponent<UICheckbox>().isChecked = m_notify == 1;
	}

	private void OnApplicationQuit()
	{
		// Last save of whatever is in memory.
		if (instance == this) StoreStats();
	}

	private void OnDestroy()
	{
		if (instance != this || !IsSteamRunning) return;
		// Handlers are unregistered before Shutdown, and only by the instance that registered
		// them.
		statsReceivedCallback.Unregister();
		statsStoredCallback.Unregister();
		itemInstalledCallback.Unregister();
		SteamAPI.Shutdown();
		IsSteamRunning = false;
	}

	public bool IsAchieved(Achievement achievement)
	{
		int i = (int)achievement;
		// Out-of-range values, such as a cast int, read as not achieved.
		return i >= 0 && i < achieved.Length && achieved[i];
	}

	// True only the first time: the achievement is set in Steam, pays one gold egg and shows its medal.
	public bool UnlockAchievement(Achievement achievement)
	{
		int i = (int)achievement;
		// Already unlocked ones return false, so the gold egg and the medal are given once.
		if (i < 0 || i >= achieved.Length || achieved[i]) return false;
		achieved[i] = true;
		// Before the stats load, the flag is set in memory only; OnUserStatsReceived then
		// overwrites achieved and Gold from Steam.
		if (IsSteamRunning && statsReceived) SteamUserStats.SetAchievement(achievement.ToString());
		Gold++;
		if (IsCollectible(achievement)) NewCollectibleCount++;
		// Starts the converter clock at the current hour, so RunConverter counts from the unlock.
		if (achievement == Achievement.EGGS_CONVERTER) converterTime = Hours();
		StoreStats();
		// Only entries with a medal above 0 broadcast medal_received; gold_changed follows in
		// every case.
		if (infos[i].medal > 0) Messenger<int>.Broadcast("medal_received", infos[i].medal);
		Messenger.Broadcast("gold_changed");
		return true;
	}

	public Achievement_t GetAchievementInfo(Achievement achievement)
	{
		Achievement_t info = new Achievement_t();
		// Indexes infos directly, so an Achievement outside the table throws
		// IndexOutOfRangeException.
		info.m_strName = infos[(int)achievement].name;
		info.m_strDescription = infos[(int)achievement].desc;
		return info;
	}

	public void StoreStats()
	{
		// Every stat is written on each call, not only the changed ones.
		if (IsSteamRunning && statsReceived)
		{
			WriteStats();
			// A started store is counted, and ScoreStored waits for OnUserStatsStored; otherwise
			// the error is recorded and ScoreStored runs at once, so the end screen still learns
			// that saving finished.
			if (SteamUserStats.StoreStats())
			{
				storesPending++;
				return;
			}
		}
		LastError = IsSteamRunning ? "Steam stats are not loaded" : "Steam is not running";
		ScoreStored();
	}

	public bool BuyLife(int price)
	{
		// The price must be positive; e.g. Gold 3 and price 2 leave Gold 1 and one more life.
		if (price <= 0 || Gold < price) return false;
		Gold -= price;
		LivesCurrent++;
		StoreStats();
		Messenger.Broadcast("gold_changed");
		return true;
	}

	public bool CanPurchaseItem(int shopId)
	{
		int[] price;
		if (!Prises.TryGetValue(shopId, out price)) return false;
		// A 0 in a slot means that currency cannot pay; e.g. shop 551 is { 0, 5 } and needs 5 gold
		// eggs however many eggs there are.
		return (price[0] > 0 && Eggs >= price[0]) || (price[1] > 0 && Gold >= price[1]);
	}

	// Paid with eggs, or with gold eggs when the eggs do not cover it (currency 1 prefers gold). Items
	// above 27 unlock their achievement once; the others are photo cartridge packs.
	public bool BuyItem(int shopId, Achievement achievement, int currency)
	{
		int[] price;
		if (!Prises.TryGetValue(shopId, out price)) return false;
		// Unlock items already owned are refused before any payment.
		if (shopId > 27 && IsAchieved(achievement)) return false;
		bool byEggs = price[0] > 0 && Eggs >= price[0];
		bool byGold = price[1] > 0 && Gold >= price[1];
		if (!byEggs && !byGold) return false;
		// Example: shop 500 is { 10, 1 }; with Eggs 15, Gold 2 and currency 1 both cover it, the
		// condition is false, and Gold drops to 1.
		if (byEggs && (currency == 0 || !byGold))
		{
			Eggs -= price[0];
		}
		else
		{
			Gold -= price[1];
		}
		if (shopId > 27)
		{
			// UnlockAchievement saves the stats itself, so only the photo branch needs its own
			// StoreStats.
			UnlockAchievement(achievement);
		}
		else
		{
			// The listed ids up to 27 (25, 26 and 27) each add one pack.
			m_photo_left += PhotoPack;
			StoreStats();
			Messenger<int>.Broadcast("photo_changed", 0);
		}
		Messenger.Broadcast("gold_changed");
		return true;
	}

	// Game+: one difficulty step up, islands and their scores start over; achievements, eggs and level
	// stay.
	public void ResetGame()
	{
		difficulty++;
		islands = 0;
		for (int i = 0; i < IslandCount; i++)
		{
			// Scores go to 0 rather than -1, so they read as known.
			scores[i] = 0;
			m_iPercent[i] = 0;
		}
		m_is_finished = 0;
		// Marks the save as pending so ScoreStored reports to the end screen when this store
		// completes.
		IsScoreSaved = false;
		StoreStats();
	}

	public void ResetDifficulty()
	{
		difficulty = 0;
		StoreStats();
	}

	public bool IsIslandUnlocked(int islandId)
	{
		// Islands 0 and 1 are always open; 3, 6 and 13 also open through their achievements, and
		// any island from 2 up opens through its bit.
		if (islandId == 0 || islandId == 1) return true;
		if (islandId == 3 && IsAchieved(Achievement.TREASURE_ISLAND)) return true;
		if (islandId == 6 && IsAchieved(Achievement.GIANT_EGG)) return true;
		if (islandId == 13 && IsAchieved(Achievement.CHICK_ISLAND)) return true;
		// Example: islands = 20 (bits 2 and 4) unlocks islands 2 and 4.
		return islandId > 1 && islandId < IslandCount && (islands & (1 << islandId)) != 0;
	}

	public int GetScore(int islandId)
	{
		// Returns -1 for a valid island while the stats are still loading.
		return islandId >= 0 && islandId < IslandCount ? scores[islandId] : 0;
	}

	public bool IsPhotoTrophyUnlocked(int index)
	{
		// Indices stop at 31 because photoTrophies is a 32-bit mask.
		return index >= 0 && index < 32 && (photoTrophies & (1 << index)) != 0;
	}

	public bool UnlockPhotoTrophy(int index)
	{
		if (index < 0 || index >= 32 || IsPhotoTrophyUnlocked(index)) return false;
		// Not stored here; the new bit reaches Steam with the next StoreStats.
		photoTrophies |= 1 << index;
		Gold++;
		Messenger.Broadcast("gold_changed");
		return true;
	}

	public bool IsFilterUnlocked(int id)
	{
		return id >= 0 && id < 32 && (filters & (1 << id)) != 0;
	}

	public void UnlockPhotoFilter(int id)
	{
		if (id < 0 || id >= 32 || IsFilterUnlocked(id)) return;
		filters |= 1 << id;
		StoreStats();
	}

	public void FillWelcomeMessage()
	{
		GameObject go = GameObject.Find("HUDTextGlobal");
		HUDText hud = go != null ? go.GetComponent<HUDText>() : null;
		// Does nothing when the scene has no HUDTextGlobal object with a HUDText.
		if (hud == null) return;
		string name = IsSteamRunning ? SteamFriends.GetPersonaName() : "Ostrich";
		hud.Add(string.Format("Welcome, [00FF00]{0}[-]! Level {1}, {2} Eggs, {3} Gold Eggs.", name, PlayerLevel, Eggs, Gold), Color.yellow, 5f);
	}

	// End of an island: best score, progress, eggs, experience and the next islands are saved, the end
	// screen is filled and shown, and the score goes to the island's leaderboard. Returns true when the
	// new best passes a friend's score and friend notifications are on.
	public bool SaveScore(int islandId, int score, bool isWin, int eggsFound, int progress, int foodFound, float time)
	{
		// The flags are cleared first so the end screen never shows a previous run's result.
		IsScoreSaved = false;
		IsNewBest = false;
		IsNewLevel = false;
		IsRanksUpdated = false;
		LastError = string.Empty;
		// Island 0 and out-of-range ids skip the score, progress, unlock and upload steps, but
		// eggs and experience are still paid.
		bool valid = islandId > 0 && islandId < IslandCount;
		bool passedFriend = false;

		if (valid)
		{
			// A score of -1 (not loaded yet) counts as 0.
			int best = Math.Max(scores[islandId], 0);
			if (score > best)
			{
				IsNewBest = true;
				scores[islandId] = score;
				BetterList<LeaderboardEntry_t> friends = m_leaderboards[islandId].entriesFriends;
				for (int i = 0; i < friends.size; i++)
				{
					// A friend counts as passed when their score is in [old best, new score); e.g.
					// old best 400 and new 700: friends at 400 or 650 are passed, a friend at 700
					// is not.
					if (friends[i].m_steamIDUser != m_SteamID && friends[i].m_nScore >= best && friends[i].m_nScore < score) passedFriend = true;
				}
			}
			// Keeps the highest progress ever reached.
			m_iPercent[islandId] = Math.Max(m_iPercent[islandId], Mathf.Clamp(progress, 0, 100));
			if (progress >= 100) filters |= 1 << 4;
			if (isWin)
			{
				// Only a win opens the next islands.
				foreach (int next in nextIslands[islandId]) islands |= 1 << next;
			}
		}
		// The average is recomputed even when islandId is invalid.
		UpdatePercent();
		if (m_iPercent[0] >= 50) filters |= 1 << 0;

		Eggs += Math.Max(eggsFound, 0);
		int oldLevel = PlayerLevel;
		// All points count as experience, win or not; each level gained pays one gold egg, e.g.
		// 900 xp plus a 300 score gives 1200, which passes the 1000 needed for level 1.
		experience += Math.Max(score, 0);
		PlayerLevel = LevelFor(experience);
		if (PlayerLevel > oldLevel)
		{
			IsNewLevel = true;
			Gold += PlayerLevel - oldLevel;
		}

		// Must run before StoreStats: when Steam is unavailable StoreStats calls ScoreStored at
		// once, which reports to the guiEnd found here.
		FillEndScreen(islandId, score, isWin, progress);
		StoreStats();
		// The details saved with the leaderboard entry are eggs, food and whole seconds.
		if (valid) UploadScore(islandId, score, new[] { eggsFound, foodFound, (int)time });

		Messenger.Broadcast("gold_changed");
		if (IsNewLevel) Messenger<int>.Broadcast("medal_received", GoldEggMedal);
		return passedFriend && m_notify == 1;
	}

	// Fills m_leaderboards[islandId]: five places around the player (the top five when the player has no
	// score there) and the friends' places; IsRanksUpdated turns true when both are in.
	public void RetrieveLeaderboardData(int islandId)
	{
		IsRanksUpdated = false;
		// Without Steam or with a bad id, IsRanksUpdated turns true at once, so anything polling
		// it stops waiting.
		if (!IsSteamRunning || islandId < 0 || islandId >= IslandCount)
		{
			IsRanksUpdated = true;
			return;
		}
		WithBoard(islandId, delegate(SteamLeaderboard_t board) {
			// Range -2..2 asks for up to five rows: two above the player, the player and two
			// below.
			Download(islandId, board, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, -2, 2);
		});
	}

	private void OnUserStatsReceived(UserStatsReceived_t result)
	{
		// A failed result leaves statsReceived false, so StoreStats keeps refusing to write.
		if (result.m_eResult != EResult.k_EResultOK)
		{
			LastError = "Steam stats not received: " + result.m_eResult;
			return;
		}
		statsReceived = true;
		// Every in-memory value is overwritten from Steam, including anything earned before this
		// callback.
		Gold = Stat("gold", 0);
		Eggs = Stat("eggs", 0);
		experience = Stat("experience", 0);
		difficulty = Stat("difficulty", 0);
		islands = Stat("islands", 0);
		filters = Stat("filters", 0);
		photoTrophies = Stat("photo_trophies", 0);
		m_photo_count = Stat("photo_count", 0);
		m_photo_left = Stat("photo_left", 0);
		m_photo_published = Stat("photo_published", 0);
		m_notify = Stat("notify", -1);
		m_reviewed = Stat("reviewed", 0);
		m_is_finished = Stat("is_finished", 0);
		m_games_completed = Stat("games_completed", 0);
		mp_total = Stat("mp_total", 0);
		mp_won = Stat("mp_won", 0);
		converterTime = Stat("converter_time", 0);
		converterHours = Stat("converter_hours", 0);
		for (int i = 0; i < m_comp.Length; i++) m_comp[i] = Stat("comp_" + i, -1);
		// Island 0 has no stats of its own.
		for (int i = 1; i < IslandCount; i++)
		{
			scores[i] = Stat("score_" + i, 0);
			m_iPercent[i] = Stat("percent_" + i, 0);
		}
		scores[0] = 0;
		UpdatePercent();
		PlayerLevel = LevelFor(experience);
		for (int i = 0; i < infos.Length; i++)
		{
			SteamUserStats.GetAchievement(infos[i].id.ToString(), out achieved[i]);
		}
		// Runs after Eggs and the addon achievements are loaded, because it spends eggs and reads
		// the addons.
		RunConverter();
		Messenger.Broadcast("gold_changed");
	}

	private void OnUserStatsStored(UserStatsStored_t result)
	{
		if (result.m_eResult != EResult.k_EResultOK) LastError = "Steam stats not stored: " + result.m_eResult;
		// Floored at 0; with two quick saves the count goes 2, 1, 0, and only then does
		// ScoreStored run.
		storesPending = Math.Max(0, storesPending - 1);
		if (storesPending == 0) ScoreStored();
	}

	private void OnItemInstalled(ItemInstalled_t result)
	{
		// Reloads all skins whenever a subscribed item finishes installing.
		LoadWorkshopItems();
	}

	// Runs before the wardrobe's own "app_check" listener (this one was added first), so a chosen workshop
	// skin is current when the wardrobe applies it.
	private void OnAppCheck(int id, string param)
	{
		// Only "skinws" messages that point at a loaded slot change the skin.
		if (param != "skinws" || id < 0 || id >= MaxWorkshopSkins || ugcSubscribedItems[id] == null) return;
		UgcCurrentSkinIndex = id;
		// The published file id is kept as text, which LoadWorkshopItems compares against on the
		// next load.
		PlayerPrefs.SetString("oSkinWs", ugcSubscribedItems[id].id.ToString());
	}

	private void ScoreStored()
	{
		// Runs once per pending save: once IsScoreSaved is true, later stores do not call the end
		// screen again.
		if (IsScoreSaved) return;
		IsScoreSaved = true;
		if (guiEnd != null)
		{
			guiEnd.lastError = LastError;
			guiEnd.ScoreSaved();
		}
	}

	private void WriteStats()
	{
		SteamUserStats.SetStat("gold", Gold);
		SteamUserStats.SetStat("eggs", Eggs);
		SteamUserStats.SetStat("experience", experience);
		SteamUserStats.SetStat("difficulty", difficulty);
		SteamUserStats.SetStat("islands", islands);
		SteamUserStats.SetStat("filters", filters);
		SteamUserStats.SetStat("photo_trophies", photoTrophies);
		SteamUserStats.SetStat("photo_count", m_photo_count);
		SteamUserStats.SetStat("photo_left", m_photo_left);
		SteamUserStats.SetStat("photo_published", m_photo_published);
		SteamUserStats.SetStat("notify", m_notify);
		SteamUserStats.SetStat("reviewed", m_reviewed);
		SteamUserStats.SetStat("is_finished", m_is_finished);
		SteamUserStats.SetStat("games_completed", m_games_completed);
		SteamUserStats.SetStat("mp_total", mp_total);
		SteamUserStats.SetStat("mp_won", mp_won);
		SteamUserStats.SetStat("converter_time", converterTime);
		SteamUserStats.SetStat("converter_hours", converterHours);
		for (int i = 0; i < m_comp.Length; i++) SteamUserStats.SetStat("comp_" + i, m_comp[i]);
		for (int i = 1; i < IslandCount; i++)
		{
			// Clamped so no negative score is written.
			SteamUserStats.SetStat("score_" + i, Math.Max(scores[i], 0));
			SteamUserStats.SetStat("percent_" + i, m_iPercent[i]);
		}
	}

	private static int Stat(string name, int missing)
	{
		int value;
		// Returns missing when Steam cannot read a stat of that name.
		return SteamUserStats.GetStat(name, out value) ? value : missing;
	}

	// The egg converter eats 2 eggs an hour (1 with the Superior addon) and makes a gold egg every 24 fed
	// hours (12 with the Speed addon), for the real hours since the last check.
	private void RunConverter()
	{
		int now = Hours();
		// Without the converter, or with a clock at 0 or in the future, only the clock is reset,
		// so no earlier time is charged.
		if (!IsAchieved(Achievement.EGGS_CONVERTER) || converterTime <= 0 || converterTime > now)
		{
			converterTime = now;
			return;
		}
		int rate = IsAchieved(Achievement.EGGS_CONVERTER_SUPER) ? 1 : 2;
		int period = IsAchieved(Achievement.EGGS_CONVERTER_SPEED) ? 12 : 24;
		// Fed hours are capped by the eggs on hand. Example: 30 hours away, rate 2, Eggs 40: fed =
		// min(30, 20) = 20 and 40 eggs are used; with 10 hours carried over and period 24, 30 / 24
		// makes 1 gold egg and 6 hours remain.
		int fed = Math.Min(now - converterTime, Eggs / rate);
		// The clock moves to now even when the eggs ran out, so the unfed hours are not charged
		// later.
		converterTime = now;
		if (fed <= 0) return;
		Eggs -= fed * rate;
		eggsConsumed += fed * rate;
		converterHours += fed;
		int made = converterHours / period;
		converterHours %= period;
		Gold += made;
		eggsProduced += made;
		StoreStats();
	}

	private static int Hours()
	{
		// Whole hours since the Unix epoch, which fits easily in an int.
		return (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 3600);
	}

	private static int XpFor(int level)
	{
		// Total experience for a level: 1000 for level 1, 3000 for level 2, 6000 for level 3.
		return 500 * level * (level + 1);
	}

	private static int LevelFor(int xp)
	{
		// Counts up while the next threshold is met, capped at 99; e.g. 2999 xp gives level 1 and
		// 3000 gives level 2.
		int level = 0;
		while (level < 99 && xp >= XpFor(level + 1)) level++;
		return level;
	}

	private void UpdatePercent()
	{
		int sum = 0;
		for (int i = 1; i < IslandCount; i++) sum += m_iPercent[i];
		// Integer average over islands 1 to 13; e.g. a sum of 650 gives 50.
		m_iPercent[0] = sum / (IslandCount - 1);
	}

	private static bool IsCollectible(Achievement a)
	{
		// Statuettes through the chick ring, hats through the heart glasses, and the skins; this
		// relies on the enum order.
		return (a >= Achievement.OSRIK && a <= Achievement.CHICK_ISLAND) || (a >= Achievement.SANTA_HAT && a <= Achievement.HEART_GLASSES)
			|| (a >= Achievement.DOMINO && a <= Achievement.BAMBOO);
	}

	private void FillEndScreen(int islandId, int score, bool isWin, int progress)
	{
		// guiEnd and guiEndIsland are set even when no end screen exists, so a null guiEnd makes
		// ScoreStored and RanksDone skip their updates.
		guiEnd = FindObjectOfType<GuiEnd>();
		guiEndIsland = islandId;
		if (guiEnd == null) return;
		GameManagerGlobal gm = FindObjectOfType<GameManagerGlobal>();
		int time = 0, life = 0, eggs = 0, food = 0;
		string timeText = "00:00", eggsText = "0", foodText = "0";
		if (gm != null)
		{
			time = (int)gm.timeBonus;
			life = gm.lifeBonus;
			eggs = (int)gm.eggsBonus;
			food = (int)gm.foodBonus;
			timeText = gm.formattedTimeBonus;
			eggsText = gm.formattedEggsBonus;
			foodText = gm.formattedFoodBonus;
		}
		guiEnd.isDead = !isWin;
		guiEnd.isNewBest = IsNewBest;
		guiEnd.isLevelup = IsNewLevel;
		guiEnd.timeBonus = time;
		guiEnd.lifeBonus = life;
		guiEnd.eggsBonus = eggs;
		guiEnd.foodBonus = food;
		// The base score before the four bonuses; e.g. score 1500 with bonuses 200, 100, 150 and
		// 50 gives 1000.
		guiEnd.totalScore = score - time - life - eggs - food;
		guiEnd.timeBonusString = "Time " + timeText + ": ";
		guiEnd.lifeBonusString = "Lives: ";
		guiEnd.eggBonusString = "Eggs " + eggsText + "%: ";
		guiEnd.foodBonusString = "Food " + foodText + "%: ";
		guiEnd.progress = progress;
		guiEnd.contribution = score;
		guiEnd.lastError = LastError;
		guiEnd.playerLevel = PlayerLevel;
		// Experience still needed; e.g. level 1 with 1200 xp needs 3000 - 1200 = 1800.
		guiEnd.score2Levelup = XpFor(PlayerLevel + 1) - experience;
		// The rank texts are cleared here and filled later by RanksDone.
		guiEnd.ratingString = string.Empty;
		guiEnd.opponentString = string.Empty;
		guiEnd.Activate();
	}

	private void UploadScore(int islandId, int score, int[] details)
	{
		WithBoard(islandId, delegate(SteamLeaderboard_t board) {
			// KeepBest makes Steam keep the higher of the stored and the new score.
			SteamAPICall_t call = SteamUserStats.UploadLeaderboardScore(board, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, details, details.Length);
			CallResult<LeaderboardScoreUploaded_t>.Create(delegate(LeaderboardScoreUploaded_t result, bool ioFailure) {
				if (ioFailure || result.m_bSuccess == 0)
				{
					LastError = "Score upload failed";
					// The message is copied to the end screen directly, since the save may already
					// have been reported.
					if (guiEnd != null) guiEnd.lastError = LastError;
					return;
				}
				// The new rank is kept for RanksDone, then the rows are downloaded again so the
				// board reflects the upload.
				uploadedRank = result.m_nGlobalRankNew;
				RetrieveLeaderboardData(islandId);
			}).Set(call);
		});
	}

	// Runs act with the island's leaderboard, finding (or creating) it first when needed.
	private void WithBoard(int islandId, Action<SteamLeaderboard_t> act)
	{
		// The handle is cached per island after the first successful find.
		if (boardFound[islandId])
		{
			act(boards[islandId]);
			return;
		}
		// Only the first caller starts FindOrCreateLeaderboard; later callers join the list, so
		// one request serves them all.
		bool asked = boardWaiters[islandId] != null;
		if (!asked) boardWaiters[islandId] = new List<Action<SteamLeaderboard_t>>();
		boardWaiters[islandId].Add(act);
		if (asked) return;
		// Boards are named "Island" plus the id and are sorted highest first.
		SteamAPICall_t call = SteamUserStats.FindOrCreateLeaderboard("Island" + islandId, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric);
		CallResult<LeaderboardFindResult_t>.Create(delegate(LeaderboardFindResult_t result, bool ioFailure) {
			List<Action<SteamLeaderboard_t>> waiters = boardWaiters[islandId];
			// The list is cleared first: after a failure the next call asks Steam again, and after
			// a success any waiter that calls WithBoard again reaches the cached handle.
			boardWaiters[islandId] = null;
			if (ioFailure || result.m_bLeaderboardFound == 0)
			{
				LastError = "Leaderboard Island" + islandId + " not found";
				// The queued actions are dropped; IsRanksUpdated is set so polling stops.
				IsRanksUpdated = true;
				return;
			}
			boards[islandId] = result.m_hSteamLeaderboard;
			boardFound[islandId] = true;
			foreach (Action<SteamLeaderboard_t> waiter in waiters) waiter(result.m_hSteamLeaderboard);
		}).Set(call);
	}

	private void Download(int islandId, SteamLeaderboard_t board, ELeaderboardDataRequest request, int start, int end)
	{
		// islandId and request travel in the closure, so OnEntries knows which list to fill and
		// which step comes next.
		SteamAPICall_t call = SteamUserStats.DownloadLeaderboardEntries(board, request, start, end);
		CallResult<LeaderboardScoresDownloaded_t>.Create(delegate(LeaderboardScoresDownloaded_t result, bool ioFailure) {
			OnEntries(islandId, request, result, ioFailure);
		}).Set(call);
	}

	private void OnEntries(int islandId, ELeaderboardDataRequest request, LeaderboardScoresDownloaded_t result, bool ioFailure)
	{
		if (ioFailure)
		{
			LastError = "Leaderboard download failed";
			RanksDone(islandId);
			return;
		}
		// A player with no entry gets an empty around-user result, so global ranks 1 to 5 are
		// fetched instead.
		if (request == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser && result.m_cEntryCount == 0)
		{
			Download(islandId, result.m_hSteamLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 5);
			return;
		}
		// Either global result fills entries; only the friends request fills entriesFriends.
		bool friends = request == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends;
		BetterList<LeaderboardEntry_t> list = friends ? m_leaderboards[islandId].entriesFriends : m_leaderboards[islandId].entries;
		// The list is cleared before it is filled, so old rows go even when every entry fails to
		// read.
		list.Clear();
		for (int i = 0; i < result.m_cEntryCount; i++)
		{
			LeaderboardEntry_t entry;
			if (!SteamUserStats.GetDownloadedLeaderboardEntry(result.m_hSteamLeaderboardEntries, i, out entry, null, 0)) continue;
			list.Add(entry);
			AddPersona(entry.m_steamIDUser);
			// A higher score for the player on the board replaces the one in memory.
			if (entry.m_steamIDUser == m_SteamID) scores[islandId] = Math.Max(scores[islandId], entry.m_nScore);
		}
		// Order of requests: around the user (or the top five), then the friends, then RanksDone;
		// a download failure at either step ends the chain.
		if (friends)
		{
			RanksDone(islandId);
		}
		else
		{
			Download(islandId, result.m_hSteamLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends, 0, 0);
		}
	}

	private void RanksDone(int islandId)
	{
		IsRanksUpdated = true;
		// Rank texts go only to the end screen of the island that was just played.
		if (guiEnd == null || guiEndIsland != islandId) return;
		BetterList<LeaderboardEntry_t> entries = m_leaderboards[islandId].entries;
		// The rank from the downloaded rows is used over the upload rank when the player is among
		// them.
		int rank = uploadedRank;
		for (int i = 0; i < entries.size; i++)
		{
			if (entries[i].m_steamIDUser == m_SteamID) rank = entries[i].m_nGlobalRank;
		}
		guiEnd.ratingString = rank > 0 ? "Your rank: #" + rank : string.Empty;
		guiEnd.opponentString = rank == 1 ? "You are the best!" : string.Empty;
		for (int i = 0; i < entries.size; i++)
		{
			// The row one place above names the next player to beat; with rank 1 no row has rank
			// 0, so "You are the best!" stays.
			if (entries[i].m_nGlobalRank != rank - 1) continue;
			guiEnd.opponentString = string.Format("Next: {0} ({1})", friendImages[entries[i].m_steamIDUser].name, entries[i].m_nScore);
		}
		guiEnd.RanksUpdated();
	}

	private void AddPersona(CSteamID id)
	{
		// Each user is added once; the name and avatar are read at that moment.
		if (friendImages.ContainsKey(id)) return;
		Persona persona = new Persona();
		persona.name = SteamFriends.GetFriendPersonaName(id);
		persona.picture = Avatar(id);
		friendImages[id] = persona;
	}

	// Steam's RGBA rows are copied as they come (top row first); the ranks panel flips the V axis.
	private static Texture2D Avatar(CSteamID id)
	{
		int image = SteamFriends.GetMediumFriendAvatar(id);
		uint width, height;
		// Returns null when Steam has no avatar handle or cannot report its size.
		if (image <= 0 || !SteamUtils.GetImageSize(image, out width, out height)) return null;
		// Four bytes per pixel; e.g. a 64×64 avatar needs 16384 bytes.
		byte[] rgba = new byte[width * height * 4];
		if (!SteamUtils.GetImageRGBA(image, rgba, rgba.Length)) return null;
		Texture2D tex = new Texture2D((int)width, (int)height);
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				// p is the start of pixel (x, y) in row-major order.
				int p = (y * (int)width + x) * 4;
				tex.SetPixel(x, y, new Color(rgba[p] / 255f, rgba[p + 1] / 255f, rgba[p + 2] / 255f, rgba[p + 3] / 255f));
			}
		}
		// Apply uploads the SetPixel changes to the GPU so they show.
		tex.Apply();
		return tex;
	}

	// Subscribed items installed on disk become skins (the first picture in the item's folder); the skin
	// chosen last time ("oSkinWs") is current again.
	private void LoadWorkshopItems()
	{
		uint count = SteamUGC.GetNumSubscribedItems();
		PublishedFileId_t[] ids = new PublishedFileId_t[count];
		// count becomes the number of ids actually written.
		count = SteamUGC.GetSubscribedItems(ids, count);
		// Old slots are cleared so skins of unsubscribed items do not remain.
		Array.Clear(ugcSubscribedItems, 0, ugcSubscribedItems.Length);
		string chosen = PlayerPrefs.GetString("oSkinWs", string.Empty);
		UgcCurrentSkinIndex = 0;
		int n = 0;
		for (int i = 0; i < count && n < MaxWorkshopSkins; i++)
		{
			ulong size;
			string folder;
			uint stamp;
			// Items that are not installed yet are skipped; OnItemInstalled reloads when they
			// arrive.
			if (!SteamUGC.GetItemInstallInfo(ids[i], out size, out folder, 1024, out stamp)) continue;
			Texture skin = LoadSkin(folder);
			if (skin == null) continue;
			UgcItem item = new UgcItem();
			item.id = ids[i];
			item.skinTexture = skin;
			// n is the packed slot, not the subscription index, because skipped items leave no
			// gap.
			if (ids[i].ToString() == chosen) UgcCurrentSkinIndex = n;
			ugcSubscribedItems[n++] = item;
		}
	}

	private static Texture LoadSkin(string folder)
	{
		string[] files = Directory.GetFiles(folder);
		// The ordinal sort picks the same first picture on every run.
		Array.Sort(files, StringComparer.Ordinal);
		foreach (string file in files)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (ext != ".png" && ext != ".jpg" && ext != ".jpeg") continue;
			Texture2D tex = new Texture2D(2, 2);
			// Files that fail to decode are skipped and the next picture is tried; LoadImage
			// resizes the 2×2 texture to the image size.
			if (!tex.LoadImage(File.ReadAllBytes(file))) continue;
			tex.name = Path.GetFileNameWithoutExtension(file);
			return tex;
		}
		return null;
	}

	private static Texture2D Blank(string name, int size)
	{
		Texture2D tex = new Texture2D(size, size);
		tex.name = name;
		return tex;
	}

	// Shop prices by ShopId: { eggs, gold eggs }, 0 = not sold for that kind.
	private static void FillPrices()
	{
		// Ids 25 to 27 are photo packs in BuyItem; the higher ids unlock achievements.
		Prises[25] = new[] { 15, 1 };
		Prises[26] = new[] { 10, 1 };
		Prises[27] = new[] { 20, 2 };
		Prises[69] = new[] { 60, 3 };
		Prises[70] = new[] { 60, 3 };
		Prises[500] = new[] { 10, 1 };
		Prises[501] = new[] { 20, 1 };
		Prises[502] = new[] { 30, 2 };
		Prises[503] = new[] { 40, 2 };
		Prises[504] = new[] { 50, 3 };
		Prises[505] = new[] { 60, 3 };
		Prises[506] = new[] { 80, 4 };
		Prises[507] = new[] { 100, 5 };
		Prises[550] = new[] { 100, 5 };
		// A { 0, n } entry can be paid only with n gold eggs.
		Prises[551] = new[] { 0, 5 };
		Prises[552] = new[] { 0, 5 };
		Prises[553] = new[] { 0, 3 };
		Prises[554] = new[] { 80, 4 };
		Prises[555] = new[] { 0, 5 };
		Prises[556] = new[] { 0, 10 };
	}

	private static AchievementInfo[] Table(params AchievementInfo[] list)
	{
		AchievementInfo[] table = new AchievementInfo[list.Length];
		// Each entry goes to its id's index, so the table follows the enum order whatever order
		// the arguments come in; achieved is sized from this table.
		foreach (AchievementInfo info in list) table[(int)info.id] = info;
		return table;
	}
}
