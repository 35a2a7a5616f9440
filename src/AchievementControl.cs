/*
 * Drives the achievement window. After waiting for the panel's slide-in tween, it pulls the
 * achievement list from AnimateUI, counts entries per event_loop_type, lights a tab's new-flag
 * when that tab holds a cleared but unrewarded entry, and opens the first tab. Each tab handler
 * stores its loop type and asks AchievementGridControl to rebuild the rows. Reward responses and
 * newly unlocked entries are merged back into AchiveList, after which counts, flags and the
 * current tab are rebuilt with a forced refresh. Items received are stacked in GetItemList, shown
 * in a shared reward popup, and then cleared.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Achievement control.
/// </summary>
public class AchievementControl : MonoBehaviour {

	public UIButton ReturnButton;
	public UIButton ReceiveAllButton;

	public UISprite DailyNewSprite;
	public UISprite WeeklyNewSprite;
	public UISprite MonthlyNewSprite;
	public UISprite CycleNewSprite;
	public UISprite ContinueNewSprite;

	/// <summary>
	/// Tab slots 0 to 4 line up with the TypeCount and NewFlags slots of the same index; each tab
	/// handler below picks its slot.
	/// </summary>
	public UIButton[] FunctionTab = new UIButton[5];

	public GameObject AchievementGrid;
	public GameObject Achievement;

	public GameObject AchieveReward;

	public UILabel AchivementTitle;
	
	/// <summary>
	/// Starts at -1 so that the first InitTapItem(0) is never skipped by the same-tab check.
	/// </summary>
	private int selectIndex = -1;
	/// <summary>
	/// Set by each tab handler just before InitTapItem, which passes it on to the grid as the
	/// event_loop_type to show.
	/// </summary>
	private int nLoopType = -1;

	/// <summary>
	/// Per tab slot, the number of AchiveList entries with that tab's loop type. The grid uses it
	/// as the number of rows to create.
	/// </summary>
	public int[] TypeCount = new int[5];


	public UISprite[] NewFlags = null;
	
	public JSONObject AchiveList = null;
	
	/// <summary>
	/// Collects items across a single ProcessAchivementReceive call and is emptied at its end.
	/// </summary>
	private JSONObject GetItemList = new JSONObject();

	[HideInInspector]
	public int ReceiveAchiveMaxValue = 0;

	[HideInInspector]
	public int RewardAchiveID = 0;

	[HideInInspector]
	public int RewardExp = 0;

	/// <summary>
	/// Tab clicks return early until the list has been loaded.
	/// </summary>
	private bool bInit = false;

	/// <summary>
	/// Data 를 요청하고 일정 시간 대기를 한다.
	/// </summary>
	/// <returns>The data.</returns>
	private IEnumerator RequestData(float delay)
	{
		// InitAchievement passes the slide-in tween duration, so the grid is filled only after the
		// panel has finished moving in.
		yield return new WaitForSeconds(delay);
		
		SetAchiveData(AnimateUI.GetInstance().AchiveList);
		bInit = true;
		
	}
	
	void OnEnable()
	{
		// The most recently enabled instance becomes the one GetInstance returns. Disabling clears
		// it only if it is still this instance.
		_instance = this; 
	}
	
	void OnDisable()
	{
		if(_instance == this)
		{
			_instance = null;
		}
	}
	
	
	private static AchievementControl _instance = null;

	public static AchievementControl GetInstance()
	{
		return _instance;
	}


	public void InitString()
	{
		AchivementTitle.text = Data.GetString_UI("STRING_UI_MAIN_RIGHTMENU_002");
		// Only tabs 0 and 4 get their titles set here.
		FunctionTab[0].title.text = Data.GetString_UI("STRING_UI_ACHIEVE_LABEL_001");

		FunctionTab[4].title.text = Data.GetString_UI("STRING_UI_ACHIEVE_LABEL_002");
		ReceiveAllButton.title.text = Data.GetString_UI("STRING_UI_ACHIEVE_BUTTON_ALLRECEIPT");
	}



	public void InitAchievement()
	{
		InitString();

		// The sprite order must match the slot order used by TypeCount and CheckTapNewAndCount.
		NewFlags = new UISprite[5]{DailyNewSprite, WeeklyNewSprite, MonthlyNewSprite, CycleNewSprite, ContinueNewSprite};
		// RequestData sets bInit only after the delay, so tab clicks made during the tween are
		// ignored.
		StartCoroutine(RequestData(Achievement.GetComponent<TweenPosition>().duration));
	}

	/// <summary>
	/// 업적 닫기 버튼 클릭
	/// </summary>
	public void OnClickClose()
	{
		AnimateUI.GetInstance().CloseAchievement();
	}

	/// <summary>
	/// 해당 탭 클릭 
	/// </summary>
	public void OnClickDailyTab()
	{
		if(!bInit)
			return;

		nLoopType = 2;
		InitTapItem(0);
		
	}
	
	
	public void OnClickWeeklyTab()
	{
		if(!bInit)
			return;

		nLoopType = 3;
		InitTapItem(1);
	}
	
	
	public void OnClickMonthlyTab()
	{
		// Like the other tabs this handler waits for bInit.
		if(!bInit)
			return;

		nLoopType = 4;
		InitTapItem(2);
	}
	
	
	public void OnClickCycleTab()
	{
		if(!bInit)
			return;

		nLoopType = 1;
		InitTapItem(3);
	}

	public void OnClickContinueTab()
	{
		if(!bInit)
			return;
			
		nLoopType = 5;
		InitTapItem(4);
	}
	
	/// <summary>
	/// 업적 보상 받기 요청
	/// </summary>
	public void OnClickReceiveAll()
	{
		// When the inventory is full, nothing is requested.
		if(GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI())
			return;

		// The experience total is taken from the rows that are claimable at click time, before the
		// request is sent. The same rows supply the event list on the next statement.
		RewardExp = AchievementGrid.GetComponent<AchievementGridControl>().GetRewardListExp();

		UINetManager.GetInstance().OnRequestEventGetAll(GAME.GetInstance().accountInfo.accountID,
														GAME.GetInstance().getSelectedCharacterInfo().nCID,
														AchievementGrid.GetComponent<AchievementGridControl>().GetRewardableList());
	}
	
	
	
	/// <summary>
	/// Set the achive data.
	/// </summary>
	/// <param name="json">Json.</param>
	public void SetAchiveData(JSONObject json)
	{
		AchiveList = AnimateUI.GetInstance().AchiveList;

		// bInit is set before OnClickDailyTab so that the call gets past its guard.
		bInit = true;
		CheckTapNewAndCount();
		
		OnClickDailyTab();
	}
	
	/// <summary>
	/// Checks the tap new and count.
	/// </summary>
	public void CheckTapNewAndCount()
	{
		int nAchievementType = 0;

		// Counts and flags are zeroed first, so repeated calls recount from scratch.
		for(int nLoop = 0; nLoop < 5; nLoop++)
		{
			TypeCount[nLoop] = 0;
			
			NewFlags[nLoop].gameObject.SetActive(false);
		}

		for(int i = 0; i < AchiveList.Count; i++)
		{
			nAchievementType = AchiveList[i].GetInt("event_loop_type");
			
			// Loop type to slot: 1→3, 2→0, 3→1, 4→2, 5→4; any other value is counted nowhere. For
			// example, three entries of type 1 give TypeCount[3] = 3, which sizes the cycle tab's
			// grid.
			if(nAchievementType == 1)
				TypeCount[3]++;
			else if(nAchievementType == 2)
				TypeCount[0]++;
			else if(nAchievementType == 3)
				TypeCount[1]++;
			else if(nAchievementType == 4)
				TypeCount[2]++;
			else if(nAchievementType == 5)
				TypeCount[4]++;
			

			if(AchiveList[i].OptString("clearflag") == "Y")
			{
				// A missing rewardflag counts as "N", so a cleared entry without that field still
				// lights its tab's flag.
				if( AchiveList[i].OptString("rewardflag", "N") == "N")
				{
					if(nAchievementType == 1)
						NewFlags[3].gameObject.SetActive(true);
					else if(nAchievementType == 2)
						NewFlags[0].gameObject.SetActive(true);
					else if(nAchievementType == 3)
						NewFlags[1].gameObject.SetActive(true);
					else if(nAchievementType == 4)
						NewFlags[2].gameObject.SetActive(true);
					else if(nAchievementType == 5)
						NewFlags[4].gameObject.SetActive(true);
				}
			}	
		}
	}
	/// <summary>
	/// 탭별 항목 활성 비활성 
	/// </summary>
	/// <param name="index">Index.</param>
	public void InitTapItem(int index, bool bForce = false)
	{ 
		// Clicking the tab that is already selected does nothing. Refreshes after a data change
		// pass bForce to rebuild anyway.
		if(selectIndex == index && false == bForce)
			return;

		selectIndex = index;
		
		for(int nLoop = 0; nLoop < FunctionTab.Length; nLoop++)
		{
			if(index == nLoop)
			{				
				if(FunctionTab[nLoop] != null)
				{
					// The selected tab is disabled so it cannot be clicked again; its title is
					// kept at full opacity.
					FunctionTab[nLoop].isEnabled = false;
					FunctionTab[nLoop].title.alpha = 1.0f;
				}
			}
			else
			{
				if(FunctionTab[nLoop] != null)
				{
					FunctionTab[nLoop].isEnabled = true;
				}
			}
		}
		
		// TypeCount[index] must equal the number of entries of nLoopType in AchiveList, because
		// the grid fills exactly that many rows by position.
		AchievementGrid.GetComponent<AchievementGridControl>().InitGrid(AchiveList, TypeCount[index], nLoopType);
	}



	public void ProcessAchivementReceive(JSONObject itemList, JSONObject newdata)
	{
		// Each returned entry replaces the AchiveList entry with the same event_id, and the
		// matching grid row is refreshed. Only the first match is used, and an entry with no match
		// is dropped.
		for(int nLoop = 0; nLoop < newdata.Count; nLoop++)
		{
			for(int n = 0; n < AchiveList.Count; n++)
			{
				if(AchiveList[n].GetInt("event_id") == newdata[nLoop].GetInt("event_id"))
				{
					AchiveList[n] = newdata[nLoop];

					AchievementGrid.GetComponent<AchievementGridControl>().RenewalData(newdata[nLoop], newdata[nLoop].GetInt("event_id"));
					break;
				}
			}
		}

		CheckTapNewAndCount();
		// Forced so that the current tab is rebuilt even though its index has not changed.
		InitTapItem(selectIndex, true);
		
		GameObject rewardInfo = (GameObject)ResManager.Instance.Load("UI/UI_CommonReward");
		// The reward popup is placed under AnimateUI at zero offset and unit scale.
		rewardInfo.transform.parent = AnimateUI.GetInstance().transform;
		rewardInfo.transform.localScale = Vector3.one;
		rewardInfo.transform.localPosition = Vector3.zero;
		
		for(int nLoop = 0; nLoop < itemList.Count; nLoop++)
		{
			GetItem(itemList[nLoop]);
		}

		rewardInfo.GetComponent<CommonReward>().InitItem(GetItemList, false, true);

		SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", gameObject.transform);

		// Emptied after the popup has been given the list, so the next receive starts from
		// nothing.
		GetItemList.list.Clear();
	}
	
	public void GetItem(JSONObject json)
	{
		// Non-equipment items stack by itemid: itemid 7 with itemea 3, followed by itemid 7 with
		// itemea 2, becomes one entry with itemea 5. Equipment is always added as separate
		// entries.
		if(Data.GetInstance().ITEM_BASE_Dic[json.GetInt("itemid")][2] != "ItemClass_Equip")
		{
			bool bDup = false;
			
			for(int i = 0; i < GetItemList.Count; i++)
			{
				if(GetItemList[i].GetInt("itemid") == json.GetInt("itemid"))
				{
					bDup = true;
					
					GetItemList[i].Put("itemea", (GetItemList[i].GetInt("itemea") + json.GetInt("itemea")));
					break;
				}
			}
			
			if(!bDup)
			{
				GetItemList.Put(json);
			}
			
		}
		else
		{
			GetItemList.Put(json);
		}
	}
	
	public void InsertAchiveData(JSONObject nextAchive)
	{
		// A null list leaves everything unchanged. Otherwise each new entry is appended to
		// AchiveList and to the grid, and then counts and the current tab are rebuilt.
		if(nextAchive == null)
			return;

		for(int nLoop = 0; nLoop < nextAchive.Count; nLoop++)
		{
			AchiveList.Put(nextAchive[nLoop]);

			AchievementGrid.GetComponent<AchievementGridControl>().InsertData(nextAchive[nLoop]);
		}
		CheckTapNewAndCount();
		InitTapItem(selectIndex, true);
	}

}
