// Stand-in for NGUI 2.x: widgets and panel (label text, colour, texture, panel alpha and clipping) kept as state.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	Color mColor = Color.white;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}
}

public class UILabel : UIWidget
{
	string mText = "";

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText == value) return;
			mText = value;
			// Unlike NGUI's label, each actual text change is also reported through
			// NGUIHost.LabelChanged.
			if (NGUIHost.LabelChanged != null) NGUIHost.LabelChanged(this);
		}
	}
}

public class UISprite : UIWidget
{
}

public class UITexture : UIWidget
{
	Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture { get; set; }

	public Rect uvRect
	{
		get { return mRect; }
		set { mRect = value; }
	}
}

public class UIPanel : MonoBehaviour
{
	float mAlpha = 1f;

	public Vector4 clipRange { get; set; }

	public Transform cachedTransform
	{
		get { return transform; }
	}

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}
}
