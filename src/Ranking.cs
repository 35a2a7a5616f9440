/*
 * Builds a two-level ranking menu and a recycled list of rank entries. InitRanking keeps the
 * RANKING_Dic rows whose first field is "parents" as parent keys and spawns one parent button per
 * key through AddItem. It then selects the first key via InitBtn, which hands control to that
 * button's OnClickChild. RankingBtnInfo calls back into SetParentBtn and SetChildBtn through the
 * static instance, while m_nBeforeParentKey and m_nBeforeChildIndex hold the current selection.
 * SetScrollView replaces the shown rows, and SetRankingInfo fills each recycled row from
 * m_rankList.
 */
using UnityEngine;
using System.Collections.Generic;

class Ranking : MonoBehaviour
{
	private static Ranking _instance = null;

	public static Ranking GetInstance()
	{
		return _instance;
	}	
	
	void OnEnable() { _instance = this; }
	/// <summary>
	/// The identity check stops a disabled older instance from clearing the reference to a newer
	/// enabled one.
	/// </summary>
	void OnDisable() { if( _instance == this) _instance = null; }

	
	public UILabel m_kTitle;
	public UITable m_kTable;
	public UIWrapContentExpansion WrapContent;
	public AddItem AddItemComponent;
	public RankingUserInfo PlayerInfo;
	public GameObject CloseBtn;
	
	/// <summary>
	/// Holds parent keys in ascending order, and index i here matches m_parentnBtns[i].
	/// </summary>
	List<int> m_parentKeyList = new List<int>();
	List<GameObject> m_parentnBtns = new List<GameObject>();

	List<GameObject> m_itemList = new List<GameObject>();

	// 일반 트리에서 쓰였던 그거
	GameObject m_kSelectObject = null;
	GameObject m_kSelectSubObject = null;

	// parents/p, lv1/a, lv2/b, lv3/c
	Dictionary <int, List<string> > m_parentData = new Dictionary<int, List<string> >();

	// 이전의 부모 키 값과 자식 인덱스 값. 새로 들어온 버튼 인식을 위해서
	int m_nBeforeParentKey = 0;
	int m_nBeforeChildIndex = 0;

	// 리스트들.
	List<CALRERO.RankInfo> m_rankList = new List<CALRERO.RankInfo>();

	public List<CALRERO.RankInfo> RankList
	{
		get{return m_rankList;}
	}

	public void InitRanking()
	{
		if( !GAME.GetInstance().IsWideScreen )
		{
			// The two-argument Vector3 constructor keeps y and sets z to 0.
			CloseBtn.transform.localPosition = new Vector3(507.0f, CloseBtn.transform.localPosition.y);
		}
		
		InitString ();

		Dictionary<int, List<string>> rankingDic = Data.GetInstance().RANKING_Dic;

		// Keys must run contiguously from 1 to Count, or rankingDic[i] throws. For example, with
		// rows 1 to 5 where rows 1 and 4 are marked "parents", the parent keys become [1, 4].
		for(int i = 1; i < rankingDic.Count + 1; i++)
		{
			if( rankingDic[i][0].Equals("parents") )
			{
				m_parentData.Add(i, rankingDic[i]);
				m_parentKeyList.Add (i);
			}
		}

		// The loop below indexes the returned list in parallel with m_parentKeyList, so SetItem
		// must return one button per key.
		m_kTable.GetComponent<AddItem>().ItemCount = m_parentKeyList.Count;
		
		m_parentnBtns = m_kTable.GetComponent<AddItem>().SetItem("UI/UI_ParentBtn", Vector3.one);
		
		for (int i = 0; i < m_parentKeyList.Count; i++)
		{
			m_parentnBtns[i].GetComponent<RankingBtnInfo>().InitParentBtn(i, m_parentKeyList[i]);
		}
		
		m_kTable.Reposition();
		
		// Selects the first parent, and reading m_parentKeyList[0] throws if no row was marked
		// "parents".
		InitBtn(m_parentKeyList[0], 0);
	}

	/// <summary>
	/// Records the selection, then finds the parent button whose BtnIndex equals the key and
	/// triggers its OnClickChild. That clears the rank list, disables the button and sends the
	/// request chosen by the row's order field.
	/// </summary>
	void InitBtn(int nParentKey, int nChildIndex)
	{
		// 이전의 부모키 값 및 자식 인덱스의 값. 비교 인식용
		m_nBeforeParentKey = nParentKey;
		m_nBeforeChildIndex = nChildIndex;
		
		for(int i = 0; i < m_parentKeyList.Count; i++)
		{
			if(nParentKey == m_parentnBtns[i].GetComponent<RankingBtnInfo>().BtnIndex)
			{
				m_parentnBtns[i].GetComponent<RankingBtnInfo>().OnClickChild();
				break;
			}
		}
	}

	/// <summary>
	/// Finds the list position of the previous parent key, for example keys [1, 4] with previous
	/// key 4 give position 1. It removes that button's children and re-enables it, then selects
	/// nSelectedParentBtnIndex, which is a data key, not a position. If the previous key is not
	/// found, position 0 is used.
	/// </summary>
	public void SetParentBtn(int nSelectedIndex, int nSelectedParentBtnIndex)
	{		
		int nCheckIndex = 0;
		for(int i = 0; i < m_parentKeyList.Count; i++)
		{
			if(m_nBeforeParentKey == m_parentKeyList[i] )
			{
				nCheckIndex = i;
			}
		}
		
		m_parentnBtns[nCheckIndex].GetComponent<RankingBtnInfo>().DestroyChild();
		
		InitBtn(nSelectedParentBtnIndex, 0);
	}

	/// <summary>
	/// Acts only when the key matches the current parent: it re-enables that parent button and
	/// records the child index.
	/// </summary>
	public void SetChildBtn(int nSelectedIndex, int nParentKey)
	{
		if(m_nBeforeParentKey == nParentKey)
		{
			for(int i = 0; i < m_parentKeyList.Count; i++ )
			{
				if(nParentKey == m_parentnBtns[i].GetComponent<RankingBtnInfo>().BtnIndex)
				{
					m_parentnBtns[i].GetComponent<RankingBtnInfo>().ThisBtn.isEnabled = true;
					m_nBeforeChildIndex = nSelectedIndex;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Spawns at most VIEW_ITEM row objects, and the wrap content recycles them across the whole
	/// list. For example, 40 entries give 6 rows covering indices 0 to 39, while 3 entries give 3
	/// rows.
	/// </summary>
	public void SetScrollView(List<CALRERO.RankInfo> _rankList)
	{
		//초기화후 삭제
		if( m_itemList.Count > 0 )
		{
			AddItemComponent.DestroyAllItem();
			m_itemList.Clear();
		}
		
		m_rankList = _rankList;
		
		const int VIEW_ITEM = 6;
		int nWrap = VIEW_ITEM;
		
		if( m_rankList.Count < VIEW_ITEM )
			nWrap = m_rankList.Count;
		
		AddItemComponent.ItemCount = nWrap;
		
		m_itemList = AddItemComponent.SetItem("UI/UI_RankingInfo", Vector3.one);
		
		// nRankIndex, minIndex, maxIndex, count
		if( WrapContent.enabled == false)
		{
			// On the first call the content is enabled and the callback is wired; on later calls
			// it is only repositioned and re-sorted. An empty list passes -1 as the maximum index.
			WrapContent.enabled = true;
			
			WrapContent.RepositionChildrenToStartFromTop(WrapContent.GetComponentInParent<UIPanel>(), 0, m_rankList.Count - 1, nWrap);
			WrapContent.onInitializeItem = SetRankingInfo;
		}
		else if( WrapContent.enabled == true)
		{
			WrapContent.RepositionChildrenToStartFromTop(WrapContent.GetComponentInParent<UIPanel>(), 0, m_rankList.Count - 1, nWrap);			
			WrapContent.SortBasedOnScrollMovement();
		}
		
		// Centres once on the content's own transform, then disables the centring component so it
		// stops acting afterwards.
		WrapContent.GetComponent<UICenterOnChild>().CenterOn(WrapContent.transform);
		WrapContent.GetComponent<UICenterOnChild>().enabled = false;
	}
	
	void InitString()
	{
		m_kTitle.text = Data.GetString_UI ("STRING_UI_MAIN_RANKING"); 
	}
	
	public void SetRankingInfo( GameObject _go, int _wrapIndex, int _realIndex, int _nDataIndex)
	{
		// Indices at or past the end of the list leave the recycled row unchanged.
		if( m_rankList.Count > _nDataIndex )
		{
			
			_go.GetComponent<RankingUserInfo>().InitUserInfo( m_rankList[_nDataIndex] );
			
		}
	}
	
	/// <summary>
	/// Child 0 of each table entry is its header button and child 1 its sub object. The clicked
	/// header is disabled, its sub object is toggled and marked selected. Every other header is
	/// re-enabled, and its sub object is re-enabled if active and then hidden, before the table is
	/// repositioned.
	/// </summary>
	void OnClickExtention(GameObject _kGameObject)
	{
		// 모든 유저스탬프 오브젝트의 서브오브젝트 비활성화
		for(int i = 0; i < m_kTable.transform.childCount ; ++i)
		{
			Transform _child = m_kTable.transform.GetChild(i);
			
			if(_child.GetChild(0).gameObject == _kGameObject)
			{
				// 내자신이면
				// 내자신의 활성화 상태를 변환하여 줌
				_kGameObject.GetComponent<UIImageButton>().SetDisable(true) ;
				GameObject _kObject = _kGameObject.transform.parent.GetChild(1).gameObject;
				_kObject.SetActive(!_kObject.activeSelf);
				
				OnClickSubExtention(_child.GetChild(1).gameObject);
				
			}else
			{
				_child.GetChild(0).GetComponent<UIImageButton>().SetDisable(false) ;
				
				if(_child.GetChild(1).gameObject.activeSelf)
					_child.GetChild(1).GetComponent<UIImageButton>().SetDisable(false) ;
				
				_child.GetChild(1).gameObject.SetActive(false);
			}			
		}
		
		m_kTable.Reposition();
	}
	

	// 2단계
	void OnClickSubExtention(GameObject _kGameObject)
	{
		// 빈 게 아니면
		if( m_kSelectSubObject != null)
		{
			// Re-enabling the previous selection first leaves at most one sub object disabled.
			m_kSelectSubObject.GetComponent<UIImageButton>().SetDisable(false);
		}
		
		m_kSelectSubObject = _kGameObject;
		m_kSelectSubObject.GetComponent<UIImageButton>().SetDisable(true);
	}
	

	void OnClickInfo( GameObject _kGameObject)
	{
		long _uid = 0L;
		UINetManager.GetInstance().RequestFriendCharInfo( GAME.GetInstance().accountInfo.accountID, _uid, CALRERO.FRIEND_LIST_TYPE.BATTLE_1VS1, string.Empty );
	}

	public void OnClickClose()
	{
		if(AnimateUI.GetInstance())
			AnimateUI.GetInstance().HomeUpperBtn.SetAllUpperMenu();
		// Destroying the object triggers OnDisable, which clears _instance.
		Object.DestroyObject(gameObject);
	}
}
