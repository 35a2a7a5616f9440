using CALRERO;
using UnityEngine;

/// <summary>
/// The tabs of the friend screen. A click asks the server for the tab's lists; the reply calls
/// SelectTab again without the click, which shows the tab and fills it.
/// </summary>
public class FriendTabControl : MonoBehaviour
{
	public UIToggle[] Tabs;

	public void SelectTab(int tab, bool bClick, bool bKeepScroll)
	{
		long aid = GAME.GetInstance().accountInfo.accountID;
		if (bClick)
		{
			if (tab == (int)FRIEND_TAB.LIST)
			{
				UINetManager.GetInstance().RequestFriendList(aid, true);
			}
			else
			{
				UINetManager.GetInstance().RequestJoinList(aid);
			}
			return;
		}
		FriendControl control = FriendControl.GetInstance();
		for (int i = 0; i < control.Mode.Length; i++)
		{
			control.Mode[i].SetActive(i == tab);
		}
		if (this.Tabs != null && tab < this.Tabs.Length)
		{
			this.Tabs[tab].value = true;
		}
		if (tab == (int)FRIEND_TAB.LIST)
		{
			control.Mode[tab].GetComponent<FriendListControl>().InitFriendList(bKeepScroll);
		}
		else
		{
			control.Mode[tab].GetComponent<FriendJoinControl>().InitJoin(bKeepScroll);
		}
	}

	public void OnClickListTab()
	{
		this.SelectTab((int)FRIEND_TAB.LIST, true, false);
	}

	public void OnClickJoinTab()
	{
		this.SelectTab((int)FRIEND_TAB.JOIN, true, false);
	}
}
