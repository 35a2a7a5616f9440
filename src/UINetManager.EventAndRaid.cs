/*
 * Server response handlers for events, daily attendance, the seven-day event, raids, the time
 * refresh and guild creation, all in one partial of UINetManager. Most take a WebRequest and
 * return at once when HttpErrorManager.CheckErrorAndFinishUI reports an error. Otherwise they copy
 * JSON fields into the GAME singleton (account, character, mission checker, event lists) and then
 * build or update panels under AnimateUI or MissionRootMgr. The event handlers share state:
 * ReceiveEventList fills the per-group lists and kallEventDicInfo, which the event window later
 * reads, and it can chain into UpadateBefor and poBingDeal for the attendance popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class UINetManager : MonoBehaviour {

    /// <summary>
    /// Handles both event reward claims and achievement rewards, switching on the response's
    /// "operation" field. bInAchiveProcess stays true while the response is applied and is cleared
    /// on the error return and at the end.
    /// </summary>
    void ReceiveAchivementReceive(WebRequest data)
    {     
        bInAchiveProcess = true;
        // The flag must be reset on this early exit as well, or it would stay true after a failed
        // request.
        if (HttpErrorManager.CheckErrorAndFinishUI(data) == true)
        {
            bInAchiveProcess = false;
            return ;
        }

        JSONObject json = data.result;

        // Account data is applied before the Gold and Cash counters refresh, so the counters show
        // the new totals.
        JsonSetAccountInfo(json["account"],false);
        ((AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>())).PointUpdate("Gold", GAME.GetInstance().accountInfo.nGold);
        ((AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>())).PointUpdate("Cash", GAME.GetInstance().accountInfo.nCash);
        List<Item> getItems = SetJsonAddItem(json["getitem"], "ReceiveAchivementReceive");
        
        JSONObject json_reward_event_info = json["reward_event_info"];
        // "get_event_reward" means an event reward was claimed. Any other operation is handled as
        // an achievement reward that may carry character and level-up data.
        if (json.GetString("operation") == "get_event_reward")
        {
			int user_event_idx = json_reward_event_info.GetInt ("user_event_idx");
			string eventType = json_reward_event_info.GetString("event_type");
			// A LevelUp_VIP reward clears every cached event and requests the list again for the
			// current event tab. Any other type only removes the claimed entry from the open event
			// window.
			if(eventType == "LevelUp_VIP")//이벤트 리스트 리로드
			{
				GAME.GetInstance().ClearAllEvent();
                GetInstance().OnRequestEventList(GAME.CurrentAID,
					GAME.GetInstance().getSelectedCharacterInfo().nCID, AnimateUI.GetInstance().m_iEventType);
			}
			else 
			{//보상받고 다음 이벤트
				AnimateUI.GetInstance ().m_kEventWindow.GetComponent<EventListWindow>().DeleteEvent(user_event_idx);
			}
			//완료한 이벤트의 보상 정보를 보여준다. 아이템이 없다면 보상 창은 보여주지 않는다
			JSONObject getItem = json.Get ("getitem");
			// If getitem is an empty array, no reward popup or sound is produced for the event
			// claim.
			if(getItem.Count > 0)
			{
				GameObject commonR = (GameObject)ResManager.Instance.Load ("UI/UI_CommonReward");
				commonR.transform.parent = AnimateUI.GetInstance().transform;
				commonR.transform.localScale = Vector3.one;
				commonR.transform.localPosition = Vector3.zero;
				commonR.GetComponent<CommonReward>().InitItem(getItem,false);
                SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", this.gameObject.transform);
			}
        }
        else
        {
            JSONObject json_character = json["character"];
			
            JsonSetCharacterInfo(json_character);
            // OnExpChange runs after JsonSetCharacterInfo, and the player's stat EXP and LEVEL are
            // then set straight from the response's character block.
            AnimateUI.GetInstance().HomeCharacterInfo.GetComponent<CharacterBaseInfo>().OnExpChange();
            GAME.GetInstance().Player.stat.EXP = json_character.GetInt("exp");
            GAME.GetInstance().Player.stat.LEVEL = json_character.GetInt("level");
            
            // The before-values for keys and tickets go into missionChecker, so later UI can
            // compare them with the new account values.
            JSONObject json_beforeinfo = json["beforeinfo"];
            GAME.GetInstance().missionChecker.BeforeKey = json_beforeinfo.GetInt( "beforekey");
            GAME.GetInstance().missionChecker.BeforeMaxKey = json_beforeinfo.GetInt("beforekeymax");
            GAME.GetInstance().missionChecker.BeforeTicket = json_beforeinfo.GetInt("beforeticket");
            GAME.GetInstance().missionChecker.BeforeMaxTicket = json_beforeinfo.GetInt("beforeticketmax");
            // levelup greater than 0 takes the level-up path, exactly 0 goes to the achievement
            // control, and a negative value takes neither branch.
            if (json_beforeinfo.GetInt("levelup") > 0)
            {
                AnimateUI.GetInstance().HomeCharacterInfo.GetComponent<CharacterBaseInfo>().Level.text = json_character.GetInt("level").ToString();
                GameObject levelUpAlramPanel = null;
                // A new alarm panel is created only when none is registered. If LevelUpAlram
                // already exists, levelUpAlramPanel stays null and the init block below is
                // skipped.
                if (AnimateUI.GetInstance().LevelUpAlram == null)
                {
                    levelUpAlramPanel = (GameObject)ResManager.Instance.Load("UI/UI_LevelUpAlram");
                    levelUpAlramPanel.transform.parent = AnimateUI.GetInstance().transform;
                    levelUpAlramPanel.transform.localPosition = Vector3.zero;
                    levelUpAlramPanel.transform.localScale = Vector3.one;
                }
                
                if (levelUpAlramPanel != null)
                {
                    // The alarm gets the before-level, the selected character's level and class,
                    // plus the reward items, reward event list and next event info, and shows the
                    // achievement rewards itself.
                    levelUpAlramPanel.GetComponent<LevelUpArlamInfo>().InitAchievementLevelUpAlram(json_beforeinfo.GetInt("beforelevel"), GAME.GetInstance().getSelectedCharacterInfo().nLevel, GAME.GetInstance().getSelectedCharacterInfo().nClassType, json["getitem"], json.Get("reward_event_list"),json.Get ("next_event_info"));

                    GAME.GetInstance().m_bLevelUp = true;
                    AnimateUI.GetInstance().LevelUpAlram = levelUpAlramPanel;
                }
            }
            else if (json_beforeinfo.GetInt("levelup") == 0)
            {
                // Without a level-up, the achievement control processes the rewards and then
                // inserts the next achievement from next_event_info.
                AnimateUI.GetInstance().Achievement.GetComponent<AchievementControl>().ProcessAchivementReceive(json["getitem"],json.Get("reward_event_list"));
                AnimateUI.GetInstance().Achievement.GetComponent<AchievementControl>().InsertAchiveData(json["next_event_info"]);
                   
            }
        }

        this.bInAchiveProcess = false;
        return;
    }

    /// <summary>
    /// Builds the per-group event tab lists from event_type_info_list and always opens a new event
    /// list window.
    /// </summary>
    void ReceiveEventTypeList(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data) == true)
            return;
        
        JSONObject json = data.result;
        JSONObject json_eventTypeList = json["event_type_info_list"];
        // Tab data is parsed only while GAME.kEventList is empty, so a second response does not
        // append duplicate entries to that list.
        if (GAME.GetInstance().kEventList.Count == 0)
        {
            for (int i = 0; i < json_eventTypeList.Count; i++)
            {
                int tempType = json_eventTypeList[i].GetInt("event_group_type");

                // Title and intro are stored here without the Data.GetString_Localize call that
                // ReceiveEventList uses.
                CALRERO.stEventListInfo stEventInfo = new CALRERO.stEventListInfo();
                stEventInfo.m_iGroupType = json_eventTypeList[i].GetInt("event_group_type");
                stEventInfo.m_szTitle = json_eventTypeList[i].GetString("event_title");
                stEventInfo.m_szIntro = json_eventTypeList[i].GetString("event_intro");
                stEventInfo.m_szTime = json_eventTypeList[i].GetString("Event_Time");
                stEventInfo.m_szType = json_eventTypeList[i].GetString("event_type");
                stEventInfo.m_iOrderIndex = json_eventTypeList[i].GetInt("order_index");

                // Each entry goes into the list for its own event_group_type, which
                // GetCurrentEventList returns.
                List<CALRERO.stEventListInfo> kEventList = GAME.GetInstance().GetCurrentEventList(tempType);
                kEventList.Add(stEventInfo);
            }
        }

        // A new UI_EventList instance is loaded every time. It is parented to AnimateUI at unit
        // scale and origin, and it replaces any reference in m_kEventWindow.
        GameObject objEventWindow = (GameObject)ResManager.Instance.Load("UI/UI_EventList");
        objEventWindow.transform.parent = AnimateUI.GetInstance().transform;
        objEventWindow.transform.localPosition = Vector3.zero;
        objEventWindow.transform.localScale = Vector3.one;
        objEventWindow.GetComponent<EventListWindow>().InitEventList(AnimateUI.GetInstance().m_iEventType);
		AnimateUI.GetInstance ().m_kEventWindow = objEventWindow;
    }

	/// <summary>
	/// Links each tab of one event group to the events whose type string matches that tab's
	/// m_szType, storing the match in kallEventDicInfo.
	/// </summary>
	void _doReceiveEventList(List<CALRERO.EventInfo> kEventListInfo, int iEventType)
	{
        List<CALRERO.stEventListInfo> local_kEventList = GAME.GetInstance().GetCurrentEventList(iEventType);
		for(int i = 0; i < local_kEventList.Count; ++i)
		{
			// FindAll runs right away, so the lambda's captured loop index always points at the
			// current tab. For example, a tab of type "A" picks every EventInfo whose
			// m_szEventType is "A", and an empty list is still stored.
			List<CALRERO.EventInfo> kFilterList = kEventListInfo.FindAll(delegate(CALRERO.EventInfo info){
				return info.m_szEventType.Equals(local_kEventList[i].m_szType);
			});
			
			// A type already in the dictionary is never replaced, so the first list stored for a
			// type stays until the dictionary is cleared.
			if(!GAME.GetInstance().kallEventDicInfo.ContainsKey(local_kEventList[i].m_szType))
			{
				GAME.GetInstance().kallEventDicInfo.Add(local_kEventList[i].m_szType, kFilterList);
			}
		}

        //recieve가 제대로 된 데이터 없이 와서 
        if (local_kEventList.Count == 0 && AnimateUI.GetInstance().m_iEventType == iEventType)
        {
            // The error popup appears only when this group has no tabs and it is the group the UI
            // is currently showing.
            PopupControl.SimplePopup(AnimateUI.GetInstance().transform, new Vector3(0, 0), Data.GetString_MSG("STRING_MSG_EVENT_ERROR_07"), 1);
        }
	}
    /// <summary>
    /// Runs the attendance check only when no event window is open, then arranges the side buttons
    /// in both cases.
    /// </summary>
    public void UpadateBefor()
    {
        if (AnimateUI.GetInstance().m_kEventWindow == null)
            poBingDeal();

        AnimateUI.GetInstance().ArrangeSideButton();

    } 
    /// <summary>
    /// Opens the daily attendance event when it has not been handled automatically and an
    /// attendance reward is still pending.
    /// </summary>
    public void poBingDeal()
    {
        bool autoShow = false;
        
        //일일출석이 마지막 보상 이상이면무시
        autoShow = GAME.GetInstance().m_kEventDailyList["count_list"].Count <= GAME.GetInstance().nDailyCheckCount;
        // Example: count_list has 7 entries and nDailyCheckCount is 7, so autoShow is true and the
        // popup is skipped. The popup opens only when ProcessPoBing returns false, the daily count
        // differs from the reward count, and autoShow is false. Opening it also clears m_bLogin.
        bool result = GAME.GetInstance().ProcessPoBing(true, false);
        if (result == false
            && GAME.GetInstance().nDailyCheckCount != GAME.GetInstance().nRewardCheckCount
            && !autoShow
            )
        {
            AnimateUI.GetInstance().OpenAttendEvent();
            GAME.GetInstance().m_bLogin = false;
        }
    }
        
    /// <summary>
    /// Parses event tabs and event entries, assigns events to groups 1 to 4, then shows an error
    /// popup, disables the update button, or opens and initializes the event window.
    /// </summary>
    void ReceiveEventList(WebRequest data)
    {	
        if (HttpErrorManager.CheckErrorAndFinishUI(data) == true)
            return;

        JSONObject json = data.result;
        

        //이벤트 타입정보 파싱 ( 탭 이름되는 이벤트 타입 정보)
        JSONObject json_eventTypeList = json["event_type_info_list"];
        int tempGroupType = 0;
        if (json_eventTypeList != null && json_eventTypeList.Count > 0)
        {
            // The group of the first tab entry becomes tempGroupType. It picks the list every tab
            // here is added to, whatever each entry's own event_group_type is, and it turns on the
            // version filter below when it is 4.
            tempGroupType = json_eventTypeList[0].GetInt("event_group_type");
            for (int i = 0; i < json_eventTypeList.Count; i++)
            {
                CALRERO.stEventListInfo stEventInfo = new CALRERO.stEventListInfo();
                stEventInfo.m_iGroupType = json_eventTypeList[i].GetInt("event_group_type");
                stEventInfo.m_szTitle = Data.GetString_Localize(json_eventTypeList[i].GetString("event_title"));

                stEventInfo.m_szIntro = Data.GetString_Localize(json_eventTypeList[i].GetString("event_intro"));
                stEventInfo.m_szTime = json_eventTypeList[i].GetString("Event_Time");
                stEventInfo.m_szType = json_eventTypeList[i].GetString("event_type");
                stEventInfo.m_iOrderIndex = json_eventTypeList[i].GetInt("order_index");

                // Any nonzero nflag marks the tab as new.
                stEventInfo.m_bNewFlag = (json_eventTypeList[i].GetInt("nflag") == 0 ? false : true);

                List<CALRERO.stEventListInfo> kEventList = GAME.GetInstance().GetCurrentEventList(tempGroupType);
                kEventList.Add(stEventInfo);
            }
        }

        List<CALRERO.EventInfo> kEventListInfo = new List<CALRERO.EventInfo>();

        JSONObject json_eventListArray = json["event_list"];
		// The version cap starts from the first entry's currentvalue1, or 0 when event_list
		// is empty.
		int MaxVersion = json_eventListArray.Count > 0 ? json_eventListArray[0].GetInt("currentvalue1") : 0;
		// is_UpdateReward is cleared before the loop and set again only when group 4 holds at
		// least one event.
		GAME.GetInstance().is_UpdateReward = false;
        for (int i = 0; i < json_eventListArray.Count; i++)
        {
            CALRERO.EventInfo newEventInfo = new CALRERO.EventInfo();
			
            newEventInfo.m_iUserEventID = json_eventListArray[i].GetInt("user_event_idx");
            newEventInfo.m_iEventID = json_eventListArray[i].GetInt("event_id");
            newEventInfo.m_szEventType = json_eventListArray[i].GetString("event_type");
            newEventInfo.m_iEventLoopType = json_eventListArray[i].GetInt("event_loop_type");
            newEventInfo.m_iLeftTime = json_eventListArray[i].GetInt("lefttime");
            newEventInfo.m_iCurrentValue[0] = json_eventListArray[i].GetInt("currentvalue1");
            newEventInfo.m_iMaxValue[0] = json_eventListArray[i].GetInt("max_value1");
            newEventInfo.m_iCurrentValue[1] = json_eventListArray[i].GetInt("currentvalue2");
            newEventInfo.m_iMaxValue[1] = json_eventListArray[i].GetInt("max_value2");

            // Both flags are true only for the exact string "Y". Any other value, including a
            // missing one, gives false.
            newEventInfo.m_bClear = json_eventListArray[i].GetString("clearflag") == "Y";
            newEventInfo.m_bRewardFlag = json_eventListArray[i].GetString("rewardflag") == "Y";
            newEventInfo.m_nNeedRubyCnt = json_eventListArray[i].GetInt("event_price_ruby");

            

            newEventInfo.m_szEventName = Data.GetString_Localize(json_eventListArray[i].GetString("event_name"));

            JSONObject json_reward_item = json_eventListArray[i]["reward_item"];
            // Reward entries fill the item ID, count and grade arrays at the same index j, in
            // response order.
            for (int j = 0; j < json_reward_item.Count; j++)
            {
                newEventInfo.m_iRewardItemID[j] = json_reward_item[j].GetInt("itemid");
                newEventInfo.m_nRewardItemEA[j] = json_reward_item[j].GetInt("itemea");
                newEventInfo.m_iRewardItemGrade[j] = json_reward_item[j].GetInt("itemgrade");
            }

            // Group 4 keeps only the highest version at or above the client's current_wp_version.
            // Example: client version 5 and entries with currentvalue1 5, 7, 6. MaxVersion starts
            // at 5, so 5 is added. Then 7 is greater, so MaxVersion becomes 7 and the list is
            // cleared to hold only 7. Then 6 is below 7 and is skipped. Entries equal to the
            // current maximum are kept together.
            if (tempGroupType == 4)
            {

                GAME.GetInstance().is_UpdateReward = true;
                if (newEventInfo.m_iCurrentValue[0] > CALRERO.PlatformSupport.current_wp_version)
                {
                    // This is set when any entry is newer than the client version and is not
                    // cleared in this method.
                    GAME.GetInstance().is_UpdateRewardOldVersion = true;
                }
                // The update reward counts as received when the reward flag is set on an entry for
                // exactly the client version, or when is_NewVersion is already true.
                if ((newEventInfo.m_bRewardFlag && newEventInfo.m_iCurrentValue[0] == CALRERO.PlatformSupport.current_wp_version) || GAME.GetInstance().is_NewVersion)
                {
                    GAME.GetInstance().is_GotUpdateReward = true;
                }
                if (newEventInfo.m_iCurrentValue[0] >= CALRERO.PlatformSupport.current_wp_version && newEventInfo.m_iCurrentValue[0] >= MaxVersion)
                {
                    kEventListInfo.Add(newEventInfo);
					
					if(newEventInfo.m_iCurrentValue[0] > MaxVersion)
					{
						MaxVersion = newEventInfo.m_iCurrentValue[0];
						kEventListInfo.Clear ();
						kEventListInfo.Add(newEventInfo);
						
					}
                }

            }
            else
            {
                kEventListInfo.Add(newEventInfo);
            }
        }


		// The same full list is passed once per group. Each call keeps only the events whose type
		// matches one of that group's tabs.
		_doReceiveEventList(kEventListInfo, 1);
		_doReceiveEventList(kEventListInfo, 2);
		_doReceiveEventList(kEventListInfo, 3);
		_doReceiveEventList(kEventListInfo, 4);

        
        // The checks run in order and the first match wins. An empty event list on tab 1 or an
        // empty gift list on tab 0 shows an error, and group 4 with no pending update reward
        // disables the update button. Only when none match does the window open.
        if(GAME.GetInstance().kEventList.Count == 0 && AnimateUI.GetInstance().m_iEventType == 1)
        {
            PopupControl.SimplePopup(AnimateUI.GetInstance().transform, new Vector3(0,0), Data.GetString_MSG("STRING_MSG_EVENT_ERROR_07"), 1);
        }
		else if(GAME.GetInstance().kGiftList.Count == 0 && AnimateUI.GetInstance().m_iEventType == 0)
		{
			PopupControl.SimplePopup(AnimateUI.GetInstance().transform, new Vector3(0,0), Data.GetString_MSG("STRING_MSG_EVENT_ERROR_07"), 1);
		}
        else if ((!GAME.GetInstance().bUpdateReward || GAME.GetInstance().is_NewVersion || GAME.GetInstance().is_GotUpdateReward) && tempGroupType == 4)
        {
            if (AnimateUI.GetInstance() != null)
            {
                AnimateUI.GetInstance().DisabledUpdateBtn();
            }
        }
        else
        {
            bool isAddedEventWindow = false;

            // A newly created window is initialized right away. A window that already exists is
            // reinitialized through CoOpenEventWindow at the end of the frame.
            if (AnimateUI.GetInstance().m_kEventWindow == null)
            {
                GameObject objEventWindow = (GameObject)ResManager.Instance.Load("UI/UI_EventList");
                objEventWindow.transform.parent = AnimateUI.GetInstance().transform;
                objEventWindow.transform.localPosition = Vector3.zero;
                objEventWindow.transform.localScale = Vector3.one;
                AnimateUI.GetInstance().m_kEventWindow = objEventWindow;

                isAddedEventWindow = true;
            }
            
            if(isAddedEventWindow == true)
            {
                AnimateUI.GetInstance().m_kEventWindow.GetComponent<EventListWindow>().InitEventList(AnimateUI.GetInstance().m_iEventType);
            }
            else
            {
                StartCoroutine(CoOpenEventWindow());
            }
        }

        //받아오결과를 확인하고. 업데이트를 진행한다. 
        if (GAME.GetInstance().is_Loginstate)
        {
            UpadateBefor();
        }

        return;
    }

    /// <summary>
    /// Waits for the end of the current frame, then initializes whatever window m_kEventWindow
    /// refers to at that time with the current event type.
    /// </summary>
    IEnumerator CoOpenEventWindow()
    {
        yield return new WaitForEndOfFrame();

        AnimateUI.GetInstance().m_kEventWindow.GetComponent<EventListWindow>().InitEventList(AnimateUI.GetInstance().m_iEventType);
    }
    /// <summary>
    /// Applies a daily attendance claim: it adds the items, updates the account and daily event
    /// data, and always shows the reward window, even when getitem is empty.
    /// </summary>
    void ReceiveEventDailyCnt(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data) == true)
            return;

        JSONObject json = data.result;
        
        SetJsonAddItem(json["getitem"], "ReceiveEventDailyCnt");
        JsonSetAccountInfo(json["account"],false);
        GAME.GetInstance().SetDailyEventInfo(json["my_daily_event"],true);
        
        GameObject commonR = (GameObject)ResManager.Instance.Load ("UI/UI_CommonReward");
        commonR.transform.parent = AnimateUI.GetInstance().transform;
        commonR.transform.localScale = Vector3.one;
        commonR.transform.localPosition = Vector3.zero;
        commonR.GetComponent<CommonReward>().InitItem(json["getitem"],false);
        SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", this.gameObject.transform);

        return;
    }
    
    /// <summary>
    /// Refreshes only the daily event data, without any UI step of its own.
    /// </summary>
    void RespondUserEventInfo(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data) == true)
            return;

        GAME.GetInstance().SetDailyEventInfo(data.result["my_daily_event"],true);
    }

    /// <summary>
    /// Creates the seven-day event UI only if it does not exist, then fills it from the whole
    /// response.
    /// </summary>
    void ReceiveSevendayEventInfo(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data) == true)
            return;

        JSONObject json = data.result;
        if (AnimateUI.GetInstance().m_SevendayEvent == null)
        {
            AnimateUI.GetInstance().SevendayEventCreateUI();
        }
        
        AnimateUI.GetInstance().m_SevendayEvent.GetComponent<SevenDayevent>().InitData(json);
    }

    /// <summary>
    /// Applies a seven-day shop purchase, refreshes all four counters, shows the rewards, closes
    /// the shop's confirm popup, then requests the seven-day info again so ReceiveSevendayEventInfo
    /// rebuilds the panel. It expects m_SevendayEvent to exist already.
    /// </summary>
    void ReceiveSevendayEventGetItem(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data) == true)
            return;

        JSONObject json = data.result;
        // Account data is applied before the Gold, Cash, Key and Ticket counters read it.
        JsonSetAccountInfo(json["account"],false);
        (AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>()).PointUpdate("Gold", GAME.GetInstance().accountInfo.nGold);
        (AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>()).PointUpdate("Cash", GAME.GetInstance().accountInfo.nCash);
        (AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>()).PointUpdate("Key", GAME.GetInstance().accountInfo.nPvePoint);
        (AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>()).PointUpdate("Ticket", GAME.GetInstance().accountInfo.nPvpPoint);
        SetJsonAddItem(json["getitem"], "ReceiveSevendayEventGetItem");
        
        GameObject commonR = (GameObject)ResManager.Instance.Load ("UI/UI_CommonReward");
        commonR.transform.parent = AnimateUI.GetInstance().transform;
        commonR.transform.localScale = Vector3.one;
        commonR.transform.localPosition = Vector3.zero;
        commonR.GetComponent<CommonReward>().InitItem(json["getitem"],false);
		SevenDayShop s = AnimateUI.GetInstance().m_SevendayEvent.GetComponent<SevenDayevent>().shop;
		DestroyImmediate(s.ConfirmPopup);
        SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", this.gameObject.transform);
		
		GetInstance().RequestSevendayEventInfo(GAME.CurrentAID, GAME.GetInstance ().getSelectedCharacterInfo().nCID);
    }

    /// <summary>
    /// Records that a raid is running and the dungeon it uses.
    /// </summary>
    void ReceiveRaidCheck(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data) == true)
            return;

        JSONObject json = data.result;
        GAME.GetInstance().IsRaidStart = true;
        GAME.GetInstance().RaidID = json.GetInt("dungeonid");
    }

    void ReceiveRaidList(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data) == true)
            return;

        JSONObject json = data.result;
        AnimateUI.GetInstance().Raid.GetComponent<RaidinfoCtrl>().InitraidGrid(json);
    }

    void ReceiveRaidHistory(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data) == true)
            return;
        
        JSONObject json = data.result;
        
        // The history panel is opened before InitBaseInfo, so its RaidHistoryCtrl component can be
        // found on AnimateUI.RaidHistory.
        AnimateUI.GetInstance().OpenRaidHistory();
        AnimateUI.GetInstance().RaidHistory.GetComponent<RaidHistoryCtrl>().InitBaseInfo(json);
    }

    void ReceiveRaidJoin(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data) == true)
            return;

        JSONObject json = data.result;
        
        // OpenRaidJoin runs before InitRaidJoinData, so AnimateUI.RaidJoin holds the panel when it
        // is initialized.
        AnimateUI.GetInstance().OpenRaidJoin();
        AnimateUI.GetInstance().RaidJoin.GetComponent<RaidJoinCtrl>().InitRaidJoinData(json);
    }

    void ReceiveRaidEnter(WebRequest data)
    {
        // On error, the join button is re-enabled so the player can press it again. The call is
        // skipped when AnimateUI is gone.
        if (HttpErrorManager.CheckErrorAndFinishUI(data) == true)
        {
            if (AnimateUI.GetInstance() != null)
            {
                AnimateUI.GetInstance().RaidJoin.GetComponent<RaidJoinCtrl>().JoinBtn.GetComponent<UIButton>().isEnabled = true;
            }
            return;
        }

        JSONObject json = data.result;
        
        // Level loading starts before the response is applied. The account data is then applied
        // twice with the same JSON.
        GAME.GetInstance().StartLoadLevel();
        JsonSetAccountInfo(json["account"],false);
        MissionChecker chkr = GAME.GetInstance().missionChecker;
        JsonSetAccountInfo(json["account"],false);
        // The start and current boss HP both come from remainhp, so the fight starts from the
        // boss's remaining HP.
        chkr.StartBossHP = json.GetInt("remainhp");
        chkr.CurrentBossHP = json.GetInt("remainhp");
        chkr.RaidID = json.GetInt("bossraidid");
        
        // The end and death flags are reset so the new raid does not inherit the state of an
        // earlier mission.
        chkr.bMissionEnd = false;
        chkr.bCharDie = false;
        
        JSONObject json_deletedlist = json["deletedlist"];
        
        // Removes the items listed in deletedlist from local data.
        JsonDeleteItem(json_deletedlist);
    }

    /// <summary>
    /// Shows the in-game raid result under MissionRootMgr, applies account and character updates,
    /// and shows a level-up alarm when the level went up.
    /// </summary>
    void ReceiveRaidResult(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data) == true)
            return;

        JSONObject json = data.result;
        
        GAME.GetInstance().missionChecker.FunctionBtnClear();
        
        SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_WAVE", this.gameObject.transform);
		
		GameObject RaidResult = (GameObject)ResManager.Instance.Load("UI/UI_RaidIngameResult");
		// MissionRootMgr is activated before the result panel is parented to it, so the panel is
		// placed under an active root.
		MissionRootMgr.GetInstance().gameObject.SetActive(true);
		RaidResult.transform.parent = MissionRootMgr.GetInstance().transform;
		RaidResult.transform.localScale = Vector3.one;
		RaidResult.transform.localPosition = Vector3.zero;
		RaidResult.GetComponent<RaidHistoryCtrl>().InitBaseInfo(json);
		
        // The battle UI camera is disabled only when a BattleUIControl instance exists.
        if(BattleUIControl.GetInstance())
             BattleUIControl.GetInstance().UICamera.GetComponent<UICamera>().enabled = false;
         
        JsonSetAccountInfo(json["account"],false);

        JSONObject json_beforeinfo = json["beforeinfo"];
         JSONObject json_character = json["character"];

        GAME.GetInstance().missionChecker.BeforeKey = json_beforeinfo.GetInt("beforekey");
        GAME.GetInstance().missionChecker.BeforeMaxKey = json_beforeinfo.GetInt("beforekeymax");
        GAME.GetInstance().missionChecker.BeforeTicket = json_beforeinfo.GetInt("beforeticket");
        GAME.GetInstance().missionChecker.BeforeMaxTicket = json_beforeinfo.GetInt("beforeticketmax");

        JsonSetCharacterInfo(json_character);

        // A level-up is found from the level difference, not from a levelup field. Example:
        // beforelevel 10 and level 11 gives 1 and shows the alarm, while 0 or less shows nothing.
        if (json_character.GetInt("level") - json_beforeinfo.GetInt("beforelevel") > 0)
        {
            GameObject levelUpAlramPanel = (GameObject)ResManager.Instance.Load("UI/UI_LevelUpAlram");
            levelUpAlramPanel.transform.parent = MissionRootMgr.GetInstance().transform;
            levelUpAlramPanel.transform.localPosition = Vector3.zero;
            levelUpAlramPanel.transform.localScale = Vector3.one;
            levelUpAlramPanel.GetComponent<LevelUpArlamInfo>().InitLevelUpAlram(json_beforeinfo.GetInt("beforelevel"), json_character.GetInt("level"), json_character.GetInt("Class"),false);
            GAME.GetInstance().m_bLevelUp = true;
        }
    }

        /// <summary>
        /// Applies a claimed raid reward, refreshes every counter when the PointData component is
        /// found, shows the reward window, and switches the raid panel to its completed tab.
        /// </summary>
        void ReceiveRaidReward(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data) == true)
            return;

        JSONObject json = data.result;

         JsonSetAccountInfo(json["account"], false);
         
         if ((AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>()))
            (AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>()).PointUpdateAll();
         
         SetJsonAddItem(json["getitem"], "ReceiveRaidReward");
        
         GameObject commonR = (GameObject)ResManager.Instance.Load("UI/UI_CommonReward");
         commonR.transform.parent = AnimateUI.GetInstance().transform;
         commonR.transform.localScale = Vector3.one;
         commonR.transform.localPosition = Vector3.zero;
         SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", this.gameObject.transform);
         
         commonR.GetComponent<CommonReward>().InitItem(json["getitem"], false);
         
         AnimateUI.GetInstance().Raid.GetComponent<RaidinfoCtrl>().OnClickCompleteTab();
    }
    /// <summary>
    /// Waits until the end of the frame, then opens and immediately closes the indicator.
    /// </summary>
    IEnumerator DelayedForceRemap()
    {
        yield return new WaitForEndOfFrame();

        GAME.GetInstance().OpenIndicator(0);
        GAME.GetInstance().CloseIndicator(true);
    }
    
    /// <summary>
    /// Takes raw JSON with no HttpErrorManager check, so the server time and key and ticket values
    /// below are applied whatever the result code.
    /// </summary>
    public void ReceiveTimeRefresh(JSONObject json)
    {
        JSONObject jsonResult = json["resultcode"];
        HTTP.ERRORCODE nError = (HTTP.ERRORCODE) jsonResult.i;

        JSONObject json_dungeonTime = json["guerrilladungeontime"];

        GAME.GetInstance().accountInfo.nServerTime = json.GetInt("servertime") ;
        // GameStartTime is set at the same moment as nServerTime, so elapsed time can be counted
        // from this point.
        GAME.GetInstance().GameStartTime = DateTime.UtcNow;

        GAME.GetInstance().accountInfo.nPvePoint = json.GetInt("key") ;
        GAME.GetInstance().accountInfo.nPveInitTime = json.GetInt("keyremainchargesec");
        GAME.GetInstance().accountInfo.nPvpPoint = json.GetInt("ticket") ;
        GAME.GetInstance().accountInfo.nPvpInitTime = json.GetInt("ticketremainchargesec");
        // StartPveTime and StartPvpTime record Time.time in whole seconds, used as the start of
        // the key and ticket charge countdowns given by the remaining seconds above.
        GAME.GetInstance().StartPveTime = ((int)Time.time);
        GAME.GetInstance().StartPvpTime = ((int)Time.time);
    
        if ( nError == HTTP.ERRORCODE.eHTTPERROR_NONE)
        {
            // Guerrilla start and end times are appended only on success. Nothing is cleared
            // first, so repeated calls add to the existing entries.
            for (int i=0; i < json_dungeonTime.Count; i++)
            {
                GAME.GetInstance().GuerrillaStart.Add(json_dungeonTime[i].GetInt( "starttime"));
                GAME.GetInstance().GuerrillaEnd.Add(json_dungeonTime[i].GetInt("endtime"));
            }
        }

        return;
    }

    void ReceiveGuildNameCheck(JSONObject json)
    {
        JSONObject jsonResult = json["resultcode"];
        HTTP.ERRORCODE nError = (HTTP.ERRORCODE) jsonResult.i;

        // Only eHTTPERROR_NONE tells the guild creation UI that the name check finished. Every
        // other code is ignored here.
        switch (nError)
        {
            case HTTP.ERRORCODE.eHTTPERROR_NONE :
                { AnimateUI.GetInstance().Guild.GetComponentInChildren <UIGuildCreate >().GuildNameCheckEnd();}
                break;
            default:
                break;
        }
        return;
    }
    /// <summary>
    /// Applies a guild creation: it updates gold and the counters, stores the guild ID, activates
    /// the guild on NetClient with the stored name, requests guild info, and closes the two-button
    /// popup.
    /// </summary>
    void ReceiveGuildCreate(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data) == true)
            return;

        JSONObject json = data.result;

        GAME.GetInstance().accountInfo.nGold = json.GetInt("gold");
        
        // A full counter refresh runs only when AnimateUI and its PointData component both exist.
        // A later line updates Gold again without that check.
        if ((AnimateUI.GetInstance() != null) && (AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>()))
            (AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>()).PointUpdateAll();

        // The guild ID is read as a long.
        GAME.GetInstance().guildInfo.nGuildID = json.GetLong("guildid");

        NetClient.GetInstance().SendActivateGuild(AnimateUI.GetInstance().szGuildNameTemp);
        
        (AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>()).PointUpdate("Gold", GAME.GetInstance().accountInfo.nGold);
       
        // The guild info request is sent with string.Empty.
        GetInstance().OnReqGuildInfo(string.Empty);
        
        // The confirmation popup is destroyed only when the bridge still holds a reference to it.
        if (AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>().TwoButtonPop != null)
            DestroyImmediate(AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>().TwoButtonPop.gameObject);
    }
}
