// Stand-in for the iOS native plug-in's Game Center leaderboard. No Game Center here, so the
// player has no score on it.
public class GK_Leaderboard
{
	public GK_Score GetCurrentPlayerScore(GK_TimeSpan timeSpan, GK_CollectionType collection)
	{
		return null;
	}
}
