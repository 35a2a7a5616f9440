/*
 * Sets up the four soul slot buttons for active or passive souls on the home screen, and plays the
 * unlock effect for a slot. InitSkillSoulSlots reads the owned slot count and the per-slot unlock
 * level constants, locks slots whose level requirement is above the character's level, and fills
 * unlocked slots with equipped souls matched by slot number. StartEffect plays a sound and an
 * effect and blocks touches, then two coroutines hide the lock and later refresh the soul view and
 * show a message. The slot type stored by the last init decides which refresh runs.
 */
using UnityEngine;
using System.Collections;
using CALRERO;
using CALRERO.Networking;
using System.Collections.Generic;

public class SkillSlotControl : MonoBehaviour
{
	private static SkillSlotControl _instance = null;

    public static SkillSlotControl getPurchaseInstance()
    {
        return _instance;
    }

	public GameObject[] SkillButtons;
    public GameObject TouchBlockCollider;

    private int slotExpandCost;
    /// <summary>
    /// Defaults to 1 and is replaced from account info when the type is ACTIVE or PASSIVE.
    /// </summary>
    private int SlotCount = 1;

    private SLOT_STATE m_eSlotType = SLOT_STATE.MAX;

	public void InitSkillSoulSlots(List<Soul> equiped, SLOT_STATE eType)
	{
        m_eSlotType = eType;

        // Holds the character level required for each slot; for any other type it stays empty and
        // the loop below does nothing.
        var nSlot = new List<int>();

        if(m_eSlotType == SLOT_STATE.ACTIVE)
        {
            SlotCount = GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nActiveSlotCount;
            nSlot.Add(Data.GetConstInt("DEF_ACTIVE_SOUL_EQUIPSLOT1_EXPAND_LEVEL"));
            nSlot.Add(Data.GetConstInt("DEF_ACTIVE_SOUL_EQUIPSLOT2_EXPAND_LEVEL"));
            nSlot.Add(Data.GetConstInt("DEF_ACTIVE_SOUL_EQUIPSLOT3_EXPAND_LEVEL"));
            nSlot.Add(Data.GetConstInt("DEF_ACTIVE_SOUL_EQUIPSLOT4_EXPAND_LEVEL"));
        }

        else if (eType == SLOT_STATE.PASSIVE)
        {
            SlotCount = GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nPassiveSlotCount;
            nSlot.Add(Data.GetConstInt("DEF_PASSIVE_SOUL_EQUIPSLOT1_EXPAND_LEVEL"));
            nSlot.Add(Data.GetConstInt("DEF_PASSIVE_SOUL_EQUIPSLOT2_EXPAND_LEVEL"));
            nSlot.Add(Data.GetConstInt("DEF_PASSIVE_SOUL_EQUIPSLOT3_EXPAND_LEVEL"));
            nSlot.Add(Data.GetConstInt("DEF_PASSIVE_SOUL_EQUIPSLOT4_EXPAND_LEVEL"));
        }

        for (int i = 0; i < nSlot.Count; i++)
        {
            // Slots the character already owns get a requirement of 0 and are never locked. For
            // example, with SlotCount 2, slots 1 and 2 become 0 and slots 3 and 4 keep their
            // constants.
            if (i < SlotCount)
            {
                nSlot[i] = 0;
            }

            var cs = new Soul();

            // The unlock handler is removed first so repeated inits do not stack duplicates; it is
            // added back only for locked slots.
            EventDelegate.Remove(SkillButtons[i].GetComponent<UIButton>().onClick, SkillButtons[i].GetComponent<SkillSlotInfoAtHome>().OnClickUnlockSlot);

            if (GAME.GetInstance().getSelectedCharacterInfo().nLevel < nSlot[i])
            {
                SkillButtons[i].GetComponent<SkillSlotInfoAtHome>().LimitLevel.text = Data.GetString_MSG("STRING_MSG_POPUPGUIDE_LIMIT", nSlot[i]);
                SkillButtons[i].GetComponent<SkillSlotInfoAtHome>().Lock.gameObject.SetActive(true);
                if (eType == SLOT_STATE.ACTIVE)
                {
                    // Locked slots are filled with an empty Soul, and the slot number passed is
                    // 1-based.
                    SkillButtons[i].GetComponent<SkillSlotInfoAtHome>().InitSkillSlot(cs, i + 1, 0, true, m_eSlotType, SlotCount);
                }
                else if (eType == SLOT_STATE.PASSIVE)
                {
                    SkillButtons[i].GetComponent<SkillSlotInfoAtHome>().InitSubSkillSlot(cs, i + 1, true, m_eSlotType, SlotCount);
                }
                EventDelegate.Add(SkillButtons[i].GetComponent<UIButton>().onClick, SkillButtons[i].GetComponent<SkillSlotInfoAtHome>().OnClickUnlockSlot);
            }
            else
            {
                // An unlocked slot is first reset to empty, then overwritten below if an equipped
                // soul matches it.
                SkillButtons[i].GetComponent<SkillSlotInfoAtHome>().InitSkillSlot(cs, i + 1, 0, false, m_eSlotType, SlotCount);
                SkillButtons[i].GetComponent<SkillSlotInfoAtHome>().Lock.gameObject.SetActive(false);
                for (int y = 0; y < equiped.Count; y++)
                {
                    // A soul is matched by its 1-based nEquipSlot. The index passed on is i+1, the
                    // slot number, not its position in the equipped list.
                    if (equiped[y].nEquipSlot == i + 1)
                    {
                        // The equipped soul's own card type decides whether the active or passive
                        // slot init is used.
                        if (equiped[y].eCardType == SLOT_STATE.ACTIVE)
                        {
                            SkillButtons[i].GetComponent<SkillSlotInfoAtHome>().InitSkillSlot(equiped[y], i + 1, GAME.GetInstance().SoulMgr.SelectedClass, false, m_eSlotType, SlotCount);
                        }
                        else if (equiped[y].eCardType == SLOT_STATE.PASSIVE)
                        {
                            SkillButtons[i].GetComponent<SkillSlotInfoAtHome>().InitSubSkillSlot(equiped[y], i + 1, false, m_eSlotType, SlotCount);
                        }
                    }
                }
            }
        }
	}

    public void StartEffect(int _nSlotIndex)
    {
        // _nSlotIndex is a 0-based index into SkillButtons.
        SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_BUTTON_UNROCK", gameObject.transform);
        var GO_UnLock = (GameObject)ResManager.Instance.Load("effect/EF_UI_Lock_openfx");
        GO_UnLock.transform.parent = SkillButtons[_nSlotIndex].transform;
        GO_UnLock.transform.localPosition = Vector3.zero;
        GO_UnLock.transform.localScale = Vector3.one;

        // Touches stay blocked until DelayEffectEnd turns the collider off after 2.2 seconds.
        TouchBlockCollider.SetActive(true);

        // The lock icon is hidden at 1.1 seconds, halfway through the 2.2 second sequence.
        StartCoroutine(DelayDestroyLock(1.1f, _nSlotIndex));
        StartCoroutine(DelayEffectEnd(2.2f));
    }

    IEnumerator DelayDestroyLock(float fTime, int _nSlotIndex)
    {
        yield return new WaitForSeconds(fTime);
        SkillButtons[_nSlotIndex].GetComponent<SkillSlotInfoAtHome>().Lock.gameObject.SetActive(false);
    }

    IEnumerator DelayEffectEnd(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        TouchBlockCollider.SetActive(false);

        // Refreshes the view for the slot type from the last InitSkillSoulSlots call; for any
        // other type neither refresh runs.
        if (m_eSlotType == SLOT_STATE.ACTIVE)
        {
            SoulControl.GetInstance().SoulFunc.OnClickActive();
        }

        else if (m_eSlotType == SLOT_STATE.PASSIVE)
        {
            SoulControl.GetInstance().SoulFunc.OnClickSub();
        }

        // The purchase slot selection is reset before the confirmation popup is shown.
        GAME.GetInstance().SoulMgr.SelectedBuySlotIndex = 0;

        var cs = PopupControl.OneButton(AnimateUI.GetInstance().transform);
        cs.Message = Data.GetString_MSG("STRING_MSG_SOUL_013");
    }
}
