// Stand-in for NGUI 2.x: UICamera's selection and touch id, and the tooltip.
using UnityEngine;
using UnityStub;

public class UICamera : MonoBehaviour
{
	public static int currentTouchID = -1;

	static GameObject mSelected;

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null) old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			if (value != null) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	internal static void ResetState()
	{
		mSelected = null;
		currentTouchID = -1;
	}
}

public class UITooltip : MonoBehaviour
{
	public static string text { get; private set; }

	public static void ShowText(string tooltipText)
	{
		text = string.IsNullOrEmpty(tooltipText) ? null : tooltipText;
		// NGUI draws the tooltip; this stub only keeps the text and prints it.
		if (text != null) Engine.Print("[Tooltip] " + text.Replace("\n", " | "));
	}
}
