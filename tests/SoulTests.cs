using System;
using System.Collections.Generic;
using System.Linq;
using Servers.Web;
using Xunit;

[Collection("Game")]
public class SoulTests
{
	readonly GameSession session;

	public SoulTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// Opens the soul window from the Town's button, or, to show what a test changed on the
	/// server's record, through the game's own soul list request (whose answer opens it).
	/// </summary>
	SoulControl OpenSouls(bool reload = false)
	{
		session.EnterTown();
		if (reload)
			UINetManager.GetInstance().RequestSoulList(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
		else
			GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.SoulBtn);
		Assert.True(GameSession.Until(() => SoulControl.GetInstance() != null && SoulControl.GetInstance().SoulWindow.activeSelf));
		return SoulControl.GetInstance();
	}

	const int EmberCharm = 307000101, EmberRing = 307000102, FlameSigil = 307000103;

	/// <summary>The soul gear the account keeps, given for a test and put back by Dispose.</summary>
	sealed class GearKept : IDisposable
	{
		readonly PlayerRecord record;
		readonly Dictionary<int, int> kept;

		public GearKept(PlayerRecord record, params int[] pieces)
		{
			this.record = record;
			kept = new Dictionary<int, int>(record.SoulEquipItems);
			record.SoulEquipItems.Clear();
			for (int i = 0; i < pieces.Length; i += 2)
				record.SoulEquipItems[pieces[i]] = pieces[i + 1];
		}

		public void Dispose()
		{
			record.SoulEquipItems.Clear();
			foreach (KeyValuePair<int, int> pair in kept)
				record.SoulEquipItems.Add(pair.Key, pair.Value);
		}
	}

	static SoulCardInfo[] Cards(SoulControl window)
	{
		SoulGridControl grid = window.SoulFunc.ActiveTable;
		return grid.ActivateObjs.Concat(grid.DeactivateObjs).Select(o => o.GetComponent<SoulCardInfo>()).ToArray();
	}

	static void Close(SoulControl window)
	{
		GameSession.Click(window.SoulFunc.CloseBtn.GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => SoulControl.GetInstance() == null && AnimateUI.GetInstance().SoulWindow == null));
	}

	/// <summary>
	/// The skill soul list's sort button opens its choices (the one in use off); the one picked
	/// becomes the list's sort and the button's title, and the choices close.
	/// </summary>
	[Fact]
	public void TheSortButtonPicksTheSkillSoulListsSort()
	{
		SoulControl window = OpenSouls();
		SoulFunctionControl func = window.SoulFunc;
		GameSession.Click(func.SkillSoulSortTog);
		Assert.True(func.SkillSortSelect.activeSelf);
		Assert.False(func.SkillSoulSortInfo[0].ThisBtn.isEnabled);
		Assert.Equal("By Level", func.SkillSoulSortInfo[1].ThisBtn.title.text);
		GameSession.Click(func.SkillSoulSortInfo[1]);
		Assert.False(func.SkillSortSelect.activeSelf);
		Assert.Equal("By Level", func.SkillSoulSortTog.title.text);
		Assert.Equal(1, GAME.GetInstance().SoulMgr.GetSortIndex(CALRERO.SLOT_STATE.ACTIVE));

		GameSession.Click(func.SkillSoulSortTog);
		GameSession.Click(func.SkillSoulSortInfo[0]);
		Assert.Equal("By Parts", func.SkillSoulSortTog.title.text);
		Close(window);
	}

	[Fact]
	public void FromTheTownASoulIsEquippedIntoASlotAndLevelledUp()
	{
		SoulControl window = OpenSouls();
		Assert.Equal("Souls", window.Title.text);

		// The new character's first soul is active, its other soul waits for its parts.
		SoulCardInfo card = Cards(window).Single(c => c.Soul.bActivate);
		Assert.Equal("Flame Knight", card.SoulName.text);
		Assert.Contains(Cards(window), c => c.SoulName.text == "Stone Warden" && c.SoulPiece.text == "0/10" && !c.Soul.bActivate);
		SoulRecord soul = session.Record.Soul(card.Soul.nSoulSeq);
		int level = soul.Level;
		Assert.Equal(level.ToString(), card.Level.text);

		// A press on the soul's skill icon picks it, a touch on the first slot equips it.
		card.EquipAction.SendMessage("OnPress");
		card.EquipAction.SendMessage("OnPress");
		SkillSlotInfoAtHome slot = window.SkillSlots.SkillButtons[0].GetComponent<SkillSlotInfoAtHome>();
		GameSession.Click(slot);
		Assert.Equal(soul.Seq, slot.Soul.nSoulSeq);
		card = window.SoulFunc.ActiveTable.ActivateObjs.Single().GetComponent<SoulCardInfo>();
		Assert.True(card.EquipMark.enabled);

		// Its information (the equip goes to the server), one level up for the SKILL_LEVEL gold,
		// and back to the list, which sends the level up.
		int gold = session.Record.Gold;
		GameSession.Click(card);
		SoulInfoControl info = window.SoulInfo;
		Assert.True(info.gameObject.activeSelf);
		int price = int.Parse(info.InfoFunc.LevelUpGold.text);
		Assert.Equal(500 * level, price);
		GameSession.Click(info.InfoFunc.LevelUpBtn);
		Assert.Equal((level + 1).ToString(), info.Info.Level.text);
		GameSession.Click(info.InfoFunc.CloseBtn);
		Assert.True(GameSession.Until(() => soul.Level == level + 1 && window.SoulFunc.ActiveTable.ActivateObjs[0].GetComponent<SoulCardInfo>().Level.text == (level + 1).ToString()));
		Assert.Equal(1, soul.Slot);
		Assert.Equal(gold - price, session.Record.Gold);
		Assert.Equal(gold - price, GAME.GetInstance().accountInfo.nGold);

		Close(window);
	}

	[Fact]
	public void AGradeUpSendsTheStackedLevelUpFirstAndTurnsTheSoulIntoItsNextGrade()
	{
		// The soul wears the six pieces of its gear, which a grade up needs.
		session.EnterTown();
		SoulRecord soul = session.Record.Souls.First(s => s.SoulId == 100101);
		soul.Gear.Clear();
		soul.Gear.AddRange(new[] { EmberCharm, EmberRing, FlameSigil, EmberCharm, EmberRing, FlameSigil });
		SoulControl window = OpenSouls(true);
		SoulCardInfo card = Cards(window).Single(c => c.Soul.nSoulSeq == soul.Seq);
		int level = soul.Level, gold = session.Record.Gold;

		GameSession.Click(card);
		SoulInfoControl info = window.SoulInfo;
		int price = int.Parse(info.InfoFunc.LevelUpGold.text);
		GameSession.Click(info.InfoFunc.LevelUpBtn);
		GameSession.Click(info.InfoFunc.GradeUpBtn);
		SoulGradeUpControl result = null;
		Assert.True(GameSession.Until(() => (result = UnityEngine.Object.FindObjectOfType<SoulGradeUpControl>()) != null));
		Assert.Equal(100102, soul.SoulId);
		Assert.Equal(2, soul.Grade);
		Assert.Equal(level + 1, soul.Level);
		Assert.Equal(gold - price - 1000, session.Record.Gold);
		Assert.Equal("Uncommon", info.Info.Grade.text);
		Assert.Equal("Blazing Slash", info.SkillInfo.SkillName.text);
		Assert.Empty(soul.Gear);

		GameSession.Click(result.ConfirmBtn);
		Assert.True(info.InfoFunc.CloseBtn.isEnabled);
		GameSession.Click(info.InfoFunc.CloseBtn);
		Close(window);
	}

	[Fact]
	public void TheLockedFourthSlotOpensForItsCrystalsAndItsPopupsClose()
	{
		SoulControl window = OpenSouls();
		SkillSlotInfoAtHome slot = window.SkillSlots.SkillButtons[3].GetComponent<SkillSlotInfoAtHome>();
		Assert.True(slot.Lock.gameObject.activeSelf);
		int cash = session.Record.Cash;

		GameSession.Click(slot);
		PopupControl ask = UnityEngine.Object.FindObjectOfType<PopupControl>();
		Assert.Equal("Open this slot for 50 crystals?", ask.Message);
		GameSession.Click(ask.ConfirmButton);
		Assert.True(GameSession.Until(() => ask == null));
		PopupControl done = null;
		Assert.True(GameSession.Until(() => (done = UnityEngine.Object.FindObjectOfType<PopupControl>()) != null));
		Assert.Equal("A new soul slot is open.", done.Message);
		Assert.Equal(cash - 50, session.Record.Cash);
		Assert.Equal(4, session.Record.Character(0).ActiveSlot);
		Assert.False(slot.Lock.gameObject.activeSelf);
		GameSession.Click(done.ConfirmButton);
		Assert.True(GameSession.Until(() => done == null));

		Close(window);
	}

	[Fact]
	public void ASoulWearsAPieceOfItsGearAndCraftsTheLackingOneFromItsMaterials()
	{
		// The second soul of the class, activated at level 2, and two charms and a ring kept.
		session.EnterTown();
		PlayerRecord record = session.Record;
		SoulRecord soul = record.Souls.First(s => s.SoulId == 100201);
		int gold = record.Gold;
		using (new GearKept(record, EmberCharm, 3, EmberRing, 1))
		{
			soul.Level = 2;
			soul.StarLevel = 1;
			SoulControl window = OpenSouls(true);

			// The soul gear tab lists the pieces kept.
			GameSession.Click(window.SoulFunc.SoulEquipBtn);
			Assert.True(window.SoulEquip.activeSelf);
			InventoryItemInfo[] kept = window.SoulFunc.SoulEquipItemGrid.GetComponentsInChildren<InventoryItemInfo>();
			Assert.Equal(new[] { "x3", "x1" }, kept.Select(k => k.ItemCount.text).OrderByDescending(t => t).ToArray());
			GameSession.Click(window.SoulFunc.ActiveBtn);

			// In the soul's information, a kept charm is ready for its first slot and the sigil can be
			// crafted; the second ring is missing.
			GameSession.Click(Cards(window).Single(c => c.Soul.nSoulSeq == soul.Seq));
			SoulEquipControl gear = window.SoulInfo.SoulEquip;
			Assert.Equal(new[] { "Equip", "Equip", "Craft", "Equip", "Not Owned", "Craft" }, gear.SoulEquipInfos.Select(g => g.EquipTitle.text).ToArray());

			// The charm's popup puts it on.
			GameSession.Click(gear.SoulEquipInfos[0]);
			SoulEquipPopupInfo popup = UnityEngine.Object.FindObjectOfType<SoulEquipPopupInfo>();
			Assert.Equal("Ember Charm", popup.Name.text);
			GameSession.Click(popup.FunctionBtn);
			Assert.True(GameSession.Until(() => popup == null && soul.Gear.Count == 1));
			Assert.Equal(2, record.SoulEquipItems[EmberCharm]);
			Assert.False(gear.SoulEquipInfos[0].EquipTitle.enabled);
			Assert.True(window.SoulInfo.SpeechInfo.gameObject.activeSelf);
			Assert.Contains(window.SoulInfo.SpeechInfo.Speech.text, new[] { "This gear suits me well.", "I feel stronger already.", "One piece closer to my next grade." });

			// The sigil is crafted from two charms and the ring for 500 gold, then put on.
			GameSession.Click(gear.SoulEquipInfos[2]);
			SoulEquipCraftControl craft = SoulEquipCraftControl.GetInstance();
			Assert.Equal("500", craft.CraftPrice.text);
			GameSession.Click(craft.CraftBtn);
			Assert.True(GameSession.Until(() => craft == null));
			Assert.Equal(gold - 500, record.Gold);
			Assert.Equal(new[] { FlameSigil }, record.SoulEquipItems.Keys.ToArray());
			popup = UnityEngine.Object.FindObjectOfType<SoulEquipPopupInfo>();
			Assert.Equal("Flame Sigil", popup.Name.text);
			GameSession.Click(popup.FunctionBtn);
			Assert.True(GameSession.Until(() => popup == null && soul.Gear.Count == 2));
			Assert.Equal(new[] { EmberCharm, FlameSigil }, soul.Gear);
			Assert.Empty(record.SoulEquipItems);

			GameSession.Click(window.SoulInfo.InfoFunc.CloseBtn);
			Close(window);
		}
		soul.Level = soul.StarLevel = 0;
		soul.Gear.Clear();
		record.Gold = gold;
		Close(OpenSouls(true));
	}

	[Fact]
	public void AGradeUpWithoutTheWholeGearOffersTheAutoGradeUpWhichCraftsThePiecesAndPaysInGold()
	{
		// The class's first soul at level 1 (its hero at 2), in no slot, wearing nothing, with six
		// charms and four rings kept: two of each go on, the rest crafts the two sigils, and the soul
		// reaches the sigil's level 2.
		session.EnterTown();
		PlayerRecord record = session.Record;
		CharacterRecord hero = record.Characters[0];
		SoulRecord soul = record.Souls.First(s => s.SoulId == 100101 || s.SoulId == 100102);
		int soulId = soul.SoulId, grade = soul.Grade, level = soul.Level, slot = soul.Slot, gold = record.Gold, heroLevel = hero.Level;
		using (new GearKept(record, EmberCharm, 6, EmberRing, 4))
		{
			hero.Level = GAME.GetInstance().getSelectedCharacterInfo().nLevel = 2;
			soul.SoulId = 100101;
			soul.Grade = 1;
			soul.Level = 1;
			soul.Slot = 0;
			soul.Gear.Clear();
			SoulControl window = OpenSouls(true);
			GameSession.Click(Cards(window).Single(c => c.Soul.nSoulSeq == soul.Seq));
			GameSession.Click(window.SoulInfo.InfoFunc.GradeUpBtn);
			SoulAutoGradeUpControl auto = UnityEngine.Object.FindObjectOfType<SoulAutoGradeUpControl>();
			Assert.Equal("2500", auto.NeedGold.text);
			Assert.Equal(new[] { " x4", " x6" }, auto.AddItemComponent.GetComponentsInChildren<CommonResultItemCell>().Select(i => i.ItemCnt.text).OrderBy(t => t).ToArray());

			GameSession.Click(auto.ConfirmBtn);
			SoulGradeUpControl result = null;
			Assert.True(GameSession.Until(() => (result = UnityEngine.Object.FindObjectOfType<SoulGradeUpControl>()) != null));
			Assert.True(auto == null);
			Assert.Equal(100102, soul.SoulId);
			Assert.Equal(2, soul.Level);
			Assert.Equal(gold - 2500, record.Gold);
			Assert.Empty(record.SoulEquipItems);
			Assert.Equal("Uncommon", window.SoulInfo.Info.Grade.text);
			GameSession.Click(result.ConfirmBtn);
			GameSession.Click(window.SoulInfo.InfoFunc.CloseBtn);
			Close(window);
		}
		soul.SoulId = soulId;
		soul.Grade = grade;
		soul.Level = level;
		soul.Slot = slot;
		record.Gold = gold;
		hero.Level = GAME.GetInstance().getSelectedCharacterInfo().nLevel = heroLevel;
		Close(OpenSouls(true));
	}

	[Fact]
	public void AGradeTwoSoulTakesTheVeteranAbilityItsGradeOpensFromTheChangeList()
	{
		// The class's first soul at grade 2 without an ability.
		session.EnterTown();
		PlayerRecord record = session.Record;
		SoulRecord soul = record.Souls.First(s => s.SoulId == 100101 || s.SoulId == 100102);
		int soulId = soul.SoulId, grade = soul.Grade;
		soul.SoulId = 100102;
		soul.Grade = 2;
		soul.Buffs[0] = 0;
		SoulControl window = OpenSouls(true);
		GameSession.Click(Cards(window).Single(c => c.Soul.nSoulSeq == soul.Seq));
		SkillAbilityControl ability = window.SoulInfo.SkillAbility;
		GameSession.Click(ability.SkillAbilityBtn);
		Assert.Equal("Veteran", ability.SkillInfos[0].Title.text);

		// The change list shows the five Veteran abilities of the soul's star level; grade 2 opens the
		// first alone, which the player picks and takes.
		GameSession.Click(ability.ChangeAbilityBtn);
		SoulRegrantListControl list = UnityEngine.Object.FindObjectOfType<SoulRegrantListControl>();
		Assert.Equal(new[] { "Keen Edge", "Iron Skin", "Swift Step", "Deep Focus", "Battle Cry" }, list.RegrantListInfo.Select(r => r.AbilityName.text).ToArray());
		Assert.Equal(new[] { false, true, true, true, true }, list.RegrantListInfo.Select(r => r.SlotLock).ToArray());
		GameSession.Click(list.RegrantListInfo[0]);
		GameSession.Click(list.RegrantBtn);
		Assert.True(GameSession.Until(() => soul.Buffs[0] == 91020 && ability.SkillInfos[0].Title.text == "Keen Edge"));
		Assert.Equal("Sharpens the soul skill's edge.", list.AbilityContentInfo.Content.text);

		GameSession.Click(list.CloseBtn);
		Assert.True(list == null);
		GameSession.Click(window.SoulInfo.InfoFunc.CloseBtn);
		Close(window);
		soul.SoulId = soulId;
		soul.Grade = grade;
		soul.Buffs[0] = 0;
		Close(OpenSouls(true));
	}

	/// <summary>
	/// The day's crystal makes outlast a new login: with two made today, the sub soul create window
	/// offers the three left.
	/// </summary>
	[Fact]
	public void TheDaysCrystalMakesAreCountedAfterANewLogin()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		int bought = record.PassiveSoulsBought;
		record.PassiveSoulsBought = 2;
		try
		{
			UINetManager.GetInstance().OnRequestTutorialEnd(GAME.CurrentAID);
			Assert.True(GameSession.Until(() => GAME.GetInstance().m_bTutorial));
			OptionTests.LogOut();
			session.LogInAgain();
			SoulControl window = OpenSouls();
			GameSession.Click(window.SoulFunc.SubBtn);
			GameSession.Click(window.SoulFunc.SubSoulCreateBtn);
			SubSoulCreateControl create = GameSession.Find<SubSoulCreateControl>();
			Assert.Equal(GAME.GetInstance().accountInfo.nCash + " (3 crystal makes left)", create.Ruby.text);
			GameSession.Click(create.transform.Find("Close"));
			Assert.True(GameSession.Until(() => create == null));
			Close(window);
		}
		finally
		{
			record.PassiveSoulsBought = bought;
			UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
			Assert.True(GameSession.Until(() => GAME.GetInstance().SoulMgr.CreateCount == bought));
		}
	}

	[Fact]
	public void SubSoulsAreMadeFromStonesThenCrystalsAndGroundIntoExpOneThenByGrade()
	{
		// Two summon stones kept, with the content open (the tutorial ended).
		session.EnterTown();
		PlayerRecord record = session.Record;
		CharacterRecord hero = record.Characters[0];
		int stones = record.Stone, cash = record.Cash, exp = hero.PassiveSoulExp;
		record.Stone = 2;
		UINetManager.GetInstance().OnRequestTutorialEnd(GAME.CurrentAID);
		UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
		Assert.True(GameSession.Until(() => GAME.GetInstance().m_bTutorial && GAME.GetInstance().accountInfo.nStone == 2));
		SoulControl window = OpenSouls(true);
		GameSession.Click(window.SoulFunc.SubBtn);
		Assert.True(window.SubSoul.activeSelf);

		// The many-create makes the two the stones pay for and the five crystal makes of a day.
		GameSession.Click(window.SoulFunc.SubSoulCreateBtn);
		SubSoulCreateControl create = UnityEngine.Object.FindObjectOfType<SubSoulCreateControl>();
		Assert.Equal("7 sub souls for 2 stones and 100 crystals.", create.Description.text);
		GameSession.Click(create.MultiCreateBtn);
		PopupControl ask = UnityEngine.Object.FindObjectOfType<PopupControl>();
		Assert.Equal("Create 7 sub souls for 2 stones and 100 crystals?", ask.Message);
		GameSession.Click(ask.ConfirmButton);
		ShopGachaResultControl made = null;
		Assert.True(GameSession.Until(() => (made = UnityEngine.Object.FindObjectOfType<ShopGachaResultControl>()) != null));
		Assert.True(create == null);
		Assert.Equal(7, made.ItemListRoot.GetComponentsInChildren<CommonResultItemCell>().Length);
		Assert.Equal(7, record.Souls.Count(s => s.Passive && s.Cid == hero.Cid));
		Assert.Equal(0, record.Stone);
		Assert.Equal(cash - 100, record.Cash);
		GameSession.Click(made.ExitBtn);

		// One is ground from its card for its row's 50 exp.
		SoulCardInfo card = window.SoulFunc.SubGrid.ActivateObjs[0].GetComponent<SoulCardInfo>();
		Assert.Equal("Guardian Ward", card.SkillName.text);
		GameSession.Click(card.GrindBtn);
		SubSoulGrindControl grind = UnityEngine.Object.FindObjectOfType<SubSoulGrindControl>();
		Assert.Equal("50", grind.Exp.text);
		GameSession.Click(grind.GrindBtn);
		Assert.True(GameSession.Until(() => grind == null && hero.PassiveSoulExp == exp + 50));
		Assert.Equal(6, record.Souls.Count(s => s.Passive && s.Cid == hero.Cid));

		// The grind by grade takes the six others of grade 1.
		GameSession.Click(window.SoulFunc.SubSoulMultiGrindBtn);
		GradeSellControl grades = UnityEngine.Object.FindObjectOfType<GradeSellControl>();
		Assert.Equal("Low", grades.SubSoulGradeBtns[0].GetComponentInChildren<UILabel>().text);
		Assert.True(GameSession.Until(() => grades.SubSoulGradeBtns[0].value));
		GameSession.Click(grades.SellBtn.GetComponent<UIButton>());
		CommonReward reward = null;
		Assert.True(GameSession.Until(() => (reward = UnityEngine.Object.FindObjectOfType<CommonReward>()) != null));
		Assert.Equal(0, record.Souls.Count(s => s.Passive && s.Cid == hero.Cid));
		Assert.Equal(exp + 350, hero.PassiveSoulExp);
		Assert.Equal((exp + 350).ToString(), window.SoulFunc.SubSoulExp.text);
		GameSession.Click(reward.OkBtn);
		Close(window);

		record.Stone = stones;
		record.Cash = cash;
		record.PassiveSoulsBought = 0;
		hero.PassiveSoulExp = exp;
		UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
		Assert.True(GameSession.Until(() => GAME.GetInstance().accountInfo.nCash == cash));
	}
}
