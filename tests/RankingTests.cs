using System.Linq;
using CALRERO;
using Servers.Web;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class RankingTests
{
	readonly GameSession session;

	public RankingTests(GameSession session)
	{
		this.session = session;
	}

	static RankingUserInfo Row(GameObject board, int index)
	{
		Transform list = board.transform.Find("Scroll/List");
		return list.childCount > index ? list.GetChild(index).GetComponent<RankingUserInfo>() : null;
	}

	/// <summary>
	/// The Town's ranking button opens the board on the battle power ranking of the server's
	/// accounts, with the player's own row; the free battle tab ranks them by their free battle
	/// points.
	/// </summary>
	[Fact]
	public void ShowsTheCharacterAndPvpRankingsWithThePlayersRow()
	{
		session.EnterTown();
		AnimateUI town = AnimateUI.GetInstance();
		WebOps web = session.Web;
		string power;
		lock (web)
		{
			CharacterRecord rowan = web.Player(FriendTests.Account(web, 7201, "Rowan")).Characters[0];
			rowan.Level = 30;
			// The battle power ranking ranks by the war point (the client shows a tenth of it).
			power = (web.WarPoint(7201, rowan.Cid) / 10).ToString();
			web.Player(FriendTests.Account(web, 7202, "Sela")).Pvp((int)PVP_TYPE.MATCH_FREE)[0] = 100000;
		}

		GameSession.Click(SideBtnControl.GetInstance().RankBtn);
		GameObject board = null;
		Assert.True(GameSession.Until(() => (board = town.m_kMainRanking) != null && Row(board, 2) != null && Row(board, 0).Name.text != string.Empty));
		Assert.Equal("Ranking", board.transform.Find("Title").GetComponent<UILabel>().text);
		Transform tabs = board.transform.Find("Tabs");
		Assert.Equal(new[] { "Battle Power", "1vs1 Battle", "Free Battle" }, tabs.GetComponentsInChildren<RankingBtnInfo>().Select(b => b.BtnName.text));
		Assert.Equal(new[] { "1", "Rowan", "Lv.30", power, "Battle Power" }, new[] { Row(board, 0).Rank.text, Row(board, 0).Name.text, Row(board, 0).Level.text, Row(board, 0).Score.text, Row(board, 0).RankType.text });
		Assert.Equal("battle_rank_flag03", Row(board, 0).RankFlag.spriteName);
		AssertOwnRow(board, "character_rank", PVP_TYPE.WARPOINT, "Battle Power");

		GameSession.Click(tabs.GetChild(2));
		Assert.True(GameSession.Until(() => Row(board, 0).RankType.text == "Free Battle"));
		Assert.Equal("Sela", Row(board, 0).Name.text);
		Assert.Equal("100000", Row(board, 0).Score.text);
		AssertOwnRow(board, "pvp_rank", PVP_TYPE.MATCH_FREE, "Free Battle");

		GameSession.Click(board.transform.Find("CloseBtn"));
		Assert.True(GameSession.Until(() => town.m_kMainRanking == null));
	}

	/// <summary>The player's own row holds the player's rank in the server's ranking.</summary>
	void AssertOwnRow(GameObject board, string op, PVP_TYPE type, string typeName)
	{
		JSONObject ranking;
		lock (session.Web)
			ranking = session.Web.Dispatch("request_pvp", GAME.CurrentAID, JSONObject.CreateObject().Put("op", op).Put("pvp_type", (int)type));
		RankingUserInfo mine = board.transform.Find("MyRank").GetComponent<RankingUserInfo>();
		Assert.True(ranking["my_pvp_rank"].GetInt("rank") > 1);
		Assert.Equal(ranking["my_pvp_rank"].GetInt("rank").ToString(), mine.Rank.text);
		Assert.Equal(GameSession.PlayerName, mine.Name.text);
		Assert.Equal(typeName, mine.RankType.text);
	}

	static string Cell(BattlePowerControl popup, string cell, string label)
	{
		return popup.transform.Find("CenterAnchor/" + cell + "/" + label).GetComponent<UILabel>().text;
	}

	/// <summary>
	/// The Town's battle power button shows the level's recommended power and the hero's own by
	/// gear and souls; the weapon cell opens the weapon inventory.
	/// </summary>
	[Fact]
	public void BattlePowerShowsThePowerAndOpensTheInventory()
	{
		session.EnterTown();
		AnimateUI town = AnimateUI.GetInstance();
		UINetManager.GetInstance().OnRequestTutorialEnd(GAME.CurrentAID);
		Assert.True(GameSession.Until(() => GAME.GetInstance().m_bTutorial));

		GameSession.Click(SideBtnControl.GetInstance().BattlePowerBtn);
		BattlePowerControl popup = town.BattlePowerPopup.GetComponent<BattlePowerControl>();
		stCharacterInfo hero = GAME.GetInstance().getSelectedCharacterInfo();
		string[] cells = { "Weapon", "Armor", "Accessory", "Soul" };
		Assert.Equal(new[] { 1, 0, 2, 3 }.Select(column => (int.Parse(Data.GetInstance().COMBATPOWER_Dic[hero.nLevel][column]) / 10).ToString()), cells.Select(c => Cell(popup, c, "RecommValue")));
		Assert.Equal("Recommended", Cell(popup, "Weapon", "RecommLabel"));
		// The cells show the power of the hero's gear and souls; what the hero's battle power holds
		// beyond them is spread over the gear cells. The gauges fill one after another.
		int soul = hero.CalcWarpoint(COMBATPOWER.SOUL) / 10;
		int parts = new[] { COMBATPOWER.WEAPON, COMBATPOWER.ARMOR, COMBATPOWER.ACCESSORY }.Sum(p => hero.CalcWarpoint(p) / 10) + soul;
		int power = Mathf.Max(parts, GAME.GetInstance().GetComponent<CharStatManager>().GetWarPointByCurChar() / 10);
		Assert.True(GameSession.Until(() => cells.All(c => Cell(popup, c, "CurrentValue") != string.Empty) && cells.Sum(c => int.Parse(Cell(popup, c, "CurrentValue"))) == power, 100));
		Assert.Equal(soul.ToString(), Cell(popup, "Soul", "CurrentValue"));

		GameSession.Click(popup.transform.Find("CenterAnchor/Weapon"));
		Assert.True(GameSession.Until(() => town.BattlePowerPopup == null && InventoryControl.GetInstance() != null));
		Assert.Equal("Weapons", InventoryControl.GetInstance().InventoryTitle.text);
		GameSession.Click(InventoryControl.GetInstance().ReturnBtn.GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => town.Inventory == null));
	}
}
