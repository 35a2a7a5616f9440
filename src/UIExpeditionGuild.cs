using UnityEngine;

/// <summary>
/// The expedition's guild hall: the player's heroes registered for hire (tab 0) and guild members'
/// heroes to hire (tab 1), both shown by UIExpeditionGuildCellCtrl; closing it refreshes the lobby.
/// </summary>
public class UIExpeditionGuild : MonoBehaviour
{
	public UIExpeditionGuildCellCtrl CellCtrl;
	public UIToggle[] TapBtns;

	public void InitMyList(JSONObject json)
	{
		this.ShowTap(0);
		this.CellCtrl.InitItems(json, 0);
	}

	public void InitMercenaryList(JSONObject json)
	{
		this.ShowTap(1);
		this.CellCtrl.InitItems(json, 1);
	}

	private void ShowTap(int tap)
	{
		if (tap < this.TapBtns.Length)
		{
			this.TapBtns[tap].value = true;
		}
	}

	public void OnClickMyList()
	{
		UINetManager.GetInstance().OnReqGoldExpedition_Guild_MyList(GAME.CurrentAID);
	}

	public void OnClickMercenaryList()
	{
		UINetManager.GetInstance().OnReqGoldExpedition_Guild_MecenaryList(GAME.CurrentAID);
	}

	public void OnClickClose()
	{
		AnimateUI.GetInstance().CloseExpeditionGuild();
	}
}
