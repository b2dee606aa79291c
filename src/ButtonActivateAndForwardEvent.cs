#region

using UnityEngine;

#endregion

/// <summary>
/// Starts the island the camera has settled on; currentIslandID -1 means none is ready (0 is an
/// island).
/// </summary>
public class ButtonActivateAndForwardEvent : MonoBehaviour {
    public static int currentIslandID = -1;
    public static bool IsButterfly;

    public GameObject mainUiControl;
    public GameObject multiUiControl;

    private int lastClick;

    private void Awake() {
        currentIslandID = -1;
        IsButterfly = false;
    }

    private void OnClick() {
        if (currentIslandID >= 0) {
            // Island buttons are found by the name "Checkbox" followed by the island id.
            GameObject islandObject = GameObject.Find("Checkbox" + currentIslandID);
            ButtonGoIsland button = islandObject.GetComponent<ButtonGoIsland>();
            // Touch id -2 means a right click, which opens the online match instead of a single
            // game.
            button.ActivateRemotely(UICamera.currentTouchID == -2);
            currentIslandID = -1;
        }
    }
}
