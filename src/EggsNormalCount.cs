/*
 * Keeps a label showing the Steam manager's egg count. It refreshes when enabled and on each
 * "gold_changed" message while enabled. The listener is removed on disable.
 */
using System;
using UnityEngine;

public class EggsNormalCount : MonoBehaviour
{
    private SteamManager steamManager;

    private UILabel txt;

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
        txt.text = steamManager.Eggs.ToString();
    }
}
