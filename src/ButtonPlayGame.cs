/*
 * A menu button that starts the game. A click turns off every menu button collider, detaches,
 * rescales and hides the main player, and disconnects Photon if it is connected. For the plus
 * variant it also resets the run and waits up to about 15 seconds for the score save. The
 * coroutine then sets startLoading, and Update polls it each frame: until the level has streamed
 * in it shows the progress, and after that it fades the camera to the level and fades the main UI
 * out. Update also keeps the plus label's row of '+' marks in step with SteamManager.Difficulty.
 */
using UnityEngine;
using System.Collections;
using InControl;
using Steamworks;

public class ButtonPlayGame : MonoBehaviour {
	public string levelToLoad = "map";
	private bool startLoading;
	private bool isClicked;
	private TweenAlpha mainUiTweenAlpha;
	private GameObject menuButtons;
	private UILabel loadingLabel;
	public bool isPlus;
	public UILabel plusLabel;
	private SteamManager steamManager;
    private TweenScale tweenscale;
    /// <summary>
    /// Last difficulty written to plusLabel. Update compares SteamManager.Difficulty against it, so
    /// the label text is rebuilt only when the difficulty changes.
    /// </summary>
    private int startDifficulty;
    private HUDText hud;
	
	// Use this for initialization
	private void Awake ()
	{
		GameObject go=GameObject.Find("MainUIPanel");
		UIPanel mainUiPanel=go.GetComponent<UIPanel>();

		mainUiTweenAlpha=mainUiPanel.GetComponent<TweenAlpha>();
		menuButtons=GameObject.Find("MenuButtons");
		GameObject ui=GameObject.Find("LoadingLabel");
		if(ui!=null)	loadingLabel=ui.GetComponent<UILabel>();
		steamManager=FindObjectOfType(typeof(SteamManager)) as SteamManager;
        tweenscale = GetComponent<TweenScale>();
        hud = GameObject.Find("HUDTextGlobal").GetComponent<HUDText>();
	}

    private void Start()
    {
        startDifficulty = steamManager.Difficulty;
        // The marks are capped at five: difficulty 3 gives "+++" and difficulty 8 gives "+++++".
        // At difficulty 0 the label keeps the text it already has.
        if (startDifficulty > 0 && plusLabel != null)
            plusLabel.text = new string('+',Mathf.Min(startDifficulty, 5));
    }

	// Update is called once per frame
	private void Update ()
	{
		if(startLoading) {

			if(!Application.CanStreamedLevelBeLoaded(levelToLoad)) {
				if(loadingLabel!=null) loadingLabel.text = "Loaded " + (int)(Application.GetStreamProgressForLevel(levelToLoad)*100) +"%, please wait...";
			} else {

				startLoading = false;
				Camera.main.SendMessage("FadeCamera", levelToLoad);
				// Restores normal time before the fade, since other menus can leave the time scale
				// at 0.
				Time.timeScale = 1.0f;
				mainUiTweenAlpha.Play(false);
			}	
		}
        if (startDifficulty != steamManager.Difficulty && plusLabel != null)
        {
            startDifficulty = steamManager.Difficulty;
            plusLabel.text = new string('+', Mathf.Min(startDifficulty, 5));
        }
	}
	
	private void OnClick ()
	{
        base.StartCoroutine(StartGame());
	}

   private void OnSelect(bool selected)
    {
        if (tweenscale != null)
            tweenscale.enabled = selected;
    }

    private IEnumerator StartGame()
    {
        // Turning off every collider under MenuButtons stops further menu clicks while the level
        // streams in.
        BoxCollider[] colliders = menuButtons.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = false;
        }
        GameObject player = NetworkHelper.Instance.main_player;

        if (player != null)
        {
            player.transform.parent = null;
            player.transform.localScale = Vector3.one;
            player.SetActive(false);
        }
        if (PhotonNetwork.connected)
        {
            NetworkHelper.Instance.Disconnect();
        }
        if (isPlus)
        {
            steamManager.ResetGame();
            hud.Add("Game difficulty and bonuses INCREASED",Color.yellow, 3f);
            int counter = 0;
            // Waits at most about 15 seconds for the score save; after that loading goes ahead
            // even if it is unsaved. The seconds are real ones, as time may still be stopped.
            while(SteamManager.IsScoreSaved == false && counter < 15f) {
                counter += 1;
                float until = Time.realtimeSinceStartup + 1f;
                while (Time.realtimeSinceStartup < until) yield return null;
            }
        }

        startLoading = true;
    }
}
