using System;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using Xunit;
using Achievement = SteamManager.Achievement;

namespace Tests
{
    public class SteamTests : GameTest
    {
        static SteamManager Steam { get { return UnityEngine.Object.FindObjectOfType<SteamManager>(); } }

        [Fact]
        public void AchievementUnlockedOncePaysOneGoldEggShowsOneMedalAndStaysAfterRestart()
        {
            var medals = new List<int>();
            Messenger<int>.AddListener("medal_received", medals.Add);
            int gold = Steam.Gold;

            Assert.True(Steam.UnlockAchievement(Achievement.SANTA_HAT));
            Assert.False(Steam.UnlockAchievement(Achievement.SANTA_HAT));
            Assert.Equal(gold + 1, Steam.Gold);
            Assert.Equal(new[] { 200 }, medals);

            Restart();
            Assert.True(Steam.IsAchieved(Achievement.SANTA_HAT));
            Assert.Equal(gold + 1, Steam.Gold);
        }

        [Fact]
        public void BuyingALifeWithTooLittleGoldFailsAndKeepsTheGold()
        {
            int gold = Steam.Gold, lives = SteamManager.LivesCurrent;
            Assert.False(Steam.BuyLife(gold + 1));
            Assert.Equal(gold, Steam.Gold);
            Assert.Equal(lives, SteamManager.LivesCurrent);
        }

        [Fact]
        public void SaveScoreKeepsTheBestScoreAndRaisesTheLevel()
        {
            int level = Steam.PlayerLevel;
            Steam.SaveScore(1, 6000, true, 5, 40, 3, 90f);
            Assert.True(SteamManager.IsNewBest);
            Assert.True(Steam.PlayerLevel > level);
            Assert.True(Steam.IsIslandUnlocked(2));

            Steam.SaveScore(1, 2000, true, 5, 40, 3, 90f);
            Assert.False(SteamManager.IsNewBest);
            Run("frames 5");
            Assert.True(SteamManager.IsScoreSaved);
            Restart();
            Assert.Equal(6000, Steam.GetScore(1));
        }

        [Fact]
        public void SavedScoreAppearsInTheIslandsLeaderboardWithItsRank()
        {
            try
            {
                Environment.SetEnvironmentVariable("STEAM_PERSONA", "Rival");
                Restart();
                Steam.SaveScore(2, 9000, true, 0, 50, 0, 60f);
                Run("frames 10");
            }
            finally
            {
                Environment.SetEnvironmentVariable("STEAM_PERSONA", null);
            }
            Restart();
            Steam.SaveScore(2, 5000, true, 0, 50, 0, 60f);
            Run("frames 10");

            Assert.True(SteamManager.IsRanksUpdated);
            BetterList<LeaderboardEntry_t> entries = Steam.m_leaderboards[2].entries;
            Assert.Equal(2, entries.size);
            Assert.Equal(Steam.m_SteamID, entries[1].m_steamIDUser);
            Assert.Equal(5000, entries[1].m_nScore);
            Assert.Equal(2, entries[1].m_nGlobalRank);
            Assert.Equal("Rival", Steam.friendImages[entries[0].m_steamIDUser].name);
        }
    }
}
