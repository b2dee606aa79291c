/*
 * Exercises the Nest scene: wardrobe, photo filter gates, trophies, counters, pause, photos, the
 * water and the finish. Each test prepares the save through SteamManager, such as achievements,
 * eggs, gold or film, before loading the Nest, so the scene builds from those values. Player
 * always reads NetworkHelper's current main player, so it follows the ostrich after the wardrobe
 * rebuilds it. Skin reads the texture name on the ostrich's model child to tell looks apart.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class NestTests : GameTest
    {
        static SteamManager Steam { get { return Object.FindObjectOfType<SteamManager>(); } }

        static GameObject Player { get { return NetworkHelper.Instance.main_player; } }

        static string Skin(GameObject ostrich)
        {
            return ostrich.transform.Find("_duToonOstrich_25176").renderer.material.mainTexture.name;
        }

        [Fact]
        public void WardrobeSavesOwnedLooksAndRebuildsTheOstrich()
        {
            Steam.UnlockAchievement(SteamManager.Achievement.TIGER);
            Run("load Nest", "wait 2");
            GameObject before = Player;
            // Standing at this spot, E opens the wardrobe; the same spot is used again after the
            // rebuild.
            Player.transform.position = new Vector3(4f, 0f, 2.9f);
            Run("key E", "wait 2");
            Assert.True(Commands.Obj("LockerCamera").activeSelf);
            Assert.False(Commands.Obj("OstrichModel").activeSelf);

            // Skin4 is clicked before Skin3, and only Skin3 ends up previewed and saved as oSkin
            // 3; ButtonHeight sets the model's height scale to 0.6, and KeyHatOn stays 0.
            Run("click Skin4", "click Skin3", "click ButtonHeight", "click Hat2");
            Assert.Equal("OstrichSkin3", Skin(Commands.Obj("PreviewOstrich")));
            Assert.Equal(0.6f, Commands.Obj("WardrobeModel").transform.localScale.y, 3);
            Assert.Equal(3, PlayerPrefs.GetInt("oSkin"));
            Assert.Equal(0, PlayerPrefs.GetInt("KeyHatOn"));

            // Leaving the wardrobe replaces the player object with a new one that keeps the chosen
            // skin and height.
            Run("key Escape", "wait 2.5");
            Assert.NotSame(before, Player);
            Assert.Equal("OstrichSkin3", Skin(Player));
            Assert.Equal(0.6f, Commands.Obj("OstrichModel").transform.localScale.y, 3);
            Assert.False(Commands.Obj("LockerCamera").activeSelf);

            // The rebuilt ostrich's HitManager is wired too: its kick opens the wardrobe again.
            Player.transform.position = new Vector3(4f, 0f, 2.9f);
            Run("key E", "wait 2");
            Assert.True(Commands.Obj("LockerCamera").activeSelf);
            Assert.DoesNotContain(Said, l => l.StartsWith("Error"));
        }

        [Fact]
        public void UnlockedFilterGateChangesAndSavesTheCameraFilter()
        {
            Steam.UnlockPhotoFilter(0);
            Run("load Nest", "frames 2");
            // Inside the gate, a little off its centre line: behind it nothing changes, in front of it the filter does.
            Player.transform.position = Commands.Obj("FilterHotSun").transform.position + new Vector3(-0.5f, 0f, -0.3f);
            // Each position is checked with a touch and a stay, so both trigger paths run.
            Run("touch FilterHotSun Ostrich1", "stay FilterHotSun Ostrich1");
            Assert.False(Find<ColorCorrectionLut>("MainCamera").enabled);
            Player.transform.position = Commands.Obj("FilterHotSun").transform.position + new Vector3(0.5f, 0f, 0.35f);
            Run("touch FilterHotSun Ostrich1", "stay FilterHotSun Ostrich1");
            var lut = Find<ColorCorrectionLut>("MainCamera");
            Assert.True(lut.enabled);
            Assert.False(Find<ColorCorrectionCurves>("MainCamera").enabled);
            // Filter 0 uses Lut0, disables the curves effect, and saves "filter" as 0, where the
            // -1 default would mean unsaved.
            Assert.Equal("Lut0", lut.lutTexture.name);
            Assert.Equal(0, PlayerPrefs.GetInt("filter", -1));
            Assert.Contains("Hot Sun", Find<UILabel>("LabelCornerMessage").text);

            // The still-locked gate shows the FilterLocked material and keeps its image collider;
            // the unlocked gate's image collider is off.
            Assert.Equal("FilterLocked", Commands.Obj("FilterDream/Image").renderer.sharedMaterial.name);
            Assert.True(Commands.Obj("FilterDream/Image").collider.enabled);
            Assert.False(Commands.Obj("FilterHotSun/Image").collider.enabled);
        }

        [Fact]
        public void OwnedTrophiesShowWithTheirTextsAndThePileAndConverterFollowTheSave()
        {
            foreach (var a in new[] { SteamManager.Achievement.OSRIK, SteamManager.Achievement.EGG_MASTER,
                SteamManager.Achievement.EGGS_CONVERTER, SteamManager.Achievement.EGGS_CONVERTER_SPEED })
                Steam.UnlockAchievement(a);
            Steam.Eggs = 40;
            Run("load Nest", "frames 2");
            // The Dedrik statuette stays hidden because its achievement was not unlocked.
            Assert.False(Commands.Obj("StatuetteDedrik").activeSelf);
            Run("touch StatuetteOsrik Ostrich1");
            Assert.Contains("Osrik the Fast", Find<UILabel>("LabelCornerMessage").text);
            Run("touch SignEggs Ostrich1");
            Assert.Contains("40 eggs collected", Find<UILabel>("LabelCornerMessage").text);

            Run("hover BadgeEggMaster", "wait 0.5");
            Assert.Contains("[Tooltip] [00FF00]Eggs Master[-] | You got Eggs Master skill.", Said);
            // Owned badges use BadgeLit, and badges not owned use BadgeDark.
            Assert.Equal("BadgeLit", Commands.Obj("BadgeEggMaster").renderer.sharedMaterial.name);
            Assert.Equal("BadgeDark", Commands.Obj("BadgeSharpVision").renderer.sharedMaterial.name);

            Assert.Equal(15 + 16, UnityStub.Engine.AllObjects().Count(o => o.name.StartsWith("NestEgg")));
            // With both converter achievements owned, the converter spins at 0.5 turns per second
            // around z and its position tween is off.
            Assert.Equal(new Vector3(0f, 0f, 0.5f), Find<Spin>("EggsConverter").rotationsPerSecond);
            Assert.False(Find<TweenPosition>("EggsConverter").enabled);
        }

        [Fact]
        public void GoldAndEggCountersFollowGoldChanged()
        {
            Steam.Gold = 5;
            Run("load Nest", "frames 2");
            Assert.Equal("5", Find<UILabel>("LabelGold").text);
            Steam.Eggs = 9;
            // No Run happens between unlocking DOLL and the asserts, so the gold label moves from
            // 5 to 6 and the eggs label to 9 as soon as the values change, not on a later frame.
            Steam.UnlockAchievement(SteamManager.Achievement.DOLL);
            Assert.Equal("6", Find<UILabel>("LabelGold").text);
            Assert.Equal("9", Find<UILabel>("LabelEggs").text);
        }

        [Fact]
        public void NestPausesTakesWidePhotosAndFallingOnlyTeleportsBack()
        {
            Steam.UnlockAchievement(SteamManager.Achievement.CAMERA);
            Steam.m_photo_left = 5;
            // Escape opens the pause menu and stops time; a frame passes before the second Escape
            // closes it again.
            Run("load Nest", "frames 2", "key Escape");
            Assert.True(Commands.Obj("MenuObjects").activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Run("frames 1", "key Escape", "frames 2");
            Assert.False(Commands.Obj("MenuObjects").activeSelf);

            Transform cam = Commands.Obj("ScreenshotCamera").transform;
            // The swarm is placed 12 units in front of the screenshot camera, so T photographs it:
            // trophy 18 unlocks and the film counter drops from 5 to 4.
            Commands.Obj("ButterflySwarm").transform.position = cam.position + cam.forward * 12f;
            Run("key T", "frames 3");
            Assert.True(Steam.IsPhotoTrophyUnlocked(18));
            Assert.Contains(Said, l => l.EndsWith("You got photo of [00FF00]Swarm of Butterflies[-]"));
            Assert.Equal("4", Find<UILabel>("LabelPicturesCount").text);
            Run("click ButtonPhotoCancel");

            // The player is dropped onto the water's x and z at height 0; two frames later it is
            // back at SpawnPoint00, with LivesCurrent at 3.
            Player.transform.position = Vector3.Scale(Commands.Obj("Water").transform.position, new Vector3(1f, 0f, 1f));
            Run("frames 2");
            Assert.Equal(Commands.Obj("SpawnPoint00").transform.position, Player.transform.position);
            Assert.Equal(3, SteamManager.LivesCurrent);
            Assert.DoesNotContain(Said, l => l.StartsWith("Error"));
        }

        [Fact]
        public void FinishLeavesTheNestForTheMainMenu()
        {
            // Starting single play before the load makes the player exist already, and the Nest
            // keeps that same object.
            NetworkHelper.Instance.OnStartSingle(false);
            GameObject entered = Player;
            Run("load Nest", "frames 2");
            Assert.Same(entered, Player);
            // Finish shows the end screen and hides the player, and after 5 seconds the main menu
            // loads.
            Run("touch Ostrich1 Finish", "frames 1");
            Assert.True(Commands.Obj("MenuEndScreen").activeSelf);
            Assert.False(Player.activeSelf);
            Run("wait 5");
            Assert.Equal("MainMenu", Application.loadedLevelName);

            // Giving up from the Nest's pause menu also returns to the main menu without errors.
            Run("click ButtonNest", "wait 4", "key Escape", "click ButtonGiveUp", "wait 5");
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.DoesNotContain(Said, l => l.StartsWith("Error"));
        }
    }
}
