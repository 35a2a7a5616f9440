using CALRERO;
using UnityEngine;

/// <summary>
/// The guild window (UI_GUILD): its tabs, the guild tab's two pages (no guild: search and create;
/// own guild: UIGuildInfo), the member count, and the values kept for a guild request's reply.
/// </summary>
public class UIGuildBridge : MonoBehaviour
{
	public const int TAP_GUILD = 1;
	public const int TAP_RANKING = 2;

	// Tab contents, TAP_GUILD first.
	public GameObject[] Taps;
	public UIToggle[] TapBtns;
	// 0 without a guild, 1 with one.
	public GameObject[] Pages;
	public UILabel MemberCount;

	public long TempAID;
	public string TempAIDName;
	public long TempGuildID;
	public PopupControl TwoButtonPop;
	public bool bEntrust;

	private bool m_bHaveGuild;

	public void SetHaveGuild(bool bHaveGuild)
	{
		this.m_bHaveGuild = bHaveGuild;
	}

	public void InitPageInfo(int page)
	{
		for (int i = 0; i < this.Pages.Length; i++)
		{
			this.Pages[i].SetActive(i == page);
		}
	}

	/// <summary>
	/// The tab is shown; a click asks the server for its content, and without a click the guild tab
	/// of a player with no guild lists guilds to join.
	/// </summary>
	public void SelectTap(int tap, bool bClick)
	{
		this.OnlyChangeTapInfo(tap);
		if (bClick)
		{
			if (tap == TAP_RANKING)
			{
				UINetManager.GetInstance().RequestGuildRanking(GAME.CurrentAID, 100, PVP_TYPE.MATCH_GUILD, 0L, string.Empty, false);
			}
			else
			{
				UINetManager.GetInstance().OnReqGuildInfo(string.Empty);
			}
			return;
		}
		if (tap == TAP_GUILD && !this.m_bHaveGuild)
		{
			this.InitPageInfo(0);
			UINetManager.GetInstance().OnReqGuildRecommendList(GAME.CurrentAID, string.Empty);
		}
	}

	public void OnlyChangeTapInfo(int tap)
	{
		for (int i = 0; i < this.Taps.Length; i++)
		{
			this.Taps[i].SetActive(i == tap - 1);
		}
		if (tap - 1 < this.TapBtns.Length)
		{
			this.TapBtns[tap - 1].value = true;
		}
	}

	public void OnClickGuildTap()
	{
		this.SelectTap(TAP_GUILD, true);
	}

	public void OnClickRankingTap()
	{
		this.SelectTap(TAP_RANKING, true);
	}

	public void OnClickClose()
	{
		AnimateUI.GetInstance().CloseGuildMain();
	}

	public void InfoTapMemberCountSet(int count, int maxCount)
	{
		this.MemberCount.text = string.Format("{0} / {1}", count, maxCount);
	}

	public void TwoButtonPopup(string message, PopupControl.ButtonClicked onConfirm, int depth, PopupControl.ButtonClicked onCancel)
	{
		this.TwoButtonPop = PopupControl.TwoButton(this).SetMessage(message);
		if (depth != 0)
		{
			this.TwoButtonPop.SetDepth(depth);
		}
		this.TwoButtonPop.SetConfirmBtn(onConfirm, null);
		if (onCancel != null)
		{
			this.TwoButtonPop.SetCancelBtn(onCancel, null);
		}
	}

	/// <summary>
	/// The master asked this player to take the guild over: the answer goes to the server.
	/// </summary>
	public void OpenPopupEntrust()
	{
		this.TwoButtonPopup(Data.GetString_MSG("STRING_MSG_GUILD_ENTRUST_ASK", GAME.GetInstance().guildInfo.strMasterName), this.OnClickEntrustAccept, 0, this.OnClickEntrustRefuse);
	}

	private void OnClickEntrustAccept()
	{
		this.bEntrust = true;
		UINetManager.GetInstance().OnReqGuildEntrustReply(true);
	}

	private void OnClickEntrustRefuse()
	{
		this.bEntrust = false;
		UINetManager.GetInstance().OnReqGuildEntrustReply(false);
	}
}
