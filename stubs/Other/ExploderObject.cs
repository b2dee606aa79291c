// Stand-in for Exploder: Explode() breaks every active object tagged "Exploder" within Radius of the exploder (hides it and reports it).
using UnityEngine;

public class ExploderObject : MonoBehaviour
{
	public float Radius = 2f;

	public void Explode()
	{
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Exploder"))
		{
			if (Vector3.Distance(go.transform.position, transform.position) > Radius)
				continue;
			go.SetActive(false);
			UnityStub.Engine.Print("Exploder: " + go.name + " exploded");
		}
	}
}
