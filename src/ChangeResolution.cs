/*
 * When the object wakes, restores the saved screen size and quality level, falling back to the
 * current screen resolution and quality level 3.
 */
using UnityEngine;

public class ChangeResolution : MonoBehaviour
{
    void Awake()
    {
        if (!Application.isWebPlayer)
        {
            int w = PlayerPrefs.GetInt("ScreenWidth", Screen.currentResolution.width);
            int h = PlayerPrefs.GetInt("ScreenHeight", Screen.currentResolution.height);

            // Fullscreen is used only when the saved size equals the current resolution. For
            // example, a saved 1280x720 on a 1920x1080 screen runs windowed.
            bool fs = (w == Screen.currentResolution.width) && (h == Screen.currentResolution.height);
            Screen.SetResolution(w, h, fs);
        }

        int quality = PlayerPrefs.GetInt("SetQuality", 3);
        int quality_current = QualitySettings.GetQualityLevel();
        if (quality_current != quality)
        {
            QualitySettings.SetQualityLevel(quality);
        }
    }
}
