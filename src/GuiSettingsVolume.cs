/*
 * Binds a slider to the float PlayerPrefs setting named OptionName and shows the value as a whole
 * percentage. A positive magnitude scales between the stored value and the slider's 0–1 range. A
 * music option also changes MusicManager volume live.
 */
using System;
using UnityEngine;

public class GuiSettingsVolume : MonoBehaviour
{
    public string OptionName;

    public float DefaultFloat = 0.4f;

    public GameObject Slider;

    public int magnitude;

    private UILabel lbl;

    private MusicManager musicManager;

    private void Awake()
    {
        lbl = GetComponent<UILabel>();
        float value = PlayerPrefs.GetFloat(OptionName, DefaultFloat);
        if (magnitude > 0)
        {
            // With magnitude 2, a stored 1.2 gives slider value 0.6, shown as 60 percent.
            value /= magnitude;
        }
        lbl.text = value.ToString("P0");
        Slider.GetComponent<UISlider>().sliderValue = value;
        if (OptionName.Contains("SetMusic"))
        {
            musicManager = GameObject.Find("ClientServer").GetComponent<MusicManager>();
        }
    }

    private void OnSliderChange(float svalue)
    {
        lbl.text = svalue.ToString("P0");
        if (magnitude > 0)
        {
            // The reverse scaling applies here: slider 0.6 with magnitude 2 stores 1.2.
            PlayerPrefs.SetFloat(OptionName, svalue * magnitude);
        }
        else
        {
            PlayerPrefs.SetFloat(OptionName, svalue);
        }
        PlayerPrefs.Save();
        if (musicManager != null)
        {
            // The music manager receives the unscaled slider value.
            musicManager.ChangeVolume(svalue);
        }
    }
}
