using PathologicalGames;
using UnityEngine;
using UnityStub;

namespace Host
{
    // The Nest (IslandId 0): the island base with the wardrobe, the colour filter gates, the trophies,
    // the egg pile and converter, the gold and egg counters and the finish back to the main menu.
    public static partial class Scenes
    {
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
            // The island base (Scenes.Island.cs) with island id 0: no score HUD is looked up, and the
            // finish goes straight back to the main menu.
            Common("MainCamera");
            var ui = UiRoot();
            var gm = OstrichModel(0);
            Hud(ui);
            Perks(ui);
            PauseMenu(ui);
            BuyLifeMenu(ui);
            MedalMenu(ui, gm);
            MessagesMenu(ui);
            EndScreen(ui);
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
    }
}
