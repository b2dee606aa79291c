/*
 * Restarts the current island. A click detaches the main player and resets its scale, disconnects,
 * asks the camera to fade to "level" plus the game manager's island id, and closes the pause
 * panel.
 */
using UnityEngine;

public class ButtonRestart : MonoBehaviour {
	private GameManagerGlobal gameManager;
	
	private GameObject pauseMenu;
	// Use this for initialization
	void Awake ()
	{
		pauseMenu=GameObject.Find("MenuPausePanel");
        // gameManager is set only in this branch, that is, in scenes whose name contains "level";
        // in all other scenes the button is hidden.
        if (!Application.loadedLevelName.Contains("level")) //don't show on menu screens
            gameObject.SetActive(false);
        else
            gameManager = GameObject.Find("OstrichModel").GetComponent<GameManagerGlobal>();
	}
	
	void OnClick ()
	{
        GameObject player = NetworkHelper.Instance.main_player;
        if (player != null)
        {
            player.transform.parent = null;
            player.transform.localScale = Vector3.one;
        }
        NetworkHelper.Instance.Disconnect();
        Camera.main.SendMessage ("FadeCamera", "level" + gameManager.IslandId);
        pauseMenu.SetActive(false);
	}
}
