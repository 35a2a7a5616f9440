/*
 * Builds the participant list under the raid panel from the same reply as the panel header.
 * InitGrid destroys earlier cells and copies every "raiddetail" entry after index 0 into its own
 * list. It then creates up to six cells, or shows the NoJoinder label when there are none, and
 * registers SetHistoryInfo as the wrap callback. SetHistoryInfo fills each cell through
 * RaidHistoryCellCtrl.InitData. It marks data row 0 as top damage and any row whose nickname
 * matches the raid creator's.
 */
using UnityEngine;
using System.Collections.Generic;
using CALRERO;

public class RaidHistoryGridCtrl : MonoBehaviour
{
	public UILabel NoJoinder;
	public AddItem AddItemComponent;
	public UIWrapContentExpansion WrapContent;

	List<GameObject>	m_listRaidHistory = new List<GameObject>();
	JSONObject 			m_historyList = new JSONObject();
	string				m_strFinderName = string.Empty;

	public List<GameObject> RaidHistoryList { get { return m_listRaidHistory;} set {m_listRaidHistory = value;}}
	
	/// <summary>
	/// Account id of data row 0, set only when SetHistoryInfo fills that row.
	/// </summary>
	int _MaxDamageAID;
	public int MaxDamageAID { get {return _MaxDamageAID; } }

	void Start()
	{

		NoJoinder.text = Data.GetString_UI("STRING_UI_BOSSRAID_FIRST_RAID");
	}

	public void InitGrid(JSONObject json)
	{

		if(m_listRaidHistory.Count > 0)
		{
			gameObject.GetComponent<AddItem>().DestroyAllItem();
			m_listRaidHistory.Clear();
		}

		// Entry 0 is the raid summary, not a participant.
		JSONObject 	raiddetail = json["raiddetail"][0];

		//공략자 정보를 뺀 리스트를 다시 구성한다
		m_historyList = new JSONObject();
		// With 4 entries, the list holds 3 participants and 3 cells are created. With 10 entries,
		// it holds 9 participants but only 6 cells.
		for(int i = 1; i < json["raiddetail"].Count; i++)
		{
			m_historyList.Put( json["raiddetail"][i] );
		}

		int nCreateCount = 6;
		if( m_historyList.Count  < nCreateCount)
			nCreateCount = m_historyList.Count;

		AddItemComponent.ItemCount = nCreateCount;

		// With no participants it shows the label and returns before cells are made. Any earlier
		// cells were already destroyed above.
		if(nCreateCount <= 0)
		{
			NoJoinder.gameObject.SetActive(true);
			return;
		}
		else
		{
			NoJoinder.gameObject.SetActive(false);
		}

		// Creator nickname used by SetHistoryInfo to set bFinder.
		m_strFinderName = raiddetail.GetString ("creaternick");
	
		m_listRaidHistory = gameObject.GetComponent<AddItem>().SetItem("UI/UI_RaidHistoryCell", Vector3.one);
		// Only the first call hooks the callback and repositions. Later calls go straight to the
		// grid reposition.
		if (!WrapContent.enabled)
		{
			WrapContent.enabled = true;
			WrapContent.onInitializeItem = SetHistoryInfo;
			WrapContent.RepositionChildrenToStartFromTop(
				gameObject.GetComponentInParent<UIPanel>(), 
				0, 
				m_historyList.Count,
				nCreateCount);
		}
		
		gameObject.GetComponent<UIGrid>().enabled = true;
		gameObject.GetComponent<UIGrid>().Reposition();
		
	}
	
	public void SetHistoryInfo(GameObject _go, int _wrapIndex, int _realIndex, int _nDataIndex)
	{		
		if( m_historyList.Count > _nDataIndex )
		{
			JSONObject Info = m_historyList[_nDataIndex];

			bool	bMaxDemage;
			// Top damage is chosen by position alone, since no damage values are compared here.
			if(_nDataIndex == 0)
			{
				bMaxDemage	= true;
				_MaxDamageAID	= Info.OptInt ("joineraid");
			}
			else
				bMaxDemage	= false;

			bool	bFinder;
			// The creator is matched by nickname text, not by account id.
			if(m_strFinderName == Info.GetString ("joinernick"))
				bFinder	= true;
			else
				bFinder = false;

			_go.GetComponent<RaidHistoryCellCtrl>().InitData( 
				Info.GetInt("joinerlevel"), 
				Info.GetString("joinernick"), 
				Info.GetInt("raidjoinedcnt"), 
				Info.GetInt("damage"), 
				Info.GetInt("raidjointime"),
				Info.GetLong ("joineraid"),
				Info.GetInt ("joinerclass"),
				bMaxDemage, bFinder );

			// A single participant's cell is moved to the grid's local origin.
			if(m_historyList.Count == 1)
			{
				_go.transform.localPosition = Vector3.zero;
			}
		}
	}

}
