// Stand-in for the NGUI example script Spin: turns its transform each frame.
using UnityEngine;

public class Spin : MonoBehaviour
{
	public Vector3 rotationsPerSecond = new Vector3(0f, 0.1f, 0f);

	void Update()
	{
		Vector3 r = rotationsPerSecond * (360f * Time.deltaTime);
		transform.Rotate(r.x, r.y, r.z);
	}
}
