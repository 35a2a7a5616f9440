using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class NoticeTests
{
	/// <summary>What the login screen's notice popup showed, which the launch records (the login
	/// screen is gone once a job enters the Town).</summary>
	public sealed class Seen
	{
		public bool AtLaunch;
		public string[] Titles, Tags;
		public string FirstBody, SecondBody;
	}

	readonly GameSession session;

	public NoticeTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// On the login screen: the popup that opens with the notices is closed, the Notice button
	/// opens it again, the second notice is chosen (its body comes from the web op) and the popup
	/// is closed.
	/// </summary>
	public static Seen AtLogin(LoginControl login)
	{
		Seen seen = new Seen();
		seen.AtLaunch = GameSession.Until(() => Object.FindObjectOfType<GlobalNoticeControl>() != null);
		if (seen.AtLaunch)
			Close(Object.FindObjectOfType<GlobalNoticeControl>());
		GameSession.Click(login.NoticeBtn);
		if (!GameSession.Until(() => Object.FindObjectOfType<GlobalNoticeControl>() != null))
			return seen;
		GlobalNoticeControl notice = Object.FindObjectOfType<GlobalNoticeControl>();
		Transform[] rows = notice.NoticeListGrid.transform.Cast<Transform>().ToArray();
		seen.Titles = rows.Select(r => r.Find("Title").GetComponent<UILabel>().text).ToArray();
		seen.Tags = rows.Select(r => r.Find("Tag").GetComponent<UILabel>().text).ToArray();
		seen.FirstBody = notice.NoticeBodyLabel.text;
		if (rows.Length > 1)
		{
			GameSession.Click(rows[1]);
			GameSession.Until(() => notice.NoticeBodyLabel.text != seen.FirstBody);
			seen.SecondBody = notice.NoticeBodyLabel.text;
		}
		Close(notice);
		return seen;
	}

	static void Close(GlobalNoticeControl notice)
	{
		GameSession.Click(notice.ConfirmBtnLabel.transform.parent);
		GameSession.Until(() => Object.FindObjectOfType<GlobalNoticeControl>() == null);
	}

	[Fact]
	public void TheNoticeButtonShowsTheServersNoticesAndTheChosenOnesBody()
	{
		Seen seen = session.Notice;
		Assert.True(seen.AtLaunch);
		Assert.Equal(new[] { "Welcome", "Coupon gift" }, seen.Titles);
		Assert.Equal(new[] { "System", "Event" }, seen.Tags);
		Assert.Equal("Welcome to the local server. Have a good game!", seen.FirstBody);
		Assert.Equal("Enter the coupon HELLO-HERO in the options for 100 crystals.", seen.SecondBody);
	}
}
