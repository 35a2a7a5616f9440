/*
 * Drives the friend screen through search, invite, accept and delete, checking each step against
 * both the screen's rows and the server's player records. Two extra accounts are created first,
 * and one of them sends the player a request before the screen opens. Account is public and static
 * because FriendBattleTests creates its friend with it. The test ends with the screen closed and
 * the player without friends.
 */
using System.Collections.Generic;
using Servers.Web;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class FriendTests
{
	readonly GameSession session;

	public FriendTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>An account of the web stand-in's record with one character, made through its own ops.</summary>
	public static long Account(WebOps web, long aid, string name)
	{
		// The account comes first, then one class 1 character on it; the id passed in is returned
		// so callers can use the call inline.
		web.Dispatch("create_account", aid, JSONObject.CreateObject().Put("op", "createaccount").Put("username", name));
		web.Dispatch("create_character", aid, JSONObject.CreateObject().Put("op", "createcharacter").Put("class", 1));
		return aid;
	}

	static List<GameObject> Rows(GameObject grid)
	{
		// The grid's list of row objects; tests count and index it.
		return grid.GetComponent<FriendGridControl>().m_listFriend;
	}

	static string Name(GameObject row)
	{
		return row.GetComponent<FriendListInfo>().Name.text;
	}

	[Fact]
	public void FriendScreenSearchesInvitesAcceptsAndDeletes()
	{
		session.EnterTown();
		WebOps web = session.Web;
		long me = GAME.CurrentAID;
		long mira = Account(web, 7101, "Mira");
		long tobin = Account(web, 7102, "Tobin");
		// The request is sent before the screen opens, so the join tab's waiting grid lists it
		// when first shown.
		web.Dispatch("request_friend", tobin, JSONObject.CreateObject().Put("op", "invite_friend").Put("friend_aid", me));

		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.FriendBtn);
		Assert.True(GameSession.Until(() => FriendControl.GetInstance() != null));
		FriendControl friends = FriendControl.GetInstance();
		FriendListControl list = friends.Mode[0].GetComponent<FriendListControl>();
		FriendJoinControl join = friends.Mode[1].GetComponent<FriendJoinControl>();
		Assert.True(friends.Mode[0].activeSelf);
		Assert.Empty(Rows(list.FriendGrid));
		Assert.Equal("0", friends.Function.GetComponent<FriendListSortControl>().FriendCount.text);

		// The join tab: Tobin's request waits; a search by name shows Mira alone.
		GameSession.Click(friends.TabGrid.GetComponent<FriendTabControl>().Tabs[1]);
		Assert.True(GameSession.Until(() => friends.Mode[1].activeSelf && Rows(join.WaitGrid).Count == 1));
		Assert.Equal("Tobin", Name(Rows(join.WaitGrid)[0]));
		Assert.True(Rows(join.WaitGrid)[0].transform.Find("Wait").gameObject.activeSelf);
		join.SearchInput.value = "Mira";
		GameSession.Click(join.transform.Find("SearchBtn"));
		// The search result arrives in RecommendList; this waits for exactly one entry carrying
		// the searched account's id.
		Assert.True(GameSession.Until(() => friends.RecommendList.Count == 1 && friends.RecommendList[0].nAID == mira));
		Assert.Equal("Mira", Name(Rows(join.RecommendGrid)[0]));

		// Asking Mira: the row leaves the list and Mira's record holds the request.
		GameSession.Click(Rows(join.RecommendGrid)[0].transform.Find("Recommend/Invite"));
		// An invite is checked on both sides: the other account's server record gains the request
		// and the recommend list drops that account.
		Assert.True(GameSession.Until(() => web.Player(mira).FriendRequests.Contains(me) && !friends.RecommendList.Exists(f => f.nAID == mira)));

		// Accepting Tobin makes both friends.
		GameSession.Click(Rows(join.WaitGrid)[0].transform.Find("Wait/Accept"));
		Assert.True(GameSession.Until(() => friends.WaitingList.Count == 0));
		// Accepting updates both records, each listing the other as its only friend.
		Assert.Equal(new[] { tobin }, web.Player(me).Friends);
		Assert.Equal(new[] { me }, web.Player(tobin).Friends);

		// The list tab shows Tobin, last logged in five hours ago; deleting (with its confirmation)
		// ends the friendship on both sides.
		web.Player(tobin).LastLogin = PlayerRecord.Now - 5 * 3600;
		GameSession.Click(friends.TabGrid.GetComponent<FriendTabControl>().Tabs[0]);
		Assert.True(GameSession.Until(() => friends.Mode[0].activeSelf && Rows(list.FriendGrid).Count == 1));
		Assert.Equal("Tobin", Name(Rows(list.FriendGrid)[0]));
		Assert.Equal("5", Rows(list.FriendGrid)[0].GetComponent<FriendListInfo>().LastAccess.text);
		Assert.Equal("1", friends.Function.GetComponent<FriendListSortControl>().FriendCount.text);
		GameSession.Click(Rows(list.FriendGrid)[0].transform.Find("Friend/Delete"));
		// The confirmation popup carries the friend's name as its message.
		Assert.Equal("Tobin", friends.TwoBtnPopup.GetComponent<PopupControl>().Message);
		GameSession.Click(friends.TwoBtnPopup.GetComponent<PopupControl>().ConfirmButton);
		// The wait covers both the emptied friend list and the popup's removal.
		Assert.True(GameSession.Until(() => friends.FriendList.Count == 0 && friends.TwoBtnPopup == null));
		Assert.Empty(Rows(list.FriendGrid));
		Assert.Empty(web.Player(me).Friends);
		Assert.Empty(web.Player(tobin).Friends);

		GameSession.Click(friends.transform.Find("Close"));
		Assert.True(GameSession.Until(() => FriendControl.GetInstance() == null));
	}
}
