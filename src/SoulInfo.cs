/*
 * Fills the soul detail panel's labels, sprites and level slider from a Soul and the static
 * SOUL_Dic (active souls) or SOUL_PASSIVE_Dic (passive souls) tables. Each Init* entry point first
 * stores the soul and sets m_bActivated where it uses it, then calls InitString, which fills the
 * title labels by card type. It then sets the face from an atlas and sprite pair in the table row
 * and the grade and level widgets. InitSubSoulInfo also fills the experience labels through
 * SetExpString. That helper can also send a pending sub-soul level-up request.
 */
using UnityEngine;
using System.Collections.Generic;
using CALRERO;

public class SoulInfo : MonoBehaviour
{
	public UILabel	SoulName;

	public UILabel LevelTitle;
	public UILabel Level;		

	public UILabel	GradeTitle;
	public UILabel Grade;		

	public UILabel SkillExpTitle;
	public UILabel SkillExp;		
	public UILabel NeedExpTitle;
	public UILabel NeedExp;	
	public UILabel	LevelSliderTitle;

	public UISprite SoulFace;
	public UISprite GradeMark;
	public UISprite GradeBG;
	public UISprite GradeEffect;
	
	public UISlider LevelSlider;

	/// <summary>
	/// Starts as an empty Soul. InitSoulInfo, InitSubSoulInfo and InitCreateSoulInfo replace it;
	/// InitString and SetExpString read it.
	/// </summary>
	private Soul m_soul = new Soul();

	/// <summary>
	/// Experience shown instead of the character's skill experience when InitSubSoulInfo runs with
	/// bLevelUpRefresh true.
	/// </summary>
	private int	m_nSubSoulExpRefresh = 0;

	/// <summary>
	/// Picks which passive-soul titles InitString fills. True adds the two experience titles; false
	/// sets only level and grade.
	/// </summary>
	private bool m_bActivated = true;

	public int SubSoulExpRefresh
	{
		get
		{
			return m_nSubSoulExpRefresh;
		}

		set
		{
			m_nSubSoulExpRefresh = value;
		}
	}

	/// <summary>
	/// Sets only the face, grade background, star mark and grade text, and leaves m_soul unchanged.
	/// The null checks let a prefab leave GradeBG, GradeMark or Grade unassigned.
	/// </summary>
	public void InitSimpleSoulInfo(Soul soul)
	{
		System.Text.StringBuilder str = new System.Text.StringBuilder();

		// Column 25 of the SOUL_Dic row is the atlas name, loaded under "Atlas/". Column 26 is the
		// sprite inside that atlas.
		str.Append("Atlas/").Append(Data.GetInstance().SOUL_Dic[soul.nSoulID][25]);
		SoulFace.atlas = ResManager.Instance.LoadAtlas(str.ToString());
		SoulFace.spriteName = Data.GetInstance().SOUL_Dic[soul.nSoulID][26];

		if(GradeBG != null)
		{
			int GradeValue = GAME.GetInstance().SoulMgr.GetSoulGradeName(soul.nGrade);
			
			// One StringBuilder is cleared and reused for every sprite name this method builds.
			str.Remove(0, str.Length);
			str.Append("itemslot02_0").Append(GradeValue);
			
			GradeBG.spriteName = str.ToString();
		}
		
		if(GradeMark != null)
		{
			str.Remove(0, str.Length);
			str.Append("soulcard_rank_S0").Append(soul.nStarLevel);
			
			GradeMark.spriteName = str.ToString();
			GradeMark.MakePixelPerfect();
		}
		
		if(Grade != null)
		{
			GAME.GetInstance().SoulMgr.GetSoulGradeCN(ref Grade, soul.nGrade);
		}
	
	}

	public void InitSoulInfo(Soul soul)
	{
		// Must be stored before InitString, which branches on m_soul.eCardType.
		m_soul = soul;

		InitString();
		
		List<string> data = Data.GetInstance().SOUL_Dic[soul.nSoulID];

		System.Text.StringBuilder str = new System.Text.StringBuilder();

		str.Append("Atlas/").Append(data[25]);
		SoulFace.atlas = ResManager.Instance.LoadAtlas(str.ToString());
		SoulFace.spriteName = data[26];

		// Same prefix-plus-star-level scheme as InitSimpleSoulInfo, but with the "M0" prefix, and
		// without null checks on these widgets.
		GradeMark.spriteName = "soulcard_rank_M0"+soul.nStarLevel;
		GradeMark.MakePixelPerfect();

		GAME.GetInstance().SoulMgr.GetSoulGradeCN(ref Grade, soul.nGrade);

		int GradeValue = GAME.GetInstance().SoulMgr.GetSoulGradeName(soul.nGrade);

		str.Remove(0, str.Length);
		
		str.Append("itemslot02_0").Append(GradeValue);
		GradeBG.spriteName = str.ToString();

		str.Remove(0,str.Length);
		// Pads the grade to two digits: grade 7 gives "soul_G07" and grade 12 gives "soul_G12".
		if(soul.nGrade <10)
			str.Append("soul_G0").Append(soul.nGrade);
		else if(soul.nGrade > 9)
			str.Append("soul_G").Append(soul.nGrade);

		// Hides the effect sprite when the atlas has no sprite for this grade, so grades without
		// artwork show nothing.
		if(GradeEffect.atlas.GetSprite(str.ToString()) == null)
			GradeEffect.enabled = false;
		else if(GradeEffect.atlas.GetSprite(str.ToString()) != null)
		{
			GradeEffect.enabled = true;
			GradeEffect.spriteName = str.ToString();
		}
		
		Level.text = soul.nLevel.ToString();
	}
	
	public void InitSubSoulInfo(Soul soul, bool bLevelUpRefresh)
	{
		m_soul = soul;
		// Set before InitString so the experience titles are filled too.
		m_bActivated = true;
		InitString();

		List<string> data = Data.GetInstance().SOUL_PASSIVE_Dic[soul.nSoulID];

		SoulFace.atlas = ResManager.Instance.LoadAtlas("Atlas/"+data[11]);
		SoulFace.spriteName = data[12];

		SoulName.text = Data.GetString_NAMING(data[0]);
		
		Level.text = m_soul.nLevel.ToString();
		
		GAME.GetInstance().SoulMgr.GetGradeStrBySubSoulID(ref Grade, m_soul.nSoulID);

		// Column 5 is the experience needed. It is shown as text here and also passed to
		// SetExpString as the threshold.
		NeedExp.text = data[5];

		System.Text.StringBuilder build = new System.Text.StringBuilder();
		
		if(bLevelUpRefresh == false)
		{
			// Uses the skill experience of the character at SoulMgr.SelectedCharIndex.
			SkillExp.text = SetExpString(GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nSkillExp, SafeConvert.ToInt32(data[5]));
		}
		else if(bLevelUpRefresh == true)
		{
			SkillExp.text = SetExpString(m_nSubSoulExpRefresh, SafeConvert.ToInt32(data[5]));
		}

		// Column 3 is a tier from 1 to 3 that selects the max-level constant. Any other value
		// leaves MaxLevel at 0.
		int nCurGradeLevel = int.Parse(Data.GetInstance().SOUL_PASSIVE_Dic[soul.nSoulID][3]);

		int MaxLevel = 0;

		if(nCurGradeLevel == 1)
			MaxLevel = Data.GetConstInt("DEF_PASSIVE_SOUL_GRADE_LOW_MAX_LEVEL");
			
		if(nCurGradeLevel == 2)
			MaxLevel = Data.GetConstInt("DEF_PASSIVE_SOUL_GRADE_MID_MAX_LEVEL");
		
		if(nCurGradeLevel == 3)
			MaxLevel = Data.GetConstInt("DEF_PASSIVE_SOUL_GRADE_HIGH_MAX_LEVEL");

		build.Remove(0, build.Length);
		build.Append(soul.nLevel).Append(" / ").Append(MaxLevel);

		LevelSliderTitle.text = build.ToString();

		LevelSlider.value = soul.nLevel/(float)MaxLevel;
	}
	
	public void InitCreateSoulInfo(Soul soul)
	{
		m_soul = soul;
		// False makes InitString skip the experience titles; this view also sets no experience
		// labels and no slider.
		m_bActivated = false;
		
		InitString();
		List<string> data = Data.GetInstance().SOUL_PASSIVE_Dic[soul.nSoulID];
		
		SoulFace.atlas = ResManager.Instance.LoadAtlas("Atlas/"+data[11]);
		SoulFace.spriteName = data[12];
		
		SoulName.text = Data.GetString_NAMING(data[0]);
		
		Level.text = m_soul.nLevel.ToString();

		GAME.GetInstance().SoulMgr.GetGradeStrBySubSoulID(ref Grade, m_soul.nSoulID);
	}

	/// <summary>
	/// ACTIVE sets the level and grade titles. PASSIVE always sets its own level and grade titles,
	/// and adds the experience titles only when m_bActivated is true.
	/// </summary>
	private void InitString()
	{
		if(m_soul.eCardType == SLOT_STATE.ACTIVE)
		{
			LevelTitle.text = Data.GetString_UI("STRING_UI_BAG_MENU_007");
			GradeTitle.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_105");
		}
		else if(m_soul.eCardType == SLOT_STATE.PASSIVE && m_bActivated == true)
		{
			LevelTitle.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_008");
			GradeTitle.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_007");
			SkillExpTitle.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_009");
			NeedExpTitle.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_010");
		}
		else if(m_soul.eCardType == SLOT_STATE.PASSIVE && m_bActivated == false)
		{
			LevelTitle.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_008");
			GradeTitle.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_007");
		}
	}

	/// <summary>
	/// Returns the current experience as label text. When it is below the need, the text is wrapped
	/// in NGUI's red colour tag and ends with "[-]", for example "[ff0000]40[-]" for 40 of 100.
	/// </summary>
	private string SetExpString(int nCurrentExp, int nNeedExp)
	{
		System.Text.StringBuilder build = new System.Text.StringBuilder();

		if (nCurrentExp < nNeedExp)
		{
			build.Append( "[ff0000]").Append( nCurrentExp).Append( "[-]");

			// Building the text has a side effect. If SubSoulLevelUpStack is above 0, it records
			// m_soul as BaseSoul, sets the delay type and sends a sub-soul level-up request with
			// that stack count.
			if(GAME.GetInstance().SoulMgr.SubSoulLevelUpStack > 0)
			{	
				GAME.GetInstance().SoulMgr.BaseSoul = m_soul;
				GAME.GetInstance().SoulMgr.DelayType = SOUL_DELAY_TYPE.SUB_SOUL_REINFORCE;
				UINetManager.GetInstance().RequestSubSoulLevelUp(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, m_soul.nSoulSeq, GAME.GetInstance().SoulMgr.SubSoulLevelUpStack, m_soul.nOriginSoulID);	
			}
		}
		else if (nCurrentExp >= nNeedExp)
		{
			build.Append( nCurrentExp);
		}

		return build.ToString();
	}
}
