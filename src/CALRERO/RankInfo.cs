/*
 * Mutable holder for one ranking row. Its type starts as PVP_TYPE.MAX and its name as an empty
 * string.
 */
using UnityEngine;

using NUty;

namespace CALRERO {
	/// <summary>
	/// 랭킹 Info.
	/// </summary>
	public class RankInfo {
		public PVP_TYPE m_eRankType = PVP_TYPE.MAX;
		public string 	m_szName = string.Empty;
		public int 		m_iKill;
		public int		m_iDeath;
		public long 	m_iaID;
		public int		m_iScore;
		public int		m_iRank;
		public int		m_iLevel;
		public int 		m_iClassType;
	}
}
