/// <summary>
/// Store platforms that have their own account linking.
/// </summary>
public enum ePlatformFlag
{
	Android_Google = (int)CALRERO.ePlatformType.EPlatformType_Google,
	Android_Kakao = 105,
}
