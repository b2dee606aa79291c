/*
 * Switches this camera between curve color correction and a lookup-table filter. Index -1 means no
 * filter. ChangeLut turns any index that SteamManager reports as locked into -1, so the curves
 * effect shows instead.
 */
using UnityEngine;

public class FilterControlCamera : MonoBehaviour {

    public Texture2D[] lutTex;

    ColorCorrectionLut lut;
    ColorCorrectionCurves curves;

    SteamManager steamManager;

    void Awake()
    {
        steamManager = GameObject.FindObjectOfType <SteamManager>();
        curves = GetComponent<ColorCorrectionCurves>();
        lut = GetComponent<ColorCorrectionLut>();

        int selected = PlayerPrefs.GetInt("filter", -1);


        if (selected >= 0 && steamManager != null && !steamManager.IsFilterUnlocked(selected))
        selected = -1;

        ChangeLut(selected);
    }

    public void ChangeLut( int idx ) {
        // Without a SteamManager, the effects keep whatever state they already had.
        if (steamManager == null)
            return;

      if (idx >= 0 && steamManager.IsFilterUnlocked(idx) == false)
        idx = -1;

        curves.enabled = idx < 0;
        if (idx >= 0) {
          // idx must be a valid index into lutTex. The texture is converted into the LUT effect's
          // lookup before that effect is enabled.
          lut.Convert(lutTex[idx], string.Empty);
        }
        lut.enabled = (idx >= 0);
    }
}
