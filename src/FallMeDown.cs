/*
 * Gives a rigidbody a single impulse through the ICanFall method HitMeOnce; Start and Update do
 * nothing.
 */
using UnityEngine;
public class FallMeDown : MonoBehaviour, ICanFall
{
    public float x;
    public float y;
    public float z;
    private bool _applyOnce;

    void Start()
    {

    }

    void Update()
    {

    }

    public void HitMeOnce()
    {
        if (rigidbody != null && !_applyOnce)
        {
            _applyOnce = true;
            // The force acts above the position by the collider height minus 5: a height of 12
            // gives 7 units up.
            rigidbody.AddForceAtPosition(new Vector3(x, y, z),
                                          rigidbody.transform.position + new Vector3(0.0f, collider.bounds.size.y - 5, 0.0f),
                                          ForceMode.Impulse);
        }
    }
}
