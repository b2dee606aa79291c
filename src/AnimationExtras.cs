/*
 * Plays animation states once by advancing their time from the real-time clock each frame, so
 * progress ignores Time.timeScale. Each state is dropped from the list once its time reaches its
 * length.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationExtras : MonoBehaviour
{
	private List<AnimationState> states = new List<AnimationState>();
	private float lastRealTime;

	// One-shot anim
	public void PlayOnce(AnimationState state)
	{
		state.time = 0.0f;
		state.weight = 1.0f;
		state.enabled = true;
		states.Add(state);
	}

	void Update()
	{
		for (int i = 0; i < states.Count; i++)
		{
			AnimationState state = states[i];
			state.time += Time.realtimeSinceStartup - lastRealTime;
			if (state.time >= state.length)
			{
				states.Remove(state);
				// Stepping back stops the element that shifted into slot i from being skipped.
				i--;
			}
		}
		lastRealTime = Time.realtimeSinceStartup;
	}
}
