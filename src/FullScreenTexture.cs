/*
 * Its Awake and OnGUI hooks are empty, so adding this component changes nothing.
 */
using UnityEngine;

public class FullScreenTexture: MonoBehaviour {

	void Awake() {
	}
  void OnGUI() {
  }
}
