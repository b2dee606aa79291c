/*
 * Starts a single-player island. A click moves the main camera 20 units down over 1.5 real
 * seconds, hides the first two children of this button and of the other button, shows the main UI
 * object, disconnects the network helper and runs LoadLevel. LoadLevel waits for the streamed
 * level named after the static IslandId and shows the progress once a second. It then starts a
 * single session with the static IsButterfly flag and polls every half second until the player is
 * ready, and only then fades the camera into the level.
 */
using UnityEngine;
using System.Collections;

public class ButtonPlayIsland : MonoBehaviour
{
    public static int IslandId = 0;
    // if Butterflight is for bonus
    public static bool IsButterfly;
    private UILabel Loading;
    public GameObject nolivesControl; //show no lives message;
    public GameObject mainUiControl;
    //other my Buttons
    private UIButton thisButton;
    public UIButton anotherButton;
    private HUDText hud;

    private void Awake()
    {
        Loading = GameObject.Find("LoadingLabel").GetComponent<UILabel>();
        hud = GameObject.Find("HUDTextGlobal").GetComponent<HUDText>();
        thisButton = GetComponent<UIButton>();
    }

    private void OnClick()
    {
        TweenPosition pos = TweenPosition.Begin(Camera.main.gameObject, 1.5f,
            Camera.main.gameObject.transform.position - Vector3.up*20);
        pos.ignoreTimeScale = true;
        pos.method = UITweener.Method.EaseInOut;
        thisButton.transform.GetChild(0).gameObject.SetActive(false);
        thisButton.transform.GetChild(1).gameObject.SetActive(false);
        anotherButton.transform.GetChild(0).gameObject.SetActive(false);
        anotherButton.transform.GetChild(1).gameObject.SetActive(false);
        mainUiControl.SetActive(true);
        NetworkHelper.Instance.Disconnect();
        StartCoroutine(LoadLevel());
    }

    private IEnumerator LoadLevel()
    {
        // IslandId is static, so the value stored last picks the scene: 3 gives "level3".
        string levelToLoad = string.Format("level{0}", IslandId);

        if (!Application.CanStreamedLevelBeLoaded(levelToLoad))
        {
            if (Screen.width < 1024)
            {
                Vector3 newPos = Loading.transform.localPosition;
                newPos.x = 130f;
                Loading.transform.localPosition = newPos;
            }
            while (!Application.CanStreamedLevelBeLoaded(levelToLoad))
            {
                Loading.text = string.Format("Loaded {0}%", (int) (Application.GetStreamProgressForLevel(levelToLoad)*100));
                yield return StartCoroutine(WaitRealtime(1f));
            }
            // The 100% is written by hand because the loop exits before it can show the finished
            // value; it is then held on screen for a second.
            Loading.text = string.Format("Loaded {0}%", 100);
            yield return StartCoroutine(WaitRealtime(1f));
        }
        NetworkHelper.Instance.OnStartSingle(IsButterfly);
        yield return StartCoroutine(WaitRealtime(1f));
        // The fade waits for NetworkHelper.IsPlayerReady, checked every half real second after a
        // first one-second pause. This wait has no time limit.
        while (!NetworkHelper.IsPlayerReady)
        {
            yield return StartCoroutine(WaitRealtime(0.5f));
        }

        iTweenCameraFade fadeControl = Camera.main.gameObject.GetComponent<iTweenCameraFade>();
        fadeControl.FadeCamera(levelToLoad);
        yield break;
    }

    // Waits in real time, as the camera tween does, so a paused game (time scale 0) cannot stall it.
    private IEnumerator WaitRealtime(float seconds)
    {
        float until = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < until)
        {
            yield return null;
        }
    }
}
