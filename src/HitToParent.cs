using UnityEngine;

public class HitToParent : MonoBehaviour {

	void OnTriggerEnter(Collider cc) {
		// Handle terrain collissio nwith the tree
		if (cc is TerrainCollider) {
			// Forwards terrain contact to the parent tree; the parent must carry AiTree.
			transform.parent.GetComponent<AiTree>().OnTriggerEnter(cc);
		}
	}

}
