using CALRERO;

/// <summary>
/// Sub modes that screens test for: the town is the home play mode, which has no sub mode.
/// </summary>
public static class Block
{
	public static class SUB_MODE
	{
		public const PLAY_SUB_MODE TOWN = PLAY_SUB_MODE.NONE;
	}
}
