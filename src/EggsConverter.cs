/*
 * Shows the eggs converter only once its achievement is earned, and otherwise deactivates the
 * object at wake. The speed achievement spins it at half a rotation per second around z. Without
 * the super achievement its position tween is turned off.
 */
using System;
using UnityEngine;

public class EggsConverter : MonoBehaviour
{
    private SteamManager steamManager;

    private void Awake()
    {
        steamManager = UnityEngine.Object.FindObjectOfType<SteamManager>();
        if (steamManager.IsAchieved(SteamManager.Achievement.EGGS_CONVERTER))
        {
            if (steamManager.IsAchieved(SteamManager.Achievement.EGGS_CONVERTER_SPEED))
            {
                GetComponent<Spin>().rotationsPerSecond = new Vector3(0f, 0f, 0.5f);
            }
            if (!steamManager.IsAchieved(SteamManager.Achievement.EGGS_CONVERTER_SUPER))
            {
                GetComponent<TweenPosition>().enabled = false;
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
