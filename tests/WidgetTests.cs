using Host;
using Xunit;

namespace Tests
{
    public class WidgetTests : GameTest
    {
        static bool Shown(string heart) { return Commands.Obj("LifeBar/" + heart).activeSelf; }

        [Fact]
        public void LivesBarDropsAHeartWhenALifeIsLost()
        {
            Run("load level1", "wait 1.5");
            Assert.True(Shown("Life3"));

            Run("touch Ostrich1 Skeleton", "wait 3");
            Assert.Equal(2, SteamManager.LivesCurrent);
            Assert.True(Shown("Life2"));
            Assert.False(Shown("Life3"));
        }
    }
}
