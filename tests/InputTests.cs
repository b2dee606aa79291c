using InControl;
using OI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class InputTests : GameTest
    {
        static InputControl Jump { get { return InputManager.ActiveDevice.GetControl((InputControlType)PlayerPrefs.GetInt("JumpIC", 70)); } }

        [Fact]
        public void SpaceReachesTheJumpControlForOneFrame()
        {
            Run("key Space");
            Assert.Equal(InputControlType.Button16, Jump.Target);
            Assert.True(Jump.WasPressed);
            Run("frames 1");
            Assert.True(Jump.WasReleased);
        }

        [Fact]
        public void ReboundJumpKeyMovesTheActionAndSurvivesARestart()
        {
            var profile = (KeyboardAndMouseProfileOI)((UnityInputDevice)InputManager.ActiveDevice).Profile;
            PlayerPrefs.SetInt("JumpIC", (int)profile.SetKeyboardSource("JumpICK", KeyCode.J));
            PlayerPrefs.Save();

            Restart();
            Run("key Space");
            Assert.False(Jump.IsPressed);
            Run("key J");
            Assert.True(Jump.WasPressed);
            Assert.Equal("J", Jump.Handle);
        }
    }
}
