/*
 * These tests drive the Town's shop and attendance window against the server record: a gold
 * purchase, real-money purchases that end unpaid, a crystal package sold once, the payment choice
 * at level 100, the gold shortage popup, a day's check-in and another day's reward info. Most
 * tests read the PlayerRecord first, act through clicks, then compare both the record and the
 * game's accountInfo. Where a test lowers gold, changes cash or raises the level, it puts the
 * value back, and after record changes it sends an account refresh so the game shows them. The
 * waits of six steps with a false condition let the shop's delay between purchases pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Servers.Web;
using UnityEngine;
using Xunit;
using static GameSession;

[Collection("Game")]
public class ShopTests
{
	/// <summary>
	/// Item id of the refining stone, used to count the stones held in the record before and after
	/// a purchase.
	/// </summary>
	const int RefiningStone = 304000101;

	readonly GameSession session;

	public ShopTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// Waits until a popup with exactly this message exists, failing with the message otherwise,
	/// and returns it so the caller can confirm, cancel or close it.
	/// </summary>
	static PopupControl Popup(string message)
	{
		PopupControl popup = null;
		Assert.True(GameSession.Until(() => (popup = Find<PopupControl>(p => p.Message == message)) != null), "no popup: " + message);
		return popup;
	}

	[Fact]
	public void AGoodIsBoughtWithGoldAndACashPurchaseAnswersUnpaid()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		int gold = record.Gold, cash = record.Cash;
		// Stones are summed over all item records with that id.
		int stones = record.Items.Where(i => i.ItemId == RefiningStone).Sum(i => i.Count);

		GameSession.Click(SideBtnControl.GetInstance().ShopBtn);
		// The shop counts as open once the game is idle and the first tab lists Crystal.
		Assert.True(GameSession.Until(() => Idle() && Find<ShopComponents>(c => c.ItemNameLabel.text == "Crystal") != null));
		ShopMainControl shop = ShopMainControl.GetInstance();
		// The second tab holds the gold goods, where the refining stone sells for 5,000 gold.
		GameSession.Click(shop.Tabs[1].sprite);
		ShopComponents stone = null;
		Assert.True(GameSession.Until(() => (stone = Find<ShopComponents>(c => c.ItemNameLabel.text == "Refining Stone")) != null));
		Assert.Equal("5,000", stone.ValueLabel.text);

		GameSession.Click(stone);
		ShopItemCountPopupControl count = null;
		Assert.True(GameSession.Until(() => (count = UnityEngine.Object.FindObjectOfType<ShopItemCountPopupControl>()) != null));
		Assert.Equal("gold_mini", count.PriceTypeIcon.spriteName);
		GameSession.Click(count.BuyButton.transform);
		// The success popup is looked up through its message table key, so the test follows the
		// table's text.
		Popup(Data.GetString_MSG("STRING_MSG_LOBBY_002")).ClosePopup();
		Assert.Equal(gold - 5000, record.Gold);
		Assert.Contains(record.Items, i => i.ItemId == RefiningStone && i.Count == stones + 1);
		Assert.Equal(gold - 5000, GAME.GetInstance().accountInfo.nGold);
		// The upper bar's Gold label must show the new total as well.
		Assert.Equal((gold - 5000).ToString(), Find<UILabel>(l => l.name == "Gold").text);

		// The purchase reloads the list; the tab is touched once the new list shows.
		Assert.True(GameSession.Until(() => Idle() && Find<ShopComponents>(c => c.ItemNameLabel.text == "Refining Stone" && c != stone) != null));
		// The wait above looks for a stone cell other than the old one, because the reload
		// replaces the list's cells.
		GameSession.Click(shop.Tabs[0].sprite);
		ShopComponents crystals = null;
		Assert.True(GameSession.Until(() => Idle() && (crystals = Find<ShopComponents>(c => c.ItemNameLabel.text == "Crystal")) != null));
		// The shop takes a new purchase half a second after the last one.
		GameSession.Until(() => false, 6);
		GameSession.Click(crystals);
		// Crystal is sold for real money: the confirm sends it to billing, which ends unpaid, so
		// cash stays the same on the server and in the game.
		GameSession.Click(Popup("Buy Crystal with real money?").ConfirmButton);
		Popup("The payment was not completed. Nothing was charged.").ClosePopup();
		Assert.Equal(cash, record.Cash);
		Assert.Equal(cash, GAME.GetInstance().accountInfo.nCash);

		GameSession.Click(AnimateUI.GetInstance().Shop.GetComponent<ShopControl>().ReturnBtn.transform);
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Shop == null && ShopMainControl.GetInstance() == null));
	}

	/// <summary>
	/// The shop's package tabs: the real-money package goes to billing, which does not pay; the
	/// crystal package is sold from the record, once.
	/// </summary>
	[Fact]
	public void PackageTabsSellTheCrystalPackageOnceAndLeaveTheRealMoneyOneUnpaid()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		int cash = record.Cash, stones = record.Items.Where(i => i.ItemId == RefiningStone).Sum(i => i.Count);
		// Item counts keyed by Seq let the end restore each stack's count and drop any item the
		// package added.
		Dictionary<int, int> counts = record.Items.ToDictionary(i => i.Seq, i => i.Count);
		GameSession.Click(SideBtnControl.GetInstance().ShopBtn);
		Assert.True(GameSession.Until(() => Idle() && Find<ShopComponents>(c => c.ItemNameLabel.text == "Crystal") != null));
		ShopMainControl shop = ShopMainControl.GetInstance();
		// The third tab holds the real-money package, priced in local currency; the Crystal Bundle
		// is not on it.
		GameSession.Click(shop.Tabs[2].sprite);
		ShopComponents chest = null;
		Assert.True(GameSession.Until(() => Idle() && (chest = Find<ShopComponents>(c => c.ItemNameLabel.text == "Hero's Chest")) != null));
		Assert.Equal("[NT$ 15.00]", chest.ValueLabel.text);
		Assert.Null(Find<ShopComponents>(c => c.ItemNameLabel.text == "Crystal Bundle"));
		GameSession.Click(chest);
		ShopPackagePopupControl package = null;
		Assert.True(GameSession.Until(() => (package = Find<ShopPackagePopupControl>()) != null));
		Assert.Equal("Fifty refining stones and thirty keys.", package.Description.text);
		GameSession.Click(package.BuyBtn.transform);
		Popup("The payment was not completed. Nothing was charged.").ClosePopup();
		Assert.Equal(cash, record.Cash);

		// Lets the shop's delay after the last purchase pass before the next tab and purchase.
		GameSession.Until(() => false, 6);
		GameSession.Click(shop.Tabs[3].sprite);
		ShopComponents bundle = null;
		Assert.True(GameSession.Until(() => Idle() && (bundle = Find<ShopComponents>(c => c.ItemNameLabel.text == "Crystal Bundle")) != null));
		// The bundle costs 200 crystals and may be bought once.
		Assert.Equal(new[] { "200", "Left to buy: 1/1" }, new[] { bundle.ValueLabel.text, bundle.ItemDescriptionLabel.text });
		GameSession.Click(bundle);
		Assert.True(GameSession.Until(() => (package = Find<ShopPackagePopupControl>()) != null));
		Assert.Equal("Crystal Bundle", package.Title.text);
		GameSession.Click(package.BuyBtn.transform);
		Popup(Data.GetString_MSG("STRING_MSG_LOBBY_002")).ClosePopup();
		Assert.Equal(cash - 200, record.Cash);
		// Example: with 7 stones held, the bundle leaves 27, since it adds 20.
		Assert.Equal(stones + 20, record.Items.Where(i => i.ItemId == RefiningStone).Sum(i => i.Count));
		Assert.Equal(cash - 200, GAME.GetInstance().accountInfo.nCash);
		// The reloaded list shows the bundle with none left to buy.
		Assert.True(GameSession.Until(() => Idle() && Find<ShopComponents>(c => c.ItemNameLabel.text == "Crystal Bundle" && c.ItemDescriptionLabel.text == "Left to buy: 0/1") != null));

		GameSession.Click(AnimateUI.GetInstance().Shop.GetComponent<ShopControl>().ReturnBtn.transform);
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Shop == null && ShopMainControl.GetInstance() == null));
		// The cash, the item list and its counts go back, the ShopBuys entry 3002 is removed, and
		// the refresh makes the game show the old cash again.
		record.Cash = cash;
		record.Items.RemoveAll(i => !counts.ContainsKey(i.Seq));
		record.Items.ForEach(i => i.Count = counts[i.Seq]);
		record.ShopBuys.Remove(3002);
		UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
		Assert.True(GameSession.Until(() => Idle() && GAME.GetInstance().accountInfo.nCash == cash));
	}

	/// <summary>
	/// A hero of level 100 or more chooses how to pay for crystal: the store's way and the MOL wallet
	/// both end unpaid.
	/// </summary>
	[Fact]
	public void PaymentChoiceOffersItsWaysAndNonePays()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		int cash = record.Cash, level = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
		// Only the game's level is raised, not the server record; at 100 the real-money confirm
		// opens the payment choice.
		GAME.GetInstance().getSelectedCharacterInfo().nLevel = 100;
		GameSession.Click(SideBtnControl.GetInstance().ShopBtn);
		ShopComponents crystals = null;
		Assert.True(GameSession.Until(() => Idle() && (crystals = Find<ShopComponents>(c => c.ItemNameLabel.text == "Crystal")) != null));
		GameSession.Click(crystals);
		GameSession.Click(Popup("Buy Crystal with real money?").ConfirmButton);
		PayChoice choice = null;
		Assert.True(GameSession.Until(() => (choice = Find<PayChoice>()) != null));
		// Only the active buttons are read, and three ways are expected.
		Assert.Equal(new[] { "App Store", "MOL Wallet", "MOL Prepaid Card" },
			choice.UIButtons.Where(b => b.activeSelf).Select(b => b.transform.Find("Label").GetComponent<UILabel>().text));
		Assert.Equal("Top-Up Center", choice.BasePanel.transform.Find("Sprite/STRING_UI_STORE_RECHARGECENTER").GetComponent<UILabel>().text);
		// The first way, the store, ends in the unpaid popup.
		GameSession.Click(choice.UIButtons[0].transform);
		Popup("The payment was not completed. Nothing was charged.").ClosePopup();

		GameSession.Until(() => false, 6);
		GameSession.Click(Find<ShopComponents>(c => c.ItemNameLabel.text == "Crystal"));
		GameSession.Click(Popup("Buy Crystal with real money?").ConfirmButton);
		Assert.True(GameSession.Until(() => (choice = Find<PayChoice>()) != null));
		// The MOL Wallet way closes the choice with no popup, and cash is unchanged.
		GameSession.Click(choice.UIButtons[1].transform);
		Assert.True(GameSession.Until(() => Find<PayChoice>() == null && Idle()));
		Assert.Equal(cash, record.Cash);
		Assert.Equal(cash, GAME.GetInstance().accountInfo.nCash);

		GameSession.Click(AnimateUI.GetInstance().Shop.GetComponent<ShopControl>().ReturnBtn.transform);
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Shop == null && ShopMainControl.GetInstance() == null));
		GAME.GetInstance().getSelectedCharacterInfo().nLevel = level;
	}

	/// <summary>
	/// With 100 gold the refining stone (5,000 gold) is refused before any request: the shortage
	/// popup reads the message table's text, not its key, and offers the gold shop.
	/// </summary>
	[Fact]
	public void AGoodBeyondTheGoldShowsTheShortageText()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		int gold = record.Gold;
		// Gold is lowered on the server and the account refreshed, so the game checks the purchase
		// against 100 gold.
		record.Gold = 100;
		UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
		Assert.True(GameSession.Until(() => Idle() && GAME.GetInstance().accountInfo.nGold == 100));

		GameSession.Click(SideBtnControl.GetInstance().ShopBtn);
		Assert.True(GameSession.Until(() => Idle() && ShopMainControl.GetInstance() != null));
		GameSession.Click(ShopMainControl.GetInstance().Tabs[1].sprite);
		ShopComponents stone = null;
		Assert.True(GameSession.Until(() => (stone = Find<ShopComponents>(c => c.ItemNameLabel.text == "Refining Stone")) != null));
		GameSession.Click(stone);
		ShopItemCountPopupControl count = null;
		Assert.True(GameSession.Until(() => (count = UnityEngine.Object.FindObjectOfType<ShopItemCountPopupControl>()) != null));
		GameSession.Click(count.BuyButton.transform);
		// The popup's text must equal the table's text for the shortage key, and the record still
		// holds 100, so nothing was bought.
		PopupControl shortage = Popup("Not enough gold. Go to the shop?");
		Assert.Equal(shortage.Message, Data.GetString_MSG("STRING_MSG_ERROR_GOLD_SHORTAGE"));
		Assert.Equal(100, record.Gold);
		GameSession.Click(shortage.CancelButton);

		// Gold goes back on the server and in the game before the shop closes.
		record.Gold = gold;
		UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
		Assert.True(GameSession.Until(() => Idle() && GAME.GetInstance().accountInfo.nGold == gold));
		GameSession.Click(AnimateUI.GetInstance().Shop.GetComponent<ShopControl>().ReturnBtn.transform);
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Shop == null && ShopMainControl.GetInstance() == null));
	}

	[Fact]
	public void AttendanceChecksInAndPaysTheDaysReward()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		int gold = record.Gold;

		GameSession.Click(SideBtnControl.GetInstance().AttendanceBtn);
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().m_kAttendEvent != null));
		Transform attend = AnimateUI.GetInstance().m_kAttendEvent.transform;
		// The grid child at index nRewardCheckCount is the day that can be claimed now.
		Transform today = attend.Find("Grid").GetChild(GAME.GetInstance().nRewardCheckCount);
		GameSession.Click(today);
		CommonReward reward = null;
		Assert.True(GameSession.Until(() => (reward = UnityEngine.Object.FindObjectOfType<CommonReward>()) != null));
		Assert.Equal("1000 Gold", reward.ctrl.ItemList[0].GetComponent<CommonResultItemCell>().ItemName.text);
		// Claiming marks the day as rewarded and pays 1000 gold into the record.
		Assert.Equal(1, record.AttendRewarded);
		Assert.Equal(gold + 1000, record.Gold);
		Assert.True(today.Find("Check").gameObject.activeSelf);

		GameSession.Click(reward.OkBtn);
		GameSession.Click(attend.Find("Close"));
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().m_kAttendEvent == null && UnityEngine.Object.FindObjectOfType<CommonReward>() == null));
	}

	[Fact]
	public void AnAttendanceDaysSlotShowsThatDaysRewardAndCloses()
	{
		session.EnterTown();
		GameSession.Click(SideBtnControl.GetInstance().AttendanceBtn);
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().m_kAttendEvent != null));
		Transform attend = AnimateUI.GetInstance().m_kAttendEvent.transform;
		// The day after the one to claim opens its rewards (day n pays n x 1000 gold).
		int day = GAME.GetInstance().nRewardCheckCount + 1;
		GameSession.Click(attend.Find("Grid").GetChild(day));
		Transform info = attend.Cast<Transform>().First(t => t.name.StartsWith("UI_AttendItemInfo"));
		Func<string, string> text = path => info.Find(path).GetComponent<UILabel>().text;
		// Example: with nRewardCheckCount at 0, day is 1, the second slot opens, and it reads "Day
		// 2 reward" and "2000 Gold".
		Assert.Equal(new[] { "Attendance Reward", "Day " + (day + 1) + " reward", (day + 1) * 1000 + " Gold" },
			new[] { text("Title"), text("Day"), text("Item1/Label") });
		Assert.False(info.Find("Item2").gameObject.activeSelf);
		// The info's attend button is disabled, since this is not the day to claim.
		Assert.False(info.Find("Attend").GetComponent<UIButton>().isEnabled);

		GameSession.Click(info.Find("Close"));
		GameSession.Click(attend.Find("Close"));
		// The check on info uses Unity's equality for destroyed objects, so it turns true once the
		// info window is gone.
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().m_kAttendEvent == null && info == null));
	}
}
