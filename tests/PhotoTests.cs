using System.IO;
using Host;
using UnityEngine;
using Xunit;
using Achievement = SteamManager.Achievement;

namespace Tests
{
    public class PhotoTests : GameTest
    {
        static SteamManager Steam { get { return Object.FindObjectOfType<SteamManager>(); } }

        [Fact]
        public void PhotoOfTheLastTrophiesPaysThemAndIsPublishedToSteamScreenshots()
        {
            Steam.UnlockAchievement(Achievement.CAMERA);
            for (int i = 0; i < 32; i++)
                if (i != 2 && i != 3) Steam.UnlockPhotoTrophy(i);
            Steam.m_photo_left = 2;
            Steam.m_photo_count = 49;
            int gold = Steam.Gold;

            // Walk up to the palm and the rock ahead of the start and shoot.
            Run("load level1", "wait 1", "hold W", "wait 4", "release W", "key T", "frames 2");
            Assert.True(Steam.IsPhotoTrophyUnlocked(2) && Steam.IsPhotoTrophyUnlocked(3));
            Assert.Contains(Said, l => l.EndsWith("You got photo of [00FF00]Ancient Rock[-] and [00FF00]Funny Palm Tree[-]"));
            Assert.Contains(Said, l => l.EndsWith("Reward: 2 Gold Eggs!"));
            Assert.True(Steam.IsAchieved(Achievement.SHOOTER) && Steam.IsAchieved(Achievement.PAPARAZZI) && Steam.IsFilterUnlocked(2));
            Assert.Equal(gold + 2 + 2, Steam.Gold);
            Assert.Equal("1", Find<UILabel>("LabelPicturesCount").text);
            Texture picture = Find<UITexture>("ScreenshotPicture").mainTexture;
            Assert.Equal((286, 315), (picture.width, picture.height));

            Run("click ButtonPublish", "frames 1");
            Assert.False(Commands.Obj("MenuScreenshot").activeSelf);
            Assert.Equal(1, Steam.m_photo_published);
            var saved = new Texture2D(2, 2);
            Assert.True(saved.LoadImage(File.ReadAllBytes(Path.Combine(Dir, "steam_screenshots", "1.png"))));
            Assert.Equal((286, 315), (saved.width, saved.height));
            Color sky = Find<Camera>("ScreenshotCamera").backgroundColor;
            Assert.InRange(saved.GetPixel(100, 100).b, sky.b - 0.01f, sky.b + 0.01f);

            // The last film: the dialog opens again and Cancel closes it unpublished.
            Run("key T", "frames 2", "click ButtonPhotoCancel");
            Assert.False(Commands.Obj("MenuScreenshot").activeSelf);
            Assert.Equal("0", Find<UILabel>("LabelPicturesCount").text);
            Assert.Equal(1, Steam.m_photo_published);
            Assert.DoesNotContain(Said, l => l.StartsWith("Error"));
        }
    }
}
