/*
 * Drives one island button on the map. Once the Steam manager reports the island unlocked,
 * CheckOnStart enables the button. Checking it shows the island's plane and any butterfly and
 * flies the main camera to the island's map marker. When the camera gets close, the island and
 * butterfly flag are published to ButtonActivateAndForwardEvent and ButtonPlayIsland. A gamepad
 * button or ActivateRemotely then starts a single game through MapMarker or opens the multiplayer
 * menus.
 */
#region

using UnityEngine;
using System.Collections;
using InControl;

#endregion

public class ButtonGoIsland : MonoBehaviour {
    public int IslandId;
    public GameObject bPrefab;
    public UnityEngine.GameObject menuBuyGo;
    public GameObject mainUiControl;
    public GameObject multiUiControl;
    public float WaterLevel;

    private GameObject panel;
    private UILabel label;
    private UIButton button;
    private UICheckbox checkbox;

    private GameObject goToMarkerGo;
    private bool isReadyToPlay;
    private Vector3 markerPosition;

    private GameObject RanksPlaceholder;
    private GameObject Water;
    private GameObject butterfly;

    private SteamManager steamManager;
    private bool isCameraPositioned = false;
    private bool IsButterfly = false;
    private MapMarker mapMarker;
    /// <summary>
    /// Shared by every island button, so one started game blocks the others; OnLevelWasLoaded
    /// clears it.
    /// </summary>
    private static bool isStarted;
    private TweenScale tweenscale;

    private void OnLevelWasLoaded() {
        isStarted = false;
    }

    private void Awake() {
        label = GetComponentInChildren<UILabel>();
        checkbox = GetComponent<UICheckbox>();
        tweenscale = GetComponent<TweenScale>();
        button = GetComponent<UIButton>();

        RanksPlaceholder = GameObject.Find("Ranks");
        Water = GameObject.Find("Water");

        // Objects are matched by number, so IslandId 4 uses Plane4 and MapMarker4; without a Plane
        // object, panel and mapMarker stay null.
        panel = GameObject.Find("Plane" + IslandId);
        if (panel != null) {
            goToMarkerGo = GameObject.Find("MapMarker" + IslandId);
            panel.SetActive(false);
            mapMarker = goToMarkerGo.GetComponent<MapMarker>();
        }

        button.isEnabled = false;


        if (bPrefab != null) {
            // A roll from 1 to 10 below 3 gives a butterfly on about 2 islands in 10.
            if (UnityEngine.Random.Range(1, 11) < 3) {
                butterfly =
                    (GameObject)
                        Instantiate(bPrefab, Vector3.zero, Quaternion.identity);
                // Placed one unit in front of the panel, so a butterfly prefab needs the Plane
                // object to exist.
                butterfly.transform.position = panel.transform.position + panel.transform.forward;
                butterfly.transform.localScale = new Vector3(5, 5, 5);
                IsButterfly = true;
                butterfly.SetActive(false);
            }
        }

        steamManager = FindObjectOfType<SteamManager>();
    }

    private void Start() {
        StartCoroutine(CheckOnStart());
    }

    /// <summary>
    /// Reselects the button when the menu reopens after the camera has already arrived.
    /// </summary>
    private void OnEnable() {
        if (isCameraPositioned) {
            UICamera.selectedObject = gameObject;
        }
    }

    private IEnumerator CheckOnStart() {
        if (steamManager.IsIslandUnlocked(IslandId)) {
            int score = steamManager.GetScore(IslandId);
            bool camMoved = false;

            // The next island skips 3 and 6: island 2 checks 4, and island 5 checks 7.
            int nextI = IslandId + 1;
            if (nextI == 3 || nextI == 6) {
                nextI++;
            }
            // Island 13 also sets camMoved once island 11 is unlocked.
            if ((IslandId == 13 && steamManager.IsIslandUnlocked(11)) || !steamManager.IsIslandUnlocked(nextI)) {
                camMoved = true;
            }

            // With camMoved set, the button is unlocked, checked and selected at once; otherwise
            // UnlockButton runs after a random 0.25 to 1 seconds.
            if (camMoved) {
                UnlockButton();
                checkbox.isChecked = true;
                yield return new WaitForEndOfFrame();
                UICamera.selectedObject = gameObject;
            } else {
                Invoke("UnlockButton", Random.Range(0.25f, 1f));
            }

            // A negative score means none is cached yet, so leaderboard data is requested and then
            // polled once a second until GetScore turns non-negative.
            if (score < 0) {
                steamManager.RetrieveLeaderboardData(IslandId);
                while (score < 0) {
                    score = steamManager.GetScore(IslandId);
                    yield return new WaitForSeconds(1f);
                }
            }

            if (score == 0 && IslandId != 0) {
                button.defaultColor = Color.green;
            }
        }
    }

    private void MoveCamera() {
        if (!isReadyToPlay) return;
        panel.SetActive(true);

        if (butterfly != null) {
            butterfly.SetActive(true);
        }

        // The camera target sits 35 above and 30 behind the marker: a marker at (10, 0, 50) gives
        // (10, 35, 20).
        markerPosition = (new Vector3(0, 35f, -30.0f)) + goToMarkerGo.transform.position;

        Hashtable ht = new Hashtable();
        ht.Add("time", 3f);
        ht.Add("position", markerPosition);
        ht.Add("onupdate", "MovingCamera");
        ht.Add("onupdatetarget", gameObject);

        iTween.MoveTo(Camera.main.gameObject, ht);
        if (IslandId > 0) {
            RanksPlaceholder.SendMessage("UpdateRanks", IslandId);
        } else {
            RanksPlaceholder.SendMessage("HideRanks");
        }

        // Over two seconds the water moves to this island's WaterLevel, keeping its x and z.
        Vector3 waterPos = Water.transform.position;
        waterPos.y = WaterLevel;
        TweenPosition.Begin(Water, 2f, waterPos);
    }

    private void MovingCamera() {
        float distance = Vector3.Distance(Camera.main.transform.position,
                                          markerPosition);
        // Being within 7 units of the target counts as arrival, so the island becomes playable
        // before the three-second tween ends.
        if (distance < 7f) {
            isCameraPositioned = true;
            ButtonActivateAndForwardEvent.currentIslandID = IslandId;
            ButtonActivateAndForwardEvent.IsButterfly = IsButterfly;
            ButtonPlayIsland.IslandId = IslandId;
            ButtonPlayIsland.IsButterfly = IsButterfly;
        }
    }

    public void ActivateRemotely(bool isMulti) {
        // Does nothing until the camera has arrived; the multiplayer path leaves isStarted unset.
        if (isCameraPositioned) {
            if (isMulti) {
                NetworkHelper.Instance.Disconnect();
                NetworkHelper.Instance.LevelId = IslandId;
                multiUiControl.SetActive(true);
                mainUiControl.SetActive(true);
            } else {
                isStarted = true;
                mapMarker.StartGame(IslandId, IsButterfly);
                mainUiControl.SetActive(true);
            }
        }
    }

    private void Update() {
        if (UICamera.selectedObject == gameObject && isCameraPositioned) {
            // Left bumper or Action3 opens multiplayer for this island; Action1 starts a single
            // game only if no island has started.
            if (InputManager.ActiveDevice.LeftBumper.WasPressed || InputManager.ActiveDevice.Action3.WasPressed) {
                NetworkHelper.Instance.Disconnect();
                NetworkHelper.Instance.LevelId = IslandId;
                multiUiControl.SetActive(true);
                mainUiControl.SetActive(true);
            } else if (!isStarted && InputManager.ActiveDevice.Action1.WasPressed) {
                isStarted = true;
                mapMarker.StartGame(IslandId, IsButterfly);
                mainUiControl.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Clears any published island and the arrival flag first, so a new check must wait for the
    /// camera again; unchecking hides the plane and butterfly once the island is ready.
    /// </summary>
    public void OnActivate(bool isChecked) {
        if (isStarted) return;

        ButtonActivateAndForwardEvent.currentIslandID = -1;
        ButtonActivateAndForwardEvent.IsButterfly = false;
        isCameraPositioned = false;
        if (isChecked) {
            MoveCamera();
        } else {
            if (isReadyToPlay) {
                button.isEnabled = true;
                panel.SetActive(false);
                if (butterfly != null) {
                    butterfly.SetActive(false);
                }
            }
        }
    }

    private void UnlockButton() {
        button.isEnabled = true;
        isReadyToPlay = true;
        checkbox.isChecked = false;
        label.text = IslandId.ToString();
    }

    private void OnSelect(bool selected) {
        tweenscale.enabled = selected;
    }
}
