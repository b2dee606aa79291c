/*
 * Stacks copies of EggInstance straight up from this object's position, with the count derived
 * from the SteamManager egg total that Awake finds. Start first turns off collisions between each
 * child and the main player, then picks the pile size and spacing.
 */
using UnityEngine;

public class PileOfEggs : MonoBehaviour {

	public GameObject EggInstance;
	
	private SteamManager steamManager;
	
	// Use this for initialization
	
	void Awake() {
		steamManager = FindObjectOfType(typeof(SteamManager)) as SteamManager;
	}
	
	private void Start() {
		IgnorePlayer();
		
		Vector3 pos = gameObject.transform.position;
		
		int eggs = 0;
		int localEggs = steamManager.Eggs;
		// Piecewise and capped: 40 eggs give 15 + 16 = 31, 200 give 70 + 20 = 90, and anything
		// above 300 gives 120.
		if(localEggs <= 15) {
			eggs = localEggs;
		}
		else if(localEggs > 15 && localEggs <= 50) {
			eggs = 15 + (int)(localEggs * 0.4f);
		}
		else if(localEggs > 50 && localEggs <= 100) {
			eggs = 40 + (int)(localEggs * 0.2f);
		}
		else if(localEggs > 100 && localEggs <= 300) {
			eggs = 70 + (int)(localEggs * 0.1f);
		}
		else {
			eggs = 120;
		}
		
		// Taller piles pack tighter. For example, 90 eggs use 0.08, so the top sits 7.2 units up.
		float increment = 0.1f;
		if(eggs > 90) {
			increment = 0.07f;
		}
		else if(eggs > 75) {
			increment = 0.08f;
		}
		else if(eggs > 50) {
			increment = 0.09f;
		}
		
		// Position is raised before each spawn, so the first egg sits one step above the pile.
		for(int i = 0; i < eggs; i++) {
			pos.y += increment;
			Instantiate(EggInstance, pos, Quaternion.identity);
		}
	}
	
	private void IgnorePlayer() {
		GameObject player = NetworkHelper.Instance.main_player;
		
		for(int i = 0; i < transform.childCount; i++) {
			Transform item = transform.GetChild(i);
			Physics.IgnoreCollision(item.collider, player.collider);
		}
	}
}
