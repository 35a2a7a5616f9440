using System.Linq;
using Servers.Web;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class InventoryTests
{
	readonly GameSession session;

	public InventoryTests(GameSession session)
	{
		this.session = session;
	}

	[Fact]
	public void Probe()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		UINetManager.GetInstance().OnRequestTutorialEnd(GAME.CurrentAID);
		GameSession.Until(() => GAME.GetInstance().m_bTutorial);
		record.Items.Add(new ItemRecord { Seq = record.NextSeq(), ItemId = 101000101 });
		record.Items.Add(new ItemRecord { Seq = record.NextSeq(), ItemId = 101000201 });
		UINetManager.GetInstance().OnRequestItemInfo(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
		GameSession.Until(() => GAME.GetInstance().ItemMgr.GetItemList(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP).Count == 2);
		System.Console.WriteLine("PROBE: clicking weapon");
		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.WeaponBtn);
		GameSession.Until(() => false, 30);
		System.Console.WriteLine("PROBE: inventory " + (AnimateUI.GetInstance().Inventory != null));
		InfiniteListPopulator list = InventoryControl.GetInstance().DraggablePanel.GetComponent<InfiniteListPopulator>();
		System.Console.WriteLine("PROBE: rows " + list.dataList.Count);
	}
}
