using System;
using System.Runtime.CompilerServices;
using InControl;
using UnityEngine;

public class Screenshot : MonoBehaviour
{
    /// <summary>
    /// Trophy names by index: 0 to 15 form the first column and 16 to 31 the second.
    /// SetRewardString reads names from here too.
    /// </summary>
    private string[] ToDoList;
    public UILabel todo_list1;
    public UILabel todo_list2;
    public UILabel todo_list1_real;
    public UILabel todo_list2_real;
    /// <summary>
    /// Shown after each shot; while it is active, Update takes no new photo.
    /// </summary>
    private GameObject menuScreenshot;
    private GameManagerGlobal gmGlobal;
    private HUDText hud;
    private SteamManager steamManager;

    public Screenshot()
    {
        // 0x20 is 32 slots, one per trophy; despite mixed hex and decimal, each index from 0 to 31
        // is set exactly once.
        string[] strArray1 = new string[0x20];
        strArray1[0] = "Tropical Fish";
        strArray1[1] = "Old Sign";
        strArray1[2] = "Funny Palm Tree";
        strArray1[3] = "Ancient Rock";
        strArray1[4] = "Ostrich Egg";
        strArray1[5] = "Aboriginal Idol";
        strArray1[6] = "Glowing Egg";
        strArray1[7] = "Beautiful Butterfly";
        strArray1[8] = "Sand Mushroom";
        strArray1[9] = "Uncommon Egg";
        strArray1[10] = "Wrecked Boat";
        strArray1[11] = "Dirty Mud Fish";
        strArray1[12] = "Destroyed Idol";
        strArray1[13] = "Rare Egg";
        strArray1[14] = "Awful Skeleton";
        strArray1[15] = "Time-Worn Chest";
        strArray1[0x10] = "Tiny Seashell";
        strArray1[0x11] = "Giant Statue";
        strArray1[0x12] = "Swarm of Butterflies";
        strArray1[0x13] = "Broken Portal";
        strArray1[20] = "Antique Amphorae";
        strArray1[0x15] = "Cute Ladybug";
        strArray1[0x16] = "Cloud Trail";
        strArray1[0x17] = "Fairy Ring";
        strArray1[0x18] = "Pumpkin Head";
        strArray1[0x19] = "Blue Flaming Torch";
        strArray1[0x1a] = "Amazing Flowers";
        strArray1[0x1b] = "Huge Chest";
        strArray1[0x1c] = "Giant Egg";
        strArray1[0x1d] = "Deadly Shark";
        strArray1[30] = "Forgotten Doll";
        strArray1[0x1f] = "Pleasure Boat";
        this.ToDoList = strArray1;
    }

    private void Awake()
    {
        // GameObject.Find returns only active objects, so MenuScreenshot has to be active when
        // this Awake runs; it is then hidden until a shot is taken.
        this.menuScreenshot = GameObject.Find("MenuScreenshot");
        this.menuScreenshot.SetActive(false);
        this.gmGlobal = GameObject.Find("OstrichModel").GetComponent<GameManagerGlobal>();
        this.hud = GameObject.Find("HUDTextGlobal").GetComponent<HUDText>();
        this.steamManager = UnityEngine.Object.FindObjectOfType(typeof(SteamManager)) as SteamManager;
        // Runs last because it reads unlock state through steamManager.
        this.UpdateToDo();
    }

    private void UpdateToDo()
    {
        // Each pass appends a name plus a newline (char 10) to the full list. For the matching
        // _real label, it appends the name only if unlocked, then a newline either way.
        string list1 = string.Empty;
        string list2 = string.Empty;
        // These are built by appending straight onto their text, so without this reset a second
        // call would double their contents.
        this.todo_list1_real.text = string.Empty;
        this.todo_list2_real.text = string.Empty;
        for (int i = 0; i < this.ToDoList.Length; i++)
        {
            // 0x10 is 16, so index 16, Tiny Seashell, is the first line of the second column.
            if (i < 0x10)
            {
                list1 = list1 + this.ToDoList[i] + Convert.ToChar(10);
                if (this.steamManager.IsPhotoTrophyUnlocked(i))
                {
                    this.todo_list1_real.text = this.todo_list1_real.text + this.ToDoList[i];
                }
                this.todo_list1_real.text = this.todo_list1_real.text + Convert.ToChar(10);
            }
            else
            {
                list2 = list2 + this.ToDoList[i] + Convert.ToChar(10);
                if (this.steamManager.IsPhotoTrophyUnlocked(i))
                {
                    this.todo_list2_real.text = this.todo_list2_real.text + this.ToDoList[i];
                }
                this.todo_list2_real.text = this.todo_list2_real.text + Convert.ToChar(10);
            }
        }
        this.todo_list1.text = list1;
        this.todo_list2.text = list2;
    }

    private void Update()
    {
        // A shot needs the photo control pressed this frame, the screenshot menu hidden, and no
        // game over, pause or grand finale.
        if (((!this.menuScreenshot.activeSelf && InputManager.ActiveDevice.GetControl(GameManagerGlobal.InputControlPhoto).WasPressed) && (!GameManagerGlobal.IsGameOver && !GameManagerGlobal.IsGamePaused)) && !GameManagerGlobal.IsGrandFinale)
        {
            // Without the CAMERA achievement, only a red notice appears and no cartridge is spent.
            if (this.steamManager.IsAchieved(SteamManager.Achievement.CAMERA))
            {
                // With m_photo_left at zero, the player is pointed to the shop and nothing is
                // cast.
                if (this.steamManager.m_photo_left > 0)
                {
                    RaycastHit[] hitArray;
                    base.audio.Play();
                    base.camera.Render();
                    // Capture reach is 6.5 units with a 1.2 radius, widened to 15 and 1.7 on
                    // island 0.
                    float castLength = 6.5f;
                    float radius = 1.2f;
                    if (this.gmGlobal.IslandId == 0)
                    {
                        castLength = 15f;
                        radius = 1.7f;
                    }
                    // SphereCastAll returns every collider the sphere sweeps along the camera's
                    // forward direction, in no guaranteed order. One photo can catch several
                    // subjects, and names join the message in hit order.
                    hitArray = Physics.SphereCastAll(base.camera.transform.position, radius, base.camera.transform.forward, castLength);
                    if (hitArray.Length > 0)
                    {
                        // Passed by reference to SetRewardString, which grows msg and this counter
                        // together.
                        int newTrophies = 0;
                        string msg = "You got photo of ";
                        for (int i = 0; i < hitArray.Length; i++)
                        {
                            int index = -1;
                            // Matching is by substring of the lowercased name, and the first test
                            // that matches wins. A name containing both "rock" and "egg" counts as
                            // Ancient Rock, and the coloured and giant egg tests must come before
                            // plain "egg".
                            string str3 = hitArray[i].transform.name.ToLower();
                            // Fish give Tropical Fish (0) normally but Dirty Mud Fish (11) on
                            // islands 0 and 6.
                            if (str3.Contains("fish"))
                            {
                                if (this.gmGlobal.IslandId != 6)
                                {
                                    if (this.gmGlobal.IslandId == 0)
                                    {
                                        index = 11;
                                    }
                                    else
                                    {
                                        index = 0;
                                    }
                                }
                                else
                                {
                                    index = 11;
                                }
                            }
                            else if (str3.Contains("sign"))
                            {
                                Sign sign = hitArray[i].transform.GetComponent<Sign>();
                                // Sign 111 counts as Forgotten Doll (30); any other sign, or one
                                // without a Sign component, is Old Sign (1).
                                if ((sign != null) && (sign.SignId == 111))
                                {
                                    index = 30;
                                }
                                else
                                {
                                    index = 1;
                                }
                            }
                            else if (str3.Contains("palm"))
                            {
                                index = 2;
                            }
                            else if (str3.Contains("rock"))
                            {
                                index = 3;
                            }
                            else if (str3.Contains("eggyellow"))
                            {
                                index = 6;
                            }
                            else if (str3.Contains("egggreen"))
                            {
                                index = 9;
                            }
                            else if (str3.Contains("eggpurple"))
                            {
                                index = 13;
                            }
                            else if (str3.Contains("egggiant"))
                            {
                                index = 0x1c;
                            }
                            else if (str3.Contains("egg"))
                            {
                                index = 4;
                            }
                            else if (str3.Contains("idol"))
                            {
                                LifeManager manager = hitArray[i].transform.GetComponent<LifeManager>();
                                // An idol whose LifeManager life is below 1 is Destroyed Idol
                                // (12). Otherwise, including when there is no LifeManager, it is
                                // Aboriginal Idol (5).
                                if ((manager != null) && (manager.Life < 1))
                                {
                                    index = 12;
                                }
                                else
                                {
                                    index = 5;
                                }
                            }
                            else if (str3.Contains("butterfly"))
                            {
                                // Butterflies give Beautiful Butterfly (7), but Swarm of
                                // Butterflies (18) on island 0.
                                if (this.gmGlobal.IslandId != 0)
                                {
                                    index = 7;
                                }
                                else
                                {
                                    index = 0x12;
                                }
                            }
                            else if (str3.Contains("mushroom"))
                            {
                                index = 8;
                            }
                            else if (str3.Contains("boat"))
                            {
                                // Boats tagged Ship are Pleasure Boat (31); other boats are
                                // Wrecked Boat (10).
                                if (hitArray[i].transform.tag == "Ship")
                                {
                                    index = 0x1f;
                                }
                                else
                                {
                                    index = 10;
                                }
                            }
                            else if (str3.Contains("skeleton"))
                            {
                                index = 14;
                            }
                            else if (!str3.Contains("chest2") && !str3.Contains("magicchest"))
                            {
                                // Only reached when the name has neither "chest2" nor
                                // "magicchest", which instead become Huge Chest (27) below. Here a
                                // plain chest is Time-Worn Chest (15).
                                if (str3.Contains("chest"))
                                {
                                    index = 15;
                                }
                                else if (str3.Contains("seashell"))
                                {
                                    index = 0x10;
                                }
                                else if (str3.Contains("ostrichstatuehuge"))
                                {
                                    index = 0x11;
                                }
                                else if (str3.Contains("teleport"))
                                {
                                    // Only a teleport reporting NotWorking counts; a teleport
                                    // object without that component (a part of a portal) does not.
                                    Teleport teleport = hitArray[i].transform.GetComponent<Teleport>();
                                    if ((teleport != null) && teleport.NotWorking)
                                    {
                                        index = 0x13;
                                    }
                                }
                                else if (str3.Contains("amphora"))
                                {
                                    index = 20;
                                }
                                else if (str3.Contains("bug"))
                                {
                                    index = 0x15;
                                }
                                else if (str3.Contains("platform") && (this.gmGlobal.IslandId == 11))
                                {
                                    // Cloud Trail counts only for a platform on island 11;
                                    // elsewhere a platform matches nothing.
                                    index = 0x16;
                                }
                                else if (str3.Contains("fairyring"))
                                {
                                    index = 0x17;
                                }
                                else if (str3.Contains("pumpkin"))
                                {
                                    index = 0x18;
                                }
                                else if (str3.Contains("torch"))
                                {
                                    index = 0x19;
                                }
                                else if (str3.Contains("r1ock"))
                                {
                                    index = 0x1a;
                                }
                                else if (str3.Contains("shark"))
                                {
                                    index = 0x1d;
                                }
                                else if (str3.Contains("doll"))
                                {
                                    index = 30;
                                }
                            }
                            else
                            {
                                index = 0x1b;
                            }
                            // index stays -1 when no test matched. Only a true result from
                            // UnlockPhotoTrophy adds the name to msg and bumps the counter.
                            if ((index >= 0) && this.steamManager.UnlockPhotoTrophy(index))
                            {
                                this.SetRewardString(ref newTrophies, ref msg, index);
                            }
                        }
                        // Checked on every shot that hits anything. Filter 2 is unlocked only if
                        // not already unlocked, while the PAPARAZZI event is reported each time
                        // this holds.
                        if (this.steamManager.IsAllPhotoTaken)
                        {
                            if (!this.steamManager.IsFilterUnlocked(2))
                            {
                                this.steamManager.UnlockPhotoFilter(2);
                            }
                            this.gmGlobal.DoReportEvent(SteamManager.Achievement.PAPARAZZI);
                        }
                        // newTrophies counts new trophies; stats are stored and the list refreshed only
                        // when at least one was added.
                        if (newTrophies > 0)
                        {
                            this.steamManager.StoreStats();
                            // Two new subjects give "You got photo of X and Y" followed by
                            // "Reward: 2 Gold Eggs!".
                            this.hud.Add(msg, Color.yellow, 3f);
                            this.hud.Add("Reward: " + newTrophies + " Gold Eggs!", Color.yellow, 5f);
                            this.UpdateToDo();
                        }
                    }
                    // The cartridge is spent and the menu shown whether or not the cast hit
                    // anything.
                    this.gmGlobal.UpdatePhotoCounter(-1);
                    this.menuScreenshot.SetActive(true);
                }
                else
                {
                    this.hud.Add("Sorry, you have used all [00FF00]Photo Cartridges[-]", Color.red, 5f);
                    this.hud.Add("Press [00FF00]Esc[-] to visit Shop and buy more!", Color.red, 5f);
                }
            }
            else
            {
                this.hud.Add("You do not have a [00FF00]Photo Camera[-]", Color.red, 5f);
            }
        }
    }

    /// <summary>
    /// Adds " and " before every name after the first, wraps the name in the same markup, and
    /// increments counter; id must lie in 0 to 31. After Rare Egg with counter 1, adding 4 appends
    /// " and " plus Ostrich Egg and leaves counter at 2.
    /// </summary>
    private void SetRewardString(ref int counter, ref string msg, int id)
    {
        if (counter > 0)
        {
            msg = msg + " and ";
        }
        msg = msg + "[00FF00]" + this.ToDoList[id] + "[-]";
        counter++;
    }
}
