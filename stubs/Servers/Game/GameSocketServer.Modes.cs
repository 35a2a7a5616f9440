// Stands in for the game's socket game server (not rebuilt): the duels besides the 1vs1, each against
// the mirror bot of GameSocketServer.Match.cs. The ruby battle stakes crystals of the web record: the
// stake is paid when the match is made, a win pays it back twice, a draw once.
using System;
using CALRERO;

namespace Servers
{
	public partial class GameSocketServer
	{
		const short MATCH_RUBY_PVP_NOT_ENOUGH_RUBY = 9;

		/// <summary>Crystals a ruby battle stakes.</summary>
		public const int RubyStake = 10;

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

		/// <summary>The result of a duel other than the 1vs1 to its player x (1 a win, 0 a loss, 101 a draw).</summary>
		void ModeResult(Member x, int result)
		{
			Member enemy = x.Room.Members.Find(y => y != x);
			scMatchResult1vs1 packet = new scMatchResult1vs1 { WinResult = result, EnemyAID = enemy != null ? enemy.AID : 0 };
			int cash = -1;
			if (x.Room.Mode == PLAY_SUB_MODE.BATTLE_RUBY && WebOps != null)
			{
				int won = result == WIN ? RubyStake : result == LOSE ? -RubyStake : 0;
				packet.Rubby = won;
				lock (WebOps)
				{
					Web.PlayerRecord p = WebOps.Player(x.AID);
					if (p != null)
					{
						cash = p.Cash += RubyStake + won;
						if (result != DRAW)
							p.Pvp((int)PVP_TYPE.MATCH_RUBY_PVP)[result == WIN ? 1 : 2]++;
					}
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
