/*
 * Exposes one inspector-assigned GameObject field and defines no methods.
 */
using UnityEngine;

public class ButtonRegisterOpen : MonoBehaviour {
	public GameObject menuMainGO;
}
