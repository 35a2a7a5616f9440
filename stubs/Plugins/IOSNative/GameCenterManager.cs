// Stand-in for the iOS native plug-in's Game Center manager. Sign-in is not rebuilt: there is no
// Game Center here, so Init reports a failed sign-in; achievement progress is only kept locally.
using System;
using System.Collections.Generic;

/// <summary>
/// SubmitAchievement overwrites or adds an id's entry in the static Achievements list, which
/// GetAchievementProgress reads (0 when unknown); only Init raises an event, OnAuthFinished.
/// </summary>
public static class GameCenterManager
{
	public static event Action<ISN_Result> OnAuthFinished;
	public static event Action<GK_AchievementProgressResult> OnAchievementsProgress;
	public static event Action<ISN_Result> OnAchievementsReset;
	public static event Action<ISN_Result> OnAchievementsLoaded;
	public static event Action<GK_LeaderboardResult> OnScoreSubmitted;
	public static event Action<GK_LeaderboardResult> OnLeadrboardInfoLoaded;
	public static event Action<ISN_Result> OnLeaderboardSetsInfoLoaded;
	public static event Action<GK_PlayerSignatureResult> OnPlayerSignatureRetrieveResult;

	public static List<GK_AchievementTemplate> Achievements = new List<GK_AchievementTemplate>();
	public static List<GK_LeaderboardSet> LeaderboardSets = new List<GK_LeaderboardSet>();

	public static void Init()
	{
		if (OnAuthFinished != null)
			OnAuthFinished(new ISN_Result(false));
	}

	public static void ShowLeaderboards()
	{
	}

	public static float GetAchievementProgress(string achievementId)
	{
		GK_AchievementTemplate achievement = Achievements.Find(a => a.Id == achievementId);
		return achievement == null ? 0f : achievement.Progress;
	}

	public static void SubmitAchievement(float percent, string achievementId)
	{
		GK_AchievementTemplate achievement = Achievements.Find(a => a.Id == achievementId);
		if (achievement == null)
		{
			achievement = new GK_AchievementTemplate { Id = achievementId };
			Achievements.Add(achievement);
		}
		achievement.Progress = percent;
	}
}
