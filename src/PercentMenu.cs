/*
 * Shows the completion percentage for LevelId, read from steamManager.m_iPercent, as "Completed"
 * text on this object's TextMesh and on every TextMesh beneath it.
 */
using UnityEngine;

public class PercentMenu : MonoBehaviour {

	private SteamManager steamManager;
	void Awake() {
		steamManager = FindObjectOfType<SteamManager>();
	}
	
	public int LevelId;
	// Use this for initialization
	void Start () {
		string txt = string.Format("Completed\n{0}%", steamManager.m_iPercent[LevelId]);
		(GetComponent(typeof(TextMesh)) as TextMesh).text = txt;
		Component[] tms;
		tms = GetComponentsInChildren(typeof(TextMesh));
		foreach( TextMesh  tm in tms ) {
			tm.text = txt;
		}

	}
}
