/*
 * Slides the object along x at SpeedCoeff units per second while tracking target's z, and freezes
 * while the game is over or paused.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour {

	public float SpeedCoeff = 1.0f;
	public GameObject target;

	void Start () {
	
	}
	
	void Update () {

        if (GameManagerGlobal.IsGameOver || GameManagerGlobal.IsGamePaused)
            return;

        Vector3 pos = this.transform.position;
		pos.x += Time.deltaTime * SpeedCoeff;
		pos.z = target.transform.position.z;
		this.transform.position = pos;
	
	}

}
