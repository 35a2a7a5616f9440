/// <summary>
/// Columns of an ULTIMATE (god weapon) row: the weapon model and its effect.
/// </summary>
public static class AfterSkillManager
{
	public enum ITEM_ULTIMATE_INDEX
	{
		ULTIMATE_RESOURCE = 34,
		ULTIMATE_ETCRESOURCE = 36,
	}
}
