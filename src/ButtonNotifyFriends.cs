/*
 * Saves the notify-friends checkbox as 1 or 0 in the Steam manager's stats.
 */
#region

using UnityEngine;

#endregion

public class ButtonNotifyFriends : MonoBehaviour {
    private SteamManager steamManager;

    private void Awake() {
        steamManager = FindObjectOfType<SteamManager>();
    }

    private void OnActivate(bool isActive) {
        int notify = isActive ? 1 : 0;
        // Writes only on change, and a negative m_notify blocks any write.
        if (steamManager.m_notify >= 0 && steamManager.m_notify != notify) {
            steamManager.m_notify = notify;
            steamManager.StoreStats();
        }
    }
}
