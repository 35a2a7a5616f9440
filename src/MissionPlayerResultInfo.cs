/*
 * Shows the player's level and experience on a mission result screen and animates the experience
 * slider from the old value to the new one. InitPlayerResult takes the starting level and
 * experience from the mission checker, while InitPartyPlayerResult takes them as arguments. Either
 * one sets the starting fill, the fraction still to add and the number of level-ups to play, and
 * updates the title text. Update then consumes that state frame by frame, wrapping the slider at
 * each level-up and stopping once the remaining fraction is used up.
 */
using UnityEngine;
using System;
using System.Text;

public class MissionPlayerResultInfo : MonoBehaviour
{
	public UILabel PlayerLevel;
	public UILabel PlayerName;

	public UILabel ExpTitle;
	public UISlider PlayerExp;

	private bool m_bIncreaseStart;
	private bool m_bFlat;
	/// <summary>
	/// Level-ups still to play; each time the slider fills in Update, one is consumed.
	/// </summary>
	private int m_nIncreaseLevel;
	/// <summary>
	/// Fraction of a level bar still to add; Update counts it down by 0.01 per frame once no
	/// level-ups remain.
	/// </summary>
	private System.Double m_RemainderExp;

	private int m_nInitLevel;
	private int m_nCurrentLevel;

	private long m_NeedExp;
	private long m_Exp;
 
	// 주인공 플레이어 경험치 나오는 파트
	public void InitPlayerResult(int nLevel,long nExp,long nBeforeExp)
	{
		m_Exp = nExp;
		m_nCurrentLevel = nLevel;
		if(PlayerName)
			PlayerName.text = GAME.GetInstance().accountInfo.strAccountName;

		MissionChecker missionChecker = GAME.GetInstance().missionChecker;
		//  시작 레벨 && 종료 레벨 입니다.
		m_nInitLevel = missionChecker.InitLevel;
		PlayerLevel.text = Data.GetString_UI ("STRING_UI_HERO_ABILTIY_001") + m_nInitLevel;
		// The experience needed for the next level is the first column of the exp row for level+1,
		// so the starting fill is the old experience divided by that need.
		m_NeedExp = long.Parse(Data.GetInstance().GetExpData (m_nInitLevel+1)[0]);
		double nBeforeRemainderExp = nBeforeExp /(double) m_NeedExp;
		PlayerExp.value = (float) nBeforeRemainderExp;
		// 시작   레벨&& 종료 레벨까지 필요 경험치 나머지
		m_NeedExp       = long.Parse(Data.GetInstance().GetExpData (nLevel+1)[0]);
		// Example with no level-up, a need of 1000, and experience going from 200 to 500: the
		// slider starts at 0.2 and the remainder becomes 0.5 - 0.2 = 0.3. With a level-up, the
		// remainder stays as the full fraction of the new level and plays after the slider wraps.
		m_RemainderExp  =nExp / (double)m_NeedExp;
		// 올라가야할 레벨 ( 일반적인 경우 1, 레벨 업 2~ ) 
		m_nIncreaseLevel = nLevel - m_nInitLevel; 

		// 플레이어 경험치가 다를 경우가 증가 했다고 표시
		if(m_nIncreaseLevel == 0)
			m_RemainderExp-=nBeforeRemainderExp;
		// 플레이어 경험치가 같고 레벨이 같은 경우 혹은 최고 레벨인 경우
		if( ( missionChecker.InitExp == nExp && m_nInitLevel == nLevel) || 
		     m_nInitLevel == Data.GetConstInt("DEF_CHARTER_MAX_LEVEL") )
		{
			// No change, or already at max level at the start: nothing animates. At max level the
			// bar is emptied and the max-level label is shown.
			m_bIncreaseStart = false;
			if(nLevel == Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
			{
				ExpTitle.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_104");
				PlayerExp.value = 0;
			}
			else if ( nLevel < Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
			{
				StringBuilder strBuild = new  StringBuilder();
				strBuild.Append(nBeforeExp).Append(" -> ").Append(nExp);
				ExpTitle.text= strBuild.ToString();
			}
		}
		// 플레이어 경험치가 다르고 레벨이 동일한 경우
		else if ( missionChecker.InitExp != nExp  && m_nInitLevel == nLevel)
		{
			m_bIncreaseStart = true;
			StringBuilder strBuild = new StringBuilder();
			if(nLevel == Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
			{
				strBuild.Append(Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_104"));
			}
			else if ( nLevel < Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
			{
				strBuild.Append(nBeforeExp).Append(" -> ");
				strBuild.Append(nExp);
			}
			ExpTitle.text = strBuild.ToString();
		}
		// 플레이어 레벨과 경험치가 다를경우
		else if(missionChecker.InitExp != nExp && m_nInitLevel != nLevel)
		{
			m_bIncreaseStart = true;

			StringBuilder strBuild = new StringBuilder();
			strBuild.Append(nBeforeExp).Append(" -> ");
			if(nLevel == Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
			{
				strBuild.Append(Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_104"));
			}
			else if (nLevel < Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
			{
				strBuild.Append(nExp);
			}
			ExpTitle.text = strBuild.ToString();
		}
	}

	public void InitPartyPlayerResult(bool bResult,long iBeforeExp,long iExp,int iBeforeLevel,int iLevel)
	{
		// A failed result with no experience leaves the labels and slider untouched.
		if(bResult == false && iExp == 0)
			return;
		
		m_nCurrentLevel = iLevel;
		m_nInitLevel = iBeforeLevel;
		m_Exp = iExp;
		
		// Unlike InitPlayerResult, the label shows the final level at once.
		PlayerLevel.text = Data.GetString_UI ("STRING_UI_HERO_ABILTIY_001") + iLevel;
		
		// 시작 레벨 && 종료 레벨 입니다.
		long nBeforeExp = iBeforeExp;
		long nAfterExp = iExp;
		
		m_NeedExp = long.Parse(Data.GetInstance().GetExpData (iBeforeLevel+1)[0]);
		double nBeforeRemainderExp = nBeforeExp /(double) m_NeedExp;
		PlayerExp.value = (float)nBeforeRemainderExp;
		
		// 시작   레벨&& 종료 레벨까지 필요 경험치 나머지
		m_NeedExp       = long.Parse(Data.GetInstance().GetExpData (iLevel+1)[0]);
		
		
		m_nIncreaseLevel = iLevel - iBeforeLevel; // 올라가야할 레벨 ( 일반적인 경우 1, 레벨 업 2~ )
		// On a level-up, the remainder is the new experience over the need for the level after
		// iLevel; otherwise it is only the gain. Example: a need of 1000 and a change from 200 to
		// 500 gives 0.3.
		if(m_nIncreaseLevel > 0)
			m_RemainderExp  = nAfterExp / (double)m_NeedExp;
		else
			m_RemainderExp = (nAfterExp-nBeforeExp) / (double)m_NeedExp;


		// 플레이어 경험치가 같고 레벨이 같은 경우 혹은 최고 레벨인 경우
		if((nBeforeExp == nAfterExp && iBeforeLevel == iLevel) || iBeforeLevel == Data.GetConstInt("DEF_CHARTER_MAX_LEVEL") )
		{
			m_bIncreaseStart = false;
			if(iLevel == Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
			{
				ExpTitle.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_104");
				PlayerExp.value  = 0;
			}
			else if ( iLevel < Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
			{
				StringBuilder strBuild = new StringBuilder();
				strBuild.Append(iBeforeExp).Append(" -> ").Append(iExp);
				ExpTitle.text= strBuild.ToString();
			}
		}
		// 플레이어 경험치가 다르고 레벨이 동일한 경우
		else if (nBeforeExp != nAfterExp && iBeforeLevel == iLevel)
		{
			m_bIncreaseStart = true;
			StringBuilder strBuild = new StringBuilder();
			if(iLevel == Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
			{
				strBuild.Append(Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_104"));
			}
			else if ( iLevel < Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
			{
				strBuild.Append(iBeforeExp).Append(" -> ");
				strBuild.Append(iExp);
			}
			ExpTitle.text = strBuild.ToString();
		}
		// 플레이어 레벨과 경험치가 다를경우
		else if(nBeforeExp != nAfterExp && iBeforeLevel != iLevel)
		{
			m_bIncreaseStart = true;
			StringBuilder strBuild = new StringBuilder();
			strBuild.Append(iBeforeExp).Append(" -> ");
			if(iLevel == Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
			{
				strBuild.Append (Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_104"));
			}
			else if (iLevel < Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
			{
				strBuild.Append (iExp);
			}
			ExpTitle.text = strBuild.ToString();
		}
	}
	void Update()
	{
		if( m_bIncreaseStart == true )
		{
			// Adds 0.01 per frame; the full check compares with exactly 1, so it relies on the
			// slider holding its value at 1 once filled.
			PlayerExp.value +=0.01f;
			if(PlayerExp.value == 1 && m_nIncreaseLevel > 0)
			{
				PlayerExp.value = 0;
				StringBuilder strBuild = new StringBuilder();
				if(m_nCurrentLevel == Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
				{
					ExpTitle.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_104");
				}
				else if ( m_nCurrentLevel < Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
				{
					strBuild.Append(0).Append(" -> ").Append(m_Exp);
					ExpTitle.text = strBuild.ToString();
				}
					
				
				// One level is consumed, and the need, remainder and level label move on to the
				// next level.
				m_nIncreaseLevel --;
				m_nInitLevel++;

				m_NeedExp = long.Parse(Data.GetInstance().GetExpData (m_nInitLevel+1)[0]);

				m_RemainderExp = m_Exp / (double)m_NeedExp;
				PlayerLevel.text =  Data.GetString_UI ("STRING_UI_HERO_ABILTIY_001")+m_nInitLevel;
		
			}
			
			if( m_nIncreaseLevel == 0 )
			{
				if(m_bFlat)
				{
					m_bIncreaseStart = false;
				}
				else if(m_bFlat == false)
				{
					// While the remainder counts down, the slider keeps rising at the same rate,
					// so it gains about the remainder before the animation stops.
					m_RemainderExp = Math.Abs(m_RemainderExp);
					m_RemainderExp-=0.01f;
					if(m_RemainderExp < 0)
					{
						m_bIncreaseStart = false;
					}
				}
			}
		}
	}// end of function Update
}// end of class 
