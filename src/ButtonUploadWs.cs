/*
 * Publishes the chosen files as a private Workshop item through two Steam call results. A click,
 * once both paths are set, disables the button and asks Steam to create an item.
 * OnCreateItemResult then starts an update for the returned id, sets the title, description,
 * visibility, tag, content and preview, and submits it. OnSubmitItemUpdateResult either opens the
 * item page in the overlay and unlocks an achievement, or shows the error; in both cases it
 * re-enables the button.
 */
using UnityEngine;
using Steamworks;

public class ButtonUploadWs : MonoBehaviour {
	// Steam app id of the game
	private const uint SteamAppId = 337270u;

	private UGCUpdateHandle_t m_UGCUpdateHandle;
	private PublishedFileId_t m_PublishedFileId;
	/// <summary>
	/// Both CallResults are created once in Awake. Each Set binds one to a single pending API call,
	/// whose answer arrives in the matching handler.
	/// </summary>
	private CallResult<CreateItemResult_t> OnCreateItemResultCallResult;
	private CallResult<SubmitItemUpdateResult_t> OnSubmitItemUpdateResultCallResult;
	private HUDText hud;
	private UILabel label;

    public UIInput itemName;
    public UIInput itemDesc;

    [HideInInspector]
    public string pathToSkin;
    [HideInInspector]
    public string pathToPreview;

    private SteamManager steamManager;

	// Use this for initialization
	void Awake ()
	{
		hud=GameObject.Find("HUDTextGlobal").GetComponent<HUDText>();
		label=GetComponentInChildren<UILabel>();
		OnCreateItemResultCallResult = CallResult<CreateItemResult_t>.Create(OnCreateItemResult);
        OnSubmitItemUpdateResultCallResult = CallResult<SubmitItemUpdateResult_t>.Create(OnSubmitItemUpdateResult);
        steamManager = FindObjectOfType(typeof(SteamManager)) as SteamManager;
    }
	
	void OnClick ()
	{
        // Neither path may be null or empty; this check runs before anything reaches Steam.
        if (string.IsNullOrEmpty(pathToSkin) || string.IsNullOrEmpty(pathToPreview))
        {
            hud.Add("Please choose Skin and Preview images.", Color.red, 3f);
            return;
        }
        collider.enabled = false;
		label.text="Uploading...";
		SteamAPICall_t hSteamAPICall = SteamUGC.CreateItem(new AppId_t(SteamAppId), EWorkshopFileType.k_EWorkshopFileTypeCommunity);
        OnCreateItemResultCallResult.Set(hSteamAPICall);
	}
	
	private void OnCreateItemResult(CreateItemResult_t pCallback, bool bIOFailure) {
		hud.Add("Uploading new item to Workshop, please wait...", Color.green, 5f);
		m_PublishedFileId = pCallback.m_nPublishedFileId;

        m_UGCUpdateHandle = SteamUGC.StartItemUpdate(new AppId_t(SteamAppId), m_PublishedFileId);
		Debug.Log( "SteamUGC.StartItemUpdate(" + "(AppId_t)" + SteamAppId + ", " + m_PublishedFileId + ") : " + m_UGCUpdateHandle );
        // An empty name or description falls back to the same default text for both fields.
        string title=itemName.text;
        if(string.IsNullOrEmpty(title))
            title = "Ostrich Skin";
        string desc = itemDesc.text;
        if (string.IsNullOrEmpty(desc))
            desc = "Ostrich Skin";
		SteamUGC.SetItemTitle(m_UGCUpdateHandle, title);
		SteamUGC.SetItemDescription(m_UGCUpdateHandle, desc);
		// The item is created private, so only its owner can see it until the visibility is
		// changed.
		SteamUGC.SetItemVisibility(m_UGCUpdateHandle, ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate);
		SteamUGC.SetItemTags(m_UGCUpdateHandle, new[] { "Skin"} );

        SteamUGC.SetItemContent(m_UGCUpdateHandle, pathToSkin);
        SteamUGC.SetItemPreview(m_UGCUpdateHandle, pathToPreview);
		
		// The empty string is the change note sent with the update.
		SteamAPICall_t hSteamAPICall = SteamUGC.SubmitItemUpdate(m_UGCUpdateHandle, "");
		OnSubmitItemUpdateResultCallResult.Set(hSteamAPICall );
	}
    private void OnSubmitItemUpdateResult(SubmitItemUpdateResult_t pCallback, bool bIOFailure)
    {
        if (pCallback.m_eResult == EResult.k_EResultOK)
        {
            // The overlay opens the new item's page, built from its published id.
            SteamFriends.ActivateGameOverlayToWebPage("http://steamcommunity.com/sharedfiles/filedetails/?id="
                + m_PublishedFileId.ToString());

            steamManager.UnlockAchievement(SteamManager.Achievement.APPRENTICE);
        }
        else
        {
            hud.Add("Error: " + pCallback.m_eResult.ToString(), Color.red,5f);
        }
        // Runs on both outcomes, so the button can be used again after a failure.
        collider.enabled = true;
        label.text = "Upload to Steam";
	}
}
