// Stands in for the game's web API server: the shops. The goods are the stand-in's own small
// catalogue; buying checks and spends the price's currency and gives the goods. Real-money goods
// go through billing, which answers unpaid.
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

		static readonly Goods[] catalogue =
		{
			new Goods { Id = 1, Shop = SHOP_TYPE.SHOP_BILLING, ItemId = CashItem, Count = 100, PriceType = eItemBuyPriceType.PriceType_PayReal, Price = 1, ProductId = "crystal_100" },
			new Goods { Id = 101, Shop = SHOP_TYPE.SHOP_CASH, ItemId = GoldItem, Count = 10000, PriceType = eItemBuyPriceType.PriceType_PayCash, Price = 100 },
			new Goods { Id = 102, Shop = SHOP_TYPE.SHOP_CASH, ItemId = KeyItem, Count = 10, PriceType = eItemBuyPriceType.PriceType_PayCash, Price = 50 },
			new Goods { Id = 103, Shop = SHOP_TYPE.SHOP_CASH, ItemId = TicketItem, Count = 5, PriceType = eItemBuyPriceType.PriceType_PayCash, Price = 50 },
			new Goods { Id = 201, Shop = SHOP_TYPE.SHOP_GUILD, ItemId = KeyItem, Count = 5, PriceType = eItemBuyPriceType.PriceType_PayGuildPoint, Price = 100, MaxBuy = 5 },
			new Goods { Id = 301, Shop = SHOP_TYPE.SHOP_EXPEDITION, ItemId = GoldItem, Count = 5000, PriceType = eItemBuyPriceType.PriceType_PayExpeditionPoint, Price = 100, MaxBuy = 5 },
			new Goods { Id = 401, Shop = SHOP_TYPE.BATTLE_1VS1, ItemId = GoldItem, Count = 5000, PriceType = eItemBuyPriceType.PriceType_PayMedal, Price = 100, MaxBuy = 5 },
			new Goods { Id = 501, Shop = SHOP_TYPE.BATTLE_FREE, ItemId = GoldItem, Count = 5000, PriceType = eItemBuyPriceType.PriceType_HonorPoint, Price = 100, MaxBuy = 5 },
			new Goods { Id = 601, Shop = SHOP_TYPE.SHOP_PARTY, ItemId = GoldItem, Count = 5000, PriceType = eItemBuyPriceType.PriceType_PartyDungeonPoint, Price = 100, MaxBuy = 5 },
			new Goods { Id = 701, Shop = SHOP_TYPE.SHOP_LOM, ItemId = GoldItem, Count = 5000, PriceType = eItemBuyPriceType.PriceType_RankingPoint, Price = 100, MaxBuy = 5 },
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
			default: return 0;
			}
			return p.Points[point] = p.Point(point) + change;
		}

		static JSONObject GoodsJson(PlayerRecord p, Goods g)
		{
			int bought;
			p.ShopBuys.TryGetValue(g.Id, out bought);
			return JSONObject.CreateObject()
				.Put("shop_item_id", g.Id).Put("group_id", (int)g.Shop).Put("buy_group_id", g.MaxBuy > 0 ? g.Id : 0)
				.Put("buy_count", bought).Put("max_buy_count", g.MaxBuy).Put("total_buy_count", bought)
				.Put("sale_rate", 0).Put("name_cn1", "ITEM_NAME_" + g.ItemId).Put("name_cn2", string.Empty).Put("tooltip_cn", string.Empty)
				.Put("item_id", g.ItemId).Put("item_num", g.Count).Put("bonus_item_id", 0).Put("bonus_item_num", 0)
				.Put("buy_price_type", (int)g.PriceType).Put("buy_price_value", g.Price)
				.Put("sale_starttime", 0).Put("sale_endtime", 0).Put("sale_type", (int)eShopSaleType.RegularSale)
				.Put("use_guild_lv", 0).Put("productid", g.ProductId).Put("DoubleSwitch", 0).Put("Discount", 0)
				.Put("Shop_Icon_Atlas", string.Empty);
		}

		static JSONObject ShopItemList(PlayerRecord p, SHOP_TYPE shop = SHOP_TYPE.SHOP_CASH)
		{
			JSONObject list = JSONObject.CreateArray();
			foreach (Goods g in catalogue)
			{
				if (g.Shop == shop)
					list.Put(GoodsJson(p, g));
			}
			return list;
		}

		/// <summary>
		/// No gacha was drawn for free yet and the free draws are ready.
		/// </summary>
		static JSONObject GachaInfo(PlayerRecord p)
		{
			return JSONObject.CreateObject().Put("use_freecount", 0).Put("free_left_time", 0).Put("premium_left_time", 0);
		}

		[Op("request_shop", "shop_list")]
		void ShopList(Call c)
		{
			c.Put("shopitemlist", ShopItemList(c.Player, (SHOP_TYPE)c.Int("shoptype")));
			c.Put("currentresetcount", 0);
		}

		[Op("request_shop", "buy_shop_item")]
		void BuyShopItem(Call c)
		{
			PlayerRecord p = c.Player;
			Goods g = System.Array.Find(catalogue, x => x.Id == c.Int("shop_item_id"));
			int count = System.Math.Max(1, c.Int("buy_count"));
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
		/// Billing: no payment can be made here, so no billing id is handed out.
		/// </summary>
		[Op("request_shop", "create_billing_id")]
		void CreateBillingId(Call c)
		{
			c.Fail(ERRORCODE.SHOP_BILLING_ID_NOT_FOUND);
		}

		[Op("request_shop", "shop_package_list")]
		[Op("request_shop", "shop_cheap_package_list")]
		void PackageList(Call c)
		{
			c.Put("packagelist", JSONObject.CreateArray());
		}
	}
}
