/*
 * Measures frame rate in windows of about one second of real time, shows it on an optional label,
 * and applies the saved quality level at wake. When autoQuality is on, a HUD exists and the rate
 * falls below 11, a coroutine lowers picture cost one step every 5 s. At quality 1 or 2 it first
 * turns off antialiasing and contrast. It then lowers the quality level one step at a time. At
 * quality 0 it turns off bloom and colour correction. Each step is saved to PlayerPrefs.
 */
using System.Collections;
using UnityEngine;

public class FpsCounter : MonoBehaviour
{
    private float updateInterval = 1f;

    private float accum;

    private float frames;

    private float timeleft;

    private float lastSample;

    /// <summary>
    /// Starting at exactly the threshold of 11 means no correction can start before the first
    /// window is measured, because the test is fps &lt; 11.
    /// </summary>
    private float fps = 11f;

    private float gotIntervals;

    private UILabel labelFps;

    private int selQualityInt;

    private bool autoQuality;

    private HUDText hud;

    private float lastCorrection;

    private bool warningDisplayed;

    private bool fpsFixed;

    private MonoBehaviour bloom;

    private MonoBehaviour aa;

    private bool tryingCorrect;

    private void Awake()
    {
        // No correction may start until 4 s of game time after wake.
        lastCorrection = Time.time + 4f;
        GameObject hudObject = GameObject.Find("HUDTextGlobal");
        if (hudObject != null)
        {
            hud = hudObject.GetComponent<HUDText>();
        }
        // With no saved value the quality level is 3, or 2 in the web player.
        selQualityInt = PlayerPrefs.GetInt("SetQuality", (!Application.isWebPlayer) ? 3 : 2);
        QualitySettings.SetQualityLevel(selQualityInt);
        autoQuality = false;
    }

    private void Start()
    {
        timeleft = updateInterval;
        lastSample = Time.realtimeSinceStartup;
        labelFps = base.GetComponent<UILabel>();
        bloom = base.GetComponent<SENaturalBloomAndDirtyLens>();
        aa = base.GetComponent<AntialiasingAsPostEffect>();
    }

    private void Update()
    {
        frames++;
        float now = Time.realtimeSinceStartup;
        float frameTime = now - lastSample;
        lastSample = now;
        timeleft -= frameTime;
        // fps is the mean of the per-frame rates, not frames divided by time. Frames of 0.02 s and
        // 0.04 s give (50 + 25) / 2 = 37.5.
        accum += 1f / frameTime;
        if (timeleft <= 0f)
        {
            fps = accum / frames;
            if (labelFps != null)
            {
                labelFps.text = "FPS: " + fps.ToString("f0");
            }
            timeleft = updateInterval;
            accum = 0f;
            frames = 0f;
            gotIntervals += 1f;
        }
        // tryingCorrect is never cleared, so the correction coroutine starts at most once for each
        // component.
        if (autoQuality && fps < 11f && !tryingCorrect && hud != null && lastCorrection < Time.time)
        {
            tryingCorrect = true;
            StartCoroutine(CorrectPicture());
        }
    }

    private IEnumerator CorrectPicture()
    {
        // The loop ends only when quality is 0 and bloom is absent or already off.
        while (selQualityInt > 0 || (bloom != null && bloom.enabled))
        {
            if (fps < 11f)
            {
                if (selQualityInt > 0)
                {
                    // Trace from quality 3 with antialiasing on: the level drops to 2, then
                    // antialiasing turns off, then the level drops to 1 and 0, and last bloom
                    // turns off.
                    if (selQualityInt < 3 && aa.enabled)
                    {
                        aa.enabled = false;
                        MonoBehaviour contrast = base.GetComponent<ContrastEnhance>();
                        if (contrast != null)
                        {
                            contrast.enabled = false;
                        }
                        PlayerPrefs.SetInt("UseAA", 0);
                        PlayerPrefs.Save();
                    }
                    else
                    {
                        selQualityInt--;
                        if (!warningDisplayed)
                        {
                            warningDisplayed = true;
                            hud.Add("You are running on low FPS, adjusting your quality settings now.", Color.red, 3f);
                            hud.Add("You can disable auto ajusments in game settings.", Color.red, 3f);
                        }
                        else
                        {
                            hud.Add("Optimizing picture... Steps left: " + selQualityInt, Color.red, 1f);
                        }
                        QualitySettings.SetQualityLevel(selQualityInt);
                        PlayerPrefs.SetInt("SetQuality", selQualityInt);
                        PlayerPrefs.Save();
                    }
                }
                else if (bloom.enabled)
                {
                    bloom.enabled = false;
                    base.GetComponent<ColorCorrectionCurves>().enabled = false;
                    // Pushes the earliest allowed start of a correction an hour ahead.
                    lastCorrection = Time.time + 3600f;
                    PlayerPrefs.SetInt("UseBloom", 0);
                    PlayerPrefs.Save();
                }
            }
            else if (warningDisplayed && !fpsFixed)
            {
                fpsFixed = true;
                hud.Add("Quality settings adjusted.", Color.green, 1f);
                hud.Add("Thank you for your patience!", Color.green, 1f);
            }
            // Waiting 5 s lets each step show its effect in the measured rate before the next
            // step.
            yield return new WaitForSeconds(5f);
        }
        yield break;
    }
}
