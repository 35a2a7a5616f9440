using System.Linq;
using Servers.Web;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class CharacterTests
{
	readonly GameSession session;

	public CharacterTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// The hero info's button opens the character selection; its buy button makes a character of the
	/// other class in the account's next free slot, and dragging a card onto the first slot (then
	/// closing) makes that character the one played: the Town's hero and its info follow, and so does
	/// the server.
	/// </summary>
	[Fact]
	public void CreatesASecondCharacterAndSwitchesToItAndBack()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		AnimateUI town = AnimateUI.GetInstance();
		CharacterRecord first = record.Characters.Single();

		UICharSelector selector = Open(town);
		Assert.Equal("cha_change_icon_pc1", selector.SlotIcons[0].spriteName);
		Assert.False(selector.BuyBtns[0].activeSelf);
		Assert.True(selector.BuyBtns[1].activeSelf);
		GameSession.Click(selector.BuyBtns[1].GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => town.m_CharSelector == null && GAME.GetInstance().accountInfo.stCharInfo.Count == 2));
		CharacterRecord second = record.Characters.Single(c => c.Class == 2);
		Assert.Equal(new[] { first.Cid, second.Cid, 0L }, record.Group);
		Assert.Contains(record.Items, i => i.EquipCid == second.Cid && i.ItemId == 102000101);

		selector = Switch(town, second.Cid);
		Assert.Equal("cha_change_icon_pc1", selector.SlotIcons[1].spriteName);
		Assert.True(GameSession.Until(() => town.m_CharSelector == null && GAME.GetInstance().getSelectedCharacterInfo().nCID == second.Cid));
		Assert.Equal(new[] { second.Cid, first.Cid, 0L }, record.Group);
		Assert.True(second.Selected && !first.Selected);
		string power = ShowsHero(town, second);
		Transform hand = town.CharacterSpawn.GetComponentInChildren<UIPawn>().transform.Find("ROOT/Bip01/Bip01 Prop1");
		Assert.Equal("PC02_blade_01(Clone)", hand.GetChild(0).name);

		Switch(town, first.Cid);
		Assert.True(GameSession.Until(() => town.m_CharSelector == null && GAME.GetInstance().getSelectedCharacterInfo().nCID == first.Cid));
		Assert.Equal(new[] { first.Cid, second.Cid, 0L }, record.Group);
		Assert.True(first.Selected && !second.Selected);
		Assert.NotEqual(power, ShowsHero(town, first));
	}

	/// <summary>
	/// A player found by name in the friend screen: his row's info button opens his sheet, whose hero
	/// holds the weapon his character starts with.
	/// </summary>
	[Fact]
	public void AFoundPlayersSheetShowsHisHeroWithItsWeapon()
	{
		session.EnterTown();
		FriendTests.Account(session.Web, 7301, "Ines");
		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.FriendBtn);
		Assert.True(GameSession.Until(() => FriendControl.GetInstance() != null));
		FriendControl friends = FriendControl.GetInstance();
		FriendJoinControl join = friends.Mode[1].GetComponent<FriendJoinControl>();
		GameSession.Click(friends.TabGrid.GetComponent<FriendTabControl>().Tabs[1]);
		Assert.True(GameSession.Until(() => friends.Mode[1].activeSelf));
		join.SearchInput.value = "Ines";
		GameSession.Click(join.transform.Find("SearchBtn"));
		FriendGridControl rows = join.RecommendGrid.GetComponent<FriendGridControl>();
		Assert.True(GameSession.Until(() => rows.m_listFriend.Count == 1 && friends.RecommendList[0].nAID == 7301));

		GameSession.Click(rows.m_listFriend[0].transform.Find("Recommend/Info"));
		Assert.True(GameSession.Until(() => FriendInfoControl.GetInstance() != null));
		FriendInfoControl sheet = FriendInfoControl.GetInstance();
		Assert.Equal("Ines", sheet.Name.text);
		Assert.Equal("1", sheet.Level.text);
		Transform hand = sheet.FriendPawn.transform.Find("ROOT/Bip01/Bip01 Prop1");
		Assert.Equal("PC01_sword_01(Clone)", hand.GetChild(0).name);

		GameSession.Click(sheet.transform.Find("Close"));
		Assert.True(GameSession.Until(() => FriendInfoControl.GetInstance() == null));
		GameSession.Click(friends.transform.Find("Close"));
		Assert.True(GameSession.Until(() => FriendControl.GetInstance() == null));
	}

	internal static UICharSelector Open(AnimateUI town)
	{
		GameSession.Click(town.HomeCharacterInfo.transform.Find("CharBtn").GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => town.m_CharSelector != null && town.m_CharSelector.GetComponentInChildren<BasicDropItem>() != null));
		return town.m_CharSelector.GetComponent<UICharSelector>();
	}

	/// <summary>
	/// Drags the character's card onto the first slot, then closes the screen, which sends the slots.
	/// </summary>
	internal static UICharSelector Switch(AnimateUI town, long cid)
	{
		UICharSelector selector = Open(town);
		BasicDropItem card = selector.CharGrid.GetComponentsInChildren<BasicDropItem>().Single(c => c.ncid == cid);
		UICamera.lastHit = new RaycastHit { collider = selector.SlotIcons[0].transform.parent.GetComponent<Collider>() };
		card.SendMessage("OnPress", true);
		card.SendMessage("OnPress", false);
		UICamera.lastHit = default(RaycastHit);
		Assert.Equal(card.charspr.spriteName, selector.SlotIcons[0].spriteName);
		GameSession.Click(selector.transform.Find("Close").GetComponent<UIButton>());
		return selector;
	}

	/// <summary>
	/// The Town shows the character: its model in the hero view and its class, level, experience and
	/// combat power in the hero info. Gives the combat power shown.
	/// </summary>
	static string ShowsHero(AnimateUI town, CharacterRecord character)
	{
		CharacterBaseInfo info = town.HomeCharacterInfo.GetComponent<CharacterBaseInfo>();
		Assert.Equal(character.Class, town.CharacterSpawn.GetComponentInChildren<UIPawn>().CODE);
		Assert.Equal("info_character_class0" + character.Class, info.ClassIcon.spriteName);
		Assert.Equal(character.Level.ToString(), info.Level.text);
		Assert.Equal(character.Exp / float.Parse(Data.GetInstance().GetExpData(character.Level + 1)[0]), info.Exp.value, 3);
		Assert.Equal((GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[character.Class - 1] / 10).ToString(), info.WarPoint.text);
		return info.WarPoint.text;
	}
}
