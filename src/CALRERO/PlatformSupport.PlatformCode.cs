namespace CALRERO
{
	internal static partial class PlatformSupport
	{
		/// <summary>
		/// PlatformType values by name.
		/// </summary>
		internal static class PlatformCode
		{
			internal const int PlatformType_Guest = (int)ePlatformType.EPlatformType_Guest;
		}
	}
}
