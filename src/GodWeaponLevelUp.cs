/*
 * Drives the panel that levels up one ultimate weapon of the selected character. It shows current
 * and next option values, the gold and material a step costs, and per-step icon effects, all read
 * from rows of ITEM_ULTIMATE_Dic keyed by item ID. InitWeaponInfo loads a weapon and calls
 * SetItemInfo, which rebuilds option lists, owned-resource labels, option rows, material costs and
 * effects in that order. Each OnClickLevelUp spends from cached gold and material counts. It then
 * either advances locally to the next row or, when that row's enchant level differs, sends the
 * accumulated step count to the server. CheckStartEnchant sends steps still pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CALRERO;

public class GodWeaponLevelUp : IWeaponBase
{
    public UILabel m_kLevel;
    public GameObject[] m_kOptionObject;
    public GameObject m_kHaveObject;
    public UIButton m_kBtnObject;
    public GameObject m_kEffectIcon;
    public UISprite m_kItemIcon;
    /// <summary>
    /// Created on the first local step and kept, so later steps reuse the same warpoint display
    /// instead of loading another.
    /// </summary>
    GameObject m_kWarPointObject = null;
    public GameObject m_kGainObject;

    /// <summary>
    /// Options of the row in m_iAfterItemID, shown in the first option panel.
    /// </summary>
    List<GodWeaponOption> m_kWeaponOptionList = new List<GodWeaponOption>();    //무기 옵션
    /// <summary>
    /// Options of the row that the current row's column 15 points to, shown in the second panel.
    /// </summary>
    List<GodWeaponOption> m_kOrbOptionList = new List<GodWeaponOption>();        //보주 옵션

    /// <summary>
    /// Row of m_iAfterItemID, or null when there is no weapon; columns used here are 0, 4, 5, 10,
    /// 13, 14 and 15.
    /// </summary>
    List<string> m_kTableInfo;
    /// <summary>
    /// Number of local steps taken since the last enchant request; sent to the server as the step
    /// count and then reset to zero.
    /// </summary>
    int m_nEnchantCnt = 0;

    /// <summary>
    /// Together with m_iAfterItemID, remembers the previously shown weapon so InitWeaponInfo can
    /// tell whether a reload crossed a level boundary.
    /// </summary>
    int m_iBeforeItemID = 0;
    /// <summary>
    /// Row currently displayed; OnClickLevelUp advances it locally before the server has confirmed
    /// the step.
    /// </summary>
    int m_iAfterItemID = 0;

    int m_iItemSeq = 0;

    int m_iMaterialID = 0;
    /// <summary>
    /// Cached copies of gold and material count, taken in InitWeaponInfo and lowered by each
    /// successful CheckEnchantNeedItem, so several local steps can be paid for before any request.
    /// </summary>
    int m_nMyGold = 0;
    int m_nMaterialCnt = 0;
    /// <summary>
    /// True while local steps are pending that CheckStartEnchant may still send.
    /// </summary>
    bool m_bEnchant = false;

    int m_iGodWeaponID = 0;

    public override void InitWeaponInfo(GodWeaponItem _kItem, int _iWeaponID, int _iType)
    {
        // The material ID comes from a constant, so the owned count and the cost checks always
        // refer to this one item.
        m_iMaterialID = Data.GetConstInt("DEF_ULTIMATE_BRAKE");
        m_iGodWeaponID = _iWeaponID;
        m_iBGIndex = 1;
        m_kTableInfo = null;
        m_nEnchantCnt = 0;
        bool bLevelUp = false;
        Item kItem = GAME.GetInstance().ItemMgr.GetItemToID(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, m_iMaterialID);
        m_nMyGold = GAME.GetInstance().accountInfo.nGold;
        m_nMaterialCnt = (kItem == null) ? 0 : kItem.nItemCnt;
        if (m_kItemIcon.gameObject.activeSelf == false)
            m_kItemIcon.gameObject.SetActive(true);
        // Reloading the same weapon sequence keeps the existing icon effect and re-enables it. A
        // different or missing weapon clears effects and forgets the previous IDs, so bLevelUp
        // below can only become true on a reload of the same sequence.
        if (_kItem != null && m_iItemSeq == _kItem.m_iUltimateSeq)
        {
            if (m_kItemIcon.transform.childCount != 0)
                m_kItemIcon.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            m_kItemIcon.GrayScale(true);

            m_iBeforeItemID = 0;
            m_iAfterItemID = 0;

            NGUITools.DestroyChildren(m_kItemIcon.transform);
            ClearEffect();
        }

        if (_kItem != null)
        {
            // Compares column 4 of the previous row with column 4 of the new row. For example, 3
            // and 4 differ, so SetItemInfo plays LevelUpEffect instead of rebuilding the slot
            // effects.
            if(m_iBeforeItemID != 0 && m_iAfterItemID != 0)
            {
                int iBeforeImageType = SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[m_iBeforeItemID][4]);
                int iAfterImageType = SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[_kItem.m_iItemID][4]);
                bLevelUp = (iBeforeImageType != iAfterImageType);
            }

            m_iItemSeq = _kItem.m_iUltimateSeq;
            m_iBeforeItemID = _kItem.m_iItemID;
            m_iAfterItemID = _kItem.m_iItemID;

            // At or above the enchant limit nothing more can be spent, so the cost panel and
            // button are hidden and the icon effect is removed.
            if (_kItem.m_iLevel >= Data.GetConstInt("DEF_ULTIMATE_ENCHANT_LIMIT"))
            {
                m_kOptionObject[2].SetActive(false);
                m_kBtnObject.gameObject.SetActive(false);
                NGUITools.DestroyChildren(m_kItemIcon.transform);
            }
        }
        else
        {
            m_iItemSeq = 0;
            m_iBeforeItemID = 0;
            m_iAfterItemID = 0;
        }

        // Resets pending steps, so steps not sent through CheckStartEnchant or OnClickLevelUp
        // before a reload are not requested.
        m_nEnchantCnt = 0;
        SetItemInfo(bLevelUp);
        // SetItemInfo may have hidden the button; the caption is only set when it stays visible.
        if(m_kBtnObject.gameObject.activeSelf)
            m_kBtnObject.title.text = Data.GetString_UI("STRING_UI_ULTIMATEWEAPON_BTN_04");
    }

    public override void SetWeaponBG(GameObject _kGameObject)
    {
        base.SetWeaponBG(_kGameObject);
    }

    /// <summary>
    /// Returns null for IDs not in the table, including 0, which SetItemInfo treats as "no weapon".
    /// </summary>
    List<string> SearchItemUltimateTable(int _iItemID)
    {
        if (Data.GetInstance().ITEM_ULTIMATE_Dic.ContainsKey(_iItemID))
            return Data.GetInstance().ITEM_ULTIMATE_Dic[_iItemID];
        return null;
    }

    /// <summary>
    /// The option lists must be computed before SetOptionInfo reads them, and m_kTableInfo must be
    /// loaded before the cost and effect steps index its columns.
    /// </summary>
    void SetItemInfo(bool bLevelUp = false)
    {
        SetCalcOptionValue();
        SetMyInfo();

        m_kTableInfo = SearchItemUltimateTable(m_iAfterItemID);
        SetOptionInfo();
        
        if(m_kTableInfo != null)
        {
            int iEnchantLevel = SafeConvert.ToInt32(m_kTableInfo[4]);
            m_kLevel.text = string.Format("[F0DCC8]{0} {1}", Data.GetString_UI("STRING_UI_ULTIMATEWEAPON_ENCHANTLEVEL"), iEnchantLevel.ToString());

            // The cost row is shown only below the limit, using column 13 as the material ID,
            // column 14 as its count and column 10 as the gold.
            if (iEnchantLevel != Data.GetConstInt("DEF_ULTIMATE_ENCHANT_LIMIT"))
            {
                SetMaterialInfo(
                    SafeConvert.ToInt32(m_kTableInfo[13]),
                    SafeConvert.ToInt32(m_kTableInfo[14]),
                    SafeConvert.ToInt32(m_kTableInfo[10]));
            }
            if(bLevelUp)
            {
                StartCoroutine(LevelUpEffect());
            }
            else
            {
                // Column 15 is the next row's ID; 0 means the row has no successor, so the icon is
                // shown in color and the cost panel hidden.
                int iAfterItemID = SafeConvert.ToInt32(m_kTableInfo[15]);

                if (iAfterItemID != 0)
                {
                    if(iEnchantLevel == Data.GetConstInt("DEF_ULTIMATE_ENCHANT_LIMIT"))
                    {
                        m_kItemIcon.GrayScale(false);
                        NGUITools.DestroyChildren(m_kItemIcon.transform);
                        return;
                    }
                    else
                    {
                        // Below the limit the icon stays grayed, and the item effect is created
                        // only if the icon has no child yet, so repeated refreshes do not stack
                        // effects.
                        m_kItemIcon.GrayScale(true);
                        if (m_kItemIcon.transform.childCount == 0)
                            SetItemEffect();
                    }

                    // Lights slot effects 0 through count minus 2. For example, a column 5 value
                    // of 4 lights slots 0, 1 and 2; SetIconEffect skips slots already lit.
                    int iTotalEnchantCnt = SafeConvert.ToInt32(m_kTableInfo[5]);
                    for (int i = 0; i < iTotalEnchantCnt - 1; i++)
                        SetIconEffect(i);
                }
                else
                {
                    m_kItemIcon.GrayScale(false);
                    m_kOptionObject[2].SetActive(false);
                }
            }
        }
        else
        {
            // With no row, the level text is cleared. SetMaterialInfo hides the cost panel because
            // m_iAfterItemID is 0, and all slot effects are removed.
            m_kLevel.text = string.Empty;
            SetMaterialInfo(m_iMaterialID, 0, 0);
            ClearEffect();
        }
    }

    void SetMyInfo()
    {
        Item kItem = GAME.GetInstance().ItemMgr.GetItemToID(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, m_iMaterialID);

        // Labels and sprites are picked by their order in the child hierarchy. Index 0 is the
        // caption, 1 the material count and 2 the gold, which is shortened by MakeReadableUnit.
        UILabel[] kLabel = m_kHaveObject.GetComponentsInChildren<UILabel>();
        kLabel[0].text = Data.GetString_UI("STRING_UI_ULTIMATEWEAPON_UI_02");
        kLabel[1].text = m_nMaterialCnt.ToString();
        kLabel[2].text = MakeReadableUnit(m_nMyGold, 9999999, 999999999);

        // The material sprite is only updated when the material ID exists in the base item table.
        if (Data.GetInstance().ITEM_BASE_Dic.ContainsKey(m_iMaterialID))
        {
            UISprite[] kSprite = m_kHaveObject.GetComponentsInChildren<UISprite>();
            kSprite[1].atlas = ResManager.Instance.LoadAtlas(string.Format("Atlas/{0}", GAME.GetInstance().ItemMgr.GetItemIcon(m_iMaterialID)));
            kSprite[1].spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(m_iMaterialID, useSlice: true);
           
        }
    }
    void SetCalcOptionValue()
    {
        m_kWeaponOptionList.Clear();
        m_kOrbOptionList.Clear();

        //장비 정보가 없음(강화 or 재련 예정)
        if (m_iAfterItemID == 0)
        {
            // Without an owned weapon, a temporary item is built from column 0 of m_iGodWeaponID's
            // row to preview base options. Both lists refer to the same list, so no value is
            // marked as changed.
            int iItemID = SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[m_iGodWeaponID][0]);
            GodWeaponItem kItem = new GodWeaponItem();
            kItem.m_iBaseItemID = iItemID;

            m_kWeaponOptionList = GodWeaponUtil.GetOptionList(new List<GodWeaponItem>() { kItem }, 0, m_iGodWeaponID);
            m_kOrbOptionList = m_kWeaponOptionList;
        }
        else
        {
            int iItemID = SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[m_iAfterItemID][0]);
            GodWeaponItem kItem = GAME.GetInstance().getSelectedCharacterInfo().GetGodWeaponToID(iItemID);
            m_kWeaponOptionList = GodWeaponUtil.GetOptionList( new List<GodWeaponItem>() { kItem }, 0, m_iAfterItemID);

            // The next options are computed for the same owned item but against the successor row
            // in column 15.
            int iOrbItemID = SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[m_iAfterItemID][15]);
            m_kOrbOptionList = GodWeaponUtil.GetOptionList( new List<GodWeaponItem>() { kItem }, 0, iOrbItemID);
           
        }
        
    }
    void SetOptionInfo()
    {
        m_kOptionObject[1].SetActive(true);
        int iDiffIndex = -1;

        // Child 0 of each option panel is the header, so rows start at child 1 and the loop covers
        // childCount minus 1 rows. Rows beyond the option count are blanked.
        UILabel kOption = m_kOptionObject[0].transform.GetChild(0).GetComponentInChildren<UILabel>();
        kOption.text = Data.GetString_UI("STRING_UI_ULTIMATEWEAPON_OPTION_06");

        for (int i = 0, kCnt = 1; i < m_kOptionObject[0].transform.childCount-1; i++, kCnt++)
        {
            if (m_kWeaponOptionList.Count > i)
            {
                UILabel[] kChildLabel = m_kOptionObject[0].transform.GetChild(kCnt).GetComponentsInChildren<UILabel>();
                kChildLabel[0].text   = GAME.GetInstance().ItemMgr.GetOptionStrByType(m_kWeaponOptionList[i].m_szOptionType);
                kChildLabel[1].text  = m_kWeaponOptionList[i].m_iOptionValue.ToString();

                // Only the last index whose current and next values differ is kept; SetOptionInfo
                // gives that row a separate color in the next panel.
                if (m_kWeaponOptionList[i].m_iOptionValue != m_kOrbOptionList[i].m_iOptionValue)
                    iDiffIndex = i;
            }
            else
            {
                UILabel[] kChildLabel = m_kOptionObject[0].transform.GetChild(kCnt).GetComponentsInChildren<UILabel>();
                kChildLabel[0].text  = string.Empty;
                kChildLabel[1].text = string.Empty;
            }
        }

        bool bLevelUp = false;
        // With no weapon, or at or past the enchant limit, the next-value panel, cost panel and
        // button are all hidden and the method stops.
        if (m_iAfterItemID == 0)
            bLevelUp = true;
        else
        {
            int iOrbItemID = SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[m_iAfterItemID][15]);
            int iEnchantLevel = SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[m_iAfterItemID][4]);

            if (iEnchantLevel >= Data.GetConstInt("DEF_ULTIMATE_ENCHANT_LIMIT"))
                bLevelUp = true;
        }

        if(bLevelUp)
        {
            m_kOptionObject[1].SetActive(false);
            m_kOptionObject[2].SetActive(false);
            m_kBtnObject.gameObject.SetActive(false);
            return;
        }
        
        m_kOptionObject[1].SetActive(true);
        m_kBtnObject.gameObject.SetActive(true);

        kOption = m_kOptionObject[1].transform.GetChild(0).GetComponentInChildren<UILabel>();
        kOption.text = Data.GetString_UI("STRING_UI_ULTIMATEWEAPON_OPTION_07");

        for (int i = 0, kCnt = 1; i < m_kOptionObject[1].transform.childCount - 1; i++, kCnt++)
        {
            if (m_kOrbOptionList.Count > i)
            {
                UILabel[] kChildLabel = m_kOptionObject[1].transform.GetChild(kCnt).GetComponentsInChildren<UILabel>();
                kChildLabel[0].text  = GAME.GetInstance().ItemMgr.GetOptionStrByType(m_kOrbOptionList[i].m_szOptionType);
                kChildLabel[1].text = m_kOrbOptionList[i].m_iOptionValue.ToString();
                kChildLabel[1].color = (iDiffIndex == i) ? new Color(0.11764706f, 1, 0) : new Color(1, 0.7647059f, 0);
            }
            else
            {
                UILabel[] kChildLabel = m_kOptionObject[1].transform.GetChild(kCnt).GetComponentsInChildren<UILabel>();
                kChildLabel[0].text   = string.Empty;
                kChildLabel[1].text  = string.Empty;
            }
        }
    }

    /// <summary>
    /// Shortages are compared with the cached counts m_nMaterialCnt and m_nMyGold, and a shortage
    /// is shown with a color prefix. For example, owning 2 when 5 are needed shows 5 in the
    /// shortage color. With no weapon the panel is only hidden.
    /// </summary>
    void SetMaterialInfo(int _iMaterialID, int _nMaterialCnt, int nGold)
    {
        if(m_iAfterItemID == 0)
        {
            m_kOptionObject[2].SetActive(false);
            return;
        }
        m_kOptionObject[2].SetActive(true);
        UILabel[] kLabel = m_kOptionObject[2].transform.GetComponentsInChildren<UILabel>();

        kLabel[0].text = Data.GetString_UI("STRING_UI_ULTIMATEWEAPON_OPTION_03");

        kLabel[1].text = (m_nMaterialCnt < _nMaterialCnt) ? string.Format("[FF0000]{0}", _nMaterialCnt) : _nMaterialCnt.ToString();
        kLabel[2].text = (m_nMyGold < nGold) ? string.Format("[FF0000]{0}", nGold) : nGold.ToString();

        UISprite[] kSprite = m_kOptionObject[2].transform.GetComponentsInChildren<UISprite>();
        // The material icon is set on the third sprite in the panel's hierarchy.
        kSprite[2].atlas = ResManager.Instance.LoadAtlas(string.Format("Atlas/{0}", GAME.GetInstance().ItemMgr.GetItemIcon(_iMaterialID)));
        kSprite[2].spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(_iMaterialID, useSlice: true);
    }

    public void OnClickHelp()
    {
        GameObject kWarweaponRule = (GameObject)ResManager.Instance.Load("UI/UI_CommonRule");
        
        // The loaded rule window is parented under this panel and reset to unit scale at its
        // origin before being filled with the god weapon rules.
        kWarweaponRule.transform.parent = this.gameObject.transform;
        kWarweaponRule.transform.localScale = Vector3.one;
        kWarweaponRule.transform.localPosition = Vector3.zero;
        NGUITools.SetLayer(kWarweaponRule, 13);
        kWarweaponRule.GetComponent<UIExpeditionRule>().InitInfo(COMMON_RULE_TYPE.GOD_WEAPON);
    }
    public void OnClickLevelUp()
    {
        // A sequence of 0 means no weapon is loaded, so a short message is shown and nothing is
        // spent.
        if(m_iItemSeq == 0)
        {
            PopupControl.SimplePopup(AnimateUI.GetInstance().transform, new Vector3(0f, 0f), Data.GetString_MSG("STRING_MSG_UMTMATE_ERR_01"), 1f);
            return;
        }

        // 강화 재료가 있다면 패킷 요청
        if (CheckEnchantNeedItem())
        {
            // The successor row from column 15 decides the kind of step. A different enchant level
            // means a level boundary, which is always sent to the server together with all pending
            // steps. The same level is applied locally only.
            int iDidItemID = SafeConvert.ToInt32(m_kTableInfo[15]);
            
            if (Data.GetInstance().ITEM_ULTIMATE_Dic.ContainsKey(iDidItemID))
            {
                int nEnchantLevel = SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[iDidItemID][4]);
                // The count is raised before either branch, so the step just paid for is included
                // in a request sent now.
                m_nEnchantCnt++;

                if (nEnchantLevel != SafeConvert.ToInt32(m_kTableInfo[4]))
                {
                    m_bEnchant = false;
                    // Request and reset go together, so pending steps are sent only once.
                    AnimateUI.GetInstance().bReloadCharacter = true;
                    UINetManager.GetInstance().OnRequestUltimate_Enchant(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_iItemSeq, m_nEnchantCnt);
                    m_nEnchantCnt = 0;
                }
                else
                {
                    m_bEnchant = true;

                    int nTotalEnchantLevel = SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[m_iAfterItemID][5]);
                    // Lights the slot for the step just taken, using column 5 of the row being
                    // left: a value of 3 lights slot 2.
                    SetIconEffect(nTotalEnchantLevel - 1);

                    // The panel and the character's cached item are moved to the successor row
                    // before any server reply, so the displayed options and warpoint show the new
                    // row at once.
                    m_iAfterItemID = iDidItemID;
                    SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_GODWEAPON_POLISH1", gameObject.transform);
                    SetItemInfo();

                    GodWeaponItem kItem = GAME.GetInstance().getSelectedCharacterInfo().GetGodWeaponToSeq(m_iItemSeq);
                    kItem.m_iItemID = iDidItemID;

                    // The warpoint is read for the character's class slot, nClassType minus 1,
                    // before and after the recalculation, so the display can show the gain.
                    int nBeforeRatingPoint = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType-1];
                    GAME.GetInstance().GetComponent<CharStatManager>().CalCharWarpoint();    //워포인트 증가
                    int nAfterRatingPoint = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1];

                    if (m_kWarPointObject == null)
                    {
                        GameObject kWarPointShow = (GameObject)ResManager.Instance.Load("UI/UI_WarpointShow");
                        kWarPointShow.transform.parent = AnimateUI.GetInstance().transform;
                        kWarPointShow.transform.localPosition = new Vector3(0, 133, 0);
                        kWarPointShow.transform.localScale = Vector3.one;

                        m_kWarPointObject = kWarPointShow;
                    }

                    m_kWarPointObject.GetComponent<WarpointShow>().InitData(nBeforeRatingPoint, nAfterRatingPoint, new List<string>(), new List<string>());
                }
            }
        }
        else if (m_nEnchantCnt > 0)
        {
            m_bEnchant = false;
            AnimateUI.GetInstance().bReloadCharacter = true;
            UINetManager.GetInstance().OnRequestUltimate_Enchant(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_iItemSeq, m_nEnchantCnt);
            m_nEnchantCnt = 0;
        }
    }

    bool CheckEnchantNeedItem()
    {
        // The cost is read from the current row: column 10 is the gold and column 14 the material
        // count.
        int iNeedGold = SafeConvert.ToInt32(m_kTableInfo[10]);
        int iNeedCnt = SafeConvert.ToInt32(m_kTableInfo[14]);

        Item kItem = GAME.GetInstance().ItemMgr.GetItemToID(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, m_iMaterialID);
        int iCount = (kItem != null) ? kItem.nItemCnt : 0;

        // Gold is checked before the material. A shortage opens a two-button popup whose confirm
        // action leads to the gold shop through OnClickEnchantStart.
        if (m_nMyGold < iNeedGold)
        {
            PopupControl kPopup = PopupControl.TwoButton(AnimateUI.GetInstance().transform);
            kPopup.Message = Data.GetString_MSG("STRING_MSG_UMTMATE_ERR_GOLD_EMPTY");
            kPopup.SetConfirmBtn(OnClickEnchantStart);
            return false;
        }

        // A material shortage opens the material gain window for the constant material ID.
        if (m_nMaterialCnt < iNeedCnt)
        {
            m_kGainObject = (GameObject)ResManager.Instance.Load("UI/UI_SoulPartsGain");
            m_kGainObject.transform.parent = transform;
            m_kGainObject.transform.localPosition = Vector3.zero;
            m_kGainObject.transform.localScale = Vector3.one;
            m_kGainObject.GetComponent<SoulPartsGainControl>().InitItemMaterialGain(m_iMaterialID);
           return false;
        }

        // The cached counts are lowered only when both checks pass, so a refused step spends
        // nothing.
        m_nMyGold -= iNeedGold;
        m_nMaterialCnt -= iNeedCnt;

        return true;
    }
    /// <summary>
    /// Hides the god weapon background, plays the god weapon animation in reverse, and opens the
    /// gold tab of the regular shop.
    /// </summary>
    public void OnClickEnchantStart()
    {
        AnimateUI.GetInstance().m_kGodWeapon.GetComponent<GodWeapon>().m_kBG.SetActive(false);
        AnimateUI.GetInstance().PlayReverse(UI_ANIMATION.GOD_WEAPON);
        AnimateUI.GetInstance().CreateOrOpenShop(RegularShopTabs.Gold);
    }
    void SetIconEffect(int _iIndex)
    {
        // Does nothing for an index past the last slot or for a slot that already holds an effect,
        // so repeated calls are harmless.
        if (m_kEffectIcon.transform.childCount <= _iIndex || m_kEffectIcon.transform.GetChild(_iIndex).childCount != 0)
            return;

        GameObject kResource = (GameObject)ResManager.Instance.Load("Effect/EF_UI_GodWeapon_Icon_on");
        kResource.transform.parent = m_kEffectIcon.transform.GetChild(_iIndex).transform;
        kResource.transform.localScale = Vector3.one;
        kResource.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Waits for the end of the frame, then puts the off effect on slot 0. After 0.6 seconds it
    /// clears every slot and rebuilds the item effect for the new row.
    /// </summary>
    IEnumerator LevelUpEffect()
    {
        yield return new WaitForEndOfFrame();

        GameObject kEffect = (GameObject)ResManager.Instance.Load("Effect/EF_UI_GodWeapon_Icon_off");
        kEffect.transform.parent = m_kEffectIcon.transform.GetChild(0).transform;
        kEffect.transform.localScale = Vector3.one;
        kEffect.transform.localPosition = Vector3.zero;
        yield return new WaitForSeconds(0.6f);
        ClearEffect();
        SetItemEffect();    
    }
    /// <summary>
    /// Only the children of each slot are destroyed; the slots themselves stay for later effects.
    /// </summary>
    void ClearEffect()
    {
        for (int i = 0; i < m_kEffectIcon.transform.childCount; i++)
            NGUITools.DestroyChildren(m_kEffectIcon.transform.GetChild(i));
    }

    /// <summary>
    /// At or past the limit the icon is only shown in color. Otherwise the effect named in column
    /// 39 of the ULTIMATE_Dic row for column 0's ID is loaded once and then reused.
    /// </summary>
    void SetItemEffect()
    {
        int iCurEnchant = SafeConvert.ToInt32(m_kTableInfo[4]);
        if(iCurEnchant >= Data.GetConstInt("DEF_ULTIMATE_ENCHANT_LIMIT"))
        {
            m_kItemIcon.GrayScale(false);
            return;
        }

        int iID = SafeConvert.ToInt32(m_kTableInfo[0]);

        GameObject kEffectObj = null;
        if (m_kItemIcon.transform.childCount == 0)
        {
            GameObject kEffect = (GameObject)ResManager.Instance.Load(string.Format("Effect/{0}", Data.GetInstance().ULTIMATE_Dic[iID][39]));
            kEffect.transform.parent = m_kItemIcon.transform;
            kEffect.transform.localScale = Vector3.one;
            kEffect.transform.localPosition = Vector3.zero;
            kEffectObj = kEffect;
        }
        else
        {
            kEffectObj = m_kItemIcon.transform.GetChild(0).gameObject;
        }
        
        Renderer kMat = kEffectObj.GetComponentInChildren<Renderer>();

        // The shader's mask offset is set to the current enchant level. For example, level 3 sets
        // it to 3.0.
        if (kMat != null)
            kMat.material.SetFloat("_Mask_Offset", iCurEnchant);
    }

    /// <summary>
    /// Returns true and sends the pending step count only while local steps are pending. The count
    /// and flag are not reset here.
    /// </summary>
    public bool CheckStartEnchant()
    {
        // 강화 재료가 있다면 패킷 요청
        if (m_bEnchant && m_nEnchantCnt > 0)
        {
            UINetManager.GetInstance().OnRequestUltimate_Enchant(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_iItemSeq, m_nEnchantCnt);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Values above cutMax are capped at maxValue, divided by 10000 and followed by a unit string.
    /// For example, 12,345,678 with the cutoffs used here gives 1234 and the unit, while 9,999,999
    /// or less prints in full.
    /// </summary>
    string MakeReadableUnit(int nValue, int cutMax, int maxValue)
    {
        if (nValue > cutMax)
        {
            int sunit = Mathf.Min(nValue, maxValue) / 10000;

            if (sunit > 0)
                return string.Concat(sunit, Data.GetString_UI("STRING_UI_SI_001"));
        }

        return nValue.ToString();
    }

    /// <summary>
    /// 재료 아이템 바로가기 버튼(스테이지바로가기, 가챠바로가기)
    /// </summary>
    public void OnClickShortCut(GameObject _kGameObject)
    {
        int itemID = 0;

        // The clicked object's name picks the item. "Material" opens the gain window for the
        // constant material, and any other name uses a fixed item ID.
        if(_kGameObject.name.Equals("Material"))
        {
            itemID = m_iMaterialID;
        }
        else
        {
            itemID = 303000001;
        }

        m_kGainObject = (GameObject)ResManager.Instance.Load("UI/UI_SoulPartsGain");
        m_kGainObject.transform.parent = transform;
        m_kGainObject.transform.localPosition = Vector3.zero;
        m_kGainObject.transform.localScale = Vector3.one;
        m_kGainObject.GetComponent<SoulPartsGainControl>().InitItemMaterialGain(itemID);
    }
}
