using CALRERO;
using UnityEngine;

/// <summary>
/// Guild management for the master: the members tab (UIGuildManageMember) and the join requests
/// tab, each a list the server sends, and the guild's disbanding.
/// </summary>
public class UIGuildManager : MonoBehaviour
{
	public const int TAP_MEMBER = 1;
	public const int TAP_REQUEST = 2;

	public GameObject[] Taps;
	public GameObject[] Grids;

	private long m_nGuildID;
	private int m_nGuildType;
	private int m_nTap = TAP_MEMBER;

	public void InitBaseData(long guildID, int guildType, bool bOpen)
	{
		this.m_nGuildID = guildID;
		this.m_nGuildType = guildType;
		if (bOpen)
		{
			this.RequestList();
		}
	}

	private void RequestList()
	{
		UINetManager.GetInstance().OnReqGuildManage(GAME.CurrentAID, this.m_nGuildID, this.m_nGuildType, this.m_nTap);
	}

	public void OnClickMemberTap()
	{
		this.m_nTap = TAP_MEMBER;
		this.RequestList();
	}

	public void OnClickRequestTap()
	{
		this.m_nTap = TAP_REQUEST;
		this.RequestList();
	}

	public void SelectTap()
	{
		for (int i = 0; i < this.Taps.Length; i++)
		{
			this.Taps[i].SetActive(i == this.m_nTap - 1);
		}
	}

	/// <summary>
	/// Fills the shown tab's list from the server's reply.
	/// </summary>
	public void InitCellInfo(JSONObject info)
	{
		JSONObject joiners = info["guildjoiner"];
		AddItem addItem = this.Grids[this.m_nTap - 1].GetComponent<AddItem>();
		addItem.DestroyAllItem();
		addItem.ItemCount = joiners.Count;
		var cells = addItem.SetItem("UI/UI_GuildMemberCell", Vector3.one);
		for (int i = 0; i < cells.Count; i++)
		{
			cells[i].GetComponent<UIGuildMemberCell>().InitMember(joiners[i], GAME.GetInstance().guildInfo.nMasteraID);
		}
		this.Grids[this.m_nTap - 1].GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// A join request was answered: the list is fetched again.
	/// </summary>
	public void OnClickConfirm()
	{
		this.RequestList();
	}

	/// <summary>
	/// A member was expelled: the list is fetched again.
	/// </summary>
	public void OnClickManage()
	{
		this.RequestList();
	}

	public void OnClickDisband()
	{
		base.GetComponentInParent<UIGuildBridge>().TwoButtonPopup(Data.GetString_MSG("STRING_MSG_GUILD_WARNING_DISBAND"), this.SendDisband, 0, null);
	}

	private void SendDisband()
	{
		UINetManager.GetInstance().OnReqGuildStateChange(GAME.CurrentAID, 5, string.Empty);
	}

	public void OnClickClose()
	{
		Object.Destroy(base.gameObject);
	}
}
