/*
 * Unity component holding references to a HUD, text inputs, labels and a checkbox.
 */
using UnityEngine;

public class ButtonChangeName : MonoBehaviour
{
	private HUDText hud;
	/// <summary>
	/// Public, so the Unity Inspector can assign it.
	/// </summary>
	public GameObject menuRegisterGO;
	private UIInput inputLabel;
	private UILabel countryLabel;
	private UIInput emailLabel;
	private UICheckbox sendMailCheck;
	private UILabel buttonLabel;
	private UILabel labelErrorName;
	private bool changing = false;


	void Awake()
	{
	
	}
}
