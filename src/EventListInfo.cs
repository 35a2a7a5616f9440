/*
 * Fills one reward row of the event list from an EventInfo and handles the claim button on that
 * row. InitInfo chooses the button text from the event type and the clear and reward flags, shows
 * an optional ruby cost and the progress counters, and fills up to m_kItemObject.Length reward
 * slots. OnClickEvent checks the inventory and the update-reward flags in GAME. Depending on the
 * event, it then either opens a confirmation popup or sends the claim request through UINetManager
 * with the row's user event id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using CALRERO;
using CALRERO.Attributes;
using SimpleJSON;
using UnityEngine;

internal class EventListInfo : MonoBehaviour
{
    public UILabel m_kTitleLabel;
    public UILabel m_kConditionLabel;
    public UILabel m_kBtnLabel;
    public UISprite m_kBGSprite;
    public UISprite m_kClearSprite;
    public UISprite m_kLightBtn;
    public GameObject[] m_kItemObject;
    public GameObject m_kRubyObject;

    /// <summary>
    /// Set only by InitInfo; GetEventID and both click handlers read it, so InitInfo must run
    /// before the row can be clicked.
    /// </summary>
    public CALRERO.EventInfo m_kEventInfo;

    public void InitInfo(CALRERO.EventInfo kEventInfo, int iEventType)
    {
        m_kEventInfo = kEventInfo;

        m_kTitleLabel.text = kEventInfo.m_szEventName;

        var szButtonName = string.Empty;

        // Type 0 uses the gift-list button keys, and event 1010001 gets its own key. Every other
        // type uses the event-list key and a different cell background.
        if (iEventType == 0)
        {
            if (kEventInfo.m_iEventID == 1010001)
            {
                szButtonName = Data.GetString_UI("STRING_UI_EVENT_GIFTLIST_BUTTON_001");
            } 
            else
            {
                szButtonName = Data.GetString_UI("STRING_UI_EVENT_GIFTLIST_BUTTON_002");
            }
            
            m_kBGSprite.spriteName = "event_cell02";
        }
        else
        {
            szButtonName = Data.GetString_UI("STRING_UI_EVENT_EVENTLIST_BUTTON_001");
            m_kBGSprite.spriteName = "event_cell03";
        }

        // Type 4 also took the else branch above. Here its label is set again, and it can be
        // replaced by STRING_UI_GENXIN while is_UpdateRewardOldVersion is set.
        if (iEventType == 4)
        {
            szButtonName = Data.GetString_UI("STRING_UI_EVENT_EVENTLIST_BUTTON_001");

            if (GAME.GetInstance().is_UpdateRewardOldVersion)
            {
                szButtonName = Data.GetString_UI("STRING_UI_GENXIN");
            }
        }

        // An already claimed event overrides every label chosen above. VIP level-up events use
        // MSG_107 and the rest use MSG_106, shown in red with the clear mark turned on.
        if (kEventInfo.m_bClear && kEventInfo.m_bRewardFlag)
        {
            var szCode = "STRING_UI_VIP_INFOWINDOW_MSG_106";

            if (kEventInfo.m_szEventType.Equals("LevelUp_VIP"))
            {
                szCode = "STRING_UI_VIP_INFOWINDOW_MSG_107";
            }

            szButtonName = Data.GetString_UI(szCode);
            m_kBtnLabel.color = new Color(0.9f, 0, 0);
            m_kClearSprite.gameObject.SetActive(true);
        }

        m_kBtnLabel.text = szButtonName;

        // The ruby counter appears only for a positive cost.
        if (kEventInfo.m_nNeedRubyCnt > 0)
        {
            m_kRubyObject.SetActive(true);
            m_kRubyObject.GetComponentInChildren<UILabel>().text = kEventInfo.m_nNeedRubyCnt.ToString();
        }
        else
        {
            m_kRubyObject.SetActive(false);
            // Without a ruby cost, the button's parent moves up 35 units from wherever it is now,
            // so this offset adds up if InitInfo runs more than once on the same row.
            m_kBtnLabel.transform.parent.localPosition += new Vector3(0, 35);
        }

        var szCondition = string.Empty;
        var szDitto = string.Empty;

        // Each counter pair is shown only when its maximum is nonzero. For example, max {10,5}
        // with current {3,2} gives "3/10, 2/5". Type 3 drops the second pair and gives "3/10". If
        // max[0] is 0, szDitto stays empty and the text is just "2/5".
        if (m_kEventInfo.m_iMaxValue[0] != 0)
        {
            szCondition = string.Format("{0}/{1}", kEventInfo.m_iCurrentValue[0], kEventInfo.m_iMaxValue[0]);
            szDitto = ", ";
        }

        if (m_kEventInfo.m_iMaxValue[1] != 0 &&
            iEventType != 3)
        {
            szCondition += string.Format("{0}{1}/{2}", szDitto,
                kEventInfo.m_iCurrentValue[1], kEventInfo.m_iMaxValue[1]);
        }

        m_kConditionLabel.text = szCondition;

        var sb = new StringBuilder();

        // The loop length comes from the slot array, so the reward id, grade and count arrays must
        // hold at least m_kItemObject.Length entries. Slots with item id 0 are hidden.
        for (var i = 0; i < m_kItemObject.Length; i++)
        {
            if (kEventInfo.m_iRewardItemID[i] == 0)
            {
                m_kItemObject[i].SetActive(false);
                continue;
            }

            m_kItemObject[i].SetActive(true);

            var kItemBG = m_kItemObject[i].GetChildComponent<UISprite>("ItemBG");
            var kItemIcon = m_kItemObject[i].GetChildComponent<UISprite>("ItemIcon");
            var kItemGrade = m_kItemObject[i].GetChildComponent<UISprite>("Grade");
            var kItemSoul = m_kItemObject[i].GetChildComponent<UISprite>("SoulEquipMark");
            var kItemName = m_kItemObject[i].GetChildComponent<UILabel>("Name");
            var kItemCount = m_kItemObject[i].GetChildComponent<UILabel>("Count");

            int nItemID = kEventInfo.m_iRewardItemID[i];
            // Grade is raised to at least 1, so grade 0 gives the background sprite
            // "itemslot02_01" and the rank sprite "rank_ES_c01".
            int nEnchantGrade = Mathf.Max(1, kEventInfo.m_iRewardItemGrade[i]);
            int nItemCount = kEventInfo.m_nRewardItemEA[i];

            sb.Remove(0, sb.Length);
            // The builder is reused across slots and cleared first. GetItemIcon with false
            // supplies the atlas path after "Atlas/", and with true it supplies the sprite name
            // inside that atlas.
            sb.Append("Atlas/").Append(GAME.GetInstance().ItemMgr.GetItemIcon(nItemID, 0, nEnchantGrade, false));
            kItemIcon.atlas = ResManager.Instance.LoadAtlas(sb.ToString());
            kItemIcon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(nItemID, 0, nEnchantGrade, true);

            if (kItemBG)
            {
                kItemBG.spriteName = string.Format("itemslot02_{0:D2}", nEnchantGrade);
            }

            kItemSoul.enabled = false;
            GAME.GetInstance().SoulMgr.SetSoulEquipMark(nItemID, kItemIcon, kItemSoul, false);

            if (kItemGrade)
            {
                E_ITEM_EQUIP_TYPE nEquipType = GAME.GetInstance().ItemMgr.GetItemEquipType(nItemID);

                // The rank sprite is shown only for items with an equip type whose ITEM_BASE entry
                // at column 2 is "ItemClass_Equip". Otherwise the grade sprite is hidden.
                if (nEquipType != E_ITEM_EQUIP_TYPE.NONE && Data.GetInstance().ITEM_BASE_Dic[nItemID][2].Equals("ItemClass_Equip"))
                {
                    kItemGrade.spriteName = string.Format("rank_ES_c{0:D2}", nEnchantGrade);
                    kItemGrade.MakePixelPerfect();
                }
                else
                {
                    kItemGrade.enabled = false;
                }
            }

            kItemName.text = ItemSharedControl.MakeItemCaption(nItemID, nItemCount);

            // The count badge appears only for counted items with more than one unit, for example
            // "x5". A single unit hides it.
            if (nItemCount > 1 && ItemSharedControl.IsCounting(nItemID))
            {
                kItemCount.text = string.Format("x{0:D}", nItemCount);
                kItemCount.gameObject.SetActive(true);
            }
            else
            {
                kItemCount.gameObject.SetActive(false);
            }

            if (m_kItemObject[i].GetComponentInChildren<ItemTooltipTouch>() != null)
            {
                m_kItemObject[i].GetComponentInChildren<ItemTooltipTouch>().InitTooltipTouch(nItemID, nEnchantGrade);
            }
        }


        // The button has three states. Cleared but unclaimed is enabled with the light on. Cleared
        // and claimed uses SetDisable. Not yet cleared is simply disabled.
        if (m_kEventInfo.m_bClear && !m_kEventInfo.m_bRewardFlag)
        {
            m_kBtnLabel.transform.parent.GetComponent<UIButton>().isEnabled = true;
            m_kLightBtn.enabled = true;
        }
        else if (m_kEventInfo.m_bClear && m_kEventInfo.m_bRewardFlag)
        {
            m_kBtnLabel.transform.parent.GetComponent<UIButton>().SetDisable(true);
        }
        else
        {
            m_kBtnLabel.transform.parent.GetComponent<UIButton>().isEnabled = false;
        }
    }

    /// <summary>
    /// Returns the per-user id, not m_iEventID. EventListWindow.DeleteEvent matches rows by this
    /// value.
    /// </summary>
    public int GetEventID()
    {
        return m_kEventInfo.m_iUserEventID;
    }

    public void OnClickEvent()
    {
        // A full inventory stops the click before any flag changes or request is sent.
        if (GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI())
        {
            return;
        }

        // In update-reward mode, an old version opens the shop URL and stops here. Otherwise the
        // reward is marked as received and the normal claim path continues.
        if (GAME.GetInstance().is_UpdateReward)
        {
            if (GAME.GetInstance().is_UpdateRewardOldVersion)
            {
                Application.OpenURL(AnimateUI.m_shopUrl);
                return;
            }

            GAME.GetInstance().is_GotUpdateReward = true;
        }

        // A VIP level-up event with a ruby cost asks for confirmation first, and the request is
        // sent only from OnClickRequest_Confirm. Other cleared, unclaimed events are requested at
        // once.
        if (m_kEventInfo.m_szEventType == "LevelUp_VIP" &&
            m_kEventInfo.m_nNeedRubyCnt > 0)
        {
            var kPopup = PopupControl.TwoButton(AnimateUI.GetInstance().transform);
            kPopup.Message = Data.GetString_MSG("STRING_MSG_GIFTLIST_INVESTMENT", m_kEventInfo.m_nNeedRubyCnt);
            kPopup.SetConfirmBtn(OnClickRequest_Confirm, Data.GetString_UI("STRING_UI_SHOP_BUTTON_001"));
        }
        else if (m_kEventInfo.m_bClear && !m_kEventInfo.m_bRewardFlag)
        {
            UINetManager.GetInstance().OnRequestEventResult(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_kEventInfo.m_iUserEventID);
        }

        // This runs after either branch, whether or not a request was sent.
        if (GAME.GetInstance().is_UpdateReward)
        {
            AnimateUI.GetInstance().DisabledUpdateBtn();
        }
    }

    /// <summary>
    /// Called by the confirmation popup. The clear and reward flags are checked again, so an event
    /// that is not claimable sends nothing.
    /// </summary>
    public void OnClickRequest_Confirm()
    {
        if (m_kEventInfo.m_bClear && !m_kEventInfo.m_bRewardFlag)
        {
            UINetManager.GetInstance().OnRequestEventResult(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_kEventInfo.m_iUserEventID);
        }
    }

    [Serializable]
    public class aaa
    {
        public int iTest;
    }
}
