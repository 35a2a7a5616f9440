// Stands in for the game's socket game server (not rebuilt): the duels besides the 1vs1, each against
// the mirror bot of GameSocketServer.Match.cs, and the 1vs1's entry, which costs its CONST tickets of the
// web record, and the claim of a 1vs1 rank's reward. The ruby battle stakes crystals of the web record:
// the stake is paid when the match is made, a win pays it back twice, a draw once. A friend battle is a
// challenge that the friend (logged in, out of a match) is invited to; the friend's challenge back
// accepts it, and each then fights a mirror bot under the other's name; a refusal cancels it.
using System;
using System.Collections.Generic;
using CALRERO;

namespace Servers
{
	public partial class GameSocketServer
	{
		const short MATCH_TICKET_LOW = 2, MATCH_FRIEND_NOT_CONNECTED = 5, MATCH_FRIEND_DECLIEN = 6, MATCH_FRIEND_BUSY = 7, MATCH_FRIEND_PVP_OFF = 8, MATCH_RUBY_PVP_NOT_ENOUGH_RUBY = 9;
		const int ANSWER_DISABLED = 1, ANSWER_BUSY = 2;

		/// <summary>The friend battle challenges waiting for an answer: the challenger and the friend's AID.</summary>
		readonly Dictionary<Client, long> challenges = new Dictionary<Client, long>();

		/// <summary>Crystals a ruby battle stakes.</summary>
		public const int RubyStake = 10;

		/// <summary>The requests of the friend battle and the guild war; false for others.</summary>
		bool HandleModes(Client c, Protocol.ID pid, byte[] body)
		{
			switch (pid)
			{
				case Protocol.ID.CS_MATCH_FRIEND: ChallengeFriend(c, Read<csMatchFriendPvP>(body)); return true;
				case Protocol.ID.CS_MATCH_FRIEND_RESPONSE: AnswerFriend(c, Read<csMatchFriendResponse>(body)); return true;
				case Protocol.ID.CS_REWARD_PVP: RewardPvp(c, (PLAY_SUB_MODE)Read<csRewardPvP>(body).pvpType); return true;
			}
			return HandleGuildWar(c, pid, body);
		}

		void ChallengeFriend(Client c, csMatchFriendPvP request)
		{
			Client friend = clients.Find(x => x.Entity != 0 && x.Account != null && x.Account.AID == request.FriendAID);
			short result = c.Entity == 0 ? MATCH_NOT_SET_AID : c.Member != null || challenges.ContainsKey(c) ? MATCH_ALREADY_JOIN_ROOM
				: friend == null ? MATCH_FRIEND_NOT_CONNECTED : friend.Member != null ? MATCH_FRIEND_BUSY : MATCH_SUCCESS_WAIT;
			Send(c, Protocol.ID.SC_MATCH_WAIT, new scMatchWait { Result = result, AIDs = new long[3] });
			if (result != MATCH_SUCCESS_WAIT)
				return;
			long asked;
			if (challenges.TryGetValue(friend, out asked) && asked == c.Account.AID)
			{
				challenges.Remove(friend);
				FriendMatch(friend, c);
				FriendMatch(c, friend);
				return;
			}
			challenges[c] = request.FriendAID;
			Send(friend, Protocol.ID.SC_INVITE_FRIEND_PVP, new scMatchFriendPvPRequest { FriendAID = c.Account.AID, code = request.code, Level = request.Level, FriendName = c.Name });
		}

		void FriendMatch(Client c, Client friend)
		{
			Member m = Seat(c, PLAY_SUB_MODE.BATTLE_FRIEND, 0);
			m.Mirror.Name = friend.Name;
			m.Mirror.AID = friend.Account.AID;
			StartMatch(c, m);
		}

		/// <summary>The friend's refusal (or its client's, when friend battles are off or it is busy) cancels the challenge.</summary>
		void AnswerFriend(Client c, csMatchFriendResponse answer)
		{
			foreach (KeyValuePair<Client, long> challenge in challenges)
			{
				if (challenge.Value != c.Account.AID || challenge.Key.Account.AID != answer.FriendAID)
					continue;
				challenges.Remove(challenge.Key);
				int result = answer.FriendResponse == ANSWER_DISABLED ? MATCH_FRIEND_PVP_OFF : answer.FriendResponse == ANSWER_BUSY ? MATCH_FRIEND_BUSY : MATCH_FRIEND_DECLIEN;
				Send(challenge.Key, Protocol.ID.SC_MATCH_CANCEL, new scMatchCancel { Result = result });
				return;
			}
		}

		static string MirrorName(string name)
		{
			name = name ?? string.Empty;
			return (name.Length > 8 ? name.Substring(0, 8) : name) + "'";
		}

		/// <summary>
		/// The entry of a ruby battle: its stake is taken from the web record (false when it holds too
		/// few crystals), and the player's characters come as the ruby battle plays them (the client
		/// reads their souls and gear from this list, for both sides of the mirror match).
		/// </summary>
		bool PayStake(Client c, PLAY_SUB_MODE mode)
		{
			if (mode != PLAY_SUB_MODE.BATTLE_RUBY || WebOps == null)
				return true;
			int left;
			JSONObject list = JSONObject.CreateArray();
			lock (WebOps)
			{
				Web.PlayerRecord p = WebOps.Player(c.Account.AID);
				if (p == null || p.Cash < RubyStake)
					return false;
				left = p.Cash -= RubyStake;
				foreach (Web.CharacterRecord ch in p.Characters)
				{
					JSONObject info = ch.ToJson(p).Put("aid", p.Aid);
					for (int i = 0; i < info["equiplist"].Count; i++)
						info["equiplist"][i].Put("cid", ch.Cid);
					list.Put(info);
				}
			}
			Send(c, Protocol.ID.SC_USE_RUBY, new scGwUseRubby { Result = 0, RubyCnt = (uint)left });
			// The list comes in pages of the packet's text size.
			string json = JSONObject.CreateObject().Put("ruby_pvp_char_list", list).ToString();
			const int PAGE = 2000;
			int pages = Math.Max(1, (json.Length + PAGE - 1) / PAGE);
			for (int i = 0; i < pages; i++)
				Send(c, Protocol.ID.SC_RUBY_PVP_CHARLIST, new scRubyPvpCharList { Page = i + 1, TotalPageCount = pages, JsonText = json.Substring(i * PAGE, Math.Min(PAGE, json.Length - i * PAGE)) });
			return true;
		}

		/// <summary>
		/// A claim of the reward of the player's rank in the mode it plays (the 1vs1 alone has one): the
		/// web record mails it once a day (WebOps.RankReward's answer: 0 sent, 1 taken, 2 none).
		/// </summary>
		void RewardPvp(Client c, PLAY_SUB_MODE mode)
		{
			int result = 2;
			if (mode == PLAY_SUB_MODE.BATTLE_1VS1 && c.Account != null && WebOps != null)
			{
				lock (WebOps)
					result = WebOps.RankReward(c.Account.AID);
			}
			Send(c, Protocol.ID.SC_REWARD_PVP, new scRewardPvP { Result = result });
		}

		/// <summary>
		/// The entry of a 1vs1: CONST DEF_PVP_SINGLE_PVPCOIN_CONSUME_VALUE tickets are taken from the web
		/// record (false when it holds too few), and the client learns the tickets left.
		/// </summary>
		bool PayTicket(Client c, PLAY_SUB_MODE mode)
		{
			if (mode != PLAY_SUB_MODE.BATTLE_1VS1 || WebOps == null)
				return true;
			int left, charge;
			lock (WebOps)
			{
				Web.PlayerRecord p = WebOps.Player(c.Account.AID);
				int cost = WebOps.Tables.Const("DEF_PVP_SINGLE_PVPCOIN_CONSUME_VALUE", 0);
				if (p == null)
					return false;
				p.ChargeTickets();
				if (p.Ticket < cost)
					return false;
				left = p.Ticket -= cost;
				charge = p.ChargeTickets();
			}
			Send(c, Protocol.ID.SC_REMAIN_TICKET, new scRemainTicket { RemainTicket = left, RemainChargeSec = charge });
			return true;
		}

		/// <summary>The result of a duel other than the 1vs1 to its player x (none lost: a draw).</summary>
		void ModeResult(Member x, Member loser)
		{
			int result = loser == null ? DRAW : x == loser ? LOSE : WIN;
			if (x.Room.Mode == PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
			{
				GuildWarResult(x);
				return;
			}
			bool ruby = x.Room.Mode == PLAY_SUB_MODE.BATTLE_RUBY;
			int won = !ruby ? 0 : result == WIN ? RubyStake : result == LOSE ? -RubyStake : 0, cash = -1;
			Member enemy = x.Room.Members.Find(y => y != x);
			scMatchResult1vs1 packet = new scMatchResult1vs1 { WinResult = result, Rubby = won, EnemyAID = enemy != null ? enemy.AID : 0 };
			// The record keeps the wins and losses of the mode, as its ranking reads them.
			if (WebOps != null)
			{
				lock (WebOps)
				{
					Web.PlayerRecord p = WebOps.Player(x.AID);
					if (p != null && ruby)
						cash = p.Cash += RubyStake + won;
					if (p != null && result != DRAW)
						p.Pvp((int)(ruby ? PVP_TYPE.MATCH_RUBY_PVP : PVP_TYPE.MATCH_FRIEND_1VS1))[result == WIN ? 1 : 2]++;
				}
			}
			if (x.Left)
				return;
			Send(x.Client, Protocol.ID.SC_MATCH_RESULT_1VS1, packet);
			if (cash >= 0)
				Send(x.Client, Protocol.ID.SC_USE_RUBY, new scGwUseRubby { Result = 0, RubyCnt = (uint)cash });
		}
	}
}
