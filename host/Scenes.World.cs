using UnityEngine;
using UnityStub;

namespace Host
{
    // The saved display settings each scene applies at start (J3) and the world's small behaviours:
    // one call at the end of each scene set-up, once its own objects exist.
    public static partial class Scenes
    {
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
            var go = New("BeachPalm");
            go.tag = "Tree";
            go.transform.position = at;
            var sc = Add<SphereCollider>(go);
            sc.center = new Vector3(0f, 0.5f, 0f);
            sc.radius = 0.5f;
            Add<Rigidbody>(go).isKinematic = true;
            Add<AudioSource>(go);
            Add<PhotonView>(go);
            Add<AiTree>(go).FallSandSound = Clip("FallSand");
            var crown = Trigger("Crown", "Untagged", at + new Vector3(0f, 4f, 0f), go, 1f);
            Add<HitToParent>(crown);
        }
    }
}
