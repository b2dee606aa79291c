/*
 * Holds a hidden flag plus object and camera fields; Start and Update are empty.
 */
using UnityEngine;

public class HideUI : MonoBehaviour
{
	bool isHidden = false;
	GameObject ostrich;
	Camera cam;

	void Start()
	{
	}

	void Update()
	{
	}
}
