// Stand-in for NGUI's NGUIText: the text helpers the game calls. Written from the game's callers;
// nothing is drawn.

public static class NGUIText
{
	/// <summary>
	/// Makes every '[' in text plain, so that it starts no colour or link tag.
	/// </summary>
	public static string EscapeSymbols(string text)
	{
		return text == null ? null : text.Replace("[", "[[]");
	}
}
