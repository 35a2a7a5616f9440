using CALRERO;
using UnityEngine;

/// <summary>
/// The function buttons under a soul's information: grade up and star up for a skill soul, grind
/// for a sub soul, and close. A soul shown as a popup (another player's) gets no functions.
/// </summary>
public class SoulInfoFuncControl : MonoBehaviour
{
	public UIButton GradeUpBtn;
	public UIButton StarUpBtn;
	public UIButton GrindBtn;
	public UIButton CloseBtn;

	private Soul m_soul;

	public void InitFunctionBtn(Soul soul, bool bPopup)
	{
		this.m_soul = soul;
		this.GradeUpBtn.gameObject.SetActive(!bPopup);
		this.StarUpBtn.gameObject.SetActive(!bPopup);
		this.GrindBtn.gameObject.SetActive(false);
	}

	public void InitSubFunctionBtn(Soul soul, bool bLevelUpRefresh)
	{
		this.m_soul = soul;
		this.GradeUpBtn.gameObject.SetActive(false);
		this.StarUpBtn.gameObject.SetActive(false);
		this.GrindBtn.gameObject.SetActive(true);
	}

	public void SetButtonState(bool bEnable)
	{
		this.GradeUpBtn.isEnabled = bEnable;
		this.StarUpBtn.isEnabled = bEnable;
		this.GrindBtn.isEnabled = bEnable;
		this.CloseBtn.isEnabled = bEnable;
	}

	private long SelectedCID()
	{
		GAME.GetInstance().SoulMgr.BaseSoul = this.m_soul;
		return GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID;
	}

	public void OnClickGradeUp()
	{
		UINetManager.GetInstance().RequestSkillSoulGradeUp(GAME.CurrentAID, this.SelectedCID(), this.m_soul.nSoulSeq);
	}

	public void OnClickStarUp()
	{
		UINetManager.GetInstance().RequestSkillSoulStarLevelUp(GAME.CurrentAID, this.SelectedCID(), this.m_soul.nSoulSeq);
	}

	public void OnClickGrind()
	{
		UINetManager.GetInstance().RequestSubSoulGrind(GAME.CurrentAID, this.SelectedCID(), this.m_soul.nSoulSeq, GAME.GetInstance().SoulMgr.IsEquipSubSoul);
	}
}
