// Stand-in for the iOS native plug-in's Game Center achievement.
public class GK_AchievementTemplate
{
	public string Id;
	public float Progress;
}
