using System.Linq;
using CALRERO;
using Servers.Web;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class CraftingTests
{
	const int BronzeSword = 101000101, IronSword = 101000201, Stone = 304000101, Cape = 120000101, Ring = 130000101, Potion = 302000001, LeatherCap = 110000100;

	readonly GameSession session;

	public CraftingTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// The worn grade 5 sword's Refine button opens the refining screen on its options; the spare
	/// grade 5 sword of the list and a refining stone are spent, and the attack option's experience
	/// (120 of the 100 its level asks) takes it to level 1.
	/// </summary>
	[Fact]
	public void RefinesTheWornSwordWithASpareOne()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		ItemRecord sword = RefinableSword(record, 0);
		ItemRecord spare = new ItemRecord { Seq = record.NextSeq(), ItemId = IronSword, Grade = 5 };
		OpenBag(() => session.Web.Grant(record, Stone, 1), sword, spare);
		int stones = Stones(record);
		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.WeaponBtn);
		Assert.True(GameSession.Until(() => Cell(sword.Seq) != null));
		GameSession.Click(Cell(sword.Seq));
		GameSession.Click(Popup().EquipBtn.GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => sword.EquipCid != 0 && Cell(sword.Seq) == null));

		// The refining screen (its class is the game's internal one): title, list, preview, button.
		Transform refining = OpenRefining(spare);
		Assert.Equal("Bronze Sword", refining.Find("Title").GetComponent<UILabel>().text);
		RefineMatItem[] cells = refining.GetComponentsInChildren<RefineMatItem>();
		Assert.Equal(spare.Seq, cells.Single().GetMaterialItem().nInvenSeq);
		GameSession.Click(cells[0]);
		Assert.Equal("+10", refining.Find("Refining/Value/After").GetComponent<UILabel>().text);
		GameSession.Click(refining.Find("RefiningBtn").GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().transform.Find("UI_ItemResult(Clone)") != null));
		Transform result = AnimateUI.GetInstance().transform.Find("UI_ItemResult(Clone)");
		Assert.Equal("The option went up a level.", result.Find("Success").GetComponent<UILabel>().text);
		Assert.Null(record.Item(spare.Seq));
		Assert.Equal(stones - 1, Stones(record));
		Assert.Equal(1, sword.RandomOptions[0].Level);
		Assert.Equal(20, sword.RandomOptions[0].Exp);
		Assert.Equal(10, sword.RandomOptions[0].AddValue);
		Assert.True(GameSession.Until(() => refining.Find("RefiningBtn").gameObject.activeSelf));
		Assert.Equal("RefineLv. 1", refining.Find("Options/Option1/Level").GetComponent<UILabel>().text);
		Assert.Empty(refining.GetComponentsInChildren<RefineMatItem>());
		GameSession.Click(result.Find("ConfirmBtn").GetComponent<UIButton>());
		GameSession.Click(refining.Find("CloseBtn").GetComponent<UIButton>());
		Close();
	}

	/// <summary>
	/// Refining the worn sword's Health option with exactly the 100 experience its level asks takes
	/// it to level 1 with none left over: the result window opens on the level gained. The sword is
	/// worn through the record, in place of the hero's weapon, and taken back.
	/// </summary>
	[Fact]
	public void RefiningExactlyToALevelShowsTheResult()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		long cid = GAME.GetInstance().getSelectedCharacterInfo().nCID;
		ItemRecord worn = record.Items.FirstOrDefault(i => i.EquipCid == cid && GAME.GetInstance().ItemMgr.GetItemEquipType(i.ItemId) == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON);
		ItemRecord sword = RefinableSword(record, cid);
		ItemRecord spare = new ItemRecord { Seq = record.NextSeq(), ItemId = IronSword, Grade = 5 };
		if (worn != null)
			worn.EquipCid = 0;
		OpenBag(() => session.Web.Grant(record, Stone, 1), sword, spare);
		Wear(sword, true);
		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.WeaponBtn);
		Assert.True(GameSession.Until(() => Cell(spare.Seq) != null));
		Transform refining = OpenRefining(spare);
		GameSession.Click(refining.Find("Options/Option2/Radio").GetComponent<UIButton>());
		GameSession.Click(refining.GetComponentsInChildren<RefineMatItem>().Single(c => c.GetMaterialItem().nInvenSeq == spare.Seq));
		Assert.Equal("+50", refining.Find("Refining/Value/After").GetComponent<UILabel>().text);
		GameSession.Click(refining.Find("RefiningBtn").GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => refining.Find("RefiningBtn").gameObject.activeSelf && GameSession.Idle()));
		Assert.Equal(new[] { 1, 0 }, new[] { sword.RandomOptions[1].Level, sword.RandomOptions[1].Exp });
		Assert.Equal("RefineLv. 1", refining.Find("Options/Option2/Level").GetComponent<UILabel>().text);
		Transform result = AnimateUI.GetInstance().transform.Find("UI_ItemResult(Clone)");
		Assert.NotNull(result);
		Assert.Equal("The option went up a level.", result.Find("Success").GetComponent<UILabel>().text);
		GameSession.Click(result.Find("ConfirmBtn").GetComponent<UIButton>());
		GameSession.Click(refining.Find("CloseBtn").GetComponent<UIButton>());
		Close();

		record.Items.Remove(sword);
		if (worn != null)
			worn.EquipCid = cid;
		Wear(sword, false);
	}

	/// <summary>A grade 5 bronze sword at level 3 with its attack, health and defence options, worn by the character given (0: none).</summary>
	static ItemRecord RefinableSword(PlayerRecord record, long cid)
	{
		ItemRecord sword = new ItemRecord { Seq = record.NextSeq(), ItemId = BronzeSword, Grade = 5, Level = 3, EquipCid = cid };
		sword.RandomOptions.Add(new OptionRecord { Seq = record.NextSeq(), Type = "ParameterType_AP", Value = 30 });
		sword.RandomOptions.Add(new OptionRecord { Seq = record.NextSeq(), Type = "ParameterType_HP", Value = 100 });
		sword.RandomOptions.Add(new OptionRecord { Seq = record.NextSeq(), Type = "ParameterType_DFP", Value = 10 });
		return sword;
	}

	/// <summary>The spare's Refine button in the weapon bag opens the refining screen on the worn weapon.</summary>
	static Transform OpenRefining(ItemRecord spare)
	{
		GameSession.Click(Cell(spare.Seq));
		GameSession.Click(InventoryControl.GetInstance().EquipItemInfo.GetComponent<EquipItemInfo>().m_kEventGroup[0].transform.Find("Refine").GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => InventoryControl.GetInstance().m_kRefiningObject != null));
		return InventoryControl.GetInstance().m_kRefiningObject.transform;
	}

	/// <summary>The game's account refresh shows the hero wearing the item, or not.</summary>
	static void Wear(ItemRecord item, bool worn)
	{
		UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
		Assert.True(GameSession.Until(() => GameSession.Idle() && (GAME.GetInstance().getSelectedCharacterInfo().GetItemToSeq(item.Seq) != null) == worn));
	}

	/// <summary>
	/// In the weapon bag's cape tab the grade disassembly (grade 1, checked on a first visit) shows
	/// what two capes break into and its gold, then breaks them into refining stones.
	/// </summary>
	[Fact]
	public void BreaksDownCapesByGrade()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		ItemRecord[] capes = { new ItemRecord { Seq = record.NextSeq(), ItemId = Cape }, new ItemRecord { Seq = record.NextSeq(), ItemId = Cape } };
		OpenBag(null, capes);
		int stones = Stones(record), gold = record.Gold;
		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.WeaponBtn);
		Assert.True(GameSession.Until(() => InventoryControl.GetInstance() != null && Equip().TabGrid[0].transform.childCount > 1));
		GameSession.Click(Equip().TabGrid[0].transform.GetChild(1).GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => Cell(capes[1].Seq) != null));
		GameSession.Click(Equip().DissambleBtn.GetComponent<UIButton>());
		GradeSellControl grades = InventoryControl.GetInstance().GradeSellPopup.GetComponent<GradeSellControl>();
		Assert.True(grades.InventoryGradeBtns[0].value);
		GameSession.Click(grades.SellBtn.GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => Object.FindObjectOfType<ItemSmelt>() != null));

		ItemSmelt smelt = Object.FindObjectOfType<ItemSmelt>();
		Assert.Equal("200", smelt.m_kCostLabel.text);
		CommonResultItemCell made = smelt.m_kItemCtrl.GetComponentInChildren<CommonResultItemCell>();
		Assert.Equal("Refining Stone", made.ItemName.text);
		Assert.Equal("x4", made.SoulPartsCnt.text);
		Assert.Equal(2, record.Items.Count(i => i.ItemId == Cape));
		GameSession.Click(smelt.transform.Find("SmeltBtn").GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => Object.FindObjectOfType<CommonReward>() != null));
		Assert.DoesNotContain(record.Items, i => i.ItemId == Cape);
		Assert.Equal(stones + 4, Stones(record));
		Assert.Equal(gold - 200, record.Gold);
		Assert.Null(Cell(capes[0].Seq));
		Assert.Equal(stones + 4, GAME.GetInstance().ItemMgr.GetItemToID(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, Stone).nItemCnt);
		GameSession.Click(Object.FindObjectOfType<CommonReward>().OkBtn);
		Close();
	}

	/// <summary>
	/// The weapon bag's grade sale sells every unworn grade 1 weapon at its price.
	/// </summary>
	[Fact]
	public void SellsSwordsByGrade()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		OpenBag(null, new ItemRecord { Seq = record.NextSeq(), ItemId = BronzeSword }, new ItemRecord { Seq = record.NextSeq(), ItemId = IronSword });
		ItemRecord[] sold = record.Items.Where(i => i.EquipCid == 0 && i.Grade == 1 && (i.ItemId == BronzeSword || i.ItemId == IronSword)).ToArray();
		int gold = record.Gold, price = sold.Sum(i => i.ItemId == BronzeSword ? 300 : 500);
		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.WeaponBtn);
		Assert.True(GameSession.Until(() => Cell(sold[0].Seq) != null));
		GameSession.Click(Equip().GradeSellBtn.GetComponent<UIButton>());
		GradeSellControl grades = InventoryControl.GetInstance().GradeSellPopup.GetComponent<GradeSellControl>();
		Assert.Equal("Sell by Grade", grades.SellBtn.GetComponentInChildren<UILabel>().text);
		GameSession.Click(grades.SellBtn.GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => record.Gold == gold + price && Cell(sold[0].Seq) == null));
		Assert.True(sold.All(i => record.Item(i.Seq) == null));
		Assert.Equal(price + " Gold", Object.FindObjectOfType<AchievementRewardControl>().RewardItem.ItemName.text);
		// The sale's reward takes a tap once it has been up a second.
		AchievementRewardControl reward = Object.FindObjectOfType<AchievementRewardControl>();
		Assert.True(GameSession.Until(() => { GameSession.Click(reward); return reward == null; }));
		Close();
	}

	/// <summary>
	/// In the armor bag's accessory tab, the worn ring's Modify button (shown beside another grade 3
	/// ring) adds the other ring's option in the option slot picked, beside its attack option, for the
	/// gold of its ITEM_GRADE_ACCESSORY row; the other ring is spent.
	/// </summary>
	[Fact]
	public void ModifiesTheWornRingWithAnother()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		ItemRecord worn = new ItemRecord { Seq = record.NextSeq(), ItemId = Ring, Grade = 3 };
		worn.RandomOptions.Add(new OptionRecord { Seq = record.NextSeq(), Type = "ParameterType_AP", Value = 5 });
		ItemRecord material = new ItemRecord { Seq = record.NextSeq(), ItemId = Ring, Grade = 3 };
		material.RandomOptions.Add(new OptionRecord { Seq = record.NextSeq(), Type = "ParameterType_HP", Value = 50 });
		ItemOptionConvert convert = OpenModification(worn, material, 0);
		Assert.Equal("Modify", convert.m_kTitleLabel.text);
		Assert.Equal("Attack [FFFFFF]5", convert.m_kItemOptionLabels[0].text);
		Assert.Equal("Health [FFFFFF]50", convert.m_kMaterialOptionLabels[0].text);
		int gold = record.Gold;
		// The second option slot, empty, is picked: the material's option is added there.
		GameSession.Click(convert.m_kItemOptionLabels[1].GetComponent<UIButton>());
		Assert.True(convert.m_kSelectSprites[1].enabled);
		GameSession.Click(convert.m_kConvertBtn);
		Assert.True(GameSession.Until(() => convert.m_kItemOptionLabels[1].text == "Health [FFFFFF]50"));
		Assert.Equal(new[] { "ParameterType_AP", "ParameterType_HP" }, worn.RandomOptions.Select(o => o.Type));
		Assert.Null(record.Item(material.Seq));
		Assert.Equal(gold - 500, record.Gold);
		Assert.Null(Cell(material.Seq));
		GameSession.Click(convert.transform.Find("CloseBtn").GetComponent<UIButton>());
		Close();
	}

	/// <summary>
	/// The worn ring's Swap Options button trades its options for the other ring's two, for the
	/// gold of each option it takes; the other ring keeps the worn one's option.
	/// </summary>
	[Fact]
	public void SwapsTheWornRingsOptionsWithAnothers()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		ItemRecord worn = new ItemRecord { Seq = record.NextSeq(), ItemId = Ring, Grade = 3 };
		worn.RandomOptions.Add(new OptionRecord { Seq = record.NextSeq(), Type = "ParameterType_AP", Value = 5 });
		ItemRecord other = new ItemRecord { Seq = record.NextSeq(), ItemId = Ring, Grade = 3 };
		other.RandomOptions.Add(new OptionRecord { Seq = record.NextSeq(), Type = "ParameterType_HP", Value = 50 });
		other.RandomOptions.Add(new OptionRecord { Seq = record.NextSeq(), Type = "ParameterType_DFP", Value = 7 });
		ItemOptionConvert convert = OpenModification(worn, other, 1);
		Assert.Equal("Swap Options", convert.m_kTitleLabel.text);
		int gold = record.Gold;
		GameSession.Click(convert.m_kConvertBtn);
		Assert.True(GameSession.Until(() => convert.m_kItemOptionLabels[1].text == "Defense [FFFFFF]7"));
		Assert.Equal("Attack [FFFFFF]5", convert.m_kMaterialOptionLabels[0].text);
		Assert.Equal(new[] { "ParameterType_HP", "ParameterType_DFP" }, worn.RandomOptions.Select(o => o.Type));
		Assert.Equal("ParameterType_AP", other.RandomOptions.Single().Type);
		Assert.Equal(gold - 1000, record.Gold);
		GameSession.Click(convert.transform.Find("CloseBtn").GetComponent<UIButton>());
		Close();
	}

	/// <summary>
	/// The worn ring's option is rerolled from the modification window: it becomes an ITEM_OPTION
	/// accessory option of the ring's tier and grade, in its place, for the gold of one option, and
	/// the window shows it.
	/// </summary>
	[Fact]
	public void RerollsTheWornRingsOption()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		ItemRecord worn = new ItemRecord { Seq = record.NextSeq(), ItemId = Ring, Grade = 4 };
		worn.RandomOptions.Add(new OptionRecord { Seq = record.NextSeq(), Type = "ParameterType_AP", Value = 1 });
		ItemRecord other = new ItemRecord { Seq = record.NextSeq(), ItemId = Ring, Grade = 3 };
		other.RandomOptions.Add(new OptionRecord { Seq = record.NextSeq(), Type = "ParameterType_HP", Value = 50 });
		int seq = worn.RandomOptions[0].Seq;
		ItemOptionConvert convert = OpenModification(worn, other, 0);
		int gold = record.Gold;
		GameSession.Click(convert.transform.Find("RerollBtn").GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().transform.Find("UI_ItemResult(Clone)") != null));
		OptionRecord option = worn.RandomOptions.Single();
		Assert.Equal(seq, option.Seq);
		int[] range = { 60, 80, 6, 8, 8, 10 };
		int at = System.Array.IndexOf(new[] { "ParameterType_HP", "ParameterType_AP", "ParameterType_DFP" }, option.Type) * 2;
		Assert.InRange(option.Value, range[at], range[at + 1]);
		Assert.Equal(gold - 700, record.Gold);
		Assert.NotNull(record.Item(other.Seq));
		ItemManager items = GAME.GetInstance().ItemMgr;
		Assert.Equal(items.GetOptionStrByType(option.Type) + " [7800E6]" + option.Value, convert.m_kItemOptionLabels[0].text);
		Transform result = AnimateUI.GetInstance().transform.Find("UI_ItemResult(Clone)");
		Assert.Equal("The option was modified.", result.Find("Success").GetComponent<UILabel>().text);
		GameSession.Click(result.Find("ConfirmBtn").GetComponent<UIButton>());
		GameSession.Click(convert.transform.Find("CloseBtn").GetComponent<UIButton>());
		Close();
	}

	/// <summary>
	/// A grade 1 ring, as the server grants them (taken from a mail, with a cap from another), shows
	/// its tooltip when its reward icon is held (so does the cap, which has no option rows: its price
	/// sits under the option grid) and is listed in the armor bag's accessory tab; the other items'
	/// tab opens with a potion in the bag (use items are the weapon bag's) and lists nothing. The
	/// record loses the ring, the cap and the potion again.
	/// </summary>
	[Fact]
	public void ListsAGradeOneRingInTheArmorBag()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		AnimateUI town = AnimateUI.GetInstance();
		lock (session.Web)
		{
			WebOps.SendMail(record, 0, "Keeper", "A ring", Ring, 1);
			WebOps.SendMail(record, 0, "Keeper", "A cap", LeatherCap, 1);
		}
		GameSession.Click(town.SideFuncBtn.MailBtn);
		Assert.True(GameSession.Until(() => town.m_kMail != null));
		GameSession.Click(town.m_kMail.transform.Find("AllTakeBtn"));
		CommonReward reward = null;
		Assert.True(GameSession.Until(() => (reward = Object.FindObjectOfType<CommonReward>()) != null));
		CommonResultItemCell[] cells = reward.GetComponentsInChildren<CommonResultItemCell>();
		ItemTooltipTouch icon = cells.Single(c => c.ItemName.text == "Copper Ring").ItemTooltip;
		icon.SendMessage("OnPress", true);
		ItemTooltipControl tooltip = Object.FindObjectOfType<ItemTooltipControl>();
		Assert.Equal("Copper Ring", tooltip.Index[0].text);
		Assert.Equal("Health", tooltip.OptionIndex[0].text);
		Assert.Equal("20", tooltip.OptionValue[0].text);
		Assert.Equal("300", tooltip.SellPrice.text);
		icon.SendMessage("OnPress", false);
		Assert.True(GameSession.Until(() => Object.FindObjectOfType<ItemTooltipControl>() == null));
		icon = cells.Single(c => c.ItemName.text == "Leather Cap").ItemTooltip;
		icon.SendMessage("OnPress", true);
		tooltip = Object.FindObjectOfType<ItemTooltipControl>();
		Assert.Equal("Leather Cap", tooltip.Index[0].text);
		Assert.Equal("0", tooltip.SellPrice.text);
		Assert.Equal(tooltip.OptionGrid.transform.localPosition.y - 52f, tooltip.SellPriceObj.transform.localPosition.y);
		icon.SendMessage("OnPress", false);
		GameSession.Click(reward.OkBtn);
		GameSession.Click(town.m_kMail.transform.Find("CloseBtn"));
		Assert.True(GameSession.Until(() => town.m_kMail == null && Object.FindObjectOfType<CommonReward>() == null));
		ItemRecord ring = record.Items.Last(i => i.ItemId == Ring);
		OpenBag(() => session.Web.Grant(record, Potion, 1), ring);
		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.InventoryBtn);
		Assert.True(GameSession.Until(() => InventoryControl.GetInstance() != null && InventoryControl.GetInstance().m_kArmorInfo.activeSelf));
		GameSession.Click(Equip().TabGrid[0].transform.GetChild(1).GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => Cell(ring.Seq) != null));
		Assert.Equal(1, Cell(ring.Seq).ItemInfo.nEnchantGrade);
		GameSession.Click(Equip().TabGrid[0].transform.GetChild(2).GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => Cell(ring.Seq) == null));
		Assert.Equal("No items here yet.", InventoryControl.GetInstance().noEquipTip.text);
		Close();

		record.Items.Remove(ring);
		record.Items.Remove(record.Items.Last(i => i.ItemId == LeatherCap));
		record.Mails.RemoveAll(m => m.Title == "A ring" || m.Title == "A cap");
		ItemRecord potion = record.Items.Single(i => i.ItemId == Potion);
		if (--potion.Count == 0)
			record.Items.Remove(potion);
		UINetManager.GetInstance().OnRequestItemInfo(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
		Assert.True(GameSession.Until(() => GAME.GetInstance().ItemMgr.GetItemList(E_ITEM_LIST_TYPE.E_ITEM_LIST_ACCESSORY).TrueForAll(i => i.nInvenSeq != ring.Seq)));
	}

	/// <summary>
	/// The armor bag's accessory tab: the first ring goes on, the other is tapped, and the worn
	/// ring's popup beside it opens the modification window in a mode (0 modify, 1 swap).
	/// </summary>
	ItemOptionConvert OpenModification(ItemRecord worn, ItemRecord other, int mode)
	{
		OpenBag(null, worn, other);
		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.InventoryBtn);
		Assert.True(GameSession.Until(() => InventoryControl.GetInstance() != null && InventoryControl.GetInstance().m_kArmorInfo.activeSelf));
		GameSession.Click(Equip().TabGrid[0].transform.GetChild(1).GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => Cell(worn.Seq) != null));
		GameSession.Click(Cell(worn.Seq));
		GameSession.Click(Popup().EquipBtn.GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => worn.EquipCid != 0 && Cell(worn.Seq) == null));
		GameSession.Click(Cell(other.Seq));
		EquipItemInfo wornPopup = InventoryControl.GetInstance().EquipItemInfo.GetComponent<EquipItemInfo>();
		GameSession.Click(wornPopup.m_kEventGroup[0].transform.GetChild(mode).GetComponent<UIButton>());
		return InventoryControl.GetInstance().m_kOptionChange.GetComponent<ItemOptionConvert>();
	}

	/// <summary>
	/// The server gives the account the items (as a reward would) and the game reloads its bag, once
	/// the tutorial is done (which unlocks the Town's bag buttons).
	/// </summary>
	void OpenBag(System.Action grant, params ItemRecord[] items)
	{
		PlayerRecord record = session.Record;
		UINetManager.GetInstance().OnRequestTutorialEnd(GAME.CurrentAID);
		record.Items.AddRange(items.Except(record.Items));
		if (grant != null)
			grant();
		UINetManager.GetInstance().OnRequestItemInfo(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
		int last = items[items.Length - 1].Seq;
		Assert.True(GameSession.Until(() => GAME.GetInstance().m_bTutorial && GAME.GetInstance().ItemMgr.GetItemList(GAME.GetInstance().ItemMgr.GetItemListType(items[0].ItemId)).Exists(i => i.nInvenSeq == last)));
	}

	static int Stones(PlayerRecord record)
	{
		return record.Items.Where(i => i.ItemId == Stone).Sum(i => i.Count);
	}

	static EquipControl Equip()
	{
		return InventoryControl.GetInstance().Equip.GetComponent<EquipControl>();
	}

	/// <summary>The list's cell of the item, or null.</summary>
	static InventoryItemInfo Cell(int seq)
	{
		if (InventoryControl.GetInstance() == null)
			return null;
		return Equip().ItemGrid.GetComponentsInChildren<InventoryItemInfo>().FirstOrDefault(c => c.ItemInfo.nInvenSeq == seq);
	}

	static EquipItemInfo Popup()
	{
		GameSession.Until(() => false, 2);
		return InventoryControl.GetInstance().InventoryItemInfo.GetComponent<EquipItemInfo>();
	}

	static void Close()
	{
		GameSession.Click(InventoryControl.GetInstance().ReturnBtn.GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Inventory == null && Object.FindObjectOfType<WarpointShow>() == null));
	}
}
