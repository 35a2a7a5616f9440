/*
 * Shows one enemy character's class icon, level, war point, HP and up to four equipped souls,
 * taking stats from ExpeditionMgr at the given index and current HP from the caller.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIExpeditionPCinfoCell : MonoBehaviour {

	public UISprite		PCicon;
	public UILabel		HPValue;
	public UILabel		Level;
	public UILabel		WarPointTitle;
	public UILabel		WarPointvalue;
	public UISlider		HPslider;
	public GameObject[] SoulSlot;

	int classtype;
	
	public void InitPCInfo(int index, JSONObject json, int curhp){
		WarPointTitle.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_BATTLE_POWER");

		int totalwarpoint = ExpeditionMgr.GetInstance().WarPoint[ExpeditionMgr.GetInstance().CharInfoList[index].nClassType - 1];
		// The stored war point is shown divided by ten with integer division, so 12345 shows as
		// 1234.
		WarPointvalue.text = (totalwarpoint/10).ToString();

		classtype = ExpeditionMgr.GetInstance().CharInfoList[index].nClassType;
		PCicon.spriteName = "expedition_class_pc0" + classtype.ToString();
		Level.text = ExpeditionMgr.GetInstance().CharInfoList[index].nLevel.ToString();

		CharacterData EnemyChardata = new CharacterData();
		stCharacterInfo EnemySelectedChar = ExpeditionMgr.GetInstance().CharInfoList[index];

		EnemyChardata.code = EnemySelectedChar.nClassType;
		EnemyChardata.Level = EnemySelectedChar.nLevel;

		int hp = 0;
		// A curhp of -1 means full health: the maximum is shown twice and the slider is full;
		// otherwise the slider is curhp over the stage maximum.
		if(curhp == -1){
			hp = ExpeditionMgr.GetInstance().StageEnemyMaxHP[index];
			HPValue.text = hp.ToString() + "/" + hp.ToString();
			HPslider.value = 1;
		}else{
			hp = curhp;
			HPValue.text = hp.ToString() + "/" +  ExpeditionMgr.GetInstance().StageEnemyMaxHP[index];
			HPslider.value = hp/(float)ExpeditionMgr.GetInstance().StageEnemyMaxHP[index];
		}

		System.Collections.Generic.List<Soul> PCSkillList = new System.Collections.Generic.List<Soul>();
		foreach(System.Collections.Generic.KeyValuePair<int, Soul> slots in EnemySelectedChar.EquipSkillSoulDic)
		{
			PCSkillList.Add(slots.Value);
		}

		// Four soul slots are filled in the dictionary's enumeration order; slots past the number
		// of equipped souls are hidden.
		for(int i=0;i<4;i++){
			if(i > PCSkillList.Count - 1){
				SoulSlot[i].SetActive(false);
			}else{
				SoulSlot[i].GetComponent<UIExpeditionSoulInfo>().InitSoulInfo(PCSkillList[i]);
			}
		}
	}
}
