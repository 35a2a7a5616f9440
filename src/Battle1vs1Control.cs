/*
 * Runs the screen for a one-on-one battle. On start it scales the UI camera when the screen is not
 * wide. setReadyTime starts a countdown that shows in the message label. The play timer is always
 * shown with at least two digits. ReadyToPlay hides the player-info cover and switches on the
 * battle controls that suit the current play mode. The countdown coroutine starts itself again by
 * name, so directStart can stop it by that same name and jump straight to the start message.
 * matchEnd hides both player data panels and the timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Battle1vs1Control : MonoBehaviour {

    public GameObject HideMenu;  // 플레이어 정보 가리는 배경	
    public GameObject LeftPlayerInfo;  // 내 캐릭터 정보 표시
    public GameObject RightPlayerInfo; // 상대 캐릭터 정보 표시 
    
    public GameObject LeftPlayerData;
    public GameObject RightPlayerData;

    public UILabel labelTimer;  // 타이머 표시 
    public UILabel labelMessage; // Ready 상태 메시지
    
    public GameObject TimerGO;
    public GameObject UICamera; // 비율에 따른 SpriteSizing 적용
    
	void Start() {
        if (GAME.GetInstance().IsWideScreen == false)
        {
            UICamera.GetComponent<AspectUtility>().InitAspectUtility();
        }
        
        InitBattle1vs1();
	}

    public void InitBattle1vs1()
    {
        
    }

    public void ClosePlayerInfos()
    {
        HideMenu.SetActive(false);
    }

    public int readyTime;
    public void setReadyTime(float remainReadyTime)
    {
        // The int cast drops the fraction, so 3.7 becomes 3 and the label reads "3 !".
        readyTime = (int)remainReadyTime;
        labelMessage.alpha = 1f;
        labelMessage.text = readyTime.ToString() + " !";
        // Started by name so that directStart can stop it with StopCoroutine("CoReadyTime"). The
        // first tick comes after 0.9 seconds.
        StartCoroutine("CoReadyTime", .9f);
    }

    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    IEnumerator CoReadyTime(float delay)
    {
        
        yield return new WaitForSeconds(delay);
        // Each tick lowers the count by one. From 3 the label reads "2 !", then "1 !", then the
        // start message at 0. One tick later the count is -1 and the label is hidden.
        readyTime--;
        labelMessage.text = readyTime.ToString() + " !";
        if (readyTime == 0)
        {
            labelMessage.text = Data.GetString_UI("STRING_UI_EXPEDITION_BATTLE_START");
        }

        // The coroutine reschedules itself while the count is 0 or more, so the start message
        // stays up for one more tick before alpha hides it.
        if (readyTime > -1)
        {
            StartCoroutine("CoReadyTime", 1);
        }
        else
        {
            labelMessage.alpha = 0f;
        }
    }
    
    public UILabel CountLabel;

    public void setPlayTimer(int remainPlayTime)
    {
        // Values of 9 or less get a leading zero, so 7 shows "07" and 12 shows "12".
        if (remainPlayTime > 9)
        {
            labelTimer.text = remainPlayTime.ToString();
        }
        else
        {
            labelTimer.text = "0" + remainPlayTime;
        }
    }

    public void ReadyToPlay()
    {
        ClosePlayerInfos();
        
        // The battle UI is looked up on every call. If none exists, only the info cover is hidden.
        BattleUIControl buc = FindObjectOfType<BattleUIControl>();
        if(buc != null)
        {
            // LOAD_OF_MASTER mode turns on only the game option panel. Every other mode also gets
            // the buttons, the joystick and the fever button.
            if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.LOAD_OF_MASTER)
            {
                buc.GameOption.SetActive(true);
            }
            else
            {
                buc.Button.SetActive(true);
                buc.GameOption.SetActive(true);
                buc.JoyStic.SetActive(true);
                if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.EXPEDITION)
                {
                    // Expedition mode adds the character changer and the auto toggle, with the
                    // toggle moved to a fixed local position.
                    buc.CharChangerObj.SetActive(true);
                    buc.AutoToggle.SetActive(true);
                    buc.AutoToggle.transform.localPosition = new Vector3(84f, -127f, 0f);
                    buc.GameOption.SetActive(true);
                }
                else if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1
                        || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_RUBY
                        || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
                {
                    buc.CharChangerObj.SetActive(true);
                }
                buc.FeverButton.SetActive(true);
            }
        }
    }

    public void matchEnd()
    {
        LeftPlayerData.gameObject.SetActive(false);
        RightPlayerData.gameObject.SetActive(false);
        TimerGO.SetActive(false);
    }

    public void directStart()
    {
        // Stops the pending countdown tick so the coroutine cannot overwrite the start message.
        // Setting readyTime to 0 leaves the field consistent with the shown message.
        StopCoroutine("CoReadyTime");
        readyTime = 0;
        labelMessage.text = Data.GetString_UI("STRING_UI_EXPEDITION_BATTLE_START");
    }

}
