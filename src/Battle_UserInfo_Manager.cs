/*
 * Keeps the ranked list of free-for-all players on screen. Battle_UserInfo_Manager creates a
 * Battle_UserInfo row for each entity and wraps it in a BattleUser_Ranking, which reads kill and
 * death counts back from that row to compute a score. After an add or removal through the
 * ...AndArrange methods, or a kill or death change, calcRank sorts the list by score.
 * arrangeUserRank then moves each row to the height of its rank. addUser and removeUser alone
 * leave ranks and positions untouched.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Ranking entry for one player; initData leaves its kill and death fields unset, and the counts
/// used live in the row's Battle_UserInfo.
/// </summary>
public class BattleUser_Ranking {
	public int entity;
	public int level;
	public float startTime;
	public int kill;
	public int death;
	public GameObject GO;
	public int rank;
	/// <summary>
	/// Rank before the latest calcRank; -1 for a player added since then.
	/// </summary>
	public int prevRank;
	public int classType;
	public string userName;
	
	public void initData(int Entity, int Level, float StartTime, int Kill, int Death, GameObject UserInfoGO, int IconIndex, string UserName) {
		entity = Entity;
		level = Level;
		startTime = StartTime;
		
		GO = UserInfoGO;
		
		rank = -1;
		classType = IconIndex;
		userName = UserName;
	}
	
	public void addKillCount() {
		GO.GetComponentInChildren<Battle_UserInfo>().addKillCount();
	}
	public void addDeathCount() {
		GO.GetComponentInChildren<Battle_UserInfo>().addDeathCount();
	}
	
	/// <summary>
	/// With 2 kills, 1 death and level 10, the score is 10000 × 105 + 100 × 90 = 1,059,000. For
	/// levels 1 to 100 the level term stays below 10000, so it only orders players with equal
	/// kill/death points, lower level first.
	/// </summary>
	public int getPoint() {
		return (10000 * getKillDeathPoint()) + (100 * (100 - level));
	}
	
	/// <summary>
	/// Starts at 100, adds 3 per kill and subtracts 1 per death.
	/// </summary>
	public int getKillDeathPoint() {
		return 100 + (GO.GetComponentInChildren<Battle_UserInfo>().killCount * 3) - (GO.GetComponentInChildren<Battle_UserInfo>().deathCount);
	}
	
	public void removeGO() {
		// Destroys the row immediately so it is gone before the list is re-ranked and
		// repositioned.
		Object.DestroyImmediate(GO);
	}

	public int getKillCount() {
		return GO.GetComponentInChildren<Battle_UserInfo>().killCount;
	}

	public int getDeathCount() {
		return GO.GetComponentInChildren<Battle_UserInfo>().deathCount;
	}
}

public class Battle_UserInfo_Manager : MonoBehaviour {
	
	public List<BattleUser_Ranking> UserInfoList;
	
	public float heightGap = 36.0f;
	
	void Awake() {
		UserInfoList = new List<BattleUser_Ranking>();
	}

	/// <summary>
	/// Delayed helpers that apply a kill, death or removal after a wait.
	/// </summary>
	IEnumerator testAddKillCount(int entity, float delay) {
		yield return new WaitForSeconds(delay);
		
		addUserKillCount(entity);
	}

	IEnumerator testAddDeathCount(int entity, float delay) {
		yield return new WaitForSeconds(delay);
		
		addUserDeathCount(entity);
	}

	IEnumerator testRemoveUser(int entity, float delay) {
		yield return new WaitForSeconds(delay);
		
		removeUser(entity);
	}
	
	/// <summary>
	/// Parents the loaded row under this manager, fills it, and tints it when itsMe is set. The
	/// entry is not ranked or positioned until calcRank and arrangeUserRank run, as
	/// addUserAndArrange does.
	/// </summary>
	public void addUser(int entity, int level, float startTime, int IconIndex, string UserName, int kill, int death, bool itsMe = false) {
		
		GameObject userInfoGO = (GameObject)ResManager.Instance.Load("UI/UI_Battle_UserInfo");
		
		userInfoGO.transform.parent = this.gameObject.transform;

		userInfoGO.transform.localPosition = Vector3.zero;
		userInfoGO.transform.localScale = Vector3.one;

		userInfoGO.GetComponentInChildren<Battle_UserInfo>().setData(IconIndex, UserName, kill, death);
		
		if (itsMe) {
			userInfoGO.GetComponentInChildren<Battle_UserInfo>().setMine();
		}
				
		BattleUser_Ranking user = new BattleUser_Ranking();
		
		user.initData(entity, level, startTime, kill, death, userInfoGO, IconIndex, UserName);
		
		UserInfoList.Add(user);
	}
	public void addUserAndArrange(int entity, int level, float startTime, int iconIndex, string userName, int kill, int death, bool itsMe) {
		addUser(entity, level, startTime, iconIndex, userName, kill, death, itsMe);
		calcRank();
		arrangeUserRank();
	}
	
	public void removeUserAndArrange(int entity) {
		removeUser(entity);
		calcRank();
		arrangeUserRank();
	}
		
	public void removeUser(int entity) {
		// Breaks right after Remove so the foreach does not advance over the changed list; only
		// the first entry with this entity is removed.
		foreach (BattleUser_Ranking user in UserInfoList) {
			if (user.entity == entity) {
				user.removeGO();
				UserInfoList.Remove(user);
				break;
			}
		}
	}
	
	/// <summary>
	/// Unknown entities are ignored; a match re-ranks and repositions the whole list.
	/// </summary>
	public void addUserKillCount(int entity) {
		foreach (BattleUser_Ranking user in UserInfoList) {
			if (user.entity == entity) {
				user.addKillCount();
				calcRank();
				arrangeUserRank();
				break;
			}
		}
	}
	
	public void addUserDeathCount(int entity) {
		foreach (BattleUser_Ranking user in UserInfoList) {
			if (user.entity == entity) {
				user.addDeathCount();
				calcRank();
				arrangeUserRank();
				break;
			}
		}
	}

	public int	GetUserKillCount(int entity)
	{
		foreach (BattleUser_Ranking user in UserInfoList) 
		{
			if (user.entity == entity)
			{
				return user.getKillCount();
			}
		}
		
		// Returns 0 when no player has this entity.
		return 0;
	}

	public int	GetUserDeathCount(int entity)
	{
		foreach (BattleUser_Ranking user in UserInfoList) 
		{
			if (user.entity == entity)
			{
				return user.getDeathCount();
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Sorts highest score first, keeps each player's old rank in prevRank and stores the new index
	/// as rank. List.Sort is not stable, so players with equal scores may swap places between
	/// calls.
	/// </summary>
	void calcRank() {
		UserInfoList.Sort(SortByPoint);
		
		for (int i = 0; i < UserInfoList.Count; i++) {
			UserInfoList[i].prevRank = UserInfoList[i].rank;
			UserInfoList[i].rank = i;
		}
	}
	
	/// <summary>
	/// Gives descending order: a positive result puts b before a.
	/// </summary>
	public static int SortByPoint( BattleUser_Ranking a, BattleUser_Ranking b ) {
		
		return b.getPoint() - a.getPoint();
		
	}
	
	/// <summary>
	/// Places rows downward by rank: with heightGap 36, rank 2 sits at y = -72.
	/// </summary>
	void arrangeUserRank() {
		for (int i = 0; i < UserInfoList.Count; i++) {
			UserInfoList[i].GO.transform.localPosition = new Vector3(0, -UserInfoList[i].rank * heightGap, 0);
		}
	}
}
