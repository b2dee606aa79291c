using System.Collections.Generic;
using UnityEngine;

// Table whose active children take places in name order (FriendPlace0, FriendPlace1...), one to a
// row, each place cellSize.y below the last; a hidden child gives its place to the next one.
public class UITablePositioned : MonoBehaviour
{
	public Vector2 cellSize = new Vector2(100f, 100f);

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
		children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		for (int i = 0; i < children.Count; ++i)
		{
			Vector3 pos = children[i].localPosition;
			pos.x = 0f;
			pos.y = -cellSize.y * i;
			children[i].localPosition = pos;
		}
	}
}
