using System.Collections.Generic;

/// <summary>
/// A legendary weapon the character owns. m_iBaseItemID is the weapon's base ID (column 0 of its
/// ITEM_ULTIMATE row); m_iItemID changes with every enchant.
/// </summary>
public class GodWeaponItem
{
	public int m_iUltimateSeq;
	public long m_iAID;
	public long m_iCID;
	public int m_iClassType;
	public int m_iItemID;
	public int m_iBaseItemID;
	public int m_iLevel;
	public int m_iStep;
	public bool m_bEquipFlag;
	public List<GodWeaponOption> m_kOptionInfo = new List<GodWeaponOption>();
	public List<GodWeaponOrbItem> m_kOrbList = new List<GodWeaponOrbItem>();

	/// <summary>
	/// Orders the fitted orbs by slot number.
	/// </summary>
	public void SortOrbItem()
	{
		m_kOrbList.Sort((a, b) => a.m_iSlotNum.CompareTo(b.m_iSlotNum));
	}
}
