/*
 * Tests the in-level camera: photo trophies and their rewards, the screenshot dialog, publishing
 * into the steam_screenshots folder under Dir, and uploading a workshop skin picked in the file
 * browser. Steam state is set straight on SteamManager fields before a level loads. Png writes
 * blank square images of a given size for the browser to find.
 */
using System.IO;
using Host;
using Steamworks;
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
            // All 32 photo trophies but 2 and 3 are unlocked, so one shot of the rock and the palm
            // completes the set.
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
            // Gold rises by 4 from the shot: the logged 2 Gold Eggs reward plus 2 more.
            Assert.Equal(gold + 2 + 2, Steam.Gold);
            Assert.Equal("1", Find<UILabel>("LabelPicturesCount").text);
            Texture picture = Find<UITexture>("ScreenshotPicture").mainTexture;
            // The photo is 286 by 315, and the published file must keep that size.
            Assert.Equal((286, 315), (picture.width, picture.height));

            Run("click ButtonPublish", "frames 1");
            Assert.False(Commands.Obj("MenuScreenshot").activeSelf);
            Assert.Equal(1, Steam.m_photo_published);
            var saved = new Texture2D(2, 2);
            Assert.True(saved.LoadImage(File.ReadAllBytes(Path.Combine(Dir, "steam_screenshots", "1.png"))));
            Assert.Equal((286, 315), (saved.width, saved.height));
            Color sky = Find<Camera>("ScreenshotCamera").backgroundColor;
            // The published file's pixel at (100, 100) matches the camera background's blue within
            // 0.01, so the saved image shows the sky.
            Assert.InRange(saved.GetPixel(100, 100).b, sky.b - 0.01f, sky.b + 0.01f);

            // The last film: the dialog opens again and Cancel closes it unpublished.
            Run("key T", "frames 2", "click ButtonPhotoCancel");
            Assert.False(Commands.Obj("MenuScreenshot").activeSelf);
            // The film counter reaches 0, and the published count stays at 1 because Cancel
            // published nothing.
            Assert.Equal("0", Find<UILabel>("LabelPicturesCount").text);
            Assert.Equal(1, Steam.m_photo_published);
            Assert.DoesNotContain(Said, l => l.StartsWith("Error"));
        }

        [Fact]
        public void PhotoOfAPortalsArchIsTakenLikeAnyOther()
        {
            Steam.UnlockAchievement(Achievement.CAMERA);
            Steam.m_photo_left = 2;
            Run("load level4", "wait 1");
            // Moving the player here near the arch in level4 makes the shot open the dialog and
            // use one film, 2 down to 1.
            NetworkHelper.Instance.main_player.transform.position = new Vector3(-30f, 0f, 28f);
            Run("wait 1", "key T", "frames 2");
            Assert.True(Commands.Obj("MenuScreenshot").activeSelf);
            Assert.Equal(1, Steam.m_photo_left);
            Assert.DoesNotContain(Said, l => l.StartsWith("Error"));
        }

        [Fact]
        public void WorkshopSkinChosenInTheFileBrowserIsUploadedAndItsPageOpens()
        {
            // The skin is 32 pixels wide and the preview 16, so the widths later show which file
            // went where.
            Png("skins/tiger.png", 32);
            Png("skins/tiger_preview.png", 16);
            // The working directory is saved and restored in finally because the browser starts
            // from it.
            string cwd = Directory.GetCurrentDirectory();
            try
            {
                // The browser starts in the working folder.
                Directory.SetCurrentDirectory(Dir);
                Run("load Nest", "wait 2");
                NetworkHelper.Instance.main_player.transform.position = new Vector3(4f, 0f, 2.9f);
                Run("key E", "wait 2", "click TabWorkshop");
                Assert.Equal("WorkshopSkinPreview", Find<UITexture>("SkinDefault/Preview").mainTexture.name);

                // The skin: skins/ then tiger.png; the preview: skins/ then tiger_preview.png.
                Run("click ButtonBrowseSkin", "wait 0.3", "click ItemF0", "click OpenButton", "frames 3", "click ItemF0", "click ActionButton", "frames 2");
                Run("click ButtonBrowsePreview", "wait 0.3", "click ItemF0", "click OpenButton", "frames 3", "click ItemF1", "click ActionButton", "frames 2");
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
            // The browser closes after both picks, and the two textures have the expected widths.
            Assert.False(Commands.Obj("DirectoryFinderWidget_Unity").activeSelf);
            Assert.Equal(32, Find<UITexture>("ImageSkin").mainTexture.width);
            Assert.Equal(16, Find<UITexture>("ImagePreview").mainTexture.width);

            Run("type InputItemName Tiger", "click ButtonUploadWs", "frames 5");
            // The upload adds a subscribed item; the overlay opens its page by id, and tiger.png
            // is copied into that item's content folder.
            PublishedFileId_t item = Steam.ugcSubscribedItems[0].id;
            Assert.Equal("http://steamcommunity.com/sharedfiles/filedetails/?id=" + item, SteamStandIn.LastOverlay);
            Assert.True(File.Exists(Path.Combine(Dir, "steam_workshop", item.ToString(), "content", "tiger.png")));
            Assert.True(Steam.IsAchieved(Achievement.APPRENTICE));
            Assert.DoesNotContain(Said, l => l.StartsWith("Error"));
        }

        void Png(string name, int size)
        {
            string path = Path.Combine(Dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var file = File.Create(path))
                new StbImageWriteSharp.ImageWriter().WritePng(new byte[size * size * 4], size, size, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, file);
        }
    }
}
