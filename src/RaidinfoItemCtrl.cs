using CALRERO;
using UnityEngine;

/// <summary>
/// One raid boss in the raid lists: the boss, who found it, its HP and time left. Its button joins
/// the raid, or on the reward tab takes the reward.
/// </summary>
public class RaidinfoItemCtrl : MonoBehaviour
{
	public UISprite BossIcon;
	public UILabel FinderName;
	public UILabel RemainHP;
	public UILabel RemainTime;
	public UIButton JoinBtn;
	public UIButton RewardBtn;

	private int m_nRaidID;

	public void initButton(int tab)
	{
		this.JoinBtn.gameObject.SetActive(tab == 0);
		this.RewardBtn.gameObject.SetActive(tab != 0);
	}

	public void InitData(int dungeonID, int remainSec, int remainHP, string finderName, int raidID, string getReward, string doReward)
	{
		this.m_nRaidID = raidID;
		if (Data.GetInstance().BOSS_RAID_Dic.ContainsKey(dungeonID))
		{
			System.Collections.Generic.List<string> boss = Data.GetInstance().BOSS_RAID_Dic[dungeonID];
			this.BossIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + boss[26]);
			this.BossIcon.spriteName = boss[27];
		}
		this.FinderName.text = finderName;
		this.RemainHP.text = remainHP.ToString();
		this.RemainTime.text = GAME.GetInstance().MakeTimeString(remainSec);
		// The reward can be taken once: it is earned ("doreward") and not yet taken ("getreward").
		this.RewardBtn.isEnabled = doReward == "Y" && getReward != "Y";
	}

	public void OnClickJoin()
	{
		UINetManager.GetInstance().OnReqRaidJoin(GAME.CurrentAID, this.m_nRaidID);
	}

	public void OnClickHistory()
	{
		UINetManager.GetInstance().OnReqRaidHistor(GAME.CurrentAID, this.m_nRaidID);
	}

	public void OnClickReward()
	{
		UINetManager.GetInstance().OnReqRaidReward(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, this.m_nRaidID);
	}
}
