// Stands in for the game's web API server: the shops. The goods are the stand-in's own small
// catalogue; buying checks and spends the price's currency and gives the goods. Real-money goods
// go through billing, which answers unpaid. The regular shop's crystal and goods tabs share one
// list, which the client filters by goods group. The black market's goods are priced in its points
// (soul dust), which the gacha coin price type stands for here; soul dust is earned by grinding soul
// parts. The regular shop's packages are sold for their price's currency, or through billing. The
// account's VIP level is the one its VIP points reach in VIP_LEVEL; a reached level's reward is
// claimed once.
using System;
using System.Collections.Generic;
using CALRERO;
using HTTP;

namespace Servers.Web
{
	public partial class WebOps
	{
		class Goods
		{
			public int Id;
			public SHOP_TYPE Shop;
			public int ItemId;
			public int Count;
			public eItemBuyPriceType PriceType;
			public int Price;
			public int MaxBuy;
			public string ProductId = string.Empty;
		}

		const int RefiningStone = 304000101;
		const int Potion = 302000001;

		static readonly Goods[] catalogue =
		{
			new Goods { Id = 1, Shop = SHOP_TYPE.SHOP_BILLING, ItemId = CashItem, Count = 100, PriceType = eItemBuyPriceType.PriceType_PayReal, Price = 1, ProductId = "crystal_100" },
			new Goods { Id = 101, Shop = SHOP_TYPE.SHOP_CASH, ItemId = GoldItem, Count = 10000, PriceType = eItemBuyPriceType.PriceType_PayCash, Price = 100 },
			new Goods { Id = 102, Shop = SHOP_TYPE.SHOP_CASH, ItemId = KeyItem, Count = 10, PriceType = eItemBuyPriceType.PriceType_PayCash, Price = 50 },
			new Goods { Id = 103, Shop = SHOP_TYPE.SHOP_CASH, ItemId = TicketItem, Count = 5, PriceType = eItemBuyPriceType.PriceType_PayCash, Price = 50 },
			new Goods { Id = 104, Shop = SHOP_TYPE.SHOP_CASH, ItemId = RefiningStone, Count = 1, PriceType = eItemBuyPriceType.PriceType_PayGold, Price = 5000 },
			new Goods { Id = 201, Shop = SHOP_TYPE.SHOP_GUILD, ItemId = KeyItem, Count = 5, PriceType = eItemBuyPriceType.PriceType_PayGuildPoint, Price = 100, MaxBuy = 5 },
			new Goods { Id = 301, Shop = SHOP_TYPE.SHOP_EXPEDITION, ItemId = GoldItem, Count = 5000, PriceType = eItemBuyPriceType.PriceType_PayExpeditionPoint, Price = 100, MaxBuy = 5 },
			new Goods { Id = 401, Shop = SHOP_TYPE.BATTLE_1VS1, ItemId = GoldItem, Count = 5000, PriceType = eItemBuyPriceType.PriceType_PayMedal, Price = 100, MaxBuy = 5 },
			new Goods { Id = 501, Shop = SHOP_TYPE.BATTLE_FREE, ItemId = GoldItem, Count = 5000, PriceType = eItemBuyPriceType.PriceType_HonorPoint, Price = 100, MaxBuy = 5 },
			new Goods { Id = 601, Shop = SHOP_TYPE.SHOP_PARTY, ItemId = GoldItem, Count = 5000, PriceType = eItemBuyPriceType.PriceType_PartyDungeonPoint, Price = 100, MaxBuy = 5 },
			new Goods { Id = 701, Shop = SHOP_TYPE.SHOP_LOM, ItemId = GoldItem, Count = 5000, PriceType = eItemBuyPriceType.PriceType_RankingPoint, Price = 100, MaxBuy = 5 },
			new Goods { Id = 801, Shop = SHOP_TYPE.SHOP_BLACK_MARKET, ItemId = RefiningStone, Count = 5, PriceType = eItemBuyPriceType.PriceType_PayGachaCoin, Price = 100, MaxBuy = 3 },
			new Goods { Id = 802, Shop = SHOP_TYPE.SHOP_BLACK_MARKET, ItemId = KeyItem, Count = 10, PriceType = eItemBuyPriceType.PriceType_PayGachaCoin, Price = 50, MaxBuy = 3 },
		};

		/// <summary>
		/// Changes the balance that a price type is paid from and returns it.
		/// </summary>
		static int Balance(PlayerRecord p, eItemBuyPriceType type, int change)
		{
			string point = null;
			switch (type)
			{
			case eItemBuyPriceType.PriceType_PayCash: return p.Cash += change;
			case eItemBuyPriceType.PriceType_PayGold: return p.Gold += change;
			case eItemBuyPriceType.PriceType_PayMedal: return p.Medal += change;
			case eItemBuyPriceType.PriceType_HonorPoint: return p.Honor += change;
			case eItemBuyPriceType.PriceType_PayGuildPoint: point = "contribution_point"; break;
			case eItemBuyPriceType.PriceType_PayExpeditionPoint: point = "expedition_point"; break;
			case eItemBuyPriceType.PriceType_PartyDungeonPoint: point = "partydungeon_point"; break;
			case eItemBuyPriceType.PriceType_CombatPoint: point = "combat_point"; break;
			case eItemBuyPriceType.PriceType_RankingPoint: point = "overlord_point"; break;
			case eItemBuyPriceType.PriceType_PayGachaCoin: point = "blackmarket_point"; break;
			default: return 0;
			}
			return p.Points[point] = p.Point(point) + change;
		}

		JSONObject GoodsJson(PlayerRecord p, Goods g)
		{
			int bought;
			p.ShopBuys.TryGetValue(g.Id, out bought);
			return JSONObject.CreateObject()
				.Put("shop_item_id", g.Id).Put("group_id", (int)g.Shop).Put("buy_group_id", g.MaxBuy > 0 ? g.Id : 0)
				.Put("buy_count", bought).Put("max_buy_count", g.MaxBuy).Put("total_buy_count", bought)
				.Put("sale_rate", 0).Put("name_cn1", tables.Cell("ITEM_BASE", g.ItemId, "NAME")).Put("name_cn2", string.Empty)
				.Put("tooltip_cn", tables.Cell("ITEM_BASE", g.ItemId, "DESCRIPT")).Put("item_id", g.ItemId).Put("item_num", g.Count).Put("bonus_item_id", 0).Put("bonus_item_num", 0)
				.Put("buy_price_type", (int)g.PriceType).Put("buy_price_value", g.Price)
				.Put("sale_starttime", 0).Put("sale_endtime", 0).Put("sale_type", (int)eShopSaleType.RegularSale)
				.Put("use_guild_lv", 0).Put("productid", g.ProductId).Put("DoubleSwitch", 0).Put("Discount", 0)
				.Put("Shop_Icon_Atlas", string.Empty);
		}

		JSONObject ShopItemList(PlayerRecord p, SHOP_TYPE shop = SHOP_TYPE.SHOP_CASH)
		{
			bool regular = shop == SHOP_TYPE.SHOP_BILLING || shop == SHOP_TYPE.SHOP_CASH;
			JSONObject list = JSONObject.CreateArray();
			foreach (Goods g in catalogue)
			{
				if (g.Shop == shop || regular && (g.Shop == SHOP_TYPE.SHOP_BILLING || g.Shop == SHOP_TYPE.SHOP_CASH))
					list.Put(GoodsJson(p, g));
			}
			return list;
		}

		// The stand-in's gacha: a draw gives a soul parts item (ITEM_BASE, whose SOUL_PARTS row has star
		// level 1), at the price of the GACHA row of its type (DropBoxType): Gacha_Cash crystal, or
		// Gacha_Gold gold where the row has no Gacha_Cash. The normal draw has one free draw a day, the
		// special one a free draw every two days; the ten-draws give ten. Every CONST
		// DEF_GACHASTORE_SPEICAL_COUNT_01th special draw is a rare soul for sure: a whole star one
		// soul's parts (DEF_GACHA_SOUL_COUNT_STAR_01), which the draw's result shows as the soul.
		const int PremiumFreeInterval = 2 * 24 * 60 * 60;
		// A shop's reset: the VIP_FAVOR type counting its resets a day and the CONST key of its price,
		// as the client's shop screen reads them.
		static readonly Dictionary<SHOP_TYPE, string[]> shopResetRules = new Dictionary<SHOP_TYPE, string[]>
		{
			{ SHOP_TYPE.SHOP_GUILD, new[] { "SHOP_RESET_GUILD", "DEF_GUILD_SHOP_RESET_COST_RUBY" } },
			{ SHOP_TYPE.SHOP_EXPEDITION, new[] { "SHOP_RESET_FELLOW", "DEF_EXPEDITION_SHOP_RESET_COST_RUBY" } },
			{ SHOP_TYPE.BATTLE_FREE, new[] { "SHOP_RESET_BATTLE", "DEF_HONOR_SHOP_RESET_COST_RUBY" } },
			{ SHOP_TYPE.SHOP_PARTY, new[] { "SHOP_RESET_CO_OP", "DEF_3PVE_SHOP_RESET_COST_RUBY" } },
			{ SHOP_TYPE.BATTLE_1VS1, new[] { "SHOP_RESET_PVP", "DEF_1VS1REAL_RESET_COST_RUBY" } },
			{ SHOP_TYPE.SHOP_LOM, new[] { "SHOP_RESET_BATTLE", "DEF_EXPEDITION_SHOP_RESET_COST_RUBY" } },
			{ SHOP_TYPE.SHOP_BLACK_MARKET, new[] { "SHOP_RESET_BLACKMARKET", "DEF_BLACKMARKET_SHOP_RESET_COST_RUBY" } },
		};
		readonly Random gachaRandom = new Random();

		static int SecondsToMidnight
		{
			get { return (int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds; }
		}

		JSONObject GachaInfo(PlayerRecord p)
		{
			bool usedToday = p.FreeGachaDay == DateTime.Today;
			return JSONObject.CreateObject().Put("use_freecount", usedToday ? 1 : 0).Put("free_left_time", usedToday ? SecondsToMidnight : 0)
				.Put("premium_left_time", Math.Max(0, p.PremiumFreeAt - PlayerRecord.Now))
				.Put("premium_special_count", p.SpecialGachaCount).Put("premium_special_max_count", ConstValue("DEF_GACHASTORE_SPEICAL_COUNT_01"));
		}

		[Op("request_shop", "draw_gacha")]
		[Op("request_shop", "free_gacha")]
		[Op("request_shop", "free_premium_gacha")]
		void DrawGacha(Call c)
		{
			PlayerRecord p = c.Player;
			GACHA_TYPE type = (GACHA_TYPE)c.Int("gacha_type");
			List<int> rows = tables.Ids("GACHA", "DropBoxType", ((int)type).ToString());
			int row = rows.Count > 0 ? rows[0] : 0, price = tables.Int("GACHA", row, "Gacha_Cash");
			bool inCash = price != 0;
			if (!inCash)
				price = tables.Int("GACHA", row, "Gacha_Gold");
			int draws = type == GACHA_TYPE.TreasureRateType_Normal_10 || type == GACHA_TYPE.TreasureRateType_Special_10 ? 10 : 1;
			List<int> pool = tables.Ids("ITEM_BASE", "ITEM_CLASS", "Soul_Parts");
			pool.RemoveAll(id => tables.Int("SOUL_PARTS", tables.Int("ITEM_BASE", id, "CLASS_INDEXID"), "CREATE_STAR_LEVEL") != 1);
			if (pool.Count == 0 || rows.Count == 0)
			{
				c.Fail(ERRORCODE.NOTEXIST_GACHA_DATA);
				return;
			}
			string op = c.Str("op");
			if (op == "free_gacha")
			{
				if (p.FreeGachaDay == DateTime.Today)
				{
					c.Fail(ERRORCODE.SHOP_FREE_GACHA_COUNT_OVER);
					return;
				}
				p.FreeGachaDay = DateTime.Today;
			}
			else if (op == "free_premium_gacha")
			{
				if (p.PremiumFreeAt > PlayerRecord.Now)
				{
					c.Fail(ERRORCODE.SHOP_FREE_PREMIUM_GACHA_LEFT_TIME_OVER);
					return;
				}
				p.PremiumFreeAt = PlayerRecord.Now + PremiumFreeInterval;
			}
			else if (inCash ? p.Cash < price : p.Gold < price)
			{
				c.Fail(inCash ? ERRORCODE.NOT_ENOUGH_CASH : ERRORCODE.NOT_ENOUGH_GOLD);
				return;
			}
			else if (inCash)
			{
				p.Cash -= price;
			}
			else
			{
				p.Gold -= price;
			}
			JSONObject got = JSONObject.CreateArray();
			bool counted = type == GACHA_TYPE.TreasureRateType_Special_1 || type == GACHA_TYPE.TreasureRateType_Special_10;
			for (int i = 0; i < draws; ++i)
			{
				bool sure = counted && ++p.SpecialGachaCount >= ConstValue("DEF_GACHASTORE_SPEICAL_COUNT_01");
				if (sure)
					p.SpecialGachaCount = 0;
				got.Put(Grant(p, pool[gachaRandom.Next(pool.Count)], sure ? ConstValue("DEF_GACHA_SOUL_COUNT_STAR_01") : 1));
			}
			c.Put("account", p.AccountJson());
			c.Put("getitem", got);
			c.Put("gacha_info", GachaInfo(p));
		}

		[Op("request_shop", "shop_list")]
		void ShopList(Call c)
		{
			c.Put("shopitemlist", ShopItemList(c.Player, (SHOP_TYPE)c.Int("shoptype")));
			int resets;
			c.Player.ShopResets.TryGetValue(c.Int("shoptype"), out resets);
			c.Put("currentresetcount", resets);
			c.Put("shopremainsec", SecondsToMidnight);
		}

		[Op("request_shop", "buy_shop_item")]
		void BuyShopItem(Call c)
		{
			PlayerRecord p = c.Player;
			Goods g = Array.Find(catalogue, x => x.Id == c.Int("shop_item_id"));
			int count = Math.Max(1, c.Int("buy_count"));
			if (g == null)
			{
				c.Fail(ERRORCODE.SHOP_ID_NOT_FOUND);
				return;
			}
			if (g.PriceType == eItemBuyPriceType.PriceType_PayReal)
			{
				c.Fail(ERRORCODE.SHOP_UNKNOWN_BUY_TYPE);
				return;
			}
			int bought;
			p.ShopBuys.TryGetValue(g.Id, out bought);
			if (g.MaxBuy > 0 && bought + count > g.MaxBuy)
			{
				c.Fail(ERRORCODE.SHOP_BUY_MAX_COUNT_OVER);
				return;
			}
			if (Balance(p, g.PriceType, 0) < g.Price * count)
			{
				c.Fail(g.PriceType == eItemBuyPriceType.PriceType_PayGold ? ERRORCODE.NOT_ENOUGH_GOLD : ERRORCODE.NOT_ENOUGH_CASH);
				return;
			}
			Balance(p, g.PriceType, -g.Price * count);
			p.ShopBuys[g.Id] = bought + count;
			c.Put("getitem", JSONObject.CreateArray().Put(Grant(p, g.ItemId, g.Count * count)));
			c.Put("account", p.AccountJson());
		}

		/// <summary>
		/// The black market's soul grind: each {soulseq, count} of material_soul spends that many parts
		/// of an active soul of the character, for DEF_BLACKMARKET_POWDOR_NUM soul dust a part.
		/// </summary>
		[Op("request_shop", "blackmarket_soul_disassemble")]
		void SoulDisassemble(Call c)
		{
			PlayerRecord p = c.Player;
			long cid = c.Character.Cid;
			JSONObject list = c.Param["material_soul"];
			Dictionary<SoulRecord, int> spend = new Dictionary<SoulRecord, int>();
			int parts = 0;
			for (int i = 0; list != null && i < list.Count; ++i)
			{
				SoulRecord soul = p.Soul(list[i].GetInt("soulseq"));
				if (soul == null || soul.Passive || soul.Cid != cid)
				{
					c.Fail(ERRORCODE.SOUL_ID_NOT_FOUND);
					return;
				}
				int count = list[i].GetInt("count"), spent;
				spend.TryGetValue(soul, out spent);
				if (count <= 0 || soul.Parts < spent + count)
				{
					c.Fail(ERRORCODE.SOUL_PARTS_NOT_ENOUGH);
					return;
				}
				spend[soul] = spent + count;
				parts += count;
			}
			if (parts == 0)
			{
				c.Fail(ERRORCODE.SOUL_PARTS_NOT_ENOUGH);
				return;
			}
			JSONObject changed = JSONObject.CreateArray();
			foreach (KeyValuePair<SoulRecord, int> pair in spend)
			{
				pair.Key.Parts -= pair.Value;
				changed.Put(pair.Key.ToJson());
			}
			c.Put("retblackmarketpoint", Balance(p, eItemBuyPriceType.PriceType_PayGachaCoin, parts * ConstValue("DEF_BLACKMARKET_POWDOR_NUM")));
			c.Put("active_soul_info_list", changed);
		}

		/// <summary>
		/// Billing: no payment can be made here, so no billing id is handed out.
		/// </summary>
		[Op("request_shop", "create_billing_id")]
		void CreateBillingId(Call c)
		{
			c.Fail(ERRORCODE.SHOP_BILLING_ID_NOT_FOUND);
		}

		/// <summary>
		/// A payment that billing would have made: billing never pays here.
		/// </summary>
		[Op("request_shop", "buy_billing_cash")]
		[Op("request_shop", "buy_cheap_package")]
		void BuyBilled(Call c)
		{
			c.Fail(ERRORCODE.SHOP_BILLING_ID_NOT_FOUND);
		}

		// The regular shop's packages, listed on its package tabs: package id, price type, price (in
		// cents for real money), then item id and count pairs. Each is sold once to an account; a
		// real-money one goes through billing, which never pays.
		static readonly int[][] shopPackages =
		{
			new[] { 3001, (int)eItemBuyPriceType.PriceType_PayReal, 1500, RefiningStone, 50, KeyItem, 30 },
			new[] { 3002, (int)eItemBuyPriceType.PriceType_PayCash, 200, RefiningStone, 20, Potion, 20 },
		};

		static JSONObject ShopPackageJson(PlayerRecord p, int[] pack)
		{
			int bought;
			p.ShopBuys.TryGetValue(pack[0], out bought);
			int[] priced = new int[pack.Length - 1];
			priced[0] = pack[0];
			Array.Copy(pack, 2, priced, 1, pack.Length - 2);
			return PackageJson(priced, "shop_package_", "#STRING_NAMING_PACKAGE_" + pack[0], "#STRING_NAMING_PACKAGE_TEXT_" + pack[0], 0)
				.Put("buy_price_type", pack[1]).Put("buy_count", bought).Put("total_buy_count", bought);
		}

		/// <summary>
		/// Sells a shop package priced in gold or crystal from the record. A real-money package (the
		/// shop's or a world package) is only bought through billing, which never pays.
		/// </summary>
		[Op("request_shop", "buy_package")]
		void BuyPackage(Call c)
		{
			PlayerRecord p = c.Player;
			int id = c.Int("package_id");
			int[] pack = Array.Find(shopPackages, x => x[0] == id);
			if (pack == null && Array.Exists(worldPackages, x => x[0] == id) || pack != null && pack[1] == (int)eItemBuyPriceType.PriceType_PayReal)
			{
				c.Fail(ERRORCODE.SHOP_BILLING_ID_NOT_FOUND);
				return;
			}
			if (pack == null)
			{
				c.Fail(ERRORCODE.SHOP_ID_NOT_FOUND);
				return;
			}
			eItemBuyPriceType type = (eItemBuyPriceType)pack[1];
			if (p.ShopBuys.ContainsKey(id))
			{
				c.Fail(ERRORCODE.SHOP_BUY_MAX_COUNT_OVER);
				return;
			}
			if (Balance(p, type, 0) < pack[2])
			{
				c.Fail(type == eItemBuyPriceType.PriceType_PayGold ? ERRORCODE.NOT_ENOUGH_GOLD : ERRORCODE.NOT_ENOUGH_CASH);
				return;
			}
			Balance(p, type, -pack[2]);
			p.ShopBuys[id] = 1;
			JSONObject got = JSONObject.CreateArray();
			for (int i = 3; i < pack.Length; i += 2)
				got.Put(Grant(p, pack[i], pack[i + 1]));
			c.Put("getitem", got);
			c.Put("account", p.AccountJson());
		}

		/// <summary>
		/// A VIP_FAVOR value of a VIP level, or 0.
		/// </summary>
		int VipValue(string type, int level)
		{
			foreach (int id in tables.Ids("VIP_FAVOR", "VIP_TYPE", type))
			{
				if (tables.Int("VIP_FAVOR", id, "VIP_LEVEL") == level)
					return tables.Int("VIP_FAVOR", id, "VALUE");
			}
			return 0;
		}

		/// <summary>
		/// The VIP level that points reach: a level's VIP_LEVEL LEVELUP_EXP is the total that passes it,
		/// up to the table's last level.
		/// </summary>
		int VipLevelOf(int points)
		{
			int level = 0;
			while (tables.Cell("VIP_LEVEL", level + 1, "LEVELUP_EXP") != string.Empty && points >= tables.Int("VIP_LEVEL", level, "LEVELUP_EXP"))
				++level;
			return level;
		}

		static JSONObject VipRewardList(PlayerRecord p)
		{
			JSONObject list = JSONObject.CreateArray();
			foreach (int level in p.VipRewards)
				list.Put(level);
			return list;
		}

		/// <summary>
		/// Clears what was bought in one shop, for its CONST price in crystal, as many times a day as
		/// VIP_FAVOR gives the account's VIP level.
		/// </summary>
		[Op("request_shop", "shop_buy_count_reset")]
		void ShopReset(Call c)
		{
			PlayerRecord p = c.Player;
			string[] rule;
			if (!shopResetRules.TryGetValue((SHOP_TYPE)c.Int("shoptype"), out rule))
			{
				c.Fail(ERRORCODE.VIP_SHOP_REST_TYPE_INVALIDE);
				return;
			}
			int resets, price = ConstValue(rule[1]);
			p.ShopResets.TryGetValue(c.Int("shoptype"), out resets);
			if (resets >= VipValue(rule[0], p.VipLevel))
			{
				c.Fail(ERRORCODE.VIP_SHOP_REST_COUNT_OVER);
				return;
			}
			if (p.Cash < price)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_CASH);
				return;
			}
			p.Cash -= price;
			foreach (Goods g in catalogue)
			{
				if ((int)g.Shop == c.Int("shoptype"))
					p.ShopBuys.Remove(g.Id);
			}
			p.ShopResets[c.Int("shoptype")] = ++resets;
			c.Put("retruby", p.Cash);
			c.Put("currentresetcount", resets);
		}

		/// <summary>
		/// Pays a reached VIP level's reward once, by mail: its VIP_REWARDBOX rows for every class
		/// (CLASS 0) or the character's.
		/// </summary>
		[Op("request_shop", "get_vip_reward")]
		void VipReward(Call c)
		{
			PlayerRecord p = c.Player;
			int level = c.Int("vip_level");
			List<int> rows = tables.Ids("VIP_REWARDBOX", "VIP_LEVEL", level.ToString());
			rows.RemoveAll(row => tables.Int("VIP_REWARDBOX", row, "CLASS") != 0 && tables.Int("VIP_REWARDBOX", row, "CLASS") != c.Character.Class);
			if (level > p.VipLevel || rows.Count == 0)
			{
				c.Fail(ERRORCODE.VIP_REWARD_LEVEL_INVALID);
				return;
			}
			if (p.VipRewards.Contains(level))
			{
				c.Fail(ERRORCODE.ALREADY_GIVE_REWARD);
				return;
			}
			p.VipRewards.Add(level);
			MailRecord mail = new MailRecord { Seq = p.NextSeq(), SenderName = "VIP", Title = "VIP " + level + " reward" };
			foreach (int row in rows)
				mail.Items.Add(new[] { tables.Int("VIP_REWARDBOX", row, "ITEM_ID"), tables.Int("VIP_REWARDBOX", row, "ITEM_COUNT") });
			p.Mails.Add(mail);
			c.Put("vip_reward_list", VipRewardList(p));
			c.Put("account", p.AccountJson());
		}

		/// <summary>
		/// The world packages (which the shop keeps off its tabs) and the shop's packages.
		/// </summary>
		[Op("request_shop", "shop_package_list")]
		void PackageList(Call c)
		{
			JSONObject list = WorldPackages();
			foreach (int[] pack in shopPackages)
				list.Put(ShopPackageJson(c.Player, pack));
			c.Put("packagelist", list);
		}

		// The cheap packages of the big benefit shop: package id, price (in cents), then item id and
		// count pairs. They are real-money goods, each to be bought once; billing never pays, so none
		// is ever bought.
		static readonly int[][] cheapPackages =
		{
			new[] { 2001, 600, RefiningStone, 20, Potion, 30 },
			new[] { 2002, 300, RefiningStone, 10, KeyItem, 10 },
		};

		[Op("request_shop", "shop_cheap_package_list")]
		void CheapPackageList(Call c)
		{
			JSONObject list = JSONObject.CreateArray();
			foreach (int[] pack in cheapPackages)
			{
				list.Put(PackageJson(pack, "cheap_package_", "STRING_UI_TOOLPACKAGE_NAME_" + pack[0], "#STRING_NAMING_PACKAGE_TEXT_" + pack[0], pack[1] * 2));
			}
			c.Put("packagelist", list);
		}

		/// <summary>
		/// A real-money package never bought (billing never pays): pack is its id, price (in cents),
		/// then item id and count pairs.
		/// </summary>
		static JSONObject PackageJson(int[] pack, string productPrefix, string name, string detail, int originalPrice)
		{
			JSONObject items = JSONObject.CreateArray();
			for (int i = 2; i < pack.Length; i += 2)
				items.Put(PackageItem(pack[i], pack[i + 1]));
			return JSONObject.CreateObject().Put("package_id", pack[0]).Put("productid", productPrefix + pack[0])
				.Put("buy_price_type", (int)eItemBuyPriceType.PriceType_PayReal).Put("buy_price_value", pack[1])
				.Put("buy_count", 0).Put("max_buy_count", 1).Put("total_buy_count", 0).Put("grade", 1).Put("vip_level", 0)
				.Put("name_cn1", name).Put("name_cn2", string.Empty).Put("detail_cn", detail).Put("tooltip_cn", string.Empty)
				.Put("item_list", items).Put("DoubleSwitch", 0).Put("Discount", 0).Put("OriginlValue", originalPrice)
				.Put("lefttime", 0).Put("Shop_Icon_Atlas", string.Empty);
		}

		// The treasure shop: TreasureSlots boxes on the gold tab and as many on the crystal tab, each
		// holding goods of its tab's pool. A box costs TreasureGoldPrice gold or TreasureRubyPrice
		// crystal and is replaced by a new one when bought; every DEF_GACHASTORE_SPEICAL_COUNT_01
		// crystal boxes bought open one bonus box. All boxes are drawn anew every TreasureRefresh
		// seconds.
		const int TreasureGold = 30;
		const int TreasureRuby = 40;
		const int TreasureBonus = 41;
		const int TreasureSlots = 6;
		const int TreasureGoldPrice = 20000;
		const int TreasureRubyPrice = 50;
		const int TreasureBonusStones = 20;
		const int TreasureRefresh = 6 * 60 * 60;

		// Item id and count of each box a tab can hold.
		static readonly int[][] goldTreasure = { new[] { Potion, 5 }, new[] { RefiningStone, 1 }, new[] { KeyItem, 5 }, new[] { Potion, 10 } };
		static readonly int[][] rubyTreasure = { new[] { RefiningStone, 5 }, new[] { Potion, 30 }, new[] { KeyItem, 20 }, new[] { RefiningStone, 10 } };

		static int[][] TreasurePool(int type)
		{
			return type == TreasureGold ? goldTreasure : rubyTreasure;
		}

		int[] TreasureGoods(PlayerRecord p, int type, int slot)
		{
			int box;
			if (!p.TreasureBoxes.TryGetValue(type * 100 + slot, out box))
				p.TreasureBoxes[type * 100 + slot] = box = gachaRandom.Next(TreasurePool(type).Length);
			return TreasurePool(type)[box];
		}

		JSONObject TreasureBox(PlayerRecord p, int type, int slot)
		{
			int[] goods = TreasureGoods(p, type, slot);
			return JSONObject.CreateObject().Put("buyslot", slot).Put("itemid", goods[0]).Put("amount", goods[1]).Put("grade", 1).Put("level", 0);
		}

		JSONObject TreasureBoxes(PlayerRecord p, int type)
		{
			if (p.TreasureRefreshAt <= PlayerRecord.Now)
			{
				p.TreasureRefreshAt = PlayerRecord.Now + TreasureRefresh;
				p.TreasureBoxes.Clear();
			}
			JSONObject list = JSONObject.CreateArray();
			for (int slot = 1; slot <= TreasureSlots; ++slot)
				list.Put(TreasureBox(p, type, slot));
			return list;
		}

		[Op("request_shop", "treasure_box_list")]
		void TreasureBoxList(Call c)
		{
			PlayerRecord p = c.Player;
			c.Put("gold_treasure", TreasureBoxes(p, TreasureGold));
			c.Put("ruby_treasure", TreasureBoxes(p, TreasureRuby));
			c.Put("gold_box_need_gold", TreasureGoldPrice);
			c.Put("ruby_box_need_ruby", TreasureRubyPrice);
			c.Put("ruby_buy_count", p.TreasureRubyBuys);
			c.Put("shopremainsec", p.TreasureRefreshAt - PlayerRecord.Now);
		}

		/// <summary>
		/// Buys the boxes of buy_slots on the tab of box_type, or opens the bonus box (box_type 41).
		/// The client adds what it gets to what it holds, so each item gives the count received.
		/// </summary>
		[Op("request_shop", "buy_treasure_box")]
		void BuyTreasureBox(Call c)
		{
			PlayerRecord p = c.Player;
			int type = c.Int("box_type");
			JSONObject got = JSONObject.CreateArray(), replaced = JSONObject.CreateArray();
			if (type == TreasureBonus)
			{
				int need = tables.Const("DEF_GACHASTORE_SPEICAL_COUNT_01", 10);
				if (p.TreasureRubyBuys < need)
				{
					c.Fail(ERRORCODE.SHOP_BUY_NO_ITEM);
					return;
				}
				p.TreasureRubyBuys -= need;
				got.Put(Grant(p, RefiningStone, TreasureBonusStones).Put("itemea", TreasureBonusStones));
			}
			else
			{
				List<int> slots = new List<int>();
				JSONObject wanted = c.Param["buy_slots"];
				for (int i = 0; wanted != null && i < wanted.Count; ++i)
				{
					int slot = wanted.GetInt(i);
					if (slot < 1 || slot > TreasureSlots || slots.Contains(slot))
					{
						c.Fail(ERRORCODE.SHOP_ID_NOT_FOUND);
						return;
					}
					slots.Add(slot);
				}
				if (slots.Count == 0 || type != TreasureGold && type != TreasureRuby)
				{
					c.Fail(ERRORCODE.SHOP_BUY_NO_ITEM);
					return;
				}
				bool gold = type == TreasureGold;
				int price = slots.Count * (gold ? TreasureGoldPrice : TreasureRubyPrice);
				if ((gold ? p.Gold : p.Cash) < price)
				{
					c.Fail(gold ? ERRORCODE.NOT_ENOUGH_GOLD : ERRORCODE.NOT_ENOUGH_CASH);
					return;
				}
				if (gold)
					p.Gold -= price;
				else
					p.Cash -= price;
				foreach (int slot in slots)
				{
					int[] goods = TreasureGoods(p, type, slot);
					got.Put(Grant(p, goods[0], goods[1]).Put("itemea", goods[1]));
					p.TreasureBoxes.Remove(type * 100 + slot);
					replaced.Put(TreasureBox(p, type, slot));
				}
				if (!gold)
					p.TreasureRubyBuys += slots.Count;
				p.TreasureBought += slots.Count;
			}
			c.Put("account", p.AccountJson());
			c.Put("getitem", got);
			c.Put("replace_box_item", replaced);
			c.Put("ruby_buy_count", p.TreasureRubyBuys);
		}
	}
}
