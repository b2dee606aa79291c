/*
 * Applies saved graphics preferences to this camera's post effects when it wakes. A UseBloom value
 * of 0 turns off bloom and curve color correction together. UseAA, which defaults to 0, switches
 * antialiasing and contrast enhancement on or off as a pair.
 */
using UnityEngine;
using InControl;

public class CameraSettings : MonoBehaviour {

	void Awake() {
		int useBloom = PlayerPrefs.GetInt("UseBloom", 1);
		if (useBloom == 0) {
			MonoBehaviour bloom = GetComponent<SENaturalBloomAndDirtyLens>();
            bloom.enabled = false;
			MonoBehaviour color = GetComponent<ColorCorrectionCurves>();
                color.enabled = false;
		}

        MonoBehaviour aaFX = GetComponent<AntialiasingAsPostEffect>();
        MonoBehaviour contrast = GetComponent<ContrastEnhance>();
        var aa = PlayerPrefs.GetInt("UseAA", 0);
        if (aa == 0) {
            // The antialiasing component is checked for null before use, so a camera without it
            // still applies the contrast setting.
            if (aaFX != null) {
                aaFX.enabled = false;
            }
            contrast.enabled = false;
        }
        else {
            if (aaFX != null) {
                aaFX.enabled = true;
            }
            contrast.enabled = true;
        }
	}
}
