/*
 * Shows one reward result popup. SetAchievementData writes the achievement name and progress, or
 * the item-sale text when achieveid is -1. It shows the experience group only for a non-zero exp,
 * attaches a loaded effect at the popup origin, and passes the item to the reward cell. Clicks
 * destroy the popup, but only once the one-second delay started in Start has run out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementRewardControl : MonoBehaviour {

	public UILabel AchievementLabel;
	public UILabel ProgressLabel;

	public UILabel ExpLabel;
	public UILabel ItemSellLabel;

	public GameObject ExpGroup;

	public CommonResultItemCell RewardItem;
	
	/// <summary>
	/// Stays false for the first second, so clicks landing right after the popup appears are
	/// ignored.
	/// </summary>
	private bool bEnableOnClick = false;
	
	// Use this for initialization
	void Start () {
		StartCoroutine("DelayActClick");
	}

	IEnumerator DelayActClick()
	{
		yield return new WaitForSeconds(1f);

		bEnableOnClick = true;
	}

	public void OnClick()
	{
		if(bEnableOnClick)
		{
			DestroyImmediate(gameObject);
		}
	}
	
	public void SetAchievementData(Item itemdata, int maxvalue, int achieveid, int exp)
	{
		if(achieveid != -1)
		{
			List<string> aAchieveinfo = Data.GetInstance().ACHIVE_Dic[achieveid];
			// The max value fills the naming text, and the progress label shows it on both sides
			// as a finished count.
			AchievementLabel.text = Data.GetString_NAMING(aAchieveinfo[0], maxvalue);
			ProgressLabel.text = string.Format("({0:d}/{0:d})", maxvalue, maxvalue);
		}
		else
		{
			ItemSellLabel.text = Data.GetString_UI("STRING_UI_BAG_SELL_REWARD");
		}

		GameObject AchieveAni = (GameObject)ResManager.Instance.Load("Effect/EF_UI_ResultReward");
		
		if(exp != 0)
		{
			ExpGroup.SetActive(true);
			ExpLabel.text = exp.ToString();
		}
		
		// The effect is moved to layer 17 and the panel depth set to 10 before it is parented and
		// activated.
		NGUITools.SetLayer(AchieveAni, 17);
		
		GetComponent<UIPanel>().depth = 10;
		
		AchieveAni.transform.parent = gameObject.transform;
		AchieveAni.transform.localPosition = Vector3.zero;
		AchieveAni.transform.localScale = Vector3.one;
		AchieveAni.SetActive(true);


		RewardItem.InitItemInfoReward(itemdata, -1);
	}
}
