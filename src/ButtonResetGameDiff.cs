/*
 * A button that is visible only while the difficulty is above zero. At Start it hides itself when
 * SteamManager.Difficulty is 0. A click resets the difficulty, shows a red notice for three
 * seconds and hides the button.
 */
using UnityEngine;
using Steamworks;

public class ButtonResetGameDiff : MonoBehaviour {
    private SteamManager steamManager;
    private HUDText hud;
    // Use this for initialization
    void Awake ()
	{
        steamManager = FindObjectOfType(typeof(SteamManager)) as SteamManager;
        hud = GameObject.Find("HUDTextGlobal").GetComponent<HUDText>();
	}

    void Start()
    {
        if (steamManager.Difficulty == 0)
        {
            gameObject.SetActive(false);
        }
    }

    void OnClick()
    {
        steamManager.ResetDifficulty();
        hud.Add("Game Difficulty has been reset to NORMAL", Color.red,3f);
        gameObject.SetActive(false);
    }
}
