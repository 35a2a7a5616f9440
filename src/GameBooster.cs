/// <summary>
/// Layout of a BOOSTER_GROUP row. Each row holds three boosts: the name, effect key and value of
/// boost i sit at 2, 3 and 4 plus 3i, its item id, price type and price at 11, 12 and 13 plus 3i.
/// </summary>
public static class GameBooster
{
	public enum ElementType
	{
		ELEMENT_NAME = 2,
		ELEMENT_SE_ID = 3,
		ELEMENT_VALUE = 4,
		ELEMENT_ITEM_ID = 11,
		ELEMENT_PRICE_TYPE = 12,
		ELEMENT_PRICE_COUNT = 13,
	}
}
