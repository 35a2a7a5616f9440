// Stands in for the game's socket game server (not rebuilt): its PvP matches. A 1vs1 match, a free
// battle room or another duel (GameSocketServer.Modes.cs, .GuildWar.cs) gets, as its opponent, a bot
// built from the player's own join (same class, level, HP, MP and gear) that mirrors the player's moves
// and attacks; a random party gets such a mirror member (its dungeon: GameSocketServer.Party.cs). Moves
// and attacks are passed on to the room, skills spend the MP of their SKILL row off the MP this server
// keeps for each member (refused when short), hits take the damage the client sent off the target's HP, a
// death ends a duel (a free battle bot comes back after a while), and the play time running out ends the
// match with its result.
using System;
using System.Collections.Generic;
using System.Linq;
using CALRERO;

namespace Servers
{
	public partial class GameSocketServer
	{
		// E_MATCH_RESULT and E_JOIN_RESULT values (internal to the game assembly).
		const short MATCH_ALREADY_JOIN_ROOM = 4, MATCH_NOT_SET_AID = 11, MATCH_INVALID_PVPTYPE = 17, MATCH_SUCCESS_WAIT = 1892;
		const int MATCH_CANCEL_SUCCESS = 21, MATCH_CANCEL_FAIL = 22, JOIN_ROOM_NOT_EXISTS = 6;
		const int READY_SECONDS = 5, RESURRECT_SECONDS = 5, FREE_BATTLE_MEMBERS = 8, WIN = 1, LOSE = 0, DRAW = 101;
		// scSkill.result: 0 an accepted skill, else refused (the client's handler knows no other codes).
		const int SKILL_REFUSED = 1;

		/// <summary>Seconds of play of a match, after its ready time.</summary>
		public int PlaySeconds = 90;

		/// <summary>
		/// The account store that the real server read characters from: given the AID, the CID and the
		/// character as the join packet tells it (class, level, HP, MP), gives it with its gear (weapon,
		/// parts, souls; arrays of the declared lengths). Unset, a character is what its join says.
		/// </summary>
		public Func<long, long, stJoinCharacter, stJoinCharacter> CharacterGear;

		/// <summary>
		/// The account store's side of a 1vs1 result (its ranking): given the AID, the result (1 a
		/// win, 0 a loss, 101 a draw) and the account's new total rank points. Unset, the results stay
		/// on this server.
		/// </summary>
		public Action<long, int, int> Result1vs1;

		/// <summary>
		/// The account store's side of a free battle result (its free battle ranking): given the AID,
		/// the kills and deaths of the match and the account's new total honour points. Unset, the
		/// results stay on this server.
		/// </summary>
		public Action<long, int, int, int> ResultFree;

		sealed class Member
		{
			public Room Room;
			public Client Client;	// null for a bot
			public Member Mirror;	// the bot mirroring this player
			public uint Entity, Index;
			public long AID;
			public string Name;	// a bot's name (unset: its player's, marked as a mirror)
			public int Group, Hp, Mp, Kills, Deaths, KillStreak, Damage;
			public csJoin Join;
			public stJoinCharacter Character;
			public bool Joined, Ready, UdpLoggedIn, Dead, Left;
			public DateTime DiedAt;
			public VECTOR3 Pos;
			public float JoinTime;
		}

		sealed class Room
		{
			public uint Number;
			public PLAY_SUB_MODE Mode;
			public int MapIndex;
			public readonly List<Member> Members = new List<Member>();
			public readonly List<Npc> Npcs = new List<Npc>();
			public readonly DateTime Created = DateTime.UtcNow;
			public DateTime? PlayFrom;
			public bool Ended;
		}

		readonly List<Room> rooms = new List<Room>();
		uint nextRoom;

		/// <summary>Requests passed on to the room as they are: the same body under the answer's ID.</summary>
		static readonly Dictionary<Protocol.ID, Protocol.ID> relays = new Dictionary<Protocol.ID, Protocol.ID>
		{
			{ Protocol.ID.CS_STARTMOVE, Protocol.ID.SC_STARTMOVE },
			{ Protocol.ID.CS_MOVE, Protocol.ID.SC_MOVE },
			{ Protocol.ID.CS_TURN, Protocol.ID.SC_TURN },
			{ Protocol.ID.CS_STOPMOVE, Protocol.ID.SC_STOPMOVE },
			{ Protocol.ID.CS_MOVE_BUTTON_RELEASE, Protocol.ID.SC_MOVE_BUTTON_RELEASE },
			{ Protocol.ID.CS_ATTACK, Protocol.ID.SC_ATTACK },
			{ Protocol.ID.CS_ATTACK_BUTTON_RELEASE, Protocol.ID.SC_ATTACK_BUTTON_RELEASE },
			{ Protocol.ID.CS_COUNT_ATTACK, Protocol.ID.SC_COUNT_ATTACK },
			{ Protocol.ID.CS_END_SKILL, Protocol.ID.SC_END_SKILL },
			{ Protocol.ID.CS_CANCEL_SKILL, Protocol.ID.SC_CANCEL_SKILL },
			{ Protocol.ID.CS_PROJECTILE, Protocol.ID.SC_PROJECTILE },
			{ Protocol.ID.CS_FEVER_START, Protocol.ID.SC_FEVER_START },
			{ Protocol.ID.CS_BUBBLE, Protocol.ID.SC_BUBBLE },
			{ Protocol.ID.CS_IGNORE_COLLIDER, Protocol.ID.SC_IGNORE_COLLIDER },
		};

		/// <summary>Requests whose body starts with the entity and its position, as csMove.</summary>
		static readonly Protocol.ID[] positioned = { Protocol.ID.CS_MOVE, Protocol.ID.CS_MOVE_SERVER_ONLY, Protocol.ID.CS_TURN, Protocol.ID.CS_STOPMOVE, Protocol.ID.CS_ATTACK, Protocol.ID.CS_SPAWN, Protocol.ID.CS_SKILL };

		void HandleMatch(Client c, Protocol.ID pid, byte[] body, bool overUdp)
		{
			Member m = c.Member;
			if (HandleModes(c, pid, body))
				return;
			switch (pid)
			{
				case Protocol.ID.CS_MATCH: Match(c, Read<csMatch>(body)); return;
				case Protocol.ID.CS_MATCH_CANCEL:
					bool waiting = m != null && !m.Joined || challenges.Remove(c);
					if (waiting)
						Leave(c);
					Send(c, Protocol.ID.SC_MATCH_CANCEL, new scMatchCancel { Result = waiting ? MATCH_CANCEL_SUCCESS : MATCH_CANCEL_FAIL });
					return;
				case Protocol.ID.CS_UDP_LOGIN:
					// Answered once a match: the client loads the battle scene on the answer.
					if (m != null && !m.UdpLoggedIn)
					{
						m.UdpLoggedIn = true;
						Send(c, Frame(Protocol.ID.SC_UDP_LOGIN_OK, new byte[0]), overUdp);
					}
					return;
				case Protocol.ID.CS_LEAVE: Leave(c); return;
				case Protocol.ID.CS_JOIN:
					if (m != null)
						Join(m, Read<csJoin>(body));
					return;
			}
			if (m == null || !m.Joined)
				return;
			Room r = m.Room;
			if (Array.IndexOf(positioned, pid) >= 0)
				m.Pos = Read<csMove>(body).Pos;
			switch (pid)
			{
				case Protocol.ID.CS_READY: Ready(m); return;
				case Protocol.ID.CS_HIT: Hit(m, Read<csHit>(body)); return;
				case Protocol.ID.CS_SKILL:
					csSkill skill = Read<csSkill>(body);
					Skill(m, skill);
					if (m.Mirror != null && !m.Mirror.Dead)
					{
						m.Mirror.Pos = m.Pos;
						Skill(m.Mirror, skill);
					}
					return;
				case Protocol.ID.CS_RESURRECTION:
					csResurrection back = Read<csResurrection>(body);
					m.Hp = (int)back.Hp;
					m.Mp = m.Character.maxMp;
					m.Dead = false;
					m.Pos = back.Pos;
					ToRoom(r, Frame(Protocol.ID.SC_RESURRECTION, new scResurrection { Entity = m.Entity, Pos = back.Pos }), false, m);
					return;
			}
			Protocol.ID answer;
			if (!relays.TryGetValue(pid, out answer))
				return;
			ToRoom(r, Frame(answer, body), overUdp, m);
			Member bot = m.Mirror;
			if (bot != null && !bot.Dead && body.Length >= 4)
			{
				byte[] echo = (byte[])body.Clone();
				BitConverter.GetBytes(bot.Entity).CopyTo(echo, 0);
				bot.Pos = m.Pos;
				ToRoom(r, Frame(answer, echo), overUdp, null);
			}
		}

		/// <summary>
		/// 1vs1 (its tickets paid first), the ruby battle (its stake paid first) and a random party get a
		/// room of their own, a free battle the first open room. The match starts at once on this server
		/// (the client's own group).
		/// </summary>
		void Match(Client c, csMatch request)
		{
			PLAY_SUB_MODE mode = (PLAY_SUB_MODE)request.MatchType;
			short result = mode != PLAY_SUB_MODE.BATTLE_1VS1 && mode != PLAY_SUB_MODE.BATTLE_FREE && mode != PLAY_SUB_MODE.BATTLE_PARTY && mode != PLAY_SUB_MODE.BATTLE_RUBY ? MATCH_INVALID_PVPTYPE
				: c.Entity == 0 ? MATCH_NOT_SET_AID : c.Member != null || c.Party != null ? MATCH_ALREADY_JOIN_ROOM : !PayStake(c, mode) ? MATCH_RUBY_PVP_NOT_ENOUGH_RUBY : !PayTicket(c, mode) ? MATCH_TICKET_LOW : MATCH_SUCCESS_WAIT;
			Send(c, Protocol.ID.SC_MATCH_WAIT, new scMatchWait { Result = result, AIDs = new long[3] });
			if (result != MATCH_SUCCESS_WAIT)
				return;
			StartMatch(c, Seat(c, mode, request.MapIndex));
		}

		/// <summary>A room for the player (a free battle's first open one); a new room's first player brings its mirror bot.</summary>
		Member Seat(Client c, PLAY_SUB_MODE mode, int mapIndex)
		{
			Room r = mode == PLAY_SUB_MODE.BATTLE_FREE ? rooms.Find(x => x.Mode == mode && !x.Ended && x.Members.Count < FREE_BATTLE_MEMBERS) : null;
			if (r == null)
			{
				r = new Room { Number = ++nextRoom, Mode = mode, MapIndex = mapIndex };
				rooms.Add(r);
			}
			Member m = AddMember(r, c);
			if (r.Members.Count == 1)
			{
				m.Mirror = AddMember(r, null);
				m.Mirror.AID = m.AID;
				m.Mirror.Group = m.Group;
			}
			return m;
		}

		void StartMatch(Client c, Member m)
		{
			SendMatchStart(c, m.Room);
		}

		void SendMatchStart(Client c, Room r)
		{
			Send(c, Protocol.ID.SC_MATCH_START, new scMatchStart { Result = 0, RoomNumber = r.Number, playerCount = r.Members.Count, PartyMapID = (uint)r.MapIndex,
				serverGroupID = c.Group, IP = ((System.Net.IPEndPoint)listener.LocalEndpoint).Address.ToString(), PORT = (uint)Port, UDPPort = (uint)Port });
		}

		Member AddMember(Room r, Client c)
		{
			uint index = 1;
			while (r.Members.Exists(x => x.Index == index))
				index++;
			Member m = new Member { Room = r, Client = c, Index = index, Entity = c != null ? c.Entity : ++nextEntity };
			if (c != null)
			{
				m.AID = c.Account.AID;
				m.Group = c.Group;
				c.Member = m;
			}
			r.Members.Add(m);
			return m;
		}

		/// <summary>
		/// The joiner learns every member, itself first, and the others learn the joiner; the mirror
		/// bot takes the joiner's character under a name of its own, and the others learn it too.
		/// </summary>
		void Join(Member m, csJoin join)
		{
			Room r = m.Room;
			if (join.roomNumber != r.Number)
			{
				Send(m.Client, Protocol.ID.SC_JOIN, new scJoin { Result = JOIN_ROOM_NOT_EXISTS, Entity = join.Entity, parts = new IDGL[7], activeSouls = new IDGL[4], passiveSouls = new IDGL[4] });
				return;
			}
			stJoinCharacter character = new stJoinCharacter { code = join.code, Level = join.Level, hp = join.hp, maxHp = join.hp, mp = join.mp, maxMp = join.mp,
				parts = new IDGL[7], activeSouls = new IDGL[4], passiveSouls = new IDGL[4] };
			if (CharacterGear != null)
				character = CharacterGear(m.AID, join.CID, character);
			m.Join = join;
			m.Character = character;
			m.Hp = character.hp;
			m.Mp = character.mp;
			m.Joined = true;
			m.JoinTime = (float)(DateTime.UtcNow - r.Created).TotalSeconds;
			Member bot = m.Mirror;
			bool botJoins = bot != null && !bot.Joined;
			if (botJoins)
			{
				bot.Join = join;
				bot.Join.Entity = bot.Entity;
				bot.Join.userName = bot.Name ?? MirrorName(join.userName);
				bot.Character = character;
				bot.Hp = character.hp;
				bot.Mp = character.mp;
				bot.Joined = true;
				bot.JoinTime = m.JoinTime;
			}
			if (r.Mode == PLAY_SUB_MODE.BATTLE_FREE && r.PlayFrom == null)
				r.PlayFrom = DateTime.UtcNow.AddSeconds(READY_SECONDS);

			Send(m.Client, JoinFrame(r, m));
			foreach (Member other in r.Members)
			{
				if (other != m && other.Joined && !other.Left)
					Send(m.Client, JoinFrame(r, other));
			}
			ToRoom(r, JoinFrame(r, m), false, m);
			if (botJoins)
				ToRoom(r, JoinFrame(r, bot), false, m);
			// A free battle has no ready step: the joiner starts at once.
			if (r.Mode == PLAY_SUB_MODE.BATTLE_FREE)
				Send(m.Client, Frame(Protocol.ID.SC_START, new byte[0]));
		}

		byte[] JoinFrame(Room r, Member x)
		{
			stJoinCharacter ch = x.Character;
			ch.hp = x.Hp;
			ch.mp = x.Mp;
			if (r.Mode != PLAY_SUB_MODE.BATTLE_FREE && r.Mode != PLAY_SUB_MODE.BATTLE_FRIEND)
			{
				stJoinCharacter none = new stJoinCharacter { parts = new IDGL[7], activeSouls = new IDGL[4], passiveSouls = new IDGL[4] };
				return Frame(Protocol.ID.SC_JOIN_MULTI, new scJoinMulti { Result = 0, Entity = x.Entity, PlayerIndex = x.Index, AID = x.AID, userName = x.Join.userName,
					guildName = x.Join.guildName, rank1VS1 = (int)x.Join.rank1VS1, serverGroupID = x.Group, Characters = new[] { ch, none, none } });
			}
			DateTime now = DateTime.UtcNow;
			DateTime from = r.PlayFrom ?? now.AddSeconds(READY_SECONDS);
			return Frame(Protocol.ID.SC_JOIN, new scJoin { Result = 0, Entity = x.Entity, PlayerIndex = x.Index, userName = x.Join.userName, guildName = x.Join.guildName,
				code = ch.code, Level = ch.Level, hp = ch.hp, maxHp = ch.maxHp, mp = ch.mp, maxMp = ch.maxMp, ultimateItemID = ch.ultimateItemID,
				guildLevel = x.Join.guildLevel, guildMemberCount = x.Join.guildMemberCount, guildSkillUsage = x.Join.guildSkillUsage,
				weapon = ch.weapon, parts = ch.parts, activeSouls = ch.activeSouls, passiveSouls = ch.passiveSouls, Pos = x.Pos, startTime = x.JoinTime,
				remainReadyTime = (float)Math.Max(0, (from - now).TotalSeconds), remainPlayTime = RemainingPlay(r, now), killCount = x.Kills, deathCount = x.Deaths });
		}

		int RemainingPlay(Room r, DateTime now)
		{
			double played = r.PlayFrom.HasValue ? Math.Max(0, (now - r.PlayFrom.Value).TotalSeconds) : 0;
			return Math.Max(0, (int)Math.Ceiling(PlaySeconds - played));
		}

		/// <summary>A 1vs1 starts once its players are ready (bots always are): the ready time, then play.</summary>
		void Ready(Member m)
		{
			Room r = m.Room;
			m.Ready = true;
			if (r.PlayFrom != null || r.Members.Exists(x => !x.Joined || (x.Client != null && !x.Ready)))
				return;
			r.PlayFrom = DateTime.UtcNow.AddSeconds(READY_SECONDS);
			ToRoom(r, Frame(Protocol.ID.SC_START, new byte[0]));
			if (r.Mode == PLAY_SUB_MODE.BATTLE_PARTY)
				SpawnBoss(r);
		}

		void Hit(Member m, csHit hit)
		{
			Room r = m.Room;
			if (HitNpc(m, hit))
				return;
			Member target = r.Members.Find(x => x.Entity == hit.targetEntity && x.Joined && !x.Left);
			if (r.Ended || target == null || target.Dead)
				return;
			target.Hp = Math.Max(0, target.Hp - (int)hit.damage);
			ToRoom(r, Frame(Protocol.ID.SC_HIT, new scHit { AttackerEntity = hit.AttackerEntity, targetEntity = hit.targetEntity, attackType = hit.attackType,
				pushDistance = hit.pushDistance, damage = hit.damage, isSuperArmored = hit.isSuperArmored, isCritical = hit.isCritical, targetCurHP = target.Hp }));
			if (target.Hp == 0)
				Die(r, target, r.Members.Find(x => x.Entity == hit.AttackerEntity));
		}

		/// <summary>
		/// A skill spends the MP_VALUE of its SKILL row (an MPRecovery skill gives it back, up to the
		/// maximum); short of MP it is refused to its caster alone. An accepted skill goes to the room
		/// with the row's COOLTIME and the MP left.
		/// </summary>
		void Skill(Member m, csSkill skill)
		{
			string type = string.Empty, cooltime = string.Empty;
			int cost = 0;
			if (WebOps != null)
			{
				lock (WebOps)
				{
					type = WebOps.Tables.Cell("SKILL", skill.skillIndex, "MP_TYPE");
					cost = WebOps.Tables.Int("SKILL", skill.skillIndex, "MP_VALUE");
					cooltime = WebOps.Tables.Cell("SKILL", skill.skillIndex, "COOLTIME");
				}
			}
			int mp = type == "MPRecovery" ? Math.Min(m.Character.maxMp, m.Mp + cost) : m.Mp - cost;
			float seconds;
			float.TryParse(cooltime, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds);
			scSkill answer = new scSkill { Entity = m.Entity, Pos = skill.Pos, Dir = skill.Dir, skillIndex = skill.skillIndex, skillLevel = skill.skillLevel,
				result = mp < 0 ? SKILL_REFUSED : 0, cooltime = seconds, mpCost = cost, remainMP = mp < 0 ? m.Mp : mp };
			if (mp < 0)
			{
				if (m.Client != null)
					Send(m.Client, Protocol.ID.SC_SKILL, answer);
				return;
			}
			m.Mp = mp;
			ToRoom(m.Room, Frame(Protocol.ID.SC_SKILL, answer));
		}

		void Die(Room r, Member target, Member killer)
		{
			target.Dead = true;
			target.DiedAt = DateTime.UtcNow;
			target.Deaths++;
			target.KillStreak = 0;
			ToRoom(r, Frame(Protocol.ID.SC_DIE, new scDie { Entity = target.Entity }));
			if (r.Mode != PLAY_SUB_MODE.BATTLE_FREE)
			{
				End(r, target);
				return;
			}
			if (killer != null && killer != target)
			{
				killer.Kills++;
				killer.KillStreak++;
				ToRoom(r, Frame(Protocol.ID.SC_KILL, new scKill { Result = 0, Entity = killer.Entity, StraightKillCnt = (uint)killer.KillStreak }));
			}
			ToRoom(r, Frame(Protocol.ID.SC_DEATH, new scDeath { Result = 0, Entity = target.Entity }));
		}

		/// <summary>Each second: a free battle's dead bots come back, the play time ticks, and ends the match at 0.</summary>
		void Tick()
		{
			DateTime now = DateTime.UtcNow;
			foreach (Room r in rooms.ToArray())
			{
				if (r.Ended || r.PlayFrom == null)
					continue;
				foreach (Member bot in r.Members)
				{
					if (bot.Client == null && bot.Dead && r.Mode == PLAY_SUB_MODE.BATTLE_FREE && now >= bot.DiedAt.AddSeconds(RESURRECT_SECONDS))
					{
						bot.Dead = false;
						bot.Hp = bot.Character.maxHp;
						bot.Mp = bot.Character.maxMp;
						ToRoom(r, Frame(Protocol.ID.SC_RESURRECTION, new scResurrection { Entity = bot.Entity, Pos = bot.Pos }));
					}
				}
				if (now < r.PlayFrom.Value)
					continue;
				int remain = RemainingPlay(r, now);
				ToRoom(r, Frame(Protocol.ID.SC_PLAYTIME, new scPlayTime { remainPlayTime = remain }));
				if (remain == 0)
					End(r, null);
			}
		}

		/// <summary>
		/// A 1vs1 (or another duel) is lost by the dead or leaving player, or on time by the lower
		/// share of HP (equal is a draw); a 1vs1 result moves the accounts' streaks and rank points. A
		/// free battle ranks its members by kills, then fewest deaths.
		/// </summary>
		void End(Room r, Member loser)
		{
			if (r.Mode == PLAY_SUB_MODE.BATTLE_PARTY)
			{
				EndParty(r, false);
				return;
			}
			r.Ended = true;
			if (r.Mode != PLAY_SUB_MODE.BATTLE_FREE)
			{
				if (loser == null && r.Members.Count == 2)
				{
					double a = Share(r.Members[0]), b = Share(r.Members[1]);
					loser = a < b ? r.Members[0] : b < a ? r.Members[1] : null;
				}
				foreach (Member x in r.Members)
				{
					if (x.Client == null)
						continue;
					if (r.Mode != PLAY_SUB_MODE.BATTLE_1VS1)
					{
						ModeResult(x, loser);
						continue;
					}
					Account account = x.Client.Account;
					int result = loser == null ? DRAW : x == loser ? LOSE : WIN;
					int before = account.RankPoint;
					if (result == WIN)
					{
						account.WinStreak++;
						account.LoseStreak = 0;
						account.RankPoint += 10;
					}
					else if (result == LOSE)
					{
						account.LoseStreak++;
						account.WinStreak = 0;
						account.RankPoint = Math.Max(0, account.RankPoint - 10);
					}
					if (Result1vs1 != null)
						Result1vs1(account.AID, result, account.RankPoint);
					Member enemy = r.Members.Find(y => y != x);
					if (!x.Left)
						Send(x.Client, Protocol.ID.SC_MATCH_RESULT_1VS1, new scMatchResult1vs1 { WinResult = result, StraightWinCount = (uint)account.WinStreak,
							StraightLoseCount = (uint)account.LoseStreak, RankPoint = account.RankPoint - before, TotalRankPoint = account.RankPoint,
							BeforeTotalRankPoint = before, EnemyAID = enemy != null ? enemy.AID : 0 });
				}
			}
			else
			{
				stMatchResult[] results = new stMatchResult[8];
				int i = 0;
				foreach (Member x in r.Members.Where(y => y.Joined && !y.Left).OrderByDescending(y => y.Kills).ThenBy(y => y.Deaths).Take(results.Length))
				{
					uint total = (uint)x.Kills;
					if (x.Client != null)
					{
						total = (uint)(x.Client.Account.Honor += x.Kills);
						if (ResultFree != null)
							ResultFree(x.AID, x.Kills, x.Deaths, (int)total);
					}
					results[i++] = new stMatchResult { Entity = x.Entity, ClassCode = x.Character.code, UserName = x.Join.userName, KillCount = (uint)x.Kills,
						DeathCount = (uint)x.Deaths, GamePoint = (uint)(x.Kills * 10), HonorPoint = (uint)x.Kills, TotalHonorPoint = total };
				}
				ToRoom(r, Frame(Protocol.ID.SC_MATCH_RESULT, new scMatchResult { Results = results }));
			}
			ToRoom(r, Frame(Protocol.ID.SC_MATCH_END, new byte[0]));
		}

		static double Share(Member m)
		{
			return m.Character.maxHp > 0 ? (double)m.Hp / m.Character.maxHp : 0;
		}

		/// <summary>
		/// Leaving (or dropping) takes the player and its bot out of the room; a duel still under way
		/// is lost by the one who leaves.
		/// </summary>
		void Leave(Client c)
		{
			LeaveParty(c);
			challenges.Remove(c);
			ExitSquad(c);
			Member m = c.Member;
			if (m == null)
				return;
			Room r = m.Room;
			c.Member = null;
			m.Left = true;
			if (m.Mirror != null)
				m.Mirror.Left = true;
			if (r.Mode != PLAY_SUB_MODE.BATTLE_FREE && !r.Ended && m.Joined)
				End(r, m);
			r.Members.RemoveAll(x => x.Left);
			ToRoom(r, Frame(Protocol.ID.SC_LEAVE, new scLeave { Entity = m.Entity }));
			if (m.Mirror != null)
				ToRoom(r, Frame(Protocol.ID.SC_LEAVE, new scLeave { Entity = m.Mirror.Entity }));
			if (!r.Members.Exists(x => x.Client != null))
				rooms.Remove(r);
		}

		/// <summary>Sends to the room's players that have joined and not left, but one.</summary>
		void ToRoom(Room r, byte[] frame, bool overUdp = false, Member except = null)
		{
			foreach (Member x in r.Members)
			{
				if (x.Client != null && x.Joined && !x.Left && x != except)
					Send(x.Client, frame, overUdp);
			}
		}
	}
}
