/*
 * Pairs a joint Transform with an effect value, editable in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class NonAffectedJoints{
    public Transform joint;
    public float effect;
}
