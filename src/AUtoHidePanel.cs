/*
 * Shows a panel for a fixed time. Enabling it leaves one startup child active, sets a hide
 * deadline and may spawn fireworks. Update later deactivates the object named by menuControlName
 * once that deadline has passed.
 */
#region

using PathologicalGames;
using UnityEngine;

#endregion

public class AUtoHidePanel : MonoBehaviour {
    public string menuControlName;
    public float delay;
    public Transform FireWorks;
    public GameObject[] startupShow;

    /// <summary>
    /// Static and shared by all instances; an index outside startupShow leaves every entry
    /// inactive.
    /// </summary>
    public static int id_show_onstart;

    private GameObject menuMessageAchieve;
    private float timeHide;

    private void Awake() {
        menuMessageAchieve = GameObject.Find(menuControlName);
        timeHide = 0;
    }

    private void OnDisable() {
        timeHide = 0;
    }

    private void OnEnable() {
        if (startupShow.Length > 0) {
            for (int i = 0; i < startupShow.Length; ++i) {
                startupShow[i].SetActive(i == id_show_onstart);
            }
        }
        // For example, delay 3 enabled at time 10 hides at 13; a timeHide of zero means no hide is
        // pending.
        timeHide = Time.time + delay;
        if (FireWorks != null) {
            Vector3 startPos = NGUITools.FindCameraForLayer(this.gameObject.layer).ScreenToWorldPoint(new Vector3(50, Screen.height - 50, 0));
            PoolManager.Pools["FX"].Spawn(FireWorks, startPos, FireWorks.rotation);
        }
    }

    private void Update() {
        if (timeHide > 0 && menuMessageAchieve.activeInHierarchy && timeHide < Time.time) {
            menuMessageAchieve.SetActive(false);
        }
    }
}
