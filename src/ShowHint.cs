/*
 * Disables itself at Awake when the SetHints preference is 0 (default 1). Otherwise, the first
 * Player to enter the trigger sees HintText for seven seconds and the hint disables itself.
 */
using UnityEngine;

public class ShowHint : MonoBehaviour
{
	public string HintText;
	
	private HUDText hud;
	
	public ShowHint()
	{
	}

	private void Awake()
	{
		if (PlayerPrefs.GetInt("SetHints", 1) == 0)
		{
			base.gameObject.SetActive(false);
		}
		else
		{
			this.hud = GameObject.Find("HUDText").GetComponent<HUDText>();
		}
	}

	private void OnTriggerEnter(Collider cc)
	{
		if (cc.gameObject.tag == "Player")
		{
			this.hud.Add(this.HintText, Color.yellow, 7f);
			base.gameObject.SetActive(false);
		}
	}
}
