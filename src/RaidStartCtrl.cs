using System.Collections;
using UnityEngine;

/// <summary>
/// The raid boss's appearance after a stage: its name shows for a moment, then the result screen it
/// covered comes back and its buttons lead on as usual.
/// </summary>
public class RaidStartCtrl : MonoBehaviour
{
	public UILabel BossName;
	public float duration = 3f;

	public void InitRaidStartEffect(int dungeonID, GameObject resultScreen)
	{
		if (Data.GetInstance().BOSS_RAID_Dic.ContainsKey(dungeonID))
		{
			string npcID = Data.GetInstance().BOSS_RAID_Dic[dungeonID][1];
			this.BossName.text = Data.GetString_NAMING(Data.GetInstance().NPC_Dic[int.Parse(npcID)][0]);
		}
		base.StartCoroutine(this.EndEffect(resultScreen));
	}

	private IEnumerator EndEffect(GameObject resultScreen)
	{
		yield return new WaitForSeconds(this.duration);
		GAME.GetInstance().IsRaidStart = false;
		if (resultScreen != null)
		{
			resultScreen.SetActive(true);
		}
		Object.Destroy(base.gameObject);
	}
}
