/*
 * Builds and drives the in-battle HUD for the local player. Start adds an NGUI_Receiver, loads the
 * UI_Battle prefab in makePlayerUI, finds its sliders, labels, sprites and skill slots by object
 * name, and wires their press and release events. The skill buttons are filled from the player's
 * equipped souls and from fixed per-class skill IDs. The resulting skill IDs, levels and buff
 * indices are written into shared arrays on GAME.GetInstance(), and copied into an AutoSkillPC
 * when the player has one. Other game code then calls the public methods to push HP, MP, combo,
 * boss, fever, bubble, timer and party or guild-war gauge changes into the HUD, and Update drains
 * queued combo counts. PlayerPawn must be assigned through SetBasicData before Start, because
 * building the HUD reads its stats and CODE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the references into the battle HUD prefab. Most public UI fields are overwritten in
/// makePlayerUI whenever an object with the matching name exists, so Inspector values for them do
/// not survive Start. MissionUI is the exception: it is kept when already assigned.
/// </summary>
public class PlayerUI : MonoBehaviour
{
	public GameObject MissionUI;
	NGUI_Receiver nguiReceiver;

	public UISlider HP;
	public UILabel HPInfo;
	public UISlider MP;
	public UILabel MPInfo;
	public UISprite ImageMessageSpr;
	public UIPanel ImageMessagePanel;
	public UILabel ImageMessageLabel;
	public UILabel ComboLabel;
	public UILabel MissionInfo;
    public UILabel GuerillaStage;
    public UILabel RaidStage;
    public UILabel ReadyCount;
    

    public UISprite AutoOn;
	public UISprite AutoOff;
	public UISprite AutoOver;
    public UISprite FeverOver;
    public UISprite Fevergage;
    public UISprite FeverBlood;
    public UISprite FeverRing;
    public UISprite[] bubbleCheck;
    public SkillSlotInfo[] SkillSlot;

    /// <summary>
    /// Cards collected by InitSKillButton. Entries in souls go through the active and passive
    /// checks there, while subSouls only add passive buffs. The method appends to both lists and
    /// does not clear them.
    /// </summary>
    List<Soul> souls = new List<Soul>();
    List<Soul> subSouls = new List<Soul>();

    private float CountTIme = 1f;
	private float MessagePanelStartTime;
	private bool bCountStart = false;
	private bool bOutStart = false;
	float t = 0f;
	public Camera UICamera;
	/// <summary>
	/// Combo counts queued by Combo and taken one at a time by ShowComboByTIme. The queue is
	/// created in Start, so Combo has to come after Start.
	/// </summary>
	Queue<int> HitList;
	/// <summary>
	/// ShowComboByTIme places the combo panel at OriPos normally, and at MovePos (90 units along x)
	/// while the character changer object is active.
	/// </summary>
	Vector3 OriPos = Vector3.zero;
	Vector3 MovePos = new Vector3(90f,0,0);
	/// <summary>
	/// Pacing counter for the combo display. It grows by a fixed 0.1 per call, not by elapsed time,
	/// so combo updates follow the frame count.
	/// </summary>
	float fComboManageTime = 0f;
	public GameObject BossInfo;
	public UISlider BossHPbar;
	UIButton attackbutton;
	GameObject CurrentCombo;
	/// <summary>
	/// Set by ComboTimeOut. The panel is only hidden once HitList is empty and the panel is active,
	/// and only then is the flag cleared.
	/// </summary>
	bool bComboTimeOut = false;

	public Pawn PlayerPawn;
	public SubMissionPopControl Pop;
    public BattleUIControl UIControl;

    /// <summary>
    /// Service card values copied from GAME in Start. InitServiceSkillButton reads them to build a
    /// temporary soul for the fifth skill button.
    /// </summary>
    public int PicServiceCard;
    public int ServiceCardStarLevel;
    public int ServiceCardGrade;
    public int ServiceCardBuff1;
    public int ServiceCardBuff2;
    public int ServiceCardUnique;
    public ScenarioControl Scenario;

    public Vector3 ComboSprScale;
	public int stagecount = 0;
	/// <summary>
	/// Scratch total reused per slot in CheckSKillButtonEnableByMP. It is recomputed for each slot,
	/// so nothing carries over between slots.
	/// </summary>
	int MpbuffValue = 0;

    public int ChangeSlot;

	void Start () 
	{    
        
		// The receiver must exist before makePlayerUI, which binds trigger delegates to it and
		// passes it the joystick sprite.
		nguiReceiver = this.gameObject.AddComponent<NGUI_Receiver> ();

		// Index 0 to 3 are reset and filled by InitSKillButton, index 4 by InitServiceSkillButton
		// and index 5 by InitRollingButton. makePlayerUI fills the array from objects named
		// skillButton1 to skillButton6.
		SkillSlot = new SkillSlotInfo[6];
		HitList = new Queue<int>();

		// BubbleOff, called inside makePlayerUI, dereferences all five entries. The prefab
		// therefore has to contain sprites named Point0 to Point4.
		bubbleCheck = new UISprite[5];
		makePlayerUI ();

        // These values are copied after the HUD is built. InitServiceSkillButton depends on them,
        // so it is only meaningful after Start.
        PicServiceCard = GAME.GetInstance().PicServiceCard;
        ServiceCardGrade = GAME.GetInstance().ServiceCardGrade;
        ServiceCardStarLevel = GAME.GetInstance().ServiceCardStarLevel;
        ServiceCardBuff1 = GAME.GetInstance().ServiceCardBuff1;
        ServiceCardBuff2 = GAME.GetInstance().ServiceCardBuff2;
        ServiceCardUnique = GAME.GetInstance().ServiceCardUnique;
    }

	void makePlayerUI(){
		// The loaded prefab is the root for every name-based lookup below. It is also published as
		// IngameBattle, which spawnBossInfo later searches for AnchorTop.
		GameObject UI = (GameObject)ResManager.Instance.Load ("UI/UI_Battle");
		UICamera = UI.GetComponentInChildren<Camera> ();
        UIControl = UI.GetComponent<BattleUIControl>();
        Scenario = UI.GetComponent<ScenarioControl>();

		UINetManager.GetInstance ().IngameBattle = UI;

		// The mission panel is loaded only in these modes, and only when MissionUI is still null,
		// so a preassigned panel is reused rather than duplicated. Pop is looked up inside the
		// same check, so outside these modes it keeps whatever it had.
		if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.SCENARIO ||
            GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.GUERILLA ||
            GAME.GetInstance().playMode == CALRERO.PLAY_MODE.RAID ||
            GAME.GetInstance().playMode == CALRERO.PLAY_MODE.TUTORIAL ||
            GAME.GetInstance().playMode == CALRERO.PLAY_MODE.EXPEDITION ||
            GAME.GetInstance().playMode == CALRERO.PLAY_MODE.ELITE ||
            GAME.GetInstance().playMode == CALRERO.PLAY_MODE.LOAD_OF_MASTER ||
            GAME.GetInstance().playMode == CALRERO.PLAY_MODE.BATTLE) 
        {
            if (MissionUI == null)
            {
                MissionUI = (GameObject)ResManager.Instance.Load("UI/UI_IngameMission");
                MissionUI.transform.localPosition = new Vector3(0, -99.25F, 0);
                MissionUI.transform.localScale = Vector3.one;
                GAME.GetInstance().GetComponent<MissionChecker>().Mission = MissionUI;
                Pop = UI.GetComponentInChildren<SubMissionPopControl>();
            }
        }

        // For each matching trigger, onPress and onRelease are cleared before one delegate is
        // added. Handlers set on the prefab are therefore replaced, and a repeated call does not
        // stack them. Both Auto objects route to the same receiver methods. The fever button
        // targets this component's FeverPressed and FeverReleased. The attack button and the six
        // skill buttons go to the receiver's named methods.
        UIEventTrigger[] triggers = UI.GetComponentsInChildren<UIEventTrigger>();
        for(int i = 0; i< triggers.Length; i++)
        {
            if(triggers[i].gameObject.name == "AutoOff")
            {
                EventDelegate ed = new EventDelegate(nguiReceiver, "AutoPressed");
                EventDelegate ed2 = new EventDelegate(nguiReceiver, "AutoReleased");

                triggers[i].onPress.Clear();
                triggers[i].onPress.Add(ed);
                triggers[i].onRelease.Clear();
                triggers[i].onRelease.Add(ed2);
            }
            else if (triggers[i].gameObject.name == "AutoOn")
            {
                EventDelegate ed = new EventDelegate(nguiReceiver, "AutoPressed");
                EventDelegate ed2 = new EventDelegate(nguiReceiver, "AutoReleased");

                triggers[i].onPress.Clear();
                triggers[i].onPress.Add(ed);
                triggers[i].onRelease.Clear();
                triggers[i].onRelease.Add(ed2);
            }
            else if (triggers[i].gameObject.name == "FeverBtn")
            {
                EventDelegate ed = new EventDelegate(this, "FeverPressed");
                EventDelegate ed2 = new EventDelegate(this, "FeverReleased");

                triggers[i].onPress.Clear();
                triggers[i].onPress.Add(ed);
                triggers[i].onRelease.Clear();
                triggers[i].onRelease.Add(ed2);
            }
            else if (triggers[i].gameObject.name == "attackButton")
            {
                EventDelegate ed = new EventDelegate(nguiReceiver, "OnAttackButtonPressed");
                EventDelegate ed2 = new EventDelegate(nguiReceiver, "OnAttackButtonReleased");

                triggers[i].onPress.Clear();
                triggers[i].onPress.Add(ed);
                triggers[i].onRelease.Clear();
                triggers[i].onRelease.Add(ed2);
            }
            else if (triggers[i].gameObject.name == "skillButton1")
            {
                EventDelegate ed = new EventDelegate(nguiReceiver, "OnSkillButton1Pressed");
                EventDelegate ed2 = new EventDelegate(nguiReceiver, "OnSkillButton1Released");

                triggers[i].onPress.Clear();
                triggers[i].onPress.Add(ed);
                triggers[i].onRelease.Clear();
                triggers[i].onRelease.Add(ed2);
            }
            else if (triggers[i].gameObject.name == "skillButton2")
            {
                EventDelegate ed = new EventDelegate(nguiReceiver, "OnSkillButton2Pressed");
                EventDelegate ed2 = new EventDelegate(nguiReceiver, "OnSkillButton2Released");

                triggers[i].onPress.Clear();
                triggers[i].onPress.Add(ed);
                triggers[i].onRelease.Clear();
                triggers[i].onRelease.Add(ed2);
            }
            else if (triggers[i].gameObject.name == "skillButton3")
            {
                EventDelegate ed = new EventDelegate(nguiReceiver, "OnSkillButton3Pressed");
                EventDelegate ed2 = new EventDelegate(nguiReceiver, "OnSkillButton3Released");

                triggers[i].onPress.Clear();
                triggers[i].onPress.Add(ed);
                triggers[i].onRelease.Clear();
                triggers[i].onRelease.Add(ed2);
            }
            else if (triggers[i].gameObject.name == "skillButton4")
            {
                EventDelegate ed = new EventDelegate(nguiReceiver, "OnSkillButton4Pressed");
                EventDelegate ed2 = new EventDelegate(nguiReceiver, "OnSkillButton4Released");

                triggers[i].onPress.Clear();
                triggers[i].onPress.Add(ed);
                triggers[i].onRelease.Clear();
                triggers[i].onRelease.Add(ed2);
            }
            else if (triggers[i].gameObject.name == "skillButton5")
            {
                EventDelegate ed = new EventDelegate(nguiReceiver, "OnSkillButton5Pressed");
                EventDelegate ed2 = new EventDelegate(nguiReceiver, "OnSkillButton5Released");

                triggers[i].onPress.Clear();
                triggers[i].onPress.Add(ed);
                triggers[i].onRelease.Clear();
                triggers[i].onRelease.Add(ed2);
            }
            else if (triggers[i].gameObject.name == "skillButton6")
            {
                EventDelegate ed = new EventDelegate(nguiReceiver, "OnSkillButton6Pressed");
                EventDelegate ed2 = new EventDelegate(nguiReceiver, "OnSkillButton6Released");

                triggers[i].onPress.Clear();
                triggers[i].onPress.Add(ed);
                triggers[i].onRelease.Clear();
                triggers[i].onRelease.Add(ed2);
            }
        }

        // The attack button's child sprite is switched to IngameAtlas, and its four state sprite
        // names are chosen per class below.
        attackbutton = UIControl.Attack;

        UISprite btn = attackbutton.GetComponentInChildren<UISprite>();
        btn.atlas = ResManager.Instance.LoadAtlas("Atlas/IngameAtlas");

        // The names ending in attack_z are the pressed sprites; IsAttackBtnPressed detects a press
        // by finding attack_z in the child sprite's current name. For a CODE other than 1 or 2,
        // the prefab's own sprite names stay.
        if (GAME.GetInstance().Player.CODE == 1)
        {
            btn.spriteName = "btn_gs_attack_a";
            
            attackbutton.normalSprite = "btn_gs_attack_a";
            attackbutton.hoverSprite = "btn_gs_attack_a";
            attackbutton.pressedSprite = "btn_gs_attack_z";
            attackbutton.disabledSprite = "btn_gs_attack_x";
            
        }
        else if (GAME.GetInstance().Player.CODE == 2)
        {
            btn.spriteName = "btn_ss_attack_a";
            attackbutton.normalSprite = "btn_ss_attack_a";
            attackbutton.hoverSprite = "btn_ss_attack_a";
            attackbutton.pressedSprite = "btn_ss_attack_z";
            attackbutton.disabledSprite = "btn_ss_attack_x";
            
        }

        // Sliders are matched by object name, and each bar's label is the first UILabel under it.
        // HP, MP and both labels are dereferenced near the end of this method, so the prefab must
        // provide HP_bar and MP_bar.
        int i2 = 0;
		UISlider[] mparray = UI.GetComponentsInChildren<UISlider>();
		for (i2 = 0; i2 < mparray.Length; i2++) {
			if (mparray [i2].name == "MP_bar") {
				MP = mparray [i2];
				MPInfo = MP.gameObject.GetComponentInChildren<UILabel> ();
			} else if (mparray [i2].name == "HP_bar") {
				HP = mparray [i2];
				HPInfo = HP.gameObject.GetComponentInChildren<UILabel> ();
			}
		}

		// Point0 to Point4 map to bubbleCheck 0 to 4. BubbleOff then hides every lit point; it
		// reads UIControl.CharInfo for each lit one, which is why UIControl is assigned earlier in
		// this method.
		UISprite[] pointarray = UI.GetComponentsInChildren<UISprite>();
		for (i2 = 0; i2 < pointarray.Length; i2++) {
			if (pointarray [i2].name == "Point0") {
				bubbleCheck [0] = pointarray [i2];
			}
			else if(pointarray [i2].name == "Point1"){
				bubbleCheck [1] = pointarray [i2];
			}
			else if(pointarray [i2].name == "Point2"){
				bubbleCheck [2] = pointarray [i2];
			}
			else if(pointarray [i2].name == "Point3"){
				bubbleCheck [3] = pointarray [i2];
			}
			else if(pointarray [i2].name == "Point4"){
				bubbleCheck [4] = pointarray [i2];
			}

		}
		BubbleOff ();
		// Labels are matched by exact object name. A name that does not appear leaves the field at
		// its previous value, so ReadyCount and MissionInfo may stay null in prefabs without them.
		UILabel[] labelarray = UI.GetComponentsInChildren<UILabel>();
		for (i2 = 0; i2 < labelarray.Length; i2++) {
			if (labelarray [i2].name == "MissioninfoLabel") {
				MissionInfo = labelarray [i2];
            }
            else if (labelarray[i2].name == "GuerillaStage")
            {
                GuerillaStage = labelarray[i2];
            }
            else if (labelarray [i2].name == "ComboLabel") {
				ComboLabel = labelarray [i2];
			}
            else if (labelarray[i2].name == "RaidStage")
            {
                RaidStage = labelarray[i2];
            }
            else if (labelarray[i2].name == "ReadyCount")
            {
                ReadyCount = labelarray[i2];
            }
        }

		// MessageBox is tested with its own if, separately from the else-if chain below.
		// FeverBlood and FeverRing start hidden; FeverBloodOn later toggles FeverRing but not
		// FeverBlood.
		UISprite[] spritearray = UI.GetComponentsInChildren<UISprite>();
		for (i2 = 0; i2 < spritearray.Length; i2++) {
            if (spritearray[i2].name == "MessageBox")
            {
                ImageMessageSpr = spritearray[i2];
            }
            if (spritearray [i2].name == "joystickSprite") {
				nguiReceiver.setJoyStick (spritearray [i2]);
				// The stick's press and release reach the receiver, as AnimateUI.SetJoystic does in the Town.
				UIButtonMessage[] stick = spritearray [i2].GetComponents<UIButtonMessage> ();
				for (int i3 = 0; i3 < stick.Length; i3++) {
					stick [i3].target = gameObject;
				}
			}
			else if (spritearray [i2].name == "AutoOff") {
				AutoOff = spritearray [i2];
			}
			else if (spritearray [i2].name == "AutoOn") {
				AutoOn = spritearray [i2];
			}
			else if (spritearray [i2].name == "AutoOver") {
				AutoOver = spritearray [i2];
			}
            else if (spritearray[i2].name == "FeverFront")
            {
                Fevergage = spritearray[i2];
            }
            else if (spritearray[i2].name == "FeverOver")
            {
                FeverOver = spritearray[i2];
            }
            else if (spritearray[i2].name == "FeverBlood")
            {
                FeverBlood = spritearray[i2];
                FeverBlood.enabled = false;
            }
            else if (spritearray[i2].name == "FeverRing")
            {
                FeverRing = spritearray[i2];
                FeverRing.enabled = false;
            }
        }

		// skillButtonN fills SkillSlot[N - 1]. The init methods below index SkillSlot directly, so
		// all six objects have to exist.
		SkillSlotInfo[] slotarray = UI.GetComponentsInChildren<SkillSlotInfo>();
		for (i2 = 0; i2 < slotarray.Length; i2++) {
			if (slotarray [i2].name == "skillButton1") {
				SkillSlot [0] = slotarray [i2];
			}
			else if (slotarray [i2].name == "skillButton2") {
				SkillSlot [1] = slotarray [i2];
			}
			else if (slotarray [i2].name == "skillButton3") {
				SkillSlot [2] = slotarray [i2];
			}
			else if (slotarray [i2].name == "skillButton4") {
				SkillSlot [3] = slotarray [i2];
			}
			else if (slotarray [i2].name == "skillButton5") {
				SkillSlot [4] = slotarray [i2];
			}
			else if (slotarray [i2].name == "skillButton6") {
				SkillSlot [5] = slotarray [i2];
			}

		}


        // The mission stage starts only for a scenario stage with a positive StageID and a
        // DieCount of zero. When DieCount is nonzero the call and the IsBossDie reset are skipped.
        if (GAME.GetInstance().StageID > 0 && GAME.GetInstance().missionChecker.DieCount == 0 && GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.SCENARIO)
        {
            GAME.GetInstance().GetComponent<MissionChecker>().StartMissionStage();
            GAME.GetInstance().IsBossDie = false;
        }
        
        // Each of these play modes resets MissionChecker in its own way: boss raid and elite start
        // a dungeon of that type, and guerilla calls ResetAllData(true).
        if (GAME.GetInstance ().playMode == CALRERO.PLAY_MODE.RAID) {
			GAME.GetInstance().GetComponent<MissionChecker> ().StartDunegon(MissionChecker.DungeonType.BOSS_RAID);
		}
		else if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.ELITE)
		{
			GAME.GetInstance().GetComponent<MissionChecker>().StartDunegon(MissionChecker.DungeonType.ELITE);
		}
		else if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.GUERILLA)
		{
			GAME.GetInstance().GetComponent<MissionChecker>().ResetAllData(true);
		}

		// The soul buttons are set first and the rolling button at index 5 second. Both read
		// PlayerPawn and the SkillSlot entries found above.
		InitSKillButton ();
		InitRollingButton ();

        
        UIControl.SetPlayMode(GAME.GetInstance().playSubMode);
        // The R point is removed for every class except CODE 2.
        if (GAME.GetInstance().Player.CODE!=2)
        {
            UIControl.RemoveRPoint();
        }
        


        // The Auto control starts with only its off sprite showing.
        AutoReleasedOff ();


		UIControl.ComboPanel.SetActive (false);
		// Texts show current over max, for example "120 / 300", and the slider values come from
		// the stat's own percentage methods.
		MPInfo.text = PlayerPawn.stat.MP+" / "+PlayerPawn.stat.MPMax;
		HPInfo.text = PlayerPawn.stat.HP+" / "+PlayerPawn.stat.HPMax;

		ImageMessageLabel = UIControl.imageTextLabel;

		HP.value = PlayerPawn.stat.getHPPer ();
		MP.value = PlayerPawn.stat.getMPPer ();

		CheckWarningState ();
        
        // Only class types 1 and 2 have an icon name here; any other class keeps the prefab's
        // icon.
        if(GAME.GetInstance().getSelectedCharacterInfo().nClassType == 1)
        {
            UIControl.Charinfoclassicon.spriteName = "info_character_class01";
        }
        else if(GAME.GetInstance().getSelectedCharacterInfo().nClassType == 2)
        {
            UIControl.Charinfoclassicon.spriteName = "info_character_class02";
        }
    }

	/// <summary>
	/// NGUI shows a button's pressedSprite while it is held, and makePlayerUI set that name to one
	/// ending in attack_z for classes 1 and 2. The method therefore reports a press by checking the
	/// child sprite's current name. It returns false when the button or its sprite is missing.
	/// </summary>
	public bool IsAttackBtnPressed()
	{
		if (attackbutton && attackbutton.GetComponentInChildren<UISprite> () != null) {
			if (attackbutton.GetComponentInChildren<UISprite> ().spriteName.Contains ("attack_z"))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Must run before Start, because makePlayerUI, InitRollingButton and CheckWarningState
	/// dereference PlayerPawn.
	/// </summary>
	public void SetBasicData(Pawn owner){
		
		PlayerPawn = owner;
	}

    /// <summary>
    /// Collects the player's souls, fills the four soul skill buttons and their shared GAME arrays,
    /// and registers skill, passive, sub-soul and mode buffs.
    /// </summary>
    public void InitSKillButton()
	{
		// Without login, only TUTORIAL and SCENE_TEST continue; in any other mode the buttons are
		// left untouched.
		if (!GAME.GetInstance ().IsLogin && (GAME.GetInstance ().playMode != CALRERO.PLAY_MODE.TUTORIAL &&
                                            GAME.GetInstance().playMode != CALRERO.PLAY_MODE.SCENE_TEST))
		{
            return;
        }

		List<string> linedata;
		int ClassType;
		// ClassType comes from Player.CODE when logged in. Outside the tutorial it falls back to
		// the selected character's nClassType if Player is null. Without login it comes from
		// SelectClass.
		if (GAME.GetInstance ().IsLogin) 
        {
			if(GAME.GetInstance().playMode != CALRERO.PLAY_MODE.TUTORIAL)
			{
				if (GAME.GetInstance ().Player != null) 
				{
					ClassType = GAME.GetInstance ().Player.CODE;
				} 
				else 
				{
					ClassType = GAME.GetInstance ().getSelectedCharacterInfo ().nClassType;
				}
			}
            else
            {
                ClassType = GAME.GetInstance().Player.CODE;
            }
		} 
        else
        {
            ClassType = GAME.GetInstance().SelectClass;
		}

        // Soul sources by mode: the tutorial list filtered by class, the ally's equipped
        // dictionaries for BATTLE_RUBY, the account list filtered by class for SCENE_TEST without
        // login, and otherwise every entry of the selected character's equipped skill and sub soul
        // dictionaries.
        if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.TUTORIAL)
        {            
            for(int i = 0; i < GAME.GetInstance().PTutorial.stSoulList.Count; i++)
            {
                if (GAME.GetInstance().PTutorial.stSoulList[i].nClassType == ClassType)
                    souls.Add(GAME.GetInstance().PTutorial.stSoulList[i]);
            }
        }
        else if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_RUBY)
        {
            // AllianceCharInfo is indexed by ClassType - 1, so class 1 reads entry 0. Either
            // dictionary may be null and is then skipped.
            if (ExpeditionMgr.GetInstance().AllianceCharInfo[ClassType - 1].EquipSkillSoulDic != null)
            {
                foreach (KeyValuePair<int, Soul> data in ExpeditionMgr.GetInstance().AllianceCharInfo[ClassType - 1].EquipSkillSoulDic)
                {
                    souls.Add(data.Value);
                }
            }

            if (ExpeditionMgr.GetInstance().AllianceCharInfo[ClassType - 1].EquipSubSoulDic != null)
            {
                foreach (KeyValuePair<int, Soul> data in ExpeditionMgr.GetInstance().AllianceCharInfo[ClassType - 1].EquipSubSoulDic)
                {
                    subSouls.Add(data.Value);
                }
            }
        }
        else if(GAME.GetInstance().IsLogin == false && GAME.GetInstance().playMode == CALRERO.PLAY_MODE.SCENE_TEST)
        {
            for(int i = 0; i < GAME.GetInstance().accountInfo.stSoulList.Count; i++)
            {
                if (GAME.GetInstance().accountInfo.stSoulList[i].nClassType == ClassType)
                    souls.Add(GAME.GetInstance().accountInfo.stSoulList[i]);
            }
        }
        else
        {            
            foreach(KeyValuePair<int, Soul> data in GAME.GetInstance().getSelectedCharacterInfo().EquipSkillSoulDic)
            {
                souls.Add(data.Value);
            }

            foreach (KeyValuePair<int, Soul> data in GAME.GetInstance().getSelectedCharacterInfo().EquipSubSoulDic)
            {
                subSouls.Add(data.Value);
            }
        }

		// ActiveSkillBuffInfo is initialized before any buff slot is written below.
		GAME.GetInstance ().ActiveSkillBuffInfo.Initialize ();

        // Only indices 0 to 3 are cleared and zeroed; index 4 and index 5 are left to
        // InitServiceSkillButton and InitRollingButton.
        for (int i = 0; i < 4; i++) 
        {
			SkillSlot [i].SlotDelete (SkillSlot [i].ReceiveSoul);
			GAME.GetInstance().SkillButton [i] = 0;
		}

		// Apc may be null (the player has no AutoSkillPC), and every write to it below is guarded.
		AutoSkillPC Apc = GAME.GetInstance ().Player.gameObject.GetComponent<AutoSkillPC> ();

		int index;
        // index selects the column of a SOUL_Dic row that holds the skill ID. The class passed to
        // GetPrimarySkillIndex differs by mode: ClassType in the tutorial, ClassType + 1 in
        // SCENE_TEST, and the selected character's class otherwise.
        if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.TUTORIAL)
        {
            index = GAME.GetInstance().SoulMgr.GetPrimarySkillIndex(ClassType);
        }
        else if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.SCENE_TEST)
        {
            index = GAME.GetInstance().SoulMgr.GetPrimarySkillIndex(ClassType + 1);
        }
        else
        {
            index = GAME.GetInstance().SoulMgr.GetPrimarySkillIndex(GAME.GetInstance().getSelectedCharacterInfo().nClassType);
        }
        for (int i = 0; i < souls.Count; i++)
        {
			// && binds tighter than ||, so a soul passes either way. The first way needs equip
			// slot 1 to 4, an ACTIVE card, login and a mode other than tutorial. The second needs
			// tutorial, no login or SCENE_TEST, plus an ACTIVE card. Example: a logged-in scenario
			// soul in slot 5 fails the first test and the second too.
			if (souls [i].nEquipSlot >0 && souls [i].nEquipSlot<5 && (souls [i].eCardType == CALRERO.SLOT_STATE.ACTIVE) && (GAME.GetInstance().IsLogin && GAME.GetInstance ().playMode != CALRERO.PLAY_MODE.TUTORIAL) || 
                ((GAME.GetInstance ().playMode == CALRERO.PLAY_MODE.TUTORIAL ||GAME.GetInstance().IsLogin == false || GAME.GetInstance().playMode == CALRERO.PLAY_MODE.SCENE_TEST)&& souls[i].eCardType == CALRERO.SLOT_STATE.ACTIVE)) 
            {
				
				// In this row, linedata[index] is the skill ID and linedata[3] is the soul group
				// ID.
				linedata = Data.GetInstance ().SOUL_Dic [souls [i].nSoulID];

				// Equip slot n writes array index n - 1; for example, nEquipSlot 3 fills
				// SkillButton[2] and SkillSlot[2]. The shared star level is stored as 1 here,
				// while Apc below receives the soul's own nStarLevel.
				GAME.GetInstance ().SkillButton [souls [i].nEquipSlot-1] = int.Parse (linedata [index]);
				GAME.GetInstance ().SkillButtonLinkedLevel [souls [i].nEquipSlot-1] = souls [i].nLevel;
				GAME.GetInstance ().SkillButtonSoulGroupID [souls [i].nEquipSlot-1] = int.Parse (Data.GetInstance ().SOUL_Dic [souls [i].nSoulID] [3]);
				GAME.GetInstance().SkillButtonSoulStarLevel[souls[i].nEquipSlot - 1] = 1;
				GAME.GetInstance ().SkillButtonCoolTime [souls [i].nEquipSlot-1] = souls [i].fReduceCoolTime;

                // The evolution row for this soul and star level; its column 2 feeds
                // GetBuffIDInSkillLevel below.
                List<string> strInfo = GAME.GetInstance().SoulMgr.GetEvolutionDataWithSoulID(souls[i].nSoulID, souls[i].nStarLevel);

				//info structure
				if (Apc != null) {
					Apc.strBtnInfo [souls [i].nEquipSlot - 1].SkillIndex = int.Parse (linedata [index]);
					Apc.strBtnInfo [souls [i].nEquipSlot - 1].SoulLevel = souls [i].nLevel;
                    Apc.strBtnInfo[souls[i].nEquipSlot - 1].SoulStarLevel = souls[i].nStarLevel;
                    Apc.strBtnInfo [souls [i].nEquipSlot - 1].nSoulGroupID = int.Parse (linedata [3]);
				}

	            SkillSlot [souls [i].nEquipSlot-1].InitSkillSlot (souls [i],souls[i].nEquipSlot, true);


                // The SKILL_Dic row is keyed by the skill ID just stored, and supplies MP cost,
                // type, special flag, group and buff for the slot.
                List<string> skillInfo = Data.GetInstance().SKILL_Dic[GAME.GetInstance().SkillButton[souls[i].nEquipSlot - 1]];
                
                SkillSlot[souls[i].nEquipSlot - 1].nNeedMP = int.Parse(skillInfo[(int)CALRERO.SKILL_INFO.MP]);

                if(Apc) {
                    Apc.strBtnInfo[souls[i].nEquipSlot - 1].nNeedMP = int.Parse(skillInfo[(int)CALRERO.SKILL_INFO.MP]);
                    Apc.SetSkillType(souls[i].nEquipSlot - 1, skillInfo[(int)CALRERO.SKILL_INFO.HON_TYPE]);
                }

                // An MPRecovery skill is checked differently in CheckSKillButtonEnableByMP: it
                // stays enabled unless the MP adjustment is negative.
                if (skillInfo[(int)CALRERO.SKILL_INFO.SPECIAL].Equals("MPRecovery"))
                {
                    SkillSlot[souls[i].nEquipSlot - 1].bMpRecovery = true;

                    if(Apc != null) {
                        Apc.strBtnInfo[souls[i].nEquipSlot - 1].bMpRecovery = true;
                    }
                }
                SkillSlot[souls[i].nEquipSlot - 1].skillgroup = int.Parse(skillInfo[(int)CALRERO.SKILL_INFO.SKILL_GROUP]);

                if(Apc != null) {
                    Apc.strBtnInfo[souls[i].nEquipSlot - 1].nSkillGroup = int.Parse(skillInfo[(int)CALRERO.SKILL_INFO.SKILL_GROUP]);
                }


                // Buff info for the slot is keyed by the same skill ID and the soul's level.
                GAME.GetInstance ().ActiveSkillBuffInfo [souls [i].nEquipSlot -1].SkillIndex =int.Parse (linedata [index]);
				GAME.GetInstance ().ActiveSkillBuffInfo [souls [i].nEquipSlot -1].SkillLevel = souls[i].nLevel;

				//스킬 자체에 달려있는 버프시스템(레벨에 따라 값이 변화하지 않는 버프)
				if (!skillInfo [(int)CALRERO.SKILL_INFO.BUFF].Equals("0"))
					GAME.GetInstance ().SetBuffIndex (souls [i].nEquipSlot-1, int.Parse (skillInfo [(int)CALRERO.SKILL_INFO.BUFF]));

				//스킬 레벨 증가에 따른 버프
				int buffvalue = GAME.GetInstance ().SoulMgr.GetBuffIDInSkillLevel (int.Parse (strInfo [2]), souls [i].nLevel,ClassType);
				// A zero result means the skill has no level-based buff, and nothing is
				// registered.
				if(!buffvalue.Equals(0))
					GAME.GetInstance ().SetBuffIndex (souls[i].nEquipSlot-1, buffvalue);

				//초월 아이템으로 인한 버프
				if (souls [i].BuffIndexList.Count != 0) {
					for (int j = 0; j < souls [i].BuffIndexList.Count; j++)
						GAME.GetInstance ().SetBuffIndex (souls [i].nEquipSlot-1, souls [i].BuffIndexList[j]);
				}

                // 서큐버스 장착시 버프 풀리던 부분 추가.
                GAME.GetInstance().SetBuffIndex(souls[i].nEquipSlot - 1, souls[i].nEpicBuffID);
                GAME.GetInstance().SetBuffIndex(souls[i].nEquipSlot - 1, souls[i].nMagicBuffID);
                GAME.GetInstance().SetBuffIndex(souls[i].nEquipSlot - 1, souls[i].nRareBuffID);

                // In the tutorial each filled slot is forced inactive, as is the rolling slot in
                // InitRollingButton.
                if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.TUTORIAL)
                    SkillSlot[souls[i].nEquipSlot - 1].SetForceActive(false);
			}
            else if (souls[i].nEquipSlot > 0 && souls[i].eCardType == CALRERO.SLOT_STATE.PASSIVE)
            {
                // Passive cards in souls, with any positive equip slot, add their buff to index 0.
                // The SOUL_PASSIVE_Dic column is picked by class.
                linedata = Data.GetInstance().SOUL_PASSIVE_Dic[souls[i].nSoulID];
                GAME.GetInstance().SetBuffIndex(0, int.Parse(linedata[GAME.GetInstance().SoulMgr.GetSubSoulBuffIndexByClass(ClassType)]));
            }
        }


        // Sub souls add their passive buffs to index 0 outside the tutorial only.
        if (GAME.GetInstance().playMode != CALRERO.PLAY_MODE.TUTORIAL)
        {
            for (int i = 0; i < subSouls.Count; i++)
            {
                linedata = Data.GetInstance().SOUL_PASSIVE_Dic[subSouls[i].nSoulID];
                GAME.GetInstance().SetBuffIndex(0, int.Parse(linedata[GAME.GetInstance().SoulMgr.GetSubSoulBuffIndexByClass(ClassType)]));
            }
        }

        // SaveHon and SetPassiveEffectID(false) run after all soul and passive buffs are
        // registered. The mode buffs from GBuffInfo are added after them.
        PlayerPawn.GetComponent<PlayerController>().SaveHon();
		PlayerPawn.BuffController.SetPassiveEffectID (false);

		//플레이모드 & 서브모드 별로 추가되는 버프정보
		if (GAME.GetInstance ().GBuffInfo.Buff1ID != 0) {
			GAME.GetInstance ().SetBuffIndex (0, GAME.GetInstance ().GBuffInfo.Buff1ID);
		}
		if (GAME.GetInstance ().GBuffInfo.Buff2ID != 0) {
			GAME.GetInstance ().SetBuffIndex (0, GAME.GetInstance ().GBuffInfo.Buff2ID);
		}
	}

    /// <summary>
    /// Index 5 always holds the class rolling skill: 11000, 21000 or 31000 for CODE 1, 2 or 3. For
    /// any other CODE, the previous SkillButton[5] value is looked up unchanged.
    /// </summary>
    public void InitRollingButton() {

        if (PlayerPawn.CODE == 1)
            GAME.GetInstance().SkillButton[5] = 11000;
        else if (PlayerPawn.CODE == 2)
            GAME.GetInstance().SkillButton[5] = 21000;
        else if (PlayerPawn.CODE == 3)
            GAME.GetInstance().SkillButton[5] = 31000;
        
        List<string> skillInfo = Data.GetInstance().SKILL_Dic[GAME.GetInstance().SkillButton[5]];

        // The rolling skill is always level 1. Unlike the soul buttons, it gets no AutoSkillPC
        // entry here.
        GAME.GetInstance().SkillButtonLinkedLevel[5] = 1;
        GAME.GetInstance().ActiveSkillBuffInfo[5].SkillIndex = GAME.GetInstance().SkillButton[5];
        GAME.GetInstance().ActiveSkillBuffInfo[5].SkillLevel = 1;
        SkillSlot[5].nNeedMP = int.Parse(skillInfo[(int)CALRERO.SKILL_INFO.MP]);


        // "0" in the BUFF column means the skill carries no buff.
        if (!skillInfo[(int)CALRERO.SKILL_INFO.BUFF].Equals("0"))
            GAME.GetInstance().SetBuffIndex(5, int.Parse(skillInfo[(int)CALRERO.SKILL_INFO.BUFF]));

        SkillSlot[5].InitSkillSlotUsable();

        if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.TUTORIAL)
            SkillSlot[5].SetForceActive(false);
    }
 
    /// <summary>
    /// Turns on the fifth button and fills index 4 from the service card values copied in Start.
    /// The selected character's level is used as the soul level and the star level is fixed at 5.
    /// </summary>
    public void InitServiceSkillButton()
    {
        UIControl.SkillSlot5Active();

        List<string> linedata;

        AutoSkillPC Apc = GAME.GetInstance().Player.gameObject.GetComponent<AutoSkillPC>();

        

        // A temporary Soul used only to initialize the slot and look up evolution data; nEquipSlot
        // is set to 4 and the slot index used is also 4.
        Soul ServiceCard = new Soul();
        ServiceCard.nSoulID = PicServiceCard;
        ServiceCard.nEquipSlot = 4;
        
        
        // The same column rule as InitSKillButton's default path: linedata[index] is the skill ID
        // and linedata[3] the soul group.
        linedata = Data.GetInstance().SOUL_Dic[PicServiceCard];
        int index = GAME.GetInstance().SoulMgr.GetPrimarySkillIndex(GAME.GetInstance().getSelectedCharacterInfo().nClassType);
        


        GAME.GetInstance().SkillButton[4] = int.Parse(linedata[index]);
        GAME.GetInstance().SkillButtonLinkedLevel[4] = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
        GAME.GetInstance().SkillButtonSoulGroupID[4] = int.Parse(linedata[3]);
        GAME.GetInstance().SkillButtonSoulStarLevel[4] = 5;
        GAME.GetInstance().ActiveSkillBuffInfo[4].SkillIndex = int.Parse(linedata[index]);
        GAME.GetInstance().ActiveSkillBuffInfo[4].SkillLevel = GAME.GetInstance().getSelectedCharacterInfo().nLevel;

        

        if (Apc != null)
        {
            Apc.strBtnInfo[4].SkillIndex = int.Parse(linedata[index]);
            Apc.strBtnInfo[4].SoulLevel = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
            Apc.strBtnInfo[4].nSoulGroupID = int.Parse(linedata[3]);
            Apc.strBtnInfo[4].SoulStarLevel = 5;
        }
        
        ServiceCard.nCID= GAME.GetInstance().getSelectedCharacterInfo().nCID;
        ServiceCard.nGrade = ServiceCardGrade;
        ServiceCard.nStarLevel = ServiceCardStarLevel;
        ServiceCard.nLevel = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
        ServiceCard.nMagicBuffID = ServiceCardBuff1;
        ServiceCard.nRareBuffID = ServiceCardBuff2;
        ServiceCard.nEpicBuffID = ServiceCardUnique;


        SkillSlot[4].InitSkillSlot(ServiceCard, 4, true);

        
        // Evolution data uses the service card's star level, and its column 2 feeds the
        // level-based buff below.
        List<string> strInfo2 = GAME.GetInstance().SoulMgr.GetEvolutionDataWithSoulID(ServiceCard.nSoulID, ServiceCard.nStarLevel);

        List<string> skillInfo = Data.GetInstance().SKILL_Dic[GAME.GetInstance().SkillButton[4]];

        SkillSlot[4].nNeedMP = int.Parse(skillInfo[(int)CALRERO.SKILL_INFO.MP]);

        if (skillInfo[(int)CALRERO.SKILL_INFO.SPECIAL].Equals("MPRecovery"))
        {
            SkillSlot[4].bMpRecovery = true;

            if (Apc != null)
            {
                Apc.strBtnInfo[4].bMpRecovery = true;
            }
        }
        SkillSlot[4].skillgroup = int.Parse(skillInfo[(int)CALRERO.SKILL_INFO.SKILL_GROUP]);

        if (Apc)
        {
            Apc.strBtnInfo[4].nNeedMP = int.Parse(skillInfo[(int)CALRERO.SKILL_INFO.MP]);
            Apc.SetSkillType(4, skillInfo[(int)CALRERO.SKILL_INFO.HON_TYPE]);

            Apc.strBtnInfo[4].nSkillGroup = int.Parse(skillInfo[(int)CALRERO.SKILL_INFO.SKILL_GROUP]);
        }

        // Only the skill's own BUFF value is checked for "0". The two service buffs and the BUFF2
        // column are passed to SetBuffIndex as they are.
        if (!skillInfo[(int)CALRERO.SKILL_INFO.BUFF].Equals("0"))
            GAME.GetInstance().SetBuffIndex(4, int.Parse(skillInfo[(int)CALRERO.SKILL_INFO.BUFF]));

        int buffvalue = GAME.GetInstance().SoulMgr.GetBuffIDInSkillLevel(int.Parse(strInfo2[2]), ServiceCard.nLevel, GAME.GetInstance().getSelectedCharacterInfo().nClassType);
        if (!buffvalue.Equals(0))
            GAME.GetInstance().SetBuffIndex(4, buffvalue);
        GAME.GetInstance().SetBuffIndex(4, ServiceCardBuff1);
        GAME.GetInstance().SetBuffIndex(4, ServiceCardBuff2);
        GAME.GetInstance().SetBuffIndex(4, int.Parse(skillInfo[(int)CALRERO.SKILL_INFO.BUFF2]));
        
        // The skill is preloaded, and SetPassiveEffectID is called with true here, whereas
        // InitSKillButton passes false.
        PlayerPawn.GetComponent<PlayerController>().PreloadHon(GAME.GetInstance().SkillButton[4]);
        
        PlayerPawn.BuffController.SetPassiveEffectID(true);
    }

	/// <summary>
	/// Enables or disables all six skill buttons against current MP. With bForce every button is
	/// enabled without checks.
	/// </summary>
	public void CheckSKillButtonEnableByMP(bool bForce=false)
	{
		for (int i = 0; i < 6; i++) {
			if (bForce) {
				SkillSlot [i].ButtonEnableChange (true);
				continue;
			}

			// The MP adjustment is the sum of the MPValue and MPValueBubble skill buffs for the
			// slot's skill group.
			MpbuffValue = PlayerPawn.GetSkillBuffValue ("MPValue", SkillSlot [i].skillgroup);
			MpbuffValue += PlayerPawn.GetSkillBuffValue ("MPValueBubble", SkillSlot [i].skillgroup);

			// For an MPRecovery skill, a non-negative adjustment always enables it. Otherwise MP
			// must reach -(nNeedMP + adjustment). Example: nNeedMP 10 and adjustment -30 give -(10
			// - 30) = 20, so the button is off while MP is below 20.
			if(SkillSlot[i].bMpRecovery)
			{
				if (MpbuffValue >= 0) {
					SkillSlot [i].ButtonEnableChange (true);
					continue;
				} else {
					if (PlayerPawn.stat.MP < -(SkillSlot [i].nNeedMP + MpbuffValue)) {
						SkillSlot [i].ButtonEnableChange (false);
						continue;
					} else {
						SkillSlot [i].ButtonEnableChange (true);
						continue;
					}
				}
			}
			else
			{
				// While a skill is in use, a slot whose group matches it is skipped when that
				// skill's series order is 1, leaving the button's state as it was.
				if (GAME.GetInstance ().Player.nUseSkillIndex != 0) {
					List<string> activedata = Data.GetInstance ().SKILL_Dic [GAME.GetInstance ().Player.nUseSkillIndex];
	                if (SkillSlot [i].skillgroup == int.Parse (activedata [(int)CALRERO.SKILL_INFO.SKILL_GROUP])
	                    && int.Parse (activedata [(int)CALRERO.SKILL_INFO.SKILl_SERIES_SKILL_ORDER]) == 1) {
						continue;
					}
				}

				// An ordinary skill needs MP of at least nNeedMP plus the adjustment; for example,
				// nNeedMP 30 with adjustment -5 needs 25 MP.
				if (PlayerPawn.stat.MP < SkillSlot [i].nNeedMP + MpbuffValue) {
					SkillSlot [i].ButtonEnableChange (false);
					continue;
				} else {
					SkillSlot [i].ButtonEnableChange (true);
				}
			}


		}
	}

	/// <summary>
	/// Starts or ends the click visual on one slot; nIndex is the 0-based slot index.
	/// </summary>
	public void SetClickButton(int nIndex, bool bEnable){
		if (bEnable)
			SkillSlot [nIndex].StartClickButton ();
		else
			SkillSlot [nIndex].EndClickButton ();
	}

	#region ComboManage
	/// <summary>
	/// Counts are only queued here; ShowComboByTIme shows them later, one per pacing step, so rapid
	/// hits are displayed in order rather than skipped.
	/// </summary>
	public void Combo(int ncount)
	{
		HitList.Enqueue (ncount);
	}

	public void ComboTimeOut ()
	{
		bComboTimeOut = true;
	}

	/// <summary>
	/// Called from Update. It places the combo panel, hides it after a timeout, and on each pacing
	/// step shows at most one queued count.
	/// </summary>
	public void ShowComboByTIme()
	{
		if (UIControl == null || UIControl.ComboPanel == null || HitList == null)
			return;
		if (UIControl.CharChangerObj.activeSelf)
		{
			if (UIControl.ComboPanel.transform.localPosition != MovePos)
				UIControl.ComboPanel.transform.localPosition = MovePos;
		}
		else
		{
			if (UIControl.ComboPanel.transform.localPosition != OriPos)
				UIControl.ComboPanel.transform.localPosition = OriPos;
		}

        // The timeout hides the panel only after every queued count has been shown.
        if (bComboTimeOut && HitList.Count == 0 && UIControl.ComboPanel.activeSelf) {
			bComboTimeOut = false;
            UIControl.ComboPanel.SetActive (false);
		}

		// Only the call where the counter equals 0.3 dequeues; every other call adds 0.1. The
		// counter is reset to zero after that call, even when the queue was empty.
		if (fComboManageTime== 0.3f) {
			if(HitList.Count != 0)
			{
				int count = HitList.Dequeue ();
				// A positive count shows the panel, writes the number and shakes the panel. A
				// count of zero or below hides the panel. ComboLabel is looked up lazily if
				// makePlayerUI did not find it.
				if(count > 0 )
				{
                    if(UIControl.ComboPanel.activeSelf == false)
                        UIControl.ComboPanel.SetActive(true);

                    if (!ComboLabel)
						ComboLabel = UIControl.ComboPanel.GetComponentInChildren<UILabel>();

					ComboLabel.text = count.ToString();
                    UIControl.ComboPanel.GetComponent<ObjShake>().Shake();

                }
				else
				{
				    UIControl.ComboPanel.SetActive(false);

                }
			}

			fComboManageTime = 0f;
		}
		else
		{
			fComboManageTime += 0.1f;
		}
	}
	#endregion

	#region BossManage
	/// <summary>
	/// Loads the boss gauge, registers it with MissionChecker as BossHPGage, writes the name into
	/// BOSSLabel_Info and parents it under AnchorTop. The Level argument is not used.
	/// </summary>
	public void spawnBossInfo(string Name, string Level)
	{


        BossInfo = (GameObject)ResManager.Instance.Load("UI/UI_BossInfo");
        GAME.GetInstance().GetComponent<MissionChecker>().BossHPGage = BossInfo;

        UILabel[] label = BossInfo.GetComponentsInChildren<UILabel>();

        for(int i = 0; i< label.Length; i++)
        {
            if(label[i].name == "BOSSLabel_Info")
            {
                label[i].text = Name;
            }
        }

		// Scale and position are reset after parenting, so the gauge sits at the anchor at its
		// prefab size.
		BossInfo.transform.parent = UINetManager.GetInstance ().IngameBattle.transform.Find ("AnchorTop");
		BossInfo.transform.localPosition = Vector3.zero;
		BossInfo.transform.localScale = Vector3.one;

        // The slider is looked up by a coroutine rather than here; until it is found, BossHP falls
        // back to MissionChecker's BossHPGage.
        StartCoroutine(DelaySetHPBar(BossInfo));
	}

    /// <summary>
    /// Checks every 0.1 seconds for a UISlider under the gauge and stores the first one found.
    /// While gage is null it keeps waiting.
    /// </summary>
    IEnumerator DelaySetHPBar(GameObject gage)
    {
        var bLoop = true;
        while(bLoop)
        {
            yield return new WaitForSeconds(0.1f);
            if(gage != null)
            {
                if(gage.GetComponentInChildren<UISlider>())
                {
                    BossHPbar = gage.GetComponentInChildren<UISlider>();
                    bLoop = false;
                    yield break;
                }
            }
        }
    }


	/// <summary>
	/// If no bar is cached yet, the gauge is taken from MissionChecker; when that is also missing,
	/// the call does nothing. A value of exactly 0 sets the bar, then destroys the gauge and clears
	/// BossInfo.
	/// </summary>
	public void BossHP(float fHP)
	{
        if (BossHPbar == null)
        {
            BossInfo = GAME.GetInstance().GetComponent<MissionChecker>().BossHPGage;
            if (BossInfo == null)
            {
                return;
            }
            else
            {
                BossHPbar = BossInfo.GetComponentInChildren<UISlider>();
            }
        }

        BossHPbar.value = fHP;

        if (fHP == 0f)
        {
            Destroy(BossInfo);
            BossInfo = null;
        }
	}

	#endregion

	/// <summary>
	/// Mathf.Lerp clamps t to 0..1, so the alpha is 1 - t; for example, t 0.25 gives 0.75. Only
	/// when t reaches 1 does the alpha hit 0, and then the flag and t are reset.
	/// </summary>
	void FadeOut(){

		float result = 0f;

		result = Mathf.Lerp (1f, 0f, t);
		ImageMessagePanel.alpha = result;

		if (result == 0f) {
			bOutStart = false;
			t = 0f;
		}
	}

	/// <summary>
	/// Shows the image message: it returns when the HUD is inactive or the label is empty,
	/// activates the message object, plays fade-in tweens and the scale tween, then schedules the
	/// fade-out.
	/// </summary>
	public void MessagePanelFadeout()
	{

		if (!UIControl.gameObject.activeSelf)
			return;

		if (ImageMessageLabel.text.Length == 0)
			return;

		if (ImageMessageLabel.text.Equals(string.Empty))
			return;

        if (!UIControl.ImageMessage.activeSelf)
        {
            UIControl.ImageMessage.SetActive(true);
        }

        // Alpha tweens are split by tweenGroup: group 0 plays here to show the message, and group
        // 1 is played by MessagePanelOut to hide it.
        TweenAlpha[] tweens = UIControl.ImageMessage.GetComponentsInChildren<TweenAlpha>();

        foreach (var tw in tweens)
        {
            if (tw.tweenGroup == 0)
            {
                tw.PlayForward();
            }
        }

        TweenScale tw1 = UIControl.ImageMessage.GetComponentInChildren<TweenScale>();

        if (tw1)
        {
            tw1.PlayForward();
        }

        StartCoroutine(MessagePanelOut());
	}

    /// <summary>
    /// After 3 seconds, the group 1 alpha tweens play, and after another 0.3 seconds the label is
    /// cleared. An empty label at the 3-second mark ends the coroutine without fading. Clearing the
    /// label also makes later MessagePanelFadeout calls return early until new text is set.
    /// </summary>
    IEnumerator MessagePanelOut()
    {
        yield return new WaitForSeconds(3.0f);

        if (ImageMessageLabel.text.Equals(string.Empty))
            yield break;

        if (UIControl == null)
            yield break;

        TweenAlpha[] tweens = UIControl.ImageMessage.GetComponentsInChildren<TweenAlpha>();
        foreach (var tw in tweens)
        {
            if (tw.tweenGroup == 1)
            {
                tw.PlayForward();
            }
        }

        yield return new WaitForSeconds(0.3f);

        ImageMessageLabel.text = string.Empty;
    }

	/// <summary>
	/// The float cast makes the ratio fractional. For example, HP 45 of 500 gives 9 percent, under
	/// 10, so the warning object is shown.
	/// </summary>
	public void CheckWarningState()
	{
        if (!UIControl)
            return;
        
		if((PlayerPawn.stat.HP / (float)PlayerPawn.stat.HPMax)*100 < 10)
		{
            UIControl.Warnig.SetActive(true);
		}
		else
		{
            UIControl.Warnig.SetActive(false);
		}
	}

	/// <summary>
	/// Potion buttons always report unusable; otherwise the slot's own flag is returned.
	/// </summary>
	public bool ButtonUsable(int buttonindex, bool bPotion = false)
	{
		if (!bPotion) {
			return SkillSlot [buttonindex].bButtonUsable;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Affects only the four soul slots, 0 to 3; the service and rolling slots are not touched.
	/// </summary>
	public void ButtonForceActive(bool bUse)
	{
        if (!UIControl)
            return;

        for (int i = 0; i < 4; i++)
        {
            SkillSlot[i].SetForceActive(bUse);
        }
    }

	/// <summary>
	/// The potion branch does nothing, so only skill slots start a cooldown.
	/// </summary>
	public void StartCooltime(int buttonindex, float cooltime, bool bPotion = false)
	{
        if (!UIControl)
            return;

        if (!bPotion) {
			SkillSlot [buttonindex].StartCooltime (cooltime, false);
		} else {
			//potion cooltime.
		}
	}

	public bool ButtonInCooltime(int buttonindex)
	{
		if (SkillSlot [buttonindex].bCooltime){
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Slot index 4 is skipped while the fifth button is hidden, which is until
	/// InitServiceSkillButton calls SkillSlot5Active.
	/// </summary>
	public void ResetCooltime(int buttonindex,bool bFlag=true)
	{
		if (buttonindex == 4 && !UIControl.SkillButton5.activeSelf)
			return;

		SkillSlot [buttonindex].ClearCooltime (bFlag);
	}

	/// <summary>
	/// The three Auto sprites are shown one at a time: pressed shows the over sprite, and release
	/// shows either the on or the off sprite. All three methods return when AutoOver was never
	/// found.
	/// </summary>
	public void AutoPressed()
	{
		if (AutoOver == null)
			return;
		AutoOver.enabled = true;
		AutoOn.enabled = false;
		AutoOff.enabled = false;
	}
	public void AutoReleasedOn()
	{
		if (AutoOver == null)
			return;
		
		AutoOver.enabled = false;
		AutoOn.enabled = true;
		AutoOff.enabled = false;
	}
	public void AutoReleasedOff()
	{
		if (AutoOver == null)
			return;
		
		AutoOver.enabled = false;
		AutoOn.enabled = false;
		AutoOff.enabled = true;
	}

    /// <summary>
    /// Shows the pressed overlay; FeverReleased hides it and starts the player's fever.
    /// </summary>
    public void FeverPressed()
    {
        FeverOver.enabled = true;
    }

    public void FeverReleased()
    {
        FeverOver.enabled = false;
        GAME.GetInstance().Player.StartFever();
        
    }

    /// <summary>
    /// Sets the fill fraction of the FeverFront sprite.
    /// </summary>
    public void SetFeverGage(float value)
    {
        Fevergage.fillAmount = value;
    }

    /// <summary>
    /// Toggles FeverRing and the ready effect together; it returns when UIControl is missing.
    /// </summary>
    public void FeverBloodOn(bool bUse)
    {
        if (!UIControl)
            return;

        if (bUse)
        {
            FeverRing.enabled = true;
            UIControl.FeverReadyEffect.SetActive(true);
        }
        else
        {
            FeverRing.enabled = false;
            UIControl.FeverReadyEffect.SetActive(false);
        }
    }

    /// <summary>
    /// The combo display only advances while UIControl is set.
    /// </summary>
    void Update()
    {
        if (UIControl)
        {
            ShowComboByTIme();
        }
            
    }

    /// <summary>
    /// value is 1-based, so 1 lights Point0. An already lit point returns early, so the increase
    /// effect plays once per change and only while CharInfo is visible.
    /// </summary>
    public void BubbleOn(int value)
    {
        if (bubbleCheck[value-1].enabled)
            return;
        bubbleCheck[value-1].enabled = true;

        if(UIControl.CharInfo.activeSelf == true)
        {
            UIControl.BubbleIncreaseEft[value - 1].SetActive(true);
            UIControl.BubbleIncreaseEft[value - 1].GetComponent<EffectControllor>().StartCoroutine(UIControl.BubbleIncreaseEft[value - 1].GetComponent<EffectControllor>().ActiveCheck());
        }
    }

    /// <summary>
    /// Hides every lit point and plays the decrease effect for each one while CharInfo is visible.
    /// Points already off are skipped.
    /// </summary>
    public void BubbleOff()
    {
        for (int i = 0; i < 5; i++)
        {
            if (bubbleCheck[i].enabled)
            {
                bubbleCheck[i].enabled = false;

                if (UIControl.CharInfo.activeSelf == true)
                {
                    UIControl.BubbleDecreaseEft[i].SetActive(true);
                    UIControl.BubbleDecreaseEft[i].GetComponent<EffectControllor>().StartCoroutine(UIControl.BubbleDecreaseEft[i].GetComponent<EffectControllor>().ActiveCheck());
                }
            }
        }
    }

    /// <summary>
    /// The cast applies before the division. Example: 125.7 becomes 125, giving 2 minutes and 5
    /// seconds, shown as "02 : 05". Values under 10 get a leading zero; 100 minutes or more show
    /// three digits.
    /// </summary>
    public void SetTime(float fTime)
    {
        int nTime1 = (int)fTime / 60;
        int nTime2 = (int)fTime % 60;
        string strTime1 = nTime1 >= 10 ? nTime1.ToString() : "0" + nTime1;
        string strTime2 = nTime2 >= 10 ? nTime2.ToString() : "0" + nTime2;

        string str = strTime1 + " : " + strTime2;
        // The text is written through PlayerPawn.PlayerUi rather than this instance's own field,
        // and only when every link in that chain is set.
        if(PlayerPawn != null && PlayerPawn.PlayerUi != null && PlayerPawn.PlayerUi.MissionInfo != null)
            PlayerPawn.PlayerUi.MissionInfo.text = str;
    }

    /// <summary>
    /// Shows the localized start text on ReadyCount, then hides the whole label after the given
    /// number of seconds.
    /// </summary>
    public void ShowStartLabel(float duration)
    {
        ReadyCount.text = Data.GetString_UI("STRING_UI_PARTY_DUNGEON_START");
        StartCoroutine(CoHideStartLabel(duration));
    }

    IEnumerator CoHideStartLabel(float duration)
    {
        yield return new WaitForSeconds(duration);
        ReadyCount.gameObject.SetActive(false);
    }

    /// <summary>
    /// Party dungeons use the party gauge group, and every other sub mode uses the guild-war group.
    /// </summary>
    public void CalcHP(uint uiEntity, float fValue)
    {
        if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY)
            UIControl.HPForPartyDungeon.GetComponent<HPGageGroupControl>().SetGaugeValue(uiEntity, fValue);
        else
            UIControl.HPForGuildWar.GetComponent<HPGageGroupControl>().SetGaugeValue(uiEntity, fValue);
    }

    /// <summary>
    /// Adds one entity to the gauge group for the current sub mode, skipping entities NetClient
    /// reports as invalid. The saved HP percentage is applied only in multiplayer mode when
    /// resetHpFromSave is true.
    /// </summary>
    private void SetGroupEntity(JoinMultiData mcdata, bool resetHpFromSave = false, bool bSameTeam = true)
    {
        HPGageGroupControl hpControl = null;

        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY)
            hpControl = UIControl.HPForPartyDungeon.GetComponent<HPGageGroupControl>();
        else
            hpControl = UIControl.HPForGuildWar.GetComponent<HPGageGroupControl>();

        if (hpControl != null)
        {
            if (NetClient.GetInstance().isValidEntity(mcdata.scJoinMultiData.Entity))
            {
                hpControl.AddPlayer(mcdata.scJoinMultiData.Entity, mcdata.GetCurCharacter().code, mcdata.scJoinMultiData.userName, bSameTeam);

                if (GAME.GetInstance().isMultiPlayMode() && resetHpFromSave)
                {
                    float hpPer = NetClient.GetInstance().multiCharManager.GetCurHpPer(mcdata.scJoinMultiData.Entity);
                    hpControl.SetGaugeValue(mcdata.scJoinMultiData.Entity, hpPer);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the gauge group in multiplayer only. Party mode adds every joined character except
    /// the local entity. Guild team mode adds same-team members first, then enemies with bSameTeam
    /// false.
    /// </summary>
    public void CheckAndMakeMultiPlayerUI(bool resetHpFromSave)
    {
        if (GAME.GetInstance().isMultiPlayMode())
        {
            if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY)
            {
                UIControl.HPForPartyDungeon.GetComponent<HPGageGroupControl>().InitHPgageGroup();

                foreach (JoinMultiData mcdata in NetClient.GetInstance().multiCharManager.dic.Values)
                {
                    if (mcdata.scJoinMultiData.Entity != NetClient.GetInstance().myEntity)
                    {
                        SetGroupEntity(mcdata, resetHpFromSave);
                    }
                }
            }
            else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
            {
                UIControl.HPForGuildWar.GetComponent<HPGageGroupControl>().InitHPgageGroup();

                List<JoinMultiData> sameTeamData = NetClient.GetInstance().GetSameTeamJoinData();
                foreach (JoinMultiData mcdata in sameTeamData)
                {
                    SetGroupEntity(mcdata, resetHpFromSave);
                }

                List<JoinMultiData> enemyTeamData = NetClient.GetInstance().GetEnemyTeamJoinData();
                foreach (JoinMultiData mcdata in enemyTeamData)
                {
                    SetGroupEntity(mcdata, resetHpFromSave, false);
                }
            }
        }
    }

    /// <summary>
    /// Updates the gauge for an entity whose character changed; the group is chosen by sub mode as
    /// in CalcHP.
    /// </summary>
    public void ChangeCharacter(uint entity, int classcode, float hpPer)
    {
        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY)
            UIControl.HPForPartyDungeon.GetComponent<HPGageGroupControl>().changeCharacter(entity, classcode, hpPer);
        else
            UIControl.HPForGuildWar.GetComponent<HPGageGroupControl>().changeCharacter(entity, classcode, hpPer);
    }

    /// <summary>
    /// The party group is used only in party mode while its gauge is active. Otherwise the
    /// guild-war group is used when it is active and its HPGageGroupControl exists.
    /// </summary>
    public void RemoveCharacter(uint entity)
    {
        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY && UIControl.HPForPartyDungeon.activeSelf)
            UIControl.HPForPartyDungeon.GetComponent<HPGageGroupControl>().RemoveCharacter(entity);
        else if (UIControl.HPForGuildWar.activeSelf && UIControl != null &&
                 UIControl.HPForGuildWar != null &&
                 UIControl.HPForGuildWar.GetComponent<HPGageGroupControl>() != null)
            UIControl.HPForGuildWar.GetComponent<HPGageGroupControl>().RemoveCharacter(entity);
    }
}
