/*
 * Holds the game's data tables as dictionaries of string rows and fills them through the DataLoad
 * component kept in _loader. CoLoadData calls PreLoadData, then loads the tables in small groups
 * separated by yields of m_yielder, then calls PostLoadData, which derives constants and marks
 * loading finished. The private make* wrappers pass their arguments straight to _loader, so Awake
 * must have run before any load. The reload methods rebuild only the localized string tables and
 * leave every other table as it is.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CALRERO;

public partial class Data
{
	/// <summary>
	/// Each table maps a row key to that row's column values as strings, keyed by an int id or a
	/// string code. All stay null until CoLoadData or a reload method assigns them, so reading one
	/// earlier fails. ETC_CONST_Dic is read through InternalGetConst, which takes column 1 of a
	/// row.
	/// </summary>
	public Dictionary<string, List<string>> ETC_CONST_Dic;
	public Dictionary<int, List<string>> PC_STAT_Dic;
	public Dictionary<int, List<string>> PC_CLASS_CONST_Dic;
	public Dictionary<int, List<string>> NPC_Dic;
	public Dictionary<int, List<string>> NPC_SKILL_PHASE_Dic;
	public Dictionary<int, List<string>> EXP_Dic;
	public Dictionary<int, List<string>> AI_Dic;
	public Dictionary<int, List<string>> NPC_SKILL_SET_Dic;
	public Dictionary<int, List<string>> SKILL_Dic;
	public Dictionary<int, List<string>> Droup_Box_Group_Dic;
	public Dictionary<int, List<string>> Droup_Group_Dic;
	public Dictionary<int, List<string>> Droup_Box_Dic;
	public Dictionary<int, List<string>> Mission_Stage_Dic;
	public Dictionary<int, List<string>> Mission_World_Dic;
	public Dictionary<int, List<string>> Mission_Task_Dic;
	public Dictionary<int, List<string>> HON_EFFECT_Dic;
	public Dictionary<int, List<string>> PROJECTILE_Dic;
	public Dictionary<int, List<string>> BUFF_Dic;
	public Dictionary<int, List<string>> BUFF_EFFECT_Dic;
	public Dictionary<int, List<string>> SOUL_Dic;
	public Dictionary<int, List<string>> SOUL_PASSIVE_Dic;
	public Dictionary<int, List<string>> SOUL_SKILL_GROUP_Dic;
	public Dictionary<string, List<string>> STRING_MSG_Dic;
	public Dictionary<string, List<string>> STRING_NAMING_Dic;
	public Dictionary<string, List<string>> STRING_PUSH_Dic;
	public Dictionary<string, List<string>> STRING_TOOLTIP_Dic;
	public Dictionary<string, List<string>> STRING_UI_Dic;
	public Dictionary<string, List<string>> STRING_INTRO_Dic;
	public Dictionary<string, List<string>> STRING_COUNTRY_Dic;
	public Dictionary<int, List<string>> STRING_LOADING_Dic;
	public Dictionary<int, List<string>> STRING_SOUL_ITEM_Dic;
	public Dictionary<int, List<string>> STRING_FILTER_Dic;
	public Dictionary<int, List<string>> STRING_USERNAME_Dic;
	public Dictionary<int, List<string>> AniTime_Dic;
	public Dictionary<int, List<string>> ACHIVE_Dic;
	public Dictionary<int, List<string>> ACHIVE_REWARD_Dic;
	public Dictionary<int, List<string>> EFFECT_SCALE_Dic;
	public Dictionary<int, List<string>> GUERILLA_DUNGEON_Dic;
	public Dictionary<int, List<string>> MISSION_SCENARIO_Dic;
	public Dictionary<int, List<string>> LOADING_Dic;
	public Dictionary<int, List<string>> GACHA_Dic;
	public Dictionary<int, List<string>> EVENT_PUSH_Dic;
	public Dictionary<int, List<string>> BOSS_RAID_Dic;
	public Dictionary<int, List<string>> SHOP_Dic;
	public Dictionary<int, List<string>> BOOSTER_Dic;
	public Dictionary<int, List<string>> PVP_REWARD_Dic;
	public Dictionary<int, List<string>> PLAY_TUTORIAL_Dic;
	public Dictionary<int, List<string>> SENARIO_EVENTSCENE_Dic;
	public Dictionary<int, List<string>> GUILD_Dic;
	public Dictionary<int, List<string>> CAM_WARK_Ani_Dic;
	public Dictionary<int, List<string>> EXPEDITION_Dic;
	public Dictionary<int, List<string>> ELITE_DUNGEON_Dic;
	public Dictionary<int, List<string>> MAIN_BATTLE_WINDOW_Dic;
	public Dictionary<int, List<string>> VIP_LEVEL_Dic;
	/// <summary>
	/// Keyed by a VIP type name plus a VIP level; GetVIPValue builds the same pair and reads column
	/// 3 of the row.
	/// </summary>
	public Dictionary<StringInt, List<string>> VIP_FAVOR_Dic;
	public Dictionary<int, List<string>> VIP_REWARDBOX_Dic;
	/// <summary>
	/// Keyed by buy group id plus purchase count; CalcStackPrice subtracts two rows of this table
	/// to price a multi-unit purchase.
	/// </summary>
	public Dictionary<IntInt, List<string>> SHOP_CASHITEM_Dic;
	public Dictionary<int, List<string>> PARTY_DUNGEON_DIC;
	public Dictionary<int, List<string>> BATTLE_1VS1_GRADE_Dic;
	public Dictionary<int, List<string>> RANKING_Dic;
	public Dictionary<int, List<string>> ITEM_SHORTCUT_Dic;
	public Dictionary<int, List<string>> ITEM_SHORTCUT_GROUP_Dic;
	public Dictionary<int, List<string>> SOUL_EQUIP_Dic;
	public Dictionary<int, List<string>> SOUL_CRAFT_Dic;
	public Dictionary<int, List<string>> ITEM_BASE_Dic;
	public Dictionary<int, List<string>> ITEM_CAPE_Dic;
	public Dictionary<int, List<string>> ITEM_COSTUME_Dic;
	public Dictionary<int, List<string>> ITEM_ENCHANT_Dic;
	public Dictionary<int, List<string>> ITEM_ENCHANT_ARM_Dic;
	public Dictionary<int, List<string>> ITEM_EQUIP_Dic;
	public Dictionary<int, List<string>> ITEM_GRADE_ACCESSORY_Dic;
	public Dictionary<int, List<string>> ITEM_GRADE_WEAPON_Dic;
	public Dictionary<int, List<string>> ITEM_INFO_Dic;
	public Dictionary<int, List<string>> ITEM_OPTION_Dic;
	public Dictionary<int, List<string>> ITEM_OPTION_USEINFO_Dic;
	public Dictionary<int, List<string>> ITEM_REFINING_WPN_Dic;
	public Dictionary<int, List<string>> ITEM_TIER_Dic;
	public Dictionary<int, List<string>> ITEM_TIERSET_INFO_Dic;
	public Dictionary<int, List<string>> ITEM_USE_Dic;
	/// <summary>
	/// Built by makeDic_MultiKey, so a row is found by a pair of ints rather than by one id.
	/// </summary>
	public Dictionary<IntInt, List<string>> SOUL_EVOLUTION_Dic;
	public Dictionary<IntInt, List<string>> SKILL_Level_Dic;
	public Dictionary<int, List<string>> SOUL_PARTS_Dic;
	public Dictionary<int, List<string>> SOUL_GET_DIALOGUE_Dic;
	public Dictionary<int, List<string>> TOWN_NPC_DIALOGUE_Dic;
	public Dictionary<int, List<string>> COMBATPOWER_Dic;
	public Dictionary<int, List<string>> TUTORIAL_Dic;
	public Dictionary<int, List<string>> INGAME_BOOSTER_Dic;
	public Dictionary<int, List<string>> REWARD_RANKING_LIST_Dic;
	public Dictionary<int, List<string>> ULTIMATE_Dic;
	public Dictionary<int, List<string>> ITEM_ULTIMATE_Dic;
	public Dictionary<int, List<string>> ITEM_ORB_Dic;
	public Dictionary<int, List<string>> MISSION_NAVI_Dic;

	// 상점 상품 정보 통합 Dictionary
	public Dictionary<int, ShopGoodsType> SHOP_GOODS				= new Dictionary<int, ShopGoodsType>();

	/// <summary>
	/// Set only at the end of PostLoadData. Once it is true, StartLoad returns true and
	/// StartLoadSync returns at once, so those two entry points load the tables at most once.
	/// </summary>
	private bool m_loadCompleted;
	/// <summary>
	/// Holds the CoLoadData enumerator while StartLoad's coroutine runs. While it is non-null,
	/// StartLoad does not start a second coroutine; PostLoadData clears it.
	/// </summary>
	private IEnumerator m_corLoader;
	/// <summary>
	/// This is what CoLoadData yields between table groups. It is null when SetLoadingDelay got 0
	/// or was never called, and Unity then resumes the coroutine the next frame. Otherwise it is a
	/// WaitForSeconds of the given delay.
	/// </summary>
	private YieldInstruction m_yielder;
	/// <summary>
	/// Captured in PreLoadData as the load start time and the managed heap size.
	/// </summary>
	private float m_loadTime;
	private long m_estimatedMem;

	/// <summary>
	/// Passing false makes GetTotalMemory return without waiting for a collection. The message and
	/// UI strings are loaded here, before CoLoadData's first yield, so they exist while the
	/// remaining tables are still loading.
	/// </summary>
	private void PreLoadData()
	{
		m_loadTime			= Time.realtimeSinceStartup;
		m_estimatedMem		= GC.GetTotalMemory(false);

		// Localized, highly accessible strings
		STRING_MSG_Dic		= makeDic_str("STRING_MSG", 1, 0, true);
		STRING_UI_Dic		= makeDic_str("STRING_UI", 1, 0, true);
	}

	/// <summary>
	/// Must run after every table is loaded, because AssignSystemConst reads PC_CLASS_CONST_Dic by
	/// index. GC.Collect then reclaims the garbage left from parsing the tables. Clearing
	/// m_corLoader after setting m_loadCompleted leaves StartLoad on its early return of true.
	/// </summary>
	private void PostLoadData()
	{
		AssignSystemConst();

		_loader.PurgeStringPool();
		GC.Collect();

		m_loadCompleted		= true;
		m_corLoader			= null;
	}

	/// <summary>
	/// Each yield hands control back. Under StartLoad, Unity resumes at the next frame or after the
	/// delay. Under StartLoadSync, the yielded value is ignored. Order matters wherever later code
	/// reads an earlier table, as PostLoadData does with PC_CLASS_CONST_Dic.
	/// </summary>
	private IEnumerator CoLoadData()
	{
		PreLoadData();
		yield return m_yielder;

		// Localized, highly accessible strings
		STRING_NAMING_Dic					= makeDic_str("STRING_NAMING", 1, 0, true);
		yield return m_yielder;
		STRING_TOOLTIP_Dic					= makeDic_str("STRING_TOOLTIP", 1, 0, true);
		yield return m_yielder;
		STRING_FILTER_Dic					= makeDic("STRING_FILTERING", 1, 0, true);
		yield return m_yielder;
		// STRING_PUSH is loaded without the nation-check flag that the other string tables pass,
		// and ReloadStringData does not rebuild it.
		STRING_PUSH_Dic						= makeDic_str("STRING_PUSH", 1);
		STRING_COUNTRY_Dic					= makeDic_str("STRING_COUNTRY", 1, 0, true);
		STRING_SOUL_ITEM_Dic				= makeDic("STRING_SOUL_ITEM", 1, 0, true);
		STRING_LOADING_Dic					= makeDic("STRING_LOADING", 1, 0, true);
		NPC_Dic								= makeDic("NPC", 1);
		yield return m_yielder;

		// Data files
		PC_STAT_Dic							= makeDic("PC_STAT", 1);
		PC_CLASS_CONST_Dic					= makeDic("PC_CLASS_CONST", 1);
		NPC_SKILL_PHASE_Dic					= makeDic("NPC_SKILL_PHASE", 1);
		NPC_SKILL_SET_Dic					= makeDic("NPC_SKILL_SET", 1);
		yield return m_yielder;
		// The constant table is string-keyed and passes 1 as nSubKey. GetConstInt and the other
		// constant getters need this step to have run.
		ETC_CONST_Dic						= makeDic_str("CONST", 1, 1);
		EXP_Dic								= makeDic("EXP", 1);
		AI_Dic								= makeDic("AI", 1);
		SKILL_Dic							= makeDic("SKILL", 1);
		yield return m_yielder;
		Droup_Box_Group_Dic					= makeDic("DROP_BOX_GROUP", 1);
		Droup_Box_Dic						= makeDic("DROP_BOX", 1);
		yield return m_yielder;
		Droup_Group_Dic						= makeDic("DROP_GROUP", 1);
		yield return m_yielder;
		Mission_Stage_Dic					= makeDic("MISSION_STAGE", 1);
		yield return m_yielder;
		Mission_Task_Dic					= makeDic("MISSION_STAGE_TASK", 1);
		Mission_World_Dic					= makeDic("MISSION_WORLD", 1);

		yield return m_yielder;
		HON_EFFECT_Dic						= makeDic("HON_EFFECT", 1);
		PROJECTILE_Dic						= makeDic("PROJECTILE", 1);
		yield return m_yielder;
		BUFF_Dic							= makeDic("BUFF", 1);
		yield return m_yielder;
		BUFF_EFFECT_Dic						= makeDic("BUFF_EFFECT", 1);
		yield return m_yielder;
		SOUL_Dic							= makeDic("SOUL", 1);
		SOUL_PASSIVE_Dic					= makeDic("PASSIVE_SOUL", 1);
		yield return m_yielder;
		SOUL_SKILL_GROUP_Dic				= makeDic("SOUL_SKILL_GROUP", 1);

		yield return m_yielder;
		AniTime_Dic							= makeDic("SKILL_ANITIME", 1);
		ACHIVE_Dic							= makeDic("ACHIVE", 1);
		ACHIVE_REWARD_Dic					= makeDic("ACHIVE_REWARDBOX", 1);
		EFFECT_SCALE_Dic					= makeDic("EFFECT_SCALE", 1);
		GUERILLA_DUNGEON_Dic				= makeDic("GUERILLA_DUNGEON", 1);
		MISSION_SCENARIO_Dic				= makeDic("MISSION_SCENARIO", 1);
		LOADING_Dic							= makeDic("LOADING", 1);
		GACHA_Dic							= makeDic("GACHA", 1);
		EVENT_PUSH_Dic						= makeDic("EVENT_PUSH", 1);

		yield return m_yielder;
		BOSS_RAID_Dic						= makeDic("BOSS_RAID", 1);
		SHOP_Dic							= makeDic("SHOP", 1);
		BOOSTER_Dic							= makeDic("BOOSTER_GROUP", 1);
		PVP_REWARD_Dic						= makeDic("BATTLE_REWARD", 1);
		PLAY_TUTORIAL_Dic					= makeDic("PLAY_TUTORIAL", 1);

		yield return m_yielder;
		CAM_WARK_Ani_Dic					= makeDic("CAMERA_WALK_ANI", 1);
		GUILD_Dic							= makeDic("GUILD", 1);
		EXPEDITION_Dic						= makeDic("EXPEDITION_DUNGEON", 1);
		// ELITE_DUNGEON is the only makeDic table in this method that passes nSubKey 1.
		ELITE_DUNGEON_Dic					= makeDic("ELITE_DUNGEON", 1, 1);
		MAIN_BATTLE_WINDOW_Dic				= makeDic("MAIN_BATTLE_WINDOW", 1);
		yield return m_yielder;
		
		// shortcut
		ITEM_SHORTCUT_Dic					= makeDic("ITEM_SHORTCUT", 1);
		ITEM_SHORTCUT_GROUP_Dic				= makeDic("ITEM_SHORTCUTGROUP", 1);

		VIP_LEVEL_Dic						= makeDic("VIP_LEVEL", 1);
		// The numbers are skipRowCount 1, skipIndex 0, and the column indexes 2 and 1 that the
		// loader combines into the StringInt key.
		VIP_FAVOR_Dic						= make_multiDictionary("VIP_FAVOR", 1, 0, 2, 1);
		VIP_REWARDBOX_Dic					= makeDic("VIP_REWARDBOX", 1);
		// Passes skipIndex 2 and key columns 1 and 2, the same pattern SOUL_EVOLUTION uses below.
		SHOP_CASHITEM_Dic					= makeDic_MultiKey("SHOP_CASHITEM", 1, 2, 1, 2);
		yield return m_yielder;

		PARTY_DUNGEON_DIC					= makeDic("PARTY_DUNGEON", 1);
		BATTLE_1VS1_GRADE_Dic				= makeDic("1VS1REAL_GRADE", 1);
		RANKING_Dic							= makeDic("RANKING_LIST", 1);

		SOUL_EQUIP_Dic						= makeDic("SOUL_EQUIP", 1);
		SOUL_CRAFT_Dic						= makeDic("SOUL_CRAFT", 1);

		yield return m_yielder;
		ITEM_BASE_Dic						= makeDic("ITEM_BASE", 1);
		yield return m_yielder;
		ITEM_CAPE_Dic						= makeDic("ITEM_CAPE", 1);
		ITEM_COSTUME_Dic					= makeDic("ITEM_COSTUME", 1);
		ITEM_ENCHANT_Dic					= makeDic("ITEM_ENCHANT", 1);
		yield return m_yielder;
		ITEM_ENCHANT_ARM_Dic				= makeDic("ITEM_ENCHANT_ARM", 1);
		yield return m_yielder;
		ITEM_EQUIP_Dic						= makeDic("ITEM_EQUIP", 1);
		ITEM_GRADE_ACCESSORY_Dic			= makeDic("ITEM_GRADE_ACCESSORY", 1);
		ITEM_GRADE_WEAPON_Dic				= makeDic("ITEM_GRADE_WEAPON", 1);
		yield return m_yielder;
		ITEM_INFO_Dic						= makeDic("ITEM_INFO", 1);
		ITEM_OPTION_Dic						= makeDic("ITEM_OPTION", 1);
		yield return m_yielder;
		ITEM_OPTION_USEINFO_Dic				= makeDic("ITEM_OPTION_USEINFO", 1);
		ITEM_REFINING_WPN_Dic				= makeDic("ITEM_REFINING_WPN", 1);
		ITEM_TIER_Dic						= makeDic("ITEM_TIERINFO", 1);
		ITEM_TIERSET_INFO_Dic				= makeDic("ITEM_TIERSETINFO", 1);
		ITEM_USE_Dic						= makeDic("ITEM_USE", 1);
		yield return m_yielder;

		// Soul
		SOUL_EVOLUTION_Dic					= makeDic_MultiKey("SOUL_EVOLUTION", 1, 2, 1, 2);
		SOUL_PARTS_Dic						= makeDic("SOUL_PARTS", 1);
		// Uses skipIndex 4 and key columns 1 and 3, unlike the 2/1/2 pattern of SHOP_CASHITEM and
		// SOUL_EVOLUTION.
		SKILL_Level_Dic						= makeDic_MultiKey("SKILL_LEVEL", 1, 4, 1, 3);
		yield return m_yielder;

		SOUL_GET_DIALOGUE_Dic				= makeDic("SOUL_GET_DIALOGUE", 1);
		TOWN_NPC_DIALOGUE_Dic				= makeDic("TOWN_NPC_DIALOGUE", 1);
		COMBATPOWER_Dic						= makeDic("COMBATPOWER", 1);
		
		REWARD_RANKING_LIST_Dic				= makeDic("REWARD_RANKING_LIST", 1);
		INGAME_BOOSTER_Dic					= makeDic("INGAME_BOOSTER", 1);
		yield return m_yielder;

		// 리미트 브레이크
		ULTIMATE_Dic						= makeDic("ULTIMATE", 1);
		ITEM_ULTIMATE_Dic					= makeDic("ITEM_ULTIMATE", 1);
		ITEM_ORB_Dic						= makeDic("ITEM_ORB", 1);
		yield return m_yielder;

		// Tutorial
		TUTORIAL_Dic						= makeDic("TUTORIAL_OB1", 1);
		yield return m_yielder;

		// scenario event scene
		SENARIO_EVENTSCENE_Dic				= makeDic("SENARIO_EVENTSCENE", 1);

		MISSION_NAVI_Dic					= makeDic("MISSION_NAVI", 1);
		yield return m_yielder;

		// Reached only when the enumerator runs to its end, so StartLoad keeps returning false
		// until the last group has loaded.
		PostLoadData();
	}

	/// <summary>
	/// Forwards its arguments unchanged to the DataLoad component. _loader is assigned in Awake, so
	/// this needs Awake to have run.
	/// </summary>
	private Dictionary<int, List<string>> makeDic(string path, int skipRowCount, int nSubKey = 0, bool bNeedCheckNation = false, bool bAppBundle = false)
	{
		return _loader.makeDic(path, skipRowCount, nSubKey, bNeedCheckNation, bAppBundle);
	}

	private Dictionary<string, List<string>> makeDic_str(string path, int skipRowCount, int nSubKey = 0, bool bNeedCheckNation = false, bool bAppBundle = false)
	{
		return _loader.makeDic_str(path, skipRowCount, nSubKey, bNeedCheckNation, bAppBundle);
	}
	private List<string> makeDic_strlist(string path, int skipRowCount, int valueIndex, bool bNeedCheckNation = false, bool bAppBundle = false)
	{
		return _loader.makeDic_strlist(path, skipRowCount, valueIndex, bNeedCheckNation, bAppBundle);
	}

	/// <summary>
	/// skipIndex, subKey1 and subKey2 are column settings forwarded as given; the calls in
	/// CoLoadData show the values in use.
	/// </summary>
	private Dictionary<IntInt, List<string>> makeDic_MultiKey(string path, int skipRowCount, int skipIndex, int subKey1, int subKey2, bool bNeedCheckNation = false, bool bAppBundle = false)
	{
		return _loader.makeDic_MultiKey(path, skipRowCount, skipIndex, subKey1, subKey2, bNeedCheckNation, bAppBundle);
	}

	/// <summary>
	/// Unlike the other wrappers, it exposes no nation or bundle flag and always passes false as
	/// the loader's last argument.
	/// </summary>
	private Dictionary<StringInt, List<string>> make_multiDictionary(string path, int skipRowCount, int skipIndex, int subKey1, int subKey2)
	{
		return _loader.makeDic_MultiDic(path, skipRowCount, skipIndex, subKey1, subKey2, false);
	}

	/// <summary>
	/// Unlike CoLoadData, this also sets STRING_INTRO_Dic, the only table here loaded with the last
	/// flag set to true. It does not touch STRING_PUSH_Dic.
	/// </summary>
	public void ReloadStringData()
	{
		// Localized, highly accessible strings
		STRING_INTRO_Dic		= makeDic_str("STRING_INTRO", 1, 0, true, true);
		STRING_MSG_Dic			= makeDic_str("STRING_MSG", 1, 0, true, false);
		STRING_NAMING_Dic		= makeDic_str("STRING_NAMING", 1, 0, true, false);
		STRING_TOOLTIP_Dic		= makeDic_str("STRING_TOOLTIP", 1, 0, true, false);
		STRING_UI_Dic			= makeDic_str("STRING_UI", 1, 0, true, false);
		STRING_FILTER_Dic		= makeDic("STRING_FILTERING", 1, 0, true, false);
		STRING_SOUL_ITEM_Dic	= makeDic("STRING_SOUL_ITEM", 1, 0, true, false);
		STRING_LOADING_Dic		= makeDic("STRING_LOADING", 1, 0, true, false);
		STRING_COUNTRY_Dic		= makeDic_str("STRING_COUNTRY", 1, 0, true, false);
	}

	/// <summary>
	/// Rebuilds only STRING_UI_Dic, with the same arguments PreLoadData uses.
	/// </summary>
	public void ReloadUIStringDic()
	{
		// Localized, highly accessible strings
		STRING_UI_Dic = makeDic_str("STRING_UI", 1, 0, true);
	}

	/// <summary>
	/// Loads only STRING_INTRO_Dic, with the same arguments ReloadStringData uses for it. It needs
	/// only _loader, not the other tables.
	/// </summary>
	public void ReadPatcherData()
	{
		// Localized, highly accessible strings
		STRING_INTRO_Dic = makeDic_str("STRING_INTRO", 1, 0, true, true);
	}
}
