using UnityEngine;

/// <summary>
/// The boss raid screen (UI_RaidBridge): tabs of raid bosses (RaidGridCtrl), each list asked of
/// the server when its tab opens. The last tab holds the raids whose rewards are waiting.
/// </summary>
public class RaidinfoCtrl : MonoBehaviour
{
	public GameObject[] Grids;
	public UISprite BlackBG;
	public UILabel NoBossMSg;
	public GameObject NoBoss;

	private int m_nTab;

	private void Start()
	{
		this.SelectTab(0);
	}

	public void SelectTab(int tab)
	{
		this.m_nTab = tab;
		for (int i = 0; i < this.Grids.Length; i++)
		{
			this.Grids[i].SetActive(i == tab);
		}
		this.NoBossMSg.enabled = false;
		this.NoBoss.SetActive(false);
		UINetManager.GetInstance().OnReqRaidList(GAME.CurrentAID, tab, NetClient.GetInstance().chatChannelID);
	}

	public void InitraidGrid(JSONObject json)
	{
		this.Grids[this.m_nTab].GetComponent<RaidGridCtrl>().InitGrid(this.m_nTab, json);
	}

	public bool IsRaidListComplate()
	{
		return this.Grids[this.m_nTab].GetComponent<RaidGridCtrl>().IsRaidListComplate();
	}

	public void OnClickCompleteTab()
	{
		this.SelectTab(this.Grids.Length - 1);
	}

	public void OnClickClose()
	{
		AnimateUI.GetInstance().CloseRaidBridge();
	}
}
