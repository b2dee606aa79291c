// Stand-in for NGUI 2.x: what NGUI's camera sends on click, hover, typing and selection, driven by the host; and widget state for `show`.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class NGUIHost
{
	public static Action<UILabel> LabelChanged;

	public static void Reset()
	{
		UICamera.ResetState();
		UITooltip.ShowText(null);
	}

	static bool Reachable(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider col = go.collider;
		if (col != null && !col.enabled) return false;
		UnityEngine.UI.Selectable selectable = go.GetComponent<UnityEngine.UI.Selectable>();
		if (selectable != null && !selectable.interactable) return false;
		UIButton button = go.GetComponent<UIButton>();
		return button == null || button.isEnabled;
	}

	public static bool Click(GameObject go)
	{
		if (!Reachable(go)) return false;
		// -1 is the touch id NGUI gives the left mouse button.
		UICamera.currentTouchID = -1;
		UICamera.selectedObject = go;
		// NGUI's UICamera sends OnPress true and then false around a click; here only OnClick is
		// sent, once the object is selected.
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	public static bool Hover(GameObject go, bool over)
	{
		if (over && !Reachable(go)) return false;
		if (go == null) return false;
		go.SendMessage("OnHover", over, SendMessageOptions.DontRequireReceiver);
		// NGUI itself sends only OnHover; OnMouseEnter and OnMouseExit, which Unity raises for
		// colliders under the mouse, are sent here as well.
		go.SendMessage(over ? "OnMouseEnter" : "OnMouseExit", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	static UIInput FindInput(GameObject go)
	{
		UIInput input = go.GetComponent<UIInput>();
		if (input == null) input = go.GetComponentInChildren<UIInput>();
		if (input == null) throw new ArgumentException(go.name + " has no UIInput");
		return input;
	}

	public static void Type(GameObject go, string text)
	{
		FindInput(go).text = text;
	}

	public static void Submit(GameObject go)
	{
		FindInput(go).Submit();
	}

	public static void Set(GameObject go, string value)
	{
		UISlider slider = go.GetComponent<UISlider>();
		if (slider != null)
		{
			float v;
			if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
				throw new ArgumentException("slider value must be a number from 0 to 1: " + value);
			slider.sliderValue = v;
			return;
		}
		UIPopupList popup = go.GetComponent<UIPopupList>();
		if (popup != null)
		{
			string item = popup.items.Find(i => i == value);
			if (item == null) item = popup.items.Find(i => string.Equals(i, value, StringComparison.OrdinalIgnoreCase));
			int index;
			if (item == null && int.TryParse(value, out index) && index >= 0 && index < popup.items.Count) item = popup.items[index];
			if (item == null) throw new ArgumentException("no item '" + value + "' in [" + string.Join(", ", popup.items) + "]");
			popup.selection = item;
			return;
		}
		UICheckbox checkbox = go.GetComponent<UICheckbox>();
		if (checkbox != null)
		{
			bool b;
			if (!bool.TryParse(value, out b)) throw new ArgumentException("checkbox value must be true or false: " + value);
			checkbox.isChecked = b;
			return;
		}
		throw new ArgumentException(go.name + " has no slider, popup list or checkbox");
	}

	static string F(float f)
	{
		return f.ToString("0.##", CultureInfo.InvariantCulture);
	}

	static string Hex(Color c)
	{
		return Byte(c.r) + Byte(c.g) + Byte(c.b);
	}

	static string Byte(float f)
	{
		return ((int)Math.Round((f < 0f ? 0f : (f > 1f ? 1f : f)) * 255f)).ToString("X2");
	}

	public static string Describe(GameObject go)
	{
		List<string> parts = new List<string>();
		foreach (UIWidget w in go.GetComponents<UIWidget>())
		{
			UILabel label = w as UILabel;
			UITexture tex = w as UITexture;
			string kind = label != null ? "label \"" + label.text.Replace("\n", "\\n") + "\"" : tex != null ? "texture " + (tex.mainTexture != null ? tex.mainTexture.name + " " + tex.mainTexture.width + "x" + tex.mainTexture.height : "none") : w.GetType().Name;
			parts.Add(kind + " color " + Hex(w.color) + " alpha " + F(w.color.a));
		}
		UnityEngine.UI.Text text = go.GetComponent<UnityEngine.UI.Text>();
		if (text != null) parts.Add("text \"" + text.text + "\"");
		UIButton button = go.GetComponent<UIButton>();
		if (button != null) parts.Add("button " + (button.isEnabled ? "enabled" : "disabled"));
		UICheckbox checkbox = go.GetComponent<UICheckbox>();
		if (checkbox != null) parts.Add("checkbox " + (checkbox.isChecked ? "checked" : "unchecked") + (checkbox.enabled ? "" : " (locked)"));
		UISlider slider = go.GetComponent<UISlider>();
		if (slider != null) parts.Add("slider " + F(slider.sliderValue));
		UIInput input = go.GetComponent<UIInput>();
		if (input != null) parts.Add("input \"" + input.text + "\"");
		UIPopupList popup = go.GetComponent<UIPopupList>();
		if (popup != null) parts.Add("popup \"" + popup.selection + "\" of [" + string.Join(", ", popup.items) + "]");
		UIPanel panel = go.GetComponent<UIPanel>();
		if (panel != null) parts.Add("panel alpha " + F(panel.alpha));
		foreach (UITweener tw in go.GetComponents<UITweener>())
			parts.Add(tw.GetType().Name + " " + (tw.enabled ? "playing " + (tw.forward ? "forward" : "back") : "stopped") + " at " + F(tw.factor));
		HUDText hud = go.GetComponent<HUDText>();
		if (hud != null)
		{
			List<HUDText.Line> lines = hud.CurrentLines();
			parts.Add("hud " + lines.Count + " line(s)");
			foreach (HUDText.Line l in lines) parts.Add("  [" + Hex(l.color) + "] " + l.text.Replace("\n", " | "));
		}
		if (UICamera.selectedObject == go) parts.Add("selected");
		return string.Join("\n", parts);
	}
}
