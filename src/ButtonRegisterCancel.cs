/*
 * Closes one menu per click by deactivating the first of three named menu objects that is found.
 */
using UnityEngine;

public class ButtonRegisterCancel : MonoBehaviour {
	void OnClick() {
        GameObject menuKey = GameObject.Find("MenuRegisterKey");
		if(menuKey!=null) {
			menuKey.SetActive(false);
			// Returning here keeps the later menus open on this click.
			return;
		}
		GameObject menuShow = GameObject.Find("MenuShowGui");
		if(menuShow!=null) {
			menuShow.SetActive(false);
			return;
		}
        GameObject menuMainKey = GameObject.Find("MenuRegisterMainKey");
		if(menuMainKey!=null) {
			menuMainKey.SetActive(false);
			return;
		}
	}
}
