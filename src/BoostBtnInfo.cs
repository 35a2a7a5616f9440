/*
 * Each toggle is bound to one BOOSTER_Dic row and to one of three boost slots, which are attack,
 * defence and exp. InitBoostBtn must run first, because it stores the row ID and slot that later
 * clicks read. It shows the title, and shows either the owned item count or a gold or ruby price.
 * A click flips Checker, which is the on/off state. It tells MissionChecker.SetFunctionBtnUse
 * about the change. For cash-priced boosts with no owned item, it also moves the shared BoostFee
 * total up or down.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CALRERO;
using CALRERO.Attributes;
using UnityEngine;

/// <summary>
/// One boost toggle on the mission screen; while unowned cash-priced boosts are on, their summed
/// price is kept in missionChecker.BoostFee.
/// </summary>
public class BoostBtnInfo : MonoBehaviour
{
    //@ NGUI
    public UILabel    Title;
    public UILabel    Price;
    public UISprite   PriceMark;
    public UISprite   Checker;

    //@ DATA
    private int m_nUsed;
    private int m_nBoostID;
    /// <summary>
    /// The slot index is 0, 1 or 2. Row columns come in groups of three per slot: 2+3i is the name
    /// format, 3+3i the function key and 4+3i the effect value. Then 11+3i is the item ID, 12+3i
    /// the price type and 13+3i the price.
    /// </summary>
    private int m_nIndex;

    //@ Setter
    public int UsedBoost {
        get { return m_nUsed; }
        set { m_nUsed = value; }
    }

    public void InitBoostBtn( int _nBoostID, int _nIndex)
    {
        List<string> boostList = new List<string>();

        // An unknown booster ID returns early and leaves the labels and stored IDs as they were.
        if (Data.GetInstance().BOOSTER_Dic.ContainsKey(_nBoostID))
        {
            boostList = Data.GetInstance().BOOSTER_Dic[_nBoostID];
            m_nBoostID = _nBoostID;
            m_nIndex = _nIndex;
        }
        else
        {
            return;
        }

        m_nUsed = 0;
        Checker.enabled = false;
        // Every Init resets the shared fee total to 0 and unchecks this button, so both start from
        // the unchecked state.
        GAME.GetInstance().missionChecker.BoostFee = 0;

        StringBuilder buffer = new StringBuilder();
        // For slot 1, the format key comes from column 5 and the number from column 7.
        buffer.AppendFormat(Data.GetString_NAMING(boostList[2 + m_nIndex * 3]), int.Parse(boostList[4 + m_nIndex * 3]));
        Title.text = buffer.ToString();

        int nItemID = int.Parse(boostList[11 + m_nIndex * 3]);

        var item = GAME.GetInstance().ItemMgr.GetItemToID(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, nItemID);
        // If the player already owns the ETC item, the label shows how many are held instead of a
        // price.
        if (item != null)
        {
            PriceMark.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(nItemID, 0, 1, true) + "_mini";
            Price.text = string.Format(Data.GetString_UI("STRING_UI_MISSION_INFOWINDOW_LABEL_013"), item.nItemCnt); 
        }
        else if (item == null)
        {
            PriceMark.enabled = true;
            int nIndex = 12 + m_nIndex * 3;
            // If the price type is neither of these values, the mark keeps its previous sprite.
            if (boostList[nIndex].Equals("PriceType_PayGold"))                  // 가격 타입 (골드인지 루비인지)
            {
                PriceMark.spriteName = "icon_coin_gold_mini";
            }
            else if (boostList[nIndex].Equals("PriceType_PayCash"))
            {
                PriceMark.spriteName = "icon_ruby_mini";
            }

            nIndex = 13 + m_nIndex * 3;
            Price.text = boostList[nIndex];
        }
    }

    ///////////////////////////////////////////////////// @NGUI CALLBACK /////////////////////////////////////////////////
    [UsedImplicitly]
    public void OnClickAttackBuff()
    {
        List<string> boostList = null;

        if (Data.GetInstance().BOOSTER_Dic.ContainsKey(m_nBoostID))
        {
            boostList = Data.GetInstance().BOOSTER_Dic[m_nBoostID];
        }
        else 
        {
            return; 
        }

        // Column 11 is the attack slot's item ID. The handlers use fixed columns, so this handler
        // matches slot 0, defence matches slot 1 and exp matches slot 2.
        int nItemID = int.Parse(boostList[11]);
        var item = GAME.GetInstance().ItemMgr.GetItemToID(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, nItemID);

        if (Checker.enabled)		// 활성화 상태를 Check하는 맷락이 보이지 않아서 이런 형태로 활성화 체크.
        {
            Checker.enabled = false;
            // Turning a boost off passes 0 as the value. The third argument, 0, is the attack
            // slot.
            GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(boostList[3], 0, 0, false);
            m_nUsed = 0;
            // The refund uses the same condition as the charge below, so BoostFee stays the sum of
            // the checked cash boosts that are not owned.
            if (item == null && boostList[12].Equals("PriceType_PayCash"))
            {
                GAME.GetInstance().missionChecker.BoostFee -= int.Parse(boostList[13]);
            }
        }
        else
        {
            if (item == null && boostList[12].Equals("PriceType_PayCash"))
            {
                // With nCash 100 and BoostFee 80, a price of 30 gives 110, which fails, and
                // nothing toggles. A price of 20 gives 100, which passes, and BoostFee becomes
                // 100.
                if (GAME.GetInstance().accountInfo.nCash < int.Parse(boostList[13]) + GAME.GetInstance().missionChecker.BoostFee)
                {
                    ShowLackOfCash();
                    return;
                }
                GAME.GetInstance().missionChecker.BoostFee += int.Parse(boostList[13]);
            }
            Checker.enabled = true;
            // The effect value from column 4 is sent along with slot 0.
            GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(boostList[3], int.Parse(boostList[4]), 0, false);
            m_nUsed = 1;
        }
    }

    [UsedImplicitly]
    public void OnClickDefenceBuff ()
    {
        List<string> boostList = null;

        if (Data.GetInstance().BOOSTER_Dic.ContainsKey(m_nBoostID))
        {
            boostList = Data.GetInstance().BOOSTER_Dic[m_nBoostID];
        }
        else 
        {
            return;
        }

        // The defence slot uses column 14 for the item, 15 for the price type, 16 for the price, 6
        // for the key and 7 for the value.
        int nItemID = int.Parse(boostList[14]);
        var item = GAME.GetInstance().ItemMgr.GetItemToID(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, nItemID);

        if (Checker.enabled)		// 활성화 상태를 Check하는 맷락이 보이지 않아서 이런 형태로 활성화 체크.
        {
            m_nUsed = 0;
            Checker.enabled = false;
            GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(boostList[6], 0, 1, false);
            if (item == null && boostList[15].Equals("PriceType_PayCash"))
            {
                GAME.GetInstance().missionChecker.BoostFee -= int.Parse(boostList[16]);
            }
        }
        else
        {
            if (item == null && boostList[15].Equals("PriceType_PayCash"))
            {
                // This is the same affordability check as for attack, using the defence price in
                // column 16.
                if (GAME.GetInstance().accountInfo.nCash < int.Parse(boostList[16]) + GAME.GetInstance().missionChecker.BoostFee)
                {
                    ShowLackOfCash();
                    return;
                }
                GAME.GetInstance().missionChecker.BoostFee += int.Parse(boostList[16]);
            }
            m_nUsed = 1;
            Checker.enabled = true;
            GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(boostList[6], int.Parse(boostList[7]), 1, false);
        }
    }

    [UsedImplicitly]
    public void OnClickExpBuff()
    {
        List<string> boostList = null;

        if (Data.GetInstance().BOOSTER_Dic.ContainsKey(m_nBoostID))
        {
            boostList = Data.GetInstance().BOOSTER_Dic[m_nBoostID];
        }
        else 
        {
            return;
        }

        // The exp slot uses column 17 for the item, 18 for the price type, 19 for the price, 9 for
        // the key and 10 for the value.
        int nItemID = int.Parse(boostList[17]);
        var item = GAME.GetInstance().ItemMgr.GetItemToID(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, nItemID);

        if (Checker.enabled)		// 활성화 상태를 Check하는 맷락이 보이지 않아서 이런 형태로 활성화 체크.
        {
            m_nUsed = 0;
            Checker.enabled = false;
            GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(boostList[9], 0, 2, false);
            if (item == null && boostList[18].Equals("PriceType_PayCash"))
            {
                GAME.GetInstance().missionChecker.BoostFee -= int.Parse(boostList[19]);
            }
        }
        else
        {
            if (item == null && boostList[18].Equals("PriceType_PayCash"))
            {
                // This is the same affordability check, using the exp price in column 19.
                if (GAME.GetInstance().accountInfo.nCash < int.Parse(boostList[19]) + GAME.GetInstance().missionChecker.BoostFee)
                {
                    ShowLackOfCash();
                    return;
                }
                GAME.GetInstance().missionChecker.BoostFee += int.Parse(boostList[19]);
            }
            m_nUsed = 1;
            Checker.enabled = true;
            GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(boostList[9], int.Parse(boostList[10]), 2, false);
        }
    }

    /// <summary>
    /// The message is opened under the mission root if it exists, otherwise under AnimateUI. If
    /// neither exists, nothing is shown.
    /// </summary>
    void ShowLackOfCash()
    {
        if (MissionRootMgr.GetInstance() != null)
            HttpErrorManager.GetInstance().OpenWebMessage(MissionRootMgr.GetInstance().transform, Data.GetString_MSG("STRING_MSG_LOBBY_003"), UI_ID.SHOP_RUBY);
        else if (AnimateUI.GetInstance() != null)
            HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().gameObject.transform, Data.GetString_MSG("STRING_MSG_LOBBY_003"), UI_ID.SHOP_RUBY);
    }
}
