/*
 * Holds a HUD, a button and a no-lives panel reference; its Awake and OnClick bodies are empty.
 */
#region

using UnityEngine;

#endregion

public class ButtonBuyLifeMenu : MonoBehaviour {
    private HUDText hudGlobal;
    private UIButton button;

    public GameObject nolivesControl;

    private void Awake() {
    }

    private void OnClick() {
    }
}
