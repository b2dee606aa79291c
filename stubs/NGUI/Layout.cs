// Stand-in for NGUI 2.x: table layout, draggable panel and the spring that moves a panel.
using UnityEngine;

public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding;

	// NGUI 2 widgets take their size from localScale, so each active child is one cell of that size.
	public void Reposition()
	{
		Transform t = transform;
		float x = 0f, y = 0f, rowHeight = 0f;
		int inRow = 0;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			Vector3 size = child.localScale;
			Vector3 pos = child.localPosition;
			pos.x = x;
			pos.y = -y;
			child.localPosition = pos;
			x += size.x + padding.x;
			if (size.y > rowHeight) rowHeight = size.y;
			if (columns > 0 && ++inRow >= columns)
			{
				x = 0f;
				y += rowHeight + padding.y;
				rowHeight = 0f;
				inRow = 0;
			}
		}
	}
}

public class UIDraggablePanel : IgnoreTimeScale
{
	/// <summary>
	/// Only holds the settings: unlike NGUI's UIDraggablePanel, this stub does no dragging,
	/// scrolling or momentum.
	/// </summary>
	public float momentumAmount = 35f;
	public Vector3 scale = Vector3.one;

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	public Vector3 currentMomentum { get; set; }
}

public class SpringPanel : IgnoreTimeScale
{
	public Vector3 target;
	public float strength = 10f;

	protected void Update()
	{
		float delta = RealDelta();
		Vector3 pos = transform.localPosition;
		float k = 1f - (float)System.Math.Exp(-strength * delta);
		pos = pos + (target - pos) * k;
		if ((target - pos).sqrMagnitude < 0.0001f)
		{
			pos = target;
			enabled = false;
		}
		transform.localPosition = pos;
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}
