/*
 * Holds the friend screen's data as a scene singleton that the tab, grid and row components reach
 * through GetInstance. InitFriend stores the server's friend list and shows the list tab at once,
 * with no new request. The key buttons use nKeySpanTime to decide which friends can get a key. The
 * battle-accept popup is loaded as a child of this screen.
 */
using System.Collections.Generic;
using CALRERO;
using UnityEngine;

/// <summary>
/// The friend screen: the friend list and join tabs (Mode, switched by TabGrid), the lists the
/// server sent for them, and the friend the player picked in a row (SelectedFriend).
/// </summary>
public class FriendControl : MonoBehaviour
{
	private static FriendControl _instance;

	public GameObject TabGrid;
	public GameObject Function;
	public GameObject[] Mode;
	public UIButton KeyAllSendBtn;
	public GameObject TwoBtnPopup;

	public List<Friend> FriendList = new List<Friend>();
	public List<Friend> RecommendList = new List<Friend>();
	public List<Friend> WaitingList = new List<Friend>();
	public Friend RecommendedFriend = new Friend();
	public List<long> SendAIDList = new List<long>();
	public int SelectedFriend;

	public static FriendControl GetInstance()
	{
		return _instance;
	}

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		// Clears the static only while it still points here, so destroying an older screen doesn't
		// drop a newer one.
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public void InitFriend(List<Friend> friendList)
	{
		// The list is kept by reference, so the sort control later sorts this same object in
		// place.
		this.FriendList = friendList;
		this.TabGrid.GetComponent<FriendTabControl>().SelectTab((int)FRIEND_TAB.LIST, false, false);
		this.Function.GetComponent<FriendListSortControl>().RecheckFunction();
	}

	public void ChangeTab(int tab)
	{
		this.TabGrid.GetComponent<FriendTabControl>().SelectTab(tab, false, false);
	}

	public Friend GetFriendDataByAID(long aid)
	{
		// Returns null when no friend has that AID.
		return this.FriendList.Find((Friend friend) => friend.nAID == aid);
	}

	/// <summary>
	/// The send-all button stays on while any friend can still get a key.
	/// </summary>
	public void KeyIsAllSend()
	{
		this.KeyAllSendBtn.isEnabled = this.FriendList.Exists((Friend friend) => friend.nKeySpanTime <= 0);
	}

	public void OnClickAllSendKey()
	{
		// Rebuilt on each click: friends with nKeySpanTime 0, 300 and -5 put the first and third
		// AIDs in both lists.
		this.SendAIDList.Clear();
		JSONObject aidList = JSONObject.CreateArray();
		for (int i = 0; i < this.FriendList.Count; i++)
		{
			if (this.FriendList[i].nKeySpanTime <= 0)
			{
				this.SendAIDList.Add(this.FriendList[i].nAID);
				aidList.Put(this.FriendList[i].nAID);
			}
		}
		// No request goes out when no friend is ready for a key.
		if (this.SendAIDList.Count > 0)
		{
			UINetManager.GetInstance().RequestAllSendKey(GAME.GetInstance().accountInfo.accountID, aidList);
		}
	}

	public void OnClickClose()
	{
		AnimateUI.GetInstance().CloseFriend();
	}

	public void OpenFriendBattleAccept(long friendAID, string friendName)
	{
		GameObject popup = (GameObject)ResManager.Instance.Load("UI/UI_FriendBattleApply");
		popup.transform.parent = base.transform;
		popup.transform.localScale = Vector3.one;
		popup.transform.localPosition = Vector3.zero;
		popup.GetComponent<FriendBattleApplyInfo>().InitFriendBattlePopup(friendAID, friendName);
	}
}
