using UnityEngine;

/// <summary>
/// The Lord of Masters lobby: the opponents around the player's rank (TargetCell), the top ranks
/// (TopRankCell), the player's rank, point and plays left today.
/// </summary>
public class UI_LOMLoby : MonoBehaviour
{
	public UI_LOMCellCtrl TargetCell;
	public UI_LOMCellCtrl TopRankCell;
	public UILabel MyRank;
	public UILabel Point;
	public UILabel PlayCount;

	public int MyRanking;

	public void InitLoby(JSONObject json, bool bRefresh)
	{
		JSONObject userInfo = json["overlord_user_info"];
		this.MyRanking = userInfo.GetInt("rank");
		int playCount = userInfo.GetInt("play_count");
		int maxPlayCount = userInfo.GetInt("max_play_count");
		this.MyRank.text = this.MyRanking.ToString();
		this.PlayCount.text = string.Format("{0}/{1}", maxPlayCount - playCount, maxPlayCount);
		this.Point.text = GAME.GetInstance().accountInfo.LOMPoint.ToString();
		this.TargetCell.InitItems(json["overlord_target_list"], this.MyRanking, playCount, maxPlayCount);
	}

	/// <summary>
	/// The game server's lobby message brings the point; the opponents come from the web server.
	/// </summary>
	public void InitLoby(scLOMEnterLoby scData, bool bRefresh)
	{
		this.Point.text = scData.OverlordPoint.ToString();
		UINetManager.GetInstance().RequestLOMLobby(GAME.CurrentAID);
	}

	public void InitTopRanking(JSONObject json)
	{
		this.TopRankCell.InitTopRanking(json);
	}

	/// <summary>
	/// The game server's ranking arrives in pages; once all have come the list is read from the web
	/// server.
	/// </summary>
	public void InitTopRanking(scOverlordLobbyHighRanking scData)
	{
		if (scData.sendCnt == scData.totalCnt)
		{
			UINetManager.GetInstance().RequestLOMTopRank(GAME.CurrentAID);
		}
	}

	public void OnClickTopRanking()
	{
		UINetManager.GetInstance().RequestLOMTopRank(GAME.CurrentAID);
	}

	public void OnClickHistory()
	{
		NetClient.GetInstance().SendLOMBattleHistory();
	}

	public void OnClickClose()
	{
		AnimateUI.GetInstance().CloseLOMLoby();
	}
}
