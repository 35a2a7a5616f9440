/*
 * Runs a popup that grinds one sub soul. Init stores the soul as SoulMgr.BaseSoul and fills the
 * icon, buff name, grade, level and exp from the SOUL_PASSIVE table row. An equipped soul needs a
 * confirmation before grinding. Both paths record whether the soul is equipped in
 * SoulMgr.IsEquipSubSoul. If level-ups are stacked, only a level-up request goes out, tagged with
 * DelayType SUB_SOUL_GRIND. Otherwise a grind request is sent, with a flag set to true for an
 * equipped soul.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

#region SubSoul Grind Control

public class SubSoulGrindControl : MonoBehaviour {
	public UILabel Title;
	public UILabel SkillName;
	public UILabel GradeTitle;
	public UILabel Grade;
	public UILabel LevelTitle;
	public UILabel Level;
	public UILabel ExpTitle;
	public UILabel Exp;
	public UISprite SkillIcon;
	public UIButton GrindBtn;
	
	Soul m_soul;
	
	public void InitSubSoulGrind(Soul soul)
	{
		m_soul = soul;
		GAME.GetInstance().SoulMgr.BaseSoul = soul;
		InitString();
		
		// Row columns are read by index: 13 is the atlas, 14 the sprite, 6 the exp text. The
		// dictionary indexer throws if the soul ID has no row.
		List<string> row = Data.GetInstance().SOUL_PASSIVE_Dic[m_soul.nSoulID];
		SkillIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/"+row[13]);
		SkillIcon.spriteName = row[14];
		// The skill name is the naming key in column 0 of the BUFF_Dic row for the soul's
		// nSubBuffID.
		SkillName.text = Data.GetString_NAMING(Data.GetInstance().BUFF_Dic[m_soul.nSubBuffID][0]);
		
		// Grade is passed by ref so SoulMgr can fill the label for this soul ID.
		GAME.GetInstance().SoulMgr.GetGradeStrBySubSoulID(ref Grade, m_soul.nSoulID);
		Level.text = soul.nLevel.ToString();
		Exp.text = row[6];
	}
	
	public void OnClickGrind()
	{
		if(m_soul.nEquipSlot > 0)
		{
			PopupControl ConfirmPopup = PopupControl.TwoButton(gameObject.transform).SetMessage(Data.GetString_MSG("STRING_MSG_SOUL_051"));
			ConfirmPopup.SetConfirmBtn(new PopupControl.ButtonClicked(this.OnClickGrindConfirm), null);
			// The flag is set to true before the user answers, so cancelling the popup leaves it
			// true.
			GAME.GetInstance().SoulMgr.IsEquipSubSoul = true;
			return;
		}
		else
		{
			GAME.GetInstance().SoulMgr.IsEquipSubSoul = false;
			// Pending stacked level-ups are sent in place of the grind request. DelayType and
			// BaseSoul record the grind for whatever handles the response.
			if(GAME.GetInstance().SoulMgr.SubSoulLevelUpStack > 0)
			{
				GAME.GetInstance().SoulMgr.DelayType = CALRERO.SOUL_DELAY_TYPE.SUB_SOUL_GRIND;
				GAME.GetInstance().SoulMgr.BaseSoul = m_soul;
				UINetManager.GetInstance().RequestSubSoulLevelUp(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, m_soul.nSoulSeq, GAME.GetInstance().SoulMgr.SubSoulLevelUpStack, m_soul.nOriginSoulID);
				return;
			}
			// false tells the server the soul is not equipped.
			UINetManager.GetInstance().RequestSubSoulGrind(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, m_soul.nSoulSeq, false);
		}
	}
	
	public void OnClickClose()
	{
		DestroyImmediate(gameObject);
	}
	
	/// <summary>
	/// Confirmation path for an equipped soul. It works like the unequipped path but sends true.
	/// </summary>
	void OnClickGrindConfirm()
	{
		GAME.GetInstance().SoulMgr.IsEquipSubSoul = true;
		if(GAME.GetInstance().SoulMgr.SubSoulLevelUpStack > 0)
		{
			GAME.GetInstance().SoulMgr.DelayType = CALRERO.SOUL_DELAY_TYPE.SUB_SOUL_GRIND;
			GAME.GetInstance().SoulMgr.BaseSoul = m_soul;
			UINetManager.GetInstance().RequestSubSoulLevelUp(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, m_soul.nSoulSeq, GAME.GetInstance().SoulMgr.SubSoulLevelUpStack, m_soul.nOriginSoulID);
			return;
		}
		UINetManager.GetInstance().RequestSubSoulGrind(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, m_soul.nSoulSeq, true);
	}
	
	void InitString()
	{
		Title.text = Data.GetString_NAMING("STRING_NAMING_ACHIEVEMENTS_2025");
		GradeTitle.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_007");
		LevelTitle.text = Data.GetString_UI("STRING_UI_RANKING_CHARACTER_LEVEL");
		StringBuilder ExpString = new StringBuilder();
		ExpString.Append(Data.GetString_UI("STRING_UI_SOUL_LABEL_006")).Append(" ").Append(Data.GetString_UI("STRING_UI_HERO_ABILTIY_002"));
		ExpTitle.text = ExpString.ToString();
		GrindBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_002");
	}
}

#endregion
