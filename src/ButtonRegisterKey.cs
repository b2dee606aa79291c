/*
 * Declares private UI references and two inspector-set GameObjects, with no methods.
 */
using UnityEngine;
using Steamworks;

public class ButtonRegisterKey : MonoBehaviour {
	
	private HUDText hud;
	private UIInput inputBox;
	private UILabel buttonLabel;
	
	public GameObject btnReg;
	public GameObject lblRegistering;
}
