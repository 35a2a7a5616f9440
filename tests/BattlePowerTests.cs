using System.Linq;
using CALRERO;
using Servers.Web;
using Xunit;

[Collection("Game")]
public class BattlePowerTests
{
	const int IronSword = 101000201;

	readonly GameSession session;

	public BattlePowerTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// A sword with attack options (given through the record) goes on in the inventory; closing it
	/// sends the game's character reload, and the game server's answer, the war point of the web
	/// record, is the one the client's own CalCharWarpoint makes; the Town's hero info shows a tenth
	/// of it. The worn weapon goes back on the same way and the sword is taken back.
	/// </summary>
	[Fact]
	public void TheServersWarPointAfterAnEquipIsTheClientsOwn()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		CharStatManager stats = GAME.GetInstance().GetComponent<CharStatManager>();
		int slot = GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1;
		long cid = GAME.GetInstance().getSelectedCharacterInfo().nCID;
		ItemRecord worn = record.Items.FirstOrDefault(i => i.EquipCid == cid && GAME.GetInstance().ItemMgr.GetItemEquipType(i.ItemId) == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON);
		ItemRecord sword = new ItemRecord { Seq = record.NextSeq(), ItemId = IronSword };
		sword.BaseOptions.Add(new OptionRecord { Seq = record.NextSeq(), Type = "ParameterType_AP_MIN", Value = 300 });
		sword.BaseOptions.Add(new OptionRecord { Seq = record.NextSeq(), Type = "ParameterType_AP_MAX", Value = 500 });
		record.Items.Add(sword);
		UINetManager.GetInstance().OnRequestTutorialEnd(GAME.CurrentAID);
		UINetManager.GetInstance().OnRequestItemInfo(GAME.CurrentAID, cid);
		Assert.True(GameSession.Until(() => GAME.GetInstance().m_bTutorial && GAME.GetInstance().ItemMgr.GetItemToSeq(E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP, sword.Seq) != null));
		stats.CalCharWarpoint();
		int before = stats.CharWarpoint[slot];

		int served = EquipAndClose(sword, stats, slot);
		Assert.True(served > before);
		Assert.Equal((served / 10).ToString(), AnimateUI.GetInstance().HomeCharacterInfo.GetComponent<CharacterBaseInfo>().WarPoint.text);
		stats.CalCharWarpoint();
		Assert.Equal(served, stats.CharWarpoint[slot]);

		// A hero that wore no weapon keeps the sword.
		if (worn != null)
		{
			Assert.Equal(before, EquipAndClose(worn, stats, slot));
			record.Items.Remove(sword);
			UINetManager.GetInstance().OnRequestItemInfo(GAME.CurrentAID, cid);
			Assert.True(GameSession.Until(() => GAME.GetInstance().ItemMgr.GetItemToSeq(E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP, sword.Seq) == null));
		}
	}

	/// <summary>
	/// The Town's weapon button, a tap on the item's cell and its popup's equip; the return button
	/// then sends the reload (the war point is cleared until the answer comes), whose war point is
	/// returned.
	/// </summary>
	static int EquipAndClose(ItemRecord item, CharStatManager stats, int slot)
	{
		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.WeaponBtn);
		InventoryItemInfo cell = null;
		Assert.True(GameSession.Until(() => InventoryControl.GetInstance() != null && (cell = InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().ItemGrid.GetComponentsInChildren<InventoryItemInfo>().FirstOrDefault(c => c.ItemInfo.nInvenSeq == item.Seq)) != null));
		GameSession.Click(cell);
		GameSession.Until(() => false, 2);
		GameSession.Click(InventoryControl.GetInstance().InventoryItemInfo.GetComponent<EquipItemInfo>().EquipBtn.GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => item.EquipCid != 0));
		GameSession.Click(InventoryControl.GetInstance().ReturnBtn.GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Inventory == null && !AnimateUI.GetInstance().m_bItemAction));
		Assert.True(GameSession.Until(() => stats.TotalWarpoint != 0));
		Assert.Equal(stats.TotalWarpoint, stats.CharWarpoint[slot]);
		return stats.CharWarpoint[slot];
	}
}
