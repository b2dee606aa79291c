/*
 * A trigger gate that picks a color filter when the player walks through it. Crossing sends the
 * gate's id to both the main and menu FilterControlCamera and stores it as the filter preference.
 * A gate whose filter SteamManager reports as locked shows the lock material at half scale and
 * turns on the image's collider.
 */
using UnityEngine;
using InControl;

public class FilterControl : MonoBehaviour {

    public FilterControlCamera mainCameraFilter;
    public FilterControlCamera menuCameraFilter;
    public GameObject shield;
  public MeshRenderer imgRenderer;
  public Material lockMat;
    public int id;

    SteamManager steamManager;

    void Awake()
    {
        steamManager = GameObject.FindObjectOfType <SteamManager>();
    }

  void Start() {
	// A negative id skips the lock check entirely.
	if (id >= 0 && !steamManager.IsFilterUnlocked(id)) {
	    imgRenderer.material = lockMat;
	    imgRenderer.transform.localScale = imgRenderer.transform.localScale*0.5f;
	    imgRenderer.gameObject.collider.enabled = true;
	}
  }
    /// <summary>
    /// Stops the filter being applied again on every frame the player stays inside; each new entry
    /// clears it.
    /// </summary>
    bool triggered = false;
    
    void OnTriggerEnter(Collider other) {
      if (other.tag == "Player") {
        triggered = false;
      }
    }

    void OnTriggerStay(Collider other) {
      if (triggered == true)
        return;

      if (other.tag == "Player") {
        int ordinate;
        // A gate turned past 200 degrees around Y faces the other way, so the side test's sign is
        // flipped.
        if (transform.rotation.eulerAngles.y > 200)
          ordinate = -1;
        else
          ordinate = 1;
        // The sign of the cross product's y tells which side of the gate the player is on. The
        // distance above 0.3 keeps a player standing at the gate's center from firing it.
        if (Vector3.Cross(other.transform.position - transform.position, transform.right).y * ordinate > 0 && Vector3.Distance(other.transform.position, transform.position) > 0.3f) {
          triggered = true;
          mainCameraFilter.ChangeLut(id);
          menuCameraFilter.ChangeLut(id);

          PlayerPrefs.SetInt("filter", id);
          PlayerPrefs.Save();
        }
      }
    }
}
