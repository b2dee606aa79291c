/*
 * Checks the island map against scores saved through SteamManager.SaveScore, so unlocked islands,
 * checkbox colours and leaderboard places all come from the game's own save path. Win restarts
 * under a given Steam persona and saves the same score for each island listed; OpenMap restarts
 * and loads the map. STEAM_PERSONA and STEAM_FRIENDS are set only for a block and cleared in
 * finally, so no later test inherits them.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class MapTests : GameTest
    {
        static SteamManager Steam { get { return Object.FindObjectOfType<SteamManager>(); } }

        // Wins the islands with that score as `persona`, through the game's own save (scores go to the leaderboards).
        void Win(string persona, int score, params int[] islands)
        {
            // The persona must be set before Restart for the restarted session to save under that
            // name.
            Environment.SetEnvironmentVariable("STEAM_PERSONA", persona);
            try
            {
                Restart();
                foreach (int id in islands) Steam.SaveScore(id, score, true, 0, 50, 0, 60f);
                // Ten frames run while the persona is still set, before finally clears it.
                Run("frames 10");
            }
            finally { Environment.SetEnvironmentVariable("STEAM_PERSONA", null); }
        }

        void OpenMap()
        {
            Restart();
            Run("load map", "wait 4");
        }

        static string Place(int i) { return Find<UILabel>("FriendPlace" + i + "/Label").text; }

        static void AssertCameraAt(int island)
        {
            // The expected camera spot is the marker's position moved 35 up and 30 back; anything
            // within 1 unit passes.
            Vector3 want = GameObject.Find("MapMarker" + island).transform.position + new Vector3(0f, 35f, -30f);
            Assert.True(Vector3.Distance(want, Camera.main.transform.position) < 1f, "camera at " + Camera.main.transform.position);
        }

        [Fact]
        public void J19_MapOpensSavedIslandsAndFliesToTheNewest()
        {
            // Island 2 ends up checked and green with the camera over its marker and Rival first
            // on its board, while island 1 stays enabled in white and island 4 disabled.
            Win("Rival", 900, 2);
            Win("Player", 500, 1);
            OpenMap();

            Assert.True(Find<UIButton>("Checkbox1").isEnabled);
            Assert.True(Find<UICheckbox>("Checkbox2").isChecked);
            Assert.False(Find<UIButton>("Checkbox4").isEnabled);
            Assert.Equal(Color.green, Find<UIButton>("Checkbox2").defaultColor);
            Assert.Equal(Color.white, Find<UIButton>("Checkbox1").defaultColor);
            AssertCameraAt(2);
            Assert.Equal("#1\nRival\n900", Place(0));
        }

        [Fact]
        public void J20_PickedIslandStartsWithGo()
        {
            Win("Player", 500, 1);
            OpenMap();
            Run("click Checkbox1", "wait 4");
            AssertCameraAt(1);

            Run("click ButtonGo", "wait 6");
            Assert.Equal("level1", Application.loadedLevelName);
            Assert.True(NetworkHelper.IsPlayerReady);
            Assert.NotNull(GameObject.Find("OstrichModel/Ostrich1"));
            Assert.False(NetworkHelper.Instance.IsBonusActive);
        }

        [Fact]
        public void J21_ButterflyIslandStartsWithTheBonus()
        {
            Win("Player", 500, 1, 2, 4, 5, 7, 8, 9, 10, 11);
            OpenMap();
            // The private IsButterfly field is read by reflection to pick an island that shows the
            // butterfly and is enabled after the wide set of wins.
            FieldInfo shows = typeof(ButtonGoIsland).GetField("IsButterfly", BindingFlags.NonPublic | BindingFlags.Instance);
            ButtonGoIsland island = Object.FindObjectsOfType<ButtonGoIsland>()
                .First(b => (bool)shows.GetValue(b) && Find<UIButton>(b.name).isEnabled);
            Run("click " + island.name, "wait 4");
            Assert.NotNull(GameObject.Find("Butterfly(Clone)"));

            // Mouse0 starts the island; the bonus message is logged, and one egg touch logs a
            // score of 260.
            Run("key Mouse0", "wait 6");
            Assert.Equal("level" + island.IslandId, Application.loadedLevelName);
            Assert.Contains("[HUD HUDText] Gift of Butterfly [00FF00]activated[-]. More points!", Said);
            Run("touch Ostrich1 Egg01", "frames 5");
            Assert.Contains("[HUD HUDTextScore] 260", Said);
        }

        [Fact]
        public void J22_CancelGoesBackToTheMainMenu()
        {
            OpenMap();
            Run("key Escape", "wait 4");
            Assert.Equal("MainMenu", Application.loadedLevelName);
        }

        [Fact]
        public void J23_OldMarkerGrowsOnHoverAndStartsItsIslandOnClickUnlessLocked()
        {
            OpenMap();
            Run("hover MapMarker1", "wait 1");
            Assert.True(GameObject.Find("MapMarker1").transform.localScale.x > 1.4f);

            // Clicking marker 5 leaves the map loaded, while marker 1 starts level1 with the
            // player ready.
            Run("click MapMarker5", "wait 4");
            Assert.Equal("map", Application.loadedLevelName);
            Run("click MapMarker1", "wait 4");
            Assert.Equal("level1", Application.loadedLevelName);
            Assert.True(NetworkHelper.IsPlayerReady);
        }

        [Fact]
        public void J24_PopupPlaysTheSettledIslandAndItsMultiMeetsThePartnerThere()
        {
            Win("Player", 500, 1);
            OpenMap();
            Run("click Checkbox1", "wait 4");
            Time.timeScale = 0f; // paused, as the pop-up's camera tween allows
            Run("click ButtonPlayIsland", "wait 6");
            Assert.Equal("level1", Application.loadedLevelName);

            Restart();
            // A peer joins on level 2 with a password; typing that password and starting
            // multiplayer lands in level2 with Ostrich2 present.
            Run("peer join Friend lvl=2 pwd=secret dif=0", "click ButtonPlay", "wait 8", "click ButtonMultiGui");
            Run("type InputOpponent secret", "click ButtonMultiplayer", "wait 7");
            Assert.Equal("level2", Application.loadedLevelName);
            Assert.NotNull(GameObject.Find("Ostrich2"));
        }

        [Fact]
        public void J13_RanksShowTopPlacesAndFriendsOnlyNarrowsThem()
        {
            Win("Stranger", 800, 1);
            Win("Rival", 700, 1);
            Environment.SetEnvironmentVariable("STEAM_FRIENDS", "Rival");
            try
            {
                OpenMap();
                // Stranger's 800 ranks first and Rival's 700 second; the third slot hides with no
                // third score.
                Assert.Equal("#1\nStranger\n800", Place(0));
                Assert.Equal("#2\nRival\n700", Place(1));
                Assert.False(Host.Commands.Obj("FriendPlace2").activeSelf);
                Assert.NotNull(Find<UITexture>("FriendPlace0/Avatar").mainTexture);
                Run("hover FriendPlace1");
                Assert.Contains("[Tooltip] Rival | 700 points.", Said);

                Run("click CheckboxFriends", "wait 2");
                // Friends-only keeps Rival's global rank "#2" but moves it into the first slot and
                // hides the second.
                Assert.Equal("#2\nRival\n700", Place(0));
                Assert.False(Host.Commands.Obj("FriendPlace1").activeSelf);
            }
            finally { Environment.SetEnvironmentVariable("STEAM_FRIENDS", null); }
        }
    }
}
