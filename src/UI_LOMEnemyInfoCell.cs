/*
 * Fills one ranking row and turns its buttons into requests. InitCellInfo and InitTopRanking both
 * call SetInfo, which keeps the account id, rank and NPC flag for the click handlers. A challenge
 * writes these, together with the player's own rank from the enclosing UI_LOMLoby, into
 * ExpeditionMgr before UINetManager is asked to start the match.
 */
using CALRERO;
using UnityEngine;

/// <summary>
/// One row of the Lord of Masters lists: a ranked player (or computer opponent), or the player's
/// own row. An opponent can be challenged while plays are left today.
/// </summary>
public class UI_LOMEnemyInfoCell : MonoBehaviour
{
	public UILabel Rank;
	public UILabel Name;
	public UILabel Level;
	public UILabel WarPoint;
	public UISprite ClassIcon;
	public UISprite MyMark;
	public UIButton ChallengeBtn;

	private long m_nAID;
	private int m_nRank;
	private bool m_bNPC;

	/// <summary>
	/// For the player's own row, the name, level and class icon that SetInfo wrote are replaced
	/// with the selected character's, so SetInfo has to run first.
	/// </summary>
	public void InitCellInfo(bool bMe, int rank, int classType, int level, string name, int warPoint, int isNPC, long aid, int todayPlay, int playLimit, int playFlag)
	{
		this.SetInfo(rank, classType, level, name, warPoint, aid, isNPC);
		this.MyMark.enabled = bMe;
		if (bMe)
		{
			this.Name.text = GAME.GetInstance().accountInfo.strAccountName;
			this.Level.text = GAME.GetInstance().getSelectedCharacterInfo().nLevel.ToString();
			this.ClassIcon.spriteName = "cha_change_icon_pc" + GAME.GetInstance().getSelectedCharacterInfo().nClassType;
		}
		// playflag marks an opponent already fought today.
		this.ChallengeBtn.gameObject.SetActive(!bMe);
		// With todayPlay 4 and playLimit 5 the button is on; with todayPlay 5 it is off.
		this.ChallengeBtn.isEnabled = !bMe && todayPlay < playLimit && playFlag == 0;
	}

	public void InitTopRanking(int rank, int classType, int level, string name, int warPoint, long aid, int isNPC)
	{
		this.SetInfo(rank, classType, level, name, warPoint, aid, isNPC);
		// No top-ranking row can be challenged, and the mark depends on the account id alone.
		this.MyMark.enabled = aid == GAME.CurrentAID;
		this.ChallengeBtn.gameObject.SetActive(false);
	}

	private void SetInfo(int rank, int classType, int level, string name, int warPoint, long aid, int isNPC)
	{
		this.m_nAID = aid;
		this.m_nRank = rank;
		// Any nonzero isNPC counts as a computer opponent.
		this.m_bNPC = isNPC != 0;
		this.Rank.text = rank.ToString();
		this.Name.text = name;
		this.Level.text = level.ToString();
		this.WarPoint.text = warPoint.ToString();
		this.ClassIcon.spriteName = "cha_change_icon_pc" + classType;
	}

	public void OnClickChallenge()
	{
		ExpeditionMgr mgr = ExpeditionMgr.GetInstance();
		mgr.EnemyName = this.Name.text;
		mgr.bNeedShowVisit = !this.m_bNPC;
		mgr.LOMEnemyRanking = this.m_nRank;
		// The row must sit under a UI_LOMLoby for this lookup to find one.
		mgr.LOMMyRanking = base.GetComponentInParent<UI_LOMLoby>().MyRanking;
		UINetManager.GetInstance().strFriendName = this.Name.text;
		UINetManager.GetInstance().RequestLOMStart(GAME.CurrentAID, this.m_nAID, 0);
	}

	public void OnClickInfo()
	{
		// A computer opponent has no character sheet to fetch, so for one the click does nothing.
		if (!this.m_bNPC)
		{
			UINetManager.GetInstance().RequestFriendCharInfo(GAME.CurrentAID, this.m_nAID, FRIEND_LIST_TYPE.LOM, this.Name.text);
		}
	}
}
