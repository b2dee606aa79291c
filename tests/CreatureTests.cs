using System.Linq;
using Host;
using PathologicalGames;
using Steamworks;
using UnityEngine;
using UnityStub;
using Xunit;

namespace Tests
{
    // Island play (issue 13): kicking and ramming, the creatures, the mini-games and the grand finale.
    public class CreatureTests : GameTest
    {
        /// <summary>
        /// Stats and achievements are stored before Restart so that the booted game starts with
        /// them. Later key presses such as Alpha2 or Alpha4 then pick the abilities they unlock.
        /// </summary>
        void Player(int experience, params string[] achievements)
        {
            SteamUserStats.SetStat("experience", experience);
            foreach (string a in achievements) SteamUserStats.SetAchievement(a);
            SteamUserStats.StoreStats();
            Restart();
        }

        static GameObject Ostrich { get { return GameObject.Find("Ostrich1"); } }
        static GameManagerGlobal Model { get { return Find<GameManagerGlobal>("OstrichModel"); } }
        static bool Achieved(string name) { return SteamStandIn.Describe().Contains(name); }
        /// <summary>
        /// Filters every object Engine.AllObjects returns by name prefix. The maze test takes the
        /// Last() of this list to be the newest tile.
        /// </summary>
        static GameObject[] Tiles(string name) { return Engine.AllObjects().Where(g => g.name.StartsWith(name)).ToArray(); }
        static GameObject Spawned(string prefab)
        {
            // Returns the first active object under the FX pool whose name starts with the prefix.
            // First throws when there is none, so a missing spawn fails the test at this point.
            return PoolManager.Pools["FX"].GetComponentsInChildren<Transform>().Select(t => t.gameObject).First(g => g.name.StartsWith(prefab) && g.activeSelf);
        }

        // The nest's chickens but the rare golden ones (about one in a hundred), which score their own way.
        static System.Collections.Generic.IEnumerable<GameObject> Chickens()
        {
            // The colour comparison is exact: any chicken whose body material is (0.8, 0.8, 0.3)
            // is skipped.
            return PoolManager.Pools["FX"].GetComponentsInChildren<AiChicken>().Select(c => c.gameObject)
                .Where(g => g.GetComponentInChildren<SkinnedMeshRenderer>().material.color != new Color(0.8f, 0.8f, 0.3f));
        }

        // Kicks, and keeps standing the ostrich (facing +z, as it starts) one step before the target, frame by frame,
        // while the hit lands, 0.8 s after the key (creatures walk). A kick comes 1.5 s after the last one at the
        // soonest, and not in the game's first 1.5 s (hence the tests' "wait 2" before kicking).
        void Kick(string target)
        {
            Run("key E", "wait 0.7");
            for (int i = 0; i < 10; i++)
            {
                // The target's position is read anew every frame because it may move. The ostrich
                // keeps its own height and stands 1 unit short of the target on z.
                Vector3 at = Commands.Obj(target).transform.position;
                Ostrich.transform.position = new Vector3(at.x, Ostrich.transform.position.y, at.z - 1f);
                Run("frames 1");
            }
            // The final 0.7 s lets the hit's effects land before the caller asserts.
            Run("wait 0.7");
        }

        [Fact]
        public void J34_KickBreaksThingsForPointsAndFellsAPalm()
        {
            Run("load level1", "wait 2");
            Kick("Amphora");
            // The amphora breaks: it is disabled, its fruit appears, an Exploder line is logged
            // and 10 points are scored.
            Assert.False(Commands.Obj("Amphora").activeSelf);
            Assert.True(Commands.Obj("AmphoraFruit").activeInHierarchy);
            Assert.Contains("Exploder: Bush exploded", Said);
            Assert.Contains("[HUD HUDTextScore] 10", Said);

            Kick("Palm");
            var palm = Find<AiTree>("Palm");
            // The felled palm turns non-kinematic and falls along +z, the way the ostrich faces.
            // It also loses its tag and plays Crack.
            Assert.False(palm.rigidbody.isKinematic);
            Assert.True(palm.rigidbody.velocity.z > 0f);
            Assert.Equal("Untagged", palm.tag);
            Assert.Equal("Crack", palm.audio.lastOneShot.name);
            // The total of 35 includes the amphora's 10.
            Assert.Equal(35, Model.score);
        }

        [Fact]
        public void J34_HeavyHitterAndBrawlerRaiseTheDamage()
        {
            // Experience 91000 with both achievements, plus Alpha4 choosing the ability, makes one
            // kick leave the chest at 50 life and score 50.
            Player(91000, "HEAVY_HITTER", "BRAWLER");
            Run("load level1", "wait 2", "key Alpha4");
            Kick("Chest");
            Assert.Equal(50, Find<LifeManager>("Chest").Life);
            Assert.Contains("[HUD HUDTextScore] 50", Said);
        }

        [Fact]
        public void J35_RamAtFullSpeedWithFastWalker()
        {
            Player(6000, "FAST_WALKER");
            Run("load level1", "wait 2", "key Alpha2");
            // From (-12, 0, -22), running forward for 2.5 s with LeftShift held must reach the
            // amphora and break it.
            Ostrich.transform.position = new Vector3(-12, 0, -22);
            Run("wait 1", "hold LeftShift", "hold W", "wait 2.5", "release W", "release LeftShift");
            Assert.False(Commands.Obj("Amphora").activeSelf);
            Assert.Contains("[HUD HUDTextScore] 10", Said);
        }

        [Fact]
        public void J56_PalmsKickedInTheirOrderSolveTheCountingPuzzle()
        {
            Run("load level1", "wait 2");
            // Kicks CountPalm1, CountPalm2 and CountPalm3, in that order.
            for (int i = 1; i <= 3; i++) Kick("CountPalm" + i);
            Assert.True(Achieved("COUNT_TREE"));
            Assert.Contains("[HUD HUDText] Bonus! \"Count on tree\"", Said);
        }

        [Fact]
        public void J56_APalmKickedOutOfOrderLosesTheCountingPuzzle()
        {
            Run("load level1", "wait 2");
            // Kicking CountPalm2 first breaks the order, so the bonus is lost and progressLost
            // rises above 0.
            Kick("CountPalm2");
            Assert.Contains("[HUD HUDBars] Bonus Lost", Said);
            Assert.True(GameManagerGlobal.progressLost > 0f);
        }
    
        [Fact]
        public void J56_FiftyPalmsDownOnIslandSix()
        {
            Run("load level6", "wait 2");
            // ToString("00") pads the names, GrovePalm01 to GrovePalm49. After 49 kicks the
            // achievement is still absent, and only the fiftieth grants it.
            for (int i = 1; i < 50; i++) Kick("GrovePalm" + i.ToString("00"));
            Assert.False(Achieved("PALM_DOWN"));
            Kick("GrovePalm50");
            Assert.True(Achieved("PALM_DOWN"));
        }
    
        [Fact]
        public void J56_AKickedPalmFallingOnASkeletonCrushesIt()
        {
            Run("load level1", "wait 2");
            Kick("Palm");
            // The fallen palm touching the skeleton's body blows up PalmSkeleton and scores 250.
            Run("touch Palm SkeletonBody", "frames 1");
            Assert.Contains("Exploder: PalmSkeleton exploded", Said);
            Assert.False(Commands.Obj("PalmSkeleton").activeSelf);
            Assert.Contains("[HUD HUDTextScore] 250", Said);
        }

        [Fact]
        public void J56_KickedPumpkinIntoTheGateScoresAGoal()
        {
            Run("load level1", "wait 2");
            Kick("Pumpkin");
            // The kick lifts the pumpkin (positive y velocity) and spawns a bonus sphere. The
            // pumpkin touching the gate then scores the goal.
            Assert.True(Find<Rigidbody>("Pumpkin").velocity.y > 0f);
            Assert.NotNull(Spawned("BonusSphere"));
            Run("touch Pumpkin Gate", "frames 1");
            Assert.Contains("[HUD HUDText] Gooooaaaal! +100 points!", Said);
            Assert.True(Achieved("GOAL"));
        }

        [Fact]
        public void J56_ChickensAndLobstersIntoAGateOnIslandThirteen()
        {
            Run("load level13", "wait 10");
            // Take(2) relies on at least two non-golden chickens existing after 10 s. With fewer,
            // two[1] would throw.
            string[] two = Chickens().Take(2).Select(c => c.name).ToArray();
            // A second chicken five frames after the first adds the Double Shot message and
            // DOUBLE_CHICK on top of Chicken Saved.
            Run("touch " + two[0] + " Gate1", "frames 5", "touch " + two[1] + " Gate1", "frames 1");
            Assert.Contains("[HUD HUDText] Chicken Saved! +100 points!", Said);
            Assert.Contains("[HUD HUDText] Double Shot! +250 points!", Said);
            Assert.True(Achieved("DOUBLE_CHICK"));

            // The lobster's actual name is read from the pool, so the touch command targets that
            // instance.
            Run("touch " + Spawned("Lobster").name + " Gate2", "frames 1");
            Assert.Contains("[HUD HUDText] Lobster Ball! +100 points!", Said);
            Assert.True(Achieved("LOBSTER"));
        }

        [Fact]
        public void J56_ALobsterKeepsItsWalkAndScoresAgainWhenThePoolRespawnsIt()
        {
            Run("load level13", "wait 10");
            GameObject lobster = Spawned("Lobster");
            var walks = new System.Collections.Generic.HashSet<string>();
            // Over 300 frames at most one of move and move2 may ever play; Assert.Single checks
            // that exactly one did.
            for (int i = 0; i < 300; i++)
            {
                Run("frames 1");
                foreach (string clip in new[] { "move", "move2" })
                    if (lobster.animation.IsPlaying(clip)) walks.Add(clip);
            }
            Assert.Single(walks);

            Run("touch " + lobster.name + " Gate2", "frames 1");
            // Fallen off the island, it goes back to the pool, and the nest brings it out again.
            lobster.transform.position = new Vector3(10, 5, 10);
            Run("frames 1");
            Assert.False(lobster.activeSelf);
            Run("wait 4");
            Assert.True(lobster.activeSelf);
            // Said is cleared, so the second goal message can only come from the respawned
            // lobster.
            Said.Clear();
            Run("touch " + lobster.name + " Gate2", "frames 1");
            Assert.Contains("[HUD HUDText] Lobster Ball! +100 points!", Said);
        }

        [Fact]
        public void J56_NestsSpawnFromThePoolUpToTheirLimit()
        {
            Run("load level13", "wait 40");
            var nest = Find<ChickenNest>("ChickenNest");
            // After 40 s the nest reports 6 generated, and the pool holds exactly 6 chickens,
            // golden ones included.
            Assert.Equal(6, nest.generated);
            Assert.Equal(6, PoolManager.Pools["FX"].GetComponentsInChildren<AiChicken>().Length);
        }

        [Fact]
        public void J56_KickedChickenOnIslandTenDropsTheRing()
        {
            Run("load level10", "wait 2");
            // Kicking Chicken2 creates a ChickenRing clone, and the ostrich touching that ring
            // grants CHICK_ISLAND.
            Kick("Chicken2");
            Assert.True(GameObject.Find("ChickenRing(Clone)") != null);
            Run("touch ChickenRing(Clone) Ostrich1", "frames 1");
            Assert.True(Achieved("CHICK_ISLAND"));
        }
    
        [Fact]
        public void SkeletonWaitsThenWalksItsPathAndBack()
        {
            // Timeline: at 2.5 s the skeleton idles at z -10. By 3.4 s it runs between -9.5 and
            // -6.5, at 5.4 s it is at -6, and at 8.4 s it is back at -10.
            Run("load level1", "wait 2.5");
            Transform skeleton = Commands.Obj("PalmSkeleton").transform;
            Assert.Equal(-10f, skeleton.position.z);
            Assert.True(Commands.Obj("SkeletonBody").animation.IsPlaying("idle"));
            Run("wait 0.9");
            Assert.InRange(skeleton.position.z, -9.5f, -6.5f);
            Assert.True(Commands.Obj("SkeletonBody").animation.IsPlaying("run"));
            Run("wait 2");
            Assert.Equal(-6f, skeleton.position.z, 3);
            Run("wait 3");
            Assert.Equal(-10f, skeleton.position.z, 3);
        }

        [Fact]
        public void SharkCirclesItsPathAndFishJumpUntilTheySinkBelowTheWater()
        {
            Run("load level2", "wait 2");
            Transform shark = Commands.Obj("Shark").transform;
            // The shark starts near z 50 and is there again 13.66 s later, at x -40.
            Assert.InRange(shark.position.z, 48f, 52f);
            Run("wait 13.66");
            Assert.InRange(shark.position.z, 48f, 52f);
            Assert.Equal(-40f, shark.position.x, 3);

            Transform fish = Commands.Obj("Fish01").transform;
            float top = 0f;
            // Fish01's highest y over 200 frames must top 2. Moved to y -1, it is disabled within
            // two frames and the bonus is lost.
            for (int i = 0; i < 200; i++)
            {
                Run("frames 1");
                top = Mathf.Max(top, fish.position.y);
            }
            Assert.True(top > 2f);
            fish.position = new Vector3(fish.position.x, -1f, fish.position.z);
            Run("frames 2");
            Assert.False(fish.gameObject.activeSelf);
            Assert.Contains("[HUD HUDBars] Bonus Lost", Said);
        }

        [Fact]
        public void NestChickensWanderAroundTheirNest()
        {
            Run("load level13", "wait 6");
            GameObject chicken = Spawned("Chicken");
            Vector3 was = chicken.transform.position;
            // After 20 s this chicken has moved, and every AiChicken is still within 7 units of
            // the nest.
            Run("wait 20");
            Assert.NotEqual(was, chicken.transform.position);
            foreach (AiChicken c in Object.FindObjectsOfType<AiChicken>())
                Assert.InRange(Vector3.Distance(c.transform.position, Commands.Obj("ChickenNest").transform.position), 0f, 7f);
        }

        [Fact]
        public void AStompStunsALobsterForFiveSeconds()
        {
            Run("load level13", "wait 2");
            Transform lobster = Commands.Obj("Lobster").transform;
            Ostrich.transform.position = lobster.position - Vector3.up * 0.05f;
            // A jump, then the lobster touching rToe, stuns it: untagged and playing die. It stays
            // put for 4.5 s and is tagged Enemy again after 5.5 s.
            Run("key Space", "wait 0.3", "touch Lobster rToe", "frames 1");
            Vector3 stunned = lobster.position;
            Assert.Equal("Untagged", lobster.tag);
            Assert.True(lobster.animation.IsPlaying("die"));
            Run("wait 4.5");
            Assert.Equal(stunned, lobster.position);
            Run("wait 1");
            Assert.Equal("Enemy", lobster.tag);
            // Out of the way: a lobster facing the ostrich only turns on the spot.
            Ostrich.transform.position = stunned + Vector3.right * 20f;
            Run("wait 8");
            Assert.NotEqual(stunned, lobster.position);
        }

        [Fact]
        public void CloudPlatformsFadeSoonerAtHigherDifficulty()
        {
            // Difficulty 2 is stored before the reboot.
            SteamUserStats.SetStat("difficulty", 2);
            SteamUserStats.StoreStats();
            Restart();
            Run("load level11", "wait 2");
            // Cloud1's tint alpha starts at 0.4 (checked to one decimal). The cloud is still there
            // at 14 s and gone by 16 s, while CloudStatic stays.
            Assert.Equal(0.4f, Commands.Obj("Cloud1").renderer.material.GetColor("_TintColor").a, 1);
            Run("wait 12");
            Assert.True(Commands.Obj("Cloud1").activeSelf);
            Run("wait 2");
            Assert.False(Commands.Obj("Cloud1").activeSelf);
            Assert.True(Commands.Obj("CloudStatic").activeSelf);
        }

        [Fact]
        public void TheHeadPicksWhatHangsWithinItsReach()
        {
            // Touching HangingEgg with OstrichHead takes it and scores 50, with no walking at all.
            Run("load level1", "wait 1", "touch OstrichHead HangingEgg", "frames 1");
            Assert.False(Commands.Obj("HangingEgg").activeSelf);
            Assert.Contains("[HUD HUDTextScore] 50", Said);
        }

        [Fact]
        public void J57_FinishOnIslandElevenRollsTheCreditsAndCountsTheGame()
        {
            Run("load level11", "wait 2", "touch Ostrich1 Finish", "wait 3");
            Assert.True(GameManagerGlobal.IsGrandFinale);
            Assert.True(Commands.Obj("CreditsPanel").activeSelf);
            Assert.False(Commands.Obj("MenuCredits").activeSelf);
            Assert.Equal("AdditionalMusic", Find<AudioSource>("ClientServer").clip.name);
            Assert.True(Achieved("GRAND_FINALE"));
            Assert.Contains("filters=8", SteamStandIn.Describe());
            // One second later the camera has moved and sits at y 3.
            Vector3 cam = Camera.main.transform.position;
            Run("wait 1");
            Assert.Equal(3f, Camera.main.transform.position.y, 3);
            Assert.NotEqual(cam, Camera.main.transform.position);

            // Escape closes the credits, shows the end screen and counts one completed game.
            Run("key Escape", "wait 1");
            Assert.False(Commands.Obj("CreditsPanel").activeSelf);
            Assert.True(Commands.Obj("MenuEndScreen").activeSelf);
            Assert.Contains("games_completed=1", SteamStandIn.Describe());
        }

        [Fact]
        public void J57_LabyrinthsGrowAroundTheOstrichAsItMoves()
        {
            Run("load level11");
            Random.seed = 100; // the island seeds from the clock; with this draw the maze ends a forward run and drops
            Run("wait 2");
            // At first only the start tile exists, and standing at (10, 0, 0) adds none.
            Assert.Single(Tiles("Floor"));
            // Stood on the middle of the start tile, the path does not run ahead of the ostrich.
            Ostrich.transform.position = new Vector3(10, 0, 0);
            Run("wait 1");
            Assert.Single(Tiles("Floor"));
            // Holding D for 5 s walks the ostrich on, and further Floor tiles are laid.
            Run("hold D", "wait 5", "release D");
            Assert.True(Tiles("Floor").Length > 1);

            // The maze grows from its tiles near the ostrich: stood on its newest tile, it goes on, a level lower
            // where a run ends, and never lays two tiles in one place.
            Assert.Contains(Tiles("Platform"), g => Vector3.Distance(g.transform.position, new Vector3(0, 100, 0)) < 11f);
            int platforms = Tiles("Platform").Length;
            // Ten times, the ostrich is put at y 0 under the newest Platform, with 0.5 s each time
            // for the maze to grow.
            for (int i = 0; i < 10; i++)
            {
                Vector3 newest = Tiles("Platform").Last().transform.position;
                Ostrich.transform.position = new Vector3(newest.x, 0, newest.z);
                Run("wait 0.5");
            }
            Assert.True(Tiles("Platform").Length > platforms);
            // A platform at y 90, 10 below the 100 of the point checked above, shows that the maze
            // dropped a level. Comparing the Distinct positions with the count shows that no two
            // tiles share a place.
            Assert.Contains(Tiles("Platform"), g => g.transform.position.y == 90f);
            Assert.Equal(Tiles("Platform").Length, Tiles("Platform").Select(g => g.transform.position).Distinct().Count());
        }
    }
}
