/*
 * Applies server-reported combat events (relation points, fever, hits, buffs, item pickups) to the
 * local player and to the remote players kept in netPlayers, and builds and sends client-to-server
 * packets for movement, combat, matchmaking, guild and guild-war actions. Incoming handlers find
 * players through findNetPlayerBy, which maps myEntity to myPlayer and skips dictionary entries
 * whose pawn is null. The movement senders share myPrevPos, myDegreeOfY and myPrevMoveTime:
 * SendStartMove and SavePrevMove write them, and SendTurn and SendPos read them to limit sends to
 * one per 0.0333 s and to skip small changes. Movement, turn and attack packets go over UDP or TCP
 * depending on flags, while every other request uses _session.TcpSend.
 */
using UnityEngine;


using System.Collections.Generic;
using CALRERO;


using System.IO;

using Ionic.Zlib;



public partial class NetClient : MonoBehaviour
{
	#region SimAction

	/// <summary>
	/// Changes a remote player's relation point, looking only in netPlayers, so myEntity or an
	/// unknown entity does nothing. A point of zero does not add anything: it calls
	/// CheckRelationPointRemove(0, true) instead.
	/// </summary>
	private void bubblePointNetPlayer(uint entity, int point)
	{
		if(netPlayers.ContainsKey(entity))
		{
			if(point == 0)
			{
				netPlayers[entity].pawn.CheckRelationPointRemove(0, true);
			}
			else
			{
				netPlayers[entity].pawn.RelationPoint += point;
				// Keeps the value in 0..5 after the addition: 4 + 3 = 7 is stored as 5, and 1 +
				// (-3) = -2 is stored as 0.
				netPlayers[entity].pawn.RelationPoint = Mathf.Clamp(netPlayers[entity].pawn.RelationPoint, 0, 5);
				
				if(GAME.GetInstance().is1VS1Like())
				{
					// PlayerIndex is used 1-based, so index 1 selects slot 0 of
					// battle1vs1PlayerInfo. The bubble index is also shifted down by one, so a
					// relation point of 3 lights bubble 2.
					battle1vs1PlayerInfo[netPlayers[entity].PlayerIndex-1].BubbleOn(netPlayers[entity].pawn.RelationPoint-1);
				}
			}
		}
	}

    /// <summary>
    /// Starts fever only for remote players in netPlayers. A null entry stored under the key is
    /// skipped rather than dereferenced.
    /// </summary>
    private void feverStartNetPlayer(uint entity)
    {
        if(netPlayers.ContainsKey(entity) && netPlayers[entity] != null)
        {
            netPlayers[entity].pawn.SimStartFever();
        }
    }

	/// <summary>
	/// Replays a server-confirmed hit on the target's controller and then refreshes HP UI for the
	/// current mode. Either side may be missing, and then no hit is simulated. Damage is truncated
	/// to int before use, so 12.9 becomes 12.
	/// </summary>
	private void hitNetPlayer(uint attackerEntity, uint targetEntity, uint attackType, float pushDistance, float damage, int isSuperAmored, int isCritical, int CurHp)
	{
		NetPlayer attackers = findNetPlayerBy(attackerEntity);
		NetPlayer targets = findNetPlayerBy(targetEntity);

        // A target already in CHAR_STATE.DIE leaves the method here, before the attacker's SC_HIT
        // is recorded, so hits on dead targets leave no trace.
        if (targets != null && targets.pawn.curState == CHAR_STATE.DIE)
            return;


		// Entities of 10000 or more are handled as AI-driven in this method; only such attackers
		// get SC_HIT added to their PID record.
		if(attackerEntity >= 10000 && attackers != null)
		{
			attackers.AddPID(Protocol.ID.SC_HIT);
		}
		
		if(targets != null && attackers != null)
		{
            // Targets below 10000 go through controller.SimHit, which also receives the server's
            // CurHp. Targets of 10000 or more go through aiController.SimHit, which takes no HP
            // value.
            if (targetEntity < 10000)
            {
                targets.controller.SimHit(attackers.pawn, (int)attackType, pushDistance, (int)damage, isSuperAmored, isCritical, CurHp);
            }
            else
            {
                targets.aiController.SimHit(attackers.pawn, (int)attackType, pushDistance, (int)damage, isSuperAmored, isCritical);
            }

			// In 1v1-like modes the server HP is written straight into the target's 1-based panel
			// slot. In multiplayer the HP bar is recomputed from the pawn's own stats instead. In
			// any other mode no HP UI is touched.
			if(GAME.GetInstance().is1VS1Like())
			{
				battle1vs1PlayerInfo[targets.PlayerIndex-1].SetCurHP(CurHp);
			}
			else if(GAME.GetInstance().isMultiPlayMode())
			{
				netPlayerMultiCharHP(targetEntity);

			}
		}
	}

    /// <summary>
    /// Pushes another player's HP percentage to the PlayerUI on the local player's GameObject. Your
    /// own entity and entities of 10000 or more are skipped. Nothing happens when that component is
    /// absent or the player has no pawn.
    /// </summary>
    public void netPlayerMultiCharHP(uint targetEntity)
    {
        if (myEntity != targetEntity && targetEntity < 10000)
        {
            NetPlayer netPlayer = findNetPlayerBy(targetEntity);
            if (netPlayer != null && netPlayer.pawn != null && myPlayer.GO.GetComponent<PlayerUI>() != null)
            {
                myPlayer.GO.GetComponent<PlayerUI>().CalcHP(targetEntity, netPlayer.pawn.stat.getHPPer());
            }
        }
    }

	/// <summary>
	/// 버프 이펙트 추가 
	/// </summary>
	/// <param name="entity">Entity.</param>
	/// <param name="effectID">Effect I.</param>
	private void buffNetPlayer(int entity, int effectID, int targetEntity, int tempEntity, int overLapCode, int passiveOff, float value1, double value2, int nadd)
	{
		// The target and temp entities are each resolved to a pawn, and either may end up null.
		// The buff is applied only when the target pawn exists, and a null temp pawn is passed
		// through as is.
		NetPlayer targetNetPlayer = findNetPlayerBy((uint)targetEntity);
		Pawn targetPawn = null;
		if(targetNetPlayer != null)
		{
			targetPawn = targetNetPlayer.pawn;
		}

		NetPlayer tempNetPlayer =  findNetPlayerBy((uint)tempEntity);
		Pawn temp = null;
		if(tempNetPlayer != null)
		{
			temp = tempNetPlayer.pawn;
		}
		
		string sOverlap = "";
		// Maps the server overlap code to the name the buff controller expects. Any code other
		// than CHANGE_IGNORE or CHANGE_RENEWAL, including unknown values, becomes "Duplicate".
		if(overLapCode == (int)WHETHER_OVERLAPING_IS_POSSIBLE.CHANGE_IGNORE)
		{	//overLap이 안됨 
			sOverlap = "Ignore";
		}
		else if(overLapCode == (int)WHETHER_OVERLAPING_IS_POSSIBLE.CHANGE_RENEWAL)
		{	//갱신 
			sOverlap = "Renewal";
		}		
		else 
		{
			sOverlap = "Duplicate";	//중복
		}

		// Any non-zero passiveOff counts as true, so 2 and -1 behave like 1.
		bool bPassiveOff = (passiveOff == 0)?false:true;
		
		if (targetPawn != null)
        {
            targetPawn.BuffController.SimAddBuffEffect(effectID, targetPawn, sOverlap, temp, bPassiveOff, value1, value2, nadd);
        }
	}



	/// <summary>
	/// Returns myPlayer for myEntity without checking its pawn. Returns a remote player only when
	/// its pawn is non-null, and otherwise null, so every caller must null-check.
	/// </summary>
	public NetPlayer findNetPlayerBy(uint entity)
    {
		if(entity == myEntity)
		{
			return myPlayer;
		}

        if (netPlayers.ContainsKey(entity) && netPlayers[entity].pawn != null)
        {
            return netPlayers[entity];
        }

        return null;
    }


	/// <summary>
	/// Scans the local player first and then every remote player, in dictionary order, comparing
	/// pawns with ==. It returns 0 when nothing matches, so 0 doubles as the not-found value in the
	/// packets built from it.
	/// </summary>
	public uint findEntityByPawn(Pawn pawn)
	{
		if(myPlayer.pawn == pawn)
		{
			return myPlayer.Entity;
		}
        

		foreach(NetPlayer np in netPlayers.Values)
		{
			if(np.pawn == pawn)
			{
				return np.Entity;
			}
		}

		return 0;
	}


	/// <summary>
	/// Same search as findEntityByPawn, but it returns the NetPlayer itself, or null when the pawn
	/// belongs to nobody.
	/// </summary>
	public NetPlayer findNetPlayerByPawn(Pawn pawn)
	{
		if (myPlayer.pawn == pawn)
		{
			return myPlayer;
		}


		foreach (NetPlayer np in netPlayers.Values)
		{
			if (np.pawn == pawn)
			{
				return np;
			}
		}

		return null;
	}


	/// <summary>
    /// 특정 유저가 아이템을 사용하였을 때 사용처리하는 로직
    /// </summary>
    private void useItemNetPlayer(uint entity, int itemCode, int spawnIndex, int itemID)
    {
        // Only when the user is the local player does the item take effect here, through
        // controller.GetItem. For every user, the drop with a matching _itemID is then removed
        // from dropItemList and deleted, so the pickup disappears for everyone.
        if (entity == (int)myEntity)
        {
            myPlayer.controller.GetItem((DROP_ITEM_CODE)itemCode, spawnIndex, true, itemID);
        }
        foreach (DropItem itemObj in dropItemList)
        {
            if (itemObj != null && itemObj._itemID == itemID)
            {
                // The break right after Remove is required: continuing the foreach over a list
                // that was just modified would throw InvalidOperationException.
                dropItemList.Remove(itemObj);
                itemObj.Delete();
                break;
            }
        }
    }


	#endregion


	/// <summary>
	/// Picks the transport only. The packet's own tag is set separately by each caller when it
	/// builds the packet.
	/// </summary>
	void SendTCPorUDP(bool useUdp, Packet p)
	{
		if (useUdp)
			_session.UdpSend(p);
		else
			_session.TcpSend(p);
	}

	/// <summary>
	/// Takes a snapshot of position, yaw and time so that the throttles in SendTurn and SendPos
	/// count from the start of this move. Dir carries the raw input axes with y fixed at 0.
	/// </summary>
	public void SendStartMove(float hori, float verti)
	{
		myPrevPos = myPlayer.GO.transform.position;
		myDegreeOfY = myPlayer.GO.transform.rotation.eulerAngles.y;
		myPrevMoveTime = Time.realtimeSinceStartup;
		csStartMove packet = new csStartMove();
		packet.Entity = myEntity;
		packet.Dir = new VECTOR3(hori, 0, verti);
        SendTCPorUDP(bUDPStartMove, Packet.FromProtocol(Protocol.ID.CS_STARTMOVE, packet, bUDPStopMove ? Packet.Tag.UdpSnd : Packet.Tag.TcpSnd));
	}
	

	public void SendTurn(float hori, float verti)
	{
        // Sends at most one turn every 0.0333 s, about 30 per second: a call 0.02 s after the last
        // saved move sends nothing.
        if (Time.realtimeSinceStartup - myPrevMoveTime > 0.0333f)
        {
            // Compares raw Euler yaw values, so a turn of 1 degree or less is skipped. A turn from
            // 359 to 1 degrees counts as a 358-degree difference and is sent.
            if (Mathf.Abs(myDegreeOfY - myPlayer.GO.transform.rotation.eulerAngles.y) > 1)
            {
                // The baseline is saved first, so the Pos read from myPrevPos below is the current
                // position and not the previous one.
                SavePrevMove();

                csTurn packet = new csTurn();
                packet.Entity = myEntity;
                packet.Pos = new VECTOR3(myPrevPos.x, myPrevPos.y, myPrevPos.z);
                packet.hori = hori;
                packet.verti = verti;
                SendTCPorUDP(bUDPTurn, Packet.FromProtocol(Protocol.ID.CS_TURN, packet, bUDPTurn ? Packet.Tag.UdpSnd : Packet.Tag.TcpSnd));
            }
        }
	}



	/// <summary>
	/// Sends the current position when at least 0.0333 s have passed and the player moved more than
	/// 0.1 units since the saved baseline. bServerOnly swaps the protocol ID to CS_MOVE_SERVER_ONLY
	/// and leaves the payload the same.
	/// </summary>
	public void SendPos(bool bServerOnly = false)
	{

        if (Time.realtimeSinceStartup - myPrevMoveTime > 0.0333f)
        {
            // The baseline is updated only when a packet is sent, so small steps add up. Two
            // 0.06-unit steps send nothing on the first call and send on the second, because the
            // total distance is then 0.12.
            if (Vector3.Distance(myPrevPos, myPlayer.GO.transform.position) > 0.1f)
            {
                SavePrevMove();

                csMove packet = new csMove();
                packet.Entity = myEntity;
                packet.Pos = new VECTOR3(myPlayer.GO.transform.position.x, myPlayer.GO.transform.position.y, myPlayer.GO.transform.position.z);




                if (bServerOnly)
                {
                    SendTCPorUDP(bUDPMove, Packet.FromProtocol(Protocol.ID.CS_MOVE_SERVER_ONLY, packet, bUDPMove ? Packet.Tag.UdpSnd : Packet.Tag.TcpSnd));
                }
                else
                {
                    SendTCPorUDP(bUDPMove, Packet.FromProtocol(Protocol.ID.CS_MOVE, packet, bUDPMove ? Packet.Tag.UdpSnd : Packet.Tag.TcpSnd));
                }
            }
        }
	}

	/// <summary>
	/// Resets the shared baseline of position, yaw and time that SendTurn and SendPos measure
	/// against.
	/// </summary>
	private void SavePrevMove()
	{
		myPrevPos = myPlayer.GO.transform.position;
		myDegreeOfY = myPlayer.GO.transform.rotation.eulerAngles.y;
		myPrevMoveTime = Time.realtimeSinceStartup;
	}
	

	public void SendStop()
	{
		// Forward is read before the baseline save. A stop is always sent and also restarts the
		// throttle window.
		Vector3 dir = myPlayer.GO.transform.forward;
		SavePrevMove();
		csStopMove packet = new csStopMove();
		packet.Entity = myEntity;
		packet.Pos = new VECTOR3(myPrevPos.x, myPrevPos.y, myPrevPos.z);
		packet.Dir = new VECTOR3(dir.x, dir.y, dir.z);
        SendTCPorUDP(bUDPStopMove, Packet.FromProtocol(Protocol.ID.CS_STOPMOVE, packet, bUDPStopMove ? Packet.Tag.UdpSnd : Packet.Tag.TcpSnd));
	}
	
	/// <summary>
	/// Updates only myPrevPos and leaves the saved yaw and time untouched. The spawn packet always
	/// goes over TCP.
	/// </summary>
	public void SendSpawn()
	{
		Vector3 dir = myPlayer.GO.transform.forward;		
		myPrevPos = myPlayer.GO.transform.position;

		csSpawn packet = new csSpawn();
		packet.Entity = myEntity;
		packet.Pos = new VECTOR3(myPrevPos.x, myPrevPos.y, myPrevPos.z);
		packet.Dir = new VECTOR3(dir.x, dir.y, dir.z);
        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_SPAWN, packet));
	}


	/// <summary>
	/// Sends the current position and facing. The transport follows bUDPAttack, and FromProtocol is
	/// called without a tag argument.
	/// </summary>
	public void SendAttack(int skillNum)
	{
		Vector3 pos = myPlayer.GO.transform.position;
		Vector3 dir = myPlayer.GO.transform.forward;
		
		csAttack packet = new csAttack();
		packet.Entity = myEntity;
		packet.skillIndex = (uint)skillNum;
		packet.Pos = new VECTOR3(pos.x, pos.y, pos.z);
		packet.Dir = new VECTOR3(dir.x, dir.y, dir.z);
        SendTCPorUDP(bUDPAttack, Packet.FromProtocol(Protocol.ID.CS_ATTACK, packet));
	}

    public void SendMoveButtonRelease()
    {
        csMoveButtonRelease packet = new csMoveButtonRelease();
        packet.Entity = myEntity;

        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_MOVE_BUTTON_RELEASE,packet));
    }

    public void SendAttackButtonRelease()
    {
        csAttackButtonRelease packet = new csAttackButtonRelease();
        packet.Entity = myEntity;

        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_ATTACK_BUTTON_RELEASE, packet));
    }

	public void SendEndSkill()
	{
		csEndSkill packet = new csEndSkill();
		packet.Entity = myEntity;
        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_END_SKILL, packet));
	}

	/// <summary>
	/// Records the send time of this skill in checkSkillDic before the request is sent.
	/// </summary>
	public void SendSkill(int skillNum, int skillLevel)
	{
		checkSkill(skillNum);
		Vector3 pos = myPlayer.GO.transform.position;
		csSkill packet = new csSkill();
		packet.Entity = myEntity;
		packet.skillIndex = (uint)skillNum;
		packet.skillLevel = skillLevel;
		packet.Pos = new VECTOR3(pos.x, pos.y, pos.z);
		packet.Dir = new VECTOR3(myPlayer.GO.transform.forward.x, 
					 			 myPlayer.GO.transform.forward.y, 
								 myPlayer.GO.transform.forward.z);
        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_SKILL, packet));
	}

	/// <summary>
	/// Keeps only the latest Time.timeSinceLevelLoad for each skill id: a repeated id overwrites
	/// its entry, and a new id adds one.
	/// </summary>
	private void checkSkill (int skillID)
	{
		if(checkSkillDic.ContainsKey(skillID))
		{
			checkSkillDic[skillID] = Time.timeSinceLevelLoad;
		}
		else
		{
			checkSkillDic.Add(skillID, Time.timeSinceLevelLoad);
		}
	}



	public void SendCountAttack(int skillNum)
	{
		csCountAttack packet = new csCountAttack();
		packet.Entity = myEntity;
		packet.SkillIndex = skillNum;
        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_COUNT_ATTACK, packet));
	}

	/// <summary>
    /// 서버에 PVP 보상을 요청. 예전 코드 겸용.
	/// </summary>
	public void SendRewardPvP()
    {
        // pvpType carries the current playSubMode as an int.
        csRewardPvP packet = new csRewardPvP();
        packet.Entity = myEntity;
		packet.pvpType = (int)GAME.GetInstance().playSubMode;
        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_REWARD_PVP, packet));
    }

	public void SendCancelSkill()
	{
		csCancelSkill packet = new csCancelSkill();
        packet.Entity = myEntity;
        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_CANCEL_SKILL, packet));
	}

	public void SendProjectile(int skillIndex)
	{
		csProjectile packet = new csProjectile();
		packet.Entity = myEntity;
		packet.skillIndex = skillIndex;
        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_PROJECTILE, packet));
	}

    public void SendFeverStart()
    {
        csFeverStart packet = new csFeverStart();
        // This packet's Entity field takes an int, so myEntity is cast to int.
        packet.Entity = (int)myEntity;
        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_FEVER_START, packet));
    }

    public void SendChargingStep(int step, int skillID)
    {
        csChargingStep packet = new csChargingStep();
        packet.myEntity = myEntity;
        packet.chargingStep = (uint)step;
        packet.skillID = (uint)skillID;

        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_CHARGING_STEP, packet));
    }

    /// <summary>
    /// Moving local to global sends the global group as destination and leaves reason at the packet
    /// default. Moving global to local sends the initial group as both source and destination, with
    /// reason 1.
    /// </summary>
    public void SendServerChange(bool bLocalToGlobal)
    {
        if (bLocalToGlobal)  // Local To Global
        {
            csServerChange packet = new csServerChange();
            packet.AID = GAME.CurrentAID.ToIDTYPE();
            packet.myServerGroupID = InitialServerGroupID;
            packet.destServerGroupID = GlobalServerInfo.serverGroupID;

            _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_SERVER_CHANGE, packet));
        }
        else // Global To Local
        {
            csServerChange packet = new csServerChange();
            packet.AID = GAME.CurrentAID.ToIDTYPE();
            packet.myServerGroupID = InitialServerGroupID;
            packet.destServerGroupID = InitialServerGroupID;
            packet.reason = 1;

            _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_SERVER_CHANGE, packet));
        }
    }


    /// <summary>
    /// Enters the room held in myRoomNumber on the initial server group, and isEditor is set to 1
    /// on every call.
    /// </summary>
    public void SendServerEnter()
    {
        csServerEnter packet = new csServerEnter();
        packet.AID = GAME.CurrentAID.ToIDTYPE();
        packet.myServerGroupID = InitialServerGroupID;
        packet.RoomNumber = myRoomNumber;

        packet.isEditor = 1;

        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_SERVER_ENTER, packet));
    }

	/// <summary>
	/// Empty body: no packet is sent.
	/// </summary>
	public void SendCS_GwCoolTimeCheck()
	{
	}

	/// <summary>
	/// Same lookup as findEntityByPawn, and it also returns 0 when the pawn is unknown.
	/// </summary>
	private uint getEntityByPawn(Pawn pawn)
	{
		if(myPlayer.pawn == pawn)
		{
			return myPlayer.Entity;
		}
	
		foreach(NetPlayer np in netPlayers.Values)
		{
			if(np.pawn == pawn)
			{
				return np.Entity;
			}
		}

		return 0;
	}


	/// <summary>
	/// Empty body: nothing is dumped.
	/// </summary>
	public void DumpBuff( int buffID)
	{
	}



	#region 컨트롤을 위한 부분 WebQnAdmin
	/// <summary>
	/// This method and the three dot senders below have empty bodies and send nothing.
	/// </summary>
	public void SendAddBuffEffect(int effectID, Pawn target, string Overlap, 
                                  Pawn tempPawn, bool PassiveOff)
	{
	}

	public void SendDotDamage(uint targetEntity, 
	                          int damage, 
	                          uint attackerEntity, int buffID)
	{
	}
	public void SendDotHP(int heal, int buffID)
	{
	}
	public void SendDotMP(int added, int buffID, int skillID)
	{
	}

	/// <summary>
	/// npcPawn must not be null, because its transform is read. An unregistered pawn is sent with
	/// NpcEntity 0, the not-found value of findEntityByPawn.
	/// </summary>
	public void SendNPCPos(Pawn npcPawn)
	{
		int npcEntity = (int)findEntityByPawn(npcPawn);
		Vector3 npcPos = npcPawn.gameObject.transform.position;

		csNpcInstantPos packet = new csNpcInstantPos();
		packet.clientEntity = (int)myEntity;
		packet.NpcEntity = npcEntity;
		packet.npcPos = new VECTOR3(npcPos.x, npcPos.y, npcPos.z);

		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_NPC_POS, packet));
	}
	#endregion
	
	public void SendBubblePoint(int point)
	{
		csBubblePoint packet = new csBubblePoint();
		packet.Entity = (int)myEntity;
		packet.point = point;
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_BUBBLE, packet));
	}



	public void SendMatch(int level, int matchType, CALRERO.PARTY_SUB_MATCH_TYPE partySubMatchType = CALRERO.PARTY_SUB_MATCH_TYPE.NONE, int mapIndex = 0)
	{
		// Clears the previous PvP result flag and end action before a new request, so a stale
		// result is not taken for this match.
		bReceivePvPResult = false;
		MatchEndAction = null;

		// PVP 랭킹전 연출을 위해 맵 인덱스를 저장해 놓음.
		nMatchMapIndex = mapIndex;

		// Opens the wait indicator with 20, while SendMatchRuby opens it with 0.
		GAME.GetInstance().OpenIndicator(20);

        csMatch packet = new csMatch();
        packet.Entity = (int)myEntity;
        packet.Level = level;
        packet.MatchType = matchType;
		packet.PartySubMatchType = (int)partySubMatchType;
		packet.MapIndex = mapIndex;

		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_MATCH, packet));
	}

	/// <summary>
	/// Sends the same CS_MATCH packet with matchGrade in the Level field. Unlike SendMatch, it
	/// neither resets bReceivePvPResult or MatchEndAction nor stores nMatchMapIndex.
	/// </summary>
	public void SendMatchRuby( int matchGrade, int matchType, CALRERO.PARTY_SUB_MATCH_TYPE partySubMatchType = CALRERO.PARTY_SUB_MATCH_TYPE.NONE, int mapIndex = 0)
	{
		GAME.GetInstance().OpenIndicator(0);
		
		csMatch packet = new csMatch();
		packet.Entity = (int)myEntity;
		packet.Level = matchGrade;
        packet.MatchType = matchType;
		packet.PartySubMatchType = (int)partySubMatchType;
		packet.MapIndex = mapIndex;
		
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_MATCH, packet));
	}

	public void SendMatchCancel(int playmodebackup = -1)
	{
		// -1 means no mode was given, so the current playSubMode is used.
		if( playmodebackup == -1 )
		{
			playmodebackup =  (int)GAME.GetInstance().playSubMode;
		}

		// While the current mode is BATTLE_1VS1_BOT, the cancel is always sent as BATTLE_1VS1,
		// even when a mode was passed in explicitly.
		if( GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT )
		{
			playmodebackup = (int)CALRERO.PLAY_SUB_MODE.BATTLE_1VS1;
		}

        csMatchCancel packet = new csMatchCancel();
        packet.AID = GAME.CurrentAID.ToIDTYPE();
        packet.Entity = myEntity;
        packet.MatchType = playmodebackup;
        packet.SquadID = mySquadID;

        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_MATCH_CANCEL, packet));
	}



	public void SendLeave()
	{
        csLeave packet = new csLeave();
        packet.Entity = myEntity;
        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_LEAVE, packet));
	}



    public void SendUseItem(DROP_ITEM_CODE itemCode, int spawnIndex, int itemID)
    {
        csUseItem packet = new csUseItem();
        packet.Entity = myEntity;
        packet.itemCode = (int)itemCode;
        packet.spawnIndex = spawnIndex;
        packet.itemID = itemID;
        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_USE_ITEM, packet));
    }

	public void SendResurrection(int Hp, Vector3 spawnPos)
	{
		csResurrection packet = new csResurrection();
		packet.Entity = myEntity;
		// Hp is cast to uint, so a negative value wraps around: -1 becomes 4294967295.
		packet.Hp = (uint)Hp;
		packet.Pos = new VECTOR3(spawnPos.x, spawnPos.y, spawnPos.z);
        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_RESURRECTION, packet));
	}

	public void SendKill()
	{
		csKill packet = new csKill();
		packet.Entity = myEntity;
		// The match type is the current playSubMode, so the same call reports kills under whatever
		// mode is active.
		packet.MatchType = (int)GAME.GetInstance().playSubMode;
        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_KILL, packet));
	}

	public void SendDeath()
	{
		csDeath packet = new csDeath();
		packet.Entity = myEntity;
		// Deaths are reported under the current playSubMode, the same way as kills.
		packet.MatchType = (int)GAME.GetInstance().playSubMode;
        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_DEATH, packet));
	}

	public void SendRingout()
    {
        csRingout packet = new csRingout();
        packet.Entity = myEntity;
        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_RINGOUT, packet));
    }
    
	public void SendReady()
	{
		csReady packet = new csReady();
		packet.Entity = myEntity;
        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_READY, packet));
	}

	public void SendRespawnRadiusEffectObj(int projectileID, Pawn target, int skillLevel, bool bAddOwner, Vector3 targetPos, int skillid)
	{
		// A target pawn that belongs to no player is sent as entity 0. The bool is encoded as 1 or
		// 0.
		int targetEntity = (int)getEntityByPawn(target);
		
		csRespawnRadiusEffectObj packet = new csRespawnRadiusEffectObj();
		packet.Entity = myEntity;
		packet.projectileID = projectileID;
		packet.targetEntity = targetEntity;
		packet.skillLevel = skillLevel;
		packet.AddOwner = (bAddOwner)?1:0;
		packet.skillID = skillid;
		packet.TargetPos = new VECTOR3(targetPos.x, targetPos.y, targetPos.z);
        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_RESPAWN_RADIUS_EFFECT_OBJ, packet));
	}

	public void SendRespawnRadiusEffectObjForBuff(int projectileID, Pawn target, bool bAddOwner, Vector3 targetPos, int skillid)
	{
		// Same as SendRespawnRadiusEffectObj but with no skill level, under its own protocol ID.
		int targetEntity = (int)getEntityByPawn(target);
		
		csRespawnRadiusEffectObjForBuff packet = new csRespawnRadiusEffectObjForBuff();
		packet.Entity = myEntity;
		packet.projectileID = projectileID;
		packet.targetEntity = targetEntity;
		packet.AddOwner = (bAddOwner)?1:0;
		packet.skillID = skillid;
		packet.TargetPos = new VECTOR3(targetPos.x, targetPos.y, targetPos.z);
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_RESPAWN_RADIUS_EFFECT_OBJ_FOR_BUFF, packet));
	}

    public void SendIgnoreCollider()
    {
        csIgnoreCollider packet = new csIgnoreCollider();
        packet.Entity = myEntity;

        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_IGNORE_COLLIDER, packet));
    }

    public void SendLanguageCode(int langcode)
    {
        csChangeLanguage packet = new csChangeLanguage();
        // Carries only the language code, with no entity or account ID.
        packet.languagecode = langcode;

        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_CHANGE_LANGUAGE, packet));
    }



	#region 길드 
	public void SendActivateGuild(string szGuildName)
	{
		// The guild requests share csGuildCommon, filled from the current account ID and the
		// stored guild ID. Activation and joining also carry the guild name.
		csGuildCommon packet = new csGuildCommon();
		packet.AID = GAME.CurrentAID.ToIDTYPE();
		packet.GID = GAME.GetInstance().guildInfo.nGuildID.ToIDTYPE();
        packet.GuildName = szGuildName;

        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_ACTIVATE_GUILD, packet));
	}

	public void SendInActivateGuild()
	{
		csGuildCommon packet = new csGuildCommon();
		packet.AID = GAME.CurrentAID.ToIDTYPE();
		packet.GID = GAME.GetInstance().guildInfo.nGuildID.ToIDTYPE();
		
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_INACTIVATE_GUILD, packet));
	}

	public void SendJoinGuild(string szGuildName)
	{	//길드에 가입 
		csGuildCommon packet = new csGuildCommon();
		packet.AID = GAME.CurrentAID.ToIDTYPE();
		packet.GID = GAME.GetInstance().guildInfo.nGuildID.ToIDTYPE();
        packet.GuildName = szGuildName;

        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_JOIN_GUILD, packet));
	}

	public void SendJoinGuildByMaster(long memberID, string szGuildName)
    {	//길드에 가입의 길드 가입 승인 
        csGuildCommon packet = new csGuildCommon();
        // The member ID is assigned directly as the AID, without the ToIDTYPE conversion used for
        // the current account.
        packet.AID = memberID;
        packet.GID = GAME.GetInstance().guildInfo.nGuildID.ToIDTYPE();
        packet.GuildName = szGuildName;

        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_JOIN_GUILD_BY_MASTER, packet) );
    }



	public void SendLeaveGuild()
	{
		csGuildCommon packet = new csGuildCommon();
		packet.AID = GAME.CurrentAID.ToIDTYPE();
		packet.GID = GAME.GetInstance().guildInfo.nGuildID.ToIDTYPE();
		
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_LEAVE_GUILD, packet));
	}

	public void SendLeaveGuildByMaster(long memberID)
	{	//길드에서 '탈퇴'시키기 
		csGuildCommon packet = new csGuildCommon();
		// The same direct assignment as in SendJoinGuildByMaster: the AID names the member being
		// removed, not the sender.
		packet.AID = memberID; // 길드원의 AID 
		packet.GID = GAME.GetInstance().guildInfo.nGuildID.ToIDTYPE();
		
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_LEAVE_GUILD_BY_MASTER, packet));
	}


	public void SendJoinGuildByTransFree(long[] unJoinedMembers)
	{	//GuildWar때문에 길드원 일시 길드 탈퇴 처리 때문에 다시 길드에 가입 시킬 길드원들 추가해 넣어줌 
		csJoinGuildByTransFree packet = new csJoinGuildByTransFree();
		// The member IDs are copied into the array returned by NewIDTYPE(29), starting at index 0,
		// so unJoinedMembers must fit within that array.
		packet.AID = CALRERO_Util.NewIDTYPE(29);
		for(int i = 0; i < unJoinedMembers.Length; ++i)
		{
			packet.AID[i] = unJoinedMembers[i].ToIDTYPE();
		}
		packet.GID = GAME.GetInstance().guildInfo.nGuildID.ToIDTYPE();
		
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_JOIN_GUILD_BY_TRANSFREE, packet));
	}
	#endregion

	#region 통계 
	public void SendLoadingStart()
	{	//통계에 쓰이는 Loading Start 
		csLoadingStart packet = new csLoadingStart();
		packet.AID = GAME.CurrentAID.ToIDTYPE();

		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_LOADING_START, packet));
	}
	#endregion

	#region GuildWar
	public void SendGWCreateSquad()
	{
		// Opens the wait indicator before the request. GuildRanking is always sent as 1, and LEVEL
		// comes from the selected character.
		GAME.GetInstance().OpenIndicator(10);

		csGwCreateSquad packet = new csGwCreateSquad();
		packet.GuildExpPoint = GAME.GetInstance().guildInfo.nGuildPoint;
		packet.GildName = GAME.GetInstance().guildInfo.strGuildName;
       	packet.GuildMarkIndex = GAME.GetInstance().guildInfo.nMarkIndex;
        packet.GuildRanking = 1;
		packet.LEVEL = GAME.GetInstance().getSelectedCharacterInfo().nLevel;

		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_GW_CREATE_SQUAD, packet));
	}

	public void SendGWDestroySquad()
	{	
		GAME.GetInstance().OpenIndicator(10);

		csGwDestroySquad packet = new csGwDestroySquad();
		packet.squadID = mySquadID;
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_GW_DESTROY_SQUAD, packet));
	}

	public void SendGWJoinSquad(int newSquadID)
	{	//Squad 가입 
		GAME.GetInstance().OpenIndicator(10);

		// Stores the requested squad in tempMySquadID before the server answers, and leaves
		// mySquadID unchanged.
		tempMySquadID = newSquadID;
	
		csGwJoinSquad packet = new csGwJoinSquad();
		packet.squadID = newSquadID;
		packet.myInfo.GID = GAME.GetInstance().guildInfo.nGuildID.ToIDTYPE();
		packet.myInfo.AID = GAME.CurrentAID.ToIDTYPE();
		packet.myInfo.CLASS = GAME.GetInstance().getSelectedCharacterInfo().nClassType;
		packet.myInfo.LEVEL = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
		packet.myInfo.GuildExpPoint = GAME.GetInstance().guildInfo.nGuildPoint;


		packet.myInfo.userName = GAME.GetInstance().accountInfo.strAccountName;

		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_GW_JOIN_SQUAD, packet));
	}

	public void SendGwKickOutOrExit(long AID)
	{
		// The current account leaves its squad. Any other AID is kicked out of mySquadID.
		if(AID == GAME.CurrentAID)
			SendGwExitSquad();
		else
			SendGwKickOut(AID);
	}


	public void SendGwKickOut(long kickedOutAID)
	{ // squad 관리자에 의해 squad 인원이 squad에서 강퇴 
		// Opens the wait indicator, then asks to remove the given AID from the current squad.
		GAME.GetInstance().OpenIndicator(10);

		csGwKickOut packet = new csGwKickOut();
		packet.squadID = mySquadID;
		packet.AID = kickedOutAID.ToIDTYPE();
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_GW_KICKOUT, packet));
	}

	public void SendGwExitSquad()
	{ // 사람들이 squad에서 탈퇴 
		csGwExitSquad packet = new csGwExitSquad();
		packet.squadID = mySquadID;
		packet.AID = GAME.CurrentAID.ToIDTYPE();
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_GW_EXIT_SQUAD, packet));
		// The team-making UI closes right after the send, without waiting for a reply, and no
		// indicator is opened.
		AnimateUI.GetInstance().CloseGuildWarTeamMake();
	}


	public void SendGwSquadList()
	{
        // Opens the wait indicator and sends an empty request for the squad list.
        GAME.GetInstance().OpenIndicator(10);

		csGwSquadList packet = new csGwSquadList();
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_GW_SQUADLIST, packet));
	}


	public void SendGwMatch()
	{
		GAME.GetInstance().OpenIndicator(10);

		csGwMatch packet = new csGwMatch();
		packet.squadID = mySquadID;
		
		// The match type is always BATTLE_GW, whatever mode is active.
		packet.MatchType = (int)CALRERO.PLAY_SUB_MODE.BATTLE_GW;
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_GW_MATCH, packet));
	}

	#endregion Guild War

	public void SendLogOut()
	{
		// Sends an empty logout packet over TCP.
		csLogOut packet = new csLogOut();
		_session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_LOGOUT, packet));
	}

    /// <summary>
    /// Empty body: no packet is sent.
    /// </summary>
    public void SendExitAccount()
    {

    }
}
