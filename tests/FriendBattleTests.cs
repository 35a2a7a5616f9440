/*
 * Runs two end-to-end friend battle scenarios on the shared game session. Both go through Battle,
 * which creates a second account, makes it the player's friend, connects it as a chat peer and
 * opens the friend screen, then hands control to the scenario's delegate to make the challenge.
 * Battle then waits for the arena, attacks until the result shows Victory, checks the friend 1vs1
 * record and returns to the Town. Last, it deletes the friendship so later tests find the player
 * friendless. The alias gives the delegate's shape: the peer, the player's account id and the
 * friend list rows.
 */
using Action = System.Action<ChatTests.ChatPeer, long, System.Collections.Generic.List<UnityEngine.GameObject>>;
using System.Collections.Generic;
using Servers.Web;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class FriendBattleTests
{
	/// <summary>
	/// The friend account's name, which the arena must show on the right-hand player's label.
	/// </summary>
	const string FriendName = "Sorrel";
	const int BronzeSword = 101000101;
	/// <summary>
	/// Shared by every test in the "Game" collection, so game state carries over from earlier
	/// tests.
	/// </summary>
	readonly GameSession session;

	public FriendBattleTests(GameSession session)
	{
		this.session = session;
	}

	[Fact]
	public void AFriendAcceptsTheChallengeAndTheBattleIsWonAgainstTheMirrorBot()
	{
		// The delegate starts on the friend screen with exactly one row; rows[0] is the friend's.
		Battle((friend, me, rows) =>
		{
			// The friend's row challenges: the popup offers the automatic battle, which waits for the answer.
			GameSession.Click(rows[0].transform.Find("Friend/Battle"));
			FriendBattleApplyInfo apply = null;
			// The assignment inside the condition keeps the found popup for the asserts that
			// follow.
			Assert.True(GameSession.Until(() => (apply = Object.FindObjectOfType<FriendBattleApplyInfo>()) != null), "no battle popup");
			Assert.Equal("Auto battle", apply.AutoBtn.title.text);
			GameSession.Click(apply.AutoBtn);
			Battle_Popup_Manager wait = null;
			Assert.True(GameSession.Until(() => (wait = Object.FindObjectOfType<Battle_Popup_Manager>()) != null), "no waiting");
			Assert.Equal("Waiting for your friend to answer", wait.labelNetMsg.text);
			// The friend's challenge back accepts.
			friend.Send(Protocol.ID.CS_MATCH_FRIEND, new csMatchFriendPvP { Level = 1, MatchType = (int)CALRERO.PLAY_SUB_MODE.BATTLE_FRIEND, FriendAID = me, code = 1 });
		});
	}

	[Fact]
	public void AFriendsChallengeReachesThePlayerWhoseAcceptStartsTheBattle()
	{
		Battle((friend, me, rows) =>
		{
			// The friend challenges: the account lets friends' challenges through, so the answer popup opens.
			friend.Send(Protocol.ID.CS_MATCH_FRIEND, new csMatchFriendPvP { Level = 1, MatchType = (int)CALRERO.PLAY_SUB_MODE.BATTLE_FRIEND, FriendAID = me, code = 1 });
			FriendBattleApplyInfo answer = null;
			Assert.True(GameSession.Until(() => (answer = Object.FindObjectOfType<FriendBattleApplyInfo>()) != null), "the challenge did not reach the player");
			// The answer popup opening depends on this account flag being on.
			Assert.True(GAME.GetInstance().accountInfo.bEnableFriendBattle);
			GameSession.Click(answer.AutoBtn);
		});
	}

	/// <summary>
	/// Sorrel, the player's friend, logs in and the friend screen lists him; the challenge is made,
	/// then the hero (with a sword it wears on the server) fights the bot standing in for the friend
	/// until it falls, and the game comes back to the Town.
	/// </summary>
	void Battle(Action challenge)
	{
		session.EnterTown();
		WebOps web = session.Web;
		long me = GAME.CurrentAID, sorrel;
		// The dispatches run under the web ops' lock, which the server also takes while answering,
		// so the two never interleave.
		lock (web)
		{
			// The friend invites and the player accepts, which leaves each account in the other's
			// friend list.
			sorrel = FriendTests.Account(web, 7321, FriendName);
			web.Dispatch("request_friend", sorrel, JSONObject.CreateObject().Put("op", "invite_friend").Put("friend_aid", me));
			web.Dispatch("request_friend", me, JSONObject.CreateObject().Put("op", "accept_friend").Put("friend_aid", sorrel));
		}
		// The using block disposes the peer before the friendship is deleted below.
		using (ChatTests.ChatPeer friend = new ChatTests.ChatPeer(GAME.GetInstance().Server.GameServer, sorrel, FriendName))
		{
			GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.FriendBtn);
			List<GameObject> rows = null;
			Assert.True(GameSession.Until(() => FriendControl.GetInstance() != null && (rows = FriendControl.GetInstance().Mode[0].GetComponent<FriendListControl>().FriendGrid.GetComponent<FriendGridControl>().m_listFriend).Count == 1), "no friend");
			// The sword is put into the server's record, equipped on the selected character, so
			// the hero fights with it.
			ItemRecord sword = new ItemRecord { Seq = session.Record.NextSeq(), ItemId = BronzeSword, EquipCid = GAME.GetInstance().getSelectedCharacterInfo().nCID };
			session.Record.Items.Add(sword);
			// The clone keeps the pre-battle values for the comparison after the fight.
			int[] score = (int[])session.Record.Pvp((int)CALRERO.PVP_TYPE.MATCH_FRIEND_1VS1).Clone();
			challenge(friend, me, rows);

			Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Arena_02"), "no arena");
			NetClient net = NetClient.GetInstance();
			Assert.True(GameSession.Until(() => net.battle1vs1Control != null && net.battle1vs1Control.readyTime > 0), "the match did not start");
			Assert.Equal(FriendName, net.battle1vs1Control.RightPlayerInfo.GetComponent<Battle1vs1UserControl>().Name.text);
			BattleUIControl hud = null;
			Assert.True(GameSession.Until(() => (hud = BattleUIControl.GetInstance()) != null && hud.Button.activeSelf), "the fight did not open");
			hud.Attack.SendMessage("OnPress", true);
			BattleResult1vs1Control result = null;
			// The result counts only once its title text is filled in; the fight may take up to
			// 4000 frames.
			Assert.True(GameSession.Until(() => (result = Object.FindObjectOfType<BattleResult1vs1Control>()) != null && result.ResultTitle.text != "", 4000), "no result");
			Assert.Equal("Victory", result.ResultTitle.text);
			Assert.True(result.BtnGroup1.activeSelf);
			// Only the middle value grows on a win: {3, 5, 2} before the battle must become {3, 6,
			// 2}.
			Assert.Equal(new[] { score[0], score[1] + 1, score[2] }, session.Record.Pvp((int)CALRERO.PVP_TYPE.MATCH_FRIEND_1VS1));
			// The total shows the first value as it was before the battle, for example "( Total 3
			// )".
			Assert.Equal("( Total " + score[0] + " )", result.CurrentPoint.text);

			// The sword leaves the record before returning to the Town, so later tests see the
			// inventory they expect.
			session.Record.Items.Remove(sword);
			GameSession.Click(result.VsFriendCloseBtn);
			Assert.True(GameSession.Until(() => Engine.LoadedScene == "Town" && AnimateUI.GetInstance() != null, 900), "not back in the Town");
			Assert.Null(FriendControl.GetInstance());
			Assert.Equal(CALRERO.PLAY_MODE.HOME, GAME.GetInstance().playMode);
		}
		// The other jobs' tests find the player without friends.
		lock (web)
			web.Dispatch("request_friend", me, JSONObject.CreateObject().Put("op", "delete").Put("friend_aid", sorrel));
	}
}
