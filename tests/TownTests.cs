using System;
using System.Collections.Generic;
using System.Linq;
using Servers.Web;
using UnityEngine;
using Xunit;
using static GameSession;

/// <summary>
/// The Town's own screens and behaviours: the other players walking in it and their friend requests,
/// the side menu's event lists, folds and links, the world packages and the level-up alarm.
/// </summary>
[Collection("Game")]
public class TownTests
{
	readonly GameSession session;

	public TownTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// Another player walking in the Town: a touch on him opens his community popup, which asks him to
	/// be friends and shows his character sheet.
	/// </summary>
	[Fact]
	public void AnotherPlayerInTheTownIsAskedToBeFriendsAndHisSheetShown()
	{
		session.EnterTown();
		WebOps web = session.Web;
		long me = GAME.CurrentAID;
		AnimateUI town = AnimateUI.GetInstance();
		List<Friend> players = GAME.GetInstance().kVirtrualCharList;
		if (players.Count == 0)
		{
			// The Town found no one else on its start; now there is someone, whom it asks for again.
			FriendTests.Account(web, 7601, "Orla");
			UINetManager.GetInstance().RequestTownUserList(me);
			Assert.True(GameSession.Until(() => players.Count > 0 && Idle()));
		}
		// The first one walking there whom the player has not asked yet.
		Transform points = HomeVpcManager.GetInstance().transform;
		int index = Enumerable.Range(0, Math.Min(players.Count, points.childCount))
			.First(i => !web.Player(players[i].nAID).FriendRequests.Contains(me) && !web.Player(me).Friends.Contains(players[i].nAID));
		PlayerRecord other = web.Player(players[index].nAID);
		Pawn pc = Find<Pawn>(p => p.name.StartsWith("Virtual-") && p.transform.position == points.GetChild(index).position);

		GameSession.Click(pc);
		Assert.True(GameSession.Until(() => town.m_kHomeCommunity != null));
		HomeCommunity community = town.m_kHomeCommunity.GetComponent<HomeCommunity>();
		Assert.Equal(other.Name, community.Name.text);
		Assert.Equal("Lv." + other.Characters[0].Level, community.Level.text);

		// His sheet: the popup gives way to it.
		GameSession.Click(community.transform.Find("Info"));
		Assert.True(GameSession.Until(() => FriendInfoControl.GetInstance() != null && town.m_kHomeCommunity == null && Idle()));
		Assert.Equal(other.Name, FriendInfoControl.GetInstance().Name.text);
		GameSession.Click(FriendInfoControl.GetInstance().transform.Find("Close"));
		Assert.True(GameSession.Until(() => FriendInfoControl.GetInstance() == null));

		// Touched again, he is asked to be friends; the request, confirmed, reaches him.
		GameSession.Click(pc);
		Assert.True(GameSession.Until(() => town.m_kHomeCommunity != null));
		GameSession.Click(town.m_kHomeCommunity.transform.Find("FriendAdd"));
		PopupControl popup = null;
		Assert.True(GameSession.Until(() => town.m_kHomeCommunity == null && (popup = Find<PopupControl>()) != null));
		Assert.Equal("Send this player a friend request?", popup.Message);
		GameSession.Click(popup.ConfirmButton);
		Assert.True(GameSession.Until(() => other.FriendRequests.Contains(me) && Find<PopupControl>() == null && Idle()));
		Assert.Equal(8, town.transform.childCount);
	}

	/// <summary>
	/// Another player's friend request reaches the Town with its next check of the news: its popup
	/// shows his sheet on request and, declined, leaves both as they were.
	/// </summary>
	[Fact]
	public void AFriendRequestPopsUpInTheTownAndIsDeclined()
	{
		session.EnterTown();
		WebOps web = session.Web;
		long me = GAME.CurrentAID, rook = FriendTests.Account(web, 7602, "Rook");
		web.Dispatch("request_friend", rook, JSONObject.CreateObject().Put("op", "invite_friend").Put("friend_aid", me));
		// What the side menu's timer asks every five minutes.
		SideBtnControl.GetInstance().CheckNewFlag(1, false, true);
		PopupControl popup = null;
		Assert.True(GameSession.Until(() => (popup = Find<PopupControl>(p => p.Message == "Lv.1 Rook wants to be your friend.")) != null));

		GameSession.Click(popup.MiddleButton);
		Assert.True(GameSession.Until(() => FriendInfoControl.GetInstance() != null && !popup.gameObject.activeSelf && Idle()));
		Assert.Equal("Rook", FriendInfoControl.GetInstance().Name.text);
		GameSession.Click(FriendInfoControl.GetInstance().transform.Find("Close"));
		Assert.True(GameSession.Until(() => FriendInfoControl.GetInstance() == null && popup.gameObject.activeSelf));

		GameSession.Click(popup.CancelButton);
		Assert.True(GameSession.Until(() => Find<PopupControl>() == null && Idle()));
		Assert.Empty(web.Player(me).FriendRequests);
		Assert.DoesNotContain(rook, web.Player(me).Friends);
	}

	/// <summary>
	/// The side menu's folds: each button slides its group open, and then closed, by turns.
	/// </summary>
	[Fact]
	public void SideMenuGroupsFoldOpenAndClosed()
	{
		session.EnterTown();
		// The buttons take their turns on game time, which stands still while a request is on its way.
		Assert.True(GameSession.Until(Idle));
		SideBtnControl side = SideBtnControl.GetInstance();
		Folds(side.ExtendBtn, side.ContentGroup, Vector3.zero, "btn_fold01", new Vector3(240, 0, 0), "btn_fold02");
		Folds(side.GridFuncExtendBtn, side.ButtonGrid.gameObject, Vector3.zero, "btn_fold01", new Vector3(240, 0, 0), "btn_fold02");
		Folds(side.FunctionExtendBtn, side.FunctionGroup, new Vector3(0, -240, 0), null, Vector3.zero, null);
		Assert.Equal(Quaternion.Euler(0, 180, 0), side.FunctionArrow.localRotation);
	}

	/// <summary>Opens the group, then folds it; the button is ready to open it again.</summary>
	static void Folds(UIButton button, GameObject group, Vector3 open, string openSprite, Vector3 folded, string foldedSprite)
	{
		Vector3 start = group.transform.localPosition;
		for (int i = 0; i < 2; i++)
		{
			Vector3 at = i == 0 ? open : folded;
			GameSession.Click(button);
			// The button takes its next turn once the slide's time (0.3 s) is over.
			Assert.True(GameSession.Until(() => group.transform.localPosition == at && !group.GetComponent<TweenPosition>().enabled));
			GameSession.Until(() => false, 5);
			if (openSprite != null)
				Assert.Equal(i == 0 ? openSprite : foldedSprite, button.normalSprite);
		}
		Assert.Equal(start, group.transform.localPosition);
	}

	/// <summary>
	/// The Town's stick: held and dragged up, the hero runs the way the camera looks up the screen and
	/// keeps its feet on the ground; let go, it stops. The hero is put back where it stood.
	/// </summary>
	[Fact]
	public void TheStickWalksTheHeroOnTheGround()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(() => MissionTests.InTown() && Idle()), "not in the Town");
		Pawn hero = GAME.GetInstance().Player;
		Vector3 start = hero.transform.position;
		BattlePlayTests.RunsUpAndStops(AnimateUI.GetInstance().JoyStickSprite.transform, hero, 0);
		hero.transform.position = start;
	}

	/// <summary>
	/// A Town NPC: the hero, walked with the stick toward the elder, comes into its trigger and sees one
	/// of the elder's TOWN_NPC_DIALOGUE lines above it, gone after five seconds. The hero is put back.
	/// </summary>
	[Fact]
	public void TheHeroWalkedToAnNpcSeesOneOfItsLines()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(() => MissionTests.InTown() && Idle()), "not in the Town");
		NPCTextCtrl elder = Find<NPCTextCtrl>(n => n.NPCID == 1);
		Transform stick = AnimateUI.GetInstance().JoyStickSprite.transform;
		Pawn hero = GAME.GetInstance().Player;
		CameraController view = GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>();
		Vector3 rest = stick.localPosition, start = hero.transform.position, way = elder.transform.position - start;
		Assert.False(elder.textObj.activeSelf);
		stick.SendMessage("OnPress", true);
		stick.localPosition = rest + new Vector3(Vector3.Dot(way, view.CalculateDir(1f, 0f)), Vector3.Dot(way, view.CalculateDir(0f, 1f)), 0f).normalized * 60f;
		Assert.True(GameSession.Until(() => elder.textObj.activeSelf, 100), "no line");
		stick.SendMessage("OnPress", false);
		Assert.Contains(elder.text.text, new[] { "Welcome, traveller. Rest here before the road.", "Souls gather where heroes fight. Seek them out." });
		Assert.True(GameSession.Until(() => !elder.textObj.activeSelf, 60), "the line stayed");
		hero.transform.position = start;
	}

	/// <summary>The events button asks for the running events; none runs here, and the player is told so.</summary>
	[Fact]
	public void EventsButtonTellsThatNoEventRuns()
	{
		session.EnterTown();
		GameSession.Click(SideBtnControl.GetInstance().EventBtn);
		PopupControl popup = null;
		Assert.True(GameSession.Until(() => (popup = Find<PopupControl>(p => p.Message == "No event is running now.")) != null));
		popup.ClosePopup();
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().m_kEventWindow == null && Find<PopupControl>() == null && Idle()));
	}

	/// <summary>
	/// The limited offers open the shop at its packages, of which none is on sale here (the first
	/// purchase packages are offered on their own).
	/// </summary>
	[Fact]
	public void LimitedOffersOpenTheShopsPackages()
	{
		session.EnterTown();
		AnimateUI town = AnimateUI.GetInstance();
		// Before the tutorial's end the shop opens on its crystals alone.
		UINetManager.GetInstance().OnRequestTutorialEnd(GAME.CurrentAID);
		Assert.True(GameSession.Until(() => GAME.GetInstance().m_bTutorial));
		GameSession.Click(SideBtnControl.GetInstance().LimitShopBtn);
		Assert.True(GameSession.Until(() => town.Shop != null && ShopMainControl.GetInstance() != null && Idle() && town.PackageShopList != null));
		ShopMainControl shop = ShopMainControl.GetInstance();
		Assert.Equal(2, shop.selectedTab);
		Assert.Equal("Packages", shop.Tabs[2].sprite.GetComponentInChildren<UILabel>().text);
		Assert.Null(Find<ShopComponents>());
		GameSession.Click(town.Shop.GetComponent<ShopControl>().ReturnBtn.transform);
		Assert.True(GameSession.Until(() => town.Shop == null && ShopMainControl.GetInstance() == null));
	}

	/// <summary>The share button shows the game's page in the web view, which its close button closes.</summary>
	[Fact]
	public void ShareShowsTheGamesPage()
	{
		session.EnterTown();
		GameSession.Click(SideBtnControl.GetInstance().ShareBtn);
		WebViewObjCtrl frame = Find<WebViewObjCtrl>();
		Assert.NotNull(frame);
		Assert.Equal("https://www.facebook.com/example.game.page/", frame.web.url);
		Assert.True(frame.web.visible);
		GameSession.Click(frame.transform.Find("Close"));
		Assert.True(GameSession.Until(() => Find<WebViewObjCtrl>() == null && Find<WebViewObject>() == null));
	}

	/// <summary>
	/// An account that has paid before (which billing never makes here, so the test marks it so on
	/// the server) is offered the first world package under the first purchase button; billing does
	/// not pay for it.
	/// </summary>
	[Fact]
	public void APaidAccountIsOfferedAWorldPackageThatBillingDoesNotPay()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		AnimateUI town = AnimateUI.GetInstance();
		int cash = record.Cash, items = record.Items.Sum(i => i.Count);
		record.Paid = true;
		// What the game asks after a paid purchase; it shows the mail too, where a purchase's goods arrive.
		UINetManager.GetInstance().RequestUserEventInfo(GAME.CurrentAID);
		Assert.True(GameSession.Until(() => GAME.GetInstance().bFirstBuy && Idle()));
		if (town.m_kMail != null)
			GameSession.Click(town.m_kMail.transform.Find("CloseBtn"));

		GameSession.Click(SideBtnControl.GetInstance().FirstBuyList);
		ShopPobing offer = null;
		Assert.True(GameSession.Until(() => (offer = Find<ShopPobing>()) != null));
		Assert.True(town.BuyEvent == null);
		Assert.Equal("Adventurer World Pack", offer.Title.text);
		Assert.Equal("Refining stones and keys for a hero setting out.", offer.Description.text);
		Assert.Equal("[NT$ 10.00]", offer.Price.text);
		GameSession.Click(offer.transform.Find("Buy"));
		PopupControl popup = null;
		Assert.True(GameSession.Until(() => (popup = Find<PopupControl>(p => p.Message == "The payment was not completed. Nothing was charged.")) != null));
		popup.ClosePopup();
		Assert.Equal(cash, record.Cash);
		Assert.Equal(items, record.Items.Sum(i => i.Count));
		GameSession.Click(offer.transform.Find("Close"));
		Assert.True(GameSession.Until(() => Find<ShopPobing>() == null && town.m_kMail == null && Idle()));

		// The account goes back to never having paid, on the server and in the game.
		record.Paid = false;
		GAME.GetInstance().bFirstBuy = false;
	}

	/// <summary>
	/// A sweep of the first stage takes the hero to the next level (level 2 on a new account): the
	/// level-up alarm shows it before the sweep's result, and the first week's race (its own side
	/// button) then pays its level 2 goal. The server gives the hero the exp of earlier fights, and a
	/// stage not yet cleared a three-star clear for the sweep, taken back after.
	/// </summary>
	[Fact]
	public void ALevelUpShowsItsAlarmAndThenTheRacePaysItsGoal()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(() => MissionTests.InTown() && Idle()), "not in the Town");
		PlayerRecord record = session.Record;
		int level = record.Characters[0].Level, next = level + 1;
		long exp = record.Characters[0].Exp;
		bool given = !record.Stages.ContainsKey(1);
		if (given)
			record.Stages[1] = new StageRecord { WorldId = 1, StageId = 1, Rank = 3 };
		// The hero is 10 exp short of the next level: a sweep pays 30.
		record.Characters[0].Exp = int.Parse(Data.GetInstance().GetExpData(next)[0]) - 10;
		int keys = record.Key, cash = record.Cash;

		// On this device's first visit the world's levels are downloaded first.
		MissionControl map = MissionTests.TouchFirstStage(MissionTests.OpenStageMap());
		MissionPopupControl info = MissionTests.OpenStage(map, 0);
		GameSession.Click(info.SweepBtn);
		GameSession.Click(map.MissionSweep.SweepInfo.OnceSweepBtn);
		LevelUpArlamInfo alarm = null;
		Assert.True(GameSession.Until(() => (alarm = Find<LevelUpArlamInfo>()) != null), "no level-up alarm");
		Assert.Equal(next, record.Characters[0].Level);
		Assert.Equal("Lv." + next, alarm.Level.text);
		Assert.Equal("lv_up_pc1", alarm.ClassBG.spriteName);
		Assert.Equal("Soul limit : " + level, alarm.BeforeSoulLimit.text);
		Assert.Equal(next.ToString(), alarm.AfterSoulLimit.text);
		Assert.Equal(record.Key + "(50)", alarm.AfterKey.text);
		Assert.Equal(next.ToString(), Town().HomeCharacterInfo.GetComponent<CharacterBaseInfo>().Level.text);

		// Its close button opens after a while, and the sweep's result follows.
		Assert.False(alarm.CloseBtn.isEnabled);
		Assert.True(GameSession.Until(() => alarm.CloseBtn.isEnabled));
		GameSession.Click(alarm.CloseBtn);
		SweepRewardControl last = null;
		Assert.True(GameSession.Until(() => Find<LevelUpArlamInfo>() == null && (last = Find<SweepRewardControl>()) != null));
		Assert.Equal("30", last.Exp.text);
		GameSession.Click(last.CloseBtn);
		MissionTests.CloseToTown(info, map);
		if (given)
		{
			// The clear goes again, and the game forgets the clears it knew, as a new launch would.
			record.Stages.Remove(1);
			GAME.GetInstance().missionChecker.ScenarioInfoDic.Clear();
		}

		// The race: the level 2 goal is reached and paid once, level 5 is still ahead.
		GameSession.Click(SideBtnControl.GetInstance().Group3EventBtn);
		Assert.True(GameSession.Until(() => Town().m_kEventWindow != null && Idle()));
		Transform window = Town().m_kEventWindow.transform;
		Assert.Equal("Events", window.Find("TitleBG/Label").GetComponent<UILabel>().text);
		Transform[] goals = window.Find("Events").Cast<Transform>().ToArray();
		Assert.Equal(new[] { "Reach level 2", "Reach level 5" }, goals.Select(g => g.Find("Title").GetComponent<UILabel>().text));
		Assert.Equal(new[] { next + "/2", next + "/5" }, goals.Select(g => g.Find("Condition").GetComponent<UILabel>().text));
		Assert.False(goals[1].Find("ClaimBtn").GetComponent<UIButton>().isEnabled);
		GameSession.Click(goals[0].Find("ClaimBtn"));
		CommonReward reward = null;
		Assert.True(GameSession.Until(() => (reward = Find<CommonReward>()) != null && Idle()));
		Assert.Equal(cash + 50, record.Cash);
		Assert.Equal(cash + 50, GAME.GetInstance().accountInfo.nCash);
		GameSession.Click(reward.OkBtn);
		GameSession.Click(window.Find("CloseBtn"));
		Assert.True(GameSession.Until(() => Town().m_kEventWindow == null && Find<CommonReward>() == null && Idle()));
		Assert.Equal(keys - 1, record.Key);
		MissionTests.PutBackLevel(record, level, exp);
	}

	static AnimateUI Town()
	{
		return AnimateUI.GetInstance();
	}
}
