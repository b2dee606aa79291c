using UnityEngine;
using Xunit;

namespace Tests
{
    public class IslandTests : GameTest
    {
        [Fact]
        public void StartSingleBuildsAWorkingOstrich()
        {
            Run("load level1");
            NetworkHelper.Instance.OnStartSingle(false);
            GameObject player = NetworkHelper.Instance.main_player;
            Run("frames 5");
            Assert.Equal("Ostrich1", player.name);
            Assert.False(player.GetComponent<OstrichController>().enabled);
            Assert.NotNull(player.transform.Find("Ripple"));
            Assert.DoesNotContain(Said, l => l.StartsWith("Error"));
        }
    }
}
