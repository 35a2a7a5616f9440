/*
 * Drives one slot of the soul equipment UI. An Init method sets the icon, grade background, title
 * and checker sprites from item tables and stores the index, item id and slot type. OnClick later
 * dispatches on that stored type. InitSoulEquipInfo fills list slots, InitTargetSlot fills a craft
 * target slot, and InitMaterialSlot fills a craft material slot, which also writes the shared
 * IsCraftable flag on SoulEquipCraftControl. Clicks either open popups parented under
 * SoulInfoControl and registered there, or pass the item id to the craft control's Target. An Init
 * call must come before OnClick, since clicks read only the fields it sets.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class SoulEquipInfo : MonoBehaviour
{
	public UILabel EquipTitle;
	public UILabel MaterialCnt;
	public UISprite Checker;
	public UISprite ItemIcon;
	public UISprite GradeBG;
	public UISprite EquipLamp;
	public BoxCollider ColliderArea;

	/// <summary>
	/// Item id used for icon lookups and table keys. OnClick ignores any id that is absent from
	/// ITEM_BASE_Dic.
	/// </summary>
	private int m_nItemID;
	/// <summary>
	/// -1 means the slot has no index. ClearMaterialSlot resets it to this value.
	/// </summary>
	private int m_nIndex = -1;
	/// <summary>
	/// Slot type set by the last Init call, and the value OnClick switches on. Defaults to
	/// ITEM_INFO until an Init call runs.
	/// </summary>
	private CALRERO.SOUL_EQUIP_SLOT_TYPE m_eType = CALRERO.SOUL_EQUIP_SLOT_TYPE.ITEM_INFO;
	
	/// <summary>
	/// EMPTY, END and NOT_ENOUGH_LEVEL fully decide the look and return early. For any other type,
	/// bEquiped picks the plain or the "_x" icon, and bEquipable then picks the title. eType is
	/// stored unchanged, so clicks follow eType, not the flags.
	/// </summary>
	public void InitSoulEquipInfo(int nIndex, int nItemID, bool bEquiped, bool bEquipable, CALRERO.SOUL_EQUIP_SLOT_TYPE eType)
	{
		m_nIndex = nIndex;
		m_nItemID = nItemID;
		m_eType = eType;
		// Resets the title color on every call, because some branches below recolor it and the
		// color would otherwise carry over from an earlier call on the same object.
		EquipTitle.color = new Color(0.94f, 0.86f, 0.78f);
		
		if (eType == CALRERO.SOUL_EQUIP_SLOT_TYPE.EMPTY)
		{
			ItemIcon.spriteName = " ";
			GradeBG.spriteName = "itemslot05_01";
			EquipTitle.enabled = false;
			Checker.enabled = false;
			return;
		}
		else if (eType == CALRERO.SOUL_EQUIP_SLOT_TYPE.END)
		{
			ItemIcon.spriteName = " ";
			GradeBG.spriteName = "itemslot05_01";
			EquipTitle.enabled = true;
			EquipTitle.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_103");
			Checker.enabled = false;
			return;
		}
		else if (eType == CALRERO.SOUL_EQUIP_SLOT_TYPE.NOT_ENOUGH_LEVEL)
		{
			// The "_x" suffix selects a separate atlas and sprite for the same icon. Unequipped
			// items below use the same variant.
			ItemIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(m_nItemID, 0, 1, false) + "_x");
			ItemIcon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(m_nItemID, 0, 1, true) + "_x";
			GradeBG.spriteName = "itemslot05_01";
			Checker.enabled = true;
			Checker.spriteName = "icon_soul_plus1";
			EquipTitle.enabled = true;
			EquipTitle.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_102");
			EquipTitle.color = new Color(0.86f, 0.47f, 0.275f);
			return;
		}
		
		if (bEquiped == true)
		{
			ItemIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(m_nItemID, 0, 1, false));
			ItemIcon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(m_nItemID, 0, 1, true);
			// The grade background is the prefix plus column 1 of the item's SOUL_EQUIP_Dic row.
			// For example, a value of 3 gives "itemslot05_03".
			GradeBG.spriteName = "itemslot05_0" + Data.GetInstance().SOUL_EQUIP_Dic[nItemID][1];
			Checker.enabled = false;
			EquipTitle.enabled = false;
		}
		else if (bEquiped == false)
		{
			ItemIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(m_nItemID, 0, 1, false) + "_x");
			ItemIcon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(m_nItemID, 0, 1, true) + "_x";
			GradeBG.spriteName = "itemslot05_01";
		}

		// This check runs after the equipped check. An equipped item with bEquipable true
		// therefore still gets the green title and checker. With bEquipable false, only CRAFTABLE,
		// GAIN and NOT_ENOUGH_MATERIAL change the title; other types leave the title and checker
		// as the code above set them.
		if (bEquipable == true)
		{
			EquipTitle.enabled = true;
			EquipTitle.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_100");
			EquipTitle.color = new Color(0.118f, 1f, 0);
			Checker.enabled = true;
			Checker.spriteName = "icon_soul_plus2";
		}
		else if (bEquipable == false)
		{
			if (eType == CALRERO.SOUL_EQUIP_SLOT_TYPE.CRAFTABLE)
			{
				EquipTitle.enabled = true;
				EquipTitle.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_101");
				EquipTitle.color = new Color(0.118f, 1f, 0);
				Checker.enabled = true;
				Checker.spriteName = "icon_soul_plus2";
			}
			else if (eType == CALRERO.SOUL_EQUIP_SLOT_TYPE.GAIN ||
				eType == CALRERO.SOUL_EQUIP_SLOT_TYPE.NOT_ENOUGH_MATERIAL)
			{
				EquipTitle.enabled = true;
				EquipTitle.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_099");
				Checker.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Marks the slot as TARGET. It writes column 13 of the target's SOUL_CRAFT_Dic row directly
	/// into the craft control's CraftPrice label, so that control must already exist.
	/// </summary>
	public void InitTargetSlot(int nIndex, int nItemID)
	{
		m_nIndex = nIndex;
		m_nItemID = nItemID;
		m_eType = CALRERO.SOUL_EQUIP_SLOT_TYPE.TARGET;

		ItemIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(m_nItemID, 0, 1, false));
		ItemIcon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(m_nItemID, 0, 1, true);
		
		SoulEquipCraftControl.GetInstance().CraftPrice.text = Data.GetInstance().SOUL_CRAFT_Dic[m_nItemID][13];
	}
	
	public void InitMaterialSlot(int nIndex, int nMaterialID, int nMaterialCnt)
	{
		m_nIndex = nIndex;
		m_nItemID = nMaterialID;

		StringBuilder strBuilder = new StringBuilder();
		// A negative id blanks the icon. An id of zero skips both branches and leaves the icon as
		// it was.
		if (m_nItemID < 0)
		{
			ItemIcon.atlas = null;
			ItemIcon.spriteName = " ";
		}
		else if (m_nItemID > 0)
		{
			strBuilder.Append("Atlas/").Append(GAME.GetInstance().ItemMgr.GetItemIcon(m_nItemID, 0, 1, false));
			ItemIcon.atlas = ResManager.Instance.LoadAtlas(strBuilder.ToString());
			ItemIcon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(m_nItemID, 0, 1, true);
		}
		// Empties the buffer so it can be reused for the count text.
		strBuilder.Remove(0, strBuilder.Length);

		// A material absent from SoulEquipItemDic counts as zero owned.
		int nMaterialInvenCnt = 0;
		if (GAME.GetInstance().SoulMgr.SoulEquipItemDic.ContainsKey(m_nItemID))
		{
			nMaterialInvenCnt = GAME.GetInstance().SoulMgr.SoulEquipItemDic[m_nItemID].nItemCnt;
		}
		// The first material slot sets IsCraftable from its own count, and any later slot that is
		// short clears it.
		if (nMaterialInvenCnt < nMaterialCnt)
		{
			// Shows owned/required, with the owned count in red NGUI markup when short. For
			// example, 2 owned of 5 required gives "[ff0000]2[-]/5".
			strBuilder.Append("[ff0000]").Append(nMaterialInvenCnt).Append("[-]").Append("/").Append(nMaterialCnt);
			SoulEquipCraftControl.GetInstance().IsCraftable = false;
		}
		else if (nMaterialInvenCnt >= nMaterialCnt)
		{
			strBuilder.Append(nMaterialInvenCnt).Append("/").Append(nMaterialCnt);
			// This relies on slot 0 being initialized before the other slots. Otherwise an earlier
			// short slot's false would be overwritten.
			if (nIndex == 0)
				SoulEquipCraftControl.GetInstance().IsCraftable = true;
		}
		MaterialCnt.text = strBuilder.ToString();

		// The slot becomes CRAFT_MATERIAL when SoulMgr reports the material as craftable, and GAIN
		// otherwise. Both branches enable the collider so the slot can receive clicks.
		bool craftable = GAME.GetInstance().SoulMgr.IsCraftable(nMaterialID);
		if (craftable == true)
		{
			m_eType = CALRERO.SOUL_EQUIP_SLOT_TYPE.CRAFT_MATERIAL;
			if (ColliderArea != null)
				ColliderArea.enabled = true;
		}
		else if (craftable == false)
		{
			m_eType = CALRERO.SOUL_EQUIP_SLOT_TYPE.GAIN;
			if (ColliderArea != null)
				ColliderArea.enabled = true;
		}
	} 
	
	/// <summary>
	/// Blanks the index, icon and count, and turns off the collider so NGUI stops sending clicks.
	/// m_nItemID and m_eType keep their values.
	/// </summary>
	public void ClearMaterialSlot()
	{
		m_nIndex = -1;

		ItemIcon.spriteName = string.Empty;
		MaterialCnt.text = string.Empty;

		if (ColliderArea != null)
			ColliderArea.enabled = false;
	}
		
	public void OnClick()
	{
		// Any id missing from ITEM_BASE_Dic stops the click here. This also keeps the popup's own
		// ITEM_BASE_Dic lookup from failing.
		if (Data.GetInstance().ITEM_BASE_Dic.ContainsKey(m_nItemID) == false)
		{
			return;
		}

		switch (m_eType)
		{
		case CALRERO.SOUL_EQUIP_SLOT_TYPE.ITEM_INFO:
		case CALRERO.SOUL_EQUIP_SLOT_TYPE.NOT_ENOUGH_LEVEL:
			OnClickItemInfo();
			break;
		// equipable
		case CALRERO.SOUL_EQUIP_SLOT_TYPE.EQUIPABLE:
			OnClickItemEquipable();
			break;
		// craftable
		case CALRERO.SOUL_EQUIP_SLOT_TYPE.CRAFTABLE:
		case CALRERO.SOUL_EQUIP_SLOT_TYPE.NOT_ENOUGH_MATERIAL:
			OnClickCraftable();
			break;
		// material gainable
		case CALRERO.SOUL_EQUIP_SLOT_TYPE.GAIN:
			OnClickItemGain();
			break;
		case CALRERO.SOUL_EQUIP_SLOT_TYPE.CRAFT_MATERIAL:
			OnClickCraftMaterial();
			break;

		case CALRERO.SOUL_EQUIP_SLOT_TYPE.TARGET:
		{
			// Clicking the target slot that is already current does nothing.
			if (SoulEquipCraftControl.GetInstance().CurTargetIndex != m_nIndex)
				OnClickTarget();
			break;
		}
		}
	}

	void OnClickItemInfo()
	{
		if (m_nItemID == 0)
		{
			return;
		}

		// The loaded window is parented under SoulInfoControl with zero position and unit scale,
		// filled for this slot, then stored as SoulEquipPopup.
		GameObject SoulInfoWindow = (GameObject)ResManager.Instance.Load("UI/UI_SoulEquipInfo");
		SoulInfoWindow.transform.parent = SoulInfoControl.GetInstance().transform;
		SoulInfoWindow.transform.localPosition = Vector3.zero;
		SoulInfoWindow.transform.localScale = Vector3.one;
		SoulInfoWindow.GetComponent<SoulEquipPopupInfo>().InitSoulEquipPopup(m_nIndex, m_nItemID, m_eType);
		// When FriendInfoControl exists, the popup is moved to another layer and panel depth.
		if (FriendInfoControl.GetInstance() != null)
		{
			NGUITools.SetLayer(SoulInfoWindow, 13);
			SoulInfoWindow.GetComponent<UIPanel>().depth = 19;
		}
		SoulInfoControl.GetInstance().SoulEquipPopup = SoulInfoWindow;
	}

	void OnClickItemEquipable()
	{
		GameObject SoulInfoWindow = (GameObject)ResManager.Instance.Load("UI/UI_SoulEquipInfo");
		SoulInfoWindow.transform.parent = SoulInfoControl.GetInstance().transform;
		SoulInfoWindow.transform.localPosition = Vector3.zero;
		SoulInfoWindow.transform.localScale = Vector3.one;
		SoulInfoWindow.GetComponent<SoulEquipPopupInfo>().InitSoulEquipPopup(m_nIndex, m_nItemID, m_eType);
		SoulInfoControl.GetInstance().SoulEquipPopup = SoulInfoWindow;
	}

	/// <summary>
	/// Opens two windows in turn: the info popup, stored as SoulEquipPopup, then the craft window,
	/// stored as SoulEquipCraftPopup.
	/// </summary>
	void OnClickCraftable()
	{
		GameObject SoulInfoWindow = (GameObject)ResManager.Instance.Load("UI/UI_SoulEquipInfo");
		SoulInfoWindow.transform.parent = SoulInfoControl.GetInstance().transform;
		SoulInfoWindow.transform.localPosition = Vector3.zero;
		SoulInfoWindow.transform.localScale = Vector3.one;
		SoulInfoWindow.GetComponent<SoulEquipPopupInfo>().InitSoulEquipPopup(m_nIndex, m_nItemID, m_eType);
		SoulInfoControl.GetInstance().SoulEquipPopup = SoulInfoWindow;

		SoulInfoWindow = (GameObject)ResManager.Instance.Load("UI/UI_SoulEquipCraft");
		SoulInfoWindow.transform.parent = SoulInfoControl.GetInstance().transform;
		SoulInfoWindow.transform.localPosition = Vector3.zero;
		SoulInfoWindow.transform.localScale = Vector3.one;
		SoulInfoWindow.GetComponent<SoulEquipCraftControl>().InitSoulEquipCraft(m_nItemID);
		SoulInfoControl.GetInstance().SoulEquipCraftPopup = SoulInfoWindow;
	}

	void OnClickItemGain()
	{
		GameObject SoulInfoWindow = (GameObject)ResManager.Instance.Load("UI/UI_SoulEquipInfo");
		SoulInfoWindow.transform.parent = SoulInfoControl.GetInstance().transform;
		SoulInfoWindow.transform.localPosition = Vector3.zero;
		SoulInfoWindow.transform.localScale = Vector3.one;
		SoulInfoWindow.GetComponent<SoulEquipPopupInfo>().InitSoulEquipPopup(m_nIndex, m_nItemID, m_eType);

		// equip parts.
		if (SoulInfoControl.GetInstance().SoulEquipCraftPopup != null)
		{
			// Raises the depth by 2 so this popup draws above the open craft window. It is stored
			// as SoulEquipSubPopup, which leaves SoulEquipPopup unchanged.
			SoulInfoWindow.GetComponent<UIPanel>().depth += 2;
			SoulInfoControl.GetInstance().SoulEquipSubPopup = SoulInfoWindow;
		}
		// equip custom parts.
		else if (SoulInfoControl.GetInstance().SoulEquipCraftPopup == null)
		{
			SoulInfoControl.GetInstance().SoulEquipPopup = SoulInfoWindow;
		}
	}

	void OnClickCraftMaterial()
	{
		// Passes this material's id to the craft control's Target.
		SoulEquipCraftControl.GetInstance().Target.AddTarget(m_nItemID);
	}

	void OnClickTarget()
	{
		// Passes this slot's index and item id back to Target.SubTarget.
		SoulEquipCraftControl.GetInstance().Target.SubTarget(m_nIndex, m_nItemID);
	}
}
