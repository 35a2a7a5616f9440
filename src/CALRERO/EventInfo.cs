/*
 * Plain data holders with no methods: stEventListInfo carries one event-list row's group, order,
 * new flag and display text, and EventInfo carries one event's IDs, timing, clear and reward
 * state.
 */
using UnityEngine;

namespace CALRERO {
	public class stEventListInfo
	{
		public int		m_iGroupType	=	0;
		public int		m_iOrderIndex	=	0;
		public bool		m_bNewFlag		=	false;
		public string	m_szTitle;
		public string	m_szIntro;
		public string	m_szType;
		public string	m_szTime;
	}
	
	/// <summary>
	/// 이벤트에 쓰일 정보들.
	/// </summary>
	public class EventInfo {
		public int 		m_iEventID		= 0;
		public int		m_iUserEventID	= 0;
        public string   m_szEventType;
        
		public int		m_iEventLoopType= 0;
		public int		m_iLeftTime		= 0;
		public bool		m_bClear		= false;
		public bool		m_bRewardFlag	= false;
		public int		m_nNeedRubyCnt  = 0;
		
		public string	m_szEventName;
		
		/// <summary>
		/// Array sizes are fixed here: two progress slots and five reward slots. Each array starts
		/// zero-filled when the object is created.
		/// </summary>
		public int[]	m_iCurrentValue = new int[2];
		public int[]	m_iMaxValue		= new int[2];
		public int[]	m_iRewardItemID	= new int[5];
		public int[]	m_iRewardItemGrade = new int[5];
		public int[]	m_nRewardItemEA = new int[5];
	}
}//namespace CALRERO{
