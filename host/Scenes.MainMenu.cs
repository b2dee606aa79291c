using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void MainMenu()
        {
            Common("Main Camera");
            var panel = Add<UIPanel>("MainUIPanel");
            Add<TweenAlpha>(panel.gameObject).enabled = false;
            New("MenuButtons", panel.gameObject);
            Add<UILabel>("LoadingLabel", panel.gameObject);
        }
    }
}
