/*
 * Checks that SaveScore keeps the higher of two scores for island 1 and that the best score
 * survives a Restart.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SteamTests : GameTest
    {
        static SteamManager Steam { get { return UnityEngine.Object.FindObjectOfType<SteamManager>(); } }

        [Fact]
        public void ALowerScoreKeepsTheBestScore()
        {
            Steam.SaveScore(1, 6000, true, 5, 40, 3, 90f);
            // The lower 2000 must not be reported as a new best.
            Steam.SaveScore(1, 2000, true, 5, 40, 3, 90f);
            Assert.False(SteamManager.IsNewBest);
            // Some frames run before Restart, so the score has time to be stored.
            Run("frames 5");
            Restart();
            Assert.Equal(6000, Steam.GetScore(1));
        }
    }
}
