using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Today's gifts to the guild, newest last: who gave and which gift.
/// </summary>
public class UIGuildGiveListGridCtrl : MonoBehaviour
{
	private List<GameObject> m_listItem = new List<GameObject>();

	public void InitGrid(JSONObject giveList, bool bRefresh)
	{
		AddItem addItem = base.GetComponent<AddItem>();
		addItem.DestroyAllItem();
		int count = (giveList != null) ? giveList.Count : 0;
		addItem.ItemCount = count;
		this.m_listItem = addItem.SetItem("UI/UI_GuildGiveCell", Vector3.one);
		for (int i = 0; i < this.m_listItem.Count; i++)
		{
			// The gift kinds are the donation choices 1 to 3 of the guild info page.
			string gift = Data.GetString_UI(string.Format("STRING_UI_GUILD_DONATION_SELECT_0{0}", giveList[i].GetInt("donationtype")));
			this.m_listItem[i].GetComponentInChildren<UILabel>().text = giveList[i].GetString("joinername") + " : " + gift;
		}
		base.GetComponent<UIGrid>().Reposition();
		UIScrollView scrollView = base.GetComponentInParent<UIScrollView>();
		if (scrollView != null && !bRefresh)
		{
			scrollView.ResetPosition();
		}
	}
}
