using UnityEngine;

public class Teleport : MonoBehaviour {

	public bool NotWorking = true;
	// The portal this one carries the ostrich to once it works.
	public Teleport Pair;

	void OnTriggerEnter(Collider cc) {
		if (cc.gameObject.tag != "Player") return;
		if (!NotWorking) {
			// The ostrich steps out in front of the paired portal, clear of its trigger.
			cc.transform.position = Pair.transform.position + Pair.transform.forward * 2f;
			return;
		}

		// A broken portal is fixed with the Glowing Egg carried in the item frame.
		GameManager gameManager = cc.GetComponent<GameManager>();
		if (gameManager == null || !gameManager.UseObject(0, "EggYellow")) return;
		NotWorking = false;

		GameObject model = GameObject.Find("OstrichModel");
		if (model != null) {
			GameManagerGlobal gmGlobal = model.GetComponent<GameManagerGlobal>();
			if (gmGlobal != null) gmGlobal.TeleportFixed();
		}
	}
}
