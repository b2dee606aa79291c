/*
 * Places a giant egg in a nest once the player delivers one, or right away if that has already
 * been done before. A trigger checks for a player carrying "EggGiant" and spends it through the
 * player's GameManager. It then shows three HUD messages, spawns ContentObject at the nest and
 * reports the GIANT_EGG achievement through GameManagerGlobal. Start reads the same achievement
 * from SteamManager so that a recorded delivery shows the egg and hides ObjectToDisable.
 */
using UnityEngine;

public class Nest : MonoBehaviour {

    public GameObject ContentObject;
    public GameObject ObjectToDisable;
    public int CollectibleId;

    private GameManager gameManager;
    private GameManagerGlobal gameManagerGlobal;
    /// <summary>
    /// Set either in Start from the stored achievement or on the first delivery, so the egg is
    /// spawned only once per scene.
    /// </summary>
    private bool AlreadyDone;
    
    
    private HUDText hud;

    private SteamManager steamManager;
    private void Awake() {
        steamManager = FindObjectOfType<SteamManager>();
    }

    // Use this for initialization
    void Start () {

        var player = NetworkHelper.Instance.main_player;
        hud = GameObject.Find("HUDText").GetComponent<HUDText>();
        gameManager = player.GetComponent(typeof(GameManager)) as GameManager;
        gameManagerGlobal = player.transform.parent.GetComponent(typeof(GameManagerGlobal)) as GameManagerGlobal;
        
        if (steamManager.IsAchieved(SteamManager.Achievement.GIANT_EGG)) {
            AlreadyDone = true;
            AddEggToNest();
            if (ObjectToDisable != null) {
                ObjectToDisable.SetActive(false);
            }
        }
    }

    private void OnTriggerEnter(Collider cc) {
        if (AlreadyDone || cc.gameObject.tag != "Player") return; // not player
        // When UseObject returns false nothing changes, so entering the trigger again later can
        // still succeed.
        if (gameManager.UseObject(0, "EggGiant") == false) return;
        AlreadyDone = true;
        hud.Add("You sacrificed Giant Egg!", Color.green, 7);
        hud.Add("Suddenly, something emerged on the egg's surface...", Color.green,7);
        hud.Add("It's a treasure map! New island added on your map", Color.green,7);
        AddEggToNest();
        gameManagerGlobal.DoReportEvent(SteamManager.Achievement.GIANT_EGG);
    }

    private void AddEggToNest() {

        var content = (GameObject) Instantiate(ContentObject, gameObject.transform.position, Quaternion.identity);
        // The spawned copy is made a solid, non-trigger collider.
        content.collider.isTrigger = false;
    }
}
