// Stands in for the game's web API server: the guild war's records. Each guild's guild war points,
// wins and losses and each player's own (PlayerRecord.Pvp of MATCH_GUILD_3VS3), moved by the socket
// game server's results (GuildWarResult), and the guild war ranking of the guild battle lobby. A win is
// worth GuildWarPoints rank points to the player and its guild and GuildWarExp guild exp; a loss costs
// the rank points. No week has gone by, so last week's ranking is empty.
using System;
using System.Collections.Generic;
using CALRERO;

namespace Servers.Web
{
	public partial class WebOps
	{
		public const int GuildWarPoints = 10, GuildWarExp = 10;

		// A guild's guild war points, wins and losses.
		readonly Dictionary<long, int[]> guildWarScores = new Dictionary<long, int[]>();

		/// <summary>The name of the player's guild, or an empty string.</summary>
		public string GuildNameOf(long aid)
		{
			PlayerRecord p = Player(aid);
			return p != null ? GuildName(p) : string.Empty;
		}

		/// <summary>
		/// A guild war won or lost by the player (its guild's record moved too when guildToo, once a
		/// squad): its guild, the rank points won (negative when lost) and the player's total, the
		/// guild exp won and the guild's; null for no such player.
		/// </summary>
		public int[] GuildWarResult(long aid, bool won, bool guildToo)
		{
			PlayerRecord p = Player(aid);
			if (p == null)
				return null;
			GuildRecord guild = Guild(p);
			int[] mine = p.Pvp((int)PVP_TYPE.MATCH_GUILD_3VS3);
			int before = mine[0];
			Score(mine, won);
			int exp = 0;
			if (guild != null)
			{
				int[] score;
				if (!guildWarScores.TryGetValue(guild.Id, out score))
					guildWarScores[guild.Id] = score = new int[3];
				exp = won ? GuildWarExp : 0;
				if (guildToo)
				{
					Score(score, won);
					guild.Exp += exp;
				}
			}
			return new[] { guild != null ? (int)guild.Id : 0, mine[0] - before, mine[0], exp, guild != null ? guild.Exp : 0 };
		}

		static void Score(int[] score, bool won)
		{
			score[0] = Math.Max(0, score[0] + (won ? GuildWarPoints : -GuildWarPoints));
			score[won ? 1 : 2]++;
		}

		JSONObject GuildWarEntry(GuildRecord guild, int[] score, int rank)
		{
			PlayerRecord master = guild != null ? Player(guild.MasterAid) : null;
			return JSONObject.CreateObject().Put("gid", guild != null ? guild.Id : 0).Put("guild_level", guild != null ? guild.Level : 0)
				.Put("guild_mark", guild != null ? guild.Mark : 0).Put("first_value", score[1]).Put("second_value", score[2])
				.Put("aid", guild != null ? guild.MasterAid : 0).Put("point", score[0]).Put("rank", rank)
				.Put("guild_name", guild != null ? guild.Name : string.Empty).Put("username", master != null ? master.Name : string.Empty);
		}

		static JSONObject PlayInfo(int[] score)
		{
			return JSONObject.CreateObject().Put("point", score[0]).Put("first_value", score[1]).Put("second_value", score[2]);
		}

		/// <summary>
		/// The guilds that fought guild wars, best first, with the player's guild and the player's own
		/// record; the last week's are empty.
		/// </summary>
		[Op("request_pvp", "guildwarpvp_rank")]
		[Op("request_pvp", "guildwarpvp_rank_lastweek")]
		void GuildWarRank(Call c)
		{
			bool thisWeek = c.Str("op") == "guildwarpvp_rank";
			List<long> ranked = new List<long>(guildWarScores.Keys);
			ranked.RemoveAll(id => !thisWeek || !guilds.ContainsKey(id));
			ranked.Sort((a, b) => guildWarScores[b][0].CompareTo(guildWarScores[a][0]));
			JSONObject list = JSONObject.CreateArray();
			int count = c.Int("rank_count") > 0 ? c.Int("rank_count") : 100;
			for (int i = 0; i < ranked.Count && i < count; i++)
				list.Put(GuildWarEntry(guilds[ranked[i]], guildWarScores[ranked[i]], i + 1));
			GuildRecord mine = Guild(c.Player);
			int[] score = mine != null && thisWeek && guildWarScores.ContainsKey(mine.Id) ? guildWarScores[mine.Id] : new int[3];
			c.Put("top_pvp_rank_list", list);
			c.Put("guildwar_rank", GuildWarEntry(mine, score, mine != null ? ranked.IndexOf(mine.Id) + 1 : 0));
			c.Put("guildwar_rank_last_week", GuildWarEntry(mine, new int[3], 0));
			c.Put("guildwar_my_play_info", PlayInfo(thisWeek ? c.Player.Pvp((int)PVP_TYPE.MATCH_GUILD_3VS3) : new int[3]));
			c.Put("guildwar_my_play_last_week_info", PlayInfo(new int[3]));
			c.Put("pvp_guild_rejoin", 0);
			c.Put("achieve_pvp_new", 0);
		}
	}
}
