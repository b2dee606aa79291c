using PathologicalGames;
using UnityEngine;
using UnityStub;
using Ach = SteamManager.Achievement;

namespace Host
{
    // What the ostrich collects, dodges and reads on the islands (issue 12). Every island: small pickups,
    // seashells, dirt, an air source, bonus spheres from the "FX" pool, a sign and a one-shot hint, and
    // (islands 1..12) its collectibles. From island 2 on: a green and a purple egg. Island 2: the treasure
    // map rolls and the magic chest; 3: the giant egg and the Great Ostrich statue; 4: glowing eggs and
    // three broken portals; 5: a golden companion egg; 6: a third sand spot with food (GOURMET); 9: a lagoon
    // deeper than the ostrich is tall.
    public static partial class Scenes
    {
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
                for (int i = 0; i < PortalPlaces.Length; i++)
                {
                    Egg("EggYellow" + (i + 1).ToString("00"), PortalPlaces[i] + new Vector3(0, 0, 4), eggs);
                    Add<Teleport>(Trigger("Teleport" + (i + 1).ToString("00"), "Untagged", PortalPlaces[i], null, 1.5f));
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
    }
}
