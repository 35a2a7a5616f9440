// Stands in for the game's web API server: the in-memory record of one account (currencies,
// characters, items with their options, legendary weapons, souls, mail, friends) that the ops read
// and change, and its JSON shapes as the client's Receive handlers read them.
using System;
using System.Collections.Generic;

namespace Servers.Web
{
	public class PlayerRecord
	{
		// What a new account starts with: the stand-in's own choice.
		public const int StartGold = 100000;
		public const int StartCash = 1000;
		public const int KeyMax = 50;
		public const int TicketMax = 10;
		// Seconds for one PvP ticket to come back: CONST DEF_ENERGY_PVP_TIME_PERIOD, set by WebOps.
		public static int TicketPeriod;

		public long Aid;
		public string Name = string.Empty;
		public string CountryCode = string.Empty;
		public int Gold = StartGold;
		public int Cash = StartCash;
		public int Stone;
		public int Medal;
		public int Honor;
		public int Key = KeyMax;
		public int Ticket = TicketMax;
		public int CharacterSlot = 3;
		public int LastStageId;
		public int LoginDay;
		public int AttendCount;
		public int AttendBought;
		public int AttendRewarded;
		// The server's date of the account's last request (WebOps.RollDay).
		public DateTime Day;
		// When the account last logged in (made, until its first login), in Unix seconds.
		public int LastLogin = Now;
		public int TutorialDone;
		// The forced tutorial's last saved step; the steps saved in the guided tutorials' groups
		// (10000 up, as TutorialManager numbers them) are kept, each one, in TutorialSaves.
		public int TutorialStep;
		public readonly List<int> TutorialSaves = new List<int>();
		// Whether the account ever paid real money: billing never pays here, so only a test sets it.
		public bool Paid;
		// Whether friends' battle challenges reach the account (sent as "friend_pvp_flag").
		public bool FriendBattle = true;
		public long GuildId;
		public readonly Dictionary<string, int> Points = new Dictionary<string, int>();
		public readonly List<CharacterRecord> Characters = new List<CharacterRecord>();
		public readonly List<ItemRecord> Items = new List<ItemRecord>();
		public readonly List<UltimateRecord> Ultimates = new List<UltimateRecord>();
		public readonly List<SoulRecord> Souls = new List<SoulRecord>();
		public readonly List<long> Friends = new List<long>();
		public readonly List<long> FriendRequests = new List<long>();
		public readonly List<long> ChatBlocks = new List<long>();
		public readonly Dictionary<long, int> GiftSent = new Dictionary<long, int>();
		public readonly List<MailRecord> Mails = new List<MailRecord>();
		public readonly Dictionary<int, StageRecord> Stages = new Dictionary<int, StageRecord>();
		public readonly Dictionary<int, StageRecord> EliteDungeons = new Dictionary<int, StageRecord>();
		public readonly Dictionary<int, StageRecord> DarkDungeons = new Dictionary<int, StageRecord>();
		public readonly ExpeditionRecord Expedition = new ExpeditionRecord();
		public readonly Dictionary<int, int> WorldRewards = new Dictionary<int, int>();
		// Party dungeon plays and clears, by dungeon (PARTY_DUNGEON key).
		public readonly Dictionary<int, int> PartyPlays = new Dictionary<int, int>(), PartyClears = new Dictionary<int, int>();
		public readonly Dictionary<int, int[]> PvpScores = new Dictionary<int, int[]>();
		// Whether today's reward of the 1vs1 rank was mailed.
		public bool RankRewarded;
		public readonly Dictionary<int, int> ShopResets = new Dictionary<int, int>();
		public DateTime FreeGachaDay;
		public int PremiumFreeAt;
		// Special draws since the last sure rare soul (the gacha screen's special count).
		public int SpecialGachaCount;
		// The sub souls made for crystal today (ruby_make_count).
		public int PassiveSoulsBought;
		public readonly Dictionary<int, int> ShopBuys = new Dictionary<int, int>();
		public readonly List<int> EventRewards = new List<int>();
		public readonly Dictionary<int, DateTime> AchieveRewards = new Dictionary<int, DateTime>();
		public readonly Dictionary<int, int> TreasureBoxes = new Dictionary<int, int>();
		public int TreasureRubyBuys;
		// Treasure boxes bought in all (the treasure shop's achievement counts them).
		public int TreasureBought;
		// VIP points (payments give them; billing never pays, so only a test does), the VIP level they
		// reach (WebOps sets it on each request from VIP_LEVEL) and the levels whose reward was claimed.
		public int VipPoints, VipLevel;
		public readonly List<int> VipRewards = new List<int>();
		public int TreasureRefreshAt;
		public readonly List<string> Coupons = new List<string>();
		public readonly Dictionary<int, int> SoulEquipItems = new Dictionary<int, int>();
		// The sequence of each soul gear item kept (by item id), given at its first listing.
		public readonly Dictionary<int, int> SoulEquipSeqs = new Dictionary<int, int>();
		public readonly long[] Group = new long[3];
		// The Lord of Masters ladder: rank (0 before the first visit), plays made, challenges suffered.
		public int OverlordRank, OverlordPlays;
		public readonly List<JSONObject> OverlordRecords = new List<JSONObject>();
		int lastSeq;
		// When the next PvP ticket comes back, in Unix seconds (0: the tickets are full).
		int ticketDue;

		public PlayerRecord(long aid, string name, string countryCode)
		{
			Aid = aid;
			Name = name ?? string.Empty;
			CountryCode = countryCode ?? string.Empty;
		}

		public int NextSeq()
		{
			return ++lastSeq;
		}

		public static int Now
		{
			get { return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds; }
		}

		/// <summary>
		/// Adds the PvP tickets that came back by now, one each TicketPeriod seconds from when the
		/// tickets fell short of TicketMax, and gives the seconds until the next one (0 when full).
		/// </summary>
		public int ChargeTickets()
		{
			if (Ticket < TicketMax && ticketDue == 0)
				ticketDue = Now + TicketPeriod;
			for (; Ticket < TicketMax && Now >= ticketDue; ticketDue += TicketPeriod)
				Ticket++;
			if (Ticket >= TicketMax)
				ticketDue = 0;
			return ticketDue == 0 ? 0 : ticketDue - Now;
		}

		/// <summary>
		/// Points, wins and losses in a PvP type.
		/// </summary>
		public int[] Pvp(int type)
		{
			int[] score;
			if (!PvpScores.TryGetValue(type, out score))
				PvpScores[type] = score = new int[3];
			return score;
		}

		public int Point(string name)
		{
			int value;
			return Points.TryGetValue(name, out value) ? value : 0;
		}

		/// <summary>
		/// The character with this cid, or the selected one when cid is 0 or unknown.
		/// </summary>
		public CharacterRecord Character(long cid)
		{
			return Characters.Find(c => c.Cid == cid) ?? Characters.Find(c => c.Selected) ?? (Characters.Count > 0 ? Characters[0] : null);
		}

		public ItemRecord Item(int seq)
		{
			return Items.Find(i => i.Seq == seq);
		}

		public SoulRecord Soul(int seq)
		{
			return Souls.Find(s => s.Seq == seq);
		}

		/// <summary>
		/// The account object of login, refresh and every reply that carries "account".
		/// </summary>
		public JSONObject AccountJson()
		{
			int ticketSec = ChargeTickets();
			return JSONObject.CreateObject()
				.Put("aid", Aid)
				.Put("accountname", Name)
				.Put("countrycode", CountryCode)
				.Put("cash", Cash)
				.Put("gold", Gold)
				.Put("honorpoint", Honor)
				.Put("stone", Stone)
				.Put("characterslot", CharacterSlot)
				.Put("charactercount", Characters.Count)
				.Put("key", Key)
				.Put("keyfillmax", KeyMax)
				.Put("keyremainchargesec", 0)
				.Put("ticket", Ticket)
				.Put("ticketfillmax", TicketMax)
				.Put("ticketremainchargesec", ticketSec)
				.Put("servertime", Now)
				.Put("medal", Medal)
				.Put("laststageid", LastStageId)
				.Put("vipinfo", JSONObject.CreateObject().Put("viplevel", VipLevel).Put("vippoint", VipPoints).Put("totalvippoint", VipPoints))
				.Put("contribution_point", Point("contribution_point"))
				.Put("honor_point", Point("honor_point"))
				.Put("partydungeon_point", Point("partydungeon_point"))
				.Put("combat_point", Point("combat_point"))
				.Put("blackmarket_point", Point("blackmarket_point"))
				.Put("overlord_point", Point("overlord_point"))
				.Put("expedition_point", Point("expedition_point"))
				.Put("login_day", LoginDay)
				.Put("guildstate", GuildId != 0 ? "Y" : "N")
				.Put("friend_pvp_flag", FriendBattle ? "Y" : "N")
				.Put("tutorial", TutorialDone);
		}

		public JSONObject ItemList(Predicate<ItemRecord> which)
		{
			JSONObject list = JSONObject.CreateArray();
			foreach (ItemRecord item in Items)
			{
				if (which(item))
					list.Put(item.ToJson());
			}
			return list;
		}

		public JSONObject SoulList(Predicate<SoulRecord> which)
		{
			JSONObject list = JSONObject.CreateArray();
			foreach (SoulRecord soul in Souls)
			{
				if (which(soul))
					list.Put(soul.ToJson());
			}
			return list;
		}

		/// <summary>
		/// A character as the friend, ranking and town lists show it: class, level and what it wears.
		/// </summary>
		public JSONObject CharInfo(CharacterRecord c)
		{
			JSONObject info = JSONObject.CreateObject();
			if (c == null)
				return info.Put("cid", 0).Put("Class", 1).Put("level", 1).Put("exp", 0).Put("equiplist", JSONObject.CreateArray());
			return info.Put("cid", c.Cid).Put("Class", c.Class).Put("level", c.Level).Put("exp", c.Exp)
				.Put("equiplist", ItemList(i => i.EquipCid == c.Cid));
		}
	}

	public class CharacterRecord
	{
		public long Cid;
		public int Class;
		public int Level = 1;
		public long Exp;
		public int PassiveSoulExp;
		public bool Selected;
		public int ActiveSlot = 3;
		public int PassiveSlot = 3;

		public JSONObject ToJson(PlayerRecord owner)
		{
			return JSONObject.CreateObject()
				.Put("cid", Cid)
				.Put("Class", Class)
				.Put("level", Level)
				.Put("exp", Exp)
				.Put("passivesoulexp", PassiveSoulExp)
				.Put("equipflag", Selected ? "Y" : "N")
				.Put("activeslot", ActiveSlot)
				.Put("passiveslot", PassiveSlot)
				.Put("equiplist", owner.ItemList(i => i.EquipCid == Cid))
				.Put("equip_active_soul", owner.SoulList(s => !s.Passive && s.Cid == Cid && s.Slot > 0))
				.Put("equip_passive_soul", owner.SoulList(s => s.Passive && s.Cid == Cid && s.Slot > 0));
		}
	}

	public class ItemRecord
	{
		public int Seq;
		public int ItemId;
		public int Count = 1;
		public int Grade = 1;
		public int Level;
		public long EquipCid;
		public bool New = true;
		// An orb's experience and, fitted to a legendary weapon, its slot.
		public int Exp;
		public int Slot;
		public readonly List<OptionRecord> BaseOptions = new List<OptionRecord>();
		public readonly List<OptionRecord> RandomOptions = new List<OptionRecord>();

		public JSONObject ToJson()
		{
			return JSONObject.CreateObject()
				.Put("itemseq", Seq)
				.Put("itemid", ItemId)
				.Put("itemea", Count)
				.Put("itemgrade", Grade)
				.Put("itemlevel", Level)
				.Put("equipflag", EquipCid != 0 ? "Y" : "N")
				.Put("newflag", New ? "Y" : "N")
				.Put("base_option", OptionRecord.List(BaseOptions))
				.Put("random_option", OptionRecord.List(RandomOptions));
		}

		/// <summary>
		/// An entry of "deletedlist": the count left, 0 when the item is gone.
		/// </summary>
		public JSONObject DeletedJson()
		{
			return JSONObject.CreateObject().Put("itemseq", Seq).Put("itemid", ItemId).Put("itemea", Count);
		}
	}

	/// <summary>
	/// An active (skill) soul or a passive (sub) soul of one character; Slot 0 is not equipped.
	/// </summary>
	public class SoulRecord
	{
		public int Seq;
		public int SoulId;
		public long Cid;
		public int ClassType;
		public bool Passive;
		public int Level = 1;
		public int Grade = 1;
		public int StarLevel;
		public int Parts;
		public int Slot;
		// The soul gear pieces worn (item ids) and the magic, rare and epic special buffs.
		public readonly List<int> Gear = new List<int>();
		public readonly int[] Buffs = new int[3];

		public JSONObject ToJson()
		{
			JSONObject json = JSONObject.CreateObject()
				.Put("cid", Cid)
				.Put("soulid", SoulId)
				.Put("soulseq", Seq)
				.Put("level", Level)
				.Put("slot_num", Slot);
			if (Passive)
				return json.Put("class_type", ClassType);
			JSONObject gear = JSONObject.CreateArray();
			foreach (int id in Gear)
				gear.Put(id);
			return json.Put("soulparts_ea", Parts)
				.Put("grade", Grade)
				.Put("starlevel", StarLevel)
				.Put("special_buffid1", Buffs[0])
				.Put("special_buffid2", Buffs[1])
				.Put("special_buffid3", Buffs[2])
				.Put("soulequip_id_list", gear);
		}
	}
}
