using System.Collections.Generic;

/// <summary>
/// An orb, either in the orb inventory (slot 0) or fitted to a legendary weapon's slot.
/// m_iOrbType is column 8 of the orb table.
/// </summary>
public class GodWeaponOrbItem
{
	public int m_iOrbInvenSeq;
	public long m_iAID;
	public int m_iOrbID;
	public int m_iExp;
	public int m_iUltimateSeq;
	public int m_iSlotNum;
	public int m_iOrbType;
	public List<GodWeaponOption> m_kOptionList = new List<GodWeaponOption>();
}
