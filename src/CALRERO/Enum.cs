/*
 * Declares the shared enumerations of the CALRERO namespace. Most of them list named positions
 * whose members count up from 0 in declaration order. The rest are UI tab, sort, list and tooltip
 * selectors, and Unity layer numbers. No member runs code, and every value is fixed at compile
 * time. A value comes either implicitly, one more than the member before it, or from an explicit
 * assignment. Several enums end in a MAX member equal to the count of the members before it.
 * Others define aliases or restart at 0, so that two names share one value.
 */
namespace CALRERO
{
	using UnityEngine;

	/// <summary>
	/// Members take implicit values 0 to 44 in declaration order. Inserting or reordering a member
	/// shifts every later value; for example, WORLDMAP_Y is 44 only while all 44 members above it
	/// stay in place.
	/// </summary>
	public enum ELITE_DUNGEON
	{
		DUNGEON_ID,
		DESCRIPTION,
		SCENE_NAME,
		PREFAB_NAME,
		BOSS_ID,
		TYPE,
		CONDITION_STAGEID,
		CONDITION_LEVEL,
		CONDITION_PLAY_COIN,
		FIGHTING_POWER,
		CLEAR_TIME,
		STAR_3_TIME,
		STAR_2_TIME,
		TRY_VALUE,
		BASE_REWARD_EXP,
		REWARD_GOLD_MIN,
		REWARD_GOLD_MAX,
		/// <summary>
		/// The item and grade members alternate in pairs, item first. REWARD_ITEMn_PCk is 17 +
		/// 6*(n-1) + 2*(k-1), and its grade is one more; for example, REWARD_ITEM2_PC3 is 27 and
		/// ITEM2_GRADE_PC3 is 28.
		/// </summary>
		REWARD_ITEM1_PC1,
		ITEM1_GRADE_PC1,
		REWARD_ITEM1_PC2,
		ITEM1_GRADE_PC2,
		REWARD_ITEM1_PC3,
		ITEM1_GRADE_PC3,
		REWARD_ITEM2_PC1,
		ITEM2_GRADE_PC1,
		REWARD_ITEM2_PC2,
		ITEM2_GRADE_PC2,
		REWARD_ITEM2_PC3,
		ITEM2_GRADE_PC3,
		REWARD_ITEM3_PC1,
		ITEM3_GRADE_PC1,
		REWARD_ITEM3_PC2,
		ITEM3_GRADE_PC2,
		REWARD_ITEM3_PC3,
		ITEM3_GRADE_PC3,
		DROPBOX_GROUPID1,
		MAX_GOLD,
		MAX_EXP,
		BOSS_HP,
		BOSS_ATLAS,
		BOSS_IMG,
		/// <summary>
		/// MIN_GOLD (41) is a separate value from REWARD_GOLD_MIN (15); the two are not aliases.
		/// </summary>
		MIN_GOLD,
		BOOST_ID,
		WORLDMAP_X,
		WORLDMAP_Y,
	}

	public enum EVENT_PUSH
	{
		EVENT_STRING,
		TIME_24H,
		WEEKDAY,
	}

	/// <summary>
	/// Values run from STAGE_NUM = 0 to BOOST_ID = 22. The six BEST_REWARD and grade pairs occupy 9
	/// to 20, item before grade.
	/// </summary>
	public enum EXPEDITION
	{
		STAGE_NUM,
		MIN_LEVEL,
		MAX_LEVEL,
		DESC,
		STAGE_SCENE_NAME,
		NEXT_STAGE_NO,
		CONDITION_TICKET,
		CLEAR_TIME,
		BASE_REWARD_POINT,
		BEST_REWARD_ITEM1_PC1,
		ITEM1_GRADE_PC1,
		BEST_REWARD_ITEM1_PC2,
		ITEM1_GRADE_PC2,
		BEST_REWARD_ITEM1_PC3,
		ITEM1_GRADE_PC3,
		BEST_REWARD_ITEM2_PC1,
		ITEM2_GRADE_PC1,
		BEST_REWARD_ITEM2_PC2,
		ITEM2_GRADE_PC2,
		BEST_REWARD_ITEM2_PC3,
		ITEM2_GRADE_PC3,
		RAND_DROP_BOXGROUP,
		BOOST_ID,
	}

	/// <summary>
	/// Starts at -1, so E_ITEM_EQUIP_WEAPON is 0 and the slots through E_ITEM_EQUIP_COSTUME are 0
	/// to 4. E_ITEM_EQUIP_MAX = 5 is their count.
	/// </summary>
	public enum E_ITEM_EQUIP_TYPE
	{
		E_ITEM_EQUIP_NONE	= -1,
		E_ITEM_EQUIP_WEAPON,
		E_ITEM_EQUIP_ARMOR,		
		E_ITEM_EQUIP_ACCESSORY,
		E_ITEM_EQUIP_CAPE,
		E_ITEM_EQUIP_COSTUME,
		E_ITEM_EQUIP_MAX,
		/// <summary>
		/// SOUL_EQUIP follows MAX and is 6, so a loop from 0 up to E_ITEM_EQUIP_MAX never reaches
		/// it.
		/// </summary>
		SOUL_EQUIP,
		/// <summary>
		/// The last three names are aliases: NONE and E_ITEM_EQUIP_TYPE_NONE equal -1, and
		/// ITEM_EQUIP_WEAPON equals 0. They cannot sit beside the originals as separate case labels
		/// in one switch, and ToString on a shared value may return either name.
		/// </summary>
		NONE = E_ITEM_EQUIP_NONE,
		E_ITEM_EQUIP_TYPE_NONE = E_ITEM_EQUIP_NONE,
		ITEM_EQUIP_WEAPON = E_ITEM_EQUIP_WEAPON,
	}

	public enum E_ITEM_LIST_TYPE
	{
		E_ITEM_LIST_EQUIP = 0,
		E_ITEM_LIST_ACCESSORY,
		E_ITEM_LIST_ETC,
		E_ITEM_LIST_SOUL_PARTS,
		E_ITEM_LIST_SOUL_EQUIP,
		E_ITEM_LIST_ORB,
	}

	public enum FRIEND_LIST_TYPE
	{
		FRIEND = 0,
		RECOMMEND,
		REWARD,
		WAIT,
		SERVER_RECOMMEND,
		MY_RECOMMEND,
		BATTLE_1VS1,
		BATTLE_1VS1_GLOBAL,
		RAID,
		GUILD,
		OTHER_GUILD,
		GUILD_WAR,
		CHAT,
		HOME,
		HOME_REQUEST_LIST,
		BATTLE_RUBY,
		LOM,
		/// <summary>
		/// MAX is 17, the count of the list types above it.
		/// </summary>
		MAX,
	}

	/// <summary>
	/// With no access modifier this enum is internal, so a public member of a public type cannot
	/// expose it in its signature.
	/// </summary>
	enum FRIEND_SORT_TYPE
	{
		NAME_UPPER,
		NAME_LOWER,
		ACCESS_UPPER,
		ACCESS_LOWER,
		MAX,
	}

	public enum FRIEND_TAB
	{
		LIST,
		JOIN,
		MAX,
	}

	public enum FUNCTION_TYPE
	{
		ATTACK_UP = 0,
		DEF_UP,
		HP_UP,
		SPEED_UP,
		HEAL,
		FUN_MAX,
		/// <summary>
		/// END is an alias of FUN_MAX (5), the count of the five function types before it.
		/// </summary>
		END = FUN_MAX,
	}

	/// <summary>
	/// The blank lines do not restart numbering: Gacha_Gold is 3, and DropBox1ID to DropBox4ID are
	/// 5 to 8.
	/// </summary>
	public enum GACHA
	{
		Description,
		DropBoxType,
		Level_MatchingID,
		
		Gacha_Gold,
		Gacha_Cash,
		
		DropBox1ID,
		DropBox2ID,
		DropBox3ID,
		DropBox4ID,
	}

	public enum GACHA_TYPE
	{
		/// <summary>
		/// Numbering starts at 1, so default(GACHA_TYPE) is 0, which matches no named member;
		/// TreasureRateType_VIP is 5.
		/// </summary>
		TreasureRateType_Normal_1 = 1,
		TreasureRateType_Normal_10,
		TreasureRateType_Special_1,
		TreasureRateType_Special_10,
		TreasureRateType_VIP,
	}

	public enum GOODS_CODE
	{
		REAL_PRICE,
		PRODUCT_ID,
		PRICE_TEXT,
		TIER,
	}

	public enum GRID_TYPE
	{
		ITEM_INVENTORY,
		ITEM_REFINING,
		ORB,
		GUILD_MARK,
		MAX,
	}

	/// <summary>
	/// Values run from NAME_CN = 0 to WORLDMAP_Y = 37. The twelve reward item and grade members
	/// alternate from 16 to 27, item first.
	/// </summary>
	public enum GUERILLA_DUNGEON
	{
		NAME_CN,
		DESC_CN_01,
		DESC_CN_02,
		DESC,
		DUNGEON_SCENE_NAME,
		CONDITION_STAGE_ID,
		CONDITION_LEVEL,
		PLAY_COIN,
		FIGHTING_POWER,
		CLEAR_TIME,
		GET_3_STAR_TIME,
		GET_2_STAR_TIME,
		TRY_VALUE,
		BASE_REWARD_EXP,
		BASE_REWARD_GOLD_MIN,
		BASE_REWARD_GOLD_MAX,
		BEST_REWARD_ITEM_PC1,
		REWARD_GRADE_PC1,
		BEST_REWARD_ITEM_PC2,
		REWARD_GRADE_PC2,
		BEST_REWARD_ITEM_PC3,
		REWARD_GRADE_PC3,
		BEST_REWARD_ITEM2_PC1,
		REWARD_GRADE2_PC1,
		BEST_REWARD_ITEM2_PC2,
		REWARD_GRADE2_PC2,
		BEST_REWARD_ITEM2_PC3,
		REWARD_GRADE2_PC3,
		RANDBOX_GROUP_ID1,
		MAX_GOLD,
		MAX_EXP,
		BOSS_HP,
		LEVELDESIGN_NAME,
		SOUL_STAR_LEVEL,
		MIN_GOLD,
		BOOST_ID,
		WORLDMAP_X,
		WORLDMAP_Y,
	}

	public enum GUILD
	{
		NEED_EXP,
		MAX_MEMBER,
		BUFF_ID,
	}

	public enum HISTORY_TAB
	{
		THIS_WEEK,
		LAST_WEEK,
		MAX,
	}

	/// <summary>
	/// Internal like FRIEND_SORT_TYPE, since it has no access modifier.
	/// </summary>
	enum HON_EFFECT
	{
		DESCRIPTION,
		HONE_MODEL,
		HONE_ANINAME,
		SPAWN_EFFECT,
		FADEOUT_EFFECT,
		TRAIL_EFFECT,
		ATK_GROUND_EFFECT,
	}

	public enum INGAME_BOOSTER
	{
		CONTENT_TYPE,
		STAGE_NO,
		DESC,
		BOOSTER1_TASKCN,
		BOOST1_TYPE,
		BOOST1_VALUE,
		BOOSTER2_TASKCN,
		BOOST2_TYPE,
		BOOST2_VALUE,
		BOOSTER3_TASKCN,
		BOOST3_TYPE,
		BOOST3_VALUE,
	}

	public enum INTERVAL_CHANGE_TYPE
	{
		NONE,
		HP,
		TIME,
	}

	/// <summary>
	/// Numbered the same as the ACCESSORY_SUB members of INVEN_SUB_TAB: ALL is 0, AMULET is 6 and
	/// MAX is 7 in both.
	/// </summary>
	public enum INVEN_ACCESSORY_TAB
	{
		ALL,
		RING,	
		NECK,	
		EARRING,	
		BELT,	
		BRACELET,	
		AMULET,		
		MAX,
	}
	public enum INVEN_ARMOR_TAB
	{
		WEAPON,
		HEAD,
		BODY,
		HAND,
		MAX,
	}

	/// <summary>
	/// Numbered like the ETC_SUB members of INVEN_SUB_TAB: ALL is 0 through ETC at 4, and MAX is 5.
	/// </summary>
	public enum INVEN_ETC_TAB
	{
		ALL,
		WEAPON_MATERIAL,	
		ARMOR_MATERIAL,	
		CAPE_MATERIAL,
		ETC,	
		MAX,
	}

	/// <summary>
	/// The explicit = 0 restarts the count three times, so four groups share values.
	/// WEAPON_TAB_WEAPON, ARMOR_TAB_ARMOR, WEAPON_TAB and ARMOR_2_3_TAB are all 0, and both *_MAX
	/// members are 3.
	/// </summary>
	public enum INVEN_MAIN_TAB
	{
		WEAPON_TAB_WEAPON,
		WEAPON_TAB_CAPE,
		WEAPON_TAB_COSTUM,
		WEAPON_TAB_MAX,
		
		ARMOR_TAB_ARMOR = 0,
		ARMOR_TAB_ACCESSORY,
		ARMOR_TAB_ETC,
		ARMOR_TAB_MAX,

		WEAPON_TAB = 0,
		WEAPON_GEM_TAB,
		WEAPON_EXP_TAB,
		/// <summary>
		/// ARTIFACT_TAB ends up at 2, the same value as WEAPON_EXP_TAB, ARMOR_TAB_ETC and
		/// WEAPON_TAB_COSTUM, so none of these can be told apart by value.
		/// </summary>
		ARMOR_2_3_TAB = 0,
		ARMOR_4_1_TAB,
		ARTIFACT_TAB,
	}

	public enum INVEN_SORT 
	{
		GAIN,
		GRADE,
		REINFORCE,
		LEVEL,
		MAX,
	}

	/// <summary>
	/// The order differs from INVEN_SORT: GRADE is 3 here but 1 there, and LEVEL is 1 here but 3
	/// there. A value cast from one enum to the other lands on a different name.
	/// </summary>
	public enum INVEN_SORT_LIST
	{
		DEFAULT,
		LEVEL,
		PRICE,
		GRADE,
		REINFORCE,
	}

	/// <summary>
	/// Each group restarts at 0, as in INVEN_MAIN_TAB. ARMOR_SUB_HEAD, ACCESSORY_SUB_ALL and
	/// ETC_SUB_ALL all equal 0, while ARMOR_SUB_MAX is 4, ACCESSORY_SUB_MAX is 7 and ETC_SUB_MAX is
	/// 5.
	/// </summary>
	public enum INVEN_SUB_TAB
	{
		ARMOR_SUB_HEAD,
		ARMOR_SUB_HAND,
		ARMOR_SUB_BODY,
		ARMOR_SUB_FOOT,
		ARMOR_SUB_MAX,
		
		ACCESSORY_SUB_ALL = 0,
		ACCESSORY_SUB_RING,	
		ACCESSORY_SUB_NECK,	
		ACCESSORY_SUB_EARRING,	
		ACCESSORY_SUB_BELT,	
		ACCESSORY_SUB_BRACELET,	
		ACCESSORY_SUB_AMULET,		
		ACCESSORY_SUB_MAX,
	
		ETC_SUB_ALL = 0,
		ETC_SUB_WEAPON_MATERIAL,	
		ETC_SUB_ARMOR_MATERIAL,	
		ETC_SUB_CAPE_MATERIAL,
		ETC_SUB_ETC,	
		ETC_SUB_MAX,
	
	} 

	public enum INVEN_TAB_TYPE 
	{
		INVEN_TAB_MAIN,
		INVEN_TAB_SUB,
		MAX,
	} 

	public enum INVEN_TYPE
	{
		INVEN_WEAPON,	
		INVEN_ARMOR,	
		MAX,	
	}

	/// <summary>
	/// The two __unused__ members hold positions 5 and 6, which keeps SELL_MONEY at 7 and STACK_MAX
	/// at 10. Removing them would move every later member down by two.
	/// </summary>
	public enum ITEM_BASE
	{
		NAME,
		DESCRIPT,
		ITEM_CLASS,
		CLASS_NO,
		CLASS_INDEXID,
		__unused__BUY_PRICE_TYPE,
		__unused__BUY_PRICE_VALUE,
		SELL_MONEY,
		ICON_ATLAS,
		ICON_RESOURCE,
		STACK_MAX,
	}

	public enum ITEM_CAPE
	{
		DEV_DESCRIPTION,
		TIER,
		DFP_FIX,
		RESOURCE_MODEL,
		RESOURCE_TEXTURE,
		ICON_ATLAS,
		ICON_RESOURCE,
	}

	/// <summary>
	/// The blank line before RESOURCE_MODEL_WEAR does not reset numbering; it is 7, and
	/// DEV_DESCRIPTION is 13.
	/// </summary>
	public enum ITEM_COSTUME
	{
		STRING_CN,
		ITEM_TYPE,
		EQUIP_POSITION,
		FIXOPTION_ID1,
		FIXOPTION_ID2,
		FIXOPTION_ID3,
		EQUIP_CLASS,
		
		RESOURCE_MODEL_WEAR,
		RESOURCE_TEX_WEAR,
		RESOURCE_MODEL_WEAPON,
		RESOURCE_TEX_WEAPON,
		ICON_ATLAS,
		ICON_RESOURCE,
		DEV_DESCRIPTION,
	}

	public enum ITEM_ENCHANT
	{
		ITEM_COUNT,
		ENCHANT_TYPE,
		ENCHANT_GROUP,
		TIER,
		ENCHANT_LEVEL,
		ENCHANT_RATE,
		ENCHANT_NEEDGOLD,
		ENCHANT_NEEDITEMID_1,
		ENCHANT_NEED_COUNT_1,
		ENCHANT_NEEDITEMID_2,
		ENCHANT_NEED_COUNT_2,
		ENCHANT_SUCCESS_RATE,
		ENCHANT_ABILITY_LEVEL,
		DEV_DESCRIPTION,
	}

	/// <summary>
	/// MAX is 19, the count of the members above it.
	/// </summary>
	public enum ITEM_ENCHANT_ARM
	{
		ITEM_COUNT,
		ENCHANT_GROUP,
		ENCHANT_GRADE,
		ENCHANT_LEVEL,
		MAIN_PARAM_TYPE,
		MAIN_PARAM_VALUE,
		SUB_PARAM_TYPE,
		SUB_PARAM_VALUE,
		NEED_LEVEL,
		NEED_GOLD,
		NEED_ITEM,
		NEED_ITEM_COUNT,
		NEXT_ITEM,
		ABILITY_LEVEL,
		RESOURCE_MODEL,
		RESOURCE_TEX,
		ITEM_ICON_ATLAS,
		ITEM_RESOURCE,
		DEV_DESCRIPTION,
		MAX,
	}

	public enum ITEM_ENCHANT_WPN
	{
		COUNT,
		ENCHANT_GROUP,
		TIER,
		ENCHANT_LEVEL,
		AP_RATE,
		GRADEUP_NEEDGOLD,
		ENCAHNTUP_NEED_ITEM_ID1,
		ENCAHNTUP_NEED_ITEM_COUNT1,
		ENCAHNTUP_NEED_ITEM_ID2,
		ENCAHNTUP_NEED_ITEM_COUNT2,
		ENCHANTUP_SUCCESSRATE,
		PROBABILITYUP_CAST,
		ABILITY_LEVEL,
	}

	/// <summary>
	/// MAX is 8; the blank line before it does not change the count.
	/// </summary>
	public enum ITEM_EQUIP
	{
		ITEM_TYPE,
		EQUIP_POS,
		GROWTH_TYPE,
		GROWTH_TABLE1,
		GROWTH_TABLE2,
		EQUIP_CLASS,
		EQUIP_LEVEL,
		TIER,

		MAX,
	}

	public enum ITEM_EVOL_ACCESSORY
	{
		ITEM_NAME,
		ITEM_TYPE,
		COUNT,
		EVOL_GROUP,
		TIER,
		GRADE,
		FIX_OPTION_ID1,
		FIX_OPTION_ID2,
		PROBABILITYUP_VALUE,
		PROBABILITYUP_CAST,
		GRADEUP_NEEDGOLD,
		GRADEUP_NEEDITEM_ID,
		GRADEUP_NEEDITEM_COUNT,
		OPTION_CHANGE_NEEDITEM_ID,
		OPTION_CHANGE_NEEDITEM_COUNT,
		VALUE_CHANGE_NEEDITEM_ID,
		VALUE_CHANGE_NEEDITEM_COUNT,
		DISASSEMBLE_MAKEITEM_ID,
		DISASSEMBLE_MAKEITEM_COUNT,
		ITEM_ICON_ATLAS,
		ITEM_ICON_RESOURCE,
	}

	public enum ITEM_EVOL_WEAPON 
	{
		ITEM_NAME,
		COUNT,
		EVOL_GROUP,
		TIER,
		GRADE,
		MIN_AP_FIX,
		MAX_AP_FIX,
		GRADEUP_NEEDGOLD,
		GRADEUP_NEEDITEM_ID,
		GRADEUP_NEEDITEM_COUNT,
		DISASSEMBLE_MAKEITEM_ID,
		DISASSEMBLE_MAKEITEM_COUNT,
		OPTION_CHANGE_NEEDITEM_ID,
		OPTION_CHANGE_NEEDITEM_COUNT,
		RESOURCE_MODEL,
		RESOURCE_TEXTURE,
		RESOURCE_EFFECT,
		ITEM_ICON_ATLAS,
		ITEM_ICON_RESOURCE,
		DESCRIPTION,
	}

	public enum ITEM_GETEXP
	{
		GET_EXP_TYPE,
		GET_EXP_TIER,
		GET_EXP_GRADE,
		GET_EXP,
		MAX,
	}

	public enum ITEM_GRADE_ACCESSORY
	{
		DEV_DESCRIPTION,
		ITEM_TYPE,
		ITEM_COUNT,
		ACCEGROUP,
		TIER,
		GRADE,
		FIXOPTIONID1,
		OPTIONGOLD_ONE,
		ITEM_ICON_ATLAS,
		ITEM_ICON_RESOURCE,
	}

	public enum ITEM_GRADE_WEAPON
	{
		DESCRIPTION,
		COUNT,
		WEAPONGROUP,
		TIER,
		GRADE,
		MIN_AP_FIX,
		MAX_AP_FIX,
		DISASSEMBLE_MAKEITEMID,
		DISASSEMBLE_MAKEITEMCNT,
		RESOURCE_MODEL,
		RESOURCE_TEXTURE,
		ITEM_ICON_ATLAS,
		ITEM_RESOURCE,
	}

	public enum ITEM_INFO
	{
		_DEV_DESC,
		ITEM_TYPE,
		ITEM_TYPE_VALUE,
		BAG_POSIITON,
	}

	public enum ITEM_MODIFICATION
	{
		MOD_TIER,
		MOD_GRADE,
		PAY_GOLD,
		MAX,
	}

	public enum ITEM_NEEDEXP
	{
		COUNT,
		EXP_GROUP,
		EXP_GRADE,
		ENCHANT_LEVEL,
		NEED_EXP,
		ENCHANT_PRICE,
		GRADEUP_PRICE,
		GRADEUP_NEEDITEMID,
		GRADEUP_NEEDITEMCNT,
		OPTION_CHANGE_NEEDITEM_ID,
		OPTION_CHANGE_NEEDITEM_COUNT,
		MAX,
	}

	public enum ITEM_OPTION
	{
		OPTION_TYPE,
		OPTION_USE,
		PARAM_TYPE,
		OPTION_VALUE_TIER,
		OPTION_VALUE_GRADE,
		OPTION_CLASS,
		OPTION_EQUIP,
		OPTION_VALUE_1,
		OPTION_VALUE_2,
		
		MAX,
	}

	/// <summary>
	/// OPTIONRATE_GRADE_n equals n + 1, so OPTIONRATE_GRADE_5 is 6 and MAX is 7.
	/// </summary>
	public enum ITEM_OPTION_GRADERATE
	{
		OPTIONRATE_TYPE,
		OPTIONRATE_TIER,
		OPTIONRATE_GRADE_1,
		OPTIONRATE_GRADE_2,
		OPTIONRATE_GRADE_3,
		OPTIONRATE_GRADE_4,
		OPTIONRATE_GRADE_5,
		
		MAX,
	}

	/// <summary>
	/// AP_MIN (0) comes before AP_MAX (1) here, while NPC lists MAX_AP (8) before MIN_AP (9), so
	/// each set must be read in its own order. MAX is 14.
	/// </summary>
	public enum ITEM_OPTION_TYPE
	{
		AP_MIN,
		AP_MAX,
		HP,
		RATE_HP,
		MP,
		RATE_MP,
		AP,
		RATE_AP,
		DFP,
		RATE_DFP,
		CRP,
		CP,
		CR,
		DCR,
		
		MAX,
	}

	public enum ITEM_OPTION_USEINFO
	{
		ITEM_TYPE,
		PARAMETER_TYPE,
		USE_TYPE,
		FIXOPTION_TYPE,
		DESCRIPTION,
	}

	public enum ITEM_ORB
	{
		DESCRIPTION,
		ORB_LEVEL,
		BASE_EXP,
		LEVELUP_EXP,
		NEXT_ITEMID,
		OPTION_ID1,
		OPTION_ID2,
		OPTION_ID3,
		ORB_TYPE,
	}

	public enum ITEM_REFINING
	{
		DEV_DESCRIPTION,
		REFINING_TYPE,
		TIER,
		REFINING_LEVEL,
		NEED_EXP,
		GET_EXP_MIN,
		GET_EXP_MAX,
		NEED_ITEMID_1,
		NEED_ITEMCNT_1,
		NEED_ITEMID_2,
		NEED_ITEMCNT_2,
		REFININGUP_VALUE,
	}

	public enum ITEM_SHORTCUT
	{
		DESC,
		SHORTCUT_GROUPID,
	}

	public enum ITEM_SHORTCUT_GROUP
	{
		SHORTCUT_GROUPID,
		ACCQUIRE_TYPE,
		ICON_ATLAS,
		ICON_IMAGE,
		DUNGEON_ID,
		DARK_DUNGEON_ID,
		ELITE_DUNGEON_ID,
		RAID_DUNGEON_ID,
		PARTY_DUNGEON_ID,
		SHORTCUT_TEXT_CN,
	}

	/// <summary>
	/// The single member TIER is 0, which is also default(ITEM_TIERINFO).
	/// </summary>
	public enum ITEM_TIERINFO
	{
		TIER,	
	}

	public enum ITEM_TIERSET_INFO
	{
		DESCRIPTION,
		SET_TYPE,
		TIER,
		GRADE,
		COUNT,
		OPTION_ID,
	}

	public enum ITEM_TOOLTIP_POS
	{
		TOP_LEFT,
		BOTTOM_LEFT,
		TOP_RIGHT,
		BOTTOM_RIGHT,
		MAX,
	}

	public enum ITEM_TOOLTIP_TYPE
	{
		DEFAULT,
		SOUL,
		SOUL_EQUIP,
		MATERIAL,
		EQUIP,
		POINT,
		REAL_CASH,
		ORB,
		MAX,
	}

	/// <summary>
	/// DEFUALT is 0 and so is the value of default(ITEM_TYPE); MAX is 4.
	/// </summary>
	public enum ITEM_TYPE
	{
		DEFUALT,
		EQUIPMENT,
		USED,
		MATERIAL,
		MAX,
	}

	public enum ITEM_ULTIMATE
	{
		ULTIMATE_ITEM_ID,
		DESCRIPTION,
		DEV_CLASS,
		DEV_TIER,
		ENCHANT_LEVEL,
		STEP_NO,
		OPTION_ID1,
		OPTION_ID2,
		OPTION_ID3,
		OPTION_ID4,
		REQUIRE_NEEDGOLD,
		REQUIRE_NEEDRUBY,
		REQUIRE_NEEDCLV,
		REQUIRE_NEEDITEMID,
		REQUIRE_NEEDITEMNUM,
		NEXT_ITEMID,
	}

	public enum ITEM_USE
	{
		ITEM_TYPE,
		TIER_GROUP,
		ITEM_COUNT,
		TARGET_CONDITION,
		TARGET_INDEXID,
		USING_METHOD,
		USE_LEVEL,
		USE_CONDITION,
		USE_CONDITION_VALUE,
	}
	
	/// <summary>
	/// Values are explicit, so reordering members changes nothing. Entries 0, 1, 2, 4 and 5 carry
	/// the numbers Unity gives its built-in layers, and Unity allows layers 0 to 31 only. To build
	/// or test a layer mask, shift 1 by the value: PC = 18 gives 1 &lt;&lt; 18 = 262144.
	/// </summary>
	public enum LAYERS
	{
		Default = 0,		/// GameObject 기본 layer		
		TransparentFX = 1,
		Ignore_Raycast = 2,
		__layer3 = 3,
		Water = 4,
		UI = 5,			///	NGUI UI 집합
		__layer6 = 6,
		__layer7 = 7,
		hp = 8,			///	HP bar용
		hp_bg = 9,		///	HP bar용
		ShadowCast = 10,		///	RenderTexture에 물체를 그려넣는 layer
		CharacterLight = 11,	///	Dynamic Shadow
		UI_Character = 12,	///	SP 성인지 캐릭터 용도로 쓰이는 UI layer - player model, npc model, ...
		UI_UpperCharacter = 13, ///	서브 캐릭터를 위 UI_Character layer위에 다시 보여줘야 할때 사용하는 layer - 성인지서브 캐릭터
		Ground = 14,
		CharacterView = 15,
		CollisionGround = 16,	///	지형 무중력방지 충돌체	
		UI_UpperEffect = 17,	///	궁극기 이펙트과 같이 UI 같은데 이펙트 보여질때
		PC = 18,	///	캐릭터용
		UI_Under = 19,
		GlobalProjectorLayer = 20,
		UI_Event = 21,
		UI_Popup = 22,
	}

	public enum LOADING
	{
		DESCRIPTION,
		SOUL_ID,
		ATLAS,
		IMAGE,
	}

	public enum MAIN_BATTLE_WINDOW
	{
		DESC,
		TYPE,
		NAME_CN,
		OPEN_LEVEL,
		IMAGE,
	}

	/// <summary>
	/// Starts at 1, so 0 is unnamed and MAX is 12. The BATTLE_* aliases reuse existing values:
	/// BATTLE_FREE is 6, BATTLE_PARTY_1 is 7, BATTLE_1VS1 is 10 and BATTLE_LOM is 5, so a switch
	/// cannot list an alias next to its original.
	/// </summary>
	public enum MAIN_MODE_ITEM_TYPE
	{
		SCENARIO = 1,
		ELITE,
		DARK,
		RAID,
		RANKING,
		FREE,
		PARTY,
		GLADIATOR,
		EXPEDITION,
		ONE_ON_ONE,
		GUILD,
		MAX,
		BATTLE_FREE = FREE,
		BATTLE_PARTY_1 = PARTY,
		BATTLE_1VS1 = ONE_ON_ONE,
		BATTLE_LOM = RANKING,
	}

	public enum MISSION_NAVI
	{
		SHORTCUT_ID,
		NEXT_ID,
		MAX,
	}

	/// <summary>
	/// Values run from 0 to 44. TASK_1 to TASK_3 are 15 to 17, and the twelve reward item and grade
	/// members alternate from 22 to 33.
	/// </summary>
	public enum MISSION_STAGE
	{
		STAGE_NAME,
		STAGE_DESC1,
		STAGE_DESC2,
		DESCRIPTION,
		STAGE_SCENE_NAME,
		PREFAB_NAME,
		NEXT_STAGE_ID,
		CONDITION_LEVEL,
		PLAY_COIN,
		FIGHTING_POWER,
		STAGE_TYPE,
		DUNGEON_TYPE,
		CLEAR_TIME,
		GET_3_STAR_TIME,
		GET_2_STAR_TIME,
		TASK_1,
		TASK_2,
		TASK_3,
		TRY_VALUE,
		BEST_REWARD_EXP,
		BASE_REWARD_GOLD_MIN,
		BASE_REWARD_GOLD_MAX,
		BEST_REWARD_ITEM_PC1,
		REWARD_GRADE_PC1,
		BEST_REWARD_ITEM_PC2,
		REWARD_GRADE_PC2,
		BEST_REWARD_ITEM_PC3,
		REWARD_GRADE_PC3,
		BEST_REWARD_ITEM2_PC1,
		REWARD_GRADE2_PC1,
		BEST_REWARD_ITEM2_PC2,
		REWARD_GRADE2_PC2,
		BEST_REWARD_ITEM2_PC3,
		REWARD_GRADE2_PC3,
		RANDBOX_GROUP_ID,
		USER_SEL_RANDBOX_GROUP_ID,
		BOSS_ATLAS,
		BOSS_IMAGE,
		MAX_GOLD,
		MAX_EXP,
		BOSS_HP,
		MIN_GOLD,
		BOOST_ID,
		WORLDMAP_X,
		WORLDMAP_Y,
	}

	public enum MISSION_TASK
	{
		TASKCN,
		DESCRIPTION,
		TASK_TYPE,
		VALUE_1,
		VALUE_2,
		VALUE_3,
		REWARD_TYPE,
		REWARD_VALUE,
	}

	/// <summary>
	/// Values follow position, not the numeric suffix. NORMAL_DUNGEON_ID_04 is 5,
	/// SUB_BOSS_DUNGEON_ID is 6, ELITE_DUNGEON_ID_01 is 7 and NORMAL_DUNGEON_ID_06 is 8, and
	/// ELITE_DUNGEON_ID_02 comes last among the IDs at 14.
	/// </summary>
	public enum MISSION_WORLD
	{
		NAME_CN,
		NEXT_WORLD_ID,
		NORMAL_DUNGEON_ID_01,
		NORMAL_DUNGEON_ID_02,
		NORMAL_DUNGEON_ID_03,
		NORMAL_DUNGEON_ID_04,
		SUB_BOSS_DUNGEON_ID,
		ELITE_DUNGEON_ID_01,
		NORMAL_DUNGEON_ID_06,
		NORMAL_DUNGEON_ID_07,
		NORMAL_DUNGEON_ID_08,
		NORMAL_DUNGEON_ID_09,
		BOSS_DUNGEON_ID,
		DARK_DUNGEON_ID,
		ELITE_DUNGEON_ID_02,
		WORLD_BACK_ATLAS,
		WORLD_BACK_IMG,
		FIRST_CLEAR_GRUOP_ID,
		SECOND_CLEAR_GROUP_ID,
	}

	/// <summary>
	/// Values run from NAMING_CN = 0 to SHADER_Y = 30. Here MAX_AP (8) precedes MIN_AP (9).
	/// </summary>
	public enum NPC
	{
		NAMING_CN,
		DESC_CN,
		DESCRIPTION,
		NPC_TYPE,
		NPC_GRADE,
		LEVEL,
		HP,
		MP,
		MAX_AP,
		MIN_AP,
		DP,
		CRT,
		CP,
		MAX_CRITICAL_PROB,
		MAX_DEFENCE_RATING,
		EXP_NPC,
		DROP_BOX_GROUP_ID,
		DEFENCE_TYPE,
		NPC_RES,
		RES_VARIATION,
		WEAPON_RES,
		WEAPON_RES1,
		ANIMATOR_TYPE,
		WEAPON_TYPE,
		DUMMY_MUST,
		COLLIDER_RADIUS,
		SCALE,
		SUPERAMOR_DEFAULT,
		DIE_SOUND,
		GAUGE_ICON,
		SHADER_Y,
	}

	/// <summary>
	/// MAX = 8 counts the eight members. The order is not that of ITEM_OPTION_TYPE: NEW_HP is 0
	/// while ITEM_OPTION_TYPE.HP is 2.
	/// </summary>
	public enum NewSTATUS
	{
		NEW_HP,
		NEW_MP,
		NEW_AP,
		NEW_DFP,
		NEW_CPR,
		NEW_CP,
		NEW_CR,
		NEW_DCR,
		MAX,
	}

	/// <summary>
	/// BUFF is 0, so an unassigned field of this type reads as BUFF.
	/// </summary>
	public enum OBJECT_PURPOSE
	{
		BUFF,			///	버프
		NORMAL_ATTACK,	///	단발성 공격
		CONTINUSE_ATTACK, ///	지속되는 공격
	}
}
