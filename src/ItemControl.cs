/*
 * When this collectible's achievement is already achieved at start, it puts a ReplaceWith instance
 * in its place under the "Eggs" object and can add an egg to the global game manager. It also
 * points a feedback LifeManager's popup at that new egg, then deactivates itself.
 */
using UnityEngine;

public class ItemControl : MonoBehaviour {
	public int CollectibleId;
	public SteamManager.Achievement achievement;
	public GameObject ReplaceWith;
	public GameObject FeedbackObject;
	public bool AddExtraEgg = false;
	GameObject Egg;
	GameManagerGlobal gameManager;
	SteamManager steamManager;

	void Awake() {
		steamManager = FindObjectOfType<SteamManager> ();
	}

	void Start () {
		// GameObject.Find returns null when no object has that name, so a scene without
		// "OstrichModel" or "Eggs" throws here or below.
		GameObject ostrich = GameObject.Find ("OstrichModel");
		gameManager = ostrich.GetComponent<GameManagerGlobal> ();
		
		if (steamManager.IsAchieved (achievement)) {
			
			GameObject parentEggs = GameObject.Find ("Eggs");
			Egg = (GameObject) Instantiate (ReplaceWith, transform.position, Quaternion.identity);
			Egg.transform.parent = parentEggs.transform;
			if (AddExtraEgg) {
				gameManager.AddEgg();
			}
			if (FeedbackObject!=null) {
				LifeManager lfm = FeedbackObject.GetComponent<LifeManager>();
				if (lfm!=null) {
					lfm.PopupObject = Egg;
				}
			}
			gameObject.SetActive(false);
		}
	}
}
