/*
 * Shows the result popup for a soul grade-up. It builds a preview of the upgraded soul from
 * SOUL_Dic, fills the before and after views and the stat change info, and colours the description
 * by the new grade. Grade 8 also opens an epic-ability popup. Closing the popup re-enables the
 * soul info buttons, recalculates war point when the soul was equipped on the selected character,
 * and destroys the popup.
 */
using CALRERO;
using UnityEngine;

public class SoulGradeUpControl : MonoBehaviour
{
	public UILabel Title;
	public UILabel Description;
	public UILabel BeforeEvolLevel;
	public UILabel AfterEvolLevel;
	
	public UIButton ConfirmBtn;
	public SoulInfo BeforeSoulInfo;
	public SoulInfo AfterSoulInfo;
	public SkillAbilityChangeInfo ChangeInfo;
	
	/// <summary>
	/// Kept so that OnClickClose can check where the soul is equipped.
	/// </summary>
	Soul m_originSoul;
	
	public void InitGradeUpPopup(Soul originSoul, Soul _changedSoul)
	{
		InitString();
		
		m_originSoul = originSoul;
		
		// The preview takes its ID from field 24 of the original soul's SOUL_Dic row and its grade
		// from field 4 of the new ID's row. Level and star level are copied unchanged. int.Parse
		// throws if either field is not an integer.
		var changedSoul = new Soul();
		changedSoul.nSoulID = int.Parse(Data.GetInstance().SOUL_Dic[originSoul.nSoulID][24]);
		changedSoul.nLevel = originSoul.nLevel;
		changedSoul.nStarLevel = originSoul.nStarLevel;
		changedSoul.nGrade = int.Parse(Data.GetInstance().SOUL_Dic[changedSoul.nSoulID][4]);
		
		BeforeSoulInfo.InitSimpleSoulInfo(m_originSoul);
		AfterSoulInfo.InitSimpleSoulInfo(changedSoul);
		ChangeInfo.InitChangeSkillStatInfo(m_originSoul.nSoulID);
		
		// Grades 2-4 use green, 5-7 blue, and 8-10 purple, with grade 8 also opening the
		// epic-ability popup. Any other grade leaves the description unchanged.
		if (2 == changedSoul.nGrade || 3 == changedSoul.nGrade || 4 == changedSoul.nGrade)
		{
			Description.color = new Color(0f, 200.0f/255.0f, 0f);
			Description.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_060");
		}
		else if (5 == changedSoul.nGrade || 6 == changedSoul.nGrade || 7 == changedSoul.nGrade)
		{
			Description.color = new Color(0f, 130f/255.0f, 230f/255.0f);
			Description.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_061");
		}
		else if (8 == changedSoul.nGrade)
		{
			Description.color = new Color(120f/255f, 0f, 230f/255f);
			Description.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_062");
			
			GameObject goEpicAbilityOpenPopup = (GameObject)ResManager.Instance.Load("UI/UI_EpicAbilityOpen");
			goEpicAbilityOpenPopup.transform.parent = SoulControl.GetInstance().transform;
			goEpicAbilityOpenPopup.transform.localPosition = Vector3.zero;
			goEpicAbilityOpenPopup.transform.localScale = Vector3.one;
			// _changedSoul is used only for its epic buff ID; the preview soul above supplies
			// everything else.
			goEpicAbilityOpenPopup.GetComponent<SoulEpicAbilityOpenInfo>().InitSoulEquipAbilityOpen(_changedSoul.nEpicBuffID);
		}
		else if (9 == changedSoul.nGrade || 10 == changedSoul.nGrade)
		{
			Description.color = new Color(120f/255f, 0f, 230f/255f);
			Description.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_106");
		}
	}
	
	public void OnClickClose()
	{
		SoulInfoControl.GetInstance().SetSoulInfoBtnState(true);
		
		// War point is recalculated only when the soul sits in an equip slot (nEquipSlot > 0) and
		// belongs to the character currently selected in SoulMgr.
		if (m_originSoul.nEquipSlot > 0 && GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID == m_originSoul.nCID)
			GAME.GetInstance().SoulMgr.SetWarPoint(GAME.GetInstance().SoulMgr.SelectedClass);
		
		DestroyImmediate(gameObject);
	}
	
	void InitString()
	{
		Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_058");
		ConfirmBtn.title.text = Data.GetString_UI("STRING_UI_BAG_MENU_005");
	}
}
