/*
 * Fills a row of soul-equipment slots. For each slot of the selected soul, InitSoulEquip decides
 * whether the item is equipped, equipable from inventory, craftable, short of materials or level,
 * or must be obtained, and it shares the equipped-slot map with SoulInfoControl. The same slot
 * list also serves the craft popup. There, AddTarget and SubTarget grow and trim a chain of craft
 * targets kept in SoulEquipCraftControl, and InitSoulEquipMaterail fills the material slots. Slot
 * i of SoulEquipInfos is paired with index i of the list it is filled from.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class SoulEquipControl : MonoBehaviour{
    
    #region Data

    public UILabel Grade;
    public UILabel GradeLimitDesc;
    public GameObject GradeLimit;

    /// <summary>
    /// Count of IDs in equipIDList from the last non-popup InitSoulEquip call. Popup calls leave it
    /// unchanged.
    /// </summary>
    int m_nEquipCnt;
    public int EquipCnt { get { return m_nEquipCnt; } }

    public List<SoulEquipInfo> SoulEquipInfos = new List<SoulEquipInfo>();

    #endregion

    #region Function
    public void InitSoulEquip(int nSoulID, List<int> equipIDList, bool bPopup = false)
    {
        // In popup mode the slots are only made non-interactive, with their checker and title
        // hidden. No slot data is set and EquipCnt is not updated.
        if (bPopup)
        {
            for (int i = 0; i < SoulEquipInfos.Count; i++)
            {
                SoulEquipInfos[i].gameObject.GetComponent<BoxCollider>().enabled = false;
                SoulEquipInfos[i].Checker.enabled = false;
                SoulEquipInfos[i].EquipTitle.enabled = false;
            }

            return;
        }

        // Maps slot index to equipped item ID. IndexOf finds only the first slot holding an ID, so
        // for repeated IDs the copy list has already-claimed slots zeroed out. For example, with
        // soul IDs [101,101,102] and equipped [101,101], the first 101 maps to slot 0. The second
        // finds slot 0 taken, zeroes it in the copy and lands on slot 1.
        Dictionary<int, int> equipedIDDic = new Dictionary<int, int>();
        List<int> soulEquipIDList = GAME.GetInstance().SoulMgr.GetSoulEquipIDs(nSoulID);
        List<int> equipIDCopyList = GAME.GetInstance().SoulMgr.GetSoulEquipIDs(nSoulID);
        m_nEquipCnt = equipIDList.Count;

        for (int i = 0; i < equipIDList.Count; i++)
        {
            if (soulEquipIDList.Contains(equipIDList[i]))
            {
                int nIndex = soulEquipIDList.IndexOf(equipIDList[i]);
                if (equipedIDDic.ContainsKey(nIndex))
                {
                    equipIDCopyList[nIndex] = 0;
                    nIndex = equipIDCopyList.IndexOf(equipIDList[i]);
                    equipIDCopyList[nIndex] = 0;
                }
                equipedIDDic.Add(nIndex, equipIDList[i]);
            }
        }
        SoulInfoControl.GetInstance().EquipedIDDic = equipedIDDic;

        // Counts how many slots of the soul need each item ID; for example, [101,101,102] gives
        // {101:2, 102:1}.
        Dictionary<int, int> itemCntDic = new Dictionary<int, int>();
        for (int i = 0; i < soulEquipIDList.Count; i++)
        {
            if(itemCntDic.ContainsKey(soulEquipIDList[i]))
            {
                itemCntDic[soulEquipIDList[i]]++;
            }
            else if(!itemCntDic.ContainsKey(i))
            {
                itemCntDic.Add(soulEquipIDList[i], 1);
            }
        }

        // Starts from the inventory count of each needed ID that is in the inventory. Each slot
        // that claims an owned item decrements it, so with two slots needing 101 and one owned,
        // only the first slot gets the owned state and the second falls to the craft or gain
        // states.
        Dictionary<int, int> invenCntDic = new Dictionary<int, int>();
        Dictionary<int, Item> invenDic = GAME.GetInstance().SoulMgr.SoulEquipItemDic;
        foreach (KeyValuePair<int, int> keyValue in itemCntDic)
        {
            if (invenDic.ContainsKey(keyValue.Key))
            {
                invenCntDic.Add(keyValue.Key, invenDic[keyValue.Key].nItemCnt);
            }
        }

        // Each slot reads soulEquipIDList[i], so the soul must list at least as many equip IDs as
        // there are slot objects.
        for (int i = 0; i < SoulEquipInfos.Count; i++)
        {
            bool bIsCraftable = GAME.GetInstance().SoulMgr.IsCraftable(soulEquipIDList[i]);
            bool bInInven = GAME.GetInstance().SoulMgr.SoulEquipItemDic.ContainsKey(soulEquipIDList[i]);
            bool bIsMaterialFull = false;
            if (bIsCraftable)
            {
                bIsMaterialFull = GAME.GetInstance().SoulMgr.CheckCraftMaterial(soulEquipIDList[i], false);
            }

            // An inactive soul shows every slot as DEFAULT, and a grade-10 soul shows every slot
            // as END. Both use item ID 0 and skip the level and inventory checks.
            if (!SoulInfoControl.GetInstance().SelectedSoul.bActivate)
            {
                SoulEquipInfos[i].InitSoulEquipInfo(i, 0, false, false, CALRERO.SOUL_EQUIP_SLOT_TYPE.DEFAULT);
            }
            else if (SoulInfoControl.GetInstance().SelectedSoul.nGrade == 10)
            {
                SoulEquipInfos[i].InitSoulEquipInfo(i, 0, false, false, CALRERO.SOUL_EQUIP_SLOT_TYPE.END);
            }
            else
            {
                // Column 4 of the item's SOUL_EQUIP_Dic row is its required soul level. int.Parse
                // throws FormatException on a non-numeric value.
                int nSoulEquipNeedLv = int.Parse(Data.GetInstance().SOUL_EQUIP_Dic[soulEquipIDList[i]][4]);
                // The level gate applies only to owned items, and when it applies it takes
                // precedence over the equipped check. An over-level item that is not in the
                // inventory falls through to the equipped, craft and gain checks below.
                if (nSoulEquipNeedLv > SoulInfoControl.GetInstance().SelectedSoul.nLevel && GAME.GetInstance().SoulMgr.SoulEquipItemDic.ContainsKey(soulEquipIDList[i]))
                {
                    if (invenCntDic.ContainsKey(soulEquipIDList[i]) && invenCntDic[soulEquipIDList[i]] > 0)
                    {
                        SoulEquipInfos[i].InitSoulEquipInfo(i, soulEquipIDList[i], false, false, CALRERO.SOUL_EQUIP_SLOT_TYPE.NOT_ENOUGH_LEVEL);
                        invenCntDic[soulEquipIDList[i]]--;
                    }
                    else if (invenCntDic.ContainsKey(soulEquipIDList[i]) && invenCntDic[soulEquipIDList[i]] == 0)
                    {
                        if (bIsCraftable)
                        {
                            bIsMaterialFull = GAME.GetInstance().SoulMgr.CheckCraftMaterial(soulEquipIDList[i], false);
                        }
                        // Once earlier slots have used up the owned copies, the slot shows
                        // CRAFTABLE, NOT_ENOUGH_MATERIAL or GAIN depending on the recipe and its
                        // materials.
                        if (bIsCraftable && bIsMaterialFull)
                        {
                            SoulEquipInfos[i].InitSoulEquipInfo(i, soulEquipIDList[i], false, false, CALRERO.SOUL_EQUIP_SLOT_TYPE.CRAFTABLE);
                        }
                        else if (bIsCraftable && !bIsMaterialFull)
                        {
                            SoulEquipInfos[i].InitSoulEquipInfo(i, soulEquipIDList[i], false, false, CALRERO.SOUL_EQUIP_SLOT_TYPE.NOT_ENOUGH_MATERIAL);
                        }
                        else if (!bIsCraftable)
                        {
                            SoulEquipInfos[i].InitSoulEquipInfo(i, soulEquipIDList[i], false, false, CALRERO.SOUL_EQUIP_SLOT_TYPE.GAIN);
                        }
                    }
                }
                else if (equipedIDDic.ContainsKey(i))
                {
                    // An equipped slot shows the equipped ID and does not use up an inventory
                    // count.
                    SoulEquipInfos[i].InitSoulEquipInfo(i, equipedIDDic[i], true, false, CALRERO.SOUL_EQUIP_SLOT_TYPE.ITEM_INFO);
                }
                else if (!equipedIDDic.ContainsKey(i))
                {
                    // A leftover owned copy makes the slot EQUIPABLE, the only state that passes
                    // true as the fourth argument. Otherwise the craft state decides.
                    if (bInInven)
                    {
                        if (invenCntDic.ContainsKey(soulEquipIDList[i]) && invenCntDic[soulEquipIDList[i]] > 0)
                        {                            
                            SoulEquipInfos[i].InitSoulEquipInfo(i, soulEquipIDList[i], false, true, CALRERO.SOUL_EQUIP_SLOT_TYPE.EQUIPABLE);
                            invenCntDic[soulEquipIDList[i]]--;
                        }
                        else if (invenCntDic.ContainsKey(soulEquipIDList[i]) && invenCntDic[soulEquipIDList[i]] == 0)
                        {
                            if (bIsCraftable && bIsMaterialFull)
                            {
                                SoulEquipInfos[i].InitSoulEquipInfo(i, soulEquipIDList[i], false, false, CALRERO.SOUL_EQUIP_SLOT_TYPE.CRAFTABLE);
                            }
                            else if (bIsCraftable && !bIsMaterialFull)
                            {
                                SoulEquipInfos[i].InitSoulEquipInfo(i, soulEquipIDList[i], false, false, CALRERO.SOUL_EQUIP_SLOT_TYPE.NOT_ENOUGH_MATERIAL);
                            }
                            else if (!bIsCraftable)
                            {
                                SoulEquipInfos[i].InitSoulEquipInfo(i, soulEquipIDList[i], false, false, CALRERO.SOUL_EQUIP_SLOT_TYPE.GAIN);
                            }
                        }
                    }
                    else if (!bInInven && bIsCraftable && bIsMaterialFull)
                    {
                        SoulEquipInfos[i].InitSoulEquipInfo(i, soulEquipIDList[i], false, false, CALRERO.SOUL_EQUIP_SLOT_TYPE.CRAFTABLE);
                    }
                    else if (!bInInven && bIsCraftable && !bIsMaterialFull)
                    {
                        SoulEquipInfos[i].InitSoulEquipInfo(i, soulEquipIDList[i], false, false, CALRERO.SOUL_EQUIP_SLOT_TYPE.NOT_ENOUGH_MATERIAL);
                    }
                    else if (!bInInven && !bIsCraftable)
                    {                        
                        SoulEquipInfos[i].InitSoulEquipInfo(i, soulEquipIDList[i], false, false, CALRERO.SOUL_EQUIP_SLOT_TYPE.GAIN);
                    }
                }
            }
        }
    }

    public void InitSoulEquipMaterail(System.Collections.Generic.List<CALRERO.IntInt> _materialList)
    {
        // Material i goes into slot i. A positive first value fills the slot with first and
        // second, a negative one clears it, and zero leaves it unchanged. The craft-button refresh
        // afterwards needs an enabled SoulEquipCraftControl.
        for (int i = 0; i < _materialList.Count; ++i)
        {
            if (_materialList[i].first > 0)
                SoulEquipInfos[i].InitMaterialSlot(i, _materialList[i].first, _materialList[i].second);
            else if (_materialList[i].first < 0)
                SoulEquipInfos[i].ClearMaterialSlot();
        }
        SoulEquipCraftControl.GetInstance().CheckCraftBtnState();
    }

    public void AddTarget(int nTargetID)
    {
        // Opens the first hidden slot as a new craft target, and visible slots before it lose
        // their checker so only the new slot is checked. The new slot's index becomes
        // CurTargetIndex, its materials are reloaded and CraftIDList[i] is set. If every slot is
        // visible, nothing is added.
        for (int i = 0; i < SoulEquipInfos.Count; i++)
        {
            if (SoulEquipInfos[i].gameObject.activeSelf == true)
            {
                SoulEquipInfos[i].Checker.enabled = false;
                continue;
            }
            else if (SoulEquipInfos[i].gameObject.activeSelf == false)
            {
                SoulEquipInfos[i].gameObject.SetActive(true);
                SoulEquipInfos[i].Checker.enabled = true;
                SoulEquipInfos[i].InitTargetSlot(i, nTargetID);
                SoulEquipCraftControl.GetInstance().CraftTarget.InitTargetSlot(i, nTargetID);
                SoulEquipCraftControl.GetInstance().CurTargetIndex = i;
                SoulEquipCraftControl.GetInstance().Material.InitSoulEquipMaterail(GAME.GetInstance().SoulMgr.GetEquipMaterialIDs(nTargetID));

                if (!SoulEquipCraftControl.GetInstance().CraftIDList.ContainsKey(i))
                {
                    SoulEquipCraftControl.GetInstance().CraftIDList.Add(i, nTargetID);
                }
                else if (SoulEquipCraftControl.GetInstance().CraftIDList.ContainsKey(i))
                {
                    SoulEquipCraftControl.GetInstance().CraftIDList[i] = nTargetID;
                }
                break;
            }
        }
    }

    public void SubTarget(int nIndex, int nTargetID)
    {
        // Goes back to slot nIndex. Later slots are hidden, and slot nIndex is checked and
        // re-targeted to nTargetID. The CraftIDList entry of the previous current index is removed
        // before nIndex becomes current and the materials reload.
        for (int i = 0; i < SoulEquipInfos.Count; i++)
        {
            if (nIndex < i && SoulEquipInfos[i] != null)
            {
                SoulEquipInfos[i].gameObject.SetActive(false);
            }
            else if (nIndex == i)
            {
                SoulEquipInfos[i].Checker.enabled = true;
                SoulEquipInfos[i].InitTargetSlot(i, nTargetID);
                SoulEquipCraftControl.GetInstance().CraftTarget.InitTargetSlot(i, nTargetID);
                SoulEquipCraftControl.GetInstance().CraftIDList.Remove(SoulEquipCraftControl.GetInstance().CurTargetIndex);
                SoulEquipCraftControl.GetInstance().CurTargetIndex = i;
                SoulEquipCraftControl.GetInstance().Material.InitSoulEquipMaterail(GAME.GetInstance().SoulMgr.GetEquipMaterialIDs(nTargetID));
            }
        }
    }

    public void SetSoulEquipBtnState(bool bEnable)
    {
        for (int i = 0; i < SoulEquipInfos.Count; i++)
        {
            SoulEquipInfos[i].gameObject.GetComponent<BoxCollider>().enabled = bEnable;
        }
    }

    #endregion
}
