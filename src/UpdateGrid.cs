/*
 * Re-lays out the shop grid whenever ButtonShopBuy.NeedRepos is set, checking in each OnGUI call,
 * and asks SteamManager to refill its welcome message when disabled.
 */
using UnityEngine;

public class UpdateGrid : MonoBehaviour
{
    // Internals
    bool repositioning = false;

    // Widgets
    private UIGridEx grid;
    public GameObject backButton;

    private SteamManager steamManager;

    void Awake ()
    {
        grid = GetComponent<UIGridEx>();
        steamManager = GameObject.FindObjectOfType<SteamManager>();
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        steamManager.FillWelcomeMessage();
    }

    void OnGUI()
    {
        if (!repositioning && ButtonShopBuy.NeedRepos)
        {
            repositioning = true;
            Reposition();
        }
    }

    private void Reposition()
    {
        grid.Reposition();
        ButtonShopBuy.NeedRepos = false;
        repositioning = false;
        // Moves NGUI selection to the back button after each re-layout.
        UICamera.selectedObject = backButton;
    }
}
