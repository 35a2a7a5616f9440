using System.Linq;
using CALRERO;
using Servers.Web;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class InventoryTests
{
	const int BronzeSword = 101000101, IronSword = 101000201, LeatherCap = 110000100, Potion = 302000001, Cape = 120000101;

	readonly GameSession session;

	public InventoryTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// The Town's weapon button opens the inventory on the swords the server gives the account; one
	/// goes on (the server wears it, the hero's weapon slot shows it) and the other is sold (its
	/// price goes to the gold, the server forgets it).
	/// </summary>
	[Fact]
	public void EquipsOneSwordAndSellsTheOther()
	{
		ItemRecord[] swords = OpenWithSwords();
		PlayerRecord record = session.Record;
		InventoryControl inventory = InventoryControl.GetInstance();
		Assert.Equal("Weapons", inventory.InventoryTitle.text);
		UILabel count = inventory.Equip.GetComponent<EquipControl>().m_kCntObject.transform.Find("Label").GetComponent<UILabel>();
		int held = int.Parse(count.text.Replace(" / 100", string.Empty));

		Assert.Equal("Bronze Sword", Cell(swords[0]).Name.text);
		EquipItemInfo popup = Tap(swords[0]);
		Assert.Equal("Bronze Sword", popup.Title.text);
		Assert.Equal("300", popup.SellPrice.text);
		// The sword worn till now (a new hero's first one) goes back to the bag.
		bool wearing = GAME.GetInstance().accountInfo.convertCharData().weaponIDGL.ID != 0;
		Equip(popup, swords[0]);
		EquipSlotInfo weaponSlot = inventory.CharacterInfo.GetComponent<CharacterInfoControl>().EquipSlot.GetComponent<EquipSlotControl>().EquipSlot[4].GetComponent<EquipSlotInfo>();
		Assert.Equal(swords[0].Seq, weaponSlot.SlotItem.nInvenSeq);
		Assert.Contains(GAME.GetInstance().getSelectedCharacterInfo().stItemList, i => i.nInvenSeq == swords[0].Seq && i.bEqiup);

		int gold = record.Gold;
		popup = Tap(swords[1]);
		Assert.Equal("Equipped", inventory.EquipItemInfo.GetComponent<EquipItemInfo>().IsEquip.text);
		GameSession.Click(popup.SellBtn.GetComponent<UIButton>());
		PopupControl ask = Object.FindObjectOfType<PopupControl>();
		Assert.Equal("Sell Iron Sword for 500 gold?", ask.PopupContent.text);
		GameSession.Click(ask.ConfirmButton);
		Assert.True(GameSession.Until(() => !Listed(swords[1])));
		Assert.Equal(gold + 500, record.Gold);
		Assert.DoesNotContain(swords[1], record.Items);
		Assert.Equal(held - (wearing ? 1 : 2) + " / 100", count.text);
		Assert.Equal(record.Gold.ToString(), AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().transform.Find("Gold").GetComponent<UILabel>().text);
		AchievementRewardControl reward = Object.FindObjectOfType<AchievementRewardControl>();
		Assert.Equal("500 Gold", reward.RewardItem.ItemName.text);
		// Holding the reward's icon shows its tooltip; letting go closes it.
		reward.RewardItem.ItemTooltip.SendMessage("OnPress", true);
		ItemTooltipControl tooltip = Object.FindObjectOfType<ItemTooltipControl>();
		Assert.Equal("Gold", tooltip.Index[0].text);
		Assert.Equal(record.Gold.ToString(), tooltip.Value[1].text);
		reward.RewardItem.ItemTooltip.SendMessage("OnPress", false);
		GameSession.Until(() => false, 12);
		Assert.Null(Object.FindObjectOfType<ItemTooltipControl>());
		GameSession.Click(reward);
		Close();
	}

	/// <summary>
	/// The worn sword's popup (shown beside another sword's) enchants it for the gold of its
	/// ITEM_ENCHANT row, which the enchant window shows, and takes it off.
	/// </summary>
	[Fact]
	public void EnchantsTheWornSwordForItsRowsGoldAndTakesItOff()
	{
		ItemRecord[] swords = OpenWithSwords();
		PlayerRecord record = session.Record;
		InventoryControl inventory = InventoryControl.GetInstance();
		Equip(Tap(swords[0]), swords[0]);
		Tap(swords[1]);
		EquipItemInfo worn = inventory.EquipItemInfo.GetComponent<EquipItemInfo>();
		// Worn gear is not sold: its popup shows the level it asks instead of a price.
		Assert.Null(worn.SellBtn);
		Assert.Equal("Level required [1EFF00]1[-]", worn.EquipLevel.text);
		GameSession.Click(worn.m_kEventGroup[0].transform.Find("Enchant").GetComponent<UIButton>());
		Transform enchant = inventory.EnchantInfo.transform;
		Assert.Equal("1000", enchant.Find("EnchantBtn/Gold").GetComponent<UILabel>().text);

		int gold = record.Gold;
		GameSession.Click(enchant.Find("EnchantBtn").GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => swords[0].Level == 1 && enchant.Find("EnchantBtn/Gold").GetComponent<UILabel>().text == "2000"));
		Assert.Equal(gold - 1000, record.Gold);
		Assert.Equal(1, GAME.GetInstance().getSelectedCharacterInfo().GetItemToSeq(swords[0].Seq).nEnchantLevel);
		Transform result = AnimateUI.GetInstance().transform.Find("UI_ItemResult(Clone)");
		Assert.Equal("The weapon is enchanted.", result.Find("Success").GetComponent<UILabel>().text);
		GameSession.Click(result.Find("ConfirmBtn").GetComponent<UIButton>());
		GameSession.Click(enchant.Find("CloseBtn").GetComponent<UIButton>());

		GameSession.Click(worn.m_kEventGroup[0].transform.Find("Unequip").GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => Listed(swords[0])));
		Assert.Equal(0, swords[0].EquipCid);
		Assert.Null(GAME.GetInstance().getSelectedCharacterInfo().GetItemToSeq(swords[0].Seq));
		Close();
	}

	/// <summary>
	/// The Town's armor button opens the inventory on the worn cap (a new hero wears a piece in each
	/// armor place), showing the defence of its ITEM_ENCHANT_ARM row and the next level's gain; its
	/// enchant steps count up on the screen and reach the server, for the gold of their
	/// ITEM_ENCHANT_ARM rows, when the player turns to the body's tab.
	/// </summary>
	[Fact]
	public void EnchantsTheCapInTheArmorTab()
	{
		session.EnterTown();
		UINetManager.GetInstance().OnRequestTutorialEnd(GAME.CurrentAID);
		Assert.True(GameSession.Until(() => GAME.GetInstance().m_bTutorial));
		PlayerRecord record = session.Record;
		ItemRecord cap = record.Items.Single(i => i.ItemId == LeatherCap);
		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.InventoryBtn);
		Assert.True(GameSession.Until(() => InventoryControl.GetInstance() != null && InventoryControl.GetInstance().m_kArmorInfo.activeSelf));
		InventoryControl inventory = InventoryControl.GetInstance();
		Transform armor = inventory.m_kArmorInfo.transform;
		Assert.Equal("Armor", inventory.InventoryTitle.text);
		Assert.Equal("Leather Cap", armor.Find("Name").GetComponent<UILabel>().text);

		int level = cap.Level, gold = record.Gold;
		Transform defence = armor.Find("Options/Option1");
		Assert.Equal(new[] { "Defense", (10 + 5 * level).ToString(), "+ 5" }, new[] { "Name", "Value", "Next" }.Select(n => defence.Find(n).GetComponent<UILabel>().text));
		int price = int.Parse(armor.Find("Material/Gold/Value").GetComponent<UILabel>().text);
		GameSession.Click(armor.Find("Buttons/Enchant").GetComponent<UIButton>());
		Assert.Equal((level + 1) / 5f, armor.Find("Gauge").GetComponent<UISprite>().fillAmount);
		Assert.Equal(level, cap.Level);
		GameSession.Click(inventory.Equip.GetComponent<EquipControl>().TabGrid[1].transform.GetChild(1).GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => cap.Level == level + 1));
		Assert.Equal(gold - price, record.Gold);
		Assert.Equal("Leather Tunic", armor.Find("Name").GetComponent<UILabel>().text);
		Close();
	}

	/// <summary>
	/// The cap, enchanted to level 5 by the game's armor enchant request, evolves with the armor
	/// tab's evolve button for the gold of its level 5 ITEM_ENCHANT_ARM row: the tab shows it at grade
	/// 2 level 0 with the defence of that row, the hero's defence and hit points rise by the rows'
	/// difference, and it enchants again for the grade 2 row's gold. The record gets back its cap and
	/// gold.
	/// </summary>
	[Fact]
	public void EvolvesTheCapInTheArmorTab()
	{
		session.EnterTown();
		UINetManager.GetInstance().OnRequestTutorialEnd(GAME.CurrentAID);
		PlayerRecord record = session.Record;
		ItemRecord cap = record.Items.Single(i => i.ItemId == LeatherCap);
		int level = cap.Level, gold = record.Gold;
		OptionRecord[] options = cap.BaseOptions.ToArray();
		record.Gold = 100000;
		UINetManager.GetInstance().OnRequestItemEnchantArmor(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, cap.Seq, 5 - level);
		Assert.True(GameSession.Until(() => GAME.GetInstance().m_bTutorial && GAME.GetInstance().getSelectedCharacterInfo().GetItemToSeq(cap.Seq).nEnchantLevel == 5 && GameSession.Idle()));
		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.InventoryBtn);
		Assert.True(GameSession.Until(() => InventoryControl.GetInstance() != null && InventoryControl.GetInstance().m_kArmorInfo.activeSelf));
		Transform armor = InventoryControl.GetInstance().m_kArmorInfo.transform;
		Transform defence = armor.Find("Options/Option1");
		Assert.Equal("35", defence.Find("Value").GetComponent<UILabel>().text);
		int slot = GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1;
		CharStatManager stats = GAME.GetInstance().GetComponent<CharStatManager>();
		int before = stats.CharStat[slot].DEFENCE_POINT, hp = stats.CharStat[slot].HP, paid = record.Gold;
		int price = int.Parse(armor.Find("Material/Gold/Value").GetComponent<UILabel>().text);
		Assert.Equal(2000, price);

		GameSession.Click(armor.Find("Buttons/Evolve").GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => cap.Grade == 2 && GameSession.Idle() && armor.Find("TitleGrade").GetComponent<UISprite>().spriteName == "equip_title_grade02"));
		Assert.Equal(0, cap.Level);
		Assert.Equal(new[] { "Defense", "40", "+ 5" }, new[] { "Name", "Value", "Next" }.Select(n => defence.Find(n).GetComponent<UILabel>().text));
		Assert.Equal(new[] { before + 5, hp + 25 }, new[] { stats.CharStat[slot].DEFENCE_POINT, stats.CharStat[slot].HP });
		Assert.Equal(paid - price, record.Gold);
		Transform result = AnimateUI.GetInstance().transform.Find("UI_ItemResult(Clone)");
		Assert.Equal("The armor has evolved.", result.Find("Success").GetComponent<UILabel>().text);
		GameSession.Click(result.Find("ConfirmBtn").GetComponent<UIButton>());

		// Enchanted again: the step reaches the server when the player turns to the body's tab.
		paid = record.Gold;
		price = int.Parse(armor.Find("Material/Gold/Value").GetComponent<UILabel>().text);
		Assert.Equal(1000, price);
		GameSession.Click(armor.Find("Buttons/Enchant").GetComponent<UIButton>());
		Assert.Equal("45", defence.Find("Value").GetComponent<UILabel>().text);
		GameSession.Click(InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().TabGrid[1].transform.GetChild(1).GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => cap.Level == 1 && GameSession.Idle()));
		Assert.Equal(2, cap.Grade);
		Assert.Equal(paid - price, record.Gold);
		Assert.Equal(45, cap.BaseOptions[0].Value);
		Close();

		cap.Level = level;
		cap.Grade = 1;
		cap.BaseOptions.Clear();
		cap.BaseOptions.AddRange(options);
		record.Gold = gold;
		UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
		Assert.True(GameSession.Until(() => GAME.GetInstance().getSelectedCharacterInfo().GetItemToSeq(cap.Seq).nEnchantGrade == 1 && GameSession.Idle()));
		GAME.GetInstance().ChangeStat();
	}

	/// <summary>
	/// The weapon bag's cape tab lists the potions; the popup's Make button asks to make a cape from
	/// the ten its ITEM_USE row asks, and the server spends them for the row's Traveler's Cape, which
	/// the bag shows as made. The record gets back its potions and loses the cape.
	/// </summary>
	[Fact]
	public void MakesACapeFromPotionsInTheBag()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		UINetManager.GetInstance().OnRequestTutorialEnd(GAME.CurrentAID);
		ItemRecord potions = record.Items.Find(i => i.ItemId == Potion);
		int had = potions == null ? 0 : potions.Count;
		session.Web.Grant(record, Potion, 12);
		potions = record.Items.Find(i => i.ItemId == Potion);
		int[] capes = record.Items.Where(i => i.ItemId == Cape).Select(i => i.Seq).ToArray();
		// What the game's bag holds of the potions.
		System.Func<int> held = () =>
		{
			Item item = GAME.GetInstance().ItemMgr.GetItemToSeq(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, potions.Seq);
			return item == null ? 0 : item.nItemCnt;
		};
		UINetManager.GetInstance().OnRequestItemInfo(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
		Assert.True(GameSession.Until(() => GAME.GetInstance().m_bTutorial && held() == potions.Count));
		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.WeaponBtn);
		Assert.True(GameSession.Until(() => InventoryControl.GetInstance() != null && InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().TabGrid[0].transform.childCount > 1));
		InventoryControl inventory = InventoryControl.GetInstance();
		// The bag opens on its first tab a frame later; then the player turns to the capes.
		GameSession.Until(() => false, 5);
		GameSession.Click(inventory.Equip.GetComponent<EquipControl>().TabGrid[0].transform.GetChild(1).GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => Cells().Any(c => c.ItemInfo != null && c.ItemInfo.nInvenSeq == potions.Seq)));
		GameSession.Click(Cells().Single(c => c.ItemInfo.nInvenSeq == potions.Seq));
		GameSession.Until(() => false, 2);
		EquipItemInfo popup = inventory.InventoryItemInfo.GetComponent<EquipItemInfo>();
		Transform actions = popup.m_kEventGroup[1].transform;
		Assert.Equal(new[] { "Make True", "Where to Find False", "Sell True" }, new[] { "Make", "Route", "Sell" }.Select(n => actions.Find(n).GetComponentInChildren<UILabel>().text + " " + actions.Find(n).GetComponent<UIButton>().isEnabled));

		GameSession.Click(actions.Find("Make").GetComponent<UIButton>());
		PopupControl ask = Object.FindObjectOfType<PopupControl>();
		Assert.Equal("Make a cape from 10 of your " + potions.Count + "?", ask.PopupContent.text);
		GameSession.Click(ask.ConfirmButton);
		Assert.True(GameSession.Until(() => inventory.EquipItemInfo != null && GameSession.Idle()));
		EquipItemInfo made = inventory.EquipItemInfo.GetComponent<EquipItemInfo>();
		Assert.Equal("Traveler's Cape", made.Title.text);
		Assert.Equal("Done", made.CompleteInfo.GetComponentInChildren<UILabel>().text);
		Assert.Equal(had + 2, potions.Count);
		Assert.Equal(had + 2, held());
		ItemRecord cape = record.Items.Single(i => i.ItemId == Cape && !capes.Contains(i.Seq));
		Assert.Equal(cape.Seq, made.ItemData.nInvenSeq);
		Assert.True(Listed(cape));
		GameSession.Click(made.m_kEventGroup[0].transform.GetChild(1).GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => inventory.EquipItemInfo == null));
		Close();

		record.Items.Remove(cape);
		potions.Count = had;
		if (had == 0)
			record.Items.Remove(potions);
		UINetManager.GetInstance().OnRequestItemInfo(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
		Assert.True(GameSession.Until(() => held() == had));
	}

	/// <summary>
	/// The server gives the account a Bronze and an Iron Sword (as a reward would) and the game
	/// reloads its bag; the game's tutorial-end request marks the tutorial done, which unlocks the
	/// Town's weapon button, and the button opens the inventory on them.
	/// </summary>
	ItemRecord[] OpenWithSwords()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		UINetManager.GetInstance().OnRequestTutorialEnd(GAME.CurrentAID);
		ItemRecord[] swords = { new ItemRecord { Seq = record.NextSeq(), ItemId = BronzeSword }, new ItemRecord { Seq = record.NextSeq(), ItemId = IronSword } };
		record.Items.AddRange(swords);
		UINetManager.GetInstance().OnRequestItemInfo(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
		Assert.True(GameSession.Until(() => GAME.GetInstance().m_bTutorial && GAME.GetInstance().ItemMgr.GetItemToSeq(E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP, swords[1].Seq) != null));
		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.WeaponBtn);
		Assert.True(GameSession.Until(() => InventoryControl.GetInstance() != null && Listed(swords[0]) && Listed(swords[1])));
		return swords;
	}

	static void Equip(EquipItemInfo popup, ItemRecord sword)
	{
		GameSession.Click(popup.EquipBtn.GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => !Listed(sword)));
		Assert.Equal(GAME.GetInstance().getSelectedCharacterInfo().nCID, sword.EquipCid);
	}

	/// <summary>The cells of the item list (the list plug-in builds one a row).</summary>
	static InventoryItemInfo[] Cells()
	{
		return InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().ItemGrid.GetComponentsInChildren<InventoryItemInfo>();
	}

	static bool Listed(ItemRecord sword)
	{
		return Cells().Any(c => c.ItemInfo.nInvenSeq == sword.Seq);
	}

	static InventoryItemInfo Cell(ItemRecord sword)
	{
		return Cells().Single(c => c.ItemInfo.nInvenSeq == sword.Seq);
	}

	/// <summary>A tap on the sword's cell, which opens its popup (and the worn one's beside it).</summary>
	static EquipItemInfo Tap(ItemRecord sword)
	{
		GameSession.Click(Cell(sword));
		GameSession.Until(() => false, 2);
		return InventoryControl.GetInstance().InventoryItemInfo.GetComponent<EquipItemInfo>();
	}

	static void Close()
	{
		GameSession.Click(InventoryControl.GetInstance().ReturnBtn.GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Inventory == null));
	}
}
