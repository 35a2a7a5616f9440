/*
 * Spawns the player character at this object's position and rotation, unless a tutorial direction
 * is played instead. Start, ReStart and InitKASpawner all end in spawnPlayer. InitKASpawner first
 * sets bTown, which switches spawning to Pawn.HomeSpawn and adds a disabled NavMeshAgent.
 * spawnPlayer builds a CharacterData from the chosen character info, spawns it through Pawn, drops
 * it onto the ground, and stores the PlayerController in GAME.pcForCam and in _pc, which
 * showSpawnAni needs. In scenario stages outside the tutorial, the spawner also registers itself
 * as GAME.ScenarioModeKASpawner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KASpawner : MonoBehaviour
{
	public float spawningDelay;
	public bool bNet;
	public bool bTutorial;
	private PlayerController _pc;
	public bool bTown;

	public bool bCheckTutorial;
	public bool bForcePlayTutorial;
	void Start()
	{
		if(AnimateUI.GetInstance() != null) // 세팅화면 뜨면 리턴시켜버린다..
			return;

		Data.GetInstance().StartLoadSync();

		// The tutorial check runs only when bCheckTutorial is set and an object named
		// "TutorialObj" exists in the scene.
		if(bCheckTutorial) // 로비에서 바로 튜토리얼을 할 수 있었다. 바로 걸어왔음.
	    {
            GameObject kstutorial = GameObject.Find("TutorialObj");
            if(kstutorial)
            {
                BgmManager.GetInstance().stopBgm();
                // The direction plays on stage 1 while LastClearStageID is below 1, and on stage 2
                // while it is below 2. For example, StageID 2 with LastClearStageID 1 plays it,
                // but LastClearStageID 2 skips it. bForcePlayTutorial plays it in every case.
                if( (GAME.GetInstance().StageID==1 && GAME.GetInstance().missionChecker.LastClearStageID <1) ||
                    (GAME.GetInstance().StageID==2 && GAME.GetInstance().missionChecker.LastClearStageID <2) ||
                    (bForcePlayTutorial)) //스테이지 1번째 할때.. 테스트
                {
                    // This path returns before spawnPlayer, so no player is spawned by Start while
                    // the direction plays.
                    Camera.main.enabled = false;
                    TutorialDirectionMgr tutorialDirectionMgr = kstutorial.GetComponent<TutorialDirectionMgr>();
                    tutorialDirectionMgr.StartTutorialDirection();
                    return;
                }
                else
                {
                    // When the direction is skipped, the cut-scene manager's BGM is started, the
                    // tutorial object is deactivated and destroyed, and normal spawning continues
                    // below.
                    TutorialCutSceneManager tutorialmgr =  kstutorial.GetComponentInChildren<TutorialCutSceneManager>();
                    tutorialmgr.StartBGM();
                    kstutorial.SetActive(false);
                    Destroy(kstutorial);
                }
            }
	    }

		//  시나리오중에서도 튜토리얼 시나리오면 바로 캐릭터 스폰
		if(GAME.GetInstance().missionChecker.StageContainScenario() == 0)
			spawnPlayer();
		else
		{
			// Both branches spawn. Only a non-tutorial scenario stage also hands this spawner to
			// GAME.
			if(bTutorial)
				spawnPlayer();
			else
			{
				spawnPlayer();
				GAME.GetInstance().ScenarioModeKASpawner = this; //시나리오 모드
			}

		}
	}

	/// <summary>
	/// Repeats Start's spawn step without the AnimateUI check, the data load or the tutorial check.
	/// </summary>
	public void ReStart()
	{ 
		
		if(GAME.GetInstance().missionChecker.StageContainScenario() == 0)
			spawnPlayer();
		else
		{
			if(bTutorial)
				spawnPlayer();
			else
			{
				spawnPlayer();
				GAME.GetInstance().ScenarioModeKASpawner = this; //시나리오 모드
			}
		}
		
    } 

	public void InitKASpawner()
	{ 
		// bTown is set before spawning and is never reset, so any later ReStart also spawns in
		// town mode.
		bTown = true;
		if(GAME.GetInstance().missionChecker.StageContainScenario() == 0)
			spawnPlayer();
		else
		{
			if(bTutorial)
				spawnPlayer();
			else
			{
				spawnPlayer();
				GAME.GetInstance().ScenarioModeKASpawner = this; //시나리오 모드
			}
		}
    }
	/// <summary>
	/// StartCoroutine with a string finds the coroutine by its name, so renaming DelayCheckAuto
	/// breaks this call without a compile error.
	/// </summary>
	public void showSpawnEffect()
	{
		showEffectBy("effect/EF_Cmm_all_Rebirth_r", gameObject.transform.position);
		StartCoroutine("DelayCheckAuto");
	}
	
	[System.Reflection.Obfuscation(Exclude = true)]
	IEnumerator DelayCheckAuto()
	{
		yield return new WaitForSeconds(1f);
        // After one second, in scenario mode with MissionAuto on, the player's AutoPC is toggled
        // through AutoToggleReleased.
        if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.SCENARIO && GAME.GetInstance().GetComponent<MissionChecker>().MissionAuto == true)
			GAME.GetInstance().Player.gameObject.GetComponent<AutoPC>().AutoToggleReleased();
	}

	public void showSpawnAni()
	{
		// _pc is set only by spawnPlayer, so this needs a spawn to have happened first.
		_pc.ator.SetTrigger("tSpawn");
	}

	IEnumerator CoSpawnPlayer(float delay)
	{
		// Waits delay seconds, then spawns through the same path as Start.
		yield return new WaitForSeconds(delay);
		spawnPlayer();
	}

	IEnumerator DelayAction()
	{
		yield return new WaitForSeconds(0.5f);
	}
	public void ScriptSpawn()
	{
		StartCoroutine(DelayAction());
	}

	void spawnPlayer()
	{
		stCharacterInfo charInfo = new stCharacterInfo();
		CharacterData data = new CharacterData();
		// In tutorial mode the character comes from the first PlayTutorial in the scene. A
		// logged-in player indexes its table by their first account character's nClassType minus
		// 1. Otherwise SelectClass is used as the index directly.
		if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.TUTORIAL)
		{
			PlayTutorial[] pts = FindObjectsOfType<PlayTutorial>();

			if(GAME.GetInstance().IsLogin == true)
				charInfo = pts[0].characterInfo[GAME.GetInstance().accountInfo.stCharInfo[0].nClassType - 1]; // 튜토리얼 직업,레벨표에서 현제 인덱스 에 맞는 튜토리얼 직업을 불러와서 CharInfo에 표기한다.
			else 
				charInfo = pts[0].characterInfo[GAME.GetInstance().SelectClass]; // 튜토리얼 직업,레벨표에서 현제 인덱스 에 맞는 튜토리얼 직업을 불러와서 CharInfo에 표기한다.
			// Tutorial characters get fixed weapon damage of 7000–8000 and 500000 item HP,
			// whatever the table says.
			data.AP_Stat.AP_WEAPON_MIN = 7000;
			data.AP_Stat.AP_WEAPON_MAX = 8000;
			data.DP_Stat.HP_ITEM_VALUE = 500000;
		}
		else if(GAME.GetInstance().IsLogin == true && GAME.GetInstance().playMode == CALRERO.PLAY_MODE.EXPEDITION)
		{
			// Logged-in play, expedition or not, uses the account's selected character slot.
			charInfo = GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().accountInfo.nSelectedCharIndex];
		}
		else if(GAME.GetInstance().IsLogin == true)
		{
			charInfo = GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().accountInfo.nSelectedCharIndex];
		}
		else if(GAME.GetInstance().IsLogin == false)
		{
			// Without login, SelectClass indexes the account's character array.
			charInfo = GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SelectClass];
		}
		
		// Table-based characters hold a class type one below the spawn code. For example,
		// nClassType 0 from the tutorial table spawns code 1, while a logged-in non-tutorial
		// character with nClassType 3 spawns code 3.
		if(GAME.GetInstance().IsLogin == false || GAME.GetInstance().playMode == CALRERO.PLAY_MODE.TUTORIAL)
		{
			data.code = charInfo.nClassType+1;
		}
		else
		{
			data.code = charInfo.nClassType;
		}
		data.Level = charInfo.nLevel;
		data.Exp = charInfo.nExp;
		
		List<Item> equipItems = charInfo.getEquipItems();
		// Non-weapon items are appended to partIDGLs. If several weapons are equipped, each
		// overwrites weaponIDGL, so the last one is used.
		for(int i=0; i<equipItems.Count; ++i)
		{
			if(equipItems[i].IsWeapon())
			{
				data.weaponIDGL.ID = equipItems[i].nItemID;
				data.weaponIDGL.GRADE = equipItems[i].nEnchantGrade;
				data.weaponIDGL.LEVEL = equipItems[i].nEnchantLevel;
			}
			else
			{
				data.partIDGLs.Add(new IDGL(equipItems[i].nItemID, equipItems[i].nEnchantGrade, equipItems[i].nEnchantLevel));
			}
		}
		
		// godweapon data setting...
		GodWeaponItem godweaponItem = charInfo.GetEquipGodWeapon();
		// Without an equipped god weapon, GodWeaponID keeps CharacterData's default.
		if(godweaponItem != null)
		{
			data.GodWeaponID = godweaponItem.m_iItemID;
		}

		GameObject _spawnedCharacter;
		
		// Town spawning uses HomeSpawn. Other scenes use Spawn with its third argument false.
		if (bTown)
			_spawnedCharacter = Pawn.HomeSpawn(data, bNet);
		else
			_spawnedCharacter = Pawn.Spawn(data, bNet, false);
		
		_spawnedCharacter.transform.position = transform.position;
		_spawnedCharacter.transform.rotation = transform.rotation;
		
		//casting ray to player
		RaycastHit outHit;
		// The ground probe runs from 2 units above to 2 units below the spawn point.
		Vector3 fromPoint = _spawnedCharacter.transform.position + new Vector3(0, 2, 0);
		Vector3 toPoint = _spawnedCharacter.transform.position + new Vector3(0,-2,0);

		// measure ground
		if (Physics.Linecast(fromPoint, toPoint, out outHit, (1 << 16) ))
		{
			// It only hits layer 16 (mask 1<<16 = 65536). On a hit, the character is set 0.1 above
			// the hit point. With no ground within ±2 units, it stays at the spawner's position.
			_spawnedCharacter.transform.position = new Vector3(outHit.point.x, outHit.point.y + 0.1f, outHit.point.z);
		}
		
		
		PlayerController player = _spawnedCharacter.GetComponentInChildren<PlayerController>();
		if (bTown)
		{
			// In town the agent is added disabled with baseOffset 0, so it doesn't move the
			// character until something enables it.
			NavMeshAgent agent = _spawnedCharacter.AddComponent<NavMeshAgent>();
			agent.baseOffset = 0;
			agent.enabled = false;
		}
		GAME.GetInstance().pcForCam = player;
		_pc = player;
		
		// An object named "CameraWalk" with a CameraWalkManager in its children must exist. It is
		// linked to the player and to GAME's camera controller at the end of this method.
		CameraWalkManager cwm = GameObject.Find("CameraWalk").GetComponentInChildren<CameraWalkManager>();

		if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.TUTORIAL) 
		{
			TutorialCutSceneManager[] tclists = FindObjectsOfType<TutorialCutSceneManager>();
			// The first TutorialCutSceneManager found gets the player's animator.
			tclists[0].PCAnimator = player.ator;
		}


		if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL )
		{
			// In the BATTLE_FREE_TUTORIAL sub-mode rush is turned off. This uses GetComponent on
			// the spawned root, not on its children.
			_spawnedCharacter.GetComponent<PlayerController>().UseRush(false);
		}
		
		player.camWalker = cwm;
		cwm.camCon = GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>();
	}

	public void showEffectBy(string prefabPath, Vector3 newPoint)
	{
			// Loads the prefab through ResManager and only places it, at newPoint as its local
			// position. A null load is ignored.
			GameObject go = ResManager.Instance.Load(prefabPath) as GameObject;   
		
			if (go != null)
			{ 
				  
				go.transform.localPosition = newPoint; ;
			}	
	}
	
	
	
}
