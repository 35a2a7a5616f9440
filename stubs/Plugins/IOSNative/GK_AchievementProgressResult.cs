// Stand-in for the iOS native plug-in's result of reporting achievement progress.
public class GK_AchievementProgressResult : ISN_Result
{
	public GK_AchievementTemplate Achievement;

	public GK_AchievementProgressResult(GK_AchievementTemplate achievement, bool succeeded) : base(succeeded)
	{
		Achievement = achievement;
	}
}
