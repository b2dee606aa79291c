/*
 * Moves the feather effect to whatever enters the trigger and emits 2 to 6 particles.
 */
using System;
using UnityEngine;
public class FireOnTrigger : MonoBehaviour
{

    public ParticleSystem FeatherFX;

    private void OnTriggerEnter(Collider cc)
    {
        int featherCount = UnityEngine.Random.Range(2, 7);
        FeatherFX.transform.position = cc.transform.position;
        FeatherFX.Emit(featherCount);
    }
}
