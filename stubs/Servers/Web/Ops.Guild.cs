// Stands in for the game's web API server: guilds of this server's accounts.
using System.Collections.Generic;
using HTTP;

namespace Servers.Web
{
	public class GuildRecord
	{
		public long Id;
		public string Name = string.Empty;
		public int Mark;
		public long MasterAid;
		public string Notice = string.Empty;
		public bool Public = true;
		public readonly List<long> Members = new List<long>();
		public readonly List<long> Joiners = new List<long>();
	}

	public partial class WebOps
	{
		readonly Dictionary<long, GuildRecord> guilds = new Dictionary<long, GuildRecord>();

		GuildRecord Guild(PlayerRecord p)
		{
			GuildRecord guild;
			return p.GuildId != 0 && guilds.TryGetValue(p.GuildId, out guild) ? guild : null;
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
	}
}
