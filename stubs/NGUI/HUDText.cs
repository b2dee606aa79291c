// Stand-in for the NGUI: HUD Text add-on: keeps the lines it shows (colour, stay time) and prints each through the host.
using System.Collections.Generic;
using UnityEngine;
using UnityStub;

public class HUDText : MonoBehaviour
{
	public const float FadeTime = 1f;

	public class Line
	{
		public string text;
		public Color color;
		public float stayDuration;
		public float hideAt;
	}

	public List<Line> lines = new List<Line>();

	public void Add(object obj, Color c, float stayDuration)
	{
		Line line = new Line();
		line.text = obj == null ? "" : obj.ToString();
		line.color = c;
		line.stayDuration = stayDuration;
		line.hideAt = Time.realtimeSinceStartup + stayDuration + FadeTime;
		lines.Add(line);
		Engine.Print("[HUD " + name + "] " + line.text.Replace("\n", " | "));
	}

	public List<Line> CurrentLines()
	{
		float now = Time.realtimeSinceStartup;
		lines.RemoveAll(l => l.hideAt <= now);
		return lines;
	}

	void Update()
	{
		CurrentLines();
	}
}
