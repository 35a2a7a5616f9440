/// <summary>
/// One option line of an item: a base (fixed) option or a random option. Option sequence 0 marks an
/// empty slot, which ItemManager.GetOptionList leaves out.
/// </summary>
[System.Serializable]
public class ItemOption
{
	public int nOptionSeq;
	public string szOptionType = string.Empty;
	public int nOptionValue;
	/// <summary>
	/// Refining bonus added on top of nOptionValue.
	/// </summary>
	public int nOptionAddValue;
	public int nOptionGrade;
	/// <summary>
	/// Refining level (10 is the top) and the exp gathered toward the next level.
	/// </summary>
	public int nOptionLevel;
	public int nOptionExp;
}
