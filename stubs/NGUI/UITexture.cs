// Stand-in for NGUI's UITexture: a widget showing one texture, which it keeps. Written from the
// game's callers; nothing is drawn.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}
