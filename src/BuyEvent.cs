/*
 * Runs the first-purchase event popup. It labels the window, fills each reward cell from the first
 * entry of kFirstBuyList and offers a run button that opens the ruby shop tab. When the popup was
 * opened with bFirst set, closing it opens the attendance panel if a check is still open, and
 * otherwise starts the tutorial.
 */
using UnityEngine;
using System.Collections.Generic;
using CALRERO;

internal class BuyEvent : MonoBehaviour
{
	public UILabel Title;
	public UILabel Descript;

	public GameObject[] m_kItemInfo;

	public UIButton RunBtn;

	public UIButton Btn1;
	public UIButton Btn2;

	private bool m_bFirst;

	public void noUseBtn ( int useBtn1 , int useBtn2 )
	{
		// A value of 0 disables the button component; any other value leaves its state as it is.
		if (useBtn1 == 0)
		{
			Btn1.enabled = false;
		}

		if (useBtn2 == 0)
		{
			Btn2.enabled = false;
		}
	}

	public void InitBuyEvent ( bool bFirst = false )
	{
		m_bFirst = bFirst;
		InitString();

		for ( int i = 0; i < m_kItemInfo.Length; ++i )
		{
			// Cell i takes reward i of the first list entry, unchecked, so kFirstBuyList[0] must
			// hold at least as many rewards as there are cells.
			m_kItemInfo[i].GetComponent<EventItemInfo>().InitItemInfo ( GAME.GetInstance().kFirstBuyList[0][i], false,i );
		}
	}

	public void InitString()
	{
		Title.text = Data.GetString_UI("STRING_UI_EVENT_FIRSTPAY_TITLE");
		Descript.text = Data.GetString_UI("STRING_UI_EVENT_FIRSTPAY_TEXT_001");
		RunBtn.title.text = Data.GetString_UI("STRING_UI_EVENT_FIRSTPAY_BUTTON");
	}

	public void OnClickRun()
	{
		TutorialManager.GetInstance().m_bStart = true;
		// Destroy is deferred to the end of the frame, so the shop still opens after this call.
		DestroyObject(gameObject);

		AnimateUI.GetInstance().OpenShop(CALRERO.RegularShopTabs.Ruby);
	}

	public void OnClickClose()
	{
		GAME.GetInstance().is_Loginstate = false;

		if ( m_bFirst ) {

			// 출석체크 이벤트가 열려있으면 
			if ( GAME.GetInstance().nDailyCheckCount != GAME.GetInstance().nRewardCheckCount ) {

				// 출석체크 창 열기
				AnimateUI.GetInstance().OpenAttendEvent();
			}
			else {

				TutorialManager.GetInstance().m_bStart = true;
			}
		}

		DestroyObject(gameObject);
	}

    public void OnClickBut1() { }
    public void OnClickBut2() { }

	public void test()
	{
	}

	public List<Item> SetJsonAddItem(JSONObject _kAddItemJson, string _kFuncName, bool bAddCount = false, bool bGetItem = true)
	{
		var itemList = new List<Item>();

		GAME.GetInstance().SoulMgr.BeginSoulUpdate();

		for (int i = 0; i < _kAddItemJson.Count; ++i)
		{
			var item = JsonAddItem(_kAddItemJson[i], bAddCount, bGetItem);
			itemList.Add(item);
		}
		GAME.GetInstance().SoulMgr.EndSoulUpdate();

		// 소울 갯수는 무조건 1개
		for (int i = 0; i < itemList.Count; i++)
		{
			var itemSubType = GAME.GetInstance().ItemMgr.GetItemListType(itemList[i].nItemID);
			if (itemSubType == E_ITEM_LIST_TYPE.E_ITEM_LIST_SOUL_EQUIP)
			{
				itemList[i].nItemCnt = 1;
			}
		}

		// 구슬 아이템 정렬
		GAME.GetInstance().ItemMgr.CheckOrbItemSorting();

		return itemList;
	}

	public Item JsonAddItem(JSONObject _kAddItemJson, bool bAddCount = false, bool bGetItem = true)
	{
		var item = GAME.AddItem(_kAddItemJson, bAddCount);
		return item;
	}
}
