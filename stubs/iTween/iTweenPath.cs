// Stand-in for iTween's visual path editor add-on: a list of world-space nodes, read forward or back.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public List<Vector3> nodes = new List<Vector3>();

	public Vector3[] nodesForward()
	{
		return nodes.ToArray();
	}

	public Vector3[] nodesReverted()
	{
		Vector3[] back = nodes.ToArray();
		System.Array.Reverse(back);
		return back;
	}
}
