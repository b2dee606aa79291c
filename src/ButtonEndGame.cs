/*
 * On each click, closes the end-game screen through the GameManagerGlobal found on OstrichModel in
 * Awake.
 */
#region

using UnityEngine;

#endregion

public class ButtonEndGame : MonoBehaviour {
    private GameManagerGlobal gmGlobal;

    private void Awake() {
        GameObject go = GameObject.Find("OstrichModel");
        gmGlobal = go.GetComponent<GameManagerGlobal>();
    }

    private void OnClick() {
        gmGlobal.CloseEndGameScreen();
    }
}
