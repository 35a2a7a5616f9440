/*
 * Spawns NPCs described by spawnDatum, each after its delay and a probability roll. TIME entries
 * spawn on Start and TRIGGER entries spawn when TriggerEvent arrives. NPCs come from ObjectPoolMgr
 * when NPCPoolMgr lists their code, and from Pawn.SpawnAI otherwise. They are then placed on the
 * ground and configured from their SpawnData. mobMax rises per spawn and falls in notifyDie, and
 * reaching zero can fire this spawner's trigger targets or end the dungeon. Firing goes through
 * NPCSpawnerGroup when Group is set.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;


public class NPCSpawner : MonoBehaviour
{   
	public SpawnData[] spawnDatum;
	public CALRERO.TRIGGER_ACTIVATE_TYPE triggerActivateType;
	public GameObject[] triggerTargets;
	public float triggerStartDelayTime;
	public NPCSpawnerGroup Group;
	
	/// <summary>
	/// Number of this spawner's spawned NPCs that have not reported death.
	/// </summary>
	private int mobMax;

	/// <summary>
	/// A self-looping spawner spawns its TRIGGER entries on the first trigger. Every later trigger
	/// re-spawns all entries after SelfLoopStartDelay.
	/// </summary>
	public bool SelfLoopType = false;
	public float SelfLoopStartDelay = 0f;

	public bool GuerillaStart = false;
	public bool Raidboss = false;
	public bool WeekdayDungeon = false;
	public bool DontneedCombat = false;

	private bool EnableLoopDelay = false;
	private bool LoopStart = false;
	public bool bWork = true;

	/// <summary>
	/// While set, newly spawned NPCs are paused and collected in pausedNPCList until resumeSpawner.
	/// </summary>
	private bool bPaused;
	private System.Collections.Generic.List<AIController> pausedNPCList = new System.Collections.Generic.List<AIController>();
	/// <summary>
	/// When set, SpawnNPC destroys each NPC it just made and returns null.
	/// </summary>
	public bool bAllStop;

	void Start()
	{
		Data.GetInstance().StartLoadSync();

		ObjectPoolMgr.GetInstance();
		if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.EXPEDITION)
		{
            // In expedition mode the counter starts at zero, then rises by
            // one per NPC actually spawned.
            mobMax = 0;
		}
		// Only TIME entries spawn at Start. TRIGGER entries wait for TriggerEvent.
		checkSpawnDatum(CALRERO.SPAWN_TYPE.TIME);

		if (GuerillaStart && GAME.GetInstance().playMode == CALRERO.PLAY_MODE.GUERILLA)
		{
			// Guerilla start spawners are collected by GAME, and their NPCs come from ScriptSpawn.
			GAME.GetInstance().GuerillaStartSpawner.Add(this);
		}
	}
	
	private void checkSpawnDatum(CALRERO.SPAWN_TYPE spawnType, bool typecheckPass = false)
	{
		foreach(SpawnData data in spawnDatum)
		{
			// typecheckPass processes every entry regardless of spawnType.
			if(typecheckPass)
            {
                procSpawnData(data);
			}
            else
            {
                if(spawnType == data.spawnType)
                    procSpawnData(data);
            }
		}
	}
	
	private void procSpawnData(SpawnData data)
	{
		// The float Random.Range includes both ends, so spawnProb 1 always passes, and 0.3 passes
		// on about 30% of rolls. Only TIME and TRIGGER entries start a spawn.
		if(Random.Range(0f, 1f) <= data.spawnProb)
		{
			
			switch (data.spawnType)
			{
			case CALRERO.SPAWN_TYPE.TIME:
				StartCoroutine(delayedSpawnNPC(data));
				break;
			case CALRERO.SPAWN_TYPE.TRIGGER:
				StartCoroutine(delayedSpawnNPC(data));
				break;
			}
		}
	}

	public void ScriptSpawn()
    {        
		    // With GuerillaStart, every entry spawns, skipping both the spawnType filter and the
		    // probability roll.
		    foreach(SpawnData data in spawnDatum)
            {
                if(GuerillaStart == true)
                StartCoroutine(delayedSpawnNPC(data));
            }
	}
	
	private IEnumerator delayedSpawnNPC(SpawnData data)
	{
		// Once looping has started, every entry waits SelfLoopStartDelay instead of its own
		// spawnStartDelay.
		if(EnableLoopDelay == true)
		{
			yield return new WaitForSeconds(SelfLoopStartDelay);
		}
		else
		{
			yield return new WaitForSeconds(data.spawnStartDelay);
		}
        
		// bWork is read after the wait, so clearing it during the delay cancels the spawn.
		if(bWork == false) yield break;
        
        Vector3 npcPos;
		Quaternion npcRot;
		if(data.startSpawnPoint)
		{
			npcPos = data.startSpawnPoint.transform.position;
			npcRot = data.startSpawnPoint.transform.rotation;
		}
		else
		{
			npcPos = transform.position;
			npcRot = transform.rotation;
		}
        
		GameObject go = SpawnNPC(data.aiCODE, npcPos, data.ForTree);
       
		if (go != null)
		{
			// The count rises only for an NPC actually returned, since SpawnNPC can return null.
			mobMax ++;
			checkTriggerByTime();
            
			go.transform.position = npcPos;
			go.transform.rotation = npcRot;
            
			go.GetComponent<Pawn>().MakeHPGage(data.aiCODE);

			//match the height with terrain
			Vector3 startPos = go.transform.position ;
			Vector3 endPos = startPos;
			// The probe goes 10 units down on layer 16 only. The NPC is moved only when the ground
			// is more than 1 unit below. For example, ground 0.5 below leaves it in place, while
			// ground 3 below drops it onto the hit point.
			endPos.y -= 10;
			RaycastHit hit;
			if(Physics.Linecast(startPos, endPos, out hit, (1 << 16) )) {
				if (hit.distance > 1.0f)
				{
					go.transform.position = new Vector3 (hit.point.x, hit.point.y, hit.point.z);
				}    
			}
 
            if( go.GetComponent<NavMeshAgent>().enabled == false )
		        go.GetComponent<NavMeshAgent>().enabled = true;
			
			// The respawn effect is optional. When the pool gives null, none is shown.
			GameObject effect = ObjectPoolMgr.GetInstance().NPCRespawn_Pool.pop();
			if(effect != null)
			{
				effect.transform.position = go.transform.position;
				effect.transform.rotation = go.transform.rotation;
               
				effect.transform.parent = go.transform;
				effect.SetActive(true);
				ObjectPoolMgr.GetInstance().ReturnObjectPool(CALRERO.OBJPOOL_TYPE.NPC_SPAWN, effect);
			}
            
			AIController con = go.GetComponent<AIController>();
			con.readyState = data.aiReadyType;
			con.aiData.ATTACK_WALK_RADIUS = data.attackWalkRadius;

			// A zero attack-walk radius turns attack walking off.
			if(con.aiData.ATTACK_WALK_RADIUS == 0)
				con.bNoAttackWalk =true;
			
			con.aiData.ROAM_PATROL_IDLE_DUR = data.roamPatrolIdleDur;


			// Both branches set the radius, but only a non-zero previous radius rebuilds the
			// collider. Pooled NPCs always take the second branch, because SpawnNPC sets their
			// radius to 1.
			if(con.aiData.SIGHT_RADIUS == 0)
			{
				con.aiData.SIGHT_RADIUS  = data.sightRadius;
			}
			else
			{
				con.aiData.SIGHT_RADIUS  = data.sightRadius;
				con.SetSightCollider();
			}

		
			con.ForTree = data.ForTree;
			if(data.ForTree)
			{
				// Drag and mass of 10000 make a tree NPC nearly impossible to push.
				go.GetComponent<Rigidbody>().drag = 10000;
				go.GetComponent<Rigidbody>().mass = 10000;
			}

			if(data.cutSceneCamera)
				con.cutSceneManager = data.cutSceneCamera.GetComponent<CutSceneManager>();


			if(GAME.GetInstance().IsPlayTutorial)
			{
				// Animator names containing "znga" or "knwu" are wired into the first
				// TutorialCutSceneManager. The first "knwu" fills KnwuAnimator, and each later one
				// replaces FighterKnwu.
				if(con.ator.name.Contains("znga"))
				{
					TutorialCutSceneManager[] ais = FindObjectsOfType<TutorialCutSceneManager>();
					ais[0].zngaAnimator = con.ator; 
				}
				else if(con.ator.name.Contains("knwu"))
				{ 
							TutorialCutSceneManager[] ais = FindObjectsOfType<TutorialCutSceneManager>();
							if(ais[0].KnwuAnimator == null)
							{	
								ais[0].KnwuAnimator = con.ator; 
							}
							else
								ais[0].FighterKnwu = go;
				}
			}

			if (DontneedCombat) // npc 보여주기 용이면.. 배틀컴뱀 안해..
			{
				// Display-only NPCs lose their collider, rigidbody, agent and AI two seconds after
				// spawning.
				StartCoroutine(DelayDestroyComp(go));
			}

			con.slowDieTimeScale = data.slowDieTimeScale;
			con.slowDieDuration = data.slowDieDuration;
			con.spawner = this;
			go.GetComponent<Pawn>().NpcSpawnIndex = data.RespawnIndex;
			// A raid boss outside expedition and elite starts at MissionChecker.StartBossHP. The
			// boss bar gets that HP divided by the table HP, parsed with the invariant culture.
			// For example, 5000 over 10000 gives 0.5.
			if (Raidboss && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.EXPEDITION && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.ELITE)
            {
                go.GetComponent<Pawn>().stat.HP = GAME.GetInstance().GetComponent<MissionChecker>().StartBossHP;
				StartCoroutine(DelaySetBossHP(go.GetComponent<Pawn>().stat.HP / float.Parse(Data.GetInstance().NPC_Dic[go.GetComponent<Pawn>().CODE][(int)CALRERO.NPC.HP], CultureInfo.InvariantCulture)));
                go.GetComponent<Pawn>().IsRaidBoss = true;
            }
			else if (Raidboss && GAME.GetInstance().playMode ==  CALRERO.PLAY_MODE.ELITE)
			{
				// In elite mode, only NPC_TYPE 5 or 6 gets the boss UI, becomes ScenarioBoss, and
				// shows the boss decal at its SHADER_Y height.
				if(int.Parse(Data.GetInstance().NPC_Dic[data.aiCODE][(int)CALRERO.NPC.NPC_TYPE]) == 5 || int.Parse(Data.GetInstance().NPC_Dic[data.aiCODE][(int)CALRERO.NPC.NPC_TYPE]) == 6)
				{
					string strName = Data.GetString_NAMING(Data.GetInstance().NPC_Dic[data.aiCODE][(int)CALRERO.NPC.NAMING_CN]);
					GAME.GetInstance().Player.PlayerUi.spawnBossInfo(strName,Data.GetInstance().NPC_Dic[data.aiCODE][(int)CALRERO.NPC.GAUGE_ICON]);
					GAME.GetInstance().GetComponent<MissionChecker>().ScenarioBoss = go.GetComponent<Pawn>();
					go.GetComponent<Pawn>().showEffectBy("Effect/EF_BOSS_DECAL",  float.Parse(Data.GetInstance().NPC_Dic[data.aiCODE][(int)CALRERO.NPC.SHADER_Y], CultureInfo.InvariantCulture));
				}
				
			}
            
			// The respawn sound plays only when RespawnSound is not the empty string.
			if(data.RespawnSound != string.Empty)
				SoundManager.GetInstance().RespawnSoundPlay(data.RespawnSound, go.transform);
            
			// Patrol NPCs start at startPathNode. Roaming NPCs get roamingRadius. Other ready
			// types use neither.
			if(data.aiReadyType == CALRERO.AI_STATE_READY.PATROL)
			{
				con.targetPathNode = data.startPathNode;
			}
			else if(data.aiReadyType == CALRERO.AI_STATE_READY.ROAMING)
			{
				con.aiData.ROAMING_RADIUS = data.roamingRadius;
			}
            
			go.GetComponent<Pawn>().bUseDirectionMgr = true;
			if (bWork == false)
			{
				go.GetComponent<Pawn>().CharacterUI.HideHp();
				go.GetComponent<Pawn>().changePawnState(CALRERO.CHAR_STATE.DIE);	
			}
		}
	}

    IEnumerator DelaySetBossHP(float value)
    {
		// The boss bar is updated after the current frame finishes rendering.
		yield return new WaitForEndOfFrame();
		GAME.GetInstance().Player.PlayerUi.BossHP(value);
    }

	IEnumerator DelayDestroyComp(GameObject go)
	{
		yield return new WaitForSeconds(2);
		Destroy(go.GetComponent<CapsuleCollider>());
		Destroy(go.GetComponent<Rigidbody>());
		Destroy(go.GetComponent<NavMeshAgent>());
		Destroy(go.GetComponent<AIController>());
	}

	private GameObject SpawnNPC(int aiCode, Vector3 pos, bool NotuseSkill)
	{
		// Returns null unless bWork or DontneedCombat is set.
		if (bWork || DontneedCombat) // NPC 보여주기 용이면 베틀컴뱁 안해..
		{
			GameObject retVal;
			// A pooled NPC is reset before reuse. Its pawn coroutines stop, its sight radius goes
			// to 1 with the collider reset, its HP refills, and its skills and target are cleared.
			// It passes through SPAWNING, then curAIState is overwritten to READY with prevState
			// SPAWNING.
			if (ObjectPoolMgr.GetInstance().NPCPool && ObjectPoolMgr.GetInstance().NPCPool.FindNPCIndex(aiCode) != -1)
			{
				GameObject go = ObjectPoolMgr.GetInstance().GetNPC(ObjectPoolMgr.GetInstance().NPCPool.FindNPCIndex(aiCode));
				go.transform.position = pos;
				go.SetActive(true);
				
				AIController con = go.GetComponent<AIController>();
				Pawn pawn = go.GetComponent<Pawn>();
				
				pawn.StopAllCoroutines();
				
				con.aiData.SIGHT_RADIUS = 1;
				con.ResetSightCollider();
				
				pawn.stat.HP = pawn.stat.HPMax;
				pawn.bDied = false;
				
				con.initSkillData();
				con.bSkillSetAtFirstChasing = true;
				con.targetPC = null;
				
				pawn.changePawnState(CALRERO.CHAR_STATE.NORMAL);
				con.changeState(CALRERO.AI_STATE.SPAWNING);
				con.curAIState = CALRERO.AI_STATE.READY;
				con.prevState = CALRERO.AI_STATE.SPAWNING;
				
				// Collision ignoring saved on the pawn is undone with no delay.
				if (pawn.Ignorebackup != null)
				{
					pawn.StartIgnoreCollisionFalse(pawn.IgnorebackupMe, pawn.Ignorebackup, 0);
				}
				retVal = go;
			}
			else
			{
				retVal = Pawn.SpawnAI(aiCode);
			}

			// Display-only NPCs are never paused.
			if (bPaused  && !DontneedCombat)
			{
				AIController con = retVal.GetComponent<AIController>();
				con.pauseAI();
				pausedNPCList.Add(con);
			}

			if(bAllStop)
			{
				// A null return here means delayedSpawnNPC neither counts nor configures this NPC.
				Destroy(retVal);
				return null;
			}
			return retVal;
		}
		else
		{
			return null;
		}
	}
	
	public void TriggerEvent()
	{
		// First call on a looping spawner: TRIGGER entries spawn with their own delays and
		// LoopStart is set. Every later call spawns all entries with SelfLoopStartDelay.
		// Non-looping spawners just spawn TRIGGER entries.
		if(SelfLoopType == true && LoopStart == true)
		{
			EnableLoopDelay = true;
			checkSpawnDatum(CALRERO.SPAWN_TYPE.TIME, true);
		}
		else if(SelfLoopType == true)
		{
			LoopStart = true;
			checkSpawnDatum(CALRERO.SPAWN_TYPE.TRIGGER);
		}
		else
		{
			checkSpawnDatum(CALRERO.SPAWN_TYPE.TRIGGER);
		}
		
        
	}
	
	public void notifyDie(AIController con)
	{
		mobMax --;
		// Only an exact drop to zero acts, so a spawner fires once per time its count empties.
		if (mobMax == 0)
		{
			if (triggerActivateType == CALRERO.TRIGGER_ACTIVATE_TYPE.ALL_MOB_DIED)
			{
				doTriggerEnvet();
			}
			
			// On BOSS_DIE, elite and raid bosses end their dungeon and kill the remaining AI. Any
			// other case ends the mission and opens all boxes. In every case the player is paused
			// and their buffs are cleared.
			if (triggerActivateType == CALRERO.TRIGGER_ACTIVATE_TYPE.BOSS_DIE)
			{
				if (Raidboss && GAME.GetInstance().playMode == CALRERO.PLAY_MODE.ELITE)
				{
					GAME.GetInstance().GetComponent<MissionChecker>().EndDungeon(MissionChecker.DungeonType.ELITE);
					GAME.GetInstance().pauseAI(false);
					GAME.GetInstance().KillAI();
					GAME.GetInstance().pausePC();
				}
				else if (Raidboss && GAME.GetInstance().playMode ==  CALRERO.PLAY_MODE.RAID)
				{
					GAME.GetInstance().GetComponent<MissionChecker>().EndDungeon(MissionChecker.DungeonType.BOSS_RAID);
					GAME.GetInstance().pauseAI(false);
					GAME.GetInstance().KillAI();
					GAME.GetInstance().pausePC();

				}
                else
                {
                    NPCDirectionMgr.GetInstance().RespawnNPCAllDie();
					GAME.GetInstance().missionChecker.MissionEnd();
                    GAME.GetInstance().pausePC();
                    GAME.GetInstance().OpenAllBox();
                }
				GAME.GetInstance().Player.BuffController.ClearAllBuffstate();
			}
		}
		
	}
	
	
	private void checkTriggerByTime()
	{
		if (triggerActivateType == CALRERO.TRIGGER_ACTIVATE_TYPE.TIME)
		{
			// Switching to NONE makes the timed trigger start only on the first successful spawn.
			// Afterwards, mobMax reaching zero fires nothing.
			triggerActivateType = CALRERO.TRIGGER_ACTIVATE_TYPE.NONE;
			StartCoroutine(delayedDoTriggerEvent(triggerStartDelayTime));
		}
	}
	
	private IEnumerator delayedDoTriggerEvent(float delay)
	{
		yield return new WaitForSeconds(delay);
		doTriggerEnvet();
	}
	
	private void doTriggerEnvet()
	{
		// The group is told first, so with SelectOneTrigger CanTriggerEventbyGroup already returns
		// false and only the group fires its targets.
		if (Group != null)
		{
			Group.SpawnerEventClear();
			if (!Group.CanTriggerEventbyGroup())
				return;
		}
		
		foreach (GameObject ob in triggerTargets)
		{
			if (ob != null)
			{
				// Each target gets TriggerEvent on every kind of receiver it holds. TriggerObject
				// is looked up on the target itself, and the other three in its children too.
				if (ob.GetComponentInChildren<NPCSpawner>()) ob.GetComponentInChildren<NPCSpawner>().TriggerEvent();
				if (ob.GetComponentInChildren<GateManager>()) ob.GetComponentInChildren<GateManager>().TriggerEvent();
				if (ob.GetComponent<TriggerObject>()) ob.GetComponent<TriggerObject>().TriggerEvent();
				if (ob.GetComponentInChildren<CameraPathController>()) ob.GetComponentInChildren<CameraPathController>().TriggerEvent();
			}
		}
	}
	
	public void pauseSpawner()
	{
		bPaused = true;
	}
	
	public void resumeSpawner()
	{
		bPaused = false;
		// Every NPC paused since pauseSpawner resumes, and the list is emptied so none is resumed
		// twice.
		foreach (AIController con in pausedNPCList)
		{
			con.resumeAI();
		}
		pausedNPCList.Clear();
	}

}
