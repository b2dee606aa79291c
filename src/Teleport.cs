using UnityEngine;

public class Teleport : MonoBehaviour {

	public bool NotWorking = true;

	void OnTriggerEnter(Collider cc) {
		if (!NotWorking || cc.gameObject.tag != "Player") return;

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
