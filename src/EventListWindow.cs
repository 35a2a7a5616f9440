/*
 * Drives the event window. InitEventList builds one tab per event group of a type from GAME's
 * kallEventDicInfo, using only groups whose first sorted entry has reached its second counter
 * maximum. It wires each visible tab to OnClickList, which highlights the tab and has
 * SetDetailEventList rebuild the right-hand grid of EventListInfo rows. DeleteEvent marks a
 * claimed event in the shared dictionary and refreshes the current tab. SortEventList sets the
 * order everywhere: claimable events first, then events in progress, then claimed ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CALRERO.Attributes;
using UnityEngine;

internal class EventListWindow : MonoBehaviour
{
    public UISprite m_kTitleBG;
    private GameObject m_kSelectObject;
    public UILabel m_kTitleLabel;
    public UILabel m_kSubTitleLabel;
    public UIGrid m_kGridsObject;
    public UIGrid m_kInfoGridObject;
    public UITexture m_kTexture;
    public GameObject CloseBtn;

    public List<GameObject> m_kEventListObject;
    private List<CALRERO.EventInfo> m_kEventListInfo = new List<CALRERO.EventInfo>();

    private int m_iEventType;

    public void InitEventList(int iIndex)
    {
        // Narrow screens get the close button pinned at x = 507.
        if (!GAME.GetInstance().IsWideScreen)
        {
            CloseBtn.transform.localPosition = new Vector3(507, CloseBtn.transform.localPosition.y);
        }

        m_iEventType = iIndex;

        var kGroupEventList = GAME.GetInstance().GetCurrentEventList(iIndex);

        m_kTitleBG.spriteName = iIndex == 1 ? "event_notice_bg" : "event_notice_bg2";

        m_kGridsObject.GetComponent<AddItem>().DestroyAllItem();
        var objList = m_kGridsObject.GetComponent<AddItem>().SetItem(kGroupEventList.Count, "UI/UI_EventListItem");

        for (var i = 0; i < kGroupEventList.Count; i++)
        {
            // The dictionary is keyed by the group's m_szType. SortEventList reorders this shared
            // list in place before building the sorted result.
            var list = GAME.GetInstance().kallEventDicInfo[kGroupEventList[i].m_szType];
            list = SortEventList(list);

            // A tab is shown only if the leading entry's current[1] is at least max[1]. Max 0
            // always passes, while current 2 against max 5 hides the tab. Hidden tabs get no
            // delegate.
            if (list.Count > 0 && list[0].m_iCurrentValue[1] >= list[0].m_iMaxValue[1])
            {
                objList[i].GetComponent<EventListItem>().InitListInfo(kGroupEventList[i], i);

                var kDelegate = new EventDelegate(this, "OnClickList");
                var kParameter = new EventDelegate.Parameter { obj = objList[i] };
                // The delegate's only parameter is the tab object itself, which OnClickList
                // receives.
                kDelegate.parameters[0] = kParameter;

                objList[i].GetComponent<UIButton>().SetDelegate(kDelegate);
            }
            else
            {
                objList[i].SetActive(false);
            }
        }

        m_kGridsObject.Reposition();

        m_kTexture.enabled = false;

        InitString();
        // Selects the first tab so the detail grid is filled at once. Tab indices here come from
        // iIndex, but OnClickList reads AnimateUI.m_iEventType, so the two must name the same
        // type.
        OnClickList(objList[0]);
    }

    [Obfuscation(Exclude = true)]
    private IEnumerator ShowURLImage(string _szUrl)
    {
        // Runs as a coroutine: it waits until the download finishes and then assigns the fetched
        // texture.
        var www = new WWW(_szUrl);
        yield return www;

        m_kTexture.mainTexture = www.texture;

        yield return null;
    }

    public void SetDetailEventList(List<CALRERO.EventInfo> _kEventInfoList,
        string _szEventTitle, string _szEventString, int iIndexGroup)
    {
        // Old rows are destroyed before the empty check, so an empty or null list leaves a cleared
        // grid with only the subtitle updated.
        m_kInfoGridObject.GetComponent<AddItem>().DestroyAllItem();

        m_kSubTitleLabel.text = _szEventTitle + _szEventString;

        if (_kEventInfoList == null || _kEventInfoList.Count == 0)
        {
            return;
        }

        var nUIKind = iIndexGroup;
        var kGroupEventList = GAME.GetInstance().GetCurrentEventList(iIndexGroup);

        var kEventListObj = kGroupEventList.Find(stEventListInfo =>
        {
            return stEventListInfo.m_szType.Equals(_kEventInfoList[0].m_szEventType);
        });

        m_kTexture.enabled = false;

        m_kEventListObject = m_kInfoGridObject.GetComponent<AddItem>().SetItem(_kEventInfoList.Count, "UI/UI_EventInfoList");

        for (var i = 0; i < _kEventInfoList.Count; i++)
        {
            m_kEventListObject[i].GetComponent<EventListInfo>().InitInfo(_kEventInfoList[i], nUIKind);
        }

        m_kInfoGridObject.Reposition();

        // Centers once on the grid, then turns the component off so it does not keep recentering.
        m_kInfoGridObject.GetComponent<UICenterOnChild>().CenterOn(m_kInfoGridObject.transform);
        m_kInfoGridObject.GetComponent<UICenterOnChild>().enabled = false;
    }

    private void InitString()
    {
        m_kTitleLabel.text = Data.GetString_UI(m_iEventType == 1 ? "STRING_UI_EVENT_GIFTLIST_TITLE" : "STRING_UI_EVENT_EVENTLIST_TITLE");
    }

    public void DeleteEvent(int _iEventID)
    {
        // Requires m_kSelectObject, which is set by the first OnClickList in InitEventList.
        for (var i = 0; i < m_kEventListObject.Count; i++)
        {
            if (m_kEventListObject[i].GetComponent<EventListInfo>().GetEventID() != _iEventID)
            {
                continue;
            }

            var szEventType = m_kEventListObject[i].GetComponent<EventListInfo>().m_kEventInfo.m_szEventType;

            var deleteInfo = GAME.GetInstance().kallEventDicInfo[szEventType]
                .Find(info => { return info.m_iUserEventID == _iEventID; });

            if (deleteInfo != null)
            {
                // Marks the entry as cleared and claimed in the shared dictionary, which sends it
                // to the end on the next sort.
                deleteInfo.m_bRewardFlag = true;
                deleteInfo.m_bClear = true;
            }

            var tempInfo = GAME.GetInstance().kallEventDicInfo[szEventType]
                .Find(info => { return info.m_bClear && !info.m_bRewardFlag; });

            // The tab keeps its new mark only while another entry of the same type is still
            // claimable. The detail list is then rebuilt from the updated data.
            m_kSelectObject.GetComponent<EventListItem>().SetNewActive(tempInfo != null);

            OnClickList(m_kSelectObject);
            break;
        }
    }

    public void OnClickClose()
    {
        AnimateUI.GetInstance().m_kEventWindow = null;
        DestroyObject(gameObject);

        // In update-reward mode after login, closing calls poBingDeal once, and clearing
        // is_Loginstate prevents a repeat.
        if (GAME.GetInstance().is_UpdateReward && GAME.GetInstance().is_Loginstate)
        {
            UINetManager.GetInstance().poBingDeal();      
            GAME.GetInstance().is_Loginstate = false;
        }
    }

    public void OnClickList(GameObject _kGameObject)
    {
        // Child index 3 of each tab is expected to be its light sprite. The previous tab becomes
        // clickable again, and the new one is disabled as the current selection.
        if (m_kSelectObject != null)
        {
            m_kSelectObject.GetComponent<UIButton>().isEnabled = true;
            m_kSelectObject.transform.GetChild(3).GetComponent<UISprite>().spriteName = "btn_light01";
        }

        m_kSelectObject = _kGameObject;
        m_kSelectObject.GetComponent<UIButton>().isEnabled = false;
        m_kSelectObject.transform.GetChild(3).GetComponent<UISprite>().spriteName = "btn_light02";

        var index = m_kSelectObject.GetComponent<EventListItem>().m_iIndex;

        var kGroupEventList = GAME.GetInstance().GetCurrentEventList(AnimateUI.GetInstance().m_iEventType);
        for (var i = 0; i < kGroupEventList.Count; i++)
        {
            if (index != i)
            {
                continue;
            }

            var list = GAME.GetInstance().kallEventDicInfo[kGroupEventList[i].m_szType];

            list = SortEventList(list);

            // Uses the same visibility test as InitEventList, so a tab whose leading entry fails
            // it leaves the old detail rows in place.
            if (list.Count > 0 && list[0].m_iCurrentValue[1] >= list[0].m_iMaxValue[1])
            {
                SetDetailEventList(list, kGroupEventList[i].m_szIntro, kGroupEventList[i].m_szTime,
                    AnimateUI.GetInstance().m_iEventType);
            }

            break;
        }
    }
    
    public List<CALRERO.EventInfo> SortEventList(List<CALRERO.EventInfo> _kEventList)
    {
        // Sorts the caller's list ascending by event id in place, and that order is kept inside
        // each group.
        _kEventList.Sort((a, b) => a.m_iEventID - b.m_iEventID);

        // 각각의 분리된 리스트 구하기
        var rewardableList = _kEventList.FindAll(e => { return e.m_bClear && !e.m_bRewardFlag; });
        var rewardedList = _kEventList.FindAll(e => { const bool b = true; return e.m_bClear && e.m_bRewardFlag == b; });
        // Entries that are not cleared but carry the reward flag match none of the three filters
        // and are left out of the result.
        var progressList = _kEventList.FindAll(e => { return !e.m_bClear && !e.m_bRewardFlag; });

        // 합체!
        var returnList = new List<CALRERO.EventInfo>();
        // The result is the claimable list with the others appended. For example, ids 3 claimable,
        // 1 in progress and 2 claimed give 3, 1, 2.
        returnList = rewardableList;
        returnList.InsertRange(returnList.Count, progressList);
        returnList.InsertRange(returnList.Count, rewardedList);

        return returnList;
    }
}
