using UnityEngine;

// only removes oujt of world chickens or meat chunks, which could go outworld sometimes
public class DestroyOutOfWorld : MonoBehaviour {

    /// <summary>
    /// Hides rather than destroys, so pooled objects can be reused; anything below y 0 counts as
    /// out of the world.
    /// </summary>
    void FixedUpdate() {
        if (gameObject.transform.position.y < 0) {
            gameObject.SetActive(false);
        }
    }
}
