/*
 * Holds one card's reward: item ID, count, grade, its box number among the cards and whether it
 * has been revealed.
 */
using UnityEngine;


public class Reward {
	public int nBoxIndex;
	public int nID;
	public int nCnt;
	public int nGrade;
	public int nBoxSeq;
	public bool bOpen = false;

	public void InitRewardBox(int boxIndex, int id, int cnt, int grade)
	{
		nBoxIndex = boxIndex;
		nID = id;		
		nCnt = cnt;
		nGrade = grade;
		bOpen = false;
	}

	public void SetOpen(bool open)
	{
		bOpen = open;
	}
}
