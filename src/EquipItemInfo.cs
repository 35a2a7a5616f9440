/*
 * Shows the detail panel for one inventory item and binds the action buttons under it. The three
 * Init entry points store the item in m_item first, because InitString, InitEventBtn and
 * InitETCBtn all read it. They then fill the labels and pick which of the two button groups in
 * m_kEventGroup is visible, giving each visible button a label and a callback. The click handlers
 * read m_item and either send a request through UINetManager or load another UI prefab. m_popup
 * holds the confirmation popup that is open at the moment, and the confirm and cancel handlers
 * destroy it and clear it.
 */
using System;
using System.Collections.Generic;
using CALRERO;
using CALRERO.Attributes;
using UnityEngine;
using Object = UnityEngine.Object;
using System.Globalization;

public class EquipItemInfo : MonoBehaviour
{
	public UILabel Title;

	public UILabel IsEquip;

	public UILabel SellTitle;

	public UILabel SellPrice;

	public UILabel EquipLevel;

	public UISprite BlackBG;
	public UISprite TitleGrade;
	public UISprite OptionSprite;

	public GameObject ItemInfo;

	public GameObject EquipBtn;

	public GameObject RegrantBtn;

	public GameObject ReinforceInfo;

	public GameObject SellBtn;

	public GameObject CloseBtn;

	public GameObject CompleteInfo;

	/// <summary>
	/// Index 0 is the equipment button group and index 1 is the costume and miscellaneous group;
	/// InitEventBtn and InitETCBtn switch between them with SetActive.
	/// </summary>
	public GameObject[] m_kEventGroup;
	/// <summary>
	/// Filled by InitEventBtn from the children of the chosen group. SetBtnAble and the accessory
	/// branch of InitEquipItem index into it, so InitEventBtn must run before either of them.
	/// </summary>
	GameObject[] m_kEventBtn = new GameObject[4]; 

	/// <summary>
	/// SetBtnAble copies these three flags into buttons 0, 1 and 2 when buttons are re-enabled.
	/// </summary>
	bool m_bEnchantFlag;
	bool m_bEvolFlag;
	bool m_bRemodelFlag;

	/// <summary>
	/// Written by the ResultHandler of the count popup; OnClickMaterialSellOK sends this quantity,
	/// and it keeps its last popup value (0 if there has been none).
	/// </summary>
	int m_nItemCnt;

	int m_iPrice;

	public bool SummonStone { get { return ForSummon; } }
	public Item ItemData { get { return m_item; } }
	public GameObject Popup { get { return m_popup; } }

	/// <summary>
	/// When true, InitString fills the summon labels and the rounded price, then returns before the
	/// equipped and unequipped paths.
	/// </summary>
	bool ForSummon = false;
	Item m_item;
	/// <summary>
	/// The confirmation popup that is currently open; OnClickSellConfirm and OnClickCancel destroy
	/// it and set it back to null.
	/// </summary>
	GameObject m_popup;

	/// <summary>
	/// Shows a newly created item. InitEventBtn runs in create mode, which for a cape replaces the
	/// first two actions with move-to-item and close. CompleteInfo is shown with its done label and
	/// ReinforceInfo is hidden.
	/// </summary>
	public void InitCreateItem(Item item)
	{
		m_item = item;
		InitString();

		Title.text = Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[item.nItemID][0]);

		InitEventBtn(true);

		ItemInfo.GetComponent<InventoryItemInfo>().InitEquipItemInfo(item);
		CompleteInfo.SetActive(true);

		// Expects the first child of CompleteInfo to carry a UILabel.
		CompleteInfo.transform.GetChild(0).gameObject.GetComponent<UILabel>().text = Data.GetString_UI("STRING_UI_BAG_WORK_DONE");
		ReinforceInfo.SetActive(false);
	}

	/// <summary>
	/// A window type of 0 binds buttons through InitEventBtn; any other value uses
	/// InitInvenEventBtn. The branches are tested in order: costume class, then cape equip type,
	/// then equip class. An item that matches none of them gets no buttons and no info panel.
	/// </summary>
	public void InitEquipItem(Item item, int _iWindowType = 0, bool bAcceFlag =  false)
	{
		m_item = item;
		InitString();

		if(CompleteInfo != null)
			CompleteInfo.SetActive(false);

		Title.text = Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[item.nItemID][0]);

		// The sprite name gets the enchant grade appended, so grade 3 gives "equip_title_grade03".
		TitleGrade.spriteName = "equip_title_grade0" + item.nEnchantGrade;

		// This path passes E_ITEM_EQUIP_NONE to InitInvenEventBtn, so buttons there only get their
		// labels and none are disabled or hidden.
		if (GAME.GetInstance().ItemMgr.GetItemClassStrByID(item.nItemID).Equals("ItemClass_Costume"))
		{
			if (_iWindowType == 0)
				InitEventBtn(false);
			else
				InitInvenEventBtn(E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_NONE);

			ItemInfo.GetComponent<InventoryItemInfo>().InitEquipItemInfo(item);
		}
		else if(GAME.GetInstance().ItemMgr.GetItemEquipType(item.nItemID) == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE)
		{
			if (_iWindowType == 0)
				InitEventBtn(false);
		    else
				InitInvenEventBtn(E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE); 

			if (ItemInfo != null)
			ItemInfo.GetComponent<InventoryItemInfo>().InitEquipItemInfo(item);
		}
		else if (GAME.GetInstance().ItemMgr.GetItemClassStrByID(item.nItemID).Equals("ItemClass_Equip"))
		{
			E_ITEM_EQUIP_TYPE eItemEquipType = GAME.GetInstance().ItemMgr.GetItemEquipType(item.nItemID);

			if (_iWindowType == 0)
				InitEventBtn();
			else
				InitInvenEventBtn(eItemEquipType);

			if (eItemEquipType == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_NONE)
			{
				//smallstone and relics
			}
			else
			{
				// An accessory in the equipment window enables its first two buttons only when
				// bAcceFlag is set. This depends on m_kEventBtn having been filled by the
				// InitEventBtn call just above.
				if(eItemEquipType == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY && _iWindowType == 0)
				{
					//BTN_Grow
					m_kEventBtn[0].GetComponent<UIButton>().isEnabled = bAcceFlag;
					//BTN_Miru
					m_kEventBtn[1].GetComponent<UIButton>().isEnabled = bAcceFlag;
				}
			}

			if (ItemInfo != null)
				ItemInfo.GetComponent<InventoryItemInfo>().InitEquipItemInfo(item);
		}
	}

	/// <summary>
	/// Sets the title before InitString runs. The buttons come from group 1 through InitETCBtn,
	/// using the class string passed in, and the option sprite is hidden.
	/// </summary>
	public void InitETCItem(Item item, string szTypeString)
	{
		m_item = item;
		Title.text = Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[item.nItemID][0]);
		if (CompleteInfo != null)
			CompleteInfo.SetActive(false);

		InitString();
		InitETCBtn(szTypeString);

		if (OptionSprite != null)
		{
			OptionSprite.enabled = false;
		}
		ItemInfo.GetComponent<InventoryItemInfo>().InitEquipItemInfo(item);
	}

	[UsedImplicitly]
	// close button click event
	public void OnClickClose()
	{
		InventoryControl.GetInstance().DestroyEquipItemInfo();
		
	}

	[UsedImplicitly]
	public void OnClickStrip()
	{

	}

    /// <summary>
    /// Closes the popup and opens the shop on its gold tab under the AnimateUI root. Local position
    /// and scale are reset so the shop sits at the parent's origin at unit scale. It then hides the
    /// inventory background and plays the shop slide animation.
    /// </summary>
    [CALRERO.Attributes.UsedImplicitly]
    public void OnClickConfirm_Gold()
    {
        UnityEngine.Object.DestroyObject(m_popup);

        UnityEngine.GameObject shopObject = (UnityEngine.GameObject)ResManager.Instance.Load("UI/UI_Shop");
        shopObject.transform.parent = AnimateUI.GetInstance().transform;
        shopObject.transform.localPosition = Vector3.zero;
        shopObject.transform.localScale = Vector3.one;

        shopObject.GetComponent<ShopControl>().InitShop(CALRERO.RegularShopTabs.Gold);

        InventoryControl.GetInstance().BlackBG.SetActive(false);

        AnimateUI.GetInstance().PlayForward(UI_ANIMATION.SHOP_MOVE, false);

    }

	/// <summary>
	/// An item with no equip type goes to the count-based material sale. Anything else asks for
	/// confirmation, with a price parsed back from the SellPrice label; that label must hold
	/// integer text, as InitString writes it, or int.Parse throws.
	/// </summary>
	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickSell()
	{
		// 기타 재료 판매 일 경우
        if (GAME.GetInstance().ItemMgr.GetItemEquipType(m_item.nItemID) == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_NONE)
        {
            OnClickMaterialSell();
            return;
        }

		// 장비일경우
        PopupControl popup = PopupControl.TwoButton(AnimateUI.GetInstance());
        popup.Message = Data.GetString_MSG("STRING_MSG_INVEN_ITEM_SELL", Title.text, int.Parse(SellPrice.text));

        popup.SetConfirmBtn(OnClickSellConfirm);
        popup.SetCancelBtn(OnClickCancel);

        m_popup = popup.gameObject;
	}

	[CALRERO.Attributes.UsedImplicitly]
	private void OnClickSellConfirm()
	{
		// Destroys the popup at once and clears the field so no later handler touches the
		// destroyed object.
		DestroyImmediate(m_popup);
		m_popup = null;

		GAME.GetInstance().ItemMgr.BaseItem = m_item;

		// The inventory sequence is wrapped in brackets as a one-element list, so sequence 57 is
		// sent as "[57]", with quantity 1 for a single equipment piece.
		UINetManager.GetInstance().RequestSellItem(
			GAME.GetInstance().accountInfo.accountID,
			GAME.GetInstance().getSelectedCharacterInfo().nCID,
			"[" + m_item.nInvenSeq + "]",
			1);
	}

	/// <summary>
	/// Rebuilds the preview character under PlayerPanel. It respawns the selected character and
	/// reloads its stats from account data. It then refreshes the character info and reselects the
	/// current tab on tab grid 1.
	/// </summary>
	public void ChangeCharacter(bool bAccessory = false)
	{
		CharacterSpawn characterSpawn = GameObject.Find("PlayerPanel").GetComponentInChildren<CharacterSpawn>();
		if (characterSpawn == null)
		{
			characterSpawn = GameObject.Find("PlayerPanel").GetComponentInChildren<CharacterSpawn>();

		}
        // DestroyImmediate removes the old model right away rather than at the end of the frame,
        // so it does not sit next to the model spawned on the following line.
        NGUITools.DestroyImmediate(characterSpawn.transform.GetChild(0).gameObject);
		characterSpawn.SpawnCharacter(GAME.GetInstance().accountInfo.nSelectedCharIndex, true);

		characterSpawn.Player.GetComponent<Pawn>().initStat(GAME.GetInstance().accountInfo.convertCharData());

		InventoryControl.GetInstance().CharacterInfo.GetComponent<CharacterInfoControl>().InitCharacterInfo(CALRERO.INVEN_TYPE.MAX);

		int currentTabIndex = GAME.GetInstance().ItemMgr.CurrentTabIndex;
		InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().TabGrid[1].GetComponent<InventoryTabGrid>().SelectTab(currentTabIndex);
	}

	/// <summary>
	/// For each character, class type minus one picks the stat slot, so class 1 uses index 0. The
	/// items equipped on that character are mapped onto the slot's attack and defence stats. War
	/// points are recalculated once after the loop.
	/// </summary>
	public void ChangeItemStat()
	{
		for (int i = 0; i < GAME.GetInstance().accountInfo.stCharInfo.Count; ++i)
		{
			int iClassType = (GAME.GetInstance().accountInfo.stCharInfo[i].nClassType - 1);

			APSTAT pStat1 = GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[iClassType];
			DPSTAT pStat2 = GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[iClassType];

			// 현재 유현 착용중인 아이템 수치를 매핑해준다.
			GAME.GetInstance().ItemMgr.SetItemOptionStat(pStat1, pStat2, GAME.GetInstance().accountInfo.stCharInfo[i].stItemList);
		}

		// 캐릭터 워 포인트 계산
		GAME.GetInstance().GetComponent<CharStatManager>().CalCharWarpoint(false);

		InventoryControl.GetInstance().CharacterInfo.GetComponent<CharacterInfoControl>().InitCharacterInfo(CALRERO.INVEN_TYPE.MAX);
	}

	/// <summary>
	/// Togs the black bg.
	/// </summary>
	/// <param name="bEnable">If set to <c>true</c> b enable.</param>
	public void TogBlackBG(bool bEnable)
	{
		// With only the equip info panel open, its background is toggled. With the inventory info
		// panel also open, that panel's background is toggled instead. With no equip info panel,
		// nothing changes.
		if (InventoryControl.GetInstance().EquipItemInfo != null && InventoryControl.GetInstance().InventoryItemInfo == null)
			InventoryControl.GetInstance().EquipItemInfo.GetComponent<EquipItemInfo>().BlackBG.enabled = bEnable;
		else if (InventoryControl.GetInstance().EquipItemInfo != null && InventoryControl.GetInstance().InventoryItemInfo != null)
			InventoryControl.GetInstance().InventoryItemInfo.GetComponent<EquipItemInfo>().BlackBG.enabled = bEnable;
	}

	public void AllActive()
	{
		// GetComponentsInChildren leaves out inactive objects by default, so colliders on inactive
		// children keep their current state.
		BoxCollider[] childCollider = gameObject.GetComponentsInChildren<BoxCollider>();
		for (int i = 0; i < childCollider.Length; ++i)
		{
			childCollider[i].enabled = true;
		}
	}

	public void AllDeactive()
	{
		BoxCollider[] childCollider = gameObject.GetComponentsInChildren<BoxCollider>();
		for (int i = 0; i < childCollider.Length; ++i)
		{
			childCollider[i].enabled = false;
		}
	}

	[CALRERO.Attributes.UsedImplicitly]
	private void OnClickCancel()
	{
		DestroyImmediate(m_popup);
		m_popup = null;
	}

	[CALRERO.Attributes.UsedImplicitly]
	private void OnClickSoulExtendConfirm()
	{
		// DestroyObject is deferred to the end of the frame, so this panel still exists while
		// OpenSoulWindow runs.
		Object.DestroyObject(m_popup);
		m_popup = null;
		Object.DestroyObject(gameObject);
		AnimateUI.GetInstance().OpenSoulWindow(0);
	}
	
	[CALRERO.Attributes.UsedImplicitly]
	private void OnClickInvenExtendConfirm()
	{
		Object.DestroyObject(m_popup);
		m_popup = null;
		Object.DestroyObject(gameObject);
	}

	/// <summary>
	/// Passing true restores buttons 0 to 2 from the three flags. Passing false disables those same
	/// three. The fourth slot is left alone in both cases.
	/// </summary>
	public void SetBtnAble(bool bAble)
	{
		if (bAble)
		{
			m_kEventBtn[0].GetComponent<UIButton>().isEnabled = m_bEnchantFlag;
			m_kEventBtn[1].GetComponent<UIButton>().isEnabled = m_bEvolFlag;
			m_kEventBtn[2].GetComponent<UIButton>().isEnabled = m_bRemodelFlag;
		}
		else
		{
			for (int i = 0; i < 3; ++i)
			{
				m_kEventBtn[i].GetComponent<UIButton>().isEnabled = false;
			}
		}
	}

	private void InitString()
	{
		if (ForSummon)
		{
			EquipBtn.GetComponentInChildren<UILabel>().text = Data.GetString_UI("STRING_UI_BAG_SUMMON");
			SellTitle.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_MENU_006");
			EquipLevel.text = Data.GetString_UI("STRING_UI_BAG_MENU_010") + " : " + 1;

			// The price column is parsed with the invariant culture and rounded up, so "12.3" is
			// shown as 13.
			float fPrice = float.Parse(Data.GetInstance().ITEM_BASE_Dic[m_item.nItemID][7], CultureInfo.InvariantCulture);
			SellPrice.text = Mathf.Ceil(fPrice).ToString();
			return;
		}

		if (m_item.bEqiup)
		{
			IsEquip.text = Data.GetString_UI("STRING_UI_BAG_LABEL_001");    // 착용중

			// Only items whose nItemType is 1 get the required-level line, read from column 6 of
			// ITEM_EQUIP_Dic.
			if (m_item.nItemType == 1)
			{
				// SELL PRICE를 쓰 지 않는다.(장비에서 SELL_PRICE 대신 EQUIP_LEV를 사용하기 때문)
				int itemLevel = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[m_item.nItemID][6]);
				// The label is built in two steps: the localized prefix plus a {0:d} placeholder,
				// then string.Format inserts the level.
				EquipLevel.text = Data.GetString_UI("STRING_UI_BAG_ITEMINFO_EQUIPLIMIT") + " [1EFF00]{0:d}[-]";
				EquipLevel.text = string.Format(EquipLevel.text, itemLevel);
			}
		}
		else
		{
			if (!m_item.bEqiup)
			{
				// The sell price comes from column 7 of the base row.
				int price = System.Convert.ToInt32(Data.GetInstance().ITEM_BASE_Dic[m_item.nItemID][7]);
				if (m_item.nItemType == 1)
				{
					// 아이템 장착을 위해 요구하는 레벨이, 현재 유저 레벨보다 높으면 빨갛게 보여준다.
					int itemLevel = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[m_item.nItemID][6]);
					EquipLevel.text = Data.GetString_UI("STRING_UI_BAG_ITEMINFO_EQUIPLIMIT") + " {0:d}[-]";
					EquipLevel.text = string.Format(EquipLevel.text, itemLevel);

					// 요인 레벨 확인 후 빨간색 보여주기
					if (itemLevel > GAME.GetInstance().getSelectedCharacterInfo().nLevel)
					{
						EquipLevel.color = Color.red;
					}
				}

				if (SellPrice != null)
					SellPrice.text = price.ToString();
			}
		}

		if (SellTitle != null)
			SellTitle.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_MENU_006"); // 판매 가격
	}

	/// <summary>
	/// Returns without changes for an item ID missing from ITEM_BASE_Dic. Column 2 picks the
	/// costume group or the equipment group. Then parallel label and callback slots are built: list
	/// type 0 gets enchant, refine and unequip, and any other list type gets option convert, option
	/// change and unequip.
	/// </summary>
	private void InitEventBtn(bool bCreate = false)
	{
		GameObject goInfoChild = null;

		// 상점에만 있는 아이템.
		if (!Data.GetInstance().ITEM_BASE_Dic.ContainsKey(m_item.nItemID))
			return;
		bool bCostume = false;
		if (Data.GetInstance().ITEM_BASE_Dic[m_item.nItemID][2] == "ItemClass_Costume")
		{
			m_kEventGroup[0].SetActive(false);
			m_kEventGroup[1].SetActive(true);
			goInfoChild = m_kEventGroup[1];
			bCostume = true;
		}
		else
		{
			m_kEventGroup[0].SetActive(true);
			m_kEventGroup[1].SetActive(false);
			goInfoChild = m_kEventGroup[0];
		}

		CALRERO.E_ITEM_LIST_TYPE iteListType = GAME.GetInstance().ItemMgr.GetItemListType(m_item.nItemID);
		string[] eventStrType;

		if (iteListType == 0)
		{
			eventStrType = new string[] { "STRING_UI_BAG_MENU_001", "STRING_UI_BAG_REFINING", "STRING_UI_BAG_COSTUME_UNDRESS" };
		}
		else
		{
			//Runes
			eventStrType = new string[] { "STRING_UI_BAG_MODIFICATION","STRING_UI_BAG_MOD_OPTION_ALL", "STRING_UI_BAG_COSTUME_UNDRESS" };
		}

		var eventCallback = new List<EventDelegate.Callback>();
		if (iteListType == 0)
		{
			eventCallback.Add(OnClickItemEnchant);
			eventCallback.Add(OnClickItemRefining);
			eventCallback.Add(OnClickItemUnEquip);
		}
		else
		{
			//소울은 의미상 Converting으로 하는거였지만 Runes는 개조로 바꿈
			eventCallback.Add(OnClickOptionConvert);
			eventCallback.Add(OnClickOptionChange);
			eventCallback.Add(OnClickItemUnEquip);
		}

		CALRERO.E_ITEM_EQUIP_TYPE eqType = GAME.GetInstance().ItemMgr.GetItemEquipType(m_item.nItemID);

		// Create mode for a cape replaces slots 0 and 1 with move-to-item and close.
		if (bCreate && eqType == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE)
		{
			eventStrType[0] = "STRING_UI_BAG_CATEGORY_016";
			eventStrType[1] = "STRING_UI_BAG_LABEL_011";
			eventCallback[0] = OnClickMoveToItem;
			eventCallback[1] = OnClickClose;
		}

		int index = 0;
		int count = 0;
		// The slot counter advances with every child, active or not, so an inactive child still
		// uses up a slot. A costume sends every active button to slot 2. A cape outside create
		// mode maps slot 1 to slot 2: with two active children, the first gets slot 0 and the
		// second gets unequip.
		for (; index < goInfoChild.transform.childCount; ++index)
		{
			m_kEventBtn[index] = goInfoChild.transform.GetChild(index).gameObject;
            if (m_kEventBtn[index].activeSelf)
            {
				if (eqType == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE && !bCreate)
					count = (count == 1) ? 2 : count;
				else
					count = bCostume ? 2 : count;

				m_kEventBtn[index].GetComponentInChildren<UILabel>().text = Data.GetString_UI(eventStrType[count]);
				m_kEventBtn[index].GetComponent<UIButton>().SetFunction(eventCallback[count]);
            }
		
            ++count;
		}
	}

	//인벤토리에서 클릭해서 보는 경우...
	private void InitInvenEventBtn(E_ITEM_EQUIP_TYPE _eItemEquipType)
	{
		GameObject goInfoChild = m_kEventGroup[0].gameObject;

		// True when InventoryControl has no EquipItemInfo registered; this chooses between the two
		// strings for the first label.
		var bCallingByInvOrig = false;
        if (InventoryControl.GetInstance().EquipItemInfo == null)
			bCallingByInvOrig = true;

		string[] eventStrType = new string[] { bCallingByInvOrig? "STRING_UI_BAG_MENU_017":"STRING_UI_BAG_MENU_002", "STRING_UI_BAG_MENU_001",
												"STRING_UI_BAG_REFINING", "STRING_UI_BAG_MENU_004", "STRING_UI_BAG_SMELTING" };

		for (int index = 0; index < goInfoChild.transform.childCount; ++index)
		{
			GameObject btn = goInfoChild.transform.GetChild(index).gameObject;
			btn.GetComponentInChildren<UILabel>().text = Data.GetString_UI(eventStrType[index]);
			if (_eItemEquipType == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE)
			{
				if (index == 2 || index == 4)
				{
					btn.GetComponent<UIButton>().isEnabled = false;
				}
			}
			else if (_eItemEquipType == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY)
			{
				if (index >0)
				{
					btn.GetComponent<UIButton>().isEnabled = false;
				}
			}
			else if (_eItemEquipType!=E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_NONE)
			{
				//not relic
				if(index != 0)
				{
					btn.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Shows group 1 and gives each child, by position, a label, a callback and an enabled flag.
	/// Make is enabled only for the class "ItemClass_Use", the route button only when a shortcut
	/// entry exists, and sell only when the price column is not zero.
	/// </summary>
	private void InitETCBtn(string szStringType)
	{
		m_kEventGroup[1].gameObject.SetActive(true);
		m_kEventGroup[0].gameObject.SetActive(false);

		string[] eventStrType = new string[] { "STRING_UI_BAG_MAKE_ITEM", "STRING_UI_BAG_ITEM_GET_ROUTE", "STRING_UI_SOUL_INFOWINDOW_MENU_006" };

		var eventCallback = new List<EventDelegate.Callback>();
		eventCallback.Add(OnClickMake);
		eventCallback.Add(OnClickOpenMaterial);
		eventCallback.Add(OnClickMaterialSell);

		// enable flag
		bool[] bEnable = new bool[3];
		bEnable[0] = szStringType == "ItemClass_Use" ? true : false; // 제작 버튼
		bEnable[1] = Data.GetInstance().ITEM_SHORTCUT_Dic.ContainsKey(m_item.nItemID); // 재료획득경로 버튼
		bEnable[2] = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_BASE_Dic[m_item.nItemID][7]) == 0 ? false : true; // 판매 버튼

		for (int index = 0; index < m_kEventGroup[1].transform.childCount; ++index)
		{
			GameObject btn = m_kEventGroup[1].transform.GetChild(index).gameObject;
			btn.GetComponentInChildren<UIButton>().isEnabled = bEnable[index];
			btn.GetComponentInChildren<UILabel>().text = Data.GetString_UI(eventStrType[index]);
			btn.GetComponent<UIButton>().SetFunction(eventCallback[index]);
		}
	}

	//대신 팔아줄게요(기타아이템). 뭐든지 팔아볼게요.
	public void OnClickMaterialSell()
	{
		string msg = Data.GetString_MSG("STRING_MSG_INVEN_SELL_01", m_item.nItemCnt);
		var popup = CALRERO.CALRERO_Util.CreatePrefab<ShopItemCountPopupControl>("UI/UI_ShopItemCountPopup", InventoryControl.GetInstance());
		InventoryControl.GetInstance().SellItemCntPopup = popup.gameObject;
		NGUITools.SetLayer(popup.gameObject, 13);
		popup.gameObject.GetComponent<UIPanel>().depth = 5;

		popup.InitMaterialSellPopup(msg, m_item.nItemID, m_item.nItemCnt,
										CALRERO.eItemBuyPriceType.PriceType_PayGold);

		// Runs later, when the popup reports a result. Quantity and price are stored first because
		// OnClickMaterialSellOK reads m_nItemCnt.
		popup.ResultHandler = (int quantity, int price, int itemCount) =>
		{
			m_nItemCnt = quantity;
			m_iPrice = price;
			OnClickMaterialSellOK();
		};
	}

	//기타아이템이 일반 소모품이라서...
	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickMaterialSellOK()
	{
		UINetManager.GetInstance().RequestSellItem(
			GAME.GetInstance().accountInfo.accountID,
			GAME.GetInstance().getSelectedCharacterInfo().nCID,
			"[" + m_item.nInvenSeq + "]",
			m_nItemCnt);
	}

	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickMake()
	{
		// 제작에 필요한 재료 아이템의 수를 확인
		int iTableID = GAME.GetInstance().ItemMgr.GetBaseToTableID(m_item.nItemID);
		// For example, table ID 500 with class type 3 gives 502, the row whose column 8 holds the
		// material count needed.
		iTableID += (GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1); // 캐릭터 타입별 제작 아이템 구분을 위함...

		int maxMaterialCnt = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_USE_Dic[iTableID][8]);

		PopupControl popup = PopupControl.TwoButton(this);

		// If enough materials are owned, confirming crafts through OnClickMakeCape. Otherwise
		// confirming opens the material route window.
		if (m_item.nItemCnt >= maxMaterialCnt)
		{
			popup.Message = Data.GetString_UI("STRING_UI_BAG_MAKECAPE_ASK", m_item.nItemCnt, maxMaterialCnt);
			popup.SetConfirmBtn(OnClickMakeCape);
		}
		else
		{
			// 필요 개수를 출력할수 있도록 해야한다.
			popup.Message = string.Format(Data.GetString_UI("STRING_UI_BAG_MAKECAPE_NEEDMOREMATERIAL"), m_item.nItemCnt, maxMaterialCnt);
			popup.SetConfirmBtn(OnClickOpenMaterial);
		}
	}
	public void OnClickMakeCape()
	{
		// Sends a use-item request for this inventory slot.
		UINetManager.GetInstance().RequestUseItem(
			GAME.GetInstance().accountInfo.accountID,
			GAME.GetInstance().getSelectedCharacterInfo().nCID,
			m_item.nInvenSeq);
	}
	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickOpenMaterial()
	{
        // Does nothing when the item has no shortcut entry, including when OnClickMake routes
        // here.
        if (Data.GetInstance().ITEM_SHORTCUT_Dic.ContainsKey(m_item.nItemID))
        {
            UnityEngine.GameObject newInfo = (UnityEngine.GameObject)ResManager.Instance.Load("UI/UI_SoulPartsGain");
            newInfo.transform.parent = InventoryControl.GetInstance().transform;
            newInfo.transform.localPosition = Vector3.zero;
            newInfo.transform.localScale = Vector3.one;

            newInfo.GetComponent<SoulPartsGainControl>().InitItemMaterialGain(m_item.nItemID);
        }
	}

	[CALRERO.Attributes.UsedImplicitly]
	// use button click event
	public void OnClickEquip()
	{
		// The item ID is mapped to a table ID, and column 6 of that equip row is the required
		// level. A level-20 character can equip a level-20 requirement; a lower level gets the
		// error popup.
		int idx = GAME.GetInstance().ItemMgr.GetBaseToTableID(m_item.nItemID);

		int equipLevel = System.Convert.ToInt32(Data.GetInstance().ITEM_EQUIP_Dic[idx][6]);

		if (GAME.GetInstance().getSelectedCharacterInfo().nLevel >= equipLevel)
		{
			UINetManager.GetInstance().OnRequestEquipItem(
			GAME.GetInstance().accountInfo.accountID,
			GAME.GetInstance().getSelectedCharacterInfo().nCID,
			m_item.nInvenSeq);
		}
		else
		{
			PopupControl popup = PopupControl.OneButton(this);
			popup.Message = Data.GetString_MSG("STRING_MSG_ITEM_EQUIP_ERROR2");
		}
	}

	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickEquipOK()
	{
		UINetManager.GetInstance().OnRequestEquipItem(
			GAME.GetInstance().accountInfo.accountID,
			GAME.GetInstance().getSelectedCharacterInfo().nCID,
			m_item.nInvenSeq);
	}

	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickMoveToItem()
	{
		// The panel is destroyed at the end of the frame, and the inventory switches to the weapon
		// tab.
		Object.DestroyObject(this.gameObject);
		AnimateUI.GetInstance().ChangeInvenTab(INVEN_TYPE.INVEN_WEAPON, 1, 0);
	}

	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickOptionConvert()
	{
		// Compares against the item held by the InventoryItemInfo panel, which must exist. Both
		// items need enchant grade 3 or higher: grades 3 and 2 give the condition popup. Otherwise
		// the convert window opens in mode 0.
		Item BeginItem = InventoryControl.GetInstance().InventoryItemInfo.GetComponent<EquipItemInfo>().m_item;
		if (BeginItem.nEnchantGrade < 3 || m_item.nEnchantGrade < 3)
		{
			PopupControl popup = PopupControl.OneButton(this);
			popup.Message = Data.GetString_UI("STRING_UI_BAG_MOD_CONDITION");
		}
		else
		{
			UnityEngine.GameObject change = (UnityEngine.GameObject)ResManager.Instance.Load("UI/UI_ItemOptionConvert");
			change.transform.parent = InventoryControl.GetInstance().Equip.transform;
			change.transform.localScale = Vector3.one;
			change.transform.localPosition = Vector3.zero;
			change.GetComponent<ItemOptionConvert>().InitOptionConvert(m_item, BeginItem, 0); // 변환하는 창
			InventoryControl.GetInstance().m_kOptionChange = change;
		}
	}

	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickOptionChange()
	{
		// Same check as OnClickOptionConvert, with its own guide text; the window opens in mode 1.
		Item BeginItem = InventoryControl.GetInstance().InventoryItemInfo.GetComponent<EquipItemInfo>().m_item;
		if (BeginItem.nEnchantGrade < 3 || m_item.nEnchantGrade < 3)
		{
			PopupControl popup = PopupControl.OneButton(this);
			popup.Message = Data.GetString_UI("STRING_UI_BAG_MOD_OPTION_ALL_GUIDE");
		}
		else
		{
			UnityEngine.GameObject keep = (UnityEngine.GameObject)ResManager.Instance.Load("UI/UI_ItemOptionConvert");
			keep.transform.parent = InventoryControl.GetInstance().Equip.transform;
			keep.transform.localScale = Vector3.one;
			keep.transform.localPosition = Vector3.zero;
			keep.GetComponent<ItemOptionConvert>().InitOptionConvert(m_item, BeginItem, 1); //유지하는 창
			InventoryControl.GetInstance().m_kOptionChange = keep;
		}
	}

	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickItemEnchant()
	{
		// The enchant window opens while the enchant level is below the configured maximum. For
		// example, with a maximum of 15, level 14 opens it and level 15 shows the no-more message.
		if (m_item.nEnchantLevel < Data.GetConstInt("DEF_ITEM_MAX_ENCHANT_CNT"))
		{
			UnityEngine.GameObject weaponEnchant = (UnityEngine.GameObject)ResManager.Instance.Load("UI/UI_WeaponEnchant");
			weaponEnchant.transform.parent = InventoryControl.GetInstance().Equip.transform;
			weaponEnchant.transform.localScale = Vector3.one;
			weaponEnchant.transform.localPosition = Vector3.zero;
			weaponEnchant.GetComponent<WeaponEnchant>().InitWeaponEnchant(m_item);
			InventoryControl.GetInstance().EnchantInfo = weaponEnchant;
		}
		else
		{
			PopupControl popup = PopupControl.OneButton(this);
			popup.Message = Data.GetString_UI("STRING_UI_BAG_ENCHANT_NOMORE");
		}
	}

	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickItemRefining()
	{
		// Refining needs an enchant level at or above the configured start level and an enchant
		// grade of exactly 5.
		if (m_item.nEnchantLevel >= Data.GetConstInt("DEF_REFINING_START_ITEMLEVEL")
			&& m_item.nEnchantGrade == 5)
		{
			// 서버에서 목록 받아오는게 아닌, 로컬상에서 목록을 처리한다.
			UINetManager.GetInstance().OnRequestOptionalDetail(
				GAME.GetInstance().accountInfo.accountID,
				GAME.GetInstance().getSelectedCharacterInfo().nCID,
				m_item.nInvenSeq);
		}
		else
		{
			PopupControl popup = PopupControl.OneButton(this);
			popup.Message = Data.GetString_UI("STRING_UI_BAG_REFINING_CONDITION", Data.GetConstInt("DEF_REFINING_START_ITEMLEVEL"));
		}
	}

	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickItemBroken()
	{
		// Sends a disassemble request with the inventory sequence as text and the flag set to
		// true.
		UINetManager.GetInstance().OnRequestItemDisassmele(
				GAME.GetInstance().accountInfo.accountID,
				GAME.GetInstance().getSelectedCharacterInfo().nCID,
				m_item.nInvenSeq.ToString(),  true);
	}

	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickItemSmelting()
	{
		// Items with any other equip type fall through and nothing happens. An item with no equip
		// type needs grade 3 or higher and an enchant level at or above the smelting constant;
		// otherwise a short message popup is shown.
		E_ITEM_EQUIP_TYPE eEquipType = GAME.GetInstance().ItemMgr.GetItemEquipType(m_item.nItemID);
		if (eEquipType == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_NONE)
		{
			//10강 이상
			//고급이상
			if (m_item.nEnchantGrade >= 3 && m_item.nEnchantLevel >= Data.GetConstInt("DEF_SMELTING_LEVEL1"))
			{
				UINetManager.GetInstance().OnRequestItemDisassmele(
					GAME.GetInstance().accountInfo.accountID,
					GAME.GetInstance().getSelectedCharacterInfo().nCID,
					m_item.nInvenSeq.ToString(), true /* access flag */);
			}
			else
			{
				PopupControl.SimplePopup(transform, Vector3.zero,  Data.GetString_MSG("STRING_MSG_ITEM_ERROR_30"), 1.0f);
			}
		}
	}

	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickItemUnEquip()
	{
		// Sends an unequip request for this inventory slot.
		UINetManager.GetInstance().OnRequestItemUnEquip(
			GAME.GetInstance().accountInfo.accountID,
			GAME.GetInstance().getSelectedCharacterInfo().nCID,
			m_item.nInvenSeq);
	}
}
