/*
 * Rebuilds a friend grid from the list FriendControl holds for the given type. WAIT and FRIEND map
 * to their own lists, and any other type maps to RecommendList.
 */
using System.Collections.Generic;
using CALRERO;
using UnityEngine;

/// <summary>
/// A grid of friend rows (FriendListInfo) for one of the friend screen's lists.
/// </summary>
public class FriendGridControl : MonoBehaviour
{
	public List<GameObject> m_listFriend = new List<GameObject>();

	private static List<Friend> GetList(FRIEND_LIST_TYPE eType)
	{
		FriendControl control = FriendControl.GetInstance();
		switch (eType)
		{
		case FRIEND_LIST_TYPE.FRIEND:
			return control.FriendList;
		case FRIEND_LIST_TYPE.WAIT:
			return control.WaitingList;
		default:
			return control.RecommendList;
		}
	}

	public void InitFriendGrid(FRIEND_LIST_TYPE eType, bool bKeepScroll = false)
	{
		List<Friend> friends = FriendGridControl.GetList(eType);
		AddItem addItem = base.GetComponent<AddItem>();
		// Every call destroys the old rows and makes one new row per friend.
		addItem.DestroyAllItem();
		addItem.ItemCount = friends.Count;
		this.m_listFriend = addItem.SetItem("UI/UI_FriendListInfo", Vector3.one);
		for (int i = 0; i < this.m_listFriend.Count; i++)
		{
			// Row i gets index i, which it later writes to SelectedFriend when one of its buttons
			// is used.
			this.m_listFriend[i].GetComponent<FriendListInfo>().InitFriendList(i, eType, friends[i]);
		}
		base.GetComponent<UIGrid>().Reposition();
		UIScrollView scrollView = base.GetComponentInParent<UIScrollView>();
		// Without bKeepScroll the view goes back to its start.
		if (scrollView != null && !bKeepScroll)
		{
			scrollView.ResetPosition();
		}
	}
}
