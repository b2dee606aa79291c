/*
 * Drives a leaderboard panel of five player slots fed by the shared SteamManager. Awake finds the
 * widgets by name and hides every slot. Start shows the version text, a one-time egg converter
 * notice and any new collectible count, and ties cursor visibility to the active input device.
 * UpdateRanks starts a coroutine that fetches entries when needed, fills the slots with avatar,
 * rank, name and score, then re-lays out the table. The friends-only toggle reruns that coroutine
 * for the last island shown, which Awake seeds from UpdateOnAwakeIsland.
 */
using UnityEngine;
using System.Collections;
using Steamworks;
using System;

public class UpdateDisplayRanks : MonoBehaviour
{
	public bool ShowCountries = false;

    // Widgets
    private GameObject friendsScore;

    // Internals
    private bool isUpdating = false;
    /// <summary>
    /// This is the island the friends toggle shows before any UpdateRanks call; -1 makes the
    /// coroutine stop at once.
    /// </summary>
    public int UpdateOnAwakeIsland = -1;
    private bool friendsOnly = false;
    private SteamManager steamManager;
	private HUDText hud;
    private UITablePositioned scoreTable;
    private UILabel newItemsLabel;
    private UILabel gamePercent;

	private GameObject[] friendPlaces = new GameObject[5];
    private UITexture[] user_texture  = new UITexture[5];
    private UILabel[] user_label = new UILabel[5];
    private TooltipShow[] tooltip_label = new TooltipShow[5];

	private System.Int32 lastUpdatedIsland = -1;

    void Awake()
    {

        steamManager = GameObject.FindObjectOfType<SteamManager>();

        // Scoring table
        GameObject gamePercentObject = GameObject.Find("GamePercent");
        if(gamePercentObject != null)
        {
            gamePercent = gamePercentObject.GetComponent<UILabel>();
        }

        // Items/Collectibles overall table
        GameObject newItemsObject = GameObject.Find("NewItemsLabel");
        if(newItemsObject != null)
        {
            newItemsLabel = newItemsObject.GetComponent<UILabel>();
        }

        friendsScore = GameObject.Find("FriendsScore");
        if(friendsScore != null)
        {
            scoreTable = friendsScore.GetComponent<UITablePositioned>();


            // Slots are looked up by the names FriendPlace0 to FriendPlace4 and start hidden until
            // ranks fill them.
            for(int i = 0; i < friendPlaces.Length; ++i)
            {
                friendPlaces[i] = GameObject.Find("FriendPlace" + i);
                user_texture[i] = friendPlaces[i].GetComponentInChildren<UITexture>();
				
				// Flip the V-axis of the avatar texture.
				Rect uv = user_texture[i].uvRect;
				// Flipping only a positive height keeps the flip from being undone if the same
				// texture is set up twice.
				if(uv.height > 0)
				{
					uv.height = -uv.height;
					user_texture[i].uvRect = uv;
				}
                user_label[i] = friendPlaces[i].GetComponentInChildren<UILabel>();
                tooltip_label[i] = friendPlaces[i].GetComponentInChildren<TooltipShow>();
                friendPlaces[i].SetActive(false);
            }
        }
		lastUpdatedIsland = UpdateOnAwakeIsland;
		GameObject go = GameObject.Find("HUDTextGlobal");
		if(go != null)
		{
			hud = go.GetComponent<HUDText>();
		}
    }

	void Start()
	{
        GameObject go = GameObject.Find("VersionLabel");
        if(go != null)
        {
            UILabel version = go.GetComponent<UILabel>();
            version.text = string.Format("version 1.{0:00}", 30);
			if(hud != null)
			{
				// Builds a one-time notice. With 3 consumed and 1 produced it reads "Egg Converter
				// consumed 3 Eggs,  produced 1 Gold Eggs".
				if(steamManager.eggsConsumed > 0 || steamManager.eggsProduced > 0)
				{
					string text = "Egg Converter ";
					if(steamManager.eggsConsumed > 0)
					{
						text += string.Format(" consumed {0} Eggs", steamManager.eggsConsumed);
						if(steamManager.eggsProduced > 0)
						{
							text += ", ";
						}
						// Zeroing the counters on the shared SteamManager keeps the notice from
						// showing again on the next Start.
						steamManager.eggsConsumed = 0;
					}
					if(steamManager.eggsProduced > 0)
					{
						text += string.Format(" produced {0} Gold Eggs", steamManager.eggsProduced);
						steamManager.eggsProduced = 0;
					}
					hud.Add(text, Color.yellow, 7.0f);
				}
			}
		}
        if(newItemsLabel != null)
		{
			int newCount = SteamManager.NewCollectibleCount;
			if(newCount > 0)
			{
                newItemsLabel.text = "New: " + newCount;
            }
        }
        // Calling the handler once right away sets the cursor for the device already active; the
        // subscription is undone in OnDestroy.
        InControl.InputManager.OnActiveDeviceChanged += ControllerChange;
        ControllerChange( InControl.InputManager.ActiveDevice );
        
	}

    void OnDestroy()
    {
        InControl.InputManager.OnActiveDeviceChanged -= ControllerChange;
    }

    void ControllerChange( InControl.InputDevice inputDevice )
    {
        InControl.UnityInputDevice unityDevice = inputDevice as InControl.UnityInputDevice;
        // A keyboard profile frees and shows the cursor. Any other device, one without a Unity
        // profile too, locks and hides it.
        if ( unityDevice != null && unityDevice.Profile.Name.Contains("Keyboard"))
        {
            Screen.lockCursor = false;
            Screen.showCursor = true;
        }
        else
        {
            Screen.lockCursor = true;
            Screen.showCursor = false;
        }
    }

    public void UpdateRanks(int islandId)
    {
        StartCoroutine(UpdateDisplayedScore(islandId));
    }

    public void HideRanks()
    {
    }

    public void OnFriendsOnly(bool isChecked)
    {
        friendsOnly = isChecked;
        UpdateRanks(lastUpdatedIsland);
    }
    
    public IEnumerator UpdateDisplayedScore(int islandId)
    {
        if(islandId < 0)
            yield break;

        // This is stored before the Steam check, so a later friends toggle reuses this island even
        // when nothing was drawn.
        lastUpdatedIsland = islandId;

        if(!SteamManager.IsSteamRunning)
            yield break;

        isUpdating = true;

        // Fetches again after a new best or when no entries are cached, polling once a second
        // until SteamManager reports the ranks updated.
        if(SteamManager.IsNewBest || steamManager.m_leaderboards[islandId].entries.size == 0)
        {
            steamManager.RetrieveLeaderboardData(islandId);
            while(!SteamManager.IsRanksUpdated)
            {
                yield return new WaitForSeconds(1);
            }
        }

        BetterList<LeaderboardEntry_t> entries = steamManager.m_leaderboards[islandId].entries;
        // Rows come from the first five entries of whichever list is chosen; slots past the list's
        // size are hidden.
        if(friendsOnly) entries = steamManager.m_leaderboards[islandId].entriesFriends;

        for(int i = 0; i < friendPlaces.Length; ++i)
        {
            if(steamManager.m_leaderboards[islandId] == null || entries.size <= i)
            {
                friendPlaces[i].SetActive(false);
            }
            else
            {
                LeaderboardEntry_t entry = entries[i];
                CSteamID pid = entry.m_steamIDUser;
                string playerName = steamManager.friendImages[pid].name;
                // Long names are cut to 20 characters: a 25-character name keeps its first 17 and
                // gains "...".
                if(playerName.Length > 20)
                {
                    playerName = playerName.Substring(0, 17) + "...";
                }

                friendPlaces[i].SetActive(true);
                user_texture[i].mainTexture = steamManager.friendImages[pid].picture;

                // The local player's row is wrapped in NGUI color tags so it shows in green.
                if(pid == steamManager.m_SteamID)
                {
                   user_label[i].text = string.Format("[00FF00]#{0}\n{1}\n{2}[-]",
                        entry.m_nGlobalRank, playerName, entry.m_nScore);
                }
                else
                {
                    user_label[i].text = string.Format("#{0}\n{1}\n{2}",
                        entry.m_nGlobalRank, playerName, entry.m_nScore);
                }

                tooltip_label[i].TooltipText = steamManager.friendImages[pid].name + "\n" + entry.m_nScore.ToString() + " points.";
            }
        }
        // Repositions after the end of the frame, once the slots shown or hidden above have taken
        // effect.
        yield return new WaitForEndOfFrame();
        scoreTable.Reposition();
        if(gamePercent != null)
        {
            // Shows the first value of m_iPercent followed by a percent sign.
            gamePercent.text = steamManager.m_iPercent[0].ToString() + "%";
        }
        isUpdating = false;
    }

    public void UpdateFriendsRanks(int islandId)
    {
        // Fills slots from the friends list only, with the rank alone on the label; the break at
        // index 4 caps it at the five slots.
        if(steamManager.m_leaderboards[islandId] != null && steamManager.m_leaderboards[islandId].entriesFriends.size > 0)
        {
            friendsScore.SetActive(true);
            for(int i=0; i < steamManager.m_leaderboards[islandId].entriesFriends.size; ++i)
            {
                LeaderboardEntry_t entry = steamManager.m_leaderboards[islandId].entriesFriends[i];
                CSteamID pid = entry.m_steamIDUser;
                string playerName = steamManager.friendImages[pid].name;

                friendPlaces[i].SetActive(true);
                user_texture[i].mainTexture = steamManager.friendImages[pid].picture;
                user_label[i].text = entry.m_nGlobalRank.ToString();
                tooltip_label[i].TooltipText = playerName + "\n" + entry.m_nScore.ToString() + " points.";

                if(i == 4) break;
            }
        }
    }
}
