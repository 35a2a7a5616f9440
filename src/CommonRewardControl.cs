/*
 * Builds and drives the ranking reward window for the 1vs1, guild 3vs3 and free-for-all battle
 * sub-modes. InitCommonReward stores the event list, the rank reward items and the grades, sets
 * the title, and creates one tab button per reward category row in the ranking table for the
 * current mode. It then clicks the first tab. SetRewardInfo takes a button position and a table
 * key and shows either the single-reward panel or the list panel with the events of that category.
 * ChangeRewardInfo merges an updated event into the stored list and redraws the last shown tab
 * from the arguments SetRewardInfo remembered. The static instance set in OnEnable lets the child
 * panels read the grades and the reward type string.
 */
using UnityEngine;
using System.Collections.Generic;
public class CommonRewardControl : MonoBehaviour {

    public UILabel Title;
    public CommonRewardInfo RewardInfo;
    public CommonRewardListInfo RewardListInfo;
    public UIGrid TabGrid;
    public InfiniteListPopulator ListPopulator;

    /// <summary>
    /// Tab buttons made by InitRewardTab, in table order: position i stands for ranking table key
    /// nIndex + 1 + i.
    /// </summary>
    private List<GameObject> m_parentBtn = new List<GameObject>();
    /// <summary>
    /// The last arguments given to SetRewardInfo, kept so ChangeRewardInfo can redraw the same tab.
    /// </summary>
    private bool m_bList = false;
    private int m_nBtnindex = 0;
    private int m_nIndex = 0;
    /// <summary>
    /// Set by InitRewardTab from BattleModeControl for the matched mode; it stays 0 if the sub-mode
    /// matches none of the three branches.
    /// </summary>
    private int m_nPlayerRank = 0;
    private int m_nCurrentGrade = 0;
    private int m_nHigherGrade = 0;
    /// <summary>
    /// Set to true by CheckNewEvent as soon as any checked category has a cleared but unclaimed
    /// event; only RefreshNewMark sets it back to false.
    /// </summary>
    private bool m_bNewFlag = false;
    /// <summary>
    /// Type prefix of the current mode, matched against column 4 of the ranking table;
    /// GetRankRewardType strips it from a category row to find the suffix.
    /// </summary>
    private string m_strRewardType = string.Empty;
    private List<CALRERO.EventInfo> m_rewardInfoList = new List<CALRERO.EventInfo>();
    private List<Item> m_rankRewardItemList = new List<Item>();
  
    /// <summary>
    /// The enabled window that GetInstance returns; child panels reach the control through it.
    /// </summary>
    private static CommonRewardControl _instance = null;

    #region Property

    public int CurrentGrade
    {
        get { return m_nCurrentGrade; }
    }

    public int HigherGrade
    {
        get { return m_nHigherGrade; }
    }

    public string RewardTypeString
    {
        get { return m_strRewardType; }
    }

    public List<CALRERO.EventInfo> RewardInfoList
    {
        get { return m_rewardInfoList; }
    }

    public List<Item> RankRewardItemList
    {
        get { return m_rankRewardItemList; }
    }

    public bool IsNewFlag
    {
        get { return m_bNewFlag; }
    }

    #endregion

    /// <summary>
    /// Returns null while no CommonRewardControl is enabled.
    /// </summary>
    public static CommonRewardControl GetInstance()
    {
        return _instance;
    }

    void OnEnable()
    {
        _instance = this;
    }

    /// <summary>
    /// Clears the registration only when it still points at this object, so a window enabled later
    /// keeps its registration.
    /// </summary>
    void OnDisable()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    // Init = == = = = = = = = = = = = = = == = = = = = = = 
    public void InitCommonReward(List<CALRERO.EventInfo> rewardInfoList, List<Item> rankRewardItemList ,int nCurrentGrade, int nHigherGrade)
    {
        // Both lists are stored by reference; ChangeRewardInfo later replaces entries of the
        // stored event list in place.
        m_rewardInfoList = rewardInfoList;
        m_rankRewardItemList = rankRewardItemList;
        m_nCurrentGrade = nCurrentGrade;
        m_nHigherGrade = nHigherGrade;

        // A higher grade of 0 becomes 1. CommonRewardListInfo turns a grade into a table key as
        // Count - grade + 1, so grade 1 gives key Count and grade 0 would give Count + 1.
        if (m_nHigherGrade == 0)
        {
            m_nHigherGrade = 1;
        }

        InitString();

        // The tabs must exist before the first one is clicked; if no row matched the mode,
        // m_parentBtn is empty and indexing [0] throws ArgumentOutOfRangeException.
        InitRewardTab();
        m_parentBtn[0].GetComponent<RankingBtnInfo>().OnClickRankReward();
    }

    /// <summary>
    /// Picks the reward type prefix and player rank for the sub-mode, finds that mode's header row
    /// in the ranking table, and creates and wires one button per category row that follows it.
    /// </summary>
    public void InitRewardTab()
    {
        // 어떤 리워드 인지 체크
        if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 
            || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            m_strRewardType = "1vs1real";
            m_nPlayerRank = BattleModeControl.GetInstance().PlayerInfo.m_iRank;
        }
        else if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
        {
            m_strRewardType = "G3vs3";
            m_nPlayerRank = BattleModeControl.GetInstance().GuildInfo.nRank;
        }
        else if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
        {
            m_strRewardType = "Freeforall";
            m_nPlayerRank = BattleModeControl.GetInstance().PlayerInfo.m_iRank;
        }

        // If no row's type matches, both stay 0, and no buttons are created.
        int nIndex = 0;
        int nCount = 0;
        Dictionary<int, List<string>> rewardData = Data.GetInstance().REWARD_RANKING_LIST_Dic;

        // +1은 int key를 0이 아닌 1부터 돌리기 때문
        for (int i = 1; i < rewardData.Count + 1; i++)
        {
            // A header row holds the mode prefix in column 4 and, in column 1, how many category
            // rows follow it. For example, a header at key 5 with count 3 gives categories at keys
            // 6, 7 and 8.
            if(rewardData[i][4].Equals(m_strRewardType))
            {
                nCount = int.Parse(rewardData[i][1]);
                nIndex = i;
                break;
            }
        }

        TabGrid.GetComponent<AddItem>().ItemCount = nCount;
        // AddItem instantiates ItemCount copies of the parent button prefab under the grid and
        // returns them in order.
        m_parentBtn = TabGrid.GetComponent<AddItem>().SetItem("UI/UI_ParentBtn", Vector3.one);

        int nInsertIndex = 0;
        // Walks the category keys after the header. With nIndex 5 and nCount 3, i runs 6, 7, 8
        // while nInsertIndex runs 0, 1, 2.
        for (int i = nIndex + 1; i < nIndex + nCount + 1; i++)
        {
            // Each button gets its own position and its table key, which it passes back when
            // clicked.
            m_parentBtn[nInsertIndex].GetComponent<RankingBtnInfo>().InitRankRewardBtn(nInsertIndex, i);
            // CheckNewEvent also sets m_bNewFlag when the category has a cleared, unclaimed event.
            m_parentBtn[nInsertIndex].GetComponent<RankingBtnInfo>().NewFlag.SetActive(CheckNewEvent(i));
            m_parentBtn[nInsertIndex].GetComponent<UIButton>().SetFunction(new EventDelegate.Callback(m_parentBtn[nInsertIndex].GetComponent<RankingBtnInfo>().OnClickRankReward));
            m_parentBtn[nInsertIndex].GetComponentInChildren<UISprite>().width = 230;
            nInsertIndex += 1;
        }
    }

    // Btn = == = = = = = = = = = = = = = == = = = = = = = 
    public void SetBtnState(int nIndex)
    {
        for (int i = 0; i < m_parentBtn.Count; i++)
        {
            if (i == nIndex)
            {
                m_parentBtn[i].GetComponent<UIButton>().isEnabled = false;
                m_parentBtn[i].GetComponent<UIButton>().title.alpha = 1;

            }
            else if (i != nIndex)
            {
                m_parentBtn[i].GetComponent<UIButton>().isEnabled = true;
            }
        }
    }

    /// <summary>
    /// nIndex is the button position and nBtnIndex the ranking table key. The arguments are
    /// remembered for ChangeRewardInfo, and the tab's new mark is recomputed. A RANK category shows
    /// the player's rank items; any other single view shows the first event of the category.
    /// </summary>
    public void SetRewardInfo(bool bList, int nIndex, int nBtnIndex)
    {
        m_bList = bList;
        m_nIndex = nIndex;
        m_nBtnindex = nBtnIndex;
        
        m_parentBtn[nIndex].GetComponent<RankingBtnInfo>().NewFlag.SetActive(CheckNewEvent(nBtnIndex));

        if(!bList)
        {
            RewardInfo.gameObject.SetActive(true);
            RewardListInfo.gameObject.SetActive(false);

            if (GetRankRewardType(nBtnIndex) != CALRERO.RANKING_REWARD_TYPE.RANK)
            {
                // Takes the first event whose type equals the row's type string; if the category
                // has no events, [0] throws ArgumentOutOfRangeException.
                RewardInfo.InitRewardInfo(GetRankRewardType(nBtnIndex), GetRewardList(nBtnIndex)[0]);
            }
            else if (GetRankRewardType(nBtnIndex) == CALRERO.RANKING_REWARD_TYPE.RANK)
            {
                RewardInfo.InitRankRewardInfo(GetRankRewardType(nBtnIndex), m_rankRewardItemList, m_nPlayerRank);
            }
        }
        else if (bList)
        {
            RewardInfo.gameObject.SetActive(false);
            RewardListInfo.gameObject.SetActive(true);
            
            RewardListInfo.InitRewardList(GetRankRewardType(nBtnIndex), GetRewardList(nBtnIndex));
        }

    }

    /// <summary>
    /// Finds the stored event with the same m_iUserEventID. It copies type, name and reward item
    /// fields from the stored entry onto changedInfo before replacing the entry, so those keep
    /// their stored values. If no ID matches, the list is unchanged, but the panel is still
    /// redrawn.
    /// </summary>
    public void ChangeRewardInfo(CALRERO.EventInfo changedInfo)
    {
        for (int i = 0; i < m_rewardInfoList.Count; i++)
        {
            if (m_rewardInfoList[i].m_iUserEventID == changedInfo.m_iUserEventID)
            {
                changedInfo.m_szEventType = m_rewardInfoList[i].m_szEventType;
                changedInfo.m_szEventName = m_rewardInfoList[i].m_szEventName;
                changedInfo.m_iRewardItemID = m_rewardInfoList[i].m_iRewardItemID; 
                changedInfo.m_iRewardItemGrade  = m_rewardInfoList[i].m_iRewardItemGrade;
                changedInfo.m_nRewardItemEA = m_rewardInfoList[i].m_nRewardItemEA;

                m_rewardInfoList[i] = changedInfo;
                break;
            }
        }
        
        // Redraws with the remembered tab. If SetRewardInfo was never called, this uses the
        // defaults: list false, position 0, key 0.
        SetRewardInfo(m_bList, m_nIndex, m_nBtnindex);
    }

    /// <summary>
    /// Recomputes the window-wide new flag from scratch. It clears it first, then repeats
    /// InitRewardTab's header search and rechecks every category. It relies on m_parentBtn holding
    /// one button per category, as InitRewardTab built it.
    /// </summary>
    public void RefreshNewMark()
    {
        m_bNewFlag = false;

        int nIndex = 0;
        int nCount = 0;
        Dictionary<int, List<string>> rewardData = Data.GetInstance().REWARD_RANKING_LIST_Dic;

        for (int i = 1; i < rewardData.Count + 1; i++)
        {
            if (rewardData[i][4].Equals(m_strRewardType))
            {
                nCount = int.Parse(rewardData[i][1]);
                nIndex = i;
                break;
            }
        }
        
        int nInsertIndex = 0;
        for (int i = nIndex + 1; i < nIndex + nCount + 1; i++)
        {
            m_parentBtn[nInsertIndex].GetComponent<RankingBtnInfo>().NewFlag.SetActive(CheckNewEvent(i));
            nInsertIndex += 1;
        }
    }

    /// <summary>
    /// Copies the accumulated new flag onto the battle history's reward marker before the window is
    /// destroyed. Sub-modes outside the three battle modes skip that step.
    /// </summary>
    public void OnClickClose()
    {
        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT ||
            GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
        {
            BattleModeControl.GetInstance().History.RewardNewFlag.SetActive(m_bNewFlag);
        }
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
        {
            BattleModeControl.GetInstance().History.RewardNewFlag.SetActive(m_bNewFlag);
        }

        // Destroying the object disables it first, so OnDisable clears the static instance.
        DestroyImmediate(gameObject);
    }
    
    /// <summary>
    /// Returns a new list of the stored events whose m_szEventType equals column 4 of table row
    /// nBtnIndex, in stored order; it is empty if none match.
    /// </summary>
    private List<CALRERO.EventInfo> GetRewardList(int nBtnIndex)
    {
        List<CALRERO.EventInfo> rewardList = new List<CALRERO.EventInfo>();
        string typeString = Data.GetInstance().REWARD_RANKING_LIST_Dic[nBtnIndex][4];

        for (int i = 0; i < m_rewardInfoList.Count; i++)
        {
            if(m_rewardInfoList[i].m_szEventType.Equals(typeString))
            {
                rewardList.Add(m_rewardInfoList[i]);
            }
        }

        return rewardList;
    }

    /// <summary>
    /// A category is new when any of its events is cleared but its reward is not yet taken. As a
    /// side effect it raises m_bNewFlag and never lowers it.
    /// </summary>
    private bool CheckNewEvent(int nBtnIndex)
    {
        bool bNewFlag = false;
        List<CALRERO.EventInfo> rewardList = GetRewardList(nBtnIndex);

        for (int i = 0; i < rewardList.Count; i++)
        {
            if(rewardList[i].m_bClear && !rewardList[i].m_bRewardFlag)
            {
                m_bNewFlag = true;
                bNewFlag = true;
            }
        }

        return bNewFlag;
    }

    private CALRERO.RANKING_REWARD_TYPE GetRankRewardType(int nBtnIndex)
    {
        List<string> rankingList = Data.GetInstance().REWARD_RANKING_LIST_Dic[nBtnIndex];
        string rankingTypeStr = string.Empty;
        // Drops the mode prefix by its length to leave the category suffix. For example,
        // "G3vs3_Win" minus the 5 characters of "G3vs3" leaves "_Win", which gives WIN. A row
        // string shorter than the prefix makes Substring throw.
        rankingTypeStr = rankingList[4].Substring(GetInstance().RewardTypeString.ToCharArray().Length);

        if (rankingTypeStr.Equals("_Play"))
        {
            return CALRERO.RANKING_REWARD_TYPE.PLAY;
        }
        else if (rankingTypeStr.Equals("_Win"))
        {
            return CALRERO.RANKING_REWARD_TYPE.WIN;
        }
        else if (rankingTypeStr.Equals("_Rank"))
        {
            return CALRERO.RANKING_REWARD_TYPE.RANK;
        }
        else if (rankingTypeStr.Equals("_Grade"))
        {
            return CALRERO.RANKING_REWARD_TYPE.GRADE;
        }
        else if (rankingTypeStr.Equals("_Kill"))
        {
            return CALRERO.RANKING_REWARD_TYPE.KILL;
        }
        else
            return CALRERO.RANKING_REWARD_TYPE.PLAY;
    }

    /// <summary>
    /// Sets the window title for the three battle modes; for any other sub-mode the label keeps its
    /// existing text.
    /// </summary>
    private void InitString()
    {
        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            Title.text = Data.GetString_UI("STRING_UI_1VS1REAL_REWARD_WINDOW_TITLE");
        }
        else if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
        {
            Title.text = Data.GetString_UI("STRING_UI_GUILD_G3VS3_REWARD_TITLE");
        }
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
        {
            Title.text = Data.GetString_UI("STRING_UI_BATTLE_FREEFORALL_REWARD_TITLE");
        }
    }

}
