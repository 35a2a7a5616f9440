/*
 * Handles the battle side of the network client. It reacts to common server errors, fills rank and
 * guild-war spawn tables from server messages, opens the UDP channel, and spawns, replaces and
 * removes player pawns. Spawn positions come from SpawnPoint objects collected by
 * preFindSpawnPoints, which must run before findStartPointBy or findStartPointByName. Guild-war
 * slot numbers come from calcGuildWarSpawnPoint. Remote players are stored in netPlayers keyed by
 * entity, and the local player is kept in myPlayer. The small *NetPlayer methods look an entity up
 * and forward movement, skill, HP and MP events to its controller, or to aiController for entities
 * of 10000 and above.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public partial class NetClient : MonoBehaviour
{
    void OnScCommonError(scCommonError scData)
	{
        // The error code decides how hard the client reacts. Some codes stop reconnecting and
        // return the player to login, while any code not listed only closes the indicator and
        // shows a message.
        switch ((HTTP.ERRORCODE)scData.ErrorCode)
        {
            // This code is ignored on purpose, with no popup and no state change.
            case HTTP.ERRORCODE.E_CS_ERROR_ALREADY_CONNECTED:
                {
                    // 이 에러는 무시해도 됨
                    break;
                }
            case HTTP.ERRORCODE.E_CS_ERROR_DUPLICATE_ACCOUNT_LOGIN:
                {
                    // Reconnecting is blocked before the popup appears, so the client does not log
                    // back in while another login holds the account. Closing the popup runs
                    // ResetGameAndGoLogin.
                    SetPreventReconnectFlag();
                    GAME.GetInstance().bNeedExitGame = true;
                    PopupControl.ButtonClicked buttonClick = GAME.GetInstance().ResetGameAndGoLogin;
                    showMessagePopup(CALRERO.NGUIExtensions.FindUIRoot(), Data.GetString_MSG("STRING_MSG_ERROR_DUPLICATE_ACCOUNT_LOGIN"), false, buttonClick);
                    break;
                }
            case HTTP.ERRORCODE.E_CS_ERROR_NOT_FOUND_ACCOUNT:
                {
                    SetPreventReconnectFlag ();
                    GAME.GetInstance().bNeedExitGame = true;
                    PopupControl.ButtonClicked buttonClick = GAME.GetInstance().ResetGameAndGoLogin;
                    showMessagePopup(CALRERO.NGUIExtensions.FindUIRoot(), Data.GetString_MSG("STRING_MSG_LOGIN_RETRY"), false, buttonClick);
                    break;
                }
            case HTTP.ERRORCODE.E_CS_ERROR_GM_FORCE_LOGOUT:
                {
                    // A forced logout also closes the session itself, unlike the two cases above.
                    GetInstance().SetPreventReconnectFlag();
                    GetInstance().CloseSession(false);
                    GAME.GetInstance().bNeedExitGame = true;
                    PopupControl.ButtonClicked buttonClick = GAME.GetInstance().ResetGameAndGoLogin;
                    showMessagePopup(CALRERO.NGUIExtensions.FindUIRoot(), Data.GetString_INTRO("STRING_MSG_SERVERCHECK_001"), false, buttonClick);
                }
                break;	
            default:
                {
                    GAME.GetInstance().CloseIndicator(true);
                    // The popup text key comes from the result code carried in the packet.
                    string strMsg = scData.GetStringCodeByResult();
                    ShowMsgPopupByStringMsg(Data.GetString_MSG(strMsg));
                }
                break;

        }
	}

	/// <summary>
	/// Maps each guild-war member name to a slot number. The number is team * MEMBER_COUNT + squad
	/// index, so team 1, slot 2 maps to MEMBER_COUNT + 2. Slots whose member level is 0 or less are
	/// treated as empty and skipped. The table is rebuilt from scratch on every call.
	/// Dictionary.Add throws if the same name appears twice.
	/// </summary>
	void calcGuildWarSpawnPoint(scGwMatchInfo scData)
	{
		guildWarSpawnPointDic.Clear();

		for(int team=0; team<2; ++team)
		{
			for(int squadIdx=0; squadIdx<stSquadInfo.MEMBER_COUNT; ++squadIdx)
			{
				if(scData.squadInfos[team].memberLevel[squadIdx] > 0)
				{
					guildWarSpawnPointDic.Add(scData.squadInfos[team].memberName[squadIdx], team * stSquadInfo.MEMBER_COUNT + squadIdx);
				}
			}
		}
	}

	/// <summary>
	/// pvpType picks the target table: 1 selects myRankData, 2 selects myRankData1VS1, and 3
	/// selects myRankDataGuild. Any other value changes nothing. rankType is 1-based, so rankType 1
	/// writes index 0, and rankType 0 would index -1 and throw.
	/// </summary>
	void setDataRankMy(scMyRankPvP scData)
	{
		if(scData.pvpType==1){

			myRankData[scData.rankType - 1].grade = scData.grade;
			myRankData[scData.rankType - 1].kill = scData.kill;
			myRankData[scData.rankType - 1].death = scData.death;
			myRankData[scData.rankType - 1].honorpoint = scData.honorpoint;
			myRankData[scData.rankType - 1].rankThisWeak = scData.rankThisWeak;
			myRankData[scData.rankType - 1].rankLastWeak = scData.rankLastWeak;
		}else if(scData.pvpType==2)
		{

			myRankData1VS1[scData.rankType - 1].grade = scData.grade;
			myRankData1VS1[scData.rankType - 1].kill = scData.kill;
			myRankData1VS1[scData.rankType - 1].death = scData.death;
			myRankData1VS1[scData.rankType - 1].honorpoint = scData.honorpoint;
			myRankData1VS1[scData.rankType - 1].rankThisWeak = scData.rankThisWeak;
			myRankData1VS1[scData.rankType - 1].rankLastWeak = scData.rankLastWeak;
		}else if(scData.pvpType==3)
		{
			myRankDataGuild[scData.rankType - 1].grade = scData.grade;
			myRankDataGuild[scData.rankType - 1].kill = scData.kill;
			myRankDataGuild[scData.rankType - 1].death = scData.death;
			myRankDataGuild[scData.rankType - 1].honorpoint = scData.honorpoint;
			myRankDataGuild[scData.rankType - 1].rankThisWeak = scData.rankThisWeak;
			myRankDataGuild[scData.rankType - 1].rankLastWeak = scData.rankLastWeak;
		}	
	}

	/// <summary>
	/// UDP 접속.
	/// </summary>
	public void OpenUDP(string ip, int port)
	{
		// After connecting, the UDP login is sent repeatedly, first after 0.5 s and then every 1
		// s. At 2.5 s the repeating send is cancelled and the same login goes over TCP.
		// UDPLoginAction holds that TCP send until then.
		_session.UdpConnect(ip, port);
		UDPLoginAction = new Action(() => { sendUDPLoginByTCP(); });
		InvokeRepeating("sendUDPLogin", 0.5f, 1.0f);
		Invoke("CancelInvokeRepeatingSUL", 2.5f);
	}

	[System.Reflection.Obfuscation(Exclude = true)]
	void CancelInvokeRepeatingSUL() {
		CancelInvoke("sendUDPLogin");
		if (UDPLoginAction != null) {
			UDPLoginAction();
			UDPLoginAction = null;
		}
	}

	/// <summary>
	/// UDP 로그인 전송.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	void sendUDPLogin()
	{
		// Sends the login over UDP with only myEntity as payload. It is called by name from
		// InvokeRepeating.
		_session.UdpSend(new Packet(Protocol.ID.CS_UDP_LOGIN, myEntity));
	}

	/// <summary>
	/// Sends the same login ID over TCP, wrapped in a csUDPLogin packet.
	/// </summary>
	void sendUDPLoginByTCP()
	{
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_UDP_LOGIN, new csUDPLogin() {Entity = myEntity}, Packet.Tag.TcpSnd));
	}

	void destroyLoadingScene()
	{
		DestroyImmediate(GameObject.Find("UI_Loading"));
	}

    /// <summary>
    /// Replaces a player's pawn with a new one built from charData. For the local player it also
    /// tears down and rebuilds the battle UI, and it sets isChangingPawn so that OnPawnChanged
    /// restores the controls later. Returns the new pawn.
    /// </summary>
    public Pawn changePawn(uint entity, CharacterData charData, bool itsMe, string userName, string guildName, Vector3 pos, Quaternion rot)
    {
        if (itsMe)
        {
            // In party battle the current auto-play toggle is saved to MissionChecker and
            // PlayerPrefs before the old pawn and its UI are destroyed, so the setting carries
            // over to the new pawn.
            if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY)
            {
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
            }
            // The trail effect is released to the pool while the old pawn's code and trail index
            // can still be read.
            ObjectPoolMgr.GetInstance().TrailDestroy(myPlayer.pawn.CODE, myPlayer.pawn.TrailEffectIndex);

            DestroyImmediate(myPlayer.pawn.gameObject);
            DestroyImmediate(FindObjectOfType<BattleUIControl>().gameObject);
            isChangingPawn = true;
            myPlayer.GO = Pawn.Spawn(charData, false, false);
            myPlayer.setData(entity, userName);
            myPlayer.controller.netPlayerType = NET_PLAYER.OWNER;
            myPlayer.controller.UseRush(false);
            // In 1vs1, ruby and party battles the position and rotation given by the caller are
            // used. Other modes re-place the pawn on its start point, snapped to the ground.
            if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 ||
                GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_RUBY ||
                GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY)
            {
                myPlayer.GO.transform.rotation = rot;
                myPlayer.GO.transform.position = pos;
            }
            else
            {
                SpawnPoint newPoint = findStartPointBy((uint)myPlayer.PlayerIndex, GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM);
                myPlayer.GO.transform.rotation = newPoint.transform.rotation;
                myPlayer.GO.transform.position = GetCollisionPos(newPoint.transform.position);
            }
            GAME.GetInstance().BuffListReset();
            myPlayer.pawn.CharacterUI.CreateNameBar(userName, guildName, GetColor(UI_STRING_COLOR.NAME_ME), GetColor(UI_STRING_COLOR.GUILD_ME));
            if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
            {
                myPlayer.pawn.AttachFlagWithTeam(GetGuildWarTeamByName(userName));
                // In guild war each swap raises the mission checker's DieCount.
                GAME.GetInstance().missionChecker.DieCount++;
            }
            if (Camera.main.GetComponentInChildren<GrayscaleEffect>())
                Camera.main.GetComponentInChildren<GrayscaleEffect>().enabled = false;
            myPlayer.pawn.battleStartImmortal(1.0f);
            if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY)
            {
                GAME.GetInstance().gameObject.GetComponent<MissionChecker>().StartBattleParty();
            }
            return myPlayer.pawn;
        }

        bool spectatingMode = false;
        NetPlayer findNetplayer = findNetPlayerBy(entity);
        ObjectPoolMgr.GetInstance().TrailDestroy(findNetplayer.pawn.CODE, findNetplayer.pawn.TrailEffectIndex);
        // Checked before the old pawn is destroyed, so the observer camera can be moved onto the
        // new pawn of the player being watched.
        if (bObservingMode && ObservingEntity == entity)
        {
            spectatingMode = true;
        }
        DestroyImmediate(findNetplayer.pawn.gameObject);
        findNetplayer.GO = Pawn.Spawn(charData, true, false);
        findNetplayer.setData(entity, userName);
        if (spectatingMode)
        {
            ResetAllObserverCameraIcon();
            setObserverCamera(entity);
        }
        findNetplayer.controller.netPlayerType = NET_PLAYER.PEER;
        // Unlike the local branch, party battle is not listed here, so in party mode remote pawns
        // return to their start point instead of the given position.
        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 ||
            GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_RUBY)
        {
            findNetplayer.GO.transform.rotation = rot;
            findNetplayer.GO.transform.position = pos;
        }
        else
        {
            SpawnPoint newPoint = findStartPointBy((uint)findNetplayer.PlayerIndex, GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM);
            findNetplayer.GO.transform.rotation = newPoint.transform.rotation;
            findNetplayer.GO.transform.position = GetCollisionPos(newPoint.transform.position);
        }
        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 ||
            GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_RUBY)
        {
            findNetplayer.pawn.teamType = CALRERO.TEAM_TYPE.PC_2;
        }
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
        {
            bool sameTeam = IsGuildWarSameTeamByName(userName);
            findNetplayer.pawn.CharacterUI.CreateNameBar(userName, guildName, GetColor(sameTeam ? UI_STRING_COLOR.NAME_WE : UI_STRING_COLOR.NAME_ENEMY), GetColor(sameTeam ? UI_STRING_COLOR.GUILD_WE : UI_STRING_COLOR.GUILD_ENEMY));
            findNetplayer.pawn.AttachFlagWithTeam(GetGuildWarTeamByName(userName));
            if (sameTeam)
            {
                NPCDirectionMgr.GetInstance().AddNPC(findNetplayer.pawn, true);
            }
            else
            {
                NPCDirectionMgr.GetInstance().AddNPC(findNetplayer.pawn, false);
            }
        }

        // Passive skills with ID 0 are skipped as empty slots, and each other one is checked for a
        // buff on the new remote pawn.
        for (int i = 0; i < charData.passiveSkills.Count; ++i)
        {
            if (charData.passiveSkills[i].ID != 0)
                findNetplayer.pawn.BuffController.CheckNetPassiveBuff(charData.passiveSkills[i].ID);
        }
        findNetplayer.pawn.battleStartImmortal(1.0f);
        return findNetplayer.pawn;
    }

    /// <summary>
    /// Slot 0 is marked in use and slot 1 enabled when ChangeSlot is 0. Any other ChangeSlot value
    /// gives the reverse.
    /// </summary>
    public void InitCharChanger()
    {
        if (myPlayer.pawn.PlayerUi.ChangeSlot == 0)
        {
            GAME.GetInstance().CharChangeCtrl.slotControl[0].StateChange(CharChangerSlotCtrl.SLotState.USE);
            GAME.GetInstance().CharChangeCtrl.slotControl[1].StateChange(CharChangerSlotCtrl.SLotState.ENABLE);
        }
        else
        {
            GAME.GetInstance().CharChangeCtrl.slotControl[0].StateChange(CharChangerSlotCtrl.SLotState.ENABLE);
            GAME.GetInstance().CharChangeCtrl.slotControl[1].StateChange(CharChangerSlotCtrl.SLotState.USE);
        }
    }

    public void OnPawnChanged()
    {
        // Does work only once after changePawn on the local player, because the flag is cleared at
        // once. Other calls do nothing.
        if (isChangingPawn)
        {
            isChangingPawn = false;

            myPlayer.pawn.PlayerUi.UIControl.Button.SetActive(true);
            myPlayer.pawn.PlayerUi.UIControl.JoyStic.SetActive(true);
            myPlayer.pawn.PlayerUi.UIControl.CharChangerObj.SetActive(true);
            myPlayer.pawn.PlayerUi.UIControl.GameOption.SetActive(true);
            myPlayer.pawn.PlayerUi.UIControl.FeverButton.SetActive(true);
            InitCharChanger();
            myPlayer.pawn.PlayerUi.CheckAndMakeMultiPlayerUI(true);
            // The character changer is told which slots have died, using the multi-character data
            // for myEntity.
            GAME.GetInstance().CharChangeCtrl.SetDieCharacterSet(multiCharManager.GetMultiData(myEntity).dieSlotList);
        }
    }

    /// <summary>
    /// Creates a new pawn for a player entering the battle. The spawn point depends on the mode:
    /// guild war looks it up by name, party battle by index, and other modes by index, using
    /// resurrection points when bNanib is set. The local player goes into myPlayer and announces
    /// itself with SendSpawn. Remote players are stored in netPlayers.
    /// </summary>
    public void spawnPlayer(uint entity, uint playerIndex, CharacterData charData, bool itsMe, Vector3 newPos, Vector3 newDir, string userName, string guildName, bool bNanib = false)
	{
        // 시작 포인트 찾기
        SpawnPoint findPoint = null;
        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
        {
            findPoint = findStartPointByName(userName);
        }
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY)
        {
            findPoint = findStartPointBy(playerIndex);
        }
        else
        {
            findPoint = findStartPointBy(playerIndex, bNanib);
        }

		if (itsMe)
		{
            GAME.GetInstance().BuffListReset();
            myPlayer = new NetPlayer();
            myPlayer.loadingStartTime = Time.realtimeSinceStartup;
            myPlayer.PlayerIndex = (int)playerIndex;
            myPlayer.GO = Pawn.Spawn(charData, false, false);
            myPlayer.setData(entity, userName);
            myPlayer.pawn.SetStatByServer(charData, itsMe);
            myPlayer.controller.netPlayerType = NET_PLAYER.OWNER;

            // If no matching spawn point exists, findPoint is null and these lines throw.
            myPlayer.GO.transform.rotation = findPoint.transform.rotation;
            myPlayer.controller.UseRush(false);
            myPlayer.GO.transform.position = GetCollisionPos(findPoint.transform.position);

            // Links the new player controller to the camera-walk manager in the scene, and that
            // manager to the game's camera controller.
            CameraWalkManager cameraWalk = GameObject.Find("CameraWalk").GetComponentInChildren<CameraWalkManager>();
            myPlayer.controller.camWalker = cameraWalk;
            cameraWalk.camCon = GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>();

            if (GAME.GetInstance().playSubMode != CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
            {
                Color guildColor = new Color(0.3647059f, 1.0f, 0f);
                myPlayer.pawn.CharacterUI.CreateNameBar(userName, guildName, Color.green, guildColor);
            }
            else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
            {
                myPlayer.pawn.teamType = GetGuildWarTeamByName(GAME.GetInstance().GetMyName());
                myPlayer.pawn.CharacterUI.CreateNameBar(userName, guildName, GetColor(UI_STRING_COLOR.NAME_ME), GetColor(UI_STRING_COLOR.GUILD_ME));
            }

            SendSpawn();
        }
		else
		{
			NetPlayer findNetplayer = new NetPlayer();
			findNetplayer.loadingStartTime = Time.realtimeSinceStartup;
			findNetplayer.PlayerIndex = (int)playerIndex;
			findNetplayer.GO = Pawn.Spawn(charData, true, false);
			findNetplayer.setData(entity, userName);
			// In 1vs1-like modes the remote player is also kept as enemyPlayer.
			if (GAME.GetInstance().is1VS1Like())
				enemyPlayer = findNetplayer;
			findNetplayer.pawn.SetStatByServer(charData, itsMe);
			findNetplayer.pawn.updateHPOfUI_Character();
			findNetplayer.controller.netPlayerType = NET_PLAYER.PEER;
			// Remote players are set to TEAM_TYPE.PC_2 in every mode except party battle. Guild
			// war then replaces this with the player's guild team.
			if(GAME.GetInstance().playSubMode != CALRERO.PLAY_SUB_MODE.BATTLE_PARTY)
				findNetplayer.pawn.teamType = CALRERO.TEAM_TYPE.PC_2;
            findNetplayer.controller.UseRush(false);
            if (GAME.GetInstance().playSubMode != CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
            {
                Color guildColor = new Color(0.3647059f, 1.0f, 0f);
                findNetplayer.pawn.CharacterUI.CreateNameBar(userName, guildName, Color.white, guildColor, GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE);
            }
            else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
            {
                findNetplayer.pawn.teamType = GetGuildWarTeamByName(userName);
                bool sameTeam = myGwMatchInfo.isSameTeam(GAME.GetInstance().GetMyName(), userName);
                findNetplayer.pawn.CharacterUI.CreateNameBar(userName, guildName, GetColor(sameTeam ? UI_STRING_COLOR.NAME_WE : UI_STRING_COLOR.NAME_ENEMY), GetColor(sameTeam ? UI_STRING_COLOR.GUILD_WE : UI_STRING_COLOR.GUILD_ENEMY));
            }


            findNetplayer.GO.transform.rotation = findPoint.transform.rotation;

			// A zero vector from the server, or any 1vs1-like mode, places the player on the spawn
			// point. Otherwise the server's position and facing are used as they are.
			if (newPos.magnitude == 0 || GAME.GetInstance().is1VS1Like())
            {
				findNetplayer.GO.transform.position = GetCollisionPos(findPoint.transform.position);
			}
			else
			{
				findNetplayer.GO.transform.position = newPos;
				findNetplayer.GO.transform.forward = newDir;
			}
			// Indexing instead of Add overwrites any earlier entry for the same entity.
			netPlayers[findNetplayer.Entity] = findNetplayer;

			// A player who joins with 0 HP or less is put straight into the dead state.
			if (charData.Hp <= 0)
			{
				findNetplayer.controller.PlayerDie();
			}
		}

		StartCoroutine(CoOnPlayerSpawn());
	}

	/// <summary>
	/// Casts a line from 2 units above the point to 2 units below it, hitting layer 16 only. On a
	/// hit it returns the hit point raised by 0.1. For example, ground at y=3.5 under a point at
	/// y=4 gives y=3.6. Without a hit the point comes back unchanged.
	/// </summary>
	Vector3 GetCollisionPos(Vector3 pos)
	{
		RaycastHit outHit;
		int pointLayerMask = 1 << 16;
		bool isPointRaycast = Physics.Linecast(pos + new Vector3(0, 2f, 0), pos - new Vector3(0, 2f, 0), out outHit, pointLayerMask);
		
		if (isPointRaycast)
			return (outHit.point + Vector3.up * 0.1f);
		else
		{
			return pos;
		}
	}


	void removeNetPlayer(uint entity)
	{
		// Only free, guild-team and party battles remove anything. In every other mode the entity
		// stays.
		switch (GAME.GetInstance().playSubMode)
		{
			case CALRERO.PLAY_SUB_MODE.BATTLE_FREE:
                // Free battle skips removal while its result screen exists, and also drops the
                // user from the HUD list.
                if (GameObject.FindObjectOfType<BattleResultFreeControl>() == null && netPlayers.ContainsKey (entity)) {
                    battleFreeHUD.battleUserInfoManager.removeUserAndArrange ((int)entity);

                    var p = netPlayers [entity];
                    netPlayers.Remove (entity);
                    p.pawn.CharacterUI.directDestroy ();
                    DestroyImmediate (p.GO);
                }
				break;
			case CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM:
				if (GameObject.FindObjectOfType<BattleResult1vs1Control>() == null && netPlayers.ContainsKey(entity))
				{
					NetPlayer p = netPlayers[entity];
				    
					netPlayers.Remove(entity);
					p.pawn.CharacterUI.directDestroy();
					DestroyImmediate(p.GO);
					myPlayer.pawn.PlayerUi.RemoveCharacter(entity);
					// If the leaving entity is the squad master, the whole squad info is cleared.
					// Otherwise only that member's name is removed.
					if (mySquadInfo.MasterAID == (int)entity)
					{
						clearSquadInfo();
					}
					else
					{
						removeUserFromSquadInfo(p.UserName);
					}
                }
				break;
            case CALRERO.PLAY_SUB_MODE.BATTLE_PARTY:
                if (netPlayers.ContainsKey(entity))
                {
                    NetPlayer p = netPlayers[entity];
                    netPlayers.Remove(entity);
                    p.pawn.CharacterUI.directDestroy();
                    DestroyImmediate(p.GO);
                    // Only entities below 10000 have a character entry in the local player's UI to
                    // remove.
                    if (entity < 10000)
                    {
                        myPlayer.pawn.PlayerUi.RemoveCharacter(entity);
                    }
                }
                break;
        }
	}

	/// <summary>
	/// Rebuilds the three spawn-point lists from every SpawnPoint in the scene. The start-point
	/// lookups depend on this having run. Party battle takes PARTY_PC_SPAWN points as start points,
	/// and other modes take START points. Resurrection and item points are collected in every mode.
	/// </summary>
	void preFindSpawnPoints()
	{
		startPoints.Clear();
		resurrectionPoints.Clear();
		itemPoints.Clear();

		SpawnPoint[] spawnPoints = (SpawnPoint[])FindObjectsOfType(typeof(SpawnPoint));

		foreach (SpawnPoint point in spawnPoints)
		{
			if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY)
			{
				if (point.spawnPointType == SPAWN_POINT_TYPE.PARTY_PC_SPAWN)
				{
					startPoints.Add(point);
				}
			}
			else if (point.spawnPointType == SPAWN_POINT_TYPE.START)
			{
				startPoints.Add(point);
			}

			if (point.spawnPointType == SPAWN_POINT_TYPE.RESURRECTION)
			{
				resurrectionPoints.Add(point);
			}
			else if (point.spawnPointType == SPAWN_POINT_TYPE.ITEM)
			{
				itemPoints.Add(point);
			}
		}
	}

	SpawnPoint findStartPointByName(string playerName)
	{
		// The indexer throws if the name was not registered by calcGuildWarSpawnPoint. Slot
		// numbers are 0-based and point indices 1-based, so slot 7 matches the point whose
		// playerIndex is 8.
		int spawnIndex = guildWarSpawnPointDic[playerName];
		foreach(SpawnPoint point in startPoints)
		{
			if(point.playerIndex == spawnIndex + 1)
				return point;
		}
		return null;
	}

    /// <summary>
    /// Wraps playerIndex into the range 1..Count with (playerIndex + Count - 1) % Count + 1. With 4
    /// points, index 1 gives 1, index 5 gives 1 and index 0 gives 4. Returns null if no point has
    /// the computed index. An empty list makes the modulo divide by zero.
    /// </summary>
    SpawnPoint findStartPointBy(uint playerIndex, bool bNanib = false)
    {
        if (bNanib)
        {
            foreach (SpawnPoint point in resurrectionPoints)
            {
                if (point.playerIndex == (playerIndex + resurrectionPoints.Count - 1) % resurrectionPoints.Count + 1)
                {
                    return point;
                }
            }
        }
        else
        {
            foreach (SpawnPoint point in startPoints)
            {
                if (point.playerIndex == (playerIndex + startPoints.Count - 1) % startPoints.Count + 1)
                {
                    return point;
                }
            }
        }
		return null;
	}
	/// <summary>
	/// Each of these forwarders ignores entities not in netPlayers and converts the network VECTOR3
	/// values to Unity vectors.
	/// </summary>
	void startNetPlayer(uint entity, VECTOR3 dir)
	{
		if (netPlayers.ContainsKey(entity))
			netPlayers[entity].controller.SimStartMove(new Vector3(dir.x, dir.y, dir.z));
	}
	void moveNetPlayer(uint entity, VECTOR3 pos)
	{
		if (netPlayers.ContainsKey(entity))
			netPlayers[entity].controller.SimMove(new Vector3(pos.x,pos.y,pos.z));
	}
	
	void turnNetPlayer(uint entity, VECTOR3 pos, float hori, float verti)
	{
		if (netPlayers.ContainsKey(entity))
			netPlayers[entity].controller.SimTurn(new Vector3(pos.x,pos.y,pos.z), hori, verti);
	}

	void stopNetPlayer(uint entity, VECTOR3 pos, VECTOR3 dir)
	{
		if (netPlayers.ContainsKey(entity))
			netPlayers[entity].controller.SimStop(new Vector3(pos.x,pos.y,pos.z), new Vector3(dir.x, dir.y, dir.z));
	}

	void attackNetPlayer(uint entity, VECTOR3 pos, VECTOR3 dir, uint comboIndex)
	{
		if (netPlayers.ContainsKey(entity))
			netPlayers[entity].controller.SimAttack(new Vector3(pos.x,pos.y,pos.z), new Vector3(dir.x, dir.y, dir.z), (int)comboIndex);
	}

	void moveButtonReleaseNetPlayer(uint entity)
	{
		if (netPlayers.ContainsKey(entity))
			netPlayers[entity].controller.SimMoveButtonRelease();
	}

	void attackButtonReleaseNetPlayer(uint entity)
	{
		if (netPlayers.ContainsKey(entity))
			netPlayers[entity].controller.SimAttackButtonRelease();
	}

	void endSkillNetPlayer(uint entity)
	{
		if (netPlayers.ContainsKey(entity))
			netPlayers[entity].controller.SimEndSkill();
	}
	/// <summary>
	/// The first branch handles a successful skill by a player found in netPlayers. A failed
	/// result, or an entity not in netPlayers, falls to the second branch. The MP change is passed
	/// as a delta: remaining MP 50 against current MP 80 gives -30.
	/// </summary>
	void skillNetPlayer(uint entity, VECTOR3 pos, VECTOR3 dir, uint skillIndex, int skillLevel, int result, float cooltime, int mpvalue, int remainmp)
	{
		if (netPlayers.ContainsKey(entity) && result == 0)
        {
            if (netPlayers[entity].pawn.curState == CALRERO.CHAR_STATE.DIE)
            {
                return;
            }
			netPlayers[entity].controller.SimSkill(new Vector3(pos.x,pos.y,pos.z), new Vector3(dir.x, dir.y, dir.z), (int)skillIndex, skillLevel);
			dotMpNetPlayer(entity, remainmp - netPlayers[entity].pawn.stat.MP);
		}else{
			NetPlayer findNetplayer = findNetPlayerBy(entity);
			if(findNetplayer == null || findNetplayer.pawn == null)
				return ;
			// For the local player a success finishes the skill locally. bUseSkillfromBtnFornet is
			// then set back to true after its value is passed on.
			if(result == 0)
			{
				if(findNetplayer.controller.netPlayerType == NET_PLAYER.OWNER)
				{
                    if (findNetplayer.pawn.curState == CALRERO.CHAR_STATE.DIE)
                    {
                        return;
                    }
					findNetplayer.controller.DoSkillPase2((int)skillIndex, cooltime, remainmp - findNetplayer.pawn.stat.MP,findNetplayer.controller.bUseSkillfromBtnFornet );
					findNetplayer.controller.bUseSkillfromBtnFornet=true;
					if (GAME.GetInstance().is1VS1Like())
					{
						battle1vs1PlayerInfo[findNetplayer.PlayerIndex - 1].addMP(remainmp - findNetplayer.pawn.stat.MP);
					}
               }
			}else{
				// On a failed result the local player's skill state is reset, so the manual or
				// auto controller can try the skill again.
				if(findNetplayer.controller.netPlayerType == NET_PLAYER.OWNER)
				{
					findNetplayer.controller.bDoingSkill = false;
					if(findNetplayer.controller.autopcCon)
					{
						findNetplayer.controller.autopcCon.bUseSkillSendNet=false;
					}
				}
			}


		}
	}

	void countAttackNetPlayer(uint entity, int skillIndex)
	{
		if (netPlayers.ContainsKey(entity))
			netPlayers[entity].controller.SimCountAttack(skillIndex);
	}

	void cancelSkillNetPlayer(uint entity)
	{
		if (netPlayers.ContainsKey(entity))
			netPlayers[entity].controller.SimCancelSkill();
	}

	void resurrectionNetPlayer(uint entity, Vector3 spawnPos)
	{
		if (netPlayers.ContainsKey(entity))
			netPlayers[entity].controller.SimResurrection(spawnPos);
	}

	/// <summary>
	/// Entities below 10000 are player characters, killed through the player controller with HP set
	/// to 0. Higher entities go through aiController and are removed from netPlayers at once.
	/// </summary>
	void dieNetPlayer(uint entity)
	{
		NetPlayer dieNetPlayer = findNetPlayerBy(entity);

		if (dieNetPlayer != null)
		{
            if (entity < 10000u) // PC
            {
                dieNetPlayer.controller.SimDie();

                if (GAME.GetInstance().is1VS1Like())
                {
                    battle1vs1PlayerInfo[dieNetPlayer.PlayerIndex - 1].SetCurHP(0);
                }
                else if (GAME.GetInstance().isMultiPlayMode())
                {
                    dieNetPlayer.pawn.stat.HP = 0;
                    netPlayerMultiCharHP(entity);
                    dieNetPlayer.pawn.updateHPOfUI_Character();
                }
                else
                {
                    dieNetPlayer.pawn.stat.HP = 0;
                    dieNetPlayer.pawn.updateHPOfUI_Character();
                }
            }
            else // NPC
            {
                dieNetPlayer.aiController.SimDie();
                if (netPlayers.ContainsKey(entity))
                {
                    netPlayers.Remove(entity);
                }
            }

            // In multi-character mode each death adds a dead slot. If a live slot remains and this
            // is the local player, an automatic character change is scheduled. If none remains in
            // guild war, the local player gets the observer popup.
            if (GAME.GetInstance().isMultiCharMode() && entity < 10000u)
            {
                multiCharManager.addDieSlot(entity); // 한번더 죽으면 슬롯에 더하기
                int liveIndex = multiCharManager.GetLiveSlot(entity);
                if (liveIndex > -1)
                {
                    if (entity == myEntity)
                        StartCoroutine("CountCharDieChange", liveIndex);
                }
                else
                {
                    if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
                    {
                        if (entity == myEntity)
                        {
                            dieNetPlayer.controller.ShowObserverPopup();
                        }
                    }
                }
            }
		}
	}

	[System.Reflection.Obfuscation(Exclude = true)]
	IEnumerator CountCharDieChange(int liveindex)
	{
		GAME.GetInstance().Player.PlayerUi.UIControl.DieMsg.SetActive(true);
		GAME.GetInstance().Player.PlayerUi.UIControl.DieMsg.GetComponentInChildren<UILabel>().text = Data.GetString_MSG("STRING_MSG_INGAME_CHARACTER_CHANGE");
		GAME.GetInstance().CharChangeCtrl.ResetCooltime();
		yield return new WaitForSeconds(5.0f);
		if (GAME.GetInstance().Player.PlayerUi.UIControl.DieMsg.activeSelf)
		{
			SendChangeCharacter(liveindex);
		}
	}

	void projectileNetPlayer(uint entity, int skillIndex)
	{
		if (netPlayers.ContainsKey(entity))
			netPlayers[entity].controller.SimProjectile(skillIndex);
	}

	/// <summary>
	/// hp is a delta. Player characters with a controller use it, and anything else uses
	/// aiController. The 1vs1 info is indexed by PlayerIndex - 1, so PlayerIndex counts from 1.
	/// </summary>
	void dotHpNetPlayer(int entity, int hp)
	{
		NetPlayer findNetplayer = findNetPlayerBy((uint)entity);
		if (findNetplayer != null && findNetplayer.pawn != null)
		{
			if (entity < 10000 && findNetplayer.controller != null)
				findNetplayer.controller.SimDotHp(hp);
			else
				findNetplayer.aiController.SimDotHp(hp);

			if (entity < 10000)
			{
				if (GAME.GetInstance().is1VS1Like())
				{
					GetInstance().battle1vs1PlayerInfo[findNetplayer.PlayerIndex - 1].addHP(hp);
				}
				else if (GAME.GetInstance().isMultiPlayMode())
				{
					netPlayerMultiCharHP((uint)entity);
					findNetplayer.pawn.updateHPOfUI_Character();
				}
				else
				{
					findNetplayer.pawn.updateHPOfUI_Character();
				}
			}
		}
	}

	/// <summary>
	/// damage is applied to the pawn, but the 1vs1 panel takes netCurHP as the absolute current HP
	/// rather than adding the damage.
	/// </summary>
	void dotDamageNetPlayer(int entity, int damage, int netCurHP)
	{
		NetPlayer findNetplayer = findNetPlayerBy((uint)entity);
		if (findNetplayer != null && findNetplayer.pawn != null)
		{

			if (entity < 10000)
				findNetplayer.controller.SimDotDamage(damage, netCurHP);
			else
			{
				findNetplayer.aiController.SimDotDamage(damage);
				findNetplayer.pawn.updateHPOfUI_Character();
			}

			if (entity < 10000)
			{
				if (GAME.GetInstance().is1VS1Like())
				{
					GetInstance().battle1vs1PlayerInfo[findNetplayer.PlayerIndex - 1].SetCurHP(netCurHP);
				}
				else if (GAME.GetInstance().isMultiPlayMode())
				{
					netPlayerMultiCharHP((uint)entity);
					findNetplayer.pawn.updateHPOfUI_Character();
				}
				else
				{
					findNetplayer.pawn.updateHPOfUI_Character();
				}
			}
		}
	}

	/// <summary>
	/// mp is a delta. In 1vs1-like modes it is also added to the side panel, whether the entity is
	/// a player or an NPC.
	/// </summary>
	void dotMpNetPlayer(uint entity, int mp)
	{
		NetPlayer findNetplayer = findNetPlayerBy(entity);
		if (findNetplayer != null && findNetplayer.pawn != null)
		{
			if (entity < 10000u)
				findNetplayer.controller.SimDotMp(mp);
			else
				findNetplayer.aiController.SimDotMp(mp);

			if (GAME.GetInstance().is1VS1Like())
			{
				GetInstance().battle1vs1PlayerInfo[findNetplayer.PlayerIndex - 1].addMP(mp);
			}
		}
	}
   
}
