/*
 * Drives the Town's mailbox by clicks and checks both the screen and the player record. Three
 * mails are sent to the record through WebOps, then one is read, taken alone, and the rest taken
 * together. Gold and potion counts are read first, so each check is a difference from the start.
 * GameSession.Until polls after each click because the UI changes later.
 */
using System.Linq;
using Servers.Web;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class MailTests
{
	/// <summary>
	/// Item id of the potion sent in the second mail and counted in the inventory.
	/// </summary>
	const int Potion = 302000001;
	readonly GameSession session;

	public MailTests(GameSession session)
	{
		this.session = session;
	}

	static string Text(GameObject root, string path)
	{
		return root.transform.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void MailboxListsReadsAndTakesAttachments()
	{
		session.EnterTown();
		AnimateUI town = AnimateUI.GetInstance();
		PlayerRecord record = session.Record;
		// Potions are summed over every stack of that id, since the record may hold more than one.
		int gold = record.Gold, potions = record.Items.Where(i => i.ItemId == Potion).Sum(i => i.Count);
		lock (session.Web)
		{
			WebOps.SendMail(record, 0, "Keeper", "Gold for you", WebOps.GoldItem, 500);
			WebOps.SendMail(record, 0, "Keeper", "A potion", Potion, 2);
			WebOps.SendMail(record, 0, "Keeper", "More gold", WebOps.GoldItem, 300);
		}

		GameSession.Click(town.SideFuncBtn.MailBtn);
		Assert.True(GameSession.Until(() => town.m_kMail != null));
		GameObject mail = town.m_kMail;
		NewMail box = mail.GetComponent<NewMail>();
		Assert.Equal("Keeper", Text(mail, "List/Row1/Sender"));
		Assert.Equal("Gold for you", Text(mail, "List/Row1/Title"));
		// The three mails fill the first three of the five rows, and the other two stay hidden.
		Assert.Equal(new[] { true, true, true, false, false }, box.m_kMailRows.Select(r => r.activeSelf));

		// Read the first mail: its detail shows the attachment and the record marks it read.
		GameSession.Click(box.m_kMailRows[0].GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => box.m_kDetailObject.activeSelf));
		Assert.Equal("Gold for you", box.m_kTitleLabel.text);
		Assert.Equal("Gold x500", box.m_kItemLabels[0].text);
		Assert.True(record.Mails[0].Read);

		// Take it: the gold lands in the record and on the account, and the mail leaves the list.
		GameSession.Click(mail.transform.Find("Detail/TakeBtn"));
		Assert.True(GameSession.Until(() => Object.FindObjectOfType<CommonReward>() != null));
		CommonReward reward = Object.FindObjectOfType<CommonReward>();
		Assert.Equal("500 Gold", reward.GetComponentInChildren<CommonResultItemCell>().ItemName.text);
		Assert.Equal(gold + 500, record.Gold);
		Assert.Equal(record.Gold, GAME.GetInstance().accountInfo.nGold);
		// Once the first mail is taken, the list moves up, so the potion mail becomes Row1.
		Assert.Equal("A potion", Text(mail, "List/Row1/Title"));
		GameSession.Click(reward.OkBtn);
		Assert.True(GameSession.Until(() => Object.FindObjectOfType<CommonReward>() == null));

		// Take all: the potion goes to the inventory, the rest of the gold to the account.
		GameSession.Click(mail.transform.Find("AllTakeBtn"));
		// Waits for both the reward and the emptied list, since take all does both.
		Assert.True(GameSession.Until(() => Object.FindObjectOfType<CommonReward>() != null && !box.m_kMailRows[0].activeSelf));
		reward = Object.FindObjectOfType<CommonReward>();
		Assert.Equal(2, reward.GetComponentsInChildren<CommonResultItemCell>().Length);
		// 800 is the first mail's 500 plus the 300 from the "More gold" mail taken here.
		Assert.Equal(gold + 800, record.Gold);
		ItemRecord potion = record.Items.Single(i => i.ItemId == Potion);
		Assert.Equal(potions + 2, potion.Count);
		// The client's item manager, looked up by the stack's Seq in the ETC list, must match the
		// record.
		Assert.Equal(potions + 2, GAME.GetInstance().ItemMgr.GetItemToSeq(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, potion.Seq).nItemCnt);
		Assert.Empty(record.Mails.Where(m => !m.Taken));
		GameSession.Click(reward.OkBtn);
		GameSession.Click(mail.transform.Find("CloseBtn"));
		Assert.True(GameSession.Until(() => town.m_kMail == null && Object.FindObjectOfType<CommonReward>() == null));
	}
}
