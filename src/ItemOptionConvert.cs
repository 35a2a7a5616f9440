using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Accessory option modification. Mode 0 moves one random option of the material into the chosen
/// option slot of the item (an empty slot adds it); mode 1 changes all of the item's options with
/// the material's. The server's reply comes back through StartActionToItemAdd or
/// StartActionToOptionChange.
/// </summary>
public class ItemOptionConvert : MonoBehaviour
{
	public UILabel m_kTitleLabel;
	public UILabel m_kItemName;
	public UILabel m_kMaterialName;
	/// <summary>
	/// One label a random option slot of the item, and of the material.
	/// </summary>
	public UILabel[] m_kItemOptionLabels;
	public UILabel[] m_kMaterialOptionLabels;
	/// <summary>
	/// Marks the chosen option slot of the item, one a slot.
	/// </summary>
	public UISprite[] m_kSelectSprites;
	public UIButton m_kConvertBtn;

	private Item m_kItem;
	private Item m_kMaterialItem;
	private int m_iMode;
	/// <summary>
	/// Random option slot of the item the option goes to; a slot past the last option adds one.
	/// </summary>
	private int m_iSelectIndex;

	public void InitOptionConvert(Item _kItem, Item _kMaterialItem, int _iMode)
	{
		m_kItem = _kItem;
		m_kMaterialItem = _kMaterialItem;
		m_iMode = _iMode;
		m_iSelectIndex = 0;

		m_kTitleLabel.text = Data.GetString_UI(m_iMode == 0 ? "STRING_UI_BAG_MODIFICATION" : "STRING_UI_BAG_MOD_OPTION_ALL");
		RefreshInfo();
	}

	public void OnClickOption(int _iIndex)
	{
		m_iSelectIndex = _iIndex;
		RefreshInfo();
	}

	public void OnClickConvert()
	{
		if (m_iMode == 0)
		{
			UINetManager.GetInstance().OnRequestItemOptionConvert(GAME.GetInstance().accountInfo.accountID,
				GAME.GetInstance().getSelectedCharacterInfo().nCID,
				m_kItem.nInvenSeq, GetSelectOptionSeq(), m_kMaterialItem.nInvenSeq);
		}
		else
		{
			UINetManager.GetInstance().OnRequestAllItemOptionConvert(GAME.GetInstance().accountInfo.accountID,
				GAME.GetInstance().getSelectedCharacterInfo().nCID,
				m_kItem.nInvenSeq, m_kMaterialItem.nInvenSeq);
		}
	}

	/// <summary>
	/// Rerolls the chosen option: the server draws it anew.
	/// </summary>
	public void OnClickReroll()
	{
		UINetManager.GetInstance().OnRequestItemOptionConvert_Reroll(GAME.GetInstance().accountInfo.accountID,
			GAME.GetInstance().getSelectedCharacterInfo().nCID,
			m_kItem.nInvenSeq, GetSelectOptionSeq(), m_kMaterialItem.nInvenSeq);
	}

	public void OnClickClose()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// _iValues gets the item's inventory sequence, the option sequence being modified and the
	/// material's inventory sequence.
	/// </summary>
	public void GetRerollValue(int[] _iValues)
	{
		_iValues[0] = m_kItem.nInvenSeq;
		_iValues[1] = GetSelectOptionSeq();
		_iValues[2] = m_kMaterialItem.nInvenSeq;
	}

	/// <summary>
	/// The modified item replaces the shown one; _iOptionIndex counts base options first, -1 when
	/// the changed option is unknown.
	/// </summary>
	public void StartActionToItemAdd(Item _kBeforeItem, Item _kAfterItem, int _iOptionIndex)
	{
		m_kItem = _kAfterItem;
		if (_iOptionIndex >= 0)
			m_iSelectIndex = _iOptionIndex - _kAfterItem.m_kBaseOptionList.Count;
		RefreshInfo();
	}

	public void StartActionToOptionChange(Item _kBeforeItem, Item _kAfterItem)
	{
		m_kItem = _kAfterItem;
		Item kMaterial = GAME.GetInstance().ItemMgr.GetItemToSeq(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ACCESSORY, m_kMaterialItem.nInvenSeq);
		if (kMaterial != null)
			m_kMaterialItem = kMaterial;
		RefreshInfo();
	}

	int GetSelectOptionSeq()
	{
		if (m_iSelectIndex >= 0 && m_iSelectIndex < m_kItem.m_kRandomOptionList.Count)
			return m_kItem.m_kRandomOptionList[m_iSelectIndex].nOptionSeq;
		return 0;
	}

	void RefreshInfo()
	{
		m_kItemName.text = Data.GetString_NAMING(ItemManager.GetITEM_BASE(m_kItem.nItemID, CALRERO.ITEM_BASE.NAME));
		m_kMaterialName.text = Data.GetString_NAMING(ItemManager.GetITEM_BASE(m_kMaterialItem.nItemID, CALRERO.ITEM_BASE.NAME));
		SetOptionLabels(m_kItemOptionLabels, m_kItem.m_kRandomOptionList);
		SetOptionLabels(m_kMaterialOptionLabels, m_kMaterialItem.m_kRandomOptionList);
		for (int i = 0; i < m_kSelectSprites.Length; i++)
			m_kSelectSprites[i].enabled = m_iMode == 0 && i == m_iSelectIndex;
		m_kConvertBtn.isEnabled = m_kMaterialItem.m_kRandomOptionList.Count > 0;
	}

	static void SetOptionLabels(UILabel[] _kLabels, List<ItemOption> _kOptionList)
	{
		ItemManager itemMgr = GAME.GetInstance().ItemMgr;
		for (int i = 0; i < _kLabels.Length; i++)
		{
			if (i < _kOptionList.Count)
			{
				ItemOption option = _kOptionList[i];
				_kLabels[i].text = string.Format("{0} {1}{2}", itemMgr.GetOptionStrByType(option.szOptionType),
					itemMgr.GetOptionGradeColor(option.nOptionGrade),
					itemMgr.GetOptionValue(option.szOptionType, option.nOptionValue + option.nOptionAddValue));
			}
			else
			{
				_kLabels[i].text = Data.GetString_UI("STRING_UI_BAG_MOD_EMPTYOPTION");
			}
		}
	}
}
