/*
 * Handles a pickup tied to a Steam achievement. Awake finds the HUD and SteamManager, and Start
 * uses them. If the achievement is already unlocked, Start places the ReplaceWith object in the
 * pickup's place under "Eggs", registers an egg with the game manager, links it to an optional
 * LifeManager, and hides the pickup. Otherwise the pickup waits for a Player-tagged trigger.
 * OnTriggerEnter then scores, reports the achievement, shows HUD text chosen by a switch on the
 * achievement, and deactivates the pickup.
 */
using UnityEngine;

public class Collectible : MonoBehaviour {

    public int CollectibleId = 0;
    // secrets are tracked by achievements
    public SteamManager.Achievement achievement;
    /// <summary>
    /// Object placed instead of this pickup when its achievement is already unlocked.
    /// </summary>
    public GameObject ReplaceWith;
    public GameObject FeedbackObject;
    /// <summary>
    /// Whether the "Lights" child stays visible from the start; ActivateMe can switch it on later.
    /// </summary>
    public bool LightsOn = false;

    private GameObject Egg;
    private GameObject Lights = null;
    private GameManagerGlobal gameManager = null;
    private HUDText hud;
    private SteamManager steamManager;

    //--------------------------------------
	//
	//--------------------------------------
    void Awake() {
        // Requires a scene object named "HUDText" that carries a HUDText component; Start and
        // OnTriggerEnter both use the reference found here.
        hud = GameObject.Find("HUDText").GetComponent<HUDText>();
         steamManager = FindObjectOfType(typeof(SteamManager)) as SteamManager;
    }
    //--------------------------------------
	//
	//--------------------------------------
	void Start () {
        // Requires a child named "Lights"; ActivateMe relies on this reference, so it must not be
        // called before Start.
        Lights = transform.FindChild("Lights").gameObject;
        if (!LightsOn) {
            Lights.SetActive(false);
        }
        var ostrichModel = GameObject.Find("OstrichModel");
        // The game manager is looked up on the scene object named "OstrichModel".
        gameManager = ostrichModel.GetComponent(typeof(GameManagerGlobal)) as GameManagerGlobal;

        if (steamManager.IsAchieved(achievement)) {
            var root = GameObject.Find("Eggs");
            // Keeps the ReplaceWith prefab's own rotation rather than taking the pickup's
            // rotation.
            Egg = (GameObject)Instantiate(ReplaceWith, transform.position, ReplaceWith.transform.rotation);
            Egg.transform.parent = root.transform;
            // Registers the placed egg with the game manager, just as picking the pickup up would
            // count it.
            gameManager.AddEgg();

            if (FeedbackObject != null) {
                LifeManager lifeManager = (LifeManager)FeedbackObject.GetComponent(typeof(LifeManager));
                if (lifeManager != null) {
                    // The LifeManager on FeedbackObject gets the placed egg as its popup object.
                    lifeManager.PopupObject = Egg;
                }
            }


            // already achieved - just disappear
            gameObject.SetActive(false);
        }
	}
	
	void OnTriggerEnter(Collider other) {
		// Any collider not tagged "Player" is ignored, so the pickup stays active.
		if (other.tag != "Player") return;

        // The CHICK_ISLAND ring gives no score; every other pickup adds 250.
        if (achievement != SteamManager.Achievement.CHICK_ISLAND) {
            gameManager.SetScore(250);
        }
        // Every pickup reports its achievement, including CHICK_ISLAND.
        gameManager.DoReportEvent(achievement);

        // common text to add once again (so tweaking informaiton is easier) - for hats and skins
        string pref = "You found a statuette, the inscription reads:";
        // hd is the last line shown and also the gate for all text; bn is an optional middle line.
        string hd = string.Empty;
        string bn = string.Empty;

        // An achievement with no case leaves hd empty, so no text is shown, but the score, report
        // and deactivation still happen.
        switch (achievement) {
            case SteamManager.Achievement.OSRIK:
                // pref is default text
                hd = "\"Osrik the fast, uncle of Ostrich\"";
                break;
            case SteamManager.Achievement.DEDRIK:
                hd = "\"Dedrik, famous grandfather of Ostrich\"";
                break;
            case SteamManager.Achievement.DAGNA:
                hd = "\"Dagna, beautiful niece of Ostrich\"";
                break;
            case SteamManager.Achievement.EGBERT:
                hd = "\"Egbert, long lost brother of Ostrich\"";
                break;
            case SteamManager.Achievement.AGMUND:
                hd = "\"Agmund, youngest cousin of Ostrich\"";
                break;
            case SteamManager.Achievement.MORGEN:
                hd = "\"Morgen, brave father of Ostrich\"";
                break;
            case SteamManager.Achievement.MANFRED:
                hd = "\"Manfred, mad brother of Ostrich\"";
                break;
            case SteamManager.Achievement.ALARICE:
                hd = "\"Alarice, graceful aunt of Ostrich\"";
                break;
            case SteamManager.Achievement.BATHILDA:
                hd = "\"Bathilda, little sister of Ostrich\"";
                break;
            case SteamManager.Achievement.ALDA:
                hd = "\"Alda, gracious mother of Ostrich\"";
                break;
            case SteamManager.Achievement.DOLL:
                pref = "You found [00FF00]a doll[-], a small text reads:";
                hd = "\"Vanessa\". Probably this is her name.";
                break;

            case SteamManager.Achievement.SANTA_HAT:
                pref = "You found [00FF00]Santa's Hat[-]!";
                bn = "Bonus: Santa will never find out that your were dirty this year.";
                hd = "Complete Island and visit [00FF00]Nest[-] to equip/unequip";
                break;
            case SteamManager.Achievement.HAT_SEA:
                pref = "You found [00FF00]Hat of See Dog[-]!";
                bn = "Swimming multiplied by 5. It's pity you don't have that skill.";
                hd = "Complete Island and visit [00FF00]Nest[-] to equip/unequip";
                break;
            case SteamManager.Achievement.COWBOY_HAT:
                pref = "You found [00FF00]Cowboy Hat[-]! [-3 to Fear Of Cows]";
                hd = "Complete Island and visit [00FF00]Nest[-] to equip/unequip";
                break;
            case SteamManager.Achievement.GREEN_HAT:
                pref = "You found [00FF00]Green Hat[-]! [+1 to Charming]";
                hd = "Complete Island and visit [00FF00]Nest[-] to equip/unequip";
                break;
            case SteamManager.Achievement.SUNGLASSES:
                pref = "You found [00FF00]Sunglasses[-]! [+75 to UV protection. Seriously.]";
                hd = "Complete Island and visit [00FF00]Nest[-] to equip/unequip";
                break;
            case SteamManager.Achievement.WHITE_HAT:
                pref = "You found [00FF00]White Hat[-]!";
                bn = "[-5 to Fear of Firing Boomsticks]";
                hd = "Complete Island and visit [00FF00]Nest[-] to equip/unequip";
                break;
            case SteamManager.Achievement.PEAKED_HAT:
                pref = "You found [00FF00]Peaked Cap[-]! [+100 to SWAG Level]";
                hd = "Complete Island and visit [00FF00]Nest[-] to equip/unequip";
                break;
            case SteamManager.Achievement.STRANGE_HAT:
                pref = "You found [00FF00]Strange Hat[-]! [+1 to Strangeness]";
                hd = "Complete Island and visit [00FF00]Nest[-] to equip/unequip";
                break;
            case SteamManager.Achievement.ELEGANT_HAT:
                pref = "You found [00FF00]Elegant Hat[-]! [+15 to Cuteness]";
                hd = "Complete Island and visit [00FF00]Nest[-] to equip/unequip";
                break;
            case SteamManager.Achievement.CORK_HAT:
                pref = "You found [00FF00]Cork Hat[-]!";
                bn = "Bonus: You could stay in Jungle wihout fear to be eaten";
                hd = "Complete Island and visit [00FF00]Nest[-] to equip/unequip";
                break;
            case SteamManager.Achievement.BOWLER_HAT:
                pref = "You found [00FF00]Bowler Hat[-]! [+7 to English Accent]";
                hd = "Complete Island and visit [00FF00]Nest[-] to equip/unequip";
                break;
            case SteamManager.Achievement.PUMPKIN_HEAD:
                pref = "You found [00FF00]Pumpkin Head[-]!";
                bn = "Bonus: Jack-The-Lantern will love you sooo much!";
                hd = "Complete Island and visit [00FF00]Nest[-] to equip/unequip";
                break;
            case SteamManager.Achievement.HEART_GLASSES:
                pref = "You found [00FF00]Heart-Shaped Glasses[-]!";
                bn = "Bonus: Everyone will call you Elton. Or probably Kelly...";
                hd = "Complete Island and visit [00FF00]Nest[-] to equip/unequip";
                break;

            


            
            case SteamManager.Achievement.DOMINO:
            case SteamManager.Achievement.LIZARD:
            case SteamManager.Achievement.TIGER:
            case SteamManager.Achievement.STRIPED:
            case SteamManager.Achievement.BW:
            case SteamManager.Achievement.CHEETAH:
            case SteamManager.Achievement.ZEBRA:
            case SteamManager.Achievement.CHICKEN:
            case SteamManager.Achievement.COW:
            case SteamManager.Achievement.BAMBOO:
                pref = "You found [00FF00]new Skin[-]!";
                hd = "Complete Island and visit [00FF00]Nest[-] to change skins";
                break;


            case SteamManager.Achievement.CHICK_ISLAND:
                pref = "You found [00FF00]a ring[-] dropped from chicken's leg, the engraving reads:";
                bn = "Property of Chickens Island, please return to Chicken Manager.";
                hd = "[00FF00]The City of Lost Chickens[-] marked on your map";
                break;

        }

        // Lines are added in the order pref, bn, hd. For example, OSRIK adds two lines (the
        // default pref and the name), SANTA_HAT adds three, and COWBOY_HAT adds two because its bn
        // stays empty.
        if (!string.IsNullOrEmpty(hd)) {
            
            if (!string.IsNullOrEmpty(pref)) {
                hud.Add(pref, Color.yellow, 10);
            }
                
            if (!string.IsNullOrEmpty(bn)) {
                hud.Add(bn, Color.yellow, 10);
            }
            hud.Add(hd, Color.yellow, 10);
        }

        // Deactivating stops the pickup from triggering a second time.
        gameObject.SetActive(false);
	}


    /// <summary>
    /// Turns the lit indicator on for a pickup whose lights started off.
    /// </summary>
    void ActivateMe() {
        Lights.SetActive(true);
    }

}
