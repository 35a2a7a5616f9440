// Stand-in for NGUI's UISprite: a widget showing one sprite of an atlas. It keeps its atlas,
// sprite name, fill amount and grey-scale state. Written from the game's callers; nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName = "";
	[SerializeField] float mFillAmount = 1f;
	bool mGrayScale;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	public override Material material
	{
		get { return atlas != null ? atlas.spriteMaterial : null; }
	}

	/// <summary>
	/// Shows the sprite in grey (true) or in its colours (false).
	/// </summary>
	public void GrayScale(bool enable)
	{
		mGrayScale = enable;
	}

	/// <summary>
	/// Takes the size of the sprite in its atlas.
	/// </summary>
	public override void MakePixelPerfect()
	{
		UISpriteData data = atlas != null ? atlas.GetSprite(spriteName) : null;
		if (data != null && data.width > 0 && data.height > 0)
		{
			width = data.width;
			height = data.height;
		}
	}
}
