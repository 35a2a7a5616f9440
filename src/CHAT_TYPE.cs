/// <summary>
/// Chat message kinds; values run 0 to 10, then WHISP_NOTICE restarts at 20 through 26.
/// </summary>
public enum CHAT_TYPE
{
	NOTICE,
	ITEM,
	CHAT,
	GUILD,
	GUILD_LOGIN,
	GUILD_JOIN,
	WHISP,
	PARTY_INFO,
	PARTY_MEMBER,
	GMCC_NOTI,
	GUILDWAR_NOTI,
	WHISP_NOTICE = 20,
	GUILD_NOTICE,
	NOTICE_LOCAL,
	GM,
	PARTY_NOTICE,
	FORCE_MSG,
	CHAT_2SEC
}
