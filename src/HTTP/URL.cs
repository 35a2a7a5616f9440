/*
 * Lists every web request the game makes. Each enum value's URLAttribute supplies its path and
 * flags, and the HTTP code reads them for each request. Only the first three values go to the
 * global server with the fixed key. Every other value goes to the game server with the session
 * key.
 */
namespace HTTP
{
	/// <summary>
	/// The web API's requests. Each carries its path on the web server, whether it goes to the global
	/// server instead (GlobalFlag), and whether it is encrypted with the fixed key rather than the
	/// session key the game server hands out at login (FixKey).
	/// </summary>
	public enum URL
	{
		/// <summary>
		/// These three need no session key, since they use the fixed one.
		/// </summary>
		[URLAttribute("server_list", GlobalFlag = true, FixKey = true)]
		SERVER_LIST,
		[URLAttribute("global_notice", GlobalFlag = true, FixKey = true)]
		GLOBAL_NOTICE,
		[URLAttribute("request_friend_global", GlobalFlag = true, FixKey = true)]
		REQUEST_FRIEND_GLOBAL,
		/// <summary>
		/// Values from LOGIN on spell out both flags as false, which is the same as leaving them
		/// out, since bool properties default to false.
		/// </summary>
		[URLAttribute("login", GlobalFlag = false, FixKey = false)]
		LOGIN,
		[URLAttribute("create_account", GlobalFlag = false, FixKey = false)]
		CREATE_ACCOUNT,
		[URLAttribute("create_character", GlobalFlag = false, FixKey = false)]
		CREATE_CHARACTER,
		[URLAttribute("request_account", GlobalFlag = false, FixKey = false)]
		REQUEST_ACCOUNT,
		[URLAttribute("request_background", GlobalFlag = false, FixKey = false)]
		REQUEST_BACKGROUND,
		[URLAttribute("request_event", GlobalFlag = false, FixKey = false)]
		REQUEST_EVENT,
		[URLAttribute("request_friend", GlobalFlag = false, FixKey = false)]
		REQUEST_FRIEND,
		[URLAttribute("request_item", GlobalFlag = false, FixKey = false)]
		REQUEST_ITEM,
		[URLAttribute("request_mail", GlobalFlag = false, FixKey = false)]
		REQUEST_MAIL,
		[URLAttribute("request_overload", GlobalFlag = false, FixKey = false)]
		REQUEST_OVERLOAD,
		[URLAttribute("request_pvp", GlobalFlag = false, FixKey = false)]
		REQUEST_PVP,
		[URLAttribute("request_scenario", GlobalFlag = false, FixKey = false)]
		REQUEST_SCENARIO,
		[URLAttribute("request_shop", GlobalFlag = false, FixKey = false)]
		REQUEST_SHOP,
		[URLAttribute("request_soul", GlobalFlag = false, FixKey = false)]
		REQUEST_SOUL,
		/// <summary>
		/// Values are numbered from 0 in declaration order, so inserting one renumbers every value
		/// after it.
		/// </summary>
		[URLAttribute("chat_block_list", GlobalFlag = false, FixKey = false)]
		CHAT_BLOCK_LIST,
		[URLAttribute("guild", GlobalFlag = false, FixKey = false)]
		GUILD,
		[URLAttribute("gold_expedition", GlobalFlag = false, FixKey = false)]
		GOLD_EXPEDITION,
		/// <summary>
		/// A new value needs its own URLAttribute, since its path and flags are read from it.
		/// </summary>
		[URLAttribute("check_raid", GlobalFlag = false, FixKey = false)]
		CHECK_RAID,
		[URLAttribute("raid_active_check", GlobalFlag = false, FixKey = false)]
		RAID_ACTIVE_CHECK,
		[URLAttribute("raid_enter", GlobalFlag = false, FixKey = false)]
		RAID_ENTER,
		[URLAttribute("raid_history", GlobalFlag = false, FixKey = false)]
		RAID_HISTORY,
		[URLAttribute("raid_join", GlobalFlag = false, FixKey = false)]
		RAID_JOIN,
		[URLAttribute("raid_list", GlobalFlag = false, FixKey = false)]
		RAID_LIST,
		[URLAttribute("raid_result", GlobalFlag = false, FixKey = false)]
		RAID_RESULT,
		[URLAttribute("raid_reward", GlobalFlag = false, FixKey = false)]
		RAID_REWARD,
	}
}
