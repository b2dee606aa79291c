using System.Collections.Generic;
using UnityEngine;

// Grid that lays out its active children on one line, cellWidth apart; inactive children leave no gap.
public class UIGridEx : MonoBehaviour
{
	public float cellWidth = 200f;

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf)
			{
				children.Add(child);
			}
		}

		for (int x = 0; x < children.Count; ++x)
		{
			Vector3 pos = children[x].localPosition;
			pos.x = cellWidth * x;
			pos.y = 0f;
			children[x].localPosition = pos;
		}
	}
}
