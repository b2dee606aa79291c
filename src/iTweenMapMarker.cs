/*
 * Runs a clickable map marker that pulses its color, grows while hovered and, when clicked, either
 * asks the main camera to unlock its island or waits for the island's streamed level and fades
 * into it. Awake caches scene objects and prepares the color tween, and Start locks the marker
 * when the island is not unlocked before starting that tween. The IsLocked and IsHidden flags, set
 * by LockMarker and UnlockMarker, decide how hover and click behave. MoveCamera tweens the main
 * camera and the water and updates the ranks display for this island.
 */
using System;
using System.Collections;
using UnityEngine;

public class iTweenMapMarker : MonoBehaviour
{
    public Color MarkerColor = new Color(1f, 0f, 0f);
    public bool UseScale;
    public bool UseColor;
    public Vector3 ScaleTo;
    public float ScaleTime;
    public float ScaleTimeBack;
    public Vector3 MoveToOffset;
    public GameObject MainCamera;
    public string LevelToLoad;
    public int IslandId;
    public Material UnlockMaterial;
    public Texture LockMenuTexture;
    public float WaterLevel;
    /// <summary>
    /// Captured in Awake so OnMouseExit can shrink the marker back to its starting size.
    /// </summary>
    private Vector3 originalScale;
    private Hashtable htColor;
    private Vector3 moveToFinal;
    private GameObject RanksPlaceholder;
    private bool IsLocked;
    private bool IsHidden;
    /// <summary>
    /// Left null when the object has no renderer; UnlockMarker puts it back on tagged markers.
    /// </summary>
    private Material StartMaterial;
    private GameObject Water;
    private UILabel Loading;
    
    /// <summary>
    /// Set only when a butterfly is spawned in Awake, then passed to OnStartSingle.
    /// </summary>
    private bool butterActivated = false;
    
    public GameObject bPrefab;	
    
    // Use this for initialization
    private void Awake()
    {
        if (this.gameObject.renderer != null)
        {
            this.StartMaterial = this.gameObject.renderer.material;
        }

        this.RanksPlaceholder = GameObject.Find("Ranks");
        this.Water = GameObject.Find("Water");
        // The scene needs an object named LoadingLabel with a UILabel, otherwise this line throws.
        this.Loading = GameObject.Find("LoadingLabel").GetComponent<UILabel>();
        this.originalScale = this.gameObject.transform.localScale;

        if (this.UseColor)
        {
            this.htColor = new Hashtable();
            this.htColor.Add("color", this.MarkerColor);
            this.htColor.Add("includechildren", false);
            this.htColor.Add("time", 1f);
            // A random delay between 0 and 1 second keeps markers from pulsing in step.
            this.htColor.Add("delay", UnityEngine.Random.value);
            this.htColor.Add("looptype", iTween.LoopType.pingPong);
            this.htColor.Add("easetype", iTween.EaseType.easeInQuad);
        }
        
        if (this.gameObject.audio != null) {
            this.gameObject.audio.volume = PlayerPrefs.GetFloat("SetSound", 0.5f);
        }
        
		
		
        if (this.bPrefab != null) {
			
            // The integer Range excludes its upper bound, so r runs from 0 to 9 and r < 4 spawns a
            // butterfly 4 times in 10.
            int r = UnityEngine.Random.Range(0, 10);
            if (r < 4)
            {
                GameObject butterfly = (GameObject) Instantiate(this.bPrefab, Vector3.zero, Quaternion.identity);
                butterfly.transform.parent = this.transform;
                butterfly.transform.localPosition = new Vector3(4, 0, -2);
                butterfly.transform.localScale = new Vector3(5, 5, 5);
                this.butterActivated = true;
			}
		}
	}

    private void Start()
    {
        if (!FindObjectOfType<SteamManager>().IsIslandUnlocked(this.IslandId))
        {
            // Passing false keeps the locked marker visible, so hover still scales it and a click
            // reaches the unlock request.
            this.LockMarker(false);
        }

        if (this.UseColor)
        {
            iTween.ColorTo(this.gameObject, this.htColor);
        }
    }

    private void OnMouseEnter()
    {
        if (this.UseScale && !this.IsHidden)
        {
            iTween.ScaleTo(this.gameObject, this.ScaleTo, this.ScaleTime);
        }
    }

    private void OnMouseExit()
    {
        if (this.UseScale && !this.IsHidden)
        {
            iTween.ScaleTo(this.gameObject, this.originalScale, this.ScaleTimeBack);
        }

        if (this.IsLocked)
        {
            this.Loading.text = string.Empty;
        }
    }

    private void OnMouseUpAsButton()
    {
        if (!this.IsHidden)
        {
            // The disconnect comes before the lock check, so locked clicks disconnect too.
            NetworkHelper.Instance.Disconnect();
            this.LoadLevel();
        }
    }

    private void LoadLevel()
    {
        if (this.IsLocked)
        {
            this.MainCamera.SendMessage("UnlockLevel", this.IslandId);
        }
        else
        {
            this.StartCoroutine(this.MoveCameraAfterLoad());
        }
    }

    public void MoveCamera()
    {
        Vector3 newPos = this.MoveToOffset + this.transform.position;
        TweenPosition.Begin(Camera.main.gameObject, 1.5f, newPos).method = UITweener.Method.Linear;

        // An IslandId of zero or less hides the ranks instead of updating them.
        if (this.IslandId > 0)
        {
            this.RanksPlaceholder.SendMessage("UpdateRanks", this.IslandId);
        }
        else
        {
            this.RanksPlaceholder.SendMessage("HideRanks");
        }

        Vector3 newWaterPos = this.Water.transform.position;
        // Only the height changes, so the water moves straight up or down to this island's level.
        newWaterPos.y = this.WaterLevel;
        TweenPosition.Begin(this.Water, 2f, newWaterPos);
    }

    private IEnumerator MoveCameraAfterLoad()
    {
        if (!Application.CanStreamedLevelBeLoaded(this.LevelToLoad))
        {
            // Polls once per second; the int cast truncates, so a progress of 0.456 shows "Loaded
            // 45%".
            while (!Application.CanStreamedLevelBeLoaded(this.LevelToLoad))
            {
                this.Loading.text = string.Format("Loaded {0}%", (int)(Application.GetStreamProgressForLevel(this.LevelToLoad) * 100));

                yield return new WaitForSeconds(1f);
            }
        }

        NetworkHelper.Instance.OnStartSingle(this.butterActivated);

        // MainCamera must carry an iTweenCameraFade component, which performs the level change.
        iTweenCameraFade fadeControl = (iTweenCameraFade)this.MainCamera.GetComponent("iTweenCameraFade");
        fadeControl.FadeCamera(this.LevelToLoad);

        yield break;
    }

    public void LockMarker(bool hidden)
    {
        this.IsLocked = true;
        this.IsHidden = hidden;

        // Markers tagged MapMarker show the lock through their material; other objects swap their
        // GUI texture only when LockMenuTexture is set.
        if (this.gameObject.tag == "MapMarker")
        {
            this.gameObject.renderer.material = this.UnlockMaterial;
        }
        else if (this.LockMenuTexture != null)
        {
            this.gameObject.guiTexture.texture = this.LockMenuTexture;
        }
    }

    public void UnlockMarker()
    {
        this.IsLocked = false;
        this.IsHidden = false;

        if (this.gameObject.tag == "MapMarker")
        {
            this.gameObject.renderer.material = this.StartMaterial;
        }
    }
}
