// Stand-in for Energy Bar Toolkit: a bar's integer value between its minimum and maximum, also set as a 0..1 fraction.
using UnityEngine;

public class EnergyBarBase : MonoBehaviour
{
}

public class EnergyBar : EnergyBarBase
{
	public int valueCurrent = 50;
	public int valueMin = 0;
	public int valueMax = 100;

	public float ValueF
	{
		get { return valueMax == valueMin ? 0f : (valueCurrent - valueMin) / (float)(valueMax - valueMin); }
		set { valueCurrent = valueMin + (int)System.Math.Round(System.Math.Clamp(value, 0f, 1f) * (valueMax - valueMin)); }
	}
}
