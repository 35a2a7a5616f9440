/*
 * Drives the enchant popup for one weapon or cape item. InitWeaponEnchant stores the item and
 * fills its name, gold cost, material list and success rate; the button handlers then adjust two
 * choices before the request is sent. m_nRubyCnt counts rubies that replace the main material, and
 * m_nProbValue counts rate-up support items added; both are reset on init and sent to the server
 * by OnClickEnchant. ItemMaterialInfo fills the needed material IDs and counts through ref arrays.
 * Every enchant row lookup uses the growth ID plus the current enchant level.
 */
using UnityEngine;
using CALRERO;

class WeaponEnchant : MonoBehaviour {

    public GameObject m_kItemObject;
    public GameObject m_kMaterialObject;
    public GameObject m_kProbabiliyObject;
    public GameObject m_kBtnObject;

    public UILabel m_kItemName;
    public UILabel m_kTitleName;

    public Item m_kItem;

    bool m_bAction = false;

    int m_nProbValue = 0;
    int m_nRubyCnt = 0;

    E_ITEM_EQUIP_TYPE m_eItemEquipType;

    /// <summary>
    /// Gold cost read from column 6 of the enchant row in InitString and checked before the
    /// request.
    /// </summary>
    int m_iNeedGold;
    /// <summary>
    /// Index 0 is the main material and index 1 the sub material, written by
    /// ItemMaterialInfo.InitEnchantMaterialInfo through ref.
    /// </summary>
    int[] m_iNeedItemID = new int[2];
    int[] m_nNeedCnt = new int[2];
    

    //강화 UI 초기화
    public void InitWeaponEnchant(Item _kItem)
    {
        // Re-enabled here because OnClickEnchant disables it after sending a request.
        m_kBtnObject.GetComponentInChildren<UIButton>().isEnabled = true;

        m_iNeedGold = 0;
        m_nRubyCnt = m_nProbValue = 0;
        m_kItem = _kItem;

        // Must be set before InitString, which picks the weapon or cape title from it.
        m_eItemEquipType = GAME.GetInstance().ItemMgr.GetItemEquipType(_kItem.nItemID);

        //텍스트 세팅
        InitString();

        //장비 세부 정보 세팅
        m_kItemObject.GetComponent<InventoryItemInfo>().InitEquipItemInfo(m_kItem);
        //강화 재료 세팅
        m_kMaterialObject.GetComponent<ItemMaterialInfo>().InitEnchantMaterialInfo(m_kItem, ref m_iNeedItemID, ref m_nNeedCnt, false);


        //강화 확률
        SetProbability();
    }

    //텍스트 세트
    void InitString()
    {
        m_kItemName.text = Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[m_kItem.nItemID][0]);

        // Enchant rows are keyed by growth ID plus current enchant level, so each level has its
        // own cost and rate row.
        int iTableId = GAME.GetInstance().ItemMgr.GetEquipGrowthID(m_kItem.nItemID) + m_kItem.nEnchantLevel;

        m_iNeedGold = int.Parse(Data.GetInstance().ITEM_ENCHANT_Dic[iTableId][6]);

        string[] strBtnText = { Data.GetString_UI("STRING_UI_BAG_MENU_001"),
                                m_iNeedGold.ToString(),
                                Data.GetString_UI("STRING_UI_BAG_MENU_016")
                              };

        // Button labels take the three texts in order; a button with more than three labels would
        // run past the array.
        UILabel[] kBtnLabel = m_kBtnObject.GetComponentsInChildren<UILabel>();

        for (int i = 0; i < kBtnLabel.Length; i++)
        {
            kBtnLabel[i].text = strBtnText[i];
        }

        m_kTitleName.text = Data.GetString_UI(m_eItemEquipType == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON ? "STRING_UI_BAG_ENCHANT_WEAPON" : "STRING_UI_BAG_ENCHANT_CAPE");
    }

    //확률 정보 초기화
    void SetProbability()
    {
        // Child 1 of the probability object shows the current level and rate line; child 2 shows
        // the support item with its icon and counts.
        UILabel kTitleLabel = m_kProbabiliyObject.GetComponentInChildren<UILabel>();
        kTitleLabel.text = Data.GetString_UI("STRING_UI_BAG_RATE");

        GameObject kPorbItem = m_kProbabiliyObject.transform.GetChild(1).gameObject;
        UILabel[] kPorbItemLabel = kPorbItem.GetComponentsInChildren<UILabel>();

        string sRate = string.Format("{0}{1}{2}", Data.GetString_UI("STRING_UI_BAG_ENCHANT_Lv")
                                                , m_kItem.nEnchantLevel
                                                , Data.GetString_UI("STRING_UI_BAG_ENCHANT_RATEUP"));

        kPorbItemLabel[0].text = sRate;


        int iTableId = GAME.GetInstance().ItemMgr.GetEquipGrowthID(m_kItem.nItemID) + m_kItem.nEnchantLevel;

        // Column 11 of the enchant row is the base success rate.
        int iSuccess = int.Parse(Data.GetInstance().ITEM_ENCHANT_Dic[iTableId][11]);

        // The green part adds DEF_WPNINCHANT_PROBUP_VALUE for each chosen support item, so base
        // 40, value 5 and 2 items show 40% + 10%.
        kPorbItemLabel[1].text = string.Format("[FF6400]{0}% + [00C800]{1}%"
                                            , iSuccess
                                            , Data.GetConstInt("DEF_WPNINCHANT_PROBUP_VALUE") * m_nProbValue);

        //서포팅 아이템 정보 초기화
        int iItemID = Data.GetConstInt("DEF_WPNINCHANT_PROBUP_ID");


        Item kProbItem = GAME.GetInstance().ItemMgr.GetItemToID(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, iItemID);

        // A missing support item counts as zero owned.
        int iCheckItemCnt = kProbItem == null ? 0 : kProbItem.nItemCnt;

        kPorbItem = m_kProbabiliyObject.transform.GetChild(2).gameObject;
        UISprite kItemIconSprite = kPorbItem.GetComponentInChildren<UISprite>();

        // The same icon lookup gives the atlas name with false and the sprite name with true.
        kItemIconSprite.atlas = ResManager.Instance.LoadAtlas("Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(iItemID, 0, 1, false));
        kItemIconSprite.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(iItemID, 0, 1, true);


        kPorbItemLabel = kPorbItem.GetComponentsInChildren<UILabel>();

        kPorbItemLabel[0].text = Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[iItemID][0]);

        //강화서 사용갯수 / 가지고 있는 개수
        kPorbItemLabel[1].text = string.Format("{0}/{1}", m_nProbValue, iCheckItemCnt);
    }

    //재료 아이템 정보
    public void OnClickMaterialInfo(GameObject _kGameObject)
    {
        // The gain popup is placed under the inventory control at its origin with unit scale.
        GameObject kCloneObj = (GameObject)ResManager.Instance.Load("UI/UI_SoulPartsGain");
        kCloneObj.transform.parent = InventoryControl.GetInstance().transform;
        kCloneObj.transform.localPosition = Vector3.zero;
        kCloneObj.transform.localScale = Vector3.one;

        // The clicked object's name picks the item to explain: Main the first material, Sub the
        // second, anything else the support item.
        if (_kGameObject.name.Equals("Main"))
        {
            kCloneObj.GetComponent<SoulPartsGainControl>().InitItemMaterialGain(m_iNeedItemID[0]);
        }
        else if (_kGameObject.name.Equals("Sub"))
        {
            kCloneObj.GetComponent<SoulPartsGainControl>().InitItemMaterialGain(m_iNeedItemID[1]);
        }
        else
        {
            int iItemID = Data.GetConstInt("DEF_WPNINCHANT_PROBUP_ID");
            kCloneObj.GetComponent<SoulPartsGainControl>().InitItemMaterialGain(iItemID);
        }
    }

    //강화 아이템 위치에 루비를 넣음
    private void OnClickRuby()
    {
        // Does nothing when GetWantMaterial returns 0; otherwise it reloads the material list with
        // the ruby flag set, which can rewrite the needed IDs and counts.
        ItemMaterialInfo kItemMaterialInfo = m_kMaterialObject.GetComponent<ItemMaterialInfo>();
        int iCheckCnt = kItemMaterialInfo.GetWantMaterial();

        if (iCheckCnt != 0)
        {
            float fRubyVal = Data.GetConstFloat(m_eItemEquipType == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON ? "DEF_RUBYTRADE_METAL" : "DEF_RUBYTRADE_THREAD");

            kItemMaterialInfo = m_kMaterialObject.GetComponent<ItemMaterialInfo>();
            
            // Ruby count is the wanted amount divided by the trade rate, rounded up: 25 wanted at
            // a rate of 10 gives 2 + 1 = 3.
            m_nRubyCnt = (int)(iCheckCnt / fRubyVal) + (iCheckCnt % fRubyVal > 0 ? 1 : 0);

            //강화재료 변경
            kItemMaterialInfo.InitEnchantMaterialInfo(m_kItem, ref m_iNeedItemID, ref m_nNeedCnt, true);
        }
    }

    //강화 확률 증가
    private void OnClickProb()
    {
        // Adds one support item only while the rate with the current items is below 100 and more
        // are owned than already used.
        int iTableId = GAME.GetInstance().ItemMgr.GetEquipGrowthID(m_kItem.nItemID) + m_kItem.nEnchantLevel;

        int iSuccess = int.Parse(Data.GetInstance().ITEM_ENCHANT_Dic[iTableId][11]);

        iSuccess += Data.GetConstInt("DEF_WPNINCHANT_PROBUP_VALUE") * m_nProbValue;

        if (iSuccess < 100)
        {
            //서포팅 아이템 정보 초기화
            int iItemID = Data.GetConstInt("DEF_WPNINCHANT_PROBUP_ID");
            Item kProbItem = GAME.GetInstance().ItemMgr.GetItemToID(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, iItemID);

            if (kProbItem != null)
            {
                m_nProbValue = kProbItem.nItemCnt > m_nProbValue ? ++m_nProbValue : m_nProbValue;

                SetProbability();
            }
        }
    }

    //강화하기
    public void OnClickEnchant()
    {
        int iItemID = m_iNeedItemID[0];

        //대체하는 고급 아이템이 있을 경우 기본템으로 재료 체크
        if (m_nRubyCnt > 0)
            iItemID = 0;

        // The request goes out only when ItemManager.CheckItemAction accepts the gold and material
        // needs; the button then stays disabled until ActiveBtn turns it back on.
        if (ItemManager.CheckItemAction(m_iNeedGold, new int[] { iItemID, m_iNeedItemID[1] },
                                              m_nNeedCnt, 0, false, true))
        {

            UINetManager.GetInstance().OnRequestEnchantWeapon(GAME.GetInstance().accountInfo.accountID,
                                                                GAME.GetInstance().getSelectedCharacterInfo().nCID,
                                                                m_kItem.nInvenSeq,
                                                                m_nRubyCnt,
                                                                m_nProbValue, 
                                                                m_eItemEquipType);

            m_kBtnObject.GetComponentInChildren<UIButton>().isEnabled = false;
        }
    }

    //강화서 추가
    public void OnClickPlus()
    {

        // Allows at most one support item: from zero it adds one if any is owned; otherwise it
        // shows the STRING_MSG_ITEM_ERROR_31 popup.
        int iTableId = GAME.GetInstance().ItemMgr.GetEquipGrowthID(m_kItem.nItemID) + m_kItem.nEnchantLevel;

        int iSuccess = int.Parse(Data.GetInstance().ITEM_ENCHANT_Dic[iTableId][11]);

        iSuccess += Data.GetConstInt("DEF_WPNINCHANT_PROBUP_VALUE") * m_nProbValue;

        if (m_nProbValue < 1)
        {
            //서포팅 아이템 정보 초기화
            int iItemID = Data.GetConstInt("DEF_WPNINCHANT_PROBUP_ID");
            Item kProbItem = GAME.GetInstance().ItemMgr.GetItemToID(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, iItemID);

            if (kProbItem != null)
            {
                m_nProbValue = kProbItem.nItemCnt > m_nProbValue ? ++m_nProbValue : m_nProbValue;

                SetProbability();
            }
        }
        else
        {
            PopupControl kPopupControl = PopupControl.SimplePopup(AnimateUI.GetInstance().transform, new Vector3(0, 0), Data.GetString_MSG("STRING_MSG_ITEM_ERROR_31"), 1f);
        }

    }

    //강화서 빼기
    public void OnClickMinus()
    {
        // Removes one support item, never going below zero; nothing changes while none is in the
        // inventory.
        int iTableId = GAME.GetInstance().ItemMgr.GetEquipGrowthID(m_kItem.nItemID) + m_kItem.nEnchantLevel;

        int iSuccess = int.Parse(Data.GetInstance().ITEM_ENCHANT_Dic[iTableId][11]);

        iSuccess += Data.GetConstInt("DEF_WPNINCHANT_PROBUP_VALUE") * m_nProbValue;

        if (m_nProbValue >= 0)
        {
            //서포팅 아이템 정보 초기화
            int iItemID = Data.GetConstInt("DEF_WPNINCHANT_PROBUP_ID");
            Item kProbItem = GAME.GetInstance().ItemMgr.GetItemToID(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, iItemID);

            if (kProbItem != null)
            {
                m_nProbValue = m_nProbValue > 0 ? --m_nProbValue : m_nProbValue;

                SetProbability();
            }
        }
    }

    //닫기
    public void OnClickClose()
    {
        // Destroys the popup object this component is on.
        DestroyObject(this.gameObject);
    }

    //버튼 활성 설정
    public void ActiveBtn()
    {
        // Re-enables the enchant button that OnClickEnchant disabled.
        m_kBtnObject.GetComponentInChildren<UIButton>().isEnabled = true;
    }
}
