using UnityEngine;
using System.Collections.Generic;
using CALRERO;

/// <summary>
/// Orb panel of the legendary weapon screen. The weapon has six orb slots that open with its level
/// (ULTIMATE columns 28 to 33); slots 1-2 take orbs of type 1, 3-4 type 2 and 5-6 type 3. An orb
/// chosen from the orb bag can be fitted, a fitted orb can be taken out or merged with material
/// orbs chosen from the bag.
/// </summary>
public class GodWeaponOrb : IWeaponBase
{
	/// <summary>
	/// Six slots, each with a UISprite for the orb and a UILabel for its name or lock state.
	/// </summary>
	public GameObject[] m_kSlotObjects;
	public UILabel m_kOrbName;
	/// <summary>
	/// One label an option of the chosen orb.
	/// </summary>
	public UILabel[] m_kOrbOptionLabels;
	public UILabel m_kMaterialLabel;
	public UIButton m_kEquipBtn;
	public UIButton m_kUnEquipBtn;
	public UIButton m_kMixBtn;
	/// <summary>
	/// Cells of the orb bag, each a UIButton (its Index is its place) with a UISprite and a UILabel:
	/// the owned orbs of the chosen tab's type.
	/// </summary>
	public GameObject[] m_kInvenObjects;

	private const int ORB_SLOT_COUNT = 6;

	private GodWeaponItem m_kItem;
	/// <summary>
	/// Orb type the inventory list shows; 0 shows every type.
	/// </summary>
	private int m_iOrbTabType;
	private GodWeaponOrbItem m_kActiveOrb;
	/// <summary>
	/// True when the chosen orb is fitted to the weapon, false when it is in the inventory.
	/// </summary>
	private bool m_bActiveFitted;
	private List<GodWeaponOrbItem> m_kMaterialOrbList = new List<GodWeaponOrbItem>();
	private List<GodWeaponOrbItem> m_kInvenOrbList = new List<GodWeaponOrbItem>();

	public override void InitWeaponInfo(GodWeaponItem _kItem, int _iWeaponID, int _iType)
	{
		m_iBGIndex = 1;
		m_kItem = _kItem;
		m_kActiveOrb = null;
		m_kMaterialOrbList.Clear();

		SetSlotInfo();
		SetInvenInfo();
		SetOrbInfo();
	}

	public override void SetWeaponBG(GameObject _kGameObject)
	{
		base.SetWeaponBG(_kGameObject);
	}

	public int GetOrbTabType()
	{
		return m_iOrbTabType;
	}

	public void OnClickOrbTab(int _iOrbType)
	{
		m_iOrbTabType = _iOrbType;
		SetInvenInfo();
	}

	/// <summary>
	/// A bag orb becomes a merge material of the chosen fitted orb (a second tap takes it off
	/// again), or else the orb to fit.
	/// </summary>
	public void OnClickInvenOrb(int _iIndex)
	{
		if (_iIndex >= m_kInvenOrbList.Count)
			return;
		GodWeaponOrbItem kOrb = m_kInvenOrbList[_iIndex];
		if (m_kActiveOrb != null && m_bActiveFitted)
			SetMaterialOrb(kOrb, m_kMaterialOrbList.Contains(kOrb));
		else
			SetActiveOrbInfo(kOrb, false);
	}

	/// <summary>
	/// Shows an orb; bAction is true for an orb fitted to the weapon, which can then be taken out
	/// or merged, and false for an inventory orb, which can be fitted.
	/// </summary>
	public void SetActiveOrbInfo(GodWeaponOrbItem _kOrbItem, bool bAction)
	{
		m_kActiveOrb = _kOrbItem;
		m_bActiveFitted = bAction;
		m_kMaterialOrbList.Clear();
		SetOrbInfo();
	}

	/// <summary>
	/// Adds an inventory orb to the merge materials of the chosen fitted orb, or takes it off again
	/// when bRemove is set.
	/// </summary>
	public void SetMaterialOrb(GodWeaponOrbItem _kOrbItem, bool bRemove)
	{
		if (bRemove)
			m_kMaterialOrbList.Remove(_kOrbItem);
		else if (!m_kMaterialOrbList.Contains(_kOrbItem))
			m_kMaterialOrbList.Add(_kOrbItem);
		SetOrbInfo();
	}

	/// <summary>
	/// After a merge: the material orbs were spent, so they leave the bag.
	/// </summary>
	public void DeleteMaterialOrbItem()
	{
		for (int i = 0; i < m_kMaterialOrbList.Count; i++)
			GAME.GetInstance().ItemMgr.DeleteOrbItem(m_kMaterialOrbList[i].m_iOrbInvenSeq);
		m_kMaterialOrbList.Clear();
		m_kActiveOrb = null;
		SetOrbInfo();
	}

	public void OnClickSlot(int _iSlotNum)
	{
		if (m_kItem == null)
			return;
		GodWeaponOrbItem kOrb = m_kItem.m_kOrbList.Find((GodWeaponOrbItem item) => item.m_iSlotNum == _iSlotNum);
		// An empty slot puts the choice back to a bag orb.
		SetActiveOrbInfo(kOrb, kOrb != null);
	}

	/// <summary>
	/// Fits the chosen inventory orb into the first open, empty slot of its type.
	/// </summary>
	public void OnClickEquip()
	{
		if (m_kItem == null || m_kActiveOrb == null || m_bActiveFitted)
			return;
		int iSlotNum = GetEmptySlot(m_kActiveOrb.m_iOrbType);
		if (iSlotNum == 0)
			return;
		UINetManager.GetInstance().OnRequestUltimate_OrbEquip(GAME.GetInstance().accountInfo.accountID,
			GAME.GetInstance().getSelectedCharacterInfo().nCID, m_kItem.m_iUltimateSeq,
			new int[] { m_kActiveOrb.m_iOrbInvenSeq }, new int[] { iSlotNum });
	}

	public void OnClickUnEquip()
	{
		if (m_kItem == null || m_kActiveOrb == null || !m_bActiveFitted)
			return;
		UINetManager.GetInstance().OnRequestUltimate_OrbUnEquip(GAME.GetInstance().accountInfo.accountID,
			GAME.GetInstance().getSelectedCharacterInfo().nCID, m_kItem.m_iUltimateSeq,
			new int[] { m_kActiveOrb.m_iOrbInvenSeq }, new int[] { m_kActiveOrb.m_iSlotNum });
	}

	/// <summary>
	/// Merges the material orbs into the chosen fitted orb; the materials go as a list of
	/// inventory sequences, e.g. "[11,12]".
	/// </summary>
	public void OnClickMix()
	{
		if (m_kItem == null || m_kActiveOrb == null || !m_bActiveFitted || m_kMaterialOrbList.Count == 0)
			return;
		List<string> kSeqList = new List<string>();
		for (int i = 0; i < m_kMaterialOrbList.Count; i++)
			kSeqList.Add(m_kMaterialOrbList[i].m_iOrbInvenSeq.ToString());
		UINetManager.GetInstance().OnRequestUltimate_OrbMix(GAME.GetInstance().accountInfo.accountID,
			GAME.GetInstance().getSelectedCharacterInfo().nCID, m_kItem.m_iUltimateSeq,
			m_kActiveOrb.m_iOrbInvenSeq, string.Format("[{0}]", string.Join(",", kSeqList.ToArray())));
	}

	/// <summary>
	/// Orb type a slot (1 to 6) takes.
	/// </summary>
	static int GetSlotType(int _iSlotNum)
	{
		return (_iSlotNum <= 2) ? 1 : ((_iSlotNum <= 4) ? 2 : 3);
	}

	bool IsSlotOpen(int _iSlotNum)
	{
		return m_kItem != null && m_kItem.m_iLevel >= SafeConvert.ToInt32(Data.GetInstance().ULTIMATE_Dic[m_kItem.m_iBaseItemID][28 + _iSlotNum - 1]);
	}

	int GetEmptySlot(int _iOrbType)
	{
		for (int iSlotNum = 1; iSlotNum <= ORB_SLOT_COUNT; iSlotNum++)
		{
			if (GetSlotType(iSlotNum) == _iOrbType && IsSlotOpen(iSlotNum)
				&& !m_kItem.m_kOrbList.Exists((GodWeaponOrbItem item) => item.m_iSlotNum == iSlotNum))
				return iSlotNum;
		}
		return 0;
	}

	void SetSlotInfo()
	{
		for (int i = 0; i < m_kSlotObjects.Length && i < ORB_SLOT_COUNT; i++)
		{
			int iSlotNum = i + 1;
			UISprite kSprite = m_kSlotObjects[i].GetComponentInChildren<UISprite>();
			UILabel kLabel = m_kSlotObjects[i].GetComponentInChildren<UILabel>();
			GodWeaponOrbItem kOrb = (m_kItem != null) ? m_kItem.m_kOrbList.Find((GodWeaponOrbItem item) => item.m_iSlotNum == iSlotNum) : null;

			if (!IsSlotOpen(iSlotNum))
			{
				kSprite.spriteName = "UW_lock1";
				kLabel.text = string.Empty;
			}
			else if (kOrb == null)
			{
				kSprite.spriteName = string.Empty;
				kLabel.text = string.Empty;
			}
			else
			{
				ShowOrb(kOrb.m_iOrbID, kSprite, kLabel);
			}
		}
	}

	void SetInvenInfo()
	{
		ItemManager itemMgr = GAME.GetInstance().ItemMgr;
		m_kInvenOrbList.Clear();
		for (int i = 0; i < itemMgr.GetGodWeaponOrbCnt(); i++)
		{
			GodWeaponOrbItem kOrb = itemMgr.GetGodWeaponOrbItem(i);
			if (m_iOrbTabType == 0 || kOrb.m_iOrbType == m_iOrbTabType)
				m_kInvenOrbList.Add(kOrb);
		}
		for (int i = 0; i < m_kInvenObjects.Length; i++)
		{
			m_kInvenObjects[i].SetActive(i < m_kInvenOrbList.Count);
			if (i >= m_kInvenOrbList.Count)
				continue;
			m_kInvenObjects[i].GetComponent<UIButton>().Index = i;
			ShowOrb(m_kInvenOrbList[i].m_iOrbID, m_kInvenObjects[i].GetComponentInChildren<UISprite>(), m_kInvenObjects[i].GetComponentInChildren<UILabel>());
		}
	}

	static void ShowOrb(int _iOrbID, UISprite _kSprite, UILabel _kLabel)
	{
		_kSprite.atlas = ResManager.Instance.LoadAtlas("Atlas/" + ItemManager.GetITEM_BASE(_iOrbID, ITEM_BASE.ICON_ATLAS));
		_kSprite.spriteName = ItemManager.GetITEM_BASE(_iOrbID, ITEM_BASE.ICON_RESOURCE);
		_kLabel.text = Data.GetString_NAMING(ItemManager.GetITEM_BASE(_iOrbID, ITEM_BASE.NAME));
	}

	void SetOrbInfo()
	{
		ItemManager itemMgr = GAME.GetInstance().ItemMgr;
		m_kOrbName.text = (m_kActiveOrb != null) ? Data.GetString_NAMING(ItemManager.GetITEM_BASE(m_kActiveOrb.m_iOrbID, ITEM_BASE.NAME)) : string.Empty;
		for (int i = 0; i < m_kOrbOptionLabels.Length; i++)
		{
			if (m_kActiveOrb != null && i < m_kActiveOrb.m_kOptionList.Count)
			{
				GodWeaponOption kOption = m_kActiveOrb.m_kOptionList[i];
				m_kOrbOptionLabels[i].text = string.Format("{0} {1}", itemMgr.GetOptionStrByType(kOption.m_szOptionType), itemMgr.GetOptionValue(kOption.m_szOptionType, kOption.m_iOptionValue));
			}
			else
			{
				m_kOrbOptionLabels[i].text = string.Empty;
			}
		}
		m_kMaterialLabel.text = m_kMaterialOrbList.Count.ToString();

		m_kEquipBtn.isEnabled = m_kActiveOrb != null && !m_bActiveFitted && GetEmptySlot(m_kActiveOrb.m_iOrbType) != 0;
		m_kUnEquipBtn.isEnabled = m_kActiveOrb != null && m_bActiveFitted;
		m_kMixBtn.isEnabled = m_kActiveOrb != null && m_bActiveFitted && m_kMaterialOrbList.Count > 0;
	}
}
