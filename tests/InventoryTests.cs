using System.Linq;
using CALRERO;
using Servers.Web;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class InventoryTests
{
	const int BronzeSword = 101000101, IronSword = 101000201;

	readonly GameSession session;

	public InventoryTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// The Town's weapon button opens the inventory on the swords the server gives the account; the
	/// Bronze Sword goes on (the server wears it, the hero's weapon slot shows it) and the Iron
	/// Sword is sold (its price goes to the gold, the server forgets it).
	/// </summary>
	[Fact]
	public void EquipsOneSwordAndSellsTheOther()
	{
		PlayerRecord record = OpenWithSwords();
		InventoryControl inventory = InventoryControl.GetInstance();
		Assert.Equal("Weapons", inventory.InventoryTitle.text);
		Assert.Equal("2 / 100", inventory.Equip.GetComponent<EquipControl>().m_kCntObject.transform.Find("Label").GetComponent<UILabel>().text);
		long cid = GAME.GetInstance().getSelectedCharacterInfo().nCID;

		EquipItemInfo popup = Tap(BronzeSword);
		Assert.Equal("Bronze Sword", popup.Title.text);
		Assert.Equal("300", popup.SellPrice.text);
		GameSession.Click(popup.EquipBtn.GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => Rows().Count == 1));
		Assert.Equal(cid, record.Items.Single(i => i.ItemId == BronzeSword).EquipCid);
		EquipSlotInfo weaponSlot = inventory.CharacterInfo.GetComponent<CharacterInfoControl>().EquipSlot.GetComponent<EquipSlotControl>().EquipSlot[4].GetComponent<EquipSlotInfo>();
		Assert.Equal(BronzeSword, weaponSlot.SlotItem.nItemID);
		Assert.Contains(GAME.GetInstance().getSelectedCharacterInfo().stItemList, i => i.nItemID == BronzeSword && i.bEqiup);

		int gold = record.Gold;
		popup = Tap(IronSword);
		Assert.Equal("Equipped", inventory.EquipItemInfo.GetComponent<EquipItemInfo>().IsEquip.text);
		GameSession.Click(popup.SellBtn.GetComponent<UIButton>());
		PopupControl ask = Object.FindObjectOfType<PopupControl>();
		Assert.Equal("Sell Iron Sword for 500 gold?", ask.PopupContent.text);
		GameSession.Click(ask.ConfirmButton);
		Assert.True(GameSession.Until(() => Rows().Count == 0));
		Assert.Equal(gold + 500, record.Gold);
		Assert.DoesNotContain(record.Items, i => i.ItemId == IronSword);
		Assert.Equal(record.Gold.ToString(), AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().transform.Find("Gold").GetComponent<UILabel>().text);
		AchievementRewardControl reward = Object.FindObjectOfType<AchievementRewardControl>();
		Assert.Equal("500 Gold", reward.RewardItem.ItemName.text);

		GameSession.Until(() => false, 12);
		GameSession.Click(reward);
		Close();
	}

	/// <summary>
	/// The server gives the account two swords (as a reward would) and the game reloads its bag;
	/// the tutorial's end (as its skip sends it) unlocks the Town's weapon button, which opens the
	/// inventory.
	/// </summary>
	PlayerRecord OpenWithSwords()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		UINetManager.GetInstance().OnRequestTutorialEnd(GAME.CurrentAID);
		record.Items.Add(new ItemRecord { Seq = record.NextSeq(), ItemId = BronzeSword });
		record.Items.Add(new ItemRecord { Seq = record.NextSeq(), ItemId = IronSword });
		UINetManager.GetInstance().OnRequestItemInfo(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
		Assert.True(GameSession.Until(() => GAME.GetInstance().m_bTutorial && GAME.GetInstance().ItemMgr.GetItemToID(E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP, IronSword) != null));
		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.WeaponBtn);
		Assert.True(GameSession.Until(() => InventoryControl.GetInstance() != null && Rows().Count == 2));
		return record;
	}

	/// <summary>The rows of the item list (the list plug-in holds them).</summary>
	static System.Collections.ArrayList Rows()
	{
		return InventoryControl.GetInstance().DraggablePanel.GetComponent<InfiniteListPopulator>().dataList;
	}

	/// <summary>
	/// A tap on a row's cell, which opens the item's popup (and the worn one's beside it); the list
	/// plug-in's stand-in builds no cells, so a cell of that row stands in.
	/// </summary>
	static EquipItemInfo Tap(int itemId)
	{
		InventoryItemInfo cell = new GameObject("Cell").AddComponent<InventoryItemInfo>();
		cell.InitOrbInfo(Rows().Cast<Item>().Single(i => i.nItemID == itemId));
		cell.SendMessage("OnClickItem");
		Object.Destroy(cell.gameObject);
		GameSession.Until(() => false, 2);
		return InventoryControl.GetInstance().InventoryItemInfo.GetComponent<EquipItemInfo>();
	}

	static void Close()
	{
		GameSession.Click(InventoryControl.GetInstance().ReturnBtn.GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Inventory == null));
	}
}
