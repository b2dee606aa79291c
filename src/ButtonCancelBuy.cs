/*
 * On click, hides the active MenuBuyGame panel; nothing happens if none is found.
 */
#region

using UnityEngine;

#endregion

public class ButtonCancelBuy : MonoBehaviour {
    private void OnClick() {
        GameObject menuBuy = GameObject.Find("MenuBuyGame");
        if (menuBuy != null) {
            menuBuy.SetActive(false);
        }
    }
}
