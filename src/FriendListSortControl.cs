using CALRERO;
using UnityEngine;

/// <summary>
/// The friend list's functions: the friend count and the sort by name or by last access.
/// </summary>
public class FriendListSortControl : MonoBehaviour
{
	public UILabel FriendCount;
	private FRIEND_SORT_TYPE m_eSortType = FRIEND_SORT_TYPE.NAME_UPPER;

	/// <summary>
	/// Updates the count after the list has changed.
	/// </summary>
	public void RecheckFunction()
	{
		this.FriendCount.text = FriendControl.GetInstance().FriendList.Count.ToString();
	}

	private void SortList()
	{
		FriendControl.GetInstance().FriendList.Sort((Friend a, Friend b) =>
		{
			switch (this.m_eSortType)
			{
			case FRIEND_SORT_TYPE.NAME_LOWER:
				return string.Compare(b.strName, a.strName);
			case FRIEND_SORT_TYPE.ACCESS_UPPER:
				return a.nLastAccess.CompareTo(b.nLastAccess);
			case FRIEND_SORT_TYPE.ACCESS_LOWER:
				return b.nLastAccess.CompareTo(a.nLastAccess);
			default:
				return string.Compare(a.strName, b.strName);
			}
		});
	}

	public void OnClickSortName()
	{
		this.ChangeSort((this.m_eSortType == FRIEND_SORT_TYPE.NAME_UPPER) ? FRIEND_SORT_TYPE.NAME_LOWER : FRIEND_SORT_TYPE.NAME_UPPER);
	}

	public void OnClickSortAccess()
	{
		this.ChangeSort((this.m_eSortType == FRIEND_SORT_TYPE.ACCESS_UPPER) ? FRIEND_SORT_TYPE.ACCESS_LOWER : FRIEND_SORT_TYPE.ACCESS_UPPER);
	}

	private void ChangeSort(FRIEND_SORT_TYPE sortType)
	{
		this.m_eSortType = sortType;
		this.SortList();
		FriendControl.GetInstance().ChangeTab((int)FRIEND_TAB.LIST);
	}
}
