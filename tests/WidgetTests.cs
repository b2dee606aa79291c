using UnityEngine;
using UnityStub;
using Xunit;

namespace Tests
{
    public class WidgetTests : GameTest
    {
        [Fact]
        public void LivesBarShowsOneHeartALifeAndFollowsABoughtLife()
        {
            Engine.BeginBuild();
            var bar = new GameObject("LifeBar");
            for (int i = 0; i < 5; i++) new GameObject("Heart" + i).transform.parent = bar.transform;
            bar.AddComponent<UIRepeatProgressBar>();
            bar.AddComponent<LifeBarControl>();
            Engine.EndBuild();
            var steam = Object.FindObjectOfType<SteamManager>();

            Run("wait 2");
            Assert.Equal(3, Hearts(bar));

            steam.Gold = 1;
            Assert.True(steam.BuyLife(1));
            Run("wait 2");
            Assert.Equal(4, Hearts(bar));
        }

        static int Hearts(GameObject bar)
        {
            int shown = 0;
            foreach (Transform heart in bar.transform) if (heart.gameObject.activeSelf) shown++;
            return shown;
        }
    }
}
