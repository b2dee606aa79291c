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
        static GameObject Spawned(string prefab)
        {
            return PoolManager.Pools["FX"].GetComponentsInChildren<Transform>().Select(t => t.gameObject).First(g => g.name.StartsWith(prefab) && g.activeSelf);
        }

        // Kicks, and stands the ostrich (facing +z, as it starts) one step before the target just before the hit
        // lands, 0.8 s after the key (creatures walk); the next kick may come 1.5 s after this one.
        void Kick(string target)
        {
            Run("key E", "wait 0.7");
            Vector3 at = Commands.Obj(target).transform.position;
            Ostrich.transform.position = new Vector3(at.x, Ostrich.transform.position.y, at.z - 1f);
            Run("wait 0.9");
        }

        [Fact]
        public void J34_KickBreaksThingsForPointsAndFellsAPalm()
        {
            Run("load level1", "wait 2");
            Kick("Amphora");
            Assert.False(Commands.Obj("Amphora").activeSelf);
            Assert.True(Commands.Obj("AmphoraFruit").activeInHierarchy);
            Assert.Contains("Exploder: Bush exploded", Said);
            Assert.Contains("[HUD HUDTextScore] 10", Said);

            Kick("Palm");
            var palm = Find<AiTree>("Palm");
            Assert.False(palm.rigidbody.isKinematic);
            Assert.True(palm.rigidbody.velocity.z > 0f);
            Assert.Equal("Untagged", palm.tag);
            Assert.Equal("Crack", palm.audio.lastOneShot.name);
            Assert.Equal(35, Model.score);
        }

        [Fact]
        public void J34_HeavyHitterAndBrawlerRaiseTheDamage()
        {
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
            Ostrich.transform.position = new Vector3(-12, 0, -22);
            Run("hold LeftShift", "hold W", "wait 2.5", "release W", "release LeftShift");
            Assert.False(Commands.Obj("Amphora").activeSelf);
            Assert.Contains("[HUD HUDTextScore] 10", Said);
        }

        [Fact]
        public void J56_PalmsKickedInTheirOrderSolveTheCountingPuzzle()
        {
            Run("load level1", "wait 2");
            for (int i = 1; i <= 3; i++) Kick("CountPalm" + i);
            Assert.True(Achieved("COUNT_TREE"));
            Assert.Contains("[HUD HUDText] Bonus! \"Count on tree\"", Said);
        }

        [Fact]
        public void J56_APalmKickedOutOfOrderLosesTheCountingPuzzle()
        {
            Run("load level1", "wait 2");
            Kick("CountPalm2");
            Assert.Contains("[HUD HUDBars] Bonus Lost", Said);
            Assert.True(GameManagerGlobal.progressLost > 0f);
            Kick("CountPalm1");
            Kick("CountPalm3");
            Assert.False(Achieved("COUNT_TREE"));
        }
    
        [Fact]
        public void J56_FiftyPalmsDownOnIslandSix()
        {
            Run("load level6", "wait 2");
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
            Run("touch " + Spawned("Chicken").name + " Gate1", "frames 5");
            Run("touch " + Spawned("Chicken").name + " Gate1", "frames 1");
            Assert.Contains("[HUD HUDText] Chicken Saved! +100 points!", Said);
            Assert.Contains("[HUD HUDText] Double Shot! +250 points!", Said);
            Assert.True(Achieved("DOUBLE_CHICK"));

            Run("touch " + Spawned("Lobster").name + " Gate2", "frames 1");
            Assert.Contains("[HUD HUDText] Lobster Ball! +100 points!", Said);
            Assert.True(Achieved("LOBSTER"));
        }

        [Fact]
        public void J56_NestsSpawnFromThePoolUpToTheirLimit()
        {
            Run("load level13", "wait 40");
            var nest = Find<ChickenNest>("ChickenNest");
            Assert.Equal(6, nest.generated);
            Assert.Equal(6, PoolManager.Pools["FX"].GetComponentsInChildren<AiChicken>().Length);
        }

        [Fact]
        public void J56_KickedChickenOnIslandTenDropsTheRing()
        {
            Run("load level10", "wait 2");
            Kick("Chicken2");
            Assert.True(GameObject.Find("ChickenRing(Clone)") != null);
            Run("touch ChickenRing(Clone) Ostrich1", "frames 1");
            Assert.True(Achieved("CHICK_ISLAND"));
        }
    }
}
