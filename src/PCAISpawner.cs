using CALRERO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns the seven computer-played heroes of the free battle tutorial from the characters set on
/// FreeBattleTutorial, one at each start point (playerIndex 1 to 7), and brings them back after
/// they die. Their list index is their slot on the battle score board.
/// </summary>
public class PCAISpawner : MonoBehaviour
{
	public const int AI_PC_COUNT = 7;
	public float resurrectionDelay = 5f;
	private List<GameObject> aiPCs = new List<GameObject>();

	private void Start()
	{
		if (GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL)
		{
			return;
		}
		FreeBattleTutorial tutorial = Object.FindObjectOfType<FreeBattleTutorial>();
		for (int i = 0; i < AI_PC_COUNT && i < tutorial.characterInfo.Length; i++)
		{
			this.aiPCs.Add(this.SpawnAIPC(tutorial.characterInfo[i], this.GetSpawnPos(i)));
		}
	}

	private Vector3 GetSpawnPos(int index)
	{
		SpawnPoint[] points = Object.FindObjectsOfType<SpawnPoint>();
		for (int i = 0; i < points.Length; i++)
		{
			if (points[i].spawnPointType == SPAWN_POINT_TYPE.SPAWN && points[i].playerIndex == index + 1)
			{
				return points[i].transform.position;
			}
		}
		return base.transform.position;
	}

	private GameObject SpawnAIPC(stCharacterInfo info, Vector3 pos)
	{
		// The tutorial characters keep their class one lower than the pawn code.
		CharacterData data = new CharacterData();
		data.code = info.nClassType + 1;
		data.Level = info.nLevel;
		List<Item> equipItems = info.getEquipItems();
		for (int i = 0; i < equipItems.Count; i++)
		{
			if (equipItems[i].IsWeapon())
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
		GameObject go = Pawn.Spawn(data, false, true);
		go.transform.position = pos;
		Pawn pawn = go.GetComponent<Pawn>();
		pawn.teamType = TEAM_TYPE.ALL_ENEMY;
		PlayerController pc = go.GetComponent<PlayerController>();
		pc.netPlayerType = NET_PLAYER.NONE;
		AutoPC autoPC = go.AddComponent<AutoPC>();
		autoPC.pc = pc;
		go.AddComponent<NavMeshAgent>().enabled = false;
		go.AddComponent<PCAI>();
		base.StartCoroutine(this.DelayAuto(autoPC, 0f));
		return go;
	}

	private IEnumerator DelayAuto(AutoPC autoPC, float delay)
	{
		yield return new WaitForSeconds(delay);
		// The first frame lets the new components start before auto play begins.
		yield return null;
		if (autoPC != null)
		{
			autoPC.setAuto(true);
		}
	}

	public int FindObjIndex(GameObject go)
	{
		return this.aiPCs.IndexOf(go);
	}

	public void ReserectionAIPC(int index)
	{
		if (index < 0 || index >= this.aiPCs.Count)
		{
			return;
		}
		Pawn pawn = this.aiPCs[index].GetComponent<Pawn>();
		pawn.autoResurrection(this.resurrectionDelay, this.GetSpawnPos(index));
		base.StartCoroutine(this.ReturnToFight(pawn));
	}

	private IEnumerator ReturnToFight(Pawn pawn)
	{
		yield return new WaitForSeconds(this.resurrectionDelay);
		NPCDirectionMgr.GetInstance().AddNPC(pawn, false);
		pawn.bUseDirectionMgr = true;
		yield return base.StartCoroutine(this.DelayAuto(pawn.GetComponent<AutoPC>(), 0f));
	}

	public void StopAllPC()
	{
		base.StopAllCoroutines();
		for (int i = 0; i < this.aiPCs.Count; i++)
		{
			if (this.aiPCs[i] == null)
			{
				continue;
			}
			this.aiPCs[i].GetComponent<AutoPC>().setAuto(false);
			PCAI ai = this.aiPCs[i].GetComponent<PCAI>();
			if (ai.nav != null && ai.nav.isActiveAndEnabled)
			{
				ai.nav.Stop();
			}
		}
	}
}
