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
        int num = 0;
        // Only up to five friends, FriendPlace0 to FriendPlace4, get filled; each slot object must
        // exist.
        using (Dictionary<CSteamID, SteamManager.Persona>.Enumerator enumerator = steamManager.friendImages.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<CSteamID, SteamManager.Persona> current = enumerator.Current;
                string name = "FriendPlace" + num.ToString();
                GameObject gameObject = GameObject.Find(name);
                UITexture componentInChildren = gameObject.GetComponentInChildren<UITexture>();
                UILabel componentInChildren2 = gameObject.GetComponentInChildren<UILabel>();
                TooltipShow componentInChildren3 = gameObject.GetComponentInChildren<TooltipShow>();
                componentInChildren.mainTexture = current.Value.picture;
                componentInChildren2.text = "999";
                componentInChildren3.TooltipText = "sometooltip";
                num++;
                if (num > 4)
                {
                    break;
                }
            }
        }
    }
}
