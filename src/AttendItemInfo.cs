/*
 * Fills the reward detail popup for one attendance day. It shows that day's reward cells, enables
 * the claim button only for the pending day and picks the button caption. OnClickAttend sends the
 * same attendance request as the panel's pending slot.
 */
using UnityEngine;

internal class AttendItemInfo : MonoBehaviour
{
	public UILabel[] m_kLablesObject;
	public GameObject[] m_kItemObject;
	public GameObject m_kBtnObject;

	private int m_iIndex;

	public void InitAttendIntemInfo ( int _iIndex )
	{
		// Stored 1-based for display, so index 0 appears as day 1 in the tooltip string.
		m_iIndex = _iIndex+1;
		
		JSONObject kJsonObject = GAME.GetInstance().m_kEventDailyList["count_list"][_iIndex];

		for ( int i = 0; i < m_kItemObject.Length; ++i )
		{
			if ( i < kJsonObject.Count )
			{
				m_kItemObject[i].SetActive(true);
				m_kItemObject[i].GetComponent<EventItemInfo>().InitItemInfo ( kJsonObject[i] , true,i );
			}
			else
			{
				m_kItemObject[i].SetActive(false);
			}
		}

		// bActive selects the alternate caption. It is set for already-claimed days once today is
		// done (e.g. 3/3 with index 2), and for every non-pending day while a check is open. The
		// button is enabled only for the pending day.
		bool bActive = false;
		if(GAME.GetInstance().nRewardCheckCount == GAME.GetInstance().nDailyCheckCount)
		{
			if(_iIndex <= GAME.GetInstance().nRewardCheckCount -1)
				bActive = true;

			m_kBtnObject.GetComponent<UIButton>().isEnabled = false;
		}
		else{

			if ( _iIndex == GAME.GetInstance().nRewardCheckCount )
				m_kBtnObject.GetComponent<UIButton>().isEnabled = true;

			else
			{
				bActive = true;
				m_kBtnObject.GetComponent<UIButton>().isEnabled = false;
			}
		}

		InitString(bActive);
	}

	void InitString(bool bActive)
	{
		string[] labelStrings = new string[3] {
			Data.GetString_UI("STRING_UI_EVENT_DAILYREWARD_TITLE"),
			Data.GetString_UI("STRING_UI_EVENT_DAILYREWARD_TOOLTIP", m_iIndex),
			bActive ? Data.GetString_UI("STRING_UI_ACHIEVE_LABEL_006") : Data.GetString_UI("STRING_UI_EVENT_DAILYREWARD_BUTTON")
		};


		for (int i = 0; i < m_kLablesObject.Length; ++i)
		{
			m_kLablesObject[i].text = labelStrings[i];
		}
	}

	public void OnClickClose()
	{
		DestroyObject(gameObject);
	}

	public void OnClickAttend()
	{

		UINetManager.GetInstance().OnRequestEventDailyCnt( GAME.GetInstance().accountInfo.accountID, 
		                                                  GAME.GetInstance().getSelectedCharacterInfo().nCID );
	}


}
