// Stand-in for NGUI's UILabel: a widget that keeps its text, font, size, style and overflow rule.
// Written from the game's callers; nothing is drawn and no glyph is laid out.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	[SerializeField] string mText = "";
	public int fontSize = 16;
	public FontStyle fontStyle = FontStyle.Normal;
	public Font trueTypeFont;
	public Overflow overflowMethod = Overflow.ShrinkContent;
	public bool supportEncoding = true;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	/// <summary>
	/// The link at a world position. No glyph is laid out, so the whole label area is the hit area
	/// and the first [url=...] link in the text is given for any point inside it.
	/// </summary>
	public string GetUrlAtPosition(Vector3 worldPos)
	{
		Vector3 p = transform.InverseTransformPoint(worldPos);
		Vector3[] c = localCorners;
		if (p.x < c[0].x || p.x > c[2].x || p.y < c[0].y || p.y > c[2].y)
		{
			return null;
		}
		Match m = Regex.Match(mText, @"\[url=([^\]]*)\]");
		return m.Success ? m.Groups[1].Value : null;
	}
}
