/*
 * Serves as parent, child and reward button for the ranking menus. Each Init method stores the
 * table position and data key and labels the button from the row's third field. Parent clicks
 * change Ranking's selection through its static instance. Child-style clicks clear the shared rank
 * list and send a ranking request chosen by the row's fifth field, while reward buttons use
 * REWARD_RANKING_LIST_Dic and CommonRewardControl.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingBtnInfo : MonoBehaviour
{
	// Unity에서 연결시켜줘야할 것들.
	public UILabel	 BtnName;	// 해당 버튼의 이름
	public AddItem	 Add;
	public UITable   Table;
	public UIButton  ThisBtn;
	public GameObject NewFlag;

	public List<GameObject> ChildBtns
	{
		get{return m_childBtns;}
	}

	public List<int> ChildrenKeyList
	{
		get{return m_childrenKeyList;}
	}

	public int ParentBtnIndex
	{
		get{return m_nParentBtnIndex;}
	}

	public int BtnIndex
	{
		get{return m_nBtnIndex;}
	}

	// 각 버튼의 인덱스들. 
	int m_nIndex = 0; // 해당 버튼이 해당 테이블에서 몇 번째 것인지(0~)
	int m_nParentBtnIndex = 0; // 이 버튼이 속한 부모버튼이 Data에서 몇 번째 것인지( n-1 )
	int m_nBtnIndex = 0; // 이 버튼이 Data에서 몇 번째 것인지( 이게 n )

	List<GameObject> m_childBtns = new List<GameObject>();
	List<int> m_childrenKeyList = new List<int>();
	
	public void InitRankRewardBtn(int nIndex, int nBtnIndex)
	{
		// 인덱스 셋팅
		m_nIndex = nIndex;
		m_nBtnIndex = nBtnIndex;
		
		// The key here indexes the reward table, not RANKING_Dic.
		List<string> dataList = Data.GetInstance().REWARD_RANKING_LIST_Dic[nBtnIndex];
				
		// 해당 버튼의 이름.
		BtnName.text = Data.GetString_UI( dataList[2] );
	}

	// 버튼이 생성될 때, 이 버튼의 인덱스. 데이터 리스트 상의 인덱스(이게 키가 될 것)를 셋팅해 줌.
	public void InitParentBtn(int nIndex, int nBtnIndex)
	{
		// 인덱스 셋팅
		m_nIndex = nIndex;
		m_nBtnIndex = nBtnIndex;

		List<string> dataList = Data.GetInstance().RANKING_Dic[m_nBtnIndex];

		// 해당 버튼의 이름.
		BtnName.text = Data.GetString_UI( dataList[2] );
	}

	public void InitChildrenBtn(int nIndex, int nBtnIndex, int nParentBtnIndex)
	{
		// 인덱스 셋팅
		m_nIndex = nIndex;
		m_nBtnIndex = nBtnIndex;
		m_nParentBtnIndex = nParentBtnIndex;
		
		List<string> dataList = Data.GetInstance().RANKING_Dic[m_nBtnIndex];
		
		// 해당 버튼의 이름.
		BtnName.text = Data.GetString_UI( dataList[2] );
	}
	
	public void SetChildrenBtn()
	{
		Dictionary<int, List<string>> dataList = Data.GetInstance().RANKING_Dic;

		// The row's second field is the child count, and int.Parse throws if it is not numeric.
		// The children are the keys directly after this one, so key 4 with count "3" yields 5, 6
		// and 7.
		int nChildrenCount = int.Parse( dataList[m_nBtnIndex][1] );

		m_childrenKeyList.Clear();

		for(int i = m_nBtnIndex + 1; i < m_nBtnIndex + nChildrenCount + 1; i++)
		{
			m_childrenKeyList.Add(i);
		}
		
		Add.ItemCount = m_childrenKeyList.Count;
		
		m_childBtns = Add.SetItem("UI/UI_ChildrenBtn", Vector3.one);
		
		for (int i = 0; i < m_childrenKeyList.Count; i++)
		{
			m_childBtns[i].GetComponent<RankingBtnInfo>().InitChildrenBtn(i, m_childrenKeyList[i], m_nBtnIndex);
		}		

		// The button is disabled while expanded, but alpha 1 keeps its title fully visible.
		ThisBtn.isEnabled = false;
		ThisBtn.title.alpha = 1f;

		Table.Reposition();
		// Repositions the inner table first, then Ranking's outer table so the parent list
		// reflects the added children; this needs an enabled Ranking.
		Ranking.GetInstance().m_kTable.Reposition();
	}
	
	public void DestroyChild()
	{
		// ChildBtns and ChildrenKeyList keep their old contents until SetChildrenBtn rebuilds
		// them.
		Add.DestroyAllItem();
		ThisBtn.isEnabled = true;
	}

	public void OnClickRankReward()
	{
		CommonRewardControl.GetInstance().SetBtnState( m_nIndex );
		
		List<string> dataList = Data.GetInstance().REWARD_RANKING_LIST_Dic[m_nBtnIndex];
		
		string selectStringLabel = string.Empty;
		// Removes a prefix as long as RewardTypeString from the fifth field and throws if the
		// field is shorter. "_Play", "_Win" and "_Rank" pass false; "_Grade" and "_Kill" pass
		// true; any other suffix only updates the button state.
		selectStringLabel = dataList[4].Substring(CommonRewardControl.GetInstance().RewardTypeString.ToCharArray().Length);
		
		if( selectStringLabel.Equals("_Play") || selectStringLabel.Equals("_Win") || selectStringLabel.Equals("_Rank") )
			CommonRewardControl.GetInstance().SetRewardInfo(false, m_nIndex, m_nBtnIndex );
		else if( selectStringLabel.Equals("_Grade") || selectStringLabel.Equals("_Kill") )
			CommonRewardControl.GetInstance().SetRewardInfo(true, m_nIndex, m_nBtnIndex );
	}

	public void OnClickParentBtn()
	{
		Ranking.GetInstance().SetParentBtn(m_nIndex, m_nBtnIndex);
	}

	public void OnClickChild()
	{
		// RankList returns the same list instance, so this empties Ranking's stored list before
		// the new request.
		Ranking.GetInstance().RankList.Clear();
		Ranking.GetInstance().SetChildBtn(m_nIndex, m_nParentBtnIndex);

		ThisBtn.isEnabled = false;
		ThisBtn.title.alpha = 1f;

		// The fifth field picks the request: the two PvP orders send fixed arguments 1 and 100,
		// the battle point order uses the selected character, and any other value sends nothing.
		string _szOrder = Data.GetInstance().RANKING_Dic[m_nBtnIndex][4];
		if( _szOrder.Equals("MainBattle_Ranking") )
		{
			UINetManager.GetInstance().RequestPvpRanking( GAME.GetInstance().accountInfo.accountID, 1, 100, CALRERO.PVP_TYPE.MATCH_1VS1, false );
		}
		else if( _szOrder.Equals ( "FreeBattle_Ranking" ) )
		{
			UINetManager.GetInstance().RequestPvpRanking( GAME.GetInstance().accountInfo.accountID, 1, 100, CALRERO.PVP_TYPE.MATCH_FREE, false );
		}
		else if( _szOrder.Equals( "Character_BattlePoint" ) )
		{
			UINetManager.GetInstance().RequestCharacterRank( GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, CALRERO.PVP_TYPE.WARPOINT );
		}
	}
}
