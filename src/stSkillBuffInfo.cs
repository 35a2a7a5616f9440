using System.Collections.Generic;

/// <summary>
/// The buffs an equipped active skill applies, by skill index.
/// </summary>
public class stSkillBuffInfo
{
	public int SkillIndex;
	public int SkillLevel;
	public List<int> BuffIndexList = new List<int>();

	public List<int> GetBuffList()
	{
		return BuffIndexList;
	}
}
