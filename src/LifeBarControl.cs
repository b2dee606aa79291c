using UnityEngine;

public class LifeBarControl : MonoBehaviour
{
	UIRepeatProgressBar bar;
	void Awake()
	{
		bar = GetComponent<UIRepeatProgressBar> ();
	}

	void Update()
	{
		float delta = Time.deltaTime * 0.5f;
		// The bar rises toward the target ten times faster than it falls.
		if (bar.valueCurrent < SteamManager.LivesCurrent * 100) {
			delta = Time.deltaTime * 5;
		}
		// The target is lives times 100; each step is rounded toward it, so the bar reaches it.
		float next = Mathf.Lerp (bar.valueCurrent, SteamManager.LivesCurrent * 100, delta);
		bar.valueCurrent = next > bar.valueCurrent ? Mathf.CeilToInt (next) : (int)next;
	}
}
