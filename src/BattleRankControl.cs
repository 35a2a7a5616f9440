/*
 * Builds the battle ranking list for the current play sub-mode: 1vs1 (including the bot variant),
 * guild team and free battle. InitBattleRank reads the sub-mode and sets the tab buttons from
 * m_eTabMode. It then rebuilds a small set of row objects through AddItemComponent and hands the
 * full data list to WrapContent, which recycles those rows and fills each one through one of the
 * Set*RankingInfo callbacks. The OnClick handlers only store the chosen tab and send a ranking
 * request through UINetManager; they do not redraw the list. IsTopRank is shared by InitBattleRank
 * and SetRankingInfo and decides whether 1vs1 rows are read from the top or shifted by three.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleRankControl : MonoBehaviour
{
    public UILabel Rank;
    public UILabel Name;
    public UILabel KillDeath;
    public UILabel Point;
    public GameObject RankGrid;
    public UIButton ThisWeekBtn;
    public UIButton LastWeekBtn;
    public UIButton FriendBtn;
    public AddItem AddItemComponent;
    public UIWrapContentExpansion WrapContent;
    public InfiniteListPopulator ListPopulator;

    ArrayList m_rankArray = new ArrayList();
    /// <summary>
    /// Replaced with BattleModeControl's RankList on each 1vs1 or free-battle rebuild;
    /// SetRankingInfo and SetFreeRankingInfo read their rows from it.
    /// </summary>
    List<CALRERO.RankInfo> m_rankList = new List<CALRERO.RankInfo>();
	/// <summary>
	/// Replaced with BattleModeControl's GuildWarRankList on each guild rebuild; only
	/// SetGuildRankingInfo reads it.
	/// </summary>
	List<CALRERO.stGuildWarRankInfo> m_guildRankList = new List<CALRERO.stGuildWarRankInfo>();
    /// <summary>
    /// True shows the 1vs1 list from rank 1. A caller sets it false to jump to the player's own
    /// entry, and InitBattleRank sets it back to true once it has handled that jump.
    /// </summary>
    bool m_bTopRank = true;
    /// <summary>
    /// Never given an initial value, so it starts at THIS_WEEK, the enum's first member.
    /// </summary>
    TAB_MODE m_eTabMode;
    
    /// <summary>
    /// Row objects currently made by AddItemComponent; destroyed and cleared before every rebuild
    /// so old rows are not left behind.
    /// </summary>
    List<GameObject> m_itemList = new List<GameObject>();

    private enum TAB_MODE
    {
        THIS_WEEK,
        LAST_WEEK,
        FRIEND,
        MAX,
    }

    public bool IsTopRank
    {
        get { return m_bTopRank; }
        set { m_bTopRank = value; }
    }

    /// <summary>
    /// Rebuilds the list for the current sub-mode. Any sub-mode other than the four handled here
    /// only refreshes the header text.
    /// </summary>
    public void InitBattleRank()
    {
        InitString();

        m_rankArray.Clear();

        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            if (m_itemList.Count > 0)
            {
                AddItemComponent.DestroyAllItem();
                m_itemList.Clear();
            }

            m_rankList = BattleModeControl.GetInstance().RankList;

            // Caps the recycled row objects at nine. With 25 ranks nSize is 9; with 4 ranks it is
            // 4; with an empty list it is 0 and the last index passed below is -1.
            int nSize = 9;

            if (m_rankList.Count < nSize)
            {
                nSize = m_rankList.Count;
            }

            AddItemComponent.ItemCount = nSize;
            m_itemList = AddItemComponent.SetItem("UI/UI_1vs1RankItem", Vector3.one);

            // default top index
            int nNowRankIndex = 0;

            // nNowRankIndex stays 0 unless IsTopRank is false and the player's account ID is
            // found, in which case it becomes that entry's position.
            for (int i = 0; i < m_rankList.Count; i++)
            {
                if (m_rankList[i].m_iaID == GAME.GetInstance().accountInfo.accountID)
                {
                    if (IsTopRank == false)
                    {
                        nNowRankIndex = i;
                        break;
                    }
                }
            }

            // Scrolling is switched back on here because the jump-to-player branch below turns it
            // off.
            WrapContent.GetComponentInParent<UIScrollView>().enabled = true;

            // onInitializeItem is assigned only when WrapContent was disabled; when it is already
            // enabled, the callback set by an earlier call is kept.
            if (WrapContent.enabled == false)
            {
                WrapContent.enabled = true;
                WrapContent.RepositionChildrenToStartFromTop(WrapContent.GetComponentInParent<UIPanel>(), 0, (m_rankList.Count - 1), nSize);
                WrapContent.onInitializeItem = SetRankingInfo;
                WrapContent.GetComponent<UICenterOnChild>().enabled = false;
            }
            else if (WrapContent.enabled == true)
            {
                if (IsTopRank == false)
                {
                    // RecountIndex is on only while the jump is repositioned and is turned off
                    // again right after.
                    WrapContent.RecountIndex = true;

                    // A player among the first three entries is shown from the top. IsTopRank
                    // becomes true before repositioning, so SetRankingInfo reads rows without the
                    // offset.
                    if (nNowRankIndex < 3)
                    {
                        IsTopRank = true;
                        WrapContent.RepositionChildrenToStartFromTop(WrapContent.GetComponentInParent<UIPanel>(), 0, (m_rankList.Count - 1), nSize);
                        WrapContent.SortBasedOnScrollMovement();
                        WrapContent.GetComponentInParent<UIScrollView>().ResetPosition();
                    }
                    else if (nNowRankIndex >= 3)
                    {
                        // Example: a player at index 7 starts the reposition at 7 while IsTopRank
                        // is still false, so any row SetRankingInfo fills at this point uses the
                        // three-row offset.
                        WrapContent.RepositionChildrenToStartFromTop(WrapContent.GetComponentInParent<UIPanel>(), nNowRankIndex, (m_rankList.Count - 1), nSize);
                        WrapContent.SortBasedOnScrollMovement();
                        WrapContent.GetComponentInParent<UIScrollView>().ResetPosition();
                    }

                    // After a jump the scroll view is locked and the flag is reset, so the next
                    // call without a new request starts from the top again.
                    WrapContent.GetComponentInParent<UIScrollView>().enabled = false;
                    WrapContent.RecountIndex = false;
                    IsTopRank = true;
                }
                else if (IsTopRank == true)
                {
                    WrapContent.RecountIndex = false;
                    WrapContent.RepositionChildrenToStartFromTop(WrapContent.GetComponentInParent<UIPanel>(), 0, (m_rankList.Count - 1), nSize);
                    WrapContent.SortBasedOnScrollMovement();
                    WrapContent.GetComponentInParent<UIScrollView>().ResetPosition();
                }

                // Centering on a child is disabled in both enabled-state branches.
                WrapContent.GetComponent<UICenterOnChild>().enabled = false;
            }

            if (GAME.GetInstance().Indicator.activeSelf)
            {
                GAME.GetInstance().CloseIndicator(true);
            }
        }
		// 길드전
		else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
		{
            // Guild mode has only two tabs. The current tab's button is disabled with its title
            // kept at full alpha, and History is told which week is shown. With FRIEND stored, no
            // button changes here.
            if (m_eTabMode == TAB_MODE.THIS_WEEK)
            {
                ThisWeekBtn.isEnabled = false;
                LastWeekBtn.isEnabled = true;
                ThisWeekBtn.title.alpha = 1;

                BattleModeControl.GetInstance().History.OnClickThisWeek();
            }
            else if (m_eTabMode == TAB_MODE.LAST_WEEK)
            {
                ThisWeekBtn.isEnabled = true;
                LastWeekBtn.isEnabled = false;
                LastWeekBtn.title.alpha = 1;

                BattleModeControl.GetInstance().History.OnClickLastWeek();
            }


			if (m_itemList.Count > 0)
			{
				AddItemComponent.DestroyAllItem();
				m_itemList.Clear();
			}

			m_guildRankList = BattleModeControl.GetInstance().GuildWarRankList;

            // Guild rows are capped at eight rather than nine.
            int nSize = 8;

			if (m_guildRankList.Count < nSize)
            {
				nSize = m_guildRankList.Count;
            }

            AddItemComponent.ItemCount = nSize;
			m_itemList = AddItemComponent.SetItem( "UI/UI_GuildWarRankInfo", Vector3.one );
			
			if( WrapContent.enabled == false ) 
			{
				WrapContent.enabled = true;
				WrapContent.RepositionChildrenToStartFromTop( WrapContent.GetComponentInParent<UIPanel>(), 0, (m_guildRankList.Count-1), nSize );
				WrapContent.onInitializeItem = SetGuildRankingInfo;
			} 
			else if( WrapContent.enabled == true ) 
			{
				// Already enabled: only positions and scroll are reset, and the callback set
				// earlier is reused.
				WrapContent.RepositionChildrenToStartFromTop( WrapContent.GetComponentInParent<UIPanel>(), 0, (m_guildRankList.Count - 1), nSize );
                WrapContent.SortBasedOnScrollMovement();
                WrapContent.GetComponentInParent<UIScrollView>().ResetPosition();
			}

            if (GAME.GetInstance().Indicator.activeSelf)
            {
                GAME.GetInstance().CloseIndicator(true);
            }
		}
		// 자유대전
		else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
		{
			// Free battle has three tabs. Only the week tabs notify History; the friend tab just
			// updates the buttons.
			if (m_eTabMode == TAB_MODE.THIS_WEEK)
            {
                ThisWeekBtn.isEnabled = false;
                LastWeekBtn.isEnabled = true;
                FriendBtn.isEnabled = true;
                ThisWeekBtn.title.alpha = 1;

                BattleModeControl.GetInstance().History.OnClickThisWeek();
            }
            else if (m_eTabMode == TAB_MODE.LAST_WEEK)
            {
                ThisWeekBtn.isEnabled = true;
                LastWeekBtn.isEnabled = false;
                FriendBtn.isEnabled = true;
                LastWeekBtn.title.alpha = 1;

                BattleModeControl.GetInstance().History.OnClickLastWeek();
            }
            else if (m_eTabMode == TAB_MODE.FRIEND)
            {
                ThisWeekBtn.isEnabled = true;
                LastWeekBtn.isEnabled = true;
                FriendBtn.isEnabled = false;
                FriendBtn.title.alpha = 1;
            }


			if (m_itemList.Count > 0)
			{
				AddItemComponent.DestroyAllItem();
				m_itemList.Clear();
			}

			m_rankList = BattleModeControl.GetInstance().RankList;

            int nSize = 9;

			if (m_rankList.Count < nSize)
            {
				nSize = m_rankList.Count;
            }

            AddItemComponent.ItemCount = nSize;
			m_itemList = AddItemComponent.SetItem( "UI/UI_FreeRankItem", Vector3.one );
			
			if( WrapContent.enabled == false ) 
			{
				WrapContent.enabled = true;
				WrapContent.RepositionChildrenToStartFromTop( WrapContent.GetComponentInParent<UIPanel>(), 0, (m_rankList.Count - 1), nSize );
				WrapContent.onInitializeItem = SetFreeRankingInfo;
			} 
			else if( WrapContent.enabled == true ) 
			{
				WrapContent.RepositionChildrenToStartFromTop( WrapContent.GetComponentInParent<UIPanel>(), 0, (m_rankList.Count - 1), nSize );
                WrapContent.SortBasedOnScrollMovement();
                WrapContent.GetComponentInParent<UIScrollView>().ResetPosition();
			}

            if (GAME.GetInstance().Indicator.activeSelf)
            {
                GAME.GetInstance().CloseIndicator( true );
            }

            // With exactly one row, the UIGrid on WrapContent is also enabled and repositioned.
            if(nSize == 1) 
            {
            	UIGrid rankingGrid = WrapContent.GetComponent<UIGrid>();
            	rankingGrid.enabled = true;
            	rankingGrid.Reposition();
            }
		}
    }

    /// <summary>
    /// Sets the ranking info.
    /// </summary>
    /// <param name="_go">_go.</param>
    /// <param name="_wrapIndex">_wrap index.</param>
    /// <param name="_realIndex">_real index.</param>
    /// <param name="_nDataIndex">_n data index.</param>
    public void SetRankingInfo(GameObject _go, int _wrapIndex, int _realIndex, int _nDataIndex)
    {
        // In jump-to-player mode the data index is offset by three, presumably matching a
        // three-row shift in the wrap content. An index under 3 would go negative here, so such
        // rows are skipped.
        if (IsTopRank == true)
        {
            // A row whose data index is past the end of the list is left with its previous
            // contents.
            if (m_rankList.Count > _nDataIndex)
            {
                _go.GetComponent<RankingInfo>().Init1vs1RankInfo(m_rankList[_nDataIndex]);
            }
        }
        else if (IsTopRank == false)
        {
            // Example with IsTopRank false: data index 5 shows m_rankList[2], and data index 2 is
            // skipped.
            if ((_nDataIndex - 3) >= 0 && m_rankList.Count > (_nDataIndex - 3))
            {
                _go.GetComponent<RankingInfo>().Init1vs1RankInfo(m_rankList[(_nDataIndex - 3)]);
            }
        }
    }

	/// <summary>
	/// Sets the guild ranking info.
	/// </summary>
	/// <param name="_go">_go.</param>
	/// <param name="_wrapIndex">_wrap index.</param>
	/// <param name="_realIndex">_real index.</param>
	/// <param name="_nDataIndex">_n data index.</param>
	public void SetGuildRankingInfo(GameObject _go, int _wrapIndex, int _realIndex, int _nDataIndex)
	{
		// Same bounds rule as the 1vs1 callback, with no offset.
		if (m_guildRankList.Count > _nDataIndex)
		{
			_go.GetComponent<RankingInfo>().InitGuildRankInfo(m_guildRankList[_nDataIndex]);
		}
	}

	/// <summary>
	/// Sets the free ranking info.
	/// </summary>
	/// <param name="_go">_go.</param>
	/// <param name="_wrapIndex">_wrap index.</param>
	/// <param name="_realIndex">_real index.</param>
	/// <param name="_nDataIndex">_n data index.</param>
	public void SetFreeRankingInfo(GameObject _go, int _wrapIndex, int _realIndex, int _nDataIndex)
	{
		if (m_rankList.Count > _nDataIndex)
		{
			_go.GetComponent<RankingInfo>().InitFreeRankInfo(m_rankList[_nDataIndex]);
		}
	}

    /// <summary>
    /// Ons the click this week.
    /// </summary>
    public void OnClickThisWeek()
    {
        // Only records the tab and sends the request; the buttons and History follow the stored
        // tab when InitBattleRank next runs. The 1vs1 modes send nothing here.
        m_eTabMode = TAB_MODE.THIS_WEEK;

		// 길드
		if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
		{
			UINetManager.GetInstance().RequestGuildWarRanking(GAME.GetInstance().accountInfo.accountID, 100, CALRERO.PVP_TYPE.MATCH_GUILD_3VS3, GAME.GetInstance().guildInfo.nGuildID, string.Empty, true);
		}
		// 자유대전
		else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
		{
			UINetManager.GetInstance().RequestPvpRanking(GAME.GetInstance().accountInfo.accountID, 1, 100, CALRERO.PVP_TYPE.MATCH_FREE, true);
		}
    }

    /// <summary>
    /// Ons the click last week.
    /// </summary>
    public void OnClickLastWeek()
    {
        // Last-week counterpart of OnClickThisWeek, with the same split by sub-mode.
        m_eTabMode = TAB_MODE.LAST_WEEK;

		// 길드
		if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
		{
			UINetManager.GetInstance().RequestGuildWarLastRanking(GAME.GetInstance().accountInfo.accountID, 100, CALRERO.PVP_TYPE.MATCH_GUILD_3VS3, GAME.GetInstance().guildInfo.nGuildID, string.Empty, true);
		}
		// 자유대전
		else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
		{
			UINetManager.GetInstance().RequestPvpLastRanking(GAME.GetInstance().accountInfo.accountID, 1, 100, CALRERO.PVP_TYPE.MATCH_FREE, true);
		}
    }

    /// <summary>
    /// Ons the click friend rank.
    /// </summary>
    public void OnClickFriendRank()
    {
        // Always requests free-battle friend rankings, whatever the current sub-mode.
        m_eTabMode = TAB_MODE.FRIEND;

        UINetManager.GetInstance().OnReqFriendRanking(GAME.GetInstance().accountInfo.accountID, CALRERO.PVP_TYPE.MATCH_FREE, true);
    }

    /// <summary>
    /// In 1vs1 modes only the rank header is set. Guild mode leaves Name, KillDeath and Point
    /// untouched and has no friend tab title.
    /// </summary>
    private void InitString()
    {
        Rank.text = Data.GetString_UI("STRING_UI_BATTLE_LABEL_003");
		if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
		{
			ThisWeekBtn.title.text = Data.GetString_UI("STRING_UI_GUILD_G3VS3_LOBBY_RANKING_TAB_1");
			LastWeekBtn.title.text = Data.GetString_UI("STRING_UI_GUILD_G3VS3_LOBBY_RANKING_TAB_2");
		}
		else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
		{
			Name.text = Data.GetString_UI("STRING_UI_BATTLE_LABEL_004");
			KillDeath.text = Data.GetString_UI("STRING_UI_BATTLE_LABEL_005");
			Point.text = Data.GetString_UI("STRING_UI_BATTLE_LABEL_006");

			ThisWeekBtn.title.text = Data.GetString_UI("STRING_UI_BATTLE_LABEL_001");
			LastWeekBtn.title.text = Data.GetString_UI("STRING_UI_BATTLE_LABEL_002");
			FriendBtn.title.text = Data.GetString_UI("STRING_UI_CHALLENGE_INFOWINDOW_LABEL_002");
		}
    }
}
