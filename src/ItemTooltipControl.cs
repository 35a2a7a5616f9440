/*
 * Fills a pop-up item tooltip with text from the game's data tables, sizes its background to fit,
 * and places it beside the item that was tapped. InitItemTooltip stores the item, grade and
 * target, runs one filler for the tooltip type, and then calls SetPosition. That order matters
 * because each filler can grow Background's height and SetPosition reads it. The fillers share the
 * label and slot arrays, which they write by fixed index, and m_nExtendRatio, which counts the
 * 30-unit steps added to the background. Table rows are read as string lists indexed by column,
 * and numeric columns are parsed with int.Parse where they are used.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class ItemTooltipControl : MonoBehaviour {
    public UISprite Background;
    public UISprite ToneBG;
    public UILabel Content;
    public UILabel SellPrice;
    /// <summary>
    /// Index and Value form two header rows. Slot 0 holds the item or soul name, and slot 1 holds a
    /// labelled value such as a level limit or an owned count.
    /// </summary>
    public UILabel[] Index = new UILabel[2];
    public UILabel[] Value = new UILabel[2];
    /// <summary>
    /// OptionIndex, OptionValue and OptionObjs are parallel: entry k of each belongs to the same
    /// option row inside OptionGrid, and the fillers write them through a running slot counter.
    /// </summary>
    public UILabel[] OptionIndex = new UILabel[5];
    public UILabel[] OptionValue = new UILabel[5];
    public CommonResultItemCell ItemSlot;
    public GameObject LightSet;
    public UIGrid OptionGrid;
    public GameObject[] OptionObjs = new GameObject[5];
    public GameObject SellPriceObj;

    private int m_nItemID = 0;
    private int m_nItemGrade = 1;
    /// <summary>
    /// Number of 30-unit rows added beyond the background's built-in size. Each filler computes it
    /// and applies it to Background, ToneBG and LightSet.
    /// </summary>
    private int m_nExtendRatio = 0;

    private Transform m_targetTran = null;
    private CALRERO.ITEM_TOOLTIP_TYPE m_eType = CALRERO.ITEM_TOOLTIP_TYPE.SOUL;
    /// <summary>
    /// Size of the target in its own local units. SetPosition adds half of it so the tooltip clears
    /// the target's edge.
    /// </summary>
    private Vector2 m_targetSize = Vector2.zero;

    /// <summary>
    /// Only the equip filler uses _nItemGrade; the other types pass grade 1 to ItemSlot. Heights
    /// are added to their current values, so calling this twice on the same object grows the
    /// background twice.
    /// </summary>
    public void InitItemTooltip(CALRERO.ITEM_TOOLTIP_TYPE _eType, Transform _targetTran, Vector2 _targetSize, int _nItemID, int _nItemGrade) {        
        m_eType = _eType;
        m_targetTran = _targetTran;
        m_targetSize = _targetSize;
        m_nItemID = _nItemID;
        m_nItemGrade = _nItemGrade;

        // A type with no case here fills nothing but is still positioned.
        switch (m_eType) {
            case CALRERO.ITEM_TOOLTIP_TYPE.SOUL:
                SetSoulPartsTooltip();
                break;
            case CALRERO.ITEM_TOOLTIP_TYPE.SOUL_EQUIP:
                SetSoulEquipTooltip();
                break;
            case CALRERO.ITEM_TOOLTIP_TYPE.MATERIAL:
                SetMaterialTooltip();
                break;
            case CALRERO.ITEM_TOOLTIP_TYPE.EQUIP:
                SetEquipTooltip();
                break;
            case CALRERO.ITEM_TOOLTIP_TYPE.POINT:
                SetPointTooltip();
                break;
            case CALRERO.ITEM_TOOLTIP_TYPE.REAL_CASH:
                SetRealCashTooltip();
                break;
            case CALRERO.ITEM_TOOLTIP_TYPE.ORB:
                SetOrbTooltip();
                break;
        }

        // This must follow the filler, because the offsets below use Background's width and height
        // after the filler has grown them.
        SetPosition();
    }

    /// <summary>
    /// Only TOP_LEFT, the default, tests the screen bounds, and it re-calls this method with one
    /// other corner. The other cases place the tooltip without testing, so the recursion goes at
    /// most one level deep.
    /// </summary>
    private void SetPosition(CALRERO.ITEM_TOOLTIP_POS _ePos = CALRERO.ITEM_TOOLTIP_POS.TOP_LEFT) {

        int nScreenWidth = 0;
        int nScreenHeight = 0;

        // The active UI root's manual size gives the screen size. HOME mode uses AnimateUI and
        // other modes use MissionRootMgr, and the same root's local space is used for the overflow
        // test below.
        if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.HOME)
        {
            nScreenWidth = AnimateUI.GetInstance().GetComponent<UIRoot>().manualWidth;
            nScreenHeight = AnimateUI.GetInstance().GetComponent<UIRoot>().manualHeight;
        }
        else if (GAME.GetInstance().playMode != CALRERO.PLAY_MODE.HOME){
            nScreenWidth = MissionRootMgr.GetInstance().GetComponent<UIRoot>().manualWidth;
            nScreenHeight = MissionRootMgr.GetInstance().GetComponent<UIRoot>().manualHeight;
        }

        Vector2 screenSize = new Vector2(nScreenWidth, nScreenHeight);
                
        Vector3 vPos = Vector3.zero;
        Vector3 newPos = Vector3.zero;
        switch (_ePos) {
            case CALRERO.ITEM_TOOLTIP_POS.TOP_LEFT:
                // The offset is in the target's local space: left by half the background width
                // plus half the target width, and up by the full background height plus half the
                // target height. With a width of 300, a height of 200 and a 100x100 target this
                // gives (-200, 250). Background.width / 2 is integer division, so a width of 301
                // also gives 150.
                vPos.x = -(Background.width / 2) - (m_targetSize.x / 2f);
                vPos.y = Background.height + (m_targetSize.y / 2f);                
                // TransformPoint converts the offset to world space, so the target's rotation and
                // scale apply to it.
                this.gameObject.transform.position = m_targetTran.TransformPoint(vPos);
                                
                newPos = new Vector3();
                if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.HOME) {
                    // worldCorners[1] is the background's top-left corner in NGUI's corner order.
                    // It is read after the move above and converted into the root's local space.
                    newPos = AnimateUI.GetInstance().transform.InverseTransformPoint(Background.worldCorners[1]);
                } else if (GAME.GetInstance().playMode != CALRERO.PLAY_MODE.HOME) {
                    newPos = MissionRootMgr.GetInstance().transform.InverseTransformPoint(Background.worldCorners[1]);
                }

                // Each axis is compared with half the screen. On a 1280x720 root, a corner at
                // (-700, 200) passes 640 on x only, so the tooltip flips to TOP_RIGHT. If only y
                // passes 360 it becomes BOTTOM_LEFT, and if both pass it becomes BOTTOM_RIGHT.
                if (screenSize.x / 2f < Mathf.Abs(newPos.x) && screenSize.y / 2f < Mathf.Abs(newPos.y)) {
                    SetPosition(CALRERO.ITEM_TOOLTIP_POS.BOTTOM_RIGHT);
                } else if (screenSize.x / 2f < Mathf.Abs(newPos.x)) {
                    SetPosition(CALRERO.ITEM_TOOLTIP_POS.TOP_RIGHT);
                } else if (screenSize.y / 2f < Mathf.Abs(newPos.y)) {
                    SetPosition(CALRERO.ITEM_TOOLTIP_POS.BOTTOM_LEFT);
                }
                break;
            case CALRERO.ITEM_TOOLTIP_POS.BOTTOM_LEFT:
                vPos.x = -(Background.width / 2) - (m_targetSize.x / 2f);
                // The bottom placements put the tooltip's origin at minus half the target height,
                // level with the target's lower edge; unlike the top cases they do not add the
                // background height.
                vPos.y = -(m_targetSize.y / 2f);
                this.gameObject.transform.position = m_targetTran.TransformPoint(vPos);
                break;
            case CALRERO.ITEM_TOOLTIP_POS.TOP_RIGHT:
                vPos.x = Background.width / 2 + (m_targetSize.x / 2f);
                vPos.y = Background.height + (m_targetSize.y / 2f);
                this.gameObject.transform.position = m_targetTran.TransformPoint(vPos);
                break;
            case CALRERO.ITEM_TOOLTIP_POS.BOTTOM_RIGHT:
                vPos.x = Background.width / 2 + (m_targetSize.x / 2f);
                vPos.y = -(m_targetSize.y / 2f);
                this.gameObject.transform.position = m_targetTran.TransformPoint(vPos);
                break;
        }
    }



    /// <summary>
    /// Resolves the item to a soul row and shows the soul name, a kind string, the primary skill
    /// name and an ability description. SoulMgr picks the kind column and the primary skill column
    /// from the selected character's class.
    /// </summary>
    private void SetSoulPartsTooltip(){
        int nSoulID = GAME.GetInstance().SoulMgr.GetSoulIDByItemBase(m_nItemID);
        List<string> soulInfoStringArray = Data.GetInstance().SOUL_Dic[nSoulID];
        ItemSlot.InitTooltipItem(m_eType, m_nItemID, 0, 1);
	    Index[0].text = Data.GetString_NAMING(soulInfoStringArray[0]);
	    Value[0].text = Data.GetString_UI(soulInfoStringArray[GAME.GetInstance().SoulMgr.GetSoulKindIndexByClass(GAME.GetInstance().getSelectedCharacterInfo().nClassType)]);
		
        int nPrimarySkillIdx = GAME.GetInstance().SoulMgr.GetPrimarySkillIndex(GAME.GetInstance().getSelectedCharacterInfo().nClassType);

	    // Column nPrimarySkillIdx holds a skill ID as text. It keys SKILL_Dic here and is parsed
	    // again as the skill argument to GetAbilityString.
	    var primaryAbilityStringArray = Data.GetInstance().SKILL_Dic[int.Parse(soulInfoStringArray[nPrimarySkillIdx])];
		
		Index[1].text = Data.GetString_NAMING(primaryAbilityStringArray[1]);
		Index[1].color = new Color(1.0f, 0.7647059f, 0.0f);
        // Column 3 of the soul row is passed to GetEvolutionData with 1. Column 2 of that result
        // is parsed and passed to GetAbilityString along with the skill ID, 1 and the class.
        Content.text = GAME.GetInstance().SoulMgr.GetAbilityString(int.Parse(GAME.GetInstance().SoulMgr.GetEvolutionData(int.Parse(soulInfoStringArray[3]), 1)[2]),
                                                int.Parse(soulInfoStringArray[nPrimarySkillIdx]),
                                                1,
                                                GAME.GetInstance().getSelectedCharacterInfo().nClassType);

        #region tooltip_position_size
        // Integer division gives the label height in whole 30-unit lines, minus the one line the
        // prefab already fits. A height of 95 gives 3 - 1 = 2, which adds 60. Heights from 30 to
        // 59 give 0, and any height below 30 gives -1, which shrinks the background by 30.
        m_nExtendRatio = (Content.height / 30) - 1;
        Background.height += (m_nExtendRatio * 30);
        ToneBG.height += (m_nExtendRatio * 30);
        // Here LightSet is placed absolutely rather than shifted: -(ratio + 1) * 30 minus half the
        // already-grown height, using integer division. A ratio of 2 with a height of 260 gives
        // -90 - 130 = -220.
        float fLightHeight = -(m_nExtendRatio + 1) * 30 - Background.height / 2;
        LightSet.transform.localPosition = new Vector3(0f, fLightHeight);
        #endregion
    }

    /// <summary>
    /// Shows the name, the required level and one option row per stat from SoulMgr. If no stat is
    /// positive, the grid is hidden and only the description is shown.
    /// </summary>
    private void SetSoulEquipTooltip(){
        OptionGrid.gameObject.SetActive(true);
        
        ItemSlot.InitTooltipItem(m_eType, m_nItemID, 0, 1);
	    
        var soulEquipItemBaseArray = Data.GetInstance().ITEM_BASE_Dic[m_nItemID];
	    Index[0].text = Data.GetString_NAMING(soulEquipItemBaseArray[0]);
	    
	    Index[1].text = Data.GetString_UI("STRING_UI_BAG_ITEMINFO_EQUIPLIMIT");
	    Index[1].color = new Color(0.11764706f, 1.0f, 0.0f);
	    // The level limit is column 4 of the SOUL_EQUIP_Dic row, parsed and passed into the level
	    // format string.
	    Value[1].text = Data.GetString_UI("STRING_UI_CHARACTER_LOBBY_HERO_LEVEL", int.Parse(Data.GetInstance().SOUL_EQUIP_Dic[m_nItemID][4]));
	    Value[1].color = new Color(0.11764706f, 1.0f, 0.0f);
        
        // The result of GetSoulEquipParam replaces the empty dictionary, and the rows appear in
        // its enumeration order.
        Dictionary<CALRERO.SOUL_EQUIP, float> listEquipParam = new Dictionary<CALRERO.SOUL_EQUIP, float>();
        listEquipParam = GAME.GetInstance().SoulMgr.GetSoulEquipParam(m_nItemID);
        bool bRes = false;
        int i = 0;
        // Each entry takes the next slot, so the number of entries must not exceed the slot
        // arrays' length.
        foreach(KeyValuePair<CALRERO.SOUL_EQUIP, float> obj in listEquipParam){
            OptionObjs[i].SetActive(true);
            // The raw float is the default text. COOLTIME appends a unit string and CRI_PROB
            // appends "%". A key outside the switch keeps whatever label the slot already had.
            OptionValue[i].text = obj.Value.ToString();
            StringBuilder sBuilder = new StringBuilder();
                switch (obj.Key) {
                case CALRERO.SOUL_EQUIP.ATT_POWER:
                        OptionIndex[i].text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_063");
                    break;
                case CALRERO.SOUL_EQUIP.SKILL_AP:
                        OptionIndex[i].text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_064");
                    break;
                case CALRERO.SOUL_EQUIP.COOLTIME:
                        OptionIndex[i].text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_072");

                    sBuilder.Append(obj.Value).Append(Data.GetString_UI("STRING_UI_SOUL_LABEL_011"));

                    OptionValue[i].text = sBuilder.ToString();
                    break;
                case CALRERO.SOUL_EQUIP.ADD_HP:
                        OptionIndex[i].text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_065");
                    break;
                case CALRERO.SOUL_EQUIP.ADD_MP:
                        OptionIndex[i].text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_066");
                    break;
                case CALRERO.SOUL_EQUIP.CRI_PROB:
                        OptionIndex[i].text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_067");

                    sBuilder.Append(obj.Value).Append("%");

                    OptionValue[i].text = sBuilder.ToString();
                    break;
                case CALRERO.SOUL_EQUIP.DECREASE_DAMAGE:
                        OptionIndex[i].text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_068");
                    break;
            }
            // bRes becomes true only for a value above zero, so an empty map, all-zero values or
            // negative values leave it false.
            if(obj.Value > 0){
                bRes = true;
            }
            i++;
        }

        // With no positive stat, the activated slots stay active but their hidden grid hides them.
        if (!bRes) {
            OptionGrid.gameObject.SetActive(false);
            Content.text = Data.GetString_MSG("STRING_MSG_POPUP_SOULEQUIPMENT_Desc");

        
            #region tooltip_position_size
                m_nExtendRatio = (Content.height / 30) - 1;
                Background.height += (m_nExtendRatio * 30);
                ToneBG.height += (m_nExtendRatio * 30);
                LightSet.transform.localPosition += new Vector3(0f, (-m_nExtendRatio * 30));
            #endregion
        }
        else if (bRes) {
        OptionGrid.Reposition();
        // The ratio is the entry count plus one, and 10 extra units are added. Three entries give
        // a ratio of 4, which adds 130 to both backgrounds and moves LightSet down 130.
        m_nExtendRatio = listEquipParam.Count + 1;
        Background.height += (m_nExtendRatio * 30) + 10;
        ToneBG.height += (m_nExtendRatio * 30) + 10;
        LightSet.transform.localPosition += new Vector3(0f, (-m_nExtendRatio * 30) - 10);

        // After the loop i equals the entry count, so OptionObjs[i] is the first unfilled slot.
        // The description goes 10 units under that slot's y, offset by the grid's position. The
        // Reposition above must run first so the slot positions are current.
        float fContentPos = OptionGrid.transform.localPosition.y + OptionObjs[i].transform.localPosition.y - 10f;
        Content.transform.localPosition = new Vector3(0f, fContentPos);
        Content.text = Data.GetString_MSG("STRING_MSG_POPUP_SOULEQUIPMENT_Desc");
        }
        
    }

    /// <summary>
    /// Shows the name, the owned count from the ETC item list, a description whose key is the name
    /// key with "_Desc" appended, and a sell-price row when the base price is positive.
    /// </summary>
    private void SetMaterialTooltip(){
        SellPriceObj.SetActive(true);

        ItemSlot.InitTooltipItem(m_eType, m_nItemID, 0, 1);
		
        var materialItemBaseArray = Data.GetInstance().ITEM_BASE_Dic[m_nItemID];
        Item item = GAME.GetInstance().ItemMgr.GetItemToID(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, m_nItemID);

	    Index[0].text = Data.GetString_NAMING(materialItemBaseArray[0]);
	    
	    Index[1].text = Data.GetString_MSG("STRING_MSG_POPUP_MATERIAL_UI");
	    Index[1].color = new Color(0.7058824f, 0.5882353f, 0.47058824f);

        // An item that is not in the ETC list shows "0".
        if (item != null) {
            Value[1].text = item.nItemCnt.ToString();
        } else if (item == null) {
            Value[1].text = "0";
        }

	    Value[1].color = new Color(1.0f, 0.7647059f, 0.0f);

        StringBuilder sMaterialKey = new StringBuilder();
        sMaterialKey.Append(materialItemBaseArray[0]).Append("_Desc");
        
        Content.text = Data.GetString_NAMING(sMaterialKey.ToString());

        // Column 7 of the base row is the base sell price. A negative value matches neither
        // branch, so nothing is resized and the price row stays active with its prefab text.
        int nBasicPrice = int.Parse(materialItemBaseArray[7]);

        if (nBasicPrice > 0) {
            #region tooltip_position_size
                m_nExtendRatio = (Content.height / 30) - 1;
            // The extra 42 units make room for the price row.
            Background.height += (m_nExtendRatio * 30) + 42;
            ToneBG.height += (m_nExtendRatio * 30) + 42;
            LightSet.transform.localPosition += new Vector3(0f, (-m_nExtendRatio * 30) - 42);
            
            // The price row sits 27 units below Content's y minus its height.
            float fPricePos = Content.transform.localPosition.y - Content.height - 27f;
            SellPriceObj.transform.localPosition = new Vector3(0f, fPricePos);
            SellPrice.text = nBasicPrice.ToString();
            #endregion
        } else if (nBasicPrice == 0) {
            #region tooltip_position_SIZE
            m_nExtendRatio = (Content.height / 30) - 1;
            Background.height += (m_nExtendRatio * 30);
            ToneBG.height += (m_nExtendRatio * 30);
            LightSet.transform.localPosition += new Vector3(0f, (-m_nExtendRatio * 30));
            #endregion
            SellPriceObj.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the name and the level limit, then fixed stat rows for the equip type, then min~max
    /// ranges of random HP, AP and DFP options, then the price. Weapon and accessory grade rows are
    /// read at nRateType + grade - 1, so grade 1 reads row nRateType and grade 3 with nRateType 200
    /// reads row 202.
    /// </summary>
    private void SetEquipTooltip() {
        OptionGrid.gameObject.SetActive(true);
        SellPriceObj.SetActive(true);

        ItemSlot.InitTooltipItem(m_eType, m_nItemID, 0, m_nItemGrade);
	    
        var equipItemBaseArray = Data.GetInstance().ITEM_BASE_Dic[m_nItemID];
        
	    Index[0].text = Data.GetString_NAMING(equipItemBaseArray[0]);
	    
	    Index[1].text = Data.GetString_UI("STRING_UI_BAG_ITEMINFO_EQUIPLIMIT");
	    Index[1].color = new Color(0.11764706f, 1.0f, 0f);
        // Column 4 of the base row keys ITEM_EQUIP_Dic. That row gives the rate type in column 4
        // and the level limit in column 6.
        int nEquipIdx = int.Parse(equipItemBaseArray[4]);
        int nRateType = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[nEquipIdx][4]);
        int nEquipLimitLevel = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[nEquipIdx][6]);
        Value[1].text = Data.GetString_UI("STRING_UI_CHARACTER_LOBBY_HERO_LEVEL", nEquipLimitLevel);
	    Value[1].color = new Color(0.11764706f, 1.0f, 0f);

        // i is the running match and slot counter, shared by every branch and by the final loop.
        int i = 0;
        CALRERO.IntInt attRange = new CALRERO.IntInt(0, 0);
        Dictionary<string, CALRERO.IntInt> dictOptions = new Dictionary<string, CALRERO.IntInt>();
        
        // A single enumerator over ITEM_OPTION_Dic, and only one branch consumes it.
        var dictIterator = Data.GetInstance().ITEM_OPTION_Dic.GetEnumerator();

        CALRERO.E_ITEM_EQUIP_TYPE eItemEquipType = GAME.GetInstance().ItemMgr.GetItemEquipType(m_nItemID);
        
        if (eItemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON) {
	        int nEquipRatioType	= int.Parse(Data.GetInstance().ITEM_GRADE_WEAPON_Dic[nRateType][3]);
            int nEquipAmountType = int.Parse(Data.GetInstance().ITEM_GRADE_WEAPON_Dic[nRateType + (m_nItemGrade - 1)][4]);
            int nEquipMinRange  = int.Parse(Data.GetInstance().ITEM_GRADE_WEAPON_Dic[nRateType + (m_nItemGrade - 1)][5]);
            int nEquipMaxRange  = int.Parse(Data.GetInstance().ITEM_GRADE_WEAPON_Dic[nRateType + (m_nItemGrade - 1)][6]);
            attRange = new CALRERO.IntInt(nEquipMinRange, nEquipMaxRange);

            List<List<string>> listEquipRandomOption = new List<List<string>>();
            // Keeps only options whose column 0 marks them as random and whose column 6 marks them
            // as weapon options.
            while (dictIterator.MoveNext()) {
                List<string> currentOptionValues = dictIterator.Current.Value;
                if (currentOptionValues[0].Equals("OptionType_Random") && currentOptionValues[6].Equals("OptionEquip_Weapon")) {
                    listEquipRandomOption.Add(currentOptionValues);
                }
            }
            // This is a single forward pass, and i chooses the stat being sought: HP until it
            // matches, then AP, then DFP. A row matches when column 2 equals that stat and columns
            // 3 and 4 equal the ratio and amount types, and columns 7 and 8 give its min and max.
            // An AP row listed before the matching HP row is never considered, and each stat is
            // added at most once, so Add never sees a duplicate key.
            for (int j = 0; j < listEquipRandomOption.Count; j++) {
                string optionIndex = string.Empty;
                if (i == 0){
                    optionIndex = "ParameterType_HP";
                } else if (i == 1){
                    optionIndex = "ParameterType_AP";
                } else if (i == 2){
                    optionIndex = "ParameterType_DFP";
                }
                
                if (listEquipRandomOption[j][2].Equals(optionIndex) && int.Parse(listEquipRandomOption[j][3]) == nEquipRatioType
                    && int.Parse(listEquipRandomOption[j][4]) == nEquipAmountType){
                    int nOptionMinValue = int.Parse(listEquipRandomOption[j][7]);
                    int nOptionMaxValue = int.Parse(listEquipRandomOption[j][8]);
                    dictOptions.Add(optionIndex, new CALRERO.IntInt(nOptionMinValue, nOptionMaxValue));
                    i++;
                }
            }

            // Slots 0 and 1 show the fixed min and max attack. i is reset to 2 so the random
            // ranges follow from slot 2 onward.
            OptionObjs[0].SetActive(true);
            OptionObjs[1].SetActive(true);
            OptionIndex[0].text = Data.GetString_UI("STRING_UI_ITEM_OPTION_AP_MIN");
            OptionIndex[1].text = Data.GetString_UI("STRING_UI_ITEM_OPTION_AP_MAX");
            OptionValue[0].text = attRange.first.ToString();
            OptionValue[1].text = attRange.second.ToString();
            i = 2;
            // There are 2 + options rows, so the ratio is the row count minus one; the branches
            // below keep the same relation.
            m_nExtendRatio = dictOptions.Count + 1;
        }

        else if(eItemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY){
            // The ratio type comes from column 4 of the base grade row, and the amount type and
            // fixed option ID come from columns 5 and 6 of the graded row. The option's columns 7
            // and 8 form the range, of which only the first value is shown.
            int nEquipRatioType	= int.Parse(Data.GetInstance().ITEM_GRADE_ACCESSORY_Dic[nRateType][4]);
            int nEquipAmountType	= int.Parse(Data.GetInstance().ITEM_GRADE_ACCESSORY_Dic[nRateType + (m_nItemGrade - 1)][5]);
            int nEquipOptionID  = int.Parse(Data.GetInstance().ITEM_GRADE_ACCESSORY_Dic[nRateType + (m_nItemGrade - 1)][6]);
            var soulEquipOptionArray = Data.GetInstance().ITEM_OPTION_Dic[nEquipOptionID];
            int nEquipValue     = int.Parse(soulEquipOptionArray[7]);
            int nEquipValue2    = int.Parse(soulEquipOptionArray[8]);
            attRange = new CALRERO.IntInt(nEquipValue, nEquipValue2);

            List<List<string>> listEquipRandomOption = new List<List<string>>();
            while (dictIterator.MoveNext()) {
                List<string> currentOptionValues = dictIterator.Current.Value;
                if (currentOptionValues[0].Equals("OptionType_Random") && currentOptionValues[6].Equals("OptionEquip_Accessory")) {
                    listEquipRandomOption.Add(currentOptionValues);
                }
            }

            for (int j = 0; j < listEquipRandomOption.Count; j++) {
                string optionIndex = string.Empty;
                if (i == 0) {
                    optionIndex = "ParameterType_HP";
                } else if (i == 1) {
                    optionIndex = "ParameterType_AP";
                } else if (i == 2) {
                    optionIndex = "ParameterType_DFP";
                }

                if (listEquipRandomOption[j][2].Equals(optionIndex) && int.Parse(listEquipRandomOption[j][3]) == nEquipRatioType
                    && int.Parse(listEquipRandomOption[j][4]) == nEquipAmountType) {
                    int nOptionMinValue = int.Parse(listEquipRandomOption[j][7]);
                    int nOptionMaxValue = int.Parse(listEquipRandomOption[j][8]);
                    dictOptions.Add(optionIndex, new CALRERO.IntInt(nOptionMinValue, nOptionMaxValue));
                    i++;
                }
            }

            OptionObjs[0].SetActive(true);
            // The label comes from GetOptionStrByType using the option's column 2.
            OptionIndex[0].text = GAME.GetInstance().ItemMgr.GetOptionStrByType(soulEquipOptionArray[2]);
            OptionValue[0].text = attRange.first.ToString();
            // The random ranges start at slot 1, and the ratio equals the option count, which is
            // the row count minus one.
            i = 1;

            m_nExtendRatio = dictOptions.Count;
        } else if (eItemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE) {
            // For a cape only the ratio type is read, from column 1 of the cape row. Random
            // options are matched without an amount type, and the grade is not used.
            int nEquipRatioType	= int.Parse(Data.GetInstance().ITEM_CAPE_Dic[nRateType][1]);

            List<List<string>> listEquipRandomOption = new List<List<string>>();
            while (dictIterator.MoveNext()) {
                List<string> currentOptionValues = dictIterator.Current.Value;
                if (currentOptionValues[0].Equals("OptionType_Random") && currentOptionValues[6].Equals("OptionEquip_Cape")) {
                    listEquipRandomOption.Add(currentOptionValues);
                }
            }

            for (int j = 0; j < listEquipRandomOption.Count; j++) {
                string optionIndex = string.Empty;
                if (i == 0){
                    optionIndex = "ParameterType_HP";
                } else if (i == 1){
                    optionIndex = "ParameterType_AP";
                } else if (i == 2){
                    optionIndex = "ParameterType_DFP";
                }
                
                if (listEquipRandomOption[j][2].Equals(optionIndex) && int.Parse(listEquipRandomOption[j][3]) == nEquipRatioType){
                    int nOptionMinValue = int.Parse(listEquipRandomOption[j][7]);
                    int nOptionMaxValue = int.Parse(listEquipRandomOption[j][8]);
                    dictOptions.Add(optionIndex, new CALRERO.IntInt(nOptionMinValue, nOptionMaxValue));
                    i++;
                }
            }

            OptionObjs[0].SetActive(true);
            OptionIndex[0].text = Data.GetString_UI("STRING_UI_ITEM_OPTION_DFP");
            // Column 2 of the cape row is shown as the text it is stored as.
            OptionValue[0].text =Data.GetInstance().ITEM_CAPE_Dic[nRateType][2];
            i = 1;
            m_nExtendRatio = dictOptions.Count;
        } else if (eItemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_COSTUME) {
            // Up to three option IDs are read from columns 3 to 5. The loop stops at the first 0,
            // so any IDs after it are ignored.
            List<int> nOptionIdx = new List<int>();
            nOptionIdx.Add(int.Parse(Data.GetInstance().ITEM_COSTUME_Dic[nEquipIdx][3]));
            nOptionIdx.Add(int.Parse(Data.GetInstance().ITEM_COSTUME_Dic[nEquipIdx][4]));
            nOptionIdx.Add(int.Parse(Data.GetInstance().ITEM_COSTUME_Dic[nEquipIdx][5]));

            for (int j = 0; j < nOptionIdx.Count; j++) {
                if (nOptionIdx[j] == 0){
                    break;
                }

                List<string> optionData = Data.GetInstance().ITEM_OPTION_Dic[nOptionIdx[j]];

                int value = int.Parse(optionData[7]);
                 
                OptionObjs[j].SetActive(true);
                // An option type other than these three keeps the slot's previous label.
                if (optionData[2].Equals("ParameterType_RATE_HP")) {
                    OptionIndex[j].text = Data.GetString_UI("STRING_UI_ITEM_OPTION_RATE_HP");
                } else if (optionData[2].Equals("ParameterType_RATE_AP")) {
                    OptionIndex[j].text = Data.GetString_UI("STRING_UI_ITEM_OPTION_RATE_AP");
                } else if (optionData[2].Equals("ParameterType_RATE_DFP")) {
                    OptionIndex[j].text = Data.GetString_UI("STRING_UI_ITEM_OPTION_RATE_DFP");
                }

                StringBuilder sBuilder = new StringBuilder();
                // The value is divided by 100 with integer division, so 1550 shows as "15%".
                sBuilder.Append(value / 100).Append("%");
                OptionValue[j].text = sBuilder.ToString();
                i++;
            }
            // dictOptions stays empty for costumes, so i - 1 is the row count minus one. With no
            // options it is -1, which takes 30 units off before the fixed 42 are added.
            m_nExtendRatio = i - 1;
        }

        StringBuilder sKeystring = new StringBuilder();

        // The random ranges continue from slot i in dictionary order, each shown as "min~max", for
        // example "12~30". sKeystring is cleared before each reuse.
        foreach (KeyValuePair<string, CALRERO.IntInt> optionPair in dictOptions){
            if(i <= OptionObjs.Length){
                var range = optionPair.Value;
                OptionObjs[i].SetActive(true);
                sKeystring.Remove(0, sKeystring.Length);
                sKeystring.Append(range.first).Append("~").Append(range.second);
                OptionValue[i].text = sKeystring.ToString();
                if (optionPair.Key.Equals("ParameterType_HP")) {
                    OptionIndex[i].text = Data.GetString_UI("STRING_UI_ITEM_OPTION_HP");
                } else if (optionPair.Key.Equals("ParameterType_AP")) {
                    OptionIndex[i].text = Data.GetString_UI("STRING_UI_ITEM_OPTION_AP");
                } else if (optionPair.Key.Equals("ParameterType_DFP")) {
                    OptionIndex[i].text = Data.GetString_UI("STRING_UI_ITEM_OPTION_DFP");
                }
                i++;
            }
        }
        
	    // Reposition runs after every slot is activated, so the slot position read for the price
	    // row is current.
	    OptionGrid.Reposition();
        
        #region tooltip_position_size   
        
        // The 42 extra units hold the price row. A weapon with three random options has a ratio of
        // 4, which adds 162.
        Background.height += (m_nExtendRatio * 30) + 42;
        ToneBG.height += (m_nExtendRatio * 30) + 42;
        LightSet.transform.localPosition += new Vector3(0f, (-m_nExtendRatio * 30) - 42);
        
        // i - 1 is the last filled slot. The price row goes 52 units under it, or under the grid
        // itself when no slot was filled (armour, or a costume with no options).
        float fPricePos = OptionGrid.transform.localPosition.y + (i > 0 ? OptionObjs[i-1].transform.localPosition.y : 0f) - 52f;
        SellPriceObj.transform.localPosition = new Vector3(0f, fPricePos);
        // Column 7 is shown as the text it is stored as.
        SellPrice.text = equipItemBaseArray[7];
        
        #endregion
    }

    /// <summary>
    /// The ITEM_INFO_Dic row is keyed by column 4 of the base row, and its column 1 item type
    /// chooses which account balance is shown.
    /// </summary>
    private void SetPointTooltip(){
        ItemSlot.InitTooltipItem(m_eType, m_nItemID, 0, 1);
	    
        var pointItemBaseArray = Data.GetInstance().ITEM_BASE_Dic[m_nItemID];
        var pointItemInfoArray = Data.GetInstance().ITEM_INFO_Dic[int.Parse(pointItemBaseArray[4])];
	
	    Index[0].text = Data.GetString_NAMING(pointItemBaseArray[0]);
	    
	    Index[1].text = Data.GetString_MSG("STRING_MSG_POPUP_MATERIAL_UI");
	    Index[1].color = new Color(0.7058824f, 0.5882353f, 0.47058824f);

        // An item type that matches none of these leaves Value[1] with its prefab text.
        if(pointItemInfoArray[1].Equals("ItemType_GetGold")){
            Value[1].text = GAME.GetInstance().accountInfo.nGold.ToString();
        } else if(pointItemInfoArray[1].Equals("ItemType_GetPvECoin")){
            Value[1].text = GAME.GetInstance().accountInfo.nPvePoint.ToString();
        } else if(pointItemInfoArray[1].Equals("ItemType_GetPvPCoin")){
            Value[1].text = GAME.GetInstance().accountInfo.nPvpPoint.ToString();
        } else if(pointItemInfoArray[1].Equals("ItemType_GetCash")){
            Value[1].text = GAME.GetInstance().accountInfo.nCash.ToString();
        } else if(pointItemInfoArray[1].Equals("ItemType_GetExpeditionPoint")){
            Value[1].text = GAME.GetInstance().accountInfo.ExpeditionPoint.ToString();
        } else if(pointItemInfoArray[1].Equals("ItemType_GetGuildPoint")){
            Value[1].text = GAME.GetInstance().accountInfo.nContributionPoint.ToString();
        } else if(pointItemInfoArray[1].Equals("ItemType_GetRankingPoint")){
            Value[1].text = GAME.GetInstance().accountInfo.LOMPoint.ToString();
        } else if(pointItemInfoArray[1].Equals("ItemType_GetBattlePoint")){
            Value[1].text = GAME.GetInstance().accountInfo.nCombatPoint.ToString();
        } else if(pointItemInfoArray[1].Equals("ItemType_GetHonorPoint")){
            Value[1].text = GAME.GetInstance().accountInfo.nHonor.ToString();
        } else if (pointItemInfoArray[1].Equals("ItemType_GetPartyPoint")) {
            Value[1].text = GAME.GetInstance().accountInfo.nPartyDungeonPoint.ToString();
        } else if (pointItemInfoArray[1].Equals("ItemType_GetPassiveSoul")) {
            Value[1].text = GAME.GetInstance().accountInfo.nStone.ToString();
        }

	    Value[1].color = new Color(1.0f, 0.7647059f, 0.0f);
        StringBuilder sMaterialKey = new StringBuilder();
        sMaterialKey.Append(pointItemBaseArray[0]).Append("_Desc");
        
        Content.text = Data.GetString_NAMING(sMaterialKey.ToString());
        
        #region tooltip_position_size
        // This uses the same line-count sizing as the other text-only tooltips.
        m_nExtendRatio = (Content.height / 30) - 1;
        Background.height += (m_nExtendRatio * 30);
        ToneBG.height += (m_nExtendRatio * 30);
        LightSet.transform.localPosition += new Vector3(0f, (-m_nExtendRatio * 30));
        #endregion
    }

    /// <summary>
    /// Hides the price row and the grid and shows only the name and a fixed description. Header row
    /// 1 is not written.
    /// </summary>
    private void SetRealCashTooltip(){
        SellPriceObj.SetActive(false);
        OptionGrid.gameObject.SetActive(false);

        ItemSlot.InitTooltipItem(m_eType, m_nItemID, 0, 1);

        var realCashInfoArray = Data.GetInstance().ITEM_BASE_Dic[m_nItemID];
	    Index[0].text = Data.GetString_NAMING(realCashInfoArray[0]);
        
        Content.text = Data.GetString_NAMING("STRING_NAMING_CASH_Desc");
        
        #region tooltip_position_size
        m_nExtendRatio = (Content.height / 30) - 1;
        Background.height += (m_nExtendRatio * 30);
        ToneBG.height += (m_nExtendRatio * 30);
        LightSet.transform.localPosition += new Vector3(0f, (-m_nExtendRatio * 30));
        #endregion
    }

    /// <summary>
    /// Value[1] is the number of entries GetOrbItemList returns for the orb ID taken from column 4
    /// of the base row.
    /// </summary>
    private void SetOrbTooltip(){
        SellPriceObj.SetActive(false);
        OptionGrid.gameObject.SetActive(false);

        var orbBase = Data.GetInstance().ITEM_BASE_Dic[m_nItemID];
        int nOrbID = int.Parse(orbBase[4]);

        ItemSlot.InitTooltipItem(m_eType, m_nItemID, 0, 1);

        Index[0].text = Data.GetString_NAMING(orbBase[0]);
        
        Index[1].text = Data.GetString_MSG("STRING_MSG_POPUP_MATERIAL_UI");
        Index[1].color = new Color(0.7058824f, 0.5882353f, 0.47058824f);

        int goldOrbID = int.Parse(Data.GetInstance().ITEM_ORB_Dic[nOrbID][8]);
        var goldOrbList = GAME.GetInstance().ItemMgr.GetOrbItemList(nOrbID);
        Value[1].text = goldOrbList.Count.ToString();

        Value[1].color = new Color(1.0f, 0.7647059f, 0.0f);


        StringBuilder sDesc = new StringBuilder();
        // The description key is the name key from column 0 with "_Desc" appended.
        sDesc.Append(Data.GetInstance().ITEM_BASE_Dic[m_nItemID][0]).Append("_Desc");
        Content.text = Data.GetString_NAMING(sDesc.ToString());

        #region tooltip_position_size
        m_nExtendRatio = (Content.height / 30) - 1;
        Background.height += (m_nExtendRatio * 30);
        ToneBG.height += (m_nExtendRatio * 30);
        LightSet.transform.localPosition += new Vector3(0f, (-m_nExtendRatio * 30));
        #endregion
    }
}
