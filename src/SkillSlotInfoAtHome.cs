/*
 * Backs one soul slot on the out-of-game soul equipment screen. The two Init methods fill it from
 * an active or a passive soul, taking atlas and sprite names from columns of the soul tables and
 * grade-based background sprites, and attach or remove the info click handler and the drag-drop
 * soul. The equip handlers compare this slot's soul with the soul selected in SoulControl, write
 * slot indexes and a base soul into the shared SoulMgr, call its equip method, then reset the
 * selection. OnClickUnlockSlot stores the expansion cost and the popup, which OnClickUnlockConfirm
 * and OnClickPopupClose later use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CALRERO;
using CALRERO.Attributes;
using UnityEngine;

public class SkillSlotInfoAtHome : MonoBehaviour
{
    public UILabel LimitLevel;

    public UISprite SkillIcon;

    public UISprite SoulIcon;

    public UISprite Lock;

    public UISprite Background;

    public UISprite FaceBG;

    /// <summary>
    /// Slot index used as the target when equipping into an empty slot and when buying the slot.
    /// </summary>
    [SerializeField]
    private int m_nSlotIndex;

    private bool m_bEmpty;

    private bool m_bLock;

    private Soul m_soul = new Soul();

    /// <summary>
    /// Cost looked up when the unlock popup opens; the confirm handler compares cash against it.
    /// </summary>
    private int m_nSlotExpandCost;

    /// <summary>
    /// Number of slots already open; the slot offered for unlock is this count plus one.
    /// </summary>
    private int m_nOpenSlotCnt;

    private SLOT_STATE m_eSlotType;

    /// <summary>
    /// Popup opened by OnClickUnlockSlot and destroyed by OnClickPopupClose.
    /// </summary>
    private GameObject m_popupObject;

    public int SlotIndex
    {
        set
        {
            m_nSlotIndex = value;
        }
    }

    public Soul Soul => m_soul;

    public bool IsEmpty
    {
        get
        {
            return m_bEmpty;
        }
        set
        {
            m_bEmpty = value;
        }
    }

    public void InitSkillSlot(Soul soul, int nSlotIndex, int nClassType, bool bLock, SLOT_STATE _eType, int _nSlotCnt = 0)
    {
        m_soul = soul;
        m_bLock = bLock;
        m_nSlotIndex = nSlotIndex;
        m_nOpenSlotCnt = _nSlotCnt;
        m_eSlotType = _eType;
        // Equip slot 0 means empty: placeholder icons, the grade-1 backgrounds, a 44 by 44 soul
        // icon and no info click. A negative value matches neither branch and changes only the
        // fields set above.
        if (soul.nEquipSlot == 0)
        {
            m_bEmpty = true;
            SkillIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/SoulAtlas");
            SkillIcon.spriteName = "ICN_SOUL_FACE_BTN_A_GS_001_NOR";
            SoulIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/SoulAtlas");
            SoulIcon.spriteName = "ICN_SOUL_FACE_BTN_A_GS_001_NOR";
            SoulIcon.width = 44;
            SoulIcon.height = 44;
            Background.spriteName = "souledit_skillslot2_G01";
            FaceBG.spriteName = "ICN_SOUL_FACE_BTN_G01";
            EventDelegate.Remove(base.gameObject.GetComponent<UIButton>().onClick, OnClickSkillSlot_Info);
        }
        else if (soul.nEquipSlot > 0)
        {
            m_bEmpty = false;
            // Columns of the SOUL_Dic row: 30 is the skill icon atlas, 27 and 28 the soul icon
            // atlas and sprite.
            SkillIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + Data.GetInstance().SOUL_Dic[soul.nSoulID][30]);
            SkillIcon.spriteName = GAME.GetInstance().SoulMgr.GetSKillABtnByClass(m_soul.nSoulID, nClassType).ToUpper();
            base.gameObject.GetComponent<EquipDragDrop>().InitDragDropSoul(m_soul);
            SoulIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + Data.GetInstance().SOUL_Dic[soul.nSoulID][27]);
            SoulIcon.spriteName = Data.GetInstance().SOUL_Dic[soul.nSoulID][28];
            StringBuilder stringBuilder = new StringBuilder();
            // Both background sprites join a prefix with the grade name from SoulMgr.
            stringBuilder.Append("souledit_skillslot2_G0").Append(GAME.GetInstance().SoulMgr.GetSoulGradeName(soul.nGrade));
            Background.spriteName = stringBuilder.ToString();
            stringBuilder.Remove(0, stringBuilder.Length);
            stringBuilder.Append("ICN_SOUL_FACE_BTN_G0").Append(GAME.GetInstance().SoulMgr.GetSoulGradeName(soul.nGrade));
            FaceBG.spriteName = stringBuilder.ToString();
            EventDelegate.Add(base.gameObject.GetComponent<UIButton>().onClick, OnClickSkillSlot_Info);
        }
    }

    public void InitSubSkillSlot(Soul soul, int nIndex, bool bLock, SLOT_STATE _eType, int _nSlotCnt = 0)
    {
        m_soul = soul;
        m_bLock = bLock;
        m_nSlotIndex = nIndex;
        m_nOpenSlotCnt = _nSlotCnt;
        m_eSlotType = _eType;
        if (soul.nEquipSlot == 0)
        {
            m_bEmpty = true;
            SkillIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/SoulAtlas");
            SkillIcon.spriteName = "ICN_SOUL_FACE_BTN_A_GS_001_NOR";
            SoulIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/SoulAtlas");
            SoulIcon.spriteName = "ICN_SOUL_FACE_BTN_A_GS_001_NOR";
            SoulIcon.width = 44;
            SoulIcon.height = 44;
            Background.spriteName = "souledit_skillslot2_G01";
            FaceBG.spriteName = "ICN_SOUL_FACE_BTN_G01";
            // Unlike the active slot, an empty passive slot also clears its drag-drop soul.
            base.gameObject.GetComponent<EquipDragDrop>().InitDragDropSoul(null);
            EventDelegate.Remove(base.gameObject.GetComponent<UIButton>().onClick, OnClickSkillSlot_Info);
        }
        else if (soul.nEquipSlot > 0)
        {
            m_bEmpty = false;
            // Passive souls use SOUL_PASSIVE_Dic: columns 13 and 14 for the skill icon, 16 and 17
            // for the soul icon.
            List<string> targetStringArray = Data.GetInstance().SOUL_PASSIVE_Dic[soul.nSoulID];
            SkillIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + targetStringArray[13]);
            SkillIcon.spriteName = targetStringArray[14];
            SoulIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + Data.GetInstance().SOUL_PASSIVE_Dic[soul.nSoulID][16]);
            SoulIcon.spriteName = Data.GetInstance().SOUL_PASSIVE_Dic[soul.nSoulID][17];
            StringBuilder stringBuilder = new StringBuilder();
            // Here the numeric grade is appended directly, e.g. grade 3 gives
            // souledit_skillslot2_G03 and ICN_SOUL_FACE_BTN_G03.
            stringBuilder.Append("souledit_skillslot2_G0").Append(soul.nGrade);
            Background.spriteName = stringBuilder.ToString();
            stringBuilder.Remove(0, stringBuilder.Length);
            stringBuilder.Append("ICN_SOUL_FACE_BTN_G0").Append(soul.nGrade);
            FaceBG.spriteName = stringBuilder.ToString();
            base.gameObject.GetComponent<EquipDragDrop>().InitDragDropSoul(m_soul);
            EventDelegate.Add(base.gameObject.GetComponent<UIButton>().onClick, OnClickSkillSlot_Info);
        }
    }

    /// <summary>
    /// Resets only the soul, the empty flag and the skill icon; the other sprites and handlers keep
    /// their current state.
    /// </summary>
    public void SlotClear(Soul soul)
    {
        m_soul = soul;
        m_bEmpty = true;
        SkillIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/SoulAtlas");
        SkillIcon.spriteName = "ICN_SOUL_FACE_BTN_A_GS_001_NOR";
    }

    public void OnClickSkillSlot_Info()
    {
    }

    public void OnClickSkillSlot_Equip()
    {
        // Nothing happens on a locked slot or when the selected soul has the same sequence number
        // as this slot's soul.
        if (m_bLock || m_soul.nSoulSeq == SoulControl.GetInstance().SelectedSoul.nSoulSeq)
        {
            return;
        }
        // SoulMgr can refuse the selected soul for the active slots; a one-button message then
        // appears and nothing is equipped.
        if (!GAME.GetInstance().SoulMgr.CheckEquipSoul(SLOT_STATE.ACTIVE, SoulControl.GetInstance().SelectedSoul.nSoulSeq))
        {
            PopupControl popupControl = PopupControl.OneButton(SoulControl.GetInstance());
            popupControl.Message = Data.GetString_MSG("STRING_MSG_SOUL_052");
        }
        else
        {
            SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_SOULCARDTOUCH", base.gameObject.transform);
            // Four cases by whether this slot holds a soul (nSoulID above 0) and whether the
            // selected soul is equipped (nEquipSlot above 0). With a soul here, BaseSoul is that
            // soul, BeforeSlotIndex the selected soul's slot and both target indexes this soul's
            // slot; CalcWP is false only when the selected soul was already equipped.
            if (m_soul.nSoulID > 0 && SoulControl.GetInstance().SelectedSoul.nEquipSlot > 0)
            {
                GAME.GetInstance().SoulMgr.BaseSoul = m_soul;
                GAME.GetInstance().SoulMgr.BeforeSlotIndex = SoulControl.GetInstance().SelectedSoul.nEquipSlot;
                GAME.GetInstance().SoulMgr.SkillSlotIndex = m_soul.nEquipSlot;
                GAME.GetInstance().SoulMgr.SkillSlotEquipIndex = m_soul.nEquipSlot;
                GAME.GetInstance().SoulMgr.CalcWP = false;
            }
            else if (m_soul.nSoulID > 0 && SoulControl.GetInstance().SelectedSoul.nEquipSlot == 0)
            {
                GAME.GetInstance().SoulMgr.BaseSoul = m_soul;
                GAME.GetInstance().SoulMgr.BeforeSlotIndex = SoulControl.GetInstance().SelectedSoul.nEquipSlot;
                GAME.GetInstance().SoulMgr.SkillSlotIndex = m_soul.nEquipSlot;
                GAME.GetInstance().SoulMgr.SkillSlotEquipIndex = m_soul.nEquipSlot;
                GAME.GetInstance().SoulMgr.CalcWP = true;
            }
            else if (m_soul.nSoulID == 0 && SoulControl.GetInstance().SelectedSoul.nEquipSlot == 0)
            {
                GAME.GetInstance().SoulMgr.SkillSlotEquipIndex = m_nSlotIndex;
                GAME.GetInstance().SoulMgr.SkillSlotIndex = 0;
                GAME.GetInstance().SoulMgr.CalcWP = true;
            }
            else if (m_soul.nSoulID == 0 && SoulControl.GetInstance().SelectedSoul.nEquipSlot > 0)
            {
                GAME.GetInstance().SoulMgr.SkillSlotEquipIndex = m_nSlotIndex;
                GAME.GetInstance().SoulMgr.SkillSlotIndex = m_nSlotIndex;
                GAME.GetInstance().SoulMgr.CalcWP = true;
            }
            // SetSkillSoulEquip reads the fields set above, so they are written first; afterwards
            // the base soul and selection are reset to blank souls.
            GAME.GetInstance().SoulMgr.SetSkillSoulEquip();
            GAME.GetInstance().SoulMgr.BaseSoul = new Soul();
            SoulControl.GetInstance().SelectedSoul = new Soul();
        }
    }

    public void OnClickSubSkillSlot_Equip()
    {
        if (m_bLock || m_soul.nSoulSeq == SoulControl.GetInstance().SelectedSoul.nSoulSeq)
        {
            return;
        }
        int selectedCharIndex = GAME.GetInstance().SoulMgr.SelectedCharIndex;
        Soul selectedSoul = SoulControl.GetInstance().SelectedSoul;
        // Column 2 of the passive row is compared between souls; the loop below allows or refuses
        // the equip based on it.
        List<string> atrStringArray = Data.GetInstance().SOUL_PASSIVE_Dic[selectedSoul.nSoulID];
        int selectedType = int.Parse(atrStringArray[2]);
        // Every same-type iteration ends in a break or a return, so only the first equipped sub
        // soul with the selected soul's column-2 value, in dictionary order, decides. A break
        // allows the equip; falling through shows message 047 and stops.
        foreach (int key in GAME.GetInstance().accountInfo.stCharInfo[selectedCharIndex].EquipSubSoulDic.Keys)
        {
            // A selected soul that is already equipped is always allowed; this ends the loop on
            // its first pass.
            if (GAME.GetInstance().accountInfo.stCharInfo[selectedCharIndex].EquipSubSoulDic.ContainsKey(selectedSoul.nSoulSeq))
            {
                break;
            }
            Soul soul = GAME.GetInstance().accountInfo.stCharInfo[selectedCharIndex].EquipSubSoulDic[key];
            List<string> atrStringArray2 = Data.GetInstance().SOUL_PASSIVE_Dic[soul.nSoulID];
            int equippedType = SafeConvert.ToInt32(atrStringArray2[2]);
            if (selectedType != equippedType)
            {
                continue;
            }
            // The same-type soul is the one in this slot, so the new soul replaces it.
            if (soul.nSoulSeq == m_soul.nSoulSeq)
            {
                break;
            }
            if (m_soul.nSoulSeq > 0)
            {
                // With this slot filled, the equip is allowed when the same-type soul sits at this
                // slot index and column 3 differs between the selected soul and this slot's soul.
                if (soul.nEquipSlot == m_nSlotIndex && SafeConvert.ToInt32(atrStringArray[3]) != SafeConvert.ToInt32(Data.GetInstance().SOUL_PASSIVE_Dic[m_soul.nSoulID][3]))
                {
                    break;
                }
            }
            else if (m_soul.nSoulSeq == 0 && GAME.GetInstance().accountInfo.stCharInfo[selectedCharIndex].EquipSubSoulDic.ContainsKey(selectedSoul.nSoulSeq))
            {
                break;
            }
            PopupControl popupControl = PopupControl.OneButton(SoulControl.GetInstance());
            popupControl.Message = Data.GetString_MSG("STRING_MSG_SOUL_047");
            return;
        }
        SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_SOULCARDTOUCH", base.gameObject.transform);
        // A filled slot gives its soul as BaseSoul and indexes from both souls; an empty slot
        // gives a blank base soul and this slot's index.
        if (m_soul.nSoulID > 0)
        {
            GAME.GetInstance().SoulMgr.BaseSoul = m_soul;
            GAME.GetInstance().SoulMgr.BeforeSlotIndex = SoulControl.GetInstance().SelectedSoul.nEquipSlot;
            GAME.GetInstance().SoulMgr.SkillSlotIndex = m_soul.nEquipSlot;
        }
        else if (m_soul.nSoulID == 0)
        {
            GAME.GetInstance().SoulMgr.BaseSoul = new Soul();
            GAME.GetInstance().SoulMgr.SkillSlotIndex = m_nSlotIndex;
        }
        // Equips for the character chosen in SoulMgr, then resets the base soul and selection.
        GAME.GetInstance().SoulMgr.SetSubSoulEquip(selectedCharIndex);
        GAME.GetInstance().SoulMgr.BaseSoul = new Soul();
        SoulControl.GetInstance().SelectedSoul = new Soul();
    }

    public void OnClickUnlockSlot()
    {
        int expandCost = 0;
        // The cost key follows the open count plus one, e.g. two open active slots read
        // DEF_ACTIVE_SOUL_EQUIPSLOT3_EXPAND_COST. Counts outside 0 to 3, or another slot type,
        // leave the cost at 0.
        if (m_eSlotType == SLOT_STATE.ACTIVE)
        {
            if (m_nOpenSlotCnt >= 0 && m_nOpenSlotCnt < 4)
            {
                expandCost = Data.GetConstInt($"DEF_ACTIVE_SOUL_EQUIPSLOT{m_nOpenSlotCnt + 1}_EXPAND_COST");
            }
        }
        else if (m_eSlotType == SLOT_STATE.PASSIVE && m_nOpenSlotCnt >= 0 && m_nOpenSlotCnt < 4)
        {
            expandCost = Data.GetConstInt($"DEF_PASSIVE_SOUL_EQUIPSLOT{m_nOpenSlotCnt + 1}_EXPAND_COST");
        }
        m_nSlotExpandCost = expandCost;
        PopupControl popupControl = PopupControl.TwoButton(AnimateUI.GetInstance());
        popupControl.Message = Data.GetString_MSG("STRING_MSG_POPUPGUIDE_SLOT", expandCost);
        // The confirm button calls OnClickUnlockConfirm; the popup is kept so OnClickPopupClose
        // can destroy it.
        popupControl.SetConfirmBtn(OnClickUnlockConfirm, null);
        m_popupObject = popupControl.gameObject;
    }

    [UsedImplicitly]
    private void OnClickUnlockConfirm()
    {
        // Too little cash opens a message leading to the SHOP_RUBY screen; otherwise the purchase
        // request goes out with 1 for an active slot or 2 for a passive one, plus this slot's
        // index.
        if (GAME.GetInstance().accountInfo.nCash < m_nSlotExpandCost)
        {
            HttpErrorManager.GetInstance().OpenWebMessage(SoulControl.GetInstance().transform, Data.GetString_MSG("STRING_MSG_LOBBY_003"), UI_ID.SHOP_RUBY);
        }
        else if (m_eSlotType == SLOT_STATE.ACTIVE)
        {
            UINetManager.GetInstance().RequestSkillSoulSlotBuy(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, 1, m_nSlotIndex);
        }
        else if (m_eSlotType == SLOT_STATE.PASSIVE)
        {
            UINetManager.GetInstance().RequestSubSoulSlotBuy(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, 2, m_nSlotIndex);
        }
    }

    [UsedImplicitly]
    public void OnClickPopupClose()
    {
        // Removes the popup opened by OnClickUnlockSlot within the same frame.
        UnityEngine.Object.DestroyImmediate(m_popupObject);
    }
}
