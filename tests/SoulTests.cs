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

	[Fact]
	public void FromTheTownASoulIsEquippedIntoASlotAndLevelledUp()
	{
		session.EnterTown();
		AnimateUI town = AnimateUI.GetInstance();
		GameSession.Click(town.SideFuncBtn.SoulBtn);
		Assert.True(GameSession.Until(() => SoulControl.GetInstance() != null && SoulControl.GetInstance().SoulWindow.activeSelf));
		SoulControl window = SoulControl.GetInstance();
		Assert.Equal("Souls", window.Title.text);

		// The new character's first soul is active, its other soul waits for its parts.
		SoulCardInfo[] cards = window.SoulFunc.ActiveTable.DeactivateObjs.Select(o => o.GetComponent<SoulCardInfo>()).ToArray();
		SoulCardInfo card = cards.Single(c => c.Soul.bActivate);
		Assert.Equal("Flame Knight", card.SoulName.text);
		Assert.Equal("1", card.Level.text);
		Assert.Contains(cards, c => c.SoulName.text == "Stone Warden" && c.SoulPiece.text == "0/10");
		int seq = card.Soul.nSoulSeq;

		// A press on the soul's skill icon picks it, a touch on the first slot equips it.
		card.EquipAction.SendMessage("OnPress");
		card.EquipAction.SendMessage("OnPress");
		SkillSlotInfoAtHome slot = window.SkillSlots.SkillButtons[0].GetComponent<SkillSlotInfoAtHome>();
		GameSession.Click(slot);
		Assert.Equal(seq, slot.Soul.nSoulSeq);
		card = window.SoulFunc.ActiveTable.ActivateObjs.Single().GetComponent<SoulCardInfo>();
		Assert.True(card.EquipMark.enabled);

		// Its information (the equip goes to the server), one level up, and back to the list.
		int gold = session.Record.Gold;
		GameSession.Click(card);
		SoulInfoControl info = window.SoulInfo;
		Assert.True(info.gameObject.activeSelf);
		Assert.Equal("500", info.InfoFunc.LevelUpGold.text);
		GameSession.Click(info.InfoFunc.LevelUpBtn);
		Assert.Equal("2", info.Info.Level.text);
		GameSession.Click(info.InfoFunc.CloseBtn);
		SoulRecord soul = session.Record.Soul(seq);
		Assert.True(GameSession.Until(() => soul.Level == 2 && window.SoulFunc.ActiveTable.ActivateObjs[0].GetComponent<SoulCardInfo>().Level.text == "2"));
		Assert.Equal(1, soul.Slot);
		Assert.Equal(gold - 500, session.Record.Gold);
		Assert.Equal(gold - 500, GAME.GetInstance().accountInfo.nGold);

		GameSession.Click(window.SoulFunc.CloseBtn.GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => SoulControl.GetInstance() == null && town.SoulWindow == null));
	}
}
