/*
 * Drives the main menu through the command runner inherited from GameTest, then checks what each
 * step changed in scene objects, PlayerPrefs, Steam stats and the logged lines in Said. Each test
 * issues Run commands such as clicks, key presses, slider sets and waits, and asserts right after
 * them. Seed writes stats, stores them and restarts, so the menu reads them at startup like a save
 * from an earlier session. Stat reads one stat back after a click, and Heard matches a fragment
 * against any logged line.
 */
using System.Linq;
using Host;
using InControl;
using Steamworks;
using UnityEngine;
using UnityStub;
using Xunit;

namespace Tests
{
    public class MainMenuTests : GameTest
    {
        // Saved Steam stats as a former session left them, then the game starts again.
        void Seed(params (string name, int value)[] stats)
        {
            // StoreStats must run before Restart so the values count as saved; the single frame
            // lets the restarted menu's startup code read them before the test asserts.
            foreach (var s in stats) SteamUserStats.SetStat(s.name, s.value);
            SteamUserStats.StoreStats();
            Restart();
            Run("frames 1");
        }

        static int Stat(string name)
        {
            int v;
            // The bool GetStat returns is ignored; only the value written to v is used.
            SteamUserStats.GetStat(name, out v);
            return v;
        }

        /// <summary>
        /// A substring match on any line, so "[Tip]" passes for whichever tip was logged.
        /// </summary>
        bool Heard(string text) { return Said.Any(l => l.Contains(text)); }

        [Fact]
        public void PlayFadesAndLoadsTheMap()
        {
            Run("frames 5", "click ButtonPlay", "frames 5");
            // Five frames after the click the fade is under way: the Nest button's collider is off
            // and the panel's alpha tween is running, and four more seconds reach the map.
            Assert.False(Find<BoxCollider>("ButtonNest").enabled);
            Assert.True(Find<TweenAlpha>("MainUIPanel").enabled);
            Run("wait 4");
            Assert.Equal("map", Application.loadedLevelName);
            Assert.True(Heard("[Tip]"));
        }

        [Fact]
        public void GamePlusRaisesTheDifficultyAndLoadsTheMap()
        {
            // A finished game with two completions makes the plus label read "++", which the next
            // line checks.
            Seed(("is_finished", 1), ("games_completed", 2));
            Assert.Equal("++", Find<UILabel>("PlusLabel").text);
            Time.timeScale = 0f; // as a pause or photo menu may leave it
            // The click must still reach the map with time stopped, so the wait does not depend on
            // scaled time.
            Run("click ButtonGamePlus", "wait 5");
            Assert.True(Heard("difficulty and bonuses INCREASED"));
            Assert.Equal("map", Application.loadedLevelName);
            // Difficulty rises from the unset 0 to 1, and is_finished is cleared for the new run.
            Assert.Equal(1, Stat("difficulty"));
            Assert.Equal(0, Stat("is_finished"));
        }

        [Fact]
        public void ResetDifficultyToNormalThenHides()
        {
            Seed(("difficulty", 2));
            // Difficulty drops from the seeded 2 to 0, and the button hides itself after use.
            Run("click ButtonResetGameDiff");
            Assert.Equal(0, Stat("difficulty"));
            Assert.True(Heard("reset to NORMAL"));
            Assert.False(Commands.Obj("ButtonResetGameDiff").activeSelf);
        }

        [Fact]
        public void NestCreatesTheOstrichAndLoadsTheNest()
        {
            Run("frames 5", "click ButtonNest", "wait 4");
            Assert.Equal("Nest", Application.loadedLevelName);
            Assert.Equal("Ostrich1", NetworkHelper.Instance.main_player.name);
            // No logged line may start with "Error" during the whole Nest load.
            Assert.DoesNotContain(Said, l => l.StartsWith("Error"));
        }

        [Fact]
        public void ExitEndsTheHost()
        {
            Run("frames 1");
            // The live SteamManager's published-photo counter is set directly; after Exit and a
            // Restart the stat reads 3, so exiting stores that counter into the stats.
            Object.FindObjectOfType<SteamManager>().m_photo_published = 3;
            Run("click ButtonExit");
            Assert.True(Engine.QuitRequested);
            Restart();
            Assert.Equal(3, Stat("photo_published"));
        }

        [Fact]
        public void SettingsSaveVolumesSensitivityAndQuality()
        {
            // Camera sensitivity set to 0.6 is saved as 6, ten times the slider value, while music
            // keeps 0.7 in both prefs and the ClientServer source; "Fast" selects quality level 1.
            Run("wait 4", "set MusicSlider 0.7", "set CameraSensSlider 0.6", "set PopupQuality Fast");
            Assert.Equal(0.7f, PlayerPrefs.GetFloat("SetMusic"), 3);
            Assert.Equal(0.7f, Find<AudioSource>("ClientServer").volume, 3);
            Assert.Equal(6f, PlayerPrefs.GetFloat("SetCameraSens"), 3);
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Assert.Equal(1, PlayerPrefs.GetInt("SetQuality"));
        }

        [Fact]
        public void RebindAKeyAndCancelAnother()
        {
            // Clicking the button starts a rebind that takes the next key: the label shows "X",
            // RunICK stores the KeyCode as an int, and RunIC holds the control type that holding X
            // must press.
            Run("click ButtonKeyRun", "frames 3", "key X", "frames 2");
            Assert.Equal("X", Find<UILabel>("ButtonKeyRun/Label").text);
            Assert.Equal((int)KeyCode.X, PlayerPrefs.GetInt("RunICK"));
            var run = (InputControlType)PlayerPrefs.GetInt("RunIC");
            Run("hold X", "frames 1");
            Assert.True(InputManager.ActiveDevice.GetControl(run).IsPressed);

            // Escape during a rebind cancels it: the label keeps "Space", JumpIC stays unset so
            // the -1 default comes back, and the Escape does not close MenuShopGui.
            Run("release X", "click ButtonKeyJump", "frames 3", "key Escape", "frames 2");
            Assert.Equal("Space", Find<UILabel>("ButtonKeyJump/Label").text);
            Assert.Equal(-1, PlayerPrefs.GetInt("JumpIC", -1));
            Assert.True(Commands.Obj("MenuShopGui").activeSelf);
        }

        // A pad as Unity's joystick input serves it: its button A is down while `down` is set.
        class Pad : UnityInputDeviceProfile, InputControlSource
        {
            /// <summary>
            /// Read through GetValue, so flipping this field presses or releases the pad's button.
            /// </summary>
            public bool down;

            public Pad()
            {
                JoystickNames = new[] { "Pad" };
                // Maps the joystick button handled as "A" to Action1 and reads its state from this
                // object.
                ButtonMappings = new[] { new InputControlMapping { Handle = "A", Target = InputControlType.Action1, Source = this } };
            }

            public float GetValue() { return down ? 1f : 0f; }
        }

        [Fact]
        public void RebindOnAPadPassesOverKeysAndTakesAPadButton()
        {
            var pad = new Pad();
            // The active device is replaced by one built from the Pad profile, so the rebind sees
            // a pad.
            InputManager.DetachDevice(InputManager.ActiveDevice);
            InputManager.AttachDevice(new UnityInputDevice(pad));
            // On a pad the X key press is passed over; the pad button pressed later is bound
            // instead, shown as "A" and saved as Action1 under RunICJ.
            Run("click ButtonKeyRun", "frames 3", "key X", "frames 2");
            pad.down = true;
            Run("frames 2");
            Assert.Equal("A", Find<UILabel>("ButtonKeyRun/Label").text);
            Assert.Equal((int)InputControlType.Action1, PlayerPrefs.GetInt("RunICJ"));
        }

        [Fact]
        public void PromptAnswersAreStoredAndHideBothButtons()
        {
            // Yes stores notify as 1 in the stats and NoteFriend in prefs, and hides both prompt
            // buttons; toggling the checkbox afterwards sets notify back to 0.
            Run("click ButtonPromptYes");
            Assert.Equal(1, Stat("notify"));
            Assert.Equal(1, PlayerPrefs.GetInt("NoteFriend"));
            Assert.False(Commands.Obj("ButtonPromptYes").activeSelf || Commands.Obj("ButtonPromptNo").activeSelf);
            Run("click ButtonNotifyFriends");
            Assert.Equal(0, Stat("notify"));

            // After the restart the checkbox reflects the stored 0, and with difficulty 1 the
            // prompt turns to a Congratulations text whose No answer records reviewed as 1.
            Seed(("difficulty", 1));
            Assert.False(Find<UICheckbox>("ButtonNotifyFriends").isChecked);
            Assert.StartsWith("Congratulations", Find<UILabel>("PromptLabel").text);
            Run("click ButtonPromptNo");
            Assert.Equal(1, Stat("reviewed"));
            Assert.False(Commands.Obj("ButtonPromptYes").activeSelf || Commands.Obj("ButtonPromptNo").activeSelf);
        }

        [Fact]
        public void ShopBuysWithEnoughEggsAndRefusesWithTooFew()
        {
            // With 3000 experience item 500 is priced at 10 eggs or 1 gold egg; the 15 eggs do not
            // buy item 501, but buying item 500 leaves 15 - 10 = 5.
            Seed(("experience", 3000), ("eggs", 15));
            Assert.Equal(" 10  or  ", Find<UILabel>("Item500/Prices/LabelNorm").text);
            Assert.Equal(" 1", Find<UILabel>("Item500/Prices/LabelGold").text);
            Run("click ButtonShopBuy501");
            Assert.True(Heard("Not enough Eggs"));
            Assert.Equal(15, Stat("eggs"));
            Assert.True(Commands.Obj("Item501").activeSelf);

            Run("click ButtonShopBuy500");
            Assert.True(Heard("Hot Stuff item unlocked"));
            Assert.Equal(5, Stat("eggs"));
            Assert.Equal("5", Find<UILabel>("ShopEggs").text);
            Assert.False(Commands.Obj("Item500").activeSelf);

            // Escape closes the shop and the menu greets the player again.
            Run("key Escape");
            Assert.False(Commands.Obj("MenuShopGui").activeSelf);
            Assert.True(Heard("Welcome,"));
        }

        [Fact]
        public void WorkshopGuideAndTermsOpenInTheOverlay()
        {
            Run("click ButtonWorkshopGuide");
            // Only fragments of LastOverlay, the address last opened in the overlay, are checked.
            Assert.Contains("filedetails/?id=379098990", SteamStandIn.LastOverlay);
            Run("click ButtonWorkshopTerms");
            Assert.Contains("workshoplegalagreement", SteamStandIn.LastOverlay);
        }

        [Fact]
        public void PasteAKeyThenCancelTheRegisterMenu()
        {
            GUIUtility.systemCopyBuffer = "ABCD-1234";
            // The paste button copies the system clipboard into the key field.
            Run("click ButtonPasteKey");
            Assert.Equal("ABCD-1234", Find<UIInput>("InputKey").text);
            // The clip command replaces the clipboard, and Ctrl+V in the field pastes the new text
            // over the old.
            Run("clip WXYZ 9876", "hold LeftControl", "key V", "release LeftControl");
            Assert.Equal("WXYZ 9876", Find<UIInput>("InputKey").text);
            Run("click ButtonRegisterCancel");
            Assert.False(Commands.Obj("MenuRegisterKey").activeSelf);
        }

        [Fact]
        public void MenuTrackPlaysAndPauseInALevelSwitchesToItAndBack()
        {
            Run("wait 4");
            var music = Find<AudioSource>("ClientServer");
            Assert.True(music.isPlaying);
            Assert.Equal("MenuMusic", music.clip.name);
            // Once the menu has loaded, the menu track plays at volume 0.4 on the ClientServer
            // source.
            Assert.Equal(0.4f, music.volume, 3);

            // Entering a level switches to its track; each Escape toggles the pause menu, which
            // swaps the menu track in and back, and the level track is still playing at the end.
            Run("load level1", "wait 6");
            Assert.Equal("LevelMusic", music.clip.name);
            Run("key Escape", "wait 6");
            Assert.Equal("MenuMusic", music.clip.name);
            Run("key Escape", "wait 6");
            Assert.Equal("LevelMusic", music.clip.name);
            Assert.True(music.isPlaying);
        }

        // J2: each scene's copy hands over its level track (the menu falls back to it) and an ambience whose
        // bundle is missing; the failed load holds up no later scene's tracks.
        [Fact]
        public void AMusicBundleThatFailedToLoadHoldsUpNoLaterTrack()
        {
            Run("wait 4");
            MusicManager.Instance.LevelMusicName = "Theme";
            for (int i = 0; i < 2; i++)
            {
                var go = new GameObject("SceneMusic");
                // The object stays inactive while its fields are set, so the component's
                // activation code sees all of them once SetActive(true) runs.
                go.SetActive(false);
                var copy = go.AddComponent<MusicManager>();
                copy.LevelMusicName = "Theme";
                // Each pass uses a fresh clip, Theme0 then Theme1, so Assert.Same shows the second
                // scene's track took over despite the first scene's failed ambience load.
                copy.LevelMusic = new AudioClip("Theme" + i, 120f);
                copy.AmbientMusicName = copy.AmbientMusicBundle = "wind";
                go.SetActive(true);
                Run("wait 6");
                Assert.Same(copy.LevelMusic, Find<AudioSource>("ClientServer").clip);
            }
        }

        // J2: the finale's track plays once; the menu track after it loops again.
        [Fact]
        public void MenuTrackLoopsAgainAfterTheFinaleTrack()
        {
            // Touching Finish in level11 starts the finale track with loop off; loading the main
            // menu afterwards turns loop back on for the menu track.
            Run("load level11", "wait 2", "touch Ostrich1 Finish", "wait 3");
            var music = Find<AudioSource>("ClientServer");
            Assert.Equal("AdditionalMusic", music.clip.name);
            Assert.False(music.loop);
            Run("load MainMenu", "wait 6");
            Assert.Equal("MenuMusic", music.clip.name);
            Assert.True(music.loop);
        }
    }
}
