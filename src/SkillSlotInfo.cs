/*
 * Drives one in-game skill button: it shows the equipped soul's icon, a lock or an empty state,
 * and runs a frame-based cooldown display. StartCooltime arms the timer, Update advances the
 * shared progress field t each frame, and CoolTIme turns t into the remaining-seconds label. When
 * a filled slot's cooldown completes, a 0.1-second effect phase follows in ChangeNBTN before the
 * MP state is applied. ButtonEnableChange greys or restores the icon from MP, but during a
 * cooldown it only records the wanted state for ChangeNBTN. OnDisable and OnEnable account for
 * time spent hidden, since Unity does not call Update on a disabled component.
 */
using System;
using System.Collections.Generic;
using CALRERO;
using UnityEngine;

public class SkillSlotInfo : MonoBehaviour
{
    public UISprite SoulIcon;

    public GameObject EmptyIcon;

    public GameObject LockObj;

    public GameObject SlotSelected;

    public GameObject SlotCooltime;

    public GameObject BackGround;

    public GameObject BackGround2;

    public GameObject ActiveEffect;

    public ParticleSystem AEffect;

    private DateTime fPauseStartTime;

    public UILabel cooltime;

    public UILabel LockLevel;

    public int SlotIndex;

    private bool bIsPotion;

    public bool bMpRecovery;

    public int nNeedMP;

    public int skillgroup;

    /// <summary>
    /// Grey tint, about 0.29 per channel, put on the icon while the slot is cooling down or
    /// unusable for lack of MP.
    /// </summary>
    private Color xcolor = new Color(0.29411766f, 0.29411766f, 0.29411766f);

    public bool ForceDeActive;

    public bool bEnableByMP = true;

    public bool bButtonUsable = true;

    private bool bCT1;

    private Soul m_soul;

    /// <summary>
    /// Added to the divisor when t advances, so a zero duration, as after a reset, never divides by
    /// zero.
    /// </summary>
    private float CoolTimeSafeValue = 0.001f;

    public bool bCooltime;

    private float fCooltimeStart;

    /// <summary>
    /// Progress from 0 to 1 through the current timer, shared by the cooldown phase and the effect
    /// phase after it; each phase resets it to 0 when it completes.
    /// </summary>
    private float t;

    private float fCountTime;

    /// <summary>
    /// Set when a filled slot's cooldown finishes; keeps Update running ChangeNBTN until the
    /// 0.1-second effect phase ends.
    /// </summary>
    private bool changeNBTN;

    private int m_nClassType;

    private bool m_bEmpty = true;

    private Soul m_receiveSoul;

    private int m_nSlotIndex;

    public Soul Soul
    {
        get
        {
            return m_soul;
        }
        set
        {
            m_soul = value;
        }
    }

    public Soul ReceiveSoul
    {
        get
        {
            return m_receiveSoul;
        }
        set
        {
            m_receiveSoul = value;
        }
    }

    public int SkillBtnIndex
    {
        get
        {
            return m_nSlotIndex;
        }
        set
        {
            m_nSlotIndex = value;
        }
    }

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

    private void Start()
    {
        // Read once; when set, StartCooltime uses one second instead of the requested cooldown.
        bCT1 = GAME.GetInstance().FindCM("CT1");
        // Slot 6 gets this fixed sprite and atlas when the component starts.
        if (SlotIndex == 6)
        {
            SoulIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/ATLAS_SOUL_BTN_01");
            SoulIcon.spriteName = "ICN_SOUL_BTN_A_ROLL";
        }
    }

    private void OnDisable()
    {
        // Remembers when the slot was hidden so OnEnable can account for the time that passed
        // while Update was not running.
        fPauseStartTime = DateTime.Now;
    }

    private void OnEnable()
    {
        if (bCooltime)
        {
            TimeSpan timeSpan = DateTime.Now - fPauseStartTime;
            float num = (float)timeSpan.TotalMilliseconds / 1000f;
            // Seconds left before hiding; e.g. fCountTime 10 and t 0.3 leave 7, so 4 hidden
            // seconds resume the label near 3.0, while 8 hidden seconds clear the cooldown
            // instead.
            float num2 = fCountTime - fCountTime * Mathf.Clamp01(t);
            if (num2 - num >= 0f)
            {
                // The hidden seconds advance t against the full duration, so the fill and the
                // shown number both continue from the remaining time.
                t += num / (fCountTime + CoolTimeSafeValue);
                CoolTIme();
            }
            else
            {
                // Ran out while hidden; with the default flag a filled slot plays its ready
                // effect.
                ClearCooltime();
            }
        }
    }

    public void SetForceActive(bool bActive)
    {
        // The flag is cleared before the call when activating and set after it when deactivating,
        // because ButtonEnableChange returns at once while ForceDeActive is true.
        if (bActive)
        {
            ForceDeActive = false;
            ButtonEnableChange(true);
        }
        else
        {
            ButtonEnableChange(false);
            ForceDeActive = true;
        }
    }

    public void InitBaseInfo()
    {
        string empty = string.Empty;
        // One constant key per slot, e.g. SlotIndex 3 gives
        // DEF_ACTIVE_SOUL_EQUIPSLOT3_EXPAND_LEVEL.
        empty = "DEF_ACTIVE_SOUL_EQUIPSLOT" + SlotIndex + "_EXPAND_LEVEL";
        // Locks only when all three hold: the character is below the slot's required level, the
        // mode is not tutorial, and fewer slots are open than SlotIndex; the label then shows the
        // UI string followed by that level.
        if (GAME.GetInstance().getSelectedCharacterInfo().nLevel < Data.GetConstInt(empty) && GAME.GetInstance().playMode != PLAY_MODE.TUTORIAL && GAME.GetInstance().getSelectedCharacterInfo().nActiveSlotCount < SlotIndex)
        {
            LockLevel.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + Data.GetConstInt(empty);
            LockObj.SetActive(value: true);
        }
        else if (EmptyIcon != null)
        {
            EmptyIcon.SetActive(value: true);
        }
    }

    public void InitSkillSlot(Soul soul, int nSlotIndex, bool bIngame = false)
    {
        if (LockObj != null)
        {
            LockObj.SetActive(value: false);
        }
        m_soul = soul;
        m_nSlotIndex = nSlotIndex;
        // The class type picks the class-specific skill sprite: tutorial reads it from the player,
        // scene test from the selected class, other modes from the selected character.
        if (GAME.GetInstance().playMode == PLAY_MODE.TUTORIAL)
        {
            m_nClassType = GAME.GetInstance().Player.CODE;
        }
        else if (GAME.GetInstance().playMode == PLAY_MODE.SCENE_TEST)
        {
            m_nClassType = GAME.GetInstance().SelectClass;
        }
        else
        {
            m_nClassType = GAME.GetInstance().getSelectedCharacterInfo().nClassType;
        }
        // An equip slot of 0 means empty. Tutorial and scene test also fill the slot when
        // nEquipSlot is negative; in other modes a negative value leaves the icon and empty flag
        // untouched.
        if (m_soul.nEquipSlot == 0)
        {
            m_bEmpty = true;
            SoulIcon.spriteName = "skill_slot_none";
        }
        else if (m_soul.nEquipSlot > 0 || GAME.GetInstance().playMode == PLAY_MODE.TUTORIAL || GAME.GetInstance().playMode == PLAY_MODE.SCENE_TEST)
        {
            if (EmptyIcon != null)
            {
                EmptyIcon.SetActive(value: false);
            }
            m_bEmpty = false;
            // Column 30 of the soul's table row names the atlas holding its skill button sprite.
            List<string> atrStringArray = Data.GetInstance().SOUL_Dic[m_soul.nSoulID];
            SoulIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + atrStringArray[30]);
            SoulIcon.spriteName = GAME.GetInstance().SoulMgr.GetSKillABtnByClass(m_soul.nSoulID, m_nClassType).ToUpper();
        }
        // The click handler is attached only outside the game.
        if (!bIngame)
        {
            EventDelegate.Add(base.gameObject.GetComponent<UIButton>().onClick, OnClickSkillSlot);
        }
    }

    public void InitPotionButtonSlot()
    {
    }

    public void InitSkillSlotUsable()
    {
        m_bEmpty = false;
    }

    public void OnClickSkillSlot()
    {
    }

    public void OnClickSelected()
    {
    }

    public void ChangeDelegate(bool bTog)
    {
        // Swaps the click handler: true switches to OnClickSelected, false back to
        // OnClickSkillSlot.
        if (bTog)
        {
            EventDelegate.Remove(base.gameObject.GetComponent<UIButton>().onClick, OnClickSkillSlot);
            EventDelegate.Add(base.gameObject.GetComponent<UIButton>().onClick, OnClickSelected);
        }
        else if (!bTog)
        {
            EventDelegate.Remove(base.gameObject.GetComponent<UIButton>().onClick, OnClickSelected);
            EventDelegate.Add(base.gameObject.GetComponent<UIButton>().onClick, OnClickSkillSlot);
        }
    }

    public void SlotDelete(Soul receiveSoul)
    {
        // Resets to the empty look and zero MP cost, then InitBaseInfo decides between showing the
        // lock and the empty icon.
        m_soul = receiveSoul;
        m_bEmpty = true;
        SoulIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/SoulAtlas");
        SoulIcon.spriteName = "skill_slot_none";
        nNeedMP = 0;
        InitBaseInfo();
    }

    public void StartClickButton()
    {
        // A slot without backgrounds ignores press feedback; BackGround2 is the pressed look.
        if (!BackGround)
        {
            return;
        }
        BackGround.SetActive(value: false);
        BackGround2.SetActive(value: true);
    }

    public void EndClickButton()
    {
        if (!BackGround)
        {
            return;
        }
        BackGround.SetActive(value: true);
        // The icon is re-enabled only when MP allows use.
        if (bEnableByMP)
        {
            SoulIcon.enabled = true;
        }
        BackGround2.SetActive(value: false);
    }

    public void StartCooltime(float cooltime, bool bPotion = false)
    {
        // The icon may have been hidden; a cooldown always shows it.
        if (!SoulIcon.enabled)
        {
            SoulIcon.enabled = true;
        }
        // The full duration in seconds; e.g. 5 makes Update add about 0.2 to t per second.
        fCountTime = (bCT1 ? 1f : cooltime);
        // Potion cooldowns keep the normal icon colour and no overlay; only the label counts down.
        if (!bPotion)
        {
            SlotCooltime.SetActive(value: true);
            SoulIcon.color = xcolor;
        }
        bIsPotion = bPotion;
        bButtonUsable = false;
        bCooltime = true;
        fCooltimeStart = Time.time;
    }

    private void CoolTIme()
    {
        float f = 0f;
        float num = 0f;
        // Lerp clamps t, so f is exactly 1 once t reaches or passes 1, which ends the cooldown;
        // e.g. fCountTime 5 and t 0.5 show 2.5.
        f = Mathf.Lerp(0f, 1f, t);
        num = fCountTime - fCountTime * f;
        if (num < 0f)
        {
            num = 0f;
        }
        cooltime.text = $"{num:f1}";
        if (f == 1f || fCountTime <= 0f)
        {
            // An empty slot just resets and becomes usable, with no effect phase.
            if (m_bEmpty)
            {
                bCooltime = false;
                t = 0;
                cooltime.text = string.Empty;
                fCountTime = 0f;
                fCooltimeStart = 0f;
                if (!bIsPotion)
                {
                    SlotCooltime.SetActive(value: false);
                }
                bButtonUsable = true;
                return;
            }
            // The first completion activates the effect object; later ones replay its particle
            // system.
            if (!ActiveEffect.activeSelf)
            {
                ActiveEffect.SetActive(value: true);
            }
            else
            {
                AEffect.Play();
            }
            bCooltime = false;
            t = 0;
            cooltime.text = string.Empty;
            // Starts the 0.1-second effect phase: t restarts and ChangeNBTN runs until it
            // completes, while bButtonUsable stays false.
            fCountTime = 0.1f;
            fCooltimeStart = 0f;
            if (!bIsPotion)
            {
                SoulIcon.color = Color.white;
                SlotCooltime.SetActive(value: false);
            }
            changeNBTN = true;
        }
    }

    public void ClearCooltime(bool bFlag = true)
    {
        // Ends a cooldown at once. Unlike the natural finish in CoolTIme there is no effect phase,
        // and a filled slot becomes usable whatever bEnableByMP holds.
        bCooltime = false;
        if (m_bEmpty)
        {
            t = 0f;
            fCountTime = 0f;
            if (cooltime != null)
            {
                cooltime.text = string.Empty;
            }
            fCooltimeStart = 0f;
            if (!bIsPotion)
            {
                SlotCooltime.SetActive(value: false);
            }
            bButtonUsable = true;
        }
        else
        {
            // bFlag true plays the ready effect; false hides the effect object.
            if (bFlag)
            {
                if ((bool)ActiveEffect && !ActiveEffect.activeSelf)
                {
                    ActiveEffect.SetActive(value: true);
                }
                AEffect.Play();
            }
            else if ((bool)ActiveEffect)
            {
                ActiveEffect.SetActive(value: false);
            }
            t = 0f;
            fCountTime = 0f;
            cooltime.text = string.Empty;
            fCooltimeStart = 0f;
            SoulIcon.color = Color.white;
            // On a filled slot the overlay is hidden and the icon restored for potion and skill
            // cooldowns alike.
            SlotCooltime.SetActive(value: false);
            bButtonUsable = true;
        }
    }

    private void ChangeNBTN()
    {
        float t = 0f;
        t = Mathf.Lerp(0f, 1f, this.t);
        // After the effect phase, the MP state recorded by ButtonEnableChange during the cooldown
        // is applied: grey and unusable if MP is short, otherwise usable.
        if (t == 1f)
        {
            this.t = 0f;
            cooltime.text = string.Empty;
            fCountTime = 0f;
            changeNBTN = false;
            if (!bEnableByMP)
            {
                bButtonUsable = false;
                SoulIcon.color = xcolor;
            }
            else
            {
                bButtonUsable = true;
            }
        }
    }

    public void ButtonEnableChange(bool bEnable)
    {
        if (ForceDeActive)
        {
            return;
        }
        if (m_bEmpty)
        {
            return;
        }
        // A non-empty label means a cooldown is counting, so only the wanted MP state is stored;
        // colour and usability are left to the cooldown's end.
        if (!bEnable && cooltime.text != string.Empty)
        {
            bEnableByMP = false;
            return;
        }
        if (bEnable && cooltime.text != string.Empty)
        {
            bEnableByMP = true;
            return;
        }
        // Acts only on a change of state, so repeated calls with the same value do nothing.
        if (bEnable)
        {
            if (!bEnableByMP)
            {
                if (SoulIcon != null)
                {
                    SoulIcon.color = Color.white;
                }
                bEnableByMP = true;
                bButtonUsable = true;
            }
        }
        else if (bEnableByMP)
        {
            bEnableByMP = false;
            if (SoulIcon != null)
            {
                SoulIcon.color = xcolor;
            }
            bButtonUsable = false;
        }
    }

    private void Update()
    {
        if (bCooltime)
        {
            // Per-frame step of deltaTime over the duration, so t reaches 1 after about fCountTime
            // seconds.
            t += Time.deltaTime / (fCountTime + CoolTimeSafeValue);
            CoolTIme();
        }
        if (changeNBTN)
        {
            // Same step for the effect phase, whose duration CoolTIme set to 0.1 seconds.
            t += Time.deltaTime / (fCountTime + CoolTimeSafeValue);
            ChangeNBTN();
        }
    }
}
