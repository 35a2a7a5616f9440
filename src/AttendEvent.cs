/*
 * Drives the daily attendance panel. InitAttendEvent builds one grid slot per count_list entry,
 * marks the rewarded days and puts a highlight marker on the relevant day, with an extra effect
 * while a check is pending. Slot clicks reach OnClickSlot, which either sends the attendance
 * request or opens a detail popup. CompleteAttend later ticks the new days and removes that popup
 * and the effect. When nRewardCheckCount differs from nDailyCheckCount, the code treats today's
 * check as still open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
 
internal class AttendEvent : MonoBehaviour
{
	public GameObject m_kSelectObject;
	public UIGrid m_kGridObject;

	private GameObject m_kSelectEffect;
	private List<GameObject> m_kObjectList;
	/// <summary>
	/// Holds whichever popup, reward detail or add-attend, was opened last, so CompleteAttend can
	/// destroy it.
	/// </summary>
	private GameObject m_kAddAttendObject;

	public UILabel[] m_kBaseLabels;

	public GameObject AddAttendObj
	{
		get { return m_kAddAttendObject; }
	}

	public void InitAttendEvent()
	{
		InitString();

		JSONObject kJsonObject = GAME.GetInstance().m_kEventDailyList["count_list"];

		m_kObjectList = m_kGridObject.GetComponent<AddItem>().InitItems ( 
												kJsonObject.Count, 
												"UI/UI_EventIconItem", 
												Vector3.one,
												false,
												false,
												false
												);

		// 오브젝트 재배치
		m_kGridObject.Reposition();

		for(int i = 0; i < m_kObjectList.Count; ++i)
		{
			// Each slot shows only the first reward of its day (entry [i][0]) and is checked when
			// its index is below nRewardCheckCount; e.g. with 3 rewards claimed, slots 0 to 2 are
			// checked.
			m_kObjectList[i].GetComponent<EventItemInfo>().InitItemInfo( 
												kJsonObject[i][0], 
							 					(GAME.GetInstance().nRewardCheckCount > i) ? true : false,
												i );

			
			EventDelegate kEventDelegate = new EventDelegate( this, "OnClickSlot" );
			EventDelegate.Parameter kParam = new EventDelegate.Parameter();
			kParam.obj = m_kObjectList[i];
			kEventDelegate.parameters[0] = kParam;

			// Clearing first stops a repeated init from stacking click handlers.
			m_kObjectList[i].GetComponent<UIEventTrigger>().onClick.Clear();
			m_kObjectList[i].GetComponent<UIEventTrigger>().onClick.Add(kEventDelegate);

		}

		int count = GAME.GetInstance().nRewardCheckCount;

		// Matching counters mean today's check is done, so the marker goes back to the last
		// claimed day: reward 3 of daily 3 highlights slot 2, and reward 2 of daily 3 also
		// highlights slot 2, as the pending day. With both at 0, count becomes -1 and no marker is
		// shown.
		if(GAME.GetInstance().nRewardCheckCount == GAME.GetInstance().nDailyCheckCount) count = count - 1;

		if( count >= 0 && count <= GAME.GetInstance().nDailyCheckCount && count < m_kObjectList.Count )
		{
			m_kSelectObject.GetComponent<UISprite>().enabled = true;
			m_kSelectObject.transform.parent = m_kObjectList[count].transform;
			m_kSelectObject.transform.localPosition = Vector3.zero;

			if(GAME.GetInstance().nRewardCheckCount != GAME.GetInstance().nDailyCheckCount)
			{
				m_kSelectEffect = (GameObject)ResManager.Instance.Load("effect/EF_UI_Attend_Daycheck");
				NGUITools.SetLayer(m_kSelectEffect, (int)CALRERO.LAYERS.UI_Event);
				m_kSelectEffect.transform.parent = m_kSelectObject.transform;
				m_kSelectEffect.transform.localPosition = Vector3.zero;
				m_kSelectEffect.transform.localScale = Vector3.one;
			}
		}
	}

	public void CompleteAttend( int iDailyCnt, int iRewardCheckCnt )	// iRewardCheckCnt 일수
	{
		// 체크 표시
		for ( int i = iRewardCheckCnt; i < iDailyCnt; ++i ) {

			// Ticks slots from iRewardCheckCnt up to iDailyCnt - 1; e.g. (3, 2) checks only slot
			// 2. Both bounds must stay within the slot list built by InitAttendEvent.
			m_kObjectList[i].GetComponent<EventItemInfo>().CheckObject( true );
		}

		// 출석체크 보상 화면이 있으면 사라지도록
		if ( m_kAddAttendObject != null ) {
			

			m_kAddAttendObject.SetActive(false);
      		GameObject.DestroyObject( m_kAddAttendObject );
		}

		if ( m_kSelectEffect != null ) {
		
			m_kSelectEffect.SetActive( false );
		}
	}

	public void InitString()
	{
		string[] szString = new string[] {
			Data.GetString_UI("STRING_UI_EVENT_DAILY_TITLE"), 
			Data.GetString_UI("STRING_UI_EVENT_DAILY_ADD_BUTTON"),
		};

		for (int i = 0; i < m_kBaseLabels.Length; ++i)
			m_kBaseLabels[i].text = szString[i];
	}

	public void OnClickSlot ( GameObject _kGameObject )
	{
		// Only the pending slot, whose index equals nRewardCheckCount while a check is open, sends
		// the attendance request; any other slot opens the detail popup for that day.
		if ( _kGameObject.GetComponent<EventItemInfo>().m_iIndex == GAME.GetInstance().nRewardCheckCount && 
            GAME.GetInstance().nRewardCheckCount != GAME.GetInstance().nDailyCheckCount )
		{
			UINetManager.GetInstance().OnRequestEventDailyCnt( GAME.CurrentAID,
				                                                    GAME.GetInstance().getSelectedCharacterInfo().nCID );

		}
		else
		{
			GameObject kEventAttendItemInfoObject = (GameObject)ResManager.Instance.Load ( "UI/UI_AttendItemInfo" );
			kEventAttendItemInfoObject.transform.parent = transform;
			kEventAttendItemInfoObject.transform.localScale = Vector3.one;
			kEventAttendItemInfoObject.transform.localPosition = Vector3.zero;

			AttendItemInfo kAttendItemInfo = kEventAttendItemInfoObject.GetComponent<AttendItemInfo>();
			kAttendItemInfo.InitAttendIntemInfo ( _kGameObject.GetComponent<EventItemInfo>().m_iIndex );
			m_kAddAttendObject = kEventAttendItemInfoObject;
		} 
	}

	public void OnClickAddAttend ( GameObject _kGameObject )
	{
        // 오늘 출석체크를 아직 안 했으면.
        if (GAME.GetInstance().nRewardCheckCount != GAME.GetInstance().nDailyCheckCount)
        {
            PopupControl ctrl = PopupControl.OneButton(AnimateUI.GetInstance().transform);
            ctrl.Message = Data.GetString_MSG("STRING_MSG_EVENT_DAILYADD_FAIL_CHECK"); // 출석체크를 해야 사용할 수 있습니다.
			NGUITools.SetLayer( ctrl.gameObject, (int)CALRERO.LAYERS.UI_Popup );
            return;
        }

		GameObject kAddAttend = (GameObject)ResManager.Instance.Load ( "UI/UI_AddAttend" );
		kAddAttend.transform.parent = transform;
		kAddAttend.transform.localScale = Vector3.one;
		kAddAttend.transform.localPosition = Vector3.zero;
		kAddAttend.GetComponent<AddAttend>().InitAddAttend();
		m_kAddAttendObject = kAddAttend;
	}

	public void OnClickClose()
	{
		GAME.GetInstance().is_Loginstate = false;
		DestroyObject(gameObject);

		TutorialManager.GetInstance().m_bStart = true;
	}
}
