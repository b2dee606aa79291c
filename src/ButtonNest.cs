/*
 * Loads the Nest scene from the menu. A click disables every box collider under MenuButtons, tells
 * NetworkHelper to start single play and sets startLoading. Update then shows stream progress each
 * frame until the scene can load. It then fades the camera to the scene, resets time scale and
 * plays the main UI alpha tween in reverse.
 */
#region

using UnityEngine;

#endregion

public class ButtonNest : MonoBehaviour {
    private bool startLoading;
    private bool isClicked;
    private TweenAlpha mainUiTweenAlpha;
    private GameObject menuButtons;
    private UILabel loadingLabel;
    private string levelToLoad;
    private TweenScale tweenscale;


    private void Awake() {
        levelToLoad = "Nest";
        GameObject mainUi = GameObject.Find("MainUIPanel");
        UIPanel mainUiPanel = mainUi.GetComponent<UIPanel>();
        mainUiTweenAlpha = mainUiPanel.GetComponent<TweenAlpha>();
        menuButtons = GameObject.Find("MenuButtons");
        GameObject loadLabel = GameObject.Find("LoadingLabel");
        loadingLabel = loadLabel.GetComponent<UILabel>();
        tweenscale = GetComponent<TweenScale>();
    }

    private void Update() {
        if (startLoading) {
            if (!Application.CanStreamedLevelBeLoaded(levelToLoad)) {
                loadingLabel.text = string.Format("Loaded {0}%, please wait...",
                    (int)(Application.GetStreamProgressForLevel(levelToLoad) * 100f));
            } else {
                startLoading = false;
                Camera.main.SendMessage("FadeCamera", levelToLoad);
                Time.timeScale = 1f;
                mainUiTweenAlpha.Play(false);
            }
        }
    }

    private void OnClick() {
        // Disabling the colliders stops further menu clicks while loading; nothing here turns them
        // back on.
        BoxCollider[] iCols = menuButtons.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < iCols.Length; ++i) {
            iCols[i].enabled = false;
        }
        NetworkHelper.Instance.OnStartSingle(false);
        startLoading = true;
    }

    private void OnSelect(bool selected) {
        // The null check lets the button work without a TweenScale.
        if (tweenscale != null) {
            tweenscale.enabled = selected;
        }
    }
}
