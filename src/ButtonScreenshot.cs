/*
 * Drives a screenshot menu. Each enable stops time, sets the cursor for joystick or mouse, and
 * starts a coroutine that copies a region of the screenshot camera's render texture into a reused
 * preview texture. A click writes that texture to Steam as a flipped RGB byte buffer, counts the
 * photo and closes the menu. Disabling restores time and locks and hides the cursor.
 * GameManagerGlobal.MenuScreenshotActive marks the menu as open.
 */
using UnityEngine;
using System.Collections;
using System;
using Steamworks;

[RequireComponent(typeof (UITexture))]
public class ButtonScreenshot : MonoBehaviour {

	private UITexture screenshotPicture;
	
	private GameObject menuScreenshot;
	
	private HUDText hudGlobal;
	
	Camera screenshotCamera;
	
	private Texture2D CurrentScreenshot;

    GameManagerGlobal gmGlobal;
    SteamManager steamManager;

	// Use this for initialization
	void Awake ()
	{
		screenshotPicture=GameObject.Find("ScreenshotPicture").GetComponent<UITexture>();
		menuScreenshot=GameObject.Find("MenuScreenshot");
		
		hudGlobal=GameObject.Find("HUDTextGlobal").GetComponent<HUDText>();
		screenshotCamera=GameObject.Find("ScreenshotCamera").camera;
		
		// Allocated once and refilled by each TakeScreenshot. Its size matches the region read
		// there, and RGB24 holds no alpha.
		CurrentScreenshot=new Texture2D(286,315, TextureFormat.RGB24, false);

        gmGlobal = GameObject.Find("OstrichModel").GetComponent<GameManagerGlobal>();
        steamManager = FindObjectOfType(typeof(SteamManager)) as SteamManager;
    }

    void OnEnable()
    {
        GameManagerGlobal.MenuScreenshotActive = true;
        Screen.lockCursor = GameManagerGlobal.IsJoystick;
        Screen.showCursor = !GameManagerGlobal.IsJoystick;
        Time.timeScale = 0;
        StartCoroutine(TakeScreenshot());
    }

    void OnDisable()
    {
        Time.timeScale = 1f;
        Screen.lockCursor = true;
        Screen.showCursor = false;
    }

	void OnClick ()
	{
        StartCoroutine(Publish());
	}

    private ScreenshotHandle m_ScreenshotHandle;

    private void EndOp()
    {
        if (menuScreenshot == null)
            menuScreenshot = GameObject.Find("MenuScreenshot");

        collider.enabled = true;
        GameManagerGlobal.MenuScreenshotActive = false;
        menuScreenshot.SetActive(false);
    }

	private IEnumerator Publish ()
    {
        // The collider stays off until EndOp, so a second click cannot start another publish in
        // the meantime.
        collider.enabled = false;

        try
        {
            Texture2D flipped = new Texture2D(CurrentScreenshot.width, CurrentScreenshot.height);

            int xN = CurrentScreenshot.width;
            int yN = CurrentScreenshot.height;

            for (int i = 0; i < xN; i++)
            {
                for(int j = 0; j < yN; j++)
                {
                    // Row j goes to row yN-j-1, so with a height of 315, row 0 becomes row 314.
                    // GetPixels lists rows from the bottom up, so after this flip the buffer
                    // starts with the image's top row.
                    flipped.SetPixel(i, yN-j-1, CurrentScreenshot.GetPixel(i, j));
                }
            }
            flipped.Apply();

            Color[] color = flipped.GetPixels();
            byte[] RGB = new byte[color.Length * 3]; //RGB doesnt have the transparency bit

            int pixel = 0;
            // Three bytes per pixel: 286 by 315 gives 90090 pixels and 270270 bytes. A channel
            // value of 0.5 becomes 127 because the cast truncates.
            for (int indexer = 0; indexer < RGB.Length; indexer += 3)
            {
                RGB[indexer] = (byte)(color[pixel].r * 255);
                RGB[indexer + 1] = (byte)(color[pixel].g * 255);
                RGB[indexer + 2] = (byte)(color[pixel].b * 255);

                pixel += 1;
            }

            Destroy(flipped);
            m_ScreenshotHandle = SteamScreenshots.WriteScreenshot(RGB, (uint)RGB.Length, CurrentScreenshot.width, CurrentScreenshot.height);
        
            hudGlobal.Add("Photo saved!", Color.green, 3f);
            steamManager.m_photo_published += 1;
        }
        
        catch (Exception e)
        {
            hudGlobal.Add("Error: " + e.Message, Color.green, 3f);
        }
        EndOp();
        yield return 0;
	}
	
	private IEnumerator TakeScreenshot()
    {
		// Waiting for the end of the frame lets rendering finish before pixels are read. This wait
		// is not held up by a time scale of 0.
		yield return new WaitForEndOfFrame();

        RenderTexture.active = screenshotCamera.targetTexture;

        try
        {
            CurrentScreenshot.ReadPixels(new Rect(113, 98, 286, 315), 0, 0);
            CurrentScreenshot.Apply();
        } 
        catch (Exception )
        {
            hudGlobal.Add("Photo Camera is not working!", Color.red, 3f);
        }
        Time.timeScale = 1f;
		
		RenderTexture.active=null;

        screenshotPicture.mainTexture = CurrentScreenshot;
	}
}
