// Stands in for the game's web API server: guilds of this server's accounts (name check, founding,
// info, search, joining, join requests, leaving and expelling, notices, attendance, donations,
// disbanding, handing the guild over to a member who accepts). Guilds rank by guild exp, their ranking
// points; attendance and donations count by the server's day, and last week's points are the
// guild's exp when the week ended.
using System;
using System.Collections.Generic;
using System.Linq;
using HTTP;

namespace Servers.Web
{
	public class GuildRecord
	{
		public long Id;
		public string Name = string.Empty;
		public int Mark;
		public int Type;
		public long MasterAid;
		// The member the master asked to take the guild over, and the last one who declined (told to
		// the master once); 0 when none.
		public long EntrustAid, EntrustDeclinedAid;
		public string Introduce = string.Empty;
		public string Notice = string.Empty;
		public int Level = 1;
		public int Exp;
		public readonly List<long> Members = new List<long>();
		public readonly List<long> Joiners = new List<long>();
		public readonly List<long> Attended = new List<long>();
		// The donation (1 to 3) each member made today; one each.
		public readonly Dictionary<long, int> Donated = new Dictionary<long, int>();
		// The day Attended and Donated count, and yesterday's attendance.
		public DateTime Day = DateTime.Today;
		public int YesterdayAttended;
		// The first day of the week the guild's exp was last looked at, and its exp when last week ended.
		public DateTime Week = WebOps.WeekOf(DateTime.Today);
		public int LastWeekExp;
	}

	public partial class WebOps
	{
		// The stand-in's guild rules: founding price, size, and the contribution points and guild exp
		// each donation (1 to 3) gives.
		const int GuildCreateGold = 10000;
		const int GuildMaxMembers = 30;
		static readonly int[] DonationExp = { 0, 10, 30, 80 };

		/// <summary>A donation's price, as the client shows it: CONST's gold of the first, crystal of the others.</summary>
		int DonationPrice(int kind, bool cash)
		{
			return cash == (kind > 1) ? tables.Const(kind == 1 ? "DEF_GUILD_DONATION_1_USE_GOLD" : "DEF_GUILD_DONATION_" + kind + "_USE_RUBY", 0) : 0;
		}

		readonly Dictionary<long, GuildRecord> guilds = new Dictionary<long, GuildRecord>();
		long lastGuildId;

		/// <summary>The player's guild (its day and week brought up to date), or null.</summary>
		public GuildRecord Guild(PlayerRecord p)
		{
			GuildRecord guild;
			return p.GuildId != 0 && guilds.TryGetValue(p.GuildId, out guild) ? Rolled(guild) : null;
		}

		internal static DateTime WeekOf(DateTime day)
		{
			return day.AddDays(-(int)day.DayOfWeek);
		}

		/// <summary>
		/// A new day keeps the last day's attendance as yesterday's (none when the last day was
		/// earlier) and clears attendance and donations; a new week keeps the exp as last week's.
		/// </summary>
		static GuildRecord Rolled(GuildRecord guild)
		{
			DateTime today = DateTime.Today;
			if (guild.Day != today)
			{
				guild.YesterdayAttended = guild.Day == today.AddDays(-1) ? guild.Attended.Count : 0;
				guild.Attended.Clear();
				guild.Donated.Clear();
				guild.Day = today;
			}
			if (guild.Week != WeekOf(today))
			{
				guild.LastWeekExp = guild.Exp;
				guild.Week = WeekOf(today);
			}
			return guild;
		}

		/// <summary>The guilds by guild exp, the highest first (the older first on equal exp).</summary>
		List<GuildRecord> RankedGuilds()
		{
			return guilds.Values.Select(Rolled).OrderByDescending(g => g.Exp).ThenBy(g => g.Id).ToList();
		}

		string GuildName(PlayerRecord p)
		{
			GuildRecord guild = Guild(p);
			return guild != null ? guild.Name : string.Empty;
		}

		int GuildMark(PlayerRecord p)
		{
			GuildRecord guild = Guild(p);
			return guild != null ? guild.Mark : 0;
		}

		JSONObject Joiners(GuildRecord guild, List<long> aids)
		{
			JSONObject list = JSONObject.CreateArray();
			foreach (long aid in aids)
			{
				PlayerRecord member = Player(aid);
				int donated;
				guild.Donated.TryGetValue(aid, out donated);
				CharacterRecord character = member.Character(0);
				list.Put(JSONObject.CreateObject().Put("joineraid", aid).Put("joinername", member.Name)
					.Put("joinerlevel", character != null ? character.Level : 1).Put("joinerpoint", member.Point("contribution_point"))
					.Put("joinerdonationexp", DonationExp[donated]));
			}
			return list;
		}

		JSONObject DonationList(GuildRecord guild)
		{
			JSONObject list = JSONObject.CreateArray();
			foreach (KeyValuePair<long, int> pair in guild.Donated)
				list.Put(JSONObject.CreateObject().Put("joinername", Player(pair.Key).Name).Put("donationtype", pair.Value));
			return list;
		}

		void GuildInfoReply(Call c, GuildRecord guild, bool mine)
		{
			PlayerRecord master = Player(guild.MasterAid);
			c.Put("myguildinfo", mine);
			c.Put("guildid", guild.Id);
			c.Put("guildname", guild.Name);
			c.Put("guildmark", guild.Mark);
			c.Put("guildstate", guild.Type);
			c.Put("guildlevel", guild.Level);
			c.Put("guildexp", guild.Exp);
			c.Put("masteraid", guild.MasterAid);
			c.Put("mastername", master != null ? master.Name : string.Empty);
			c.Put("guildintroduce", guild.Introduce);
			c.Put("guildnotice", guild.Notice);
			c.Put("guildusercnt", guild.Members.Count);
			c.Put("guildmaxusercnt", GuildMaxMembers);
			c.Put("guildrank", RankedGuilds().IndexOf(guild) + 1);
			c.Put("guildrankingpoint", guild.Exp);
			c.Put("yesterdaycheck", guild.YesterdayAttended);
			c.Put("todaycheck", guild.Attended.Count);
			c.Put("isattend", guild.Attended.Contains(c.Player.Aid) ? "Y" : "N");
			c.Put("isdonate", guild.Donated.ContainsKey(c.Player.Aid) ? "Y" : "N");
			c.Put("guilddonationpoint", c.Player.Point("contribution_point"));
			c.Put("guildexpbuff", 0);
			c.Put("guildskillbuff", 0);
			// The asked member is asked (popuptype 1) and the master told of a refusal once (2).
			long me = c.Player.Aid;
			int popup = !mine ? 0 : guild.EntrustAid == me ? 1 : guild.MasterAid == me && guild.EntrustDeclinedAid != 0 ? 2 : 0;
			c.Put("popuptype", popup);
			c.Put("resultaid", popup == 2 ? guild.EntrustDeclinedAid : 0);
			if (popup == 2)
				guild.EntrustDeclinedAid = 0;
			c.Put("guildjoiner", Joiners(guild, guild.Members));
			c.Put("donationlist", DonationList(guild));
		}

		GuildRecord MyGuild(Call c)
		{
			GuildRecord guild = Guild(c.Player);
			if (guild == null)
				c.Fail(ERRORCODE.GUILD_NOEXIST_INFO);
			return guild;
		}

		[Op("guild", "guild_name_check")]
		void GuildNameCheck(Call c)
		{
			foreach (GuildRecord guild in guilds.Values)
			{
				if (guild.Name == c.Str("guildname"))
				{
					// The client shows this code as "the guild name is taken".
					c.Fail(ERRORCODE.ALREADY_EXIST_NICKNAME);
					return;
				}
			}
		}

		[Op("guild", "guild_create")]
		void GuildCreate(Call c)
		{
			PlayerRecord p = c.Player;
			if (Guild(p) != null)
			{
				c.Fail(ERRORCODE.GUILD_ALREADY_JOIN);
				return;
			}
			GuildNameCheck(c);
			if (c.Reply.GetInt("resultcode") != 0)
				return;
			if (p.Gold < GuildCreateGold)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_GOLD);
				return;
			}
			p.Gold -= GuildCreateGold;
			GuildRecord created = new GuildRecord { Id = ++lastGuildId, Name = c.Str("guildname"), Mark = c.Int("markindex"), Type = c.Int("guildtype"), MasterAid = p.Aid };
			created.Members.Add(p.Aid);
			guilds[created.Id] = created;
			p.GuildId = created.Id;
			c.Put("gold", p.Gold);
			c.Put("guildid", created.Id);
		}

		/// <summary>
		/// The account's own guild, or the one guildid names; nothing when the account has none.
		/// </summary>
		[Op("guild", "guild_info")]
		void GuildInfo(Call c)
		{
			long id;
			GuildRecord guild;
			if (long.TryParse(c.Str("guildid"), out id) && id != 0 && guilds.TryGetValue(id, out guild))
				GuildInfoReply(c, Rolled(guild), guild.Id == c.Player.GuildId);
			else if ((guild = Guild(c.Player)) != null)
				GuildInfoReply(c, guild, true);
		}

		[Op("guild", "guild_recommend")]
		void GuildRecommend(Call c)
		{
			JSONObject list = JSONObject.CreateArray();
			string name = c.Str("guildname");
			foreach (GuildRecord guild in guilds.Values)
			{
				if (name.Length > 0 && !guild.Name.Contains(name))
					continue;
				PlayerRecord master = Player(guild.MasterAid);
				list.Put(JSONObject.CreateObject().Put("guildid", guild.Id).Put("guildmark", guild.Mark).Put("guildlevel", guild.Level)
					.Put("guildname", guild.Name).Put("mastername", master != null ? master.Name : string.Empty)
					.Put("guildintroduce", guild.Introduce).Put("isjoinrequest", guild.Joiners.Contains(c.Player.Aid) ? "Y" : "N")
					.Put("guildstate", guild.Type));
			}
			c.Put("guildlist", list);
		}

		/// <summary>
		/// Joins a public guild (guild type 0) at once, guildstate 0; asks a private one to accept,
		/// guildstate 1.
		/// </summary>
		[Op("guild", "guild_join")]
		void GuildJoin(Call c)
		{
			PlayerRecord p = c.Player;
			GuildRecord guild;
			if (Guild(p) != null)
				c.Fail(ERRORCODE.GUILD_ALREADY_JOIN);
			else if (!guilds.TryGetValue(c.Long("guildid"), out guild))
				c.Fail(ERRORCODE.GUILD_NOEXIST_INFO);
			else if (guild.Members.Count >= GuildMaxMembers)
				c.Fail(guild.Type == 0 ? ERRORCODE.GUILD_CANT_JOIN_FULL_PUBLIC : ERRORCODE.GUILD_CANT_JOIN_FULL_PRIVATE);
			else if (guild.Type == 0)
			{
				guild.Members.Add(p.Aid);
				p.GuildId = guild.Id;
				c.Put("guildstate", 0);
			}
			else
			{
				if (!guild.Joiners.Contains(p.Aid))
					guild.Joiners.Add(p.Aid);
				c.Put("guildstate", 1);
			}
		}

		/// <summary>
		/// The master's lists: members (managetype 1) or join requests (2).
		/// </summary>
		[Op("guild", "guild_managed")]
		void GuildManage(Call c)
		{
			GuildRecord guild = MyGuild(c);
			if (guild != null)
				c.Put("guildjoiner", Joiners(guild, c.Int("managetype") == 2 ? guild.Joiners : guild.Members));
		}

		/// <summary>
		/// changetype 1 accepts a join request, 2 declines it, 3 leaves the guild, 4 expels a member.
		/// </summary>
		[Op("guild", "guild_joiner_state_change")]
		void GuildJoinerChange(Call c)
		{
			GuildRecord guild = MyGuild(c);
			if (guild == null)
				return;
			int type = c.Int("changetype");
			PlayerRecord joiner = Player(type == 3 ? c.Player.Aid : c.Long("joineraid"));
			bool master = guild.MasterAid == c.Player.Aid;
			if (joiner == null || (type != 3 && !master) || (type == 3 && master))
			{
				c.Fail(ERRORCODE.ONLY_GUILD_MASTER);
				return;
			}
			if (type == 1 || type == 2)
			{
				if (!guild.Joiners.Remove(joiner.Aid))
				{
					c.Fail(ERRORCODE.GUILD_JOIN_CANCEL);
					return;
				}
				if (type == 1 && Guild(joiner) == null)
				{
					guild.Members.Add(joiner.Aid);
					joiner.GuildId = guild.Id;
				}
			}
			else if (type == 3 || type == 4)
			{
				guild.Members.Remove(joiner.Aid);
				joiner.GuildId = 0;
				if (guild.EntrustAid == joiner.Aid)
					guild.EntrustAid = 0;
			}
			c.Put("changetype", type);
			c.Put("guildname", guild.Name);
		}

		/// <summary>
		/// changetype 2 and 3 set the introduction and the notice (master), 4 attends, 5 disbands
		/// (master), 6 donates (changedata: donation 1 to 3).
		/// </summary>
		[Op("guild", "guild_state_change")]
		void GuildStateChange(Call c)
		{
			PlayerRecord p = c.Player;
			GuildRecord guild = MyGuild(c);
			if (guild == null)
				return;
			int type = c.Int("changetype");
			bool master = guild.MasterAid == p.Aid;
			c.Put("changetype", type);
			if ((type == 2 || type == 3 || type == 5) && !master)
			{
				c.Fail(ERRORCODE.ONLY_GUILD_MASTER);
			}
			else if (type == 2)
			{
				guild.Introduce = c.Str("changedata");
			}
			else if (type == 3)
			{
				guild.Notice = c.Str("changedata");
			}
			else if (type == 4 && !guild.Attended.Contains(p.Aid))
			{
				guild.Attended.Add(p.Aid);
			}
			else if (type == 5)
			{
				foreach (long aid in guild.Members)
					Player(aid).GuildId = 0;
				guilds.Remove(guild.Id);
			}
			else if (type == 6)
			{
				int kind;
				int.TryParse(c.Str("changedata"), out kind);
				if (kind < 1 || kind >= DonationExp.Length || guild.Donated.ContainsKey(p.Aid))
				{
					c.Fail(ERRORCODE.SYSTEM_PARAM_ERROR);
					return;
				}
				int gold = DonationPrice(kind, false), cash = DonationPrice(kind, true);
				if (p.Gold < gold || p.Cash < cash)
				{
					c.Fail(gold > 0 ? ERRORCODE.NOT_ENOUGH_GOLD : ERRORCODE.NOT_ENOUGH_CASH);
					return;
				}
				p.Gold -= gold;
				p.Cash -= cash;
				p.Points["contribution_point"] = p.Point("contribution_point") + DonationExp[kind];
				guild.Exp += DonationExp[kind];
				guild.Donated[p.Aid] = kind;
				c.Put("resultcash", p.Cash);
				c.Put("resultgold", p.Gold);
				c.Put("contributionpoint", p.Point("contribution_point"));
				c.Put("guildexp", guild.Exp);
				c.Put("guildlv", guild.Level);
				c.Put("donationexp", DonationExp[kind]);
				c.Put("donationlist", DonationList(guild));
			}
		}

		/// <summary>
		/// Whether the master may hand the guild to entrustid (ynbutton 1: another member of the
		/// guild), and the member already asked (prevaid, 0 when none).
		/// </summary>
		[Op("guild", "guild_entrust_check")]
		void GuildEntrustCheck(Call c)
		{
			GuildRecord guild = MyGuild(c);
			if (guild == null)
				return;
			if (guild.MasterAid != c.Player.Aid)
			{
				c.Fail(ERRORCODE.ONLY_GUILD_MASTER);
				return;
			}
			long aid = c.Long("entrustid");
			c.Put("ynbutton", aid != guild.MasterAid && guild.Members.Contains(aid) ? 1 : 0);
			c.Put("prevaid", guild.EntrustAid);
		}

		/// <summary>
		/// The master asks entrustid to take the guild over; the ask replaces an earlier one.
		/// </summary>
		[Op("guild", "guild_entrust_ask")]
		void GuildEntrustAsk(Call c)
		{
			GuildEntrustCheck(c);
			if (c.Reply.GetInt("resultcode") != 0)
				return;
			if (c.Reply.GetInt("ynbutton") != 1)
			{
				c.Fail(ERRORCODE.SYSTEM_PARAM_ERROR);
				return;
			}
			Guild(c.Player).EntrustAid = c.Long("entrustid");
		}

		/// <summary>
		/// The asked member's answer: changetype 1 takes the guild over (the master becomes a member),
		/// 0 declines.
		/// </summary>
		[Op("guild", "guild_entrust_reply")]
		void GuildEntrustReply(Call c)
		{
			GuildRecord guild = MyGuild(c);
			if (guild == null)
				return;
			if (guild.EntrustAid != c.Player.Aid)
			{
				c.Fail(ERRORCODE.GUILD_ENTRUST_CANCEL);
				return;
			}
			guild.EntrustAid = 0;
			if (c.Int("changetype") == 1)
				guild.MasterAid = c.Player.Aid;
			else
				guild.EntrustDeclinedAid = c.Player.Aid;
		}

		/// <summary>
		/// The guilds by guild exp, or the one named, with last week's exp.
		/// </summary>
		[Op("request_pvp", "guild_rank")]
		void GuildRank(Call c)
		{
			List<GuildRecord> ranked = RankedGuilds();
			JSONObject list = JSONObject.CreateArray();
			string name = c.Str("guild_name");
			for (int i = 0; i < ranked.Count; ++i)
			{
				GuildRecord guild = ranked[i];
				if (name.Length > 0 && guild.Name != name)
					continue;
				PlayerRecord master = Player(guild.MasterAid);
				list.Put(JSONObject.CreateObject().Put("gid", guild.Id).Put("guild_level", guild.Level).Put("point", guild.Exp)
					.Put("last_point", guild.LastWeekExp).Put("rank", i + 1).Put("aid", guild.MasterAid).Put("guild_mark", guild.Mark)
					.Put("guild_name", guild.Name).Put("username", master != null ? master.Name : string.Empty));
			}
			c.Put("top_pvp_rank_list", list);
		}
	}
}
