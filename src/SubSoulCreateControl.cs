/*
 * Builds a popup that creates sub souls from summon stones and rubies. InitSoulCreate shows the
 * stone balance and the ruby balance with the remaining number of ruby-paid creations.
 * SetCreateCnt then works out how many souls one batch creates and what it costs in stones and
 * rubies. The single and multi buttons each confirm through a two-button popup and then request 1
 * or the computed count. StartEffect stores the created soul, plays an effect and a sound,
 * refreshes the figures, and closes after two seconds, at which point the created soul's info
 * opens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

#region Sub Soul Create Control

public class SubSoulCreateControl : MonoBehaviour {
	public UILabel Title;
	public UILabel SummonStone;
	public UILabel Ruby;
	public UILabel Description;
	public UIButton CreateBtn;
	public UIButton MultiCreateBtn;
	
	/// <summary>
	/// Remaining ruby-paid creations: the limit constant minus SoulMgr.CreateCount.
	/// </summary>
	int m_nRemainCnt = 0;
	/// <summary>
	/// The three cost fields are always set together by SetCreateCnt. The click handlers and the
	/// confirm message read them.
	/// </summary>
	int m_nNeedRuby = 0;
	int m_nNeedStone = 0;
	int m_nCreateCnt = 0;
	public int CreateCount
	{
		get { return this.m_nCreateCnt; }
		set { this.m_nCreateCnt = value; }
	}
	
	/// <summary>
	/// StartEffect replaces this soul. OnClickClose opens the info popup only when its nSoulSeq is
	/// above zero.
	/// </summary>
	Soul m_soul = new Soul();
	public Soul SOUL
	{
		get { return this.m_soul; }
	}
	
	public void InitSoulCreate()
	{
		InitString();
		
		SummonStone.text = GAME.GetInstance().accountInfo.nStone.ToString();
		StringBuilder text = new StringBuilder(string.Empty);
		
		int nCost = Data.GetConstInt("DEF_LIMIT_PASSIVE_SOUL_COST_RUBY");
		// For example, a limit of 10 with 3 already created leaves 7.
		m_nRemainCnt = nCost - GAME.GetInstance().SoulMgr.CreateCount;
		text.Append(GAME.GetInstance().accountInfo.nCash);
		text.AppendFormat(Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_014"), m_nRemainCnt);
		Ruby.text = text.ToString();
		
		SetCreateCnt();
	}
	
	/// <summary>
	/// Chooses one of five cases from the stone balance and the remaining ruby quota, tested in
	/// order so the first match wins. Each case sets the count, the stones needed and the rubies
	/// needed, and formats STRING_MSG_SOUL_054 with (count, stones, rubies).
	/// </summary>
	void SetCreateCnt()
	{
		int nGachaCnt = Data.GetConstInt("DEF_PASSIVE_SOUL_GACHA_MAX");
		StringBuilder text = new StringBuilder();
		// With no stones and no ruby quota left, nothing can be created and every figure is zero.
		if(GAME.GetInstance().accountInfo.nStone == 0 && m_nRemainCnt == 0)
		{
			m_nCreateCnt = 0;
			m_nNeedRuby = 0;
			m_nNeedStone = 0;
			text.AppendFormat(Data.GetString_MSG("STRING_MSG_SOUL_054"), 0, 0, 0);
		}
		else if(GAME.GetInstance().accountInfo.nStone == 0 && m_nRemainCnt > 0)
		{
			// With no stones, the count is the smallest of the quota, the number of creations the
			// rubies can pay for, and the batch maximum. For example, quota 7, cash 500, cost 100
			// and max 10 give a count of 5 and 500 rubies.
			int nRetCnt = 0;
			int nMyCnt = GAME.GetInstance().accountInfo.nCash / Data.GetConstInt("DEF_PASSIVE_SOUL_COST_RUBY");
			if(m_nRemainCnt <= nMyCnt)
			{
				nRetCnt = m_nRemainCnt;
				if(nRetCnt > nGachaCnt)
				{
					nRetCnt = nGachaCnt;
				}
			}
			else if(m_nRemainCnt > nMyCnt)
			{
				nRetCnt = nMyCnt;
				if(nRetCnt > nGachaCnt)
				{
					nRetCnt = nGachaCnt;
				}
			}
			m_nNeedRuby = Data.GetConstInt("DEF_PASSIVE_SOUL_COST_RUBY") * nRetCnt;
			m_nCreateCnt = nRetCnt;
			m_nNeedStone = 0;
			text.AppendFormat(Data.GetString_MSG("STRING_MSG_SOUL_054"), m_nCreateCnt, 0, m_nNeedRuby);
		}
		else if(GAME.GetInstance().accountInfo.nStone >= nGachaCnt)
		{
			// If there are enough stones for a full batch, only stones are used, even when ruby
			// quota remains.
			m_nCreateCnt = nGachaCnt;
			m_nNeedStone = nGachaCnt;
			m_nNeedRuby = 0;
			text.AppendFormat(Data.GetString_MSG("STRING_MSG_SOUL_054"), nGachaCnt, nGachaCnt, 0);
		}
		else if(GAME.GetInstance().accountInfo.nStone < nGachaCnt && m_nRemainCnt == 0)
		{
			// If stones fall short of a full batch and no quota remains, all stones are used and
			// no rubies.
			m_nCreateCnt = GAME.GetInstance().accountInfo.nStone;
			m_nNeedStone = GAME.GetInstance().accountInfo.nStone;
			m_nNeedRuby = 0;
			text.AppendFormat(Data.GetString_MSG("STRING_MSG_SOUL_054"), m_nCreateCnt, m_nCreateCnt, 0);
		}
		else if(GAME.GetInstance().accountInfo.nStone < nGachaCnt && m_nRemainCnt > 0)
		{
			// Stones fall short but quota remains, so the batch is topped up with rubies. nRetCnt
			// starts as the shortfall. With max 10, stones 4, cash 1000, cost 100 and quota 3: the
			// shortfall is 6, which is less than the 10 affordable, so rubies are capped at the
			// quota of 3, for a count of 7 and 300 rubies. With cash 300 the affordable count is
			// 3, which is not above 6, so the ruby count stays at 3.
			int nRetCnt = nGachaCnt - GAME.GetInstance().accountInfo.nStone;
			int nMyCnt = GAME.GetInstance().accountInfo.nCash / Data.GetConstInt("DEF_PASSIVE_SOUL_COST_RUBY");
			if(nRetCnt < nMyCnt)
			{
				nMyCnt = nRetCnt;
				if(m_nRemainCnt < nMyCnt)
				{
					nMyCnt = m_nRemainCnt;
				}
			}
			else
			{
				nRetCnt = GAME.GetInstance().accountInfo.nStone;
			}
			m_nNeedRuby = Data.GetConstInt("DEF_PASSIVE_SOUL_COST_RUBY") * nMyCnt;
			m_nCreateCnt = GAME.GetInstance().accountInfo.nStone + nMyCnt;
			m_nNeedStone = GAME.GetInstance().accountInfo.nStone;
			text.AppendFormat(Data.GetString_MSG("STRING_MSG_SOUL_054"), m_nCreateCnt, GAME.GetInstance().accountInfo.nStone, m_nNeedRuby);
		}
		
		Description.text = text.ToString();
		
		// The single button always shows 1. The multi button shows the computed batch count.
		CreateBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_027", 1);
		MultiCreateBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_027", m_nCreateCnt);
	}
	
	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickMultiCreate()
	{
		// When nothing can be created, a one-button message with the per-creation ruby cost is
		// shown instead of a confirmation.
		if(m_nCreateCnt == 0 && m_nNeedRuby == 0)
		{
			PopupControl simplePopup = PopupControl.OneButton(gameObject.transform);
			simplePopup.Message = Data.GetString_MSG("STRING_MSG_SOUL_055", Data.GetConstInt("DEF_PASSIVE_SOUL_COST_RUBY"));
			return;
		}
		PopupControl ConfirmPopup = PopupControl.TwoButton(gameObject.transform);
		ConfirmPopup.Message = Data.GetString_MSG("STRING_MSG_SOUL_056", m_nCreateCnt, m_nNeedStone, m_nNeedRuby);
		// The confirm callback sends the batch count as it was computed when the popup was last
		// refreshed.
		ConfirmPopup.SetConfirmBtn(new PopupControl.ButtonClicked(this.OnClickMultiCreateConfirm), null);
	}
	
	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickCreate()
	{
		// The single button is blocked by the same zero-batch test as the multi button.
		if(m_nCreateCnt == 0 && m_nNeedRuby == 0)
		{
			PopupControl simplePopup = PopupControl.OneButton(gameObject.transform);
			simplePopup.Message = Data.GetString_MSG("STRING_MSG_SOUL_055", Data.GetConstInt("DEF_PASSIVE_SOUL_COST_RUBY"));
			return;
		}
		
		PopupControl ConfirmPopup = PopupControl.TwoButton(gameObject.transform);
		ConfirmPopup.Message = Data.GetString_MSG("STRING_MSG_SOUL_024", Data.GetConstInt("DEF_PASSIVE_SOUL_COST_RUBY"));
		ConfirmPopup.SetConfirmBtn(new PopupControl.ButtonClicked(this.OnClickCreateConfirm), null);
	}
	
	public void OnClickCreateConfirm()
	{
		// The request is sent for the character at SoulMgr.SelectedCharIndex, with a count of 1.
		UINetManager.GetInstance().RequestSubSoulCreate(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, 1);
	}
	
	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickMultiCreateConfirm()
	{
		UINetManager.GetInstance().RequestSubSoulCreate(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, m_nCreateCnt);
	}
	
	public void OnClickClose()
	{
		if(m_soul.nSoulSeq > 0)
		{
			// The info popup is parented to SoulControl, so it outlives this popup, which is
			// destroyed on the next line.
			SubSoulInfoControl subSoulInfoControl = CALRERO.CALRERO_Util.CreatePrefab<SubSoulInfoControl>("UI/UI_StashSoulInfo", SoulControl.GetInstance().transform);
			subSoulInfoControl.InitCreateSoulInfo(m_soul);
		}
		DestroyImmediate(gameObject);
	}
	
	public void StartEffect(Soul soul)
	{
		m_soul = soul;
		GameObject Eff = (GameObject)ResManager.Instance.Load("Effect/EF_UI_Create_PScard");
		Eff.transform.parent = gameObject.transform;
		Eff.transform.localScale = Vector3.one;
		Eff.transform.localPosition = new Vector3(0f, 77f, 0f);
		
		SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", gameObject.transform);
		
		// Recomputes every label and cost from the current account values.
		InitSoulCreate();
		// Disabling the single button keeps another creation from being started during the
		// two-second wait before closing.
		CreateBtn.isEnabled = false;
		StartCoroutine(DelayEffect(0.3f));
		// After two seconds DelayClose calls OnClickClose, which opens the created soul's info and
		// destroys this popup.
		StartCoroutine(DelayClose(2f));
	}
	
	IEnumerator DelayEffect(float fTime)
	{
		yield return new WaitForSeconds(fTime);
	}
	
	IEnumerator DelayClose(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		
		OnClickClose();
	}
	
	void InitString()
	{
	}
}

#endregion
