/*
 * Opens the multiplayer menu for the island last chosen on the map. It disables both play buttons,
 * shows the main UI, disconnects and sets the network level.
 */
#region

using UnityEngine;

#endregion

public class ButtonMultiGui : MonoBehaviour {
    private UIButton thisButton;
    public UIButton anotherButton;
    public GameObject mainUiControl;
    public GameObject multiUiControl;
    public GameObject nolivesControl;
    public GameObject shopControl;

    private HUDText hud;

    private void Awake() {
        hud = GameObject.Find("HUDTextGlobal").GetComponent<HUDText>();
        thisButton = GetComponent<UIButton>();
    }

    private void OnClick() {
        thisButton.isEnabled = false;
        anotherButton.isEnabled = false;
        mainUiControl.SetActive(true);
        NetworkHelper.Instance.Disconnect();
        // ButtonGoIsland writes ButtonPlayIsland.IslandId when the camera reaches an island.
        NetworkHelper.Instance.LevelId = ButtonPlayIsland.IslandId;
        multiUiControl.SetActive(true);
    }
}
