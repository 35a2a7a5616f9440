/*
 * Shows up to two materials needed for an enchant or refining step and reports them to the caller
 * through ref arrays. Each Init method works out a table row ID. SetMaterialInfo then reads
 * material IDs and counts from the enchant or refining table, compares them with the held stock,
 * colors the counts, sets the icons, and writes the IDs and remaining needs into the caller's
 * arrays. GetWantMaterial returns the first material's shortfall from the latest call. m_iType
 * records which Init ran: 0 for enchant, 1 for refining.
 */
using UnityEngine;

internal class ItemMaterialInfo : MonoBehaviour
{
    public GameObject m_kMaterialObject;
    public GameObject m_kBtnObject;
    public UILabel m_kTitleLabel;

    int m_nWantMaterial;
    /// <summary>
    /// There are two material slots, so the caller's arrays need at least two elements.
    /// </summary>
    int[] m_iNeedMaterialID = new int[2];  

    CALRERO.E_ITEM_EQUIP_TYPE m_eItemEquipType;

    public int m_iType;

    public void InitEnchantMaterialInfo(Item _kItem, ref int[] _iNeedItemID, ref int[] _nNeedCnt, bool bFull = false)
    {
        m_iType = 0;
        m_eItemEquipType = GAME.GetInstance().ItemMgr.GetItemEquipType(_kItem.nItemID);
        InitString();
        // The row key is the growth ID plus the enchant level, the same key the enchant bonus in
        // ItemActionResult uses.
        int iEnchantTable = GAME.GetInstance().ItemMgr.GetEquipGrowthID(_kItem.nItemID) + _kItem.nEnchantLevel;
        SetMaterialInfo(iEnchantTable, ref _iNeedItemID, ref _nNeedCnt, 0, bFull);
    }

    void InitString()
    {
        m_kTitleLabel.text = Data.GetString_UI("STRING_UI_BAG_CATEGORY_009");
    }

    public void InitRefiningMaterialInfo(string _szOptionType, int _iOptionLevel, int _iItemTier, ref int[] _iNeedItemID, ref int[] _nNeedCnt, bool _bFull = false)
    {
        m_iType = 1;
        InitString();

        int iRefiningTable = 0;
        if (_szOptionType == "ParameterType_AP")
        {
            // Example: AP, tier 3, option level 4 gives 200000 + 300 + 4 + 1 = 200305. An option
            // type not listed here leaves the row ID at 0.
            iRefiningTable = 200000 + (_iItemTier * 100) + _iOptionLevel + 1;
        }
        else if(_szOptionType == "ParameterType_DFP")
        {
            iRefiningTable = 300000 + (_iItemTier * 100) + _iOptionLevel + 1;
        }
        else if (_szOptionType == "ParameterType_HP")
        {
            iRefiningTable = 100000 + (_iItemTier * 100) + _iOptionLevel + 1;
        }

        SetMaterialInfo(iRefiningTable, ref _iNeedItemID, ref _nNeedCnt, 1, _bFull);

    }

    void SetMaterialInfo(int _iTableID, ref int[] _iNeedItemID, ref int[] _nNeedCnt, int _Type, bool bFull)
    {
        // The first material comes from columns 7 and 8, the second from columns 9 and 10.
        for (int i = 0; i < 2; i++)
        {
            int iNeedCount = 0;
            if (_Type == 0)
            {
                m_iNeedMaterialID[i] = int.Parse(Data.GetInstance().ITEM_ENCHANT_Dic[_iTableID][7 + i * 2]);
                iNeedCount = int.Parse(Data.GetInstance().ITEM_ENCHANT_Dic[_iTableID][8 + i * 2]);
            }
            else
            {
                m_iNeedMaterialID[i] = int.Parse(Data.GetInstance().ITEM_REFINING_WPN_Dic[_iTableID][7 + i * 2]);
                iNeedCount = int.Parse(Data.GetInstance().ITEM_REFINING_WPN_Dic[_iTableID][8 + i * 2]);
            }

            // The caller's arrays get the raw ID and count first; the count is reduced below only
            // when the ID is not 0.
            _iNeedItemID[i] = m_iNeedMaterialID[i];
            _nNeedCnt[i] = iNeedCount;
            if (m_iNeedMaterialID[i] != 0)
            {
                m_kMaterialObject.transform.GetChild(i).gameObject.SetActive(true);
                string szName = Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[m_iNeedMaterialID[i]][0]);

                Item kItem = GAME.GetInstance().ItemMgr.GetItemToID(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, m_iNeedMaterialID[i]);
                int iItemCount = kItem != null ? kItem.nItemCnt : 0;

                if (i == 0)
                {
                    // The shortfall is computed before bFull changes the count. Need 10 with 4
                    // held gives 6; with 12 held it gives 0.
                    m_nWantMaterial = iNeedCount > iItemCount ? iNeedCount - iItemCount : 0;
                    // With bFull the first material is shown and counted as fully held.
                    iItemCount = bFull ? iNeedCount : iItemCount;
                }
                // The first color tag is used when the held count covers the need, the second
                // otherwise.
                string szColor = iItemCount >= iNeedCount ? "[00C800]" : "[FF0000]";
                GameObject kItemObject = m_kMaterialObject.transform.GetChild(i).gameObject;
                UILabel[] kLabel = kItemObject.GetComponentsInChildren<UILabel>();
                kLabel[0].text = szName;
                    kLabel[1].text = string.Format("{0}{1} [-]/ {2}", szColor, iItemCount, iNeedCount);

                UISprite kSprite = kItemObject.GetComponentInChildren<UISprite>();
                kSprite.atlas = ResManager.Instance.LoadAtlas("Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(m_iNeedMaterialID[i], 0, 1, false));
                kSprite.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(m_iNeedMaterialID[i], 0, 1, true);
                // The caller's count becomes need minus the shown count, so it goes negative when
                // more are held. Need 10 with 12 held gives -2. With bFull the first material
                // gives 0.
                _nNeedCnt[i] -= iItemCount;
            }
            else
            {
                // A material ID of 0 hides its slot and leaves the caller's entries at ID 0 with
                // the raw table count.
                m_kMaterialObject.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// If the first material ID was 0, the value is left over from an earlier call, or 0 if there
    /// was none.
    /// </summary>
    public int GetWantMaterial()
    {
        return m_nWantMaterial;
    }
}
