/*
 * Requires a UILabel on the same object and holds a private field for it.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LabelUpdatingParices : MonoBehaviour {
	
	private UILabel label;
}
