// Stands in for the game's web API server: the Lord of Masters ladder. The accounts of this server
// stand on one ladder, rank 1 at the top; an account takes the rank below the last one when it first
// opens the lobby or is first challenged. The lobby lists the player's opponents (the nearest ranks
// above, then below), its rank and plays, and the challenges others made against it; a won challenge
// of a higher rank swaps the two ranks. A challenge (get_targetinfo, one of the day's plays) fights a
// mirror of the target's first character. There are no computer opponents, and a character's battle points are its level.
using System;
using System.Collections.Generic;
using System.Linq;
using HTTP;

namespace Servers.Web
{
	public partial class WebOps
	{
		/// <summary>The stand-in's own rules: opponents listed, top ranks listed, plays a day.</summary>
		const int OverlordTargets = 5, OverlordTopRanks = 100, OverlordPlaysADay = 5;

		/// <summary>The account's ladder rank, giving it the next free rank on its first visit.</summary>
		int OverlordRank(PlayerRecord p)
		{
			if (p.OverlordRank == 0)
				p.OverlordRank = players.Values.Count(x => x.OverlordRank > 0) + 1;
			return p.OverlordRank;
		}

		static JSONObject OverlordEntry(PlayerRecord p, PlayerRecord viewer)
		{
			CharacterRecord character = p.Character(0);
			bool fought = viewer != null && p.OverlordRecords.Exists(r => r.GetLong("challenger_aid") == viewer.Aid);
			return JSONObject.CreateObject().Put("rank", p.OverlordRank).Put("aid", p.Aid).Put("username", p.Name)
				.Put("classtype", character.Class).Put("level", character.Level).Put("warpoint", character.Level)
				.Put("isnpc", 0).Put("playflag", fought ? 1 : 0);
		}

		List<PlayerRecord> OverlordLadder()
		{
			return players.Values.Where(p => p.OverlordRank > 0 && p.Characters.Count > 0).OrderBy(p => p.OverlordRank).ToList();
		}

		[Op("request_overload", "overlord_list")]
		void OverlordList(Call c)
		{
			PlayerRecord me = c.Player;
			int rank = OverlordRank(me);
			JSONObject targets = JSONObject.CreateArray();
			foreach (PlayerRecord p in OverlordLadder().Where(p => p != me).OrderBy(p => p.OverlordRank > rank).ThenBy(p => Math.Abs(p.OverlordRank - rank))
				.Take(OverlordTargets).OrderBy(p => p.OverlordRank))
				targets.Put(OverlordEntry(p, me));
			JSONObject plays = JSONObject.CreateArray();
			foreach (JSONObject record in me.OverlordRecords)
				plays.Put(record);
			c.Put("overlord_user_info", JSONObject.CreateObject().Put("rank", rank).Put("play_count", me.OverlordPlays).Put("max_play_count", OverlordPlaysADay));
			c.Put("overlord_target_list", targets);
			c.Put("overlord_play_list", plays);
		}

		[Op("request_overload", "overlord_top_rank")]
		void OverlordTopRank(Call c)
		{
			JSONObject list = JSONObject.CreateArray();
			foreach (PlayerRecord p in OverlordLadder().Take(OverlordTopRanks))
				list.Put(OverlordEntry(p, null));
			c.Put("overlord_rank_list", list);
		}

		/// <summary>
		/// The start of a challenge, a play of the day (refused once the day's plays are used up): the
		/// target (taking its rank on its first challenge) is fought as a mirror of its first character.
		/// </summary>
		[Op("request_overload", "get_targetinfo")]
		void OverlordStart(Call c)
		{
			PlayerRecord target = Player(c.Long("target"));
			if (target == null || target == c.Player || target.Characters.Count == 0)
			{
				c.Fail(ERRORCODE.PVP_OVERLORD_INFO_NOT_FOUND);
				return;
			}
			if (c.Player.OverlordPlays >= OverlordPlaysADay)
			{
				c.Fail(ERRORCODE.PVP_PLAYCOUNT_OVER);
				return;
			}
			c.Player.OverlordPlays++;
			OverlordRank(target);
			c.Put("enemy_username", target.Name);
			c.Put("enemy_char_info", JSONObject.CreateArray().Put(MirrorJson(target, target.Character(0))));
		}

		/// <summary>
		/// The end of a challenge: a win over a higher rank swaps the two ranks. The
		/// target keeps the challenge in its record (win 1 when it held), up to the four its lobby shows.
		/// </summary>
		[Op("request_overload", "overlord_result")]
		void OverlordResult(Call c)
		{
			PlayerRecord me = c.Player, target = Player(c.Long("target"));
			if (target == null || target == me || target.Characters.Count == 0)
			{
				c.Fail(ERRORCODE.PVP_OVERLORD_INFO_NOT_FOUND);
				return;
			}
			CharacterRecord character = c.Character;
			bool registered = me.OverlordRank == 0;
			int before = OverlordRank(me), targetBefore = OverlordRank(target);
			bool won = c.Int("iswin") == 1, change = won && targetBefore < before;
			if (change)
			{
				me.OverlordRank = targetBefore;
				target.OverlordRank = before;
			}
			target.OverlordRecords.Insert(0, JSONObject.CreateObject().Put("win", won ? 0 : 1).Put("challenger_aid", me.Aid).Put("challenger_username", me.Name)
				.Put("challenger_level", character.Level).Put("challenger_rank", me.OverlordRank).Put("before_rank", targetBefore).Put("after_rank", target.OverlordRank));
			if (target.OverlordRecords.Count > 4)
				target.OverlordRecords.RemoveAt(4);
			c.Fail(change ? ERRORCODE.E_OVERLOD_END_RESULT_CHANGE_RANKING : registered && !won ? ERRORCODE.E_OVERLOD_END_RESULT_REGISTERED_NO_CHANGE_RANKING_BY_LOSE
				: ERRORCODE.E_OVERLOD_END_RESULT_NO_CHANGE_RANKING);
			c.Put("account", me.AccountJson());
			c.Put("character", CharacterJson(character));
			c.Put("beforeinfo", JSONObject.CreateObject().Put("beforekey", me.Key).Put("beforekeymax", PlayerRecord.KeyMax).Put("beforeticket", me.Ticket)
				.Put("beforeticketmax", PlayerRecord.TicketMax).Put("beforelevel", character.Level).Put("beforeexp", character.Exp));
			c.Put("overlord_before_rank", before);
			c.Put("overlord_after_rank", me.OverlordRank);
		}
	}
}
