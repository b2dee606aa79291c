/*
 * Re-lays out the attached table when enabled and whenever EggsGoldCount.NeedRepos is set, checked
 * in each OnGUI call; Reposition clears the flag so it runs once per request.
 */
using UnityEngine;

public class UpdateTable : MonoBehaviour
{
    // Internals
    bool repositioning = false;

    // Widgets
    private UITable grid;

    void Awake ()
    {
        grid = GetComponent<UITable>();
    }

    void OnEnable()
    {
        Reposition();
    }

    void OnGUI()
    {
        if (!repositioning && EggsGoldCount.NeedRepos)
        {
            repositioning = true;
            Reposition();
        }
    }

    private void Reposition()
    {
        grid.Reposition();
        EggsGoldCount.NeedRepos = false;
        repositioning = false;
    }
}
