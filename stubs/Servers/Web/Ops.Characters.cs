// Stands in for the game's web API server: what a new character is given besides its souls (its
// class's first weapon, worn). Buying a character and changing the live slots are the account ops of
// Ops.Login.cs.
using System.Collections.Generic;

namespace Servers.Web
{
	public partial class WebOps
	{
		/// <summary>
		/// A new character wears the first weapon of its class (the lowest ITEM_EQUIP weapon row of its
		/// EQUIP_CLASS, as ITEM_BASE's CLASS_INDEXID names it): the game builds every pawn, a friend's
		/// too (UIPawn.FriendSpawn), with a weapon in hand.
		/// </summary>
		void GiveWeapon(PlayerRecord p, CharacterRecord character)
		{
			List<int> equips = tables.Ids("ITEM_EQUIP", "EQUIP_POS", "EquipPosition_Weapon")
				.FindAll(id => tables.Int("ITEM_EQUIP", id, "EQUIP_CLASS") == character.Class);
			equips.Sort();
			List<int> items = equips.Count > 0 ? tables.Ids("ITEM_BASE", "CLASS_INDEXID", equips[0].ToString()) : equips;
			items.Sort();
			if (items.Count > 0)
				p.Items.Add(GearOptions(p, new ItemRecord { Seq = p.NextSeq(), ItemId = items[0], EquipCid = character.Cid, New = false }));
		}
	}
}
