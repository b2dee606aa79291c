using PathologicalGames;
using UnityEngine;
using UnityStub;

namespace Host
{
    // level1..level13: one island set-up taking the island id. GameManagerGlobal ("OstrichModel") is the
    // first game script to wake (it creates the player and hides the menus it finds); the camera's
    // WowCamera and the menu buttons wake after it, as they need the player and "OstrichModel".
    public static partial class Scenes
    {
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
            IslandCamera();
            IslandPhotos();
            World();
            Creatures(id);
            Collecting(id, ui);
            IslandExtras();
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
            GameObject old = Engine.GetPrefab("FireWorks");
            if (old != null) return old.transform;
            var go = New("FireWorks");
            Add<ParticleSystem>(go);
            Add<AudioSource>(go);
            Engine.RegisterPrefab(go.name, Engine.MakePrefab(go));
            return go.transform;
        }

        // The egg GameManagerGlobal drops at random "EggsProto" places (a plain egg: no special name).
        static GameObject EggPrefab()
        {
            GameObject old = Engine.GetPrefab("Egg");
            if (old != null) return old;
            var go = Egg("Egg", Vector3.zero, null);
            Engine.RegisterPrefab(go.name, Engine.MakePrefab(go));
            return go;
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
    }
}
