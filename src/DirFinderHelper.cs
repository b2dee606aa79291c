/*
 * Lets the player pick an image file for a workshop preview or skin and shows it. A click
 * activates the directory finder, points its callback at FileChoosen on this object, and searches
 * from the process working directory. FileChoosen hides the finder, stores the path on the upload
 * button (the preview or skin path, chosen by isPreview) and loads the file into
 * destinationTexture. On a load error it clears that same path and shows a red message when a
 * global HUD text exists.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class DirFinderHelper : MonoBehaviour
{
    public GameObject dfcGo;
    public DFWDirectoryFinderController dfc;

    public GameObject blocker;
    public UITexture destinationTexture;

    public bool isPreview;

    private HUDText hud;
    private ButtonUploadWs uploadButton;
    private Texture2D loadedTexture;

    private void Awake()
    {
        GameObject hudObject = GameObject.Find("HUDTextGlobal");
        if (hudObject != null)
        {
            hud = hudObject.GetComponent<HUDText>();
        }
        uploadButton = UnityEngine.Object.FindObjectOfType<ButtonUploadWs>();
    }

    private void OnClick()
    {
        StartCoroutine(StartSearch());
    }

    private IEnumerator StartSearch()
    {
        dfcGo.SetActive(true);
        // The finder calls back by method name, so this string must match FileChoosen exactly.
        dfc.EventFunction = "FileChoosen";
        dfc.EventGO = gameObject;
        dfc.Reset();
        // The search begins 0.1 s after the finder is activated and reset.
        yield return new WaitForSeconds(0.1f);
        dfc.Finder.PathToSearch = Path.GetFullPath(".");
        dfc.Finder.Search();
        blocker.SetActive(true);
    }

    public void Cancel()
    {
        dfcGo.SetActive(false);
        blocker.SetActive(false);
    }

    public void FileChoosen()
    {
        string itemPath = dfc.ItemPath;
        dfcGo.SetActive(false);
        blocker.SetActive(false);
        if (isPreview)
        {
            uploadButton.pathToPreview = itemPath;
        }
        else
        {
            uploadButton.pathToSkin = itemPath;
        }
        StartCoroutine(LoadImage("file:///" + itemPath.Replace("\\", "/")));
    }

    private IEnumerator LoadImage(string filePath)
    {
        WWW www = new WWW(filePath);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            // The 164x164 size is only a starting size, because LoadImageIntoTexture resizes the
            // texture to fit the loaded image.
            Texture2D tex = new Texture2D(164, 164, TextureFormat.DXT1, false);
            www.LoadImageIntoTexture(tex);
            destinationTexture.mainTexture = tex;
            // Only the texture this helper made before is freed, never the one set in the scene.
            if (loadedTexture != null)
            {
                Destroy(loadedTexture);
            }
            loadedTexture = tex;
        }
        else
        {
            // The stored path is cleared so the upload button keeps no path to an image that
            // failed to load.
            if (isPreview)
            {
                uploadButton.pathToPreview = string.Empty;
            }
            else
            {
                uploadButton.pathToSkin = string.Empty;
            }
            if (hud != null)
            {
                hud.Add("Cannot load Skin. Please choose another image.", Color.red, 3f);
            }
        }
        // The request is disposed after either branch.
        www.Dispose();
    }
}
