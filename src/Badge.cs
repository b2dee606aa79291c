/*
 * Shows an achievement badge and its tooltip. Start asks SteamManager whether the achievement is
 * earned and, if so, highlights the badge: the sprite colour in menus, ActiveMaterial otherwise.
 * It then builds the tooltip: a green title plus description when earned, the title plus ??? with
 * HeaderAlways, otherwise only ???. The tooltip appears after 0.3 s of hovering.
 */
using UnityEngine;

public class Badge : MonoBehaviour
{
	public int MedalId;
	public SteamManager.Achievement achievement;
	public Material ActiveMaterial;
	public bool IsMenu;
	public bool HeaderAlways;

	private string msg;

	private SteamManager steamManager;
	
	private void Awake()
	{
		steamManager = GameObject.FindObjectOfType(typeof(SteamManager)) as SteamManager;
	}
	
	private void Start()
	{
		bool achieved = steamManager.IsAchieved(achievement);
		
		if (achieved || HeaderAlways)
		{
			if (achieved)
			{
				if (IsMenu)
				{
					UISprite sprite = GetComponent<UISprite>();
					if (sprite != null)
					{
						// All four colour channels are overwritten with the same value.
						Color c = sprite.color;
						c.a = 255;
						c.r = 255;
						c.g = 255;
						c.b = 255;
						sprite.color = c;
					}
				}
				else
				{
					renderer.material = ActiveMaterial;
				}
			}
			
			SteamManager.Achievement_t info = steamManager.GetAchievementInfo(achievement);
			string title = info.m_strName;
			string desc = info.m_strDescription;
			if (achieved || HeaderAlways)
			{
				msg = "[00FF00]" + title + "[-]\n";
			}

			if (achieved)
			{
				msg += desc;
			}
			else
			{
				msg += "  ???  ";
			}
		}
		else
		{
			msg = "  ???  ";
		}
	}
	
	void OnHover(bool isOver)
	{
		// The tooltip waits 0.3 s before showing. Leaving cancels any pending show and hides the
		// tooltip.
		if (isOver)
		{
			Invoke("ShowTooltip", 0.3f);
		}
		else
		{
			CancelInvoke("ShowTooltip");
			UITooltip.ShowText(null);
		}
	}
	
	void ShowTooltip()
	{
		UITooltip.ShowText(msg);
	}
	
	void OnMouseEnter()
	{
		OnHover(true);
	}

	void OnMouseExit()
	{
		OnHover(false);
	}	
}
