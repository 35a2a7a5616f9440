/// <summary>
/// How a hit's damage number is shown, as Pawn passes it to UI_Character.spawnDemageMessage.
/// </summary>
public enum DRA_BulletHitType
{
	HEAD = 1,
	CRITICAL = 2,
	ADD = 4,
	DOT = 5,
}

/// <summary>
/// Answers to a friend's match request.
/// </summary>
public enum E_ANSWER_RESULT
{
	ANSWER_DISABLED = 1,
	ANSWER_BUSY = 2,
}

/// <summary>
/// Game server results of a match wait.
/// </summary>
public enum E_ERROR_CODE
{
	GW_TICKET_SHORTAGE = 1,
}

public enum GUILD_WAR_WIN_LOSE_RESULT
{
	WIN_BY_TEST = 1,
}

/// <summary>
/// Menus of the main battle window, by the TYPE column of MAIN_BATTLE_WINDOW (1 adventure, 2
/// battle).
/// </summary>
public enum HOME_TAB_TYPE
{
	BATTLE = 2,
}

/// <summary>
/// Bits of the contents that an experience bonus applies to.
/// </summary>
public enum PVECONTENT
{
	SCENARIO = 1 << 0,
	DARK = 1 << 1,
	ELITE = 1 << 2,
}

/// <summary>
/// Class types, by the character each class plays.
/// </summary>
public enum SLOT_IDX
{
	KNT = 1,
	RNG = 2,
}

/// <summary>
/// Layers of UI parts that are shown by their own cameras, beside CALRERO.LAYERS.
/// </summary>
public enum UI_LAYER
{
	SOUL_INFO_UI_LAYER = 26,
	INVENTORY = 27,
}

/// <summary>
/// Name bar colours: mine, my team's (WE is TEAM) and the enemy's.
/// </summary>
public enum UI_STRING_COLOR
{
	NAME_ME,
	NAME_TEAM,
	NAME_ENEMY,
	GUILD_ME,
	GUILD_TEAM,
	GUILD_ENEMY,
	NAME_WE = NAME_TEAM,
	GUILD_WE = GUILD_TEAM,
}

/// <summary>
/// What a buff does when the target has it already; any other code stacks it.
/// </summary>
public enum WHETHER_OVERLAPING_IS_POSSIBLE
{
	CHANGE_IGNORE,
	CHANGE_RENEWAL,
}

/// <summary>
/// Seconds after which GAME.OpenIndicator closes the indicator by itself.
/// </summary>
public static class INDICATOR_MODE
{
	public const int MIDDLE = 10;
}

public static class ENUM_INDICATOR_TYPE
{
	public const int Protocol = 10;
	public const int COUPON = 10;
	public const int CHANGE_ACCOUNT = 10;
}

/// <summary>
/// Messages UI_Character.spawnStateMessage shows over a pawn.
/// </summary>
public static class KNOCK_STATE_MESSAGE
{
	public const int KNOCK_BACK = 1;
	public const int KNOCK_UP = 3;
}
