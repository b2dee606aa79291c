/*
 * Keeps a label showing the Steam manager's gold. It refreshes when enabled and on each
 * "gold_changed" message while enabled. Each refresh raises the static NeedRepos flag for other
 * code to read.
 */
using System;
using UnityEngine;

public class EggsGoldCount : MonoBehaviour
{
    private UILabel txt;

    private SteamManager steamManager;

    public static bool NeedRepos;

    private void Awake()
    {
        txt = GetComponent<UILabel>();
        steamManager = UnityEngine.Object.FindObjectOfType<SteamManager>();
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("gold_changed", OnGoldChange);
    }

    private void OnEnable()
    {
        Messenger.AddListener("gold_changed", OnGoldChange);
        OnGoldChange();
    }

    private void OnGoldChange()
    {
        txt.text = steamManager.Gold.ToString();
        NeedRepos = true;
    }
}
