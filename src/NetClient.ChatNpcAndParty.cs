using System;
using System.Collections;
using System.Collections.Generic;

using CALRERO;
using CALRERO.Attributes;
using CALRERO.NetCode;
using SmartLocalization;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif


public partial class NetClient : MonoBehaviour
{
    public void stopMatch()
    {
        myPlayer.pawn.stopPlay();
    }

    public void SendMyRankingReq(PLAY_SUB_MODE playSubMode, int rankType)
    {
        var packet = Packet.FromProtocol(Protocol.ID.CS_MY_RANK_PVP, new csMyRankPvP
        {
            pvpType = (int)playSubMode,
            rankType = rankType
        });

        _session.TcpSend(packet);
    }

    public void SendWorldRankingReq(PLAY_SUB_MODE playSubMode, int rankType, int version)
    {
        GAME.GetInstance().OpenIndicator(10);

        var packet = Packet.FromProtocol(Protocol.ID.CS_WORLD_RANK_PVP, new csWorldRankPvP
        {
            pvpType = (int)playSubMode,
            rankType = rankType,
            version = version
        });

        _session.TcpSend(packet);
    }

    public void netSpawnDropItem(int itemCode, int spawnIndex, int itemID)
    {
        foreach (var itemPoint in itemPoints)
        {
            if (itemPoint.playerIndex == spawnIndex)
            {
                var myDrop = DropItem.Spawn(itemCode, itemPoint.transform.position, spawnIndex, true, itemID);
                dropItemList.Add(myDrop.GetComponent<DropItem>());
                break;
            }
        }
    }

    public void SendChat(CHAT_TYPE chatType, string msg, long nAID = 0, long nCID = 0, string target = null)
    {
        if (_session != null)
        {
            if(chatType == CHAT_TYPE.WHISP)
            {
                csChatWhispClient sndPkt = new csChatWhispClient();
                sndPkt.channelID = this.chatChannelID;
                sndPkt.chatType = (int)chatType;
                sndPkt.nAID  = CALRERO.CALRERO_Util.ToIDTYPE(nAID);
                sndPkt.nCID  = CALRERO.CALRERO_Util.ToIDTYPE(nCID);
                sndPkt.message = msg;
                sndPkt.target = target;

                var packet = Packet.FromProtocol(Protocol.ID.CS_CHAT, sndPkt);
                    _session.TcpSend(packet);
            }
            else
            {
                csChatClient sndPkt = new csChatClient();
                sndPkt.channelID = this.chatChannelID;
                sndPkt.chatType = (int)chatType;
                sndPkt.nAID  = CALRERO.CALRERO_Util.ToIDTYPE(nAID);
                sndPkt.nCID  = CALRERO.CALRERO_Util.ToIDTYPE(nCID);
                sndPkt.message = msg;
                var packet = Packet.FromProtocol(Protocol.ID.CS_CHAT, sndPkt);
                    _session.TcpSend(packet);
            }
        }
    }
    public void SendChangeChannel(int channelID)
    {
        if(_session != null)
        {
            csChangeChatChannel sndPkt = new csChangeChatChannel();
            sndPkt.channelID = channelID;
            var packet = Packet.FromProtocol(Protocol.ID.CS_CHANGE_CHAT_CHANNEL, sndPkt);
            _session.TcpSend(packet);
        }
    }

    public void OnChat(CHAT_TYPE chatType, string msg, long aid, long cid)
    {

        if (chatType == CHAT_TYPE.GUILD_LOGIN)
        {
            pushChatMessage(new ChatData(CHAT_TYPE.GUILD_LOGIN, Data.GetString_MSG("STRING_UI_CHATTING_GUILD_LOGIN", msg, aid, cid), 0, 0, 0));
        }
        else if (chatType == CHAT_TYPE.GUILD_JOIN)
        {
            pushChatMessage(new ChatData(CHAT_TYPE.GUILD_JOIN, Data.GetString_MSG("STRING_UI_CHATTING_GUILD_JOIN", msg, aid, cid), 0, 0, 0));
        }
        else if (chatType == CHAT_TYPE.PARTY_INFO)
        {
            pushChatMessage(new ChatData(CHAT_TYPE.PARTY_INFO, msg));
        }
        else if (chatType == CHAT_TYPE.PARTY_MEMBER)
        {
            if (AnimateUI.GetInstance().m_kPartyDungeon != null)
                GameObject.FindObjectOfType<PartyDungeonJoin>().SetChat(new ChatData(chatType, msg, aid, cid, 0));
        }
        else
            pushChatMessage(new ChatData(chatType, msg, aid, cid, 0));
    }

    private bool isSameGuildItemMsg(string msg)
    {
        string[] returnResult = msg.Split('@');
        return GAME.GetInstance().hasGuildMemberBy(returnResult[0]);
    }

    public void OnChatChannel(int channelID)
    {
        if(channelID > 0)
        {
            chatChannelID = channelID;
            if(bNeedShowChatMsg)
            {
                pushChatMessage(new ChatData(CHAT_TYPE.NOTICE_LOCAL, Data.GetString_MSG("STRING_UI_CHATTING_07"), 0, 0, 0));
                pushChatMessage(new ChatData(CHAT_TYPE.NOTICE_LOCAL, Data.GetString_MSG("STRING_UI_CHATTING_08", channelID), 0, 0, 0));
            }
            else
            {
                bNeedShowChatMsg = true;
            }

            if(UIChatControl.GetInstance() != null)
            {
                UIChatControl.GetInstance().RefreshChannelLabel();
            }
        }
        else
        {
            pushChatMessage(new ChatData(CHAT_TYPE.NOTICE_LOCAL, Data.GetString_MSG("STRING_MSG_CHATTING_CHANNEL_FULL"), 0, 0, 0));
        }
    }

    public void pushChatMessage(ChatData message)
    {
        var oldsize = chatMessage.Count - 1;
        chatMessage.Add(message);
        if(chatMessage.Count > 100)
        {
            chatMessage.RemoveAt(0);
        }
        if(UIChatControl.GetInstance() != null)
        {
            UIChatControl.GetInstance().AddMsg(chatMessage[chatMessage.Count - 1]);
        }

        if(ChatBoxControl.GetInstance() != null)
        {
            ChatBoxControl.GetInstance().ShowMessage(chatMessage[chatMessage.Count - 1]);
        }
        else
        {
            bChatNeedShow = true;
        }

    }

    #region 1vs1
    // My vs. Only an enemy joins.
    private bool is1VS1JoinAll()
    {
        if (myPlayer == null)
            return false;

        if (netPlayers.Count == 1)
            return true;
        else
            return false;
    }

    #region CameraWalkVS1
    // The area that moves toward the enemy and then moves to the front on my side.
    [System.Reflection.Obfuscation(Exclude = true)]
    IEnumerator CoCameraWalk1VS1(float duration)
    {
        yield return new WaitForSeconds(duration);

        Transform netPlayerTR = null;
        if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
        {
            string counterPartName = myGwMatchInfo.GetCounterPartName(GAME.GetInstance().accountInfo.strAccountName);
            if(counterPartName.Length > 0)
                netPlayerTR = findStartPointByName(counterPartName).gameObject.transform;
        }
        else
        {
            foreach (var netPlayer in netPlayers.Values)
            {
                netPlayerTR = netPlayer.GO.transform;
                break;
            }
        }

        var camCon = GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>();
        camCon.cameraWalk1VS1Start(myPlayer.PlayerIndex, netPlayerTR);
        yield return new WaitForSeconds(0.5f);

        OnEndCameraWalk1VS1();
    }

    IEnumerator CoNoCounterPartCameraWalk1VS1(float duration)
    {
        var camCon = GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>();
        camCon.cameraWalk1VS1Start(myPlayer.PlayerIndex, null);
        yield return new WaitForSeconds(duration + 0.5f);

        OnEndCameraWalk1VS1();
    }

    private void OnEndCameraWalk1VS1()
    {
        if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
        {
            guildWarControl.ReadyToPlay();
        }
        else
        {
            battle1vs1Control.ReadyToPlay();
        }
    }
    #endregion

    #endregion VS1

    private void checkDieForResult()
    {
        Pawn myPawn = myPlayer.pawn;
        if (myPawn == null)
        {
            myPawn = GAME.GetInstance().Player;
        }

        if (myPawn.bDied)
        {
            switch (GAME.GetInstance().playSubMode)
            {
                case PLAY_SUB_MODE.BATTLE_FREE:
                    myPawn.directResurrection(getRandomRespawnPos());
                    break;

                case PLAY_SUB_MODE.BATTLE_1VS1:
                case PLAY_SUB_MODE.BATTLE_RUBY:
                case PLAY_SUB_MODE.BATTLE_FRIEND:
                    myPawn.gameObject.transform.position = GetCollisionPos(getMyStartPos());
                    myPawn.gameObject.GetComponentInChildren<Rigidbody>().isKinematic = true;
                    myPawn.gameObject.GetComponentInChildren<Rigidbody>().useGravity = false;
                    GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>().setCameraFollowDown(true);
                    GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>().ChangeCameraView(CAMERA_VIEW.RESULT2, true);
                    myPawn.changePointLightPosition();
                    break;

                case PLAY_SUB_MODE.BATTLE_GUILD_TEAM:
                    break;
            }

        }
    }
    public void checkGuildLoginMessage()
    {
        if (bGuildLogin == false )
        {
            bGuildLogin = true;
            if (GAME.GetInstance().guildInfo.bHaveGuild)
            {
                NetClient.GetInstance().SendChat(CHAT_TYPE.GUILD_LOGIN, GAME.GetInstance().accountInfo.strAccountName, GAME.CurrentAID, 0, null);
            }
        }
    }

    IEnumerator CoOnPlayerSpawn()
    {
        yield return new WaitForSeconds(0.5f);

        curSpawnedPlayerNum++;
        if(GAME.GetInstance().is1VS1Like())
        {
            if(curSpawnedPlayerNum == 2)
            {
                SendReady();
            }
        }
        else if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_GUILD_TEAM
        || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
        {
            if(curSpawnedPlayerNum == targetPlayerCount)
            {
                SendReady();
            }
        }
    }

    private void check1VS1ReadyStatus()
    {
        if(battle1vs1Control.readyTime > 0)
        {
            battle1vs1Control.directStart();

            StopCoroutine("CoCameraWalk1VS1");
            StartCoroutine("CoCameraWalk1VS1", 0);
        }
    }

    private void checkGuildWarReadyStatus()
    {
        if(guildWarControl.m_nTimeCnt > 0)
        {
            StopCoroutine("CoCameraWalk1VS1");
            StartCoroutine("CoCameraWalk1VS1", 0);
        }
    }

    public void setObserverCamera(uint observeeEntity)
    {
        if(observeeEntity > 0)
        {
            ObservingEntity = observeeEntity;
            GameObject.FindObjectOfType<HPGageGroupControl>().UseCameraSet(observeeEntity);
            GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>().targetTR = findNetPlayerBy(observeeEntity).pawn.gameObject.transform;
        }
    }

    private void makeDirectionMark()
    {
        foreach (var player in netPlayers.Values)
        {
            if (player.pawn.teamType == this.myPlayer.pawn.teamType)
            {
                NPCDirectionMgr.GetInstance().AddNPC(player.pawn, true);
            }
            else
            {
                NPCDirectionMgr.GetInstance().AddNPC(player.pawn, false);
            }
        }
    }

    public void OnGwMatchWait(scGWMatchWait scData)
    {
        E_MATCH_RESULT result = (E_MATCH_RESULT)scData.Result;

        if (result == E_MATCH_RESULT.MATCH_SUCCESS)
        {
            GAME.GetInstance().CloseIndicator();

            startWaiting();
        }
        else
        {
            ProcMatchError(result, true);
        }
    }

    private void checkSquadUIByReconnect()
    {
        if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
        {
            if(AnimateUI.GetInstance() != null
            && AnimateUI.GetInstance().m_GuildWarTeamMake != null)
            {
                AnimateUI.GetInstance().CloseGuildWarTeamMake();
            }
            clearSquadInfo();
        }
    }

    public GameObject OnScNpcSpawn(scNpcSpawn scData)
    {
        GameObject resultNPC = Pawn.SpawnAI(scData.aiCode);

        if (resultNPC != null)
        {
            resultNPC.transform.position = new Vector3(scData.npcPos.x, scData.npcPos.y, scData.npcPos.z);
            resultNPC.transform.rotation = new Quaternion(scData.npcRot.x, scData.npcRot.y, scData.npcRot.z, scData.npcRot.w);

            resultNPC.GetComponent<Pawn>().MakeHPGage(scData.aiCode);

            Vector3 upPoint = resultNPC.transform.position;
            Vector3 downPoint = upPoint;
            downPoint.y -= 10;

            RaycastHit hitInfo;

            if (Physics.Linecast(upPoint, downPoint, out hitInfo, 1 << 16) == true)
            {
                if(hitInfo.distance > 1.0f)
                {
                    resultNPC.transform.position = new Vector3(hitInfo.point.x, hitInfo.point.y, hitInfo.point.z);
                    
                    PlayerController[] controllers = GameObject.FindObjectsOfType<PlayerController>();
                    if(controllers.Length > 0)
                    {
                        resultNPC.transform.forward = (controllers[0].transform.position - resultNPC.transform.position).normalized;
                    }
                }
            }

            var aiController = resultNPC.GetComponent<AIController>();
            aiController.NpcEntity = scData.NpcEntity;

            NetPlayer netPlayer = new NetPlayer();
            netPlayer.GO = resultNPC;
            netPlayer.setData((uint)(scData.NpcEntity));

            netPlayers[netPlayer.Entity] = netPlayer;

            if (!resultNPC.GetComponent<NavMeshAgent>().enabled)
            {
                resultNPC.GetComponent<NavMeshAgent>().enabled = true;
            }

            aiController.readyState = AI_STATE_READY.CONBYSERVER;

            resultNPC.GetComponent<Pawn>().stat.HP = scData.NpcHP;
            resultNPC.GetComponent<Pawn>().stat.HPMax = scData.NpcHP;
        }

        return resultNPC;
    }

    public void OnScNpcMoveTo(scNpcMoveTo scData)
    {
        if (netPlayers.ContainsKey((uint)scData.NpcEntity))
        {
            netPlayers[(uint)scData.NpcEntity].SetServerCurPos(scData.npcCurPos_X, scData.npcCurPos_Z);

            AIController aiController = netPlayers[(uint)scData.NpcEntity].aiController;

            if (aiController.bServerMoveToWarp)
            {
                aiController.WarpAndRunTo(new Vector3(scData.npcCurPos_X, aiController.gameObject.transform.position.y, scData.npcCurPos_Z),
                                        new Vector3(scData.npcPos_X, aiController.gameObject.transform.position.y, scData.npcPos_Z));
            }
            else
            {
                aiController.runTo(new Vector3(scData.npcPos_X, aiController.gameObject.transform.position.y, scData.npcPos_Z));
            }
        }
    }

    public void OnScNpcInstantStop(scNpcInstantStop scData)
    {
        if (netPlayers.ContainsKey((uint)scData.NpcEntity))
        {
            netPlayers[(uint)scData.NpcEntity].AddPID(Protocol.ID.SC_NPC_INSTANT_STOP, 0);
            AIController aiController = netPlayers[(uint)scData.NpcEntity].aiController;

            aiController.OnScInstantStop(new Vector3(scData.npcPos.x, aiController.gameObject.transform.position.y, scData.npcPos.z));
        }
    }

    public void OnScNpcSkill(scNpcSkill scData)
    {
        if (netPlayers.ContainsKey((uint)scData.NpcEntity))
        {
            netPlayers[(uint)scData.NpcEntity].AddPID(Protocol.ID.SC_NPC_SKILL, scData.SkillID);
            AIController aiController = netPlayers[(uint)scData.NpcEntity].aiController;
            var _targetTr = findNetPlayerBy((uint)scData.TargetEntity).controller;
            aiController.OnScNpcSkill(scData, _targetTr);
        }
    }

    //////////////////////////////////////////////////////////////////////
    //
    // Map
    //
    //////////////////////////////////////////////////////////////////////

    public void OnScMapData(scMapData scData)
    {
        if (GameObject.FindObjectOfType<GiveMeMapData>() != null)
        {
            GameObject.FindObjectOfType<GiveMeMapData>().OnScMapData(scData);
        }
    }

    //////////////////////////////////////////////////////////////////////
    //
    // Party
    //
    //////////////////////////////////////////////////////////////////////
    public void OnScPartyFriendList(scPartyFriendList scData)
    {
        GameObject.FindObjectOfType<PartyDungeonJoin>().OpenPartyInvite(scData);
        
    }
    public void OnScPartyCreate(scPartyCreate scData)
    {
        GAME.GetInstance().CloseIndicator();

        if (scData.Result == 0)
        {
            this._PartyID = scData.PartyID;
            this._PartyMasterID = GAME.CurrentAID;
            GameObject.FindObjectOfType<PartyDungeon>().OpenPartyDungeonJoin(scData.PartyID, -1);
        }
        else if (scData.Result == 2)
        {
            ProcMatchError(E_MATCH_RESULT.MATCH_TICKET_LOW, false);
        }
        else
        {
            ShowMsgPopupByStringMsg(Data.GetString_MSG(scData.GetStringCodeByResult()));
        }
    }
    public void OnScPartyDestroy(scPartyDestroy scData)
    {
        if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE)
        {
            return;
        }

        if (AnimateUI.GetInstance() != null) 
            AnimateUI.GetInstance().m_IsPartyInvite = false;

        if (scData.Result == 0)
        {
            UnityEngine.Object.DestroyImmediate(GAME.GetInstance().m_kNetClientPopup);

            this._PartyMasterID = 0;

            if (GameObject.FindObjectOfType<PartyDungeonJoin>() != null)
                GameObject.FindObjectOfType<PartyDungeonJoin>().ClosePartyDungeonJoin();
            ShowMsgPopupByStringMsg(Data.GetString_MSG("STRING_MSG_3PVE_PARTY_DESTROYSUCESS"));
        }
        else if (scData.Result == 1)
        {
            ShowMsgPopupByStringMsg(Data.GetString_MSG("STRING_MSG_3PVE_PARTY_DESTROYFAIL"));
        }
        else if (scData.Result == 2)
        {
            ShowMsgPopupByStringMsg(Data.GetString_MSG("STRING_MSG_3PVE_PARTY_DESTROYFAIL_NOTOWNER"));
        }
    }
    public void OnScPartyInvite(scPartyInvite scData)
    {
        GAME.GetInstance().CloseIndicator();

        if (scData.result == 0)
        {
            if (scData.myInfo.AID == GAME.CurrentAID)
            {
                UnityEngine.Object.DestroyImmediate(GAME.GetInstance().m_kNetClientPopup);
                PopupControl tempMessage = PopupControl.OneButton(AnimateUI.GetInstance().transform);
                tempMessage.Message = Data.GetString_MSG("STRING_MSG_3PVE_PARTY_INVITE_001");
                GAME.GetInstance().m_kNetClientPopup = tempMessage.gameObject;
                this._PartyMasterID = scData.myInfo.AID;
                this.PartyMapID = scData.mapIndex;
                return;
            }
            else
            {
                StartCoroutine(SetPartyInvite(scData));
            }
        }
        else
        {
            ShowMsgPopupByStringMsg(Data.GetString_MSG(scData.GetStringCodeByResult()));
        }
    }
    IEnumerator SetPartyInvite(scPartyInvite scData)
    {
        yield return new WaitForEndOfFrame();

        while (true)
        {
            if (TutorialManager.GetInstance().m_bIsTutorial == false)
            {
                E_PARTY_PLAYABLE checkPlay = IsPlayableParty();
                if (checkPlay == E_PARTY_PLAYABLE.PLAYABLE)
                {
                    string szTemp = Data.GetString_MSG("STRING_MSG_3PVE_PARTY_INVITE_002", scData.myInfo.VIPGrade, scData.myInfo.WarPoint / 10, scData.myInfo.userName, Data.GetString_NAMING(Data.GetInstance().PARTY_DUNGEON_DIC[scData.mapIndex][0]));
                    UnityEngine.Object.DestroyImmediate(GAME.GetInstance().m_kNetClientPopup);
                    PopupControl popup = PopupControl.TwoButton(AnimateUI.GetInstance().transform);
                    popup.Message = szTemp;
                    popup.SetConfirmBtn(OnPartyAcceptInvite);
                    popup.SetCancelBtn(OnPartyDenyInvite);
                    if (AnimateUI.GetInstance().m_kAttendEvent != null)
                    {
                        NGUITools.SetLayer(popup.gameObject, 5);
                        popup.gameObject.GetComponent<UIPanel>().depth = 1;
                    }
                    GAME.GetInstance().m_kNetClientPopup = popup.gameObject;
                    this._PartyID = scData.PartyID;
                    this._PartyMasterID = scData.myInfo.AID;
                    this.PartyMapID = scData.mapIndex;
                    AnimateUI.GetInstance().m_IsPartyInvite = true;
                }
                else if(checkPlay != E_PARTY_PLAYABLE.INVITING)
                {
                    SendCS_PARTY_DENY_INVITE(scData.PartyID, scData.myInfo.AID);
                }
                break;
            }
            yield return null;
        }
    }
    public void OnScPartyAcceptInvite(scPartyAcceptInvite scData)
    {
        GAME.GetInstance().CloseIndicator();

        if (scData.Result != 0)
        {
            AnimateUI.GetInstance().m_IsPartyInvite = false;

            switch (scData.Result)
            {
                case 6:
                    PopupHandling(E_HANDLING.TICKET_SHORTAGE, "STRING_MSG_PVP_TICKET_SHORTAGE");
                    break;

                default:
                    ShowMsgPopupByStringMsg(Data.GetString_MSG(scData.GetStringCodeByResult()));
                    break;
            }
            this.bPartyInvite = false;
        }
        else
        {
            this.PartyMapID = scData.mapIndex;
        }
    }
    public void OnScPartyDenyInvite(scPartyDenyInvite scData)
    {
        UnityEngine.Object.DestroyImmediate(GAME.GetInstance().m_kNetClientPopup);
        if (scData.InviterAID == GAME.CurrentAID)
        {   
            PopupControl tempMessage = PopupControl.OneButton(AnimateUI.GetInstance().transform);
            tempMessage.Message = Data.GetString_MSG("STRING_MSG_3PVE_PARTY_CANCLE_001");
            GAME.GetInstance().m_kNetClientPopup = tempMessage.gameObject;
        }
    }
    public void OnScPartyMemberAll(scPartyMemberAll scData)
    {
        if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE)
        {
            return;
        }
        GAME.GetInstance().CloseIndicator();

        if (scData.Result == 0)
        {
            this.bPartyInvite = false;
            StartCoroutine(SetPartyMemberAll(scData));
        }
    }
    IEnumerator SetPartyMemberAll(scPartyMemberAll scData)
    {
        yield return new WaitForEndOfFrame();

        if (AnimateUI.GetInstance() != null && _PartyMasterID != GAME.CurrentAID)
        {
            var warnigBack = AnimateUI.GetInstance().GetComponentsInChildren<BackButtonHandler>();
            for (int i = warnigBack.Length - 1; 0 < i; i--)
            {
                if (warnigBack[i].gameObject.name.Contains("UI_Gacha"))
                {
                    AnimateUI.GetInstance().CloseTreasureGacha();
                }
                else if (warnigBack[i].gameObject.name.Contains("UI_RaidJoin"))
                {
                    UnityEngine.Object.DestroyObject(AnimateUI.GetInstance().RaidJoin);
                }
                else
                {
                    warnigBack[i].BackButton.SendMessage("OnClick");
                }

                yield return new WaitForEndOfFrame();
            }
            while (true)
            {
                if (AnimateUI.GetInstance().transform.childCount < 9)
                {
                    if (AnimateUI.GetInstance().m_kPartyDungeon == null)
                        AnimateUI.GetInstance().OpenPartyDungeon();
                    PartyDungeon partyDungeon = AnimateUI.GetInstance().m_kPartyDungeon.GetComponent<PartyDungeon>();
                    if (partyDungeon.m_kPartyDungeonJoin == null)
                        partyDungeon.OpenPartyDungeonJoin(this._PartyID, this.PartyMapID);
                    break;
                }
                yield return null;
            }
        }

        PartyDungeonJoin joinPopup = GameObject.FindObjectOfType<PartyDungeonJoin>();
        if (joinPopup != null)
        {
            for (int i = 0, iIndex = 0; i < scData.members.Length; i++)
            {
                if ((int)scData.members[i].AID != GAME.CurrentAID)
                    joinPopup.SetCharacter(iIndex++, scData.members[i]);
            }

            if (_PartyMasterID == GAME.CurrentAID)
            {
                UnityEngine.Object.DestroyObject(GAME.GetInstance().m_kNetClientPopup);
                joinPopup.DestroyInvite();
                joinPopup.SetDisableStartBtn(true);
            }
        }
        yield return null;
    }
    public void OnScPartyExit(scPartyExit scData)
    {
        if (scData.AID == GAME.CurrentAID)
        {
            this._PartyMasterID = 0;
            PartyDungeonJoin p_PartyDungeonJoin = GameObject.FindObjectOfType<PartyDungeonJoin>();
            if (p_PartyDungeonJoin != null)
                p_PartyDungeonJoin.ClosePartyDungeonJoin();
        }
        else
        {
            PartyDungeonJoin p_PartyDungeonJoin = GameObject.FindObjectOfType<PartyDungeonJoin>();
            if (p_PartyDungeonJoin != null)
                p_PartyDungeonJoin.DeleteCharacter((int)scData.AID);
        }
    }
    public void OnScPartyStart(scPartyStart scData)
    {
        if (scData.Result == 0)
        {
            GAME.GetInstance().playMode = PLAY_MODE.BATTLE;
            GAME.GetInstance().playSubMode = PLAY_SUB_MODE.BATTLE_PARTY;
        }
        else
        {
            if (scData.Result == 1)
            {
                ShowMsgPopupByStringMsg(Data.GetString_MSG("STRING_MSG_3PVE_PARTY_STARTFAIL"));
            }
            if (scData.Result == 3)
            {
                ShowMsgPopupByStringMsg(Data.GetString_MSG("STRING_MSG_3PVE_PARTY_STARTFAIL_NOTOWNER"));
            }
        }
    }

    [CALRERO.Attributes.UsedImplicitly]
    private void OnPartyAcceptInvite()
    {
        SendCS_PARTY_ACCEPT_INVITE();
    }

    public void OnPartyAcceptInviteByChat(long partyid)
    {
        if (this.bPartyInvite == true)
            return;

        this._PartyID = partyid;

        SendCS_PARTY_ACCEPT_INVITE();
        this.bPartyInvite = true;
    }

    [CALRERO.Attributes.UsedImplicitly]
    private void OnPartyDenyInvite()
    {
        NetClient.GetInstance().SendCS_PARTY_DENY_INVITE(NetClient.GetInstance()._PartyID, NetClient.GetInstance()._PartyMasterID);
        UnityEngine.Object.DestroyObject(GAME.GetInstance().m_kNetClientPopup);
        AnimateUI.GetInstance().m_IsPartyInvite = false;
    }

    IEnumerator CoCheckBossAndUI()
    {
        yield return new WaitForSeconds(0.1f);

        foreach (var otherPlayer in netPlayers.Values)
        {
            if (otherPlayer.Entity >= 10000 && otherPlayer.aiController.pawn != null)
            {
                int npcCode = otherPlayer.aiController.pawn.CODE;

                if (int.Parse(Data.GetInstance().NPC_Dic[npcCode][4]) == 6)
                {
                    string strName = Data.GetString_NAMING(Data.GetInstance().NPC_Dic[npcCode][0]);
                    GAME.GetInstance().Player.PlayerUi.spawnBossInfo(strName, Data.GetInstance().NPC_Dic[npcCode][5]);
                    GAME.GetInstance().Player.PlayerUi.BossHP(otherPlayer.aiController.pawn.stat.getHPPer());
                    break;
                }
            }
        }
    }
    
} // Class : NetClient
