// Stands in for the game's socket game server (not rebuilt): the guild war (3vs3). A guild member makes
// a squad, its master; other members of the guild find the guild's squads, join one, up to three, and
// leave it (the others are told), the master puts members out, and the master's leaving breaks it up;
// the master's match request seats every member against the mirror squad: a mirror bot for each,
// built from its member's own join, under the guild's and the members' names marked as mirrors. A side
// with a player dead or gone loses, with a mirror dead wins; at the end of play time the side with
// less of its hit points left loses. Each member's result moves its guild war record on the web
// stand-in (WebOps.GuildWarResult), the master's the guild's too. A player plays a few guild wars a
// day (the daily play count it is told at login and after each match).
using System;
using System.Collections.Generic;
using System.Linq;
using CALRERO;

namespace Servers
{
	public partial class GameSocketServer
	{
		// scGwCreateSquad / scGwDestroySquad results, and the E_MATCH_RESULT values of the match request.
		// scGwJoinSquad results: SQUAD_NO_GUILD, SQUAD_ALREADY, SQUAD_GONE (no such squad) and SQUAD_FULL.
		const int SQUAD_OK = 0, SQUAD_BROKEN = 2, SQUAD_NO_GUILD = 3, SQUAD_ALREADY = 5, SQUAD_GONE = 6, SQUAD_FULL = 7, SQUAD_SIZE = 3;
		const short MATCH_SUCCESS = 0, MATCH_DAILY_PLAY_LIMIT_CNT_EXCEED = 10, MATCH_FAIL_NO_SQUAD = 12;

		static readonly string EmptySlot = new string(' ', 10);

		/// <summary>Guild wars a player may play a day.</summary>
		public const int GuildWarPlaysPerDay = 5;

		sealed class Squad
		{
			public int Id;
			public string GuildName;
			public int MarkIndex, GuildPoint, Level;
			public Client Master;
			/// <summary>The members (the master first) and what the squad shows of each.</summary>
			public readonly Dictionary<Client, stGwMember> Members = new Dictionary<Client, stGwMember>();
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
				case Protocol.ID.CS_GW_JOIN_SQUAD: JoinSquad(c, Read<csGwJoinSquad>(body)); return true;
				case Protocol.ID.CS_GW_EXIT_SQUAD: ExitSquad(c); return true;
				case Protocol.ID.CS_GW_KICKOUT: KickOut(c, Read<csGwKickOut>(body)); return true;
				case Protocol.ID.CS_GW_SQUADLIST:
					string guild = GuildOf(c);
					List<Squad> found = squads.FindAll(s => s.GuildName == guild);
					scGwSquadList list = new scGwSquadList { count = Math.Min(found.Count, scGwSquadList.MAX_COUNT), squadIDs = new int[scGwSquadList.MAX_COUNT], masters = new stGwMember[scGwSquadList.MAX_COUNT] };
					for (int i = 0; i < list.count; i++)
					{
						list.squadIDs[i] = found[i].Id;
						list.masters[i] = found[i].Members[found[i].Master];
					}
					Send(c, Protocol.ID.SC_GW_SQUADLIST, list);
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
				: SquadOf(c) != null || c.Member != null ? SQUAD_ALREADY : SQUAD_OK;
			Squad squad = null;
			if (result == SQUAD_OK)
			{
				squad = new Squad { Id = ++nextSquad, GuildName = request.GildName, MarkIndex = request.GuildMarkIndex, GuildPoint = request.GuildExpPoint, Level = request.LEVEL, Master = c };
				squad.Members.Add(c, new stGwMember { AID = c.Account.AID, CLASS = ClassOf(c), LEVEL = request.LEVEL, GuildExpPoint = request.GuildExpPoint, userName = c.Name });
				squads.Add(squad);
			}
			Send(c, Protocol.ID.SC_GW_CREATE_SQUAD, new scGwCreateSquad { Result = result, squadID = squad != null ? squad.Id : 0 });
		}

		Squad SquadOf(Client c)
		{
			return squads.Find(s => s.Members.ContainsKey(c));
		}

		/// <summary>The master is told its squad is gone, the other members that it broke up.</summary>
		void DestroySquad(Squad squad)
		{
			squads.Remove(squad);
			foreach (Client x in squad.Members.Keys)
				Send(x, Protocol.ID.SC_GW_DESTROY_SQUAD, new scGwDestroySquad { Result = x == squad.Master ? SQUAD_OK : SQUAD_BROKEN });
		}

		/// <summary>
		/// A member of the squad's guild, in no squad or match, joins a squad with room: it learns the
		/// squad's members and master, the others learn of it.
		/// </summary>
		void JoinSquad(Client c, csGwJoinSquad request)
		{
			Squad squad = squads.Find(s => s.Id == request.squadID);
			int result = squad == null ? SQUAD_GONE : squad.GuildName != GuildOf(c) ? SQUAD_NO_GUILD : SquadOf(c) != null || c.Member != null ? SQUAD_ALREADY
				: squad.Members.Count >= SQUAD_SIZE ? SQUAD_FULL : SQUAD_OK;
			scGwJoinSquad packet = new scGwJoinSquad { Result = result, members = new stGwMember[SQUAD_SIZE] };
			if (result == SQUAD_OK)
			{
				stGwMember joiner = request.myInfo;
				joiner.AID = c.Account.AID;
				foreach (Client x in squad.Members.Keys)
					Send(x, Protocol.ID.SC_GW_ADD_MEMBER, new scGwAddMember { newMember = joiner });
				squad.Members.Add(c, joiner);
				packet.MasterAID = squad.Master.Account.AID;
				squad.Members.Values.CopyTo(packet.members, 0);
			}
			Send(c, Protocol.ID.SC_GW_JOIN_SQUAD, packet);
		}

		/// <summary>The master's leaving breaks its squad up; a member's leaving is told to all its members.</summary>
		void ExitSquad(Client c)
		{
			Squad squad = SquadOf(c);
			if (squad == null)
				return;
			if (squad.Master == c)
			{
				DestroySquad(squad);
				return;
			}
			foreach (Client x in squad.Members.Keys)
				Send(x, Protocol.ID.SC_GW_EXIT_SQUAD, new scGwExitSquad { AID = squad.Members[c].AID });
			squad.Members.Remove(c);
		}

		/// <summary>The master puts a member out of its squad; every member, the one put out too, is told.</summary>
		void KickOut(Client c, csGwKickOut request)
		{
			Squad squad = squads.Find(s => s.Master == c && s.Id == request.squadID);
			Client member = squad != null ? squad.Members.Keys.FirstOrDefault(x => x != c && x.Account.AID == request.AID) : null;
			if (member == null)
				return;
			foreach (Client x in squad.Members.Keys)
				Send(x, Protocol.ID.SC_GW_KICKOUT, new scGwKickOut { AID = request.AID });
			squad.Members.Remove(member);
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
		/// The master starts the squad's match: its members, the master first, are seated each with its
		/// mirror bot, and each learns both squads, then the match.
		/// </summary>
		void GuildWarMatch(Client c, csGwMatch request)
		{
			Squad squad = squads.Find(s => s.Master == c && s.Id == request.squadID);
			List<Client> team = squad != null ? squad.Members.Keys.OrderBy(x => x != c).ToList() : new List<Client>();
			short result = squad == null ? MATCH_FAIL_NO_SQUAD : team.Exists(x => x.Member != null) ? MATCH_ALREADY_JOIN_ROOM
				: team.Exists(x => GuildWarPlays(x.Account.AID) >= GuildWarPlaysPerDay) ? MATCH_DAILY_PLAY_LIMIT_CNT_EXCEED : MATCH_SUCCESS;
			if (result != MATCH_SUCCESS)
			{
				Send(c, Protocol.ID.SC_GW_MATCH_WAIT, new scGWMatchWait { Result = result });
				return;
			}
			squads.Remove(squad);
			Room r = null;
			foreach (Client x in team)
			{
				Send(x, Protocol.ID.SC_GW_MATCH_WAIT, new scGWMatchWait { Result = MATCH_SUCCESS });
				guildWarPlays[x.Account.AID] = GuildWarPlays(x.Account.AID) + 1;
				SendGuildWarPlays(x);
				Member m = r == null ? Seat(x, PLAY_SUB_MODE.BATTLE_GUILD_TEAM, 1) : AddMember(r, x);
				r = m.Room;
				if (m.Mirror == null)
				{
					m.Mirror = AddMember(r, null);
					m.Mirror.AID = m.AID;
					m.Mirror.Group = m.Group;
				}
				m.Mirror.Name = MirrorName(squad.Members[x].userName);
			}
			stSquadInfo[] both = { SquadInfo(squad, team, squad.GuildName, false), SquadInfo(squad, team, MirrorName(squad.GuildName), true) };
			foreach (Client x in team)
			{
				Send(x, Frame(Protocol.ID.SC_GW_MATCH_INFO, new scGwMatchInfo { squadInfos = both }.ToPacketData()));
				StartMatch(x, x.Member);
			}
		}

		/// <summary>
		/// A squad's members (or their mirrors) under a guild's name. An empty slot has level 0 and a
		/// blank name that fills the name's ten characters (the client's member rows leave such names out).
		/// </summary>
		stSquadInfo SquadInfo(Squad squad, List<Client> team, string guildName, bool mirrors)
		{
			stSquadInfo info = new stSquadInfo { GuildName = guildName, GuildMarkIndex = squad.MarkIndex, squadPoint = squad.GuildPoint,
				memberName = new[] { EmptySlot, EmptySlot, EmptySlot }, memberClass = new int[SQUAD_SIZE], memberLevel = new int[SQUAD_SIZE] };
			for (int i = 0; i < team.Count; i++)
			{
				stGwMember member = squad.Members[team[i]];
				info.memberName[i] = mirrors ? MirrorName(member.userName) : member.userName;
				info.memberClass[i] = member.CLASS;
				info.memberLevel[i] = Math.Max(1, member.LEVEL);
			}
			return info;
		}

		/// <summary>The class of the player's selected character on its web record (1 without one).</summary>
		int ClassOf(Client c)
		{
			if (WebOps != null)
			{
				lock (WebOps)
				{
					Web.PlayerRecord p = WebOps.Player(c.Account.AID);
					Web.CharacterRecord ch = p != null ? p.Characters.Find(x => x.Selected) ?? p.Character(0) : null;
					if (ch != null)
						return ch.Class;
				}
			}
			return 1;
		}

		/// <summary>
		/// A guild war's result to its player, its squad's (1 a win, 0 a loss, 101 a draw): a side with a
		/// player dead or gone loses, with a mirror dead wins, else the side with the smaller share of its
		/// hit points loses. A win tells the wins in a row.
		/// </summary>
		void GuildWarResult(Member x)
		{
			List<Member> players = x.Room.Members.FindAll(y => y.Client != null), mirrors = x.Room.Members.FindAll(y => y.Client == null);
			double ours = players.Sum(y => Share(y)), theirs = mirrors.Sum(y => Share(y));
			int result = players.Exists(y => y.Dead || y.Left) ? LOSE : mirrors.Exists(y => y.Dead) ? WIN : ours > theirs ? WIN : ours < theirs ? LOSE : DRAW;
			bool won = result == WIN;
			int streak;
			guildWarStreaks.TryGetValue(x.AID, out streak);
			guildWarStreaks[x.AID] = streak = won ? streak + 1 : 0;
			scGwMatchResultGuildWar3VS3 packet = new scGwMatchResultGuildWar3VS3 { WinLoseCount = (byte)Math.Min(streak, byte.MaxValue) };
			if (result != DRAW && WebOps != null)
			{
				lock (WebOps)
				{
					// The guild, the rank points won (or lost) and their total, the guild exp won and its total.
					int[] totals = WebOps.GuildWarResult(x.AID, won, x == players[0]);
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
