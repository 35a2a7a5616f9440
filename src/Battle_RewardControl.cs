/*
 * Fills the battle reward popup for a given play mode. Each mode activates its own grid, picks the
 * reward type string that filters Data's PVP reward table, and fills the BattleRewardItemControl
 * rows from the matching table rows. The 1vs1 and guild modes also get day, week and season tabs:
 * m_btnList holds those buttons and m_rankIndexList the matching period values. Each tab click
 * reloads m_rewardData and redraws m_rewaradItems. InitBattleReward must run first because the tab
 * handlers and InitString index these lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class Battle_RewardControl : MonoBehaviour
{
	public UILabel					labelTitle;

	public UILabel					GuildRewardTitle;
	public UILabel					GuildRewardDesc;
	
	public UIButton					DailyBtn;
	public UIButton					WeaklyBtn;
	public UIButton					SeasonBtn;
	
	public UIButton					DailyBtn_List;
	public UIButton					WeaklyBtn_List;
	public UIButton					SeasonBtn_List;

	public UIButton					OneTapVsPlayer;

	public GameObject				VsPlayerGrid;
	public GameObject				VsAIGrid;

	public GameObject				VsGuildGrid;

	public GameObject				VsFree;

	public GameObject				FunctionGroup;

	/// <summary>
	/// Indexed by mode as the back-button target: 0 for LOAD_OF_MASTER, 1 for 1vs1, 2 for
	/// free-for-all and 3 for guild team.
	/// </summary>
	public UIButton[]				CloseBtn;

	// RewardItem 1vs1
	public BattleRewardItemControl[]	RewaradItems_1vs1 = new BattleRewardItemControl[12];
	
	// RewardItem 1vsAI
	public BattleRewardItemControl[]	RewaradItems_1vsAI = new BattleRewardItemControl[12];
	
	// RewardItem GuildVsGuld
	public BattleRewardItemControl[]	RewaradItems_GvsG = new BattleRewardItemControl[12];
	
	// RewardItem Free
	public BattleRewardItemControl[]	RewaradItems_Free = new BattleRewardItemControl[12];

	/// <summary>
	/// Player rank handed to each row's InitControl, including on tab switches.
	/// </summary>
	private int						m_nPlayerRank;

	private	string					m_strPvpType = string.Empty;
	/// <summary>
	/// Period values compared with column 4 of the reward table, in day, week, season tab order.
	/// </summary>
	private	List<int>				m_rankIndexList = new List<int>();
	private	List<UIButton>			m_btnList = new List<UIButton>();
	/// <summary>
	/// Rows redrawn by the tab handlers; after InitBattleReward it refers to the 1vs1 or guild
	/// array.
	/// </summary>
	public BattleRewardItemControl[]	m_rewaradItems = new BattleRewardItemControl[12];

	/// <summary>
	/// Filtered reward rows keyed 0, 1, 2, ... in table order; each SetRewardData call rebuilds it.
	/// </summary>
	private	Dictionary<int, List<string> >	m_rewardData = new Dictionary<int, List<string> >();


	/// <summary>
	/// Every branch needs the filtered table to hold at least as many rows as the item array has,
	/// since each item looks up m_rewardData by its index and a missing key throws.
	/// </summary>
	public	void InitBattleReward(CALRERO.PLAY_SUB_MODE eMode, int nPlayerRank = 0)
	{
		m_nPlayerRank = nPlayerRank;

		// 1vs1 and 1vs1 bot share day, week and season tabs with periods 1, 2 and 3, and the day
		// tab opens at once.
		if(eMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 || eMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
		{
			labelTitle.transform.localPosition = new Vector3(0, 210);
			
			VsPlayerGrid.SetActive(true);
			
			m_btnList.Add(DailyBtn);
			m_btnList.Add(WeaklyBtn);
			m_btnList.Add(SeasonBtn);
			
			m_rankIndexList.Add(1);
			m_rankIndexList.Add(2);
			m_rankIndexList.Add(3);
			
			m_strPvpType = "BattleType_1VS1";

			m_rewaradItems = RewaradItems_1vs1;
			gameObject.GetComponent<BackButtonHandler>().BackButton = CloseBtn[1];
			OnClickDayReward();
		}
		else if(eMode == CALRERO.PLAY_SUB_MODE.LOAD_OF_MASTER)
		{
			labelTitle.transform.localPosition = new Vector3(0, 179);
			
			SetRewardData("BattleType_Ranking", 1);
			
			VsAIGrid.SetActive(true);

			for(int i = 0; i< RewaradItems_1vsAI.Length; i++)
			{
				RewaradItems_1vsAI[i].InitControl(i, m_rewardData[i], nPlayerRank);
			}
			gameObject.GetComponent<BackButtonHandler>().BackButton = CloseBtn[0];
		}
		else if(eMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
		{
			labelTitle.transform.localPosition = new Vector3(0, 210);
			
			VsGuildGrid.SetActive(true);
			
			m_btnList.Add(DailyBtn_List);
			m_btnList.Add(WeaklyBtn_List);
			m_btnList.Add(SeasonBtn_List);
			
			m_rankIndexList.Add(1);
			m_rankIndexList.Add(2);
			m_rankIndexList.Add(4);
			
			m_strPvpType = "BattleType_G3VS3";

			m_rewaradItems = RewaradItems_GvsG;

			OnClickDayReward();
			gameObject.GetComponent<BackButtonHandler>().BackButton = CloseBtn[3];
		}
		else if(eMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
		{
			labelTitle.transform.localPosition = new Vector3(0, 179);
			
			SetRewardData("BattleType_FREEFORALL", 1);
			
			VsFree.SetActive(true);
			
			for(int i = 0; i< RewaradItems_Free.Length; i++)
			{
				RewaradItems_Free[i].InitControl(i, m_rewardData[i], nPlayerRank);
			}
			gameObject.GetComponent<BackButtonHandler>().BackButton = CloseBtn[2];
		}
		else
		{
			SetRewardData("BattleType_1VS1", 1);
			VsAIGrid.SetActive(true);

			for(int i = 0; i< RewaradItems_1vsAI.Length; i++)
			{
				RewaradItems_1vsAI[i].InitControl(i, m_rewardData[i], nPlayerRank);
			}
		}
		
		// Runs last because the tab titles go into m_btnList, which the branches above fill.
		InitString();

	}

	private	void InitString()
	{
		labelTitle.text = Data.GetString_UI("STRING_UI_BATTLE_LABEL_018");

		// Reads the current sub-mode from GAME rather than eMode; tab titles are only set for the
		// 1vs1 and guild modes, which filled m_btnList.
		if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 ||
		    GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
		{
			m_btnList[0].title.text = Data.GetString_UI("STRING_UI_1VS1REAL_REWARD_DAY");
			m_btnList[1].title.text = Data.GetString_UI("STRING_UI_1VS1REAL_REWARD_WEEK");
			m_btnList[2].title.text = Data.GetString_UI("STRING_UI_1VS1REAL_REWARD_SEASON");
			OneTapVsPlayer.title.text = Data.GetString_UI("STRING_UI_BATTLE_FREEFORALL_REWARD");
		}
		else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
		{
			m_btnList[0].title.text = Data.GetString_UI("STRING_UI_1VS1REAL_REWARD_DAY");
			m_btnList[1].title.text = Data.GetString_UI("STRING_UI_1VS1REAL_REWARD_WEEK");
			m_btnList[2].title.text = Data.GetString_UI("STRING_UI_ACHIEVE_LABEL_MONTH");
			GuildRewardDesc.text = Data.GetString_UI("STRING_UI_GUILD_G3VS3_LOOKREWARD_RULE");
		}
	}

	/// <summary>
	/// Disables the selected tab and enables the other two, then reloads rewards for the first
	/// period value. The loop count comes from RewaradItems_1vs1.Length, so m_rewaradItems needs at
	/// least that many rows.
	/// </summary>
	public	void OnClickDayReward()
	{
		m_btnList[0].isEnabled = false;
		m_btnList[1].isEnabled = true;
		m_btnList[2].isEnabled = true;

		m_btnList[0].title.alpha = 1;

		SetRewardData(m_strPvpType, m_rankIndexList[0]);

		for(int i = 0; i < RewaradItems_1vs1.Length; i++)
		{
			m_rewaradItems[i].InitControl(i, m_rewardData[i], m_nPlayerRank);
		}
	}

	/// <summary>
	/// Same as OnClickDayReward for the second tab and period value.
	/// </summary>
	public	void OnClickWeakReward()
	{
		m_btnList[0].isEnabled = true;
		m_btnList[1].isEnabled = false;
		m_btnList[2].isEnabled = true;

		m_btnList[1].title.alpha = 1;

		SetRewardData(m_strPvpType, m_rankIndexList[1]);
		
		for(int i = 0; i < RewaradItems_1vs1.Length; i++)
		{
			m_rewaradItems[i].InitControl(i, m_rewardData[i], m_nPlayerRank);
		}
	}

	/// <summary>
	/// Same as OnClickDayReward for the third tab and period value.
	/// </summary>
	public	void OnClickSeasonReward()
	{
		m_btnList[0].isEnabled = true;
		m_btnList[1].isEnabled = true;
		m_btnList[2].isEnabled = false;
		
		m_btnList[2].title.alpha = 1;
		
		SetRewardData(m_strPvpType, m_rankIndexList[2]);
		
		for(int i = 0; i < RewaradItems_1vs1.Length; i++)
		{
			m_rewaradItems[i].InitControl(i, m_rewardData[i], m_nPlayerRank);
		}
	}

	/// <summary>
	/// Asks the game server for the reward of the player's rank, which it sends to the mailbox
	/// (SC_REWARD_PVP answers).
	/// </summary>
	public	void OnClickGetReward()
	{
		GAME.GetInstance().OpenIndicator();
		NetClient.GetInstance().SendRewardPvP();
	}

	/// <summary>
	/// Destroys the whole popup object.
	/// </summary>
	public	void OnClickClose()
	{
		Destroy (gameObject);
	}

	/// <summary>
	/// Scans the table by keys 1 to Count, so it expects consecutive keys starting at 1. A row
	/// matches when column 1 equals strRewardType and column 4 parses to nDayType. Matches are
	/// renumbered from 0, so matching rows 3, 7 and 8 become keys 0, 1 and 2. A non-numeric column
	/// 4 makes int.Parse throw.
	/// </summary>
	private	void SetRewardData(string strRewardType, int nDayType)
	{
		m_rewardData.Clear();

		Dictionary<int, List<string> >	tempPvp = Data.GetInstance().PVP_REWARD_Dic;
		
		int	nCnt = 0;
		
		for(int i = 1; i < tempPvp.Count + 1; i++)
		{
			if(tempPvp[i][1].Equals(strRewardType) && (int.Parse(tempPvp[i][4]) == nDayType))
			{
				m_rewardData.Add(nCnt, tempPvp[i]);
				nCnt++;
			}
		}
	}
}
