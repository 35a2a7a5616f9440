using System.Collections.Generic;

/// <summary>
/// Progress for the store's social achievements. This desktop build has no achievement service, so
/// the best value reported for each achievement is only kept here.
/// </summary>
public static class SocialAchievementManager
{
	public enum AchievementType
	{
		PLAY_1VS1,
		PLAY_DEATHMATCH,
		CHAR1_LEVEL,
		CHAR2_LEVEL,
	}

	private static readonly Dictionary<AchievementType, int> progress = new Dictionary<AchievementType, int>();

	public static void Report(AchievementType type, int value)
	{
		int best;
		if (!progress.TryGetValue(type, out best) || value > best)
			progress[type] = value;
	}
}
