/*
 * Binds one soul to a card widget in the soul screens and handles its buttons. Three initialisers
 * cover three layouts: skill (active) souls, sub (passive) souls, and sub souls offered for
 * grinding. Each stores the soul and card index, then fills labels and sprites from table rows
 * looked up by soul ID. Skill cards switch between created art and not-yet-created "_X" art, and
 * set the new flag, the equip mark and the create button from part counts and gold. Click handlers
 * write the selection into the shared soul manager, open popups under SoulControl, send equip or
 * create requests, or adjust grind experience in the multi-grind control.
 */
using fastJSON;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using CALRERO;
using CALRERO.Attributes;

public class SoulCardInfo : MonoBehaviour 
{
	public UILabel	SoulName;
	public UILabel	SkillName;
	public UILabel	SoulTypeTitle;
	public UILabel	SoulType;
	public UILabel	LevelTitle;
	public UILabel	Level;
	public UILabel	SoulPieceTitle;
	public UILabel	SoulPiece;
	public UILabel	GradeTitle;
	public UILabel	Grade;
	public UILabel  GrindExp;
	public UILabel  LimitLevel;

    public UILabel Description;

	public UISprite SoulFace;
	public UISprite GradeBG1;
	public UISprite GradeBG2;
	public UISprite GradeMark;
	public UISprite NewMark;
	public UISprite EquipMark;
	public UISprite LevelBG;
	public UISprite SkillIcon;
	public UISprite Selector;
	public UISprite OtherClassEquip;
    public UISprite GradeEffect;
    
    public UIButton CreateBtn;
    public UIButton ReinforceBtn;
    public UIButton GrindBtn;
   
    public UIToggle SelectGrindCardTog;

	public EquipDragDrop EquipAction;

    public GameObject NewFlag;

	private GameObject m_twoBtnPopup;
	
	[SerializeField]
	private Soul m_soul = new Soul();

	/// <summary>
	/// Read from the passive table in InitSubSoulGrindCard; it stays 0 on cards set up any other
	/// way, so toggling those cards adds or subtracts 0.
	/// </summary>
	private int m_nGrindExp;
	private bool m_bEmpty;
	/// <summary>
	/// Exposed through IsTouch; OnClickPopupCancel clears it.
	/// </summary>
	private bool m_bTog;
	/// <summary>
	/// Starts true; only InitSkillSoulCard overwrites it from soul.bActivate.
	/// </summary>
	private bool m_bActivated = true;

	private int m_nCardIndex;

	public bool IsEmpty
	{
		get { return m_bEmpty; }
	}
	
	public Soul Soul
	{
		get { return m_soul; }
	}

	public bool IsTouch
	{
		set { m_bTog = value; }
		get { return m_bTog; }
	}

	public int CardIndex
	{
		get { return m_nCardIndex; }
	}

	/// <summary>
	/// Inits the skill soul card.
	/// </summary>
	/// <param name='soul'>
	/// Soul.
	/// </param>
	public void InitSkillSoulCard(Soul soul, int nIndex)
	{
		// Inserts a state tag before the last '(' of the object name: 'A' for activated or 'D'
		// otherwise, then the equip slot. For example, 'Card(Clone)' for an activated soul in slot
		// 2 becomes 'CardA2(Clone)'. The name must contain '(', otherwise LastIndexOf returns -1
		// and Insert throws.
		string stateType = string.Format("{0}{1}", "A", soul.nEquipSlot);

		if(soul.bActivate == false)
			stateType = string.Format("{0}{1}", "D", soul.nEquipSlot);

		int nPos = gameObject.name.LastIndexOf("(");
		gameObject.name = gameObject.name.Insert(nPos, stateType);

		// The soul is stored before InitString, which reads m_soul.eCardType to decide which
		// titles to set.
		m_soul = soul;
		m_bActivated = soul.bActivate;
		m_nCardIndex = nIndex;
		InitString();
		
		List<string> soulData = Data.GetInstance().SOUL_Dic[soul.nSoulID];
		List<string> evoData = GAME.GetInstance().SoulMgr.GetEvolutionDataWithSoulID(m_soul.nSoulID, m_soul.nStarLevel);
		
		StringBuilder path = new StringBuilder();

		GradeBG1.spriteName = "card01_set0" + GAME.GetInstance().SoulMgr.GetSoulGradeName(m_soul.nGrade);
		GradeBG2.spriteName = "card02_inner0" + GAME.GetInstance().SoulMgr.GetSoulGradeName(m_soul.nGrade) + "_fade2";
		GAME.GetInstance().SoulMgr.GetSoulGradeCN(ref Grade, soul.nGrade);
		
		// path is a scratch buffer reused for every atlas path, sprite name and label text below,
		// so each use clears it first.
		path.Remove(0,path.Length);
		// soulData[30] names the skill icon atlas; the inactive branch appends "_X" to this same
		// path.
		path.Append("Atlas/").Append(soulData[30]);

		if(m_bActivated == true)
		{
			GradeMark.spriteName = "soulcard_rank_ES0" + soul.nStarLevel;
			SkillIcon.atlas = ResManager.Instance.LoadAtlas(path.ToString());
			SkillIcon.spriteName = GAME.GetInstance().SoulMgr.GetSKillABtnByClass(m_soul.nSoulID, GAME.GetInstance().SoulMgr.SelectedClass).ToUpper();
			path.Remove(0, path.Length);
			path.Append("Atlas/").Append(soulData[25]);
			SoulFace.atlas = ResManager.Instance.LoadAtlas(path.ToString());
		    SoulFace.spriteName = soulData[26];

			// Shows collected parts over the parts required by the evolution row for the current
			// star level, e.g. "3/10".
			int nNeedParts = int.Parse(evoData[1]);
			path.Remove(0, path.Length);
			path.Append(soul.nSoulParts).Append("/").Append(nNeedParts);
			SoulPiece.text = path.ToString();

			// When CheckEquipSoul returns false, a class marker is shown; class types other than 1
			// or 2 enable the sprite without changing its name.
			if(GAME.GetInstance().SoulMgr.CheckEquipSoul(SLOT_STATE.ACTIVE, m_soul.nSoulSeq) == false)
			{
				OtherClassEquip.enabled = true;
				if(m_soul.nClassType == 1)
				{
					OtherClassEquip.spriteName = "icon_type1_03";
				}
				else if(m_soul.nClassType == 2)
				{
					OtherClassEquip.spriteName = "icon_type1_02";
				}
			}
			else
			{
				OtherClassEquip.enabled = false;
			}

			path.Remove(0, path.Length);
			
			// Sprite names are zero-padded to two digits: grade 7 gives "soul_G07" and grade 12
			// gives "soul_G12".
			if(soul.nGrade < 10)
			{
				path.Append("soul_G0").Append(soul.nGrade);
			}
			else if(soul.nGrade > 9)
			{
				path.Append("soul_G").Append(soul.nGrade);
			}

			// The effect is shown only if the effect atlas contains that sprite, so grades without
			// art hide it.
			if(GradeEffect.atlas.GetSprite(path.ToString()) == null)
			{
				GradeEffect.enabled = false;
			}
			else if(GradeEffect.atlas.GetSprite(path.ToString()) != null)
			{
				GradeEffect.enabled = true;
				GradeEffect.spriteName = path.ToString();
			}
		}
		else if(m_bActivated == false)
		{
			// Souls that are not yet created take their rank and required parts from the
			// parts-table row selected by soulData[3]: column 2 gives the rank and column 0 the
			// parts count.
			int nRank = int.Parse(Data.GetInstance().SOUL_PARTS_Dic[int.Parse(soulData[3])][2]);
			GradeMark.spriteName = "soulcard_rank_ES0" + nRank;

			// path still holds "Atlas/" plus soulData[30] here, so this loads the "_X" variant of
			// the skill icon atlas.
			path.Append("_X");
			SkillIcon.atlas = ResManager.Instance.LoadAtlas(path.ToString());
			SkillIcon.spriteName = GAME.GetInstance().SoulMgr.GetSKillXBtnByClass(m_soul.nSoulID, GAME.GetInstance().SoulMgr.SelectedClass).ToUpper();

			path.Remove(0, path.Length);
			path.Append("Atlas/").Append(soulData[25]).Append("_X");
			SoulFace.atlas = ResManager.Instance.LoadAtlas(path.ToString());
			path.Remove(0, path.Length);
			path.Append(soulData[26]).Append("_X");
			SoulFace.spriteName = path.ToString();

			int nParts = int.Parse(Data.GetInstance().SOUL_PARTS_Dic[int.Parse(soulData[3])][0]);
			path.Remove(0, path.Length);
			path.Append(soul.nSoulParts).Append("/").Append(nParts);
			SoulPiece.text = path.ToString();

			GradeEffect.enabled = false;
		}

		SetNewFlag_Skill(m_bActivated);

		SoulName.text = Data.GetString_NAMING(soulData[0]);
		
		// The type label and the skill name come from columns chosen by the selected class, so the
		// same soul shows different text per class.
		int nClass = GAME.GetInstance().SoulMgr.GetSoulKindIndexByClass(GAME.GetInstance().SoulMgr.SelectedClass);
		SoulType.text = Data.GetString_UI(soulData[nClass]);
		Level.text = soul.nLevel.ToString();
		
		int nSkillPos = GAME.GetInstance().SoulMgr.GetPrimarySkillIndex(GAME.GetInstance().SoulMgr.SelectedClass);
		SkillName.text = Data.GetString_NAMING(Data.GetInstance().SKILL_Dic[int.Parse(soulData[nSkillPos])][1]);
		SkillIcon.gameObject.GetComponent<EquipDragDrop>().InitDragDropSoul(m_soul);

		// Runs last to set the new and equip marks, the create button and drag-equip enablement
		// from the soul stored above.
		InitSoulCardState(evoData);
	}
	
	/// <summary>
	/// Inits the sub soul card.
	/// </summary>
	/// <param name='nIndex'>
	/// Card index.
	/// </param>
	/// <param name='soul'>
	/// Soul.
	/// </param>
	public void InitSubSoulCard(int nIndex, Soul soul)
	{
		m_soul = soul;
		m_nCardIndex = nIndex;
		
		InitString();
		
		// Passive cards use the raw grade number here (grade 3 gives "card01_set03"), while skill
		// cards go through GetSoulGradeName.
		GradeBG1.spriteName = "card01_set0" + soul.nGrade;
		GradeBG2.spriteName = "card02_inner0" + soul.nGrade + "_fade2";
		
		// Art and the name come from the passive-table row; the skill name and description come
		// from the buff table row for nSubBuffID.
		List<string> dicSoulData = Data.GetInstance().SOUL_PASSIVE_Dic[m_soul.nSoulID];
		
		SkillIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + dicSoulData[13]);
		SkillIcon.spriteName = dicSoulData[14];
		SkillIcon.gameObject.GetComponent<EquipDragDrop>().InitDragDropSoul(m_soul);
		
		SoulFace.atlas = ResManager.Instance.LoadAtlas("Atlas/" + dicSoulData[11]);
		SoulFace.spriteName = dicSoulData[12];
		
		
		SoulName.text = Data.GetString_NAMING(dicSoulData[0]);
		SkillName.text = Data.GetString_NAMING(Data.GetInstance().BUFF_Dic[m_soul.nSubBuffID][0]);
		
		Level.text = m_soul.nLevel.ToString();
		
		Description.text = Data.GetString_TOOLTIP(Data.GetInstance().BUFF_Dic[m_soul.nSubBuffID][3]);
		
		GAME.GetInstance().SoulMgr.GetGradeStrBySubSoulID(ref Grade, m_soul.nSoulID);
		
		// A positive slot shows the equip mark; a negative slot matches neither branch and leaves
		// the mark as it was.
		if(m_soul.nEquipSlot > 0)
		{
			EquipMark.enabled = true;
		}
		else if(m_soul.nEquipSlot == 0)
		{
			EquipMark.enabled = false;
		}

		// NewFlag here mirrors IsNew; SetNewFlag_Sub can later overwrite it based on skill
		// experience.
		if(m_soul.IsNew == true)
		{
			NewFlag.SetActive(true);
		}
		else if(m_soul.IsNew == false)
		{
			NewFlag.SetActive(false);
		}
	}
	
	/// <summary>
	/// Fills only the face, name, level, grade and grind experience; InitString is not called, so
	/// other labels keep their existing text.
	/// </summary>
	public void InitSubSoulGrindCard(int _nIndex , Soul _soul)
	{
		m_nCardIndex = _nIndex;
		
		m_soul = _soul;
		
		List<string> dicSoulData = Data.GetInstance().SOUL_PASSIVE_Dic[m_soul.nSoulID];
		
		StringBuilder path = new StringBuilder();
		
		path.Append("Atlas/").Append(dicSoulData[11]);
		SoulFace.atlas = ResManager.Instance.LoadAtlas(path.ToString());
		SoulFace.spriteName = dicSoulData[12];
		
		SoulName.text = Data.GetString_NAMING(dicSoulData[0]);
		
		Level.text = m_soul.nLevel.ToString();
		
		GAME.GetInstance().SoulMgr.GetGradeStrBySubSoulID(ref Grade, m_soul.nSoulID);
		
		GrindExp.text = dicSoulData[6];
		// Cached for OnClickGrindSoulCard, which adds or subtracts it as the toggle changes;
		// dicSoulData[6] must parse as an integer.
		m_nGrindExp = int.Parse(dicSoulData[6]);
	}
	
	/// <summary>
	/// For activated souls, conditions are checked in order and the first match sets the flag. The
	/// conditions are: enough parts to evolve while below star 5; any new magic, rare or epic
	/// ability; six equip IDs plus gold for the equip cost; CheckSoulEquipItem returning true; or
	/// enough gold to level up while the soul's level is below the character's.
	/// </summary>
	public void SetNewFlag_Skill(bool bActivate)
	{
		if(bActivate == true)
		{
			List<string> evoData = GAME.GetInstance().SoulMgr.GetEvolutionDataWithSoulID(m_soul.nSoulID, m_soul.nStarLevel);
			int nNeedSoulParts = int.Parse(evoData[1]);
			int nNeedSkillData = int.Parse(evoData[2]);
			// Column 9 of the skill level row for the soul's current level is compared with the
			// account's gold.
			int nNeedGold_LevelUp = int.Parse(GAME.GetInstance().SoulMgr.GetSkillLevelData(nNeedSkillData, m_soul.nLevel)[9]);
			int nNeedGold_Equip = int.Parse(Data.GetInstance().SOUL_Dic[m_soul.nSoulID][5]);
		
			if(nNeedSoulParts <= m_soul.nSoulParts && m_soul.nStarLevel < 5) { NewFlag.SetActive(true); ; }
			else if(m_soul.bNewMagicAbility == true) { NewFlag.SetActive(true); }
			else if(m_soul.bNewRareAbility == true) { NewFlag.SetActive(true); }
			else if(m_soul.bNewEpicAbility == true) { NewFlag.SetActive(true); }
			else if(m_soul.nSoulEquipIDList.Count == 6 && nNeedGold_Equip <= GAME.GetInstance().accountInfo.nGold) { NewFlag.SetActive(true); }
			else if(GAME.GetInstance().SoulMgr.CheckSoulEquipItem(m_soul.nSoulID, m_soul.nLevel, m_soul.nSoulEquipIDList) == true) { NewFlag.SetActive(true); }
			else if((nNeedGold_LevelUp <= GAME.GetInstance().accountInfo.nGold) && (m_soul.nLevel < GAME.GetInstance().getSelectedCharacterInfo().nLevel)) { NewFlag.SetActive(true); }
			else { NewFlag.SetActive(false); }
		}
		else if(bActivate == false)
		{
			// Souls that are not yet created show the flag only when their parts reach the
			// parts-table requirement, e.g. 10 parts against a requirement of 10 shows it.
			int nClassIndex = int.Parse(Data.GetInstance().SOUL_Dic[m_soul.nSoulID][3]);
			int nNeedSoulParts = int.Parse(Data.GetInstance().SOUL_PARTS_Dic[nClassIndex][0]);

			if(nNeedSoulParts <= m_soul.nSoulParts) { NewFlag.SetActive(true); }
			else if(nNeedSoulParts > m_soul.nSoulParts) { NewFlag.SetActive(false); }
		}
	}
	
	public void SetNewFlag_Sub()
	{
		List<string> dicSoulData = Data.GetInstance().SOUL_PASSIVE_Dic[m_soul.nSoulID];
		
		int nNeedSP = int.Parse(dicSoulData[5]);
		// Uses the account's selected character unless the SoulControl instance exists, in which
		// case the soul manager's selection is used.
		int nIndex = GAME.GetInstance().accountInfo.nSelectedCharIndex;
		
		if(SoulControl.GetInstance() != null)
		{
			nIndex = GAME.GetInstance().SoulMgr.SelectedCharIndex;
		}
		
		// The flag shows when the character's skill experience covers the cost in column 5 of the
		// passive table.
		if(nNeedSP <= GAME.GetInstance().accountInfo.stCharInfo[nIndex].nSkillExp) { NewFlag.SetActive(true); }
		else if(nNeedSP > GAME.GetInstance().accountInfo.stCharInfo[nIndex].nSkillExp) { NewFlag.SetActive(false); }
	}
	
	[UsedImplicitly]
	public void OnClickSoulCard()
	{
		// Active cards publish the soul, card index and activation state to the soul manager, then
		// swap the soul window for the info panel. If the manager reports a pending skill-soul
		// change, that change is sent as an equip request.
		if(m_soul.eCardType == SLOT_STATE.ACTIVE)
		{
			GAME.GetInstance().SoulMgr.BaseSoul = m_soul;
			GAME.GetInstance().SoulMgr.SelectedCardIndex = m_nCardIndex;
			GAME.GetInstance().SoulMgr.IsActivate = m_bActivated;
			
			SoulControl.GetInstance().SoulInfo.gameObject.SetActive(true);
			SoulControl.GetInstance().SoulInfo.InitSoulInfo(m_soul, false);
			SoulControl.GetInstance().SoulWindow.SetActive(false);
			
			if(GAME.GetInstance().SoulMgr.IsChangeSkillSoul)
			{
				JSONObject jsonSoulInfo = GAME.GetInstance().SoulMgr.GetChangeEquipSoul(SLOT_STATE.ACTIVE);
				UINetManager.GetInstance().RequestSkillSoulEquip(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, jsonSoulInfo);
			}
		}
		else if(m_soul.eCardType == SLOT_STATE.PASSIVE)
		{
			// Passive cards load a new sub-soul info popup under SoulControl and register it as
			// SoulInfoPopup; a pending sub-soul change is sent as an equip request.
			GAME.GetInstance().SoulMgr.SelectedCardIndex = m_nCardIndex;
						
			GameObject Obj = (GameObject)ResManager.Instance.Load("UI/UI_SubSoulInfo");
			Obj.transform.parent = SoulControl.GetInstance().transform;
			Obj.transform.localPosition = Vector3.zero;
			Obj.transform.localScale = Vector3.one;
			Obj.GetComponent<SubSoulInfoControl>().InitSubSoulInfo(m_soul, false);	
			SoulControl.GetInstance().SoulInfoPopup = Obj;
			
			if(GAME.GetInstance().SoulMgr.IsChangeSubSoul)
			{
				JSONObject jsonSoulInfo = GAME.GetInstance().SoulMgr.GetChangeEquipSoul(SLOT_STATE.PASSIVE);
				UINetManager.GetInstance().RequestSubSoulEquip(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, jsonSoulInfo);
			}
		}
	}
	
	[UsedImplicitly]
	public void OnClickGrindSoulCard()
	{
		// The toggle state sets the direction: checked adds this card's grind experience, keyed by
		// nSoulSeq, and unchecked subtracts it.
		if(SelectGrindCardTog.value == true)
		{
			Selector.spriteName = "bm_soul_slot_select";
			SubSoulMultiGrindControl.GetInstance().AddGrindExp(m_soul.nSoulSeq, m_nGrindExp);
		}
		else if(SelectGrindCardTog.value == false)
		{
			Selector.spriteName = "bm_soul_slot";
			SubSoulMultiGrindControl.GetInstance().SubGrindExp(m_soul.nSoulSeq, m_nGrindExp);
		}
	}

	[UsedImplicitly]
	public void OnClickCreateSoul()
	{
		// The popup is parented to SoulControl with position and scale reset, so it sits at the
		// parent's origin; unlike the reinforce popup, it is not registered as SoulInfoPopup.
		GameObject Obj = (GameObject)ResManager.Instance.Load("UI/UI_StashSoulInfo");
		Obj.transform.parent = SoulControl.GetInstance().transform;
		Obj.transform.localPosition = Vector3.zero;
		Obj.transform.localScale = Vector3.one;
		Obj.GetComponent<SubSoulInfoControl>().InitCreateSoulInfo(m_soul);	
	}
	
	[UsedImplicitly]
	public void OnClickReinforce()
	{
		GAME.GetInstance().SoulMgr.SelectedCardIndex = m_nCardIndex;
		
		GameObject Obj = (GameObject)ResManager.Instance.Load("UI/UI_SubSoulInfo");
		Obj.transform.parent = SoulControl.GetInstance().transform;
		Obj.transform.localPosition = Vector3.zero;
		Obj.transform.localScale = Vector3.one;
		Obj.GetComponent<SubSoulInfoControl>().InitSubSoulInfo(m_soul, false);	
		SoulControl.GetInstance().SoulInfoPopup = Obj;	
	}
	
	[UsedImplicitly]
	public void OnClickGrind()
	{
		// The base soul is set before the grind popup opens; the popup is then registered as
		// SubSoulGrindPopup.
		GAME.GetInstance().SoulMgr.BaseSoul = m_soul;
		
		GameObject Obj = (GameObject)ResManager.Instance.Load("UI/UI_SubSoulGrind");
		Obj.transform.parent = SoulControl.GetInstance().transform;
		Obj.transform.localPosition = Vector3.zero;
		Obj.transform.localScale = Vector3.one;
		Obj.GetComponent<SubSoulGrindControl>().InitSubSoulGrind(m_soul);
		SoulControl.GetInstance().SubSoulGrindPopup = Obj;
	}
    
    [UsedImplicitly]
    public void OnClickSkillSoulCreate()
    {  
		// Only the account ID and soul sequence are sent; no character ID is included.
		UINetManager.GetInstance().RequestSkillSoulCreate(GAME.GetInstance().accountInfo.accountID, m_soul.nSoulSeq);
    }
    
    private void OnClickPopupCancel()
    {
		m_bTog = false;
        DestroyImmediate(m_twoBtnPopup);
    }
    
    private void InitString()
    {
		// Only the titles for the card's type are set; any other type leaves every label
		// unchanged.
		if(m_soul.eCardType == SLOT_STATE.ACTIVE)
		{
			SoulTypeTitle.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_005");
			GradeTitle.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_MENU_004");
			SoulPieceTitle.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_085");
            CreateBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_001");
		}
		else if(m_soul.eCardType == SLOT_STATE.PASSIVE)
		{
			LevelTitle.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_008");
			GradeTitle.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_007");
            ReinforceBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_004");
            GrindBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_002");
        }
    }
	
	private void InitSoulCardState(List<string> evoData)
	{
		// Equipped beats new: an equipped soul that is also new shows only the equip mark.
		if(m_soul.nEquipSlot > 0)
		{
			NewMark.enabled = false;
			EquipMark.enabled = true;
		}
		else if((m_soul.IsNew == true) && (m_soul.nEquipSlot == 0))
		{
			NewMark.enabled = true;
			EquipMark.enabled = false;
		}
		else if((m_soul.nEquipSlot == 0) && (m_soul.IsNew == false))
		{
			NewMark.enabled = false;
			EquipMark.enabled = false;
		}
		
		List<string> soulData = Data.GetInstance().SOUL_Dic[m_soul.nSoulID];
		int nNeedParts = int.Parse(Data.GetInstance().SOUL_PARTS_Dic[int.Parse(soulData[3])][0]);
		
		// The create button replaces the grade title only for souls that are not yet created and
		// have enough parts; activated souls always show the grade title.
		if((m_soul.nSoulParts >= nNeedParts) && (m_bActivated == false))
		{
			CreateBtn.gameObject.SetActive(true);
			GradeTitle.gameObject.SetActive(false);
		}
		else if((m_soul.nSoulParts < nNeedParts && m_bActivated == false) || (m_bActivated == true))
		{
			CreateBtn.gameObject.SetActive(false);
			GradeTitle.gameObject.SetActive(true);
		}

		// Drag-equip is allowed only for activated souls; EquipAction and the BoxCollider on its
		// object are switched together.
		if(m_bActivated == true)
		{
			EquipAction.enabled = true;
			EquipAction.gameObject.GetComponent<BoxCollider>().enabled = true;
		}
		else if(m_bActivated == false)
		{
			EquipAction.enabled = false;
			EquipAction.gameObject.GetComponent<BoxCollider>().enabled = false;
		}
	}
}
