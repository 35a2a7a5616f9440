public partial class Protocol
{
	/// <summary>
	/// Codes shared with the game server.
	/// </summary>
	public static class Code
	{
		/// <summary>
		/// Character class codes; 0 is no class.
		/// </summary>
		public enum CLASS
		{
			WARRIOR = 1,
			NIGHTMARE = 2,
		}
	}

	/// <summary>
	/// PvP types of the play count packets; the server's answers are read back as PLAY_SUB_MODE, so
	/// the values match it (RELAY_PARTY_PVE is BATTLE_PARTY).
	/// </summary>
	public enum PVP_Type
	{
		RELAY_PARTY_PVE = 6,
	}
}
