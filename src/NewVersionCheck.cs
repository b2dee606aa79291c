/*
 * Shows a one-time prompt with a yes button and a no button (isNo), which share one label. On
 * Awake it offers a review request when the game is unreviewed and either the difficulty is 1 or 2
 * or the game is finished. Otherwise, it asks whether to notify friends about beaten scores if
 * m_notify is negative and the "NoteFriend" preference is not 0. If neither case applies, the
 * prompt hides itself. A click records the answer in SteamManager and PlayerPrefs, saves the stats
 * and hides both buttons.
 */
using UnityEngine;
using Steamworks;

public class NewVersionCheck : MonoBehaviour
{
    public UILabel label;
    private UILabel ownLabel;
    private SteamManager steamManager;
    public bool isNo;
    public GameObject otherButton;
    private bool waitingReview;
    private void Awake()
    {
        steamManager = FindObjectOfType<SteamManager>();
        ownLabel = GetComponentInChildren<UILabel>();
        // For example, m_reviewed 0 with Difficulty 2 gives true, while Difficulty 3 with
        // m_is_finished 0 gives false.
        waitingReview = steamManager.m_reviewed == 0 
              && (((steamManager.Difficulty > 0 && steamManager.Difficulty < 3) || steamManager.m_is_finished == 1));

        if (waitingReview)
        {
            collider.enabled = true;
            label.text = "Congratulations on finishing the game!\nWould you mind to help others and write a review?";
            label.enabled = true;
            ownLabel.enabled = true;
        } else
        if (steamManager.m_notify < 0 && PlayerPrefs.GetInt("NoteFriend", 1) == 1)
        {
            collider.enabled = true;
            label.text = "Would you like to notify friends when you [ffff00]beat their score[-]?\nYou may change it later in settings.";
            label.enabled = true;
            ownLabel.enabled = true;
        }
        else
        {
            collider.enabled = false;
            label.enabled = false;
            ownLabel.enabled = false;
            gameObject.SetActive(false);
        }
    }

    private void OnClick()
    {
        if (!isNo)
        {
            // Yes opens the review page in the Steam overlay, or turns friend notifications on.
            if (waitingReview)
            {
                SteamFriends.ActivateGameOverlayToWebPage("http://store.steampowered.com/recommended/recommendgame/337270");
                label.text = "Thank you for reviewing the Ostrich Island!";
                steamManager.m_reviewed = 1;
            }
            else
            {
                label.text = "Great! Show them who is the boss!";
                steamManager.m_notify = 1;
                PlayerPrefs.SetInt("NoteFriend", 1);
            }
        } else
        {
            // No still marks the review as handled, so that prompt is not shown again, or it turns
            // notifications off in both the stats and PlayerPrefs.
            label.enabled = false;
            if (waitingReview)
            {
                steamManager.m_reviewed = 1;
            } else
            {
                steamManager.m_notify = 0;
                PlayerPrefs.SetInt("NoteFriend", 0);
            }
        }
        // Saves the changed m_reviewed or m_notify value before the buttons disappear.
        steamManager.StoreStats();
        collider.enabled = false;
        ownLabel.enabled = false;
        otherButton.SetActive(false);
        gameObject.SetActive(false);
    }
}
