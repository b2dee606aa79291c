using InControl;
using OI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class InputTests : GameTest
    {
        // The island's GameManagerGlobal reads the bindings (JumpIC, 70 by default) when the level loads.
        static InputControl Jump { get { return InputManager.ActiveDevice.GetControl(GameManagerGlobal.InputControlJump); } }

        [Fact]
        public void SpaceReachesTheJumpControlForOneFrame()
        {
            Run("load level1", "key Space");
            Assert.Equal(InputControlType.Button16, Jump.Target);
            Assert.True(Jump.WasPressed);
            Run("frames 1");
            Assert.True(Jump.WasReleased);
        }

        [Fact]
        public void ReboundJumpKeyMovesTheActionAndSurvivesARestart()
        {
            // As GuiAssignKey stores a captured key.
            var profile = (KeyboardAndMouseProfileOI)((UnityInputDevice)InputManager.ActiveDevice).Profile;
            PlayerPrefs.SetInt("JumpIC", (int)profile.SetKeyboardSource("JumpICK", KeyCode.J));
            PlayerPrefs.Save();

            Restart();
            Run("load level1", "key Space");
            Assert.False(Jump.IsPressed);
            Run("key J");
            Assert.True(Jump.WasPressed);
            Assert.Equal("J", Jump.Handle);
        }
    }
}
