/*
 * Drives the soul detail window, either as a page inside SoulControl or as a standalone popup.
 * InitSoulInfo takes a Soul and hands it to the SoulInfo, skill, equipment, function-button and
 * ability sub-panels, loading its table row into SoulData. The grade-up and star-up effects lock
 * the buttons and schedule timed coroutines: they refresh the panel with the changed soul, then
 * open a result popup. OnClickClose sends any pending level-up or equip-change request held in
 * SoulMgr and resets that shared state. It then either hands control back to the SoulControl
 * window or destroys this object. GetInstance exposes the enabled instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CALRERO;

public class SoulInfoControl : MonoBehaviour
{
	/// <summary>
	/// Set in OnEnable and cleared in OnDisable, so GetInstance returns null while no instance is
	/// enabled.
	/// </summary>
	private static SoulInfoControl _instance = null;
	
	public UILabel	Title;
	public SoulInfo	Info;
	public SoulSkillInfo SkillInfo;
	public SoulEquipControl SoulEquip;
	public SoulInfoFuncControl InfoFunc;
	public SkillAbilityControl SkillAbility;
	public SpeechInfo	SpeechInfo;
	public GameObject CloseBtn;

	/// <summary>
	/// True when opened as a standalone popup rather than inside SoulControl. It decides which
	/// title label gets the soul name.
	/// </summary>
	private bool	m_bPopup;
	private Soul	m_soul;
	/// <summary>
	/// The SOUL_Dic or SOUL_PASSIVE_Dic row of the current soul, replaced on each InitSoulInfo.
	/// </summary>
	private List<string>	m_soulData = new List<string>();
	
	private Dictionary<int, int>	m_equipedItemDic = new Dictionary<int, int>();
	
	private GameObject m_soulEquipPopup;
	private GameObject m_soulEquipSubPopup;

	private GameObject m_soulStarUpPopup;
	private GameObject m_soulGradeUpPopup;

	private GameObject m_soulEquipCraftPopup;

	/// <summary>
	/// Set by the grade-up and star-up effects. DelaySoulInfoRefresh plays the second convert sound
	/// only when it is false.
	/// </summary>
	private bool m_bGradeUp = true;

	public bool IsPopup
	{
		get
		{
			return m_bPopup;
		}
	}
	
	public Soul SelectedSoul
	{
		get
		{
			return m_soul;
		}
	}

	public List<string> SoulData
	{
		get
		{
			return m_soulData;
		}
	}
	
	public Dictionary<int, int> EquipedIDDic
	{
		get
		{
			return m_equipedItemDic;
		}
		set
		{
			m_equipedItemDic = value;
		}
	}
	
	public GameObject SoulEquipPopup
	{
		get
		{
			return m_soulEquipPopup;
		}
		set
		{
			m_soulEquipPopup = value;
		}
	}
	
	public GameObject SoulEquipSubPopup
	{
		get
		{
			return m_soulEquipSubPopup;
		}
		set
		{
			m_soulEquipSubPopup = value;
		}
	}

	public GameObject StarLevelUpPopup
	{
		get
		{
			return m_soulStarUpPopup;
		}
		set
		{
			m_soulStarUpPopup = value;
		}
	}
	
	public GameObject GradeUpPopup
	{
		get
		{
			return m_soulGradeUpPopup;
		}
		set
		{
			m_soulGradeUpPopup = value;
		}
	}
	
	public GameObject SoulEquipCraftPopup
	{
		get
		{
			return m_soulEquipCraftPopup;
		}
		set
		{
			m_soulEquipCraftPopup = value;
		}
	}
	
	public static SoulInfoControl GetInstance()
	{
		return _instance;
	}
	
	void OnEnable()
	{
		_instance = this;
	}
	
	void OnDisable()
	{
		// The check keeps a newer instance that is already enabled from being cleared when an
		// older one is disabled.
		if(_instance == this)
		{
			_instance = null;
		}
	}

	public void InitSoulInfo(Soul soul, bool bPopup = false)
	{
		// On non-wide screens the close button is moved to x = 510, keeping its y.
		if(GAME.GetInstance().IsWideScreen == false)
		{
			CloseBtn.transform.localPosition = new Vector3(510, CloseBtn.transform.localPosition.y);
		}

		m_soul = soul;
		m_bPopup = bPopup;

		// Active souls use SOUL_Dic and get the equipment panel. Passive souls use
		// SOUL_PASSIVE_Dic and get the sub-soul view with account skill experience. Any other card
		// type leaves m_soulData as it was.
		if(soul.eCardType == SLOT_STATE.ACTIVE)
		{
			m_soulData = Data.GetInstance().SOUL_Dic[soul.nSoulID];
			
			Info.InitSoulInfo(soul);
		
			// Inside the soul window the name goes to SoulControl's title; as a popup it goes to
			// this window's own Title.
			if(bPopup == false)
			{
				SoulControl.GetInstance().Title.text = Data.GetString_NAMING(Data.GetInstance().SOUL_Dic[soul.nSoulID][0]);
			}
			else if(bPopup == true)
			{
				Title.text = Data.GetString_NAMING(Data.GetInstance().SOUL_Dic[soul.nSoulID][0]);
			}

			SoulEquip.InitSoulEquip(soul.nSoulID, soul.nSoulEquipIDList, bPopup);
		}
		else if(soul.eCardType == SLOT_STATE.PASSIVE)
		{
			m_soulData = Data.GetInstance().SOUL_PASSIVE_Dic[soul.nSoulID];
			
			Info.InitSubSoulInfo(soul, false);	
		}
			
		SkillInfo.InitSkillInfo(soul);
		InfoFunc.InitFunctionBtn(soul, bPopup);
		SkillAbility.InitSkillBasicInfo(soul);

		// The speech bubble is hidden whenever the soul window exists or this is a popup.
		if(SoulControl.GetInstance() != null || bPopup == true)
		{
			SpeechInfo.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Pending requests are sent in priority order: a queued skill-soul level-up first, otherwise
	/// an equip change, otherwise BaseSoul is reset to an empty Soul.
	/// </summary>
	public void OnClickClose()
	{
		// Per-window SoulMgr state is cleared before anything else so the next window starts
		// empty.
		GAME.GetInstance().SoulMgr.ItemCntDic.Clear();

		if(GAME.GetInstance().SoulMgr.IsSoulShortcut == true)
		{
			GAME.GetInstance().SoulMgr.ShortCutSoul = m_soul;
		}

		if(GAME.GetInstance().SoulMgr.SkillSoulLevelUpStack > 0)
		{
			GAME.GetInstance().SoulMgr.DelayType = SOUL_DELAY_TYPE.SOUL_LEVELUP;
			GAME.GetInstance().SoulMgr.BaseSoul = m_soul;
			// Sends the SkillSoulLevelUpStack count for this soul's nSoulSeq. BaseSoul and
			// DelayType are set first so the response can be tied to this soul.
			UINetManager.GetInstance().RequestSkillSoulLevelUp(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, m_soul.nSoulSeq, GAME.GetInstance().SoulMgr.SkillSoulLevelUpStack);
		}
		else if(GAME.GetInstance().SoulMgr.IsChangeSkillSoul == true)
		{
			JSONObject jsonObject = GAME.GetInstance().SoulMgr.GetChangeEquipSoul(SLOT_STATE.ACTIVE);
			UINetManager.GetInstance().RequestSkillSoulEquip(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, jsonObject);
		}
		else
		{
			GAME.GetInstance().SoulMgr.BaseSoul = new Soul();
		}
		
		if(GAME.GetInstance().SoulMgr.UsedEquipItemList.Count > 0)
		{
			GAME.GetInstance().SoulMgr.UsedEquipItemList.Clear();
		}

		if(GAME.GetInstance().SoulMgr.GradeUpPrice > 0)
		{
			GAME.GetInstance().SoulMgr.GradeUpPrice = 0;
		}

		// With the soul window present, the window is hidden rather than destroyed so it can be
		// reused, and the window's title and card flags are restored.
		if(SoulControl.GetInstance() != null)
		{
			SoulControl.GetInstance().Title.text = Data.GetString_UI("STRING_UI_SOUL_TITLE");

			List<GameObject>	ActiveObjs;
			
			// Refreshes the new-skill flag on every card in both the activated and deactivated
			// lists, from each card's Soul.bActivate.
			ActiveObjs = SoulControl.GetInstance().SoulFunc.ActiveTable.ActivateObjs;
			for(int i = 0; i < ActiveObjs.Count; i ++ )
			{
				ActiveObjs[i].GetComponent<SoulCardInfo>().SetNewFlag_Skill(ActiveObjs[i].GetComponent<SoulCardInfo>().Soul.bActivate);
			}
			
			ActiveObjs = SoulControl.GetInstance().SoulFunc.ActiveTable.DeactivateObjs;
			for(int i = 0; i < ActiveObjs.Count; i ++ )
			{
				ActiveObjs[i].GetComponent<SoulCardInfo>().SetNewFlag_Skill(ActiveObjs[i].GetComponent<SoulCardInfo>().Soul.bActivate);
			}
			SoulControl.GetInstance().SoulWindow.SetActive(true);
			
			gameObject.SetActive(false);
		}
		else if (SoulControl.GetInstance() == null)
		{
			// Without the soul window this was opened on its own, so the object is destroyed.
			DestroyImmediate(gameObject);
		}

	}

	public void OnClickCloseOnDark()
	{
		// The object is destroyed first. The guerrilla handling below uses only GAME state.
		DestroyImmediate(gameObject);

		if(GAME.GetInstance().playMode == PLAY_MODE.GUERILLA)
		{
			GAME.GetInstance().GetComponent<MissionChecker>().GuerrillaCountStop();

			// The pending spawners run once: each spawns, the list is cleared, the stage is marked
			// clear, and auto play is toggled back if it was on.
			if(GAME.GetInstance().GuerillaStartSpawner.Count != 0)
			{
				GAME.GetInstance().Player.PlayerUi.UIControl.SetChallangeMode();
				
				for(int i=0; i<GAME.GetInstance().GuerillaStartSpawner.Count; i++)
				{
					GAME.GetInstance().GuerillaStartSpawner[i].ScriptSpawn();
				}
				
				GAME.GetInstance().GuerillaStartSpawner.Clear();
				GAME.GetInstance().GetComponent<MissionChecker>().GuerillaStageClear();
				
				if(GAME.GetInstance().GetComponent<MissionChecker>().GuerillaAuto == true)
				{
					GAME.GetInstance().Player.gameObject.GetComponent<AutoPC>().AutoToggleReleased();
				}
			}
		}
	}

	public void OnClickClose_Prefab()
	{
		DestroyImmediate(gameObject);
	}

	public void SetSpeech()
	{	
		// If the bubble is already showing, the pending close is stopped so the 2.5-second timer
		// restarts. Stopping by name works because the coroutine is started by name.
		if(SpeechInfo.gameObject.activeSelf == true)
		{
			StopCoroutine("DelaySpeechClose");
		}
		
		SpeechInfo.gameObject.SetActive(true);

		// The int overload's upper bound is exclusive: with 10 entries this picks a key from 1 to
		// 10, so STRING_SOUL_ITEM_Dic is expected to use keys 1 to Count.
		int	nIndex = Random.Range(1, Data.GetInstance().STRING_SOUL_ITEM_Dic.Count + 1);
		SpeechInfo.InitSpeech(Data.GetInstance().STRING_SOUL_ITEM_Dic[nIndex][0]);

		StartCoroutine("DelaySpeechClose");
	}

	/// <summary>
	/// Timeline after the call: the equip icons are blanked at 0.5 s and the panel is refreshed
	/// with changedSoul at 2.5 s. The grade-up popup opens at 4.5 s. Sounds play at 0.5 s and 1.0
	/// s.
	/// </summary>
	public void SetGradeUpEffect(Soul soul, Soul changedSoul)
	{
		GameObject go = (GameObject)ResManager.Instance.Load("effect/EF_UI_NSoul_upgrade_level");
		// The effect is parented to the face sprite at its local origin with unit scale, so it
		// plays over the portrait.
		go.transform.parent = Info.SoulFace.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;

		// Buttons stay disabled through the animation. SetSoulInfoBtnState(true) is the call here
		// that enables them again.
		InfoFunc.SetButtonState(false);
		SkillAbility.SetButtonState(false);
		SoulEquip.SetSoulEquipBtnState(false);

		SoundManager.GetInstance().UISoundPlayDelyaed("UI_SND_ETC_SOUL_PROMOTION", 0.5f, gameObject.transform);
		SoundManager.GetInstance().UISoundPlayDelyaed("UI_SND_ETC_SOUL_STAR_REINFORCE", 1.0f, gameObject.transform);

		m_bGradeUp = true;
		
		StartCoroutine(DelayClearSoulEquipSlot(0.5f));
		StartCoroutine(DelaySoulInfoRefresh(changedSoul, 2.5f));
		StartCoroutine(DelayOpenGradeUpPopup(soul, changedSoul));
	}
	
	/// <summary>
	/// Star-up timeline: the panel is refreshed at 2.0 s, when the second convert sound plays
	/// because m_bGradeUp is false. The star-up popup opens at 4.1 s.
	/// </summary>
	public void SetStarLevelUpEffect(Soul soul, Soul changedSoul)
	{
		GameObject go = (GameObject)ResManager.Instance.Load("effect/EF_UI_NSoul_upgrade_star");
		go.transform.parent = Info.SoulFace.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;

		InfoFunc.SetButtonState(false);
		SkillAbility.SetButtonState(false);
		SoulEquip.SetSoulEquipBtnState(false);

		SoundManager.GetInstance().UISoundPlay("UI_SND_SOUL_CONVERT_1", gameObject.transform);
		m_bGradeUp = false;
		
		StartCoroutine(DelaySoulInfoRefresh(changedSoul, 2.0f));
		StartCoroutine(DelayOpenStarLevelUpPopup(soul));
	}

	private IEnumerator DelayOpenGradeUpPopup(Soul soul, Soul _changedSoul)
	{
		// The popup opens after the 2.5 s refresh, so it appears over the updated panel.
		yield return new WaitForSeconds(4.5f);
		
		GameObject go = (GameObject)ResManager.Instance.Load("UI/UI_SoulGradeUpPopup");
		go.transform.parent = Info.SoulFace.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		
		go.GetComponent<SoulGradeUpControl>().InitGradeUpPopup(soul, _changedSoul);
	}
	
	private IEnumerator DelayOpenStarLevelUpPopup(Soul soul)
	{
		yield return new WaitForSeconds(4.1f);
		
		GameObject go = (GameObject)ResManager.Instance.Load("UI/UI_SoulStarUpPopup");
		go.transform.parent = Info.SoulFace.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		
		go.GetComponent<SoulStarUpControl>().InitStarUpPopup(soul);
	}

	private IEnumerator DelayClearSoulEquipSlot(float fTime)
	{
		yield return new WaitForSeconds(fTime);
		
		for(int i=0; i < SoulEquip.SoulEquipInfos.Count;i++)
		{
			// Setting the sprite name to a single space blanks every equipment slot icon.
			SoulEquip.SoulEquipInfos[i].ItemIcon.spriteName = " ";
		}
	}	

	private IEnumerator DelaySoulInfoRefresh(Soul soul, float fTime)
	{
		yield return new WaitForSeconds(fTime);

		// Grades 2 to 4 mark a new magic ability, 5 to 7 rare and 8 epic. Each saves the flag
		// through SoulMgr and sets it on the soul. Other grades set no flag.
		if(soul.nGrade == 2 || soul.nGrade == 3 || soul.nGrade == 4)
		{
			GAME.GetInstance().SoulMgr.SaveAbilityNewFlag(soul.nSoulSeq, SOUL_GRADE.MAGIC);
			soul.bNewMagicAbility = true;
		}
		else if(soul.nGrade == 5 || soul.nGrade == 6 || soul.nGrade == 7)
		{
			GAME.GetInstance().SoulMgr.SaveAbilityNewFlag(soul.nSoulSeq, SOUL_GRADE.RARE);
			soul.bNewRareAbility = true;
		}
		else if(soul.nGrade == 8)
		{
			GAME.GetInstance().SoulMgr.SaveAbilityNewFlag(soul.nSoulSeq, SOUL_GRADE.EPIC);
			soul.bNewEpicAbility = true;
		}

		// The panel is rebuilt in non-popup mode with the changed soul, which also replaces
		// m_soul.
		InitSoulInfo(soul, false);

		if(m_bGradeUp == false)
		{
			SoundManager.GetInstance().UISoundPlay("UI_SND_SOUL_CONVERT_2", gameObject.transform);
		}

		// Disabled again after the rebuild so the buttons stay locked until the popup flow enables
		// them.
		InfoFunc.SetButtonState(false);
		SkillAbility.SetButtonState(false);
		SoulEquip.SetSoulEquipBtnState(false);
	}

	private IEnumerator DelaySpeechClose()
	{
		yield return new WaitForSeconds(2.5f);
		
		SpeechInfo.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Enabling also re-initializes the function buttons for m_soul in non-popup mode and turns the
	/// close button back on. Disabling only switches the buttons off.
	/// </summary>
	public void SetSoulInfoBtnState(bool bEnable)
	{
		if(bEnable == true)
		{
			InfoFunc.SetButtonState(bEnable);
			InfoFunc.InitFunctionBtn(m_soul, false);
			InfoFunc.CloseBtn.isEnabled = true;
		}
		else if(bEnable == false)
		{
			InfoFunc.SetButtonState(bEnable);
		}
		
		SkillAbility.SetButtonState(bEnable);
		SoulEquip.SetSoulEquipBtnState(bEnable);
	}
}
