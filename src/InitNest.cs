/*
 * Resets the shared new-collectible count to zero whenever this component wakes.
 */
using UnityEngine;

public class InitNest : MonoBehaviour {
	void Awake () {
		SteamManager.NewCollectibleCount = 0;
	}
}
