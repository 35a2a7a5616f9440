using System;
using System.Collections.Generic;
using System.Linq;
using Servers.Web;
using UnityEngine;
using Xunit;

/// <summary>
/// The Town's own screens and behaviours: the other players walking in it, the side menu's event
/// lists, folds and links, the first purchase packages and the level-up alarm.
/// </summary>
[Collection("Game")]
public class TownTests
{
	readonly GameSession session;

	public TownTests(GameSession session)
	{
		this.session = session;
	}

	static T Find<T>(Func<T, bool> which = null) where T : Component
	{
		return Array.Find(UnityEngine.Object.FindObjectsOfType<T>(), x => which == null || which(x));
	}

	static bool Idle()
	{
		return Engine.RequestsInFlight == 0 && !GAME.GetInstance().Indicator.activeSelf;
	}

	/// <summary>
	/// Another player walking in the Town: a touch on him opens his community popup, which asks him to
	/// be friends and shows his character sheet.
	/// </summary>
	[Fact]
	public void AnotherPlayerInTheTownIsAskedToBeFriendsAndHisSheetShown()
	{
		session.EnterTown();
		WebOps web = session.Web;
		long me = GAME.CurrentAID;
		AnimateUI town = AnimateUI.GetInstance();
		List<Friend> players = GAME.GetInstance().kVirtrualCharList;
		if (players.Count == 0)
		{
			// The Town found no one else on its start; now there is someone, whom it asks for again.
			FriendTests.Account(web, 7401, "Sela");
			UINetManager.GetInstance().RequestTownUserList(me);
			Assert.True(GameSession.Until(() => players.Count > 0 && Idle()));
		}
		// The first one walking there whom the player has not asked yet.
		Transform points = HomeVpcManager.GetInstance().transform;
		int index = Enumerable.Range(0, Math.Min(players.Count, points.childCount))
			.First(i => !web.Player(players[i].nAID).FriendRequests.Contains(me) && !web.Player(me).Friends.Contains(players[i].nAID));
		PlayerRecord other = web.Player(players[index].nAID);
		Pawn pc = Find<Pawn>(p => p.name.StartsWith("Virtual-") && p.transform.position == points.GetChild(index).position);

		GameSession.Click(pc);
		Assert.True(GameSession.Until(() => town.m_kHomeCommunity != null));
		HomeCommunity community = town.m_kHomeCommunity.GetComponent<HomeCommunity>();
		Assert.Equal(other.Name, community.Name.text);
		Assert.Equal("Lv." + other.Characters[0].Level, community.Level.text);

		// His sheet: the popup gives way to it.
		GameSession.Click(community.transform.Find("Info"));
		Assert.True(GameSession.Until(() => FriendInfoControl.GetInstance() != null && town.m_kHomeCommunity == null && Idle()));
		Assert.Equal(other.Name, FriendInfoControl.GetInstance().Name.text);
		GameSession.Click(FriendInfoControl.GetInstance().transform.Find("Close"));
		Assert.True(GameSession.Until(() => FriendInfoControl.GetInstance() == null));

		// Touched again, he is asked to be friends; the request, confirmed, reaches him.
		GameSession.Click(pc);
		Assert.True(GameSession.Until(() => town.m_kHomeCommunity != null));
		GameSession.Click(town.m_kHomeCommunity.transform.Find("FriendAdd"));
		PopupControl popup = null;
		Assert.True(GameSession.Until(() => town.m_kHomeCommunity == null && (popup = Find<PopupControl>()) != null));
		Assert.Equal("Send this player a friend request?", popup.Message);
		GameSession.Click(popup.ConfirmButton);
		Assert.True(GameSession.Until(() => other.FriendRequests.Contains(me) && Find<PopupControl>() == null && Idle()));
		Assert.Equal(8, town.transform.childCount);
	}
}
