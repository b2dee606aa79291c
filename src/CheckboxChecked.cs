/*
 * Turns a toggle being switched on, or a click when isButton is set, into an "app_check" broadcast
 * carrying this component's id and param. At wake, id 99 puts the Steam manager's default workshop
 * preview texture on the child texture.
 */
using System;
using UnityEngine;

public class CheckboxChecked : MonoBehaviour
{
    public int id;

    public string param;

    public bool isButton;

    private void Awake()
    {
        if (id == 99)
        {
            SteamManager steamManager = UnityEngine.Object.FindObjectOfType<SteamManager>();
            GetComponentInChildren<UITexture>().mainTexture = steamManager.defaultWorkshopTexturePreview;
        }
    }

    private void OnActivate(bool state)
    {
        // Only switching on broadcasts, so unchecking sends nothing.
        if (state)
        {
            Messenger<int, string>.Broadcast("app_check", id, param);
        }
    }

    private void OnClick()
    {
        if (isButton)
        {
            Messenger<int, string>.Broadcast("app_check", id, param);
        }
    }
}
