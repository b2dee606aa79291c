/*
 * At Awake, mutes the attached audio source on roughly half of instances.
 */
using System;
using UnityEngine;

public class RandomNoSound : MonoBehaviour
{
	public RandomNoSound()
	{
	}

	private void Awake()
	{
		if (UnityEngine.Random.Range(0, 2) == 1)
		{
			base.audio.mute = true;
		}
	}
}
