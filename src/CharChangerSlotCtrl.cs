/*
 * Runs one character-change slot in the battle HUD. Start finds the slot's character id and class,
 * either from the account's selected list or from the expedition manager. It hides the slot when
 * that entry is empty and otherwise sets the starting state: slot 0 in use, the others available.
 * A click is checked against the slot state, the guild-war timer, crowd control on the player and
 * skill use before a change is sent through the expedition manager or the network client.
 * StateChange sets the overlay sprites, and CHANGE_COUNT starts a cooldown that Update advances
 * every frame until the slot is ENABLE again.
 */
using UnityEngine;
using System.Collections;
using System.Text;


public class CharChangerSlotCtrl : MonoBehaviour
{

	public enum SLotState
	{
		USE = 0,
		ENABLE,
		CHANGE_COUNT,
		DIE,
		MAX,
	};

	public UISprite CharIcon;
	public UISprite UnUseSpr;
	public UILabel ExplainText;
	public UISlider HPSlider;
	public UISprite XMark;
	public UISprite BlackBG;
	public UILabel CountLabel;
    public GameObject TextGroup;
	private StringBuilder CTime = new StringBuilder(string.Empty);

	public int SlotIndex;
	bool bCountTime = false; 
	float pastTime = 0;
	float remainTime = 0;
	int LastTime = 0;
	public float UseCooltime = 10.0f;

	/// <summary>
	/// Holds a state set before Start ran; MAX means nothing is pending. Start replays it once and
	/// then resets it to MAX.
	/// </summary>
	SLotState ChangeState = SLotState.MAX;
	private long cid = 0;
	private int classType = 0;
	public SLotState state;

	void Start()
	{
		if (GAME.GetInstance().playMode != CALRERO.PLAY_MODE.EXPEDITION 
		    && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.LOAD_OF_MASTER
		    && GAME.GetInstance().playSubMode != CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT
		    )
		{
			if (GAME.GetInstance().accountInfo.SelectedCharList[SlotIndex] != 0)
			{
				// The loop does not break, so if a character id appears twice, the last match
				// wins. With no match, cid and classType stay 0.
				for (int i = 0; i < GAME.GetInstance().accountInfo.stCharInfo.Count; i++)
				{
					if (GAME.GetInstance().accountInfo.stCharInfo[i].nCID == GAME.GetInstance().accountInfo.SelectedCharList[SlotIndex])
					{
						cid = GAME.GetInstance().accountInfo.stCharInfo[i].nCID;
						classType = GAME.GetInstance().accountInfo.stCharInfo[i].nClassType;
					}
				}

				if (SlotIndex != 0) 
				{
					BlackBG.enabled = true;
					UnUseSpr.enabled = true;
					state = SLotState.ENABLE;
				}
				else 
				{
					BlackBG.enabled = false;
					UnUseSpr.enabled = false;
					state = SLotState.USE;
				}

				XMark.enabled = false;

				if (ChangeState != SLotState.MAX) {
                    StateChange(ChangeState);
                    // A slot told to go to CHANGE_COUNT before Start gets its countdown
                    // started here.
                    if (ChangeState == SLotState.CHANGE_COUNT) {
                        ChangeCountStart();
                    }
					
					ChangeState = SLotState.MAX;
				}
			}
			else
			{
				gameObject.SetActive(false);
                return;
			}
		}
		else
		{
			if (ExpeditionMgr.GetInstance().MycharList[SlotIndex].nCid == 0)
			{
				gameObject.SetActive(false);
                return;
			}
			cid = ExpeditionMgr.GetInstance().MycharList[SlotIndex].nCid;
			classType = ExpeditionMgr.GetInstance().MycharList[SlotIndex].nClassType;
		}
		// The class type is appended to the sprite name, so class 3 gives "cha_change_slot03_pc3".
		CharIcon.spriteName = "cha_change_slot03_pc"+classType;
	}

	public void OnClickChangeBtn()
	{
		// Clicks are dropped while a countdown runs, and on the slot that is already in use.
		if (bCountTime)
			return;
		if (state == SLotState.USE)
			return;

		if (state == SLotState.CHANGE_COUNT || state == SLotState.DIE)
		{
			ExplainText.text = Data.GetString_UI("STRING_UI_BATTLE_CHARACTER_CHANGE_NOTHING");
            StartCoroutine("ShowTextBox");
			return;
		}

		if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
		{
			if (!GuildWar_HUD.GetInstance().PlayTimeLabel.isActiveAndEnabled)
				return;
		}

		if (GAME.GetInstance().Player.curState == CALRERO.CHAR_STATE.ELECTRIC 
			    || GAME.GetInstance().Player.curState == CALRERO.CHAR_STATE.KNOCK_BACK
				|| GAME.GetInstance().Player.curState == CALRERO.CHAR_STATE.STUN
				|| GAME.GetInstance().Player.controller.AddRootDebuff)
		{
			ExplainText.text = Data.GetString_MSG("STRING_MSG_PVP_CC");
            StartCoroutine("ShowTextBox");
			return;
		}
		if (GAME.GetInstance().Player.GetComponent<PlayerController>().bDoingSkill)
		{
			ExplainText.text = Data.GetString_MSG("STRING_MSG_PVP_NOTCC_SKILLUSE");
            StartCoroutine("ShowTextBox");
			return;
		}

		if (state == SLotState.ENABLE)
		{
			// The collider is turned off so repeated clicks cannot send a second change request.
			// It is turned back on only when bChangeLock refuses the change.
			gameObject.GetComponent<BoxCollider>().enabled = false;
			if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.EXPEDITION_DUNGEON || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.LOAD_OF_MASTER 
			    || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
			{
				if (ExpeditionMgr.GetInstance().bChangeLock)
				{
					gameObject.GetComponent<BoxCollider>().enabled = true;
					return;
				}
				gameObject.GetComponent<BoxCollider>().enabled = false;


	            ExpeditionMgr.GetInstance().ChangeMyChar(SlotIndex,true);
			}
			else if (GAME.GetInstance().isMultiCharMode())
			{
				gameObject.GetComponent<BoxCollider>().enabled = false;
				NetClient.GetInstance().SendChangeCharacter(SlotIndex);
			}
		}
	}

    [System.Reflection.Obfuscation(Exclude = true)]
    IEnumerator ShowTextBox()
    {
        TextGroup.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        TextGroup.SetActive(false);
    }

	public void StateChange(SLotState nextstate)
	{
		ChangeState = nextstate;
		state = nextstate;
		if (nextstate == SLotState.DIE) 
		{
			BlackBG.enabled = true;
			XMark.enabled = true;
			// StartCoroutine needs an active object, so a slot that dies while inactive keeps its
			// HP bar value.
			if (this.isActiveAndEnabled)
			{
				StartCoroutine("DelaySetHpZero");
			}
		}
		else if (nextstate == SLotState.ENABLE) 
		{
			BlackBG.enabled = true;
            XMark.enabled = false;
            UnUseSpr.enabled = true;
           
		}
		else if (nextstate == SLotState.USE) 
		{
			BlackBG.enabled = false;
			XMark.enabled = false;

            UnUseSpr.enabled = false;
           

		}
		else if (nextstate == SLotState.CHANGE_COUNT) 
		{
			BlackBG.enabled = true;
			XMark.enabled = false;

            UnUseSpr.enabled = false;

			ChangeCountStart();
		}
	}

	/// <summary>
	/// Sets the HP bar to zero at the end of the current frame rather than at once.
	/// </summary>
	IEnumerator DelaySetHpZero()
	{
		yield return new WaitForEndOfFrame();

		HPSlider.value = 0;
	}

	public void ChangeCountStart()
	{
		// The label always starts at "10", whatever UseCooltime holds. CountCheck overwrites it
		// once the whole-second value changes.
		CountLabel.text = "10";
		bCountTime = true;
	}

	/// <summary>
	/// Does nothing unless a countdown is running. Otherwise it ends the countdown early, returns
	/// the slot to ENABLE and clears the timers and the label.
	/// </summary>
	public void CountReset()
	{
		if (bCountTime == false)
			return;

		bCountTime = false;
		StateChange(SLotState.ENABLE);
		pastTime = 0;
		remainTime = 0;
		CountLabel.text = string.Empty;
	}

	void CountCheck()
	{
		// Worked example: with UseCooltime 10 and pastTime 3.4, remainTime is 6.6 and its whole
		// part is 6, so the label shows "06". Once pastTime passes 10, the slot returns to ENABLE.
		if (pastTime > UseCooltime)
		{
			bCountTime = false;
			StateChange(SLotState.ENABLE);
			pastTime = 0;
			remainTime = 0;
			CountLabel.text = string.Empty;
			
		}
		else
		{
			remainTime = UseCooltime - pastTime;
			
			CTime.Remove(0, CTime.Length);
			// The label is rebuilt only when the whole-second value differs from LastTime, which
			// avoids rewriting the text on every frame.
			if (LastTime != (int)remainTime % 60)
			{
				if ((int)remainTime % 60 < 10)
				{
					CTime.Append("0");
					CTime.Append((int)remainTime % 60);
				}
				else 
				{
					CTime.Append((int)remainTime % 60);
				}
				
				LastTime = (int)remainTime % 60;
				CountLabel.text =  CTime.ToString();
			}
		}
	}


	void Update()
	{
		if (bCountTime)
		{
			// Time accumulates only while bCountTime is set, so the cooldown is measured in frame
			// time from the call to ChangeCountStart.
			pastTime += Time.deltaTime;
			CountCheck();
		}
	}

}
