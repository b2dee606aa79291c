/*
 * Clicking calls GameOver on the GameManagerGlobal that Awake finds on the OstrichModel object.
 */
#region

using UnityEngine;

#endregion

public class ButtonGameOver : MonoBehaviour {
    private GameManagerGlobal gmGlobal;

    private void Awake() {
        GameObject go = GameObject.Find("OstrichModel");
        gmGlobal = go.GetComponent<GameManagerGlobal>();
    }

    private void OnClick() {
        gmGlobal.GameOver();
    }
}
