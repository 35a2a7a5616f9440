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

	SoulControl OpenSouls()
	{
		session.EnterTown();
		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.SoulBtn);
		Assert.True(GameSession.Until(() => SoulControl.GetInstance() != null && SoulControl.GetInstance().SoulWindow.activeSelf));
		return SoulControl.GetInstance();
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
		SoulControl window = OpenSouls();
		SoulCardInfo card = Cards(window).Single(c => c.Soul.bActivate);
		SoulRecord soul = session.Record.Soul(card.Soul.nSoulSeq);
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
}
