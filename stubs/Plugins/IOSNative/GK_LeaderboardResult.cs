// Stand-in for the iOS native plug-in's result of a Game Center leaderboard call.
public class GK_LeaderboardResult : ISN_Result
{
	public GK_Leaderboard Leaderboard;

	public GK_LeaderboardResult(GK_Leaderboard leaderboard, bool succeeded) : base(succeeded)
	{
		Leaderboard = leaderboard;
	}
}
