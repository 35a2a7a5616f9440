/*
 * Drives the weapon or armor inventory panel. InitEquip records the inventory type, labels the
 * sell and disassemble buttons, initializes the tab grids, lays out the item grid panel and shows
 * the slot count, then waits one frame in DelayedSelectTab before selecting the starting tab.
 * ChangeSubTab is the shared path for switching main tabs: it updates the main grid, toggles the
 * two buttons by inventory type and tab, then lets the armor sub-tab grid pick entries or rebuilds
 * the weapon equip window. m_eInvenType is set by InitEquip and read by SetInvenCnt and
 * ChangeSubTab, so InitEquip must run first.
 */
using UnityEngine;
using System.Collections;

public class EquipControl : MonoBehaviour
{
    /// <summary>
    /// TabGrid[0] is used as the main tab grid and TabGrid[1] as the sub tab grid.
    /// </summary>
    public GameObject[] TabGrid;
    public GameObject ItemGrid;
    public GameObject GradeSellBtn;
    public GameObject DissambleBtn;
    public GameObject m_kCntObject;
    public GameObject[] m_kSelectObjects;
    public UIGrid m_kGrid;

    /// <summary>
    /// Until InitEquip runs, MAX makes SetInvenCnt use the armor slot maximum and matches no case
    /// in ChangeSubTab's switch.
    /// </summary>
    private CALRERO.INVEN_TYPE m_eInvenType = CALRERO.INVEN_TYPE.MAX;

    public void InitEquip(CALRERO.INVEN_TYPE eType, int tabIndex, int subTabIndex)
    {
        m_eInvenType = eType;

        GradeSellBtn.GetComponentInChildren<UILabel>().text = Data.GetString_UI("STRING_UI_BAG_MENU_013");
        DissambleBtn.GetComponentInChildren<UILabel>().text = Data.GetString_UI("STRING_UI_BAG_DISASSEMBLE_GRADE");

        if (eType == CALRERO.INVEN_TYPE.INVEN_WEAPON)
        {
            // Weapons initialize only the main grid, and the second select object is hidden below.
            TabGrid[0].GetComponent<InventoryTabGrid>().InitInventoryTab(eType, CALRERO.INVEN_TAB_TYPE.INVEN_TAB_MAIN, CALRERO.INVEN_MAIN_TAB.WEAPON_TAB_MAX, true);

            // The weapon layout puts the grid panel at y=80 with a 430-high clip region, against
            // y=25 and 382 for armor.
            m_kGrid.transform.parent.localPosition = new Vector3(0f, 80f, 0f);
            m_kGrid.transform.parent.GetComponent<UIPanel>().baseClipRegion = new Vector4(199, -124f, 624f, 430f);

            m_kSelectObjects[1].SetActive(false);
        }
        else
        {
            m_kSelectObjects[1].SetActive(true);
            // index[i] feeds TabGrid[i] in the loop below, so TabGrid must hold at most two grids
            // or the loop reads past the array.
            int[] index = { tabIndex, subTabIndex };
            // When the armor tutorial check returns false, the start is forced to tab 1. tabIndex
            // is overwritten as well, so MainTabIndex and DelayedSelectTab use the same tab as the
            // grid.
            if (false == TutorialManager.GetInstance().CheckOpen(TutorialManager.TUTORIAL_ID.ARMOR_INVENTORY_TUTORIAL, false))
            {
                index[0] = tabIndex = 1;
            }

            DissambleBtn.SetActive(false);
            for (int i = 0; i < TabGrid.Length; ++i)
            {
                TabGrid[i].GetComponent<InventoryTabGrid>().InitInventoryTab(eType, (CALRERO.INVEN_TAB_TYPE)i, (CALRERO.INVEN_MAIN_TAB)index[i], true);
            }

            m_kGrid.transform.parent.localPosition = new Vector3(0f, 25f, 0f);
            m_kGrid.transform.parent.GetComponent<UIPanel>().baseClipRegion = new Vector4(199f, -103f, 624f, 382f);
        }

        // SetInvenCnt reads m_eInvenType, so it must come after the assignment at the top.
        SetInvenCnt();

        GAME.GetInstance().ItemMgr.MainTabIndex = tabIndex;
        // The current tab index is reset to 0 whatever subTabIndex was.
        GAME.GetInstance().ItemMgr.CurrentTabIndex = 0;
        StartCoroutine(DelayedSelectTab(eType, CALRERO.INVEN_TAB_TYPE.INVEN_TAB_MAIN, tabIndex));
    }

    IEnumerator DelayedSelectTab(CALRERO.INVEN_TYPE eInvenType, CALRERO.INVEN_TAB_TYPE eTabType, int index)
    {
        // Tab selection waits one frame after the grids were initialized.
        yield return null;

        // Armor opened on ARMOR_2_3_TAB shows the armor info view in place of the item list. The
        // view is filled from the selected character's item for that tab; then the indicator
        // closes and the move animation plays.
        if (eInvenType == CALRERO.INVEN_TYPE.INVEN_ARMOR && eTabType == CALRERO.INVEN_TAB_TYPE.INVEN_TAB_MAIN && index == (int)CALRERO.INVEN_MAIN_TAB.ARMOR_2_3_TAB)
        {
            TabGrid[0].GetComponentInParent<InventoryTabGrid>().ChangeMainTab((int)CALRERO.INVEN_MAIN_TAB.ARMOR_2_3_TAB);
            TabGrid[1].GetComponentInParent<InventoryTabGrid>().ChangeSubTab((int)CALRERO.INVEN_MAIN_TAB.ARMOR_2_3_TAB);

            AnimateUI.GetInstance().Inventory.GetComponent<InventoryControl>().m_kInvenItemList.SetActive(false);
            AnimateUI.GetInstance().Inventory.GetComponent<InventoryControl>().m_kArmorInfo.SetActive(true);

            Item kItem = GAME.GetInstance().getSelectedCharacterInfo().GetItemToTabType((int)CALRERO.INVEN_MAIN_TAB.ARMOR_2_3_TAB);
            InventoryControl.GetInstance().m_kArmorInfo.GetComponent<ArmorInfo>().InitArmorInfo(kItem,false, false);

            GAME.GetInstance().CloseIndicator(true);
            AnimateUI.GetInstance().PlayForward(CALRERO.UI_ANIMATION.INVENTORY_MOVE, false);
        }
        else if (eInvenType == CALRERO.INVEN_TYPE.INVEN_ARMOR)
        {
            // Other armor tabs change the main grid, but ARMOR_2_3_TAB does not. This branch
            // neither closes the indicator nor plays the animation.
            if (index != (int)CALRERO.INVEN_MAIN_TAB.ARMOR_2_3_TAB)
            {
                TabGrid[0].GetComponent<InventoryTabGrid>().ChangeMainTab(index);
            }

            // The sub tab grid selects the entries for the main tab value in index.
            TabGrid[1].GetComponent<InventoryTabGrid>().SelectMainTab(index, (int)CALRERO.INVEN_MAIN_TAB.ARMOR_2_3_TAB);
        }
        else
        {
            // Weapons pass ARMOR_2_3_TAB as the sub tab, but ChangeSubTab forwards it only for
            // armor.
            ChangeSubTab(index, (int)CALRERO.INVEN_MAIN_TAB.ARMOR_2_3_TAB);
            GAME.GetInstance().CloseIndicator(true);
            AnimateUI.GetInstance().PlayForward(CALRERO.UI_ANIMATION.INVENTORY_MOVE, false);
        }

        // Runs after every branch, once the tabs have changed.
        InventoryControl.GetInstance().CheckActionTab(true);
    }

    IEnumerator CoDelayedCheckActionTab(int tabIndex, int subTabIndex)
    {
        // After 0.1 s it switches to main tab 1, refreshes the action tab, then waits for
        // CoChangeTab to finish.
        yield return new WaitForSeconds(0.1f);

        ChangeSubTab(1);

        InventoryControl.GetInstance().CheckActionTab(true);

        yield return StartCoroutine(CoChangeTab(tabIndex, subTabIndex));
    }

    IEnumerator CoChangeTab(int mainTab, int subTab)
    {
        // Tab values at or below ARMOR_2_3_TAB are skipped. A higher main tab switches after one
        // frame.
        if (mainTab > (int)CALRERO.INVEN_MAIN_TAB.ARMOR_2_3_TAB)
        {
            yield return null;
            ChangeSubTab(mainTab);
        }

        if (subTab > (int)CALRERO.INVEN_MAIN_TAB.ARMOR_2_3_TAB)
        {
            yield return new WaitForSeconds(0.1f);
            UIButtonMessage[] bmm = TabGrid[1].GetComponentsInChildren<UIButtonMessage>();
            // subTab indexes TabGrid[1]'s UIButtonMessage children, so it must be smaller than
            // their count.
            bmm[subTab].SendMessage("Send");
        }
    }

    public void SetInvenCnt()
    {
        // Depends on child order: child 1 must carry a UISprite and child 2 the UILabel.
        UISprite kIcon = m_kCntObject.transform.GetChild(1).GetComponent<UISprite>();
        UILabel kCount = m_kCntObject.transform.GetChild(2).GetComponent<UILabel>();
        // Any type but weapon uses the armor maximum; 37 items with a maximum of 100 show "37 /
        // 100".
        int nMaxSize = m_eInvenType == CALRERO.INVEN_TYPE.INVEN_WEAPON ? Data.GetConstInt("DEF_WEAPONUI_ITEM_SLOT_MAX") : Data.GetConstInt("DEF_ARMORUI_ITEM_SLOT_MAX");
        int nSize = GAME.GetInstance().ItemMgr.GetInvenCount(m_eInvenType);

        kCount.text = string.Format("{0} / {1}", nSize, nMaxSize);
    }

    public void SetActionTab(int iTabIndex, bool bAction)
    {
        // Forwards only to the main tab grid.
        TabGrid[0].GetComponent<InventoryTabGrid>().SetActionTab(iTabIndex, bAction);
    }

    public void OnClickGradeSell()
    {
        // Both click handlers load the same prefab and differ only in the argument to
        // InitGradeSell. The popup is parented under InventoryControl, reset to unit scale at its
        // origin, and stored there as GradeSellPopup.
        GameObject kPopup = (GameObject)ResManager.Instance.Load("UI/UI_GradeSellPopup");
        kPopup.transform.parent = InventoryControl.GetInstance().transform;
        kPopup.transform.localScale = Vector3.one;
        kPopup.transform.localPosition = Vector3.zero;
        kPopup.GetComponent<GradeSellControl>().InitGradeSell(0);
        InventoryControl.GetInstance().GradeSellPopup = kPopup;
    }

    public void OnClickGradeDissamble()
    {
        GameObject kPopup = (GameObject)ResManager.Instance.Load("UI/UI_GradeSellPopup");
        kPopup.transform.parent = InventoryControl.GetInstance().transform;
        kPopup.transform.localScale = Vector3.one;
        kPopup.transform.localPosition = Vector3.zero;
        kPopup.GetComponent<GradeSellControl>().InitGradeSell(1);
        InventoryControl.GetInstance().GradeSellPopup = kPopup;
    }

    public void ChangeSubTab(int iIndex, int iSubTab = (int)CALRERO.INVEN_MAIN_TAB.ARMOR_2_3_TAB)
    {
        TabGrid[0].GetComponent<InventoryTabGrid>().ChangeMainTab(iIndex);

        // Tabs not listed below, or a type that is neither weapon nor armor, leave both buttons as
        // they were.
        switch (m_eInvenType)
        {
            case CALRERO.INVEN_TYPE.INVEN_WEAPON:
                switch ((CALRERO.INVEN_MAIN_TAB)iIndex)
                {
                    case CALRERO.INVEN_MAIN_TAB.WEAPON_TAB:
                    case CALRERO.INVEN_MAIN_TAB.WEAPON_GEM_TAB:
                        GradeSellBtn.SetActive(true);
                        DissambleBtn.SetActive(true);
                        break;
                    case CALRERO.INVEN_MAIN_TAB.WEAPON_EXP_TAB:
                        GradeSellBtn.SetActive(false);
                        DissambleBtn.SetActive(false);
                        break;
                }
                break;
            case CALRERO.INVEN_TYPE.INVEN_ARMOR:
                switch ((CALRERO.INVEN_MAIN_TAB)iIndex)
                {
                    case CALRERO.INVEN_MAIN_TAB.ARMOR_2_3_TAB:
                    case CALRERO.INVEN_MAIN_TAB.ARMOR_4_1_TAB:
                        GradeSellBtn.SetActive(false);
                        DissambleBtn.SetActive(false);
                        break;
                    case CALRERO.INVEN_MAIN_TAB.ARTIFACT_TAB:
                        GradeSellBtn.SetActive(true);
                        DissambleBtn.SetActive(false);
                        break;
                }
                break;
        }

        // Armor passes the choice to the sub tab grid. Weapons rebuild the equip window from the
        // selected character's equipped items for the new tab and select the tab, ignoring
        // iSubTab.
        if (m_eInvenType == CALRERO.INVEN_TYPE.INVEN_ARMOR)
        {
            InventoryTabGrid tabGrid = TabGrid[1].GetComponent<InventoryTabGrid>();
            tabGrid.SelectMainTab(iIndex, iSubTab);
        }
        else
        {
            InventoryControl.GetInstance().CharacterInfo.GetComponentInChildren<EquipSlotControl>().InitEquipWIndow(GAME.GetInstance().getSelectedCharacterInfo().GetEquipItems(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP), false, m_eInvenType, (CALRERO.INVEN_MAIN_TAB)iIndex);
            TabGrid[0].GetComponent<InventoryTabGrid>().SelectTab(iIndex);
        }
    }

    /// <summary>
    /// Same as ChangeSubTab's armor path but without button toggling. It always uses TabGrid[1], so
    /// a sub tab grid must exist.
    /// </summary>
    public void ChangeTab(int iMainTab, int iSubTab)
    {
        TabGrid[0].GetComponent<InventoryTabGrid>().ChangeMainTab(iMainTab);
        InventoryTabGrid tabGrid = TabGrid[1].GetComponent<InventoryTabGrid>();
        tabGrid.SelectMainTab(iMainTab, iSubTab);
    }

    public void AllDeactive()
    {
        // Disables every BoxCollider under the tab grids so tabs stop taking clicks. Item grid
        // colliders are left alone.
        for (int ii = 0; ii < TabGrid.Length; ++ii)
        {
            BoxCollider[] kColls = TabGrid[ii].GetComponentsInChildren<BoxCollider>();
            for (int jj = 0; jj < kColls.Length; ++jj)
            {
                kColls[jj].enabled = false;
            }
        }
    }

    public void AllActive()
    {
        for (int ii = 0; ii < TabGrid.Length; ++ii)
        {
            BoxCollider[] kColls = TabGrid[ii].GetComponentsInChildren<BoxCollider>();
            for (int jj = 0; jj < kColls.Length; ++jj)
            {
                kColls[jj].enabled = true;
            }

            // Item grid colliders are re-enabled inside the outer loop, once per tab grid, with
            // the same end result.
            kColls = ItemGrid.GetComponentsInChildren<BoxCollider>();
            for (int jj = 0; jj < kColls.Length; ++jj)
            {
                kColls[jj].enabled = true;
            }
        }
    }
}
