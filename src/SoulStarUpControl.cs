/*
 * Shows a star-up popup that compares a soul before and after the upgrade. The "after" soul is a
 * new Soul built from the original's ID, level and grade, with its star level raised by one. The
 * stat-change panel is filled from the original's ID, level and star level. Closing re-enables the
 * soul info buttons and recalculates the war point when the soul is equipped on the selected
 * character, then destroys the popup.
 */
using UnityEngine;

#region Soul StarUp Control

public class SoulStarUpControl : MonoBehaviour {
	public UILabel Title;
	public UIButton ConfirmBtn;
	
	public SoulInfo BeforeSoulInfo;
	public SoulInfo AfterSoulInfo;
	public SkillAbilityChangeInfo ChangeInfo;
	Soul m_originSoul = null;
	
	public void InitStarUpPopup(
		Soul originSoul
		)
	{
		InitString();
		m_originSoul = originSoul;
		
		// Only these four fields are copied. Any other field of the preview soul keeps its Soul
		// default.
		Soul afterSoul = new Soul();
		afterSoul.nSoulID = originSoul.nSoulID;
		afterSoul.nLevel = originSoul.nLevel;
		afterSoul.nGrade = originSoul.nGrade;
		afterSoul.nStarLevel = originSoul.nStarLevel + 1;
		
		BeforeSoulInfo.InitSimpleSoulInfo(m_originSoul);
		AfterSoulInfo.InitSimpleSoulInfo(afterSoul);
		
		ChangeInfo.InitChangeSoulStatInfo(originSoul.nSoulID, originSoul.nLevel, originSoul.nStarLevel);
	}
	
	public void OnClickClose()
	{
		SoulInfoControl.GetInstance().SetSoulInfoBtnState(true);
		// InitStarUpPopup must run first, because m_originSoul starts as null. The war point is
		// recalculated only for a soul in an equip slot whose character ID matches the selected
		// character.
		if(m_originSoul.nEquipSlot > 0 && GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID == m_originSoul.nCID)
		{
			GAME.GetInstance().SoulMgr.SetWarPoint(GAME.GetInstance().SoulMgr.SelectedClass);
		}
		DestroyImmediate(gameObject);
	}
	
	void InitString()
	{
		Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_059");
		ConfirmBtn.title.text = Data.GetString_UI("STRING_UI_BAG_MENU_005");
	}
}

#endregion
