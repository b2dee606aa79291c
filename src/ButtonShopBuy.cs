/*
 * One shop entry. At Start it hides its parent row when the achievement is already owned, a
 * prerequisite is missing, the level is too low, or the id is excluded outside the web player.
 * Each enable loads prices once SteamManager has them, records the item as seen and enables the
 * button by player level. A click checks affordability and calls BuyItem, reporting the result on
 * the HUD. Selecting the entry with a non-mouse device springs the enclosing scroll panel so the
 * nearest child of this object sits at its center.
 */
using UnityEngine;
using System.Collections;
using Steamworks;
using InControl;

public class ButtonShopBuy : MonoBehaviour {
	/// <summary>
	/// Static flag, raised when a row is hidden by the level lock or after a purchase. Nothing in
	/// this class clears it.
	/// </summary>
	public static bool NeedRepos = false;
	private UILabel txt;

	private HUDText hud;
	
	/// <summary>
	/// Key into SteamManager.Prises and WatchedItems. Entry 999 shows no prices and is always
	/// refused on click.
	/// </summary>
	public int ShopId;
	
	public SteamManager.Achievement achievement;
	
	public int pNorm;
	public int pGold;

    public UILabel newItem;

    public GameObject NormEgg;
	public UILabel labelNorm;
	public GameObject GoldEgg;
    public UILabel labelGold;

    public UIPopupList popupGold;
	
	private UIButton button;
	private SteamManager steamManager;
	
    // Use this for initialization
	void Awake ()
	{
		steamManager=FindObjectOfType(typeof(SteamManager)) as SteamManager;
		
		txt=GetComponentInChildren<UILabel>();
		hud=GameObject.Find("HUDTextGlobal").GetComponent<HUDText>();
		
		button=GetComponent<UIButton>();
	}

    void Start()
    {
        // An owned achievement hides the row without raising NeedRepos, unlike the level lock
        // further down.
        if (steamManager.IsAchieved(achievement))
        {
            transform.parent.gameObject.SetActive(false);
        }
        else if (((ShopId == 26 || ShopId == 27)
            && !steamManager.IsAchieved(SteamManager.Achievement.CAMERA))
                || ((ShopId == 551 || ShopId == 552)
                        && !steamManager.IsAchieved(SteamManager.Achievement.EGGS_CONVERTER))
                    || (ShopId == 70 && steamManager.PlayerLevel < 3)
                    || (ShopId == 69 && steamManager.PlayerLevel < 4)
                    || (ShopId == 555 && !steamManager.IsIslandUnlocked(4))
                    || (achievement == SteamManager.Achievement.WATER_CONTROL && !steamManager.IsIslandUnlocked(5))
                    || (ShopId == 553 && PlayerPrefs.GetInt("lostall", 0) == 0)
                    || (achievement == SteamManager.Achievement.EGGS_CONVERTER && steamManager.PlayerLevel < 5))
            transform.parent.gameObject.SetActive(false);
        else
        {
            // Level gates per achievement. For example, JUMPER at PlayerLevel 2 is locked (2 < 3)
            // and at level 3 it shows. Achievements not listed are not locked here.
            bool lockedForPlayerLevel=false;
	    	switch(achievement) {
		    	case SteamManager.Achievement.SHARP_VISION:
                    lockedForPlayerLevel = steamManager.PlayerLevel < 1;
    				break;
	    		case SteamManager.Achievement.FAST_WALKER:
                    lockedForPlayerLevel = steamManager.PlayerLevel < 2;
				    break;
    			case SteamManager.Achievement.JUMPER:
                    lockedForPlayerLevel = steamManager.PlayerLevel < 3;
		    		break;
		    	case SteamManager.Achievement.HEAVY_HITTER:
                    lockedForPlayerLevel = steamManager.PlayerLevel < 4;
			    	break;
			    case SteamManager.Achievement.SCORE_COLLECTOR:
                    lockedForPlayerLevel = steamManager.PlayerLevel < 6;
    				break;
    			case SteamManager.Achievement.SPRINTER:
                    lockedForPlayerLevel = steamManager.PlayerLevel < 8;
    				break;
    			case SteamManager.Achievement.BRAWLER:
                    lockedForPlayerLevel = steamManager.PlayerLevel < 11;
    				break;
		    }
            // Outside the web player the listed ids are always hidden. This check runs only when
            // the level gate passed, because a locked row is hidden anyway.
            if (!lockedForPlayerLevel && !Application.isWebPlayer)
            {
                lockedForPlayerLevel = (ShopId == 999
                    //web
                    || ShopId == 25
                    || ShopId == 27
                    || ShopId == 553
                    || ShopId == 555
                    || ShopId == 556);
            }
            if (lockedForPlayerLevel)
            {
                NeedRepos = true;
                transform.parent.gameObject.SetActive(false);
            }
        }
    }

    void OnDisable()
    {

    }

    void OnEnable()
    {
        if (ShopId != 999)
            StartCoroutine("UpdatePrices");
        // The first enable for an id adds it to the static WatchedItems and leaves the new-item
        // label as it is. Any later enable with that id, even from another entry, turns the label
        // off.
        if (SteamManager.WatchedItems.Contains(this.ShopId))
            this.newItem.enabled = false;
        else
            SteamManager.WatchedItems.Add(this.ShopId);

        // These thresholds differ from the ones at Start. For example, JUMPER shows from level 3,
        // but its button is enabled only above level 4, so at levels 3 and 4 it reads "Locked".
        // Achievements not listed keep the button's current state.
        switch (achievement)
    	{
			case SteamManager.Achievement.EGG_MASTER:
                   button.isEnabled = steamManager.PlayerLevel > 0;
				    break;
		    case SteamManager.Achievement.SHARP_VISION:
                   button.isEnabled = steamManager.PlayerLevel > 1;
				    break;
    		case SteamManager.Achievement.FAST_WALKER:
                    button.isEnabled = steamManager.PlayerLevel > 2;
				    break;
    		case SteamManager.Achievement.JUMPER:
                    button.isEnabled = steamManager.PlayerLevel > 4;
		    		break;
		    case SteamManager.Achievement.HEAVY_HITTER:
                    button.isEnabled = steamManager.PlayerLevel > 6;
			    	break;
			case SteamManager.Achievement.SCORE_COLLECTOR:
                    button.isEnabled = steamManager.PlayerLevel > 8;
			    	break;
		    case SteamManager.Achievement.SPRINTER:
                    button.isEnabled = steamManager.PlayerLevel > 10;
				    break;
		    case SteamManager.Achievement.BRAWLER:
                    button.isEnabled = steamManager.PlayerLevel > 12;
				    break;
		}
    	
	    if(!button.isEnabled)
    	{
			txt.text="Locked";
		} else{
			
			txt.text="Buy";
		}
	}

    
    private IEnumerator UpdatePrices()
	{
        // Polls once per scaled second until SteamManager has prices. WaitForSeconds does not
        // advance while the time scale is 0.
        while (SteamManager.Prises.Count == 0)
        {
            yield return new WaitForSeconds(1f);
        }
        if (SteamManager.Prises.Count > 0)
        {
            // Index 0 fills the normal-egg label and index 1 the gold one. A value of zero or
            // below hides that icon and label. With [40, 5] the labels read " 40  or  " and " 5".
            int[] priceSet = SteamManager.Prises[ShopId];
            
            if (priceSet[0] > 0)
            {
                NormEgg.SetActive(true);
                labelNorm.gameObject.SetActive(true);
                labelNorm.text = " "+priceSet[0].ToString();
                if (priceSet[1] > 0)
                    labelNorm.text += "  or  ";
            }
            else
            {
                NormEgg.SetActive(false);
                labelNorm.gameObject.SetActive(false);
            }
            if (priceSet[1] > 0)
            {
                GoldEgg.SetActive(true);
                labelGold.gameObject.SetActive(true);
                labelGold.text = " "+priceSet[1].ToString();
            }
            else
            {
                GoldEgg.SetActive(false);
                labelGold.gameObject.SetActive(false);
            }
            // Repositioning the table closes the gap left by any hidden icon.
            UITable grid = labelGold.transform.parent.GetComponent<UITable>();
            grid.Reposition();
        }
	}

    public UIPopupList getPopUpList()
    {
        return this.popupGold;
    }

	void OnClick ()
	{
		// The message depends on this object's collider: if it is enabled the message is about
		// eggs, if it is disabled the message is about experience.
		if(ShopId == 999 || !steamManager.CanPurchaseItem(ShopId)) {
            if(collider.enabled)
			    hud.Add("Not enough Eggs to make this purchase."
                    ,Color.red, 3f);
            else
                hud.Add("Not enough experience, please come back later."
                    , Color.red, 3f);
            return;
		}
		
		// The button is disabled and reads "Wait..." only while Purchase runs. Purchase returns
		// synchronously and re-enables the button on both outcomes.
		button.isEnabled=false;
		txt.text="Wait...";
		Purchase();
		
	}
	
    private void Purchase()
	{
        if (!steamManager.BuyItem(ShopId, achievement, 0))
        {
            string msg = "Cannot complete transaction. Reason: \n"+ 
			"Not enough Eggs to make this purchase.";
            hud.Add(msg, Color.red, 5f);
        }
		else 
		{
			hud.Add ("Your Hot Stuff item unlocked! Thank you, come back with more Eggs!", Color.green, 3f);
			
			// Only ids above 27 hide their row and raise NeedRepos after a successful purchase;
			// ids up to 27 stay listed.
			if(ShopId > 27) {
				this.transform.parent.gameObject.SetActive(false);
                NeedRepos = true;
			}
		}

		button.isEnabled=true;
		txt.text="Buy";
	}
	
	private void OnSelect(bool selected) {
		var device = InputManager.ActiveDevice as UnityInputDevice;
		
		// Only non-mouse devices recenter, so mouse hover does not scroll the list. A device without a
		// Unity profile (a pad that another backend serves) is no mouse.
		if (selected && (device == null || !device.Profile.Name.Contains("Mouse"))) {
			Recenter();
		}
	}
	
	private GameObject mCenteredObject=null;
    public float springStrength = 8f;
    private UIDraggablePanel mDrag;
	/// <summary>
	/// Convenience function that centers the scroll view on the currently highlighted game object.
	/// </summary>

	
	public void Recenter ()
 	{
		// The panel is found once in the parents and cached. If none exists, this component
		// disables itself and returns.
		if (mDrag == null)
		{
	 		mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
	
	 		if (mDrag == null)
	 		{
		 		enabled = false;
		 		return;
		 	}
		}
		if (mDrag.panel == null) return;
		
		// Calculate the panel's center in world coordinates
		Vector4 clip = mDrag.panel.clipRange;
		Transform panelTrans = mDrag.panel.cachedTransform;
		Vector3 center = panelTrans.localPosition;
		center.x += clip.x;
		center.y += clip.y;
		center = panelTrans.parent.TransformPoint(center);
		// Offset this value by the momentum 
		Vector3 offsetCenter = center-mDrag.currentMomentum*(mDrag.momentumAmount*0.1f);
		mDrag.currentMomentum = Vector3.zero;
		
		// Cache the transform
		Transform myTrans = transform;

		// Find the object closest to the center
		float min = float.MaxValue;
		Transform closest = null;

		// The candidates are the children of this object, not of the panel. Squared distance
		// avoids a square root and picks the same nearest child.
		for (int i = 0, imax = myTrans.childCount; i < imax; ++i)
		{
			Transform t = myTrans.GetChild(i);
			float sqrDist = Vector3.SqrMagnitude(t.position - offsetCenter);
			if (sqrDist < min) {
				min = sqrDist;
				closest = t;
			}
		}

		if (closest != null)
		{
			// Save this reference for later
			mCenteredObject = closest.gameObject;
			
			// Figure out where I am vs. the closest child
			Vector3 myPos = panelTrans.InverseTransformPoint(closest.position);
			Vector3 panelPos = panelTrans.InverseTransformPoint(center);
			Vector3 offset = myPos - panelPos;

			// Is clipping constrained along some axis? Restrict the motion
			if (mDrag.scale.x == 0f) offset.x = 0f;
			if (mDrag.scale.y == 0f) offset.y = 0f;
			if (mDrag.scale.z == 0f) offset.z = 0f;
			
			// Spring the panel to this calculated position
			SpringPanel.Begin(mDrag.gameObject, panelTrans.localPosition - offset, springStrength);
		}
		else
		{
			mCenteredObject = null;
		}
	}
}
