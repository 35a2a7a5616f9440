/*
 * Fills the single-reward panel of the reward window. InitRewardInfo shows one achievement event:
 * its name formatted with the target value, a progress or claim button, and up to three reward
 * item slots. InitRankRewardInfo shows the player's current ranking and the rank reward items,
 * with a button that opens a detailed reward window. Both methods pick the background sprite by
 * battle sub-mode. Both hide every slot, turn on slot i for each reward entry i with a positive
 * ID, and then shift ItemGrid according to how many slots are shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
public class CommonRewardInfo : MonoBehaviour {

    public UILabel Title;
    public UILabel Description;
    public UISprite TitleDeco;
    public UISprite Background;
    /// <summary>
    /// Slot i shows reward entry i. An entry at index Items.Length or beyond with a positive ID
    /// throws IndexOutOfRangeException.
    /// </summary>
    public GameObject[] Items = new GameObject[3];
    public UIGrid ItemGrid;
    public UIButton RewardBtn;

    /// <summary>
    /// The event shown; SetRewardBtn_Play reads its values, and OnClickGetReward sends its
    /// m_iUserEventID.
    /// </summary>
    private CALRERO.EventInfo m_rewardInfo = new CALRERO.EventInfo();
    private List<Item> m_rankRewardItemList = new List<Item>();
    /// <summary>
    /// Rank passed to InitRankRewardInfo and forwarded to the detail window by OnClickRewardInfo.
    /// </summary>
    private int m_nPlayerRank = 0;

    public void InitRewardInfo(CALRERO.RANKING_REWARD_TYPE eType, CALRERO.EventInfo rewardInfo)
    {
        m_rewardInfo = rewardInfo;

        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            Background.spriteName = "reward_bg01";
        }
        else if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
        {
            Background.spriteName = "reward_bg02";
        }
        else if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
        {
            Background.spriteName = "reward_bg03";
        }

        // The localized name is used as a format string whose {0} receives the first target value,
        // m_iMaxValue[0].
        this.Title.text = string.Format(Data.GetString_UI(m_rewardInfo.m_szEventName), m_rewardInfo.m_iMaxValue[0]);

        //  타이블 길이에 맞추는 타이틀 데코레이션 width
        this.TitleDeco.width = this.Title.width + 100;

        // Must follow the assignment of m_rewardInfo, because the button text and state are read
        // from it.
        SetRewardBtn_Play();

        // item 초기화
        for (int i = 0; i < Items.Length; i++)
        {
            Items[i].SetActive(false);
        }
        // Counts shown slots, not positions. IDs of 5, 0 and 7 show slots 0 and 2 and give a count
        // of 2.
        int nItemCnt = 0;

        for (int i = 0; i < m_rewardInfo.m_iRewardItemID.Length; i++)
        {
            if (m_rewardInfo.m_iRewardItemID[i] > 0)
            {
                Items[i].SetActive(true);
                Items[i].GetComponentInChildren<CommonResultItemCell>().SetComponentEnable(true);
                Items[i].GetComponentInChildren<CommonResultItemCell>().InitRankingReward(m_rewardInfo.m_iRewardItemID[i], m_rewardInfo.m_iRewardItemGrade[i], m_rewardInfo.m_nRewardItemEA[i]);
                nItemCnt += 1;
            }
        }

        // The fewer items shown, the further right the grid is placed: x is 126 for one, 44 for
        // two and -44 for three. With zero items the position is left as it was.
        if(nItemCnt == 1)
        {
            ItemGrid.transform.localPosition = new Vector3(126.0f, -9.0f);
        }
        else if(nItemCnt == 2)
        {
            ItemGrid.transform.localPosition = new Vector3(44.0f, -9.0f);
        }
        else if (nItemCnt == 3)
        {
            ItemGrid.transform.localPosition = new Vector3(-44.0f, -9.0f);
        }
    }

    /// <summary>
    /// Shows "&lt;localized ranking label&gt; : &lt;rank&gt;" in Title, with "-" for rank 0, so
    /// rank 12 reads "&lt;label&gt; : 12". The item slots are filled from itemList, and the button
    /// is set to open the reward detail window.
    /// </summary>
    public void InitRankRewardInfo(CALRERO.RANKING_REWARD_TYPE eType, List<Item> itemList, int nRank)
    {
        m_rankRewardItemList = itemList;
        m_nPlayerRank = nRank;

        StringBuilder strDes = new StringBuilder();
        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            Background.spriteName = "reward_bg01";
            strDes.Append(Data.GetString_UI("STRING_UI_1VS1REAL_NOW_RANKING")).Append(" : ");
            if(m_nPlayerRank == 0)
            {
                strDes.Append("-");
            }
            else if(m_nPlayerRank > 0)
            {
                strDes.Append(m_nPlayerRank);
            }
        }
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
        {
            Background.spriteName = "reward_bg02";
            strDes.Append(Data.GetString_UI("STRING_UI_BATTLE_FREEFORALL_NOW_RANKING")).Append(" : ");

            if (m_nPlayerRank == 0)
            {
                strDes.Append("-");
            }
            else if (m_nPlayerRank > 0)
            {
                strDes.Append(m_nPlayerRank);
            }
        }
        else if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
        {
            Background.spriteName = "reward_bg03";
            strDes.Append(Data.GetString_UI("STRING_UI_GUILD_G3VS3_NOW_RANKING")).Append(" : ");

            if (m_nPlayerRank == 0)
            {
                strDes.Append("-");
            }
            else if (m_nPlayerRank > 0)
            {
                strDes.Append(m_nPlayerRank);
            }
        }
        // The ranking text goes into Title, and TitleDeco is resized to it like in InitRewardInfo.
        this.Title.text = strDes.ToString();

        //  타이블 길이에 맞추는 타이틀 데코레이션 width
        this.TitleDeco.width = this.Title.width + 100;

        SetRewardBtn_Rank();

        // item 초기화
        for (int i = 0; i < Items.Length; i++)
        {
            Items[i].SetActive(false);
        }
        int nItemCnt = 0;
        // Slots are indexed by list position, so more than Items.Length entries with positive IDs
        // would throw.
        for (int i = 0; i < m_rankRewardItemList.Count; i++)
        {
            if (m_rankRewardItemList[i].nItemID > 0)
            {
                Items[i].SetActive(true);
                Items[i].GetComponentInChildren<CommonResultItemCell>().SetComponentEnable(true);
                Items[i].GetComponentInChildren<CommonResultItemCell>().InitRankingReward(m_rankRewardItemList[i].nItemID, m_rankRewardItemList[i].nEnchantGrade, m_rankRewardItemList[i].nItemCnt);
                nItemCnt += 1;
            }
        }

        if (nItemCnt == 1)
        {
            ItemGrid.transform.localPosition = new Vector3(126.0f, -9.0f);
        }
        else if (nItemCnt == 2)
        {
            ItemGrid.transform.localPosition = new Vector3(44.0f, -9.0f);
        }
        else if (nItemCnt == 3)
        {
            ItemGrid.transform.localPosition = new Vector3(-44.0f, -9.0f);
        }
        else if(nItemCnt == 0)
        {
            ItemGrid.transform.localPosition = new Vector3(126.0f, -9.0f);
            for (int i = 0; i < Items.Length; i++)
            {
                if (i == 0)
                {
                    Items[i].SetActive(true);
                    Items[i].GetComponentInChildren<CommonResultItemCell>().SetComponentEnable(false);
                    Items[i].GetComponentInChildren<CommonResultItemCell>().SlotBg.spriteName = "itemslot02_01";
                }
                else if (i != 0)
                {
                    Items[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// While the first current value is below the first target, the button shows progress (format
    /// {0} = current, {1} = target, e.g. 3 and 10) and is disabled. Otherwise it shows the
    /// completed text and is enabled only while the reward is not yet taken. In both cases a click
    /// calls OnClickGetReward.
    /// </summary>
    private void SetRewardBtn_Play()
    {
        // Curr Value가 MaxValue에 도달하지 못하면 버튼 비활성화
        if (m_rewardInfo.m_iCurrentValue[0] < m_rewardInfo.m_iMaxValue[0])
        {
            string strKey = string.Empty;
            if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
            {
                strKey = "STRING_UI_1VS1REAL_REWARD_GOAL_BUTTON";
            }
            else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
            {
                strKey = "STRING_UI_BATTLE_FREEFORALL_REWARD_GOAL_BUTTON";
            }
            else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
            {
                strKey = "STRING_UI_GUILD_G3VS3_REWARD_GOAL_BUTTON";
            }

            StringBuilder strDes = new StringBuilder();
            strDes.AppendFormat(Data.GetString_UI(strKey), m_rewardInfo.m_iCurrentValue[0], m_rewardInfo.m_iMaxValue[0]);

            RewardBtn.title.text = strDes.ToString();
            RewardBtn.isEnabled = false;
        }
        else
        {
            string strKey = string.Empty;
            if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
            {
                strKey = "STRING_UI_1VS1REAL_REWARD_GOAL_BUTTON_1";
            }
            else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
            {
                strKey = "STRING_UI_BATTLE_FREEFORALL_REWARD_GOAL_BUTTON_1";
            }
            else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
            {
                strKey = "STRING_UI_GUILD_G3VS3_REWARD_GOAL_BUTTON_1";
            }

            RewardBtn.title.text = Data.GetString_UI(strKey);
            RewardBtn.isEnabled = !m_rewardInfo.m_bRewardFlag;
        }
        
        this.RewardBtn.GetComponent<UIButton>().SetFunction(new EventDelegate.Callback(OnClickGetReward));
    }

    /// <summary>
    /// The rank view's button is always enabled and opens the reward detail window instead of
    /// claiming.
    /// </summary>
    private void SetRewardBtn_Rank()
    {
        string strKey = string.Empty;
        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            strKey = "STRING_UI_1VS1REAL_REWARD_INFO";
        }
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
        {
            strKey = "STRING_UI_BATTLE_FREEFORALL_REWARD_INFO";
        }
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
        {
            strKey = "STRING_UI_GUILD_G3VS3_REWARD_INFO";
        }

        RewardBtn.title.text = Data.GetString_UI(strKey);
        RewardBtn.isEnabled = true;
        this.RewardBtn.GetComponent<UIButton>().SetFunction(new EventDelegate.Callback(OnClickRewardInfo));
    }

    /// <summary>
    /// Parents the object returned for "UI/UI_CommonBattleReward" under the registered
    /// CommonRewardControl, so that window must be enabled. It then sets unit scale at the origin
    /// and passes it the sub-mode and the stored rank.
    /// </summary>
    public void OnClickRewardInfo()
    {
        GameObject wnd = (GameObject)ResManager.Instance.Load("UI/UI_CommonBattleReward");
        wnd.transform.parent = CommonRewardControl.GetInstance().transform;
        wnd.transform.localScale = Vector3.one;
        wnd.transform.localPosition = Vector3.zero;

        wnd.GetComponent<Battle_RewardControl>().InitBattleReward(GAME.GetInstance().playSubMode, m_nPlayerRank);
    }

    /// <summary>
    /// Sends the claim request for the shown event, using the account ID, the selected character's
    /// nCID and the event's user ID.
    /// </summary>
    public void OnClickGetReward()
    {
        UINetManager.GetInstance().RequestGetPvpAchieveReward(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_rewardInfo.m_iUserEventID);
    }

}
