/*
 * Xunit tests that play islands by feeding scripted Run commands (load a level, touch or leave or
 * stay between two objects, press or hold keys, wait frames or seconds). They then check UILabel
 * text, the lines collected in Said, Steam stats and achievements, and which objects are active.
 * Player writes stats and achievements and then calls Restart, so a test can start as a returning
 * player. J38, J43 and J55 call Restart or touch an egg again partway through, to check that
 * progress carries into the next visit. Lookups go through the static helpers and Commands.Obj
 * rather than cached fields.
 */
using System;
using System.Linq;
using Host;
using PathologicalGames;
using Steamworks;
using UnityEngine;
using Xunit;
using Ach = SteamManager.Achievement;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Tests
{
    // Island play (issue 12): collecting, hazards, hints and companions.
    public class CollectTests : GameTest
    {
        /// <summary>
        /// These helpers look their object up again on every call, so after Restart they find
        /// whatever object holds the name at that moment.
        /// </summary>
        static GameObject Ostrich { get { return GameObject.Find("Ostrich1"); } }
        static SteamManager Steam { get { return Object.FindObjectOfType<SteamManager>(); } }
        static string Text(string label) { return Find<UILabel>(label).text; }
        static bool Active(string name) { return Commands.Obj(name).activeInHierarchy; }
        /// <summary>
        /// Counts particle systems with exactly this name anywhere under the ostrich; J45 expects 2
        /// RoadDirt while dirty and 1 OxygenBubble while the bubble lasts.
        /// </summary>
        static int Worn(string effect) { return Ostrich.GetComponentsInChildren<ParticleSystem>().Count(p => p.name == effect); }

        // A returning player (experience 1000 = level 1) with these achievements, then a fresh start.
        void Player(params Ach[] owned)
        {
            // Stats and achievements are stored before Restart is called, so they are already
            // saved when the run under test begins.
            SteamUserStats.SetStat("experience", 1000);
            foreach (Ach a in owned) SteamUserStats.SetAchievement(a.ToString());
            SteamUserStats.StoreStats();
            Restart();
        }

        [Fact]
        public void J36_EggsScoreChainAndCountTheGreenOneAddsThePurpleOneDoubles()
        {
            Player(Ach.EGG_MASTER);
            Run("load level2", "frames 5");
            Assert.Equal("0/6", Text("EggsFoundLabel"));

            // Plain, green and purple eggs are taken ten frames apart, then 3.5 seconds pass
            // before the score is read.
            Run("touch Ostrich1 Egg01", "frames 10", "touch Ostrich1 EggGreen01", "frames 10", "touch Ostrich1 EggPurple01", "wait 3.5");
            Assert.Equal("3/6", Text("EggsFoundLabel"));
            string[] shown = { "250", "150", "400", "450", "1250" };
            // Substring(19) drops the 18-character "[HUD HUDTextScore]" tag and the space after
            // it. The five pops add up to 250 + 150 + 400 + 450 + 1250 = 2500, which LabelScore
            // shows padded to five digits.
            Assert.Equal(shown, Said.Where(s => s.StartsWith("[HUD HUDTextScore]")).Select(s => s.Substring(19)));
            Assert.Equal("02500", Text("LabelScore"));
            Assert.True(Steam.IsAchieved(Ach.LICENSE_TO_EGG) && Steam.IsAchieved(Ach.EGG_CHAIN) && Steam.IsAchieved(Ach.RARE_EGG));
            // Touching an egg that was already collected leaves the count at 3/6.
            Run("touch Ostrich1 Egg01", "frames 10");
            Assert.Equal("3/6", Text("EggsFoundLabel"));
        }

        [Fact]
        public void J37_GlowingEggsFixTheBrokenPortalsTheThirdRestoresTheNetwork()
        {
            Run("load level4", "frames 5", "touch Teleport01 Ostrich1", "touch Ostrich1 EggYellow01", "frames 1");
            // Carrying the glowing egg, the portal still reports NotWorking and the egg is
            // parented under ItemFrame.
            Assert.True(Find<Teleport>("Teleport01").NotWorking);
            Assert.True(Active("ItemFrame"));
            Assert.Equal("ItemFrame", Commands.Obj("EggYellow01").transform.parent.name);

            // The second touch of the portal uses up the egg and repairs it; only a third touch
            // moves the ostrich to (30, 0, 32).
            Run("touch Teleport01 Ostrich1", "frames 1");
            Assert.False(Find<Teleport>("Teleport01").NotWorking);
            Assert.False(Active("ItemFrame"));
            Run("touch Teleport01 Ostrich1", "frames 1");
            Assert.Equal(new Vector3(30, 0, 32), Ostrich.transform.position);

            // Three eggs brought to three portals bring the network bonus and its achievement.
            Run("touch Ostrich1 EggYellow02", "touch Teleport02 Ostrich1", "touch Ostrich1 EggYellow03", "touch Teleport03 Ostrich1", "frames 1");
            Assert.Contains("[HUD HUDText] Bonus! \"[00FF00]Network Restored![-]\"", Said);
            Assert.True(Steam.IsAchieved(Ach.NETWORK));
        }

        [Fact]
        public void J38_GiantEggLaidInTheStatuesNestStaysThereOnTheNextVisit()
        {
            // A SaveScore call seeds the save, and island 6 is checked to be locked first, so the
            // later IsIslandUnlocked(6) shows that the sacrifice unlocked it.
            Steam.SaveScore(5, 800, true, 0, 50, 0, 60f);
            Assert.False(Steam.IsIslandUnlocked(6));
            Run("load level3", "frames 5", "touch Ostrich1 EggGiant", "touch StatueNest Ostrich1", "frames 1");
            Assert.Contains("[HUD HUDText] You sacrificed Giant Egg!", Said);
            Assert.False(Active("ItemFrame"));
            Assert.NotNull(GameObject.Find("EggGiantInNest(Clone)"));
            Assert.True(Steam.IsAchieved(Ach.GIANT_EGG) && Steam.IsIslandUnlocked(6));

            // After Restart the nest copy exists again and the giant egg stays inactive, so the
            // sacrifice persists.
            Restart();
            Run("load level3", "frames 5");
            Assert.NotNull(GameObject.Find("EggGiantInNest(Clone)"));
            Assert.False(Active("EggGiant"));
        }

        [Fact]
        public void J39_FruitBugBonusSphereAndPhotoPaper()
        {
            Run("load level1", "frames 5", "touch Ostrich1 Fruit01", "touch Ostrich1 Bug01", "touch Ostrich1 BonusSphere01", "touch Ostrich1 PhotoPaper01", "wait 3.5");
            Assert.Equal("00085", Text("LabelScore"));
            Assert.False(Active("Fruit01") || Active("Bug01") || Active("PhotoPaper01"));
            Transform sphere = Commands.Obj("BonusSphere01").transform;
            Assert.False(sphere.gameObject.activeSelf);
            // The sphere must be neither active nor counted as spawned in the FX pool.
            Assert.False(PoolManager.Pools["FX"].IsSpawned(sphere));

            int film = Steam.m_photo_left;
            // InRange is inclusive, so 1 to 4 cartridges; the label and the message must show the
            // same number.
            Assert.InRange(film, 1, 4);
            Assert.Equal(film.ToString(), Text("LabelPicturesCount"));
            Assert.Contains("[HUD HUDText] You found [00FF00]Photo Cartridge[-] x" + film, Said);
        }

        [Fact]
        public void J40_MapRollsRevealTheChestItsMagicRollOpensTreasureIsland()
        {
            Run("load level2", "wait 2", "touch Ostrich1 Roll01", "touch Ostrich1 Roll02", "frames 1");
            // Two of the three rolls: the hint asks for one more and the chest stays hidden.
            Assert.Contains("[HUD HUDText] You found a [00FF00]piece of Treasure Map[-] | Collect 1 more to reveal a treasure!", Said);
            Assert.False(Active("MagicChest"));

            Run("touch Ostrich1 Roll03", "frames 1");
            Assert.True(Active("MagicChest"));
            // Key E opens the revealed chest; a second later the chest is gone and the MagicRoll
            // is out.
            Run("key E", "wait 1");
            Assert.False(Active("MagicChest"));
            Assert.True(Active("MagicRoll"));

            Run("touch Ostrich1 MagicRoll", "frames 1");
            Assert.True(Steam.IsAchieved(Ach.TREASURE_ISLAND));
            Assert.Contains("[HUD HUDText] Bonus! \"No Time for Eggs\"", Said);
            Assert.True(Steam.IsIslandUnlocked(3));
        }

        [Fact]
        public void J41_FishButterflyAndSeashellsWithTheirIslandMedals()
        {
            Run("load level2", "frames 5", "touch Ostrich1 Fish01", "touch Ostrich1 Fish02", "touch Ostrich1 Butterfly01", "touch Ostrich1 Seashell01");
            // Two fish are not yet enough for FISHER, while a single butterfly already gives
            // ENTOMOLOGIST.
            Assert.False(Steam.IsAchieved(Ach.FISHER));
            Assert.True(Steam.IsAchieved(Ach.ENTOMOLOGIST));
            Assert.Contains("[HUD HUDText] You found Seashell! [[00FF00]1[-] of [00FF00]2[-]]", Said);

            // The third fish gives FISHER; the second seashell adds the 250 points that are part
            // of the 00900 total.
            Run("touch Ostrich1 Fish03", "touch Ostrich1 Seashell02", "wait 3.5");
            Assert.True(Steam.IsAchieved(Ach.FISHER));
            Assert.Contains("[HUD HUDText] You found [00FF00]ALL[-] Seashells! +250 points.", Said);
            Assert.Equal("00900", Text("LabelScore"));

            // A fish on level6 earns a separate medal.
            Run("load level6", "frames 5", "touch Ostrich1 Fish01");
            Assert.True(Steam.IsAchieved(Ach.MUDFISH));
        }

        // The hat of the season (Santa's in December to mid-January, the pumpkin head from October 10 to
        // November 10), if any, comes with the first meal; the camera then with 8 meals in 10 (the seed
        // picks one of those 8), telling the bound photo key. Junk turns up now and then with the head down.
        [Fact]
        public void J42_HeadInTheSandFindsJunkTheSeasonsHatTheCameraAndFood()
        {
            DateTime now = DateTime.Now;
            // && binds tighter than ||. So January 15 gives SANTA_HAT and January 16 gives none,
            // while October 10 and November 10 give PUMPKIN_HEAD and November 11 gives none.
            Ach? hat = now.Month == 12 || now.Month == 1 && now.Day < 16 ? Ach.SANTA_HAT
                : now.Month == 10 && now.Day > 9 || now.Month == 11 && now.Day < 11 ? Ach.PUMPKIN_HEAD : (Ach?)null;
            // P is bound before Restart so that the camera message can name it as [P].
            PlayerPrefs.SetInt("PhotoICK", (int)KeyCode.P);
            PlayerPrefs.Save();
            Restart();
            Run("load level6", "frames 5");
            Random.seed = 1;
            // Up to 60 rounds of two Q presses, stopping at the first "You found a" line; by then
            // a score pop of 5 must have been logged.
            for (int i = 0; i < 60 && !Said.Any(s => s.StartsWith("[HUD HUDText] You found a")); i++)
                Run("key Q", "frames 1", "key Q", "wait 0.5");
            Assert.Contains("[HUD HUDTextScore] 5", Said);

            foreach (string food in new[] { "Food01", "Food02", "Food03" })
            {
                // Reseeding before each meal gives every meal the same random draw on every run.
                Random.seed = 1;
                Run("stay Ostrich1 " + food, "frames 1");
            }
            Ach[] hats = { Ach.SANTA_HAT, Ach.PUMPKIN_HEAD };
            // Outside both windows both sides are empty; inside one, exactly that hat must be
            // achieved and the other must not.
            Assert.Equal(hats.Where(h => h == hat), hats.Where(Steam.IsAchieved));
            Assert.True(Steam.IsAchieved(Ach.CAMERA));
            Assert.Contains("[HUD HUDText] You found [00FF00]Photo Camera[-]! | Press [P] to shoot.", Said);
            Assert.Equal("25", Text("LabelPicturesCount"));
            Assert.Contains(Said, s => s.StartsWith("[HUD HUDText] You found ") && s.EndsWith("! [00FF00]ALL[-] the food collected!"));
            Assert.True(Steam.IsAchieved(Ach.GOURMET));
            Assert.True(Object.FindObjectsOfType<GameObject>().Count(g => g.name == "Bug(Clone)") >= 3);
        }

        [Fact]
        public void J43_CollectibleGivesPointsAndMedalAndIsAnEggOnTheNextVisit()
        {
            // No achievements are owned, so OSRIK has to come from this statuette.
            Player();
            Run("load level1", "frames 5", "touch StatuetteOSRIK Ostrich1", "frames 1");
            Assert.Contains("[HUD HUDTextScore] 250", Said);
            Assert.Contains("[HUD HUDText] \"Osrik the fast, uncle of Ostrich\"", Said);
            Assert.True(Steam.IsAchieved(Ach.OSRIK));
            Assert.Equal("Statuette of Osrik", Text("MedalName"));
            Assert.False(Active("StatuetteOSRIK"));

            Restart();
            Run("load level1", "frames 5");
            Assert.False(Active("StatuetteOSRIK"));
            Assert.Equal("0/5", Text("EggsFoundLabel"));
            // On the next visit the statuette is gone, the count reads 0/5, and one child of Eggs
            // sits at the statuette's position.
            Assert.Contains(GameObject.Find("Eggs").transform.Cast<Transform>(), t => t.position == Commands.Obj("StatuetteOSRIK").transform.position);
        }

        [Fact]
        public void J45_DirtSlowsAndShamesAirBubbleKeepsTheOstrichAliveUntilItRunsOut()
        {
            Run("load level9", "frames 5", "touch Ostrich1 Dirt01", "frames 1");
            var oc = Ostrich.GetComponent<OstrichController>();
            // Dirt sets speedRestricted and puts two RoadDirt effects on the ostrich; both are
            // cleared 10.1 seconds after leaving.
            Assert.True(oc.speedRestricted);
            Assert.Equal(2, Worn("RoadDirt"));
            Run("leave Ostrich1 Dirt01", "wait 10.1");
            Assert.False(oc.speedRestricted);
            Assert.Equal(0, Worn("RoadDirt"));
            // Four more rounds make five dirt touches in all, after which DIRTY is achieved.
            for (int i = 1; i < 5; i++) Run("touch Ostrich1 Dirt01", "leave Ostrich1 Dirt01", "wait 10.1");
            Assert.True(Steam.IsAchieved(Ach.DIRTY));

            // After the bubble, W and Z are held for 1.5 seconds. Three seconds later one bubble
            // effect is worn and lives are still 3; after 23 more seconds the effect is gone and
            // one life is lost.
            Run("touch Ostrich1 AirBubbles01", "hold W", "hold Z", "wait 1.5", "release W", "release Z", "wait 3");
            Assert.Equal(1, Worn("OxygenBubble"));
            Assert.Equal(3, SteamManager.LivesCurrent);
            Run("wait 23");
            Assert.Equal(0, Worn("OxygenBubble"));
            Assert.Equal(2, SteamManager.LivesCurrent);
        }

        [Fact]
        public void J51_SignShowsItsTextWithTheBoundKeyWhileInsideAndHintsShowOnce()
        {
            // H is bound before Restart so that the sign's text names it.
            PlayerPrefs.SetInt("HideICK", (int)KeyCode.H);
            PlayerPrefs.Save();
            Restart();
            Run("load level1", "frames 5", "touch Sign01 Ostrich1", "frames 1");
            var corner = Find<UILabel>("LabelCornerMessage");
            Assert.True(corner.enabled);
            Assert.Contains("Press [00FF00]H[-] to check what is hiding there.", corner.text);
            Run("leave Sign01 Ostrich1", "frames 1");
            Assert.False(corner.enabled);

            Run("touch Hint01 Ostrich1", "frames 1", "touch Hint01 Ostrich1", "frames 1");
            // Two touches of the same hint must log its line once; Assert.Single with a value
            // fails on zero matches or on two.
            Assert.Single(Said, "[HUD HUDText] Eggs hide everywhere: look behind the palms!");
        }

        [Fact]
        public void J55_CompanionHatchesEatsGrowsAndLeavesAfterFiveKicks()
        {
            Run("load level5", "wait 2", "touch Ostrich1 EggYellowComp", "frames 1");
            // Single fails unless exactly one AiChicken is a companion; it must be owned by the
            // ostrich, with m_comp[0] at 0 before eating and 1 after.
            var chick = Object.FindObjectsOfType<AiChicken>().Single(c => c.isCompanion);
            Assert.Equal(Ostrich.transform, chick.owner);
            Assert.Equal(0, Steam.m_comp[0]);
            float size = chick.transform.localScale.x;

            Run("touch " + chick.name + " Fruit01", "frames 1");
            Assert.Equal(1, Steam.m_comp[0]);
            Assert.True(chick.transform.localScale.x > size);
            Assert.Contains("[HUD HUDText] Your companion is growing", Said);

            // Five kicks 1.6 seconds apart bring the last warning; 1.5 seconds later, with no
            // further key press, m_comp[0] is -1 and the bird is inactive.
            for (int i = 0; i < 5; i++) Run("key E", "wait 1.6");
            Assert.Contains("[HUD HUDText] Kick your companion once more to dismiss it.", Said);
            Run("wait 1.5");
            Assert.Contains("[HUD HUDText] Companion dismissed", Said);
            Assert.Equal(-1, Steam.m_comp[0]);
            Assert.False(chick.gameObject.activeSelf);

            // Another golden egg: the pool brings the same bird back as the new companion, and it stays.
            Commands.Obj("EggYellowComp").SetActive(true);
            Run("touch Ostrich1 EggYellowComp", "wait 2");
            Assert.True(chick.gameObject.activeSelf && chick.isCompanion);
            Assert.Equal(0, Steam.m_comp[0]);
        }
    }
}
