/*
 * Two tests drive the party dungeon from the Town's battle bridge against the local servers. The
 * first makes a friend on the web record and connects a second game client as that friend, which
 * declines, accepts, leaves and rejoins by sending raw party packets. The room's labels, the
 * popups and the packets that client receives are checked against one another. The second makes a
 * party alone, clears the Ogre Cave by holding attack, and checks the rewards and the contribution
 * list. Both raise the hero to level 20 for the dungeon and put the level back at the end.
 */
using System;
using Servers.Web;
using UnityEngine;
using Xunit;
using static GameSession;

/// <summary>
/// xUnit runs classes in the same collection one at a time, so these tests share the one
/// GameSession and its logged-in account in turn.
/// </summary>
[Collection("Game")]
public class PartyDungeonTests
{
	readonly GameSession session;

	public PartyDungeonTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// Used as the wait condition after EnterTown and after the result's Home button; it only holds
	/// once the scene has loaded and the home character's m_KAutoPC exists.
	/// </summary>
	static bool InTown()
	{
		AnimateUI town = AnimateUI.GetInstance();
		return Engine.LoadedScene == "Town" && town != null && town.m_kHomeCharacter != null && town.m_kHomeCharacter.m_KAutoPC != null;
	}

	/// <summary>The battle bridge's party tile asks for the dungeons cleared, then opens the lobby.</summary>
	static PartyDungeon OpenLobby()
	{
		AnimateUI.GetInstance().OpenBattleBridge();
		ModeMainItemInfo tile = null;
		// The tile is assigned inside the polled lambda, so after the wait it holds the first
		// party tile found.
		Assert.True(GameSession.Until(() => (tile = Find<ModeMainItemInfo>(t => t.ModeType == CALRERO.MAIN_MODE_ITEM_TYPE.PARTY)) != null), "no party tile");
		Assert.Equal("Party Dungeon", tile.TypeName.text);
		GameSession.Click(tile);
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().m_kPartyDungeon != null), "no party dungeon lobby");
		return AnimateUI.GetInstance().m_kPartyDungeon.GetComponent<PartyDungeon>();
	}

	/// <summary>The message of the game server's popup on screen, or null.</summary>
	static string Popup()
	{
		// Null while no server popup is shown, so a wait on Popup() == null waits for the popup to
		// close.
		GameObject popup = GAME.GetInstance().m_kNetClientPopup;
		return popup != null ? popup.GetComponent<PopupControl>().Message : null;
	}

	[Fact]
	public void AnInvitedPlayerDeclinesThenAcceptsAndBothSeeThePartyOfTwo()
	{
		const long PeerAid = 7341;
		const string PeerName = "Linnet";
		session.EnterTown();
		Assert.True(GameSession.Until(InTown), "not in the Town");
		long me = GAME.CurrentAID;
		// The other player is the player's friend on the web record (asked and accepted through its ops).
		lock (session.Web)
		{
			// The friend's account is made with this id and name; the peer invites the player and
			// the player accepts, so the room's invite list can show him.
			FriendTests.Account(session.Web, PeerAid, PeerName);
			session.Web.Dispatch("request_friend", PeerAid, JSONObject.CreateObject().Put("op", "invite_friend").Put("friend_aid", me));
			session.Web.Dispatch("request_friend", me, JSONObject.CreateObject().Put("op", "accept_friend").Put("friend_aid", PeerAid));
		}
		CharacterRecord hero = session.Record.Character(0);
		stCharacterInfo info = GAME.GetInstance().getSelectedCharacterInfo();
		// Both the server's record and the client's shown level are raised, because the invite
		// carries the level (20 is asserted below). Both are put back after the using block.
		int level = hero.Level, shownLevel = info.nLevel;
		hero.Level = info.nLevel = 20;
		// A second connection to the game server as the friend. Last(id) returns the latest packet
		// of that id it has received, and the using block disconnects it at the end.
		using (ChatTests.ChatPeer peer = new ChatTests.ChatPeer(GAME.GetInstance().Server.GameServer, PeerAid, PeerName))
		{
			PartyDungeon lobby = OpenLobby();
			GameSession.Click(lobby.m_kButton[0].GetComponent<UIButton>());
			PartyDungeonJoin room = null;
			Assert.True(GameSession.Until(() => (room = Find<PartyDungeonJoin>()) != null && room.StartBtn.isEnabled), "no party");

			// The room's invite lists the friend, logged in; his row's invite reaches him, and his refusal is told.
			Transform list = null;
			GameSession.Click(room.transform.Find("Invite"));
			// The invite list is an instantiated prefab under the room. Find returns null until it
			// exists.
			Assert.True(GameSession.Until(() => (list = room.transform.Find("UI_PartyInvite(Clone)")) != null), "no invite list");
			// One row: the friend made above is the only one.
			Assert.Equal(1, list.Find("Grid").childCount);
			PartyInviteInfo row = list.Find("Grid").GetChild(0).GetComponent<PartyInviteInfo>();
			Assert.Equal(PeerName, row.Name.text);
			GameSession.Click(row.transform.Find("Invite"));
			Assert.True(GameSession.Until(() => Popup() == "The invitation was sent." && peer.Last(Protocol.ID.SC_PARTY_INVITE) != null), "the invite was not sent");
			// The raw packet is read into its struct. Its PartyID is what every later packet from
			// the peer names.
			scPartyInvite invite = CALRERO.CALRERO_Util.BytesToStruct<scPartyInvite>(peer.Last(Protocol.ID.SC_PARTY_INVITE));
			Assert.Equal(GameSession.PlayerName, invite.myInfo.userName);
			Assert.Equal(20, invite.myInfo.LEVEL);
			Assert.Equal(1, invite.mapIndex);
			peer.Send(Protocol.ID.CS_PARTY_DENY_INVITE, new csPartyDenyInvite { PartyID = invite.PartyID, InviterAID = me, DenyAID = PeerAid });
			Assert.True(GameSession.Until(() => Popup() == "The invitation was declined."), "the refusal was not told");
			// The popup is confirmed so that the later Popup() == null check is not held up by
			// this message.
			GameSession.Click(GAME.GetInstance().m_kNetClientPopup.GetComponent<PopupControl>().ConfirmButton);
			GameSession.Click(list.Find("Close"));
			// Unity's == reports a destroyed object as null, so the captured Transform turns null
			// once the list is closed.
			Assert.True(GameSession.Until(() => list == null), "the invite list stayed open");

			// Asked again, he accepts: the invite list closes, the room lists him, and he gets the party of two.
			GameSession.Click(room.transform.Find("Invite"));
			Assert.True(GameSession.Until(() => (list = room.transform.Find("UI_PartyInvite(Clone)")) != null && list.Find("Grid").childCount == 1), "no invite list again");
			GameSession.Click(list.Find("Grid").GetChild(0).Find("Invite"));
			Assert.True(GameSession.Until(() => Popup() == "The invitation was sent."), "the invite was not sent again");
			peer.Send(Protocol.ID.CS_PARTY_ACCEPT_INVITE, new csPartyAcceptInvite { PartyID = invite.PartyID, AID = PeerAid });
			// MemberNames excludes the master, so slot 0 is the first guest. The wait expects the
			// acceptance alone to close both the "sent" popup and the invite list.
			Assert.True(GameSession.Until(() => room.MemberNames[0].text == PeerName && Popup() == null && list == null), "the room does not list the new member");
			Assert.Equal("", room.MemberNames[1].text);
			Assert.True(room.StartBtn.isEnabled);
			Assert.Equal(0, CALRERO.CALRERO_Util.BytesToStruct<scPartyAcceptInvite>(peer.Last(Protocol.ID.SC_PARTY_ACCEPT_INVITE)).Result);
			// Reads the 32-bit int at byte offset 4 of the latest member-list packet; 2 counts the
			// player and the peer.
			Assert.Equal(2, BitConverter.ToInt32(peer.Last(Protocol.ID.SC_PARTY_MEMBER_ALL), 4));

			// He leaves: he is told so, and the room empties his place.
			peer.Send(Protocol.ID.CS_PARTY_EXIT, new csPartyExit { PartyID = invite.PartyID, AID = PeerAid });
			Assert.True(GameSession.Until(() => room.MemberNames[0].text == "" && peer.Last(Protocol.ID.SC_PARTY_EXIT) != null), "the room still lists him");
			// The first 8 bytes of the peer's exit packet hold the leaving account's id.
			Assert.Equal(PeerAid, BitConverter.ToInt64(peer.Last(Protocol.ID.SC_PARTY_EXIT), 0));

			// He joins again; the master's leaving breaks the party up for both.
			peer.Send(Protocol.ID.CS_PARTY_ACCEPT_INVITE, new csPartyAcceptInvite { PartyID = invite.PartyID, AID = PeerAid });
			Assert.True(GameSession.Until(() => room.MemberNames[0].text == PeerName), "he did not join again");
			// The player is the master here, so leaving breaks up the whole party rather than
			// emptying one slot.
			GameSession.Click(room.transform.Find("Exit"));
			Assert.True(GameSession.Until(() => Popup() == "The party was broken up." && Find<PartyDungeonJoin>() == null && peer.Last(Protocol.ID.SC_PARTY_DESTROY) != null), "the party stayed");
			GameSession.Click(GAME.GetInstance().m_kNetClientPopup.GetComponent<PopupControl>().ConfirmButton);
			GameSession.Click(lobby.transform.Find("Close"));
			Assert.True(GameSession.Until(() => AnimateUI.GetInstance().m_kPartyDungeon == null && Popup() == null), "the lobby stayed open");
			GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
			Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() == null), "the bridge did not close");
		}
		// Without a finally, this cleanup runs only if every assertion above passed. The last
		// dispatch removes the friendship made at the start.
		hero.Level = level;
		info.nLevel = shownLevel;
		lock (session.Web)
			session.Web.Dispatch("request_friend", me, JSONObject.CreateObject().Put("op", "delete").Put("friend_aid", PeerAid));
	}

	[Fact]
	public void APartyMadeAloneClearsTheOgreCaveAndTheGameComesBackToTheTown()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(InTown), "not in the Town");
		PlayerRecord record = session.Record;
		CharacterRecord hero = record.Character(0);
		int level = hero.Level, gold = record.Gold;
		long exp = hero.Exp;
		// Party dungeons open at level 20, which the hero has reached (the result gives every character
		// of the account the hero's level and exp: all go back at the end).
		var heroes = GAME.GetInstance().accountInfo.stCharInfo.ConvertAll(x => new { Info = x, x.nLevel, x.nExp });
		hero.Level = GAME.GetInstance().getSelectedCharacterInfo().nLevel = 20;

		PartyDungeon lobby = OpenLobby();
		PartyDungeonInfo cave = lobby.DungeonObjList[0].GetComponent<PartyDungeonInfo>();
		Assert.Equal("Ogre Cave", cave.Name.text);
		Assert.Equal("Lv.20", cave.NeedLevel.text);
		UIButton make = lobby.m_kButton[0].GetComponent<UIButton>();
		// A disabled button means the day's tries are used up.
		Assert.True(make.isEnabled, "no tries left");
		Assert.Equal("Make Party", make.transform.GetChild(1).GetComponent<UILabel>().text);

		// The party is made with the player alone; the server lists it, so its master can start.
		GameSession.Click(make);
		PartyDungeonJoin room = null;
		Assert.True(GameSession.Until(() => (room = Find<PartyDungeonJoin>()) != null && room.StartBtn.isEnabled), "the party cannot start");
		Assert.Equal("Ogre Cave", room.DungeonName.text);
		Assert.Equal("", room.MemberNames[0].text);
		GameSession.Click(room.StartBtn);
		// The second argument to Until gives the scene load a longer wait than the default.
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Party_3pve_01", 900), "the dungeon did not load");

		// The boss comes once the player is ready; the attack button is held until it falls.
		Pawn boss = null;
		Assert.True(GameSession.Until(() => (boss = Find<Pawn>(p => p.bNPC)) != null, 900), "no boss");
		// The boss's 500 HP is the 500 damage, or 100.00%, that the contribution credits to the
		// player alone.
		Assert.Equal(500, boss.stat.HPMax);
		BattleUIControl hud = null;
		Assert.True(GameSession.Until(() => (hud = BattleUIControl.GetInstance()) != null && hud.Button.activeSelf), "the fight did not open");
		// The press is never released; the result screen ends the fight.
		hud.Attack.SendMessage("OnPress", true);
		CommonResult result = null;
		Assert.True(GameSession.Until(() => (result = Find<CommonResult>()) != null, 4000), "no result");
		Assert.Equal("Victory", result.WinTitleLabel.text);
		Assert.Equal("1000", result.GainGoldLabel.text);
		// Reward check: gold rises by 1000, the exp by 200, and index 1's play and clear counters
		// by one each.
		Assert.Equal(gold + 1000, record.Gold);
		Assert.Equal(exp + 200, hero.Exp);
		Assert.Equal(1, record.PartyPlays[1]);
		Assert.Equal(1, record.PartyClears[1]);

		// The contribution lists the player with all the damage.
		GameSession.Click(result.BtnGroup2.transform.Find("Contribution"));
		Transform popup = null;
		// The contribution popup is instantiated next to the result, under the result's parent,
		// with one row for the lone member.
		Assert.True(GameSession.Until(() => (popup = result.transform.parent.Find("UI_PartyContribution(Clone)")) != null && popup.Find("Grid").childCount == 1), "no contribution");
		UILabel[] cells = popup.Find("Grid").GetChild(0).GetComponentsInChildren<UILabel>();
		Assert.Equal(GameSession.PlayerName + " - Warrior", cells[1].text);
		Assert.Equal("500", cells[3].text);
		Assert.Equal("(100.00%)", cells[4].text);
		GameSession.Click(popup.Find("Close"));
		Assert.True(GameSession.Until(() => popup == null), "the contribution stayed open");

		// Restored before Home, so the Town opens with the original values.
		hero.Level = level;
		hero.Exp = exp;
		heroes.ForEach(x => { x.Info.nLevel = x.nLevel; x.Info.nExp = x.nExp; });
		GameSession.Click(result.BtnGroup2.transform.Find("Home"));
		Assert.True(GameSession.Until(InTown, 900), "not back in the Town");
		Assert.Equal(CALRERO.PLAY_MODE.HOME, GAME.GetInstance().playMode);
	}
}
