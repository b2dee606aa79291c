/*
 * Declares a HUD, a button and a no-lives panel field, with no methods.
 */
#region

using HutongGames.PlayMaker.Actions;
using UnityEngine;


#endregion

public class ButtonInvite : MonoBehaviour{
    private HUDText hud;
    private UIButton button;

    public GameObject nolivesControl;
}
