/*
 * Drives the Town's special shops (treasure shop, seven-day event, first purchase bonus, big
 * benefit packages, VIP benefits, black market and special gacha) by clicking their widgets, then
 * checks both the screen and the server's PlayerRecord. Each test enters the Town through the
 * shared GameSession and often edits the record first, such as gold, cash, VIP points or counters.
 * It then reopens a window or calls RequestRefreshAccount so the client loads the changed values,
 * and waits for each asynchronous answer with GameSession.Until. Popup finds a popup by its exact
 * text, and Have counts an item on the record. Several tests write the saved values back and
 * refresh again, so the next test in the collection starts from the same account.
 */
using System;
using System.Linq;
using Servers.Web;
using UnityEngine;
using Xunit;
using static GameSession;

/// <summary>
/// In the "Game" collection, xUnit runs these tests one at a time alongside the other classes
/// there, and all of them share the one injected GameSession, so each test must close the windows
/// it opened.
/// </summary>
[Collection("Game")]
public class SpecialShopTests
{
	/// <summary>
	/// Item id whose count Have compares before and after a reward; the shops show it under the
	/// name "Refining Stone".
	/// </summary>
	const int RefiningStone = 304000101;

	/// <summary>
	/// The shared session: EnterTown puts the game in the Town, and Record is the server-side
	/// account that tests read and change directly.
	/// </summary>
	readonly GameSession session;

	public SpecialShopTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// Polls until a PopupControl with exactly this Message exists; if Until gives up first, the
	/// assert fails and names the text. The popup is returned so the caller can confirm, cancel or
	/// close it.
	/// </summary>
	static PopupControl Popup(string message)
	{
		PopupControl popup = null;
		Assert.True(GameSession.Until(() => (popup = Find<PopupControl>(p => p.Message == message)) != null), "no popup: " + message);
		return popup;
	}

	/// <summary>How many of an item the record holds (keys are a count of the account).</summary>
	static int Have(PlayerRecord record, int itemId)
	{
		// Keys are not stored as item stacks, so WebOps.KeyItem is answered from record.Key. Any
		// other id sums every stack with that id, which gives 0 when the record holds none.
		return itemId == WebOps.KeyItem ? record.Key : record.Items.Where(i => i.ItemId == itemId).Sum(i => i.Count);
	}

	[Fact]
	public void TreasureShopSellsTheChosenGoldBoxAndDrawsANewOne()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		int gold = record.Gold;
		AnimateUI town = AnimateUI.GetInstance();

		// The Town keeps the treasure shop's button hidden: the ongoing achievement of a box bought
		// there leads to it (the achievement menu opens once the opening tutorial is over).
		UINetManager.GetInstance().OnRequestTutorialEnd(GAME.CurrentAID);
		// Ending the tutorial is what opens the achievement menu, so the test waits for
		// m_bTutorial before clicking it.
		Assert.True(GameSession.Until(() => GAME.GetInstance().m_bTutorial));
		GameSession.Click(SideBtnControl.GetInstance().AchievementsBtn);
		AchievementControl achievements = null;
		// The window alone is not enough: its achievement cells are built afterwards, so the wait
		// also needs at least one AchievementItemControl.
		Assert.True(GameSession.Until(() => (achievements = AchievementControl.GetInstance()) != null && Find<AchievementItemControl>() != null));
		GameSession.Click(achievements.ContinueNewSprite.transform.parent);
		AchievementItemControl treasure = null;
		// Achievement 1004 is picked by id; its title, checked next, shows 0 of 1 boxes bought.
		Assert.True(GameSession.Until(() => (treasure = Find<AchievementItemControl>(a => a.m_achieveID == 1004)) != null));
		Assert.Equal("Buy 1 box at the treasure shop [ff0000](0/[00ff00]1[ff0000])[-]", treasure.TitleLabel.text);
		int refreshAt = record.TreasureRefreshAt;
		// Moves the boxes' refresh time to 20 past PlayerRecord.Now, so the reopened shop at the
		// end runs out of time while the test watches; the saved refreshAt is put back once the
		// shop has closed.
		record.TreasureRefreshAt = PlayerRecord.Now + 20;
		GameSession.Click(treasure.ReceiveButton);
		// Receiving the achievement swaps the achievement window for the treasure shop; Idle makes
		// sure no request is still in flight.
		Assert.True(GameSession.Until(() => town.TreasureShop != null && town.Achievement == null && Idle()));
		TreasureShopMain shop = town.TreasureShop.GetComponent<TreasureShopMain>();
		TreasureShopItem box = shop.ItemList[0].GetComponent<TreasureShopItem>();
		// The box name starts empty and is filled once the shop list has arrived.
		Assert.True(GameSession.Until(() => box.Name.text != string.Empty));
		// The client's copy of the first gold box, read before buying, so its item and amount can
		// be compared with the reward and with the box drawn in its place.
		JSONObject goods = GAME.GetInstance().TreasureShopList["gold_treasure"][0];
		int itemId = goods.GetInt("itemid"), had = Have(record, itemId);
		Assert.Equal(ItemSharedControl.MakeItemCaption(itemId, goods.GetInt("amount")), box.Name.text);

		GameSession.Click(box.Background);
		Assert.True(box.Select.enabled);
		// With the one box selected, the total shows its gold price of 20000.
		Assert.Equal("20000", shop.TotalCost.text);
		GameSession.Click(shop.BuyBtn);
		GameSession.Click(Popup("Buy the chosen boxes for 20000 gold?").ConfirmButton);
		CommonReward reward = null;
		Assert.True(GameSession.Until(() => (reward = UnityEngine.Object.FindObjectOfType<CommonReward>()) != null));
		Assert.Equal("Treasure Boxes", reward.Title.text);
		Assert.Equal(ItemSharedControl.MakeItemCaption(itemId, goods.GetInt("amount")), reward.ctrl.ItemList[0].GetComponent<CommonResultItemCell>().ItemName.text);
		Assert.Equal(gold - 20000, record.Gold);
		// Have is taken before and after, so the check holds whatever stock of this item the
		// account already had.
		Assert.Equal(had + goods.GetInt("amount"), Have(record, itemId));
		Assert.Equal(record.Gold, GAME.GetInstance().accountInfo.nGold);
		ItemRecord item = record.Items.Find(i => i.ItemId == itemId);
		// Find returns null when the box gave keys, which the record counts apart. Otherwise the
		// client's ETC item with the same seq must show the record's count.
		Assert.True(item == null || item.Count == GAME.GetInstance().ItemMgr.GetItemToSeq(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, item.Seq).nItemCnt);
		Assert.Equal("0", shop.TotalCost.text);
		Assert.False(box.Select.enabled);
		JSONObject fresh = GAME.GetInstance().TreasureShopList["gold_treasure"][0];
		// NotSame proves the shop list was replaced by a new draw, not merely redrawn; the box's
		// caption must then match the new goods.
		Assert.NotSame(goods, fresh);
		Assert.Equal(ItemSharedControl.MakeItemCaption(fresh.GetInt("itemid"), fresh.GetInt("amount")), box.Name.text);

		GameSession.Click(reward.OkBtn);
		GameSession.Click(shop.transform.Find("Close"));
		Assert.True(GameSession.Until(() => town.TreasureShop == null && UnityEngine.Object.FindObjectOfType<CommonReward>() == null));
		// One box bought counts once on the record; it is reset to 0 so the achievement starts
		// over in later runs.
		Assert.Equal(1, record.TreasureBought);
		record.TreasureBought = 0;

		// Opened again, the shop closes itself when its boxes' time runs out and tells of new ones.
		town.RequestTreasureShopList();
		Assert.True(GameSession.Until(() => town.TreasureShop != null));
		// The longer limit of 300 leaves room for the refresh time set earlier to pass; the shop
		// must then close by itself.
		Assert.True(GameSession.Until(() => town.TreasureShop == null, 300), "the shop stayed open");
		GameSession.Click(Popup("The treasure shop has new boxes.").ConfirmButton);
		record.TreasureRefreshAt = refreshAt;
	}

	[Fact]
	public void SevenDayEventPaysTheDaysMissionAndSellsItsPackage()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		int gold = record.Gold, cash = record.Cash, stones = Have(record, RefiningStone);
		AnimateUI town = AnimateUI.GetInstance();

		GameSession.Click(SideBtnControl.GetInstance().Sevenday);
		// The event window is created asynchronously; Idle waits for its data request to finish
		// before the grid is read.
		Assert.True(GameSession.Until(() => town.m_SevendayEvent != null && Idle()));
		SevenDayevent window = town.m_SevendayEvent.GetComponent<SevenDayevent>();
		SevenDayRewardInfo mission = window.MissionGrid.ItemList.Single().GetComponent<SevenDayRewardInfo>();
		Assert.Equal("Days logged in", mission.Title.text);
		// One login day out of the one that day 1 needs, so the claim button is live.
		Assert.Equal("1/1", mission.TitleCount.text);
		Assert.Equal("2000 Gold", mission.items[0].GetComponent<CommonResultItemCell>().ItemName.text);
		GameSession.Click(mission.GetBtn.transform);
		CommonReward reward = null;
		Assert.True(GameSession.Until(() => (reward = UnityEngine.Object.FindObjectOfType<CommonReward>()) != null && Idle()));
		Assert.Equal(gold + 2000, record.Gold);
		// The grid cell is fetched again after the claim, so the checks read the cell the window
		// shows now.
		mission = window.MissionGrid.ItemList.Single().GetComponent<SevenDayRewardInfo>();
		Assert.False(mission.GetBtn.GetComponent<UIButton>().isEnabled);
		Assert.Equal("Claimed", mission.GetBtn.GetComponentInChildren<UILabel>().text);
		GameSession.Click(reward.OkBtn);

		// The day's package, for crystal.
		Assert.Equal("Day Package", window.shop.itemName.text);
		// The day 1 package costs 50 crystal, as the confirm popup repeats.
		Assert.Equal("50", window.shop.DiscountValue.text);
		GameSession.Click(window.shop.GetBtn.transform);
		GameSession.Click(Popup("Buy the day 1 package for 50 crystal?").ConfirmButton);
		Assert.True(GameSession.Until(() => (reward = UnityEngine.Object.FindObjectOfType<CommonReward>()) != null && Idle()));
		Assert.Equal(cash - 50, record.Cash);
		// The package's contents are checked through Have: five refining stones more than before.
		Assert.Equal(stones + 5, Have(record, RefiningStone));
		Assert.Equal(record.Cash, GAME.GetInstance().accountInfo.nCash);
		// Once bought, the package's button is disabled and its sold mark is shown.
		Assert.False(window.shop.GetBtn.GetComponent<UIButton>().isEnabled);
		Assert.True(window.shop.SellCheck.enabled);

		GameSession.Click(reward.OkBtn);

		// Day 2 is not reached yet: its mission and package wait.
		GameSession.Click(window.DayTabs[1]);
		mission = window.MissionGrid.ItemList.Single().GetComponent<SevenDayRewardInfo>();
		// Only one day has been logged in, so day 2's mission shows 1/2 and cannot be claimed.
		Assert.Equal("1/2", mission.TitleCount.text);
		Assert.False(mission.GetBtn.GetComponent<UIButton>().isEnabled);
		Assert.Equal("100", window.shop.DiscountValue.text);
		Assert.False(window.shop.GetBtn.GetComponent<UIButton>().isEnabled);
		Assert.False(window.shop.SellCheck.enabled);
		// Picking tab 1 turns tab 0 off, so the day tabs behave as a single choice.
		Assert.False(window.DayTabs[0].value);

		GameSession.Click(window.transform.Find("Close"));
		Assert.True(GameSession.Until(() => town.m_SevendayEvent == null && UnityEngine.Object.FindObjectOfType<CommonReward>() == null));
	}

	[Fact]
	public void FirstPurchaseBonusShowsItsRewardsAndLeadsToTheCrystalShop()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		int cash = record.Cash;
		AnimateUI town = AnimateUI.GetInstance();

		GameSession.Click(SideBtnControl.GetInstance().FirstBuyList);
		Assert.True(GameSession.Until(() => town.BuyEvent != null));
		Transform bonus = town.BuyEvent.transform;
		Assert.Equal("First Purchase Bonus", bonus.Find("Title").GetComponent<UILabel>().text);
		// The bonus window's labels are found by child path under its transform.
		Assert.Equal("200 Crystal", bonus.Find("Items/Item1/Label").GetComponent<UILabel>().text);
		Assert.Equal("Refining Stone", bonus.Find("Items/Item2/Label").GetComponent<UILabel>().text);
		Assert.Equal("x10", bonus.Find("Items/Item2/Count").GetComponent<UILabel>().text);

		// Its button opens the shop's crystal tab; nothing is paid or given on the way.
		GameSession.Click(bonus.Find("Run"));
		// The crystal tab counts as open once a shop cell named "Crystal" exists and no request is
		// pending.
		Assert.True(GameSession.Until(() => town.BuyEvent == null && Idle() && Find<ShopComponents>(c => c.ItemNameLabel.text == "Crystal") != null));
		// Passing through the bonus window spends nothing, so the record's cash is unchanged.
		Assert.Equal(cash, record.Cash);
		GameSession.Click(town.Shop.GetComponent<ShopControl>().ReturnBtn.transform);
		Assert.True(GameSession.Until(() => town.Shop == null && ShopMainControl.GetInstance() == null));
	}

	[Fact]
	public void BigBenefitPackageGoesToBillingWhichDoesNotPay()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		int cash = record.Cash, stones = Have(record, RefiningStone);
		AnimateUI town = AnimateUI.GetInstance();
		UIButton button = SideBtnControl.GetInstance().TPShopBtn;

		// The Town asked for the packages on its start; the button shows while one can be bought.
		Assert.True(GameSession.Until(() => town.CheapPackageShopList != null && button.gameObject.activeSelf));
		GameSession.Click(button);
		Assert.True(GameSession.Until(() => town.BigBenefitShopPopup != null));
		BigBenefitShop shop = town.BigBenefitShopPopup.GetComponent<BigBenefitShop>();
		Assert.Equal("Stone Chest", shop.Package1.uiSubtitle.text);
		// The price is shown as text, brackets included.
		Assert.Equal("[NT$ 6.00]", shop.Package1.uiItemPrice.text);
		Assert.Equal("Left to buy: 1", shop.Package1.uiRemainCount.text);
		Assert.Equal("Starter Pack", shop.Package2.uiSubtitle.text);

		GameSession.Click(shop.Package1.uiBuyBtn);
		// The buy goes to billing, which fails here, so the game shows its not-completed popup.
		Popup("The payment was not completed. Nothing was charged.").ClosePopup();
		Assert.True(GameSession.Until(() => town.BigBenefitShopPopup == null && Idle()));
		// After the failed payment neither crystal nor stones have changed.
		Assert.Equal(cash, record.Cash);
		Assert.Equal(stones, Have(record, RefiningStone));
	}

	/// <summary>
	/// The big benefit shop's reward for its packages: billing never pays, so the server finds no
	/// purchase; the game shows its answer and takes the indicator down.
	/// </summary>
	[Fact]
	public void BigBenefitRewardIsRefusedWhileNoPackageIsPaid()
	{
		session.EnterTown();
		AnimateUI town = AnimateUI.GetInstance();
		UIButton button = SideBtnControl.GetInstance().TPShopBtn;
		Assert.True(GameSession.Until(() => town.CheapPackageShopList != null && button.gameObject.activeSelf));
		GameSession.Click(button);
		Assert.True(GameSession.Until(() => town.BigBenefitShopPopup != null));
		BigBenefitShop shop = town.BigBenefitShopPopup.GetComponent<BigBenefitShop>();

		// Claiming with no package bought is refused by the server, which answers with the popup
		// below.
		GameSession.Click(shop.receiveBtn);
		Popup("Buy the packages first to claim this reward.").ClosePopup();
		// Idle right after the popup shows that the waiting indicator was taken down together with
		// the refusal.
		Assert.True(Idle());
		GameSession.Click(shop.transform.Find("Close"));
		Assert.True(GameSession.Until(() => town.BigBenefitShopPopup == null && Find<PopupControl>() == null && Idle()));
	}

	[Fact]
	public void VipBenefitsPageToTheNextLevelWithItsRewardsNotYetReached()
	{
		session.EnterTown();
		AnimateUI town = AnimateUI.GetInstance();

		GameSession.Click(SideBtnControl.GetInstance().VIPBtn);
		Assert.True(GameSession.Until(() => town.VIPBenefit != null));
		VIPBenefitControl vip = town.VIPBenefit.GetComponent<VIPBenefitControl>();
		// A fresh account is VIP 0 with 0 of the 100 points the next level needs.
		Assert.Equal("0", vip.VIPGradeLabel.text);
		Assert.Equal("0/100", vip.VIPExpLabel.text);
		Assert.Equal("100", vip.VIPRubyLabel.text);
		Assert.Equal("VIP 0 Benefits", vip.BenefitTitleLabel.text);
		// At VIP 0 there is no reward to claim, so the claim button is hidden rather than
		// disabled.
		Assert.False(vip.GetRewardBtn.activeSelf);

		// Next pages to VIP 1, a level the account has not reached, so its button shows but stays
		// disabled.
		GameSession.Click(vip.transform.Find("Center/Next"));
		Assert.Equal("VIP 1 Benefits", vip.BenefitTitleLabel.text);
		Assert.Equal("The shop sells gold, keys and tickets twenty times a day.", vip.BenefitContents.text);
		Assert.Equal("Refining Stone", vip.RewardItems[0].transform.Find("Label").GetComponent<UILabel>().text);
		Assert.Equal("50000 Gold", vip.RewardItems[1].transform.Find("Label").GetComponent<UILabel>().text);
		// VIP 1 lists two rewards, so the third reward cell is hidden.
		Assert.False(vip.RewardItems[2].activeSelf);
		Assert.False(vip.GetRewardBtn.GetComponent<UIButton>().isEnabled);
		Assert.Equal("Not reached", vip.GetRewardBtn.GetComponentInChildren<UILabel>().text);

		GameSession.Click(vip.transform.Find("Center/Close"));
		Assert.True(GameSession.Until(() => town.VIPBenefit == null));
	}

	/// <summary>
	/// VIP points given to the record reach VIP 1 (VIP_LEVEL); its reward is claimed once and comes
	/// by mail.
	/// </summary>
	[Fact]
	public void VipLevelComesFromThePointsAndItsRewardIsClaimedOnce()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		AnimateUI town = AnimateUI.GetInstance();
		int mails = record.Mails.Count;
		// 100 points match the 100 the VIP 0 page asked for; the refresh makes the client compute
		// grade 1.
		record.VipPoints = 100;
		UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
		Assert.True(GameSession.Until(() => Idle() && GAME.GetInstance().accountInfo.nVipGrade == 1));

		GameSession.Click(SideBtnControl.GetInstance().VIPBtn);
		Assert.True(GameSession.Until(() => town.VIPBenefit != null));
		VIPBenefitControl vip = town.VIPBenefit.GetComponent<VIPBenefitControl>();
		Assert.Equal(new[] { "1", "100/100", "VIP 1 Benefits" }, new[] { vip.VIPGradeLabel.text, vip.VIPExpLabel.text, vip.BenefitTitleLabel.text });
		UIButton claim = vip.GetRewardBtn.GetComponent<UIButton>();
		Assert.True(claim.isEnabled);
		GameSession.Click(claim);
		// The reward is not handed over on the spot; the popup says it was mailed, and the new
		// mail is checked next.
		Popup("The reward was sent to your mailbox.").ClosePopup();
		MailRecord mail = record.Mails.Last();
		Assert.Equal(mails + 1, record.Mails.Count);
		// Each mail item is flattened, so the array reads as the ids and counts of the two VIP 1
		// rewards, in order.
		Assert.Equal(new[] { RefiningStone, 10, 303000001, 50000 }, mail.Items.SelectMany(i => i).ToArray());
		// VipRewards records the claimed level, which is what keeps the claim from being paid
		// twice.
		Assert.Equal(new[] { 1 }, record.VipRewards);
		Assert.False(claim.isEnabled);
		Assert.Equal("Claimed", vip.GetRewardBtn.GetComponentInChildren<UILabel>().text);

		GameSession.Click(vip.transform.Find("Center/Close"));
		Assert.True(GameSession.Until(() => town.VIPBenefit == null));
		// The test removes the mail, points and claimed levels, then refreshes until the client is
		// back at VIP 0.
		record.Mails.Remove(mail);
		record.VipPoints = 0;
		record.VipRewards.Clear();
		UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
		Assert.True(GameSession.Until(() => Idle() && GAME.GetInstance().accountInfo.nVipGrade == 0));
	}

	[Fact]
	public void BlackMarketPricesItsGoodsInSoulDustAndAsksForMore()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		int stones = Have(record, RefiningStone);
		AnimateUI town = AnimateUI.GetInstance();

		GameSession.Click(SideBtnControl.GetInstance().BlackMarketBtn);
		CommonShopItem stone = null;
		// The refining stone cell is found by its name once the black market list has loaded.
		Assert.True(GameSession.Until(() => town.CommonShop != null && Idle() && (stone = Find<CommonShopItem>(i => i.ItemName.text == "Refining Stone")) != null));
		Assert.Equal("Black Market", town.CommonShop.GetComponent<CommonShopMain>().BackBtnLabel.text);
		Assert.Equal("100", stone.Value.text);
		// The price icon shows soul dust, not crystal or gold.
		Assert.Equal("icon_souldust_mini", stone.PriceIcon.spriteName);
		// The top bar's soul dust label reads 0 for a new account.
		Assert.Equal("0", town.HomeUpperBtn.GetComponentInChildren<PointData>().transform.Find("SoulDust").GetComponent<UILabel>().text);

		// A new account has no soul dust (souls are ground for it): the good is not asked for.
		GameSession.Click(stone);
		Popup("Not enough soul dust. Grind souls to get more.").ClosePopup();
		Assert.Equal(stones, Have(record, RefiningStone));
		// Soul dust is kept on the record as the "blackmarket_point" point, which stayed at 0.
		Assert.Equal(0, record.Point("blackmarket_point"));

		GameSession.Click(town.CommonShop.transform.Find("BackBtn"));
		Assert.True(GameSession.Until(() => town.CommonShop == null));
	}

	/// <summary>
	/// The black market's reset takes its CONST price in crystal, once a day at VIP level 0
	/// (VIP_FAVOR), and reloads the goods.
	/// </summary>
	[Fact]
	public void BlackMarketResetPaysItsPriceOnceADay()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		// The shop type is cast to int because ShopResets is keyed by that number.
		int cash = record.Cash, shop = (int)CALRERO.SHOP_TYPE.SHOP_BLACK_MARKET;
		AnimateUI town = AnimateUI.GetInstance();

		GameSession.Click(SideBtnControl.GetInstance().BlackMarketBtn);
		Assert.True(GameSession.Until(() => town.CommonShop != null && Idle()));
		CommonShopMain market = town.CommonShop.GetComponent<CommonShopMain>();
		Assert.Equal("50", market.ResetPrice1.text);
		GameSession.Click(market.BlackMaketResetBtn);
		// At VIP 0 the popup offers one reset out of one for the day.
		GameSession.Click(Popup("Reset the goods for 50 crystal? Resets left today: 1/1").ConfirmButton);
		// m_nResetCount reaching 1 shows the client took the server's reset answer.
		Assert.True(GameSession.Until(() => market.m_nResetCount == 1 && Idle()));
		Assert.Equal(cash - 50, record.Cash);
		Assert.Equal(1, record.ShopResets[shop]);
		Assert.Equal(record.Cash, GAME.GetInstance().accountInfo.nCash);
		Assert.NotNull(Find<CommonShopItem>(i => i.ItemName.text == "Refining Stone"));
		// Each cell is drawn anew under the reset effect.
		Assert.True(GameSession.Until(() => UnityEngine.Object.FindObjectsOfType<CommonShopItem>().All(i => i.ItemRoot.transform.Find("EF_UI_Store_Resetfx(Clone)") != null)));
		// After the reset the time left still counts down one second a second.
		Func<double> left = () => TimeSpan.Parse(market.ResetTimeTitle.text.Substring(market.ResetTimeTitle.text.Length - 8)).TotalSeconds;
		double before = left();
		for (int i = 0; i < 10; i++)
			Engine.Step(1f);
		// Ten steps of one second should take about ten seconds off; the range of 9 to 11 allows
		// for a step that lands on a tick boundary.
		Assert.InRange(before - left(), 9, 11);

		// The day's reset is used: the button asks for a higher VIP level instead.
		GameSession.Click(market.BlackMaketResetBtn);
		// The expected text is built from the game's own message table with the argument 1.
		PopupControl more = Popup(Data.GetString_MSG("STRING_MSG_ALERT_RESET_LEVEL_SHORTFALL", 1));
		GameSession.Click(more.CancelButton);
		// Cancelling the second press spends nothing more than the first reset's 50.
		Assert.Equal(cash - 50, record.Cash);

		GameSession.Click(town.CommonShop.transform.Find("BackBtn"));
		Assert.True(GameSession.Until(() => town.CommonShop == null));
		// Cash and the day's reset count are put back, and the test waits for the client to show
		// the old cash.
		record.Cash = cash;
		record.ShopResets.Remove(shop);
		UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
		Assert.True(GameSession.Until(() => Idle() && GAME.GetInstance().accountInfo.nCash == cash));
	}

	[Fact]
	public void TheSpecialDrawAtTheMaximumGivesARareSoulForSure()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		// max is the draw count at which a rare soul is sure; whole is the number of parts that
		// the sure draw adds, as checked later.
		int max = Data.GetConstInt("DEF_GACHASTORE_SPEICAL_COUNT_01"), whole = Data.GetConstInt("DEF_GACHA_SOUL_COUNT_STAR_01");
		int cash = record.Cash, count = record.SpecialGachaCount, premiumFreeAt = record.PremiumFreeAt;
		// Every soul's parts are saved by position, so the end of the test can restore them in the
		// same order.
		int[] parts = record.Souls.Select(s => s.Parts).ToArray();

		// The record two draws short of the maximum: the first draw's answer tells the screen the
		// next one is sure.
		record.SpecialGachaCount = max - 2;
		// Ensures at least 200 crystal for the paid draw: 80 becomes 200, while 500 stays 500.
		record.Cash = Math.Max(cash, 200);
		UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
		// The refresh must land before the gacha opens, or the page would show the old balance.
		Assert.True(GameSession.Until(() => Idle() && GAME.GetInstance().accountInfo.nCash == record.Cash), "no crystal");
		GameSession.Click(SideBtnControl.GetInstance().TreasureBoxBtn);
		GachaControl gacha = null;
		Assert.True(GameSession.Until(() => (gacha = Find<GachaControl>()) != null), "no gacha screen");
		GameSession.Click(gacha.SpecialBtnGO.transform);
		Transform draw = gacha.SpecialGachaPageGO.transform.Find("Right/SpecialDrawEnaBtn");
		UILabel sure = gacha.SpecialGachaPageGO.transform.Find("Right/Label1").GetComponent<UILabel>();
		GameSession.Click(draw);
		ShopGachaResultControl result = null;
		Assert.True(GameSession.Until(() => (result = Find<ShopGachaResultControl>()) != null), "no draw result");
		Assert.Equal(max - 1, record.SpecialGachaCount);
		Assert.True(GameSession.Until(() => sure.text == "This draw brings a rare soul for sure."), sure.text);
		GameSession.Click(result.ExitBtn);
		Assert.True(GameSession.Until(() => Find<ShopGachaResultControl>() == null), "the draw's result stayed open");
		// Parts are snapshotted after the first draw, so the comparison below sees only what the
		// sure draw gave.
		int[] before = record.Souls.Select(s => s.Parts).ToArray();

		// The free draw is used: this one is paid at the page's price, the GACHA table's.
		UILabel price = gacha.SpecialGachaPageGO.transform.Find("Right/PriceEnaSprite/PriceLabel").GetComponent<UILabel>();
		Assert.Equal(Data.GetInstance().GACHA_Dic[3][4], price.text);
		int paid = record.Cash;
		GameSession.Click(draw);
		GachaResultControl soul = null;
		Assert.True(GameSession.Until(() => (soul = Find<GachaResultControl>()) != null), "no rare soul shown");
		// Reaching the maximum starts the counter over at 0.
		Assert.Equal(0, record.SpecialGachaCount);
		Assert.Equal(paid - int.Parse(price.text), record.Cash);
		// Compares each soul's parts with the snapshot at the same index; First fails the test if
		// no soul changed.
		SoulRecord got = record.Souls.First(s => s.Parts != before[record.Souls.IndexOf(s)]);
		Assert.Equal(before[record.Souls.IndexOf(got)] + whole, got.Parts);
		Assert.Equal(Data.GetString_NAMING(Data.GetInstance().SOUL_Dic[got.SoulId][0]), soul.ItemName.text);
		// With the counter back at 0, the label again counts max - 1 draws to the next sure soul.
		Assert.True(GameSession.Until(() => sure.text == "A rare soul for sure after " + (max - 1) + " more draws."), sure.text);
		GameSession.Click(soul.NextButton);
		GameSession.Click(Find<ShopGachaResultControl>().ExitBtn);
		// Close goes back to the gacha's main page, then closes it.
		GameSession.Click(gacha.transform.Find("CloseBtn"));
		GameSession.Click(gacha.transform.Find("CloseBtn"));
		Assert.True(GameSession.Until(() => Find<GachaControl>() == null && Find<ShopGachaResultControl>() == null), "the gacha stayed open");

		// Restores parts by index, so this relies on Souls keeping its order and length during the
		// test.
		for (int i = 0; i < parts.Length; i++)
			record.Souls[i].Parts = parts[i];
		record.SpecialGachaCount = count;
		record.PremiumFreeAt = premiumFreeAt;
		record.Cash = cash;
		UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
		Assert.True(GameSession.Until(() => Idle() && GAME.GetInstance().accountInfo.nCash == cash));
	}

	[Fact]
	public void SoulPartsGroundAtTheBlackMarketBuyItsGoods()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		AnimateUI town = AnimateUI.GetInstance();
		// rate is the soul dust paid for each ground part; keys and dust are saved so they can be
		// restored.
		int rate = Data.GetConstInt("DEF_BLACKMARKET_POWDOR_NUM"), keys = record.Key, dust = record.Point("blackmarket_point");

		// Five parts of the character's soul not yet activated, given through the record and
		// reloaded with the game's own soul list request, which opens the souls screen.
		SoulRecord soul = record.Souls.First(s => !s.Passive && s.Cid == record.Character(0).Cid && s.Level == 0);
		soul.Parts = 5;
		// Soul list data only reaches the client through this request; its answer opens the souls
		// window, which is closed again at once.
		UINetManager.GetInstance().RequestSoulList(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
		Assert.True(GameSession.Until(() => SoulControl.GetInstance() != null && SoulControl.GetInstance().SoulWindow.activeSelf));
		GameSession.Click(SoulControl.GetInstance().SoulFunc.CloseBtn.GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => SoulControl.GetInstance() == null && town.SoulWindow == null));

		GameSession.Click(SideBtnControl.GetInstance().BlackMarketBtn);
		Assert.True(GameSession.Until(() => town.CommonShop != null && Idle()));
		GameSession.Click(town.CommonShop.GetComponent<CommonShopMain>().SoulGrindBtn);
		SoulGrindControl grind = SoulGrindControl.GetInstance();
		GrindSoulCardInfo card = grind.AddSoulItem.GetComponentsInChildren<GrindSoulCardInfo>().Single();
		Assert.Equal("Stone Warden", card.SoulName.text);
		// No part is chosen yet out of the five the soul holds.
		Assert.Equal("0/5", card.SoulPartsCnt.text);
		// Four clicks choose four of the five parts.
		for (int i = 0; i < 4; i++)
			GameSession.Click(card);
		// Held, the card adds the last part and stops at the soul's five.
		card.SendMessage("OnPress", true);
		// The condition never holds, so Until simply lets the game run to its limit of 20 while
		// the press stays held and keeps adding parts.
		GameSession.Until(() => false, 20);
		card.SendMessage("OnPress", false);
		// The held press stops at the soul's five parts instead of going past them.
		Assert.Equal("5/5", card.SoulPartsCnt.text);
		// The dust shown is parts times rate; with a rate of 4, five parts would show 20.
		Assert.Equal((5 * rate).ToString(), grind.GetMarketPoint.text);

		GameSession.Click(grind.GrindBtn);
		ShopGachaResultControl result = null;
		Assert.True(GameSession.Until(() => (result = Find<ShopGachaResultControl>()) != null));
		Assert.Equal("Gained " + 5 * rate + " soul dust.", result.BackgroundSmall.transform.Find("MessageLabel").GetComponent<UILabel>().text);
		// Grinding uses up all five parts on the record.
		Assert.Equal(0, soul.Parts);
		Assert.Equal(dust + 5 * rate, record.Point("blackmarket_point"));
		Assert.Equal((dust + 5 * rate).ToString(), town.HomeUpperBtn.GetComponentInChildren<PointData>().transform.Find("SoulDust").GetComponent<UILabel>().text);
		// A soul with no parts left drops out of the grind list.
		Assert.Empty(grind.AddSoulItem.GetComponentsInChildren<GrindSoulCardInfo>());
		CommonResultItemCell cell = null;
		Assert.True(GameSession.Until(() => (cell = Find<CommonResultItemCell>()) != null));
		// The result cell's caption is built the way the game builds item captions, from this item
		// id and the dust amount.
		Assert.Equal(ItemSharedControl.MakeItemCaption(303000037, 5 * rate), cell.ItemName.text);
		GameSession.Click(result.ExitBtn);
		GameSession.Click(grind.CloseBtn);
		Assert.True(GameSession.Until(() => SoulGrindControl.GetInstance() == null && Find<ShopGachaResultControl>() == null));

		// The dust buys ten keys for 50.
		CommonShopItem key = Find<CommonShopItem>(i => i.ItemName.text == "Key");
		Assert.Equal("50", key.Value.text);
		GameSession.Click(key);
		// The key trade costs 50 dust, as the confirm text says.
		GameSession.Click(Popup("Trade 50 soul dust for Key?").ConfirmButton);
		Popup(Data.GetString_MSG("STRING_MSG_SHOP_BUY_SUCCESS")).ClosePopup();
		// One trade gives ten keys, counted on the record's Key field.
		Assert.Equal(keys + 10, record.Key);
		Assert.Equal(dust + 5 * rate - 50, record.Point("blackmarket_point"));
		Assert.Equal(record.Point("blackmarket_point"), GAME.GetInstance().accountInfo.nBlackMarketPoint);
		// The black market's own point label must agree with the record after the trade.
		Assert.Equal(record.Point("blackmarket_point").ToString(), town.HomeUpperBtn.GetComponentInChildren<PointData>().CommonShopPoint.text);

		GameSession.Click(town.CommonShop.transform.Find("BackBtn"));
		Assert.True(GameSession.Until(() => town.CommonShop == null));
		record.Key = keys;
		record.Points["blackmarket_point"] = dust;
		record.ShopBuys.Remove(802);
		UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
		// The wait compares nPvePoint with the restored key count and nBlackMarketPoint with the
		// restored dust.
		Assert.True(GameSession.Until(() => Idle() && GAME.GetInstance().accountInfo.nPvePoint == keys && GAME.GetInstance().accountInfo.nBlackMarketPoint == dust));
	}
}
