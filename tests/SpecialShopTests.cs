using System;
using System.Linq;
using Servers.Web;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class SpecialShopTests
{
	readonly GameSession session;

	public SpecialShopTests(GameSession session)
	{
		this.session = session;
	}

	static T Find<T>(Func<T, bool> which) where T : Component
	{
		return Array.Find(UnityEngine.Object.FindObjectsOfType<T>(), x => which(x));
	}

	static PopupControl Popup(string message)
	{
		PopupControl popup = null;
		Assert.True(GameSession.Until(() => (popup = Find<PopupControl>(p => p.Message == message)) != null), "no popup: " + message);
		return popup;
	}

	static bool Idle()
	{
		return Engine.RequestsInFlight == 0 && !GAME.GetInstance().Indicator.activeSelf;
	}

	/// <summary>How many of an item the record holds (keys are a count of the account).</summary>
	static int Have(PlayerRecord record, int itemId)
	{
		return itemId == WebOps.KeyItem ? record.Key : record.Items.Where(i => i.ItemId == itemId).Sum(i => i.Count);
	}

	[Fact]
	public void TreasureShopSellsTheChosenGoldBoxAndDrawsANewOne()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		int gold = record.Gold;
		AnimateUI town = AnimateUI.GetInstance();

		// The side button's call (the button itself shows only while the shop runs an event).
		town.RequestTreasureShopList();
		Assert.True(GameSession.Until(() => town.TreasureShop != null && Idle()));
		TreasureShopMain shop = town.TreasureShop.GetComponent<TreasureShopMain>();
		TreasureShopItem box = shop.ItemList[0].GetComponent<TreasureShopItem>();
		Assert.True(GameSession.Until(() => box.Name.text != string.Empty));
		JSONObject goods = GAME.GetInstance().TreasureShopList["gold_treasure"][0];
		int itemId = goods.GetInt("itemid"), had = Have(record, itemId);
		Assert.Equal(ItemSharedControl.MakeItemCaption(itemId, goods.GetInt("amount")), box.Name.text);

		GameSession.Click(box.Background);
		Assert.True(box.Select.enabled);
		Assert.Equal("20000", shop.TotalCost.text);
		GameSession.Click(shop.BuyBtn);
		GameSession.Click(Popup("Buy the chosen boxes for 20000 gold?").ConfirmButton);
		CommonReward reward = null;
		Assert.True(GameSession.Until(() => (reward = UnityEngine.Object.FindObjectOfType<CommonReward>()) != null));
		Assert.Equal("Treasure Boxes", reward.Title.text);
		Assert.Equal(ItemSharedControl.MakeItemCaption(itemId, goods.GetInt("amount")), reward.ctrl.ItemList[0].GetComponent<CommonResultItemCell>().ItemName.text);
		Assert.Equal(gold - 20000, record.Gold);
		Assert.Equal(had + goods.GetInt("amount"), Have(record, itemId));
		Assert.Equal(record.Gold, GAME.GetInstance().accountInfo.nGold);
		Assert.Equal("0", shop.TotalCost.text);
		Assert.False(box.Select.enabled);

		GameSession.Click(reward.OkBtn);
		GameSession.Click(shop.transform.Find("Close"));
		Assert.True(GameSession.Until(() => town.TreasureShop == null && UnityEngine.Object.FindObjectOfType<CommonReward>() == null));
	}
}
