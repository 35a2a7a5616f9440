namespace CALRERO
{
	/// <summary>
	/// The sign-in an account uses; PlatformSupport.PlatformType holds it as an int (103 is the
	/// unified account).
	/// </summary>
	public enum ePlatformType
	{
		EPlatformType_DropAccount = 0,
		EPlatformType_Guest_Editer = 100,
		EPlatformType_Guest = 101,
		EPlatformType_Google = 102,
		EPlatformType_Facebook = 104,
	}
}
