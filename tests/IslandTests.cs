using System.Linq;
using PathologicalGames;
using Steamworks;
using UnityEngine;
using Host;
using Xunit;

namespace Tests
{
    // Island play (issue 11): start, moving, camera, bonuses, abilities, pause, lives, the end, medals, checkpoints.
    public class IslandTests : GameTest
    {
        // A returning player as the Steam stand-in keeps them (experience sets the level: 1000 = 1, 6000 = 3,
        // 15000 = 5), then a fresh start of the game.
        void Player(int experience, int gold, params string[] achievements)
        {
            SteamUserStats.SetStat("experience", experience);
            SteamUserStats.SetStat("gold", gold);
            foreach (string a in achievements) SteamUserStats.SetAchievement(a);
            SteamUserStats.StoreStats();
            Restart();
        }

        static GameObject Ostrich { get { return GameObject.Find("Ostrich1"); } }
        static string Text(string label) { return Find<UILabel>(label).text; }
        static bool Active(string name) { return Commands.Obj(name).activeInHierarchy; }
        /// <summary>
        /// Returns the first clip of this fixed list that is playing, so the list order decides
        /// ties. First throws if none of them plays.
        /// </summary>
        static string Playing { get { return new[] { "idle", "walk", "trott", "run", "jumpPose", "dance" }.First(c => Ostrich.animation.IsPlaying(c)); } }

        [Fact]
        public void J31_IslandStartPlacesTheOstrichAndShowsLivesClockAndTotals()
        {
            Player(1000, 0);
            Run("load level1", "wait 1.5");

            // With experience 1000 the ostrich starts at SpawnPoint00 under OstrichModel, with
            // three lives shown, 00:01 on the clock after 1.5 s, 0 of 4 eggs and 2 food in total.
            Assert.Equal(Commands.Obj("SpawnPoint00").transform.position, Ostrich.transform.position);
            Assert.Equal("OstrichModel", Ostrich.transform.parent.name);
            Assert.True(Active("LifeBar/Life3"));
            Assert.Equal("00:01", Text("LabelTime"));
            Assert.Equal("0/4", Text("EggsFoundLabel"));
            Assert.Equal(2, Find<GameManagerGlobal>("OstrichModel").foodTotal);
            Assert.Equal("00000", Text("LabelScore"));
        }

        [Fact]
        public void J32_KeysWalkRunJumpAndDance()
        {
            // One second of W walks 1 to 2.5 units along z with the walk clip and a Step sound. A
            // further second with LeftShift held runs over 4 more units.
            Run("load level1", "frames 5", "hold W", "wait 1");
            float walked = Ostrich.transform.position.z;
            Assert.InRange(walked, 1f, 2.5f);
            Assert.Equal("walk", Playing);
            Assert.Equal("Step", Find<AudioSource>("rToe").lastOneShot.name);

            Run("hold LeftShift", "wait 1");
            Assert.True(Ostrich.transform.position.z - walked > 4f);
            Assert.Equal("run", Playing);

            Run("release LeftShift", "release W", "wait 1", "key Space", "frames 5");
            // Five frames into the jump the ostrich is above 0.2 in jumpPose, and a second later
            // it is back at y 0.
            Assert.True(Ostrich.transform.position.y > 0.2f);
            Assert.Equal("jumpPose", Playing);
            Run("wait 1");
            Assert.Equal(0f, Ostrich.transform.position.y);

            Run("key LeftAlt", "frames 5");
            Assert.Equal("dance", Playing);
        }

        [Fact]
        public void J33_CameraFollowsAndOrbitsWithTheMouse()
        {
            Run("load level1", "frames 5", "hold W", "wait 2", "release W", "wait 1");
            Transform cam = Camera.main.transform;
            Vector3 target = Ostrich.transform.position;
            Assert.InRange(Vector3.Distance(cam.position, target), 4.5f, 6f);
            Assert.True(cam.position.z < target.z);

            // Mouse X at 10 for ten frames swings the camera more than 3 units to the left of the
            // target while keeping its 4.5–6 distance.
            Run("axis Mouse X 10", "frames 10", "axis Mouse X 0", "frames 1");
            Assert.True(cam.position.x < target.x - 3f);
            Assert.InRange(Vector3.Distance(cam.position, Ostrich.transform.position), 4.5f, 6f);
        }

        [Fact]
        public void J47_ProgressBonusesDoublePointsThenLifeThenTriplePoints()
        {
            // The skeleton takes a life first (2 left), so the later life bonus shows as a rise
            // back to 3.
            Run("load level1", "frames 5", "touch Ostrich1 Skeleton", "wait 3.5");
            Assert.Equal(2, SteamManager.LivesCurrent);

            // Two eggs 2 s apart turn on Double Points, and a third egg then brings the score to
            // 01000.
            Run("touch Ostrich1 Egg01", "wait 2", "touch Ostrich1 Egg02", "frames 2");
            Assert.True(Active("BonusTime"));
            Assert.Equal("Double Points!", Text("BonusLabel"));
            Assert.Equal("Double Points!", Text("LabelPercentDesc"));
            Run("touch Ostrich1 Egg03", "wait 4");
            Assert.Equal("01000", Text("LabelScore"));

            // After 7 more seconds the bonus ends. The next egg adds a life, then Triple Points
            // shows and LifeBar reads 300.
            Run("wait 7");
            Assert.False(Active("BonusTime"));
            Run("touch Ostrich1 Egg(Clone)", "frames 2");
            Assert.Equal(3, SteamManager.LivesCurrent);
            Run("frames 2");
            Assert.Equal("Triple Points!", Text("BonusLabel"));
            Run("wait 1");
            Assert.Equal(300, Find<UIRepeatProgressBar>("LifeBar").valueCurrent);
        }

        [Fact]
        public void J48_AbilityKeysRefuseLockedOnesAndApplyAnUnlockedOne()
        {
            // Experience 15000 with SHARP_VISION and JUMPER: ability 1 starts active and perk 2's
            // box is disabled.
            Player(15000, 0, "SHARP_VISION", "JUMPER");
            Run("load level1", "frames 5");
            var gm = Find<GameManagerGlobal>("OstrichModel");
            Assert.Equal(1, gm.ActivePerk);
            Assert.False(Find<UIButton>("CheckboxPerk2").isEnabled);

            // Keys 2 and 4 change nothing, while key 3 activates Jumper, sets jumpHeight to 1.5
            // and saves 3 as perkActive.
            Run("key Alpha2", "key Alpha4", "frames 2");
            Assert.Equal(1, gm.ActivePerk);

            Run("key Alpha3", "frames 2");
            Assert.Equal(3, gm.ActivePerk);
            Assert.True(Find<UICheckbox>("CheckboxPerk3").isChecked);
            Assert.False(Find<UICheckbox>("CheckboxPerk1").isChecked);
            Assert.Contains("[HUD HUDText] Jumper [00FF00]activated[-]", Said);
            Assert.Equal(1.5f, Ostrich.GetComponent<OstrichController>().jumpHeight);
            Assert.Equal(3, PlayerPrefs.GetInt("perkActive"));
        }

        [Fact]
        public void J52_EscapePausesAndResumesContinueResumesGiveUpEnds()
        {
            // While paused with W held, one second of waiting moves nothing and timeScale is 0.
            // Escape again resumes play, and the W still held walks on.
            Run("load level1", "frames 5", "key Escape", "frames 1", "hold W", "wait 1");
            Assert.True(Active("MenuObjects"));
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(Vector3.zero, Ostrich.transform.position);

            Run("key Escape", "wait 1");
            Assert.False(Active("MenuObjects"));
            Assert.True(Ostrich.transform.position.z > 1f);

            // ButtonContinue resumes just as Escape does, restoring timeScale 1. ButtonGiveUp then
            // ends the game on the end screen.
            Run("release W", "key Escape", "click ButtonContinue", "frames 1");
            Assert.False(Active("MenuObjects"));
            Assert.Equal(1f, Time.timeScale);

            Run("key Escape", "click ButtonGiveUp", "frames 2");
            Assert.True(Active("MenuEndScreen"));
            Assert.True(GameManagerGlobal.IsGameOver);
            Assert.False(Active("MenuObjects"));
        }

        [Fact]
        public void J46_LostLivesRespawnThenBuyLivesAtDoublingPricesThenGameOver()
        {
            // Worked prices with 7 gold: the first life costs 1 (7 to 6) and the price doubles to
            // 2, then the next costs 2 (6 to 4) and the price doubles to 4.
            Player(0, 7);
            // Walking right with D first moves the ostrich off the spawn point, so the respawn
            // back at zero can be seen.
            Run("load level1", "frames 5", "hold D", "wait 1", "release D", "touch Ostrich1 Skeleton", "frames 2");
            Assert.True(Active("LostLifePanel"));
            Run("wait 3.5");
            Assert.Equal(Vector3.zero, Ostrich.transform.position);
            Assert.Equal(2, SteamManager.LivesCurrent);
            Assert.True(Active("LifeBar/Life2"));
            Assert.False(Active("LifeBar/Life3"));

            // Three more deaths use up the lives and open the buy menu. Buying then leaves 0
            // current lives.
            for (int i = 0; i < 3; i++) Run("touch Ostrich1 Skeleton", "wait 3.5");
            Assert.True(Active("MenuBuyLife"));
            Run("click ButtonBuyLife", "frames 2");
            Assert.False(Active("MenuBuyLife"));
            Assert.Equal(0, SteamManager.LivesCurrent);
            Assert.Equal(2, GameManagerGlobal.LifePrice);
            Assert.Equal(6, Object.FindObjectOfType<SteamManager>().Gold);

            Run("touch Ostrich1 Skeleton", "wait 3.5", "click ButtonBuyLife", "frames 2");
            Assert.Equal(4, GameManagerGlobal.LifePrice);
            Assert.Equal(4, Object.FindObjectOfType<SteamManager>().Gold);

            // Declining the purchase ends the game with the end screen and the lose label.
            Run("touch Ostrich1 Skeleton", "wait 3.5", "click ButtonNoLife", "frames 2");
            Assert.False(Active("MenuBuyLife"));
            Assert.True(Active("MenuEndScreen"));
            Assert.True(Active("LooseLabel"));
        }

        [Fact]
        public void J54_FinishTalliesSavesFireworksAndReturnsToTheMap()
        {
            Run("load level1", "frames 5", "touch Ostrich1 Egg01", "wait 1", "touch Ostrich1 Finish", "wait 8");
            Transform fx = PoolManager.Pools["FX"].transform;
            // The FX child count is taken at 8 s, and 5 s later at least two more fireworks must
            // be there.
            int shown = fx.childCount;
            Run("wait 5");
            Assert.True(fx.childCount >= shown + 2);
            Assert.True(Active("WinLabel"));
            // Of the 875 total, the drawn lines itemise time 250, lives 300, eggs 75 and food 0,
            // which add up to 625.
            Assert.Equal(875, GameManagerGlobal.completeScore);
            var drawn = UnityStub.Engine.GuiLines;
            Assert.Contains("00875", drawn);
            Assert.Contains("Time 04:58: 0250", drawn);
            Assert.Contains("Lives: 0300", drawn);
            Assert.Contains("Eggs 25%: 0075", drawn);
            Assert.Contains("Food 0%: 0000", drawn);
            Assert.Contains("[New Best Score!]", drawn);

            string saved = SteamStandIn.Describe();
            Assert.Contains("score_1=875", saved);
            Assert.Contains("experience=875", saved);
            Assert.Contains("ISLAND_COMPLETED", saved);
            Assert.True(Object.FindObjectOfType<SteamManager>().IsIslandUnlocked(2));

            Run("click ButtonEndGame", "wait 4");
            Assert.Equal("map", Application.loadedLevelName);
        }

        [Fact]
        public void J49_MedalPopUpsQueueOneAfterAnother()
        {
            // Three eggs a second apart earn two medals. The second shows only after the first
            // closes: it is gone after 6.3 s and the next is up one second later.
            Run("load level1", "frames 5", "touch Ostrich1 Egg01", "wait 1", "touch Ostrich1 Egg02", "wait 1", "touch Ostrich1 Egg03", "frames 2");
            Assert.True(Active("MenuMedal"));
            Assert.Equal("License to Egg", Text("MedalName"));
            Assert.Equal("You collected two eggs in the blink of an eye.\n+1 Gold Egg.", Text("MedalText"));

            Run("wait 6.3");
            Assert.False(Active("MenuMedal"));
            Run("wait 1");
            Assert.True(Active("MenuMedal"));
            Assert.Equal("Triple Egg Chain!", Text("MedalName"));
        }

        [Fact]
        public void J44_TouchedSpawnPointBecomesTheRespawnPoint()
        {
            // Touching SpawnPoint01 deactivates SpawnPoint00, and the next death respawns the
            // ostrich at SpawnPoint01.
            Run("load level1", "frames 5", "touch Ostrich1 SpawnPoint01", "frames 1");
            Assert.False(Commands.Obj("SpawnPoint00").activeSelf);

            Run("touch Ostrich1 Skeleton", "wait 3.5");
            Assert.Equal(Commands.Obj("SpawnPoint01").transform.position, Ostrich.transform.position);
        }
    }
}
