/*
 * Tests that settings changed in the menus or the nest take effect after Restart, along with
 * checks on pad labels, device-change handlers, island sounds, terrain, the companion, the clock
 * and the rain. Each test drives the game with Run commands, may call Restart, and then reads
 * components through Find and Commands.Obj. Tests that check for errors read the Said lines, and
 * some tests clear Said first.
 */
using System;
using System.Linq;
using System.Reflection;
using Host;
using InControl;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Issue 17: saved settings a player changes, applied at the next start (J3), and the world's small rules.
    public class SettingsTests : GameTest
    {
        static GameObject Player { get { return NetworkHelper.Instance.main_player; } }

        // The camera's yaw after one frame of the mouse moved right on island 1.
        float Turn()
        {
            // Waiting five frames after the load lets the camera settle before the yaw is read.
            Run("load level1", "frames 5");
            float before = Camera.main.transform.eulerAngles.y;
            // The axis is reset to 0, so only one frame of mouse movement is measured.
            Run("axis Mouse X 1", "frames 1", "axis Mouse X 0");
            // The turn is wrapped into the range -180 to 180, so a pass across 0 counts as a small
            // turn: from 359 to 1 gives (1 - 359 + 540) % 360 - 180 = 2.
            return (Camera.main.transform.eulerAngles.y - before + 540f) % 360f - 180f;
        }

        [Fact]
        public void QualityChosenInTheMenuIsAppliedAtTheNextStart()
        {
            Run("set PopupQuality Simple");
            Restart();
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            Assert.Equal("Simple", Find<UIPopupList>("PopupQuality").selection);
        }

        [Fact]
        public void CameraSensitivityIsAppliedAtTheNextStart()
        {
            // The default turn is measured before the slider changes, so the two runs can be
            // compared.
            float normal = Turn();
            Run("load MainMenu", "set CameraSensSlider 0.8");
            Restart();
            // The nonzero check keeps the next assert meaningful, since twice 0 is also 0.
            Assert.NotEqual(0f, normal);
            // A slider value of 0.8 is expected to double the default turn, compared to three
            // decimal places.
            Assert.Equal(2f * normal, Turn(), 3);
        }

        [Fact]
        public void FilterChosenInTheNestIsAppliedAtTheNextStart()
        {
            // The filter is unlocked first. The player is then placed one unit in front of the
            // filter object, which it touches and stays on.
            UnityEngine.Object.FindObjectOfType<SteamManager>().UnlockPhotoFilter(2);
            Run("load Nest", "frames 2");
            Player.transform.position = Commands.Obj("FilterNegative").transform.position + Vector3.forward;
            Run("touch FilterNegative Ostrich1", "stay FilterNegative Ostrich1");
            Restart();
            // After the restart, the chosen filter turns the LUT correction on with texture Lut2
            // and the curves correction off.
            Assert.Equal("Lut2", Find<ColorCorrectionLut>("Main Camera").lutTexture.name);
            Assert.True(Find<ColorCorrectionLut>("Main Camera").enabled);
            Assert.False(Find<ColorCorrectionCurves>("Main Camera").enabled);
        }

        [Fact]
        public void BoundPhotoKeyIsShownAtTheNextStart()
        {
            // T is shown before any rebinding. Clicking the button and then pressing P rebinds the
            // photo key.
            Assert.Equal("T", Find<UILabel>("CameraHotKeyLabel").text);
            Run("click ButtonKeyPhoto", "frames 3", "key P", "frames 2");
            Restart();
            Assert.Equal("P", Find<UILabel>("CameraHotKeyLabel").text);
        }

        // A pad that another backend serves (XInput, say): an InControl device with no Unity profile.
        class XPad : InputDevice
        {
            /// <summary>
            /// Only Action2 to Action4 get names (B, X and Y), and the test expects the menu and
            /// island texts to use them.
            /// </summary>
            public XPad() : base("XInput Pad")
            {
                AddControl(InputControlType.Action2, () => "B", true);
                AddControl(InputControlType.Action3, () => "X", true);
                AddControl(InputControlType.Action4, () => "Y", true);
            }
        }

        [Fact]
        public void APadOfAnotherBackendNamesItsButtonsInTheMenuAndOnTheIsland()
        {
            // The current device is detached, so the XPad is the pad that is attached.
            InputManager.DetachDevice(InputManager.ActiveDevice);
            InputManager.AttachDevice(new XPad());
            Run("load MainMenu", "frames 1");
            Assert.Equal("Y", Find<UILabel>("CameraHotKeyLabel").text);
            Assert.Equal("Left Stick", Find<UILabel>("01LabelKeysMovement").text);
            Assert.Equal("Right stick rotates the camera, B goes back", Find<UILabel>("LabelInstructionsRotate").text);

            // Said is cleared, so only lines logged during the island load and the sign touch are
            // checked for errors.
            Said.Clear();
            Run("load level1", "frames 5", "touch Sign01 Ostrich1", "frames 1");
            Assert.Contains("Press [00FF00]X[-] to check", Find<UILabel>("LabelCornerMessage").text);
            Assert.DoesNotContain(Said, l => l.StartsWith("Error"));
        }

        // The device-change handlers that InControl holds for objects of type T, destroyed or not.
        static int DeviceHandlers<T>()
        {
            // The private static event is read by reflection. A null value means no handlers are
            // attached.
            var handlers = (Delegate)typeof(InputManager).GetField("OnActiveDeviceChanged", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Only invocation targets of type T are counted, whether or not their objects have
            // been destroyed.
            return handlers == null ? 0 : handlers.GetInvocationList().Count(h => h.Target is T);
        }

        [Fact]
        public void DeviceChangeHandlersGoWithTheirLabelsAndSigns()
        {
            GameObject settings = Commands.Obj("MenuSettings");
            // After two disable and enable cycles the test expects exactly one handler, not three.
            for (int i = 0; i < 2; i++) { settings.SetActive(false); settings.SetActive(true); }
            Assert.Equal(1, DeviceHandlers<LabelInstructionsRotate>());
            Run("load level1", "frames 5");
            // Loading the island is expected to drop the menu label's handler and to add handlers
            // for the signs. Loading the map then drops those as well.
            Assert.Equal(0, DeviceHandlers<LabelInstructionsRotate>());
            Assert.NotEqual(0, DeviceHandlers<Sign>());
            Run("load map", "frames 1");
            Assert.Equal(0, DeviceHandlers<Sign>());
        }

        [Fact]
        public void SoundVolumeIsAppliedToTheIslandSoundsAndAMissingBundleLeavesThemSilent()
        {
            Run("set SoundSlider 0.2");
            Restart();
            Run("load level1", "wait 2");
            var surf = Find<AudioSource>("Surf");
            // The expected volume is the slider value times the source's own SoundMod; for
            // example, 0.2 × 0.5 = 0.1.
            Assert.Equal(0.2f * Find<SoundControl>("Surf").SoundMod, surf.volume, 3);
            // With the bundle missing, the source has no clip and does not play.
            Assert.Null(surf.clip);
            Assert.False(surf.isPlaying);
        }

        // Six more island sounds of their own (the last two share one) load during play without an error.
        [Fact]
        public void ManyIslandSoundsLoadWithoutAnError()
        {
            Run("load level1", "frames 2");
            for (int i = 0; i < 7; i++)
            {
                var sound = new GameObject("Sound" + i).AddComponent<AudioSource>().gameObject.AddComponent<SoundControl>();
                // Math.Min caps the index at 5, so i = 6 reuses sound5.
                sound.AudioName = "sound" + System.Math.Min(i, 5);
                sound.AudioBundle = "sounds";
            }
            // The wait gives the loads time to finish before the log is checked.
            Run("wait 3");
            Assert.DoesNotContain(Said, l => l.StartsWith("Error"));
        }

        [Fact]
        public void TerrainAndLightmapsAreKeptAcrossScenesAndTheTerrainIsOffInTheNest()
        {
            // The terrain is taken before any load, so Assert.Same shows that the island reuses
            // that same object.
            Terrain terrain = Find<Terrain>("IslandTerrain");
            Run("load level1", "frames 1");
            Assert.Same(terrain, Find<Terrain>("IslandTerrain"));
            Assert.True(terrain.enabled);
            Assert.Equal(2, LightmapSettings.lightmaps.Length);
            Run("load Nest", "frames 1");
            // In the Nest both the terrain and its collider are off, and loading level2 turns both
            // back on.
            Assert.False(terrain.enabled);
            Assert.False(terrain.collider.enabled);
            Run("load level2", "frames 1");
            Assert.True(terrain.enabled && terrain.collider.enabled);
        }

        [Fact]
        public void CompanionFallenBelowTheWorldIsHidden()
        {
            // The stat is stored before Restart, so the restarted game reads it.
            SteamUserStats.SetStat("comp_0", 0);
            SteamUserStats.StoreStats();
            Restart();
            Run("load level1", "frames 5");
            // Single throws unless exactly one chicken is a companion.
            GameObject chicken = UnityEngine.Object.FindObjectsOfType<AiChicken>().Single(c => c.isCompanion).gameObject;
            Run("frames 5");
            Assert.True(chicken.activeSelf);
            // A y of -1 puts the chicken below the world, and one frame later it is expected to be
            // inactive.
            chicken.transform.position = new Vector3(2f, -1f, 2f);
            Run("frames 1");
            Assert.False(chicken.activeSelf);
        }

        [Fact]
        public void ClockStartsAgainOnEachIsland()
        {
            Run("load level1", "wait 5.5");
            // 5.5 seconds shows as 00:05, so the fraction is dropped. 2.5 seconds on level2 shows
            // 00:02, so the clock starts again from zero.
            Assert.Equal("00:05", Find<UILabel>("LabelTime").text);
            Run("load level2", "wait 2.5");
            Assert.Equal("00:02", Find<UILabel>("LabelTime").text);
        }

        [Fact]
        public void RainFollowsTheOstrichOnTheWater()
        {
            // Holding D and W together for one second moves the ostrich to positive x and z.
            Run("load level1", "frames 5", "hold D", "hold W", "wait 1", "release D", "release W", "frames 1");
            Vector3 rain = Commands.Obj("Rain").transform.position, ostrich = Player.transform.position;
            Assert.True(ostrich.x > 1f && ostrich.z > 1f);
            Assert.Equal(Commands.Obj("Water").transform.position.y, rain.y);
            // Only the horizontal distance is checked: the ostrich's y is replaced by the rain's,
            // with a tolerance of 0.05.
            Assert.True(Vector3.Distance(new Vector3(ostrich.x, rain.y, ostrich.z), rain) < 0.05f);
        }
    }
}
