/*
 * Unity component that only declares a private HUDText reference.
 */
using UnityEngine;

public class ButtonDebug : MonoBehaviour
{
	private HUDText hud;

}
