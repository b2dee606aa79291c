/*
 * Fills the scene slots named FriendPlace0 to FriendPlace4 from the Steam manager's friendImages
 * dictionary. Each slot gets the friend's picture on its avatar texture, plus a fixed placeholder
 * score and tooltip. Friends are taken in dictionary enumeration order, and that order is not
 * defined.
 */
using System;
using Steamworks;
using System.Collections.Generic;
using UnityEngine;

public class FriendScoreControl : MonoBehaviour
{
    private SteamManager steamManager;

    private void Awake()
    {
        steamManager = UnityEngine.Object.FindObjectOfType<SteamManager>();
    }

    private void FillFB()
    {
        int placeIndex = 0;
        using (Dictionary<CSteamID, SteamManager.Persona>.Enumerator enumerator = steamManager.friendImages.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<CSteamID, SteamManager.Persona> current = enumerator.Current;
                // Slot names follow the running index: the first friend goes to FriendPlace0, the
                // second to FriendPlace1.
                GameObject friendPlace = GameObject.Find("FriendPlace" + placeIndex.ToString());
                UITexture avatar = friendPlace.GetComponentInChildren<UITexture>();
                UILabel scoreLabel = friendPlace.GetComponentInChildren<UILabel>();
                TooltipShow tooltip = friendPlace.GetComponentInChildren<TooltipShow>();
                avatar.mainTexture = current.Value.picture;
                scoreLabel.text = "999";
                tooltip.TooltipText = "sometooltip";
                placeIndex++;
                // The loop stops after the fifth friend, index 4, so at most five slots are
                // filled.
                if (placeIndex > 4)
                {
                    break;
                }
            }
        }
    }
}
