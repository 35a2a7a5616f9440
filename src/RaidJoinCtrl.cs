using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Joining a boss raid: the boss and its HP left, and the button that enters the raid's level.
/// </summary>
public class RaidJoinCtrl : MonoBehaviour
{
	public UILabel BossName;
	public UILabel RemainHP;
	public GameObject JoinBtn;

	private int m_nRaidID;
	private List<string> m_boss;

	public void InitRaidJoinData(JSONObject json)
	{
		this.m_nRaidID = json.GetInt("bossraidid");
		int dungeonID = json.GetInt("dungeonid");
		if (Data.GetInstance().BOSS_RAID_Dic.ContainsKey(dungeonID))
		{
			this.m_boss = Data.GetInstance().BOSS_RAID_Dic[dungeonID];
			this.BossName.text = Data.GetString_NAMING(Data.GetInstance().NPC_Dic[int.Parse(this.m_boss[1])][0]);
		}
		this.RemainHP.text = json.GetInt("remainhp").ToString();
		this.JoinBtn.GetComponent<UIButton>().isEnabled = true;
	}

	public void OnClickJoin()
	{
		// The button stays off until the server answers; an error turns it back on.
		this.JoinBtn.GetComponent<UIButton>().isEnabled = false;
		// The raid's level (its scene and layout, BOSS_RAID columns 2 and 3) loads once the server
		// lets the player in.
		GAME.GetInstance().playMode = CALRERO.PLAY_MODE.RAID;
		GAME.GetInstance().LoadSceneName = this.m_boss[2];
		GAME.GetInstance().LevelDesignName = this.m_boss[3];
		UINetManager.GetInstance().OnReqRaidEnter(GAME.CurrentAID, this.m_nRaidID, 0, 0, 0, 0);
	}
}
