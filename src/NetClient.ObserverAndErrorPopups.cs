/*
 * Applies max-HP notifications to player pawns and their on-screen HP, turns overlord, match and
 * join failure codes into localized popups with follow-up actions, and switches the guild-war
 * observer camera among eligible teammates. Popup requests flow through PopupHandling into
 * ShowMsgPopupWithComfirmAction, which runs an immediate callback, finds or loads a UI root, then
 * shows a one- or two-button popup with confirm and cancel callbacks. Match end tears down network
 * state in a fixed order and sends a server change when the match was global. Notices are
 * reconciled by index, and repeating ones are re-posted by coroutines stored on each ChatData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class NetClient : MonoBehaviour
{
	#region MaxHp
	/// <summary>
	/// Applies a server max-HP change to the matching net player; when no player is found nothing
	/// changes. The HP display refreshed depends on mode: 1vs1-like modes update the name board
	/// slot, multiplayer refreshes the multi-character HP and then the character UI, and other
	/// modes refresh only the character UI.
	/// </summary>
	public void OnScNotiMaxHP(scNotiMaxHP scData)
	{
		NetPlayer netPlayer = findNetPlayerBy(scData.TargetEntity);
		if (netPlayer != null) {
			// HPMax is set before HP, and the player UI is refreshed after both so it reads the
			// new pair.
			netPlayer.pawn.stat.HPMax = scData.AfterHPMax;
			netPlayer.pawn.stat.HP = scData.CurHP;
			netPlayer.pawn.updatePlayerUI();
			//player name board HP
			if(GAME.GetInstance().is1VS1Like())
			{
				
				// PlayerIndex is 1-based here, so player 2 updates slot 1 of battle1vs1PlayerInfo.
				GetInstance().battle1vs1PlayerInfo[netPlayer.PlayerIndex - 1].MaxHpchange(scData.CurHP, scData.AfterHPMax);
			}
			else if( GAME.GetInstance().isMultiPlayMode() )
			{
				netPlayerMultiCharHP(scData.TargetEntity);
				
				netPlayer.pawn.updateHPOfUI_Character();
			}
			else
			{
				netPlayer.pawn.updateHPOfUI_Character ();
			}
		}
	}
	#endregion
	
	
	#region NpcPosition
	public void OnScNotiMaxTryCntPosition(scNotiNpcMaxTryCntPosition scData)
	{
	}
	#endregion
	
	/// <summary>
	/// The token is saved locally only when resultCode is 0; any other code stores nothing.
	/// </summary>
	public void OnScRegistPushToken(scRegistPushToken scData)
	{
		if(scData.resultCode == 0)
		{
			PushPlugin.Instance.SavePushToken();
		}
		else
		{
		}
	}
	
	/// <summary>
	/// The int is cast to the overlord failure enum. Only the ticket-low, level-low and daily-limit
	/// codes show a popup, and ticket-low uses a web message that links to the ticket shop UI.
	/// </summary>
	public void ErrorForLOM( int index )
	{
		switch( (scOverlordFail.E_OVERLORD_RESULT)index )
		{
			case scOverlordFail.E_OVERLORD_RESULT.E_OVERLORDSTART_FAIL_SERVER_ERROR:
			{
			}
			break;
			case scOverlordFail.E_OVERLORD_RESULT.E_OVERLORDSTART_FAIL_TICKET_LOW:
			{
				HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().transform, Data.GetString_MSG("STRING_MSG_BATTLE_RANKING_NEEDMORTICKET"), CALRERO.UI_ID.SHOP_TICKET); 

			}
			break;
			case scOverlordFail.E_OVERLORD_RESULT.E_OVERLORDSTART_FAIL_LEVEL_LOW:
			{
				
				showMessagePopup(AnimateUI.GetInstance().transform, Data.GetString_MSG("STRING_MSG_BATTLE_RANKING_LOW_LEVEL"));
			}
			break;
			case scOverlordFail.E_OVERLORD_RESULT.E_OVERLORDSTART_FAIL_ALREADY_JOIN_ROOM:
			{
			}
			break;
			case scOverlordFail.E_OVERLORD_RESULT.E_OVERLORDSTART_FAIL_DAILY_PLAY_LIMIT_CNT_EXCEED:
			{
				showMessagePopup(AnimateUI.GetInstance().transform, Data.GetString_MSG("STRING_MSG_BATTLE_RANKING_OVER_ENTER"));
			}
			break;
			case scOverlordFail.E_OVERLORD_RESULT.E_OVERLORDSTART_FAIL_NOT_OPEN_TIME:
			{
			}
			break;
			case scOverlordFail.E_OVERLORD_RESULT.E_OVERLORDSTART_FAIL_NOT_SET_AID:
			{
			}
			break;
			case scOverlordFail.E_OVERLORD_RESULT.E_OVERLORDSTART_FAIL_INVALID_AID:
			{
			}
			break;
		}
	}
	/// <summary>
	/// Gathers join data for other players on my team from multiCharManager, skipping my own
	/// entity. An entity with no NetPlayer counts as not same team, so it lands in
	/// GetEnemyTeamJoinData instead.
	/// </summary>
	public List<JoinMultiData> GetSameTeamJoinData()
	{
		List<JoinMultiData> data = new List<JoinMultiData>();
		foreach(JoinMultiData j in NetClient.GetInstance().multiCharManager.dic.Values)
		{
			if(j.scJoinMultiData.Entity != NetClient.GetInstance().myEntity)
			{
				if(isSameTeamNetPlayer(j.scJoinMultiData.Entity))
				{
					data.Add(j);
				}
			}
		}
		return data;
	}
	/// <summary>
	/// The complement of GetSameTeamJoinData over the same entries, again skipping my own entity.
	/// </summary>
	public List<JoinMultiData> GetEnemyTeamJoinData()
	{
		List<JoinMultiData> data = new List<JoinMultiData>();
		foreach(JoinMultiData j in NetClient.GetInstance().multiCharManager.dic.Values)
		{
			if(j.scJoinMultiData.Entity != NetClient.GetInstance().myEntity)
			{
				if(isSameTeamNetPlayer(j.scJoinMultiData.Entity) == false)
				{
					data.Add(j);
				}
			}
		}
		return data;
	}
	
	/// <summary>
	/// Compares the team type of the entity's pawn with my pawn's; returns false when the entity is
	/// not in netPlayers.
	/// </summary>
	private bool isSameTeamNetPlayer(uint entity)
	{
		if(netPlayers.ContainsKey(entity))
		{
			return netPlayers[entity].pawn.teamType == myPlayer.pawn.teamType;
		}
		else
		{
			return false;
		}
	}

	#region Name_Color_Board
	/// <summary>
	/// Each colour is given on a 0–255 scale divided by 255; for example NAME_TEAM (30, 255, 0)
	/// becomes about (0.118, 1, 0). GUILD_ME and GUILD_TEAM share one colour, and any kind not
	/// listed falls back to the NAME_ME colour.
	/// </summary>
	private Color GetColor(UI_STRING_COLOR type)
	{
		switch(type)
		{
			case UI_STRING_COLOR.NAME_ME:
				return new Color(240 / 255f, 220 / 255f, 200 / 255f, 255 / 255f);
			case UI_STRING_COLOR.NAME_TEAM:
				return new Color(30 / 255f, 255 / 255f, 0 / 255f);
			case UI_STRING_COLOR.NAME_ENEMY:
				return new Color(150 / 255f, 0 / 255f, 0 / 255f);
			case UI_STRING_COLOR.GUILD_ME:
				return new Color(0 / 255f, 255 / 255f, 200 / 255f);
			case UI_STRING_COLOR.GUILD_TEAM:
				return new Color(0 / 255f, 255 / 255f, 200 / 255f);
			case UI_STRING_COLOR.GUILD_ENEMY:
				return new Color(225 / 255f, 75 / 255f, 0 / 255f);
		}
		
		return new Color(240 / 255f, 220 / 255f, 200 / 255f, 255 / 255f);//NAME_ME
	}
	#endregion
	
	
		
	#region GW_ObserverCamera
	/// <summary>
	/// Clears the camera marks on teammates' gauges, then observes the first eligible teammate.
	/// When none qualifies (0 returned), bObservingMode keeps its previous value and no camera is
	/// set.
	/// </summary>
	public void ChangeObservingMode()
	{
		ResetAllObserverCameraIcon();
		uint newEntity = GetValidSameTeamEntity();
		if(newEntity > 0)
		{
			bObservingMode = true;
			setObserverCamera(newEntity);
		}
	}
	
	/// <summary>
	/// Acts only while observing. An unknown username resolves to 0 and the camera stays where it
	/// was, though the icons have already been reset.
	/// </summary>
	public void ChangeObserveeByName(string username)
	{
		if(bObservingMode)
		{
			ResetAllObserverCameraIcon();
			uint entity = GetEntityByUserNameInNetPlayers(username);
			if(entity > 0)
			{
				setObserverCamera(entity);
			}
		}
	}
	
	/// <summary>
	/// Walks the same-team names, skipping my own account, and returns the first entity whose pawn
	/// is alive or whose dead pawn still has a live slot in multiCharManager (slot &gt; -1). The
	/// order of the name array decides which teammate is chosen; 0 means none qualifies.
	/// </summary>
	private uint GetValidSameTeamEntity()
	{
		string[] sameTeamNameAll = myGwMatchInfo.GetSameTeamNameAll(GAME.GetInstance().accountInfo.strAccountName);
		
		foreach (string name in sameTeamNameAll)
		{
			if(name != GAME.GetInstance().accountInfo.strAccountName)
			{
				uint entity = GetEntityByUserNameInNetPlayers(name);
				if(entity > 0)
				{
					if( !netPlayers[entity].isPawnDie() )
					{
						return entity;
					}
					else
					{
						int slot = multiCharManager.GetLiveSlot(entity);
						if( slot > -1 )
						{
							return entity;
						}
					}
				}
			}
		}
		//no valid ones
		return 0;
	}
	
	/// <summary>
	/// Uses the same eligibility rule as GetValidSameTeamEntity to show the camera icon on each
	/// eligible teammate's HP gauge.
	/// </summary>
	private void showAllObserverCameraIcon(string[] sameTeamNameAll )
	{
		foreach (string name in sameTeamNameAll)
		{
			
			if(name != GAME.GetInstance().accountInfo.strAccountName)
			{
				uint entity = GetEntityByUserNameInNetPlayers(name);
				if(entity > 0)
				{
					if( !netPlayers[entity].isPawnDie() )
					{
						UnityEngine.Object.FindObjectOfType<HPGageGroupControl>().ShowCameraIcon(entity, true);
	                }
					else
					{
						int slot = multiCharManager.GetLiveSlot(entity);
						if( slot > -1 )
						{
							UnityEngine.Object.FindObjectOfType<HPGageGroupControl>().ShowCameraIcon(entity, true);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Applies the same eligibility filter but turns the camera-set flag off on each eligible
	/// teammate's gauge, so a new observee can be marked afterwards.
	/// </summary>
	private void ResetAllObserverCameraIcon()
	{
		string[] sameTeamNameAll = myGwMatchInfo.GetSameTeamNameAll(GAME.GetInstance().accountInfo.strAccountName);
		foreach (string name in sameTeamNameAll)
		{
			if(name != GAME.GetInstance().accountInfo.strAccountName)
			{
				uint entity = GetEntityByUserNameInNetPlayers(name);
				if(entity > 0)
				{
					if( !netPlayers[entity].isPawnDie() )
					{
						UnityEngine.Object.FindObjectOfType<HPGageGroupControl>().UseCameraSet(entity, false);
					}
					else
					{
						int slot = multiCharManager.GetLiveSlot(entity);
						if( slot > -1 )
						{
							UnityEngine.Object.FindObjectOfType<HPGageGroupControl>().UseCameraSet(entity, false);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Linear search by UserName. Returns 0 when no match is found, which is why callers treat
	/// entity 0 as no player.
	/// </summary>
	private uint GetEntityByUserNameInNetPlayers(string username)
	{
		//scGwMatchInfo에 저장되있는 username을 Entity로 변경해주는 메서드
		foreach(NetPlayer netPlayer in netPlayers.Values)
		{
			if(netPlayer.UserName == username)
			{
				return netPlayer.Entity;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Reads the player's spawn node: nodes up to 2 give team ONE and higher nodes give TWO, so
	/// node 3 is TWO. The name must be a key, or the dictionary indexer throws
	/// KeyNotFoundException.
	/// </summary>
	private CALRERO.TEAM_TYPE GetGuildWarTeamByName(string username)
	{
		int node = guildWarSpawnPointDic[username];
		return node <= 2 ? CALRERO.TEAM_TYPE.ONE : CALRERO.TEAM_TYPE.TWO;
	}
	
	/// <summary>
	/// Both names go through the same lookup, so my own account name must also be present in
	/// guildWarSpawnPointDic.
	/// </summary>
	private bool IsGuildWarSameTeamByName(string username)
	{
		return GetGuildWarTeamByName(username) == GetGuildWarTeamByName(GAME.GetInstance().accountInfo.strAccountName);
	}
	#endregion GW_ObserverCamera
	
	
	
	
	
	/// <summary>
	/// My own entity counts as valid even though it is checked apart from netPlayers.
	/// </summary>
	public bool isValidEntity(uint targetEntity)
	{
		if(targetEntity == myEntity)
			return true;
		else
			return netPlayers.ContainsKey(targetEntity);
	}
	
	/// <summary>
	/// Matching counts as global whenever the current group id differs from the one recorded by
	/// SetInitialServerGroupID.
	/// </summary>
	public bool IsGlobalMatching()
	{
		return (InitialServerGroupID != GlobalServerInfo.serverGroupID);
	}
	
	/// <summary>
	/// Sets both ids together, so IsGlobalMatching returns false right after this call.
	/// </summary>
	public void SetInitialServerGroupID(int newServerGroupID)
	{
		InitialServerGroupID = newServerGroupID;
		GlobalServerInfo.serverGroupID = newServerGroupID;
	}
	
	/// <summary>
	/// Returns the other player's web server as "ip:port", or null when the group id fails
	/// ServerData.isValidID.
	/// </summary>
	public string GetOtherPlayerWebIP()
	{
		if( ServerData.isValidID(otherPlayerServerGroupID) )
		{
			ServerData groupServer = FindServerGroup(otherPlayerServerGroupID);
			
			return groupServer.web_server.ip + ":" + groupServer.web_server.port;
		}
		return null;
	}

	/// <summary>
	/// Disables the battle result buttons before navigating to the requested UI.
	/// </summary>
	private void popupCB_GoUI(CALRERO.UI_ID uiID)
	{
		EnableBattleResultBtns(false);
		GAME.GetInstance().GoUI(uiID);
	}

	/// <summary>
	/// Touches only one result control: the 1vs1 one if present, otherwise the free-battle one.
	/// When neither exists, nothing happens.
	/// </summary>
	private void EnableBattleResultBtns(bool bEnable)
	{
		if(FindObjectOfType<BattleResult1vs1Control>() != null)
			FindObjectOfType<BattleResult1vs1Control>().SetBtnState(bEnable);
		else if(FindObjectOfType<BattleResultFreeControl>() != null)
			FindObjectOfType<BattleResultFreeControl>().SetBtnState(bEnable);
	}

	/// <summary>
	/// Sends the squad exit before opening the ticket shop.
	/// </summary>
	private void popupCB_loadTicketShopinSquad()
	{
		SendGwExitSquad();
		GAME.GetInstance().GoUI(CALRERO.UI_ID.SHOP_TICKET );
	} 
	#region popup
	
	public void ShowMsgPopupByStringMsg(string stringMsg)
	{
		Transform uiParentTransform = FindObjectOfType<UIRoot>().gameObject.transform;
		showMessagePopup(uiParentTransform, stringMsg);
	}

	
	/// <summary>
	/// instantAction runs first, before any UI lookup, so its effects happen even if no popup
	/// appears. stringCode is a message key resolved through Data.GetString_MSG, unlike
	/// ShowMsgPopupByStringMsg, which takes already resolved text.
	/// </summary>
	public void ShowMsgPopupWithComfirmAction(string stringCode, PopupControl.ButtonClicked instantAction, PopupControl.ButtonClicked confirmAction, bool bTwoBtn, PopupControl.ButtonClicked cancelAction = null)
	{
		if(instantAction != null)
			instantAction.Invoke();

		Transform uiParentTransform = CALRERO.NGUIExtensions.FindUIRoot();
				
		if(uiParentTransform == null)
		{
			// This is the fallback parent when no UI root is found in the scene.
			GameObject dummyUIGameObject = ResManager.Instance.Load("UI/UI_HUD_Dummy") as GameObject;
			uiParentTransform = dummyUIGameObject.GetComponent<UIRoot>().gameObject.transform;
		}
		
		if(uiParentTransform != null)
		{
			showMessagePopup(uiParentTransform, Data.GetString_MSG(stringCode), bTwoBtn, confirmAction, cancelAction);
		}
		else
		{
		}
	}
	
	/// <summary>
	/// Deactivates every UIAnchor object under "UI_Loading", but only when that object exists and
	/// has at least one anchor.
	/// </summary>
	public void CheckUILoadingAndHideAction()
	{
		if( GameObject.Find("UI_Loading") != null && GameObject.Find("UI_Loading").GetComponentInChildren<UIAnchor>() != null && GameObject.Find("UI_Loading").GetComponentInChildren<UIAnchor>().gameObject != null)
		{
			UIAnchor[] uia = GameObject.Find("UI_Loading").GetComponentsInChildren<UIAnchor>();
			
			foreach(UIAnchor u in uia)
			{
				u.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Maps each handling kind to a message key, an immediate action and a confirm action. For
	/// example, TICKET_SHORTAGE re-enables the result buttons now and, on confirm, disables them
	/// and opens the ticket shop; RECONNECT clears bMatching now and goes home on confirm. uiID is
	/// used only by GO_UI_BY_JOIN_FAIL and IN_TOWN, and stringCode is ignored by cases with a fixed
	/// key.
	/// </summary>
	public void PopupHandling( E_HANDLING type, string stringCode = null, CALRERO.UI_ID uiID = CALRERO.UI_ID.NONE )
	{
		switch( type )
		{
			case E_HANDLING.TICKET_SHORTAGE:
				ShowMsgPopupWithComfirmAction(stringCode, ()=>{EnableBattleResultBtns(true);}, ()=>{ popupCB_GoUI(CALRERO.UI_ID.SHOP_TICKET ); }, true);
				break;
			case E_HANDLING.GUILDWAR_TICKET_SHORTAGE:
                ShowMsgPopupWithComfirmAction("STRING_MSG_GUILD_G3VS3_BUYSCROLLDIRECT", () => { EnableBattleResultBtns(true); }, popupCB_loadTicketShopinSquad, true);
				break;
			case E_HANDLING.RECONNECT:
				ShowMsgPopupWithComfirmAction("STRING_MSG_CONNECT_ERROR", ()=>{bMatching = false;}, popupCB_loadHome, false );
				break;
			case E_HANDLING.GO_UI_BY_JOIN_FAIL:
				ShowMsgPopupWithComfirmAction(stringCode, null, ()=>{GAME.GetInstance().GoUI(uiID);}, false );
				break;
			case E_HANDLING.IN_TOWN:
				ShowMsgPopupWithComfirmAction(stringCode, null, ()=>{GAME.GetInstance().GoUI(uiID);}, false );
				break;
			case E_HANDLING.FORCE_TO_LOCAL_SERVER_SNAIL_LOGIN:
					// The reconnect-prevention flag and the exit flag are set immediately, and
					// confirm resets the game and returns to login.
					ShowMsgPopupWithComfirmAction("STRING_MSG_CONNECT_ERROR", ()=>{SetPreventReconnectFlag(); GAME.GetInstance().bNeedExitGame = true;}, GAME.GetInstance().ResetGameAndGoLogin, false );

				break;
			case E_HANDLING.ACCOUNT_ID_ALREADY_LINKED:
				// Two-button popup: confirm keeps the already linked ID, while cancel signs out of
				// all SP and sends the forced cancel of the platform type change.
				ShowMsgPopupWithComfirmAction(stringCode, null, UseAlreadyLinkedID, true, delegate { SingOutFromAllSP(); SendDORVAFENCancelChangePlatformTypeForce(); });
				break;
		}
	}	
			
	#endregion
	
	
	/// <summary>
	/// Ticket low, missing AID, not enough cash, daily limit while a 1vs1 result screen is open,
	/// and not-open-time are handled first. Every other result maps to one message key, with
	/// bGuildWar choosing guild text for fail, server error and already-joined. The daily-limit
	/// code with no 1vs1 result control reaches the switch and only shows its message.
	/// </summary>
	private void ProcMatchError(E_MATCH_RESULT matchResult, bool bGuildWar = false)
	{
		if(matchResult == E_MATCH_RESULT.MATCH_TICKET_LOW)
		{
			PopupHandling(E_HANDLING.TICKET_SHORTAGE, "STRING_MSG_PVP_TICKET_SHORTAGE");
		}
		else if(matchResult == E_MATCH_RESULT.MATCH_NOT_SET_AID)
		{
			PopupHandling(E_HANDLING.FORCE_TO_LOCAL_SERVER_SNAIL_LOGIN);
		}
		else if(matchResult == E_MATCH_RESULT.MATCH_NOT_ENOUGH_CASH)
		{
			PopupHandling(E_HANDLING.IN_TOWN, "STRING_MSG_PVP_GLADIATOR_NEEDRUBY", CALRERO.UI_ID.SHOP_RUBY);
		}
		else if(matchResult == E_MATCH_RESULT.MATCH_DAILY_PLAY_LIMIT_CNT_EXCEED && FindObjectOfType<BattleResult1vs1Control>() != null)
		{
			ShowMsgPopupByStringMsg(Data.GetString_MSG("STRING_MSG_ERROR_ENTER_COUNT_OVER"));
			// Re-enables the exit and player info buttons on the result screen after the limit
			// popup.
			FindObjectOfType<BattleResult1vs1Control>().EnableExitAndPlaerInfoBtn();
		}
		else if(matchResult == E_MATCH_RESULT.MATCH_NOT_OPEN_TIME)
		{
			// uiID keeps its default NONE here, so confirm calls GoUI with NONE.
			PopupHandling (E_HANDLING.IN_TOWN, "STRING_MSG_BATTLE_FREEFORALL_CLOSE");
		}
		else
		{
			string stringMsg = null;
			switch(matchResult)
			{
				case E_MATCH_RESULT.MATCH_FAIL:
					stringMsg = Data.GetString_MSG(bGuildWar ? "STRING_MSG_GUILD_G3VS3_SVRMATCHINGERROR" : "STRING_MSG_ERROR_MATCH_CANCEL_FAIL");
					break;
				case E_MATCH_RESULT.MATCH_SERVER_ERROR:
					stringMsg = Data.GetString_MSG(bGuildWar ? "STRING_MSG_GUILD_G3VS3_SVRMATCHINGERROR" : "STRING_MSG_DB_ERROR");
					break;
				case E_MATCH_RESULT.MATCH_LEVEL_LOW:
					stringMsg = Data.GetString_MSG("STRING_MSG_BATTLE_RANKING_LOW_LEVEL");
					break;
				case E_MATCH_RESULT.MATCH_ALREADY_JOIN_ROOM:
					stringMsg = Data.GetString_MSG(bGuildWar ? "STRING_MSG_GUILD_G3VS3_ALREADYTEAMHAVE" : "STRING_MSG_GUILD_G3VS3_INBATTLE");
					break;
				case E_MATCH_RESULT.MATCH_FRIEND_NOT_CONNECTED:
					stringMsg = Data.GetString_MSG("STRING_MSG_FRIEND_BATTLE_LOGOUT");
					break;
				case E_MATCH_RESULT.MATCH_FRIEND_DECLIEN:
					stringMsg = Data.GetString_MSG("STRING_MSG_FRIEND_BATTLE_REJECT");	
					break;
				case E_MATCH_RESULT.MATCH_FRIEND_BUSY:
					stringMsg = Data.GetString_MSG("STRING_MSG_FRIEND_BATTLE_CONDITION");
					break;
				case E_MATCH_RESULT.MATCH_FRIEND_PVP_OFF:
					stringMsg = Data.GetString_MSG("STRING_MSG_FRIEND_BATTLE_REJECT");
					break;
				case E_MATCH_RESULT.MATCH_RUBY_PVP_NOT_ENOUGH_RUBY:
					stringMsg = Data.GetString_MSG("STRING_MSG_GACHA_006");
					break;
				case E_MATCH_RESULT.MATCH_DAILY_PLAY_LIMIT_CNT_EXCEED:
					stringMsg = Data.GetString_MSG("STRING_MSG_ERROR_ENTER_COUNT_OVER");
					break;
				case E_MATCH_RESULT.MATCH_PVP_GUILD_REJOIN_TIME_LEFT:
					stringMsg = Data.GetString_MSG("STRING_MSG_GUILD_COOLTIME_LEFT"); 
					break;
				case E_MATCH_RESULT.MATCH_FAIL_NO_SQUAD: 
					stringMsg = Data.GetString_MSG("STRING_MSG_ERROR_MATCH_FAIL_NO_SQUAD");
					break;
				case E_MATCH_RESULT.MATCH_FAIL_ACCOUNT_DATA_LOADING:
					{
						stringMsg = Data.GetString_MSG("STRING_MSG_ERROR_MATCH_FAIL_ACCOUNT_DATA_LOADING");
					}
					break;
				case E_MATCH_RESULT.MATCH_WEB_REQUEST_ERROR:
					{
						stringMsg = Data.GetString_MSG("STRING_MSG_ERROR_MATCH_WEB_REQUEST_ERROR");
					}
					break;
				case E_MATCH_RESULT.MATCH_FAIL_NOT_SET_GUILD:
					{
						stringMsg = Data.GetString_MSG("STRING_MSG_ERROR_MATCH_FAIL_NOT_SET_GUILD");
					}
					break;
				case E_MATCH_RESULT.MATCH_ALEADY_REQUESTED:
					{
						stringMsg = Data.GetString_MSG("STRING_MSG_ERROR_MATCH_ALEADY_REQUESTED");
					} 
					break;
				case E_MATCH_RESULT.MATCH_INVALID_PVPTYPE:
					{
						stringMsg = Data.GetString_MSG("STRING_MSG_ERROR_MATCH_INVALID_PVPTYPE");
					}
					break;
				case E_MATCH_RESULT.MATCH_NOT_SET_SERVERGROUPID:
					{
						stringMsg = Data.GetString_MSG("STRING_MSG_ERROR_MATCH_NOT_SET_SERVERGROUPID");
					}
					break;
				case E_MATCH_RESULT.MATCH_CANCEL_FAIL_NO_SQUAD:
					{
						stringMsg = Data.GetString_MSG("STRING_MSG_ERROR_MATCH_CANCEL_FAIL_NO_SQUAD");
					}
					#region Cancel_Enable
						// Each cancel failure also closes the waiting UI in addition to showing
						// its message.
						showWaitingUI(false, false);
					#endregion
					break;
				case E_MATCH_RESULT.MATCH_CANCEL_FAIL_NOT_FOUND_AID:
					{
						stringMsg = Data.GetString_MSG("STRING_MSG_ERROR_MATCH_CANCEL_FAIL_NOT_FOUND_AID");
					}
					#region Cancel_Enable
						showWaitingUI(false, false);
					#endregion
					break;
				case E_MATCH_RESULT.MATCH_CANCEL_FAIL:
					{
						stringMsg = Data.GetString_MSG("STRING_MSG_ERROR_MATCH_CANCEL_FAIL");
					}
					#region Cancel_Enable
						showWaitingUI(false, false);
					#endregion
					break;
			}
			
			// Results not listed leave stringMsg null, so no popup is shown.
			if(stringMsg != null)
				ShowMsgPopupByStringMsg(stringMsg);
		}
	}
	
	/// <summary>
	/// Resets the camera target first, then picks the return UI for the current sub mode; other sub
	/// modes keep NONE. Each listed join result shows its message and goes to that UI on confirm,
	/// and unlisted results show nothing.
	/// </summary>
	private void ProcJoinError(E_JOIN_RESULT joinResult)
	{
		CALRERO.UI_ID returnUI = CALRERO.UI_ID.NONE;
		checkCameraControllerAndTarget();
		switch(GAME.GetInstance().playSubMode)
		{
			case CALRERO.PLAY_SUB_MODE.BATTLE_FREE:
				returnUI = CALRERO.UI_ID.PVP_RANKING_FREE;
				break;
			case CALRERO.PLAY_SUB_MODE.BATTLE_1VS1:
				returnUI = CALRERO.UI_ID.PVP_RANKING_1VS1;
				break;
			case CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM:
				returnUI = CALRERO.UI_ID.PVP_RANKING_TEAM;
				break;
			case CALRERO.PLAY_SUB_MODE.BATTLE_RUBY:
				returnUI = CALRERO.UI_ID.PVP_RUBY_BATTLE;
				break;
			case CALRERO.PLAY_SUB_MODE.BATTLE_PARTY:
				returnUI = CALRERO.UI_ID.PVP_PARTY;
				break;
		}
		
		switch(joinResult)
		{
			case E_JOIN_RESULT.eRoomJoinFail:
				PopupHandling(E_HANDLING.GO_UI_BY_JOIN_FAIL, "STRING_MSG_ERROR_PCENEMY_NOTEXIST", returnUI);
				break;
			case E_JOIN_RESULT.eRoomJoinMemberFull:
				PopupHandling(E_HANDLING.GO_UI_BY_JOIN_FAIL, "STRING_MSG_PVP_NOENTERANCE", returnUI);
				break;
			case E_JOIN_RESULT.eRoomJoinExistCharName:
				PopupHandling(E_HANDLING.GO_UI_BY_JOIN_FAIL, "STRING_MSG_ERROR_EROOMJOINEXISTCHARNAME", returnUI);
				break;
			case E_JOIN_RESULT.eRoomJoined:
				PopupHandling(E_HANDLING.GO_UI_BY_JOIN_FAIL, "STRING_MSG_ERROR_EROOMJOINED", returnUI);
				break;
			case E_JOIN_RESULT.eTownJoined:
				PopupHandling(E_HANDLING.GO_UI_BY_JOIN_FAIL, "STRING_MSG_ERROR_ETOWNJOINED", returnUI);
				break;
			case E_JOIN_RESULT.eRoomJoinRoomNotExists:
				PopupHandling(E_HANDLING.GO_UI_BY_JOIN_FAIL, "STRING_MSG_ERROR_EROOMJOINROOMNOTEXISTS", returnUI);
				break;
			case E_JOIN_RESULT.eRoomJoinNoReservation:
				PopupHandling(E_HANDLING.GO_UI_BY_JOIN_FAIL, "STRING_MSG_ERROR_EROOMJOINNORESERVATION", returnUI);
				break;
		}
	}
	
	private void checkCameraControllerAndTarget ()
	{
		if( GAME.GetInstance().CameracontrollerObj == null )
		{
			// Loaded when missing so the GetComponent call below has an object to read.
			GAME.GetInstance().CameracontrollerObj = ResManager.Instance.Load("Character/CameraControllerObj") as GameObject;
		}
						
		CameraController cameraController = GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>();
		// Requires startPoints to hold at least one entry; the camera is aimed at the first start
		// point.
		cameraController.targetTR = startPoints[0].transform;
	}
	
	/// <summary>
	/// Tears down in order: it sends leave, clears matching, stops the UDP heartbeat, and clears
	/// buffs and drops. It then tells the mode's HUD the match ended and calls stopMatch. For a
	/// global match, a server change is sent last.
	/// </summary>
	private void ProcMatchEnd()
	{
		SendLeave();
		bMatching = false;
		stopUDPHeartBeat();
		clearAllNetPlayerBuffState();
		dropItemList.Clear();

		switch(GAME.GetInstance().playSubMode)
		{
			case CALRERO.PLAY_SUB_MODE.BATTLE_FREE :
				battleFreeHUD.matchEnd();
				break;
			case CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 :
			// Ruby battles share the 1vs1 control.
			case CALRERO.PLAY_SUB_MODE.BATTLE_RUBY :
				battle1vs1Control.matchEnd();
				break;
		}
		stopMatch();
		
		
			if( IsGlobalMatching() )
		{
			SendServerChange(false);
		}
		
	}
	
	/// <summary>
	/// Runs a pending MatchEndAction once and then clears it. When no action is set, it sets
	/// bReceivePvPResult instead.
	/// </summary>
	private void checkMatchEndAction()
	{
		if(MatchEndAction != null)
		{
			MatchEndAction();
			MatchEndAction = null;
		}
		else
		{
			bReceivePvPResult = true;
		}
	}
	
	
		/// <summary>
		/// Reconciles notices by nIndex. It first removes entries absent from the new list and
		/// stops their repeat coroutines, then adds new indices to chat history, the chat UI and
		/// the chat box. Notices already present are left untouched, so their coroutines keep
		/// running.
		/// </summary>
		public void SetNotice(List<ChatData> _kNewNoticeList )
	{

		int i = 0;
		
		// Old Notice PickUp
		for(i = NoticeList.Count - 1; i >= 0; --i)
		{
			ChatData kChatData = _kNewNoticeList.Find(item => 	item.nIndex == NoticeList[i].nIndex);
			
			if(kChatData == null)
			{
					StopCoroutine(NoticeList[i].kCoroutine);
					NoticeList.Remove(NoticeList[i]);
			}
		}


		for(i = 0; i < _kNewNoticeList.Count; ++i)
		{
			ChatData kChatData = NoticeList.Find(item => item.nIndex == _kNewNoticeList[i].nIndex);
	
			if(kChatData == null)
			{
				NoticeList.Add(_kNewNoticeList[i]);

				GetInstance().chatMessage.Add(_kNewNoticeList[i]);
				
				if(UIChatControl.GetInstance() != null)
					UIChatControl.GetInstance().AddMsg(GetInstance().chatMessage[GetInstance().chatMessage.Count-1]);

				if(ChatBoxControl.GetInstance() != null)
					ChatBoxControl.GetInstance().ShowMessage(_kNewNoticeList[i]);
				
				// time is the repeat interval in seconds, truncated to int; 0 means the notice is
				// shown once.
				if( _kNewNoticeList[i].time != 0)
				{
					_kNewNoticeList[i].kCoroutine = StartCoroutine( LoopChatNotice(_kNewNoticeList[i], (int) _kNewNoticeList[i].time) ); 
				}
			}
		}
		
	}
	
	
	/// <summary>
	/// Waits one frame, then every iTime seconds posts a new ChatData built from the notice, with 0
	/// as the last argument. The loop has no exit and ends only when stopped through kCoroutine.
	/// </summary>
	private IEnumerator LoopChatNotice(ChatData kChatData, int iTime)
	{
		yield return null;
		while(true)
		{
			yield return new WaitForSeconds(iTime);
			
			ChatData cur = new ChatData(kChatData.chatType,kChatData.message,kChatData.nAID,kChatData.nCID, 0);

			// A new object is added on each repeat, so history entries are distinct instances.
			GetInstance().chatMessage.Add(cur);
			
			if(UIChatControl.GetInstance() != null)
				UIChatControl.GetInstance().AddMsg(GetInstance().chatMessage[GetInstance().chatMessage.Count-1]);
			
			ChatBoxControl.GetInstance().ShowMessage(cur);
		}
	}
	
	/// <summary>
	/// Builds the result screen, hides user info and clears drops, then starts the ranking data
	/// setup as a coroutine that continues after this returns. In the free-battle tutorial, it
	/// stops the AI PCs of the first spawner found.
	/// </summary>
	public void MakeFreebattleResult(scMatchResult scData)
	{
		makeBattleResult();
		hideUserInfoUI();
		
		dropItemList.Clear();

		StartCoroutine(CoSetRankingData(scData));

		if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL)
		{
			PCAISpawner[] spawner = FindObjectsOfType<PCAISpawner>();
			if(spawner.Length > 0)
				spawner[0].StopAllPC();
		}
	}
}
