/*
 * Builds tutorial step descriptions from table rows and finds the UI objects a step acts on.
 * GetTutorialInfo turns the string row stored under a passive step number in Data's TUTORIAL_Dic
 * into a TutorialInfo. GetRootObject picks the singleton GameObject that roots a UI area.
 * GetStringToActionObject searches under that root, or under an object it is given, for the first
 * transform whose name contains a substring. GetParentObject climbs to the nearest ancestor
 * carrying a TweenPosition, which a caller can pass back in as the search root.
 */
using UnityEngine;
using System.Collections; // ArrayList
using System;
using CALRERO;
using System.Collections.Generic;

/// <summary>
/// One tutorial step as read from a table row. GetTutorialInfo sets every field, and always sets
/// m_bAction to false.
/// </summary>
public class TutorialInfo
{
    public int m_iPassiveStep;
    /// <summary>
    /// Start of the text step range, taken from the trailing digit of the row's step string.
    /// m_iMaxTextStep is the inclusive end of that range.
    /// </summary>
    public int m_iTextStep;
    public int m_iMaxTextStep;
    public int m_iActionCnt;
    public int m_iNextStep;      //다음 패시브 스텝 저장 내부에서는 쓰지 않으며 참조용 정보
    public int m_iSkipStep;

    public TUTORIAL_TEXT_MODE m_eTextMode;
    public TUTORIAL_ROOT m_eRoot;
    public TUTORIAL_MODE m_eMode;
    public TUTORIAL_SUB_MODE m_eSubMode;

    public int m_iActiveStep;

    public TUTORIAL_WAIT_MODE m_eWaitMode;
    public float m_fWaitTime;

    public int m_iConditionType;
    public int m_iConditionValue1;
    public int m_iConditionValue2;

    public int m_iClearStep;      //타입이 TUTORIAL_CONDITION_TYPE.E_MOVE_TO_SERVER일 경우 서버로 보내줄 패시브 스탭

    public int m_iShortCutType;
    public int m_iShortCutWorld;
    public int m_iShortCutStage;

    public string m_szStepString;
    public string m_szObjectName;

    public bool m_bSkip;         //해당 내용을 스킵해야 하는가
    public bool m_bAction;       //액션하였는가
    public bool m_bSave;         //밑의 내용을 세이브 서버에 저장하는가
    public bool m_bStop;         //텍스트 박스를 멈추는가
}


class Tutorial_Util
{
	/// <summary>
	/// 번호에 따라 튜토리얼 기본 정보를 TutorialInfo에 담아준다.
	/// </summary>
	/// <param name="iPassiveStep"></param>
	/// <returns></returns>
	public static TutorialInfo GetTutorialInfo( int iPassiveStep )
	{
        //현재 스텝을 찾아서 정보를 반환해준다.
        if (Data.GetInstance().TUTORIAL_Dic.ContainsKey(iPassiveStep) == false)
            return null;

        // Columns are read by fixed index, up to 28, so each row must hold at least 29 entries.
        List<string> TutorialList = Data.GetInstance().TUTORIAL_Dic[iPassiveStep];
        
        TutorialInfo rv = new TutorialInfo();
        rv.m_iPassiveStep = iPassiveStep;
        rv.m_iActionCnt = SafeConvert.ToInt32( TutorialList[12] );
        rv.m_eTextMode = (TUTORIAL_TEXT_MODE)SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[iPassiveStep][5]);
        rv.m_eRoot = (TUTORIAL_ROOT)SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[iPassiveStep][1]);
        rv.m_eMode = (TUTORIAL_MODE)SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[iPassiveStep][2]);
        rv.m_eSubMode = (TUTORIAL_SUB_MODE)SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[iPassiveStep][3]);
        rv.m_eWaitMode = (TUTORIAL_WAIT_MODE)SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[iPassiveStep][6]);
        rv.m_iActiveStep = SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[iPassiveStep][16]);
        rv.m_fWaitTime = (float)SafeConvert.ToDouble(Data.GetInstance().TUTORIAL_Dic[iPassiveStep][4]);
        rv.m_iNextStep = SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[iPassiveStep][13]);

        rv.m_iShortCutType = SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[iPassiveStep][17]);
        rv.m_iShortCutWorld = SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[iPassiveStep][18]);
        rv.m_iShortCutStage = SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[iPassiveStep][19]);

        rv.m_szStepString = TutorialList[8];
        rv.m_szObjectName = TutorialList[7];
        // Flags are nonzero-is-true: any value other than 0 in column 10, 14 or 15 sets the flag.
        rv.m_bSkip = SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[iPassiveStep][10]) == 0 ? false : true;
        rv.m_iSkipStep = SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[iPassiveStep][11]);
        rv.m_bAction = false;
        rv.m_bSave = SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[iPassiveStep][14]) == 0 ? false : true;
        rv.m_bStop = SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[iPassiveStep][15]) == 0 ? false : true;

        // The step string must be non-empty, and its last character is read as a number. For
        // example, a string ending in 3 with column 9 holding 2 gives m_iTextStep 3 and
        // m_iMaxTextStep 3 + 2 - 1 = 4.
        rv.m_iTextStep = SafeConvert.ToInt32((rv.m_szStepString[rv.m_szStepString.Length - 1].ToString()));
        rv.m_iMaxTextStep = rv.m_iTextStep + SafeConvert.ToInt16(TutorialList[9]) - 1;

        // The trailing digit is stripped after it is read, so the stored string keeps only the
        // part before it.
        rv.m_szStepString = rv.m_szStepString.Remove(rv.m_szStepString.Length - 1);

        rv.m_iConditionType = SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[iPassiveStep][25]);
        rv.m_iConditionValue1 = SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[iPassiveStep][26]);
        rv.m_iConditionValue2 = SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[iPassiveStep][27]);

        rv.m_iClearStep = SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[iPassiveStep][28]);
            
		 return rv;
	}

	/// <summary>
	/// 번호에 의한 튜토리얼 오브젝트 루트를 리턴한다.
	/// </summary>
	/// <param name="eRootType"></param>
	/// <returns></returns>
	public static GameObject GetRootObject(TUTORIAL_ROOT eRootType)
	{
		// Stays null when the singleton for the chosen area is absent.
		GameObject objRoot = null;

		switch(eRootType)
		{
		// Unlisted root values share this branch, so anything unrecognised resolves to the
		// AnimateUI object.
		case TUTORIAL_ROOT.E_MAIN_UI:
		default:
			if (null != AnimateUI.GetInstance())
			{
				objRoot = AnimateUI.GetInstance().gameObject;
				break;
			}
			break;
		case TUTORIAL_ROOT.E_INGAME_UI:
			if (null != MissionRootMgr.GetInstance())
			{
				objRoot = MissionRootMgr.GetInstance().gameObject;
				break;
			}
			break;
		case TUTORIAL_ROOT.E_BATTLE_UI:
			if (null != BattleUIControl.GetInstance())
			{
				objRoot = BattleUIControl.GetInstance().gameObject;
				break;
			}
            break;
        // This area uses the battle HUD held by the NetClient instance rather than a singleton of
        // its own.
        case TUTORIAL_ROOT.E_BATTLE_FREE_UI:
			if (null != NetClient.GetInstance().battleFreeHUD)
			{
				objRoot = NetClient.GetInstance().battleFreeHUD.gameObject;
			}
            break;
        }

		return objRoot;
	}

    /// <summary>
    /// 스트링을 넣어서 해당 스트링으로 찾은 오브젝트를 반환한다.
    /// </summary>
    /// <param name="szString"></param>
    /// <param name="eRootType"></param>
    /// <param name="_kGameObject"></param>
    public static GameObject GetStringToActionObject(string szString, TUTORIAL_ROOT eRootType, GameObject _kGameObject = null )
    {
        GameObject kObject = null;

        // A supplied object overrides eRootType, which is then not used.
        if (null == _kGameObject)
        {
            //현재 스테이지가 메인인가 인게임인가 배틀인가 확인후 모든 트랜스폼을 검색
            kObject = Tutorial_Util.GetRootObject(eRootType);
        }
        else
        {
            kObject = _kGameObject;
        }

        if (null == kObject)
        {
            return null;
        }

        // GetComponentsInChildren includes kObject's own transform and, by default, only active
        // descendants. The first match in that order is returned: searching "Btn" under children
        // "BtnOk" then "BtnCancel" yields BtnOk.
        Transform[] kList = kObject.transform.GetComponentsInChildren<Transform>();

        for (int i = 0; i < kList.Length; ++i)
        {
            // Case-sensitive substring match, so a short search string can match several names.
            if (kList[i].name.Contains(szString))
            {
                return kList[i].gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// 언더바로 나뉘어진 오브젝트를 찾고자 할때 사용되는 함수이로 자신의 부모를 리턴한다.
    /// ex)GetParentObject(m_kGameObject.transform).GetStringToActionObject(szString)
    /// </summary>
    /// <param name="m_kChildObject"></param>
    /// <returns></returns>
    public static Transform GetParentObject(Transform m_kChildObject )
    {
        // Returns null once the hierarchy top is passed without finding a TweenPosition ancestor.
        Transform  ParantsObject = m_kChildObject.parent;                   //부모객체를 찾아서

        if (null == ParantsObject)
            return null;

        TweenPosition TW = ParantsObject.GetComponent<TweenPosition>();     //트윈 포지션이 없다면
        Transform kReturnObject = null;

        if (null == TW)
        {
            // Each call climbs one level, so the result is the closest tweened ancestor, not the
            // farthest.
            kReturnObject = GetParentObject(ParantsObject );                //재귀호출
        }
        else                                                                
        {
            // A tweened ancestor named exactly "UI_" ends the search with null and is never
            // returned.
            if (ParantsObject.name.Equals("UI_"))                           //만약 내가 타켓 오브젝트라면
            {
                return null;
            }

            kReturnObject = ParantsObject;                                  //리턴
        }
        

        return kReturnObject;                                               //부모객체를 리턴해줌
    }
}
