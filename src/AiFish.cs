/*
 * Makes a fish bob with a looping iTween punch on world Y. A fast fish, or a slow one with
 * KillSlow set, costs 100 progress and deactivates once its collider centre drops below the water
 * surface.
 */
using UnityEngine;

public class AiFish : MonoBehaviour
{
    public bool Slow;
    public bool KillSlow;
    GameObject Water;
    GameManagerGlobal gameManager;
    
    void Awake()
    {
        GameObject OstrichModel = GameObject.Find("OstrichModel");
        gameManager = OstrichModel.GetComponent<GameManagerGlobal>();

        Water = GameObject.Find("Water");
    }
    
    void Start()
    {
        float delay;
        // Slow fish wait 13 to 15 s per punch and fast ones 1.5 to 2.5 s. The punch height is 1.2
        // to 1.7.
        if (Slow)
        {
            delay = Random.Range(13.0f, 15.0f);
        }
        else
        {
            delay = Random.Range(1.5f, 2.5f);
        }

        var jerk = Random.Range(1.2f, 1.7f);

        iTween.PunchPosition(gameObject, iTween.Hash("y", jerk, "space", "World", "delay", delay, "looptype", iTween.LoopType.loop));
    }

    void FixedUpdate()
    {
        if (!Slow || KillSlow)
        {
            if (Water != null)
            {
                if (Water.transform.position.y > gameObject.collider.bounds.center.y)
                {
                    gameManager.DoLostProgress(100);
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
