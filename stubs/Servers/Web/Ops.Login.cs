// Stands in for the game's web API server: the launch and login ops (server list, account and
// character creation, login and account refresh, the character group) and the background requests the
// lobby sends on entering.
using System;
using System.Collections.Generic;
using HTTP;

namespace Servers.Web
{
	public partial class WebOps
	{
		[Op("server_list", "serverlist")]
		void ServerList(Call c)
		{
			string webIP, gameIP;
			int webPort, gamePort;
			CALRERO.CALRERO_Util.ParseIPPort(webServer, out webIP, out webPort);
			CALRERO.CALRERO_Util.ParseIPPort(gameServer, out gameIP, out gamePort);
			JSONObject info = JSONObject.CreateArray()
				.Put(ServerInfo("cs_game", gameIP, gamePort))
				.Put(ServerInfo("web_server", webIP, webPort));
			c.Put("serverlist", JSONObject.CreateArray().Put(JSONObject.CreateObject()
				.Put("server_group_id", 1)
				.Put("server_group_status", (int)eServerStatus.Recommand)
				.Put("server_group_name", "Local")
				.Put("server_info", info)));
			c.Put("bUseFacebook", 0);
			c.Put("server_wp_version", WpVersion);
		}

		/// <summary>
		/// The version of this server's data, which the server list tells the client: a client whose
		/// own wp_version is lower is offered the store's update. It is the version the client ships
		/// with.
		/// </summary>
		public int WpVersion = 4;

		static JSONObject ServerInfo(string type, string ip, int port)
		{
			return JSONObject.CreateObject().Put("server_type", type).Put("server_public_ip", ip)
				.Put("server_public_port", port).Put("server_status", 0);
		}

		[Op("create_account", "createaccount")]
		void CreateAccount(Call c)
		{
			long aid = c.Aid;
			string name = c.Str("username");
			if (Player(aid) != null)
			{
				c.Fail(ERRORCODE.ACCOUNT_ID_ALREAD_CREATED);
				return;
			}
			foreach (PlayerRecord other in players.Values)
			{
				if (other.Name == name)
				{
					c.Fail(ERRORCODE.ACCOUNT_NICKNAME_DUPLICATED);
					return;
				}
			}
			players[aid] = new PlayerRecord(aid, name, c.Str("cc"));
		}

		[Op("create_character", "createcharacter")]
		void CreateCharacter(Call c)
		{
			AddCharacter(c);
		}

		[Op("request_account", "create_new_character")]
		void BuyCharacter(Call c)
		{
			AddCharacter(c);
		}

		void AddCharacter(Call c)
		{
			PlayerRecord p = c.Player;
			int cls = c.Int("class");
			if (p.Characters.Exists(x => x.Class == cls))
			{
				c.Fail(ERRORCODE.DUPLICATE_CHARACTER_CLASS);
				return;
			}
			if (p.Characters.Count >= p.CharacterSlot)
			{
				c.Fail(ERRORCODE.CHARACTER_ID_CRETE_FAIL);
				return;
			}
			CharacterRecord character = new CharacterRecord { Cid = p.Aid * 100 + p.Characters.Count + 1, Class = cls, Selected = p.Characters.Count == 0 };
			GiveWeapon(p, character);
			p.Characters.Add(character);
			GiveClassSouls(p, character);
			GiveArmor(p, character);
			int free = Array.IndexOf(p.Group, 0L);
			if (free >= 0)
				p.Group[free] = character.Cid;
		}

		[Op("login", "login")]
		void Login(Call c)
		{
			if (c.Player.Characters.Count == 0)
			{
				c.Fail(ERRORCODE.ACCOUNT_ID_ALREAD_CREATED_BUT_NEED_CHARACTER_CREATE);
				return;
			}
			c.Player.LastLogin = PlayerRecord.Now;
			AccountReply(c);
		}

		/// <summary>
		/// The account's first request of a day by the server's clock (whose midnight is the daily
		/// reset, as pvp_server_time tells the client) counts a login day and an attendance and clears
		/// the counts the screens show as the day's: stage, elite and dark road tries and their resets,
		/// party dungeon and Lord of Masters plays, expedition and shop resets, the shops' buy counts.
		/// </summary>
		static void RollDay(PlayerRecord p)
		{
			if (p.Day == DateTime.Today)
				return;
			p.Day = DateTime.Today;
			p.LoginDay++;
			p.AttendCount++;
			foreach (Dictionary<int, StageRecord> stages in new[] { p.Stages, p.EliteDungeons, p.DarkDungeons })
			{
				foreach (StageRecord stage in stages.Values)
					stage.Count = stage.Resets = 0;
			}
			p.PartyPlays.Clear();
			p.OverlordPlays = 0;
			p.RankRewarded = false;
			p.Expedition.Resets = 0;
			p.ShopResets.Clear();
			p.PassiveSoulsBought = 0;
			foreach (Goods g in catalogue)
				p.ShopBuys.Remove(g.Id);
		}

		[Op("request_account", "refresh_account")]
		void RefreshAccount(Call c)
		{
			AccountReply(c);
		}

		/// <summary>
		/// The whole account as login and refresh_account give it (UINetManager.SetCharacterBaseInfo).
		/// </summary>
		void AccountReply(Call c)
		{
			PlayerRecord p = c.Player;
			JSONObject characters = JSONObject.CreateArray();
			JSONObject souls = JSONObject.CreateArray();
			foreach (CharacterRecord character in p.Characters)
			{
				long cid = character.Cid;
				characters.Put(character.ToJson(p).Put("equip_ultimate", Ultimates(p, cid)));
				souls.Put(JSONObject.CreateObject().Put("cid", cid)
					.Put("active_soul_list", p.SoulList(s => !s.Passive && s.Cid == cid))
					.Put("passive_soul_list", p.SoulList(s => s.Passive && s.Cid == cid)));
			}
			JSONObject group = JSONObject.CreateArray();
			foreach (long cid in p.Group)
				group.Put(cid);

			c.Put("account", p.AccountJson());
			c.Put("characterlist", characters);
			c.Put("characterinven", p.ItemList(i => false));
			c.Put("accountinven", p.ItemList(i => i.EquipCid == 0));
			c.Put("soul_list", souls);
			c.Put("soul_equip_item_list", SoulEquipItemList(p));
			c.Put("ruby_make_count", p.PassiveSoulsBought);
			c.Put("charactergroup", group);
			c.Put("lastclearstage", p.LastStageId);
			c.Put("time_string", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
			c.Put("login_day", p.LoginDay);
			c.Put("vip_reward_list", VipRewardList(p));
			c.Put("my_daily_event", DailyEvent(p));
			c.Put("event_daily_list", JSONObject.CreateObject().Put("count_list", AttendanceRewards()));
			c.Put("daily_check_ruby_price", AttendanceBuyPrice);
			c.Put("packagelist", WorldPackages());
			c.Put("firstpay_reward_list", FirstPayRewards());
			c.Put("gacha_info", GachaInfo(p));
			c.Put("shopitemlist", ShopItemList(p));
			c.Put("event_7day_flag", p.LoginDay <= SevenDays ? 1 : 0);
			c.Put("tutorial_info", TutorialInfo(p));
		}

		/// <summary>
		/// The forced tutorial's step (its end marker E_PASSIVE_TUTORIAL_MSG.FINISH once the step the
		/// client starts from, step 0 read as 1 as TutorialManager.InitTutorial reads it, has no
		/// TUTORIAL_OB1 row) and the guided groups that a saved step has cleared: a group is its
		/// steps' hundred (13101 clears 13100), as TutorialManager.CheckSkipTutorial clears them.
		/// </summary>
		JSONObject TutorialInfo(PlayerRecord p)
		{
			List<int> groups = new List<int>();
			JSONObject cleared = JSONObject.CreateArray();
			foreach (int step in p.TutorialSaves)
			{
				int group = step - step % 100;
				if (!groups.Contains(group))
				{
					groups.Add(group);
					cleared.Put(group);
				}
			}
			int forced = tables.Cell("TUTORIAL_OB1", Math.Max(1, p.TutorialStep), "STEP") == string.Empty ? (int)CALRERO.E_PASSIVE_TUTORIAL_MSG.FINISH : p.TutorialStep;
			return JSONObject.CreateObject().Put("forced_tutorial", forced).Put("conditional_tutorial", cleared);
		}

		[Op("request_account", "change_character_group")]
		void ChangeCharacterGroup(Call c)
		{
			PlayerRecord p = c.Player;
			for (int i = 0; i < p.Group.Length; ++i)
			{
				long cid = c.Long("cid" + (i + 1));
				if (cid != 0 && !p.Characters.Exists(x => x.Cid == cid))
				{
					c.Fail(ERRORCODE.CHARACTER_NOT_FOUND);
					return;
				}
			}
			for (int i = 0; i < p.Group.Length; ++i)
				p.Group[i] = c.Long("cid" + (i + 1));
			foreach (CharacterRecord character in p.Characters)
				character.Selected = character.Cid == p.Group[0];
		}

		/// <summary>
		/// The refresh of the new flags; the guild war, open all day, is always on.
		/// </summary>
		[Op("request_background", "check_refresh")]
		void CheckRefresh(Call c)
		{
			PlayerRecord p = c.Player;
			c.Put("pvp_server_time", SecondsOfDay);
			c.Put("time_string", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
			c.Put("login_day", p.LoginDay);
			c.Put("packagelist", WorldPackages());
			c.Put("account", p.AccountJson());
			c.Put("newflags", JSONObject.CreateObject()
				.Put("mission", 0).Put("achive", AchieveNew(p) ? 1 : 0).Put("giftevent", 0).Put("userevent", 0)
				.Put("guild", 0).Put("mail", p.Mails.Exists(m => !m.Taken) ? 1 : 0)
				.Put("friend", p.FriendRequests.Count > 0 ? 1 : 0)
				.Put("bossraid_active", 0).Put("bossraid_reward", 0).Put("shop", 0).Put("black_market", 0)
				.Put("seven_day", 0).Put("pvp_guild", 1).Put("gacha_shop", 0).Put("coupon", 1));
			c.Put("request_friend_list", FriendList(p.FriendRequests, p));
		}

		[Op("request_background", "check_day_count")]
		void CheckDayCount(Call c)
		{
			PlayerRecord p = c.Player;
			c.Put("login_day", p.LoginDay);
			c.Put("my_daily_event", DailyEvent(p));
			c.Put("event_daily_list", JSONObject.CreateObject().Put("count_list", AttendanceRewards()));
			c.Put("daily_check_ruby_price", AttendanceBuyPrice);
		}

		/// <summary>
		/// The town shows the other accounts of this server walking about.
		/// </summary>
		[Op("request_background", "townuser_list")]
		void TownUserList(Call c)
		{
			JSONObject list = JSONObject.CreateArray();
			foreach (PlayerRecord other in players.Values)
			{
				if (other == c.Player || other.Characters.Count == 0)
					continue;
				list.Put(JSONObject.CreateObject().Put("aid", other.Aid).Put("username", other.Name)
					.Put("guildname", GuildName(other)).Put("guild_mark", GuildMark(other))
					.Put("charinfo", other.CharInfo(other.Character(0))));
			}
			c.Put("townuserlist", list);
		}

		[Op("request_background", "tutorial_set")]
		void TutorialSet(Call c)
		{
			int step = c.Int("step");
			if (step < 10000)
				c.Player.TutorialStep = step;
			else if (!c.Player.TutorialSaves.Contains(step))
				c.Player.TutorialSaves.Add(step);
			c.Put("account", c.Player.AccountJson());
			c.Put("tutorial_info", TutorialInfo(c.Player));
			c.Put("getitem", JSONObject.CreateArray());
		}

		[Op("request_background", "tutorial_end")]
		void TutorialEnd(Call c)
		{
			c.Player.TutorialDone = 1;
		}

		[Op("chat_block_list", "chat_ignore_list")]
		[Op("chat_block_list", "chat_ignore_add")]
		[Op("chat_block_list", "chat_ignore_remove")]
		void ChatBlock(Call c)
		{
			PlayerRecord p = c.Player;
			long target = c.Long("ignore_aid");
			if (c.Str("op") == "chat_ignore_add" && !p.ChatBlocks.Contains(target))
				p.ChatBlocks.Add(target);
			else if (c.Str("op") == "chat_ignore_remove")
				p.ChatBlocks.Remove(target);
			JSONObject list = JSONObject.CreateArray();
			foreach (long aid in p.ChatBlocks)
			{
				PlayerRecord other = Player(aid);
				list.Put(JSONObject.CreateObject().Put("ignore_aid", aid).Put("username", other != null ? other.Name : string.Empty));
			}
			c.Put("chat_ignore_list", list);
		}
	}
}
