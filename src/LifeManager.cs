using UnityEngine;

public class LifeManager : MonoBehaviour {

	public int Life = 10;
	public GameObject PopupObject;

	private GameManagerGlobal gameManager;

	void HitObject(int damage) {
		if (Life < 1) return;

		// The partner's copy of a hit arrives with 1000 added: it breaks the object here too, but
		// the points were already given on the partner's side.
		Life -= damage % 1000;
		if (damage < 1000) {
			if (gameManager == null) {
				GameObject model = GameObject.Find("OstrichModel");
				if (model != null) gameManager = model.GetComponent<GameManagerGlobal>();
			}
			if (gameManager != null) gameManager.SetScore(damage);
		}

		if (Life < 1) Break();
	}

	void Break() {
		Life = 0;
		if (PopupObject != null) {
			// A popup inside the broken object must outlive it.
			for (Transform t = PopupObject.transform.parent; t != null; t = t.parent) {
				if (t == transform) {
					PopupObject.transform.parent = transform.parent;
					break;
				}
			}
			PopupObject.SetActive(true);
		}
		gameObject.SetActive(false);
	}
}
