/*
 * Lays out the battle HUD by turning its panel GameObjects on or off for each play sub-mode.
 * SetPlayMode is the entry point. It maps a sub-mode to one layout method, and most layouts then
 * destroy the four point objects. The layouts with character swapping first bind the three changer
 * slots through SetCharChangeCtrl. The enabled component registers itself in a static slot in
 * OnEnable and clears it in OnDisable, so other code reaches it through GetInstance. Labels are
 * localized in Start and again by the mission and challenge layouts, and separate public calls
 * adjust the star sprites and the character-changer toggle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleUIControl : MonoBehaviour
{
	public GameObject Button;
	public GameObject CardRoll;
	public GameObject CharInfo;
	public GameObject ComboPanel;
	public GameObject GameOption;
	public GameObject ImageMessage;
	public GameObject JoyStic;
	public GameObject MissionMode;
	public GameObject MissionTimer;
	public GameObject Warnig;
	public GameObject SkillButton5;
	public GameObject AutoToggle;
	public UILabel AutoLabel;
	public GameObject Scenario;
	public GameObject RPoint0;
	public GameObject RPoint1;
	public GameObject RPoint2;
	public GameObject RPoint3;
	public GameObject RPoint4;
	public GameObject Fever;


    public GameObject FeverButton;
    public GameObject Chat;
    public GameObject FeverStartEffect;
    public GameObject FeverReadyEffect;

	public GameObject SkillbuttonPoint;
	public GameObject AttackbuttonPoint;
	public GameObject FeverPoint;
    public GameObject JoysticPoint;
    public GameObject BuffIcon;
    public GameObject UICamera;

    public UILabel imageTextLabel;
	public UIButton Attack;

    /// <summary>
    /// Holds the component that was enabled most recently. It stays null until the first OnEnable,
    /// and becomes null again once that component is disabled.
    /// </summary>
    static BattleUIControl _instance = null;

    // GameOption Pause 안에 있는 GameOption Object
    private GameObject m_gameOptionPopup;
    public GameObject GameOptionPopup
    {
        get{return m_gameOptionPopup;}
        set{m_gameOptionPopup = value;}
    }



	/// <summary>
	/// Returns null when no instance is enabled, so callers must check the result before using it.
	/// </summary>
	public static BattleUIControl GetInstance()
	{
		return _instance;
	}

    public GameObject CharChangerObj;
    public GameObject CharChangerSlot1;
    public GameObject CharChangerSlot2;
    public GameObject CharChangerSlot3;
    public GameObject CharChangerToggleBtn;
    public GameObject ReadyCount;
    public GameObject DieMsg;
    public GameObject HPForPartyDungeon;
    public GameObject HPForGuildWar;

    private void OnDisable()
    {
        // The slot is cleared only when it still points here. If a newer instance was enabled
        // first and an older one is disabled afterwards, the newer one stays registered.
        if ( _instance == this )
		{
			_instance = null;
		}
    }

	void Start()
	{
		// Aspect correction runs only on screens that are not flagged as wide, and only when a UI
		// camera is assigned. That camera must carry an AspectUtility component.
		if( GAME.GetInstance().IsWideScreen == false && this.UICamera != null )
			this.UICamera.GetComponent<AspectUtility>().InitAspectUtility();

		Initstring();
	}

	void OnEnable()
	{
        _instance = this;

		// An image message left visible from earlier play is hidden every time the HUD is enabled
		// again.
		if( ImageMessage.activeSelf )
		{
            ImageMessage.SetActive(false);
		}
        if(NetClient.GetInstance().bNeedGMCCOpenHome && GAME.GetInstance().Player)
        {
            GAME.GetInstance().Player.ShowInstanceMessgae(Data.GetString_MSG("STRING_MSG_GMCC_PLAY_WAIT"), false);
        }

		// Outside the battle and tutorial modes, the auto button state is checked again after a
		// short delay.
		if (GAME.GetInstance().playMode != CALRERO.PLAY_MODE.BATTLE && GAME.GetInstance ().playMode != CALRERO.PLAY_MODE.TUTORIAL)
			StartCoroutine (DelayCheckAutoBtn ());

        // If the HUD comes back while the fever start effect is still visible but the player is no
        // longer in fever time, the effect is switched off.
        if (GAME.GetInstance().Player && FeverStartEffect && FeverStartEffect.activeSelf && GAME.GetInstance().Player.InFeverTime == false)
        {
            FeverStartEffect.SetActive(false);
        }

	}

	/// <summary>
	/// Runs half a second after enabling, and by then the player, its PlayerUi and an AutoPC
	/// component must exist. When auto is off both now and in the previous state, the player UI is
	/// told to release the auto button.
	/// </summary>
	IEnumerator DelayCheckAutoBtn ()
	{
		yield return new WaitForSeconds(0.5f);

		if(GAME.GetInstance().Player.PlayerUi && GAME.GetInstance().Player.gameObject.GetComponent<AutoPC>().bUseAuto == false && GAME.GetInstance().Player.gameObject.GetComponent<AutoPC>().prevUseAuto == false){
			GAME.GetInstance().Player.PlayerUi.AutoReleasedOff();
		}
	}


	/// <summary>
	/// SkipLabel and the two fever labels are declared further down. They must be assigned along
	/// with AutoLabel, or this method throws.
	/// </summary>
	public void Initstring()
	{
		AutoLabel.text = Data.GetString_UI("STRING_UI_MISSION_AUTOBATTLE");
		SkipLabel.text = Data.GetString_UI("STRING_UI_MISSION_SKIP");
		Feverlabel1.text = Data.GetString_UI("STRING_UI_MISSION_FEVER_02");
		Feverlabel2.text = Data.GetString_UI("STRING_UI_MISSION_FEVER_01");
	}

	/// <summary>
	/// NONE leaves the current layout untouched. Any sub-mode not listed falls through to the
	/// mission layout.
	/// </summary>
	public void SetPlayMode( CALRERO.PLAY_SUB_MODE playSubMode )
    {
        switch ( playSubMode )
        {
            case CALRERO.PLAY_SUB_MODE.NONE:
                break;
            case CALRERO.PLAY_SUB_MODE.SCENARIO :
                SetMissionMode();
                break;
            case CALRERO.PLAY_SUB_MODE.GUERILLA :
                     // With no deaths yet, the HUD is cleared to the ready layout and the card
                     // roll is shown. After one or more deaths, the card is skipped and the
                     // challenge layout is used directly. A negative count matches neither branch,
                     // so nothing changes.
                     if(GAME.GetInstance().missionChecker.DieCount == 0 )
                     {
                         SetChallangeReadyMode();
                         CardRollOn();
                     }
                     else if(GAME.GetInstance().missionChecker.DieCount > 0 )
                     {
                         SetChallangeMode();
                     }
                break;
			case CALRERO.PLAY_SUB_MODE.BATTLE_FREE:
			case CALRERO.PLAY_SUB_MODE.BATTLE_1VS1:
            case CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM:
			case CALRERO.PLAY_SUB_MODE.BATTLE_RUBY :
            case CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT:
				SetBattleMode( playSubMode );
                break;

            case CALRERO.PLAY_SUB_MODE.TUTORIAL :
                SetTutorialMode();
                break;
            case CALRERO.PLAY_SUB_MODE.LOAD_OF_MASTER :
            case CALRERO.PLAY_SUB_MODE.EXPEDITION_DUNGEON :
                SetExpeditionMode();
                break;
            case CALRERO.PLAY_SUB_MODE.BATTLE_PARTY :
                SetPartyDungeonMode();
                break;

            default:
                SetMissionMode();
                break;
        }


    }

	/// <summary>
	/// The five R points always change together. The challenge layout shows them only for the Rim
	/// character, and the ready layout hides them.
	/// </summary>
	public void SetRPoint()
	{
		RPoint0.SetActive(true);
		RPoint1.SetActive(true);
		RPoint2.SetActive(true);
		RPoint3.SetActive(true);
		RPoint4.SetActive(true);
	}

	public void RemoveRPoint()
	{
		RPoint0.SetActive(false);
		RPoint1.SetActive(false);
		RPoint2.SetActive(false);
		RPoint3.SetActive(false);
		RPoint4.SetActive(false);
	}


    public void SetMissionMode()
    {
        Button.SetActive(true);
        CardRoll.SetActive(false); 
        CharInfo.SetActive(true);
        ComboPanel.SetActive(false);
        GameOption.SetActive(true);
        JoyStic.SetActive(true);
        MissionMode.SetActive(true);
        MissionTimer.SetActive(true);
		SkillButton5.SetActive(false);
		AutoToggle.SetActive(true);
		Initstring ();

        FeverButton.SetActive(true);
        Chat.SetActive(true);
		this.BuffIcon.SetActive(true);

		// The four point objects are destroyed and their fields set to null by the first layout
		// that reaches this step. UnloadUnusedAssets then frees assets that nothing references any
		// more.
		Destroy(SkillbuttonPoint);
		SkillbuttonPoint = null;
		Destroy(AttackbuttonPoint);
		AttackbuttonPoint = null;
		Destroy(FeverPoint);
		FeverPoint = null;
        Destroy(JoysticPoint);
        JoysticPoint = null;
		ScenarioStar.SetActive(true);
		Resources.UnloadUnusedAssets();


		// Before tutorial 10100 is open, stages below 3 force auto battle off and hide the toggle;
		// for example, StageID 2 gets no auto. While that tutorial is active on stage 3, the saved
		// MSAuto preference is reset to 0 and auto is switched off.
		if(TutorialManager.GetInstance().CheckOpen(10100,false) == false)
		{
			if(GAME.GetInstance().StageID < 3)
			{
				GAME.GetInstance().missionChecker.MissionAuto = false;
				AutoToggle.SetActive(false);
			}
		}
		else if (TutorialManager.GetInstance().m_ActiveTutorialList.Contains(10100))
		{
			if(GAME.GetInstance().StageID == 3)
			{
				PlayerPrefs.SetInt("MSAuto", 0);
				GAME.GetInstance().missionChecker.MissionAuto = false;
			}
		}


    }

    /// <summary>
    /// The tutorial layout keeps the movement, attack and fever controls but hides options, auto,
    /// chat and buff icons.
    /// </summary>
    public void SetTutorialMode()
    {
        Button.SetActive(true);
        CardRoll.SetActive(false);
        CharInfo.SetActive(true);
        ComboPanel.SetActive(false);
        GameOption.SetActive(false);
        JoyStic.SetActive(true);
        MissionMode.SetActive(true);
        MissionTimer.SetActive(true);
        SkillButton5.SetActive(false);
        AutoToggle.SetActive(false);

        FeverButton.SetActive(true);
		Chat.SetActive(false);
        this.BuffIcon.SetActive(false);
    }

    public void SetChallangeMode()
    {
        Button.SetActive(true);
        CardRoll.SetActive(false); 
        CharInfo.SetActive(true);
        ComboPanel.SetActive(false);
        GameOption.SetActive(true);
        JoyStic.SetActive(true);
        MissionMode.SetActive(true);
        MissionTimer.SetActive(true);
        AutoToggle.SetActive(true);
		Chat.SetActive(true);
		Initstring();

        FeverButton.SetActive(true);
		this.BuffIcon.SetActive(true);


		if(GAME.GetInstance().Player.CODE == (int)CALRERO.CHARACTER_CODE.Rim)
		{
			SetRPoint();
		}

		
		Destroy(SkillbuttonPoint);
		SkillbuttonPoint = null;
		Destroy(AttackbuttonPoint);
		AttackbuttonPoint = null;
		Destroy(FeverPoint);
		FeverPoint = null;
		Destroy(JoysticPoint);
		JoysticPoint = null;
		ScenarioStar.SetActive(true);
		Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Hides nearly every control while the card roll runs. The mission timer stays visible only
    /// when the main play mode is GUERILLA.
    /// </summary>
    public void SetChallangeReadyMode()
    {
        Button.SetActive(false);
        CardRoll.SetActive(false);
        CharInfo.SetActive(false);
        ComboPanel.SetActive(false);
        GameOption.SetActive(false);
        JoyStic.SetActive(false);
        MissionMode.SetActive(false);
        if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.GUERILLA)
            MissionTimer.SetActive(true);
        else
            MissionTimer.SetActive(false);

        Warnig.SetActive(false);
        SkillButton5.SetActive(false);
        AutoToggle.SetActive(false);
        FeverButton.SetActive(false);
		Chat.SetActive(false);
		RemoveRPoint();
        Fever.SetActive(false);
        this.BuffIcon.SetActive(false);
		ScenarioStar.SetActive(false);
    }


    public void CardRollOn()
    {        
        CardRoll.SetActive(true);
    }


    public void SkillSlot5Active()
    {
        SkillButton5.SetActive(true);
    }


	/// <summary>
	/// Unlike the mission and challenge layouts, the battle layouts destroy the point objects
	/// without unloading unused assets.
	/// </summary>
	void SetBattleMode( CALRERO.PLAY_SUB_MODE playSubMode )
	{
		switch( playSubMode )
		{
            case CALRERO.PLAY_SUB_MODE.NONE:
			case CALRERO.PLAY_SUB_MODE.BATTLE_FREE:
				SetBattle_Free();
				break;
			case CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 :
				SetBattle_1VS1();
				break;
            case CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT :
                SetBattle_1VS1();
                break;
			case CALRERO.PLAY_SUB_MODE.BATTLE_RUBY :
				SetBattle_1VS1();
				break;
			case CALRERO.PLAY_SUB_MODE.BATTLE_FRIEND :
				SetBattle_1VS1();
				break;
            case CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM:
				SetBattle_Team();
				break;
		}


		Destroy(SkillbuttonPoint);
		SkillbuttonPoint = null;
		Destroy(AttackbuttonPoint);
		AttackbuttonPoint = null;
		Destroy(FeverPoint);
		FeverPoint = null;
        Destroy(JoysticPoint);
        JoysticPoint = null;

	}

	void SetBattle_Free()
	{
		Button.SetActive(true);
		CardRoll.SetActive(false);
        CharInfo.SetActive(true);
        ComboPanel.SetActive(false);
        GameOption.SetActive(true);
        JoyStic.SetActive(true);
        MissionMode.SetActive(false);
        MissionTimer.SetActive(false);
        SkillButton5.SetActive(false);
        AutoToggle.SetActive(false);
		this.BuffIcon.SetActive(true);
		Chat.SetActive(false);
	}

	/// <summary>
	/// The changer slots are bound before the controls are hidden. Bot matches report the pawn
	/// change to ExpeditionMgr; every other sub-mode routed here reports it to NetClient.
	/// </summary>
	void SetBattle_1VS1()
	{
        SetCharChangeCtrl();

        Button.SetActive(false);
        CardRoll.SetActive(false);
        CharInfo.SetActive(false);
        ComboPanel.SetActive(false);
        GameOption.SetActive(false);
        JoyStic.SetActive(false);
        MissionMode.SetActive(false);
        MissionTimer.SetActive(false);
        Warnig.SetActive(false);
        SkillButton5.SetActive(false);
        AutoToggle.SetActive(false);
        FeverButton.SetActive(false);
		Chat.SetActive(false);

        if ( GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT )
        {
            ExpeditionMgr.GetInstance().OnPawnChanged();
        }
        else
        {
            NetClient.GetInstance().OnPawnChanged();
        }
	}

    /// <summary>
    /// Slots are still bound through SetCharChangeCtrl, but the changer panel itself is hidden for
    /// the expedition and master modes.
    /// </summary>
    void SetExpeditionMode()
    {
        SetCharChangeCtrl();

        Button.SetActive(false);
        CardRoll.SetActive(false);
        CharInfo.SetActive(false);
        ComboPanel.SetActive(false);
        GameOption.SetActive(false);
        JoyStic.SetActive(false);
        MissionMode.SetActive(false);
        MissionTimer.SetActive(false);
        Warnig.SetActive(false);
        SkillButton5.SetActive(false);
        AutoToggle.SetActive(false);
        FeverButton.SetActive(false);


        CharChangerObj.SetActive(false);

        ExpeditionMgr.GetInstance().OnPawnChanged();
    }

    /// <summary>
    /// Shows the regular controls plus the party HP group and the ready count. On screens that are
    /// not wide, the HP group is moved to (-25, -6). The gauges are initialized only after the
    /// group is active.
    /// </summary>
    void SetPartyDungeonMode()
    {
        SetCharChangeCtrl();

        Button.SetActive(true);
        CardRoll.SetActive(false);
        CharInfo.SetActive(true);
        ComboPanel.SetActive(false);
        GameOption.SetActive(true);
        JoyStic.SetActive(true);
        MissionMode.SetActive(false);
        MissionTimer.SetActive(true);
        Warnig.SetActive(false);
        SkillButton5.SetActive(false);
        AutoToggle.SetActive(true);
        FeverButton.SetActive(true);
        CharChangerObj.SetActive(true);
        HPForPartyDungeon.SetActive(true);
        ReadyCount.SetActive(true);
		Chat.SetActive(false);

        NetClient.GetInstance().OnPawnChanged();

        if( GAME.GetInstance().IsWideScreen == false )
            HPForPartyDungeon.transform.localPosition = new Vector3( -25f, -6f );

        HPForPartyDungeon.GetComponent<HPGageGroupControl>().InitHPgageGroup();
    }


	/// <summary>
	/// Guild team battles keep character info and options but hide the joystick. They show the
	/// guild war HP group and the changer panel, and initialize the HP gauges after the pawn change
	/// is reported.
	/// </summary>
	void SetBattle_Team()
	{
        SetCharChangeCtrl();

        Button.SetActive(false);
		CardRoll .SetActive(false);
		CharInfo .SetActive(true);
		ComboPanel .SetActive(false);
		GameOption .SetActive(true);
		JoyStic .SetActive(false);
		MissionMode .SetActive(false);
		MissionTimer .SetActive(false);
		SkillButton5 .SetActive(false);
		AutoToggle .SetActive(false);
		this.BuffIcon.SetActive(false);

        HPForGuildWar.SetActive(true);
        CharChangerObj.SetActive(true);

        NetClient.GetInstance().OnPawnChanged();

        HPForGuildWar.GetComponent<HPGageGroupControl>().InitHPgageGroup();
	}


    // 캐릭터 변경 위젯
    public void OnClickCharChanger()
    {

        // The toggle button's rotation doubles as the open state. At 0 degrees, every tween under
        // the changer plays forward and the button turns to 180; at any other rotation, the tweens
        // play in reverse and the button returns to 0. For example, the first click from 0 plays
        // forward and leaves the button at 180, and the second click plays in reverse.
        UITweener[] tweenComponentList = CharChangerObj.GetComponentsInChildren<UITweener>();

        for (int i = 0; i < tweenComponentList.Length; i++)
        {
            if (CharChangerToggleBtn.transform.localRotation != Quaternion.Euler(0, 0, 0))
            {
                tweenComponentList[i].PlayReverse();
            }
            else
            {
                tweenComponentList[i].PlayForward();
            }
        }

        if (CharChangerToggleBtn.transform.localRotation == Quaternion.Euler(0, 0, 0))
            CharChangerToggleBtn.transform.localRotation = Quaternion.Euler(0, 0, 180);
        else
            CharChangerToggleBtn.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }

    public void SetCharChangeCtrl()
    {
        // The CharChangeMgr is loaded once and cached on GAME, and later calls reuse it. Slots 1
        // to 3 map to indices 0 to 2, and HP values are refreshed after the slots are bound.
        if (GAME.GetInstance().CharChangeCtrl == null)
        {
            GameObject obj = (GameObject)ResManager.Instance.Load("Game/CharChangeMgr");
            GAME.GetInstance().CharChangeCtrl = obj.GetComponent<CharChangeMgr>();
        }

        GAME.GetInstance().CharChangeCtrl.SetSlotCtrl(CharChangerSlot1, 0);
        GAME.GetInstance().CharChangeCtrl.SetSlotCtrl(CharChangerSlot2, 1);
        GAME.GetInstance().CharChangeCtrl.SetSlotCtrl(CharChangerSlot3, 2);
        GAME.GetInstance().CharChangeCtrl.UpdateHPValue();
    }

    public GameObject[] BubbleIncreaseEft;
    public GameObject[] BubbleDecreaseEft;

	public GameObject ScenarioStar;

	public UILabel SkipLabel;
	public UILabel Feverlabel1;
	public UILabel Feverlabel2;

	public UISprite Star;
	public UISprite Star1;
	public UISprite Star2;

	/// <summary>
	/// With a count of 2, the centre star is hidden and the two side stars are moved to x = -18 and
	/// x = 18. Any other count shows only the centre star and disables the side stars.
	/// </summary>
	public void MakeStarPos( int count )
	{
		if( count == 2 )
		{
			Star.enabled = false;
			Star1.gameObject.transform.localPosition = new Vector3( -18f, 0f, 0f );
			Star2.gameObject.transform.localPosition = new Vector3( 18f, 0f, 0f );
		}
		else
		{
			Star.enabled = true;
			Star1.enabled = false;
			Star2.enabled = false;
		}
	}

	public UISprite Charinfoclassicon;
}
