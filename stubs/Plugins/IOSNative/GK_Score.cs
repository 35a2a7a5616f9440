// Stand-in for the iOS native plug-in's Game Center score.
public class GK_Score
{
}
