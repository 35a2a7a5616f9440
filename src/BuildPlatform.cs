/// <summary>
/// Target build platforms; values run 0 through 4, with WP8 being 4.
/// </summary>
public enum BuildPlatform
{
	WebPlayer,
	Standalones,
	IOS = 2,
	Android,
	WP8
}
