/*
 * On click, opens the Steam overlay browser at a fixed community page.
 */
using UnityEngine;
using Steamworks;

public class ButtonWorkshopGuide : MonoBehaviour {
	void OnClick ()
	{
		SteamFriends.ActivateGameOverlayToWebPage("http://steamcommunity.com/sharedfiles/filedetails/?id=379098990");
	}
}
