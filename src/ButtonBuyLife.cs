/*
 * Buys a life with gold eggs. On click it compares the Steam manager's gold with
 * GameManagerGlobal.LifePrice, then either runs the global manager's BuyLifeExternal coroutine or
 * shows a red HUD message for three seconds.
 */
#region

using UnityEngine;
using Steamworks;

#endregion

public class ButtonBuyLife : MonoBehaviour {
    private HUDText hudGlobal;
    private GameManagerGlobal gmGlobal;
    private UILabel label;
    private GameManager gameManager;
    private UIButton button;

    private SteamManager steamManager;

    private void Awake() {
        GameObject go = GameObject.Find("OstrichModel");
        gmGlobal = go.GetComponent<GameManagerGlobal>();
        hudGlobal = GameObject.Find("HUDTextGlobal").GetComponent<HUDText>();
        label = GameObject.Find("LabelEggsAmount").GetComponent<UILabel>();
        GameObject playerGO = NetworkHelper.Instance.main_player;
        if (playerGO != null) {
            gameManager = playerGO.GetComponent<GameManager>();
        }
        button = this.GetComponent<UIButton>();

        steamManager = FindObjectOfType<SteamManager>();
    }

    private void OnEnable() {
        button.isEnabled = true;
    }

    private void OnClick() {
        // Disabled first so repeated clicks cannot start a second purchase; OnEnable turns the
        // button back on.
        button.isEnabled = false;
        if (steamManager.Gold >= GameManagerGlobal.LifePrice) {
            StartCoroutine(gmGlobal.BuyLifeExternal());
        } else {
            hudGlobal.Add("Sorry, you have no Gold Eggs.", Color.red, 3f);
        }
    }
}
