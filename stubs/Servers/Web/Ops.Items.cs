// Stands in for the game's web API server: the inventory ops (list, equip, unequip, sell, use, enchant),
// a new hero's armor and the granting of rewards, which every other group uses.
using System;
using System.Collections.Generic;
using System.Linq;
using HTTP;

namespace Servers.Web
{
	public partial class WebOps
	{
		// The currencies that rewards name as info items (the client's ItemSharedControl).
		public const int GoldItem = 303000001;
		public const int KeyItem = 303000002;
		public const int TicketItem = 303000003;
		public const int HonorItem = 303000004;
		public const int CashItem = 303000005;

		// The stand-in's own armor evolution rule: each step costs this much gold times the grade reached.
		const int EnchantGold = 1000;

		// Rolls a weapon or cape enchant against its success rate.
		readonly Random enchantRandom = new Random();

		/// <summary>
		/// Gives the account count of an item (a currency, a soul equip item, a stack or new items)
		/// and returns its "getitem" entry.
		/// </summary>
		public JSONObject Grant(PlayerRecord p, int itemId, int count)
		{
			switch (itemId)
			{
			case GoldItem: p.Gold += count; break;
			case KeyItem: p.Key += count; break;
			case TicketItem: p.Ticket += count; break;
			case HonorItem: p.Honor += count; break;
			case CashItem: p.Cash += count; break;
			default:
				if (tables.ItemClass(itemId) == "Soul_Parts")
				{
					// Each part goes to the account's souls of the soul group of the item's SOUL_PARTS row.
					string group = tables.Cell("SOUL_PARTS", tables.Int("ITEM_BASE", itemId, "CLASS_INDEXID"), "SOUL_GROUP");
					foreach (SoulRecord soul in p.Souls)
					{
						if (!soul.Passive && tables.Cell("SOUL", soul.SoulId, "SOUL_GROUP") == group)
							soul.Parts += count;
					}
					break;
				}
				if (tables.ItemClass(itemId) == "Soul_Equip")
				{
					int have;
					p.SoulEquipItems.TryGetValue(itemId, out have);
					p.SoulEquipItems[itemId] = have + count;
					break;
				}
				ItemRecord item = tables.Stacks(itemId) ? p.Items.Find(i => i.ItemId == itemId) : null;
				if (item != null)
				{
					item.Count += count;
					return item.ToJson();
				}
				item = new ItemRecord { Seq = p.NextSeq(), ItemId = itemId, Count = count };
				p.Items.Add(item);
				return item.ToJson();
			}
			return JSONObject.CreateObject().Put("itemseq", 0).Put("itemid", itemId).Put("itemea", count).Put("itemgrade", 1).Put("itemlevel", 0);
		}

		/// <summary>
		/// Takes count of a stacked item (or the whole item) and returns its "deletedlist" entry.
		/// </summary>
		static JSONObject Take(PlayerRecord p, ItemRecord item, int count)
		{
			item.Count -= count;
			if (item.Count <= 0)
			{
				item.Count = 0;
				p.Items.Remove(item);
			}
			return item.DeletedJson();
		}

		/// <summary>
		/// A new character wears an armor piece in each armor place (the first ITEM_EQUIP row of
		/// each), as the inventory's armor tab, which shows the worn piece of each place, expects.
		/// </summary>
		void GiveArmor(PlayerRecord p, CharacterRecord character)
		{
			foreach (string pos in new[] { "EquipPosition_Head", "EquipPosition_Body", "EquipPosition_Hand", "EquipPosition_Foot" })
			{
				List<int> equips = tables.Ids("ITEM_EQUIP", "EQUIP_POS", pos);
				List<int> items = equips.Count > 0 ? tables.Ids("ITEM_BASE", "CLASS_INDEXID", equips.Min().ToString()) : equips;
				if (items.Count > 0)
					p.Items.Add(new ItemRecord { Seq = p.NextSeq(), ItemId = items.Min(), EquipCid = character.Cid, New = false });
			}
		}

		static JSONObject SoulEquipItemList(PlayerRecord p)
		{
			JSONObject list = JSONObject.CreateArray();
			foreach (KeyValuePair<int, int> pair in p.SoulEquipItems)
				list.Put(JSONObject.CreateObject().Put("equipinvenseq", pair.Key).Put("itemid", pair.Key).Put("itemea", pair.Value));
			return list;
		}

		[Op("request_item", "getinven")]
		void GetInven(Call c)
		{
			c.Put("accountinven", c.Player.ItemList(i => i.EquipCid == 0));
			c.Put("characterinven", c.Player.ItemList(i => false));
		}

		/// <summary>
		/// Wears the item on the character; what the character wore in the same place goes back to
		/// the inventory.
		/// </summary>
		[Op("request_item", "equipitem")]
		void EquipItem(Call c)
		{
			PlayerRecord p = c.Player;
			CharacterRecord character = c.Character;
			ItemRecord item = p.Item(c.Int("itemseq"));
			if (item == null || character == null)
			{
				c.Fail(ERRORCODE.ITEM_EQUIP_INFO_NOT_FOUND);
				return;
			}
			string pos = tables.EquipPos(item.ItemId);
			foreach (ItemRecord worn in p.Items)
			{
				if (worn.EquipCid == character.Cid && pos.Length > 0 && tables.EquipPos(worn.ItemId) == pos)
					worn.EquipCid = 0;
			}
			item.EquipCid = character.Cid;
			item.New = false;
		}

		[Op("request_item", "unequipitem")]
		void UnequipItem(Call c)
		{
			ItemRecord item = c.Player.Item(c.Int("itemseq"));
			if (item == null || item.EquipCid == 0)
			{
				c.Fail(ERRORCODE.ITEM_EQUIP_INFO_NOT_FOUND);
				return;
			}
			item.EquipCid = 0;
		}

		/// <summary>
		/// Sells the listed items ("[seq,seq]"), sellcount of a stack, at the table's sell price.
		/// </summary>
		[Op("request_item", "sellitem")]
		void SellItem(Call c)
		{
			PlayerRecord p = c.Player;
			List<ItemRecord> sold = new List<ItemRecord>();
			foreach (string seq in c.Str("sourceseq").Trim('[', ']').Split(','))
			{
				int n;
				ItemRecord item = int.TryParse(seq.Trim(), out n) ? p.Item(n) : null;
				if (item == null || item.EquipCid != 0)
				{
					c.Fail(ERRORCODE.SELLITEM_NOT_FOUND);
					return;
				}
				sold.Add(item);
			}
			int count = Math.Max(1, c.Int("sellcount"));
			int price = 0;
			JSONObject deleted = JSONObject.CreateArray();
			foreach (ItemRecord item in sold)
			{
				int n = Math.Min(count, item.Count);
				price += tables.SellPrice(item.ItemId) * n;
				deleted.Put(Take(p, item, n));
			}
			p.Gold += price;
			c.Put("retgold", p.Gold);
			c.Put("sellprice", price);
			c.Put("deletedlist", deleted);
		}

		/// <summary>
		/// Uses one of a use item: it turns into what its ITEM_USE row names.
		/// </summary>
		[Op("request_item", "useitem")]
		void UseItem(Call c)
		{
			PlayerRecord p = c.Player;
			ItemRecord item = p.Item(c.Int("itemseq"));
			int target = item == null ? 0 : tables.Int("ITEM_USE", item.ItemId, "TARGET_INDEXID");
			if (item == null)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_USE_ITEM);
				return;
			}
			if (target == 0)
			{
				c.Fail(ERRORCODE.USE_ITEM_TYPE_INVALIDE);
				return;
			}
			int count = Math.Max(1, tables.Int("ITEM_USE", item.ItemId, "ITEM_COUNT"));
			c.Put("deletedlist", JSONObject.CreateArray().Put(Take(p, item, 1)));
			c.Put("getitem", JSONObject.CreateArray().Put(Grant(p, target, count)));
		}

		/// <summary>
		/// Enchants a weapon or cape one level at the price of its ITEM_ENCHANT row (the item's growth
		/// table plus its level): the row's gold and materials, crystals standing in for the first
		/// material that is missing (DEF_RUBYTRADE_METAL or _THREAD of it a crystal), and charms
		/// (DEF_WPNINCHANT_PROBUP_ID) that each add DEF_WPNINCHANT_PROBUP_VALUE to the row's success
		/// rate. A failed roll spends them too and leaves the level.
		/// </summary>
		[Op("request_item", "enchantweapon")]
		[Op("request_item", "enchantcape")]
		void EnchantWeapon(Call c)
		{
			PlayerRecord p = c.Player;
			ItemRecord item = p.Item(c.Int("itemseq"));
			if (item == null)
			{
				c.Fail(ERRORCODE.ITEM_ID_NOT_FOUND);
				return;
			}
			if (item.Level >= tables.Const("DEF_ITEM_MAX_ENCHANT_CNT", 0))
			{
				c.Fail(ERRORCODE.ITEM_ENCHANCE_LEVEL_MAX);
				return;
			}
			int row = Growth(item.ItemId) + item.Level;
			int gold = tables.Int("ITEM_ENCHANT", row, "ENCHANT_NEEDGOLD");
			int ruby = Math.Max(0, c.Int("useruby"));
			int charms = Math.Max(0, c.Int("usetalisman"));
			if (p.Gold < gold)
			{
				c.Fail(ERRORCODE.NOMONEY_REQUIREENCHANT);
				return;
			}
			if (p.Cash < ruby)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_CASH);
				return;
			}
			// What the enchant takes: its two materials, the first less what the crystals buy, and the charms.
			int perRuby = Math.Max(1, tables.Const(c.Str("op") == "enchantweapon" ? "DEF_RUBYTRADE_METAL" : "DEF_RUBYTRADE_THREAD", 1));
			Dictionary<int, int> take = new Dictionary<int, int>();
			for (int i = 1; i <= 2; ++i)
			{
				int id = tables.Int("ITEM_ENCHANT", row, "ENCHANT_NEEDITEMID_" + i);
				if (id != 0)
					take[id] = Math.Max(0, tables.Int("ITEM_ENCHANT", row, "ENCHANT_NEED_COUNT_" + i) - (i == 1 ? ruby * perRuby : 0));
			}
			int charm = tables.Const("DEF_WPNINCHANT_PROBUP_ID", 0);
			if (charms > 0)
				take[charm] = charms;
			foreach (KeyValuePair<int, int> need in take)
			{
				ItemRecord have = p.Items.Find(i => i.ItemId == need.Key);
				if (need.Value > 0 && (have == null || have.Count < need.Value))
				{
					c.Fail(ERRORCODE.NOT_ENOUGH_USE_ITEM);
					return;
				}
			}
			JSONObject deleted = JSONObject.CreateArray();
			foreach (KeyValuePair<int, int> need in take)
			{
				if (need.Value > 0)
					deleted.Put(Take(p, p.Items.Find(i => i.ItemId == need.Key), need.Value));
			}
			p.Gold -= gold;
			p.Cash -= ruby;
			int rate = tables.Int("ITEM_ENCHANT", row, "ENCHANT_SUCCESS_RATE") + charms * tables.Const("DEF_WPNINCHANT_PROBUP_VALUE", 0);
			bool success = enchantRandom.Next(100) < rate;
			if (success)
				item.Level++;
			c.Put("retgold", p.Gold);
			c.Put("retruby", p.Cash);
			c.Put("success", success ? 1 : 0);
			c.Put("deletedlist", deleted);
			c.Put("update_item_info", item.ToJson());
		}

		/// <summary>
		/// The item's growth table (ITEM_EQUIP.GROWTH_TABLE1, else GROWTH_TABLE2), as the client's
		/// ItemManager.GetEquipGrowthID reads it.
		/// </summary>
		int Growth(int itemId)
		{
			int equip = tables.Int("ITEM_BASE", itemId, "CLASS_INDEXID");
			int growth = tables.Int("ITEM_EQUIP", equip, "GROWTH_TABLE1");
			return growth != 0 ? growth : tables.Int("ITEM_EQUIP", equip, "GROWTH_TABLE2");
		}

		/// <summary>
		/// Enchants an armor piece try_count levels (the steps the armor tab counted up) at the price
		/// of their ITEM_ENCHANT_ARM rows (the item's growth table, six rows a grade, one a level):
		/// each row's gold and material. Armor goes no further than level 5, nor past a row that
		/// asks level -1; a row's level is the character's it asks.
		/// </summary>
		[Op("request_item", "enchantarmor")]
		void EnchantArmor(Call c)
		{
			PlayerRecord p = c.Player;
			ItemRecord item = p.Item(c.Int("itemseq"));
			if (item == null)
			{
				c.Fail(ERRORCODE.ITEM_ID_NOT_FOUND);
				return;
			}
			int tries = Math.Max(1, c.Int("try_count"));
			int gold = 0;
			Dictionary<int, int> take = new Dictionary<int, int>();
			for (int level = item.Level; level < item.Level + tries; ++level)
			{
				int row = Growth(item.ItemId) + (item.Grade - 1) * 6 + level;
				int needLevel = tables.Int("ITEM_ENCHANT_ARM", row, "NEED_LEVEL");
				if (level >= 5 || needLevel < 0 || tables.Cell("ITEM_ENCHANT_ARM", row, "NEED_LEVEL").Length == 0)
				{
					c.Fail(ERRORCODE.ITEM_ENCHANCE_LEVEL_MAX);
					return;
				}
				if (c.Character.Level < needLevel)
				{
					c.Fail(ERRORCODE.ITEM_EQUIP_NOT_ENOUGH_LEVEL);
					return;
				}
				gold += tables.Int("ITEM_ENCHANT_ARM", row, "NEED_GOLD");
				int material = tables.Int("ITEM_ENCHANT_ARM", row, "NEED_ITEM");
				if (material != 0)
				{
					int count;
					take.TryGetValue(material, out count);
					take[material] = count + tables.Int("ITEM_ENCHANT_ARM", row, "NEED_ITEM_COUNT");
				}
			}
			if (p.Gold < gold)
			{
				c.Fail(ERRORCODE.NOMONEY_REQUIREENCHANT);
				return;
			}
			foreach (KeyValuePair<int, int> need in take)
			{
				ItemRecord have = p.Items.Find(i => i.ItemId == need.Key);
				if (have == null || have.Count < need.Value)
				{
					c.Fail(ERRORCODE.NOT_ENOUGH_USE_ITEM);
					return;
				}
			}
			JSONObject deleted = JSONObject.CreateArray();
			foreach (KeyValuePair<int, int> need in take)
				deleted.Put(Take(p, p.Items.Find(i => i.ItemId == need.Key), need.Value));
			p.Gold -= gold;
			item.Level += tries;
			c.Put("retgold", p.Gold);
			c.Put("retruby", p.Cash);
			c.Put("success", 1);
			c.Put("deletedlist", deleted);
			c.Put("update_item_info", item.ToJson());
		}

		/// <summary>
		/// Raises an armor piece's grade by one for gold (the stand-in's rule, see EnchantGold).
		/// </summary>
		[Op("request_item", "evolutionarmor")]
		[Op("request_item", "metalworkarmor")]
		void Enchant(Call c)
		{
			PlayerRecord p = c.Player;
			ItemRecord item = p.Item(c.Int("itemseq"));
			if (item == null)
			{
				c.Fail(ERRORCODE.ITEM_ID_NOT_FOUND);
				return;
			}
			int tries = Math.Max(1, c.Int("try_count"));
			int cost = 0;
			for (int i = 1; i <= tries; ++i)
				cost += EnchantGold * (item.Grade + i);
			if (p.Gold < cost)
			{
				c.Fail(ERRORCODE.NOMONEY_REQUIREENCHANT);
				return;
			}
			p.Gold -= cost;
			item.Grade += tries;
			c.Put("retgold", p.Gold);
			c.Put("retruby", p.Cash);
			c.Put("success", 1);
			c.Put("deletedlist", JSONObject.CreateArray());
			c.Put("update_item_info", item.ToJson());
		}
	}
}
