/*
 * Shows a sign's text in a shared corner label while the player stands inside its trigger. Start
 * subscribes to active-device changes and calls the handler at once, so msg is set or the sign
 * hidden before any trigger runs. Exit, disable and HideSignMessage each blank and hide the same
 * label, which Awake hides first.
 */
using System;
using System.Collections;
using InControl;
using UnityEngine;

public class Sign : MonoBehaviour
{
	public int SignId;
	
	public SteamManager.Achievement achievement;

	private string msg;
	private UILabel labelCornerMessage;
	private GameManagerGlobal gmGlobal;
	
	private SteamManager steamManager;

	public Sign()
	{
	}

	private void Awake()
	{
		this.labelCornerMessage = GameObject.Find("LabelCornerMessage").GetComponent<UILabel>();
		this.labelCornerMessage.enabled = false;
		this.gmGlobal = GameObject.Find("OstrichModel").GetComponent<GameManagerGlobal>();
		this.steamManager = UnityEngine.Object.FindObjectOfType(typeof(SteamManager)) as SteamManager;
	}

	private void OnEnable()
	{
	}

	private void ControllerChange(InputDevice inputDevice)
	{
		// Because && binds tighter than ||, signs below 9000 need their achievement, and sign 9113
		// is hidden regardless. For example, sign 500 without its achievement is hidden, while
		// sign 9000 always shows.
		if (this.SignId < 9000 && !this.steamManager.IsAchieved(this.achievement) || this.SignId == 9113)
		{
			base.gameObject.SetActive(false);
			return;
		}
		this.msg = GuiStrings.Instance.GetStringById(this.SignId);
	}

	private void Start()
	{
		// Subscribed once, for the sign's life: a hidden sign still follows the device, and
		// OnDestroy removes the handler.
		InputManager.OnActiveDeviceChanged += this.ControllerChange;
		this.ControllerChange(InputManager.ActiveDevice);
	}

	private void OnDestroy()
	{
		InputManager.OnActiveDeviceChanged -= this.ControllerChange;
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			// While perk 3 is active, sign 9119 shows nothing.
			if (this.SignId == 9119 && this.gmGlobal.ActivePerk == 3)
			{
				return;
			}
			this.labelCornerMessage.enabled = true;
			this.labelCornerMessage.text = this.msg;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player")
		{
			this.labelCornerMessage.text = string.Empty;
			this.labelCornerMessage.enabled = false;
		}
	}

	private void OnDisable()
	{
		if (this.labelCornerMessage != null)
		{
			this.labelCornerMessage.text = string.Empty;
			this.labelCornerMessage.enabled = false;
		}
	}

	private void HideSignMessage()
	{
		this.labelCornerMessage.text = string.Empty;
		this.labelCornerMessage.enabled = false;
	}
	
	private void DoKick() {
		StartCoroutine(GoToSite());
	}
	
	private IEnumerator GoToSite() {
		yield return 0;
	}
}
