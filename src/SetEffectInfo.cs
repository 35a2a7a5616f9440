/*
 * Builds a popup that lists tier set bonuses for the equipped items of one item list, either the
 * equip list or another list. InitSetEffectInfo first counts active sets per tier with
 * CheckTierSet. It then shows one of two prepared layouts depending on whether any set was found
 * and labels it. Next it fills the recommended panel for the selected character's own tier and, in
 * the set layout only, a second panel for the other tiers. Both fill methods read kSetIndexDic, so
 * CheckTierSet must run before them. Option rows come from the tier set table, whose row IDs are
 * built from a list base, a tier and a per-tier option count.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CALRERO;

class SetEffectInfo : MonoBehaviour {

    /// <summary>
    /// Parent of the heading labels; InitSetEffectInfo points it at a child of whichever group is
    /// shown, and InitString reads it.
    /// </summary>
    public GameObject m_kBaseLabel;
    /// <summary>
    /// Index 0 is the layout used when at least one set is active, index 1 the layout without one;
    /// under child 2 of each, child 0 holds labels, child 1 the recommended panel and, in layout 0
    /// only, child 2 the panel for other tiers.
    /// </summary>
    public GameObject[] m_kGourpObject;

    /// <summary>
    /// Paired by index with m_kGourpObject; the matching button becomes the BackButtonHandler's
    /// back button.
    /// </summary>
    public UIButton[] m_kCloseBtn;

    /// <summary>
    /// Maps a tier to its active set count as computed in CheckTierSet; only tiers with a count
    /// above zero are stored.
    /// </summary>
    Dictionary<int, int> kSetIndexDic = new Dictionary<int, int>();
    GameObject m_kRecommendEffect;  //추천셋 효과 오브젝트
    GameObject m_kEtcEffect;        //기타셋 효과 오브젝트

    int m_iType = 0; //0 - 무기  ,  1 - 의상

    /// <summary>
    /// _iLevel selects the ITEM_TIER_Dic row whose first column gives the tier passed to both fill
    /// methods.
    /// </summary>
    public void InitSetEffectInfo(int _iLevel, List<Item> _kEquipItemList, E_ITEM_LIST_TYPE _eItemListType)
    {
        m_iType = _eItemListType == E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP ? 0 : 1;

        int iTier = int.Parse(Data.GetInstance().ITEM_TIER_Dic[_iLevel][0]);

        CheckTierSet(_kEquipItemList, _eItemListType);

        bool bEquipSet = kSetIndexDic.Count > 0 ? true: false;

        // Cleared first so a panel the chosen layout leaves null skips its fill step below; the
        // no-set layout never assigns m_kEtcEffect.
        m_kEtcEffect = m_kRecommendEffect = null;

        if (bEquipSet)
        {
            //세트 장비가 존재할 경우만 셋 장비 리스트 보여줌
            m_kGourpObject[0].SetActive(true);
            m_kGourpObject[1].SetActive(false);

            m_kBaseLabel = m_kGourpObject[0].transform.GetChild(2).GetChild(0).gameObject;
            m_kRecommendEffect = m_kGourpObject[0].transform.GetChild(2).GetChild(1).gameObject;
            m_kEtcEffect = m_kGourpObject[0].transform.GetChild(2).GetChild(2).gameObject;
            gameObject.GetComponent<BackButtonHandler>().BackButton = m_kCloseBtn[0];
        }
        else {
            //세트 장비가 없을 경우 세트장비 리스트 변경
            m_kGourpObject[0].SetActive(false);
            m_kGourpObject[1].SetActive(true);

            m_kBaseLabel = m_kGourpObject[1].transform.GetChild(2).GetChild(0).gameObject;
            m_kRecommendEffect = m_kGourpObject[1].transform.GetChild(2).GetChild(1).gameObject;
            gameObject.GetComponent<BackButtonHandler>().BackButton = m_kCloseBtn[1];
        }

        // Must follow the layout choice because InitString reads the m_kBaseLabel just assigned.
        InitString();


        if (m_kRecommendEffect != null)
        {
            //추천세트 효과 설정
            SetRecommendEffectInfo(iTier, _kEquipItemList, _eItemListType);
        }

        if (m_kEtcEffect != null)
        {
            //기타세트 효과 설정
            SetEtcEffectInfo(iTier, _eItemListType);
        }
        
    }

    //현재 착용 세트 목록 체크, 최고 티어 세트 체크
    void CheckTierSet(List<Item> _kEquipItemList, E_ITEM_LIST_TYPE _eItemListType)
    {
        // Walks every tier from the highest, the first column of the last ITEM_TIER_Dic entry,
        // down to tier 1, counting sets among that tier's non-weapon items.
        List<Item> kEquipList = _kEquipItemList;

        var kEndTier = Data.GetInstance().ITEM_TIER_Dic.Last();
        int iTier = int.Parse(kEndTier.Value[0]);

        for (int i = iTier; i > 0; i--)
        {
            List<Item> kTierItemList = kEquipList.FindAll(Item => GAME.GetInstance().ItemMgr.GetTierByItemID(Item.nItemID) == i && GAME.GetInstance().ItemMgr.GetItemEquipType(Item.nItemID) != E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON);
            
            int iTierSetCnt = 0;

            //티어 세트 강화채크- 4강 이상 장비 세트 개수 확인
            int iTierEquipCnt = kTierItemList.Count(Item => Item.nEnchantGrade == 4);

            // Two items at exactly enchant grade 4 make one set, and integer division drops an odd
            // item, so 5 items give 2 sets.
            iTierSetCnt = iTierEquipCnt / 2;

            //티어 세트 강화채크- 5강 이상 장비 세트 개수 확인
            iTierEquipCnt = kTierItemList.Count(Item => Item.nEnchantGrade == 5);

            // With two or more items at exactly grade 5, the grade-4 count is replaced, not added
            // to: it becomes 2 (equip list) or 3 (other lists) plus the grade-5 pairs. Example:
            // equip list, three grade-4 and two grade-5 items give 1, then 2 + 1 = 3.
            if (iTierEquipCnt / 2 > 0)
            {
                int weaponcnt = _eItemListType == E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP ? 2 : 3;
                iTierSetCnt = weaponcnt + (iTierEquipCnt / 2);
            }

            if (iTierSetCnt > 0)
            {
                kSetIndexDic.Add(i, iTierSetCnt);
            }
        }
    }

    //추천 세트 효과 정보 초기화
    public void SetRecommendEffectInfo(int _iTier, List<Item> _kEquipItemList, E_ITEM_LIST_TYPE _eItemListType)
    {
        // -1 means the player's tier has no active set, so every row below is drawn grey, since
        // iPosNum is never below it.
        int iEquipSetCnt = -1;

        int iLevelTier = int.Parse(Data.GetInstance().ITEM_TIER_Dic[GAME.GetInstance().getSelectedCharacterInfo().nLevel][0]);

        //플레이어 티어
        if (kSetIndexDic.ContainsKey(iLevelTier))
        {
            //현재 착용 세트 개수
            iEquipSetCnt = kSetIndexDic[iLevelTier];
        }

        // Row IDs start at 10000 for the equip list with 4 options per tier, and at 20000
        // otherwise with 6. The first row of a tier is base + (tier - 1) * count + 1. Example:
        // equip list, tier 3 gives 10000 + 9 = 10009, so rows 10009 to 10012 are read.
        int iTierId = _eItemListType == E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP ? 10000 : 20000;
        int iMaxCnt = iTierId == 10000 ? 4 : 6;
        iTierId += ((iLevelTier - 1) * iMaxCnt + 1);

        int iPosNum = 0;
        // Six child slots exist; for the equip list slots 2 and 3 are hidden, so its four options
        // land in slots 0, 1, 4 and 5.
        for (int k = 0; k < 6; k++)
        {
            if (_eItemListType == E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP && (k == 2 || k == 3))
            {
                m_kRecommendEffect.transform.GetChild(k).gameObject.SetActive(false);
                continue;
            }

            if (iPosNum < iMaxCnt)
            {

                // Column 5 of the tier set row is the option ID; the option row gives its type in
                // column 2 and a value table ID in column 7, which ItemMgr turns into display
                // text.
                int iOptionID = int.Parse(Data.GetInstance().ITEM_TIERSET_INFO_Dic[iTierId + iPosNum][5]);

                string sType = Data.GetInstance().ITEM_OPTION_Dic[iOptionID][2];
                int iTableID = int.Parse(Data.GetInstance().ITEM_OPTION_Dic[iOptionID][7]);

                string strOptionName = GAME.GetInstance().ItemMgr.GetOptionStrByType(sType);
                string strOptionValue = GAME.GetInstance().ItemMgr.GetOptionValue(sType, (iTableID));


                //무기티어의 옵션 설명이 길기 때문에 라벨 간격 조정
                if (_eItemListType == E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP)
                {
                    // Slots 0 and 1 move down 10 units and the later slots move up 10.
                    if (k < 2)
                        m_kRecommendEffect.transform.GetChild(k).localPosition -= new Vector3(0, 10, 0);
                    else
                        m_kRecommendEffect.transform.GetChild(k).localPosition -= new Vector3(0, -10, 0);
                }

                UILabel[] kChildLabel = m_kRecommendEffect.transform.GetChild(k).GetComponentsInChildren<UILabel>();

                // Columns 2 to 4 of the tier set row are formatted into the set-count condition
                // text.
                string strTemp = Data.GetString_UI("STRING_UI_BAG_SET_CONDITION", 
                                                      Data.GetInstance().ITEM_TIERSET_INFO_Dic[iTierId + iPosNum][2], 
                                                      Data.GetInstance().ITEM_TIERSET_INFO_Dic[iTierId + iPosNum][3], 
                                                      Data.GetInstance().ITEM_TIERSET_INFO_Dic[iTierId + iPosNum][4]);

                //세트 개수 조건
                kChildLabel[0].text = strTemp;

                //추천세트의 경우 기존세트효과 개수가 발동되기전까지 색상을 RGB(127, 127, 127)로 표시
                strTemp = string.Format("{0}{1}  + {2}", iPosNum >= iEquipSetCnt ? "[7F7F7F]" : "[F0DCC8]", strOptionName, strOptionValue);


                // The row text starts with an NGUI color tag: rows at or past the equipped set
                // count stay grey, so with 3 sets rows 0 to 2 are lit and row 3 is grey.
                kChildLabel[1].text = strTemp;
                m_kRecommendEffect.transform.GetChild(k).gameObject.SetActive(true);

                iPosNum++;
            }
            else {

                if (m_kRecommendEffect.transform.childCount > k)
                {
                    m_kRecommendEffect.transform.GetChild(k).gameObject.SetActive(false);
                }
            }

        }

    }

    //기타 세트 효과 정보 초기화
    public void SetEtcEffectInfo(int _iTer, E_ITEM_LIST_TYPE _eItemListType)
    {
        // Lists the bonuses of every tier in kSetIndexDic except the player's own tier, which the
        // recommended panel already shows.
        int iLevelTier = int.Parse(Data.GetInstance().ITEM_TIER_Dic[GAME.GetInstance().getSelectedCharacterInfo().nLevel][0]);

        foreach (var kPair in kSetIndexDic)
        {
            //추천 세트가 아닌 티어의 경우만 처리
            if (kPair.Key != iLevelTier)
            {
                int iTierId = _eItemListType == E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP ? 10000 : 20000;
                int iMaxCnt = iTierId == 10000 ? 4 : 6;
                // The set count is added here and taken off again below, so iTierSetIndex starts
                // at the tier's first row. Example: other list, tier 2 with 3 sets gives 20000 + 6
                // + 3 = 20009, and indices 20007 to 20009 are read.
                iTierId += ((kPair.Key - 1) * iMaxCnt + kPair.Value);

                int iPosNum = 0;
                for (int k = 0; k < 6; k++)
                {
                    if (_eItemListType == E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP && (k == 2 || k == 3))
                    {
                        //무기 티어의 경우 옵션설명이 길어서 옵션이 4개만 출력되도록 처리
                        m_kRecommendEffect.transform.GetChild(k).gameObject.SetActive(false);
                        continue;
                    }

                    // Only as many rows as the tier has sets are filled; later slots are left as
                    // they are.
                    if (iPosNum < kPair.Value)
                    {
                        int iTierSetIndex = iTierId - kPair.Value + 1 + iPosNum;

                        int iOptionID = int.Parse(Data.GetInstance().ITEM_TIERSET_INFO_Dic[iTierSetIndex][5]);

                        string sType = Data.GetInstance().ITEM_OPTION_Dic[iOptionID][2];
                        int iTableID = int.Parse(Data.GetInstance().ITEM_OPTION_Dic[iOptionID][7]);
                        
                        string strOptionName = GAME.GetInstance().ItemMgr.GetOptionStrByType(sType);
                        string strOptionValue = GAME.GetInstance().ItemMgr.GetOptionValue(sType, (iTableID));

                        //무기티어의 옵션 설명이 길기 때문에 라벨 간격 조정
                        if (_eItemListType == E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP)
                        {
                            if (k < 2)
                                m_kEtcEffect.transform.GetChild(k).localPosition -= new Vector3(0, 10, 0);
                            else
                                m_kEtcEffect.transform.GetChild(k).localPosition -= new Vector3(0, -10, 0);
                        }
                        UILabel[] kChildLabel = m_kEtcEffect.transform.GetChild(k).GetComponentsInChildren<UILabel>();

                        string strTemp = Data.GetString_UI("STRING_UI_BAG_SET_CONDITION",
                                                              Data.GetInstance().ITEM_TIERSET_INFO_Dic[iTierSetIndex][2],
                                                              Data.GetInstance().ITEM_TIERSET_INFO_Dic[iTierSetIndex][3],
                                                              Data.GetInstance().ITEM_TIERSET_INFO_Dic[iTierSetIndex][4]);

                        //세트 개수 조건
                        kChildLabel[0].text = strTemp;

                        // This runs only while iPosNum is below the set count, so the grey branch
                        // is never taken and every row gets the active color.
                        strTemp = string.Format("{0}{1}  + {2}", iPosNum >= kPair.Value ? "[7F7F7F]" : "[F0DCC8]", strOptionName, strOptionValue);


                        kChildLabel[1].text = strTemp;
                        m_kEtcEffect.transform.GetChild(k).gameObject.SetActive(true);

                        iPosNum++;
                    }
                }
            }
        }
    }


    //라벨 텍스트 설정
    void InitString()
    {
        // Keys are matched to the labels under m_kBaseLabel by order, the first being the weapon
        // or costume heading chosen by m_iType; more than five labels would run past the array.
        string[] strLabelText = { m_iType == 0 ? "STRING_UI_HERO_ABILTIY_017" : "STRING_UI_HERO_ABILTIY_018",
                                 "STRING_UI_BAG_SET_SETINFO", "STRING_UI_BAG_SET_ABILITY", 
                                 "STRING_UI_BAG_SET_SETINFO", "STRING_UI_BAG_SET_ABILITY"
                                };
        UILabel[] kLabelArr = m_kBaseLabel.GetComponentsInChildren<UILabel>();

        for (int i = 0; i < kLabelArr.Length; i++)
        {
            kLabelArr[i].text = Data.GetString_UI(strLabelText[i]);
        }
    }

    //창 닫기
    public void OnClickClose()
    {
        // Removes the whole popup, including both layouts.
        DestroyObject(this.gameObject);
    }

    
}
