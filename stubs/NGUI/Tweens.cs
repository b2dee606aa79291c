// Stand-in for NGUI 2.x tweens: a value moved frame by frame from `from` to `to` over `duration`, forward or back.
using UnityEngine;

/// <summary>
/// Only Linear and EaseInOut curves exist here, and a Once tween that reaches its end just disables
/// itself; NGUI's tweener also offers curves such as EaseIn and EaseOut and calls its finish
/// callbacks.
/// </summary>
public abstract class UITweener : IgnoreTimeScale
{
	public enum Method { Linear, EaseInOut }
	public enum Style { Once, Loop, PingPong }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	public bool ignoreTimeScale = true;

	float mFactor;
	float mDirection = 1f;

	public float factor
	{
		get { return mFactor; }
	}

	public bool forward
	{
		get { return mDirection > 0f; }
	}

	protected void Update()
	{
		float real = RealDelta();
		float delta = ignoreTimeScale ? real : Time.deltaTime;
		mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
		bool finished = false;
		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= (float)System.Math.Floor(mFactor);
			else if (mFactor < 0f) mFactor += (float)System.Math.Ceiling(-mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -mDirection; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDirection = -mDirection; }
		}
		else if (mFactor >= 1f || mFactor <= 0f)
		{
			mFactor = mFactor >= 1f ? 1f : 0f;
			finished = true;
		}
		Sample(mFactor);
		if (finished) enabled = false;
	}

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	public void Reset()
	{
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor);
	}

	protected void Sample(float f)
	{
		if (f < 0f) f = 0f;
		if (f > 1f) f = 1f;
		if (method == Method.EaseInOut) f = f * f * (3f - 2f * f);
		OnUpdate(f);
	}

	protected void Restart(float newDuration)
	{
		style = Style.Once;
		duration = newDuration;
		mFactor = 0f;
		mDirection = 1f;
		enabled = true;
	}

	protected abstract void OnUpdate(float t);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float t)
	{
		transform.localPosition = from * (1f - t) + to * t;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tw = go.GetComponent<TweenPosition>();
		if (tw == null) tw = go.AddComponent<TweenPosition>();
		tw.from = go.transform.localPosition;
		tw.to = pos;
		tw.Restart(duration);
		if (duration <= 0f)
		{
			tw.Sample(1f);
			tw.enabled = false;
		}
		return tw;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float t)
	{
		transform.localScale = from * (1f - t) + to * t;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float t)
	{
		float a = from + (to - from) * t;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.alpha = a;
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			Color c = widget.color;
			c.a = a;
			widget.color = c;
		}
	}
}
