using System.Collections.Generic;
using UnityEngine;

// Grid that lays out its active children in cells of cellWidth by cellHeight, maxPerLine to a line
// (0 keeps them all on one line); inactive children leave no gap.
public class UIGridEx : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = false;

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
		if (sorted)
		{
			children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		}

		int x = 0;
		int y = 0;
		foreach (Transform child in children)
		{
			Vector3 pos = child.localPosition;
			if (arrangement == Arrangement.Horizontal)
			{
				pos.x = cellWidth * x;
				pos.y = -cellHeight * y;
			}
			else
			{
				pos.x = cellWidth * y;
				pos.y = -cellHeight * x;
			}
			child.localPosition = pos;

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
