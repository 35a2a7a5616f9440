/// <summary>
/// Drop item codes, ATK at 1002, then DEF, HP, MP and FEVER through 1006.
/// </summary>
public enum DROP_ITEM_CODE
{
	ATK = 1002,
	DEF,
	HP,
	MP,
	FEVER
}
