/*
 * Shows one hat and one pair of glasses on a character by toggling child objects under a bone
 * whose name contains HatBone. Awake collects and hides them all, then restores the saved choices
 * from PlayerPrefs. The Put methods take the current item off first. For the local player, or when
 * offline, an item appears only if its Steam achievement is unlocked; other players' items appear
 * without a check.
 */
using UnityEngine;
using System;

public class HatControl : Photon.MonoBehaviour {
	/// <summary>
	/// Indexed by hat id 1 to 12; slot 0 stays empty, so id 0 means no hat.
	/// </summary>
	private GameObject[] Hats = new GameObject[13];
	private GameObject[] Glasses = new GameObject[3];
	private int currentHatId;
	private int currentGlassesId;
	private SteamManager steamManager;
	
	void Awake() {
		steamManager = FindObjectOfType<SteamManager>();
		var hatBone = SearchHierarchyForBone(gameObject.transform, "HatBone");
		// Ids 201 to 212 fill slots 1 to 12; slot 4 takes the object named Hat200, while Hat204
		// becomes glasses 1 below.
		for (var i = 201; i < 213; i++) {
			var j = i;
			if (i == 204) {
				j = 200;
			}
			
			var hatName = string.Format("Hat{0}", j);
			var tempHat = hatBone.FindChild(hatName);
			Hats[i - 200] = tempHat.gameObject;
			tempHat.gameObject.SetActive(false);
		}
		
		currentHatId = PlayerPrefs.GetInt("KeyHatOn", 0);
		if (currentHatId > 99 || currentHatId < 0) {
			currentHatId = 0;
		}
		
		if (currentHatId > 0) {
			PutHatOn(currentHatId);
		}
		
		Glasses[1] = hatBone.FindChild("Hat204").gameObject;
		Glasses[1].SetActive(false);
		Glasses[2] = hatBone.FindChild("Glasses02").gameObject;
		Glasses[2].SetActive(false);
		currentGlassesId = PlayerPrefs.GetInt("oGlasses", 0);
		
		if (currentGlassesId > 2 || currentGlassesId < 0) {
			currentGlassesId = 0;
		}
		
		if (currentGlassesId > 0) {
			PutGlassesOn(currentGlassesId);
		}
	}
	
	public void PutHatOn(int hatId) {
		PutCurrentHatOff();
		if (hatId < 1) {
			currentHatId = 0;
			return;
		}
		
		// Hat achievements sit 34 above hat ids, so hat 3 checks achievement 37.
		var achievementId = hatId + 34;
		var isLocal = (!PhotonNetwork.connected || photonView.isMine);
		if ((!isLocal || steamManager.IsAchieved((SteamManager.Achievement)achievementId))) {
			Hats[hatId].SetActive(true);
			currentHatId = hatId;
		}
	}
	
	public void PutCurrentHatOff() {
		if (currentHatId > 0) {
			Hats[currentHatId].SetActive(false);
			currentHatId = 0;
		}
	}
	
	public void PutGlassesOn(int gId) {
		PutCurrentGlassesOff();
		if (gId < 1) {
			currentGlassesId = 0;
			return;
		}
		
		var isLocal = (!PhotonNetwork.connected || photonView.isMine);
		if (gId == 1 && (!isLocal || steamManager.IsAchieved(SteamManager.Achievement.SUNGLASSES)) || gId == 2 && (!isLocal || steamManager.IsAchieved(SteamManager.Achievement.HEART_GLASSES))) {
			Glasses[gId].SetActive(true);
			currentGlassesId = gId;
		}
	}
	
	public void PutCurrentGlassesOff() {
		if (currentGlassesId > 0) {
			Glasses[currentGlassesId].SetActive(false);
			currentGlassesId = 0;
		}
	}
	
	/// <summary>
	/// Depth-first search that checks the node itself before its children and returns the first
	/// whose name contains the text, or null.
	/// </summary>
	public Transform SearchHierarchyForBone(Transform current, string name) {
		if (current.name.Contains(name)) {
			return current;
		}
		
		for (var i = 0; i < current.childCount; i++) {
			var found = SearchHierarchyForBone(current.GetChild(i), name);
			if (found != null) {
				return found;
			}
		}
		
		return null;
	}
}
