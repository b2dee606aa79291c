/*
 * Shows overall progress rounded down to a fixed step, with a matching reward line, and recomputes
 * both on each enable.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LabelcomletePercentRounded : MonoBehaviour {
	
	private UILabel lbl;
	public UILabel desc;
	
	void Awake () {
		lbl = GetComponent<UILabel>();
	}

	void OnEnable () {
		// The strict thresholds are checked from the top down, so a progressDone of 0.7 gives
		// "65%" and "Triple Points", and anything up to 0.49 shows "30%".
		if(GameManagerGlobal.progressDone > 0.99f){
			lbl.text = "100%";
			desc.text = "You are the best!";
		} else if(GameManagerGlobal.progressDone > 0.79f){
			lbl.text = "80%";
			desc.text = "Life Restored!";
		} else if(GameManagerGlobal.progressDone > 0.64f){
			lbl.text = "65%";
			desc.text = "Triple Points";
		} else if(GameManagerGlobal.progressDone > 0.49f){
			lbl.text = "50%";
			desc.text = "Life Restored!";
		} else {
			lbl.text = "30%";
			desc.text = "Double Points!";
		}
		
	}
}
