// Stand-in for the iOS native plug-in's description of a Game Center leaderboard.
public class GK_LeaderBoardInfo
{
}
