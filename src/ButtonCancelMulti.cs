/*
 * Leaves multiplayer setup: disconnects, restores the network level as the current island,
 * re-enables connect and closes both menus.
 */
#region

using UnityEngine;

#endregion

public class ButtonCancelMulti : MonoBehaviour {
    public GameObject menuMulti;
    public GameObject menuMain;
    public UIButton btnConnect;

    private void OnClick() {
        NetworkHelper.Instance.hideDisconnected = true;
        NetworkHelper.Instance.Disconnect();
        // With this set, a click on ButtonActivateAndForwardEvent can start that island again
        // without reselecting it.
        ButtonActivateAndForwardEvent.currentIslandID = NetworkHelper.Instance.LevelId;

        btnConnect.isEnabled = true;

        menuMulti.SetActive(false);
        menuMain.SetActive(false);
    }
}
