/*
 * Holds a HUD text and a button reference but defines no behavior.
 */
using UnityEngine;

public class ButtonShare : MonoBehaviour {
	HUDText hud;
	UIButton button;
}
