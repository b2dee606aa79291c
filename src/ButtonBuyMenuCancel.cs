/*
 * On click, closes the main, buy-life and shop menus and re-enables the Play and Multi buttons.
 */
#region

using UnityEngine;

#endregion

public class ButtonBuyMenuCancel : MonoBehaviour {
    private void OnClick() {
        // GameObject.Find returns only active objects, so each null check skips a panel or button
        // that is already hidden or absent.
        GameObject menuMainGui = GameObject.Find("MenuMainGui");
        if (menuMainGui != null) {
            menuMainGui.SetActive(false);
        }

        GameObject menuBuy = GameObject.Find("GuiBuyLifeControl");
        if (menuBuy != null) {
            menuBuy.SetActive(false);
        }

        GameObject menuShop = GameObject.Find("MenuShopGui");
        if (menuShop != null) {
            menuShop.SetActive(false);
        }

        GameObject menuButtonPlay = GameObject.Find("ButtonPlay");
        if (menuButtonPlay != null) {
            menuButtonPlay.GetComponent<UIButton>().isEnabled = true;
        }

        GameObject menuButtonMulti = GameObject.Find("ButtonMulti");
        if (menuButtonMulti != null) {
            menuButtonMulti.GetComponent<UIButton>().isEnabled = true;
        }
    }
}
