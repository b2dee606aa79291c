using System.Collections.Generic;
using UnityEngine;

// Table whose active children take places in name order (FriendPlace0, FriendPlace1...), columns
// to a row, each place cellSize apart; a hidden child gives its place to the next one.
public class UITablePositioned : MonoBehaviour
{
	public int columns = 1;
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

		int perRow = columns > 0 ? columns : children.Count;
		for (int i = 0; i < children.Count; ++i)
		{
			Vector3 pos = children[i].localPosition;
			pos.x = cellSize.x * (i % perRow);
			pos.y = -cellSize.y * (i / perRow);
			children[i].localPosition = pos;
		}
	}
}
