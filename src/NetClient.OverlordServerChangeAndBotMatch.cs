/*
 * Applies server packets to the client's game state and UI, each handler reading the packet and
 * updating shared NetClient state such as myPlayer, netPlayers, multiCharManager and several
 * backup fields. Covered flows include mid-battle character swaps, party dungeon results, GM chat
 * messages, kicks and chat blocks, the LOM lobby and battle, forced knock and radius movement,
 * server hops to and from global matching, paged ruby PVP character lists, and 1vs1 bot matches.
 * Some flows depend on packet order. The party contribution packet must be stored before the party
 * result reads it, ruby PVP pages are concatenated in arrival order, and a kick received during a
 * loading screen is stored and replayed after loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CALRERO;
using NSAMMConst;
using NSGameMode;
using NSGameServerData;
using NSChatData;
using NSServerData;
using NSGameData;
using HTTP;
using NSGuildData;
using NSMultiChar;

public partial class NetClient : MonoBehaviour
{
    ///change char---------------------------------------------

    public void OnScChangeChar(scChangeChar scData)
    {
        // A negative Result rejects the swap, and nothing on the client changes.
        if (scData.Result < 0)
        {
            return;
        }

        // Only the local player's account tracks which character is selected, so the class code is
        // applied only when the swapping entity is this client.
        if (scData.Entity == myPlayer.Entity)
        {
            GAME.GetInstance().accountInfo.ChangeSelectedCharByClassCode(scData.ClassCode);
        }

        //clear targeting
        AIController[] aiControllers = FindObjectsOfType<AIController>();
        // Any AI still aimed at the local controller drops its target, because the pawn behind
        // that controller is about to be replaced.
        foreach (AIController aiController in aiControllers)
        {
            if (aiController.targetPC == myPlayer.controller)
                aiController.targetPC = null;
        }

        JoinMultiData joinMultiData = multiCharManager.GetMultiData((uint)scData.Entity);
        // SlotIndex from the server is 1-based while GetCharData is 0-based, so slot 2 reads entry
        // 1.
        CharacterData charData = joinMultiData.GetCharData(scData.SlotIndex - 1);
        // The previous maxima are read before the pawn is rebuilt, and both changeStat and the UI
        // ratio calls below use them.
        int prevMaxHp = charData.MaxHp;
        int prevMaxMp = charData.MaxMp;
        charData.Hp = scData.Hp;
        charData.Mp = scData.Mp;

        // Rebuilds the pawn for the swapped character at the position and rotation the server
        // sent. The third argument marks whether the pawn belongs to the local entity.
        Pawn pawn = changePawn((uint)scData.Entity, charData, (scData.Entity == myEntity), multiCharManager.GetUserName((uint)scData.Entity), multiCharManager.GetGuildName((uint)scData.Entity), scData.Pos.ToVector3(), scData.Rot.ToQuaternion());
        pawn.stat.changeStat(scData.Hp, prevMaxHp, scData.Mp, prevMaxMp);

        if (scData.Entity == myPlayer.Entity)
        {
            // The UI slot is stored 0-based, matching the conversion used for GetCharData.
            myPlayer.pawn.PlayerUi.ChangeSlot = scData.SlotIndex - 1;

            multiCharManager.SaveCurCharHP(myEntity, scData.Hp);
            int[] nCurHps = multiCharManager.GetCurHPAllChar(myEntity);
            int[] nMaxHps = multiCharManager.GetMaxHpAllChar(myEntity);
            // Each slot's backup HP is stored as a 0–1 ratio, for example 450 of 900 becomes 0.5.
            // The loop length follows the current-HP array, so the max-HP array must be at least
            // as long.
            for (int i = 0; i < nCurHps.Length; i++)
                GAME.GetInstance().CharChangeCtrl.SetHPBackupValue(i, nCurHps[i] / (float)nMaxHps[i]);

            myPlayer.pawn.AddExchangeEffect();
            // Cooldowns are applied by a coroutine after a short delay rather than in this call.
            StartCoroutine(DelaySetCooltime(scData.soulcooltimes));
        }
        else
        {
            if (GAME.GetInstance().isMultiPlayMode())
            {
                // In multiplayer, the local UI shows another player's swap with the new class and
                // an HP ratio computed against the previous maximum.
                myPlayer.pawn.PlayerUi.ChangeCharacter((uint)scData.Entity, scData.ClassCode, (float)scData.Hp / prevMaxHp);
            }
        }

        if (GAME.GetInstance().is1VS1Like())
        {
            // PlayerIndex is 1-based into battle1vs1PlayerInfo, so player 1 updates entry 0.
            battle1vs1PlayerInfo[joinMultiData.scJoinMultiData.PlayerIndex - 1].changeCharacter(scData.Hp, prevMaxHp, scData.Mp, prevMaxMp, scData.ClassCode);
        }

        // In party battles, the local swap also starts the boss and UI check coroutine.
        if (scData.Entity == myPlayer.Entity && GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
            StartCoroutine(CoCheckBossAndUI());
    }

    IEnumerator DelaySetCooltime(stSoulCoolTime[] cooltimes)
    {
        // The 0.1 second wait lets the swap settle before skill buttons are touched.
        yield return new WaitForSeconds(0.1f);

        myPlayer.pawn.PlayerUi.CheckSKillButtonEnableByMP(false);
        // Walks four cooldown entries against four skill buttons. A zero cooldown is skipped. A
        // match restarts that button's cooldown and, when an AutoSkillPC component exists, copies
        // it there too. cooltimes must have at least four entries.
        for (int i = 0; i < 4; i++)
        {
            if (cooltimes[i].cooltime == 0)
                continue;

            for (int j = 0; j < 4; j++)
            {
                if (cooltimes[i].skillidx == GAME.GetInstance().SkillButton[j])
                {
                    myPlayer.pawn.PlayerUi.StartCooltime(j, cooltimes[i].cooltime, false);
                    if (myPlayer.GO.GetComponent<AutoSkillPC>())
                        myPlayer.GO.GetComponent<AutoSkillPC>().SetCoolTime(j, cooltimes[i].cooltime);
                }
            }
        }
    }

    public void OnScPartyResult(scPartyResult scData)
    {
        // The party master id is cleared first, because the party ends with this result.
        _PartyMasterID = 0;
        // Hides every child of the player UI except the first one (index 0).
        for (int i = 1; i < myPlayer.pawn.PlayerUi.transform.childCount; i++)
        {
            myPlayer.pawn.PlayerUi.transform.GetChild(i).gameObject.SetActive(false);
        }
        // The state of the auto toggle at the end of the dungeon is written to both MissionChecker
        // and PlayerPrefs, so the next party battle can start with the same auto setting.
        if (myPlayer.pawn.PlayerUi.AutoOn.enabled)
        {
            GAME.GetInstance().gameObject.GetComponent<MissionChecker>().Battle_Party_Auto = true;
            PlayerPrefs.SetInt("BattlePartyAuto", 1);
        }
        else
        {
            GAME.GetInstance().gameObject.GetComponent<MissionChecker>().Battle_Party_Auto = false;
            PlayerPrefs.SetInt("BattlePartyAuto", 0);
        }
        PlayerPrefs.Save();
        // Stops every coroutine on the pawn before the result screen replaces the battle UI.
        myPlayer.pawn.StopAllCoroutines();

        MissionRootMgr.GetInstance().gameObject.SetActive(true);
        UINetManager.GetInstance().IngameBattle.gameObject.SetActive(false);

        GameObject GO = (GameObject)ResManager.Instance.Load("UI/UI_CommonResult");
        GO.transform.parent = MissionRootMgr.GetInstance().transform;
        GO.transform.localScale = Vector3.one;
        GO.transform.localPosition = Vector3.zero;
        GO.GetComponent<BoxCollider>().enabled = true;

        // The drop box arrives as JSON text. Result 0 passes false as the last argument, and any
        // other value passes true.
        GO.GetComponent<CommonResult>().InitPartyDungeon(new JSONObject(scData.DropBoxJson),scData.Exp,scData.Gold,scData.ClearTime,scData.Level,(scData.Result==0)?false:true);

        // Reads the contribution packet stored by OnScPartyResultContribute, so that packet must
        // arrive before this result.
        GO.GetComponent<CommonResult>().SetPartyContibution(scPartyResultContributeBackUP);        

        checkMatchEndAction();
    }

    public void OnScPartyResultContribute(scPartyResultContribute scData)
    {
        // Only stores the packet. OnScPartyResult consumes it later.
        scPartyResultContributeBackUP = scData;
    }

    public void OnScPvpPlayCount(scPvpPlayCount scData)
    {
        GAME.GetInstance().accountInfo.UpdatePvpPlayCount(scData);

        // During a party sweep, the updated play count also completes the sweep result.
        if (m_bPartySweep)
        {
            SetPartySweepResult();
        }
    }

    /// <summary>
    /// Returns the first blocking reason, checked in this order: not in the home mode, another
    /// party join window open, an invite in progress, a match popup open. YES is returned only when
    /// none of these apply.
    /// </summary>
    E_PARTY_PLAYABLE IsPlayableParty()
    {
        if (GAME.GetInstance().playMode != PLAY_MODE.HOME)
            return E_PARTY_PLAYABLE.INGAME;

        if (FindObjectOfType<PartyDungeonJoin>() != null)
            return E_PARTY_PLAYABLE.OTHER_PARTY;

        if (AnimateUI.GetInstance().m_IsPartyInvite)
            return E_PARTY_PLAYABLE.INVITING;

        if (FindObjectOfType<Battle_Popup_Manager>() != null)
            return E_PARTY_PLAYABLE.MATCH_WAITING;

        return E_PARTY_PLAYABLE.YES;
    }

    public void OnGmccChat(scGmccChat scData)
    {
        GAME.GetInstance().CloseIndicator();

        // Messages tagged #EXTE take the light path only while GM chatting has not been forced.
        // Once bForceGmChatting is set below, every later message goes through the else branch.
        if (scData.msg.Contains("#EXTE") && !bForceGmChatting)
        {
            // A regardRes message opens the UI_Gmcc window and passes it the raw message to build
            // its buttons.
            if (scData.msg.Contains("#regardRes"))
            {
                GameObject GO = (GameObject)ResManager.Instance.Load("UI/UI_Gmcc");
                GO.transform.parent = AnimateUI.GetInstance().transform;
                GO.transform.localScale = Vector3.one;
                GO.transform.localPosition = Vector3.zero;
                GO.GetComponent<GmccMain>().InitBtnString(scData.msg);
            }
            else if (scData.msg.Contains("gmVote"))
            {
                GMChatData data = new GMChatData((EGMCCChat)UIChatControl.GetInstance().gmcctype, scData.msg, scData.GmName);
                  UIChatControl.GetInstance().AddGmMsg(data);
            }
        }
        else
        {
            if (scData.msg.Contains("EXTE#regardRes"))
            {
                // The grade string is the sixth '#'-separated field, so the message needs at least
                // six fields.
                string[] splitstr = scData.msg.Split('#');
                GetInstance().GmccGradeString = splitstr[5];
            }
            // From here on, GM messages are always shown in the GM chat flow.
            bForceGmChatting = true;

            // If the chat window is already in GM mode, the message is appended directly.
            if (AnimateUI.GetInstance() && AnimateUI.GetInstance().Chatting && AnimateUI.GetInstance().Chatting.GetComponent<UIChatControl>().CurrentState == UIChatControl.ChatBtnType.GM)
            {                
                GMChatData data = new GMChatData((EGMCCChat)UIChatControl.GetInstance().gmcctype, scData.msg, scData.GmName);
                UIChatControl.GetInstance().AddGmMsg(data);
            }
            else if (AnimateUI.GetInstance())
            {
                // Any open chat window is closed before a fresh UI_Chat_S is created in GM mode.
                if (AnimateUI.GetInstance().Chatting != null)
                {
                    AnimateUI.GetInstance().Chatting.GetComponent<UIChatControl>().OnClickClose();
                }
                
                GameObject GO = (GameObject)ResManager.Instance.Load("UI/UI_Chat_S");
                GO.transform.parent = AnimateUI.GetInstance().transform;
                GO.transform.localScale = Vector3.one;
                GO.transform.localPosition = Vector3.zero;
                // Sets the UI layer to match an open inventory (13) or mission (17) screen. When
                // both are open, 17 is applied last and wins.
                if (InventoryControl.GetInstance() != null)
                {
                    NGUITools.SetLayer(GO, 13);
                }
                if (MissionControl.GetInstance() != null)
                {
                    NGUITools.SetLayer(GO, 17);
                }
                GO.GetComponent<UIChatControl>().SetGmccMode(1, string.Empty, true);
                AnimateUI.GetInstance().Chatting = GO;
                // The message is added one frame later, through DelaySetMsg, instead of right
                // away.
                StartCoroutine(DelaySetMsg(scData.msg, scData.GmName));
            }
            else
            {
                // With no AnimateUI, the message is queued in GMMessage to be shown when the home
                // UI opens.
                GMChatData data = new GMChatData(EGMCCChat.eGMCCChatContentType1, scData.msg, scData.GmName);
                GMMessage.Add(data);
                // The wait notice is shown only on the first queued message, because
                // bNeedGMCCOpenHome is set just after it.
                if (GAME.GetInstance().Player && !bNeedGMCCOpenHome)
                {
                    GAME.GetInstance().Player.ShowInstanceMessgae(Data.GetString_MSG("STRING_MSG_GMCC_PLAY_WAIT"));
                }
                bNeedGMCCOpenHome = true;
            }
        }
    }

    IEnumerator DelaySetMsg(string msg, string name)
    {
        // Waits until the end of the frame before reading UIChatControl.GetInstance().
        yield return new WaitForEndOfFrame();
        GMChatData data = new GMChatData((EGMCCChat)UIChatControl.GetInstance().gmcctype, msg, name);
        UIChatControl.GetInstance().AddGmMsg(data);
    }

    public void OnScLOMLobyEnter(scLOMEnterLoby scData)
    {
        GAME.GetInstance().CloseIndicator();
        // LOMPoint is set and the lobby opened only when no lobby exists yet. An open lobby is
        // only re-initialised.
        if (AnimateUI.GetInstance().m_LOMLoby == null)
        {
            GAME.GetInstance().accountInfo.LOMPoint = scData.OverlordPoint;
            AnimateUI.GetInstance().OpenLOMLoby();
        }
        AnimateUI.GetInstance().m_LOMLoby.GetComponent<UI_LOMLoby>().InitLoby(scData,false);
    }

    public void OnScLOMHighRanking(scOverlordLobbyHighRanking scData)
    {
        // Ranking data arrives in chunks, and the indicator closes only once sendCnt reaches
        // totalCnt.
        if (scData.sendCnt == scData.totalCnt)
        {
            GAME.GetInstance().CloseIndicator();
        }
        AnimateUI.GetInstance().m_LOMLoby.GetComponent<UI_LOMLoby>().InitTopRanking(scData);
    }

    public void OnScLOMBattleHistory(scOverlordLobbyBattleRecord scData)
    {
        GAME.GetInstance().CloseIndicator();
        // With zero records, the history window is not opened, but the indicator has already
        // closed.
        if (scData.recordCnt == 0)
            return;

        AnimateUI.GetInstance().OpenLOMBattleHistory();
        AnimateUI.GetInstance().m_LOMHistory.GetComponent<UI_LOMBattleHistory>().InitHistroy(scData);
    }

    public void OnScLOMStart(scOverlordStart scData)
    {
        GAME.GetInstance().CloseIndicator();
        // Result 0 stores the target's ranking and the player's current lobby ranking in
        // ExpeditionMgr. Any other value goes to ErrorForLOM.
        if (scData.Result == 0)
        {
            ExpeditionMgr.GetInstance().LOMEnemyRanking = (int)scData.targetRanking;
            ExpeditionMgr.GetInstance().LOMMyRanking = AnimateUI.GetInstance().m_LOMLoby.GetComponent<UI_LOMLoby>().MyRanking;
        }
        else
        {
            ErrorForLOM(scData.Result);
        }
    }

    public void OnScLOMEnd(int exp,int beforerank,int currentrank)
    {
        GAME.GetInstance().CloseIndicator();

        if (Camera.main.GetComponentInChildren<GrayscaleEffect>())
            Camera.main.GetComponentInChildren<GrayscaleEffect>().enabled = false;

        // Removes the battle UI before loading the 1vs1 result screen under the battle1vs1
        // control.
        if (BattleUIControl.GetInstance() != null)
            DestroyImmediate(BattleUIControl.GetInstance().gameObject);

        battelResultGO = (GameObject)ResManager.Instance.Load("UI/UI_BattleResult_1vs1");
        battelResultGO.transform.parent = ExpeditionMgr.GetInstance().battle1vs1Control.gameObject.transform;
        battelResultGO.transform.localPosition = Vector3.zero;
        battelResultGO.transform.localScale = Vector3.one;

        // Outside wide screens, the AspectUtility found in the result's parents is re-initialised
        // for the new child.
        if (!GAME.GetInstance().IsWideScreen)
            NGUITools.FindInParents<AspectUtility>(battelResultGO).InitAspectUtility();

        // A clear uses the RESULT2 camera with the win count. Otherwise the player is revived at
        // spawn point index 1, frozen (kinematic, no gravity), and shown with the RESULT1 camera.
        if (GAME.GetInstance().gameObject.GetComponent<MissionChecker>().LOMClear)
        {
            GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>().ChangeCameraView(CAMERA_VIEW.RESULT2, true, WinCount1VS1);
        }
        else
        {
            SpawnPoint[] spawnpoint = (SpawnPoint[])FindObjectsOfType(typeof(SpawnPoint));
            SpawnPoint res1 = null;
            // If several spawn points have playerIndex 1, the last one found is used.
            foreach (var item in spawnpoint)
            {
                if (item.playerIndex == 1)
                {
                    res1 = item;
                }
            }
            ExpeditionMgr.GetInstance().myPlayer.pawn.directResurrection(res1.transform.position);
            ExpeditionMgr.GetInstance().myPlayer.pawn.gameObject.GetComponentInChildren<Rigidbody>().isKinematic = true;
            ExpeditionMgr.GetInstance().myPlayer.pawn.gameObject.GetComponentInChildren<Rigidbody>().useGravity = false;

            GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>().setCameraFollowDown(true);
            GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>().ChangeCameraView(CAMERA_VIEW.RESULT1, false, 0);
    
            ExpeditionMgr.GetInstance().myPlayer.pawn.changePointLightPosition();
        }

        battelResultGO.GetComponent<BattleResult1vs1Control>().InitLOMResult(exp, beforerank, currentrank);
    }

    public void OnScLOMFail(scOverlordFail scData)
    {
        GAME.GetInstance().CloseIndicator();

        // The mode bridge collider is re-enabled before the error popup is shown.
        if (ModeBridgeControl.GetInstance())
            ModeBridgeControl.GetInstance().SetCollider(true);
        ErrorForLOM(scData.Result);
    }

    public void OnScTodayRewardGuildwar(scTodayRewardGuildWar scData)
    {
    }

    public void OnScPVPResetCount(scPvpPlayCntReset scData)
    {
        // Result 0 applies the returned ruby balance and reset count, then refreshes an open party
        // dungeon window. 2009 and 1651 show their own messages. Any other code changes nothing.
        if (scData.result == 0)
        {
            GAME.GetInstance().accountInfo.nCash = scData.retruby;            
            GAME.GetInstance().accountInfo.UpdatePvpResetCnt(scData);

            if (AnimateUI.GetInstance() != null && AnimateUI.GetInstance().m_kPartyDungeon != null)
            {
                AnimateUI.GetInstance().m_kPartyDungeon.GetComponent<PartyDungeon>().ResetPartyDungeon();
            }
        }
        else if (scData.result == 2009)
        {
            ShowMsgPopupByStringMsg(Data.GetString_MSG("STRING_MSG_ERROR_INVALID_REQUEST"));
        }
        else if (scData.result == 1651)
        {
            PopupHandling(E_HANDLING.TICKET_SHORTAGE, "STRING_MSG_VIP_ERROR_11", UI_ID.NONE);
        }
    }

    public void OnScKnock(scKnock scData)
    {
        float backEndY = 0.0f;
        // Both branches run the same knock logic. This one finds the target directly in
        // netPlayers, and the else branch falls back to findNetPlayerBy.
        if (netPlayers.ContainsKey(scData.targetEntity))
        {
            NetPlayer attackEntity = findNetPlayerBy(scData.attackerEntity);

            // Knocktype 2 is a knockback. The target's position is backed up, then snapped to the
            // server's presentPos on x and z while keeping its own height, except in party
            // battles.
            if (scData.knocktype == 2)
            {
                netPlayers[scData.targetEntity].pawn.KnockPosbackup = netPlayers[scData.targetEntity].GO.transform.position;
                Vector3 attackPos = new Vector3(scData.presentPos.x, netPlayers[scData.targetEntity].pawn.transform.position.y, scData.presentPos.z);
                if (GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_PARTY)
                {
                    netPlayers[scData.targetEntity].GO.transform.position = attackPos;
                }
                // When the local player knocks back an NPC, that NPC is flagged to send its
                // position.
                if (attackEntity == myPlayer && netPlayers[scData.targetEntity].pawn.bNPC)
                    netPlayers[scData.targetEntity].pawn.bNeedSendPos = true;
            }

            // Uses the attacker's local height when the attacker is known, and otherwise the
            // height the server sent.
            if (attackEntity == null)
                backEndY = scData.attackerPos.y;
            else
                backEndY = attackEntity.GO.transform.position.y;

            Vector3 attackerPos = new Vector3(scData.attackerPos.x, backEndY, scData.attackerPos.z);

            // Clears the state of player-controlled targets so an ongoing action cannot override
            // the knock.
            if (!netPlayers[scData.targetEntity].pawn.bNPC)
                netPlayers[scData.targetEntity].pawn.GetComponent<PlayerController>().ClearAllState(false, false);

            // Type 2 goes to KnockBack, and every other type goes to KnockUp, both aimed from the
            // attacker position.
            if (scData.knocktype == 2)
                netPlayers[scData.targetEntity].pawn.GetComponent<HitProc>().KnockBack(attackerPos);
            else
                netPlayers[scData.targetEntity].pawn.GetComponent<HitProc>().KnockUp(attackerPos);
        }
        else
        {
            NetPlayer targetEntity = findNetPlayerBy(scData.targetEntity);
            // A target found in neither lookup ends the handler without effect.
            if (targetEntity == null)
                return;

            NetPlayer attackEntity = findNetPlayerBy(scData.attackerEntity);

            if (scData.knocktype == 2)
            {
                targetEntity.pawn.KnockPosbackup = targetEntity.GO.transform.position;
                Vector3 attackPos = new Vector3(scData.presentPos.x, targetEntity.pawn.transform.position.y, scData.presentPos.z);
                if (GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_PARTY)
                {
                    targetEntity.GO.transform.position = attackPos;
                }
                if (attackEntity == myPlayer && targetEntity.pawn.bNPC)
                    targetEntity.pawn.bNeedSendPos = true;
            }

            if (attackEntity == null)
                backEndY = scData.attackerPos.y;
            else
                backEndY = attackEntity.GO.transform.position.y;

            Vector3 attackerPos = new Vector3(scData.attackerPos.x, backEndY, scData.attackerPos.z);

            if (!targetEntity.pawn.bNPC)
                targetEntity.pawn.GetComponent<PlayerController>().ClearAllState(false, false);

            if (scData.knocktype == 2)
                targetEntity.pawn.GetComponent<HitProc>().KnockBack(attackerPos);
            else
                targetEntity.pawn.GetComponent<HitProc>().KnockUp(attackerPos);
        }
    }

    public void OnScRadiusMove(scRadiusMove scData)
    {
        if (scData.Count == 0)
            return;
        else
        {
            // Each move keeps the target's current height and takes x and z from MovePos.
            for (int i = 0; i < scData.Count; i++)
            {
                if (netPlayers.ContainsKey(scData.radiusMoves[i].TargetEntity))
                {

                    Vector3 targetPos = new Vector3(scData.radiusMoves[i].MovePos.x, netPlayers[scData.radiusMoves[i].TargetEntity].pawn.transform.position.y, scData.radiusMoves[i].MovePos.z);

                    // NPCs get a moveTo at speed 30 followed by a forced move. Players move at 30
                    // with the flag set for RadiusMoveType 1, and at 20 without it for any other
                    // type.
                    if (netPlayers[scData.radiusMoves[i].TargetEntity].pawn.bNPC)
                    {
                        netPlayers[scData.radiusMoves[i].TargetEntity].aiController.moveTo(targetPos, 30, true);
                        netPlayers[scData.radiusMoves[i].TargetEntity].aiController.CallForceMove(targetPos);
                    }
                    else
                    {
                        if (scData.radiusMoves[i].RadiusMoveType == 1)
                        {
                            netPlayers[scData.radiusMoves[i].TargetEntity].controller.MoveToTargetStart(null, 30.0F, true, true, targetPos);
                        }
                        else
                        {
                            netPlayers[scData.radiusMoves[i].TargetEntity].controller.MoveToTargetStart(null, 20.0F, false, true, targetPos);
                        }
                    }
                }
                else
                {
                    NetPlayer targetEntity = findNetPlayerBy(scData.radiusMoves[i].TargetEntity);
                    // A target that cannot be found returns from the handler, so later entries in
                    // this packet are not processed.
                    if (targetEntity == null)
                        return;

                    Vector3 targetPos = new Vector3(scData.radiusMoves[i].MovePos.x, targetEntity.pawn.transform.position.y, scData.radiusMoves[i].MovePos.z);

                    if (targetEntity.pawn.bNPC)
                    {
                        targetEntity.aiController.moveTo(targetPos, 30, true);
                        targetEntity.aiController.CallForceMove(targetPos);
                    }
                    else
                    {
                        if (scData.radiusMoves[i].RadiusMoveType == 1)
                        {
                            targetEntity.controller.MoveToTargetStart(null, 30.0F, true, true, targetPos);
                        }
                        else
                        {
                            targetEntity.controller.MoveToTargetStart(null, 20.0F, false, true, targetPos);
                        }
                    }
                }
            }
        }
    }


    ///change server------------------------------------------
    public void OnScServerChange(scServerChange scData)
    {
        // Result 0 reconnects the current session type to the destination address.
        if (scData.Result == 0)
        {
            RestartSession(curSessionType, scData.destIP, scData.destPort);
            return;
        }
        else
        {
            E_JOIN_RESULT code = (E_JOIN_RESULT)scData.Result;
            // While global matching is active, any error forces a return to the local server login
            // instead of the normal join error handling.
            if (IsGlobalMatching())
            {
                PopupHandling(E_HANDLING.FORCE_TO_LOCAL_SERVER_SNAIL_LOGIN, null, UI_ID.NONE);
                return;
            }

            ProcJoinError(code);
            return;
        }
    }

    public void OnScServerEnter(scServerEnter scData)
    {
        // The UI exit callback runs at most once, because it is cleared right after it is called.
        if (ExitGlobalMatchingActionUI != null)
        {
            ExitGlobalMatchingActionUI();
            ExitGlobalMatchingActionUI = null;
        }

        // Entering the initial server group means the global match is over. The group id is
        // restored and the one-shot exit action is run.
        if (scData.destServerGroupID == InitialServerGroupID)
        {
            // global matching result and back to initial server
            GlobalServerInfo.serverGroupID = InitialServerGroupID;
            if (ExitGlobalMatchingAction != null)
            {
                ExitGlobalMatchingAction();
                ExitGlobalMatchingAction = null;
            }
        }
        // A successful entry resets the retry counter before logging in again. A failure forces
        // the local login.
        if (scData.Result == 0)
        {
            ResetRetryCount();
            SendCSLogin();
        }
        else
        {
            PopupHandling(E_HANDLING.FORCE_TO_LOCAL_SERVER_SNAIL_LOGIN, null, UI_ID.NONE);
        }
    }

    void OnScReloadCharacterData(scReload_CharacterData scData)
    {
        int cid_ = (int)scData.CID;
        int warpoint_ = scData.WarPoint;
        // The total takes the reloaded character's war point in place of that class's old slot
        // value. nClassType is 1-based into CharWarpoint.
        GAME.GetInstance().gameObject.GetComponent<CharStatManager>().TotalWarpoint += warpoint_;

        for (int i = 0; i < GAME.GetInstance().accountInfo.stCharInfo.Count; i++)
        {
            if (GAME.GetInstance().accountInfo.stCharInfo[i].nCID == cid_)
            {                
                GAME.GetInstance().gameObject.GetComponent<CharStatManager>().TotalWarpoint -= GAME.GetInstance().gameObject.GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().accountInfo.stCharInfo[i].nClassType-1];
                GAME.GetInstance().gameObject.GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().accountInfo.stCharInfo[i].nClassType-1] = warpoint_;
                // Only the first character with a matching CID is updated.
                break;
            }
        }

        // The home info panel is refreshed only when the reloaded character is the one currently
        // selected.
        if (AnimateUI.GetInstance() != null && GAME.GetInstance().getSelectedCharacterInfo().nCID == cid_)
        {
            AnimateUI.GetInstance().HomeCharacterInfo.GetComponent<CharacterBaseInfo>().SetBaseInfo();
        }

    }

    ///kick
    public void EndScenLoadingKickCheck()
    {
        // Started by name, so the coroutine can also be referred to by the same string.
        StartCoroutine("DelayActKick");

    }

    IEnumerator DelayActKick()
    {
        // Waits two seconds after loading ends, then replays the stored kick if one arrived during
        // loading.
        yield return new WaitForSeconds(2.0f);
        if (bNeedKickCheck)
        {
            OnSCGMCCKickPlayer(kickbackup);
        }
    }

    void OnSCGMCCKickPlayer(scGMCCKickPlayer scData)
    {
        // Reconnects are blocked before anything else, even when the message itself is deferred.
        GetInstance().SetPreventReconnectFlag();
        // During a loading screen, the packet is stored in kickbackup, and DelayActKick replays it
        // later.
        if (FindObjectOfType<LoadingScreen>() != null)
        {
            bNeedKickCheck = true;
            kickbackup = scData;
            return;
        }

        Transform uiRoot = CALRERO.NGUIExtensions.FindUIRoot();
        if (uiRoot != null)
        {
            string forbiddenMessage;

            // A limit of 0 minutes shows the temporary kick text. Any other value is formatted
            // into the login-block message.
            if (scData.limitTimeMin == 0)
            {
                forbiddenMessage = Data.GetString_MSG("STRING_MSG_GMCC_USERKICK_TEMP");
            }
            else
            {
                forbiddenMessage = string.Format(Data.GetString_MSG("STRING_MSG_GMCC_LOGINBLOCK"), scData.limitTimeMin);
            }
            HttpErrorManager.GetInstance().OpenInsecureMessage(uiRoot, forbiddenMessage, false);
        }
        else
        {
            // With no UI root to show the message, the application quits.
            CALRERO_Util.Quit();
        }
    }

    void OnSCGMCCForbiddenChat(scGMCCForbiddenChat scData)
    {
        string forbiddenMessage;

        // A limit of 0 lifts the block, clears both timers and stops the countdown coroutine.
        if (scData.limitTimeMin == 0)
        {
            nChatBlockTotalTime = 0;
            fChatBlockTime = 0;
            StopCoroutine("CheckChatBlockTime");
            forbiddenMessage = string.Format(Data.GetString_MSG("STRING_MSG_CHATTING_GMCC_CHATTBLOCKRELEASE"), GAME.GetInstance().accountInfo.strAccountName);
        }
        else
        {
            nChatBlockTotalTime = scData.limitTimeMin;
            // The countdown is kept in seconds, so a 5-minute block gives 300.
            fChatBlockTime = scData.limitTimeMin * 60;
            // Stopping before starting ensures only one CheckChatBlockTime coroutine runs.
            StopCoroutine("CheckChatBlockTime");
            StartCoroutine("CheckChatBlockTime");
            forbiddenMessage = string.Format(Data.GetString_MSG("STRING_MSG_CHATTING_GMCC_CHATBLOCK"), GAME.GetInstance().accountInfo.strAccountName, nChatBlockTotalTime);
        }

        pushChatMessage(new ChatData(CHAT_TYPE.FORCE_MSG, forbiddenMessage, 0, 0, 0));
    }

    ///
    ///---------global->local
    ///
    void ForceToSnailLogin()
    {
        // Returns from global to local: marks the snail login, restores the initial group and
        // local entity, parses the game server address into currentIP and currentPort, then resets
        // the session in login mode.
        bGlobal2Local_SendSnailLogin = true;
        GlobalServerInfo.serverGroupID = InitialServerGroupID;
        myEntity = localEntity;
        CALRERO_Util.ParseIPPort(GAME.GetInstance().Server.GameServer, out currentIP, out currentPort);
        ResetSessionCompletely(SESSION_TYPE.LOGIN);//login mode
    }

    //From Ruby PVP Server
    public void OnScRubyPVPChar(scRubyPvpCharList scData)
    {
        // The final page joins the buffered pages with its own text and builds the result. Page 1
        // of a multi-page list starts the buffer, and middle pages append to it. For three pages:
        // page 1 sets the buffer, page 2 appends, page 3 completes.
        if (scData.TotalPageCount == scData.Page)
        {
            makeCompleteRubyPvpJson(TmpRubyPVPMyInfo + scData.JsonText);
        }
        else if(scData.TotalPageCount > 1 && scData.Page == 1)
        {
            TmpRubyPVPMyInfo = scData.JsonText;
        }
        else
        {
            TmpRubyPVPMyInfo += scData.JsonText;
        }

    }

    void makeCompleteRubyPvpJson(string rubyJson)
    {
        JSONObject json = new JSONObject(rubyJson);
        JSONObject userInfo = json.Get("ruby_pvp_char_list");
        for (int i = 0; i < userInfo.Count; i++)
        {
            // Class is 1-based, so class 3 fills AllianceCharInfo entry 2.
            int classori = userInfo[i].GetInt("Class");
            ExpeditionMgr.GetInstance().AllianceCharInfo[classori-1].nClassType = classori;
            ExpeditionMgr.GetInstance().AllianceCharInfo[classori - 1].nLevel = userInfo[i].GetInt("level");
            ExpeditionMgr.GetInstance().InitAllianceInfo(userInfo[i] ,false, classori -1);
        }
        // The buffer is emptied for the next paged list.
        TmpRubyPVPMyInfo = "";
    }
    public void OnMatchStartBot(scRubyPvpCharList scData)
    {
        JSONObject json = new JSONObject(scData.JsonText);
        GAME.GetInstance().CloseIndicator();

        // Sets the arena scene, resets and fills both sides' data, then sets the modes before
        // StartLoadLevel.
        GAME.GetInstance().LoadSceneName = "Level_Arena_01";

        ExpeditionMgr.GetInstance().ResetMyList();
        ExpeditionMgr.GetInstance().InitTargetInfo(json);

        ExpeditionMgr.GetInstance().InitMyInfobyLOM();
        // Every occupied slot among the first three (nCid not 0) starts at full HP.
        for (int i = 0; i < 3; i++)
        {
            if (ExpeditionMgr.GetInstance().MycharList[i].nCid != 0)
            {
                ExpeditionMgr.GetInstance().MycharList[i].nCurHp = ExpeditionMgr.GetInstance().MycharList[i].nMaxHp; 
            }            
        }

        GAME.GetInstance().playMode = PLAY_MODE.BATTLE;
        GAME.GetInstance().playSubMode = PLAY_SUB_MODE.BATTLE_1VS1_BOT;
        GAME.GetInstance().StartLoadLevel();
        // The bot's aid from bot_user_info is sent back to start the match. The enemy name is read
        // from the same object.
        SendMatchBotStart(json["bot_user_info"].GetInt("aid"));
        ExpeditionMgr.GetInstance().EnemyName = json["bot_user_info"].GetString("username");
    }

    public void OnResultPVPBotMatch(scMatchResult1vs1 scData)
    {
        // The selected character index is rolled back before any branch, so errors and early exits
        // also restore it.
        GAME.GetInstance().rollbackSelectedCharIndex();
        // A nonzero WinResult from the server is an error. 10000 shows a generic popup with that
        // code and returns to the 1vs1 ranking UI on confirm. Other codes use the HTTP error
        // display.
        if (scData.WinResult != 0)
        {
            if (scData.WinResult == 10000)
            {
                showMessagePopup(FindObjectOfType<UIRoot>().gameObject.transform, Data.GetString_MSG("STRING_MSG_ERROR_SYSTEM_UNKNOWN_01") + "[10000]", false, () => { GAME.GetInstance().GoUI(UI_ID.PVP_RANKING_1VS1); });
            }
            else
                HttpErrorManager.ShowErrorMsg((HTTP.ERRORCODE)scData.WinResult, URL.SERVER_LIST);

            return;
        }

        // If the player left through the options, the flag is cleared and the ranking UI opens
        // with no result screen.
        if (PVPBotOptionOut)
        {
            PVPBotOptionOut = false;
            GAME.GetInstance().GoUI(UI_ID.PVP_RANKING_1VS1);
            return;
        }

        // The outcome is taken from the local BOTPVPCLEAR flag, replacing the server value with 1
        // for a clear or 0 otherwise.
        scData.WinResult = GAME.GetInstance().gameObject.GetComponent<MissionChecker>().BOTPVPCLEAR ? 1 : 0;

        // A win extends the streak and a loss resets it. For example, two wins give 2, and a
        // following loss gives 0.
        if (scData.WinResult == 1)
        {
            WinCount1VS1++;
        }
        else
        {
            WinCount1VS1 = 0;
        }

        if (Camera.main != null && Camera.main.GetComponentInChildren<GrayscaleEffect>())
            Camera.main.GetComponentInChildren<GrayscaleEffect>().enabled = false;

        // The result screen is built only when myPlayer exists. Coroutines are stopped on the
        // pawn, or on GAME's Player when there is no pawn.
        if (myPlayer != null)
        {
            if (myPlayer.pawn != null)
            {
                myPlayer.pawn.StopAllCoroutines();
            }
            else
            {
                GAME.GetInstance().Player.StopAllCoroutines();
            }
            checkDieForResult();
            makeBattleResult();

            StartCoroutine(CoSetResultData(scData));

            GAME.GetInstance().gameObject.GetComponent<MissionChecker>().FunctionBtnClear();
        }
        // The match end action runs whether or not a result screen was built.
        checkMatchEndAction();
    }
    public void OnScGWCoolTimeCheck(scGWCoolTimeCheck scData)
    {
    }

}
