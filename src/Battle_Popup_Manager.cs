/*
 * Runs the matchmaking wait popup: it sets localized texts for the current play sub-mode and
 * counts WaitTime down once per second in labelTime. When the count runs out, it cancels the match
 * itself. Cancelling re-enables the buttons on a battle result screen, then either sends a cancel
 * request with the sub-mode saved at InitBattlePopup or, without a connection, queues a local
 * SC_MATCH_CANCEL packet.
 */
using UnityEngine;
using System.Collections;

public class Battle_Popup_Manager : MonoBehaviour {

	public UILabel labelNetMsg;
	public UILabel labelMatching;
	public UIButton CancelBtn;
	public UILabel labelTime;

	public float DelayTime = 0.5f;
	public int WaitTime = 10;
	/// <summary>
	/// Dots appended by DelaySetText since the last reset; wraps after four.
	/// </summary>
	private int m_nCnt = 0;
	private int	curPlaymodeBackup;


	public void	InitBattlePopup()
	{
		InitString();

		// Saves the sub-mode now, so the cancel request names the mode the search started in even
		// if playSubMode changes later.
		curPlaymodeBackup = (int)GAME.GetInstance().playSubMode;

		// Expedition matching waits 60 seconds and has no cancel button, so only the timeout ends
		// it.
		if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.EXPEDITION_DUNGEON)
		{
			WaitTime = 60;
			CancelBtn.gameObject.SetActive(false);
		}

		StartCoroutine("DelayTimeText", 1);
	}

	public void	InitString()
	{
		CancelBtn.title.text = Data.GetString_UI("STRING_UI_MISSION_INFOWINDOW_LABEL_005");
		labelMatching.text = Data.GetString_UI("STRING_UI_BATTLE_LABEL_019") + " ";

		if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FRIEND)
		{
			labelNetMsg.text = Data.GetString_MSG("STRING_MSG_FRIEND_BATTLE_CHALLENGE_SEND_ING");
		}
		else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_RUBY)
		{
			labelNetMsg.text = Data.GetString_UI("STRING_UI_PVP_GLADIATOR_MATCHINGMSG");
		}
		else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.EXPEDITION_DUNGEON)
		{
			labelNetMsg.text = Data.GetString_UI("STRING_UI_EXPEDITION_MATCHING_WAIT");
		}
		else
		{
			labelNetMsg.text = Data.GetString_MSG("STRING_MSG_PVP_MATCHING_WAITING");
		}
	}



	public void OnClickCancel () {
		// Only one result control is updated: the 1vs1 one if present, otherwise the free-for-all
		// one.
		if(FindObjectOfType ( typeof(BattleResult1vs1Control) ) != null)
			((BattleResult1vs1Control)FindObjectOfType ( typeof(BattleResult1vs1Control) )).SetBtnState(true);
		else if(FindObjectOfType ( typeof(BattleResultFreeControl) ) != null)
			((BattleResultFreeControl)FindObjectOfType ( typeof(BattleResultFreeControl) )).SetBtnState(true);

		if(NetClient.GetInstance().IsConnected)
		{
			// Hides the cancel button so the request is sent once while the server answers.
			SetCancelBtnState(false);
			NetClient.GetInstance().SendMatchCancel(curPlaymodeBackup);
		}
		else
		{
			// Without a connection, a locally tagged cancel result is queued on the client instead
			// of contacting the server.
			Packet evt = Packet.FromProtocol(Protocol.ID.SC_MATCH_CANCEL, new scMatchCancel { Result = 21 }, Packet.Tag.GeneratedLocal);
			NetClient.GetInstance().QueuePacket(evt);
		}
		
	}
	
	public void	SetCancelBtnState(bool bState)
	{
		CancelBtn.gameObject.SetActive(bState);
	}

	public void setMsg(string msg) 
	{
		labelMatching.text = msg;
	}

	/// <summary>
	/// Adds a dot every DelayTime seconds, resets to the base text after the fourth dot, and
	/// restarts itself until stopped.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	IEnumerator DelaySetText(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		
		labelMatching.text += ".";
		
		m_nCnt++;
		
		if(m_nCnt == 4)
		{
			m_nCnt = 0;
			labelMatching.text = Data.GetString_UI("STRING_UI_BATTLE_LABEL_019") + " ";
		}
		
		StartCoroutine("DelaySetText", DelayTime);
		
	}

	/// <summary>
	/// With WaitTime 10 and fTime 1, the label reaches 0 after ten seconds. The next step, about
	/// eleven seconds in, calls OnClickCancel and ends the loop.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	IEnumerator		DelayTimeText(float fTime)
	{
		labelTime.text = "(" + WaitTime + Data.GetString_UI("STRING_UI_CHALLENGE_CLEARWINDOW_LABEL_005") + ")";
		
		while(true)
		{
			yield return new WaitForSeconds(fTime);
			
			if (WaitTime == 0)
			{
				OnClickCancel();
				break;
			}

			WaitTime -= (int)fTime;
			labelTime.text = "(" + WaitTime + Data.GetString_UI("STRING_UI_CHALLENGE_CLEARWINDOW_LABEL_005") + ")";
		}
	}


}
