using System;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using UnityStub;
using Ach = SteamManager.Achievement;

namespace Host
{
    // What Unity would load from the scene files: the objects the scripts look up, with their
    // components and inspector fields. No geometry and no art: blank placeholders where a field needs one.
    public static class Scenes
    {
        // The build order the code counts on (MusicManager: 1 the menu track, 2 the additional one; HitManager:
        // an ostrich from 3). Index 0 holds no scene of ours; the host starts MainMenu by name.
        public static readonly List<string> Names = new List<string> { "", "MainMenu", "map", "Nest" };

        static Scenes()
        {
            for (int i = 1; i <= 13; i++) Names.Add("level" + i);
        }

        public static bool Setup(string name)
        {
            switch (name)
            {
                case "MainMenu": MainMenu(); return true;
                case "map": Map(); return true;
                case "Nest": Nest(); return true;
                default:
                    int id;
                    if (!name.StartsWith("level") || !int.TryParse(name.Substring(5), out id) || id < 1 || id > 13) return false;
                    Island(id);
                    return true;
            }
        }

        static GameObject New(string name, GameObject parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.parent = parent.transform;
            return go;
        }

        static T Add<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        static T Add<T>(string name, GameObject parent = null) where T : Component
        {
            return New(name, parent).AddComponent<T>();
        }

        // Every scene: the music keeper (under a parent), SteamManager, the camera with its fade,
        // the global HUD, and the MainHelper prefab NetworkHelper builds itself from.
        static void Common(string cameraName)
        {
            var music = Add<MusicManager>("ClientServer", New("Persistent"));
            Add<AudioSource>(music.gameObject);
            music.GetComponent<AudioSource>().loop = true; // the tracks loop; only the finale's plays once
            music.MenuMusic = new AudioClip("MenuMusic", 120f);
            music.LevelMusic = new AudioClip("LevelMusic", 120f);
            music.AdditionalMusic = new AudioClip("AdditionalMusic", 120f);
            Add<SteamManager>("SteamManager");
            var cam = New(cameraName);
            cam.tag = "MainCamera";
            Add<Camera>(cam);
            Add<iTweenCameraFade>(cam);
            Add<HUDText>("HUDTextGlobal");

            if (Engine.GetPrefab("MainHelper") == null)
            {
                var helper = New("MainHelper");
                Add<PhotonView>(helper);
                var net = Add<NetworkHelper>(helper);
                net.playerPrefab = OstrichPrefab("Ostrich");
                net.playerPrefab2 = OstrichPrefab("OstrichSlim");
                Engine.RegisterPrefab("MainHelper", Engine.MakePrefab(helper));
            }
        }

        // The main menu: the menu buttons, the settings, the notify/review prompt, the shop ("Hot Stuff"),
        // the workshop links, the register-key dialog and the start-up news. Every panel is open at start,
        // as nothing in the scripts opens one.
        static void MainMenu()
        {
            Common("Main Camera");

            var panel = New("MainUIPanel");
            Add<UIPanel>(panel);
            var fade = Add<TweenAlpha>(panel);
            fade.from = 0f;
            fade.to = 1f;

            var buttons = New("MenuButtons", panel);
            var plusLabel = Label("PlusLabel", New("PlusMarks", buttons));
            Add<ButtonPlayGame>(Button("ButtonPlay", buttons, "Play")).plusLabel = plusLabel;
            var plus = Button("ButtonGamePlus", buttons, "Game+");
            plus.SetActive(false);
            var gamePlus = Add<ButtonPlayGame>(plus);
            gamePlus.isPlus = true;
            gamePlus.plusLabel = plusLabel;
            var plusControl = Add<GamePlusControl>(buttons);
            plusControl.plusLabel = plusLabel;
            plusControl.gameplusButton = plus;
            Add<ButtonResetGameDiff>(Button("ButtonResetGameDiff", buttons, "Reset difficulty"));
            Add<ButtonNest>(Button("ButtonNest", buttons, "Nest"));
            Add<ButonExit>(Button("ButtonExit", buttons, "Exit"));
            Label("LoadingLabel", panel);

            var news = New("MenuNews", panel);
            Label("VersionLabel", news);
            Label("NewItemsLabel", news);
            Add<UpdateDisplayRanks>(news);

            Settings(New("MenuSettings", panel));
            Prompt(New("MenuPrompt", panel));
            Shop(New("MenuShopGui", panel));

            Add<ButtonWorkshopGuide>(Button("ButtonWorkshopGuide", panel, "Workshop guide"));
            Add<ButtonWorkshopTerms>(Button("ButtonWorkshopTerms", panel, "Workshop terms"));

            var register = New("MenuRegisterKey", panel);
            var key = New("InputKey", register);
            Add<UIInput>(key);
            Add<InputPaste>(key);
            Add<ButtonPasteKey>(Button("ButtonPasteKey", register, "Paste"));
            Add<ButtonRegisterCancel>(Button("ButtonRegisterCancel", register, "Cancel"));
            MainMenuExtras();
        }

        // Volume and camera sliders (the label carries GuiSettingsVolume, the slider sends it OnSliderChange),
        // the quality popup, the key bindings with their instruction labels, and the notify-friends checkbox.
        static void Settings(GameObject root)
        {
            Volume(root, "Music", "SetMusic", 0.4f, 0);
            Volume(root, "Sound", "SetSound", 0.5f, 0);
            Volume(root, "CameraSens", "SetCameraSens", 4f, 10);
            var quality = New("PopupQuality", root);
            Add<UIPopupList>(quality);
            Add<PopupQuality>(quality);

            foreach (var name in new[] { "InstructionsKeyLabel", "01LabelKeysMovement", "02LabelCamKeys", "05LabelCancel" })
                Label(name, root);
            // KeyName, keyboard default, gamepad default: GameManagerGlobal.ControllerChange's defaults.
            foreach (var k in new[] { ("Run", 17, 17), ("Jump", 70, 11), ("Hide", 15, 13), ("Hit", 18, 18), ("Photo", 14, 14), ("Dance", 66, 16) })
            {
                var b = Button("ButtonKey" + k.Item1, root, "");
                Add<UIButtonKeys>(b);
                var assign = Add<GuiAssignKey>(b);
                assign.KeyName = k.Item1 + "IC";
                assign.KeyDefault = k.Item2;
                assign.KeyDefaultG = k.Item3;
            }
            Add<CameraHotKey>(Label("CameraHotKeyLabel", root).gameObject);

            var notify = Button("ButtonNotifyFriends", root, "Notify friends");
            Add<UICheckbox>(notify).isChecked = true;
            Add<ButtonNotifyFriends>(notify);
        }

        static void Volume(GameObject root, string name, string option, float byDefault, int magnitude)
        {
            var label = Label(name + "Label", root).gameObject;
            var slider = New(name + "Slider", root);
            Add<UISlider>(slider).eventReceiver = label;
            var volume = Add<GuiSettingsVolume>(label);
            volume.OptionName = option;
            volume.DefaultFloat = byDefault;
            volume.Slider = slider;
            volume.magnitude = magnitude;
        }

        // NewVersionCheck's Yes and No: one question label, each button hiding the other.
        static void Prompt(GameObject root)
        {
            var question = Label("PromptLabel", root);
            var yes = Button("ButtonPromptYes", root, "Yes");
            var no = Button("ButtonPromptNo", root, "No");
            foreach (var b in new[] { yes, no })
            {
                var check = Add<NewVersionCheck>(b);
                check.label = question;
                check.isNo = b == no;
                check.otherButton = b == no ? yes : no;
            }
        }

        // One row an item: the buy button (its own label first), the "new" marker and the prices table.
        static void Shop(GameObject root)
        {
            var counters = New("ShopCounters", root);
            Add<UITable>(counters);
            Add<GoldCounterShop>(Label("ShopEggs", counters).gameObject);
            Add<GoldCounterShop>(Label("ShopGold", counters).gameObject).IsGold = true;
            Add<EggsNormalCount>(Label("EggsNormalCount", counters).gameObject);
            Add<EggsGoldCount>(Label("EggsGoldCount", counters).gameObject);
            Add<UpdateTable>(counters);

            var grid = New("ShopGrid", root);
            Add<UIGridEx>(grid);
            var items = new[] {
                (500, SteamManager.Achievement.EGG_MASTER), (501, SteamManager.Achievement.SHARP_VISION),
                (502, SteamManager.Achievement.FAST_WALKER), (503, SteamManager.Achievement.JUMPER),
                (504, SteamManager.Achievement.HEAVY_HITTER), (505, SteamManager.Achievement.SCORE_COLLECTOR),
                (506, SteamManager.Achievement.SPRINTER), (507, SteamManager.Achievement.BRAWLER),
                (550, SteamManager.Achievement.EGGS_CONVERTER), (551, SteamManager.Achievement.EGGS_CONVERTER_SPEED),
                (552, SteamManager.Achievement.EGGS_CONVERTER_SUPER), (554, SteamManager.Achievement.WATER_CONTROL),
            };
            foreach (var (id, achievement) in items)
            {
                var row = New("Item" + id, grid);
                var buy = Button("ButtonShopBuy" + id, row, "Buy");
                var newItem = Label("New", row, "new");
                var prices = New("Prices", row);
                Add<UITable>(prices);
                var normEgg = New("NormEgg", prices);
                var labelNorm = Label("LabelNorm", prices);
                var goldEgg = New("GoldEgg", prices);
                var labelGold = Label("LabelGold", prices);
                var shop = Add<ButtonShopBuy>(buy);
                shop.ShopId = id;
                shop.achievement = achievement;
                shop.newItem = newItem;
                shop.NormEgg = normEgg;
                shop.labelNorm = labelNorm;
                shop.GoldEgg = goldEgg;
                shop.labelGold = labelGold;
            }
            var cancel = Button("ButtonBuyMenuCancel", root, "Back");
            Add<ButtonBuyMenuCancel>(cancel);
            // Cancel (Escape) clicks the shop's back button.
            Add<ButtonClickOnCommand>(root).button = Add<UIButtonKeys>(cancel);
            var update = Add<UpdateGrid>(grid);
            update.backButton = cancel;
        }

        // An NGUI button: collider, UIButton, and its caption as a child label.
        static GameObject Button(string name, GameObject parent, string caption)
        {
            var go = New(name, parent);
            Add<BoxCollider>(go);
            Add<UIButton>(go);
            Label("Label", go, caption);
            return go;
        }

        // The world map: one checkbox an island (a radio group), with its "Plane<N>" panel and
        // "MapMarker<N>" the camera flies to; the go button; the ranks panel; the co-op panel.
        static void Map()
        {
            Common("MainCamera");
            GameObject cam = GameObject.Find("MainCamera");
            cam.transform.position = new Vector3(0f, 60f, -60f);
            Add<CameraMapInit>(cam);
            New("Water");

            GameObject ui = UiRoot();
            Label("LoadingLabel", ui);
            Label("VersionLabel", ui);
            Label("NewItemsLabel", ui);
            GameObject main = Add<UIPanel>("MenuMainGui", ui).gameObject;
            GameObject multi = MultiPanel(ui, main);
            Ranks(ui);
            var go = Button<ButtonActivateAndForwardEvent>("ButtonGo", ui, "Go");
            go.mainUiControl = main;
            go.multiUiControl = multi;

            IslandPopup(ui, main, multi);

            var locked = new Material { name = "MarkerLocked" };
            GameObject butterfly = Engine.MakePrefab(New("Butterfly"));
            GameObject islands = New("Islands", ui), world = New("Islands3D");
            for (int id = 1; id <= 13; id++)
            {
                var pos = new Vector3(100f * ((id - 1) % 5), 0f, 100f * ((id - 1) / 5));
                GameObject plane = New("Plane" + id, world);
                plane.transform.position = pos + Vector3.up * 5f;
                var percent = Add<PercentMenu>("Percent", plane);
                Add<TextMesh>(percent.gameObject);
                percent.LevelId = id;

                GameObject marker = New("MapMarker" + id, world);
                marker.tag = "MapMarker";
                marker.transform.position = pos;
                Add<MeshRenderer>(marker);
                Add<MapMarker>(marker);
                var old = Add<iTweenMapMarker>(marker);
                old.UnlockMaterial = locked;
                old.MainCamera = cam;
                old.LevelToLoad = "level" + id;
                old.IslandId = id;
                old.WaterLevel = -id;
                old.MoveToOffset = new Vector3(0f, 35f, -30f);
                old.UseScale = true;
                old.ScaleTo = new Vector3(1.5f, 1.5f, 1.5f);
                old.ScaleTime = old.ScaleTimeBack = 0.5f;

                var island = Button<ButtonGoIsland>("Checkbox" + id, islands, "");
                Add<UICheckbox>(island.gameObject).radioButtonRoot = islands.transform;
                Add<TweenScale>(island.gameObject).enabled = false;
                island.IslandId = id;
                island.WaterLevel = -id;
                island.bPrefab = butterfly;
                island.mainUiControl = main;
                island.multiUiControl = multi;
            }
            main.SetActive(false);
            multi.SetActive(false);
            MapExtras();
        }

        // The island pop-up: Play starts the island the map settled on, Multi opens its co-op panel; each hides
        // or disables both buttons (a caption and a background each).
        static void IslandPopup(GameObject ui, GameObject main, GameObject multi)
        {
            GameObject popup = Ui("IslandPopup", ui);
            var play = Button<ButtonPlayIsland>("ButtonPlayIsland", popup, "Play");
            var online = Button<ButtonMultiGui>("ButtonMultiGui", popup, "Multi");
            Add<UISprite>("Background", play.gameObject);
            Add<UISprite>("Background", online.gameObject);
            play.anotherButton = online.GetComponent<UIButton>();
            online.anotherButton = play.GetComponent<UIButton>();
            play.mainUiControl = online.mainUiControl = main;
            online.multiUiControl = multi;
        }

        // "Ranks": the island's five places (avatar, "#rank name score", tooltip) in "FriendsScore",
        // the friends-only switch, and the overall completion label. Its Start also writes the
        // version and new-items labels.
        static void Ranks(GameObject ui)
        {
            GameObject ranks = Ui("Ranks", ui);
            Label("GamePercent", ranks);
            var table = Add<UITablePositioned>("FriendsScore", ranks);
            table.cellSize = new Vector2(0f, 60f);
            for (int i = 0; i < 5; i++)
            {
                var place = Add<TooltipShow>("FriendPlace" + i, table.gameObject).gameObject;
                Add<UITexture>("Avatar", place);
                Label("Label", place);
            }
            var friends = Add<UICheckbox>("CheckboxFriends", ranks);
            friends.eventReceiver = ranks;
            friends.functionName = "OnFriendsOnly";
            Add<UpdateDisplayRanks>(ranks);
        }

        // The co-op panel (opened by an island's LB/Action3 or a right click on go): password, connect, status, cancel.
        static GameObject MultiPanel(GameObject ui, GameObject main)
        {
            GameObject multi = Add<UIPanel>("MenuMultiGui", ui).gameObject;
            var input = Add<UIInput>("InputOpponent", multi);
            Label("LabelStatus", multi);
            var connect = Button<ButtonMultiplayer>("ButtonMultiplayer", multi, "Connect");
            connect.opponentNameInput = input;
            input.eventReceiver = connect.gameObject;
            connect.topLabel = Label("LabelTopPlayer", multi);
            var cancel = Button<ButtonCancelMulti>("ButtonCancelMulti", multi, "Cancel");
            cancel.menuMulti = multi;
            cancel.menuMain = main;
            cancel.btnConnect = connect.GetComponent<UIButton>();
            return multi;
        }

        // level1..level13: one island set-up taking the island id. GameManagerGlobal ("OstrichModel") is the
        // first game script to wake (it creates the player and hides the menus it finds); the camera's
        // WowCamera and the menu buttons wake after it, as they need the player and "OstrichModel".
        const int IgnoreRaycastLayer = 2, UiLayer = 8, TerrainLayer = 10;

        // Spawn points (the first is the start), eggs, extra-egg places and food: positions on the island.
        static readonly Vector3[] SpawnPoints = { new Vector3(0, 0, 0), new Vector3(30, 0, 10), new Vector3(60, 0, -10) };
        static readonly Vector3[] EggPlaces = { new Vector3(5, 0, 5), new Vector3(-6, 0, 8), new Vector3(12, 0, -4) };
        static readonly Vector3[] ExtraEggPlaces = { new Vector3(20, 0, 20), new Vector3(-20, 0, 15), new Vector3(25, 0, -15), new Vector3(-10, 0, -20) };
        static readonly Vector3[] FoodPlaces = { new Vector3(3, 0, -3), new Vector3(-4, 0, -6) };
        static readonly Vector3 FinishPlace = new Vector3(80, 0, 0);
        static readonly Vector3[] SkeletonPath = { new Vector3(3, 0, 0), new Vector3(3, 0, 2) };

        static void Island(int id)
        {
            var ui = GameBase(id);
            IslandCamera();
            IslandPhotos();
            World();
            Creatures(id);
            Collecting(id, ui);
            IslandExtras();
        }

        // What GameManagerGlobal needs in every scene it runs in (islands and the Nest): OstrichModel,
        // the HUD, the ability checkboxes and the menus; returns the UI root.
        static GameObject GameBase(int id)
        {
            Common("MainCamera");
            var ui = UiRoot();
            var gm = OstrichModel(id);
            Hud(ui);
            Perks(ui);
            PauseMenu(ui);
            BuyLifeMenu(ui);
            MedalMenu(ui, gm);
            MessagesMenu(ui);
            EndScreen(ui);
            return ui;
        }

        // NGUI's root with its own camera on the UI layer (the message panel finds it for its fireworks).
        static GameObject UiRoot()
        {
            var root = New("UI Root");
            root.layer = UiLayer;
            var cam = Add<Camera>("UICamera", root);
            cam.gameObject.layer = UiLayer;
            cam.orthographic = true;
            cam.cullingMask = 1 << UiLayer;
            Add<UICamera>(cam.gameObject);
            return root;
        }

        static GameManagerGlobal OstrichModel(int id)
        {
            var go = New("OstrichModel");
            Add<AudioSource>(go);
            var gm = Add<GameManagerGlobal>(go);
            gm.IslandId = id;
            gm.TotalScore = 1500;
            gm.TimeBonus = 300;
            gm.EggPercent = 0.25f;
            gm.EggSound = Clip("Egg");
            gm.SkeletonDeathSound = Clip("SkeletonDeath");
            gm.ExplosionDeathSound = Clip("ExplosionDeath");
            gm.LostLifeSound = Clip("LostLife");
            gm.BonusSound1 = Clip("Bonus1");
            gm.BonusSound2 = Clip("Bonus2");
            gm.BonusSound3 = Clip("Bonus3");
            gm.LobsterDeathSound = Clip("LobsterDeath");
            gm.WindSound = Clip("Wind");
            gm.FireWorks = FireWorksPrefab();
            gm.EggInstance = EggPrefab();
            return gm;
        }

        static Transform FireWorksPrefab()
        {
            return Prefab("FireWorks", () =>
            {
                var go = New("FireWorks");
                Add<ParticleSystem>(go);
                Add<AudioSource>(go);
                return go;
            }).transform;
        }

        // A prefab built once per engine (prefabs outlive scene loads), registered under its name.
        static GameObject Prefab(string name, Func<GameObject> build)
        {
            GameObject prefab = Engine.GetPrefab(name);
            if (prefab == null) Engine.RegisterPrefab(name, prefab = Engine.MakePrefab(build()));
            return prefab;
        }

        // The egg GameManagerGlobal drops at random "EggsProto" places (a plain egg: no special name).
        static GameObject EggPrefab()
        {
            return Prefab("Egg", () => Egg("Egg", Vector3.zero, null));
        }

        static GameObject Egg(string name, Vector3 at, GameObject parent)
        {
            var go = Trigger(name, "Egg", at, parent, 0.3f);
            Add<ParticleSystem>(go);
            return go;
        }

        // A pickup or trigger volume; on the Ignore Raycast layer so that the camera does not bump into it.
        static GameObject Trigger(string name, string tag, Vector3 at, GameObject parent, float radius)
        {
            var go = New(name, parent);
            go.layer = IgnoreRaycastLayer;
            go.tag = tag;
            go.transform.position = at;
            var sc = Add<SphereCollider>(go);
            sc.isTrigger = true;
            sc.radius = radius;
            return go;
        }

        static GameObject Ui(string name, GameObject parent)
        {
            var go = New(name, parent);
            go.layer = UiLayer;
            return go;
        }

        static UILabel Label(string name, GameObject parent, string text = "")
        {
            var label = Add<UILabel>(Ui(name, parent));
            label.text = text;
            return label;
        }

        static T Button<T>(string name, GameObject parent, string text) where T : Component
        {
            var go = Ui(name, parent);
            Add<BoxCollider>(go);
            Add<UIButton>(go);
            Label("Label", go, text);
            return Add<T>(go);
        }

        // Score, partner score, clock, lives, eggs, photo counter, the HUD lines and the bonus countdown.
        static void Hud(GameObject ui)
        {
            var hud = Ui("HUD", ui);
            foreach (string name in new[] { "HUDText", "HUDTextScore", "HUDBars" }) Add<HUDText>(Ui(name, hud));
            Label("LabelScore", hud, "00000");
            Label("LabelScoreOpponent", hud);
            Add<LabelTime>(Label("LabelTime", hud, "00:00").gameObject);
            var lives = Ui("LifeBar", hud);
            for (int i = 1; i <= 3; i++) Add<UISprite>(Ui("Life" + i, lives));
            Add<UIRepeatProgressBar>(lives);
            Add<LifeBarControl>(lives);
            Label("EggsFoundLabel", hud, "0");
            Label("LabelPicturesCount", Ui("CameraGroup", hud), "0");
            var bonus = Ui("BonusTime", hud);
            Add<UISlider>(Ui("BonusSlider", bonus));
            Label("BonusLabel", bonus);
        }

        // The five abilities as radio checkboxes (keys 1-5 switch them).
        static void Perks(GameObject ui)
        {
            var perks = Ui("Perks", ui);
            for (int i = 1; i <= 5; i++)
            {
                var go = Ui("CheckboxPerk" + i, perks);
                Add<BoxCollider>(go);
                Add<UIButton>(go);
                Add<UICheckbox>(go).radioButtonRoot = perks.transform;
            }
        }

        static void PauseMenu(GameObject ui)
        {
            var panel = Ui("MenuPausePanel", Ui("MenuObjects", ui));
            Add<UIPanel>(panel);
            Button<ButtonContinue>("ButtonContinue", panel, "Continue");
            Button<ButtonRestart>("ButtonRestart", panel, "Restart");
            Button<ButtonGameOver>("ButtonGiveUp", panel, "Give up");
        }

        static void BuyLifeMenu(GameObject ui)
        {
            var menu = Ui("MenuBuyLife", ui);
            Label("LabelBuyLife", menu, "Buy a life for Gold Eggs?");
            Label("LabelEggsAmount", menu);
            Button<ButtonBuyLife>("ButtonBuyLife", menu, "Buy");
            Button<ButtonGameOver>("ButtonNoLife", menu, "Give up");
            Ui("MenuRegisterNewPlayer", ui);
        }

        static void MedalMenu(GameObject ui, GameManagerGlobal gm)
        {
            var menu = Ui("MenuMedal", ui);
            gm.MedalHeaderLabel = Label("MedalHeader", menu);
            gm.MedalNameLabel = Label("MedalName", menu);
            gm.MedalTextLabel = Label("MedalText", menu);
        }

        // The message panel: 0 a new medal, 1 a special unlock, 2 a progress milestone; it hides itself.
        static void MessagesMenu(GameObject ui)
        {
            var menu = Ui("MenuMessages", ui);
            var achieved = Ui("MessageAchievement", menu);
            Label("LabelAchievement", achieved, "Medal unlocked! +1 Gold Egg");
            var special = Ui("MessageSpecial", menu);
            Label("LabelSpecial", special, "Something special unlocked! Visit the Nest.");
            var progress = Ui("MessageProgress", menu);
            var desc = Label("LabelPercentDesc", progress);
            Add<LabelcomletePercentRounded>(Label("LabelPercent", progress).gameObject).desc = desc;
            var panel = Add<AUtoHidePanel>(menu);
            panel.menuControlName = menu.name;
            panel.delay = 5f;
            panel.startupShow = new[] { achieved, special, progress };
            panel.FireWorks = FireWorksPrefab();

            var lost = Ui("LostLifePanel", ui);
            Add<UIPanel>(lost);
            Label("LabelLostLife", lost, "You lost a life!");
            var fade = Add<TweenAlpha>(lost);
            fade.from = 1f;
            fade.to = 0f;
            fade.duration = 3f;
            fade.enabled = false;
        }

        // The end screen: GuiEnd tallies the score (SteamManager.SaveScore fills and starts it).
        static void EndScreen(GameObject ui)
        {
            var menu = Ui("MenuEndScreen", ui);
            Add<AudioSource>(menu);
            Label("LooseLabel", menu, "Game Over");
            Label("WinLabel", menu, "Island Completed!");
            Button<ButtonEndGame>("ButtonEndGame", menu, "Continue");
            var end = Add<GuiEnd>(menu);
            end.NewBestScore = new Texture2D(512, 64) { name = "New Best Score!" };
            end.LevelUpTexture = new Texture2D(512, 128) { name = "Level Up!" };
            end.ContinueTexture = new Texture2D(512, 64) { name = "Press to continue" };
            end.soundScore = Clip("ScoreTick");
        }

        // The camera Common made: orbit and zoom around the player, underwater view, fade-in.
        static void IslandCamera()
        {
            var cam = GameObject.Find("MainCamera");
            Add<AudioSource>(cam);
            Add<SENaturalBloomAndDirtyLens>(cam);
            Add<WowCamera>(cam).collisionLayers = Physics.DefaultRaycastLayers;
            Add<Underwater>(cam);
            Add<iTweenCameraFadeIn>(cam);
            var ambient = Add<AmbientControl>("Ambient");
            Add<AudioSource>(ambient.gameObject);
            ambient.onSurfaceAudio = Clip("Surf");
            ambient.underWaterAudio = Clip("Underwater");
        }

        // Ground, sea, sun, spawn points, eggs, food, the exploder for kicks and the effects pool.
        static void World()
        {
            var ground = New("Terrain");
            ground.layer = TerrainLayer;
            Add<Terrain>(ground);
            Add<TerrainCollider>(ground);
            var water = New("Water");
            water.transform.position = new Vector3(0, -0.5f, 0);
            water.transform.localScale = new Vector3(500, 1, 500);
            New("Sun");

            for (int i = 0; i < SpawnPoints.Length; i++)
            {
                var sp = New("SpawnPoint" + i.ToString("00"));
                sp.tag = "SpawnPoint";
                sp.layer = IgnoreRaycastLayer;
                sp.transform.position = SpawnPoints[i];
                var box = Add<BoxCollider>(sp);
                box.isTrigger = true;
                box.center = new Vector3(0, 1, 0);
                box.size = new Vector3(2, 2, 2);
            }

            var eggs = New("Eggs");
            for (int i = 0; i < EggPlaces.Length; i++) Egg("Egg" + (i + 1).ToString("00"), EggPlaces[i], eggs);
            var protos = New("EggsProto");
            for (int i = 0; i < ExtraEggPlaces.Length; i++) New("EggPlace" + (i + 1).ToString("00"), protos).transform.position = ExtraEggPlaces[i];
            for (int i = 0; i < FoodPlaces.Length; i++) Trigger("Food" + (i + 1).ToString("00"), "Food", FoodPlaces[i], null, 0.5f);

            Trigger("Finish", "Finish", FinishPlace, null, 2f);
            Skeleton();

            var exploder = New("Exploder");
            exploder.tag = "ExplosionObject";
            Add<ExploderObject>(exploder);
            PoolManager.CreatePool("FX");
        }

        // A skeleton pacing near the start: an enemy that takes a life when it touches the player.
        static void Skeleton()
        {
            var go = Trigger("Skeleton", "Enemy", SkeletonPath[0], null, 1f);
            go.layer = 0;
            Add<PhotonView>(go);
            Add<iTweenPath>(go).nodes.AddRange(SkeletonPath);
            var model = New("SkeletonModel", go);
            Clips(Add<Animation>(model), "idle", "run");
            var ai = Add<AiSkeleton>(go);
            ai.transEnemies = new[] { model.transform };
        }

        // The player: the ostrich prefab NetworkHelper instantiates (playerPrefab for body type 0, playerPrefab2
        // for the others), with the bones and children GameManager, HatControl and OstrichController look up.
        static readonly string[] OstrichClips = { "idle", "walk", "trott", "run", "runAlt", "jumpPose", "headDown", "dance" };

        // Built once per engine (prefabs outlive scene loads); returns the prefab registered under that name.
        public static GameObject OstrichPrefab(string name = "Ostrich")
        {
            return Prefab(name, () =>
            {
                var go = New(name);
                go.tag = "Player";
                Add<PhotonView>(go);
                Add<AudioSource>(go);
                var cc = Add<CharacterController>(go);
                cc.height = 1.4f;
                cc.center = new Vector3(0f, 0.7f, 0f);
                var anim = Clips(Add<Animation>(go), OstrichClips);
                // The kick outlasts its hit, which comes 0.8 s into the kick played at speed 1.5.
                anim.AddClip(new AnimationClip("kick", 2f), "kick");

                Add<ParticleSystem>("FeatherFX", go);
                Add<ParticleSystem>("Ripple", go);
                var body = Add<SkinnedMeshRenderer>("_duToonOstrich_25176", go);
                body.sharedMaterials = new[] { new Material { name = "duToonOstrich" } };
                var pelvis = New("Bip01 Pelvis", New("Bip01", go));
                var head = New("head", New("Bip01 Neck", pelvis));
                // The toes stomp lobsters and sound the steps, the head picks things up: small triggers the camera ignores.
                foreach (GameObject part in new[] { New("rToe", New("Bip01 R Leg", pelvis)), New("lToe", New("Bip01 L Leg", pelvis)), head })
                {
                    part.layer = IgnoreRaycastLayer;
                    var sc = Add<SphereCollider>(part);
                    sc.isTrigger = true;
                    sc.radius = 0.1f;
                    if (part == head) continue;
                    Add<AudioSource>(part);
                    Add<StepSound>(part).StepClip = Clip("Step");
                }
                New("TailMod", pelvis);
                var hatBone = New("HatBone", head);
                for (int i = 200; i <= 212; i++) New("Hat" + i, hatBone);
                New("Glasses02", hatBone);

                var oc = Add<OstrichController>(go);
                oc.idleAnimation = anim.GetClip("idle");
                oc.walkAnimation = anim.GetClip("walk");
                oc.trottAnimation = anim.GetClip("trott");
                oc.runAnimation = anim.GetClip("run");
                oc.runAltAnimation = anim.GetClip("runAlt");
                oc.jumpPoseAnimation = anim.GetClip("jumpPose");
                oc.kickAnimation = anim.GetClip("kick");
                oc.headDownAnimation = anim.GetClip("headDown");
                oc.danceAnimation = anim.GetClip("dance");
                oc.ScreamSound0 = Clip("Scream0");
                oc.ScreamSound1 = Clip("Scream1");
                oc.ScreamSound2 = Clip("Scream2");
                oc.HeadDownSound = Clip("HeadDown");
                oc.HeadUpSound = Clip("HeadUp");
                oc.FoodSound = Clip("Food");
                oc.Bug = SmallPrefab("Bug", "Bug");

                var gm = Add<GameManager>(go);
                gm.HitSound = Clip("Hit");
                gm.HitSoundAmphora = Clip("HitAmphora");
                gm.DirtSound = Clip("Dirt");
                gm.DirtPrefab = Engine.MakePrefab(Add<ParticleSystem>("RoadDirt").gameObject);
                gm.BubblePrefab = Engine.MakePrefab(Add<ParticleSystem>("OxygenBubble").gameObject);
                gm.Skins = new Texture[11];
                for (int i = 0; i < gm.Skins.Length; i++) gm.Skins[i] = new Texture2D(4, 4) { name = "OstrichSkin" + i };
                gm.companion = CompanionPrefab();

                var hm = Add<HitManager>(go);
                hm.HitSound = gm.HitSound;
                hm.HitSoundAmphora = gm.HitSoundAmphora;
                hm.HitSoundAmphora2 = Clip("HitAmphora2");
                hm.BonusSphere = BonusSpherePrefab();

                Add<HatControl>(go);
                return go;
            });
        }

        static AudioClip Clip(string name) { return new AudioClip(name, 1f); }

        // Blank clips added by name: the engine's animation["name"] is null for a name never added.
        static Animation Clips(Animation anim, params string[] names)
        {
            foreach (string name in names) anim.AddClip(new AnimationClip(name, 1f), name);
            return anim;
        }

        // A pet chicken that follows its owner (GameManager.companion; spawned from the "FX" pool); well fed, it
        // lays the golden companion egg.
        static GameObject CompanionPrefab()
        {
            return Prefab("ChickenCompanion", () =>
            {
                var go = New("ChickenCompanion");
                go.tag = "Pumpkin"; // kicked as HitManager kicks a pumpkin: TakeControl, then HitObject
                Add<PhotonView>(go);
                Add<AudioSource>(go);
                Add<Rigidbody>(go);
                Add<SphereCollider>(go).radius = 0.3f;
                Clips(Add<Animation>(go), "idle", "walk");
                Add<SkinnedMeshRenderer>("ChickenMesh", go);
                Add<ParticleSystem>("Ripple", go);
                Add<ParticleSystem>("FeatherFX", go);
                var ai = Add<AiChicken>(go);
                ai.compEgg = SmallPrefab("EggYellowComp", "EggSpecial");
                ai.FeedSound = Clip("Feed");
                ai.KickedSound = Clip("Kicked");
                return go;
            });
        }

        // A pickup thrown out by a kick (HitManager.CreateBonus): a small sphere that flies to the player.
        static GameObject BonusSpherePrefab()
        {
            GameObject old = Engine.GetPrefab("BonusSphere");
            if (old != null) return old;
            var go = SmallPrefab("BonusSphere", "BonusSphere");
            Add<Rigidbody>(go);
            Add<iTweenFollow>(go);
            return go;
        }

        // A tagged trigger sphere, registered for Resources.Load under its name.
        static GameObject SmallPrefab(string name, string tag)
        {
            return Prefab(name, () =>
            {
                var go = New(name);
                go.tag = tag;
                var sc = Add<SphereCollider>(go);
                sc.isTrigger = true;
                sc.radius = 0.2f;
                return go;
            });
        }

        // What the ostrich collects, dodges and reads on the islands (issue 12). Every island: small pickups,
        // seashells, dirt, an air source, bonus spheres from the "FX" pool, a sign and a one-shot hint, and
        // (islands 1..12) its collectibles. From island 2 on: a green and a purple egg. Island 2: the treasure
        // map rolls and the magic chest; 3: the giant egg and the Great Ostrich statue; 4: glowing eggs and
        // three broken portals; 5: a golden companion egg; 6: a third sand spot with food (GOURMET); 9: a lagoon
        // deeper than the ostrich is tall.
        static readonly (string name, string tag, float x, float z)[] Pickups =
        {
            ("Fruit01", "Fruit", 8, 12), ("Bug01", "Bug", -8, 12), ("PhotoPaper01", "PhotoPaper", 10, -8),
            ("Butterfly01", "Bonus250", -12, 4), ("Seashell01", "Shell", -15, -5), ("Seashell02", "Shell", -16, -8),
            ("Dirt01", "Dirt", 10, 25), ("AirBubbles01", "AirSource", -3, 12),
        };
        static readonly Vector3[] FishPlaces = { new Vector3(15, 0, 15), new Vector3(17, 0, 15), new Vector3(19, 0, 15) };
        static readonly Vector3[] RollPlaces = { new Vector3(-25, 0, 0), new Vector3(0, 0, 30), new Vector3(35, 0, 5) };
        static readonly Vector3[] PortalPlaces = { new Vector3(-30, 0, 30), new Vector3(30, 0, 30), new Vector3(0, 0, -30) };

        static void Collecting(int id, GameObject ui)
        {
            var hud = ui.transform.Find("HUD").gameObject;
            Ui("ItemFrame", hud);
            Add<UILabel>(Ui("LabelCornerMessage", hud));

            foreach (var p in Pickups) Trigger(p.name, p.tag, new Vector3(p.x, 0, p.z), null, 0.5f);
            for (int i = 0; i < (id == 2 ? 3 : 1); i++) Fish("Fish" + (i + 1).ToString("00"), FishPlaces[i]);
            float[] sizes = { 0.6f, 0.3f };
            for (int i = 0; i < sizes.Length; i++)
            {
                Transform sphere = PoolManager.Pools["FX"].Spawn(StillSpherePrefab(), new Vector3(-6 - 6 * i, 0.5f, -12), Quaternion.identity);
                sphere.localScale = Vector3.one * sizes[i];
                sphere.name = "BonusSphere" + (i + 1).ToString("00");
            }
            Add<Sign>(Trigger("Sign01", "Sign", new Vector3(4, 0, -2), null, 1.5f)).SignId = 9108;
            Add<ShowHint>(Trigger("Hint01", "Hint", new Vector3(-2, 0, 3), null, 1f)).HintText = "Eggs hide everywhere: look behind the palms!";
            Collectibles(id);

            var eggs = GameObject.Find("Eggs");
            if (id >= 2)
            {
                Egg("EggGreen01", new Vector3(-8, 0, -15), eggs);
                Egg("EggPurple01", new Vector3(8, 0, -15), eggs);
            }
            if (id == 2) TreasureMap();
            if (id == 3) GreatOstrich(Egg("EggGiant", new Vector3(0, 0, 20), eggs));
            if (id == 4)
            {
                var portals = new Teleport[PortalPlaces.Length];
                for (int i = 0; i < PortalPlaces.Length; i++)
                {
                    Egg("EggYellow" + (i + 1).ToString("00"), PortalPlaces[i] + new Vector3(0, 0, 4), eggs);
                    portals[i] = Add<Teleport>(Trigger("Teleport" + (i + 1).ToString("00"), "Untagged", PortalPlaces[i], null, 1.5f));
                    // The portal's arch: solid, seen by photos.
                    var arch = Add<BoxCollider>("TeleportArch", portals[i].gameObject);
                    arch.transform.localPosition = Vector3.zero;
                    arch.center = new Vector3(0f, 1.5f, 0f);
                    arch.size = new Vector3(3f, 3f, 0.5f);
                }
                // Each portal leads to the next one, the last to the first.
                for (int i = 0; i < portals.Length; i++) portals[i].Pair = portals[(i + 1) % portals.Length];
            }
            if (id == 5) Trigger("EggYellowComp", "EggSpecial", new Vector3(0, 0, 6), null, 0.3f);
            if (id == 6) Trigger("Food03", "Food", new Vector3(-3, 0, -8), null, 0.5f);
            if (id == 9) Lagoon();
        }

        // A fish on the beach that jumps now and then (a slow one: it does not slip back into the sea).
        static void Fish(string name, Vector3 at)
        {
            var fish = Add<AiFish>(Trigger(name, "Fish", at, null, 0.4f));
            fish.Slow = true;
        }

        // A bonus sphere lying on the island: spawned from the "FX" pool (it goes back there when
        // picked up), worth 1 to 50 points by its size; unlike the kicked ones it does not fly to the player.
        static GameObject StillSpherePrefab()
        {
            GameObject old = Engine.GetPrefab("BonusSphereStill");
            if (old != null) return old;
            var go = SmallPrefab("BonusSphereStill", "BonusSphere");
            go.layer = IgnoreRaycastLayer;
            return go;
        }

        // One statuette, one hat and one skin on islands 1..10; the heart glasses on 11, the doll on 12.
        // An owned one is replaced at start by an egg under "Eggs".
        static void Collectibles(int id)
        {
            if (id <= 10)
            {
                PlaceCollectible("Statuette", Ach.OSRIK + id - 1, new Vector3(20, 0, 5));
                PlaceCollectible("Hat", Ach.HAT_SEA + id - 1, new Vector3(-20, 0, -5));
                PlaceCollectible("Skin", Ach.DOMINO + id - 1, new Vector3(5, 0, -20));
            }
            else if (id <= 12) PlaceCollectible("Collectible", id == 11 ? Ach.HEART_GLASSES : Ach.DOLL, new Vector3(20, 0, 5));
        }

        static void PlaceCollectible(string kind, Ach achievement, Vector3 at)
        {
            var go = Trigger(kind + achievement, "Untagged", at, null, 0.5f);
            New("Lights", go);
            var c = Add<Collectible>(go);
            c.achievement = achievement;
            c.ReplaceWith = EggPrefab();
        }

        // Three rolls of the treasure map; the last one shows the magic chest, and a kick breaks the chest
        // open for the magic roll (an egg instead once TREASURE_ISLAND is owned). The chest stands just
        // ahead of the start, where the ostrich's beak reaches.
        static void TreasureMap()
        {
            var rolls = New("Rolls");
            for (int i = 0; i < RollPlaces.Length; i++) Trigger("Roll" + (i + 1).ToString("00"), "Roll", RollPlaces[i], rolls, 0.5f);
            var chest = New("MagicChest");
            chest.tag = "Chest";
            chest.transform.position = new Vector3(0, 0, 1.2f);
            var box = Add<BoxCollider>(chest);
            box.center = new Vector3(0, 0.5f, 0);
            var roll = Trigger("MagicRoll", "MagicRoll", new Vector3(0, 0.3f, 1.2f), chest, 0.5f);
            roll.SetActive(false);
            var lid = Add<LifeManager>(chest);
            lid.PopupObject = roll;
            var item = Add<ItemControl>(roll);
            item.achievement = Ach.TREASURE_ISLAND;
            item.ReplaceWith = EggPrefab();
            item.FeedbackObject = chest;
            item.AddExtraEgg = true;
        }

        // The Great Ostrich statue with its nest: the carried giant egg is laid there (Nest), and stays
        // there on later visits, when the giant egg itself is no longer on the island.
        static void GreatOstrich(GameObject giantEgg)
        {
            var statue = New("OstrichStatueHuge");
            statue.transform.position = new Vector3(-20, 0, 25);
            Add<BoxCollider>(statue).size = new Vector3(3, 6, 3);
            var nest = Add<Nest>(Trigger("StatueNest", "Untagged", new Vector3(-20, 0, 22), statue, 1.5f));
            nest.ObjectToDisable = giantEgg;
            GameObject content = Engine.GetPrefab("EggGiantInNest");
            if (content == null)
            {
                content = Engine.MakePrefab(Trigger("EggGiantInNest", "Untagged", Vector3.zero, null, 0.6f));
                Engine.RegisterPrefab(content.name, content);
            }
            nest.ContentObject = content;
        }

        // Island 9's sea stands 2 m high over a lagoon ahead of the start: the ostrich drowns there
        // unless it carries an air bubble.
        static void Lagoon()
        {
            var water = GameObject.Find("Water").transform;
            water.position = new Vector3(0, 2, 10);
            water.localScale = new Vector3(8, 1, 8);
        }

        // What the islands hold for kicking, the creatures and the mini-games (issue 13): breakables with
        // LifeManager, palms, a pumpkin and a goal on every island; the counting palms on island 1, fish and
        // a shark on island 2, the palm grove on island 6, the chickens of island 10, the chicken and lobster
        // nests of island 13, and the grand finale (clouds, labyrinths, credits) on island 11.
        // Things to kick, in a row south of the start, 3 apart (a kick's blast reaches 2): name, tag, life.
        static readonly object[,] Breakables =
        {
            { "Amphora", "Amphora", 10 }, { "Chest", "Chest", 100 }, { "Fence", "Fence", 15 },
            { "SignBoard", "Sign", 10 }, { "Idol", "Idol", 1 },
        };
        const float YardZ = -10f;

        static void Creatures(int id)
        {
            var yard = New("KickYard");
            for (int i = 0; i < Breakables.GetLength(0); i++)
                Breakable((string)Breakables[i, 0], (string)Breakables[i, 1], (int)Breakables[i, 2], new Vector3(-12 + 3 * i, 0, YardZ), yard);
            Tag(New("Bush", yard), "Exploder").transform.position = new Vector3(-12.5f, 0, YardZ);
            Trigger("HangingEgg", "Some", new Vector3(0, 1.6f, YardZ - 4), yard, 0.2f);
            // HeadCollider finds "OstrichModel" as it wakes, so it lives in the island beside the player.
            Add<HeadCollider>(Trigger("OstrichHead", "Untagged", new Vector3(0, 1.6f, 0), GameObject.Find("OstrichModel"), 0.1f));
            Palm("Palm", new Vector3(6, 0, YardZ), yard);
            PalmSkeleton(new Vector3(10, 0, YardZ), new Vector3(10, 0, YardZ + 4));
            Pumpkin(new Vector3(12, 0, YardZ), yard);
            Trigger("Gate", "Gate", new Vector3(12, 0, YardZ + 8), yard, 1.5f);

            for (int i = 1; i <= 3 && id == 1; i++)
            {
                AiTree palm = Palm("CountPalm" + i, new Vector3(-12 + 3 * i, 0, YardZ - 4), null);
                palm.palmId = i;
                palm.palmMax = 3;
            }
            if (id == 2 || id == 6) Sea();
            if (id == 6) for (int i = 0; i < 50; i++) Palm("GrovePalm" + (i + 1).ToString("00"), new Vector3(-20 + 4 * (i % 10), 0, 20 + 4 * (i / 10)), null);
            if (id == 10) ChickenRing();
            if (id == 13) LostChickens();
            if (id == 11) GrandFinale();
        }

        static GameObject Tag(GameObject go, string tag)
        {
            go.tag = tag;
            return go;
        }

        // A solid thing with LifeManager that breaks open and shows a fruit.
        static LifeManager Breakable(string name, string tag, int life, Vector3 at, GameObject parent)
        {
            var go = Tag(New(name, parent), tag);
            go.transform.position = at;
            var box = Add<BoxCollider>(go);
            box.center = new Vector3(0, 0.4f, 0);
            box.size = new Vector3(0.8f, 0.8f, 0.8f);
            var lm = Add<LifeManager>(go);
            lm.Life = life;
            lm.PopupObject = Trigger(name + "Fruit", "Fruit", at + Vector3.up * 0.3f, go, 0.2f);
            lm.PopupObject.SetActive(false);
            return lm;
        }

        // A palm that cracks and falls when kicked (AiTree): kinematic until the kick frees it; drops fruit.
        static AiTree Palm(string name, Vector3 at, GameObject parent)
        {
            var go = Tag(New(name, parent), "Tree");
            go.transform.position = at;
            var sc = Add<SphereCollider>(go);
            sc.center = new Vector3(0, 0.5f, 0);
            sc.radius = 0.5f;
            Add<Rigidbody>(go).isKinematic = true;
            Add<AudioSource>(go);
            Add<PhotonView>(go);
            Add<ParticleSystem>("Ripple", go);
            foreach (string fruit in new[] { "Ananas", "banana", "papaya" }) SmallPrefab(fruit, "Fruit");
            var tree = Add<AiTree>(go);
            tree.CrackSound = Clip("Crack");
            tree.FallSandSound = Clip("FallSand");
            tree.FallWaterSound = Clip("FallWater");
            tree.SkeleSound = Clip("SkeletonCrushed");
            return tree;
        }

        // A skeleton pacing beside the yard's palm, 4 away (out of a kick's blast): its body carries the "Enemy"
        // trigger, its root the "Exploder" tag, so that the blast of a palm falling on it takes the whole of it.
        static void PalmSkeleton(Vector3 at, Vector3 to)
        {
            var go = Tag(New("PalmSkeleton"), "Exploder");
            go.transform.position = at;
            Add<PhotonView>(go);
            Add<iTweenPath>(go).nodes.AddRange(new[] { at, to });
            var body = Trigger("SkeletonBody", "Enemy", at, go, 0.8f);
            body.layer = 0;
            Loops(Add<Animation>(body), "idle", "run");
            Add<AiSkeleton>(go).transEnemies = new[] { body.transform };
        }

        // A ball (AiPumpkin) for kick football; the ordinary model, whatever the date.
        static void Pumpkin(Vector3 at, GameObject parent)
        {
            var go = Tag(New("Pumpkin", parent), "Pumpkin");
            go.transform.position = at;
            Add<SphereCollider>(go).radius = 0.4f;
            Add<Rigidbody>(go);
            Add<AudioSource>(go);
            Add<PhotonView>(go);
            Add<MeshRenderer>("Shape0", go);
            Add<MeshRenderer>("Shape1", go);
            Add<ParticleSystem>("Ripple", go);
            var ai = Add<AiPumpkin>(go);
            ai.UsualItem = true;
            ai.FallSandSound = Clip("FallSand");
            ai.FallWaterSound = Clip("FallWater");
        }

        // Fish jumping on the shore (fast ones, high enough that the dip after a jump keeps them out of the water),
        // and a shark circling in the sea.
        static void Sea()
        {
            for (int i = 0; i < 3; i++)
            {
                var fish = Trigger("Fish" + (i + 1).ToString("00"), "Fish", new Vector3(30 + 2 * i, 1.2f, 30), null, 0.2f);
                Add<AiFish>(fish);
            }
            var shark = Tag(New("Shark"), "Enemy");
            shark.transform.position = new Vector3(-40, -0.5f, 40);
            Add<SphereCollider>(shark).isTrigger = true;
            Add<PhotonView>(shark);
            Add<iTweenPath>(shark).nodes.AddRange(new[] { new Vector3(-40, -0.5f, 40), new Vector3(-40, -0.5f, 60), new Vector3(-20, -0.5f, 60), new Vector3(-40, -0.5f, 40) });
            Loops(Add<Animation>(shark), "Animation");
            Add<AiShark>(shark);
        }

        // Islands 10 and 13 lie high (their birds are lost below 10 and 13): the terrain, and so the ground, is raised.
        static void HighGround(float height)
        {
            GameObject.Find("Terrain").transform.position = new Vector3(0, height, 0);
        }

        // Island 10: chickens that drop the Chicken Ring when kicked, until it is found.
        static void ChickenRing()
        {
            HighGround(10);
            for (int i = 0; i < 3; i++) Chicken("Chicken" + (i + 1)).transform.position = new Vector3(-6 + 3 * i, 10.05f, 8);
        }

        // Island 13, the City of Lost Chickens: nests of chickens and lobsters, and a gate for each player.
        static void LostChickens()
        {
            HighGround(13);
            Nest("ChickenNest", ChickenPrefab(), new Vector3(-10, 14, 10));
            Nest("LobsterNest", LobsterPrefab(), new Vector3(10, 14, 10));
            Lobster("Lobster").transform.position = new Vector3(0, 13.05f, 5);
            Trigger("Gate1", "Gate", new Vector3(-5, 13, 20), null, 1.5f);
            Trigger("Gate2", "Gate", new Vector3(5, 13, 20), null, 1.5f);
        }

        // A nest: its birds appear 0.5 above it. They turn back towards its centre when they stray, and tilt towards
        // its height as they do (only physics would hold them to the ground), so it stands clear of the ground.
        static void Nest(string name, GameObject prefab, Vector3 at)
        {
            var go = Tag(New(name), "ChickenNest");
            go.transform.position = at;
            var area = Add<SphereCollider>(go);
            area.isTrigger = true;
            area.radius = 4f;
            var nest = Add<ChickenNest>(go);
            nest.chicken = prefab;
            nest.startDelay = new Vector2(1, 2);
            nest.generatorDelay = new Vector2(2, 3);
            nest.max2Generate = 4;
        }

        static GameObject ChickenPrefab()
        {
            return Prefab("Chicken", () => Chicken("Chicken"));
        }

        // A wandering chicken: kicked like a pumpkin (so tagged), into a gate for points.
        static GameObject Chicken(string name)
        {
            var go = Creature(name, "Pumpkin", "idle", "walk");
            Add<SkinnedMeshRenderer>("ChickenMesh", go);
            Add<ParticleSystem>("FeatherFX", go);
            var ai = Add<AiChicken>(go);
            ai.minY = -1f;
            ai.groundLayer = (1 << TerrainLayer) | 1;
            ai.FallSandSound = Clip("FallSand");
            ai.FallWaterSound = Clip("FallWater");
            ai.KickedSound = Clip("Cluck");
            ai.FeedSound = Clip("Feed");
            ai.theRing = RingPrefab();
            ai.compEgg = SmallPrefab("EggYellowComp", "EggSpecial");
            return go;
        }

        static GameObject LobsterPrefab()
        {
            return Prefab("Lobster", () => Lobster("Lobster"));
        }

        static GameObject Lobster(string name)
        {
            var go = Creature(name, "Enemy", "idle", "idle2", "move", "move2");
            Clips(go.animation, "die");
            var ai = Add<AiLobster>(go);
            ai.FallSandSound = Clip("FallSand");
            ai.FallWaterSound = Clip("FallWater");
            return go;
        }

        static GameObject Creature(string name, string tag, params string[] clips)
        {
            var go = Tag(New(name), tag);
            Add<PhotonView>(go);
            Add<AudioSource>(go);
            Add<Rigidbody>(go);
            var sc = Add<SphereCollider>(go);
            sc.center = new Vector3(0, 0.3f, 0);
            sc.radius = 0.3f;
            Loops(Add<Animation>(go), clips);
            Add<ParticleSystem>("Ripple", go);
            return go;
        }

        // Walking and idling clips loop.
        static Animation Loops(Animation anim, params string[] names)
        {
            foreach (string name in names) Clips(anim, name).GetClip(name).wrapMode = WrapMode.Loop;
            return anim;
        }

        // The ring of the City of Lost Chickens (a collectible; Resources.Load "ChickenRing" for the partner's drop).
        static GameObject RingPrefab()
        {
            return Prefab("ChickenRing", () =>
            {
                var go = Trigger("ChickenRing", "Untagged", Vector3.zero, null, 0.3f);
                New("Lights", go);
                var c = Add<Collectible>(go);
                c.achievement = SteamManager.Achievement.CHICK_ISLAND;
                c.ReplaceWith = EggPrefab();
                return go;
            });
        }

        // Island 11: cloud platforms that fade (sooner at higher difficulty), two labyrinths, the boat that
        // appears as the maze descends, and the credits the finish rolls.
        static void GrandFinale()
        {
            for (int i = 0; i < 3; i++) Cloud("Cloud" + (i + 1), new Vector3(20 + 4 * i, 0, -20), false);
            Cloud("CloudStatic", new Vector3(32, 0, -20), true);

            Tag(New("Ship"), "Ship").transform.position = new Vector3(0, 20, 60);
            var path = Add<CreatePath>("Labyrinth");
            path.Floor = Floor("Floor", true);
            path.FloorLeft = Floor("FloorLeft", true);
            path.FloorRight = Floor("FloorRight", true);
            path.StartFloor = Floor("LabyrinthStart", false);
            path.StartFloor.transform.position = new Vector3(10, 0, 0);

            var maze = Add<CreatePathEx>("Maze");
            maze.Floor = Floor("Platform0", true);
            maze.FloorLeft = Floor("Platform1", true);
            maze.FloorRight = Floor("Platform2", true);
            maze.FloorEnd = Floor("Platform4", true);
            maze.StartFloor = Floor("MazeStart", false);
            maze.StartFloor.transform.position = new Vector3(0, 100, 0);
            maze.Prefab1 = Engine.MakePrefab(Tag(New("Flower"), "Exploder"));
            maze.Prefab3 = Engine.MakePrefab(Tag(New("Bush3"), "Exploder"));
            maze.Prefab4 = Engine.MakePrefab(Tag(New("Bush4"), "Exploder"));
            LifeManager pickup = Breakable("MazeAmphora", "Amphora", 10, Vector3.zero, null);
            pickup.PopupObject.transform.parent = null;
            maze.Prefab5 = Engine.MakePrefab(pickup.PopupObject);
            pickup.PopupObject = null;
            maze.Prefab2 = Engine.MakePrefab(pickup.gameObject);

            var credits = Ui("MenuCredits", GameObject.Find("UI Root"));
            Label("LabelCreditsHint", credits, "Press Cancel to skip");
            Label("LabelCredits", Ui("CreditsPanel", GameObject.Find("UI Root")), "Thanks for playing!");
        }

        static void Cloud(string name, Vector3 at, bool isStatic)
        {
            var go = New(name);
            go.transform.position = at;
            Add<BoxCollider>(go).size = new Vector3(3, 0.5f, 3);
            Add<MeshRenderer>(go).sharedMaterial = new Material { name = "cloud" };
            Add<AiPlatform>(go).IsStatic = isStatic;
        }

        // A labyrinth tile: the start in the scene, or a prefab registered by name (a co-op host instantiates by name).
        static GameObject Floor(string name, bool prefab)
        {
            var go = New(name);
            Add<BoxCollider>(go).size = new Vector3(5, 0.5f, 5);
            if (prefab) Engine.RegisterPrefab(name, Engine.MakePrefab(go));
            return go;
        }

        // Photos on an island: the photo camera and its dialog (PhotoCamera, Scenes.Nest.cs) and scenery to photograph.
        // Screenshot matches trophies by a word in the object's name ("palm", "rock", "boat"...), over colliders that
        // are not on the Ignore Raycast layer (pickups made by Trigger() are, so photos do not see them).
        // Name, place and box size (standing on the ground): a funny palm and an ancient rock side by side ahead of
        // the start, a wrecked boat on the shore.
        static readonly (string name, Vector3 at, Vector3 size)[] PhotoScenery =
        {
            ("PalmTreeFunny", new Vector3(-1.5f, 0f, 12f), new Vector3(1f, 5f, 1f)),
            ("RockAncient", new Vector3(1.5f, 0f, 12f), new Vector3(2f, 1.5f, 2f)),
            ("BoatWrecked", new Vector3(40f, 0f, -20f), new Vector3(2f, 1f, 5f)),
        };

        static void IslandPhotos()
        {
            PhotoCamera(GameObject.Find("MainCamera"));
            foreach (var s in PhotoScenery)
            {
                var box = Add<BoxCollider>(s.name);
                box.transform.position = s.at;
                box.center = new Vector3(0f, s.size.y / 2f, 0f);
                box.size = s.size;
            }
        }

        // The Nest (IslandId 0): the island base with the wardrobe, the colour filter gates, the trophies,
        // the egg pile and converter, the gold and egg counters and the finish back to the main menu.
        // Trophy signs: hidden unless their achievement is owned (SignId < 9000); 9001 is the egg pile's sign.
        static readonly (string name, int signId, SteamManager.Achievement ach)[] NestSigns =
        {
            ("TrophyCountTree", 14, SteamManager.Achievement.COUNT_TREE),
            ("TrophyFisher", 11, SteamManager.Achievement.FISHER),
            ("TrophyGoal", 62, SteamManager.Achievement.GOAL),
            ("StatuetteOsrik", 101, SteamManager.Achievement.OSRIK),
            ("StatuetteDedrik", 102, SteamManager.Achievement.DEDRIK),
            ("SignEggs", 9001, SteamManager.Achievement.ISLAND_COMPLETED),
        };

        // Badges: lit when earned, tooltip on hover; the menu ones are NGUI sprites.
        static readonly (string name, SteamManager.Achievement ach, bool menu)[] NestBadges =
        {
            ("BadgeEggMaster", SteamManager.Achievement.EGG_MASTER, false),
            ("BadgeSharpVision", SteamManager.Achievement.SHARP_VISION, false),
            ("BadgeCamera", SteamManager.Achievement.CAMERA, true),
        };

        // Colour filter gates: filter id (-1 resets) and its sign text 9199 + 1 + id.
        static readonly (string name, int id)[] NestFilters =
        {
            ("FilterNormal", -1), ("FilterHotSun", 0), ("FilterGreenWorld", 1), ("FilterNegative", 2),
            ("FilterDream", 3), ("FilterGray", 4), ("FilterCartoon", 5),
        };

        static void Nest()
        {
            // The islands' base with island id 0: no score HUD is looked up, and the finish goes
            // straight back to the main menu.
            var ui = GameBase(0);
            Label("LabelCornerMessage", ui);
            Add<InitNest>("InitNest");

            var spawn = New("SpawnPoint00");
            spawn.tag = "SpawnPoint";
            spawn.layer = IgnoreRaycastLayer;
            spawn.transform.position = new Vector3(0f, 0f, 2f);
            Add<BoxCollider>(spawn).isTrigger = true;
            New("Sun");
            var exploder = New("Exploder");
            exploder.tag = "ExplosionObject";
            Add<ExploderObject>(exploder);
            PoolManager.CreatePool("FX");
            Trigger("Finish", "Finish", new Vector3(0f, 0f, -10f), null, 2f).AddComponent<Sign>().SignId = 9002;
            // A pond: an ostrich whose head goes under it is sent back to the spawn point (GameManager.KillMe).
            var water = New("Water");
            water.transform.position = new Vector3(30f, 1.5f, 30f);
            water.transform.localScale = new Vector3(6f, 1f, 6f);
            var swarm = New("ButterflySwarm");
            swarm.transform.position = new Vector3(-3f, 1.5f, 12f);
            Add<SphereCollider>(swarm);

            // The island camera without its ambience (AmbientControl keeps the first player and would lose it
            // when the wardrobe rebuilds the ostrich).
            GameObject cam = GameObject.Find("MainCamera");
            Add<AudioSource>(cam);
            Add<SENaturalBloomAndDirtyLens>(cam);
            Add<WowCamera>(cam).collisionLayers = Physics.DefaultRaycastLayers;
            Add<Underwater>(cam);
            Add<iTweenCameraFadeIn>(cam);
            PhotoCamera(cam);
            Wardrobe();
            Workshop();
            var menuCam = New("MenuCamera");
            Add<Camera>(menuCam);
            NestFilterGates(cam.AddComponent<FilterControlCamera>(), menuCam.AddComponent<FilterControlCamera>());
            NestTrophies();

            var counters = New("Counters", ui);
            Add<UITable>(counters);
            Add<UpdateTable>(counters);
            Add<EggsGoldCount>(Label("LabelGold", counters).gameObject);
            Add<EggsNormalCount>(Label("LabelEggs", counters).gameObject);
            NestExtras();
        }

        // The photo camera under the main camera (Screenshot) and the photo dialog it opens (ButtonScreenshot,
        // ButtonScreenshotCancel), with the photo trophy lists.
        static void PhotoCamera(GameObject mainCamera)
        {
            // The camera first: Screenshot.Awake hides the dialog before the dialog's scripts wake.
            var cam = New("ScreenshotCamera", mainCamera);
            Add<Camera>(cam).targetTexture = new RenderTexture(512, 512, 24);
            Add<AudioSource>(cam).clip = Clip("Shutter");
            var shot = Add<Screenshot>(cam);
            var menu = New("MenuScreenshot");
            var labels = new UILabel[4];
            string[] names = { "TodoList1", "TodoList2", "TodoList1Real", "TodoList2Real" };
            for (int i = 0; i < labels.Length; i++) labels[i] = Add<UILabel>(names[i], menu);
            Add<UITexture>("ScreenshotPicture", menu);
            var publish = New("ButtonPublish", menu);
            Add<BoxCollider>(publish);
            Add<UITexture>(publish);
            Add<ButtonScreenshot>(publish);
            var cancel = New("ButtonPhotoCancel", menu);
            Add<BoxCollider>(cancel);
            Add<UIButton>(cancel);
            Add<ButtonScreenshotCancel>(cancel);
            shot.todo_list1 = labels[0];
            shot.todo_list2 = labels[1];
            shot.todo_list1_real = labels[2];
            shot.todo_list2_real = labels[3];
        }

        // A display ostrich: the body, tail and hat bones that AiLocker, HatControl and SkinControl look up.
        static GameObject DisplayOstrich(string name, GameObject parent)
        {
            var go = New(name, parent);
            Add<SkinnedMeshRenderer>("_duToonOstrich_25176", go).sharedMaterials = new[] { new Material { name = "duToonOstrich" } };
            var pelvis = New("Bip01 Pelvis", New("Bip01", go));
            New("TailMod", pelvis);
            var hatBone = New("HatBone", New("head", pelvis));
            for (int i = 200; i <= 212; i++) New("Hat" + i, hatBone);
            New("Glasses02", hatBone);
            Add<HatControl>(go);
            return go;
        }

        static GUIContent[] NestSkins()
        {
            var skins = new GUIContent[11];
            for (int i = 0; i < skins.Length; i++) skins[i] = new GUIContent(new Texture2D(4, 4) { name = "OstrichSkin" + i });
            return skins;
        }

        // One wardrobe option: a button whose CheckboxChecked sends "app_check" (id, param); with a radio
        // root it is a checkbox of that group, without one a plain button.
        static UIButton Option(string name, GameObject parent, int id, string param, Transform radio, bool on = false)
        {
            var go = New(name, parent);
            Add<BoxCollider>(go);
            var button = Add<UIButton>(go);
            if (radio != null)
            {
                var box = Add<UICheckbox>(go);
                box.radioButtonRoot = radio;
                box.isChecked = on;
            }
            var check = Add<CheckboxChecked>(go);
            check.id = id;
            check.param = param;
            check.isButton = radio == null;
            return button;
        }

        static UIButton[] Options(GameObject parent, string group, string param, int count)
        {
            var list = new UIButton[count];
            for (int i = 0; i < count; i++) list[i] = Option(group + i, parent, i, param, parent.transform);
            return list;
        }

        // The wardrobe: the locker (tag "Locker", a hint sign on it), its camera with the preview models and
        // the option panels, shown by AiLocker after a kick.
        static void Wardrobe()
        {
            Add<UILabel>("PanelWardrobe");
            var locker = New("Locker");
            locker.tag = "Locker";
            locker.transform.position = new Vector3(4f, 0f, 4f);
            var box = Add<BoxCollider>(locker);
            box.center = new Vector3(0f, 1f, 0f);
            box.size = new Vector3(1.2f, 2f, 1.2f);
            Add<Sign>(locker).SignId = 9117;

            var cam = New("LockerCamera");
            Add<Camera>(cam);
            var model = New("WardrobeModel", cam);
            var ui = New("WardrobeUI", cam);
            var tabs = New("Tabs", ui);
            Option("TabGame", tabs, 0, "workshop", tabs.transform, true);
            Option("TabWorkshop", tabs, 1, "workshop", tabs.transform);
            var game = New("SkinsGame", ui);
            var workshop = New("SkinsWorkshop", ui);
            var ws = Options(workshop, "SkinWs", "skinws", 3);
            Add<UITexture>("Preview", Option("SkinDefault", workshop, 99, "skin", workshop.transform).gameObject);
            workshop.SetActive(false);

            var ai = Add<AiLocker>(locker);
            ai.Door = New("Door", locker);
            ai.lockerCamera = cam;
            ai.currentModel = model;
            ai.ostrich1 = DisplayOstrich("PreviewOstrich", model);
            ai.ostrich2 = DisplayOstrich("PreviewOstrichSlim", model);
            ai.skinsGame = game;
            ai.skinsWorkshop = workshop;
            ai.SkinsMap = NestSkins();
            ai.Skins = Options(game, "Skin", "skin", 11);
            ai.SkinsWs = ws;
            ai.Hats = Options(New("Hats", ui), "Hat", "hat", 13);
            ai.Glases = Options(New("Glasses", ui), "Glasses", "glasses", 3);
            ai.oTypes = Options(New("Types", ui), "Type", "otype", 2);
            Option("ButtonTail", ui, 0, "otail", null);
            Option("ButtonHeight", ui, 0, "osize", null);
            Option("ButtonWidth", ui, 1, "osize", null);
            cam.SetActive(false);
        }

        // Filter gates: walking through one (from its +z side) switches both cameras' colour filter.
        static void NestFilterGates(FilterControlCamera main, FilterControlCamera menu)
        {
            foreach (FilterControlCamera f in new[] { main, menu })
            {
                Add<ColorCorrectionCurves>(f.gameObject);
                Add<ColorCorrectionLut>(f.gameObject);
                f.lutTex = new Texture2D[6];
                for (int i = 0; i < f.lutTex.Length; i++) f.lutTex[i] = new Texture2D(16, 16) { name = "Lut" + i };
            }
            var lockMat = new Material { name = "FilterLocked" };
            for (int i = 0; i < NestFilters.Length; i++)
            {
                var gate = New(NestFilters[i].name);
                gate.transform.position = new Vector3(10f + 3f * i, 0f, 10f);
                Add<BoxCollider>(gate).isTrigger = true;
                var image = Add<MeshRenderer>("Image", gate);
                image.sharedMaterial = new Material { name = NestFilters[i].name };
                Add<BoxCollider>(image.gameObject).enabled = false;
                Add<Sign>(gate).SignId = 9200 + NestFilters[i].id;
                var fc = Add<FilterControl>(gate);
                fc.id = NestFilters[i].id;
                fc.mainCameraFilter = main;
                fc.menuCameraFilter = menu;
                fc.imgRenderer = image;
                fc.lockMat = lockMat;
            }
        }

        // Trophy signs and badges, the egg pile with its sign, the egg converter and a display ostrich.
        static void NestTrophies()
        {
            for (int i = 0; i < NestSigns.Length; i++)
            {
                var sign = Add<Sign>(NestSigns[i].name);
                sign.transform.position = new Vector3(-10f, 0f, 3f * i);
                sign.SignId = NestSigns[i].signId;
                sign.achievement = NestSigns[i].ach;
                Add<BoxCollider>(sign.gameObject).isTrigger = true;
            }
            var lit = new Material { name = "BadgeLit" };
            for (int i = 0; i < NestBadges.Length; i++)
            {
                var b = NestBadges[i];
                var go = New(b.name);
                go.transform.position = new Vector3(-14f, 1f, 3f * i);
                if (b.menu) Add<UISprite>(go).color = new Color(1f, 1f, 1f, 0.3f);
                else Add<MeshRenderer>(go).sharedMaterial = new Material { name = "BadgeDark" };
                Add<BoxCollider>(go);
                var badge = Add<Badge>(go);
                badge.achievement = b.ach;
                badge.ActiveMaterial = lit;
                badge.IsMenu = b.menu;
            }

            var egg = New("NestEgg");
            Add<SphereCollider>(egg).radius = 0.1f;
            var pile = Add<PileOfEggs>("EggsPile");
            pile.transform.position = new Vector3(-5f, 0f, 5f);
            pile.EggInstance = Engine.MakePrefab(egg);
            Add<BoxCollider>("PileBase", pile.gameObject);

            var converter = New("EggsConverter");
            Add<Spin>(converter);
            var tween = Add<TweenPosition>(converter);
            tween.style = UITweener.Style.PingPong;
            tween.to = new Vector3(0f, 0.5f, 0f);
            Add<EggsConverter>(converter);

            var display = DisplayOstrich("OstrichDisplay", null);
            display.transform.position = new Vector3(0f, 8f, 6f);
            Add<SkinControl>(display).SkinsMap = NestSkins();
            Clips(Add<Animation>(display), "idle");
            Add<OstrichInCameraAI>(display);
        }

        // The workshop upload in the Nest wardrobe's workshop panel (AiLocker.skinsWorkshop): the item's name and
        // description, two browse buttons (DirFinderHelper: skin, preview) that open the Directory Finder widget over the
        // real file system and show the chosen picture, and the upload button (ButtonUploadWs).
        static void Workshop()
        {
            GameObject panel = GameObject.Find("Locker").GetComponent<AiLocker>().skinsWorkshop;
            var upload = Button<ButtonUploadWs>("ButtonUploadWs", panel, "Upload to Steam");
            upload.itemName = Add<UIInput>("InputItemName", panel);
            upload.itemDesc = Add<UIInput>("InputItemDesc", panel);
            Add<BoxCollider>(upload.itemName.gameObject);
            Add<BoxCollider>(upload.itemDesc.gameObject);

            var blocker = Ui("Blocker", panel.transform.parent.gameObject);
            Add<BoxCollider>(blocker);
            blocker.SetActive(false);
            var finder = DirectoryFinderWidget();
            foreach (bool preview in new[] { false, true })
            {
                string what = preview ? "Preview" : "Skin";
                var browse = Button<DirFinderHelper>("ButtonBrowse" + what, panel, "Choose " + what);
                browse.dfcGo = finder.gameObject;
                browse.dfc = finder;
                browse.blocker = blocker;
                browse.isPreview = preview;
                browse.destinationTexture = Add<UITexture>("Image" + what, panel);
            }
        }

        // The Directory Finder widget (uGUI, hidden until a browse button opens it): the file list (Container, rows
        // cloned from its ItemF0), the drive list, Back / Open / Action buttons, the selected item and the path.
        static DFWDirectoryFinderController DirectoryFinderWidget()
        {
            var root = New("DirectoryFinderWidget_Unity");
            var list = Add<DFWDirectoryFinder>("Container", root);
            UiRow<DFWItemF>("ItemF0", list.gameObject);
            Add<DFWResizeVerticalGroup>("VerticalGroup", list.gameObject);

            var drive = Add<DFWDrive>("DriveSelectionList", root);
            drive.Finder = list;
            UiText(Add<UnityEngine.UI.Toggle>("Button", drive.gameObject).gameObject, "/");
            var scroll = New("ScrollRect", drive.gameObject);
            UiRow<DFWDriveItem>("Item0", scroll);
            Add<DFWResizeVerticalGroup>("VerticalGroup", scroll);

            foreach (string name in new[] { "BackButton", "OpenButton", "ActionButton" })
            {
                var button = Add<UnityEngine.UI.Button>(name, root).gameObject;
                Add<DFWDirectoryFinderButton>(button);
                UiText(button, name.Replace("Button", ""));
            }
            Add<UnityEngine.UI.Text>("ItemSelected", root);
            Add<UnityEngine.UI.Text>("Path", New("Footer", root));

            var controller = Add<DFWDirectoryFinderController>(root);
            controller.FindFiles = true;
            controller.ShowPath = true;
            controller.EventFunction = "FileChoosen";
            root.SetActive(false);
            return controller;
        }

        // A list row template: a button showing its name, one row high.
        static void UiRow<T>(string name, GameObject parent) where T : Component
        {
            var row = New(name, parent);
            Add<RectTransform>(row).sizeDelta = new Vector2(400f, 30f);
            Add<UnityEngine.UI.Button>(row);
            Add<UnityEngine.UI.Text>(row);
            Add<T>(row);
        }

        static void UiText(GameObject go, string text)
        {
            Add<UnityEngine.UI.Text>("Text", go).text = text;
        }

        // The saved display settings each scene applies at start (J3) and the world's small behaviours:
        // one call at the end of each scene set-up, once its own objects exist.
        // The main menu, the first scene: resolution and quality, the camera's effects, the FPS label, the
        // camera-instructions label and pad detection in the settings, a corner text, and the terrain with
        // its lightmaps that DontDestroy keeps for the scenes after it.
        static void MainMenuExtras()
        {
            GameObject cam = CameraLooks();
            Add<ChangeResolution>(cam);
            Fps(null);
            GameObject settings = GameObject.Find("MenuSettings");
            var rotate = Add<LabelInstructionsRotate>(Label("LabelInstructionsRotate", settings).gameObject);
            rotate.mouseMsg = "Hold the right mouse button to rotate the camera";
            rotate.controllerMsg = "Right stick rotates the camera, #Action2# goes back";
            Add<InputDeviceOi>(Button("ButtonGamepad", settings, "Gamepad"));

            var corner = New("LegalText");
            corner.transform.position = new Vector3(0f, 0f, 1f);
            Add<GUIText>(corner).text = "All rights reserved";
            Add<GUIText>("Shadow", corner);
            var place = Add<MoveGuiTexture>(corner);
            place.PutTo = MoveGuiTexture.Corner.RightBottomFontCentered;
            place.OffsetX = place.OffsetY = 10f;

            var terrain = New("IslandTerrain", New("Landscape"));
            Add<Terrain>(terrain);
            Add<TerrainCollider>(terrain);
            Add<DontDestroy>(terrain);
            LightmapSettings.lightmaps = new[] { new LightmapData(), new LightmapData() };
        }

        // The map: the camera's effects, the FPS label, and the friends' scores on the ranks panel.
        static void MapExtras()
        {
            CameraLooks();
            Fps(GameObject.Find("UI Root"));
            Add<FriendScoreControl>(GameObject.Find("FriendsScore"));
        }

        // An island: the camera's effects and the FPS label; the ambience follows the player; sounds, rain,
        // scenery and small creatures; a palm whose crown tells it of the ground; the pause menu's real-time
        // animations; the bonus bar; and companions hidden when they fall out of the world.
        static void IslandExtras()
        {
            CameraLooks();
            Fps(GameObject.Find("UI Root"));
            GameObject water = GameObject.Find("Water");
            // The ambience sounds where the player is (AmbientControl tests its own distance to the water).
            Add<MoveToPlayer>(GameObject.Find("Ambient"));

            // Its clip comes from a bundle that is not there: it stays silent.
            var sound = Add<SoundControl>(Add<AudioSource>("Surf").gameObject);
            sound.AudioName = "surf";
            sound.AudioBundle = "ambient";
            sound.SoundMod = 0.5f;
            for (int i = 0; i < 3; i++)
            {
                var frog = Add<AudioSource>("Frog" + (i + 1));
                frog.clip = Clip("Croak");
                frog.transform.position = new Vector3(-8f + 2f * i, 0f, 12f);
                Add<RandomNoSound>(frog.gameObject);
            }

            Add<Rain>(Add<ParticleSystem>("Rain").gameObject).Water = water;
            Add<ScrollUV>(Add<MeshRenderer>("Waterfall").gameObject);
            Add<MoveObject>("Clouds").target = GameObject.Find("Sun");
            Add<ParticleMagnet>(Add<ParticleSystem>("CoinMagnet").gameObject).player = GameObject.Find("OstrichModel").transform;
            Rocks();

            var jelly = Trigger("Jellyfish", "Untagged", new Vector3(-30f, -0.5f, 25f), null, 0.5f);
            Add<iTweenEvent>(jelly);
            Add<MoveRandom>(jelly);
            var fish = Trigger("ReefFish", "Untagged", new Vector3(-32f, -0.5f, 25f), null, 0.3f);
            Add<MeshRenderer>("skin", fish).sharedMaterial = new Material { name = "ReefFish" };
            Add<RandomColor>(fish);
            Add<MoveRandomEx>(fish);

            var bush = Trigger("ThornBush", "Untagged", new Vector3(-15f, 0f, 5f), null, 1f);
            Add<FireOnTrigger>(bush).FeatherFX = Add<ParticleSystem>("Feathers", bush);
            BeachPalm(new Vector3(-30f, 0f, -30f));

            var pause = GameObject.Find("MenuPausePanel");
            Clips(Add<Animation>(pause), "MenuIn");
            Add<AnimationExtras>(pause);
            var bonusBar = Add<EnergyBar>("BonusBar", GameObject.Find("BonusTime"));
            Add<EnergyBarValueChangerNGUI>(GameObject.Find("BonusSlider")).energyBars = new[] { bonusBar };

            // AiChicken removes a chicken fallen below the island, but not a companion: this hides it.
            GameObject companion = Engine.GetPrefab("ChickenCompanion");
            if (companion.GetComponent<DestroyOutOfWorld>() == null) companion.AddComponent<DestroyOutOfWorld>();
        }

        // The Nest: the camera's other effects (its filters are the Nest's own), the FPS label and a one-shot hint.
        static void NestExtras()
        {
            CameraLooks();
            Fps(GameObject.Find("UI Root"));
            Add<ShowHint>(Trigger("HintFilters", "Untagged", new Vector3(10f, 0f, 8f), null, 1.5f)).HintText =
                "Walk through a gate to see the world in another colour.";
        }

        // The main camera's image effects, with the saved bloom, anti-aliasing and colour filter applied at
        // start (CameraSettings, FilterControlCamera), and the fade-in; what a scene has already is kept.
        static GameObject CameraLooks()
        {
            GameObject cam = GameObject.FindWithTag("MainCamera");
            Have<SENaturalBloomAndDirtyLens>(cam);
            Have<ColorCorrectionCurves>(cam);
            Have<ColorCorrectionLut>(cam);
            Have<AntialiasingAsPostEffect>(cam);
            Have<ContrastEnhance>(cam);
            var filter = Have<FilterControlCamera>(cam);
            if (filter.lutTex == null)
            {
                filter.lutTex = new Texture2D[6];
                for (int i = 0; i < filter.lutTex.Length; i++) filter.lutTex[i] = new Texture2D(16, 16) { name = "Lut" + i };
            }
            Have<CameraSettings>(cam);
            Have<iTweenCameraFadeIn>(cam);
            return cam;
        }

        static T Have<T>(GameObject go) where T : Component
        {
            T c = go.GetComponent<T>();
            return c != null ? c : go.AddComponent<T>();
        }

        // The FPS counter's label; it also applies the saved quality level.
        static void Fps(GameObject parent)
        {
            Add<FpsCounter>(Label("LabelFps", parent, "FPS").gameObject);
        }

        // Static rocks of one material, combined into one mesh at start.
        static void Rocks()
        {
            var rocks = New("Rocks");
            var stone = new Material { name = "Stone" };
            for (int i = 0; i < 3; i++)
            {
                var rock = New("Rock" + (i + 1), rocks);
                rock.isStatic = true;
                rock.transform.position = new Vector3(20f + 2f * i, 0f, -20f);
                Add<MeshFilter>(rock).sharedMesh = new Mesh { name = "Rock", vertices = new[] { Vector3.zero, Vector3.up, Vector3.right } };
                Add<MeshRenderer>(rock).sharedMaterial = stone;
            }
            Add<CombineChildren>(rocks);
        }

        // A palm (AiTree) whose crown passes its touch of the terrain on to the palm (HitToParent): the sand thud.
        static void BeachPalm(Vector3 at)
        {
            GameObject go = Palm("BeachPalm", at, null).gameObject;
            Add<HitToParent>(Trigger("Crown", "Untagged", at + new Vector3(0f, 4f, 0f), go, 1f));
        }
    }
}
