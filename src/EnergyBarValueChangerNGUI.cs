/*
 * Every frame, copies the attached UISlider's sliderValue into the ValueF of each listed energy
 * bar.
 */
using UnityEngine;

public class EnergyBarValueChangerNGUI : MonoBehaviour {

	public EnergyBar[] energyBars;

	void Start () {
	
	}
	
	void Update () {
		UISlider barSlider = GetComponent<UISlider>();
		foreach (EnergyBar energyBar in energyBars)
		{
			energyBar.ValueF = barSlider.sliderValue;
		}

	}
}
