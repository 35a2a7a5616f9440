/// <summary>
/// SDK kinds reported to the web API; WTF stands for an unknown one.
/// </summary>
public enum eSDKType
{
	WTF = 0,
}
