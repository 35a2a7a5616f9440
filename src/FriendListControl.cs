using CALRERO;
using UnityEngine;

/// <summary>
/// The friend list tab: the grid of friends; the count of them is brought up to date with it.
/// </summary>
public class FriendListControl : MonoBehaviour
{
	public GameObject FriendGrid;
	public UILabel EmptyMsg;

	public void InitFriendList(bool bKeepScroll)
	{
		FriendGridControl grid = this.FriendGrid.GetComponent<FriendGridControl>();
		grid.InitFriendGrid(FRIEND_LIST_TYPE.FRIEND, bKeepScroll);
		if (this.EmptyMsg != null)
		{
			this.EmptyMsg.enabled = FriendControl.GetInstance().FriendList.Count == 0;
		}
		FriendControl.GetInstance().Function.GetComponent<FriendListSortControl>().RecheckFunction();
		FriendControl.GetInstance().KeyIsAllSend();
	}
}
