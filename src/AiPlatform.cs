/*
 * Fades a platform in and then out, and deactivates it once it has faded away. Higher difficulty
 * lowers solid, so the platform fades out sooner. Cloud materials are tinted through _TintColor
 * and others through their main color. Static platforms are made opaque once in Start and never
 * fade.
 */
using UnityEngine;


public class AiPlatform : MonoBehaviour
{
    private float CoeffIn = 0.2f;
    private float CoeffOut = 0.08f;
    public float solid = 1f;
    public bool IsStatic = false;

    float startTime;
    Color color;

    private bool isCloud;

    private SteamManager steamManager;


    void Awake()
    {
        steamManager = FindObjectOfType<SteamManager>();

        // Each difficulty level removes 0.2, with a floor of 0.1. For example, difficulty 2 gives
        // 0.6.
        solid -= steamManager.Difficulty * 0.2f;

        if (solid < 0.1f)
        {
            solid = 0.1f;
        }
    }

    void Start()
    {
        startTime = Time.time;

        isCloud = gameObject.renderer.material.name.Contains("cloud");

        if (isCloud)
        {
            color = gameObject.renderer.material.GetColor("_TintColor");
        }
        else
        {
            color = gameObject.renderer.material.color;
        }

        if (IsStatic)
        {
            color.a = 1;
            if (isCloud)
            {
                gameObject.renderer.material.SetColor("_TintColor", color);
            }
            else
            {
                gameObject.renderer.material.color = color;
            }
        }

    }

    void FixedUpdate()
    {
        if (IsStatic)
        {
            return;
        }

        float dt = Time.time - startTime;

        float alpha = dt * CoeffIn;

        if (alpha >= solid)
        {
            // With solid 1, alpha reaches 1 at 5 seconds and jumps to 2 - 0.08t. It stays opaque
            // until about 12.5 seconds and reaches 0 at 25 seconds.
            alpha = solid * 2f - (Time.time - startTime) * CoeffOut;
        }

        if (alpha < 0)
        {
            gameObject.SetActive(false);
            return;
        }

        color.a = alpha;

        if (isCloud)
        {
            gameObject.renderer.material.SetColor("_TintColor", color);
        }
        else
        {
            gameObject.renderer.material.color = color;
        }
    }
}
