/*
 * Once the game has been finished, shows the game-plus button and a label with one '+' for each
 * completed game, capped at five, so seven completions show "+++++".
 */
using System;
using UnityEngine;

public class GamePlusControl : MonoBehaviour
{
    private SteamManager steamManager;

    public UILabel plusLabel;

    public GameObject gameplusButton;

    private void Awake()
    {
        steamManager = UnityEngine.Object.FindObjectOfType<SteamManager>();
    }

    private void Start()
    {
        if (steamManager.m_is_finished == 1)
        {
            plusLabel.text = new string('+', Mathf.Min(steamManager.m_games_completed, 5));
            gameplusButton.SetActive(true);
        }
    }
}
