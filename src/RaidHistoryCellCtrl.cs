/*
 * Fills one row of a raid participant history with level, nickname, join count, damage, join time,
 * class icon and a highlight label. InitData is the entry point. It also stores the account id
 * that OnClickFriendInfoButton later sends in the friend info request.
 */
using UnityEngine;
using System.Text;
using CALRERO;

public class RaidHistoryCellCtrl : MonoBehaviour {

	public UISprite classIcon;
	public UILabel Level;
	public UILabel Name;
	public UILabel JoinCount;
	public UILabel JoinTime;
	public UILabel Demage;
	public GameObject HomeBtn;
	public UILabel MaxDemage;
	public UILabel DemageTitle;
	public UILabel IconLevel;

	/// <summary>
	/// Account id of this row, set by InitData. It hides HomeBtn for the local player and is sent
	/// when the friend button is clicked.
	/// </summary>
	long	UseraID;
	/// <summary>
	/// Reused buffer. Each call to MakeTimeString clears it first.
	/// </summary>
	StringBuilder CTime = new StringBuilder(string.Empty);

	void InitString()
	{
		MaxDemage.text = Data.GetString_UI("STRING_UI_BOSSRAID_RECORD_006");
		DemageTitle.text = Data.GetString_UI("STRING_UI_BOSSRAID_RECORD_001");
	}
	
	public void InitData(int UserLevel, string UserName, int Count, int DemageCount, int Time, long nUseraID, int classtype, bool bMaxDemage, bool bFinder)
	{
		InitString();
		
		//레벨
		Level.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + UserLevel;
		IconLevel.text = UserLevel.ToString();
		
		//닉네임
		Name.text = UserName;
		
		//참여횟수
		JoinCount.text = string.Format("{0:s} {1:d}{2:s}", Data.GetString_UI("STRING_UI_BOSSRAID_RECORD_002"), Count, Data.GetString_UI("STRING_UI_BOSSRAID_RECORD_004"));
		
		//데미지
		Demage.text = DemageCount.ToString("N0");
		
		//참여시간
		JoinTime.text = MakeTimeString(Time);

		UseraID = nUseraID;

		// HomeBtn is hidden on the player's own row, or when AnimateUI has no instance.
		HomeBtn.SetActive(!(UseraID == GAME.GetInstance().accountInfo.accountID || AnimateUI.GetInstance() == null));

		// Class types other than 1 or 2 keep whatever sprite name the icon already had.
		if(classtype == 1)
		{
			classIcon.spriteName = "main_class_select_01";
		}
		else if(classtype == 2)
		{
			classIcon.spriteName = "main_class_select_02";
		}

		// The label starts hidden. The top-damage flag keeps the text set in InitString. A creator
		// match without top damage swaps to another string, and either flag shows it.
		MaxDemage.enabled = false;
		if(bFinder && !bMaxDemage)
		{
			MaxDemage.text = Data.GetString_UI("STRING_UI_BOSSRAID_BRIDGE_004");
		}
		if(bMaxDemage || bFinder)
		{
			MaxDemage.enabled = true;
		}
	}
	
	/// <summary>
	/// Formats seconds as HH:MM:SS with two-digit fields and hours taken modulo 12. For example,
	/// 3725 gives 01:02:05, 125 gives 00:02:05, and 46800 (13 hours) gives 01:00:00.
	/// </summary>
	string MakeTimeString(int time)
	{
		CTime.Remove(0, CTime.Length);	//초기화.
		//시
		if(time/3600 >= 1)
		{
			int nHour = time/3600;
			if(nHour%12 < 10)
			{
				CTime.Append("0");
				CTime.Append(nHour%12);
			}
			else
			{
				CTime.Append(nHour%12);
			}
			
			CTime.Append(":");
			
			int nMinute = time - nHour*3600;
			if(nMinute/60 < 10)
			{
				CTime.Append("0");
				CTime.Append(nMinute/60);
				CTime.Append(":");
			}
			else
			{
				CTime.Append(nMinute/60);
				CTime.Append(":");
			}
		}
		//분
		else
		{
			CTime.Append("00:");
			if(time/60 < 10)
			{
				CTime.Append("0");
				CTime.Append(time/60);
				CTime.Append(":");
			}
			else
			{
				CTime.Append(time/60);
				CTime.Append(":");			
			}
		}
		
		//초
		if(time%60 < 10)
		{
			CTime.Append("0");
			CTime.Append(time%60);
		}
		else
		{
			CTime.Append(time%60);
		}
		
		return CTime.ToString();
	}

	public void OnClickFriendInfoButton()
	{
		// Sends the local account id, this row's id, the RAID list type and the shown nickname.
		UINetManager.GetInstance().RequestFriendCharInfo (GAME.GetInstance().accountInfo.accountID, UseraID, FRIEND_LIST_TYPE.RAID, Name.text);
	}
}
