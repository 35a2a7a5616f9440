namespace CALRERO
{
	/// <summary>
	/// Boosters bought for a stage; END is their count.
	/// </summary>
	public enum BOOST_TYPE
	{
		HP,
		MP,
		FEVER,
		END,
	}

	/// <summary>
	/// Character codes, as Pawn.CODE holds them.
	/// </summary>
	public enum CHARACTER_CODE
	{
		Rim = 2,
	}

	/// <summary>
	/// Class types, as CharacterData.nClassType holds them.
	/// </summary>
	public enum PC_CLASS
	{
		ASSASSIN = 2,
		MEDIC = 3,
	}

	/// <summary>
	/// The class type that stands for no particular class when a soul's buff values are read.
	/// </summary>
	public enum CLASSTAG
	{
		PROTOTYPE = 1,
	}

	/// <summary>
	/// What starts a tutorial step, from the CONDITION_TYPE column of the tutorial table.
	/// </summary>
	public enum CONDITION_TYPE
	{
		NONE,
		STAGE_START,
		STAGE_START_TIMER,
		STAGE_CLEAR,
		STAGE_CLEAR_IN_DUNGEON,
		STAGE_CLEAR_OVER,
		WEB,
		COMPLETE_MISSION,
		LEVEL_1,
		LEVEL_2,
		COMPLETE_TUTORIAL,
		EXIST_RESULT_POPUP,
		USE_SOUL_ALL,
		CHARACTER_SELECT,
	}

	/// <summary>
	/// The web action a WEB tutorial condition waits for, from its condition value.
	/// </summary>
	public enum TUTORIAL_WEB
	{
		TRAIN_BRIEFING,
		OPEN_SHOP,
		OPEN_RAID,
		SOUL_GACHA,
		SOUL_GRADE_UP,
	}

	/// <summary>
	/// A tutorial's active step when it has none.
	/// </summary>
	public enum TUTORIAL_ACTIVE_STEP
	{
		NONE,
	}

	/// <summary>
	/// The passive tutorial step the server sends once every passive tutorial is done.
	/// </summary>
	public enum E_PASSIVE_TUTORIAL_MSG
	{
		FINISH = 999999,
	}

	/// <summary>
	/// Elite dungeon ids that the tutorial guide looks for.
	/// </summary>
	public enum E_ELITE_DUNGEON_TYPE
	{
		Dark_Slime = 1,
	}

	/// <summary>
	/// Tabs of the soul window.
	/// </summary>
	public enum E_INVENTORY_TYPE
	{
		Skill,
		Passive,
	}

	/// <summary>
	/// Side menu buttons, by their index in the side menu.
	/// </summary>
	public enum SIDE_BUTTON
	{
		SIDE_HERO,
	}

	/// <summary>
	/// Tabs of the mission popup.
	/// </summary>
	public enum TAB_MISSION_BTN
	{
		MISSION,
	}

	/// <summary>
	/// Soul card slots on the main screen: the four equip slots come first, then the card being
	/// chosen.
	/// </summary>
	public enum eSECT_SOUL_CARD
	{
		MAIN_SELECT_CARD = 4,
	}

	/// <summary>
	/// The guild war rewards that accumulate as buffs.
	/// </summary>
	public enum GUILDWAR_ACCUMULATE_REWARD
	{
		ATTACK,
		DEFENCE,
		EXP,
	}

	/// <summary>
	/// Guild PVP kinds and ranking kinds, as guild ranking packets carry them.
	/// </summary>
	public enum PVPType
	{
		PVP_3VS3 = 3,
	}

	public enum PVPRankType
	{
		RANK_TYPE_CURRENT_LEADER,
	}

	/// <summary>
	/// Whom a skill's radius attack is aimed at, from the RADIUS_TYPE column of the skill table.
	/// </summary>
	public enum TARGET_SKILL
	{
		SELF,
		SINGLE,
		MULTI,
	}

	/// <summary>
	/// Columns of the skill table (see SKILL_DATA for the whole row).
	/// </summary>
	public enum SKILL
	{
		STATE = 6,
		MP_TYPE = 32,
		MP = 33,
		BUFF_ID = 41,
		AI_TEMPLATE = 64,
	}

	public enum SKILL_INFO
	{
		SKILL_GROUP = 6,
		SPECIAL = 32,
		MP = 33,
		BUFF = 41,
		BUFF2 = 42,
		HON_TYPE = 64,
		SKILl_SERIES_SKILL_ORDER = 73,
	}

	/// <summary>
	/// Places in the int and float stat lists that soul skills and soul equipment add to (see
	/// SoulManager.SetSoulEquipAddStatList); MAX is each list's length.
	/// </summary>
	public enum SKILLADDSTAT
	{
		DAMAGE_MIN_PER = 0,
		HP = 1,
		DMG_DEC_N = 8,
		MAX = 9,
	}

	public enum SKILLADDFLOATSTAT
	{
		CRI_PROB = 0,
		MAX = 2,
	}

	/// <summary>
	/// Layers of the mission popup and of the elite dungeon's sweep result, beside LAYERS.
	/// </summary>
	public enum ScenarioType
	{
		SCENARIO_TYPE = 23,
		SWEEP_TYPE = 24,
	}

	public enum EliteDungeonType
	{
		DUNGEON_ELITE_UI = 25,
	}

	/// <summary>
	/// Days of the week as bits, Sunday the lowest, in DayOfWeek order.
	/// </summary>
	[System.Flags]
	public enum WeekdayBitMask
	{
		Sunday = 1 << 0,
		Monday = 1 << 1,
		Tuesday = 1 << 2,
		Wednesday = 1 << 3,
		Thursday = 1 << 4,
		Friday = 1 << 5,
		Saturday = 1 << 6,
	}

	/// <summary>
	/// Seconds after which GAME.OpenIndicator closes the indicator by itself.
	/// </summary>
	public static class LoadingType
	{
		public const int SCREEN = 10;
	}

	/// <summary>
	/// Party match kinds, as a party sweep request sends them.
	/// </summary>
	public static class PARTY_MATCH_TYPE
	{
		public const int NONE = 0;
	}
}
