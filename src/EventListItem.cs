/*
 * Holds one left-hand tab of the event window. It stores its position in the group list for
 * EventListWindow.OnClickList and shows the new mark, which SetNewActive toggles and records
 * together with the flag.
 */
using UnityEngine;

internal class EventListItem : MonoBehaviour
{
    public GameObject m_kMarkObject;
    public int m_iIndex;

    public CALRERO.stEventListInfo m_kEventInfo;

    public void InitListInfo(CALRERO.stEventListInfo kEventInfo, int iIndex)
    {
        m_iIndex = iIndex;
        m_kEventInfo = kEventInfo;

        var kLabel = gameObject.GetComponentInChildren<UILabel>();
        kLabel.text = kEventInfo.m_szTitle + kEventInfo.m_szTime;

        SetNewActive(kEventInfo.m_bNewFlag);
    }

    public void SetNewActive(bool bFlag)
    {
        m_kMarkObject.SetActive(bFlag);
        m_kEventInfo.m_bNewFlag = bFlag;
    }
}
