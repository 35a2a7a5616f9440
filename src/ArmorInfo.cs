/*
 * Shows one armor item's enchant state in an inventory panel and runs its enchant, evolution and
 * refining actions. InitArmorInfo is the entry point. It stores the item, then fills the button
 * labels, the item slot and option rows, the material cost read from ITEM_ENCHANT_ARM_Dic, the
 * enchant gauge and evolution pips, and finally which of four action buttons are enabled. Enchant
 * steps are applied locally one level at a time by re-running InitArmorInfo, while m_nEnchantCnt
 * and m_iUseGoldTemp grow. The batched count is sent to the server later, and evolution waits
 * until that pending batch is cleared by StartArmorEnchant.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CALRERO;

class ArmorInfo : MonoBehaviour 
{
	#region Member Variables

	public UILabel m_kItemName;
	public GameObject m_kItemObject; 
	/// <summary>
	/// Holds one child per base option, read by child index in SetItemInfo; each child's labels are
	/// name, value and the "+" gain to the next level.
	/// </summary>
	public GameObject m_kItemOptionObject;
	/// <summary>
	/// Child 1 holds the gold cost labels and child 2 the extra material slot; its first label in
	/// hierarchy order receives the level requirement text.
	/// </summary>
	public GameObject m_kMaterialObject;
	public GameObject m_kEvolObject;
	/// <summary>
	/// Its first four children are the action buttons, enabled or disabled by index in
	/// SetBtnDisable, OnClickEvolution, OnClickMetal and ActiveBtn.
	/// </summary>
	public GameObject m_kBtnObject;
	/// <summary>
	/// Shown for the whole run of the AllEnchant coroutine and hidden when it ends.
	/// </summary>
	public GameObject m_kStopBG;

	public UILabel m_kNextLabel;
	public UILabel m_kEnchantLabel;
	public UISprite m_kEnchantGauge;
	public UISprite m_kTitleGrade;
	
	// 선택한 아이템의 정보 . 
	private Item m_kItemInfo;
	private bool m_bAction;

	// 강화, 진화 재료 정보들. 
	private int m_iUseGoldTemp;
	private int m_iNeedGold;
	private int m_iNeedItemID;
	private int m_nNeedCnt;
	/// <summary>
	/// Read from the table row; a value of -1 makes SetBtnDisable turn off all four buttons.
	/// </summary>
	private int m_iNeedLevel;
	private int m_iNextItemID;
	/// <summary>
	/// Number of enchant steps applied locally but not yet sent to the server.
	/// </summary>
	private int m_nEnchantCnt;

	/// <summary>
	/// Set when an enchant batch is pending; StartArmorEnchant clears it after sending, and
	/// StartEvolutionArmor waits for that.
	/// </summary>
	private bool m_bEnchantFlag;
	private bool m_bPacketFlag;

	#endregion
	
	/// <summary> 아머의 정보를 세팅한다 </summary>
	public void InitArmorInfo(Item kItemInfo, bool bAction = false, bool bUpdate = false)
	{
		// Nothing is refreshed while the armor panel is hidden.
		if (!InventoryControl.GetInstance().m_kArmorInfo.activeSelf)
			return;
		
		if (bUpdate)
		{
			// In update mode the refresh is dropped when the new item sits in a different equip
			// slot index than the one already shown.
			if(m_kItemInfo != null
				&& GAME.GetInstance().ItemMgr.getEquipItemIndex(INVEN_MAIN_TAB.WEAPON_TAB_WEAPON, m_kItemInfo.nItemID) != GAME.GetInstance().ItemMgr.getEquipItemIndex(INVEN_MAIN_TAB.WEAPON_TAB_WEAPON, kItemInfo.nItemID))
			{
				return;
			}
			
			if (GAME.GetInstance().ItemMgr.MainTabIndex != 0
				&& GAME.GetInstance().ItemMgr.CurrentTabIndex < 1
				&& GAME.GetInstance().ItemMgr.CurrentTabIndex > 5)
			{
				return;
			}
		}
		
		// The need values are cleared before SetMaterialInfo reloads them from the table row for
		// the new level.
		m_iNeedGold = m_iNeedItemID = m_nNeedCnt = 0;
		m_kItemInfo = kItemInfo;
		
		if(bAction)
		{
			EnchantAction(m_kItemInfo, kItemInfo);
		}
		else
		{
			// A plain (non-action) refresh starts a new batch, so the gold total and step count
			// restart from zero here.
			m_iUseGoldTemp = 0;
			m_nEnchantCnt = 0;
			m_bEnchantFlag = false;
		}
		
		// Order matters: SetMaterialInfo fills m_iNeedLevel, which SetBtnDisable reads afterwards.
		InitString();
		SetItemInfo(bAction);
		SetMaterialInfo();
		SetETCInfo();
		SetBtnDisable();
	}

	private void EnchantAction(Item kBeforeItem, Item kAfterItem)
	{
		// The effect is parented under the item slot at unit scale and zero local offset, so it
		// appears over the icon. The sound plays only while the enchant level is below 5.
		GameObject kObj = (GameObject) ResManager.Instance.Load("Effect/EF_UI_Inv_upgrade");
		if(kBeforeItem.nEnchantLevel < 5)
			SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_ARMOR_REINFORCE2", gameObject.transform);
		kObj.transform.parent = m_kItemObject.transform;
		kObj.transform.localScale = Vector3.one;
		kObj.transform.localPosition = Vector3.zero;
	}


    /// <summary> 변경될 문자열 세팅 </summary>
    private void InitString()
    {
        m_kNextLabel.text = Data.GetString_UI("STRING_UI_BAG_ARMOR_NEXT");

        // 하단버튼들. 
        UILabel[] allLable = m_kBtnObject.GetComponentsInChildren<UILabel>();
        // Needs one string per label; more than four labels under m_kBtnObject would index past
        // this array.
        string[] strList = new string[] { Data.GetString_UI("STRING_UI_BAG_MENU_001"), 
										  Data.GetString_UI("STRING_UI_BAG_MENU_021"), Data.GetString_UI("STRING_UI_BAG_MENU_003"),
										  Data.GetString_UI("STRING_UI_BAG_MENU_018") };

        for (int i = 0; i < allLable.Length; i++)
            allLable[i].text = strList[i];
    }

    /// <summary> 현재 무기 정보 </summary>
    private void SetItemInfo(bool bAction = false)
    {
		// 기본 아이템 정보. 
		m_kItemName.text = Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[m_kItemInfo.nItemID][0]);

        // Column 7 of the equip table gives the growth tier used for the tier sprite and the "T"
        // label.
        int GrowTier = SafeConvert.ToInt32(Data.GetInstance().ITEM_EQUIP_Dic[m_kItemInfo.nItemID][7]);
        
        UISprite[] spr = m_kItemObject.GetComponentsInChildren<UISprite>();
        // Slot sprites by child order: 0 frame, 1 icon, 2 grade badge, 3 tier; sprite names are
        // built by appending the grade or tier number.
        spr[0].spriteName = "itemslot02_0" + m_kItemInfo.nEnchantGrade;
		spr[1].atlas = ResManager.Instance.LoadAtlas("Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(m_kItemInfo.nItemID, m_kItemInfo.nEnchantLevel, m_kItemInfo.nEnchantGrade, false));
        spr[1].spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(m_kItemInfo.nItemID, m_kItemInfo.nEnchantLevel, m_kItemInfo.nEnchantGrade, true);
        spr[2].spriteName = "soulcard_rank_S0" + m_kItemInfo.nEnchantGrade;
        spr[2].MakePixelPerfect();
        spr[3].GetComponentInChildren<UISprite>().spriteName = string.Format("item_tier0{0}", GrowTier);
 
        m_kTitleGrade.spriteName = "equip_title_grade0" + m_kItemInfo.nEnchantGrade;

        UILabel label = m_kItemObject.GetComponentInChildren<UILabel>();
        // Tier 99 is shown as tier 1 in the label, but the sprite above was already set from the
        // raw value.
        GrowTier = GrowTier == 99 ? 1 : GrowTier;
        label.GetComponentInChildren<UILabel>().text = string.Format("{0}T{1}", GAME.GetInstance().ItemMgr.GetTierColor(GrowTier - 1), GrowTier);

        // 옵션 정보. 
        for (int i = 0; i < m_kItemInfo.m_kBaseOptionList.Count; i++)
        {
            UILabel[] allLabel = m_kItemOptionObject.transform.GetChild(i).GetComponentsInChildren<UILabel>();

            if (bAction == true)
            {
                // Row index is the growth base ID plus level plus (grade - 1) * 6. For example,
                // base 1000 at grade 2, level 3 gives 1009. Option i's type sits in column 4 + i*2
                // and its value in 5 + i*2.
                int tableID = GAME.GetInstance().ItemMgr.GetEquipGrowthID(m_kItemInfo.nItemID);
                tableID += m_kItemInfo.nEnchantLevel + (m_kItemInfo.nEnchantGrade - 1) * 6;
                m_kItemInfo.m_kBaseOptionList[i].szOptionType = Data.GetInstance().ITEM_ENCHANT_ARM_Dic[tableID][4 + i * 2];
                m_kItemInfo.m_kBaseOptionList[i].nOptionValue = SafeConvert.ToInt32(Data.GetInstance().ITEM_ENCHANT_ARM_Dic[tableID][5 + i * 2]);
            }

            allLabel[0].text = GAME.GetInstance().ItemMgr.GetOptionStrByType(m_kItemInfo.m_kBaseOptionList[i].szOptionType);
            allLabel[1].text = GAME.GetInstance().ItemMgr.GetOptionValue(m_kItemInfo.m_kBaseOptionList[i].szOptionType, m_kItemInfo.m_kBaseOptionList[i].nOptionValue);

            // +값 세팅
            int nextTableID = GAME.GetInstance().ItemMgr.GetNextTableID(m_kItemInfo.nItemID, m_kItemInfo.nEnchantLevel, m_kItemInfo.nEnchantGrade);
            // The "+" text is the next row's value minus the current one; for example, 120 now and
            // 135 next shows "+ 15".
            int nextValue = int.Parse(Data.GetInstance().ITEM_ENCHANT_ARM_Dic[nextTableID][5 + i * 2]);
            nextValue = nextValue - m_kItemInfo.m_kBaseOptionList[i].nOptionValue;
            allLabel[2].text = string.Format("+ {0}", GAME.GetInstance().ItemMgr.GetOptionValue(m_kItemInfo.m_kBaseOptionList[i].szOptionType, nextValue));

            if (bAction == true)
            {
                // Only the value and gain labels (indices 1 and 2) pulse; each is reversed 0.2
                // seconds later by EnchantActionFontEnd.
                for (int k = 1; k < 3; k++)
                {
                    allLabel[k].GetComponent<TweenColor>().PlayForward();
                    allLabel[k].GetComponent<TweenScale>().PlayForward();

                    StartCoroutine(EnchantActionFontEnd(allLabel[k], 0.2f));
                }
            }
        }
    }

    /// <summary>
    /// Waits the given seconds, then plays the color and scale tweens backwards so the label
    /// returns to normal after the pulse.
    /// </summary>
    private IEnumerator EnchantActionFontEnd(UILabel kLabel, float nTime)
    {
        yield return new WaitForSeconds(nTime);
        kLabel.GetComponent<TweenColor>().PlayReverse();
        kLabel.GetComponent<TweenScale>().PlayReverse();
        yield return null;
    }

    /// <summary> 강화, 진화 재료 설정 </summary>
    private void SetMaterialInfo()
    {
        int index = GAME.GetInstance().ItemMgr.GetEquipGrowthID(m_kItemInfo.nItemID);
        // Uses the same row formula as SetItemInfo, so the costs shown are those of the next step
        // from the current level and grade.
        index = index + (m_kItemInfo.nEnchantGrade - 1) * 6 + m_kItemInfo.nEnchantLevel;
        List<string> kInfoList = Data.GetInstance().ITEM_ENCHANT_ARM_Dic[index];

		m_iNeedGold = SafeConvert.ToInt32(kInfoList[9]);
		m_iNeedItemID = SafeConvert.ToInt32(kInfoList[10]);
		m_nNeedCnt = SafeConvert.ToInt32(kInfoList[11]);
		// Column 8 is the required character level, 9 the gold, 10 the material item ID (0 for
		// none), 11 its count and 12 the next item ID.
		m_iNeedLevel = SafeConvert.ToInt32(kInfoList[8]);
        m_iNextItemID = SafeConvert.ToInt32(kInfoList[12]);

        // Adding here is what makes repeated local enchants accumulate. For example, steps costing
        // 100 then 150 leave 250 after the second refresh.
        m_iUseGoldTemp += m_iNeedGold;

        // 강화 재료. 
		// Gold
        string goldColSet = string.Empty;
        // The gold amount gets an NGUI color tag prefix when the account holds less than the cost.
        if (GAME.GetInstance().accountInfo.nGold < m_iNeedGold)
            goldColSet = "[FF0000]";

        string[] strList = new string[] { Data.GetString_UI("STRING_UI_GOLD"), goldColSet + m_iNeedGold.ToString() };
        UILabel[] label = m_kMaterialObject.transform.GetChild(1).GetComponentsInChildren<UILabel>();
        for (int i = 0; i < label.Length; i++)
        {
            label[i].text = strList[i];
        }

        GameObject obj = m_kMaterialObject.transform.GetChild(2).gameObject;
		// ItemID
		if (m_iNeedItemID == 0)
        {
            obj.SetActive(false);
        }
        else
        {
            obj.SetActive(true);
			
			// 재료 아이콘
            UISprite[] allspr = obj.GetComponentsInChildren<UISprite>();
			allspr[1].atlas = ResManager.Instance.LoadAtlas("Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(m_iNeedItemID, 0, 1, false));
            allspr[1].spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(m_iNeedItemID, 0, 1, true);

            Item totalHave = GAME.GetInstance().ItemMgr.GetItemToID(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, m_iNeedItemID);
            // A missing stack counts as zero held.
            int itemHave = totalHave != null ? totalHave.nItemCnt : 0;

            float equipPer = 0;
            bool upGradePer = false;
            // Only at level 5 and grade 5 does the slot show a fill percentage, capped at 100. For
            // example, holding 3 of 4 shows 75%, and holding none leaves it at 0.
            if(m_kItemInfo.nEnchantLevel == 5 && m_kItemInfo.nEnchantGrade == 5)
            {
                upGradePer = true;
                if (itemHave != 0)
                {
                    equipPer = itemHave >= m_nNeedCnt ? 100f : ((itemHave / (float)m_nNeedCnt) * 100);
                }
            }

            string colType = GAME.GetInstance().ItemMgr.GetTextColor( ItemManager.eOptionTextColor.E_RED_COLOR);
            // Having enough of the material drops the colour prefix so the count is shown
            // uncolored.
            if (itemHave >= m_nNeedCnt)
            {
                m_bAction = true;
                colType = string.Empty;
            }

            obj.transform.GetChild(1).gameObject.SetActive(upGradePer);

            // The three entries are name, optional percentage and "held/needed", matched to the
            // slot's labels by order.
            string[] noticeList = new string[] { Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[m_iNeedItemID][0]), 
												 upGradePer == true ? string.Format("{0}%", equipPer) : string.Empty,
                                                string.Format("{0}{1}/[-]{2}", colType, itemHave, m_nNeedCnt)};

            UILabel[] allLabel = obj.GetComponentsInChildren<UILabel>();
            for (int i = 0; i < allLabel.Length; i++)
            {
                allLabel[i].text = noticeList[i];
            }

        }
    }

    /// <summary> 강화 레벨, 진화단계 데코 </summary>
    private void SetETCInfo()
    {
        m_kEnchantLabel.text = Data.GetString_UI("STRING_UI_BAG_MENU_001");
        // The gauge fills in fifths of the maximum level 5; level 3 gives 0.6.
        float ratio = (m_kItemInfo.nEnchantLevel / 5.0f);
        m_kEnchantGauge.GetComponent<UISprite>().fillAmount = ratio;

        UILabel label = m_kEvolObject.GetComponentInChildren<UILabel>();
        label.text = Data.GetString_UI("STRING_UI_BAG_MENU_003");
        
        UISprite [] sprList = m_kEvolObject.transform.GetChild(2).GetComponentsInChildren<UISprite>();
        for (int i = 0; i < sprList.Length; i++)
        {
            // One pip is shown per grade, so grade 3 enables the first three sprites and hides the
            // rest.
            if (m_kItemInfo.nEnchantGrade > i)
            {
                sprList[i].enabled = true;
            }
            else
            {
                sprList[i].enabled = false;
            }
        }
    }

    /// <summary> 조건에 맞춰 버튼 활성화 설정 </summary>
    private void SetBtnDisable()
    {

        string colType = "[ff0000]";
        // 레벨 조건
        int nLevel = m_iNeedLevel;
        // The requirement text is colored by whether the selected character meets the needed
        // level.
        if (GAME.GetInstance().getSelectedCharacterInfo().nLevel >= nLevel)
            colType = "[1Eff00]";

        string levelNotice = string.Format("{0}{1} {2} {3}", colType, Data.GetString_UI("STRING_UI_BAG_NEEDLEVEL"), Data.GetString_UI("STRING_UI_BAG_ENCHANT_Lv"), 
                                                              m_iNeedLevel);

        // A needed level of -1 blanks the requirement text and disables every action.
        if (m_iNeedLevel == -1)
        {
            m_kMaterialObject.GetComponentInChildren<UILabel>().text = string.Empty;
            
            m_kBtnObject.transform.GetChild(0).GetComponent<UIButton>().isEnabled = false;
            m_kBtnObject.transform.GetChild(1).GetComponent<UIButton>().isEnabled = false;
            m_kBtnObject.transform.GetChild(2).GetComponent<UIButton>().isEnabled = false;
            m_kBtnObject.transform.GetChild(3).GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            m_kMaterialObject.GetComponentInChildren<UILabel>().text = levelNotice;

            // 강화 
            if (m_kItemInfo.nEnchantLevel != 5)
            {
                m_kBtnObject.transform.GetChild(0).GetComponent<UIButton>().isEnabled = true;
                m_kBtnObject.transform.GetChild(1).GetComponent<UIButton>().isEnabled = true;
                m_kBtnObject.transform.GetChild(2).GetComponent<UIButton>().isEnabled = false;
                m_kBtnObject.transform.GetChild(3).GetComponent<UIButton>().isEnabled = false;
            }
            else if (m_kItemInfo.nEnchantLevel == 5 && m_kItemInfo.nEnchantGrade != 5)
            {
                m_kBtnObject.transform.GetChild(0).GetComponent<UIButton>().isEnabled = false;
                m_kBtnObject.transform.GetChild(1).GetComponent<UIButton>().isEnabled = false;
                m_kBtnObject.transform.GetChild(2).GetComponent<UIButton>().isEnabled = true;
                m_kBtnObject.transform.GetChild(3).GetComponent<UIButton>().isEnabled = false;
            }
            else
            {
                m_kBtnObject.transform.GetChild(0).GetComponent<UIButton>().isEnabled = false;
                m_kBtnObject.transform.GetChild(1).GetComponent<UIButton>().isEnabled = false;
                m_kBtnObject.transform.GetChild(2).GetComponent<UIButton>().isEnabled = false;
                m_kBtnObject.transform.GetChild(3).GetComponent<UIButton>().isEnabled = true;
            }
        }
    }

    public void StartArmorEnchant()
    {
        // Sends any pending enchant batch with the final argument false and clears the pending
        // flag, which lets a waiting StartEvolutionArmor proceed.
        if (m_bEnchantFlag == true)
        {
            UINetManager.GetInstance().OnRequestItemEnchantArmor(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_kItemInfo.nInvenSeq, m_nEnchantCnt, false);
            m_bEnchantFlag = false;
        }
    }

    #region Button Action
    /// <summary> 강화 버튼 </summary>
    public void OnClickEnchant()
    {
        // The check uses the accumulated m_iUseGoldTemp, so gold already committed by earlier
        // local steps in this batch is counted.
        if (ItemManager.CheckItemAction(m_iUseGoldTemp, new int[]{ m_iNeedItemID, 0 }, new int[]{ m_nNeedCnt, 0 }, m_iNeedLevel, true, true) == true)
        {
			// 레벨 체크
			if(GAME.GetInstance().getSelectedCharacterInfo().nLevel >= m_iNeedLevel)
			{
				int selectEnchant = m_kItemInfo.nEnchantLevel + 1;

				if(selectEnchant <= 5)
				{
					// Each accepted click adds one step to the batch. Reaching level 5 sends the
					// batch at once with the final argument true.
					m_nEnchantCnt++;

					if(m_bEnchantFlag == false)
						m_bEnchantFlag = true;

					if(selectEnchant == 5)
					{
						UINetManager.GetInstance().OnRequestItemEnchantArmor(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_kItemInfo.nInvenSeq, m_nEnchantCnt, true);
						m_bPacketFlag = true;
					}
					
					// 조건되면 미리 골드 갱신.
					AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Gold", GAME.GetInstance().accountInfo.nGold - m_iUseGoldTemp);
					m_kItemInfo.nEnchantLevel = selectEnchant;
					// The refresh runs with bAction true, so counters are kept and the new level's
					// stats, effect and costs are shown.
					InventoryControl.GetInstance().m_kArmorInfo.GetComponent<ArmorInfo>().InitArmorInfo(m_kItemInfo, true);
					InventoryControl.GetInstance().ChangeItemStat(true);
					return;
				}
			}
			else
			{
				PopupControl popup = PopupControl.OneButton(AnimateUI.GetInstance());
				popup.Message = Data.GetString_UI("STRING_UI_BAG_NEEDLEVEL_CONDITION");
			}

        }
		
		// Reached when a step is refused (checks failing, level too low, or already at level 5).
		// Any steps already counted are sent here.
		if(m_nEnchantCnt > 0)
		{
			UINetManager.GetInstance().OnRequestItemEnchantArmor(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_kItemInfo.nInvenSeq, m_nEnchantCnt, false);
		}
        
    }

    /// <summary> 한번에 강화 버튼 </summary>
    public void OnClickAllEnchant()
    {
        m_kStopBG.SetActive(true);
        StartCoroutine(AllEnchant());
    }

    /// <summary>
    /// Repeats the single-step enchant every 0.1 seconds until level 5 or a failed check. Unlike
    /// OnClickEnchant, it sends any pending batch with the final argument true when it stops early.
    /// </summary>
    IEnumerator AllEnchant()
    {
        yield return new WaitForEndOfFrame();

        while (true)
        {
            if (ItemManager.CheckItemAction(m_iUseGoldTemp, new int[]{ m_iNeedItemID, 0 }, new int[]{ m_nNeedCnt, 0}, m_iNeedLevel, true, false) == true)
            {
				// 레벨 체크
				if(GAME.GetInstance().getSelectedCharacterInfo().nLevel >= m_iNeedLevel)
				{
					int iLevel = m_kItemInfo.nEnchantLevel + 1;
					if(iLevel <= 5)
					{
						++m_nEnchantCnt;
						
						if(m_bEnchantFlag == false)
							m_bEnchantFlag = true;

						// At level 5 the batch is sent and the loop ends without the local
						// level-up refresh.
						if(iLevel == 5)
						{
							UINetManager.GetInstance().OnRequestItemEnchantArmor(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_kItemInfo.nInvenSeq, m_nEnchantCnt, true);
							m_bPacketFlag = true;
							break;
						}
						else
						{
							// 조건되면 미리 골드 갱신.
							AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Gold", GAME.GetInstance().accountInfo.nGold - m_iUseGoldTemp);
							m_kItemInfo.nEnchantLevel = iLevel;
							InventoryControl.GetInstance().m_kArmorInfo.GetComponent<ArmorInfo>().InitArmorInfo(m_kItemInfo, true);
							InventoryControl.GetInstance().ChangeItemStat(true);
							yield return new WaitForSeconds(0.1f);
						}
					}
				}
				else
				{
					// A level shortfall after at least one step just sends the batch; with no
					// steps, the requirement popup is shown instead.
					if(m_nEnchantCnt > 0)
					{
						UINetManager.GetInstance().OnRequestItemEnchantArmor(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_kItemInfo.nInvenSeq, m_nEnchantCnt, true);
					}
					else
					{
						PopupControl popup = PopupControl.OneButton(AnimateUI.GetInstance());
						popup.Message = Data.GetString_UI("STRING_UI_BAG_NEEDLEVEL_CONDITION");
					}
					break;
				}
			}
            else
            {
				if(m_nEnchantCnt > 0)
				{
					UINetManager.GetInstance().OnRequestItemEnchantArmor(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_kItemInfo.nInvenSeq, m_nEnchantCnt, true);
				}
                break;
            }
        }

        m_kStopBG.SetActive(false);
    }

    /// <summary> 진화 버튼 </summary>
    public void OnClickEvolution()
    {
        // Evolution checks the single-step gold cost rather than the accumulated batch total.
        if (ItemManager.CheckItemAction(m_iNeedGold, new int[]{ m_iNeedItemID, 0 }, new int[]{ m_nNeedCnt, 0}, m_iNeedLevel, true, true) == true)
        {
            // The evolution button is disabled at once so a second click cannot start another
            // waiting coroutine.
            m_kBtnObject.transform.GetChild(2).GetComponent<UIButton>().isEnabled = false;
            StartCoroutine(StartEvolutionArmor());
        }
    }


    /// <summary> "장비 제련하기" 버튼 </summary>
    public void OnClickMetal()
    {
        // Refining sends its request immediately and disables button 3 until the panel is
        // refreshed.
        if (ItemManager.CheckItemAction(m_iNeedGold, new int[]{ m_iNeedItemID, 0}, new int[]{ m_nNeedCnt, 0 }, m_iNeedLevel, true, true) == true)
        {
            UINetManager.GetInstance().OnRequestMetalWorkArmor(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_kItemInfo.nInvenSeq);
            m_kBtnObject.transform.GetChild(3).GetComponent<UIButton>().isEnabled = false;
        }
    }

    /// <summary> 재료 수급 </summary>
    public void OnClickMaterialInfo(GameObject _kGameObject)
    {
        // The material source popup is created under the inventory root and told which material
        // item is needed.
        GameObject getObj = (GameObject) ResManager.Instance.Load("UI/UI_SoulPartsGain");
        getObj.transform.parent = InventoryControl.GetInstance().transform;
        getObj.transform.localPosition = Vector3.zero;
        getObj.transform.localScale = Vector3.one;

        getObj.GetComponent<SoulPartsGainControl>().InitItemMaterialGain(m_iNeedItemID);
    }

    /// <summary>
    /// Checks once per frame and sends the evolution request only after the pending-enchant flag is
    /// false.
    /// </summary>
    IEnumerator StartEvolutionArmor()
    {
        while(true)
        {
            yield return null;
            if(m_bEnchantFlag == false)
            {
                UINetManager.GetInstance().OnRequestItemEvolutionArmor(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_kItemInfo.nInvenSeq);
                
                break;
            }
        }
    }

	public void ActiveBtn(int _iIndex)
	{
		// Only buttons 0 to 2 can be disabled here; index 3 and above are ignored.
		if(_iIndex < 3)
		{
			m_kBtnObject.transform.GetChild(_iIndex).GetComponent<UIButton>().isEnabled = false;
		}
	}
    #endregion
}
