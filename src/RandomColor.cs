/*
 * About four in five instances get a tinted skin. Awake draws 0 to 4 and, for any non-zero draw,
 * zeroes colour channels on the first material of the first transform whose name contains "skin".
 * That transform is found depth-first, starting with this object itself.
 */
using System;
using UnityEngine;

public class RandomColor : MonoBehaviour
{
	public RandomColor()
	{
	}

	private void Awake()
	{
		int tint = UnityEngine.Random.Range(0, 5);
		if (tint > 0)
		{
			Transform skinBone = this.SearchHierarchyForBone(base.gameObject.transform, "skin");
			Color color = skinBone.renderer.materials[0].color;
			switch (tint)
			{
				// Case 1 keeps red and green, 2 keeps blue only, 3 keeps red only, and 4 keeps
				// green only.
				case 1:
				{
					color.b = 0f;
					break;
				}
				case 2:
				{
					color.g = 0f;
					color.r = 0f;
					break;
				}
				case 3:
				{
					color.g = 0f;
					color.b = 0f;
					break;
				}
				case 4:
				{
					color.r = 0f;
					color.b = 0f;
					break;
				}
			}
			skinBone.renderer.materials[0].color = color;
		}
	}

	public Transform SearchHierarchyForBone(Transform current, string name)
	{
		if (current.name.Contains(name))
		{
			return current;
		}
		for (int i = 0; i < current.childCount; i++)
		{
			Transform found = this.SearchHierarchyForBone(current.GetChild(i), name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
