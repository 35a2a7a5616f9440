using System.Linq;
using CALRERO;
using Servers.Web;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class GodWeaponTests
{
	const int Dawnbreaker = 401000101, Shard = 306000001, MightOrb1 = 402010101, MightOrb2 = 402010102;

	readonly GameSession session;

	public GodWeaponTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// The weapon tab's level up panel takes two steps: the first counts on the screen, the second
	/// reaches a new level and goes to the server, which spends both steps' gold and shards.
	/// </summary>
	[Fact]
	public void LevelsUpTheLegendarySword()
	{
		GodWeapon screen = Open();
		PlayerRecord record = session.Record;
		UltimateRecord sword = record.Ultimates.Single(u => u.BaseId == Dawnbreaker);
		int gold = record.Gold, shards = Shards(record);
		GameSession.Click(screen.m_kTabList[1].GetComponent<UIButton>());
		GodWeaponLevelUp levelUp = screen.m_kFuncList[1].GetComponent<GodWeaponLevelUp>();
		Assert.True(levelUp.gameObject.activeSelf);
		Assert.Equal("[F0DCC8]Level 0", levelUp.m_kLevel.text);
		Assert.Equal("1000", levelUp.m_kOptionObject[2].transform.Find("Gold").GetComponent<UILabel>().text);

		GameSession.Click(levelUp.m_kBtnObject);
		Assert.Equal(Dawnbreaker, sword.ItemId);
		Assert.Equal("120", levelUp.m_kOptionObject[0].transform.Find("Row1/Value").GetComponent<UILabel>().text);
		GameSession.Click(levelUp.m_kBtnObject);
		Assert.True(GameSession.Until(() => sword.ItemId == Dawnbreaker + 2 && levelUp.m_kLevel.text == "[F0DCC8]Level 1"));
		Assert.Equal(gold - 2000, record.Gold);
		Assert.Equal(shards - 2, Shards(record));
		Assert.Equal(1, GAME.GetInstance().getSelectedCharacterInfo().GetGodWeaponToSeq(sword.Seq).m_iLevel);
		// The next step's two shards are not there: the button opens where shards are found (the
		// shard's ITEM_SHORTCUTGROUP rows); the first, stage 1-1, opens the stage map on its world and
		// touches the stage (its info, or the world's download when its levels are not here yet).
		GameSession.Click(levelUp.m_kBtnObject);
		SoulPartsGainControl gain = levelUp.GetComponentInChildren<SoulPartsGainControl>();
		Assert.Equal("Legend Shard", gain.ItemName.text);
		UIButton[] places = gain.PlaceGrid.GetComponentsInChildren<UIButton>();
		Assert.Equal(new[] { "Stage 1-1 Dummy Yard", "Elite Dungeon", "Road of Shadows" }, places.Select(p => p.GetComponentInChildren<UILabel>().text));
		GameSession.Click(places[0]);
		MissionControl map = null;
		PopupControl download = null;
		Assert.True(GameSession.Until(() => gain == null && (map = MissionControl.GetInstance()) != null
			&& ((download = GameSession.Find<PopupControl>(p => p.Message.StartsWith("This world's stages"))) != null || MissionPopupControl.GetInstance().IsOpen)), "stage 1-1 was not reached");
		Assert.Equal("Training Grounds", map.WorldMapName.text);
		GameSession.Click(download != null ? download.CancelButton : MissionPopupControl.GetInstance().CloseBtn);
		GameSession.Click(map.ReturnBtn);
		GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
		Assert.True(GameSession.Until(() => MissionControl.GetInstance() == null && ModeBridgeControl.GetInstance() == null), "the stage map stayed open");

		GameSession.Click(screen.m_kTabList[0].GetComponent<UIButton>());
		GodWeaponEquip panel = screen.m_kFuncList[0].GetComponent<GodWeaponEquip>();
		GameSession.Click(panel.m_kBtnObject[1]);
		Assert.True(GameSession.Until(() => panel.m_kBtnObject[2].gameObject.activeSelf));
		Assert.True(sword.Equipped);
		Assert.Equal("Unequip", panel.m_kBtnObject[2].title.text);
		Close(screen);
	}

	/// <summary>
	/// The orb tab fits an Orb of Might from the bag into the first slot, merges another into it
	/// (the fitted one becomes an Orb of Might II, the other is spent) and takes it out again.
	/// </summary>
	[Fact]
	public void FitsMergesAndRemovesAnOrb()
	{
		GodWeapon screen = Open();
		PlayerRecord record = session.Record;
		UltimateRecord sword = record.Ultimates.Single(u => u.BaseId == Dawnbreaker);
		GameSession.Click(screen.m_kTabList[2].GetComponent<UIButton>());
		GodWeaponOrb orbs = screen.m_kFuncList[2].GetComponent<GodWeaponOrb>();
		UILabel slot1 = orbs.m_kSlotObjects[0].GetComponentInChildren<UILabel>();
		Assert.Equal("Orb of Might I", Bag(orbs)[0].text);
		int held = Bag(orbs).Length;
		// The bag's tabs show the orbs of one type (Might is type 1), the first tab all of them.
		GameSession.Click(orbs.transform.Find("Tabs/Type2").GetComponent<UIButton>());
		Assert.Empty(Bag(orbs));
		GameSession.Click(orbs.transform.Find("Tabs/Type0").GetComponent<UIButton>());
		Assert.Equal(held, Bag(orbs).Length);

		GameSession.Click(orbs.m_kInvenObjects[0].GetComponent<UIButton>());
		Assert.Equal("Orb of Might I", orbs.m_kOrbName.text);
		Assert.Equal("Attack 20", orbs.m_kOrbOptionLabels[0].text);
		GameSession.Click(orbs.m_kEquipBtn);
		Assert.True(GameSession.Until(() => slot1.text == "Orb of Might I"));
		ItemRecord fitted = sword.Orbs.Single();
		Assert.Equal(1, fitted.Slot);
		Assert.DoesNotContain(fitted, record.Items);
		Assert.Equal(held - 1, Bag(orbs).Length);

		GameSession.Click(orbs.m_kSlotObjects[0].GetComponent<UIButton>());
		GameSession.Click(orbs.m_kInvenObjects[0].GetComponent<UIButton>());
		Assert.Equal("1", orbs.m_kMaterialLabel.text);
		int material = record.Items.First(i => i.ItemId == MightOrb1).Seq;
		GameSession.Click(orbs.m_kMixBtn);
		Assert.True(GameSession.Until(() => slot1.text == "Orb of Might II"));
		Assert.Equal(MightOrb2, fitted.ItemId);
		Assert.Null(record.Item(material));
		Assert.Equal(held - 2, Bag(orbs).Length);

		GameSession.Click(orbs.m_kSlotObjects[0].GetComponent<UIButton>());
		GameSession.Click(orbs.m_kUnEquipBtn);
		Assert.True(GameSession.Until(() => slot1.text == string.Empty));
		Assert.Empty(sword.Orbs);
		Assert.Contains(fitted, record.Items);
		Assert.Contains("Orb of Might II", Bag(orbs).Select(l => l.text));
		Close(screen);
	}

	/// <summary>
	/// The server gives the account legend shards (up to two) and two Orbs of Might (as a reward would) and the
	/// game reloads its bag; with the tutorial done the Town's legendary button opens the screen on
	/// the Warrior's sword. A locked sword shows its conditions, met by a new hero, and unlocks.
	/// </summary>
	GodWeapon Open()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		UINetManager.GetInstance().OnRequestTutorialEnd(GAME.CurrentAID);
		session.Web.Grant(record, Shard, 2 - Shards(record));
		session.Web.Grant(record, MightOrb1, 1);
		session.Web.Grant(record, MightOrb1, 1);
		UINetManager.GetInstance().OnRequestItemInfo(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
		int orbs = record.Items.Count(i => i.ItemId == MightOrb1 || i.ItemId == MightOrb2);
		Assert.True(GameSession.Until(() => GAME.GetInstance().m_bTutorial && GAME.GetInstance().ItemMgr.GetGodWeaponOrbCnt() == orbs));
		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.GodWeaponBtn);
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().m_kGodWeapon != null));
		GodWeapon screen = AnimateUI.GetInstance().m_kGodWeapon.GetComponent<GodWeapon>();
		GodWeaponEquip panel = screen.m_kFuncList[0].GetComponent<GodWeaponEquip>();
		Assert.Equal("Dawnbreaker", panel.m_kTitle[0].text);
		if (record.Ultimates.Count == 0)
		{
			Transform level = panel.m_kOptionObject[0].transform.GetChild(0);
			Assert.Equal("Reach hero level 1", level.Find("Name").GetComponent<UILabel>().text);
			Assert.Equal("Done", level.Find("Success").GetComponent<UILabel>().text);
			GameSession.Click(panel.m_kBtnObject[0]);
			Assert.True(GameSession.Until(() => panel.m_kEquipObject[1].activeSelf));
			Assert.Equal(Dawnbreaker, record.Ultimates.Single().ItemId);
			Assert.Equal("Equip", panel.m_kBtnObject[1].title.text);
		}
		return screen;
	}

	static int Shards(PlayerRecord record)
	{
		return record.Items.Where(i => i.ItemId == Shard).Sum(i => i.Count);
	}

	/// <summary>The names on the orb bag's shown cells.</summary>
	static UILabel[] Bag(GodWeaponOrb orbs)
	{
		return orbs.m_kInvenObjects.Where(c => c.activeSelf).Select(c => c.GetComponentInChildren<UILabel>()).ToArray();
	}

	static void Close(GodWeapon screen)
	{
		GameSession.Click(screen.transform.Find("CloseBtn").GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().m_kGodWeapon == null && Object.FindObjectOfType<WarpointShow>() == null));
	}
}
