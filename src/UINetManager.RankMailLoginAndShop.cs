/*
 * Applies server responses for the gold expedition, PvP and guild war rankings, mail, the chat
 * block list, login, the shop, gacha and soul disassembly. Most handlers first pass the WebRequest
 * to HttpErrorManager.CheckErrorAndFinishUI and stop if it reports an error. They then read
 * data.result and write into singletons such as GAME, BattleModeControl, Ranking and AnimateUI, or
 * load UI prefabs through ResManager and parent them under a UI root. The ranking handlers share
 * m_ePvpType, which GetRankItem copies into each entry, and m_bRefreshRankList, which decides
 * whether only the rank panel or the whole mode screen is rebuilt. The mail handlers rely on call
 * order: a list response creates the NewMail window kept in AnimateUI.m_kMail, and the detail and
 * open handlers later use that window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;

using CALRERO;

public partial class UINetManager : MonoBehaviour
{
	/// <summary>
	/// Only a NONE resultcode does anything, and nothing happens while the "Loading" scene is
	/// active. On success it resets expedition MP, switches to the expedition dungeon mode, starts
	/// the level load, clears the mission end and death flags, stores the ticket count and removes
	/// the items listed in "deletedlist".
	/// </summary>
	void ReceiveGoldExpedition_Start(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;
		
		JSONObject obj = data.result;

		int resultcode = obj["resultcode"].i;
		
		// Any resultcode other than NONE falls through the switch with no effect.
		switch ((HTTP.ERRORCODE)resultcode)
		{
			case HTTP.ERRORCODE.NONE:
				if (Application.loadedLevelName == "Loading")
					return;
				
				ExpeditionMgr.GetInstance().MyMPReset();
				GAME.GetInstance().playMode = PLAY_MODE.EXPEDITION;
				GAME.GetInstance().playSubMode = PLAY_SUB_MODE.EXPEDITION_DUNGEON;
				GAME.GetInstance().StartLoadLevel();
				GAME.GetInstance().missionChecker.bMissionEnd = false;
				GAME.GetInstance().missionChecker.bCharDie = false;
				
				// The server's "retticket" total replaces nPvpPoint rather than being added to it.
				GAME.GetInstance().accountInfo.nPvpPoint = obj.GetInt("retticket");

				JSONObject deletedJsonObj = obj["deletedlist"];
				JsonDeleteItem(deletedJsonObj);
				
				break;
		}
	}
	
	/// <summary>
	/// A null request is accepted here: the error check is skipped and obj stays null. The result
	/// prefab is always created. The branch is chosen by missionChecker.ExpeditionClear, not by
	/// anything in the response. On a clear, the server's ruby total replaces nCash, rewards are
	/// added and souls refreshed before InitResultInfo(obj, false). Otherwise InitResultInfo(obj,
	/// true) is called with obj as it is.
	/// </summary>
	public void ReceiveGoldExpedition_Result(WebRequest data)
	{
		if (data != null)
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;
		
		JSONObject obj = null;
		if(data != null)
			obj = data.result;
		
		GameObject kCommonResult = (GameObject)ResManager.Instance.Load("UI/UI_CommonResult");
		// The mission root is activated before the prefab is parented to it. Scale one and
		// position zero place the prefab at the parent's origin.
		MissionRootMgr.GetInstance().gameObject.SetActive(true);
		kCommonResult.transform.parent = MissionRootMgr.GetInstance().transform;
		kCommonResult.transform.localScale = Vector3.one;
		kCommonResult.transform.localPosition = Vector3.zero;
		if( GAME.GetInstance().missionChecker.ExpeditionClear )
		{
			GAME.GetInstance().accountInfo.nCash = obj.GetInt("retruby");
			SetJsonAddItem(obj["getitem"], "ReceiveGoldExpedition_Result", true, true);
			GAME.GetInstance().SoulMgr.CheckSoulRefresh();
			kCommonResult.GetComponent<CommonResult>().InitResultInfo(obj, false);
		}
		else
		{
			kCommonResult.GetComponent<CommonResult>().InitResultInfo(obj, true);
		}
	}
	
	/// <summary>
	/// After closing the battle popup, the same request is handed to the lobby handler, so the
	/// lobby is rebuilt from this response.
	/// </summary>
	void ReceiveGoldExpedition_Reset(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;

		GetInstance().CloseBattlePopup();
		ReceiveGoldExpedition_lobby(data);
	}

	/// <summary>
	/// Each entry of "top_pvp_rank_list" becomes a stGuildWarRankInfo, with list capacity preset to
	/// the entry count. The guild's own rank for this week and last week is also stored. For the
	/// player, point, first_value and second_value go into score, kill and death on the existing
	/// PlayerInfo and PlayerInfoLastWeek objects, which are updated in place, not replaced.
	/// </summary>
	void ReceiveGuildWarRanking(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;

		JSONObject obj = data.result;

		// Resets the shared PvP type that GetRankItem stamps on every RankInfo it builds.
		m_ePvpType = PVP_TYPE.MATCH_NONE;

		JSONObject topPvpRankListJson = obj["top_pvp_rank_list"];

		JSONObject guildWarRankJson = obj["guildwar_rank"];
		JSONObject guildWarRankLastWeekJson = obj["guildwar_rank_last_week"];

		JSONObject guildWarPlayInfoJson = obj["guildwar_my_play_info"];
		JSONObject guildWarPlayInfoLastWeekJson = obj["guildwar_my_play_last_week_info"];

		List<stGuildWarRankInfo> guildWarRankList = new List<stGuildWarRankInfo>(topPvpRankListJson.Count);
		for (int i = 0; i < topPvpRankListJson.Count; ++i)
		{
			stGuildWarRankInfo rankInfo = new stGuildWarRankInfo(topPvpRankListJson[i]);
			guildWarRankList.Add(rankInfo);
		}

		BattleModeControl.GetInstance().GuildWarRankList = guildWarRankList;

		BattleModeControl.GetInstance().GuildInfo = new stGuildWarRankInfo(guildWarRankJson);
		BattleModeControl.GetInstance().GuildInfoLastWeek = new stGuildWarRankInfo(guildWarRankLastWeekJson);

		BattleModeControl.GetInstance().PlayerInfo.m_iScore = guildWarPlayInfoJson.GetInt("point");
		BattleModeControl.GetInstance().PlayerInfo.m_iKill = guildWarPlayInfoJson.GetInt("first_value");
		BattleModeControl.GetInstance().PlayerInfo.m_iDeath = guildWarPlayInfoJson.GetInt("second_value");

		BattleModeControl.GetInstance().PlayerInfoLastWeek.m_iScore = guildWarPlayInfoLastWeekJson.GetInt("point");
		BattleModeControl.GetInstance().PlayerInfoLastWeek.m_iKill = guildWarPlayInfoLastWeekJson.GetInt("first_value");
		BattleModeControl.GetInstance().PlayerInfoLastWeek.m_iDeath = guildWarPlayInfoLastWeekJson.GetInt("second_value");

		// The rejoin cooldown is optional in the response and becomes 0 seconds when absent.
		BattleModeControl.GetInstance().GuildCoolTimeSec = obj.OptInt("pvp_guild_rejoin", 0);

		// Only the values 0 and 1 change IsRewardNewFlag. Any other value leaves the previous flag
		// untouched. The same pattern appears in the 1v1 and free battle handlers.
		if( obj.GetInt("achieve_pvp_new") == 0 )
		{		
			BattleModeControl.GetInstance().IsRewardNewFlag = false;
		}
		else if( obj.GetInt("achieve_pvp_new") == 1 )
		{		
			BattleModeControl.GetInstance().IsRewardNewFlag = true;
		}

		// When m_bRefreshRankList is set, only the ranking panel is rebuilt. Otherwise the whole
		// guild battle screen is initialised.
		if (m_bRefreshRankList)
			BattleModeControl.GetInstance().Ranking.InitBattleRank();
		else
			BattleModeControl.GetInstance().InitGuildBattle();
	}

	/// <summary>
	/// Two destinations are possible. If BattleModeControl exists, it receives the player's entry,
	/// the total player count and the top list. Otherwise the Ranking singleton is filled, if it
	/// exists. If neither exists, the response is dropped after the error check.
	/// </summary>
	void ReceiveOneOnOne(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;

		JSONObject obj = data.result;

		m_ePvpType = PVP_TYPE.MATCH_NONE;

		JSONObject topListJson = obj["top_pvp_rank_list"];
		
		if (BattleModeControl.GetInstance() != null)
		{
			BattleModeControl.GetInstance().TotalPlayerCnt = obj["my_pvp_play_info"].GetInt("total_rank_player");

			// PlayerInfo is replaced with a new RankInfo, and its type is then forced to
			// MATCH_1VS1. GetRankItem would otherwise leave it as MATCH_NONE, since m_ePvpType was
			// just reset.
			BattleModeControl.GetInstance().PlayerInfo = GetRankItem(obj["my_pvp_rank"]);
			BattleModeControl.GetInstance().PlayerInfo.m_eRankType = PVP_TYPE.MATCH_1VS1;

			if( obj.GetInt("achieve_pvp_new") == 0 )
			{		
				BattleModeControl.GetInstance().IsRewardNewFlag = false;
			}
			else if( obj.GetInt("achieve_pvp_new") == 1 )
			{		
				BattleModeControl.GetInstance().IsRewardNewFlag = true;
			}

			// NetClient's cached 1v1 rank is taken from the player entry built from this response.
			NetClient.GetInstance().Rank1VS1 = BattleModeControl.GetInstance().PlayerInfo.m_iRank;
			
			List<RankInfo> rankList = new List<RankInfo>();
			
			for (int i = 0; i < topListJson.Count; ++i)
			{
				RankInfo rankItem = GetRankItem(topListJson[i]);
				rankItem.m_eRankType = PVP_TYPE.MATCH_1VS1;
				rankList.Add(rankItem);
			}
			
			BattleModeControl.GetInstance().RankList = rankList;
			
			// On a refresh, the upper button is rewired before the panel is rebuilt. It gets
			// OnClickUpperRank and the "my ranking" title when Ranking.IsTopRank is false, and
			// OnClickPlayerRank and the "top ranking" title when it is true.
			if (m_bRefreshRankList)
			{
				if (!BattleModeControl.GetInstance().Ranking.IsTopRank)
				{
					BattleModeControl.GetInstance().History.UpperRankBtn.SetFunction(new EventDelegate.Callback(BattleModeControl.GetInstance().History.OnClickUpperRank));
					BattleModeControl.GetInstance().History.UpperRankBtn.title.text = Data.GetString_UI("STRING_UI_1VS1REAL_MY_RANKING");
				}
				else if (BattleModeControl.GetInstance().Ranking.IsTopRank)
				{
					BattleModeControl.GetInstance().History.UpperRankBtn.SetFunction(new EventDelegate.Callback(BattleModeControl.GetInstance().History.OnClickPlayerRank));
					BattleModeControl.GetInstance().History.UpperRankBtn.title.text = Data.GetString_UI("STRING_UI_1VS1REAL_TOP_RANKING");
				}
				BattleModeControl.GetInstance().Ranking.GetComponent<BattleRankControl>().InitBattleRank();
			}
			else if (!m_bRefreshRankList)
			{
				BattleModeControl.GetInstance().InitOneOnOne();
			}
		}
		else
		{
			if (Ranking.GetInstance() != null)
			{
				List<RankInfo> rankList = new List<RankInfo>();
				for (int i = 0; i < topListJson.Count; ++i)
				{
					RankInfo rankItem = GetRankItem(topListJson[i]);
					rankItem.m_eRankType = PVP_TYPE.MATCH_1VS1;
					rankList.Add(rankItem);
				}
				
				// The Ranking fallback also builds last week's entry from
				// "my_pvp_play_last_week_info" and passes both entries with the flag true.
				RankInfo myItem = GetRankItem(obj["my_pvp_rank"]);
				RankInfo myItemLastWeek = GetRankItem(obj["my_pvp_play_last_week_info"]);
				myItem.m_eRankType = PVP_TYPE.MATCH_1VS1;
				myItemLastWeek.m_eRankType = PVP_TYPE.MATCH_1VS1;
				
				Ranking.GetInstance().PlayerInfo.InitPlayerInfo(myItem, myItemLastWeek, true);
				Ranking.GetInstance().SetScrollView(rankList);
			}
		}
	}

	/// <summary>
	/// Friend ranking uses "friend_pvp_rank_list". In the BattleModeControl path the entries are
	/// typed MATCH_FRIEND_1VS1, and a full (non-refresh) load opens the free battle screen via
	/// InitFreeBattle.
	/// </summary>
	void ReceiveFriendRank(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;
		
		JSONObject obj = data.result;
		
		m_ePvpType = PVP_TYPE.MATCH_NONE;
		
		JSONObject topListJson = obj["friend_pvp_rank_list"];
		
		if (BattleModeControl.GetInstance() != null)
		{
			List<RankInfo> rankList = new List<RankInfo>();
			
			for (int i = 0; i < topListJson.Count; ++i)
			{
				RankInfo rankItem = GetRankItem(topListJson[i]);
				rankItem.m_eRankType = PVP_TYPE.MATCH_FRIEND_1VS1;
				rankList.Add(rankItem);
			}
			
			BattleModeControl.GetInstance().RankList = rankList;
			
			if (m_bRefreshRankList)
			{
				BattleModeControl.GetInstance().Ranking.GetComponent<BattleRankControl>().InitBattleRank();
			}
			else if (!m_bRefreshRankList)
			{
				BattleModeControl.GetInstance().InitFreeBattle();
			}
		}
		else
		{
			// The fallback runs only while AnimateUI has no m_BattleRanking. There, list entries
			// are typed WARPOINT, the player's own entry is typed MATCH_FRIEND_1VS1, and the
			// last-week slot gets an empty RankInfo.
			if (AnimateUI.GetInstance().m_BattleRanking == null)
			{
				List<RankInfo> rankList = new List<RankInfo>();
				for (int i = 0; i < topListJson.Count; ++i)
				{
					RankInfo rankItem = GetRankItem(topListJson[i]);
					rankItem.m_eRankType = PVP_TYPE.WARPOINT;
					rankList.Add(rankItem);
				}
				
				RankInfo myItem = GetRankItem(obj["my_pvp_rank"]);
				myItem.m_eRankType = PVP_TYPE.MATCH_FRIEND_1VS1;
				
				Ranking.GetInstance().PlayerInfo.InitPlayerInfo(myItem, new RankInfo(), true);
				Ranking.GetInstance().SetScrollView(rankList);
			}
		}
	}
	
	/// <summary>
	/// Free battle ranking follows the 1v1 handler's layout, with every entry typed MATCH_FREE.
	/// </summary>
	void ReceiveFreeBattle(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;
		
		JSONObject obj = data.result;
		
		m_ePvpType = PVP_TYPE.MATCH_NONE;
		
		JSONObject topPvpRankListJson = obj["top_pvp_rank_list"];

		if (BattleModeControl.GetInstance() != null)
		{
			if( obj.GetInt("achieve_pvp_new") == 0 )
			{		
				BattleModeControl.GetInstance().IsRewardNewFlag = false;
			}
			else if( obj.GetInt("achieve_pvp_new") == 1 )
			{		
				BattleModeControl.GetInstance().IsRewardNewFlag = true;
			}

			// The total ranked player count is read on every response, including refreshes.
			BattleModeControl.GetInstance().TotalPlayerCnt = obj["my_pvp_play_info"].GetInt("total_rank_player");
			
			// The player's current and last-week entries are replaced only on a full load. A
			// rank-list refresh keeps the entries from the earlier load.
			if( GetInstance().RefreshRankList == false )
			{
				BattleModeControl.GetInstance().PlayerInfo = GetRankItem(obj["my_pvp_rank"]);
				BattleModeControl.GetInstance().PlayerInfoLastWeek = GetRankItem(obj["my_pvp_play_last_week_info"]);
			}
			
			List<RankInfo> rankList = new List<RankInfo>();
			
			for (int i = 0; i < topPvpRankListJson.Count; ++i)
			{
				RankInfo rankItem = GetRankItem(topPvpRankListJson[i]);
				rankItem.m_eRankType = PVP_TYPE.MATCH_FREE;
				rankList.Add(rankItem);
			}
			
			BattleModeControl.GetInstance().RankList = rankList;
			
			if (m_bRefreshRankList)
			{
				BattleModeControl.GetInstance().Ranking.GetComponent<BattleRankControl>().InitBattleRank();
			}
			else if (!m_bRefreshRankList)
			{
				BattleModeControl.GetInstance().InitFreeBattle();
			}
		}
		else
		{
			if (Ranking.GetInstance() != null)
			{
				List<RankInfo> rankList = new List<RankInfo>();
				for (int i = 0; i < topPvpRankListJson.Count; ++i)
				{
					RankInfo rankItem = GetRankItem(topPvpRankListJson[i]);
					rankItem.m_eRankType = PVP_TYPE.MATCH_FREE;
					rankList.Add(rankItem);
				}
				
				RankInfo myItem = GetRankItem(obj["my_pvp_rank"]);
				RankInfo myItemLastWeek = GetRankItem(obj["my_pvp_play_last_week_info"]);
				myItem.m_eRankType = PVP_TYPE.MATCH_FREE;
				myItemLastWeek.m_eRankType = PVP_TYPE.MATCH_FREE;
				
				Ranking.GetInstance().PlayerInfo.InitPlayerInfo(myItem, myItemLastWeek, true);
				Ranking.GetInstance().SetScrollView(rankList);
			}
		}
	}
	
	/// <summary>
	/// The war point ranking writes straight to the Ranking singleton without checking for
	/// BattleModeControl. All entries are typed WARPOINT, the last-week slot is an empty RankInfo,
	/// and the flag passed is false.
	/// </summary>
	void ReceiveRankList(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;
		
		JSONObject obj = data.result;
		
		m_ePvpType = PVP_TYPE.MATCH_NONE;
		
		JSONObject topPvpRankListJson = obj["top_pvp_rank_list"];
		
		List<RankInfo> rankList = new List<RankInfo>();
		
		for (int i = 0; i < topPvpRankListJson.Count; ++i)
		{
			RankInfo rankItem = GetRankItem(topPvpRankListJson[i]);
			rankItem.m_eRankType = PVP_TYPE.WARPOINT;
			rankList.Add(rankItem);
		}
		
		RankInfo myItem = GetRankItem(obj["my_pvp_rank"]);
		myItem.m_eRankType = PVP_TYPE.WARPOINT;
		
		Ranking.GetInstance().PlayerInfo.InitPlayerInfo(myItem, new RankInfo(), false);
		Ranking.GetInstance().SetScrollView(rankList);
	}

	/// <summary>
	/// Maps one rank JSON entry to a RankInfo: first_value to kill, second_value to death, aid as a
	/// long id, username, point to score, rank, level, and the capital-C "Class" field to class
	/// type. The type comes from the shared m_ePvpType, which the handlers reset to MATCH_NONE, so
	/// callers overwrite m_eRankType afterwards.
	/// </summary>
	RankInfo GetRankItem(JSONObject _kJson)
	{
		RankInfo rankItem = new RankInfo();

		rankItem.m_iKill = 0;
		
		rankItem.m_iKill = _kJson.GetInt("first_value");
		rankItem.m_iDeath = _kJson.GetInt("second_value");
		rankItem.m_iaID = _kJson.GetLong("aid");
		rankItem.m_szName = _kJson.GetString("username");
		rankItem.m_iScore = _kJson.GetInt("point");
		rankItem.m_iRank = _kJson.GetInt("rank");
		rankItem.m_iLevel = _kJson.GetInt("level");
		rankItem.m_iClassType = _kJson.GetInt("Class");
		rankItem.m_eRankType = m_ePvpType;
		
		return rankItem;
	}

	/// <summary>
	/// Parses mail the same way as ReceiveMailList. The difference is that an empty list returns
	/// silently, without a popup or a window.
	/// </summary>
	void ReceiveMailList_FirstPay(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
		{
			return;
		}
		
		JSONObject obj = data.result;
		
		JSONObject mailListJson = obj["mail_list"];
		
		if (mailListJson.Count == 0)
		{
			return;
		}
		
		List<NewMailInfo> tempMail = new List<NewMailInfo>();
		for (int i = 0; i < mailListJson.Count; ++i)
		{
			NewMailInfo mail = new NewMailInfo();
			mail.m_iMailSeq		 = mailListJson[i].GetInt("mailseq");
			mail.m_iSendUserAID	 = mailListJson[i].GetInt("senderid");
			mail.m_szName		 = mailListJson[i].GetString("sendername");
			mail.m_szTItle	 = mailListJson[i].GetString("title");
			// Only the first attachment slot decides the item flag. An item_id_1 of 0 or below
			// counts as no item. Read state is true only for the exact string "Y".
			mail.m_bIsItem = mailListJson[i].GetInt("item_id_1") > 0;
			mail.m_bIsRead = mailListJson[i].GetString("readflag") == "Y" ? true : false;
			tempMail.Add(mail);
		}
		
		// The loaded prefab is parented under AnimateUI and stored in m_kMail. The detail and open
		// handlers later fetch the NewMail component from it.
		GameObject prefabComponent = (GameObject)ResManager.Instance.Load("UI/UI_NewMail");
		prefabComponent.transform.parent = AnimateUI.GetInstance().transform;
		prefabComponent.transform.localScale = Vector3.one;
		prefabComponent.transform.localPosition = Vector3.zero;
		AnimateUI.GetInstance().m_kMail = prefabComponent;
		prefabComponent.GetComponent<NewMail>().InitMailIInfo(tempMail);
	}
	
	void ReceiveMailList(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
		{
			return;
		}
		
		JSONObject obj = data.result;
		
		JSONObject mailListJson = obj["mail_list"];
		
		// An empty list shows the mail-empty popup. No window is created, so m_kMail keeps its
		// previous value.
		if (mailListJson.Count == 0)
		{
			PopupControl popup = PopupControl.OneButton(AnimateUI.GetInstance().transform);
			popup.Message = Data.GetString_MSG("STRING_MSG_MAIL_EMPTY");
		}
		else
		{
			List<NewMailInfo> tempMail = new List<NewMailInfo>();
			for (int i = 0; i < mailListJson.Count; ++i)
			{
				NewMailInfo mail = new NewMailInfo();
				mail.m_iMailSeq			= mailListJson[i].GetInt("mailseq");
				mail.m_iSendUserAID	= mailListJson[i].GetInt("senderid");
				mail.m_szName				= mailListJson[i].GetString("sendername");
				mail.m_szTItle			= mailListJson[i].GetString("title");
				mail.m_bIsItem = mailListJson[i].GetInt("item_id_1") > 0;
				mail.m_bIsRead = mailListJson[i].GetString("readflag") == "Y" ? true : false;
				tempMail.Add(mail);
			}
			
			GameObject prefabComponent = (GameObject)ResManager.Instance.Load("UI/UI_NewMail");
			prefabComponent.transform.parent = AnimateUI.GetInstance().transform;
			prefabComponent.transform.localScale = Vector3.one;
			prefabComponent.transform.localPosition = Vector3.zero;
			AnimateUI.GetInstance().m_kMail = prefabComponent;
			prefabComponent.GetComponent<NewMail>().InitMailIInfo(tempMail);
		}
	}
	
	/// <summary>
	/// Fills the open mail window, so it needs an m_kMail created by an earlier list response.
	/// remaintime is passed on unchanged.
	/// </summary>
	void ReceiveMailDetail(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
		{
			return;
		}
		
		JSONObject obj = data.result;
		
		JSONObject mailDetailJson = obj["mail_detail"];
		int mailSeq = mailDetailJson.GetInt("mailseq");
		string sendername = mailDetailJson.GetString("sendername");
		string title = mailDetailJson.GetString("title");
		string bodytext = mailDetailJson.GetString("bodytext");
		int remainTimeHour = mailDetailJson.GetInt("remaintime");
		bool bReadflag = mailDetailJson.GetString("readflag") == "Y" ? true : false;
		
		int[] item = new int[5];
		int[] itemea = new int[5];
		int[] item_grade = new int[5];
		int[] item_level = new int[5];
		
		// The five attachment slots are numbered 1 to 5 in the JSON and stored 0-based. For
		// example, "itemea_3" goes to itemea[2].
		for (int i = 1; i <= 5; ++i)
		{
			item[i-1] = mailDetailJson.GetInt("item_id_" + i);
			itemea[i-1] = mailDetailJson.GetInt("itemea_" + i);
			item_grade[i-1] = mailDetailJson.GetInt("item_grade_" + i);
			item_level[i-1] = mailDetailJson.GetInt("item_level_" + i);
		}
		
		AnimateUI.GetInstance().m_kMail.GetComponent<NewMail>().SetDetailMailInfo
			(mailSeq, sendername, title,
			 bodytext, remainTimeHour,
			 item, itemea, item_grade, item_level, bReadflag);
	}

	/// <summary>
	/// Account info is updated first, and the mail's items are added to the inventory last.
	/// bMultiple comes from the window's m_bAllTake flag.
	/// </summary>
	void ReceiveMailOpen(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
		{
			return;
		}
		
		JSONObject obj = data.result;
		
		JsonSetAccountInfo(obj["account"], false);

		NewMail newMailCtrl = AnimateUI.GetInstance().m_kMail.GetComponent<NewMail>();

		bool bMultiple = AnimateUI.GetInstance().m_kMail.GetComponent<NewMail>().m_bAllTake;
		
		JSONObject getItemJson = obj["getitem"];

		// Both halves require bMultiple to be false, so this branch is the single-mail path and
		// the else branch is the take-all path.
		if( AnimateUI.GetInstance().m_kMail != null && bMultiple == false ||
			AnimateUI.GetInstance().m_kMail == null && bMultiple == false )
		{
			// A single mail with items shows the common reward popup and plays the reward sound. A
			// mail with no items closes the mail window instead.
			if (getItemJson.Count > 0)
			{
				GameObject prefabComponent = (GameObject)ResManager.Instance.Load("UI/UI_CommonReward");
				prefabComponent.transform.parent = AnimateUI.GetInstance().transform;
				prefabComponent.transform.localScale = Vector3.one;
				prefabComponent.transform.localPosition = Vector3.zero;
				prefabComponent.GetComponent<CommonReward>().InitItem(obj.Get("getitem"), false, false);
				SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", this.gameObject.transform);
			}
			else
			{
				GameObject.DestroyObject(AnimateUI.GetInstance().m_kMail);
			}
		}
		else
		{
			// When taking all, each gained item is forwarded to the window's GetItem, one by one.
			if( AnimateUI.GetInstance().m_kMail != null )
			for (int i = 0; i < getItemJson.Count; ++i)
			{
				AnimateUI.GetInstance().m_kMail.GetComponent<NewMail>().GetItem(getItemJson[i]);
			}
		}

		// newMailCtrl was captured before any destroy call. Unity destroys objects at the end of
		// the frame, so this component is still reachable here.
		newMailCtrl.DeleteMailItem();

		SetJsonAddItem(getItemJson, "ReceiveMailOpen", true, true);		
	}

	/// <summary>
	/// The server's list replaces the whole cached ignore list; nothing is merged.
	/// </summary>
	void ReceiveChatBlockAddDelete(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;

		GAME.GetInstance().ChatBlockList = data.result["chat_ignore_list"];
	}

	void ReceiveChatBlock(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;

		JSONObject obj = data.result;
		// The first response, while the cache is still null, only fills the cache and returns
		// without opening any window.
		if( GAME.GetInstance().ChatBlockList == null ) { GAME.GetInstance().ChatBlockList = obj["chat_ignore_list"]; return; }

		GAME.GetInstance().ChatBlockList = obj["chat_ignore_list"];

		// The block list window is created only when none is open and the chat control's
		// bDontOpenBlock flag is false.
		if ( AnimateUI.GetInstance().m_ChatBlock == null && GAME.GetInstance().Chat.GetComponent<UIChatControl>().bDontOpenBlock == false )
		{
			AnimateUI.GetInstance().m_ChatBlock = (GameObject)ResManager.Instance.Load("UI/UI_ChatBlockList");
			AnimateUI.GetInstance().m_ChatBlock.transform.parent = AnimateUI.GetInstance().gameObject.transform;
			AnimateUI.GetInstance().m_ChatBlock.transform.localScale = Vector3.one;
			AnimateUI.GetInstance().m_ChatBlock.transform.localPosition = Vector3.zero;
			// The layer is set to 13 if the inventory exists and then to 17 if a mission control
			// exists. When both exist, the second call wins.
			if( InventoryControl.GetInstance() != null ) NGUITools.SetLayer(AnimateUI.GetInstance().m_ChatBlock, 13);
			if( MissionControl.GetInstance() != null ) NGUITools.SetLayer(AnimateUI.GetInstance().m_ChatBlock, 17);
		}

		// bDontOpenBlock suppresses the window for one response only and is cleared here.
		// InitBlockList then refreshes any open window.
		if( GAME.GetInstance().Chat.GetComponent<UIChatControl>().bDontOpenBlock == true ) GAME.GetInstance().Chat.GetComponent<UIChatControl>().bDontOpenBlock = false;
		if( AnimateUI.GetInstance().m_ChatBlock ) AnimateUI.GetInstance().m_ChatBlock.GetComponent<UIChatBlock>().InitBlockList();
	}
	
	
	#region 공통 로그인 
	/// <summary>
	/// Returns false and starts a scene load for the account-missing code (CoLoadScene(false)) and
	/// for the two character-missing codes (CoLoadScene(true)). Any other code returns true.
	/// Callers run it before HttpErrorManager, so these codes reach the scene change instead of the
	/// generic error path.
	/// </summary>
	public bool CheckLoginCodeWithUI(HTTP.ERRORCODE resultcode)
	{
		switch (resultcode)
		{
		case HTTP.ERRORCODE.ACCOUNT_ID_NOT_FOUND:
			// 계정델이 필요하다. 타이틀화면으로 간다.
			StartCoroutine(LobbyControl.CoLoadScene(false));
			return false;
		case HTTP.ERRORCODE.CHARACTER_NOT_FOUND:
		case HTTP.ERRORCODE.ACCOUNT_ID_ALREAD_CREATED_BUT_NEED_CHARACTER_CREATE:
			// 게임은 로그인이 되었고 캐릭터델이 필요하다. 캐릭터 생성 화면으로 간다.
			StartCoroutine(LobbyControl.CoLoadScene(true));
			return false;
		default:
			return true;
		}
	}
	
	void RespondCreateAccount(WebRequest data)
	{
		if (!CheckLoginCodeWithUI(data.resultcode))
			return;
		
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;
		
		// The saved username comes from the request's own parameters, not from the server result.
		CALRERO.PlatformSupport.SaveAccountInfo(data.param.OptString("username"));
		LobbyControl.GetInstance().OpenClassSelect();
	}
	
	/// <summary>
	/// On success, the character purchase popup is destroyed if AnimateUI exists, and the game is
	/// set to home mode with stage 0. The indicator is shown, then a login is requested for the
	/// current AID, so the flow continues in RespondLogin.
	/// </summary>
	void RespondCreateCharacter(WebRequest data)
	{
		if (!CheckLoginCodeWithUI(data.resultcode))
			return;
		
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;

		if (AnimateUI.GetInstance() != null)
			Destroy(AnimateUI.GetInstance().BuyCharPopup);
		
		GAME.GetInstance().playMode = PLAY_MODE.HOME;
		GAME.GetInstance().StageID = 0;
		GAME.GetInstance().OpenIndicator(0);
		GetInstance().RequestLogin( GAME.CurrentAID );
	}


	void RespondLogin(WebRequest data)
	{
		// Runs as a coroutine because data loading is polled across several frames.
		StartCoroutine(CoRespondLogin(data));
	}

	IEnumerator CoRespondLogin(WebRequest data)
	{
		// login_day is read before any result check. A value of 8 or more sets bGroup3EventEnough,
		// even if the later checks end the login.
		int login_day = data.result.OptInt("login_day");

		if( login_day > 7 )
		{
			GAME.GetInstance().bGroup3EventEnough = true;
		}

		WaitForEndOfFrame waiter = new WaitForEndOfFrame();

		// The loading delay is zeroed, then StartLoad is polled once per end of frame until it
		// returns true. The result-code checks run only after loading finishes, so a failing login
		// still waits for the data load.
		Data.GetInstance().SetLoadingDelay( 0f );
		while(!Data.GetInstance().StartLoad())//Data파일 불러 오기
		{
			yield return waiter;
		}

		if (!CheckLoginCodeWithUI(data.resultcode))
			yield break;
		
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			yield break;
		
		//계정정보을 Gamemanager 에 저장
		GAME.GetInstance().IsLogin = true;
		
		SetCharacterBaseInfo(data);//Data 로딩 끝난후에 캐릭터 정보 넣어 줌(Listener 처리하는 구간때문에 Data챙겨준후 넣어 줌)
		InterGameTj();
	}

	/// <summary>
	/// Sends the initial server group ID, the current character's name and the selected character's
	/// level to the SDK plugin's Gb_TjEnterGame. It is called at the end of login, after
	/// SetCharacterBaseInfo, and logs the same values first.
	/// </summary>
	public void InterGameTj()
	{
		int nSevergroupID = NetClient.GetInstance().InitialServerGroupID;
		string playCharacterName = GAME.GetInstance().GetMyName();
		int playCharacterLevel = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
		UnityEngine.Debug.LogError("Unity Call Gb_Login"+nSevergroupID+playCharacterName+playCharacterLevel);
		SDK.Plugin.GetInstance().Gb_TjEnterGame(nSevergroupID, playCharacterName, playCharacterLevel);
	}
	
	public void RespondBossRaidActiveCheck( WebRequest data )
	{
		if (data.resultcode == 0)
			if( AnimateUI.GetInstance() != null )
			{
			}
	}
	
	#endregion
	
	/// <summary>
	/// Rebuilds the shop catalogue keyed by shop_item_id. Dictionary.Add throws on a repeated id,
	/// which ends the handler before SHOP_GOODS is replaced.
	/// </summary>
	public void RespondShopList(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;
		
		AnimateUI.GetInstance().IsUIIDMove = false;
		
		GAME.GetInstance().CloseIndicator(true);
		
		List<JSONObject> shopitemlist = data.result["shopitemlist"].list;
		
		Dictionary<int, ShopGoodsType> temp = new Dictionary<int, ShopGoodsType>();
		for (int i = 0; i < shopitemlist.Count; ++i)
		{
			ShopGoodsType item = ShopGoodsType.FromJson(shopitemlist[i]);
			temp.Add(item.shop_item_id, item);
		}
		Data.GetInstance().SHOP_GOODS = temp;
		
		JSONObject leftSubscriptionJson = data.result["leftsubscription"];
		// Each subscription block is applied only when its JSONObject tests true. Otherwise the
		// stored subscription id and days are left as they were.
		if (leftSubscriptionJson)
		{
			GAME.GetInstance().accountInfo.SubscriptionShopId = leftSubscriptionJson.GetLong("shop_item_id");
			GAME.GetInstance().accountInfo.SubscriptionLeftDays = leftSubscriptionJson.GetInt("left_day");
		}
		
		JSONObject leftWeekSubscriptionJson = data.result["leftweeksubscription"];
		if (leftWeekSubscriptionJson)
		{
			GAME.GetInstance().accountInfo.SubscriptionWeekShopId = leftWeekSubscriptionJson.GetLong("shop_item_id");
			GAME.GetInstance().accountInfo.SubscriptionWeekLeftDays = leftWeekSubscriptionJson.GetInt("left_day");
		}

		// Quick-buy info is built from the raw item list, not from the dictionary.
		GAME.GetInstance().SetQuickBuyInfo(shopitemlist);

		
		//하단 상점 초기화 요청 때문에 삽입

		if( AnimateUI.GetInstance() && AnimateUI.GetInstance().Shop )
		{
			ShopMainControl shopMainCtrl = AnimateUI.GetInstance().Shop.GetComponent<ShopControl>().ShopMain.GetComponent<ShopMainControl>();
			shopMainCtrl.MakeShopItemList(temp);
		}
		
	}
	
	/// <summary>
	/// Cash, gold and server time are overwritten from the "account" block, and the drawn items are
	/// added. The top bar is refreshed if a PointData is found. Gacha state is updated with the
	/// current UTC time. The result is shown for the gacha_type taken from the request parameters.
	/// </summary>
	public void RespondDrawGacha(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;
		
		JSONObject result = data.result;
		var accountInfo = GAME.GetInstance().accountInfo;
		
		var accountJson = result["account"];
		accountInfo.nCash = accountJson["cash"].i;
		accountInfo.nGold = accountJson["gold"].i;
		accountInfo.nServerTime = accountJson["servertime"].i;
		
		var item = SetJsonAddItem(result["getitem"], "RespondDrawGacha", true, true);
		PointData pointData = AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>();
		if (pointData != null)
		{
			pointData.PointUpdateAll();
		}

		CALRERO.GachaTraits.UpdateGachaState(result["gacha_info"], DateTime.UtcNow);
		
		
		AnimateUI.GetInstance().ShowGachaResult((GACHA_TYPE)data.param.GetInt("gacha_type"), item);
	}

	//제단
	private void ReceiveSoulDisassemble(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
		{
			return;
		}
		
		JSONObject obj = data.result;
		
		// The change is computed before the stored value is overwritten. For example, 100 held
		// locally and 130 returned gives 30, which is passed to StartEffect.
		int nMullyangChange = obj.GetInt("retblackmarketpoint") - GAME.GetInstance().accountInfo.nBlackMarketPoint;
		GAME.GetInstance().accountInfo.nBlackMarketPoint = obj.GetInt("retblackmarketpoint");

		AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("SoulDust", GAME.GetInstance().accountInfo.nBlackMarketPoint);
		
		//제단으로 창기 Active soul
		JSONObject activeJson = obj["active_soul_info_list"];
		// Each returned active soul is stored for the account's selected character index. While
		// SoulControl exists, SoulMgr's selected index is used instead.
		for (int i = 0; i < activeJson.Count; ++i)
		{
			Soul soul = GetJsonSkillSoulInfo(activeJson[i], 0);
			
			int selectedCharIndex = GAME.GetInstance().accountInfo.nSelectedCharIndex;
			
			if (SoulControl.GetInstance() != null)
			{
				selectedCharIndex = GAME.GetInstance().SoulMgr.SelectedCharIndex;
			}
			
			GAME.GetInstance().SoulMgr.SetSoulParts(selectedCharIndex, soul);
		}
		
		// The grind view is reinitialised before the effect plays with the point change computed
		// above.
		SoulGrindControl.GetInstance().InitSoulGrind();
		
		SoulGrindControl.GetInstance().StartEffect(nMullyangChange);
	}
	
	private void ReceiveCommonShopList(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
		{
			return;
		}
		
		JSONObject obj = data.result;
		
		// The shop type must be set in AnimateUI.m_eShopType before this response arrives. It
		// chooses both the window to open and how the whole result is parsed.
		AnimateUI.GetInstance().OpenCommonShop(AnimateUI.GetInstance().m_eShopType);
		CommonShopMain shopMainWnd = AnimateUI.GetInstance().CommonShop.GetComponent<CommonShopMain>();
		shopMainWnd.InitShopData(obj, AnimateUI.GetInstance().m_eShopType);
	}
	
	/// <summary>
	/// After a purchase, the account is updated and the top bar refreshed when present. Items are
	/// added with the third flag false, souls are refreshed and a success popup is shown. The
	/// bought shop_item_id, taken from the request parameters, then updates the shop window.
	/// </summary>
	private void ReceiveCommonShopBuy(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
		{
			return;
		}
		
		JSONObject obj = data.result;
		
		JsonSetAccountInfo(obj["account"], false);

		// 상점에서 구매후 상단 UI 포인트 동기화 시키는 구문.

		PointData pointData = AnimateUI.GetInstance() != null ? AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>() : null;
		if (pointData != null)
		{
			pointData.PointUpdateAll();
		}
		
		SetJsonAddItem(obj["getitem"], "ReceiveCommonShopBuy", false, true);

		//혹시나해서 넣은 영혼 재분배
		GAME.GetInstance().SoulMgr.CheckSoulRefresh();

		PopupControl popup = PopupControl.OneButton(AnimateUI.GetInstance().transform);
		popup.Message = Data.GetString_MSG("STRING_MSG_SHOP_BUY_SUCCESS");
		
		AnimateUI.GetInstance().CommonShop.GetComponent<CommonShopMain>().UpdateShopData(data.param.OptInt("shop_item_id"));
	}
}
