/*
 * Each frame, sets the material's main texture offset to elapsed game time times each axis speed,
 * so the texture scrolls steadily.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class ScrollUV : MonoBehaviour
{
	public float scrollSpeed_X = 0.5f;
	public float scrollSpeed_Y = 0.5f;
	
	public void Main()
	{
	}

	public void Update()
	{
		float offsetX = Time.time * this.scrollSpeed_X;
		float offsetY = Time.time * this.scrollSpeed_Y;
		base.renderer.material.mainTextureOffset = new Vector2(offsetX, offsetY);
	}
}
