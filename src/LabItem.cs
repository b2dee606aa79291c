/*
 * Wraps a GameObject as one labyrinth cell, with links to four neighbour cells, a path-type value
 * and the height it had when wrapped.
 */
using UnityEngine;

public class LabItem
{
	/// <summary>
	/// The values are distinct powers of two, so Way can hold several at once as bit flags, e.g.
	/// forward plus right gives 5.
	/// </summary>
	public enum PathType
	{
		noway = 0,
		forward = 1,
		left = 2,
		right = 4,
		back = 8
	}
	public LabItem Forward, Left, Right, Back;
	private GameObject me;
	public float initialY;

	private int pathType;
	public LabItem(GameObject current, int pType)
	{
		me = current;
		pathType = pType;
		initialY = current.transform.position.y;
	}
	public GameObject gameObject
	{
		get { return me; }
	}
	public Transform transform
	{
		get { return me.transform; }
	}
	public int Way
	{
		get { return pathType; }
		set { pathType = value; }
	}

	public Quaternion rotation
	{
		get{ return me.transform.rotation; }
	}
}
