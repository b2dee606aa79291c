/*
 * Quits the application when NGUI sends this object a click.
 */
#region

using UnityEngine;

#endregion

public class ButonExit : MonoBehaviour {
    private void OnClick() {
        Application.Quit();
    }
}
