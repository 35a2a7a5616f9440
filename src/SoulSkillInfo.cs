/*
 * Fills a soul's skill info panel in three ways. An active soul shows its class skill with mana
 * and cooldown; a sub soul shows its current and next-level effect; a sub soul being created shows
 * only its current effect. Each method reads the soul's table row, resolves the class, then sets
 * icon, name and labels. The first two call InitString first to set titles by card type.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SoulSkillInfo : MonoBehaviour
{
	public UISprite SkillIcon;
	public UILabel SkillName,
				SkillTypeTitle, SkillType,
				ManaRequireTitle, ManaRequire,
				CoolTimeTitle, CoolTime;
	public UILabel CurrentAbilityTitle, CurrentAbility, NextAbilityTitle, NextAbility;

	Soul m_soul = new Soul();
	
	public void InitSkillInfo(Soul soul)
	{
		m_soul = soul;
		InitString();

		int nVocation = 0;
		int nClassIndex = 0;

		// A friend's class is used while FriendInfoControl exists. Otherwise the selected
		// character's class is used, replaced by SoulMgr.SelectedClass while a SoulControl
		// instance exists.
		if(FriendInfoControl.GetInstance() != null) {
			nVocation = FriendInfoControl.GetInstance().FriendData.FriendInfo.nClassType;
		}
		else if(FriendInfoControl.GetInstance() == null) {
			nVocation = GAME.GetInstance().getSelectedCharacterInfo().nClassType;
			if(SoulControl.GetInstance() != null) {
				nVocation = GAME.GetInstance().SoulMgr.SelectedClass;
			}
		}
		
		nClassIndex = GAME.GetInstance().SoulMgr.GetPrimarySkillIndex(nVocation);

		List<string> infoSouldata = Data.GetInstance().SOUL_Dic[soul.nSoulID];
		// The SOUL_Dic column at the class's primary skill index holds the skill ID as text;
		// int.Parse throws if it is not a number.
		List<string> skilldata = Data.GetInstance().SKILL_Dic[System.Int32.Parse(infoSouldata[nClassIndex])];

		SkillIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + infoSouldata[30]);
		SkillIcon.spriteName = GAME.GetInstance().SoulMgr.GetSKillABtnByClass(m_soul.nSoulID, nVocation).ToUpper();

		// The skill type label uses SoulMgr.SelectedClass directly rather than nVocation.
		int iStrJobStartIdx = GAME.GetInstance().SoulMgr.GetSoulKindIndexByClass(GAME.GetInstance().SoulMgr.SelectedClass);
		SkillType.text = Data.GetString_UI(infoSouldata[iStrJobStartIdx]);
        
		SkillName.text = Data.GetString_NAMING(skilldata[1]);
		ManaRequire.text = skilldata[33];

		StringBuilder sb = new StringBuilder();
		sb.Append(skilldata[31]);

		// The reduction is appended only in HOME or GUERILLA mode and only when positive, wrapped
		// in a color tag: base "10" with a reduction of 2 reads "10 ([1eff00]-2[-])".
		if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.HOME || GAME.GetInstance().playMode == CALRERO.PLAY_MODE.GUERILLA) {
			if(GetDecreaseCoolTime() > 0.0f) {
				sb.Append(" ([1eff00]-").Append(GetDecreaseCoolTime()).Append("[-])");
			}
		}

		CoolTime.text = sb.ToString();

		// Column 32 chooses the mana title; values other than the two handled leave it unchanged.
		if(skilldata[32].Equals("MPConsume")) {
			ManaRequireTitle.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_006");
		}
		else if(skilldata[32].Equals("MPRecovery")) {
			ManaRequireTitle.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_024");
		}
	}
	
	public void InitSubSkillInfo(Soul soul)
	{
		m_soul = soul;
		InitString();

		int nVocation = GAME.GetInstance().getSelectedCharacterInfo().nClassType;
		if(SoulControl.GetInstance() != null) {
			nVocation = GAME.GetInstance().SoulMgr.SelectedClass;
		}

		List<string> infoSouldata = Data.GetInstance().SOUL_PASSIVE_Dic[soul.nSoulID];
		List<string> buffdata = GAME.GetInstance().SoulMgr.GetSubSoulBuffData(m_soul.nSoulID, nVocation);

		SkillIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + infoSouldata[13]);
		SkillIcon.spriteName = infoSouldata[14];
		SkillName.text = Data.GetString_NAMING(buffdata[0]);

		CurrentAbility.text = Data.GetString_TOOLTIP(buffdata[3]);
		// A "0" in column 5 hides the next-level lines; otherwise the next level's effect is read
		// from soul ID plus 1.
		if(infoSouldata[5].Equals("0")) {
			NextAbilityTitle.enabled = false;
			NextAbility.enabled = false;
		}
		else if(!infoSouldata[5].Equals("0")) {
			NextAbilityTitle.enabled = true;
			NextAbility.enabled = true;
			buffdata = GAME.GetInstance().SoulMgr.GetSubSoulBuffData(m_soul.nSoulID + 1, nVocation);
			NextAbility.text = Data.GetString_TOOLTIP(buffdata[3]);
		}
	}
	// 생성 중인 파편이 보조파편일 경우
	public void InitCreateSkillInfo(Soul soul)
	{
		m_soul = soul;

		int nVocation = GAME.GetInstance().getSelectedCharacterInfo().nClassType;
		if(SoulControl.GetInstance() != null) {
			nVocation = GAME.GetInstance().SoulMgr.SelectedClass;
		}

		// 보조파편 초기화
		List<string> infoSouldata = Data.GetInstance().SOUL_PASSIVE_Dic[soul.nSoulID];
		List<string> buffdata = GAME.GetInstance().SoulMgr.GetSubSoulBuffData(m_soul.nSoulID, nVocation);

		SkillIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + infoSouldata[13]);
		SkillIcon.spriteName = infoSouldata[14];
		SkillName.text = Data.GetString_NAMING(buffdata[0]);

		// 효과 초기화
		CurrentAbility.text = Data.GetString_TOOLTIP(buffdata[3]);
	}
	
	// 문자열 세팅
	private void InitString()
	{
		// Active cards get the skill-type and cooldown titles, and passive cards get the current
		// and next titles; other card types set none.
		if(m_soul.eCardType == CALRERO.SLOT_STATE.ACTIVE) {
			SkillTypeTitle.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_005");
			CoolTimeTitle.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_007");
		}
		else if(m_soul.eCardType == CALRERO.SLOT_STATE.PASSIVE) {
			CurrentAbilityTitle.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_020");
			NextAbilityTitle.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_021");
		}
	}

	// 보조파편 장착으로 감소한 쿨타임 계산
	private float GetDecreaseCoolTime()
	{
		// Adds column 8 of every equipped entry, treating a null list as empty, plus column 70 of
		// the class's primary skill: entries of 0.5 and 1 with a skill value of 0 give 1.5. The
		// class comes from the selected character or SoulMgr, not from friend info.
		List<int> NowSoulEquipIDList = m_soul.nSoulEquipIDList;
		double addCoolTime = 0;

		if(NowSoulEquipIDList == null) {
			NowSoulEquipIDList = new List<int>();
		}

		for(int i = 0; i < NowSoulEquipIDList.Count; ++i) {
			addCoolTime += CALRERO.SafeConvert.ToDouble(Data.GetInstance().SOUL_EQUIP_Dic[NowSoulEquipIDList[i]][8]);
		}

		int nVocation = GAME.GetInstance().getSelectedCharacterInfo().nClassType;
		if(SoulControl.GetInstance() != null) {
			nVocation = GAME.GetInstance().SoulMgr.SelectedClass;
		}
		int nClassIndex = GAME.GetInstance().SoulMgr.GetPrimarySkillIndex(nVocation);
		int nSkillID = System.Int32.Parse(Data.GetInstance().SOUL_Dic[m_soul.nSoulID][nClassIndex]);
		
		addCoolTime += CALRERO.SafeConvert.ToDouble(Data.GetInstance().SKILL_Dic[nSkillID][70]);

		return (float)addCoolTime;
	}

}
