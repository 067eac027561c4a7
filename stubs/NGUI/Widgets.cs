// Stand-in for NGUI 3: UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, UIPanel (state only, no rendering).
using UnityEngine;

public class UIRect : MonoBehaviour
{
	protected float mAlpha = 1f;

	public virtual float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = Mathf.Clamp01(value); }
	}
}

public class UIBasicSprite : UIWidget
{
	float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UISprite : UIBasicSprite
{
}

public class UITexture : UIBasicSprite
{
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UILabel : UIWidget
{
	string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

/// <summary>
/// A panel's alpha is only stored here; in NGUI it also fades the widgets under the panel.
/// </summary>
public class UIPanel : UIRect
{
	public int depth;
}
