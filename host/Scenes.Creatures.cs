using UnityEngine;
using UnityStub;

namespace Host
{
    // What the islands hold for kicking, the creatures and the mini-games (issue 13): breakables with
    // LifeManager, palms, a pumpkin and a goal on every island; the counting palms on island 1, fish and
    // a shark on island 2, the palm grove on island 6, the chickens of island 10, the chicken and lobster
    // nests of island 13, and the grand finale (clouds, labyrinths, credits) on island 11.
    public static partial class Scenes
    {
        // Things to kick, in a row south of the start, 3 apart (a kick's blast reaches 2): name, tag, life.
        static readonly object[,] Breakables =
        {
            { "Amphora", "Amphora", 10 }, { "Chest", "Chest", 100 }, { "Fence", "Fence", 15 },
            { "SignBoard", "Sign", 10 }, { "Idol", "Idol", 1 },
        };
        const float YardZ = -10f;

        static void Creatures(int id)
        {
            OstrichParts();
            var yard = New("KickYard");
            for (int i = 0; i < Breakables.GetLength(0); i++)
                Breakable((string)Breakables[i, 0], (string)Breakables[i, 1], (int)Breakables[i, 2], new Vector3(-12 + 3 * i, 0, YardZ), yard);
            Tag(New("Bush", yard), "Exploder").transform.position = new Vector3(-12.5f, 0, YardZ);
            Trigger("HangingEgg", "Some", new Vector3(0, 1.6f, YardZ - 4), yard, 0.2f);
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

        // What kicking and stomping need of both ostrich prefabs: a kick clip that lasts past the hit (0.8 s
        // into it at speed 1.5), and the toes (a stomp) and head (HeadCollider picks "Some"-tagged things) as
        // small triggers, on the Ignore Raycast layer so that the camera does not bump into them.
        static void OstrichParts()
        {
            foreach (string name in new[] { "Ostrich", "OstrichSlim" })
            {
                GameObject prefab = Engine.GetPrefab(name);
                prefab.animation.GetClip("kick").length = 1.5f;
                foreach (Transform t in prefab.GetComponentsInChildren<Transform>(true))
                {
                    if ((t.name != "rToe" && t.name != "lToe" && t.name != "head") || t.collider != null) continue;
                    t.gameObject.layer = IgnoreRaycastLayer;
                    var sc = t.gameObject.AddComponent<SphereCollider>();
                    sc.isTrigger = true;
                    sc.radius = 0.1f;
                    if (t.name == "head") t.gameObject.AddComponent<HeadCollider>();
                }
            }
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
            GameObject old = Engine.GetPrefab("Chicken");
            if (old != null) return old;
            var go = Chicken("Chicken");
            Engine.RegisterPrefab(go.name, Engine.MakePrefab(go));
            return go;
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
            GameObject old = Engine.GetPrefab("Lobster");
            if (old != null) return old;
            var go = Lobster("Lobster");
            Engine.RegisterPrefab(go.name, Engine.MakePrefab(go));
            return go;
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
            GameObject old = Engine.GetPrefab("ChickenRing");
            if (old != null) return old;
            var go = Trigger("ChickenRing", "Untagged", Vector3.zero, null, 0.3f);
            New("Lights", go);
            var c = Add<Collectible>(go);
            c.achievement = SteamManager.Achievement.CHICK_ISLAND;
            c.ReplaceWith = EggPrefab();
            Engine.RegisterPrefab(go.name, Engine.MakePrefab(go));
            return go;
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
    }
}
