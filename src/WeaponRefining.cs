/*
 * Drives the weapon refining panel. The player picks one of the weapon's three random options and
 * a sacrificial weapon, sees the expected exp range and the next value, and sends a refining
 * request. InitWeaponRefining fills the title, the icon and each option's exp bar, loads the
 * needed materials for the selected option through ItemMaterialInfo, and lists candidate material
 * weapons whose grid cells call OnClickSelectItem. StartAction, given the updated item, runs a
 * chain of coroutines: material effect, icon effect, then OptionValue. OptionValue animates the
 * changed option from the old item to the updated one and finally rebuilds the panel with the
 * updated item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using CALRERO;

using CalreroPopup;

internal class WeaponRefining : MonoBehaviour
{
    public GameObject m_kMaterialObject;
    public GameObject m_kRefiningObject;
    public GameObject m_kBtnObject;
    public GameObject m_kIconObject;
    public GameObject[] m_kOptionObject;
    public GameObject m_kPartGainObject;
    public UILabel m_kTitleLabel;
    public UIGrid m_kGirdObject;

    private Item m_kItem;
    private Item m_kUpdateItem;
    public InfiniteListPopulator ListPopulator;

    private GameObject m_kSelectObject = null;
    /// <summary>
    /// Index into m_kRandomOptionList of the option being refined. InitWeaponRefining does not
    /// reset it, so a rebuild keeps the current choice.
    /// </summary>
    private int m_iSelectOptionIndex = 0;
    /// <summary>
    /// Rubies paid in place of the main material. A nonzero value makes OnClickRefining replace the
    /// first material id in its check and sends the count with the request.
    /// </summary>
    private int m_nRubyCnt;

    /// <summary>
    /// Inventory sequence of the chosen material weapon. A value of 0 means none is chosen and
    /// blocks the request in OnClickRefining.
    /// </summary>
    private int m_iMaterialSeqID;
    /// <summary>
    /// Filled by ItemMaterialInfo.InitRefiningMaterialInfo through ref. Index 0 is the material
    /// opened by the "Main" button and index 1 is the other one; m_nNeedItemCnt holds the matching
    /// counts.
    /// </summary>
    private int[] m_iNeedItemID = new int[2];
    private int[] m_nNeedItemCnt = new int[2];
    private int m_iNeedGold = 0;

    public void InitWeaponRefining(Item _kItem)
    {
        // The chosen material sequence and the ruby count restart at zero on every rebuild,
        // including the rebuilds made during the refine animation.
        m_iMaterialSeqID = 0;
        m_iNeedGold = 0;
        m_nRubyCnt = 0;

        m_kItem = _kItem;

        InitString();
        SetItemInfo();

        // Material needs depend on the selected option's type and level, so this call is repeated
        // in OnClickRadioBtn and OnClickRuby. Its last flag is true only in OnClickRuby, after
        // rubies replace material.
        m_kMaterialObject.GetComponent<ItemMaterialInfo>().InitRefiningMaterialInfo(m_kItem.m_kRandomOptionList[m_iSelectOptionIndex].szOptionType, m_kItem.m_kRandomOptionList[m_iSelectOptionIndex].nOptionLevel, int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[m_kItem.nItemID][7]), ref m_iNeedItemID, ref m_nNeedItemCnt, false);
        SetMaterialItem();       
    }


    private void InitString()
    {
        m_kTitleLabel.text = Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[m_kItem.nItemID][0]);
        
        // InitString runs before SetMaterialItem toggles m_kPartGainObject, so the part-gain label
        // is set only if that object was already active from the previous state.
        if (m_kBtnObject.activeSelf == true)
        {
            UILabel kLabel = m_kBtnObject.GetComponentInChildren<UILabel>();
            kLabel.text = Data.GetString_UI("STRING_UI_BAG_REFINING");
        }

        if (m_kPartGainObject.activeSelf == true)
        {
            UILabel[] kLabel = m_kPartGainObject.GetComponentsInChildren<UILabel>();
            kLabel[0].text = Data.GetString_UI("STRING_UI_BAG_REFINING_NEEDMOREWEAPONS");             
        }    
    }

    private void SetItemInfo()
    {      
        UISprite[] kSprite = m_kIconObject.GetComponentsInChildren<UISprite>();
        // The slot frame's sprite name carries the enchant grade; grade 3 gives itemslot02_03.
        kSprite[0].spriteName = string.Format("itemslot02_0{0}", m_kItem.nEnchantGrade);
        kSprite[1].atlas = ResManager.Instance.LoadAtlas("Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(m_kItem.nItemID, m_kItem.nEnchantLevel, 1, false));
        kSprite[1].spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(m_kItem.nItemID, m_kItem.nEnchantLevel, 1, true);

        // Reads random options 0 to 2, one per option row, so the item must carry at least three
        // random options.
        for (int i = 0; i < 3; ++i)
        {
            UISprite kOptionSprite = m_kOptionObject[i].GetComponentInChildren<UISprite>();
            kOptionSprite.spriteName = GAME.GetInstance().ItemMgr.GetOptionIcon(m_kItem.m_kRandomOptionList[i].szOptionType);

            UILabel[] kOptionLabel = m_kOptionObject[i].GetComponentsInChildren<UILabel>();
            kOptionLabel[0].text = string.Format("{0}{1}{2}", Data.GetString_UI("STRING_UI_BAG_REFINING"), Data.GetString_UI("STRING_UI_BAG_ENCHANT_Lv"), m_kItem.m_kRandomOptionList[i].nOptionLevel);
            // At level 10 the second label's text is replaced; at other levels that label is left
            // as it was.
            if (m_kItem.m_kRandomOptionList[i].nOptionLevel == 10)
                kOptionLabel[1].text = Data.GetString_UI("STRING_UI_BAG_LABEL_014");

            int iTableID = GAME.GetInstance().ItemMgr.GetRefiningTableID(m_kItem.nItemID, m_kItem.m_kRandomOptionList[i].szOptionType,
                                                                m_kItem.m_kRandomOptionList[i].nOptionLevel,
                                                                System.Convert.ToInt32(Data.GetInstance().ITEM_EQUIP_Dic[m_kItem.nItemID][7]));
            // The bar fills as current exp over the column-4 value, so 30 over 120 gives 0.25.
            // fMaxExp is a float so the division keeps its fraction.
            float fMaxExp = System.Convert.ToInt32(Data.GetInstance().ITEM_REFINING_WPN_Dic[iTableID][4]);

            GameObject kValueObject = m_kOptionObject[i].transform.GetChild(1).gameObject;
            kValueObject.GetComponent<UISlider>().value = m_kItem.m_kRandomOptionList[i].nOptionExp / fMaxExp;
            
        }
    }
    
    private void SetMaterialItem()
    {
        // The next filters keep only unequipped weapons of enchant grade 5, other than the weapon
        // being refined.
        List<Item> kTempList = GAME.GetInstance().ItemMgr.GetItemList(E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP);
        kTempList = kTempList.FindAll(delegate (Item Item) { return GAME.GetInstance().ItemMgr.GetItemEquipType(Item.nItemID) == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON; });
        kTempList = kTempList.FindAll(delegate (Item Item) { return Item.nEnchantGrade == 5 && !Item.bEqiup; });
        kTempList = kTempList.FindAll(delegate (Item Item) { return Item.nInvenSeq != m_kItem.nInvenSeq; });        

        // With no candidates the part-gain prompt is shown instead.
        if (kTempList.Count > 0)
        {
            m_kPartGainObject.SetActive(false);
        }            
        else
        {
            m_kPartGainObject.SetActive(true);
        }

        // InitTableView takes an ArrayList, so the typed list is copied into one.
        ArrayList kList = new ArrayList();
        for (int i = 0; i < kTempList.Count; ++i)
        {
            kList.Add(kTempList[i]);
        }

        ListPopulator.InitTableView(kList, 0, GRID_TYPE.ITEM_REFINING);
        // Each active grid cell gets one click handler that passes the cell itself to
        // OnClickSelectItem. Clearing first keeps repeated rebuilds from stacking handlers;
        // inactive cells are skipped.
        for (int i = 0; i < m_kGirdObject.transform.childCount; ++i)
        {
            if (m_kGirdObject.transform.GetChild(i).gameObject.activeSelf == false)
                continue;

            EventDelegate kEvent = new EventDelegate(this, "OnClickSelectItem");
            EventDelegate.Parameter kParameter = new EventDelegate.Parameter();
            kParameter.obj = m_kGirdObject.transform.GetChild(i).gameObject;    
            kEvent.parameters[0] = kParameter;
            m_kGirdObject.transform.GetChild(i).GetComponent<UIEventTrigger>().onClick.Clear();
            m_kGirdObject.transform.GetChild(i).GetComponent<UIEventTrigger>().onClick.Add(kEvent);
        }
    }


    private void SetRefiningInfo(Item _kMaterialItem)
    {
        int resultExpBonus = 0;
        // 옵션확인

        string szOPtion = m_kItem.m_kRandomOptionList[m_iSelectOptionIndex].szOptionType;
        // Counts how many of the material's random options share the selected option's type. Each
        // match adds one share of the bonus shown below.
        for (int i = 0; i < _kMaterialItem.m_kRandomOptionList.Count; ++i)
        {
            if (_kMaterialItem.m_kRandomOptionList[i].szOptionType.Equals(szOPtion))
                resultExpBonus++;
                
        }

        // 단련 옵션 상태에 대한 정보    
        int iTableID = GAME.GetInstance().ItemMgr.GetRefiningTableID(
                    m_kItem.nItemID,
                    m_kItem.m_kRandomOptionList[m_iSelectOptionIndex].szOptionType,
                    m_kItem.m_kRandomOptionList[m_iSelectOptionIndex].nOptionLevel,
                    int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[m_kItem.nItemID][7]));


       
        // Columns 5 and 6 of the current refining row give the exp range shown for one refine.
        int minExp = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_REFINING_WPN_Dic[iTableID][5]);
        int maxExp = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_REFINING_WPN_Dic[iTableID][6]);

        int defRefiningBouns = Data.GetConstInt("DEF_REFINING_EXPBONUS");
        UILabel[] kLabels = m_kRefiningObject.transform.GetChild(1).GetComponentsInChildren<UILabel>();
        kLabels[0].text = Data.GetString_UI("STRING_UI_BAG_REFINING_EXP");
        // Bonus equals base × DEF_REFINING_EXPBONUS percent × matching options. A min of 100,
        // bonus 10 and two matches give +20.
        kLabels[1].text = string.Format("{0}[00C800](+{1})[-] ~ {2}[00C800](+{3}))", minExp, minExp * (defRefiningBouns * 0.01f) * resultExpBonus, maxExp, maxExp * (defRefiningBouns * 0.01f) * resultExpBonus);

        m_kRefiningObject.transform.GetChild(2).gameObject.SetActive(true);
        kLabels = m_kRefiningObject.transform.GetChild(2).GetComponentsInChildren<UILabel>();


        // Below level 10, the value shown after refining comes from table id iTableID + 1. At
        // level 10 the current row is used.
        if (m_kItem.m_kRandomOptionList[m_iSelectOptionIndex].nOptionLevel != 10)
            ++iTableID;

        kLabels[0].text = string.Format("+{0}", m_kItem.m_kRandomOptionList[m_iSelectOptionIndex].nOptionAddValue);
     
        kLabels[1].text = string.Format("+{0}", Data.GetInstance().ITEM_REFINING_WPN_Dic[iTableID][11]);

        UISprite[] kRefineImgCell = m_kRefiningObject.transform.GetChild(2).GetComponentsInChildren<UISprite>();
        // Sprites 0 and 2 both show the selected option's icon, beside the current and the next
        // value.
        kRefineImgCell[0].spriteName = GAME.GetInstance().ItemMgr.GetOptionIcon(m_kItem.m_kRandomOptionList[m_iSelectOptionIndex].szOptionType);   
        kRefineImgCell[2].spriteName = GAME.GetInstance().ItemMgr.GetOptionIcon(m_kItem.m_kRandomOptionList[m_iSelectOptionIndex].szOptionType);          
    }    

    public void OnClickRadioBtn(GameObject _kGameObject)
    {
        for (int i = 0; i < 3; ++i)
        {          
            // The clicked radio button's parent identifies the option row. The radio buttons of
            // the other rows, found as child 2 of each row, are switched off.
            if (m_kOptionObject[i].transform == _kGameObject.transform.parent)
            {
                m_iSelectOptionIndex = i;
                UISprite[] kRadioImg = _kGameObject.GetComponentsInChildren<UISprite>();
                kRadioImg[1].enabled = true;
            }
            else
            {
                UISprite[] kRadioImg = m_kOptionObject[i].transform.GetChild(2).GetComponentsInChildren<UISprite>();
                kRadioImg[1].enabled = false;
            }
        }

        // With a material already chosen, the exp preview is recomputed for the newly selected
        // option.
        if (m_kSelectObject != null)
        {
            Item kItem = m_kSelectObject.GetComponent<RefineMatItem>().GetMaterialItem();
            SetRefiningInfo(kItem);
        }

        // Changing the option drops any ruby substitution and reloads the materials for that
        // option.
        m_nRubyCnt = 0;
        m_kMaterialObject.GetComponent<ItemMaterialInfo>().InitRefiningMaterialInfo(m_kItem.m_kRandomOptionList[m_iSelectOptionIndex].szOptionType, m_kItem.m_kRandomOptionList[m_iSelectOptionIndex].nOptionLevel, int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[m_kItem.nItemID][7]), ref m_iNeedItemID, ref m_nNeedItemCnt, false);
    }

    public void OnClickSelectItem(GameObject _kGameObject)
    {
        // Unchecks the previously chosen material before the new one replaces it.
        if (m_kSelectObject != null)
            m_kSelectObject.GetComponent<RefineMatItem>().SetCheck(false);

        m_kSelectObject = _kGameObject;

        Item kItem = _kGameObject.GetComponent<RefineMatItem>().GetMaterialItem();
        // This inventory sequence is what the refine request sends as the material.
        m_iMaterialSeqID = kItem.nInvenSeq;

        SetRefiningInfo(kItem);
    }

    public void OnClickClose()
    {
        DestroyObject(gameObject);
    }

    public void OnClickRuby()
    {
        ItemMaterialInfo kInfo = m_kMaterialObject.GetComponent<ItemMaterialInfo>();
        int iMetalCnt = kInfo.GetWantMaterial();
        // A zero count leaves m_nRubyCnt and the material panel unchanged.
        if (iMetalCnt != 0)
        {
            float defMetalPrice = Data.GetConstFloat("DEF_RUBYTRADE_METAL");
            kInfo = m_kMaterialObject.GetComponent<ItemMaterialInfo>();

            // Ceiling division of the metal needed by DEF_RUBYTRADE_METAL: 25 metal at 10 per ruby
            // gives 2 plus 1 for the remainder, so 3 rubies.
            m_nRubyCnt = (int)(iMetalCnt / defMetalPrice) + ((iMetalCnt % defMetalPrice > 0) ? 1 : 0);
            kInfo.InitRefiningMaterialInfo(m_kItem.m_kRandomOptionList[m_iSelectOptionIndex].szOptionType, m_kItem.m_kRandomOptionList[m_iSelectOptionIndex].nOptionLevel, int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[m_kItem.nItemID][7]), ref m_iNeedItemID, ref m_nNeedItemCnt, true);
        }
    }

    public void OnClickRefining()
    {
        int iMat1 = m_iNeedItemID[0];

        // When rubies cover the main material, its id is replaced by 0 in the check.
        if (m_nRubyCnt > 0)
            iMat1 = 0;

        // A failed check returns without sending anything. The check gets both material ids and
        // m_nNeedItemCnt.
        if (ItemManager.CheckItemAction(
            1,
            new int[] { iMat1, m_iNeedItemID[1] },
            m_nNeedItemCnt
            , 0, false, true) == false)
            return;

        // The request needs a chosen material weapon; without one, a single-button notice is shown
        // instead.
        if (m_iMaterialSeqID != 0)
        {
            UINetManager.GetInstance().OnrequestRefiningOption(GAME.GetInstance().accountInfo.accountID,
            GAME.GetInstance().getSelectedCharacterInfo().nCID,
            m_kItem.nInvenSeq,
            m_nRubyCnt,
            m_kItem.m_kRandomOptionList[m_iSelectOptionIndex].nOptionSeq,
            m_iMaterialSeqID);
        }
        else
        {
            PopupControl data = PopupControl.OneButton(AnimateUI.GetInstance());
            data.Message  =Data.GetString_UI("STRING_UI_BAG_REFINING_NEEDWEAPON");
        }
    }

    public void OnClickMaterialInfo(GameObject _kGameObject)
    {
        GameObject kOpenObject = ResManager.Instance.Load("UI/UI_SoulPartsGain") as GameObject;
        kOpenObject.transform.parent = InventoryControl.GetInstance().transform;
        kOpenObject.transform.localPosition = Vector3.zero;
        kOpenObject.transform.localScale = Vector3.one;

        // The clicked object's name picks which material's sources to show: "Main" uses the first
        // material id and any other name uses the second.
        if (_kGameObject.name.Equals("Main"))
            kOpenObject.GetComponent<SoulPartsGainControl>().InitItemMaterialGain(m_iNeedItemID[0]);
        else
            kOpenObject.GetComponent<SoulPartsGainControl>().InitItemMaterialGain(m_iNeedItemID[1]);

    }

    public void StartAction(Item kUpdateItem)
    {
        m_kUpdateItem = kUpdateItem;
        // The refine button stays hidden until OptionValue shows it again at the end of the chain.
        m_kBtnObject.SetActive(false);        
        StartCoroutine(MaterailEffect());
    }

    IEnumerator MaterailEffect()
    {
         // Waits for the end of the frame. The material effect spawns at the chosen material cell,
         // so m_kSelectObject must still be set here.
         yield return new WaitForEndOfFrame();
         GameObject kObject = ResManager.Instance.Load("Effect/EF_UI_RefineMaterial") as GameObject;
         kObject.transform.parent = gameObject.transform;
         kObject.transform.localScale = Vector3.one;
         kObject.transform.position = m_kSelectObject.transform.position;

        //소리추가 
        SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_MAILSEND", gameObject.transform);

        StartCoroutine(ItemIconEffect());
    }

    IEnumerator ItemIconEffect()
    {
        // After 0.53 s, the panel that InventoryControl holds is rebuilt from the pre-refine
        // m_kItem, which also reloads the material list before the weapon effect plays.
        yield return new WaitForSeconds(0.53f);
        // 데이터 최신화 
        InventoryControl.GetInstance().m_kRefiningObject.GetComponent<WeaponRefining>().InitWeaponRefining(m_kItem);

        GameObject kObject = ResManager.Instance.Load("Effect/EF_UI_RefineWeapon") as GameObject;
        kObject.transform.parent = gameObject.transform;
        kObject.transform.localScale = Vector3.one;
        UISprite[] kIconSprite = m_kIconObject.GetComponentsInChildren<UISprite>();
        kObject.transform.position = kIconSprite[1].transform.position;
        StartCoroutine(OptionValue());
    }

    /// <summary>
    /// Animates the exp bar of the option whose exp or level changed, then on a level-up refills it from
    /// zero in the new level.
    /// </summary>
    IEnumerator OptionValue()
    {
        yield return new WaitForSeconds(0.5f);


        int iValue = 0;
        int iSubValue = 0;
        int iOptionIndex = 0;
        int iLevel = 0;

        bool bResult = false;

        // Only the first option whose exp or level differs between the old and updated item is
        // animated. If none differ, option 0 is used with zero change and no level-up.
        for (int i = 0; i < m_kItem.m_kRandomOptionList.Count; ++i)
        {
            if (m_kItem.m_kRandomOptionList[i].nOptionExp != m_kUpdateItem.m_kRandomOptionList[i].nOptionExp
                || m_kItem.m_kRandomOptionList[i].nOptionLevel != m_kUpdateItem.m_kRandomOptionList[i].nOptionLevel)
            {
                iLevel = m_kUpdateItem.m_kRandomOptionList[i].nOptionLevel;
                iValue = m_kUpdateItem.m_kRandomOptionList[i].nOptionExp - m_kItem.m_kRandomOptionList[i].nOptionExp;
                iOptionIndex = i;

                if (m_kItem.m_kRandomOptionList[i].nOptionLevel != m_kUpdateItem.m_kRandomOptionList[i].nOptionLevel)
                    bResult = true;
                else
                    bResult = false;

                break;
            }
        }

        InventoryControl.GetInstance().CharacterInfo.GetComponent<CharacterInfoControl>().InitCharacterInfo(INVEN_TYPE.MAX);

        // 단련 옵션 상태에 대한 정보    

        int iTableID = GAME.GetInstance().ItemMgr.GetRefiningTableID(
                    m_kItem.nItemID,
                    m_kItem.m_kRandomOptionList[iOptionIndex].szOptionType,
                    m_kItem.m_kRandomOptionList[iOptionIndex].nOptionLevel,
                    System.Convert.ToInt32(Data.GetInstance().ITEM_EQUIP_Dic[m_kItem.nItemID][7]));
        float fNeedExp = System.Convert.ToInt32(Data.GetInstance().ITEM_REFINING_WPN_Dic[iTableID][4]);

        // On a level-up, the first pass runs from the old exp to the old level's requirement and
        // the second from zero to the new exp. For example, old exp 80 of 100 and new exp 15 give
        // passes 80→100, then 0→15 over the new level's requirement.
        if (bResult == true)
        {
            iValue = (int)fNeedExp - m_kItem.m_kRandomOptionList[iOptionIndex].nOptionExp;
            iSubValue = m_kUpdateItem.m_kRandomOptionList[iOptionIndex].nOptionExp;
        }

        float fTime = 0.0f;
        GameObject kExpObject = m_kOptionObject[iOptionIndex].transform.GetChild(1).gameObject;
                
        while (true)
        {
            // Each pass lasts about one second of frame time: the bar moves from the old exp by
            // iValue × fTime, one step per frame.
            kExpObject.GetComponent<UISlider>().value = (m_kItem.m_kRandomOptionList[iOptionIndex].nOptionExp + iValue * fTime) / fNeedExp;
            fTime += Time.deltaTime;            
            yield return new WaitForEndOfFrame();
            if (fTime >= 1.0f)
                break;
        }

        if (bResult == true)
        {
            fTime = 0.0f;
            // The second pass uses the requirement for the updated item's new level.
            iTableID = GAME.GetInstance().ItemMgr.GetRefiningTableID(
                   m_kUpdateItem.nItemID,
                   m_kUpdateItem.m_kRandomOptionList[iOptionIndex].szOptionType,
                   m_kUpdateItem.m_kRandomOptionList[iOptionIndex].nOptionLevel,
                   System.Convert.ToInt32(Data.GetInstance().ITEM_EQUIP_Dic[m_kUpdateItem.nItemID][7]));

            fNeedExp = System.Convert.ToInt32(Data.GetInstance().ITEM_REFINING_WPN_Dic[iTableID][4]);

            while (true)
            {
                kExpObject.GetComponent<UISlider>().value = (iSubValue * fTime) / fNeedExp;
                fTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
                if (fTime >= 1.0f)
                    break;
            }
        }        

        // Only a level-up opens the result popup and sends a chat line joining the account name,
        // ITEM_REFINING and the new level with "@".
        if (bResult == true)
        {
            // 단련 성공
            GameObject kResultObject = ResManager.Instance.Load("UI/UI_ItemResult") as GameObject;
            kResultObject.transform.parent = AnimateUI.GetInstance().transform;
            kResultObject.transform.localScale = Vector3.one;
            kResultObject.transform.localPosition = Vector3.zero;
            // The option's position in the result popup is counted after the base options.
            kResultObject.GetComponent<ItemActionResult>().InitItemActionResult(m_kItem, m_kUpdateItem, "refiningoption", true, iOptionIndex + m_kItem.m_kBaseOptionList.Count);

            NetClient.GetInstance().SendChat(CHAT_TYPE.ITEM, string.Format("{0}@{1}@{2}",
                GAME.GetInstance().accountInfo.strAccountName,
                "ITEM_REFINING",
                iLevel
                ), GAME.CurrentAID);
        }

        // The final rebuild uses the updated item, which becomes m_kItem for the next refine.
        InventoryControl.GetInstance().m_kRefiningObject.GetComponent<WeaponRefining>().InitWeaponRefining(m_kUpdateItem);
        m_kBtnObject.SetActive(true);
    }

    public void OnClickPartGain()
    {
        GameObject kOpenObject = ResManager.Instance.Load("UI/UI_SoulPartsGain") as GameObject;
        kOpenObject.transform.parent = InventoryControl.GetInstance().transform;
        kOpenObject.transform.localPosition = Vector3.zero;
        kOpenObject.transform.localScale = Vector3.one;
        // Shows acquisition sources for the weapon being refined itself.
        kOpenObject.GetComponent<SoulPartsGainControl>().InitItemMaterialGain(m_kItem.nItemID);
    }



}
