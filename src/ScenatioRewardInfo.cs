/*
 * Fills one reward card's widgets from a Reward and sends the card's click to the enclosing
 * ScenarioRewardControl. InitRewardInfo reads the item tables to choose icon atlas, sprite, grade
 * background, grade badge and caption, and stores the card index that the click later reports.
 */
using UnityEngine;
using System.Collections.Generic;
using CALRERO;
using System.Text;

public class ScenatioRewardInfo : MonoBehaviour {
	public UILabel	Name;
	public UISprite	GradeBG;
	public UISprite	ItemIcon;
	public UISprite	Grade;
	public UISprite	Background;
	public UISprite	SlotBG;
	public UISprite SoulEquipMark;
	public GameObject Info;
	public GameObject RewardStart;
	public GameObject DoSelect;
	public GameObject DoSelectBG;
	public GameObject After;
	public GameObject SelectEffect;
	public GameObject LightSet;

	/// <summary>
	/// Card index set by InitRewardInfo and sent back on click so ScenarioRewardControl knows which
	/// card was picked.
	/// </summary>
	[SerializeField]  int m_nIndex = 0;

	public void InitRewardInfo(int nIndex, Reward rewardData)
	{		
		Name.enabled = true;
		GradeBG.enabled = true;
		ItemIcon.enabled = true;
		Grade.enabled = true;

		this.m_nIndex = nIndex;
		SoulEquipMark.enabled = false;
		

		// Indexing throws when the item ID has no entry in ITEM_BASE_Dic.
		List<string> pkItemData = Data.GetInstance().ITEM_BASE_Dic[rewardData.nID];
		StringBuilder builder = new StringBuilder();
		// Writes back into the Reward: grade 0 becomes 1 and soul equipment takes its grade from
		// the soul table, so the caller's object keeps the adjusted grade. Grade 3 gives the
		// sprites itemslot02_03 and soulcard_rank_S03.
		if(rewardData.nGrade == 0) rewardData.nGrade = 1;

		if(pkItemData[2].Equals("Soul_Equip"))
		{
			rewardData.nGrade = int.Parse(Data.GetInstance().SOUL_EQUIP_Dic[rewardData.nID][1]);
		}

		builder.Append("Atlas/").Append(GAME.GetInstance().ItemMgr.GetItemIcon(rewardData.nID,0,rewardData.nGrade, false));
		ItemIcon.atlas = ResManager.Instance.LoadAtlas(builder.ToString());
		ItemIcon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(rewardData.nID, 0, rewardData.nGrade, true);
		ItemIcon.MakePixelPerfect();
		builder.Remove(0,builder.Length);
		
		
		builder.Append("itemslot02_0").Append(rewardData.nGrade);
		GradeBG.spriteName = builder.ToString();
		
		E_ITEM_EQUIP_TYPE type = GAME.GetInstance().ItemMgr.GetItemEquipType(rewardData.nID);
		// The grade badge shows only for items with an equip type whose class entry is
		// ItemClass_Equip; all other items hide it.
		if( type != E_ITEM_EQUIP_TYPE.NONE && pkItemData[2].Equals("ItemClass_Equip"))
		{
			builder.Remove(0,builder.Length);
			builder.Append("soulcard_rank_S0" ).Append(rewardData.nGrade);
			Grade.spriteName = builder.ToString();
			Grade.MakePixelPerfect();
		}else
			Grade.enabled = false;

		Name.text =   ItemSharedControl.MakeItemCaption(rewardData.nID, rewardData.nCnt);
		// Hidden again before SetSoulEquipMark receives it, so a mark from an earlier item on this
		// card does not carry over unless that call shows it.
		SoulEquipMark.enabled = false;

		GAME.GetInstance().SoulMgr.SetSoulEquipMark(rewardData.nID, ItemIcon, SoulEquipMark, false);
	}

	public void OnClickReward()
	{	
		Info.SetActive(true);
		DoSelect.GetComponent<TweenRotation>().PlayForward();
		Info.GetComponent<TweenRotation>().PlayReverse();

		// Passes the flip duration so SelecteReward waits for this card to turn before revealing
		// it.
		NGUITools.FindInParents<ScenarioRewardControl>(this.gameObject).SelecteReward(m_nIndex, DoSelect.GetComponent<TweenRotation>().duration);
	}

	public void OnFinishedRotate()
	{
		Info.SetActive(false);
		DoSelect.SetActive(true);
		DoSelect.GetComponent<TweenRotation>().PlayForward();
		RewardStart.SetActive(false);
	}

}
