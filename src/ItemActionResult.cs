/*
 * Shows the outcome of an item operation (enchant, grade-up, plating, refining, option add or
 * reroll, full option change) in a result popup. InitItemActionResult picks the title and message
 * strings from the operation string, turns on one result panel for each known operation, and
 * lights one effect through SetResultEffect. It then fills that panel's "before" block and, on
 * success, its "after" block with option rows through SetOptionInfo, which reads the item's option
 * list from the item manager. The panel hierarchy is read by child index, so the prefab layout
 * must match it. OnClickConfirm destroys the popup and the inventory's option-change object.
 */
using UnityEngine;

internal class ItemActionResult : MonoBehaviour
{
    public GameObject m_kFormingObject;
    public GameObject m_kConvertObject;
    public GameObject m_kReinforceObject;
    public GameObject m_kRefineObject;
    public GameObject m_kFailedObject;
    public GameObject m_kAllChangeObject;
    public GameObject m_kSuccessLight;
    public GameObject m_kBtnObject;
    /// <summary>
    /// Indexed by SetResultEffect: 0 for enchant, 1 for refining and full option change, 2 for
    /// plating, 3 for option add, 4 for grade-up.
    /// </summary>
    public GameObject[] m_kEffectObject;

    public UILabel m_kTitleLabel;
    public UILabel m_kSuccessLabel;
    public UILabel m_kDescriptionLabel;

    Item m_kBeforeItem;
    Item m_kAfterItem;

    string m_szOperation;


    /// <summary>
    /// bSuccess changes the wording and panel only for weapon and cape enchants, but for every
    /// operation it decides whether the "after" block is filled. An _iOptionIndex of -1 lists every
    /// option; any other value shows only that one option, in the first row.
    /// </summary>
    public void InitItemActionResult(Item _kBeforeItem, Item _kAfterItem, string szOperation, bool bSuccess, int _iOptionIndex = -1)
    {
        m_szOperation = szOperation;
        m_kBeforeItem = _kBeforeItem;
        m_kAfterItem = _kAfterItem;

        // The light starts on for every call; only a failed weapon or cape enchant turns it off
        // again.
        m_kSuccessLight.SetActive(true);
        m_kBtnObject.GetComponentInChildren<UILabel>().text = Data.GetString_UI("STRING_UI_BAG_LABEL_011");

        // The sound plays on every call, failures included.
        SoundManager.GetInstance().UISoundPlay( "UI_SND_ITEM_UPGRADE" , this.gameObject.transform );

        if (szOperation == "enchantarmor")
        {
            m_kTitleLabel.text = Data.GetString_UI("STRING_UI_BAG_ENCHANT_RESULT");
            m_kSuccessLabel.text = Data.GetString_UI("STRING_UI_BAG_ENCHANT_ARMOR_DONE");
            // An armor enchant level of 5 selects the end message; any other level selects the
            // "more" message.
            m_kDescriptionLabel.text = Data.GetString_UI(_kAfterItem.nEnchantLevel == 5 ? "STRING_UI_BAG_ENCHANT_ARMOR_END" : "STRING_UI_BAG_ENCHANT_MORE");

            m_kFormingObject.SetActive(false);
            m_kConvertObject.SetActive(false);
            m_kReinforceObject.SetActive(true);
            m_kRefineObject.SetActive(false);
            m_kFailedObject.SetActive(false);
            m_kAllChangeObject.SetActive(false);
            SetResultEffect(0);
        }
        else if (szOperation == "evolutionarmor")
        {
            m_kTitleLabel.text = Data.GetString_UI("STRING_UI_BAG_GRADEUP_RESULT");
            m_kSuccessLabel.text = Data.GetString_UI("STRING_UI_BAG_GRADEUP_ARMOR_DONE");
            // A grade of 5 selects the no-more message; below or above it selects the "more"
            // message.
            m_kDescriptionLabel.text = Data.GetString_UI(_kAfterItem.nEnchantGrade == 5 ? "STRING_UI_BAG_ARMOR_NOMORE" : "STRING_UI_BAG_GRADEUP_MORE");

            m_kFormingObject.SetActive(false);
            m_kConvertObject.SetActive(false);
            m_kReinforceObject.SetActive(true);
            m_kRefineObject.SetActive(false);
            m_kFailedObject.SetActive(false);
            m_kAllChangeObject.SetActive(false);
            SetResultEffect(4);
        }
        else if (szOperation == "metalworkarmor")
        {
            m_kTitleLabel.text = Data.GetString_UI("STRING_UI_BAG_ARMOR_PLATE_RESULT");
            m_kSuccessLabel.text = Data.GetString_UI("STRING_UI_BAG_PLATE_DONE");
            m_kDescriptionLabel.text = Data.GetString_UI("STRING_UI_BAG_PLATE_CHANGEOK");

            m_kFormingObject.SetActive(true);
            m_kConvertObject.SetActive(false);
            m_kReinforceObject.SetActive(false);
            m_kRefineObject.SetActive(false);
            m_kFailedObject.SetActive(false);
            m_kAllChangeObject.SetActive(false);
            SetResultEffect(2);
        }
        else if (szOperation == "enchantweapon" || szOperation == "enchantcape")
        {
            // The title uses the weapon string only when the type is weapon; any other type, cape
            // included, gets the cape title.
            CALRERO.E_ITEM_EQUIP_TYPE kType = GAME.GetInstance().ItemMgr.GetItemEquipType(_kBeforeItem.nItemID);
            m_kTitleLabel.text = kType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON ? Data.GetString_UI("STRING_UI_BAG_ENCHANT_WEAPON") : Data.GetString_UI("STRING_UI_BAG_ENCHANT_CAPE");
            // On failure the item manager's red color prefix goes in front of the message; on
            // success the prefix is empty.
            string szColor = bSuccess ? string.Empty : GAME.GetInstance().ItemMgr.GetTextColor(ItemManager.eOptionTextColor.E_RED_COLOR);
            // Only cape and weapon types set the success label; for any other type it keeps its
            // earlier text.
            if (kType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE)
            {
                m_kSuccessLabel.text = szColor + Data.GetString_UI(bSuccess ? "STRING_UI_BAG_ENCHANT_CAPE_DONE" : "STRING_UI_BAG_ENCHANT_CAPE_FAIL");
            }
            else if (kType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON)
            {
                m_kSuccessLabel.text = szColor + Data.GetString_UI(bSuccess ? "STRING_UI_BAG_ENCHANT_WEAPON_DONE" : "STRING_UI_BAG_ENCHANT_WEAPON_FAIL");
            }
            // On failure the description label is not written here and keeps whatever text it had
            // before.
            if (bSuccess)
            {
                m_kDescriptionLabel.text = Data.GetString_UI((_kAfterItem.nEnchantLevel == Data.GetConstInt("DEF_ITEM_MAX_ENCHANT_CNT")) ? "STRING_UI_BAG_ENCHANT_NOMORE" : "STRING_UI_BAG_ENCHANT_MORE");
            }

            // Every panel is turned off first, so that exactly one of reinforce or failed is on
            // after the outcome check.
            m_kFormingObject.SetActive(false);
            m_kConvertObject.SetActive(false);
            m_kReinforceObject.SetActive(false);
            m_kRefineObject.SetActive(false);
            m_kFailedObject.SetActive(false);
            m_kAllChangeObject.SetActive(false);

            if (bSuccess)
            {
                m_kReinforceObject.SetActive(bSuccess);
                SetResultEffect(0);
            }
            else
            {
                m_kFailedObject.SetActive(true);
                m_kSuccessLight.SetActive(false);
            }
        }
        else if (szOperation == "refiningoption")
        {
            // Refining sets no description text, so the label keeps its earlier text.
            m_kTitleLabel.text = Data.GetString_UI("STRING_UI_BAG_REFINING_RESULT");
            m_kSuccessLabel.text = Data.GetString_UI("STRING_UI_BAG_REFINING_DONE");

            m_kFormingObject.SetActive(false);
            m_kConvertObject.SetActive(false);
            m_kReinforceObject.SetActive(false);
            m_kRefineObject.SetActive(true);
            m_kFailedObject.SetActive(false);
            m_kAllChangeObject.SetActive(false);
            SetResultEffect(1);
        }
        else if (szOperation == "optionadd" || szOperation == "optionadd_reroll")
        {
            m_kTitleLabel.text = Data.GetString_UI("STRING_UI_BAG_MOD_RESULT");
            m_kSuccessLabel.text = Data.GetString_UI("STRING_UI_BAG_MOD_DONE");
            m_kDescriptionLabel.text = Data.GetString_UI("STRING_UI_BAG_MOD_SUCCESS");

            m_kFormingObject.SetActive(false);
            m_kConvertObject.SetActive(true);
            m_kReinforceObject.SetActive(false);
            m_kRefineObject.SetActive(false);
            m_kFailedObject.SetActive(false);
            m_kAllChangeObject.SetActive(false);
            SetResultEffect(3);
        }
        else if (szOperation == "option_allchange")
        {
            m_kTitleLabel.text = Data.GetString_UI("STRING_UI_BAG_MOD_OPTION_RESULT");
            m_kSuccessLabel.text = Data.GetString_UI("STRING_UI_BAG_MOD_OPTION_COMPLETE");
            m_kDescriptionLabel.text = string.Empty;

            m_kFormingObject.SetActive(false);
            m_kConvertObject.SetActive(false);
            m_kReinforceObject.SetActive(false);
            m_kRefineObject.SetActive(false);
            m_kFailedObject.SetActive(false);
            m_kAllChangeObject.SetActive(true);
            SetResultEffect(1);
        }

        // This switch picks the same panel the branches above turned on. The default falls back to
        // the reinforce panel, so an unknown operation string still has a panel to fill.
        GameObject kCurrent = null;
        switch (szOperation)
        {
            case "enchantarmor":
            case "evolutionarmor":
                kCurrent = m_kReinforceObject;
                break;
            case "enchantweapon":
            case "enchantcape":
                kCurrent = bSuccess ? m_kReinforceObject : m_kFailedObject;
                break;
            case "refiningoption":
                kCurrent = m_kRefineObject;
                break;
            case "option_allchange":
                kCurrent = m_kAllChangeObject;
                break;
            case "optionadd":
            case "optionadd_reroll":
                kCurrent = m_kConvertObject;
                break;
            case "metalworkarmor":
                kCurrent = m_kFormingObject;
                break;
            default:
                kCurrent = m_kReinforceObject;
                break;
        }

        // Panel layout: child 1 is the "before" block and child 2 the "after" block. Inside each
        // block, child 0 is the title label, child 1 holds the option rows, and an optional child
        // 2 is an icon slot.
        Transform kBefore = kCurrent.transform.GetChild(1);
        UILabel kBeforeTitleLabel = kBefore.GetChild(0).GetComponent<UILabel>();
        kBeforeTitleLabel.text = Data.GetString_UI("STRING_UI_BAG_OLDPERFORMANCE");
        // The old item is shown even on failure, so a failed weapon enchant shows only its current
        // options.
        SetOptionInfo(kBefore.GetChild(1), _kBeforeItem, _iOptionIndex);

        if (bSuccess)
        {
            Transform kAfter = kCurrent.transform.GetChild(2);
            UILabel kAfterTitleLabel = kAfter.GetChild(0).GetComponent<UILabel>();
            kAfterTitleLabel.text = Data.GetString_UI("STRING_UI_BAG_NEWPERFORMANCE");
            SetOptionInfo(kAfter.GetChild(1), _kAfterItem, _iOptionIndex);

            // Icons are set only when the "before" block has a third child, and the "after" block
            // is then read at the same index. Both icons are drawn with the armor equip type
            // whatever the item is.
            if (kBefore.childCount > 2)
            {
                GAME.GetInstance().ItemMgr.SetItemIcon(kBefore.GetChild(2).gameObject, _kBeforeItem, CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ARMOR);
                GAME.GetInstance().ItemMgr.SetItemIcon(kAfter.GetChild(2).gameObject, _kAfterItem, CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ARMOR);
            }
        }
    }

    /// <summary>
    /// Walks the option rows under _kTransform. Example with 3 rows and 2 options: an index of -1
    /// shows options 0 and 1 in rows 0 and 1 and hides row 2. An index of 1 shows option 1 in row
    /// 0, then hides rows 1 and 2.
    /// </summary>
    public void SetOptionInfo(Transform _kTransform, Item _kItem, int _iIndex)
    {
        bool bInit = false;
        System.Collections.Generic.List<ItemOption> kOption = GAME.GetInstance().ItemMgr.GetOptionList(_kItem);
        for (int i = 0; i < _kTransform.childCount; i++)
        {
            // bInit becomes true after the first row when a single index is asked for, so every
            // later row falls through to the hide branch.
            if (i < kOption.Count && !bInit)
            {
                _kTransform.GetChild(i).gameObject.SetActive(true);

                int iOptionIndex = i;
                if (_iIndex != -1)
                {
                    iOptionIndex = _iIndex;
                    bInit = true;
                }
                string szAddValueText = string.Empty;
                CALRERO.E_ITEM_EQUIP_TYPE kItemEquipType = GAME.GetInstance().ItemMgr.GetItemEquipType(_kItem.nItemID);
                // The enchant bonus suffix is added only for weapons and capes, and only when the
                // option exists.
                if ((kItemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON || kItemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE) && iOptionIndex < kOption.Count)
                {
                    // The enchant table row is the growth ID plus the current enchant level.
                    // Column 5 is read as a rate in hundredths of a percent. Example: rate 1500
                    // and option value 200+0 gives 200 × 0.15 = 30, shown as "+30(15%)".
                    int iEnchantTable = GAME.GetInstance().ItemMgr.GetEquipGrowthID(_kItem.nItemID);
                    iEnchantTable += _kItem.nEnchantLevel;
                    int nAddPersent = int.Parse(Data.GetInstance().ITEM_ENCHANT_Dic[iEnchantTable][5]);
                    double fAddValue = (kOption[iOptionIndex].nOptionValue + kOption[iOptionIndex].nOptionAddValue) * (nAddPersent * 0.0001f);
                    // Convert.ToInt32 rounds to the nearest integer, and halves go to the even
                    // neighbour.
                    int nAddValue = System.Convert.ToInt32(fAddValue);

                    szAddValueText = string.Format("[1EFF00]+{0}({1}%)", nAddValue, System.Convert.ToInt32(nAddPersent * 0.01f));
                }

                UILabel[] kLabel = _kTransform.GetChild(i).GetComponentsInChildren<UILabel>();
                // An index past the option list shows the empty-option text with a blank value.
                if (iOptionIndex >= kOption.Count)
                {
                    kLabel[0].text = Data.GetString_UI("STRING_UI_BAG_MOD_EMPTYOPTION");
                    kLabel[1].text = string.Empty;
                }
                else
                {
                    kLabel[0].text = GAME.GetInstance().ItemMgr.GetOptionStrByType(kOption[iOptionIndex].szOptionType);
                    kLabel[1].text = GAME.GetInstance().ItemMgr.GetOptionValue(kOption[iOptionIndex].szOptionType, kOption[iOptionIndex].nOptionValue + kOption[iOptionIndex].nOptionAddValue) + szAddValueText;
                }
            }
            else
            {
                _kTransform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Turns on only the effect at iIndex and turns off all the others. An index outside the array
    /// turns them all off.
    /// </summary>
    void SetResultEffect(int iIndex)
    {
        for (int i = 0; i < m_kEffectObject.Length; ++i)
        {
            if (i == iIndex)
            {
                m_kEffectObject[i].SetActive(true);
            }
            else
            {
                m_kEffectObject[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// The popup is destroyed at once. DestroyObject on the inventory's option-change object is
    /// Unity's deferred destroy, so it goes away at the end of the frame.
    /// </summary>
    public void OnClickConfirm()
    {
        DestroyImmediate(gameObject);
        DestroyObject(InventoryControl.GetInstance().m_kOptionChange);
    }

}
