// Stand-in for the iOS native plug-in's Game Center leaderboard set: it holds the boards it was given.
using System;
using System.Collections.Generic;

public class GK_LeaderboardSet
{
	public event Action<ISN_LoadSetLeaderboardsInfoResult> OnLoaderboardsInfoLoaded;

	public List<GK_LeaderBoardInfo> BoardsInfo = new List<GK_LeaderBoardInfo>();

	public void LoadLeaderBoardsInfo()
	{
		if (OnLoaderboardsInfoLoaded != null)
			OnLoaderboardsInfoLoaded(new ISN_LoadSetLeaderboardsInfoResult(this, true));
	}
}
