using CALRERO;
using UnityEngine;

/// <summary>
/// The join tab: players asking to be friends (WaitGrid) and players the server recommends
/// (RecommendGrid), with a search by name.
/// </summary>
public class FriendJoinControl : MonoBehaviour
{
	public GameObject WaitGrid;
	public GameObject RecommendGrid;
	public UIInput SearchInput;

	public void InitJoin(bool bKeepScroll)
	{
		this.WaitGrid.GetComponent<FriendGridControl>().InitFriendGrid(FRIEND_LIST_TYPE.WAIT, bKeepScroll);
		this.InitServerRecommand();
	}

	public void InitServerRecommand()
	{
		this.RecommendGrid.GetComponent<FriendGridControl>().InitFriendGrid(FRIEND_LIST_TYPE.SERVER_RECOMMEND);
	}

	public void OnClickRefresh()
	{
		UINetManager.GetInstance().RequestRecommandRefresh(GAME.CurrentAID);
	}

	public void OnClickSearch()
	{
		if (!string.IsNullOrEmpty(this.SearchInput.value))
		{
			UINetManager.GetInstance().RequestFriendSearch(GAME.GetInstance().accountInfo.accountID, this.SearchInput.value);
		}
	}
}
