/*
 * Declares three private labels and a GameObject field, with no methods.
 */
using UnityEngine;

public class ButtonRegisterNewPlayer : MonoBehaviour {
	
	private UILabel inputLabel;
	private UILabel buttonLabel;
	private UILabel labelErrorName;
	private GameObject labelInfoMessage;
}
