/*
 * Spawns chicken objects from a nest on a timer, only on the Photon master client or when offline.
 * Awake decides whether the nest runs at all and, offline, raises the spawn cap; the first Update
 * starts a single CreateChicken coroutine. That coroutine waits a random start delay, then loops
 * forever, spawning one chicken per random interval while under the cap and handing each spawned
 * child the nest and its spawn circle.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ChickenNest : MonoBehaviour {

    public GameObject chicken;
    /// <summary>
    /// Minimum and maximum, in seconds, of the random wait before the first spawn.
    /// </summary>
    public Vector2 startDelay;
    public Vector2 generatorDelay;
    /// <summary>
    /// Spawn cap; 0 means unlimited, because CreateChicken tests max2Generate == 0 first.
    /// </summary>
    public int max2Generate;

    // minimum difficulty level at which this nest is active
    public int difficultyStart;

    // generated 'over' the nest
    public bool restrictPosition;

    [HideInInspector]
    public int generated = 0;
    private SphereCollider unitCircle;
    private bool isStarted = false;
    private SteamManager steamManager;

    public bool isForMaster = true;

    //--------------------------------------
    //
    //--------------------------------------

    void Awake() {
        if (PhotonNetwork.connected) { 
            if (!PhotonNetwork.isMasterClient) {
                // slave - no initialization at all, just disable
                // all netwok-related behaviours are intialized on master client
                enabled = false;
                return;
            }
        } else {
            if (max2Generate > 1) {
                // Offline play gets 50% more chickens, rounded up: 3 becomes CeilToInt(4.5) = 5.
                // Caps of 0 (unlimited) and 1 are left unchanged.
                max2Generate = Mathf.CeilToInt(max2Generate * 1.5f);
            }
        }

        
        unitCircle = GetComponent<SphereCollider>();
        steamManager = FindObjectOfType(typeof(SteamManager)) as SteamManager;
        // disable to not interfere on lower difficulty levels
        if (steamManager.Difficulty < difficultyStart) {
            gameObject.SetActive(false);
        }
    }

    //--------------------------------------
    //
    //--------------------------------------
    void Update() {
        // The flag makes the coroutine start only once; without it, every frame would start
        // another spawner.
        if (!isStarted) {
            isStarted = true;
            StartCoroutine(CreateChicken());
        }
    }

    //--------------------------------------
    //
    //--------------------------------------
    IEnumerator CreateChicken() {
        float rndStart = Random.Range(startDelay.x, startDelay.y);
        yield return new WaitForSeconds(rndStart);
        while (true) {
            if (max2Generate == 0 || max2Generate > generated) {
		
                // default position is nest's position
		        Vector3 pos = transform.position;
		        // Spawns at a random point inside the collider's radius on the XZ plane, unless
		        // restrictPosition is set or there is no SphereCollider, in which case the nest's
		        // centre is used.
		        if (unitCircle != null && !restrictPosition) { 
			        Vector2 offset = Random.insideUnitCircle * unitCircle.radius;
			        pos = pos + new Vector3(offset.x, 0, offset.y);
		        }

                Transform spawned = null;
		        if (PhotonNetwork.connected) {
			        spawned = PhotonNetwork.Instantiate(chicken.name, pos + Vector3.up * 0.5f, Quaternion.identity, 0).transform;
		        } else {
			        spawned = PoolManager.Pools["FX"].Spawn(chicken, pos + Vector3.up*0.5f, Quaternion.identity);
		        }
		
		        if (spawned != null) { 
			        // DO NOT REPLACE GetComponent by GetComponent<>
			        // this will fail photon network
			        INestChild nestChild = spawned.GetComponent(typeof(INestChild)) as INestChild;
			        if (nestChild != null) { 
				        nestChild.unitCircle = unitCircle;
				        nestChild.chickenNest = this;
			        }
			
			        // Only successful spawns count toward the cap.
			        generated ++;
		        }
            }

		    // The wait runs even once the cap is reached, so the loop keeps rechecking the cap
		    // every interval.
		    float rndDelay = Random.Range(generatorDelay.x, generatorDelay.y);
		    yield return new WaitForSeconds(rndDelay);
        }
	
    }

}
