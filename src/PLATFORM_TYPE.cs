/// <summary>
/// PlatformSupport.PlatformType values the side buttons test; NONE is the unset -1.
/// </summary>
public static class PLATFORM_TYPE
{
	public const int NONE = -1;
	public const int ANDROID_GOOGLE = (int)ePlatformFlag.Android_Google;
	public const int IOS_GOOGLE = 202;
}
