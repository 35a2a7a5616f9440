/*
 * Death popup with two modes. Scenario mode (the default) offers a ruby-priced revival. Guild
 * tag-match mode shows a countdown and offers switching hero or observing. Buttons are wired with
 * SetFunction, and SetResurrectionBtn rewires the resurrection button to the paid revival.
 */
using UnityEngine;
using System.Collections;
using CALRERO;

public class DiePopupControl : MonoBehaviour
{
	public UILabel Content;
	public UILabel Alram;
	public UILabel TimeCount;
	public UILabel ResurrectionTitle;
	public UILabel ResurrectionPrice;
	public UILabel ReturnbuttonText;
	public GameObject ClassGrid;
	public UIButton ReturnBtn;
	public UIButton ResurrectionBtn;
	
	[HideInInspector]
	public bool IsBuy = false;

	/// <summary>
	/// Seconds left in the countdown; OnClickTag resets it to 5.
	/// </summary>
	private int m_nTimeCnt = 5;

	public void InitDiePopup(bool bScenario = true)
	{
		if(!bScenario)
		{
			// Only tag-match mode moves the class grid, shows the countdown and wires the tag and
			// observe handlers.
			ClassGrid.transform.localPosition = new Vector3(-59, 50);
			Alram.enabled = true;
			TimeCount.enabled = true;
			TimeCount.text = m_nTimeCnt.ToString();
			StartCoroutine( CountDown(1.0f) );
			
			ResurrectionBtn.SetFunction( OnClickTag );
			ReturnBtn.SetFunction( OnClickObserving );
			
			// Once any death is counted, switching hero is blocked.
			if( GAME.GetInstance().missionChecker.DieCount > 0 )
				ResurrectionBtn.isEnabled = false;
		}
		
		InitString(bScenario);
		ClassGrid.GetComponent<ClassGridControl>().InitClassGrid(CALRERO.CLASS_ICON_TYPE.INGAME);
		// With a single owned hero the resurrection button is disabled in both modes.
		if (GAME.GetInstance().accountInfo.stCharInfo.Count == 1) // 보유 영웅이 1명일 경우
			ResurrectionBtn.isEnabled = false;
	}
	
	public void SetResurrectionBtn()
	{
		ResurrectionBtn.SetFunction( OnClickResurrection );
	}
	
	public void OnClickResurrection()
	{
		IsBuy = true;
		
		if (GAME.GetInstance().accountInfo.stCharInfo.Count == 1)
		{
			PopupControl popControl = PopupControl.OneButton(this);
			popControl.Message = Data.GetString_MSG("STRING_MSG_MISSION_ERROR_TAG_HERO"); // 현재 출전 가능한 영웅이 없습니다.메세지: 영웅을 더보유해주세요.
			NGUITools.SetLayer(popControl.gameObject, 13);
			return;
		}

		// The same constant is shown as the price in InitString.
		if (GAME.GetInstance().accountInfo.nCash < Data.GetConstInt("DEF_PC_REVIVE_PRICE_RUBY"))
		{
			PopupControl popControl = PopupControl.OneButton(this);
			popControl.Message = Data.GetString_MSG("STRING_MSG_MISSION_ERROR_TAG_RUBY2"); // 루비가 없어 영웅을 부활시킬 수 없습니다.
			NGUITools.SetLayer(popControl.gameObject, 13);
			return;
		}
		
		GAME.GetInstance().missionChecker.IsResurrection = true;
		// SCENARIO sends 0, GUERILLA sends 1, and any other sub-mode also sends 0.
		int nAdventureMode = 0;
		if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.SCENARIO)
		{
			nAdventureMode = 0;
		}
		else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.GUERILLA)
		{
			nAdventureMode = 1;
		}
		
		UINetManager.GetInstance().RequestRevivalCharacter(GAME.GetInstance().accountInfo.accountID,
			GAME.GetInstance().missionChecker.RevivalCID, nAdventureMode);
	}
	
	public void OnClickTag()
	{
		int num = GAME.GetInstance().accountInfo.nSelectedCharIndex;
		NetClient.GetInstance().SendChangeCharacter(num);
		m_nTimeCnt = 5;
		gameObject.SetActive(false);
	}
	public void OnClickObserving()
	{
		if(Camera.main.GetComponentInChildren<GrayscaleEffect>()) 
			Camera.main.GetComponentInChildren<GrayscaleEffect>().enabled = false;
		
		NetClient.GetInstance().ChangeObservingMode();
		
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// From 5 the label shows 4, 3, 2, 1, 0 one second apart, and at -1 it switches to observing,
	/// so observing starts about six seconds after opening. Deactivating the popup stops this
	/// coroutine.
	/// </summary>
	IEnumerator CountDown(float fTime)
	{
		yield return new WaitForSeconds(fTime);

		--m_nTimeCnt;
		
		if(m_nTimeCnt == -1)
		{
			OnClickObserving();
		}
		else if(m_nTimeCnt > -1)
		{
			TimeCount.text = m_nTimeCnt.ToString();
			StartCoroutine(CountDown(1.0f));
		}
	}

	void InitString(bool bScenario)
	{
		if (bScenario)
		{
			Content.text = Data.GetString_MSG("STRING_MSG_ALERT_MISSION_REVIVAL_001");
			ReturnBtn.title.text = Data.GetString_UI("STRING_UI_BATTLE_CLEAR_001");
			ResurrectionBtn.title.text = Data.GetString_UI("STRING_UI_MISSION_OPTIONWINDOW_LABEL_008");
			ResurrectionPrice.text = Data.GetConstInt("DEF_PC_REVIVE_PRICE_RUBY").ToString();
		}
		else if(!bScenario)
		{
			Content.text = Data.GetString_UI("STRING_UI_GUILD_G3VS3_TAGMATCH");
			ReturnBtn.title.text = Data.GetString_UI("STRING_UI_GUILD_G3VS3_CHANGE_OBSERVER");
			ResurrectionBtn.title.text = Data.GetString_UI("STRING_UI_GUILD_G3VS3_CHANGE_DOIT");

			// Tag-match mode shows a fixed price text of "10".
			ResurrectionPrice.text = "10";

			Alram.text = Data.GetString_UI("STRING_UI_GUILD_G3VS3_OBSERVER");
		}
	}
}
