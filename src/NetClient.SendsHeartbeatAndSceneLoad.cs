/*
 * Builds client-to-server request packets for character switching, login and account changes,
 * coupons, billing, chat, the overlord lobby, parties, character data reloads, bot PvP and sweeps,
 * and hands each one to the session. Nearly all requests go over TCP; hit reports go over TCP or
 * UDP depending on bUDPHit. Some senders open a UI indicator before sending, and the
 * platform-change and billing senders also keep the packet in m_reservedPacketList. A coroutine
 * sends a ping every two seconds. For battles, loadBattleScene picks a scene by play sub mode and
 * starts the load, and OnLoadSceneCompleted then builds the HUD, discards old players and sends
 * the join request.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using CALRERO;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Ionic.Zlib;


public partial class NetClient : MonoBehaviour
{
#region sending packet
	/// <summary>
	/// Saves the current HP of the own character and of each net player below entity 10000 before
	/// building the switch request. SlotIndex is 1-based, so charIndex 0 is sent as slot 1. In
	/// guild team battles the position and rotation come from a spawn point adjusted by
	/// GetCollisionPos; in all other modes they come from the player's current transform.
	/// </summary>
	public void SendChangeCharacter(int charIndex)
	{
		multiCharManager.SaveCurCharHP(myEntity, myPlayer.pawn.stat.HP);
		
		foreach(var netPlayer in netPlayers.Values)
		{
			// Net players with an entity number of 10000 or more are skipped, so their HP is not
			// saved.
			if(netPlayer.Entity >= 10000u)
				continue;

			multiCharManager.SaveCurCharHP(netPlayer.Entity, netPlayer.pawn.stat.HP);
		}
		
		// The class code is looked up by the 0-based index for the own entity, while the packet
		// carries the 1-based slot.
		int changeCharCode = multiCharManager.GetCharDataByIndex(myEntity, charIndex).code;
		
		if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
		{
			// The second argument is true here, because this branch only runs in
			// BATTLE_GUILD_TEAM.
			SpawnPoint spawnPoint = findStartPointBy((uint)myPlayer.PlayerIndex, 
													 GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_GUILD_TEAM);
			Vector3 pos = GetCollisionPos(spawnPoint.transform.position);
			Quaternion rot = spawnPoint.transform.rotation;
			
			csChangeChar csData = new csChangeChar()
			{
				Entity			= (int)myEntity,
				RoomNumber		= myRoomNumber,
				SlotIndex		= charIndex + 1,
				ClassCode		= changeCharCode,

				Pos				= new VECTOR3()
				{
					x = pos.x,
					y = pos.y,
					z = pos.z,
				},
				Rot				= new VECTOR4()
				{
					x = rot.x,
					y = rot.y,
					z = rot.z,
					w = rot.w,
				},
			};
			
			_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_CHANGE_CHAR, csData, Packet.Tag.TcpSnd));
		}
		else
		{
			csChangeChar csData = new csChangeChar()
			{
				Entity			= (int)myEntity,
				RoomNumber		= myRoomNumber,
				SlotIndex		= charIndex + 1,
				ClassCode		= changeCharCode,

				Pos				= new VECTOR3()
				{
					x = myPlayer.GO.transform.position.x,
					y = myPlayer.GO.transform.position.y,
					z = myPlayer.GO.transform.position.z,
				},
				Rot				= new VECTOR4()
				{
					x = myPlayer.GO.transform.rotation.x,
					y = myPlayer.GO.transform.rotation.y,
					z = myPlayer.GO.transform.rotation.z,
					w = myPlayer.GO.transform.rotation.w,
				},
			};
		
			_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_CHANGE_CHAR, csData, Packet.Tag.TcpSnd));
		}
	}

	public void SendGwRejoin()
	{
		csGwRejoin csData = new csGwRejoin()
		{
			AID			= CALRERO_Util.ToIDTYPE(GAME.CurrentAID),
			SquadID 	= mySquadID,
		};
		
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_GW_REJOIN, csData, Packet.Tag.TcpSnd));
	}
	
	/// <summary>
	/// The classtype argument travels in the packet's code field.
	/// </summary>
	public void SendMatchFriend(int level, int matchType , long FriendAid , int classtype)
	{
		GAME.GetInstance().OpenIndicator(ENUM_INDICATOR_TYPE.Protocol);

		csMatchFriendPvP csData	= new csMatchFriendPvP()
		{
			Entity		= (int)myEntity,
			Level		= level,
			MatchType	= matchType,
			FriendAID   = CALRERO_Util.ToIDTYPE( FriendAid ),
			code		= classtype,
		};
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_MATCH_FRIEND, csData, Packet.Tag.TcpSnd));
	}
	
	public void SendMatchFriendResponse(int ResponsType, long FriendAid)
	{
		csMatchFriendResponse csData	= new csMatchFriendResponse()
		{
			FriendResponse			= ResponsType,
			FriendAID				= CALRERO_Util.ToIDTYPE( FriendAid ),
		};
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_MATCH_FRIEND_RESPONSE, csData, Packet.Tag.TcpSnd));
	}

	/// <summary>
	/// AccountID is sent empty; the account is identified by the two stored login tokens, the
	/// platform type and the server group chosen at start.
	/// </summary>
	public void SendLoginInfo() 
	{
		csDORVAFENLogin csData = new csDORVAFENLogin()
		{
			AccountID = string.Empty,
			AccToken = GAME.GetInstance().Login_accToken,
			AuthToken = GAME.GetInstance().Login_authToken,
			PlatformType = CALRERO.PlatformSupport.PlatformType,
			BillingType = 21000,
			Version = CALRERO.PlatformSupport.VersionCode,
			ServerGroupID = InitialServerGroupID,
		};
		
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_DORVAFEN_LOGIN_DEV, csData, Packet.Tag.TcpSnd));
	}
	
	/// <summary>
	/// The "Before" fields come from the current platform type and the stored login tokens, and the
	/// "After" fields come from the arguments. The packet object is added to m_reservedPacketList
	/// before it is sent, so the list and the send use the same instance.
	/// </summary>
	private void _SendDORVAFENChangePlatformType(Protocol.ID pid, int newPlatformType, string newAccToken, string newAuthToken)
	{
		GAME.GetInstance().OpenIndicator(ENUM_INDICATOR_TYPE.CHANGE_ACCOUNT);

		csDORVAFENChangePlatformType csData = new csDORVAFENChangePlatformType()
		{
			AID = CALRERO_Util.ToIDTYPE(GAME.CurrentAID),
			BeforePlatformType = CALRERO.PlatformSupport.PlatformType,
			BeforeAccToken = GAME.GetInstance().Login_accToken,
			BeforeAuthToken = GAME.GetInstance().Login_authToken,
			AfterPlatformType = newPlatformType,
			AfterAccToken = newAccToken,
			AfterAuthToken = newAuthToken,
		};
		var packet = Packet.FromProtocol(pid, csData, Packet.Tag.TcpSnd);
		m_reservedPacketList.Add(packet);
		_session.TcpSend(packet);
	}
	
	/// <summary>
	/// The two public variants differ only in the protocol ID they pass.
	/// </summary>
	public void SendDORVAFENChangePlatformType(int newPlatformType, string newAccToken, string newAuthToken)
	{
		_SendDORVAFENChangePlatformType(Protocol.ID.CS_DORVAFEN_CHANGE_PLATFORM_TYPE, newPlatformType, newAccToken, newAuthToken);
	}

	public void SendDORVAFENChangePlatformTypeForce(int newPlatformType, string newAccToken, string newAuthToken)
	{
		_SendDORVAFENChangePlatformType(Protocol.ID.CS_DORVAFEN_CHANGE_PLATFORM_TYPE_FORCE, newPlatformType, newAccToken, newAuthToken);
	}
	
	public void SendDORVAFENCoupon(string couponKey)
	{
		GAME.GetInstance().OpenIndicator(ENUM_INDICATOR_TYPE.COUPON);

		//Dash Remove
		couponKey = couponKey.Replace("-",string.Empty).Replace(" ",string.Empty);

		csDORVAFENCoupon csData = new csDORVAFENCoupon()
		{
			couponKey = couponKey
		};		
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_DORVAFEN_COUPON, csData, Packet.Tag.TcpSnd));
	}

	public void SendDORVAFENBillingCharge(eBillingType billing_type, string billing_id, string billing_token)
	{
		// Billing reuses the COUPON indicator type.
		GAME.GetInstance().OpenIndicator(ENUM_INDICATOR_TYPE.COUPON);
		
		csDORVAFENBillingCharge csData = new csDORVAFENBillingCharge()
		{
			AID = CALRERO_Util.ToIDTYPE(GAME.CurrentAID),
			PlatformType = CALRERO.PlatformSupport.PlatformType,
			BillingType = (int)billing_type,
			BillingID = billing_id,
			BillingToken = billing_token,
		};

		// As with the platform change, the packet is kept in m_reservedPacketList as well as sent.
		var packet = Packet.FromProtocol(Protocol.ID.CS_DORVAFEN_BILLING_CHARGE, csData, Packet.Tag.TcpSnd);
		m_reservedPacketList.Add(packet);
		_session.TcpSend(packet);
	}
	
	public void SendGmccChatEnter()
	{
		GAME.GetInstance().OpenIndicator(ENUM_INDICATOR_TYPE.Protocol);
		
		csGmccChatEnter csData = new csGmccChatEnter()
		{
			AID = CALRERO_Util.ToIDTYPE(GAME.CurrentAID)
		};		
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_GMCC_CHAT_ENTER, csData, Packet.Tag.TcpSnd));
	}
	
	/// <summary>
	/// nType is cast to uint, so a negative value wraps to a large unsigned number.
	/// </summary>
	public void SendGmccChat(int nType, string msg)
	{
		csGmccChat csData = new csGmccChat()
		{
			AID = CALRERO_Util.ToIDTYPE(GAME.CurrentAID),
			type = (uint)nType,
			msg = msg,
		};		
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_GMCC_CHAT, csData, Packet.Tag.TcpSnd));
	}

	public void SendLOMLobyOpen()
	{
		GAME.GetInstance().OpenIndicator(ENUM_INDICATOR_TYPE.Protocol);
		
		csLOMEnterLoby csData = new csLOMEnterLoby()
		{
			AID = CALRERO_Util.ToIDTYPE(GAME.CurrentAID)
		};		
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_OVERLORD_LOBBY_ENTER, csData, Packet.Tag.TcpSnd));
	}

	public void SendLOMLobyTopRanking()
	{
		GAME.GetInstance().OpenIndicator(ENUM_INDICATOR_TYPE.Protocol);
		
		csOverlordLobbyHighRanking csData = new csOverlordLobbyHighRanking()
		{
			AID = CALRERO_Util.ToIDTYPE(GAME.CurrentAID)
		};		
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_OVERLORD_LOBBY_HIGHRANKING, csData, Packet.Tag.TcpSnd));
	}

	/// <summary>
	/// Reuses the lobby-enter payload (only the AID) and changes only the protocol ID.
	/// </summary>
	public void SendLOMBattleHistory()
	{
		GAME.GetInstance().OpenIndicator(ENUM_INDICATOR_TYPE.Protocol);
		
		csLOMEnterLoby csData = new csLOMEnterLoby()
		{
			AID = CALRERO_Util.ToIDTYPE(GAME.CurrentAID)
		};		
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_OVERLORD_LOBBY_BATTLE_RECORD, csData, Packet.Tag.TcpSnd));
	}
	
	public void SendLOMBattleStart(long targetAID , int isrevenge , string targetName)
	{
		GAME.GetInstance().OpenIndicator(ENUM_INDICATOR_TYPE.Protocol);

		// Records the target on the MissionChecker component before sending. That component must
		// exist on the GAME object, or this line throws.
		MissionChecker MissionHandler = GAME.GetInstance().gameObject.GetComponent<MissionChecker>();
		MissionHandler.LOMTargetAID = targetAID;
		// isrevenge and, in SendLOMBattleEnd, win are narrowed to ushort, so only the low 16 bits
		// are sent.
		csOverlordStart csData			= new csOverlordStart()
		{
			AID							= CALRERO_Util.ToIDTYPE(GAME.CurrentAID),
			targetAID					= CALRERO_Util.ToIDTYPE(targetAID),
			isRevenge					= (ushort)isrevenge,
			targetName                  = targetName,
		};
		
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_OVERLORD_START, csData, Packet.Tag.TcpSnd));
	}


	public void SendLOMBattleEnd(long targetAID , int win , string targetName)
	{
		GAME.GetInstance().OpenIndicator(ENUM_INDICATOR_TYPE.Protocol);
		csOverlordEnd csData = new csOverlordEnd()
		{
			AID							= CALRERO_Util.ToIDTYPE(GAME.CurrentAID),
			targetAID					= CALRERO_Util.ToIDTYPE(targetAID),
			isWin 						= (ushort)win,
			targetName                  = targetName,
		};
		
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_OVERLORD_END, csData, Packet.Tag.TcpSnd));
	}
	
	/// <summary>
	/// Each array needs at least three entries, and only the first three are read. The war point
	/// reset runs before the packet is built.
	/// </summary>
	public void SendCharacterInfoChangesNotification(long[] holdChar ,long[] equipChar )
	{
		GAME.GetInstance().gameObject.GetComponent<CharStatManager>().ResetWarpoint();
		csCharacterInfoChangesNotification csData = new csCharacterInfoChangesNotification()
		{
			Entity				= myEntity,
			HoldChar1 				= CALRERO_Util.ToIDTYPE(holdChar[0]),
			HoldChar2 				= CALRERO_Util.ToIDTYPE(holdChar[1]),
			HoldChar3 				= CALRERO_Util.ToIDTYPE(holdChar[2]),
			EquipChar1 				= CALRERO_Util.ToIDTYPE(equipChar[0]),
			EquipChar2 				= CALRERO_Util.ToIDTYPE(equipChar[1]),
			EquipChar3 				= CALRERO_Util.ToIDTYPE(equipChar[2]),
		};
		
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_CHARACTERINFO_CHANGES_NOTIFICATION, csData, Packet.Tag.TcpSnd));
	}

	/// <summary>
	/// Gathers the selected character, guild, ranking and guild war buff state into one join
	/// request for the current room. The stat table is indexed by code - 1, so class code 1 reads
	/// CharStat[0], and a code of 0 would index -1. Each gwBuff flag and the guild skill buff time
	/// (when above 0) are sent as 1 or 0.
	/// </summary>
	void SendJoin()
	{
		CharacterData charData = GAME.GetInstance().accountInfo.convertCharData();
		csJoin csData = new csJoin()
		{
			Entity				= myEntity,
			roomNumber			= (uint)(myRoomNumber),
			CID 				= CALRERO_Util.ToIDTYPE(GAME.GetInstance().getSelectedCharacterInfo().nCID),
			code 				= charData.code,
			Level				= charData.Level,
			hp					= GAME.GetInstance().gameObject.GetComponent<CharStatManager>().CharStat[charData.code-1].HP,
			mp					= GAME.GetInstance().gameObject.GetComponent<CharStatManager>().CharStat[charData.code-1].MP,
			winCount1VS1		= NetClient.GetInstance().WinCount1VS1,
			rank1VS1	= (uint)NetClient.GetInstance().Rank1VS1,
			guildLevel 			= GAME.GetInstance().guildInfo.nGuildLevel,
			guildMemberCount 	= GAME.GetInstance().guildInfo.nYesterdayCheck,			
			guildSkillUsage		= (GAME.GetInstance().accountInfo.nGuildSkillBuffTime > 0) ? 1 : 0,
			userName = GAME.GetInstance().accountInfo.strAccountName,
			guildName = GAME.GetInstance().guildInfo.strGuildName,
			buffDefence = gwBuff[(int)CALRERO.GUILDWAR_ACCUMULATE_REWARD.DEFENCE] ? 1 : 0,
			buffAttack = gwBuff[(int)CALRERO.GUILDWAR_ACCUMULATE_REWARD.ATTACK] ? 1 : 0,
			buffExp = gwBuff[(int)CALRERO.GUILDWAR_ACCUMULATE_REWARD.EXP] ? 1 : 0,
			DevDungeonID = DevDungeonID,
			serverGroupID = InitialServerGroupID,
		};
		
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_JOIN, csData, Packet.Tag.TcpSnd));
	}

	/// <summary>
	/// Returns without sending when there is no session or TCP is down, so the heartbeat coroutine
	/// can keep ticking across a disconnect without sending anything.
	/// </summary>
	void sendHeartBeat()
	{
		if(_session == null || !_session.TcpConnected)
			return;
		
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_PING, new csPing(){ Entity = myEntity}, Packet.Tag.TcpSnd));
	}
	
	/// <summary>
	/// Both entities are resolved from pawns here. bUDPHit selects both the packet tag and the
	/// transport inside SendTCPorUDP, so the two always match.
	/// </summary>
	public void SendCS_HIT(Pawn attacker, Pawn targetPawn, ATTACK attackType, float pushDistance, float damage, int isSuperArmored, int isCritical, int skillID, int countSkillID = 0, int groupIndex = 0, int chargingstep = 0)
	{
		csHit csData = new csHit()
		{
			AttackerEntity		= getEntityByPawn(attacker),
			targetEntity		= getEntityByPawn(targetPawn),
			
			attackType			= (uint)attackType,
			isSuperArmored		= isSuperArmored,
			isCritical			= isCritical,
			skillID				= skillID,
			countskillID		= countSkillID,
			pushDistance		= pushDistance,
			damage				= damage,
			groupIndex			= groupIndex,
			
			chargegrade			= chargingstep,
		};
		
		SendTCPorUDP(bUDPHit, Packet.FromProtocol(Protocol.ID.CS_HIT, csData, bUDPHit ? Packet.Tag.UdpSnd : Packet.Tag.TcpSnd));
	}

	public void SendCS_PARTY_FRIEND_LIST()
	{
		csPartyFriendList data = new csPartyFriendList()
		{
			AID = CALRERO_Util.ToIDTYPE(GAME.CurrentAID)
		};
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_PARTY_FRIEND_LIST, data, Packet.Tag.TcpSnd));
	}

	public void SendCS_PARTY_CREATE(int mapindex)
	{
		GAME.GetInstance().OpenIndicator(ENUM_INDICATOR_TYPE.Protocol);
		// PartyMapID is stored here and read later by loadBattleScene to choose the party dungeon
		// scene.
		PartyMapID = mapindex;
		csPartyCreate csData = new csPartyCreate()
		{
			AID = CALRERO_Util.ToIDTYPE(GAME.CurrentAID),
			mapIndex = mapindex
		};
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_PARTY_CREATE, csData, Packet.Tag.TcpSnd));
	}
	
	public void SendCS_PARTY_DESTROY()
	{
		csPartyDestroy csData = new csPartyDestroy()
		{
			PartyID = CALRERO_Util.ToIDTYPE(_PartyID)
		};
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_PARTY_DESTROY, csData, Packet.Tag.TcpSnd));
	}
	
	public void SendCS_PARTY_INVITE(stPartyFriend invitor, long inviteeAID, int mapIndex)
	{
		csPartyInvite csData = new csPartyInvite()
		{
			InvitorInfo = invitor,
			InviteeAID = CALRERO_Util.ToIDTYPE(inviteeAID),
			mapIndex = mapIndex,
			PartyID = CALRERO_Util.ToIDTYPE(_PartyID)
		};
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_PARTY_INVITE, csData, Packet.Tag.TcpSnd));
	}
	
	public void SendCS_PARTY_ACCEPT_INVITE()
	{
		GAME.GetInstance().OpenIndicator(ENUM_INDICATOR_TYPE.Protocol);

		// Switching the sub mode to BATTLE_PARTY before sending makes loadBattleScene take the
		// party branch later.
		GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.BATTLE_PARTY;
		csPartyAcceptInvite csData = new csPartyAcceptInvite()
		{
			PartyID = CALRERO_Util.ToIDTYPE(_PartyID),
			AID = CALRERO_Util.ToIDTYPE(GAME.CurrentAID)
		};
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_PARTY_ACCEPT_INVITE, csData, Packet.Tag.TcpSnd));
	}
	
	public void SendCS_PARTY_DENY_INVITE(long partyid, long partymasterid)
	{
		csPartyDenyInvite csData = new csPartyDenyInvite()
		{
			PartyID = CALRERO_Util.ToIDTYPE(partyid),
			InviterAID = CALRERO_Util.ToIDTYPE(partymasterid),
			DenyAID = CALRERO_Util.ToIDTYPE(GAME.CurrentAID)
		};
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_PARTY_DENY_INVITE, csData, Packet.Tag.TcpSnd));
	}
	
	public void SendCS_PARTY_EXIT()
	{
		csPartyExit csData = new csPartyExit()
		{
			PartyID = CALRERO_Util.ToIDTYPE(_PartyID),
			AID = CALRERO_Util.ToIDTYPE(GAME.CurrentAID)
		};
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_PARTY_EXIT, csData, Packet.Tag.TcpSnd));
	}
	
	public void SendCS_PARTY_START(int mapindex)
	{
		csPartyStart csData = new csPartyStart()
		{
			PartyID = CALRERO_Util.ToIDTYPE(_PartyID),
			mapIndex = mapindex
		};
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_PARTY_START, csData, Packet.Tag.TcpSnd));
	}
	
	public void SendCS_PARTY_DUNGEON_RESET(int mapindex)
	{
		// The party dungeon reset goes through the PvP play-count reset protocol with the
		// RELAY_PARTY_PVE type.
		csPvpPlayCntReset data = new csPvpPlayCntReset()
		{
			pvptype = (int)Protocol.PVP_Type.RELAY_PARTY_PVE,
			mapindex = mapindex
		};
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_PVP_PLAY_CNT_RESET, data, Packet.Tag.TcpSnd));
	}

	/// <summary>
	/// This sender and the three below it each reset war points and then request a reload of one
	/// part of the selected character: inventory, active soul, level or VIP level. Each marks its
	/// part by setting that one field to 1.
	/// </summary>
	public void SendCS_ITEM_CHANGE()
	{
		GAME.GetInstance().gameObject.GetComponent<CharStatManager>().ResetWarpoint();
		csReloadCharacterData csData = new csReloadCharacterData()
		{
			CID = CALRERO_Util.ToIDTYPE(GAME.GetInstance().getSelectedCharacterInfo().nCID),
			Inventory = 1
		};
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_RELOAD_CHARACTER_DATA, csData, Packet.Tag.TcpSnd));
	}
	
	public void SendCS_SOUL_CHANGE()
	{
		GAME.GetInstance().gameObject.GetComponent<CharStatManager>().ResetWarpoint();
		csReloadCharacterData csData = new csReloadCharacterData()
		{
			CID = CALRERO_Util.ToIDTYPE(GAME.GetInstance().getSelectedCharacterInfo().nCID),
			ActiveSoul = 1
		};
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_RELOAD_CHARACTER_DATA, csData, Packet.Tag.TcpSnd));
	}
	
	public void SendCS_LEVEL_CHANGE()
	{
		GAME.GetInstance().gameObject.GetComponent<CharStatManager>().ResetWarpoint();
		csReloadCharacterData csData = new csReloadCharacterData()
		{
			CID = CALRERO_Util.ToIDTYPE(GAME.GetInstance().getSelectedCharacterInfo().nCID),
			Level = 1
		};
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_RELOAD_CHARACTER_DATA, csData, Packet.Tag.TcpSnd));
	}
	
	public void SendCS_VIP_CHANGE()
	{
		GAME.GetInstance().gameObject.GetComponent<CharStatManager>().ResetWarpoint();
		csReloadCharacterData csData = new csReloadCharacterData()
		{
			CID = CALRERO_Util.ToIDTYPE(GAME.GetInstance().getSelectedCharacterInfo().nCID),
			VipLevel = 1
		};
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_RELOAD_CHARACTER_DATA, csData, Packet.Tag.TcpSnd));
	}

	public void SendCS_TODAY_REWARD_GUILDWAR(csTodayRewardGuildWar.E_GUILDWAR requestType)
	{
		csTodayRewardGuildWar csData = new csTodayRewardGuildWar();
		csData.RequestType = (uint)requestType;
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_TODAY_REWARD_GUILDWAR, csData, Packet.Tag.TcpSnd));
	}
	
	public void SendMatchBotStart(int botaid)
	{
		csBotPVPPlayStart csData = new csBotPVPPlayStart()
		{
			botID = botaid
		};
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_BOT_PVP_START, csData,  Packet.Tag.TcpSnd));
	}
	
	public void SendMatchEndBot(csBotPVPResult csData, bool bOptionOut)
	{
		// The option-out flag is stored before the result is sent, so it is already set when the
		// reply is handled.
		PVPBotOptionOut = bOptionOut;
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_BOT_PVP_RESULT, csData, Packet.Tag.TcpSnd));
	}
	
	public void SendCS_Regist_PushToken(int iPushType, string szPushToken)
	{
		csRegistPushToken csData =  new csRegistPushToken()
		{
			PushType	= iPushType,
			PushToken	= szPushToken
		};
		
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_REGIST_PUSHTOKEN, csData, Packet.Tag.TcpSnd));
	}
	
	public void SendCS_Party_Sweep_Play(int _nMatchType, PARTY_SUB_MATCH_TYPE _partySubMatchType = PARTY_SUB_MATCH_TYPE.NONE, int _nMapIndex = 0)
	{
		// The sweep flag is set before sending. The packet is tagged TcpSnd and goes out
		// through TcpSend.
		m_bPartySweep = true;
		// The AID comes from accountInfo.accountID, and the level from the selected character.
		csSweepPlay csData = new csSweepPlay
			{
				AID = CALRERO_Util.ToIDTYPE(GAME.GetInstance().accountInfo.accountID),
				Level = GAME.GetInstance().getSelectedCharacterInfo().nLevel,
				MatchType = _nMatchType,
				PartySubMatchType = (int)_partySubMatchType,
				MapIndex = _nMapIndex
			};
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_SWEEP_PLAY, csData, Packet.Tag.TcpSnd));
	}
#endregion //sending packet

	
	/// <summary>
	/// Clears every buff on the own pawn and each net player, and sets bHardBreak on each. Net
	/// players with a missing pawn or buff controller are skipped.
	/// </summary>
	void clearAllNetPlayerBuffState()
	{
		//clear my buff
		myPlayer.pawn.BuffController.ClearAllBuffstate();
		myPlayer.pawn.BuffController.bHardBreak = true;
		
		//clear others buff
		foreach(var netPlayer in netPlayers.Values)
		{
			if(netPlayer == null || netPlayer.pawn == null || netPlayer.pawn.BuffController == null)
				continue;
			
			netPlayer.pawn.BuffController.ClearAllBuffstate();
			netPlayer.pawn.BuffController.bHardBreak = true;
		}
	}
	
	/// <summary>
	/// Destroys the own character's UI first, then removes the players;
	/// clearAllNetPlayerWithoutGauge leaves that UI in place.
	/// </summary>
	public void clearAllNetPlayer()
	{
		if(myPlayer != null && myPlayer.pawn != null && myPlayer.pawn.CharacterUI != null)
		{
			myPlayer.pawn.CharacterUI.directDestroy();
		}
		clearAllNetPlayerWithoutGauge();
	}
	
	/// <summary>
	/// Only the own player's GameObject is destroyed here; net players are just removed from the
	/// dictionary.
	/// </summary>
	public void clearAllNetPlayerWithoutGauge()
	{
		if(myPlayer != null)
			DestroyImmediate(myPlayer.GO);
		
		myPlayer = null;
		
		netPlayers.Clear();
	}
	
	/// <summary>
	/// Stops any running heartbeat before starting a new one, so only one ping loop runs at a time.
	/// </summary>
	void StartHeartbeat()
	{
		if(_heartbeatRoutine != null)
		{
			StopCoroutine(_heartbeatRoutine);
		}
		
		_heartbeatRoutine = StartCoroutine(CoHeartbeat());
	}
	
	void StopHeartbeat()
	{
		if(_heartbeatRoutine != null)
		{
			StopCoroutine(_heartbeatRoutine);
			_heartbeatRoutine = null;
		}
	}
	
	IEnumerator CoHeartbeat()
	{
		// One WaitForSeconds is reused for every loop. The first ping goes out two seconds after
		// start, not at once.
		WaitForSeconds wait = new WaitForSeconds(2f);

		while(true)
		{
			yield return wait;

			sendHeartBeat();
		}
	}
	
	public void startUDPHeartBeat()
	{
	}
	
	public void stopUDPHeartBeat()
	{
	}
	
    
	/// <summary>
	/// Waits two seconds, sends a UDP ping, then starts a new copy of itself by name. The loop goes
	/// on until a coroutine started by that name is stopped.
	/// </summary>
	[Obfuscation(Exclude = true)]
	IEnumerator CoUDPHeartBeat()
	{		
		yield return new WaitForSeconds(2.0f);

		sendUDPHeartBeat();
		
		StartCoroutine("CoUDPHeartBeat");
	}
	
	void sendUDPHeartBeat()
	{
		// The UDP ping is sent only when TCP is connected, the same check as the TCP ping.
		if(_session == null || !_session.TcpConnected)
			return;
		
		_session.UdpSend(Packet.FromProtocol(Protocol.ID.CS_PING, new csPing(){ Entity = myEntity}, Packet.Tag.UdpSnd));
	}
	
	/// <summary>
	/// Returns the group name of InitialServerGroupID, or an empty string if no group matches.
	/// </summary>
	public string CurrentServerName
	{
		get
		{
			ServerData serverData = FindServerGroup(InitialServerGroupID);
			if(serverData != null)
				return serverData.groupName;
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Group 3 named "Alpha" gives "[3] Alpha"; an unknown group gives "[?]" without the ID.
	/// </summary>
	public string ReadableServerName
	{
		get
		{
			ServerData serverData = FindServerGroup(InitialServerGroupID);
			if(serverData != null)
				return string.Format("[{0}] {1}", InitialServerGroupID, serverData.groupName);
			
			return "[?]";
		}
	}
	
	/// <summary>
	/// Reports the loading start, sets the scene name for the current sub mode, then starts the
	/// load. The fixed arena and battlefield scenes turn on additive loading. The party case picks
	/// the scene from PartyMapID and leaves bAdditiveLoading unchanged. Any other mode keeps
	/// whatever LoadSceneName was already set.
	/// </summary>
	public void loadBattleScene()
	{
		SendLoadingStart();

		switch(GAME.GetInstance().playSubMode)
		{
		case PLAY_SUB_MODE.BATTLE_FREE:
			GAME.GetInstance().LoadSceneName = "level_BF_01";
			GAME.GetInstance().bAdditiveLoading = true;
			break;
		case PLAY_SUB_MODE.BATTLE_1VS1:
			GAME.GetInstance().LoadSceneName = "Level_Arena_01";
			GAME.GetInstance().bAdditiveLoading = true;
			break;
		case PLAY_SUB_MODE.BATTLE_FRIEND:
			GAME.GetInstance().LoadSceneName = "Level_Arena_02";
			GAME.GetInstance().bAdditiveLoading = true;
			break;
		case PLAY_SUB_MODE.BATTLE_RUBY:
			GAME.GetInstance().LoadSceneName = "Level_Arena_04";
			GAME.GetInstance().bAdditiveLoading = true;
			break;
		case PLAY_SUB_MODE.BATTLE_GUILD_TEAM:
			GAME.GetInstance().LoadSceneName = "level_BF_02";
			GAME.GetInstance().bAdditiveLoading = true;
			break;
        case PLAY_SUB_MODE.BATTLE_PARTY:
            GAME.GetInstance().LoadSceneName = getSceneNameByDungeonID(PartyMapID);
            break;
        default:
            break;
		}
		
		GAME.GetInstance().StartLoadLevel();
	}
    
    string getSceneNameByDungeonID(int dungeonID)
    {
        // IDs outside 1 to 4 fall back to 1, so 3 gives "Party_3pve_03" and 7 or 0 gives
        // "Party_3pve_01". The clamp also keeps the number to one digit after the fixed "0".
        if(dungeonID <= 0 || dungeonID > 4)
            dungeonID = 1;
        
        return string.Format("Party_3pve_0{0}", dungeonID);
    }
    
    /// <summary>
    /// With additive loading, several loaded scenes may each bring an AudioListener. Each listener
    /// whose GameObject's Camera is not Camera.main is disabled. A listener on an object with no
    /// Camera gets null from GetComponent, which differs from Camera.main, so it is disabled too.
    /// </summary>
    public void DestroyAudioListenerInAdditiveLoading()
    {
        if(GAME.GetInstance().bAdditiveLoading)
        {
            AudioListener[] listeners = FindObjectsOfType<AudioListener>();

            for(int i=0; i<listeners.Length; i++)
            {
                if(listeners[i].gameObject.GetComponent<Camera>() != Camera.main)
                    listeners[i].enabled = false;
            }
        }
    }

	/// <summary>
	/// Does nothing outside battle mode. If a reconnect was reserved, it clears the flag, shows the
	/// reconnect popup and skips the join.
	/// </summary>
	public void OnLoadSceneCompleted()
	{
		if(GAME.GetInstance().playMode != PLAY_MODE.BATTLE)
			return;

		if(bReservedReconnect)
		{
			bReservedReconnect = false;

			PopupHandling(NetClient.E_HANDLING.RECONNECT);
			return;
		}

        DestroyAudioListenerInAdditiveLoading();
		// Cleared only after the listener cleanup, because DestroyAudioListenerInAdditiveLoading
		// reads this flag.
		GAME.GetInstance().bAdditiveLoading = false;
		
        preFindSpawnPoints();
        
        if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
	        checkCameraControllerAndTarget();
		
        
        makeBattleHUD();
		
        // Players left from a previous scene are removed before the join request, so the players
        // that spawn after the join start from an empty set.
        if(myPlayer != null)
        {
			DestroyImmediate(myPlayer.GO);
			myPlayer = null;
		}
		
        netPlayers.Clear();

		multiCharManager.Clear();

        // The join goes out after all local player state is cleared, and the spawned-player count
        // is reset right after.
        SendJoin();
		curSpawnedPlayerNum = 0;

        if(GAME.GetInstance().isMultiCharMode())
        {
        	GAME.GetInstance().backupSelectedCharIndex();
        }
    }
    
    /// <summary>
    /// Loads the HUD prefab for the current sub mode, places it at y = 10000, and caches its
    /// controller. Sub modes not listed, such as BATTLE_PARTY, get no HUD here.
    /// </summary>
    public void makeBattleHUD()
    {
        switch(GAME.GetInstance().playSubMode)
        {
            case PLAY_SUB_MODE.BATTLE_FREE:
            case PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL:
                GameObject battleHUD = (GameObject)ResManager.Instance.Load("UI/UI_HUD_BattleFree");
                battleHUD.transform.position = new Vector3(0, 10000, 0);
                battleFreeHUD = battleHUD.GetComponentInChildren<Battle_Free_HUD>();
                break;

            case PLAY_SUB_MODE.BATTLE_1VS1:
            case PLAY_SUB_MODE.BATTLE_RUBY:
            case PLAY_SUB_MODE.BATTLE_FRIEND:
            case PLAY_SUB_MODE.LOAD_OF_MASTER:
			case PLAY_SUB_MODE.EXPEDITION_DUNGEON:
			case PLAY_SUB_MODE.BATTLE_1VS1_BOT: 
			{
                GameObject go = (GameObject)ResManager.Instance.Load("UI/UI_HUD_Battle1VS1");
                go.transform.position = new Vector3(0, 10000, 0);
                battle1vs1Control = go.GetComponentInChildren<Battle1vs1Control>();
                // Index 0 holds the left player's controls and data, and index 1 the right
                // player's.
                battle1vs1UserControl[0] = battle1vs1Control.LeftPlayerInfo.GetComponent<Battle1vs1UserControl>();
                battle1vs1UserControl[1] = battle1vs1Control.RightPlayerInfo.GetComponent<Battle1vs1UserControl>();
				
                battle1vs1PlayerInfo[0] = battle1vs1Control.LeftPlayerData.GetComponent<Battle1vs1PlayerInfo>();
                battle1vs1PlayerInfo[1] = battle1vs1Control.RightPlayerData.GetComponent<Battle1vs1PlayerInfo>();                
  				// The 1vs1-style HUD also removes the object named "BackgroundCam" from the scene.
  				DestroyImmediate(GameObject.Find("BackgroundCam"));                
                }
                break;


                
                
			case PLAY_SUB_MODE.BATTLE_GUILD_TEAM:
                GameObject GWgo = (GameObject)ResManager.Instance.Load("UI/UI_HUD_GuildWar");
                GWgo.transform.position = new Vector3(0, 10000, 0);
                guildWarControl = GWgo.GetComponentInChildren<GuildWar_HUD>();
				// The guild war HUD is given the stored guild war match info as soon as it loads.
				guildWarControl.setGuildInfo(myGwMatchInfo);
                break;
        }
    }
    
    /// <summary>
    /// Shows the waiting UI with the flags true and false.
    /// </summary>
    void startWaiting()
    {
        showWaitingUI(true, false);
    }
}
