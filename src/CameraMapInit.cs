/*
 * Sets up the island map screen. At start it asks SteamManager which islands are unlocked, unlocks
 * their buttons and moves the camera to the highest unlocked island. It does this through messages
 * sent to this GameObject. The Cancel control fades the camera back to the main menu. The
 * components handling UnlockButton, ActivateButton, MoveCamera, FadeCamera and FadePath must sit
 * on this same GameObject.
 */
using UnityEngine;
using System.Collections;
using InControl;

public class CameraMapInit : MonoBehaviour
{
    SteamManager steamManager;
    int islandToUnlock = -1;
    public Vector3 MoveToOffset;

    void Awake()
    {
        steamManager = FindObjectOfType<SteamManager>();
    }

    void Start()
    {
        bool cameraMoved = false;
        // Counts down from island 12 to 2, so the first unlocked island found is the highest one.
        // Only that island is activated and gets the camera; every other unlocked island is just
        // unlocked.
        for (int i = 12; i > 1; i--)
        {
            CheckIsland(i, ref cameraMoved);
        }

        // Island 1 is always unlocked, and is activated only when no higher island took the
        // camera. Level 0 is unlocked but never activated.
        UnlockLevel(1, !cameraMoved);
        UnlockLevel(0, false);
    }

    void CheckIsland(int id, ref bool cameraMoved)
    {
        if (steamManager.IsIslandUnlocked(id))
        {
            UnlockLevel(id, !cameraMoved);
            if (!cameraMoved)
            {
                GotoMarker(id);
                cameraMoved = true;
            }
        }
    }

    void Update()
    {
        var activeDevice = InputManager.ActiveDevice;
        if (activeDevice.GetControl(GameManagerGlobal.InputControlCancel).WasPressed)
        {
            SendMessage("FadeCamera", "MainMenu");
            SendMessage("FadePath");
        }
    }

    void GotoMarker(int islandId)
    {
        SendMessage("MoveCamera", islandId);
    } 

    void UnlockLevel(int level, bool activate)
    {
        gameObject.SendMessage("UnlockButton", level);
            if (activate)
            {
                gameObject.SendMessage("ActivateButton", level);
            }
    }

	public void HideMenu() {
	}

	void UnlockExternal()
	{
	}

    public IEnumerator Unlock()
    {
        // Values below 2, including the initial -1, only hide the menu and stop the coroutine at
        // once.
        if (islandToUnlock < 2)
        {
            HideMenu();
            yield break;
        }

        HideMenu();
        islandToUnlock = -1;
    }
}
