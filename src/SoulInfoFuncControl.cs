using System.Collections.Generic;
using CALRERO;
using UnityEngine;

/// <summary>
/// The function buttons under a soul's information: level up, grade up (or the auto grade up) and
/// star up for a skill soul, grind for a sub soul, and close. A soul shown as a popup (another
/// player's) gets no functions. Level ups are stacked on the soul and the gold shown, and SoulInfoControl sends the stack when
/// the information closes (or before an action that needs the new level).
/// </summary>
public class SoulInfoFuncControl : MonoBehaviour
{
	public UIButton LevelUpBtn;
	public UILabel LevelUpGold;
	public UIButton GradeUpBtn;
	public UIButton StarUpBtn;
	public UIButton GrindBtn;
	public UIButton CloseBtn;

	private Soul m_soul;

	public void InitFunctionBtn(Soul soul, bool bPopup)
	{
		this.m_soul = soul;
		this.LevelUpBtn.gameObject.SetActive(!bPopup && soul.bActivate);
		this.GradeUpBtn.gameObject.SetActive(!bPopup);
		this.StarUpBtn.gameObject.SetActive(!bPopup);
		this.GrindBtn.gameObject.SetActive(false);

		int nGold = this.LevelUpGoldOf(soul);
		this.LevelUpGold.text = nGold < 0 ? string.Empty : nGold.ToString();
		this.LevelUpBtn.isEnabled = nGold >= 0 && nGold <= GAME.GetInstance().accountInfo.nGold - GAME.GetInstance().SoulMgr.SkillSoulLevelUpGoldStack;
	}

	public void InitSubFunctionBtn(Soul soul, bool bLevelUpRefresh)
	{
		this.m_soul = soul;
		this.LevelUpBtn.gameObject.SetActive(false);
		this.GradeUpBtn.gameObject.SetActive(false);
		this.StarUpBtn.gameObject.SetActive(false);
		this.GrindBtn.gameObject.SetActive(true);
	}

	public void SetButtonState(bool bEnable)
	{
		this.LevelUpBtn.isEnabled = bEnable;
		this.GradeUpBtn.isEnabled = bEnable;
		this.StarUpBtn.isEnabled = bEnable;
		this.GrindBtn.isEnabled = bEnable;
		this.CloseBtn.isEnabled = bEnable;
	}

	/// <summary>
	/// The gold of the soul's next level (the SKILL_LEVEL row of its level, in the skill level group
	/// of its star level), or -1 when there is no next level.
	/// </summary>
	private int LevelUpGoldOf(Soul soul)
	{
		if (!soul.bActivate)
			return -1;
		SoulManager soulMgr = GAME.GetInstance().SoulMgr;
		int nSkillLevelID = int.Parse(soulMgr.GetEvolutionDataWithSoulID(soul.nSoulID, soul.nStarLevel)[(int)SOUL_EVOLUTION.SKILL_LEVEL_GROUP]);
		List<string> level = soulMgr.GetSkillLevelData(nSkillLevelID, soul.nLevel);
		if (level == null || soulMgr.GetSkillLevelData(nSkillLevelID, soul.nLevel + 1) == null)
			return -1;
		return int.Parse(level[9]);
	}

	private long SelectedCID()
	{
		GAME.GetInstance().SoulMgr.BaseSoul = this.m_soul;
		return GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID;
	}

	/// <summary>
	/// One more level on the stack: the soul shows it and the gold it costs is set aside.
	/// </summary>
	public void OnClickLevelUp()
	{
		SoulManager soulMgr = GAME.GetInstance().SoulMgr;
		int nGold = this.LevelUpGoldOf(this.m_soul);
		if (nGold < 0 || nGold > GAME.GetInstance().accountInfo.nGold - soulMgr.SkillSoulLevelUpGoldStack)
			return;
		soulMgr.BaseSoul = this.m_soul;
		soulMgr.SkillSoulLevelUpStack++;
		soulMgr.SkillSoulLevelUpGoldStack += nGold;
		this.m_soul.nLevel++;
		AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Gold", GAME.GetInstance().accountInfo.nGold - soulMgr.SkillSoulLevelUpGoldStack);
		SoulInfoControl.GetInstance().InitSoulInfo(this.m_soul, false);
	}

	/// <summary>
	/// Sends the stacked level ups first, if any; their reply then sends the request of eDelay.
	/// </summary>
	private bool SendLevelUpStack(SOUL_DELAY_TYPE eDelay)
	{
		SoulManager soulMgr = GAME.GetInstance().SoulMgr;
		if (soulMgr.SkillSoulLevelUpStack == 0)
			return false;
		soulMgr.DelayType = eDelay;
		UINetManager.GetInstance().RequestSkillSoulLevelUp(GAME.CurrentAID, this.SelectedCID(), this.m_soul.nSoulSeq, soulMgr.SkillSoulLevelUpStack);
		return true;
	}

	/// <summary>
	/// A soul wearing the six pieces of its gear grades up at once. Otherwise the auto grade up is
	/// offered when the missing pieces can be taken or crafted from the pieces kept, none needs a
	/// level above the character's, and the gold covers the crafts, the soul's levels up to its
	/// gear's and the grade up (SoulManager's CheckGradeUp_* fill the pieces used and the price).
	/// </summary>
	public void OnClickGradeUp()
	{
		if (this.m_soul.nSoulEquipIDList.Count == 6)
		{
			if (!this.SendLevelUpStack(SOUL_DELAY_TYPE.SOUL_GRADEUP))
				UINetManager.GetInstance().RequestSkillSoulGradeUp(GAME.CurrentAID, this.SelectedCID(), this.m_soul.nSoulSeq);
			return;
		}
		SoulManager soulMgr = GAME.GetInstance().SoulMgr;
		soulMgr.UsedEquipItemList.Clear();
		soulMgr.ItemCntDic.Clear();
		soulMgr.GradeUpPrice = 0;
		if (!soulMgr.CheckGradeUp_Level(this.m_soul.nSoulID)
			|| !soulMgr.CheckGradeUp_Item(this.m_soul.nSoulID, this.m_soul.nLevel, this.m_soul.nSoulEquipIDList)
			|| !soulMgr.CheckGradeUp_Gold(this.m_soul.nSoulID, this.m_soul.nLevel, this.m_soul.nStarLevel))
		{
			PopupControl.SimplePopup(SoulInfoControl.GetInstance().transform, Vector3.zero, Data.GetString_MSG("STRING_MSG_SOUL_021"));
			return;
		}
		SoulAutoGradeUpControl popup = "UI/UI_SoulAutoGradeUp".CreatePrefab<SoulAutoGradeUpControl>(SoulInfoControl.GetInstance());
		popup.InitAutoGradeUp(this.m_soul);
		SoulInfoControl.GetInstance().GradeUpPopup = popup.gameObject;
	}

	public void OnClickStarUp()
	{
		if (!this.SendLevelUpStack(SOUL_DELAY_TYPE.SOUL_STAR_LEVELUP))
			UINetManager.GetInstance().RequestSkillSoulStarLevelUp(GAME.CurrentAID, this.SelectedCID(), this.m_soul.nSoulSeq);
	}

	public void OnClickGrind()
	{
		UINetManager.GetInstance().RequestSubSoulGrind(GAME.CurrentAID, this.SelectedCID(), this.m_soul.nSoulSeq, GAME.GetInstance().SoulMgr.IsEquipSubSoul);
	}
}
