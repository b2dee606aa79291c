/*
 * On click, resumes play through the GameManagerGlobal that Awake finds once on OstrichModel.
 */
#region

using UnityEngine;

#endregion

public class ButtonContinue : MonoBehaviour {
    private GameManagerGlobal gameManager;

    private void Awake() {
        gameManager = GameObject.Find("OstrichModel").GetComponent<GameManagerGlobal>();
    }

    private void OnClick() {
        gameManager.ContinueGame();
    }
}
