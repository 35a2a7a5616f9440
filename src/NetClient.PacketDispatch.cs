/*
 * Routes each packet the server sends to this client: the packet's header PID is cast to
 * Protocol.ID, the matching case decodes RawBytes into its own packet type, and then either calls
 * an On... handler or changes state and UI directly. The cases share NetClient fields (myEntity,
 * netPlayers, bScMatchStart, bMatching, myRoomNumber, mySquadID, myGwMatchInfo, the HUD arrays)
 * and the GAME singleton's playMode and playSubMode, which most battle cases read to pick a
 * branch. Some flags link cases together: SC_MATCH_START sets bScMatchStart, which SC_MATCH_CANCEL
 * checks, and SC_GW_MATCH_INFO stores the match info that SC_START reads later. SC_MATCH_END
 * either runs ProcMatchEnd at once or parks it in MatchEndAction, and the result cases call
 * checkMatchEndAction after their own work.
 */
using UnityEngine;
using Boomlagoon.JSON;
using libt3net.msgpack;
using libt3net.auth2;
using com.priravio.mars.aldelix.proxy;
using com.dorlaria.mars.utils;
using com.priravio.mars.gmcc.proxy;
using Sigma;
using Google2u;

public partial class NetClient : MonoBehaviour {

	/// <summary>
	/// Handles one packet per call. The PID picks one case, and nothing from one packet is carried
	/// into the next call except through fields. The only early exit is the return in
	/// SC_MATCH_CANCEL, which leaves ProcCommand without reaching the rest of that case.
	/// </summary>
	private void ProcCommand(Packet packet) {
		// PID is a raw header number. A value with no case below falls through to default, so
		// adding a new packet type needs a new case here as well as a new Protocol.ID member.
		switch ((Protocol.ID)packet.header.PID) {
			case Protocol.ID.SC_COMMON_ERROR:
			{
				scCommonError scPacket = new scCommonError(packet.RawBytes);
				// Decoding happens before the handler call, so the handler receives a fully parsed
				// packet and never touches RawBytes itself.
				OnScCommonError(scPacket);
			}
			break;

			case Protocol.ID.SC_MAP_DATA:
			{
				scMapData scPacket = new scMapData(packet.RawBytes);
				OnScMapData(scPacket);
			}
				break;

			case Protocol.ID.SC_SERVER_VERSION_INFO:
			{
				scServerVersionInfo scPacket = new scServerVersionInfo(packet.RawBytes);
			}
			break;

			case Protocol.ID.SC_BILLING_RESULT:
			{
				scBillingResult scPacket = new scBillingResult(packet.RawBytes);
				// Billing results are handed off whole; this switch does nothing with the result
				// code itself.
				OnScBillingResult(scPacket);
			}
			break;

			//------------------MSEEDer----------------------//

			case Protocol.ID.SC_DORVAFEN_COUPON:
			{
				scDORVAFENCoupon scPacket = new scDORVAFENCoupon(packet.RawBytes);
				// This block and the next few pass the decoded platform packets straight on; all
				// of their state changes happen inside the On... handlers.
				OnScDORVAFENCoupon(scPacket);
			}
			break;

			case Protocol.ID.SC_DORVAFEN_LOGIN:
			{
				scDORVAFENLogin scPacket = new scDORVAFENLogin(packet.RawBytes);
				OnScDorvafenLogin(scPacket);
			}
			break;
			
			case Protocol.ID.SC_DORVAFEN_CHANGE_PLATFORM_TYPE:
			// The regular and the forced platform-type change share one decoder. The PID is passed
			// along so the handler can tell the two apart, because the packet body alone does not
			// carry that difference.
			case Protocol.ID.SC_DORVAFEN_CHANGE_PLATFORM_TYPE_FORCE:
			{
				scDORVAFENChangePlatformType scPacket = new scDORVAFENChangePlatformType(packet.RawBytes);
				OnScDorvafenChangePlatformType(scPacket, (Protocol.ID)packet.header.PID);
			}
			break;

			case Protocol.ID.SC_DORVAFEN_EXIT_PLATFORM:
			{
				scDORVAFENExitPlatform scPacket = new scDORVAFENExitPlatform(packet.RawBytes);
				// Exit-platform packets are passed on unchanged; the handler owns whatever
				// teardown follows.
				OnScDorvafenExitPlatform(scPacket);
			}
			break;

			case Protocol.ID.SC_DORVAFEN_BILLING_CHARGE:
			{
				scDORVAFENBillingCharge scPacket = new scDORVAFENBillingCharge(packet.RawBytes);
				// The billing charge result goes to its own handler, separate from
				// SC_BILLING_RESULT above.
				OnScDorvafenBillingCharge(scPacket);
			}
			break;

			//---------------Shield---------------//
			case Protocol.ID.SC_RESPAWN_RADIUS_EFFECT_OBJ:
			{
				scRespawnRadiusEffectObj scPacket = new scRespawnRadiusEffectObj(packet.RawBytes);
				// The local player's own radius effect is created locally, so only remote casters
				// are replayed. A targetEntity that is not a known player is passed on as a null
				// target pawn.
				if (scPacket.Entity != myEntity)
				{
					// findNetPlayerBy is called twice with the same id: once to test for null and
					// once to read pawn. targetEntity is cast to uint to match the lookup's
					// parameter.
					Pawn TP = findNetPlayerBy((uint)scPacket.targetEntity) != null ? findNetPlayerBy((uint)scPacket.targetEntity).pawn : null;
							
					// When the caster's entity is not in the net player table, the effect is
					// dropped without any message.
					if (findNetPlayerBy(scPacket.Entity) != null)
					{
						// AddOwner becomes a bool here: 1 maps to true, and every other value, 0
						// or 2 for example, maps to false. TargetPos is unpacked into three
						// separate floats instead of being passed as a vector.
						findNetPlayerBy(scPacket.Entity).controller.RespawnRadiusEffectObj(scPacket.projectileID,TP,scPacket.skillLevel,scPacket.AddOwner == 1 ? true : false,true,scPacket.TargetPos.x,scPacket.TargetPos.y,scPacket.TargetPos.z);
					}
				}
			}
			break;

			case Protocol.ID.SC_RESPAWN_RADIUS_EFFECT_OBJ_FOR_BUFF:
			{
				scRespawnRadiusEffectObjForBuff scPacket = new scRespawnRadiusEffectObjForBuff(packet.RawBytes);
				// The same own-entity filter as the plain radius effect applies, so the local
				// player's buff effect is not replayed from the server.
				if (scPacket.Entity != myEntity)
				{
					Pawn TP = findNetPlayerBy((uint)scPacket.targetEntity) != null ? findNetPlayerBy((uint)scPacket.targetEntity).pawn : null;
									
					if (findNetPlayerBy(scPacket.Entity) != null)
					{
						// Unlike the plain radius effect, no skill level is read from this packet:
						// a literal 0 goes in the fourth argument position, and the rest of the
						// argument order differs from RespawnRadiusEffectObj.
						findNetPlayerBy(scPacket.Entity).controller.RespawnRadiusEffectObjForBuff(scPacket.projectileID,TP,scPacket.AddOwner == 1 ? true : false,0,true,scPacket.TargetPos.x,scPacket.TargetPos.y,scPacket.TargetPos.z);
					}
				}
			}
			break;

			case Protocol.ID.SC_IGNORE_COLLIDER:
			{
				scIgnoreCollider scPacket = new scIgnoreCollider(packet.RawBytes);
				// There is no own-entity filter here. Any entity the lookup finds gets its
				// collider ignore flag turned on, and unknown entities are skipped.
				if (findNetPlayerBy(scPacket.Entity) != null)
				{
					findNetPlayerBy(scPacket.Entity).controller.IgnoreCollider(true);
				}
			}
			break;
#region XIGNCODE	// [Embedded by Xigncode]
		case Protocol.ID.SC_CHECK_XIGNCODE:
			{
					// No payload is decoded for this ID; receiving it ends the application at once
					// through CALRERO_Util.Quit, and nothing after it in this call runs.
					CALRERO.CALRERO_Util.Quit();
			}
			break;
#endregion
			case Protocol.ID.CC_RECONNECT:
				// Reconnect requests are acted on only in BATTLE play mode; in any other mode this
				// packet has no effect.
				if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.BATTLE)
				{
					// GameObject.Find returns only active objects, so the reconnect is deferred
					// through bReservedReconnect only while a GameObject named UI_Loading is
					// active. Otherwise the reconnect popup opens right away.
					if(GameObject.Find("UI_Loading") != null)
						bReservedReconnect = true;
					else
						PopupHandling(E_HANDLING.RECONNECT);
				}
				break;
			case Protocol.ID.CC_SQUAD_CHECK:
				// Runs the squad UI check that follows a reconnect; this packet carries no body.
				checkSquadUIByReconnect();
				break;

		case Protocol.ID.CC_HEARTBEAT:
			// The heartbeat is started by a client-side command packet, not from inside a server
			// reply.
			StartHeartbeat();
			break;
		case Protocol.ID.CC_STOP_UDP_HEARTBEAT:
			// The UDP heartbeat is stopped only in battle and never in the 1vs1 bot sub-mode, so a
			// bot match keeps its UDP heartbeat running when this packet arrives.
			if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.BATTLE)
			{
				if(GAME.GetInstance().playSubMode != CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
				{
					stopUDPHeartBeat();
				}
			}

			break;



			//----------------------------------------------------------------------------//

			case Protocol.ID.SC_LOGIN:
			{
				scLogin scPacket = new scLogin(packet.RawBytes);
				// Login results, success or failure, are left entirely to OnScLogin.
				OnScLogin(scPacket);
			}
			break;
			case Protocol.ID.SC_UDP_LOGIN_OK:
			{
				// Clearing UDPLoginAction and cancelling the pending sendUDPLogin invokes must
				// happen first. CancelInvoke by name removes every queued call of that method on
				// this component, so no more UDP login attempts go out once the server has
				// accepted one.
				UDPLoginAction = null;
				this.CancelInvoke("sendUDPLogin");
								
				scUDPLoginOK scPacket = new scUDPLoginOK();
				
				// The waiting UI is hidden before the battle scene starts loading, and the UDP
				// heartbeat starts first so the link stays alive during the load.
				showWaitingUI(false, true);
													
				startUDPHeartBeat();
					loadBattleScene();

			}
			break;

			case Protocol.ID.SC_SERVERINFO:
			{
				scServerInfo scPacket = new scServerInfo(packet.RawBytes);
				// Result 0 is the only success value. The session of the current type is then
				// restarted against the IP and port in the packet. Any other result leaves the
				// current connection as it is.
				if(scPacket.Result == 0)
				{
					RestartSession(curSessionType, scPacket.IP, (int)scPacket.PORT);
				}
			}
			break;

			case Protocol.ID.SC_MATCH_WAIT:
			{
				// Clearing bScMatchStart means a later SC_MATCH_CANCEL is processed normally
				// instead of being ignored as too late.
				bScMatchStart = false;
				scMatchWait scPacket = new scMatchWait(packet.RawBytes);
				// The indicator is closed before the result is checked, so every result path
				// starts with it hidden.
				GAME.GetInstance().CloseIndicator(true);
				
				E_MATCH_RESULT result = (E_MATCH_RESULT)scPacket.Result;
				// There are three outcomes: MATCH_SUCCESS_WAIT starts the waiting state,
				// MATCH_SUCCESS_BOT reopens the indicator with argument 0, and every other result
				// code is reported through ProcMatchError.
				if (result == E_MATCH_RESULT.MATCH_SUCCESS_WAIT)
				{
					startWaiting();
				}
				else if(result == E_MATCH_RESULT.MATCH_SUCCESS_BOT)
				{
					GAME.GetInstance().OpenIndicator(0);
				}
				else
				{
					ProcMatchError(result);
				}
			}
			break;
			case Protocol.ID.SC_MATCH_CANCEL:
			{
				scMatchCancel scPacket = new scMatchCancel(packet.RawBytes);

				// clear request data for battle
				GAME.GetInstance().missionChecker.PartyMapIndex = 0;				

				// When SC_MATCH_START has already arrived, the cancel reply is dropped: the return
				// leaves ProcCommand, so the UI re-enabling and the error report below are
				// skipped.
				if(bScMatchStart)
				{
					return;
				}
				// In a guild team match the engaged CID is cleared. The start button is re-enabled
				// only when the team-make UI exists and the local player is its master, because
				// only the master has a start button to restore.
				if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
				{
					GAME.GetInstance().missionChecker.EngageCID = 0;
					if(AnimateUI.GetInstance().m_GuildWarTeamMake != null && AnimateUI.GetInstance().m_GuildWarTeamMake.GetComponent<UIGuildWarTeamMake>().IsMaster)
						AnimateUI.GetInstance().m_GuildWarTeamMake.GetComponent<UIGuildWarTeamMake>().StartBtn.GetComponent<UIButton>().isEnabled = true;
				}
				// The cancel button is re-enabled on this client's battle popup when it is set,
				// and on UINetManager's popup otherwise. The same fallback appears in
				// SC_MATCH_START and SC_GW_MATCH_INFO.
				if(battlePopupGO != null)
					battlePopupGO.GetComponent<Battle_Popup_Manager>().SetCancelBtnState(true);
				else
					UINetManager.GetInstance().battlePopupGO.GetComponent<Battle_Popup_Manager>().SetCancelBtnState(true);

				showWaitingUI(false, false);
				E_MATCH_RESULT result = (E_MATCH_RESULT)scPacket.Result;
				// MATCH_CANCEL_SUCCESS is the only silent outcome; any other code is handed to
				// ProcMatchError after the waiting UI is already hidden.
				if (result != E_MATCH_RESULT.MATCH_CANCEL_SUCCESS)
				{
					ProcMatchError(result);
				}
			}
			break;
			case Protocol.ID.SC_GW_MATCH_WAIT:
			{
				// A guild war wait resets the same start flag as a normal match wait, so a later
				// cancel is not swallowed.
				bScMatchStart = false;
				scGWMatchWait scPacket = new scGWMatchWait(packet.RawBytes);
				GAME.GetInstance().CloseIndicator(true);
				OnGwMatchWait(scPacket);
			}
			break;
			case Protocol.ID.SC_MATCH_START:
			{
				// A real match start while in the 1vs1 bot sub-mode switches the sub-mode to plain
				// 1VS1, so the later join, start and play-time cases take their 1VS1 branches.
				if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
				{
					GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.BATTLE_1VS1;
				}
				
				// bScMatchStart is set before the result is checked, so even a failed start makes
				// any later SC_MATCH_CANCEL return early.
				bScMatchStart = true;
				scMatchStart scPacket = new scMatchStart(packet.RawBytes);

				bMatching = true;
				// The cancel button is disabled whatever the result, because the match can no
				// longer be cancelled once a start reply has arrived.
				if(battlePopupGO != null)
					battlePopupGO.GetComponent<Battle_Popup_Manager>().SetCancelBtnState(false);
				else
					UINetManager.GetInstance().battlePopupGO.GetComponent<Battle_Popup_Manager>().SetCancelBtnState(false);

				// Only Result 0 sets the room number and goes on to the mode-specific setup and
				// the UDP or server-change step; any other result leaves bMatching set and the
				// cancel button disabled.
				if(scPacket.Result == 0)
				{
					myRoomNumber = (int)scPacket.RoomNumber;
					bPvPEnded = false;
					// For guild team matches, observing mode is cleared, the engaged CID is set to
					// the selected character's CID, the die count is reset and the expected player
					// count is taken from the packet.
					if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
					{
						bObservingMode = false;
						ObservingEntity = 0;
						GAME.GetInstance().missionChecker.EngageCID = GAME.GetInstance().getSelectedCharacterInfo().nCID;
						if(GAME.GetInstance().missionChecker != null)
							GAME.GetInstance().missionChecker.DieCount = 0;

						targetPlayerCount = scPacket.playerCount;
					}
					else if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY)
					{
						// Party battles record the party map ID and force playMode to BATTLE here,
						// so later cases that check for BATTLE see it.
						PartyMapID = (int)scPacket.PartyMapID;

						GAME.GetInstance().playMode = CALRERO.PLAY_MODE.BATTLE;
						targetPlayerCount = scPacket.playerCount;
					}

					// A valid server group either matches InitialServerGroupID, in which case UDP
					// opens on the current IP with the packet's UDP port, or differs, in which
					// case the session moves servers. When the group ID is not valid, neither path
					// runs and no UDP socket opens here.
					if(ServerData.isValidID(scPacket.serverGroupID) == true)
					{
						if(InitialServerGroupID == scPacket.serverGroupID)
						{
							OpenUDP(currentIP, (int)scPacket.UDPPort);
						}
						else
						{
							// random matching: switch the session to that server
							GlobalServerInfo.serverGroupID = scPacket.serverGroupID;
							// The new server's IP, port and UDP port are stored in
							// GlobalServerInfo before SendServerChange(true), so the change
							// request works from this match's server and not the one that started
							// it.
							GlobalServerInfo.IP = scPacket.IP;
							GlobalServerInfo.PORT = scPacket.PORT;
							GlobalServerInfo.UDPPort = scPacket.UDPPort;

							SendServerChange(true);
						}
					}
				}
			}
			break;

			case Protocol.ID.SC_KILL:
			{
				scKill scPacket = new scKill(packet.RawBytes);
				if(scPacket.Result == 0)
				{
					// Kills are counted only in BATTLE_FREE. 1VS1 and BATTLE_GUILD_TEAM are listed
					// as empty cases, and any other sub-mode matches no case and does nothing.
					switch(GAME.GetInstance().playSubMode)
					{
						case CALRERO.PLAY_SUB_MODE.BATTLE_FREE:
							battleFreeHUD.battleUserInfoManager.addUserKillCount((int)scPacket.Entity);
							
							// Every kill raises the killer's row in the user list, but the streak
							// display from StraightKillCnt is shown only for the local player's
							// own kills.
							if(scPacket.Entity == myEntity)
							{
								battleFreeHUD.battleFreeKillCountShow.addKillCountAndShowByServer((int)scPacket.StraightKillCnt);
							}
							break;

						case CALRERO.PLAY_SUB_MODE.BATTLE_1VS1:
							break;
						case CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM:
							break;
					}
					
				}
			}
			break;
			
			case Protocol.ID.SC_DEATH:
			{
				scDeath scPacket = new scDeath(packet.RawBytes);
				if(scPacket.Result == 0)
				{
					// As with kills, deaths change the HUD only in BATTLE_FREE; the other listed
					// sub-modes are empty cases.
					switch(GAME.GetInstance().playSubMode)
					{
						case CALRERO.PLAY_SUB_MODE.BATTLE_FREE:
							battleFreeHUD.battleUserInfoManager.addUserDeathCount((int)scPacket.Entity);
							break;

						case CALRERO.PLAY_SUB_MODE.BATTLE_1VS1:
							break;
						case CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM:
							break;
						case CALRERO.PLAY_SUB_MODE.BATTLE_PARTY:
							break;
					}
				}
			}
			break;

			case Protocol.ID.SC_JOIN_MULTI:
			{
				scJoinMulti scPacket = new scJoinMulti(packet.RawBytes);
				E_JOIN_RESULT resultCode = (E_JOIN_RESULT)scPacket.Result;
				// The friend name is overwritten for any entity other than the local one, before
				// the result code is checked, so it also changes on a failed join.
				if(scPacket.Entity != (int)myEntity)
					UINetManager.GetInstance().strFriendName = scPacket.userName;

				// The literal 0 converts to E_JOIN_RESULT, so this tests for the enum's zero
				// value, which is the success path.
				if (resultCode == 0)
				{
					// The packet must be added to multiCharManager before GetCharData, because the
					// character data is read back from that manager by entity.
					multiCharManager.Add(scPacket);

					CharacterData charData = multiCharManager.GetCharData(scPacket.Entity);

					switch(GAME.GetInstance().playSubMode)
					{
					case CALRERO.PLAY_SUB_MODE.BATTLE_PARTY:						
						spawnPlayer(scPacket.Entity, scPacket.PlayerIndex, charData, scPacket.Entity == myEntity, Vector3.zero, Vector3.zero, scPacket.userName, scPacket.guildName);
						// Keeping the screen awake is applied only when the joining entity is the
						// local player, in party mode.
						if(scPacket.Entity == myEntity)
						{
							Screen.sleepTimeout = SleepTimeout.NeverSleep;
						}
						
						if(scPacket.Entity != myEntity)
						{
							// netPlayers is indexed directly by entity, which relies on
							// spawnPlayer above having registered the remote entity. Passive skill
							// slots with ID 0 are empty and skipped.
							for (int x = 0; x < charData.passiveSkills.Count; ++x)
							{
								if(charData.passiveSkills[x].ID != 0)
								{
									netPlayers[scPacket.Entity].pawn.BuffController.CheckNetPassiveBuff(charData.passiveSkills[x].ID);
								}
							}
						}

						break;
					case CALRERO.PLAY_SUB_MODE.BATTLE_1VS1:
					case CALRERO.PLAY_SUB_MODE.BATTLE_RUBY:
						// Both 1VS1 and RUBY keep the screen awake for every join, local or
						// remote.
						Screen.sleepTimeout = SleepTimeout.NeverSleep;

						if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_RUBY)
						{
							// In RUBY matches the guild name is blanked for every player whose
							// name differs from the local account name, so only the local player's
							// guild is shown.
							if(scPacket.userName != GAME.GetInstance().accountInfo.strAccountName)
								scPacket.guildName = string.Empty;
						}

						spawnPlayer(scPacket.Entity, scPacket.PlayerIndex, charData, scPacket.Entity == myEntity, Vector3.zero, Vector3.zero, scPacket.userName, scPacket.guildName);
						// PlayerIndex is one-based, while the info and control arrays are
						// zero-based: PlayerIndex 1 uses slot 0 and PlayerIndex 2 uses slot 1. HP
						// comes from charData, but MP comes from the first entry of the packet's
						// Characters.
						battle1vs1PlayerInfo[scPacket.PlayerIndex - 1].InitPlayerInfo(charData.Hp, scPacket.Characters[0].mp, charData.code);

						battle1vs1UserControl[scPacket.PlayerIndex - 1].Name.text = scPacket.userName;
						battle1vs1UserControl[scPacket.PlayerIndex - 1].Level.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + charData.Level.ToString();

						if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1)
						{
							// A rank of 0 shows a dash before the rank label, a positive rank
							// shows the number followed by the label (rank 12 reads "12" plus the
							// label), and a negative rank leaves the old text in place.
							if(scPacket.rank1VS1 == 0)
								battle1vs1UserControl[scPacket.PlayerIndex - 1].Rank.text = "-" + Data.GetString_UI("STRING_UI_BATTLE_CLEAR_009");
							else if(scPacket.rank1VS1 > 0)
								battle1vs1UserControl[scPacket.PlayerIndex - 1].Rank.text = scPacket.rank1VS1.ToString() + Data.GetString_UI("STRING_UI_BATTLE_CLEAR_009");
						}

						ServerData sgData;

						// When the packet's server group is not valid, the player is shown under
						// the initial server group instead.
						if(ServerData.isValidID(scPacket.serverGroupID) == true)
							sgData = FindServerGroup(scPacket.serverGroupID);
						else
							sgData = FindServerGroup(InitialServerGroupID);

						if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 ||
						   GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_RUBY)
						{
							battle1vs1UserControl[scPacket.PlayerIndex - 1].Count.text = sgData.groupName;
						}

						// Soul slot i in the UI mirrors soulSkillIDGLs[i]: an ID above 0 activates
						// the slot and fills in ID, level, star level and grade, and anything else
						// hides it. SoulInfo needs at least as many entries as the list.
						for (int i = 0; i < charData.soulSkillIDGLs.Count; ++i)
						{
							if(charData.soulSkillIDGLs[i].ID > 0)
							{								
								battle1vs1UserControl[scPacket.PlayerIndex - 1].SoulInfo[i].SetActive(true);
								battle1vs1UserControl[scPacket.PlayerIndex - 1].SoulInfo[i].GetComponent<Battle1vs1SoulInfo>().InitSoulInfo(charData.soulSkillIDGLs[i].ID, charData.soulSkillIDGLs[i].LEVEL, charData.soulSkillIDGLs[i].STARLEVEL, charData.soulSkillIDGLs[i].GRADE);
							}
							else
							{
								battle1vs1UserControl[scPacket.PlayerIndex - 1].SoulInfo[i].SetActive(false);
							}
						}

						if(scPacket.Entity == myEntity)
						{
							CameraController cc = GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>();
							// The camera side depends on whether the local player is PlayerIndex
							// 1; the second argument is false here and true in the guild team
							// branch.
							cc.set1VS1CameraView(scPacket.PlayerIndex==1, false);
						}
						else
						{
							// The opponent's server group and AID are kept for later use outside
							// this case; only a remote join writes them.
							otherPlayerServerGroupID = scPacket.serverGroupID;
							otherPlayerAID = scPacket.AID;
							for (int x = 0; x < charData.passiveSkills.Count; ++x)
							{
								if(charData.passiveSkills[x].ID != 0)
								{
									netPlayers[scPacket.Entity].pawn.BuffController.CheckNetPassiveBuff(charData.passiveSkills[x].ID);
								}
							}
						}
						break;
					
					case CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM:
						{
							spawnPlayer(scPacket.Entity, scPacket.PlayerIndex, charData, scPacket.Entity == myEntity, Vector3.zero, Vector3.zero, scPacket.userName, scPacket.guildName);

							// The team flag is looked up by the player's name, not by entity or
							// index.
							findNetPlayerBy(scPacket.Entity).pawn.AttachFlagWithTeam(GetGuildWarTeamByName(scPacket.userName));


							if(scPacket.Entity == myEntity)
							{
								CameraController cc = GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>();
								// The camera side for guild team battles comes from the local
								// account's team: true when it is on PC_2.
								cc.set1VS1CameraView(GetGuildWarTeamByName(GAME.GetInstance().accountInfo.strAccountName) == CALRERO.TEAM_TYPE.PC_2, true);
							}
							else
							{
								for (int x = 0; x < charData.passiveSkills.Count; ++x)
								{
									if(charData.passiveSkills[x].ID != 0)
									{
										netPlayers[scPacket.Entity].pawn.BuffController.CheckNetPassiveBuff(charData.passiveSkills[x].ID);
									}
								}
							}
							break;
						}
					}

					// After the sub-mode switch, each remote player's soul skills with an ID above
					// 0 are preloaded through that player's controller; the local player is
					// skipped.
					if(myEntity != scPacket.Entity)
					{
						for (int i = 0; i < charData.soulSkillIDGLs.Count; ++i)
						{
							if(charData.soulSkillIDGLs[i].ID > 0)
							{
								netPlayers[scPacket.Entity].controller.PreloadHon(charData.soulSkillIDGLs[i].ID);
							}
						}
					}

				}
				else if(IsGlobalMatching())
				{
					// During global matching a failed join first leaves through
					// SendServerChange(false), and the error report is parked in
					// ExitGlobalMatchingAction. The lambda captures resultCode, so it reports this
					// join's code when it runs later.
					SendServerChange(false);
					ExitGlobalMatchingAction = () => ProcJoinError(resultCode);
				}
				else
				{
					// Outside global matching the join error is reported at once.
					ProcJoinError(resultCode);
				}
			}
			break;

			case Protocol.ID.SC_JOIN:
			{
				scJoin scPacket = new scJoin(packet.RawBytes);
				E_JOIN_RESULT resultCode = (E_JOIN_RESULT)scPacket.Result;

				// As in SC_JOIN_MULTI, the friend name is set for every non-local entity before
				// the result is checked.
				if(scPacket.Entity != (int)myEntity)
					UINetManager.GetInstance().strFriendName = scPacket.userName;

				if (resultCode == 0)
				{
					// Unlike SC_JOIN_MULTI, the character data is built field by field from this
					// packet rather than read from multiCharManager.
					CharacterData charData = new CharacterData();
					
					charData.code = scPacket.code;
					charData.Level = scPacket.Level;
					
					charData.weaponIDGL.ID = scPacket.weapon.ID;
					charData.weaponIDGL.LEVEL = scPacket.weapon.LEVEL;
					charData.weaponIDGL.GRADE = scPacket.weapon.GRADE;
										
					charData.GuildLevel = scPacket.guildLevel;
					charData.GuildAttendence  = scPacket.guildMemberCount;
					
					// guildSkillUsage 0 means no guild skill buff; any nonzero value, 1 or 7 for
					// example, turns the buff on.
					if(scPacket.guildSkillUsage == 0)
						charData.HaveGuildSkillBuff = false;
					else
						charData.HaveGuildSkillBuff = true;						
					
					
					charData.Hp = scPacket.hp;
					charData.MaxHp = scPacket.maxHp;
					charData.Mp = scPacket.mp;
					charData.MaxMp = scPacket.maxMp;
					charData.GodWeaponID = scPacket.ultimateItemID;
					
					// Exactly seven part slots are read, so parts needs at least seven entries.
					// Slots with ID 0 are skipped, which leaves partIDGLs holding only the filled
					// parts, in slot order. Each IDGL is built from ID, GRADE, LEVEL and a 0.
					for(int i=0;i<7;++i)
					{
						if(scPacket.parts[i].ID != 0)
						{
							charData.partIDGLs.Add(new IDGL(scPacket.parts[i].ID, scPacket.parts[i].GRADE, scPacket.parts[i].LEVEL, 0));
						}
					}

					switch(GAME.GetInstance().playSubMode)
					{
					// RUBY only blanks other players' guild names here; no player is spawned in
					// this branch.
					case CALRERO.PLAY_SUB_MODE.BATTLE_RUBY:
						{
							if(scPacket.userName != GAME.GetInstance().accountInfo.strAccountName)
								scPacket.guildName = string.Empty;
							break;
						}
					case CALRERO.PLAY_SUB_MODE.BATTLE_FREE:
						{
							if(scPacket.userName != GAME.GetInstance().accountInfo.strAccountName)
								scPacket.guildName = string.Empty;

							// The last spawn argument is true only when remainReadyTime is exactly
							// 0, which is the case where the ready phase has no time left.
							spawnPlayer(scPacket.Entity, scPacket.PlayerIndex, charData, scPacket.Entity == myEntity, new Vector3(scPacket.Pos.x, scPacket.Pos.y, scPacket.Pos.z), new Vector3(scPacket.Dir.x, scPacket.Dir.y, scPacket.Dir.z), scPacket.userName, scPacket.guildName, scPacket.remainReadyTime == 0f ? true : false);

							// Join-time immortality lasts for the remaining ready time, or 3
							// seconds when that time is 0: a remainReadyTime of 2.5 gives 2.5
							// seconds, and 0 gives 3.0.
							float immortalTime = scPacket.remainReadyTime;
							if(immortalTime == 0f)
								immortalTime = 3.0f;

							if(scPacket.Entity == myEntity)
							{
								// For the local player the loading scene is removed and the HUD
								// timers are set before immortality starts on the local pawn.
								Screen.sleepTimeout = SleepTimeout.NeverSleep;
								destroyLoadingScene();
								battleFreeHUD.setTimeData(scPacket.remainReadyTime, scPacket.remainPlayTime);

								myPlayer.pawn.battleStartImmortal(immortalTime);
							}
							else
							{
								netPlayers[scPacket.Entity].pawn.battleStartImmortal(immortalTime);

								// Every entry of passiveSouls is checked, with no fixed count, and
								// entries with ID 0 are skipped.
								for (int x = 0; x < scPacket.passiveSouls.Length; ++x)
								{
									if(scPacket.passiveSouls[x].ID != 0)
									{
										netPlayers[scPacket.Entity].pawn.BuffController.CheckNetPassiveBuff(scPacket.passiveSouls[x].ID);
									}
								}
							}

							// Each join, local or remote, adds a row and rearranges the list. The
							// class code is passed as code minus one, so a code of 3 arrives as 2,
							// while the level, start time, kills and deaths are passed through as
							// they are.
							battleFreeHUD.battleUserInfoManager.addUserAndArrange((int)scPacket.Entity, scPacket.Level, scPacket.startTime, scPacket.code-1, scPacket.userName, 
							                                                      scPacket.killCount, scPacket.deathCount, scPacket.Entity == myEntity);
							break;
						}
					case CALRERO.PLAY_SUB_MODE.BATTLE_FRIEND:
						{
							// Friend battles use the 1vs1 HUD, but HP, MP and level come straight
							// from the packet instead of from the built character data.
							Screen.sleepTimeout = SleepTimeout.NeverSleep;

							spawnPlayer(scPacket.Entity, scPacket.PlayerIndex, charData, scPacket.Entity == myEntity, new Vector3(scPacket.Pos.x, scPacket.Pos.y, scPacket.Pos.z), new Vector3(scPacket.Dir.x, scPacket.Dir.y, scPacket.Dir.z), scPacket.userName, scPacket.guildName);
							battle1vs1PlayerInfo[scPacket.PlayerIndex - 1].InitPlayerInfo(scPacket.hp, scPacket.mp, scPacket.code);

							battle1vs1UserControl[scPacket.PlayerIndex - 1].Name.text = scPacket.userName;
							battle1vs1UserControl[scPacket.PlayerIndex - 1].Level.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + scPacket.Level.ToString();

							// Exactly four active soul slots are checked, so activeSouls and
							// SoulInfo each need at least four entries. A slot is shown only for
							// an ID above 0.
							for (int i = 0; i < 4; ++i)
							{
								if(scPacket.activeSouls[i].ID > 0)
								{
									battle1vs1UserControl[scPacket.PlayerIndex - 1].SoulInfo[i].SetActive(true);
								}
								else
								{
									battle1vs1UserControl[scPacket.PlayerIndex - 1].SoulInfo[i].SetActive(false);
								}
							}

							if(scPacket.Entity == myEntity)
							{
								CameraController cc = GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>();
								cc.set1VS1CameraView(scPacket.PlayerIndex==1, false);
							}
							else
							{
								for (int x = 0; x < scPacket.passiveSouls.Length; ++x)
								{
									if(scPacket.passiveSouls[x].ID != 0)
									{
										netPlayers[scPacket.Entity].pawn.BuffController.CheckNetPassiveBuff(scPacket.passiveSouls[x].ID);
									}
								}
							}
							break;
						}
					}
					
					if(myEntity != scPacket.Entity)
					{
						// The remote soul preload also covers exactly four slots, matching the
						// four UI slots above.
						for (int i = 0; i < 4; ++i)
						{
							if(scPacket.activeSouls[i].ID > 0)
							{
								netPlayers[scPacket.Entity].controller.PreloadHon(scPacket.activeSouls[i].ID);
							}
						}
					}
				}
				else if(IsGlobalMatching())
				{
					SendServerChange(false);
					ExitGlobalMatchingAction = () => ProcJoinError(resultCode);
				}
				else
				{
					ProcJoinError(resultCode);
				}
			}
			break;

			case Protocol.ID.SC_START:
			{
				scStart scPacket = new scStart(packet.RawBytes);

				// The loading scene is removed again at start, which covers every sub-mode, not
				// only the local free-battle join.
				destroyLoadingScene();
				myPlayer.pawn.PlayerUi.CheckAndMakeMultiPlayerUI(false);

				if(GAME.GetInstance().is1VS1Like())
				{
					// bEntityOne is true when the local player has PlayerIndex 1; the sub-camera
					// then gets the opposite flag.
					bool bEntityOne = myPlayer.PlayerIndex==1 ? true : false;

					// A new SecondCameraController is added to the object tagged SUB_CAMERA on
					// every start; FindWithTag returns a single active object with that tag.
					SecondCameraController SCC = GameObject.FindWithTag("SUB_CAMERA").AddComponent<SecondCameraController>();
					if(netPlayers.Count > 0)
					{
						// Each remote player's transform is passed to SetTarget in turn. When
						// there are no remote players, the camera falls back to its default
						// target.
						foreach(NetPlayer p in netPlayers.Values)
						{
							SCC.SetTarget(p.GO.transform,!bEntityOne);
						}
					}
					else
					{
						SCC.SetDefaultTarget(!bEntityOne);
					}

					// The 5-second ready time matches the 5 passed to the camera-walk coroutine on
					// the next lines.
					battle1vs1Control.setReadyTime(5f);

					StartCoroutine("CoCameraWalk1VS1",5);
					battle1vs1PlayerInfo[0].startShow();
					battle1vs1PlayerInfo[1].startShow();
				}
				else if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY)
				{
					myPlayer.GO.GetComponent<PlayerUI>().ShowStartLabel(1f);
					GAME.GetInstance().missionChecker.StartBattleParty();
				}
				else if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
				{
					// bEntityOne is true when the local account is on team PC_2, mirroring the
					// guild team camera choice made at join.
					bool bEntityOne = (GetGuildWarTeamByName(GAME.GetInstance().accountInfo.strAccountName) == CALRERO.TEAM_TYPE.PC_2);

					// The opponent's name comes from myGwMatchInfo, which the SC_GW_MATCH_INFO
					// case stored earlier.
					string sCounterPartName = myGwMatchInfo.GetCounterPartName(GAME.GetInstance().accountInfo.strAccountName);

					// An entity value of 0 stands for no counterpart found; the loop stops at the
					// first remote player whose name matches.
					uint sCounterPartEntity = 0;
					foreach(NetPlayer np in netPlayers.Values)
					{
						if(np.UserName == sCounterPartName)
						{
							sCounterPartEntity = np.Entity;
							break;
						}
					}

					// The targeted camera walk runs only when the counterpart was found and is
					// still in the net player table; otherwise the no-counterpart walk runs with
					// the same 4.
					if(sCounterPartEntity > 0)
					{
						if(findNetPlayerBy(sCounterPartEntity) != null)
						{
							SecondCameraController SCC = GameObject.FindWithTag("SUB_CAMERA").AddComponent<SecondCameraController>();
							SCC.SetTarget(findNetPlayerBy(sCounterPartEntity).GO.transform, !bEntityOne);

							StartCoroutine("CoCameraWalk1VS1",4);
						}
						else
						{
							StartCoroutine("CoNoCounterPartCameraWalk1VS1",4);
						}
					}
					else
					{
						StartCoroutine("CoNoCounterPartCameraWalk1VS1",4);
					}

					makeDirectionMark();

					guildWarControl.StartGuildWarHUD();
				}
			}
			break;
			
			case Protocol.ID.SC_MATCH_END:
			{
				scMatchEnd scPacket = new scMatchEnd(packet.RawBytes);

				// When the PvP result has already arrived, the flag is cleared and ProcMatchEnd
				// runs now. Otherwise ProcMatchEnd is parked in MatchEndAction, and the result
				// cases call checkMatchEndAction after their own work.
				if(bReceivePvPResult)
				{
					bReceivePvPResult = false;
					ProcMatchEnd();
				}
				else
				{
					MatchEndAction = () => ProcMatchEnd();
				}
			}
			break;

			case Protocol.ID.SC_MATCH_RESULT:
			{
				scMatchResult scPacket = new scMatchResult(packet.RawBytes);
				
				// The result UI is built only when a local player exists, but checkMatchEndAction
				// runs in either case.
				if(myPlayer != null)
				{
					// The pawn's coroutines are stopped before the die check and result build, so
					// no running pawn routine changes state while the result is put together.
					myPlayer.pawn.StopAllCoroutines();

					checkDieForResult();
					makeBattleResult();

					hideUserInfoUI();
					// Ranking data is filled in over frames by a coroutine; checkMatchEndAction
					// below runs without waiting for it to finish.
					StartCoroutine(CoSetRankingData(scPacket));
				}

				checkMatchEndAction();
			}
			break;

			case Protocol.ID.SC_MATCH_RESULT_1VS1:
			{
				GAME.GetInstance().rollbackSelectedCharIndex();
				// Whether this game was played through global matching is recorded before anything
				// else in this case.
				bPlayedByGlobalMatching = IsGlobalMatching();

				scMatchResult1vs1 scPacket = new scMatchResult1vs1(packet.RawBytes);

				// WinResult 1 extends the win streak, and any other value resets it: three wins in
				// a row give 3, and a following loss sets it back to 0.
				if(scPacket.WinResult == 1)
				{
					WinCount1VS1++;
				}
				else
				{
					WinCount1VS1 = 0;
				}

				// The grayscale effect is found on the main camera or one of its children and
				// turned off before the result screen, but only when a main camera exists.
				if(Camera.main != null && Camera.main.GetComponentInChildren<GrayscaleEffect>())
				{
					Camera.main.GetComponentInChildren<GrayscaleEffect>().enabled = false;
				}

				if(myPlayer != null)
				{
					myPlayer.pawn.StopAllCoroutines();

					checkDieForResult();
					makeBattleResult();

					StartCoroutine(CoSetResultData(scPacket));
					
					// The function buttons are cleared through the MissionChecker component on the
					// GAME object, which is a different route from GAME's missionChecker field
					// used elsewhere.
					GAME.GetInstance().gameObject.GetComponent<MissionChecker>().FunctionBtnClear();
				}

				checkMatchEndAction();
			}
			break;
			
			case Protocol.ID.SC_LEAVE:
			{
				scLeave scPacket = new scLeave(packet.RawBytes);
				// Leaving removes the net player by entity; later packets for that entity find
				// nothing.
				removeNetPlayer(scPacket.Entity);
			}
			break;
			case Protocol.ID.SC_STARTMOVE:
			{
				scStartMove scPacket = new scStartMove(packet.RawBytes);
				// The move cases below each pass the entity and the packet's position and
				// direction to a per-entity helper, with no filtering in this switch.
				startNetPlayer(scPacket.Entity, scPacket.Dir);
			}
			break;
			case Protocol.ID.SC_MOVE:
			{
				scMove scPacket = new scMove(packet.RawBytes);
				moveNetPlayer(scPacket.Entity, scPacket.Pos);
			}
			break;
			case Protocol.ID.SC_TURN:
			{
				scTurn scPacket = new scTurn(packet.RawBytes);
				// Turns carry both horizontal and vertical values along with the position.
				turnNetPlayer(scPacket.Entity, scPacket.Pos, scPacket.hori, scPacket.verti);				
			}
			break;
			case Protocol.ID.SC_STOPMOVE:
			{
				scStopMove scPacket = new scStopMove(packet.RawBytes);
				stopNetPlayer(scPacket.Entity, scPacket.Pos, scPacket.Dir);
		}
		break;
			case Protocol.ID.SC_ATTACK:
			{
				scAttack scPacket = new scAttack(packet.RawBytes);
				// A basic attack is replayed from the attacker's position, direction and skill
				// index.
				attackNetPlayer(scPacket.Entity, scPacket.Pos, scPacket.Dir, scPacket.skillIndex);
			}
			break;
			case Protocol.ID.SC_MOVE_BUTTON_RELEASE:
			{
				scMoveButtonRelease scPacket = new scMoveButtonRelease(packet.RawBytes);
				moveButtonReleaseNetPlayer(scPacket.Entity);
			}
			break;
			case Protocol.ID.SC_ATTACK_BUTTON_RELEASE:
			{
				scAttackButtonRelease scPacket = new scAttackButtonRelease(packet.RawBytes);
				attackButtonReleaseNetPlayer(scPacket.Entity);
			}
			break;
			case Protocol.ID.SC_END_SKILL:
			{
				scEndSkill scPacket = new scEndSkill(packet.RawBytes);
				// The release, end and cancel cases pass only the entity, so each helper works
				// from that player's current state.
				endSkillNetPlayer(scPacket.Entity);
			}
			break;
			case Protocol.ID.SC_SKILL:
			{
				scSkill scPacket = new scSkill(packet.RawBytes);
				// Skill replays carry the result, cooldown, MP cost and remaining MP, so the
				// helper can update MP without a separate SC_DOT_MP.
				skillNetPlayer(scPacket.Entity,scPacket.Pos, scPacket.Dir, scPacket.skillIndex, scPacket.skillLevel, scPacket.result, scPacket.cooltime, scPacket.mpCost, scPacket.remainMP);
			}
			break;
			case Protocol.ID.SC_COUNT_ATTACK:
			{
				scCountAttack scPacket = new scCountAttack(packet.RawBytes);
				countAttackNetPlayer(scPacket.Entity,scPacket.SkillIndex);
			
			}
			break;
			case Protocol.ID.SC_REWARD_PVP:
			{
				scRewardPvP scPacket = new scRewardPvP(packet.RawBytes);

				// The indicator is closed before the result check. Result 0 shows a confirmation
				// that depends on the sub-mode and sets NewMail, 1 shows the already-acquired
				// message, and any other value shows the no-condition message.
				GAME.GetInstance().CloseIndicator(true);
				if(scPacket.Result == 0)
				{
					if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1)
						ShowMsgPopupByStringMsg(Data.GetString_MSG("STRING_MSG_PVP_1VS1_REWARD_CONFIRM"));
					else if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
						ShowMsgPopupByStringMsg(Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_GETREWARDOK"));
					else
						ShowMsgPopupByStringMsg(Data.GetString_MSG("STRING_MSG_PVP_FREEFORALL_REWARD_CONFIRM"));

					GAME.GetInstance().NewMail = true;
				}
				else if(scPacket.Result == 1)
				{
					ShowMsgPopupByStringMsg(Data.GetString_MSG("STRING_MSG_PVP_REWARD_ACQUIRED"));
				}
				else
				{
					ShowMsgPopupByStringMsg(Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_NOCONDITIONORETC"));
				}
			}
			break;

			case Protocol.ID.SC_CANCEL_SKILL:
			{
				scCancelSkill scPacket = new scCancelSkill(packet.RawBytes);
				cancelSkillNetPlayer(scPacket.Entity);
			}
			break;
			case Protocol.ID.SC_PROJECTILE:
			{
				scProjectile scPacket = new scProjectile(packet.RawBytes);
				projectileNetPlayer(scPacket.Entity, scPacket.skillIndex);		
			}
			break;

			case Protocol.ID.SC_FEVER_START:
			{
				scFeverStart scPacket = new scFeverStart(packet.RawBytes);
				// The entity is cast to uint here, as in SC_DOT_MP and SC_BUBBLE, to fit the
				// helper's parameter.
				feverStartNetPlayer((uint)scPacket.Entity);		
			}
			break;

			case Protocol.ID.SC_HIT:
			{
				scHit scPacket = new scHit(packet.RawBytes);
				// The damage, push distance, super armor and critical flags, and the target's
				// current HP all go to the helper in one call.
				hitNetPlayer(scPacket.AttackerEntity, scPacket.targetEntity,scPacket.attackType, scPacket.pushDistance, scPacket.damage,scPacket.isSuperArmored, scPacket.isCritical, scPacket.targetCurHP);
			}
			break;
			case Protocol.ID.SC_BUFF:
			{
				scBuff scPacket = new scBuff(packet.RawBytes);
				// Buff packets carry the caster, the target, a temporary entity, an overlap code,
				// a passive-off flag, two values and an add flag, all passed through unchanged.
				buffNetPlayer(scPacket.Entity , scPacket.effectID, scPacket.targetEntity, scPacket.tempEntity, scPacket.overLapCode, scPacket.passiveOff, scPacket.value1, scPacket.value2, scPacket.nAdd);
			}
			break;
			case Protocol.ID.SC_USE_ITEM:
			{
				scUseItem scPacket = new scUseItem(packet.RawBytes);
				useItemNetPlayer(scPacket.Entity , scPacket.itemCode, scPacket.spawnIndex, scPacket.itemID);
			}
			break;
			case Protocol.ID.SC_DROP_ITEM:
			{
				scDropItem scPacket = new scDropItem(packet.RawBytes);
				// Dropped items are spawned by item code, spawn index and item ID without any
				// owning entity.
				netSpawnDropItem(scPacket.itemCode, scPacket.spawnIndex, scPacket.itemID);
			}
			break;
			case Protocol.ID.SC_RESURRECTION:
			{
				scResurrection scPacket = new scResurrection(packet.RawBytes);
				// The resurrection position is converted into a Vector3 here before the helper is
				// called.
				resurrectionNetPlayer(scPacket.Entity, new Vector3(scPacket.Pos.x, scPacket.Pos.y, scPacket.Pos.z));
			}
			break;
			case Protocol.ID.SC_DOT_DAMAGE:
			{
				scDotDamage scPacket = new scDotDamage(packet.RawBytes);
				dotDamageNetPlayer(scPacket.Entity, scPacket.damage, scPacket.targetCurHP);
			}
			break;
			case Protocol.ID.SC_DOT_HP:
			{
				scDotHp scPacket = new scDotHp(packet.RawBytes);
				dotHpNetPlayer(scPacket.Entity,scPacket.Hp);
				
			}
			break;
			
			case Protocol.ID.SC_DOT_MP:
			{
				scDotMp scPacket = new scDotMp(packet.RawBytes);
				dotMpNetPlayer((uint)scPacket.Entity, scPacket.Mp);
				
			}
			break;
			case Protocol.ID.SC_BUBBLE:
			{
				scBubblePoint scPacket = new scBubblePoint(packet.RawBytes);
				bubblePointNetPlayer((uint)scPacket.Entity, scPacket.point);
				
			}
			break;

			case Protocol.ID.SC_CHAT:
			{
				scChatClient scPacket = new scChatClient(packet.RawBytes);
				OnChat((CHAT_TYPE)scPacket.chatType, scPacket.message, scPacket.nAID, scPacket.nCID);
			}
			break;

			case Protocol.ID.SC_CHANGE_CHAT_CHANNEL:
			{
				scChangeChatChannel scPacket = new scChangeChatChannel(packet.RawBytes);
				OnChatChannel(scPacket.channelID);
			}
			break;
			
			
			//--------------------BattleFree-------------------//
			case Protocol.ID.SC_PLAYTIME:
			{
				scPlayTime scPacket = new scPlayTime(packet.RawBytes);
				// Play time updates go to the HUD of the current sub-mode. The three 1vs1-style
				// modes check the ready state before setting the timer, guild team checks its own
				// ready state, and party mode updates the player UI only when the player, its
				// object and its PlayerUI all exist.
				switch(GAME.GetInstance().playSubMode)
				{
					case CALRERO.PLAY_SUB_MODE.BATTLE_FREE:
						battleFreeHUD.setPlayTime(scPacket.remainPlayTime);
						break;
					case CALRERO.PLAY_SUB_MODE.BATTLE_1VS1:
						check1VS1ReadyStatus();
						battle1vs1Control.setPlayTimer(scPacket.remainPlayTime);
						break;
					case CALRERO.PLAY_SUB_MODE.BATTLE_FRIEND:
						check1VS1ReadyStatus();
						battle1vs1Control.setPlayTimer(scPacket.remainPlayTime);
						break;
					case CALRERO.PLAY_SUB_MODE.BATTLE_RUBY:
						check1VS1ReadyStatus();
						battle1vs1Control.setPlayTimer(scPacket.remainPlayTime);
						break;
					case CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM:
						checkGuildWarReadyStatus();
						guildWarControl.setPlayTime(scPacket.remainPlayTime);
						break;
					case CALRERO.PLAY_SUB_MODE.BATTLE_PARTY:
					{
						if(myPlayer != null && myPlayer.GO != null && myPlayer.GO.GetComponent<PlayerUI>() != null)
							myPlayer.GO.GetComponent<PlayerUI>().SetTime(scPacket.remainPlayTime);
						break;
					}
				}
			}
			break;
			case Protocol.ID.SC_DIE:
			{
				scDie scPacket = new scDie(packet.RawBytes);
				dieNetPlayer(scPacket.Entity);
			}
			break;

			//--------------------PVP weekly Ticket------------//

			case Protocol.ID.SC_REMAIN_TICKET:
			{
				scRemainTicket scPacket = new scRemainTicket(packet.RawBytes);

				// The ticket count is stored in nPvpPoint and the seconds until the next recharge
				// in nPvpInitTime. The SC_GW_REMAIN_* cases write the same two fields.
				GAME.GetInstance().accountInfo.nPvpPoint = scPacket.RemainTicket;
				GAME.GetInstance().accountInfo.nPvpInitTime = scPacket.RemainChargeSec;
 				
			}
			break;

			//--------------------MMA --------------------//
			case Protocol.ID.SC_SUNGJANG_GUIDE_POPUP:
			{
			}
			break;

			case Protocol.ID.SC_GOOGLE_FEATURED:
			{
				scGoogleFeatured scPacket = new scGoogleFeatured(packet.RawBytes);
				// Only type values 18 and 22 are reported, each as a fixed achievement type with
				// the packet's count; any other type is ignored.
				switch(scPacket.type)
				{
					case 18:
						SocialAchievementManager.Report(SocialAchievementManager.AchievementType.PLAY_1VS1, scPacket.count);
						break;
					
					case 22:
						SocialAchievementManager.Report(SocialAchievementManager.AchievementType.PLAY_DEATHMATCH, scPacket.count);
						break;
				}
			}
			break;

			case Protocol.ID.SC_ACTIVATE_GUILD:  //ACTIVATE GUILD
			{
				scGuildCommon scPacket = new scGuildCommon(packet.RawBytes);
			}
			break;

			case Protocol.ID.SC_INACTIVATE_GUILD:  //INACTIVATE GUILD
			{
				scGuildCommon scPacket = new scGuildCommon(packet.RawBytes);
				// On Result 0 the local guild state is dropped and the guild skill buff is
				// removed; SC_LEAVE_GUILD_BY_MASTER does the same.
				if(scPacket.Result == 0)
				{
					GAME.GetInstance().guildInfo.bHaveGuild = false;

					GAME.GetInstance().gameObject.GetComponent<CharStatManager>().RemoveGuildSKillBuff();
				}
			}
			break;

			case Protocol.ID.SC_JOIN_GUILD:  //JOIN GUILD
			{
				scGuildCommon scPacket = new scGuildCommon(packet.RawBytes);
			}
			break;

			case Protocol.ID.SC_JOIN_GUILD_BY_MASTER:  //JOIN GUILD
			{
				scGuildCommon scPacket = new scGuildCommon(packet.RawBytes);
				if(scPacket.Result == 0)
				{
					// Being added by the guild master triggers a fresh guild info request with an
					// empty string argument.
					UINetManager.GetInstance().OnReqGuildInfo(string.Empty);
				}
			}
			break;
			
			case Protocol.ID.SC_LEAVE_GUILD:  //LEAVE GUILD
			{
				scGuildCommon scPacket = new scGuildCommon(packet.RawBytes);
			}
			break;

			case Protocol.ID.SC_LEAVE_GUILD_BY_MASTER:  //LEAVE GUILD
			{
				scGuildCommon scPacket = new scGuildCommon(packet.RawBytes);
				if(scPacket.Result == 0)
				{
					GAME.GetInstance().guildInfo.bHaveGuild = false;

					GAME.GetInstance().gameObject.GetComponent<CharStatManager>().RemoveGuildSKillBuff();
				}
			}
			break;

			case Protocol.ID.SC_GW_CREATE_SQUAD:
			{
				scGwCreateSquad scPacket = new scGwCreateSquad(packet.RawBytes);
				GAME.GetInstance().CloseIndicator(true);
				if(scPacket.Result == 0)
				{
					// On success the squad ID is stored, the team-make UI opens, the local player
					// is added as the first row with both flags true, and a guild chat message
					// announces the new team with "@" and the account name appended.
					mySquadID = scPacket.squadID;
					AnimateUI.GetInstance().OpenGuildWarTeamMake();
					AnimateUI.GetInstance().m_GuildWarTeamMake.GetComponentInChildren<UIGuildWarTeamGridCtrl>().AddTeam(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nLevel, GAME.GetInstance().guildInfo.nGuildPoint, GAME.GetInstance().accountInfo.strAccountName, GAME.GetInstance().getSelectedCharacterInfo().nClassType, true, true);
					GetInstance().SendChat(CHAT_TYPE.GUILD, string.Format(Data.GetString_MSG("STRING_MSG_GUILDBATTLE_MAKETEAM"), GAME.GetInstance().accountInfo.strAccountName)+"@"+GAME.GetInstance().accountInfo.strAccountName, GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID);

				}
				else
				{
					// sMsgKey holds the looked-up message text. Only codes 2, 3, 5 and 6 set it;
					// any other failure leaves it null, and no popup is shown.
					string sMsgKey = null;
					switch(scPacket.Result)
					{
						case 2:	sMsgKey = Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_ALREADYPVPMATCHED");	break;
						case 3:	sMsgKey = Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_NOGUILDMEMBER");	break;
						case 5:	sMsgKey = Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_ALREADYTEAMHAVE");	break;
						case 6:	sMsgKey = Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_NOPLAYTIME");	break;
					}

					if(sMsgKey != null)
					{
						ShowMsgPopupByStringMsg(sMsgKey);
					}
				}
			}
			break;

			case Protocol.ID.SC_GW_DESTROY_SQUAD:
			{
				scGwDestroySquad scPacket = new scGwDestroySquad(packet.RawBytes);
				GAME.GetInstance().CloseIndicator(true);
				// Local squad data is cleared before the UI check, so it is gone even when the
				// team-make UI is not open.
				clearSquadInfo();

				// The UI branch runs only when AnimateUI's team-make object and its component
				// exist and a UIGuildWarTeamMake is found in the scene. mySquadID is reset to 0
				// only on the success path inside this branch.
				if(AnimateUI.GetInstance() && AnimateUI.GetInstance().m_GuildWarTeamMake != null && 
					AnimateUI.GetInstance().m_GuildWarTeamMake.GetComponent<UIGuildWarTeamMake>() != null &&
					GameObject.FindObjectOfType<UIGuildWarTeamMake>() != null)
				{
					AnimateUI.GetInstance().CloseGuildWarTeamMake();
					if(scPacket.Result == 0)
					{
						mySquadID = 0;
						ShowMsgPopupByStringMsg(Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_TEAMCANCEL"));
					}
					else
					{
						switch(scPacket.Result)
						{
							case 2:	ShowMsgPopupByStringMsg(Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_BROKENTEAM"));	break;
							case 3:	ShowMsgPopupByStringMsg(Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_NOGUILDMEMBER"));	break;
						}
					}
				}
			}
			break;

			case Protocol.ID.SC_GW_JOIN_SQUAD:
			{
				scGwJoinSquad scPacket = new scGwJoinSquad(packet.RawBytes);
				GAME.GetInstance().CloseIndicator(true);
				if(scPacket.Result == 0)
				{
					// The squad ID comes from tempMySquadID, not from this packet.
					mySquadID = tempMySquadID;
					int MasterAID = (int)scPacket.MasterAID;
					// The team list UI is destroyed before the team-make UI opens, so both are
					// never open together.
					Destroy(AnimateUI.GetInstance().m_GuildWarTeamList);
					AnimateUI.GetInstance().OpenGuildWarTeamMake();
					// Three member slots are read; AID 0 marks an empty slot, and the member whose
					// AID equals MasterAID is flagged as master.
					for(int i = 0; i < 3; ++i)
					{
						if(scPacket.members[i].AID != 0)
							AnimateUI.GetInstance().m_GuildWarTeamMake.GetComponentInChildren<UIGuildWarTeamGridCtrl>().AddTeam(scPacket.members[i].AID, scPacket.members[i].LEVEL, scPacket.members[i].GuildExpPoint, scPacket.members[i].userName, scPacket.members[i].CLASS, (MasterAID == scPacket.members[i].AID)?true:false, true);
					}
				}
				else
				{
					string sMsgKey = null;
					switch(scPacket.Result)
					{
						case 2:	sMsgKey = Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_ALREADYPVPMATCHED");	break;
						case 3:	sMsgKey = Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_NOGUILDMEMBER");	break;
						case 4:
							{
								// Code 4 opens the ticket shortage popup directly and leaves
								// sMsgKey null, so no second popup follows.
								PopupHandling(E_HANDLING.TICKET_SHORTAGE, "STRING_MSG_PVP_TICKET_SHORTAGE");
							}
							break;
						case 5:	sMsgKey = Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_ALREADYTEAMHAVE");	break;
						case 6:	sMsgKey = Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_BROKENTEAM");	break;
						case 7:	sMsgKey = Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_TEAMFULL");	break;
						case 8:	sMsgKey = Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_NOPLAYTIME");	break;
						case 9:	sMsgKey = Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_INBATTLE");	break;
						case 10:sMsgKey = Data.GetString_MSG("STRING_MSG_BATTLE_RANKING_LOW_LEVEL");	break;
						case 11:sMsgKey = Data.GetString_MSG("STRING_MSG_ERROR_ENTER_COUNT_OVER");	break;
					}			
					
					if(sMsgKey != null)
					{
						ShowMsgPopupByStringMsg(sMsgKey);
					}
				}
			}
			break;

			case Protocol.ID.SC_GW_ADD_MEMBER:
			{
				scGwAddMember scPacket = new scGwAddMember(packet.RawBytes);

				// New members are added, and the join is announced in guild chat, only while the
				// team-make UI is open.
				if(AnimateUI.GetInstance().m_GuildWarTeamMake != null)
				{
					AnimateUI.GetInstance().m_GuildWarTeamMake.GetComponentInChildren<UIGuildWarTeamGridCtrl>().AddTeam(scPacket.newMember.AID, scPacket.newMember.LEVEL, scPacket.newMember.GuildExpPoint, scPacket.newMember.userName, scPacket.newMember.CLASS, false, true);
					GetInstance().SendChat(CHAT_TYPE.GUILD, string.Format(Data.GetString_MSG("STRING_MSG_GUILDBATTLE_IN"), GAME.GetInstance().accountInfo.strAccountName, scPacket.newMember.userName)+"@"+GAME.GetInstance().accountInfo.strAccountName, GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID);

				}
			}
			break;

			case Protocol.ID.SC_GW_REMOVE_MEMBER:
			{
				scGwRemoveMember scPacket = new scGwRemoveMember(packet.RawBytes);
				AnimateUI.GetInstance().m_GuildWarTeamMake.GetComponentInChildren<UIGuildWarTeamGridCtrl>().RemoveTeam(scPacket.removeAID);
			}
			break;

			case Protocol.ID.SC_GW_KICKOUT:  //SQUAD LEAVE BY KICKOUT
			{
				scGwKickOut scPacket = new scGwKickOut(packet.RawBytes);
				GAME.GetInstance().CloseIndicator(true);
				// Squad data is cleared for every kickout, before the check of whose AID was
				// kicked.
				clearSquadInfo();

				// When the kicked AID is the local player's, the whole team-make UI closes;
				// otherwise only that member's row is removed, if the UI exists.
				if((int)scPacket.AID == GAME.CurrentAID)
				{
					AnimateUI.GetInstance().CloseGuildWarTeamMake();
				}
				else
				{
					if(AnimateUI.GetInstance().m_GuildWarTeamMake != null)
					{
						AnimateUI.GetInstance().m_GuildWarTeamMake.GetComponentInChildren<UIGuildWarTeamGridCtrl>().RemoveTeam(scPacket.AID);
					}
				}
			}
			break;

			case Protocol.ID.SC_GW_EXIT_SQUAD:  //SQUAD LEAVE
			{
				scGwExitSquad scPacket = new scGwExitSquad(packet.RawBytes);

				// When the local player leaves, all squad data is cleared; when another member
				// leaves, only that AID is removed. The UI row is removed in both cases whenever
				// the grid exists.
				if(scPacket.AID == (uint)GAME.CurrentAID)
				{
					clearSquadInfo();
				}
				else
				{
					removeUserFromSquadInfoByAID(scPacket.AID);
				}

				if(AnimateUI.GetInstance() != null &&
				   AnimateUI.GetInstance().m_GuildWarTeamMake != null &&
				   AnimateUI.GetInstance().m_GuildWarTeamMake.GetComponentInChildren<UIGuildWarTeamGridCtrl>() != null)
				{
					AnimateUI.GetInstance().m_GuildWarTeamMake.GetComponentInChildren<UIGuildWarTeamGridCtrl>().RemoveTeam(scPacket.AID);
				}
			}
			break;

			case Protocol.ID.SC_GW_SQUADLIST:
			{
				scGwSquadList scPacket = new scGwSquadList(packet.RawBytes);
				GAME.GetInstance().CloseIndicator(true);

				// There are three outcomes. With no list UI and a nonzero count, the list prefab
				// is loaded and filled. With a list already open, it is refilled, even for a count
				// of 0. With no list and a count of 0, a message is shown and the guild war choice
				// UI is loaded instead.
				if(AnimateUI.GetInstance().m_GuildWarTeamList == null && scPacket.count != 0)
				{
					AnimateUI.GetInstance().m_GuildWarTeamList = (GameObject)ResManager.Instance.Load("UI/UI_GuildWarTeamList");
					AnimateUI.GetInstance().m_GuildWarTeamList.transform.parent = AnimateUI.GetInstance().m_BattleRanking.transform;
					// Setting transform.parent keeps the world position, so the local position and
					// scale are reset to sit the list exactly under its parent.
					AnimateUI.GetInstance().m_GuildWarTeamList.transform.localPosition = Vector3.zero;
					AnimateUI.GetInstance().m_GuildWarTeamList.transform.localScale = Vector3.one;

					AnimateUI.GetInstance().m_GuildWarTeamList.GetComponentInChildren<UIGuildWarTeamGridCtrl>().InitGrid(scPacket);
				}
				else if (AnimateUI.GetInstance().m_GuildWarTeamList != null)
				{
					AnimateUI.GetInstance().m_GuildWarTeamList.GetComponentInChildren<UIGuildWarTeamGridCtrl>().InitGrid(scPacket);
				}
				else if (scPacket.count == 0)
				{
					HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().gameObject.transform, Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_NOSEARCHRESULT"));
					// The chat button is moved to layer 12 before the choice UI is created, which
					// is the same layer value the code passes here.
					NGUITools.SetLayer(SideBtnControl.GetInstance().ChatBtn.gameObject, 12);
					GameObject gwChoice = (GameObject)ResManager.Instance.Load("UI/UI_GuildWarChoice");
					gwChoice.transform.parent = AnimateUI.GetInstance().gameObject.transform;
					gwChoice.transform.localPosition = Vector3.zero;
					gwChoice.transform.localScale = Vector3.one;
				}
			}
			break;

			case Protocol.ID.SC_GW_MATCH_INFO:
			{
				// The match info is stored in myGwMatchInfo because SC_START reads the opponent's
				// name from it later; spawn points are worked out from it here.
				myGwMatchInfo = new scGwMatchInfo(packet.RawBytes);
				GAME.GetInstance().playMode = CALRERO.PLAY_MODE.BATTLE;
				calcGuildWarSpawnPoint(myGwMatchInfo);


				if(battlePopupGO != null)
					battlePopupGO.GetComponent<Battle_Popup_Manager>().SetCancelBtnState(false);
				else
					UINetManager.GetInstance().battlePopupGO.GetComponent<Battle_Popup_Manager>().SetCancelBtnState(false);
			}
			break;

			case Protocol.ID.SC_USE_RUBY:
			{
				scGwUseRubby scPacket = new scGwUseRubby(packet.RawBytes);
				if(scPacket.Result == 0)
				{
					// The packet's ruby count replaces nCash outright rather than being added to
					// it.
					GAME.GetInstance().accountInfo.nCash = (int)scPacket.RubyCnt;
				}
			}
			break;

			case Protocol.ID.SC_GW_MATCH_RESULT_3VS3:
			{
				scGwMatchResultGuildWar3VS3 scPacket = new scGwMatchResultGuildWar3VS3(packet.RawBytes);
				// bPvPEnded is set and the battle UI control is hidden before the result is shown;
				// checkMatchEndAction comes last, as in the other result cases.
				bPvPEnded = true;
			
				if(FindObjectOfType<BattleUIControl>() != null)
					FindObjectOfType<BattleUIControl>().gameObject.SetActive(false);

				calcGuildWarPointToSquadData(scPacket.RankPoint);
				guildWarControl.setResult(scPacket);

				checkMatchEndAction();
			}
			break;

			case Protocol.ID.SC_GW_REJOIN:
			{
				scGwRejoin scPacket = new scGwRejoin(packet.RawBytes);
			}
			break;

			case Protocol.ID.SC_GW_REMAIN_CHAL_GOLD:
			{
				scGwRemainChalGold scPacket = new scGwRemainChalGold(packet.RawBytes);
				GAME.GetInstance().accountInfo.nPvpPoint = scPacket.RemainChallengeTicket;
				GAME.GetInstance().accountInfo.nPvpInitTime = scPacket.RemainChargeSec;
				// This packet updates tickets, recharge seconds and gold together; the two cases
				// after it each update one part of that set.
				GAME.GetInstance().accountInfo.nGold = scPacket.RemainGold;

			}
			break;

			case Protocol.ID.SC_GW_REMAIN_CHAL:
			{
				scGwRemainChal scPacket = new scGwRemainChal(packet.RawBytes);
				GAME.GetInstance().accountInfo.nPvpPoint = scPacket.RemainChallengeTicket;
				GAME.GetInstance().accountInfo.nPvpInitTime = scPacket.RemainChargeSec;

			}
			break;

			case Protocol.ID.SC_GW_REMAIN_GOLD:
			{
				scGwRemainGold scPacket = new scGwRemainGold(packet.RawBytes);
				GAME.GetInstance().accountInfo.nGold = scPacket.RemainGold;

			}
			break;

			case Protocol.ID.SC_GW_BUY_CHAL:
			{
				scGwBuyChal scPacket = new scGwBuyChal(packet.RawBytes);
				if(scPacket.Result == 0)
				{
					// On a successful ticket purchase, cash, tickets and recharge time are stored,
					// and the cash and ticket counters in the home UI are refreshed from the
					// stored values.
					GAME.GetInstance().accountInfo.nCash = scPacket.remainRubbyCount;
					GAME.GetInstance().accountInfo.nPvpPoint = scPacket.RemainChallengeTicket;
					GAME.GetInstance().accountInfo.nPvpInitTime = scPacket.RemainChargeSec;
					AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Cash", GAME.GetInstance().accountInfo.nCash);
					AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Ticket", GAME.GetInstance().accountInfo.nPvpPoint);
					
				}
			}
			break;

			case Protocol.ID.SC_INVITE_FRIEND_PVP:
			{
				scMatchFriendPvPRequest scPacket = new scMatchFriendPvPRequest(packet.RawBytes);

				// The checks run in order: friend battles turned off answers DISABLED, any
				// sub-mode other than NONE answers BUSY, and only an idle player with friend
				// battles on sees the invite popup.
				if(!GAME.GetInstance().accountInfo.bEnableFriendBattle)
				{
					SendMatchFriendResponse((int)E_ANSWER_RESULT.ANSWER_DISABLED, scPacket.FriendAID);
				}
				else if(GAME.GetInstance().playSubMode != CALRERO.PLAY_SUB_MODE.NONE)
				{
					SendMatchFriendResponse((int)E_ANSWER_RESULT.ANSWER_BUSY, scPacket.FriendAID);
				}
				else
				{
					AnimateUI.GetInstance().OpenFriendBattlePopup(scPacket.FriendAID, scPacket.code, scPacket.Level, scPacket.FriendName);
				}
			}
			break;

			//----------------------NPC 관련----------------------//
			case Protocol.ID.SC_NPC_SPAWN:  // npc 생성
			{
				scNpcSpawn scPacket = new scNpcSpawn(packet.RawBytes);
				// The NPC cases pass their decoded packets straight on; spawning, movement,
				// stopping and skills are all handled in the On... handlers.
				OnScNpcSpawn(scPacket);
			}
			break;

			case Protocol.ID.SC_NPC_MOVETO: // npc 이동
			{
				scNpcMoveTo scPacket = new scNpcMoveTo(packet.RawBytes);
				OnScNpcMoveTo(scPacket);
			}
			break;

			case Protocol.ID.SC_NPC_INSTANT_STOP: // npc 즉시정지
			{
				scNpcInstantStop scPacket = new scNpcInstantStop(packet.RawBytes);
				OnScNpcInstantStop(scPacket);
			}
			break;

			case Protocol.ID.SC_NPC_SKILL: // npc 스킬사용
			{
				scNpcSkill scPacket = new scNpcSkill(packet.RawBytes);
				OnScNpcSkill(scPacket);
			}
			break;

			case Protocol.ID.SC_GMCC_CHAT:
			{
				scGmccChat scPacket = new scGmccChat(packet.RawBytes);
				// GMCC chat packets are passed on whole and are kept apart from the player chat
				// handled by OnChat.
				OnGmccChat(scPacket);
			}
			break;

			case Protocol.ID.SC_PARTY_FRIEND_LIST:
			{
				scPartyFriendList scPacket = new scPartyFriendList(packet.RawBytes);
				// The party cases from here on each decode one party packet and pass it on
				// unchanged; party state changes only inside those handlers.
				OnScPartyFriendList(scPacket);
			}
			break;
			
			case Protocol.ID.SC_PARTY_CREATE:
			{
				scPartyCreate scPacket = new scPartyCreate(packet.RawBytes);
				OnScPartyCreate(scPacket);
			}
			break;
			
			case Protocol.ID.SC_PARTY_DESTROY:
			{
				scPartyDestroy scPacket = new scPartyDestroy(packet.RawBytes);
				OnScPartyDestroy(scPacket);
			}
			break;
			
			case Protocol.ID.SC_PARTY_INVITE:
			{
				scPartyInvite scPacket = new scPartyInvite(packet.RawBytes);
				OnScPartyInvite(scPacket);
			}
			break;
			
			case Protocol.ID.SC_PARTY_ACCEPT_INVITE:
			{
				scPartyAcceptInvite scPacket = new scPartyAcceptInvite(packet.RawBytes);
				OnScPartyAcceptInvite(scPacket);
			}
			break;
			
			case Protocol.ID.SC_PARTY_DENY_INVITE:
			{
				scPartyDenyInvite scPacket = new scPartyDenyInvite(packet.RawBytes);
				OnScPartyDenyInvite(scPacket);
			}
			break;
			
			case Protocol.ID.SC_PARTY_MEMBER_ALL:
			{
				scPartyMemberAll scPacket = new scPartyMemberAll(packet.RawBytes);
				OnScPartyMemberAll(scPacket);
			}
			break;
			
			case Protocol.ID.SC_PARTY_EXIT:
			{
				scPartyExit scPacket = new scPartyExit(packet.RawBytes);
				OnScPartyExit(scPacket);
			}
			break;
			
			case Protocol.ID.SC_PARTY_START:
			{
				scPartyStart scPacket = new scPartyStart(packet.RawBytes);
				OnScPartyStart(scPacket);
			}
			break;
			
			case Protocol.ID.SC_CHANGE_CHAR:
			{
				scChangeChar scPacket = new scChangeChar(packet.RawBytes);
				OnScChangeChar(scPacket);
			}
			break;
			
			case Protocol.ID.SC_PARTY_RESULT:
			{
				scPartyResult scPacket = new scPartyResult(packet.RawBytes);
				OnScPartyResult(scPacket);
			}
			break;
			
			case Protocol.ID.SC_PARTY_RESULT_CONTRIBUTION:
			{
				scPartyResultContribute scPacket = new scPartyResultContribute(packet.RawBytes);
				OnScPartyResultContribute(scPacket);
			}
			break;

			case Protocol.ID.SC_PVP_PLAY_COUNT:
			{
				scPvpPlayCount scPacket = new scPvpPlayCount(packet.RawBytes);

				// The PvP play count goes to its handler; the reset of that count arrives as the
				// separate SC_PVP_PLAY_CNT_RESET.
				OnScPvpPlayCount(scPacket);
			}
			break;
			
			//--------------------MLB ------------------------//
			case Protocol.ID.SC_MATCH_START_BOT:
			{
				// A bot match start is decoded with scRubyPvpCharList, the same packet type as
				// SC_RUBY_PVP_CHARLIST, but it goes to a different handler.
				scRubyPvpCharList scPacket = new scRubyPvpCharList(packet.RawBytes);
				
				OnMatchStartBot(scPacket);
			}
			break;
			
			// --------------------LOM -------------------------//
			case Protocol.ID.SC_OVERLORD_LOBBY_ENTER:
			{
				scLOMEnterLoby scPacket = new scLOMEnterLoby(packet.RawBytes);
				// The lobby, record, start, fail and high-ranking packets are each handed to their
				// own handler without any checks here.
				OnScLOMLobyEnter(scPacket);

			}
			break;
			
			case Protocol.ID.SC_OVERLORD_LOBBY_BATTLE_RECORD:
			{
				scOverlordLobbyBattleRecord scPacket = new scOverlordLobbyBattleRecord(packet.RawBytes);
				OnScLOMBattleHistory(scPacket);
				
			}
			break;
			
			case Protocol.ID.SC_OVERLORD_START:
			{
				scOverlordStart scPacket = new scOverlordStart(packet.RawBytes);
				OnScLOMStart(scPacket);
				
			}
			break;
			
			case Protocol.ID.SC_OVERLORD_FAIL:
			{
				scOverlordFail scPacket = new scOverlordFail(packet.RawBytes);
				OnScLOMFail(scPacket);
				
			}
			break;
			
			case Protocol.ID.SC_OVERLORD_LOBBY_HIGHRANKING:
			{
				scOverlordLobbyHighRanking scPacket = new scOverlordLobbyHighRanking(packet.RawBytes);
				OnScLOMHighRanking(scPacket);
				
			}
			break;
			
			case Protocol.ID.SC_TODAY_REWARD_GUILDWAR:
			{
				scTodayRewardGuildWar scPacket = new scTodayRewardGuildWar(packet.RawBytes);
				// The daily guild war reward is passed on whole.
				OnScTodayRewardGuildwar(scPacket);
				
			}
			break;

			case Protocol.ID.SC_PVP_PLAY_CNT_RESET:
			{
				scPvpPlayCntReset scPacket = new scPvpPlayCntReset(packet.RawBytes);
				OnScPVPResetCount(scPacket);

			}
			break;

			//---------------OPEN WORLD-------------//
			case Protocol.ID.SC_KNOCK:
			{
				scKnock scPacket = new scKnock(packet.RawBytes);
				// Knock packets go straight to their handler with no mode check here.
				OnScKnock(scPacket);
			}
			break;
			
			
			//---------------memo. Global Lobby---------------//
			
			case Protocol.ID.SC_RADIUS_MOVE:
			{
				scRadiusMove scPacket = new scRadiusMove(packet.RawBytes);
				// Radius move, server change and server enter packets are passed on; the server
				// change reply arrives here after SendServerChange has sent its request.
				OnScRadiusMove(scPacket);
			}
			break;
			
			case Protocol.ID.SC_SERVER_CHANGE:
			{
				scServerChange scPacket = new scServerChange(packet.RawBytes);
				OnScServerChange(scPacket);
			}
			break;
			
			case Protocol.ID.SC_SERVER_ENTER:
			{
				scServerEnter scPacket = new scServerEnter(packet.RawBytes);
				OnScServerEnter(scPacket);
			}
			break;

			case Protocol.ID.SC_RUBY_PVP_CHARLIST:
			{
				scRubyPvpCharList scPacket = new scRubyPvpCharList(packet.RawBytes);
				OnScRubyPVPChar(scPacket);
				
			}
			break;

			case Protocol.ID.SC_GUILDWAR_COOLTIME_CHECK:
			{
				scGWCoolTimeCheck scPacket = new scGWCoolTimeCheck(packet.RawBytes);
				OnScGWCoolTimeCheck(scPacket);
			}
			break;
			
			case Protocol.ID.SC_NOTI_MAX_HP:
			{
				scNotiMaxHP scPacket = new scNotiMaxHP(packet.RawBytes);
				// The max HP notice and the NPC try-count position notice are passed straight on.
				OnScNotiMaxHP(scPacket);
			}
			break;

			case Protocol.ID.SC_NOTI_NPC_MAX_TRY_COUNT_POS:
			{
				scNotiNpcMaxTryCntPosition scPacket = new scNotiNpcMaxTryCntPosition(packet.RawBytes);

				OnScNotiMaxTryCntPosition(scPacket);
			}
			break;
			
			case Protocol.ID.SC_RELOAD_CHARACTER_DATA:
			{
				scReload_CharacterData scPacket = new scReload_CharacterData(packet.RawBytes);
				// Character data reload packets go to their handler, which rebuilds whatever it
				// needs from the packet.
				OnScReloadCharacterData(scPacket);
			}
			break;
			
			case Protocol.ID.SC_GMCC_KICKPLAYER:
			{
				scGMCCKickPlayer scPacket = new scGMCCKickPlayer(packet.RawBytes);
				// Kick and chat-ban notices are passed on whole to their handlers.
				OnSCGMCCKickPlayer(scPacket);
				
			}
			break;
			case Protocol.ID.SC_GMCC_FORBIDDEN_CHAT:
			{
				scGMCCForbiddenChat scPacket = new scGMCCForbiddenChat(packet.RawBytes);
				OnSCGMCCForbiddenChat(scPacket);
				
			}
			break;
			case Protocol.ID.SC_BOT_PVP_RESULT:
			{
				// The bot PvP result uses the same packet type as SC_MATCH_RESULT_1VS1, but none
				// of that case's steps run here: the win streak, the grayscale reset and
				// checkMatchEndAction are all left to OnResultPVPBotMatch.
				scMatchResult1vs1 scPacket = new scMatchResult1vs1(packet.RawBytes);
				OnResultPVPBotMatch(scPacket);
			}
			break;
			case Protocol.ID.SC_PONG:
			{
				// ping-pong packet
				// do nothing
			}
			break;
			
		case Protocol.ID.SC_REGIST_PUSHTOKEN:
		{
			scRegistPushToken scPacket = new scRegistPushToken(packet.RawBytes);
			// The push token registration reply goes to its handler.
			OnScRegistPushToken(scPacket);
		}
		break;

		default:
			// Every PID without a case above reaches this branch; no handler is called for it.
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.AppendFormat("Unprocessed packet: PID={0} ({1}), ", (Protocol.ID)packet.header.PID, packet.header.PID);
			break;
		}
	}
}
