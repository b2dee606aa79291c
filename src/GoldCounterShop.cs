/*
 * Keeps a label showing gold when IsGold is set and the egg count when it is not. The label
 * refreshes on each "gold_changed" message while enabled.
 */
using System;
using UnityEngine;

public class GoldCounterShop : MonoBehaviour
{
    public bool IsGold;

    private UILabel txt;

    private SteamManager steamManager;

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
        // Refreshing at once makes the label current without waiting for the next message.
        OnGoldChange();
    }

    private void OnGoldChange()
    {
        if (IsGold)
        {
            txt.text = steamManager.Gold.ToString();
        }
        else
        {
            txt.text = steamManager.Eggs.ToString();
        }
    }
}
