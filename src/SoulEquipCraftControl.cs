/*
 * Runs the craft popup for soul equipment. InitSoulEquipCraft puts the chosen item in the first
 * target slot and loads its materials. SoulEquipControl.AddTarget and SubTarget then move along a
 * chain of targets recorded in CraftIDList, and OnClickCraft requests the current one. The static
 * instance exists only while this component is enabled, with no scene-search fallback.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoulEquipCraftControl : MonoBehaviour {

    #region Data

    public UILabel Name;
    public UILabel CraftPrice;
    public UIButton CraftBtn;
    public SoulEquipControl Target;
    public SoulEquipControl Material;

    public SoulEquipInfo CraftTarget;

    int m_nCraftID;
    int m_nCurTargetIndex;
    bool m_bCraftable = false;
    public int CurTargetIndex { get { return m_nCurTargetIndex; } set { m_nCurTargetIndex = value; } }
    public bool IsCraftable { get { return m_bCraftable; } set { m_bCraftable = value; } }

    /// <summary>
    /// Maps target slot index to craft ID. CurTargetIndex selects the entry that OnClickCraft
    /// sends.
    /// </summary>
    Dictionary<int, int> m_craftIDList = new Dictionary<int, int>();
    public Dictionary<int, int> CraftIDList { get { return m_craftIDList; } set { m_craftIDList = value; } }

    #endregion

    #region
    private static SoulEquipCraftControl _instance = null;
    public static SoulEquipCraftControl GetInstance()
    {
        return _instance;
    }
    void OnEnable()
    {
        _instance = this;
    }
    void OnDisable()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    #endregion

    #region Function

    public void InitSoulEquipCraft(int nCraftID)
    {
        m_nCraftID = nCraftID;
        InitString();

        Target.SoulEquipInfos[0].gameObject.SetActive(true);
        Target.SoulEquipInfos[0].InitTargetSlot(0, m_nCraftID);
        // Dictionary.Add throws ArgumentException if key 0 already exists, so this runs once per
        // instance.
        m_craftIDList.Add(0, m_nCraftID);
        CraftTarget.InitTargetSlot(0, m_nCraftID);
        Material.InitSoulEquipMaterail(GAME.GetInstance().SoulMgr.GetEquipMaterialIDs(m_nCraftID));
        // The price label shows column 13 of the SOUL_CRAFT_Dic row.
        CraftPrice.text = Data.GetInstance().SOUL_CRAFT_Dic[nCraftID][13];      
    }

    public void CheckCraftBtnState()
    {
        CraftBtn.isEnabled = m_bCraftable;
    }

    public void OnClickCraft()
    {
        // Any target past the first slot marks the craft as a material craft in SoulMgr.
        if (m_nCurTargetIndex > 0)
        {
            GAME.GetInstance().SoulMgr.IsMaterialCraft = true;
        }
        UINetManager.GetInstance().RequestSoulEquipCraft(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, m_craftIDList[m_nCurTargetIndex]);
    }

    public void OnClickClose()
    {
        if (SoulInfoControl.GetInstance().SoulEquipPopup != null)
        {
            DestroyImmediate(SoulInfoControl.GetInstance().SoulEquipPopup);
        }
        DestroyImmediate(gameObject);
    }

    void InitString()
    {
        CraftBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_088");
    }
            
    #endregion
    
}
