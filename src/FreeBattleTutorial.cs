/*
 * Runs the free-battle tutorial, but only when the game is in that sub mode. Start builds the
 * battle HUD, registers the local player in slot 7 and collects the item spawn points. It then
 * starts a repeating item-drop coroutine and the tutorial. MakeResult later stops play and builds
 * eight result rows from the HUD's kill and death counts. It orders the rows by kills and passes
 * them to the network client.
 */
using UnityEngine;
using ArruiN.Global;
using System.Collections;
using System.Collections.Generic;

public class FreeBattleTutorial : MonoBehaviour
{
	public stCharacterInfo[] characterInfo;

	public GameObject[] wayPoint;

	List<SpawnPoint> itemPoints;

	public enum AIType
	{
		PLAYER_FIRST = 0,
		RESELECT_PLAYER = 1,
		CENTER_FIRST = 2,
		CENTER_STEP = 3,
	};

	void Start()
	{
		// In any other sub mode the object switches itself off, so none of the setup below runs.
		if (GAME.GetInstance().playSubMode != CALRERO.PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL)
		{
			gameObject.SetActive(false);
			return;
		}

		ObjectPoolMgr.GetInstance();
		itemPoints = new List<SpawnPoint>();

		NetClient.GetInstance().makeBattleHUD();
		NetClient.GetInstance().battleFreeHUD.setTimeData(5, 60);
		// Slot 7 is the local player; slots 0 to 6 are read back from characterInfo and the HUD in
		// MakeResult.
		NetClient.GetInstance().battleFreeHUD.battleUserInfoManager.addUserAndArrange(7, GAME.GetInstance().getSelectedCharacterInfo().nLevel, 0, 8, GAME.GetInstance().accountInfo.strAccountName, 0, 0, true);
		
		SpawnPoint[] sPoints = FindObjectsOfType<SpawnPoint>();
		foreach (SpawnPoint temp in sPoints)
		{
			if (temp.spawnPointType == SPAWN_POINT_TYPE.ITEM)
			{
				itemPoints.Add(temp);
			}
		}

		// Started by name with a float argument so the coroutine can restart itself: the first
		// drop comes after 35 seconds, then one every 30.
		StartCoroutine("SpawnUseItem", 35f);
		TutorialManager.GetInstance().InitTutorial(GAME.GetInstance().m_iTutorialStep, CALRERO.UI_ID.NONE);
	}

	IEnumerator SpawnUseItem(float time)
	{
		yield return new WaitForSeconds(time);

		MakeUseIetm();

		StartCoroutine("SpawnUseItem", 30f);
	}

	void MakeUseIetm()
	{
		// The integer Random.Range excludes its upper bound, so only item points 0 and 1 are used
		// (at least two are needed) and item IDs run from 1002 to 1006.
		int rand = Random.Range(0, 2);
		int rand2 = Random.Range(0, 5);
		DropItem.Spawn((1002 + rand2), itemPoints[rand].transform.position, 1, false, 0);
	}

	public void MakeResult()
	{
		// The player is revived or moved back to the origin before play stops.
		if (GAME.GetInstance().Player.curState == CALRERO.CHAR_STATE.DIE)
			GAME.GetInstance().Player.directResurrection(Vector3.zero);
        else
			GAME.GetInstance().Player.gameObject.transform.localPosition = Vector3.zero;

		GAME.GetInstance().Player.stopPlay();

		scMatchResult matchResult = new scMatchResult();
		matchResult.Results = new stMatchResult[8];

		stMatchResult[] results = new stMatchResult[8];
		int bestKillCount = 0;
		// Rows 0 to 6 need seven characterInfo entries; these rows store nClassType + 1 as their
		// class code.
		for (int i = 0; i < 7; i++)
		{
			results[i].ClassCode = characterInfo[i].nClassType + 1;
			results[i].DeathCount = (uint)NetClient.GetInstance().battleFreeHUD.battleUserInfoManager.GetUserDeathCount(i);
			results[i].Entity = (uint)(i + 1);
			results[i].KillCount = (uint)NetClient.GetInstance().battleFreeHUD.battleUserInfoManager.GetUserKillCount(i);
			results[i].UserName = characterInfo[i].strName;
			if (results[i].KillCount > bestKillCount)
				bestKillCount = (int)results[i].KillCount;
		}
		results[7].ClassCode = GAME.GetInstance().getSelectedCharacterInfo().nClassType;
		results[7].DeathCount = (uint)NetClient.GetInstance().battleFreeHUD.battleUserInfoManager.GetUserDeathCount(7);
		results[7].Entity = NetClient.GetInstance().myEntity;
		results[7].KillCount = (uint)NetClient.GetInstance().battleFreeHUD.battleUserInfoManager.GetUserKillCount(7);
		results[7].UserName = GAME.GetInstance().accountInfo.strAccountName;
		if (results[7].KillCount > bestKillCount)
			bestKillCount = (int)results[7].KillCount;

		int idx = 0;
		// Rows are ordered by kill count, high to low, by walking each count from bestKillCount
		// down to 0 and copying matching rows in slot order. Every count lies in that range, so
		// all eight rows get placed. Example: slot 0 has 2 kills, the player has 1 and the rest
		// have 0, giving the order 0, 7, 1..6.
		for (int i = bestKillCount; i >= 0; i--)
		{
			for (int j = 0; j < 8; j++)
			{
				if (results[j].KillCount == i)
				{
					matchResult.Results[idx] = results[j];
					idx++;
				}
			}
		}
		for (int i = 0; i < 8; i++)
		{
			// Integer division gives points by rank: 80/8=10, 80/9=8, 80/10=8, 80/11=7, 80/12=6,
			// 80/13=6, 80/14=5, 80/15=5.
			matchResult.Results[i].GamePoint = (uint)(80 / (i + 8));
		}

		NetClient.GetInstance().MakeFreebattleResult(matchResult);
	}
}
