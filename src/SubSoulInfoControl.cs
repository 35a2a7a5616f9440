/*
 * Shows the info popup for one sub soul and tracks the enabled instance through a static field.
 * InitSubSoulInfo, for an owned soul, fills the function buttons, the soul info and the skill
 * info. InitCreateSoulInfo, for a newly created soul, skips the function buttons. Closing sends
 * any stacked level-ups as a SUB_SOUL_REINFORCE request, clears SoulControl's SoulInfoPopup and
 * destroys the popup.
 */
using UnityEngine;

#region Sub Soul Info Control

public class SubSoulInfoControl : MonoBehaviour {
	public UILabel Title;
	public SoulInfo SoulInfo;
	public SoulSkillInfo SkillInfo;
	public SoulInfoFuncControl InfoFunc;
	
	Soul m_soul = new Soul();
	public Soul SOUL
	{
		get { return this.m_soul; }
	}
	
	static SubSoulInfoControl _instance = null;
    public static SubSoulInfoControl GetInstance() { return _instance; }
    void OnEnable() { _instance = this; }
    /// <summary>
    /// The field is cleared only if it still points here, so disabling an older popup cannot
    /// unregister a newer one.
    /// </summary>
    void OnDisable() { if (_instance == this) { _instance = null; } }
    
	public void InitSubSoulInfo(Soul soul, bool bLevelUpRefresh = false)
	{
		m_soul = soul;
		InitString();
		InfoFunc.InitSubFunctionBtn(soul, bLevelUpRefresh);
		SoulInfo.InitSubSoulInfo(soul, bLevelUpRefresh);
		SkillInfo.InitSubSkillInfo(soul);
	}
	
	public void InitCreateSoulInfo(Soul soul)
	{
		m_soul = soul;
		InitString();
		SoulInfo.InitCreateSoulInfo(soul);
		SkillInfo.InitCreateSkillInfo(soul);
	}
	
	public void OnClickClose()
	{
		// Stacked level-ups for this soul are sent when the popup closes, with BaseSoul and
		// DelayType set first.
		if(GAME.GetInstance().SoulMgr.SubSoulLevelUpStack > 0)
		{
			GAME.GetInstance().SoulMgr.BaseSoul = m_soul;
			GAME.GetInstance().SoulMgr.DelayType = CALRERO.SOUL_DELAY_TYPE.SUB_SOUL_REINFORCE;
			UINetManager.GetInstance().RequestSubSoulLevelUp(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, m_soul.nSoulSeq, GAME.GetInstance().SoulMgr.SubSoulLevelUpStack, m_soul.nOriginSoulID);
		}
		
		SoulControl.GetInstance().SoulInfoPopup = null;
		DestroyImmediate(gameObject);
	}
	
	void InitString()
	{
		Title.text = Data.GetString_UI("STRING_UI_SOUL_LABEL_006");
	}
}

#endregion
