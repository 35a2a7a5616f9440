/// <summary>
/// Fixed codes shared across the game: home point, NPC, language, patch stage, quality, skill and
/// spawn kinds, the tutorial's conditions and modes, and btnInfo, a plain record of one button's
/// skill, soul, MP and group values. Every member has an explicit number, and two enums give one
/// number two names.
/// </summary>
internal enum HomePointType
{
	E_NONE = 0,
	E_ScenarioType = 1,
	E_ArenaType = 2,
}

public enum Home_Npc_Type
{
	NPC_TYPE_NONE = 0,
	NPC_TYPE_ROMMING = 1,
}

public enum LANG_CODE
{
	en = 0,
	es = 1,
	ja = 2,
	zh_hans = 3,
	zh_hant = 4,
	pt = 5,
	th = 6,
	ko = 7,
	vi = 8,
	id = 9,
}

public enum PATCHER_TYPE
{
	/// <summary>
	/// NOTING is -1; MAX, 5, is one past LANGS_UPDATE and equals the count of stages 0 to 4.
	/// </summary>
	NOTING = -1,
	CACHECHECK = 0,
	STARTER_1 = 1,
	STARTER_2 = 2,
	STAGE_UPDATE = 3,
	LANGS_UPDATE = 4,
	MAX = 5,
	// ResManager starts with Single: no stage asked for yet, so the patcher begins at the cache check.
	Single = NOTING,
}

public enum QUALITY_CODE
{
	LOW = 0,
	MIDDLE = 1,
	HIGH = 2,
}

public enum SKILL_TYPE
{
	NORMAL = 0,
	MIDDLE = 1,
	HEAL = 2,
}

public enum SPAWN_POINT_TYPE
{
	SPAWN = 0,
	RESURRECTION = 1,
	ITEM = 2,
	PARTY_PC_SPAWN = 3,
	START = 4,
}

/// <summary>
/// The numbers are sparse, so the next condition cannot be reached by adding one to a value.
/// </summary>
public enum TUTORIAL_CONDITION_INDEX
{
	AUTO_FIGHT = 10100,
	THREE_RANK = 11000,
	INVEN_ACCE = 13100,
	ELITE_DUNGEON = 14100,
	INVEN_WEAPON = 15100,
	MUSIN_PRESENT = 16000,
	ACHIEVEMENT = 17100,
	SECOND_SOUL = 18100,
	DARK_DUNGEON = 19100,
	GOD_WEAPON = 19200,
	INVEN_ARMOR = 20100,
	BOSS_RAID = 21000,
	SHOP = 22000,
	CREATE_CHAR = 23000,
	LOM_PVP = 24000,
	FREE_PVP = 25000,
	RUBY_PVP = 26000,
	PARTY_DUNGEON = 27000,
	EXPENDTION = 28000,
	_1VS1_PVP = 29000,
}

public enum TUTORIAL_CONDITION_TYPE
{
	E_NOT_CONDITION = 0,
	E_NORMAL = 1,
	E_OPEN_STAGE = 2,
	E_END_STAGE = 3,
	E_CLEAR_STAGE = 4,
	E_OPEN_STAGE_NOT_OBJECT = 5,
	E_OPEN_WINDOW = 6,
	E_STAGE_START = 7,
	E_CHARACTER_LEVEL = 8,
	E_SELECT_CHARACTER = 9,
	E_INTERSECTION_CHARACTER = 10,
	E_CONTINUE_MODE = 11,
	E_SOUL_COUNT = 12,
	E_INGAME_START = 13,
	E_GODWEAPON_START = 14,
}

public enum TUTORIAL_MODE
{
	E_NORMAL = 0,
	E_AREA = 1,
	E_WAIT = 2,
	E_DRAG = 3,
	E_SEARCH_MOB = 4,
	E_DESTROY = 5,
	E_DEACTIVE_BG = 6,
	E_DIE_BOSS = 7,
	E_END = 8,
	E_BTN = 9,
}

/// <summary>
/// No member is 0, so default(TUTORIAL_ROOT), the value of an unset field, matches no named root.
/// </summary>
public enum TUTORIAL_ROOT
{
	E_MAIN_UI = 1,
	E_INGAME_UI = 2,
	E_BATTLE_UI = 3,
	E_BATTLE_FREE_UI = 4,
	E_END = 5,
}

public enum TUTORIAL_SUB_MODE
{
	E_NORMAL = 0,
	E_MULTI = 1,
	E_MULTI_CLICK = 2,
	E_WAIT_SELECT = 3,
	E_WAIT_ACTIVE_OBJECT = 4,
	E_WAIT_WEB = 5,
	E_WAIT_DESTROY_OBJECT = 6,
	E_WAIT_DEACTIVE_BG = 7,
	E_END = 8,
	/// <summary>
	/// E_NONE and E_ACTION_CLICK reuse 0 and 3, so they compare equal to E_NORMAL and
	/// E_WAIT_SELECT; E_WAIT_TALK (9) lies above E_END, so E_END is not the largest value.
	/// </summary>
	E_NONE = E_NORMAL,
	E_ACTION_CLICK = E_WAIT_SELECT,
	E_WAIT_TALK = 9,
}

public enum TUTORIAL_TEXT_MODE
{
	E_DOWN_TEXT = 0,
	E_UP_TEXT = 1,
	E_NOT_TEXT = 2,
	E_END = 3,
}

public enum TUTORIAL_WAIT_MODE
{
	E_NORMAL = 0,
	E_NOT_CO = 1,
	E_END = 2,
}

public struct btnInfo
{
	public int				index;
	public int				SkillIndex;
	public int				SoulLevel;
	public int				nSoulGroupID;
	public int				SoulStarLevel;
	public int				nNeedMP;
	public bool				bMpRecovery;
	public int				nSkillGroup;
	public SKILL_TYPE		type;
}
