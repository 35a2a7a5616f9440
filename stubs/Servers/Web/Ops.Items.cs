// Stands in for the game's web API server: the inventory ops (list, equip, unequip, sell, use, enchant),
// a new hero's armor and the granting of rewards, which every other group uses; the item crafting
// ops (refining, disassembly, option modification) and the legendary weapons with their orbs.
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

		// The stand-in's own metal refining rule: each step costs this much gold times the grade reached.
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
				// Only gear has a grade; the client shows the rest with the first grade's frame.
				string kind = tables.ItemClass(itemId);
				item = new ItemRecord { Seq = p.NextSeq(), ItemId = itemId, Count = count, Grade = kind == "ItemClass_Equip" || kind == "ItemClass_Costume" ? 1 : 0 };
				if (kind == "ItemClass_Orb")
					item.BaseOptions.AddRange(Options("ITEM_ORB", itemId, "OPTION_ID", 3));
				GearOptions(p, item);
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
					p.Items.Add(GearOptions(p, new ItemRecord { Seq = p.NextSeq(), ItemId = items.Min(), EquipCid = character.Cid, New = false }));
			}
		}

		static JSONObject SoulEquipItemList(PlayerRecord p)
		{
			JSONObject list = JSONObject.CreateArray();
			foreach (KeyValuePair<int, int> pair in p.SoulEquipItems)
				list.Put(JSONObject.CreateObject().Put("equipinvenseq", SoulEquipSeq(p, pair.Key)).Put("itemid", pair.Key).Put("itemea", pair.Value));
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
			List<ItemRecord> sold = Listed(p, c.Str("sourceseq"));
			if (sold == null)
			{
				c.Fail(ERRORCODE.SELLITEM_NOT_FOUND);
				return;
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
		/// Uses a use item by its ITEM_USE row (its CLASS_INDEXID plus the character's class less one,
		/// as the bag's make button reads it): USE_CONDITION_VALUE of the item are spent and
		/// ITEM_COUNT of TARGET_INDEXID given.
		/// </summary>
		[Op("request_item", "useitem")]
		void UseItem(Call c)
		{
			PlayerRecord p = c.Player;
			ItemRecord item = p.Item(c.Int("itemseq"));
			int row = item == null ? 0 : tables.Int("ITEM_BASE", item.ItemId, "CLASS_INDEXID") + c.Character.Class - 1;
			int need = Math.Max(1, tables.Int("ITEM_USE", row, "USE_CONDITION_VALUE"));
			if (item == null || item.Count < need)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_USE_ITEM);
				return;
			}
			int target = tables.Int("ITEM_USE", row, "TARGET_INDEXID");
			if (target == 0)
			{
				c.Fail(ERRORCODE.USE_ITEM_TYPE_INVALIDE);
				return;
			}
			int count = Math.Max(1, tables.Int("ITEM_USE", row, "ITEM_COUNT"));
			c.Put("deletedlist", JSONObject.CreateArray().Put(Take(p, item, need)));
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
			if (!Has(p, take))
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_USE_ITEM);
				return;
			}
			JSONObject deleted = TakeAll(p, take);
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
		/// Gives gear its base options, where the client's ItemManager.SetItemOptionStat finds its
		/// stats: a weapon the least and most attack of its ITEM_GRADE_WEAPON row (growth table plus
		/// grade); an armor piece the main and sub stat of its ITEM_ENCHANT_ARM row (growth table, six
		/// rows a grade, one a level, as ArmorInfo reads it), remade when its level or grade changes; a
		/// cape the DFP_FIX defence of its ITEM_CAPE row (GROWTH_TABLE2), which the client raises by
		/// the cape's enchant rate. Other items are returned as they are.
		/// </summary>
		ItemRecord GearOptions(PlayerRecord p, ItemRecord item)
		{
			int equip = tables.Int("ITEM_BASE", item.ItemId, "CLASS_INDEXID");
			string growth = tables.Cell("ITEM_EQUIP", equip, "GROWTH_TYPE");
			if (growth == "GrowthType_Weapon")
			{
				int row = Growth(item.ItemId) + item.Grade - 1;
				item.BaseOptions.Add(new OptionRecord { Seq = p.NextSeq(), Type = "ParameterType_AP_MIN", Value = tables.Int("ITEM_GRADE_WEAPON", row, "MIN_AP_FIX") });
				item.BaseOptions.Add(new OptionRecord { Seq = p.NextSeq(), Type = "ParameterType_AP_MAX", Value = tables.Int("ITEM_GRADE_WEAPON", row, "MAX_AP_FIX") });
			}
			else if (growth == "GrowthType_Armor")
			{
				int row = Growth(item.ItemId) + (item.Grade - 1) * 6 + item.Level;
				item.BaseOptions.Clear();
				foreach (string stat in new[] { "MAIN", "SUB" })
				{
					string type = tables.Cell("ITEM_ENCHANT_ARM", row, stat + "_PARAM_TYPE");
					if (type.Length > 0)
						item.BaseOptions.Add(new OptionRecord { Seq = p.NextSeq(), Type = type, Value = tables.Int("ITEM_ENCHANT_ARM", row, stat + "_PARAM_VALUE") });
				}
			}
			else if (growth == "GrowthType_Cape")
				item.BaseOptions.Add(new OptionRecord { Seq = p.NextSeq(), Type = "ParameterType_DFP", Value = tables.Int("ITEM_CAPE", tables.Int("ITEM_EQUIP", equip, "GROWTH_TABLE2"), "DFP_FIX") });
			return item;
		}

		/// <summary>
		/// Enchants an armor piece try_count levels (the steps the armor tab counted up) at the price
		/// of their ITEM_ENCHANT_ARM rows (the item's growth table, six rows a grade, one a level):
		/// each row's gold and material. Armor goes no further than level 5, nor past a row that
		/// asks level -1; a row's level is the character's it asks. Its base options become the
		/// reached row's.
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
				if (level >= 5)
				{
					c.Fail(ERRORCODE.ITEM_ENCHANCE_LEVEL_MAX);
					return;
				}
				if (!ArmorStep(c, item, level, ref gold, take))
					return;
			}
			if (p.Gold < gold)
			{
				c.Fail(ERRORCODE.NOMONEY_REQUIREENCHANT);
				return;
			}
			if (!Has(p, take))
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_USE_ITEM);
				return;
			}
			JSONObject deleted = TakeAll(p, take);
			p.Gold -= gold;
			item.Level += tries;
			GearOptions(p, item);
			c.Put("retgold", p.Gold);
			c.Put("retruby", p.Cash);
			c.Put("success", 1);
			c.Put("deletedlist", deleted);
			c.Put("update_item_info", item.ToJson());
		}

		/// <summary>
		/// Adds the price of an armor piece's ITEM_ENCHANT_ARM row at level (the item's growth table,
		/// six rows a grade, one a level) to gold and take: the row's gold and material. Fails the call
		/// at a row that asks level -1 or is missing, or one whose character level is not reached.
		/// </summary>
		bool ArmorStep(Call c, ItemRecord item, int level, ref int gold, Dictionary<int, int> take)
		{
			int row = Growth(item.ItemId) + (item.Grade - 1) * 6 + level;
			int needLevel = tables.Int("ITEM_ENCHANT_ARM", row, "NEED_LEVEL");
			if (needLevel < 0 || tables.Cell("ITEM_ENCHANT_ARM", row, "NEED_LEVEL").Length == 0)
			{
				c.Fail(ERRORCODE.ITEM_ENCHANCE_LEVEL_MAX);
				return false;
			}
			if (c.Character.Level < needLevel)
			{
				c.Fail(ERRORCODE.ITEM_EQUIP_NOT_ENOUGH_LEVEL);
				return false;
			}
			gold += tables.Int("ITEM_ENCHANT_ARM", row, "NEED_GOLD");
			Need(take, tables.Int("ITEM_ENCHANT_ARM", row, "NEED_ITEM"), tables.Int("ITEM_ENCHANT_ARM", row, "NEED_ITEM_COUNT"));
			return true;
		}

		/// <summary>
		/// Evolves a level 5 armor piece to the next grade at level 0, at the price of its level 5
		/// ITEM_ENCHANT_ARM row (the evolution's, as the armor tab shows it): the row's gold and
		/// material, at the character level it asks; a row that asks level -1 is the last. Its base
		/// options become the reached row's.
		/// </summary>
		[Op("request_item", "evolutionarmor")]
		void EvolutionArmor(Call c)
		{
			PlayerRecord p = c.Player;
			ItemRecord item = p.Item(c.Int("itemseq"));
			if (item == null)
			{
				c.Fail(ERRORCODE.ITEM_ID_NOT_FOUND);
				return;
			}
			int gold = 0;
			Dictionary<int, int> needs = new Dictionary<int, int>();
			if (item.Level != 5)
			{
				c.Fail(ERRORCODE.ITEM_ENCHANCE_LEVEL_MAX);
				return;
			}
			if (!ArmorStep(c, item, item.Level, ref gold, needs))
				return;
			if (p.Gold < gold)
			{
				c.Fail(ERRORCODE.NOMONEY_REQUIREENCHANT);
				return;
			}
			if (!Has(p, needs))
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_USE_ITEM);
				return;
			}
			c.Put("deletedlist", TakeAll(p, needs));
			p.Gold -= gold;
			item.Grade++;
			item.Level = 0;
			GearOptions(p, item);
			c.Put("retgold", p.Gold);
			c.Put("retruby", p.Cash);
			c.Put("success", 1);
			c.Put("update_item_info", item.ToJson());
		}

		/// <summary>
		/// Raises an armor piece's grade by one for gold (the stand-in's rule, see EnchantGold); its
		/// base options become the reached row's.
		/// </summary>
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
			GearOptions(p, item);
			c.Put("retgold", p.Gold);
			c.Put("retruby", p.Cash);
			c.Put("success", 1);
			c.Put("deletedlist", JSONObject.CreateArray());
			c.Put("update_item_info", item.ToJson());
		}
	

		// The stand-in's own disassembly rule: each item taken apart costs this much gold.
		const int DisassembleGold = 100;

		// Rolls the experience a refining gives and the option a modification takes.
		readonly Random craftRandom = new Random();

		/// <summary>
		/// The options a table row names in its columns prefix1..count (ITEM_OPTION rows: the
		/// parameter type and its first value).
		/// </summary>
		List<OptionRecord> Options(string table, int id, string prefix, int count)
		{
			List<OptionRecord> options = new List<OptionRecord>();
			for (int i = 1; i <= count; ++i)
			{
				int option = tables.Int(table, id, prefix + i);
				if (option != 0)
					options.Add(new OptionRecord { Type = tables.Cell("ITEM_OPTION", option, "PARAM_TYPE"), Value = tables.Int("ITEM_OPTION", option, "OPTION_VALUE_1") });
			}
			return options;
		}

		/// <summary>
		/// The items a "[seq,seq]" list names, or null when one is not in the bag.
		/// </summary>
		static List<ItemRecord> Listed(PlayerRecord p, string seqs)
		{
			List<ItemRecord> items = new List<ItemRecord>();
			foreach (string seq in seqs.Trim('[', ']').Split(','))
			{
				int n;
				ItemRecord item = int.TryParse(seq.Trim(), out n) ? p.Item(n) : null;
				if (item == null || item.EquipCid != 0)
					return null;
				items.Add(item);
			}
			return items;
		}

		/// <summary>
		/// Whether the bag holds needs (item id to count).
		/// </summary>
		static bool Has(PlayerRecord p, Dictionary<int, int> needs)
		{
			foreach (KeyValuePair<int, int> need in needs)
			{
				ItemRecord have = p.Items.Find(i => i.ItemId == need.Key);
				if (need.Value > 0 && (have == null || have.Count < need.Value))
					return false;
			}
			return true;
		}

		static void Need(Dictionary<int, int> needs, int itemId, int count)
		{
			int have;
			if (itemId == 0 || count <= 0)
				return;
			needs.TryGetValue(itemId, out have);
			needs[itemId] = have + count;
		}

		/// <summary>
		/// Takes needs from the bag and returns their "deletedlist".
		/// </summary>
		static JSONObject TakeAll(PlayerRecord p, Dictionary<int, int> needs)
		{
			JSONObject deleted = JSONObject.CreateArray();
			foreach (KeyValuePair<int, int> need in needs)
			{
				if (need.Value > 0)
					deleted.Put(Take(p, p.Items.Find(i => i.ItemId == need.Key), need.Value));
			}
			return deleted;
		}

		/// <summary>
		/// The item with its options, as the refining screen opens on it.
		/// </summary>
		[Op("request_item", "getoptiondetail")]
		void GetOptionDetail(Call c)
		{
			ItemRecord item = c.Player.Item(c.Int("itemseq"));
			if (item == null)
			{
				c.Fail(ERRORCODE.ITEM_ID_NOT_FOUND);
				return;
			}
			c.Put("item_detail_option", item.ToJson());
		}

		/// <summary>
		/// The ITEM_REFINING_WPN row of an option at a level: 100000 for HP, 200000 for AP, 300000
		/// for DFP, plus the item's tier times 100 and the level plus one (the client's own rule).
		/// </summary>
		int RefiningRow(ItemRecord item, OptionRecord option, int level)
		{
			int type = option.Type == "ParameterType_HP" ? 100000 : option.Type == "ParameterType_AP" ? 200000 : option.Type == "ParameterType_DFP" ? 300000 : 0;
			return type == 0 ? 0 : type + tables.Int("ITEM_EQUIP", tables.Int("ITEM_BASE", item.ItemId, "CLASS_INDEXID"), "TIER") * 100 + level + 1;
		}

		/// <summary>
		/// Refines a random option of a grade 5 weapon with another, unworn grade 5 weapon, which is
		/// spent with the materials of the option's ITEM_REFINING_WPN row (crystals stand in for the
		/// first, DEF_RUBYTRADE_METAL of it a crystal). The option gains between the row's least and
		/// most experience, DEF_REFINING_EXPBONUS percent more for each option of its type the spent
		/// weapon had; each NEED_EXP reached is a level, up to 10, whose REFININGUP_VALUE it adds.
		/// </summary>
		[Op("request_item", "refiningoption")]
		void RefiningOption(Call c)
		{
			PlayerRecord p = c.Player;
			ItemRecord item = p.Item(c.Int("itemseq"));
			ItemRecord material = p.Item(c.Int("materialseq"));
			OptionRecord option = item == null ? null : item.RandomOptions.Find(o => o.Seq == c.Int("optionseq"));
			if (item == null || material == null || option == null || material == item || material.EquipCid != 0)
			{
				c.Fail(ERRORCODE.ITEM_ID_NOT_FOUND);
				return;
			}
			int row = RefiningRow(item, option, option.Level);
			if (item.Grade != 5 || material.Grade != 5 || tables.Cell("ITEM_REFINING_WPN", row, "NEED_EXP").Length == 0)
			{
				c.Fail(ERRORCODE.ITEM_RIFINING_GRADE_NOT_ENOUGH);
				return;
			}
			if (option.Level >= 10)
			{
				c.Fail(ERRORCODE.ITEM_RIFINING_LEVEL_MAX);
				return;
			}
			int ruby = Math.Max(0, c.Int("useruby"));
			if (p.Cash < ruby)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_CASH);
				return;
			}
			Dictionary<int, int> needs = new Dictionary<int, int>();
			Need(needs, tables.Int("ITEM_REFINING_WPN", row, "NEED_ITEMID_1"), tables.Int("ITEM_REFINING_WPN", row, "NEED_ITEMCNT_1") - ruby * Math.Max(1, tables.Const("DEF_RUBYTRADE_METAL", 1)));
			Need(needs, tables.Int("ITEM_REFINING_WPN", row, "NEED_ITEMID_2"), tables.Int("ITEM_REFINING_WPN", row, "NEED_ITEMCNT_2"));
			if (!Has(p, needs))
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_USE_ITEM);
				return;
			}
			JSONObject deleted = TakeAll(p, needs);
			deleted.Put(Take(p, material, material.Count));
			p.Cash -= ruby;
			int exp = craftRandom.Next(tables.Int("ITEM_REFINING_WPN", row, "GET_EXP_MIN"), tables.Int("ITEM_REFINING_WPN", row, "GET_EXP_MAX") + 1);
			int same = material.RandomOptions.FindAll(o => o.Type == option.Type).Count;
			option.Exp += exp + exp * tables.Const("DEF_REFINING_EXPBONUS", 0) * same / 100;
			for (int need = tables.Int("ITEM_REFINING_WPN", row, "NEED_EXP"); option.Level < 10 && option.Exp >= need; need = tables.Int("ITEM_REFINING_WPN", row, "NEED_EXP"))
			{
				option.Exp -= need;
				option.Level++;
				row = RefiningRow(item, option, option.Level);
				option.AddValue = tables.Int("ITEM_REFINING_WPN", row, "REFININGUP_VALUE");
			}
			c.Put("retgold", p.Gold);
			c.Put("retruby", p.Cash);
			c.Put("success", 1);
			c.Put("deletedlist", deleted);
			c.Put("update_item_info", item.ToJson());
		}

		/// <summary>
		/// What an item breaks down into: a weapon by its ITEM_GRADE_WEAPON row (growth table plus
		/// grade), a cape by its ITEM_CAPE row; null when it does not break down.
		/// </summary>
		int[] Product(ItemRecord item)
		{
			int equip = tables.Int("ITEM_BASE", item.ItemId, "CLASS_INDEXID");
			string growth = tables.Cell("ITEM_EQUIP", equip, "GROWTH_TYPE");
			string table = growth == "GrowthType_Weapon" ? "ITEM_GRADE_WEAPON" : growth == "GrowthType_Cape" ? "ITEM_CAPE" : null;
			int row = growth == "GrowthType_Weapon" ? Growth(item.ItemId) + item.Grade - 1 : tables.Int("ITEM_EQUIP", equip, "GROWTH_TABLE2");
			int made = table == null ? 0 : tables.Int(table, row, "DISASSEMBLE_MAKEITEMID");
			return made == 0 ? null : new[] { made, tables.Int(table, row, "DISASSEMBLE_MAKEITEMCNT") };
		}

		/// <summary>
		/// Disassembles the listed unworn items ("sourceseq", "[seq,seq]") for DisassembleGold each
		/// into what their rows make; "disassemble_info" tells what that would be and spends nothing.
		/// </summary>
		[Op("request_item", "disassemble_info")]
		[Op("request_item", "disassemble")]
		void Disassemble(Call c)
		{
			PlayerRecord p = c.Player;
			List<ItemRecord> items = Listed(p, c.Str("sourceseq"));
			List<int[]> products = items == null ? null : items.ConvertAll(Product);
			if (products == null || products.Contains(null))
			{
				c.Fail(ERRORCODE.ITEM_DISASSAEMBLE_TYPE_INVALIDE);
				return;
			}
			int cost = DisassembleGold * items.Count;
			Dictionary<int, int> made = new Dictionary<int, int>();
			foreach (int[] product in products)
				Need(made, product[0], product[1]);
			JSONObject deleted = JSONObject.CreateArray();
			JSONObject got = JSONObject.CreateArray();
			if (c.Str("op") == "disassemble_info")
			{
				foreach (ItemRecord item in items)
					deleted.Put(item.DeletedJson());
				foreach (KeyValuePair<int, int> m in made)
					got.Put(JSONObject.CreateObject().Put("itemseq", 0).Put("itemid", m.Key).Put("itemea", m.Value).Put("itemgrade", 1).Put("itemlevel", 0));
			}
			else if (p.Gold < cost)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_GOLD);
				return;
			}
			else
			{
				foreach (ItemRecord item in items)
					deleted.Put(Take(p, item, item.Count));
				// The client adds what it gets to what it holds: each item gives the count received.
				foreach (KeyValuePair<int, int> m in made)
					got.Put(Grant(p, m.Key, m.Value).Put("itemea", m.Value));
				p.Gold -= cost;
				c.Put("retgold", p.Gold);
			}
			c.Put("disassemblecost", cost);
			c.Put("deletedlist", deleted);
			c.Put("getitem", got);
		}

		/// <summary>
		/// The gold an accessory's option modification costs for each option: OPTIONGOLD_ONE of its
		/// ITEM_GRADE_ACCESSORY row (its second growth table plus its grade).
		/// </summary>
		int OptionGold(ItemRecord item)
		{
			int equip = tables.Int("ITEM_BASE", item.ItemId, "CLASS_INDEXID");
			return tables.Int("ITEM_GRADE_ACCESSORY", tables.Int("ITEM_EQUIP", equip, "GROWTH_TABLE2") + item.Grade - 1, "OPTIONGOLD_ONE");
		}

		/// <summary>
		/// Modifies an accessory with another, unworn one of grade 3 or more, which is spent: one of
		/// its random options, drawn at random, takes the place of the option "optionseq" names (or
		/// is added when it names none, up to four). "option_allchange" instead swaps the two
		/// accessories' random options, for the gold of each option the accessory takes.
		/// </summary>
		[Op("request_item", "optionadd")]
		[Op("request_item", "option_allchange")]
		void OptionAdd(Call c)
		{
			PlayerRecord p = c.Player;
			ItemRecord item = p.Item(c.Int("itemseq"));
			ItemRecord material = p.Item(c.Int("materialseq"));
			bool all = c.Str("op") == "option_allchange";
			if (item == null || material == null || material == item || material.EquipCid != 0)
			{
				c.Fail(ERRORCODE.ITEM_ID_NOT_FOUND);
				return;
			}
			int at = item.RandomOptions.FindIndex(o => o.Seq == c.Int("optionseq"));
			if (item.Grade < 3 || material.Grade < 3 || material.RandomOptions.Count == 0)
			{
				c.Fail(ERRORCODE.ITEM_OPTION_TYPE_INVALIDE);
				return;
			}
			if (!all && at < 0 && item.RandomOptions.Count >= 4)
			{
				c.Fail(ERRORCODE.ITEM_OPTION_MAX);
				return;
			}
			int gold = OptionGold(item) * (all ? material.RandomOptions.Count : 1);
			if (p.Gold < gold)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_GOLD);
				return;
			}
			p.Gold -= gold;
			JSONObject deleted = JSONObject.CreateArray();
			if (all)
			{
				List<OptionRecord> had = new List<OptionRecord>(item.RandomOptions);
				item.RandomOptions.Clear();
				item.RandomOptions.AddRange(material.RandomOptions);
				material.RandomOptions.Clear();
				material.RandomOptions.AddRange(had);
				c.Put("material_update_item", material.ToJson());
			}
			else
			{
				OptionRecord taken = material.RandomOptions[craftRandom.Next(material.RandomOptions.Count)];
				OptionRecord put = new OptionRecord { Seq = at < 0 ? p.NextSeq() : item.RandomOptions[at].Seq, Type = taken.Type, Value = taken.Value, Grade = taken.Grade };
				if (at < 0)
					item.RandomOptions.Add(put);
				else
					item.RandomOptions[at] = put;
				deleted.Put(Take(p, material, material.Count));
			}
			c.Put("retgold", p.Gold);
			c.Put("retruby", p.Cash);
			c.Put("success", 1);
			c.Put("deletedlist", deleted);
			c.Put("update_item_info", item.ToJson());
		}

		/// <summary>
		/// Rerolls a random option of an accessory of grade 3 or more ("optionseq"), for the gold of
		/// one option: it becomes a random option of an ITEM_OPTION row for accessories of its tier
		/// and grade, at a value between the row's two values, and keeps its place.
		/// </summary>
		[Op("request_item", "optionadd_reroll")]
		void OptionReroll(Call c)
		{
			PlayerRecord p = c.Player;
			ItemRecord item = p.Item(c.Int("itemseq"));
			int at = item == null ? -1 : item.RandomOptions.FindIndex(o => o.Seq == c.Int("optionseq"));
			if (at < 0)
			{
				c.Fail(ERRORCODE.ITEM_ID_NOT_FOUND);
				return;
			}
			int tier = tables.Int("ITEM_EQUIP", tables.Int("ITEM_BASE", item.ItemId, "CLASS_INDEXID"), "TIER");
			List<int> rows = tables.Ids("ITEM_OPTION", "OPTION_EQUIP", "OptionEquip_Accessory").FindAll(id => tables.Cell("ITEM_OPTION", id, "OPTION_TYPE") == "OptionType_Random"
				&& tables.Int("ITEM_OPTION", id, "OPTION_VALUE_TIER") == tier && tables.Int("ITEM_OPTION", id, "OPTION_VALUE_GRADE") == item.Grade);
			if (item.Grade < 3 || rows.Count == 0)
			{
				c.Fail(ERRORCODE.ITEM_OPTION_TYPE_INVALIDE);
				return;
			}
			int gold = OptionGold(item);
			if (p.Gold < gold)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_GOLD);
				return;
			}
			p.Gold -= gold;
			int row = rows[craftRandom.Next(rows.Count)];
			int value = craftRandom.Next(tables.Int("ITEM_OPTION", row, "OPTION_VALUE_1"), tables.Int("ITEM_OPTION", row, "OPTION_VALUE_2") + 1);
			item.RandomOptions[at] = new OptionRecord { Seq = item.RandomOptions[at].Seq, Type = tables.Cell("ITEM_OPTION", row, "PARAM_TYPE"), Value = value, Grade = item.Grade };
			c.Put("retgold", p.Gold);
			c.Put("retruby", p.Cash);
			c.Put("success", 1);
			c.Put("deletedlist", JSONObject.CreateArray());
			c.Put("update_item_info", item.ToJson());
		}

		/// <summary>
		/// The character's legendary weapons ("equip_ultimate" of its login entry).
		/// </summary>
		JSONObject Ultimates(PlayerRecord p, long cid)
		{
			JSONObject list = JSONObject.CreateArray();
			foreach (UltimateRecord u in p.Ultimates)
			{
				if (u.Cid == cid)
					list.Put(UltimateJson(p, u));
			}
			return list;
		}

		JSONObject UltimateJson(PlayerRecord p, UltimateRecord u)
		{
			JSONObject orbs = JSONObject.CreateArray();
			foreach (ItemRecord orb in u.Orbs)
				orbs.Put(OrbJson(p, orb, u.Seq));
			return JSONObject.CreateObject()
				.Put("ultimate_inven_seq", u.Seq)
				.Put("aid", p.Aid)
				.Put("cid", u.Cid)
				.Put("class_type", u.ClassType)
				.Put("item_id", u.ItemId)
				.Put("level", tables.Int("ITEM_ULTIMATE", u.ItemId, "ENCHANT_LEVEL"))
				.Put("step", tables.Int("ITEM_ULTIMATE", u.ItemId, "STEP_NO"))
				.Put("equipflag", u.Equipped ? "Y" : "N")
				.Put("option_list", OptionRecord.List(Options("ITEM_ULTIMATE", u.ItemId, "OPTION_ID", 4)))
				.Put("orb_slot", orbs);
		}

		static JSONObject OrbJson(PlayerRecord p, ItemRecord orb, int ultimateSeq)
		{
			return JSONObject.CreateObject()
				.Put("orb_inven_seq", orb.Seq)
				.Put("aid", p.Aid)
				.Put("orb_id", orb.ItemId)
				.Put("exp", orb.Exp)
				.Put("ultimate_inven_seq", ultimateSeq)
				.Put("slot_num", orb.Slot)
				.Put("orb_option", OptionRecord.List(orb.BaseOptions));
		}

		/// <summary>
		/// Whether the account meets an unlock condition of a ULTIMATE row (trigger type and its
		/// three values, as GodWeaponUtil.GetTriggerData reads them): a character's level, the VIP
		/// level (none), the days logged in, or the character's activated souls (level 1 or more)
		/// by level, grade or star level; other kinds the stand-in does not keep are unmet.
		/// </summary>
		bool Met(PlayerRecord p, long cid, int id, int column)
		{
			int kind = tables.Int("ULTIMATE", id, "V" + (column + 1)), least = tables.Int("ULTIMATE", id, "V" + (column + 2));
			int target = tables.Int("ULTIMATE", id, "V" + (column + 3));
			List<SoulRecord> souls = p.Souls.FindAll(s => !s.Passive && s.Cid == cid && s.Level >= 1);
			Func<SoulRecord, int> stat = s => kind == 1 ? s.Level : kind == 2 ? s.Grade : s.StarLevel;
			switch (tables.Cell("ULTIMATE", id, "V" + column))
			{
			case "Class": return p.Characters.Exists(ch => ch.Level >= target);
			case "VIP_Level": return target <= 0;
			case "Game_Access": return kind == 2 && p.LoginDay >= target;
			case "Soul_Lv": return souls.Exists(s => stat(s) >= target);
			case "Soul_Acquire": return (kind == 0 ? souls.Count : souls.FindAll(s => stat(s) >= least).Count) >= target;
			}
			return false;
		}

		/// <summary>
		/// Unlocks a legendary weapon of the character's class (a ULTIMATE row) once its first four
		/// conditions are met, or its fifth: the weapon starts at the ITEM_ULTIMATE row of its id.
		/// </summary>
		[Op("request_item", "ultimate_unlock")]
		void UltimateUnlock(Call c)
		{
			PlayerRecord p = c.Player;
			CharacterRecord character = c.Character;
			int id = c.Int("ultimate_id");
			if (tables.Int("ULTIMATE", id, "V1") != character.Class || p.Ultimates.Exists(u => u.Cid == character.Cid && u.BaseId == id))
			{
				c.Fail(ERRORCODE.ITEM_TYPE_INVALIDE);
				return;
			}
			long cid = character.Cid;
			if (!(Met(p, cid, id, 8) && Met(p, cid, id, 12) && Met(p, cid, id, 16) && Met(p, cid, id, 20)) && !Met(p, cid, id, 24))
			{
				c.Fail(ERRORCODE.ITEM_EQUIP_NOT_ENOUGH_LEVEL);
				return;
			}
			UltimateRecord weapon = new UltimateRecord { Seq = p.NextSeq(), BaseId = id, ItemId = id, Cid = character.Cid, ClassType = character.Class };
			p.Ultimates.Add(weapon);
			c.Put("ultimate_info", UltimateJson(p, weapon));
		}

		UltimateRecord Ultimate(Call c)
		{
			UltimateRecord weapon = c.Player.Ultimates.Find(u => u.Seq == c.Int("ultimate_seq"));
			if (weapon == null)
				c.Fail(ERRORCODE.ITEM_EQUIP_INFO_NOT_FOUND);
			return weapon;
		}

		[Op("request_item", "ultimate_equip")]
		[Op("request_item", "ultimate_unequip")]
		void UltimateEquip(Call c)
		{
			UltimateRecord weapon = Ultimate(c);
			if (weapon == null)
				return;
			UltimateRecord worn = c.Player.Ultimates.Find(u => u.Cid == weapon.Cid && u.Equipped);
			if (worn != null)
				worn.Equipped = false;
			weapon.Equipped = c.Str("op") == "ultimate_equip";
			c.Put("before_equip", worn == null ? 0 : worn.Seq);
			c.Put("after_equip", weapon.Equipped ? weapon.Seq : 0);
		}

		/// <summary>
		/// Takes a legendary weapon try_count steps along its ITEM_ULTIMATE rows (NEXT_ITEMID), each
		/// for its row's gold, crystals and material, at the character level the row asks.
		/// </summary>
		[Op("request_item", "ultimate_enchant")]
		void UltimateEnchant(Call c)
		{
			PlayerRecord p = c.Player;
			UltimateRecord weapon = Ultimate(c);
			if (weapon == null)
				return;
			int gold = 0, ruby = 0, id = weapon.ItemId;
			Dictionary<int, int> needs = new Dictionary<int, int>();
			for (int n = Math.Max(1, c.Int("try_count")); n > 0; --n, id = tables.Int("ITEM_ULTIMATE", id, "NEXT_ITEMID"))
			{
				if (tables.Int("ITEM_ULTIMATE", id, "NEXT_ITEMID") == 0)
				{
					c.Fail(ERRORCODE.ITEM_ENCHANCE_LEVEL_MAX);
					return;
				}
				if (c.Character.Level < tables.Int("ITEM_ULTIMATE", id, "REQUIRE_NEEDCLV"))
				{
					c.Fail(ERRORCODE.ITEM_EQUIP_NOT_ENOUGH_LEVEL);
					return;
				}
				gold += tables.Int("ITEM_ULTIMATE", id, "REQUIRE_NEEDGOLD");
				ruby += tables.Int("ITEM_ULTIMATE", id, "REQUIRE_NEEDRUBY");
				Need(needs, tables.Int("ITEM_ULTIMATE", id, "REQUIRE_NEEDITEMID"), tables.Int("ITEM_ULTIMATE", id, "REQUIRE_NEEDITEMNUM"));
			}
			if (p.Gold < gold || p.Cash < ruby)
			{
				c.Fail(p.Gold < gold ? ERRORCODE.NOMONEY_REQUIREENCHANT : ERRORCODE.NOT_ENOUGH_CASH);
				return;
			}
			if (!Has(p, needs))
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_USE_ITEM);
				return;
			}
			c.Put("deletedlist", TakeAll(p, needs));
			p.Gold -= gold;
			p.Cash -= ruby;
			weapon.ItemId = id;
			c.Put("retgold", p.Gold);
			c.Put("retruby", p.Cash);
			c.Put("ultimate_info", UltimateJson(p, weapon));
		}

		/// <summary>
		/// The orb slots an entry list ("orb_equip_info": orb_seq and slot_num) names.
		/// </summary>
		static List<int[]> OrbSlots(Call c)
		{
			List<int[]> slots = new List<int[]>();
			JSONObject info = c.Param["orb_equip_info"];
			for (int i = 0; info != null && i < info.Count; ++i)
				slots.Add(new[] { info[i].GetInt("orb_seq"), info[i].GetInt("slot_num") });
			return slots;
		}

		/// <summary>
		/// Fits orbs from the bag into the weapon's slots: a slot opens at the weapon level its ULTIMATE
		/// column (V28 to V33) names and takes orbs of one type (ITEM_ORB ORB_TYPE: 1 in slots 1 and
		/// 2, 2 in slots 3 and 4, 3 in slots 5 and 6).
		/// </summary>
		[Op("request_item", "orb_equip")]
		void OrbEquip(Call c)
		{
			PlayerRecord p = c.Player;
			UltimateRecord weapon = Ultimate(c);
			if (weapon == null)
				return;
			List<int[]> slots = OrbSlots(c);
			int level = tables.Int("ITEM_ULTIMATE", weapon.ItemId, "ENCHANT_LEVEL");
			foreach (int[] slot in slots)
			{
				ItemRecord orb = p.Item(slot[0]);
				if (orb == null || slot[1] < 1 || slot[1] > 6 || tables.ItemClass(orb.ItemId) != "ItemClass_Orb"
					|| tables.Int("ITEM_ORB", orb.ItemId, "ORB_TYPE") != (slot[1] + 1) / 2
					|| level < tables.Int("ULTIMATE", weapon.BaseId, "V" + (27 + slot[1])) || weapon.Orbs.Exists(o => o.Slot == slot[1]))
				{
					c.Fail(ERRORCODE.ITEM_TYPE_INVALIDE);
					return;
				}
			}
			JSONObject fitted = JSONObject.CreateArray();
			foreach (int[] slot in slots)
			{
				ItemRecord orb = p.Item(slot[0]);
				p.Items.Remove(orb);
				orb.Slot = slot[1];
				weapon.Orbs.Add(orb);
				fitted.Put(OrbJson(p, orb, weapon.Seq));
			}
			c.Put("ultimate_info", UltimateJson(p, weapon));
			c.Put("orb_info", fitted);
		}

		/// <summary>
		/// Takes orbs out of the weapon's slots back into the bag.
		/// </summary>
		[Op("request_item", "orb_unequip")]
		void OrbUnequip(Call c)
		{
			PlayerRecord p = c.Player;
			UltimateRecord weapon = Ultimate(c);
			if (weapon == null)
				return;
			List<int[]> slots = OrbSlots(c);
			if (!slots.TrueForAll(s => weapon.Orbs.Exists(o => o.Seq == s[0])))
			{
				c.Fail(ERRORCODE.ITEM_ID_NOT_FOUND);
				return;
			}
			JSONObject taken = JSONObject.CreateArray();
			foreach (int[] slot in slots)
			{
				ItemRecord orb = weapon.Orbs.Find(o => o.Seq == slot[0]);
				weapon.Orbs.Remove(orb);
				orb.Slot = 0;
				p.Items.Add(orb);
				taken.Put(OrbJson(p, orb, 0));
			}
			c.Put("ultimate_info", UltimateJson(p, weapon));
			c.Put("orb_info", taken);
		}

		/// <summary>
		/// Merges orbs of the bag ("sourceseq") into a fitted orb of the same type, which gains their
		/// BASE_EXP and experience; each LEVELUP_EXP it reaches makes it its NEXT_ITEMID orb.
		/// </summary>
		[Op("request_item", "orb_mix")]
		void OrbMix(Call c)
		{
			PlayerRecord p = c.Player;
			UltimateRecord weapon = Ultimate(c);
			if (weapon == null)
				return;
			ItemRecord orb = weapon.Orbs.Find(o => o.Seq == c.Int("orb_seq"));
			List<ItemRecord> materials = Listed(p, c.Str("sourceseq"));
			int type = orb == null ? 0 : tables.Int("ITEM_ORB", orb.ItemId, "ORB_TYPE");
			if (orb == null || materials == null || materials.Count == 0 || !materials.TrueForAll(m => tables.ItemClass(m.ItemId) == "ItemClass_Orb" && tables.Int("ITEM_ORB", m.ItemId, "ORB_TYPE") == type))
			{
				c.Fail(ERRORCODE.ITEM_ID_NOT_FOUND);
				return;
			}
			foreach (ItemRecord m in materials)
			{
				orb.Exp += tables.Int("ITEM_ORB", m.ItemId, "BASE_EXP") + m.Exp;
				p.Items.Remove(m);
			}
			for (int next = tables.Int("ITEM_ORB", orb.ItemId, "NEXT_ITEMID"); next != 0 && orb.Exp >= tables.Int("ITEM_ORB", orb.ItemId, "LEVELUP_EXP"); next = tables.Int("ITEM_ORB", orb.ItemId, "NEXT_ITEMID"))
			{
				orb.Exp -= tables.Int("ITEM_ORB", orb.ItemId, "LEVELUP_EXP");
				orb.ItemId = next;
				orb.BaseOptions.Clear();
				orb.BaseOptions.AddRange(Options("ITEM_ORB", next, "OPTION_ID", 3));
			}
			c.Put("ultimate_info", UltimateJson(p, weapon));
			c.Put("orb_info", OrbJson(p, orb, weapon.Seq));
		}
	}

	/// <summary>
	/// An option of an item: a base option (an orb's) or a random one, with its refining level and
	/// experience.
	/// </summary>
	public class OptionRecord
	{
		public int Seq;
		public string Type = string.Empty;
		public int Value;
		public int AddValue;
		public int Grade = 1;
		public int Level;
		public int Exp;

		public static JSONObject List(List<OptionRecord> options)
		{
			JSONObject list = JSONObject.CreateArray();
			foreach (OptionRecord o in options)
			{
				list.Put(JSONObject.CreateObject().Put("optionseq", o.Seq).Put("optiontype", o.Type).Put("option_value", o.Value)
					.Put("option_add_value", o.AddValue).Put("option_grade", o.Grade).Put("option_level", o.Level).Put("option_exp", o.Exp));
			}
			return list;
		}
	}

	/// <summary>
	/// A legendary weapon of a character: its ULTIMATE row (BaseId), the ITEM_ULTIMATE row it has
	/// reached and the orbs fitted to it.
	/// </summary>
	public class UltimateRecord
	{
		public int Seq;
		public int BaseId;
		public int ItemId;
		public long Cid;
		public int ClassType;
		public bool Equipped;
		public readonly List<ItemRecord> Orbs = new List<ItemRecord>();
	}
}
