/*
 * Counts elapsed time in a static field that resets on each level load, and shows it as mm:ss on
 * the attached UILabel.
 */
using UnityEngine;

public class LabelTime : MonoBehaviour
{
	UILabel label;
	public static float startTime = 0;

	void Awake()
	{
		label = GetComponent<UILabel> ();
	}

	void OnLevelWasLoaded()
	{
		LabelTime.startTime = 0;
	}

	void Update()
	{
		LabelTime.startTime += Time.deltaTime;
		int hundredths = (int)(LabelTime.startTime * 100);
		// For example, 125.37 s is 12537 hundredths, which gives 2 minutes and 5 seconds.
		int m = hundredths / 6000;
		int s = (hundredths % 6000) / 100;
		label.text = string.Format ("{0:00}:{1:00}", m, s);
	}

}
