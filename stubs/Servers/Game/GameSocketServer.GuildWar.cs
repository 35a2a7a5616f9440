// Stands in for the game's socket game server (not rebuilt): the guild war (3vs3). A guild member makes
// a squad (its master) of up to three of the guild's players; the master's match request puts the squad
// against a squad of mirror bots, one built from each member's own join, under the guild's and the
// members' names marked as mirrors. A team that has all fallen loses; the result moves the players' and
// the guild's guild war record on the web stand-in (WebOps.GuildWarResult). A player plays a few guild
// wars a day (the daily play count it is told at login and after each match).
using System;
using System.Collections.Generic;
using CALRERO;

namespace Servers
{
	public partial class GameSocketServer
	{
		// scGwCreateSquad / scGwDestroySquad results, and the E_MATCH_RESULT values of the match request.
		const int SQUAD_OK = 0, SQUAD_BROKEN = 2, SQUAD_NO_GUILD = 3, SQUAD_ALREADY = 5;
		const short MATCH_SUCCESS = 0, MATCH_DAILY_PLAY_LIMIT_CNT_EXCEED = 10, MATCH_FAIL_NO_SQUAD = 12;

		static readonly string EmptySlot = new string(' ', 10);

		/// <summary>Guild wars a player may play a day.</summary>
		public const int GuildWarPlaysPerDay = 5;

		sealed class Squad
		{
			public int Id;
			public string GuildName;
			public int MarkIndex, GuildPoint;
			public Client Master;
			public readonly List<Client> Members = new List<Client>();
			public readonly Dictionary<Client, int> Levels = new Dictionary<Client, int>();
		}

		readonly List<Squad> squads = new List<Squad>();
		readonly Dictionary<long, int> guildWarPlays = new Dictionary<long, int>(), guildWarStreaks = new Dictionary<long, int>();
		DateTime guildWarDay = DateTime.Today;
		int nextSquad;

		bool HandleGuildWar(Client c, Protocol.ID pid, byte[] body)
		{
			switch (pid)
			{
				case Protocol.ID.CS_GW_CREATE_SQUAD: CreateSquad(c, Read<csGwCreateSquad>(body)); return true;
				case Protocol.ID.CS_GW_DESTROY_SQUAD:
					Squad mine = squads.Find(s => s.Master == c && s.Id == Read<csGwDestroySquad>(body).squadID);
					if (mine == null)
						Send(c, Protocol.ID.SC_GW_DESTROY_SQUAD, new scGwDestroySquad { Result = SQUAD_BROKEN });
					else
						DestroySquad(mine);
					return true;
				case Protocol.ID.CS_GW_EXIT_SQUAD: ExitSquad(c); return true;
				case Protocol.ID.CS_GW_SQUADLIST:
					string guild = GuildOf(c);
					Send(c, Protocol.ID.SC_GW_SQUADLIST, new scGwSquadList { count = squads.FindAll(s => s.GuildName == guild && s.Members.Count < 3 && s.Master.Member == null).Count });
					return true;
				case Protocol.ID.CS_GW_MATCH: GuildWarMatch(c, Read<csGwMatch>(body)); return true;
			}
			return false;
		}

		string GuildOf(Client c)
		{
			if (WebOps == null)
				return string.Empty;
			lock (WebOps)
				return WebOps.GuildNameOf(c.Account.AID);
		}

		void CreateSquad(Client c, csGwCreateSquad request)
		{
			int result = string.IsNullOrEmpty(request.GildName) || request.GildName != GuildOf(c) ? SQUAD_NO_GUILD
				: squads.Exists(s => s.Members.Contains(c)) || c.Member != null ? SQUAD_ALREADY : SQUAD_OK;
			Squad squad = null;
			if (result == SQUAD_OK)
			{
				squad = new Squad { Id = ++nextSquad, GuildName = request.GildName, MarkIndex = request.GuildMarkIndex, GuildPoint = request.GuildExpPoint, Master = c };
				squad.Members.Add(c);
				squad.Levels[c] = request.LEVEL;
				squads.Add(squad);
			}
			Send(c, Protocol.ID.SC_GW_CREATE_SQUAD, new scGwCreateSquad { Result = result, squadID = squad != null ? squad.Id : 0 });
		}

		void DestroySquad(Squad squad)
		{
			squads.Remove(squad);
			foreach (Client member in squad.Members)
				Send(member, Protocol.ID.SC_GW_DESTROY_SQUAD, new scGwDestroySquad { Result = SQUAD_OK });
		}

		/// <summary>A member leaves its squad (the others are told); the master's leaving breaks it up.</summary>
		void ExitSquad(Client c)
		{
			Squad squad = squads.Find(s => s.Members.Contains(c));
			if (squad == null)
				return;
			if (squad.Master == c)
			{
				DestroySquad(squad);
				return;
			}
			foreach (Client member in squad.Members)
				Send(member, Protocol.ID.SC_GW_EXIT_SQUAD, new scGwExitSquad { AID = c.Account.AID });
			squad.Members.Remove(c);
		}

		int GuildWarPlays(long aid)
		{
			if (guildWarDay != DateTime.Today)
			{
				guildWarPlays.Clear();
				guildWarDay = DateTime.Today;
			}
			int plays;
			guildWarPlays.TryGetValue(aid, out plays);
			return plays;
		}

		/// <summary>The player's guild wars of the day (its daily play count of the guild war, map 1).</summary>
		void SendGuildWarPlays(Client c)
		{
			scPvpPlayCount count = new scPvpPlayCount { PvpType = (int)PLAY_SUB_MODE.BATTLE_GUILD_TEAM, DataCount = 1,
				PlayCountOfMode = new[] { new stUserPlayCount { MatchType = (int)PLAY_SUB_MODE.BATTLE_GUILD_TEAM, MapIndex = 1, DailyPlayCount = GuildWarPlays(c.Account.AID), DailyPlayLimitCount = GuildWarPlaysPerDay } } };
			Send(c, Frame(Protocol.ID.SC_PVP_PLAY_COUNT, count.ToPacketData()));
		}

		/// <summary>
		/// The master starts the squad's match: a room of the squad's players, each with its mirror bot
		/// in the other squad; every member learns both squads, then the match.
		/// </summary>
		void GuildWarMatch(Client c, csGwMatch request)
		{
			Squad squad = squads.Find(s => s.Master == c && s.Id == request.squadID);
			short result = squad == null ? MATCH_FAIL_NO_SQUAD : squad.Members.Exists(x => x.Member != null) ? MATCH_ALREADY_JOIN_ROOM
				: squad.Members.Exists(x => GuildWarPlays(x.Account.AID) >= GuildWarPlaysPerDay) ? MATCH_DAILY_PLAY_LIMIT_CNT_EXCEED : MATCH_SUCCESS;
			if (result != MATCH_SUCCESS)
			{
				Send(c, Protocol.ID.SC_GW_MATCH_WAIT, new scGWMatchWait { Result = result });
				return;
			}
			squads.Remove(squad);
			Room r = new Room { Number = ++nextRoom, Mode = PLAY_SUB_MODE.BATTLE_GUILD_TEAM, MapIndex = 1 };
			rooms.Add(r);
			stSquadInfo ours = SquadInfo(squad.GuildName, squad, x => x.Name), theirs = SquadInfo(MirrorName(squad.GuildName), squad, x => MirrorName(x.Name));
			foreach (Client member in squad.Members)
			{
				Member m = AddMember(r, member);
				m.Mirror = AddMember(r, null);
				m.Mirror.AID = m.AID;
				m.Mirror.Group = m.Group;
				m.Mirror.Name = MirrorName(member.Name);
			}
			byte[] info = Frame(Protocol.ID.SC_GW_MATCH_INFO, new scGwMatchInfo { squadInfos = new[] { ours, theirs } }.ToPacketData());
			foreach (Client member in squad.Members)
			{
				guildWarPlays[member.Account.AID] = GuildWarPlays(member.Account.AID) + 1;
				Send(member, Protocol.ID.SC_GW_MATCH_WAIT, new scGWMatchWait { Result = MATCH_SUCCESS });
				SendGuildWarPlays(member);
				Send(member, info);
				StartMatch(member, member.Member);
			}
		}

		stSquadInfo SquadInfo(string guildName, Squad squad, Func<Client, string> name)
		{
			// An empty slot has level 0 and a blank name that fills the name's ten characters (the
			// client's member rows leave such names out).
			stSquadInfo info = new stSquadInfo { GuildName = guildName, GuildMarkIndex = squad.MarkIndex, squadPoint = squad.GuildPoint,
				memberName = new[] { EmptySlot, EmptySlot, EmptySlot }, memberClass = new int[stSquadInfo.MEMBER_COUNT], memberLevel = new int[stSquadInfo.MEMBER_COUNT] };
			for (int i = 0; i < squad.Members.Count; i++)
			{
				Client member = squad.Members[i];
				info.memberName[i] = name(member);
				info.memberLevel[i] = Math.Max(1, squad.Levels[member]);
				info.memberClass[i] = 1;
				if (WebOps != null)
				{
					lock (WebOps)
					{
						Web.PlayerRecord p = WebOps.Player(member.Account.AID);
						Web.CharacterRecord ch = p != null ? p.Characters.Find(x => x.Selected) ?? p.Character(0) : null;
						if (ch != null)
							info.memberClass[i] = ch.Class;
					}
				}
			}
			return info;
		}

		/// <summary>While a guild war team has one standing, a fallen member does not end the match.</summary>
		static bool TeamStands(Room r, Member fallen)
		{
			return r.Mode == PLAY_SUB_MODE.BATTLE_GUILD_TEAM && r.Members.Exists(x => x != fallen && (x.Client == null) == (fallen.Client == null) && x.Joined && !x.Dead && !x.Left);
		}

		/// <summary>
		/// A guild war's result to a player: the players' team lost when a player fell (or left). A win
		/// tells the player's wins in a row.
		/// </summary>
		void GuildWarResult(Member x, Member loser)
		{
			bool won = loser != null && loser.Client == null;
			int streak;
			guildWarStreaks.TryGetValue(x.AID, out streak);
			guildWarStreaks[x.AID] = streak = won ? streak + 1 : 0;
			scGwMatchResultGuildWar3VS3 packet = new scGwMatchResultGuildWar3VS3 { WinLoseCount = (byte)Math.Min(streak, byte.MaxValue) };
			if (loser != null && WebOps != null)
			{
				lock (WebOps)
				{
					// The guild, the rank points won (or lost) and their total, the guild exp won and its total.
					int[] totals = WebOps.GuildWarResult(x.AID, won);
					if (totals != null)
					{
						packet.GuildID = totals[0];
						packet.RankPoint = totals[1];
						packet.TotalRankPoint = totals[2];
						packet.GuildExpPoint = totals[3];
						packet.TotalGuildExpPoint = totals[4];
					}
				}
			}
			if (!x.Left)
				Send(x.Client, Protocol.ID.SC_GW_MATCH_RESULT_3VS3, packet);
		}
	}
}
