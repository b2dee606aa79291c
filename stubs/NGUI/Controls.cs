// Stand-in for NGUI 2.x: buttons, checkbox, input, popup list and slider; they hold their state and send NGUI's events.
using System.Collections.Generic;
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	float mLastReal = -1f;

	protected void OnEnable()
	{
		mLastReal = Time.realtimeSinceStartup;
	}

	protected float RealDelta()
	{
		float now = Time.realtimeSinceStartup;
		float delta = mLastReal < 0f ? 0f : now - mLastReal;
		mLastReal = now;
		return delta < 0f ? 0f : delta;
	}
}

public class UIButtonColor : MonoBehaviour
{
	Color mDefault = Color.white;

	public Color defaultColor
	{
		get { return mDefault; }
		set { mDefault = value; }
	}
}

public class UIButton : UIButtonColor
{
	bool mEnabled = true;

	// As in NGUI, a button with a collider is enabled exactly when its collider is.
	public bool isEnabled
	{
		get
		{
			// With no collider this stub keeps and reports the flag last set, where NGUI reports a
			// button without a collider as disabled.
			Collider col = collider;
			return col != null ? col.enabled : mEnabled;
		}
		set
		{
			mEnabled = value;
			Collider col = collider;
			if (col != null) col.enabled = value;
		}
	}
}

/// <summary>
/// The body is empty, so nothing here moves selection; NGUI's UIButtonKeys moves the selection
/// between buttons with the keyboard or a controller.
/// </summary>
public class UIButtonKeys : MonoBehaviour
{
}

public class UICheckbox : MonoBehaviour
{
	public Transform radioButtonRoot;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";

	bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (mChecked == value) return;
			if (value && radioButtonRoot != null)
			{
				foreach (UICheckbox other in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
				{
					if (other != this && other.radioButtonRoot == radioButtonRoot) other.isChecked = false;
				}
			}
			mChecked = value;
			GameObject target = eventReceiver != null ? eventReceiver : gameObject;
			target.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnClick()
	{
		if (!enabled) return;
		if (radioButtonRoot != null && mChecked) return;
		isChecked = !mChecked;
	}
}

public class UIInput : MonoBehaviour
{
	public GameObject eventReceiver;

	string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public void Submit()
	{
		GameObject target = eventReceiver != null ? eventReceiver : gameObject;
		target.SendMessage("OnSubmit", mText, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();

	string mSelection;

	public string selection
	{
		get { return mSelection; }
		set
		{
			if (mSelection == value) return;
			mSelection = value;
			gameObject.SendMessage("OnSelectionChange", value, SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UISlider : IgnoreTimeScale
{
	public GameObject eventReceiver;
	public int numberOfSteps;

	float mValue = 1f;

	public float sliderValue
	{
		get { return mValue; }
		set
		{
			float v = value < 0f ? 0f : (value > 1f ? 1f : value);
			if (numberOfSteps > 1)
			{
				float steps = numberOfSteps - 1;
				v = (float)System.Math.Round(v * steps) / steps;
			}
			if (v == mValue) return;
			mValue = v;
			GameObject target = eventReceiver != null ? eventReceiver : gameObject;
			target.SendMessage("OnSliderChange", v, SendMessageOptions.DontRequireReceiver);
		}
	}
}
