/*
 * Runs the multiplayer connect screen. A click or submit calls NetworkHelper.Connect with the
 * opponent name and starts a dot animation. While enabled, it listens for connection_stage
 * messages and rewrites the status label from the helper's Stage and ErrorMsg. When Update sees
 * stage 5 with a main player present, it starts LoadLevel once; LoadLevel waits for the streamed
 * level and then fades the camera into it. OnDisable removes the listener, stops the dots and
 * resets the button and labels.
 */
#region

using UnityEngine;
using System.Collections;

#endregion

public class ButtonMultiplayer : MonoBehaviour {
    private UILabel loadingLabel;
    private UILabel statusLabel;
    private UIButton button;

    public UIInput opponentNameInput;
    public UILabel topLabel;

    /// <summary>
    /// Set when LoadLevel starts, so Update does not start it a second time.
    /// </summary>
    private bool isLoading;
    private bool isConnectionStarted;

    private string dotCounter = string.Empty;
    private SteamManager steamManager;

    private void Awake() {
        GameObject textLabel = GameObject.Find("LoadingLabel");
        loadingLabel = textLabel.GetComponent<UILabel>();
        GameObject statusgo = GameObject.Find("LabelStatus");
        statusLabel = statusgo.GetComponent<UILabel>();
        button = this.GetComponent<UIButton>();

        steamManager = FindObjectOfType<SteamManager>();
    }

    private void Update() {
        if (!isConnectionStarted) return;
        if (NetworkHelper.Instance.Stage == 5) {
            if (NetworkHelper.Instance.main_player != null) {
                if (!isLoading) {
                    isLoading = true;
                    CancelInvoke("IncreaseDots");
                    dotCounter = string.Empty;
                    StartCoroutine("LoadLevel");
                }
            }
        }
    }

    private void OnEnable() {
        // Paired with RemoveListener in OnDisable, so a hidden screen gets no stage messages.
        Messenger<int>.AddListener("connection_stage", OnConnectionStageChanged);
        NetworkHelper.Instance.BroadcastStageInfo = true;
        topLabel.text = string.Format("Top Player: [00ff00]{0}[-]/[ffff00]{1}[-]", steamManager.mp_won, steamManager.mp_total);
    }

    private void OnDisable() {
        NetworkHelper.Instance.BroadcastStageInfo = false;
        Messenger<int>.RemoveListener("connection_stage", OnConnectionStageChanged);
        CancelInvoke("IncreaseDots");
        isConnectionStarted = false;
        button.isEnabled = true;
        dotCounter = string.Empty;
        statusLabel.text = string.Empty;
        loadingLabel.text = string.Empty;
    }

    private void OnSubmit() {
        StartConnect();
    }

    private void OnClick() {
        // Only a click stores the name; OnSubmit connects without saving it.
        PlayerPrefs.SetString("oppName", opponentNameInput.text);
        PlayerPrefs.Save();
        StartConnect();
    }

    private void StartConnect() {
        NetworkHelper.Instance.Connect(opponentNameInput.text);
        dotCounter = string.Empty;
        // The first star comes after one second, then one every two seconds; a stage change
        // restarts the row and an error stops it.
        InvokeRepeating("IncreaseDots", 1f, 2f);
        isConnectionStarted = true;
        button.isEnabled = false;
    }



    private void OnConnectionStageChanged(int stage) {
        string status = string.Empty;

        // The text comes from NetworkHelper.Instance.Stage. Stages 4 and 5 both show the opponent
        // and difficulty, where 0 means Normal and any other value Game+.
        switch (NetworkHelper.Instance.Stage) {
            case 1:
                status = "Connecting to World Wide Nest...\n";
                break;
            case 2:
                status = "Nest located! Knok knok...\n";
                break;
            case 3:
                status = "Waiting for your perfect match...\n";
                break;
            case 4:
            case 5:
                status = "\"" + NetworkHelper.Instance.OpponentName + "\" here!\nStarting the game. Difficulty: " +
                         (NetworkHelper.Instance.difficulty == 0 ? "Normal" : "Game+");
                break;
            default:
                status = string.Empty;
                break;
        }

        // An error message is appended, stops the dots and re-enables the button so the player can
        // try again.
        if (!string.IsNullOrEmpty(NetworkHelper.Instance.ErrorMsg)) {
            status += "\n" + NetworkHelper.Instance.ErrorMsg;
            CancelInvoke("IncreaseDots");
            button.isEnabled = true;
        }

        statusLabel.text = status;
        dotCounter = string.Empty;
        loadingLabel.text = string.Empty;
    }

    IEnumerator LoadLevel() {
        string levelToLoad = string.Format("level{0}", NetworkHelper.Instance.LevelId);
        if (!Application.CanStreamedLevelBeLoaded(levelToLoad)) {
            // On screens narrower than 1024 pixels, the label moves to x = 130 before the progress
            // text appears.
            if (Screen.width < 1024) {
                Vector3 newPos = loadingLabel.transform.localPosition;
                newPos.x = 130;
                loadingLabel.transform.localPosition = newPos;
            }
            while (!Application.CanStreamedLevelBeLoaded(levelToLoad)) {
                // A progress of 0.437 shows as 43%, because the cast truncates.
                loadingLabel.text = string.Format("Loaded {0}%, please wait...",
                    (int)(Application.GetStreamProgressForLevel(levelToLoad) * 100f));
                yield return new WaitForSeconds(1f);
            }
        }
        Camera.main.SendMessage("FadeCamera", levelToLoad);
        Time.timeScale = 1f;
    }

    private void IncreaseDots() {
        // The row grows to 21 stars, then the next call restarts it at one.
        if (dotCounter.Length > 20) {
            dotCounter = "*";
        } else {
            dotCounter += "*";
        }

        loadingLabel.text = dotCounter;
    }
}
