// Stand-in for the iOS native plug-in's result of loading a leaderboard set's boards.
public class ISN_LoadSetLeaderboardsInfoResult : ISN_Result
{
	public GK_LeaderboardSet LeaderBoardsSet;

	public ISN_LoadSetLeaderboardsInfoResult(GK_LeaderboardSet set, bool succeeded) : base(succeeded)
	{
		LeaderBoardsSet = set;
	}
}
