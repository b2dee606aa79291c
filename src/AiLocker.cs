/*
 * Runs the locker wardrobe, where the player picks an ostrich body, skin, hat, glasses, tail size,
 * height and width. Awake loads the choices from PlayerPrefs. Kicking the door (HitObject) opens
 * the menu after a delay, pauses the game and shows a preview ostrich. UI choices arrive as
 * "app_check" messages in OnAppChanged, which applies each change to the preview and saves it at
 * once. Closing rebuilds the player through GameManagerGlobal and NetworkHelper and tells the
 * camera and egg pile to refresh. SetupHats locks items whose achievements are not earned.
 */
using UnityEngine;


public class AiLocker : MonoBehaviour
{

    public GameObject Door;

    public GUISkin skinOstrich;

    GameObject ostrichModel;

    public GameObject ostrich1;
    public GameObject ostrich2;

    /// <summary>
    /// Body type indexes ostrich1/ostrich2 and oTypes. A skin below 0 means a workshop skin, and 99
    /// means the default workshop texture.
    /// </summary>
    int ostrichSetting = 0;
    int ostrichSkin = 0;
    int ostrichHat = 0;
    int ostrichGlass = 0;

    public GameObject currentModel;

    private GameObject currentOstrich;

    /// <summary>
    /// Set by ChangeOstrich from the active preview. OnAppChanged ignores every message until oSkin
    /// exists.
    /// </summary>
    private Transform tail;
    private GameObject oSkin;


    public UIButton[] Skins, SkinsWs, Hats, Glases, oTypes;
    public GUIContent[] SkinsMap;

    public Texture ArrowUp;
    public Texture ArrowLR;
    public Texture TailTex;
    public Texture SkinPlayer;

    public HUDText hud;
    bool ShowGui;

    GameObject EggsPile;

    GameObject mainCamera;

    public GameObject lockerCamera;
    public GameObject skinsGame;
    public GameObject skinsWorkshop;

    private GameManagerGlobal gmGlobal;
    private SteamManager steamManager;



    /// <summary>
    /// Set when id 0 switches to game skins. While it is false and a workshop skin is saved, Update
    /// keeps opening the workshop panel.
    /// </summary>
    private bool isUgcSet;





    void Awake()
    {
        mainCamera = GameObject.Find("MainCamera");


        ostrichModel = GameObject.Find("OstrichModel");
        gmGlobal = ostrichModel.GetComponent<GameManagerGlobal>();

        steamManager = FindObjectOfType<SteamManager>();


        ostrichSetting = PlayerPrefs.GetInt("oType", 0);
        ostrichSkin = PlayerPrefs.GetInt("oSkin", 0);
        ostrichHat = PlayerPrefs.GetInt("KeyHatOn", 0);

        // Saved indices out of range fall back to 0 before they index Hats and Glases.
        if (ostrichHat > 99 || ostrichHat < 0)
        {
            ostrichHat = 0;
        }

        ostrichGlass = PlayerPrefs.GetInt("oGlasses", 0);
        if (ostrichGlass > 2 || ostrichGlass < 0)
        {
            ostrichGlass = 0;
        }

        EggsPile = GameObject.Find("EggsPile");
        Vector3 scale = currentModel.transform.localScale;
        scale.x = PlayerPrefs.GetFloat("oWidth", 1f);

        // Models of width 0.9 or less get a depth of width / 1.33, so 0.6 gives 0.45. Wider models
        // keep a depth of 1.
        if (scale.x > 0.9f)
        {
            scale.z = 1f;
        }
        else
        {
            scale.z = scale.x / 1.33f;
        }

        scale.y = PlayerPrefs.GetFloat("oHeight", 1f);
        currentModel.transform.localScale = scale;

        // Both previews stay hidden until TurnGUI opens the menu.
        ostrich1.SetActive(false);
        ostrich2.SetActive(false);

    }

    void Start()
    {
        // Needs steamManager, which Awake has already found.
        SetupHats();
        GameObject.Find("PanelWardrobe").SetActive(false);
    }

    void OnEnable()
    {
        // Added and removed in pairs so a disabled locker gets no UI messages.
        Messenger<int, string>.AddListener("app_check", OnAppChanged);
    }

    void OnDisable()
    {
        Messenger<int, string>.RemoveListener("app_check", OnAppChanged);
    }

    void Update()
    {
        var inputDevice = InControl.InputManager.ActiveDevice;
        // Cancel closes the menu only while it is shown.
        if (ShowGui && inputDevice.GetControl(GameManagerGlobal.InputControlCancel).WasPressed)
        {
            CloseWardrobeMenu();
        }

        if (inputDevice.LeftBumper || inputDevice.Action1.IsPressed)
        {
            // Holding the left bumper or Action1 spins the preview with the right stick, up to 500
            // degrees per second.
            currentModel.transform.Rotate(0, -inputDevice.RightStickX * 500 * Time.deltaTime, 0);
        }

        if (!isUgcSet && ostrichSkin < 0)
        {
            if (!skinsWorkshop.activeInHierarchy)
            {
                OnAppChanged(1, "workshop");
            }
        }
    }


    void HitObject(int hit)
    {
        // The door punch lasts 3 seconds. The menu opens 0.75 seconds into it.
        iTween.PunchRotation(Door, new Vector3(0, 0, -90), 3);
        Invoke("OpenMenu", 0.75f);
    }

    void OpenMenu()
    {
        // A close just before leaves its camera switch-off pending.
        CancelInvoke("HideLockerCamera");
        lockerCamera.SetActive(true);
        TurnGUI(true);
    }

    void CloseWardrobeMenu()
    {
        TurnGUI(false);
        // The locker camera stays on for 2 seconds after closing.
        Invoke("HideLockerCamera", 2f);
    }



    void HideLockerCamera()
    {
        lockerCamera.SetActive(false);
    }


    void TurnGUI(bool isOn)
    {
        // The door and the player model are hidden while the menu is open.
        Door.SetActive(!isOn);
        ShowGui = isOn;
        ostrichModel.SetActive(!isOn);

        if (isOn)
        {
            // Joystick users get a locked, hidden cursor, and mouse users see theirs.
            Screen.lockCursor = GameManagerGlobal.IsJoystick;
            Screen.showCursor = !GameManagerGlobal.IsJoystick;
            GameManagerGlobal.IsGamePaused = true;
            ChangeOstrich();
        }
        else
        {




            Screen.lockCursor = true;
            Screen.showCursor = false;
            GameManagerGlobal.IsGamePaused = false;
            ostrich1.SetActive(false);
            ostrich2.SetActive(false);

            // The old player is destroyed and a single-player one is started before the game
            // manager, hit manager, camera and egg pile read it.
            gmGlobal.DestroyPlayer();

            NetworkHelper.Instance.OnStartSingle(false);

            gmGlobal.ChangeOstrich();
            var currentPlayer = NetworkHelper.Instance.main_player;

            HitManager hitManager = currentPlayer.GetComponent<HitManager>();
            hitManager.ChangeOstrich();

            mainCamera.SendMessage("ChangeOstrich");

            EggsPile.SendMessage("IgnorePlayer");

        }

        // Goes to this object's own components.
        SendMessage("HideSignMessage");
    }


    void ChangeOstrich()
    {
        // Activates the chosen body and finds its tail and skin mesh by name, then applies the
        // saved tail size, texture, hat and glasses. It also checks the matching type button.
        if (ostrichSetting == 0)
        {
            ostrich1.SetActive(true);
            ostrich2.SetActive(false);

            tail = SearchHierarchyForBone(ostrich1.transform, "TailMod");
            oSkin = SearchHierarchyForBone(ostrich1.transform, "_duToonOstrich_25176").gameObject;


            currentOstrich = ostrich1;
        }
        else
        {
            ostrich2.SetActive(true);
            ostrich1.SetActive(false);

            tail = SearchHierarchyForBone(ostrich2.transform, "TailMod");
            oSkin = SearchHierarchyForBone(ostrich2.transform, "_duToonOstrich_25176").gameObject;

            currentOstrich = ostrich2;
        }

        float tailSize = PlayerPrefs.GetFloat("oTail", 1f);

        // The tail scales on X and Y only.
        tail.localScale = new Vector3(tailSize, tailSize, 1f);

        foreach (Material mm in oSkin.renderer.materials)
        {
            if (mm.name.Contains("ToonOstrich"))
            {
                if (ostrichSkin < 0)
                {
                    // A workshop skin uses the current subscribed item's texture when the index
                    // and texture are valid, and the first built-in skin otherwise.
                    if (steamManager.UgcCurrentSkinIndex >= 0 && steamManager.UgcCurrentSkinIndex < steamManager.ugcSubscribedItems.Length && // 11 max workshop skins
                        steamManager.ugcSubscribedItems[steamManager.UgcCurrentSkinIndex] != null &&
                        steamManager.ugcSubscribedItems[steamManager.UgcCurrentSkinIndex].skinTexture != null)
                    {
                        mm.SetTexture("_MainTex", steamManager.ugcSubscribedItems[steamManager.UgcCurrentSkinIndex].skinTexture);
                    }
                    else
                    {
                        mm.SetTexture("_MainTex", SkinsMap[0].image);
                    }
                }
                else if (ostrichSkin == 99)
                {
                    mm.SetTexture("_MainTex", steamManager.defaultWorkshopTexture);
                }
                else
                {
                    mm.SetTexture("_MainTex", SkinsMap[ostrichSkin].image);
                }
            }
        }



        currentOstrich.SendMessage("PutHatOn", ostrichHat);
        currentOstrich.SendMessage("PutGlassesOn", ostrichGlass);

        oTypes[ostrichSetting].gameObject.GetComponent<UICheckbox>().isChecked = true;
    }

    void OnAppChanged(int id, string param)
    {
        if (oSkin == null)
        {
            return;
        }

        // The id is the chosen index and param names the setting. Each applied change is saved
        // immediately.
        if (param.Equals("workshop"))
        {
            // An id of 1 shows the workshop skins and 0 shows the game skins.
            isUgcSet = id == 0;

            skinsWorkshop.SetActive(id == 1);
            skinsGame.SetActive(id == 0);
        }
        else if (param.Equals("skin"))
        {
            var tex = steamManager.defaultWorkshopTexture;

            // Ids 0 to 98 are built-in skins, and locked ones are ignored. Other ids use the
            // default workshop texture and are stored as given, so 99 maps back to it in
            // ChangeOstrich.
            if (id < 99 && id >= 0)
            {
                if (!Skins[id].isEnabled)
                {
                    return;
                }
                tex = SkinsMap[id].image;            
            }
            ostrichSkin = id;
            

            foreach (Material mm in oSkin.renderer.materials)
            {
                if (mm.name.Contains("ToonOstrich"))
                {
                    mm.SetTexture("_MainTex", tex);
                }            
            }

            
            PlayerPrefs.SetInt("oSkin", ostrichSkin);
           
            // A built-in or default choice clears the stored workshop skin key.
            PlayerPrefs.SetString("oSkinWs", string.Empty);
            PlayerPrefs.Save();
        }
        else if (param.Equals("skinws"))
        {
            foreach (Material mm in oSkin.renderer.materials)
            {
                if (mm.name.Contains("ToonOstrich"))
                {
                    // Uses the steam manager's current workshop index and stores the skin as -1.
                    mm.SetTexture("_MainTex", steamManager.ugcSubscribedItems[steamManager.UgcCurrentSkinIndex].skinTexture);
                }
            }

            ostrichSkin = -1;
            PlayerPrefs.SetInt("oSkin", -1);
            PlayerPrefs.Save();
        }

        if (param.Equals("hat"))
        {
            if (!Hats[id].isEnabled)
            {
                return;
            }

            ostrichHat = id;
            currentOstrich.SendMessage("PutHatOn", ostrichHat);

            PlayerPrefs.SetInt("KeyHatOn", ostrichHat);
            PlayerPrefs.Save();
        }

        if (param.Equals("glasses"))
        {
            if (!Glases[id].isEnabled)
            {
                return; 
            }

            ostrichGlass = id;

            currentOstrich.SendMessage("PutGlassesOn", ostrichGlass);

            PlayerPrefs.SetInt("oGlasses", ostrichGlass);
            PlayerPrefs.Save();
        }

        if (param.Equals("otype"))
        {
            // Rebuilding the preview happens only on an actual change of body type.
            if (ostrichSetting != id)
            {
                ostrichSetting = id;

                PlayerPrefs.SetInt("oType", ostrichSetting);
                PlayerPrefs.Save();

                ChangeOstrich();
            }
        }

        if (param.Equals("otail"))
        {
            // The tail cycles by 0.2 per click. Starting from 1.0 it goes 1.2, 1.4, then back to
            // 0.8.
            if (tail.localScale.x > 1.3f)
            {
                tail.localScale = new Vector3(0.8f, 0.8f, 1f);
            }
            else
            {
                tail.localScale += new Vector3(0.2f, 0.2f, 0f);
            }

            PlayerPrefs.SetFloat("oTail", tail.localScale.x);
            PlayerPrefs.Save();
        }

        if (param.Equals("osize"))
        {
            if (id == 0)
            {
                // Height cycles 0.6, 0.8, 1.0, then back to 0.6.
                if (currentModel.transform.localScale.y > 0.9f)
                {
                    currentModel.transform.localScale = new Vector3(currentModel.transform.localScale.x, 0.6f, currentModel.transform.localScale.z);
                }
                else
                {
                    currentModel.transform.localScale += new Vector3(0, 0.2f, 0);
                }

                PlayerPrefs.SetFloat("oHeight", currentModel.transform.localScale.y);
                PlayerPrefs.Save();
            }
            else if (id == 1)
            {
                // Width cycles 0.6, 0.8, 1.0, 1.2, 1.4, then back to 0.6, with depth growing 0.15
                // per step. Once width passes 0.9, depth becomes 1, matching Awake's rule.
                if (currentModel.transform.localScale.x > 1.3f)
                {
                    currentModel.transform.localScale = new Vector3(0.6f, currentModel.transform.localScale.y, 0.45f);
                }
                else
                {
                    currentModel.transform.localScale += new Vector3(0.2f, 0, 0.15f);
                }

                if (currentModel.transform.localScale.x > 0.9f)
                {
                    var scale = currentModel.transform.localScale;
                    scale.z = 1;
                    currentModel.transform.localScale = scale;
                }

                PlayerPrefs.SetFloat("oWidth", currentModel.transform.localScale.x);
                PlayerPrefs.Save();
            }
        }
    }

    public Transform SearchHierarchyForBone(Transform current, string name)
    {
        // Depth-first search, the root included. It returns the first transform whose name
        // contains the text, or null.
        if (current.name.Contains(name)) return current;
        for (int i = 0; i < current.childCount; ++i)
        {
            Transform found = SearchHierarchyForBone(current.GetChild(i), name);
            if (found != null) return found;
        }
        return null;
    }

    void SetupHats()
    {
        // Achievements 49 to 58 unlock skin slots 1 to 10, and slot 0 always stays usable. Locked
        // slots are disabled along with their checkboxes.
        for (int i = 49; i < 59; i++)
        {

            var skin = i - 48;

            if (!steamManager.IsAchieved((SteamManager.Achievement)i))
            {
                Skins[skin].isEnabled = false;
                Skins[skin].gameObject.GetComponent<UICheckbox>().enabled = false;
            }
        }

        // Workshop and default workshop skins have no button to check.
        if (ostrichSkin >= 0 && ostrichSkin != 99)
        {
            Skins[ostrichSkin].gameObject.GetComponent<UICheckbox>().isChecked = true;
        }

        // Achievements 35 to 46 unlock hat slots 1 to 12, and hat 0 always stays available.
        for (int i = 35; i < 47; i++)
        {

            var hat = i - 34;

            if (!steamManager.IsAchieved((SteamManager.Achievement)i))
            {
                Hats[hat].isEnabled = false;

                Hats[hat].gameObject.GetComponent<UICheckbox>().enabled = false;
            }
        }

        Hats[ostrichHat].gameObject.GetComponent<UICheckbox>().isChecked = true;

        // Glasses 1 and 2 each need their own achievement, and glasses 0 is always available.
        Glases[1].isEnabled = steamManager.IsAchieved(SteamManager.Achievement.SUNGLASSES);
        Glases[2].isEnabled = steamManager.IsAchieved(SteamManager.Achievement.HEART_GLASSES);

        Glases[ostrichGlass].gameObject.GetComponent<UICheckbox>().isChecked = true;

        Glases[1].gameObject.GetComponent<UICheckbox>().enabled = Glases[1].isEnabled;
        Glases[2].gameObject.GetComponent<UICheckbox>().enabled = Glases[2].isEnabled;        
    }
}
