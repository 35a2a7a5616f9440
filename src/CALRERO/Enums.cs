using UnityEngine;


namespace CALRERO
{
public 
enum 
OBJPOOL_TYPE
{
	/// <summary>
	/// Members count up from zero, so each value is its position; inserting or reordering shifts
	/// every later value.
	/// </summary>
	NPC_SPAWN = 0,	
	NPC_DIE,
	NDEMAGE,
	PCDEMAGE,
	CDEMAGE,
	COMBO_HIT,
	SKILL_HIT,
	PC_HIT,
	COIN,
	BLOOD,
	NPC_RESPAWN,
}

//!< 설정 값들
//!< 설정 값들
//!< 설정 값들

public	enum	OPTION_CONTENT
{
			/// <summary>
			/// Each option stores a small integer where 0 is the first state listed (High, ON) and
			/// the higher number the other.
			/// </summary>
			QUALITY = 0,	//!< 0 ~ 3 까지, 0 : High, 3 : Low
			BGM,			//!< 0 ~ 1 , 0 : ON, 1 : OFF
			EFFECT_SOUND,	//!< 0 ~ 1 , 0 : ON, 1 : OFF
			PUSH_ALRAM,		//!< 0 ~ 1 , 0 : ON, 1 : OFF	
			/// <summary>
			/// MAX equals the option count (4 here), so it can size an array of option values; keep
			/// it last.
			/// </summary>
			MAX,
			SFX = EFFECT_SOUND,
			PUSH = PUSH_ALRAM,
}


//!< 아라아드 패키지 상품 정보들
//!< 아라아드 패키지 상품 정보들
//!< 아라아드 패키지 상품 정보들

public	
enum 
PACKAGE_LIST
{
		/// <summary>
		/// Each member is a column index into a package table row; the order must match the table
		/// columns exactly.
		/// </summary>
		ACTIVE_TYPE = 0,	//!< string	
		BUY_PRICE_TYPE,		//!< string	
		BUY_PRICE_VALUE,	//!< 아이템 시세 string
		
		VIP_LEVEL,			//!< 구매 가능한 VIP 레밸 int	
		GRADE,				//!< 등급	int	0 : 일반, 1: 프리미엄
		MAX_BUY,			//!< 구매 제한	int
		
		NAME_CN1,			//!< 상품분류/상세정보 string	
		NAME_CN2,			//!< 상품분류/상세정보 string	
		TOOLTIP_CN,			//!< string	
		DETAIL_CN,			//!< string	
		REWORD_BOX1_ID,	//!< string	
		REWORD_BOX2_ID,	//!< string	
		REWORD_BOX3_ID,	//!< string	
		REWORD_BOX4_ID,	//!< string	
		VIP_POINT,			//!< float	
}


//!< 던전 리스트
//!< 던전 리스트
//!< 던전 리스트

public
enum
PARTY_DUNGEON
{
		/// <summary>
		/// Column indices for the party dungeon table; a new column must go in at the matching
		/// position or every later lookup reads the wrong field.
		/// </summary>
		NAMEING = 0,
		DESCRIPTION,			// 설명
		SCENE_NAME,				// 씬 이름
		NEED_LEVEL,				// 레밸,
		NEED_COIN,				// 동전
		NEED_POWER,				// 전투력
		TRY_VALUE,				// 몇명이 던젼 진행이 가능한가
		
		
		REWARD_EXP,				// 경험치
		
		/// <summary>
		/// Gold reward columns come in min/max pairs, one pair per reward tier, in the order 1, 2,
		/// 3.
		/// </summary>
		REWARD_COLD_MIN1,		// 골드 최소 1
		REWARD_COLD_MAX1,		// 골드 최대 2
		
		REWARD_COLD_MIN2,		// 골드 최소 1
		REWARD_COLD_MAX2,		// 골드 최대 2
		
		REWARD_COLD_MIN3,		// 골드 최소 1
		REWARD_COLD_MAX3,		// 골드 최대 2
		
		/// <summary>
		/// Item reward columns alternate item then grade, three player slots per item group and
		/// three groups, giving 18 consecutive columns.
		/// </summary>
		REWARD_ITEM1_PC1,		// 아이템 
		ITEM1_GRADE_PC1,		// 		등급,
		
		REWARD_ITEM1_PC2,		// 아이템 
		ITEM1_GRADE_PC2,		// 		등급,
		
		REWARD_ITEM1_PC3,		// 아이템 
		ITEM1_GRADE_PC3,		// 		등급,
		
		
		REWARD_ITEM2_PC1,		// 아이템 
		ITEM2_GRADE_PC1,		// 		등급,
		
		REWARD_ITEM2_PC2,		// 아이템 
		ITEM2_GRADE_PC2,		// 		등급,
		
		REWARD_ITEM2_PC3,		// 아이템 
		ITEM2_GRADE_PC3,		// 		등급,
		
		
		REWARD_ITEM3_PC1,		// 아이템 
		ITEM3_GRADE_PC1,		// 		등급,
		
		REWARD_ITEM3_PC2,		// 아이템 
		ITEM3_GRADE_PC2,		// 		등급,
		
		REWARD_ITEM3_PC3,		// 아이템 
		ITEM3_GRADE_PC3,		// 		등급,
		
		
		RANDBOX_DROP_GROUPID1,	// 드롭 박스 아이템 그룹 ID ,
		RANDBOX_DROP_GROUPID2,	// 드롭 박스 아이템 그룹 ID ,
		RANDBOX_DROP_GROUPID3,	// 드롭 박스 아이템 그룹 ID ,
		
		BACK_ATLARS,			// 백그라운드 아틀라스
		BACK_IMAGE,				// 백그라운드 이미지 ;
		MAX_GOLD,
		MAX_EXP,
		BOOS_HP,
		
}

/// <summary>
/// NONE is 0, the default for an unset field of this type.
/// </summary>
public enum PARTY_SUB_MATCH_TYPE
{
	NONE,
	RANDOM,
	SELECT,
	OPEN,
}


public	
enum
PASSIVE_SOUL
{
		/// <summary>
		/// The trailing type notes give the type each column is read as; the index is the only
		/// thing the enum itself fixes.
		/// </summary>
		NAMING_CN, // (string)
		DESC_CN, // (string)
		GROUP_INDEX, // (string)
		GRADE, // (string)
		LEVEL, // (int)
		LEVELUP_EXP, // (int)
		MATERIAL_EXP, // (int)
		BUFF1, // (string)
		BUFF2, // (string)
		BUFF3, // (string)
		GRADE_CN, // (string)
		CARD_FACE_ATLAS, // (string)
		CARD_FACE_UI, // (string)
		SKILL_BTN_ATLAS, // (string)
		SKILL_BTN_A_UI, // (string)
		ACC_EXP, // (string)
		SOUL_FACE_BTN_ATLAS, // (string)
		SOUL_FACE_BTN_UI, // (string)
		SUBSOUL_RANK,
		SUBSOUL_VALUE_1,
}

//!< player

//!< player

//!< player

public	
enum 
PC
{			
			ATT_MAX_CPR	= 0,
			DEF_MAX_DFR,
			COMBO_SKILLID,
			PC_RES_NAME,
			
			
}

public	enum	PC_STAT
{
		/// <summary>
		/// Columns pair HP then MEN per player, so player n's HP sits at (n - 1) * 2 and MEN one
		/// after it; for player 3 that is 4 and 5.
		/// </summary>
		PC1_HP = 0,
		PC1_MEN,
		
		PC2_HP,
		PC2_MEN,
		
		PC3_HP,
		PC3_MEN,
}


//!< 페이스 That.Why, Where

//!< 페이스 That.Why, Where

//!< 페이스 That.Why, Where

public	
enum
PHASE_ACTIVATE_TYPE
{
		NONE,
		HP,		//!< 체력
		TIME,	//!< 시간
}

//!< 플레이 모드

//!< 플레이 모드

//!< 플레이 모드

public	enum	PLAY_MODE
{
		/// <summary>
		/// Values are implicit and sequential; code that stores or sends a mode as a number depends
		/// on this order.
		/// </summary>
		NONE,
		SCENARIO,
		GUERILLA,
		BATTLE,
		RAID,
		TUTORIAL,
		GUILD,
		EXPEDITION,
		ELITE,
		HOME,
		LOAD_OF_MASTER,
		SCENE_TEST,
		INIT,
		TEST,
}

public	enum	PLAY_SUB_MODE
{
		/// <summary>
		/// Sub-modes run in their own sequence and do not line up numerically with PLAY_MODE, so do
		/// not convert one to the other by casting.
		/// </summary>
		NONE,
		BATTLE_FREE,		//!< 자유전투
		BATTLE_1VS1,		// 1vs1
		BATTLE_GUILD_TEAM,	// 길드팀전투
		BATTLE_RUBY,		//!< 1:1 결투장(루비 전투)
		BATTLE_FRIEND, 		//!< 대련
		BATTLE_PARTY,		//!< 대련
		
		LOAD_OF_MASTER,
		
		SCENARIO,		// 시나리오
		
		GUERILLA,		// 게릴라전
		
		TUTORIAL,		// 튜토리얼
		
		RAID,			// 보스 레이드
		
		EXPEDITION_DUNGEON,	// 원정대/원정대장
		
		ELITE, //!< 엘리트 던젼
		
		BATTLE_FREE_TUTORIAL,	//!< 자유전투 - 튜토리얼
		
		BATTLE_1VS1_BOT,			// 1vs1
		BATTLE_GW,
		BOSS_FREE,
}
//!< 튜토리얼 대사바

//!< 튜토리얼 대사바

//!< 튜토리얼 대사바

public	
enum
PLAY_TUTORIAL
{
		TEXTCN,
		NEXTID,
}

internal
enum
POINT_TYPE
{
		PVE,
		PVP,
		
		/// <summary>
		/// MAX equals the number of point kinds (2) and can size arrays indexed by this enum.
		/// </summary>
		MAX,
}
//!< 발사체 속성

//!< 발사체 속성

//!< 발사체 속성

internal 
enum 
PROJECTILE
{
			PREFEB = 0,
			COLLIDER_XY,
			PROJECTILE_TYPE,
			ATTACK_TYPE,
			PUSH_DISTANCE,
			SUPER_AMOR_ATTACK,
			LIFE_TIME,
			SPEED,
			RANGE,
			BOOM_MAX_HIGHT,
			SKILL_LEVEL_ID,
			RADIUSATTACK_RANGE,
			ATTACK_PERIOD,
			COLLISION_REMAIN,
			HITEFFECT_PREFEB,
			RADIUSATTACK_EFFECT_PREFEB,
			TERMINATE_EFFECT,
			HIT_SOUND,
			PRABOLA,
			APPLY_BUFF_ID,
			SKILLGROUP_ID,
			ADD_SKILL_BUFF,
			
}


//!< 결투장 타입

//!< 결투장 타입

//!< 결투장 타입

public 
enum 
PVP_TYPE //!< Packet
{
	/// <summary>
	/// The trailing note marks these as packet values, so each number must stay as it is even where
	/// gaps are left.
	/// </summary>
	MATCH_NONE = 0,
	MATCH_FREE,		//!< 자유 전투
	MATCH_1VS1,		//!< 1:1 전투
	MATCH_GUILD,	//!< 길드 전투
	MATCH_RUBY_PVP,	//!< 결투장 전투 
	MATCH_FRIEND_1VS1,	//!< 결투장 전투 
	MATCH_PARTY,	//!< 결투장 전투 
	MATCH_OVERLORD,	//!< 결투장 전투 
	MATCH_TEAM,		//!< 길드1:1팀전투
	
	/// <summary>
	/// Jumps to 100 and 200 leave the match numbers below untouched; 201 follows GUILDPOINT
	/// directly.
	/// </summary>
	WARPOINT = 100,
	GUILDPOINT = 200,
	
	MATCH_GUILD_3VS3 = 201,
	
	/// <summary>
	/// 1000 marks the upper bound of the values used only locally, with MAX one above it.
	/// </summary>
	GET_PVP_TIME = 1000,	// 펙킷에서 송수신하는 값이 아닌 변수의 최대치
	
	MAX = 1001,
}

//!< 랭킹 리스트

//!< 랭킹 리스트

//!< 랭킹 리스트

public 
enum 
RANKING_LIST 
{
	TAB_TYPE = 0,
	CHILDREN_NUM,
	TAB_STRING,
	DEV_NAME,
	RANKING_LIST_TYPE,
	
	/// <summary>
	/// MAX equals the column count (5) and stays last so it keeps matching.
	/// </summary>
	MAX,
}

public 
enum 
RANKING_REWARD_TYPE 
{
	PLAY = 0,
	WIN,
	RANK,
	GRADE,
	KILL,
}

public 
enum 
RANK_TAB
{
	THIS_WEEK = 0,
	LAST_WEEK,
	SEASON,
	
	/// <summary>
	/// MAX equals the tab count (3); adding a tab before it raises the count automatically.
	/// </summary>
	MAX,
}

public 
enum 
REGRANT_POPUP_TYPE
{
	REGRANT_LIST,
	SKILL_LIST,
	GAMEMONEY,
	CASH,
	
	MAX,
}



//!< 재조합

//!< 재조합

//!< 재조합

internal
enum
REGRANT_TYPE
{
		CASH,
		STONE,
		MAX,
}

public 
enum 
REINFORCE_TAB 
{
	WEAPON = 0,
	HEAD,
	BODY,
	HAND,
	FOOT,
	ACC,
	
	/// <summary>
	/// The six equipment tabs run 0 to 5 and MAX is 6, usable as the tab array length.
	/// </summary>
	MAX,
}

public	enum	RESPONSE_TYPE
{
			ATTACK,
			NOT_ATTACK,
			PASSIVE,
}

internal
enum
REVIEW_STATE
{
		SKIP,		// 평가 스킵
		COMPLATE,	// 평가 완료
		
		MAX,
}

public 
enum 
REWARD_RANKING_LIST 
{
	TAB_TYPE = 0,
	CHILDREN_COUNT,
	TAB_STRING,
	DEV_NAME,
	RANKING_LIST_TYPE,
}

public enum RegularShopTabs
{
	/// <summary>
	/// No explicit values, so Ruby is 0 and each tab's number is its position in the list.
	/// </summary>
	Ruby, //!< 루비 - 상점
	Soul,
	Equip,
	Key,
	Ticket,
	Gold,
	Costume,
	Other,
}

public 
enum 
SCENARIO
{
		STAGE_ID = 0, //!<(int)
		START_POSITION, //!< (int)
		TEXT_CN, //!<(string)
		FACE_ICON, //!<(string)
		SIDE, //!< (int)
		NEXT_ID, //!<(int)
}


public	enum	SHOP
{
		DESC = 0,
		TAB_TYPE,
		GOODS_GROUP_ID,
}

public	enum	SHOP_CASHITEM
{
		/// <summary>
		/// Column indices into the cash item table; each *_STACK column follows the base column it
		/// pairs with.
		/// </summary>
		BUY_COUNT = 0,
		PRICE,
		PRICE_STACK,
		ITEMNUM,
		ITEMNUM_STACK,
}

public	enum	SHOP_COMMON_TYPE
{
		/// <summary>
		/// Shop item columns; BUY_PRICE_TYPE and BUY_PRICE_VALUE are read together, type first.
		/// </summary>
		GROUP_ID = 0,
		NAME_CN1,
		NAME_CN2,
		TOOLTIP_CN,
		DESC,
		ITEM_CLASS,
		ITEM_ID,
		ITEM_COUNT,
		BUY_PRICE_TYPE, //!<	int	
		BUY_PRICE_VALUE,	//!< 아이템 시세 int
		
		TYPE,					//!< 상점 타입 int
		MAX_BUY,		//!< 구매 제한	int
}

public	enum	SHOP_GUILD
{
		/// <summary>
		/// Same layout as SHOP_COMMON_TYPE except USE_GUILDLEVEL is inserted, which moves ITEM_ID
		/// and every later column up by one.
		/// </summary>
		GRUOP_ID = 0,
		NAME_CN1,
		NAME_CN2,
		TOOLTIP_CN,
		DESC,
		ITEM_CLASS,
		USE_GUILDLEVEL,
		ITEM_ID,
		ITEM_COUNT,
		BUY_PRICE_TYPE,
		BUY_PRICE_VALUE,
		
		TYPE,
		MAX_BUY,

}


public 
enum 
SHOP_TAB
{
	CASH,
	PLAY_POINT,
	MONEY,
	SOUL_DUST,
	CONSUMABLE,
	MATERIAL,
	SET,
	
	MAX,
}


public 
enum 
SHOP_TYPE   //!< 나중에 마구잡이로 넣지말것.
{
	/// <summary>
	/// The trailing note asks that nothing be added carelessly; values are positional, so append
	/// new shop types just before MAX.
	/// </summary>
	SHOP_BILLING = 0,
	SHOP_CASH,
	SHOP_GUILD,
	SHOP_EXPEDITION,
	BATTLE_1VS1,
	BATTLE_FREE,
	SHOP_PARTY,
	SHOP_LOM,
	SHOP_BLACK_MARKET,
	
	MAX,
}
public	enum	SHORTCUT_TYPE
{
			/// <summary>
			/// Shortcut targets numbered from 0; POINT_SHOP1 to POINT_SHOP6 are consecutive, so
			/// POINT_SHOP1 + (n - 1) gives shop n.
			/// </summary>
			DEFAULT = 0,
			NORMAL_DUNGEON,
			BOSS_DUNGEON,
			DARK_DUNGEON,
			ELITE_DUNGEON,
			BOSS_RAID,
			EXPEDITION,
			PARTY_DUNGEON,
			RANKING_BATTLE,
			ONE_ON_ONE,
			FREE,
			GUILD_WAR,
			POINT_SHOP1,
			POINT_SHOP2,
			POINT_SHOP3,
			POINT_SHOP4,
			POINT_SHOP5,
			POINT_SHOP6,
			SHOP,
			SHOP_ITEM,
			GACHA,
			ETC,			
			MAX, 
			NONE = DEFAULT,
			NULL = DEFAULT,
}


//!< 스킬 애니메이션 타임 그룹
//!< 스킬 애니메이션 타임 그룹
//!< 스킬 애니메이션 타임 그룹

public 
enum 
SKILLANI_TIME
{
		ANITIME_GROUP = 0,
		COUNT,
		GROUP_INDEX,
		ANINAME,
		SWITCH,
		STARTATTACK,
		STARTSUBATTACK,
		RADIUSATTACK,
		PREINPUT,
		STARTPROJECTILE,
		STARTCOUNTATTACK,
		ENDCOUNTATTACK,	
		NEED_CHECK_AB,
		STARTATTACK_RANGE,
}

//!< 스킬 발동	 타입
//!< 스킬 발동	 타입
//!< 스킬 발동	 타입

public 
enum 
SKILL_ACTIVATE_TYPE
{
		MUST= 0,
		PROB,
		MY_HP,
		TARGET_HP,
		MY_HP_ONCE,
}


//!< 스킬 스탯 추가 요구
//!< 스킬 스탯 추가 요구
//!< 스킬 스탯 추가 요구

public 
enum 
SKILL_ADD_STAT
{
		/// <summary>
		/// Starts at 65 rather than 0, so these values run 65 to 71 and do not overlap column
		/// indices in SKILL_DATA.
		/// </summary>
		ATTACK_POWER = 65,
		ADD_SKILL_AP,
		ADD_HP,
		ADD_MP,
		DECREASE_DAMAGE,
		DECREASE_COOLTIME,
		CRI_PROB,
		
}

public 
enum 
SKILL_CALL_TYPE
{
		SKILL = 0,
		SET,
}

//!< 스킬테이블
//!< 스킬테이블
//!< 스킬테이블

public	
enum
SKILL_DATA
{
		/// <summary>
		/// Skill table column indices; the position of each member is its column, so keep the order
		/// in step with the table.
		/// </summary>
		DESCRIPTION = 0,
		NAMECN, // (string) 
		SKILL_TOOLTIP, // (string) 
		UNIQUE_OPTION_TOOLTIP, // (string) 
		SKILL_GRADE, // (string) 
		BUFF_GRUOP, // (string) 
		SKILL_GRUOP, // (string) 
		SKILL_TYPE, // (string) 
		ATTACK_TYPE, // (string) 
		ATTACK_TYPE2, // (string) 
		IGNORE_COLLISION, // (string) 차피 true
		PUSH_DISTANCE, // (string) 
		CEHCK_HIT_TYPE, // (string) 
		ANI_SEQUENSE_NAME, // (string) 
		ANI_TIME_GROUP, // (string) 
		ATK_EFFECT_PREFEB, // (string) 
		HIT_EFFECT_PREREB, // (string) 
		RADIUS_ATTACK_EFFECT_PREFEB, // (string) 
		SUMMON_EFFECT, // (string) 
		SUPERARMOR_ATTACK, // (string) 
		SUPERARMOR_DEFENCE, // (string) 
		AUTO_TARGET_USE, // (string) 
		AUTO_TARGET_RADIUS, // (string) 
		NORMAL_ATTACK_ANGLE, // (string) 
		NORMAL_ATTACK_RANGE, // (string) 
		NORMAL_ATTACK_POSITION, // (string) 
		RADIUS_TYPE, // (string) 
		RADIUS_ATTACK_ANGLE, // (string) 
		RADIUS_ATTACK_RANGE, // (string) 
		RADIUS_ATTACK_POSITION, // (string) 
		ATTACK_RANGE, // (string) 
		COOLTIME, // (string) 
		MP_TYPE, // (string) 
		MP_VALUE, // (string) 
		BUBBLE_TYPE, // (string) 
		BUBBLE_VALUE, // (string) 
		AP_CAL_TYPE, // (string) 
		LOOP_ANIMATION, // (string) 
		LOOP_TIME, // (string) 
		
		SKILL_MOVE_TYPE, // (string) 
		MOVE_SPEED, // (string) 
		BUFF_ID1, // (string) 
		BUFF_ID2, // (string)
		BUFF_ID3, // (string)
		
		CHARGING_TIME, // (string) 
		MAX_CHARGING, // (string) 
		CHARGING0_ID, // (int) 
		CHARGING1_ID, // (int) 
		CHARGING2_ID, // (int) 
		CHARGING3_ID, // (int) 
		
		
		PROJECTILE_ID, // (int) 
		PROJECTILE_POSITION, // (int) 
		
		LINK_SKILL_ID, // (string) 
		SKILL_LEVEL_ID, // (string) 
		
		SUMMON_NPCID1, // (string) 
		SUMMON_NUM1, // (string) 
		SUMMON_NPCID2, // (string) 
		SUMMON_NUM2, // (string) 
		SUMMON_NPCID3, // (string) 
		SUMMON_NUM3, // (string) 
		
		SOUND1, // (string) 
		SOUND2, // (string) 
		
		HITSOUND, // (string) 
		CAMERA_SHAKING, // (string)
		TYPE_FOR_AUTO, // (string)
		/// <summary>
		/// ATT_POWER through CRI_PROB follow the same order as SKILL_ADD_STAT, shown as the stat
		/// bonus columns of a skill row.
		/// </summary>
		ATT_POWER,
		ADD_SKILL_AP, // (string) (AP + n) 데미지 증가용
		ADD_HP, // (string) 체력증진
		ADD_MP, // (string) 마력증진
		DECREASE_DAMAGE, // (string) 데미지 감소용
		DECREASE_COOLTIME, // (string) 스킬 쿨타임 감소
		CRI_PROB, // (string) 치명타 확률 상승
		
		SOUND3, //(string)
}

public	enum 	SKILL_LEVEL
{
		/// <summary>
		/// Three columns per player (buff id, two level values), so player n starts at (n - 1) * 3;
		/// LEVELUP_GOLD is column 9.
		/// </summary>
		BUFF_ID_PC1 = 0,
		LEVEL_VALUE1_PC1,
		LEVEL_VALUE2_PC1,
		
		
		BUFF_ID_PC2,
		LEVEL_VALUE1_PC2,
		LEVEL_VALUE2_PC2,
		
		
		BUFF_ID_PC3,
		LEVEL_VALUE1_PC3,
		LEVEL_VALUE2_PC3,
		
		LEVELUP_GOLD,
}

public 
enum 
SKILL_SET_TYPE
{
		RANDOM,
		ORDER,
		RANDOM_NEXT,
		ORDER_NEXT,
}


public 
enum 
SLOT_STATE 
{ 
	ACTIVE, 
	PASSIVE, 
	CREATE, 
	MAX,
	EQUIP = ACTIVE,
	NORMAL = ACTIVE,
}

public	
enum 
SOUL
{
		/// <summary>
		/// Soul table columns; the numbered groups (pass items, skill ids, buffs, button images)
		/// must stay contiguous and in order.
		/// </summary>
		NAMING_CN = 0,
		DESC_CN,
		CLASS_TYPE,
		SOUL_GROUP,
		GRADE,
		GRADEUP_GOLD,
		PASS_ITEM_INDEX1,
		PASS_ITEM_INDEX2,
		PASS_ITEM_INDEX3,
		PASS_ITEM_INDEX4,
		PASS_ITEM_INDEX5,
		PASS_ITEM_INDEX6,
		PRIMARY_SKILLID1,
		PRIMARY_SKILLID2,
		PRIMARY_SKILLID3,
		SP_BUFF_M1,
		SP_BUFF_M2,
		SP_BUFF_M3,
		SP_BUFF_R1,
		SP_BUFF_R2,
		SP_BUFF_R3,
		SP_BUFF_E1,
		SP_BUFF_E2,
		SP_BUFF_E3,
		NEXT_HON,
		CARD_FACE_ATLAS,
		CARD_FACE_UI,
		SKILL_ICON_ATLAS,
		CARD_FACE_BTN_A_UI,
		CARD_FACE_BTN_X_UI,
		SKILL_BTN_ATLAS,
		SKILL_BTN_A_UI1,
		SKILL_BTN_A_UI2,
		SKILL_BTN_A_UI3,
		SKILL_BTN_X_UI1,
		SKILL_BTN_X_UI2,
		SKILL_BTN_X_UI3,
		SKILL_BTN_Y_UI1,
		SKILL_BTN_Y_UI2,
		SKILL_BTN_Y_UI3,
		SKILL_BTN_Z_UI1,
		SKILL_BTN_Z_UI2,
		SKILL_BTN_Z_UI3,
		SOUL_KIND1,
		SOUL_KIND2,
		SOUL_KIND3,		
		SOUL_GROUP_ID = SOUL_GROUP,
}

public	
enum
SOUL_CRAFT
{
		CRAFT_DESCRIPTION = 0,
		/// <summary>
		/// Each material takes three columns, index then description then value, so material n's
		/// index column is 1 + (n - 1) * 3.
		/// </summary>
		MAT1_INDEX,
		DESCRIPTION1,
		MAT1_VALUE,
		MAT2_INDEX,
		DESCRIPTION2,
		MAT2_VALUE,
		MAT3_INDEX,
		DESCRIPTION3,
		MAT3_VALUE,
		MAT4_INDEX,
		DESCRIPTION4,
		MAT4_VALUE,
		CRAFT_GOLD,
}

public
enum
SOUL_DEDUCE_TYPE
{
		DEFAULT,
		LEVEL,
		GRADE,
		EACH,
		
		
		MAX,
}


public
enum
SOUL_DELAY_TYPE
{
		SOUL_LEVELUP,
		SOUL_STAR_LEVELUP,
		SOUL_GRADEUP,
		SOUL_EQUIP_ITEM,
		SUB_SOUL_REINFORCE,
		SUB_SOUL_GRIND,
		REFRESH_SOULSEQ,
		SOUL_AUTO_GRADEUP,
		
		MAX,
		ACTIVE_SOUL_REINFORCE,
}

public
enum
SOUL_EQUIP
{
		DESCRIPTION,
		GRADE,
		NAME,
		TOOLTIP,
		EQUIP_SOUL_LEVEL,
		CRAFT_INDEX,
		ATT_POWER,
		SKILL_AP,
		COOLTIME,
		ADD_HP,
		ADD_MP,
		CRI_PROB,
		DECREASE_DAMAGE,
		BUFF1,
		BUFF2,
		BUFF3,
		BUFF4,
		
		MAX,
}

public	
enum 
SOUL_EQUIP_SLOT_TYPE //!< 장착할 수 있는 슬롯의 종류
{
	DEFAULT, 
	ITEM_INFO, //!< 아이템 자체의 정보 
	EQUIPABLE, 
	CRAFTABLE, //!< 조합 가능한 상태 
	GAIN, //!< 보유한 크리스탈 갯수 > 필요한 값
	CRAFT_MATERIAL,
	TARGET, 
	END,
	NOT_ENOUGH_LEVEL, //!< 장착할 수 있는 레벨이 아니라서 장착 불가능.
	NOT_ENOUGH_MATERIAL, //!< 재료가 모자라서.
	MAX,
	EMPTY,
}

public
enum
SOUL_EVOLUTION
{
		SOUL_STAR_LEVEL,
		NEED_SOUL_PARTS,
		SKILL_LEVEL_GROUP,
		MAGIC_SP_LEVEL,
		RARE_SP_LEVEL,
		EPIC_SP_LEVEL,		
		BUFF1,
		BUFF2,
		BUFF3,
		SKILL_GROUP_ID = SKILL_LEVEL_GROUP,
}

public	
enum 
SOUL_GET_DIALOGUE
{
		SOUL_GROUP_ID,
		DESC,
		DIALOGUE_CN,
}

//!< 영혼 카드 강화에 사용
//!< 영혼 카드 강화에 사용
//!< 영혼 카드 강화에 사용

public	
enum 
SOUL_GRADE
{
		/// <summary>
		/// Grades run NORMAL 0 to EPIC 3; comparisons of grade rely on this ascending order.
		/// </summary>
		NORMAL,
		MAGIC,
		RARE,
		EPIC,
		MAX,
}

//!< 영혼 카드 격파 보너스 
//!< 영혼 카드 격파 보너스 
//!< 영혼 카드 격파 보너스 

public
enum
SOUL_KILL_COUNT
{
		COUNT,
		LEVEL,
		LEVELUP_KILL_COUNT,
		NEED_UPGRADE,
}


//!< 영혼 카드 조합에 사용
//!< 영혼 카드 조합에 사용
//!< 영혼 카드 조합에 사용

public
enum
SOUL_PARTS
{
		SOUL_PARTS_VALUE,
		SOUL_GROUP,
		CREATE_STAR_LEVEL,
}


public	
enum
SOUL_SKILL_GROUP
{
		GROUP_ID,
		GROUP_INDEX,
		LEVEL,
		BUFF_ID,
}

public enum SOUL_SORT_01
{
	/// <summary>
	/// MAX ends each sort list so it equals the number of choices (2 and 4).
	/// </summary>
	IS_EQUIP, ALL, MAX
}

public enum SOUL_SORT_02
{
	HIGH_LEVEL, LOW_LEVEL, HIGH_GRADE, LOW_GRADE, MAX
}


public
enum
SOUL_SORT_TYPE
{
		GRADE_ASCENDING,
		GRADE_DESCENDING,
		LEVEL_ASCENDING,
		LEVEL_DESCENDING,
		RECENT,
		
		MAX,
}


//!< 몬스터 스폰 타입
//!< 몬스터 스폰 타입
//!< 몬스터 스폰 타입

public 
enum 
SPAWN_TYPE
{
		TIME = 0,
		TRIGGER,
		SCRIPT_CONTROL,
}

//!< 스테이지 타입
//!< 스테이지 타입
//!< 스테이지 타입
public
enum
STAGE_ICON_TYPE
{
		NORMAL,
		DARK,
		ELITE,
		BOSS,
		
		MAX,
		FUN,
}

//!< 스테이지 타입
//!< 스테이지 타입
//!< 스테이지 타입
public
enum
STAGE_STATE
{
		CLEAR,
		NONE_CLEAR,
		LOCK,
		GUERRILLA,
		ELITE,
		
		MAX,
}

//!< 캐릭터 스탯


//!< 캐릭터 스탯


//!< 캐릭터 스탯

public	enum 	STATUS
{
		/// <summary>
		/// Stat indices from 0; MAX equals the stat count (9) and can size a stat array.
		/// </summary>
		HP = 0,
		MEN,
		ATT_MIN,
		ATT_MAX,		
		DEC,
		
		CRI,
		CRI_PRT,
		CRI_DAM,
		
		CRI_DEC,

		
		MAX,
}



public 
enum 
SUB_SOUL_STATE 
{
	CREATE_SLOT,	//!< 영혼 카드 생성 슬롯
	EQUIP_SLOT, //!< 영혼 카드 장비 슬롯 
	STASH_SLOT, //!< 영혼 카드 보관 슬롯 
	MAX,
}

public
enum
SWEEP_MODE
{
		NORMAL,
		ADVENCED,
		HIGHEND,
		MAX,
}

public 
enum 
TEAM_TYPE
{
	/// <summary>
	/// NPC is 0 and the players follow as 1 to 3, so a player number maps directly to its team
	/// value.
	/// </summary>
	NPC = 0,
        PC_1,
        PC_2,
        PC_3,
	ALL_ENEMY,
	ONE,
	TWO,
}

public 
enum 
TOWN_NPC_DIALOGUE
{
		NPC_ID,
		INDEX,
		DESC,
		DIALOGUE_CN,
}		

//!< 트리거 발동 타입
//!< 트리거 발동 타입
//!< 트리거 발동 타입

public
enum
TRIGGER_ACTIVATE_TYPE
{
		NONE,
		ENTER,
		LEAVE,
		TIME,
		ALL_MOB_DIED,
		BOSS_DIE,
		STAY_ENTER,
}


public enum TUTORIAL
{
		/// <summary>
		/// Values are written out explicitly, matching each member to its table column from 0 to
		/// 28.
		/// </summary>
		STEP = 0,
		ROOT_TYPE = 1,
		MODE = 2,
		SUB_MODE = 3,
		WAIT_TIME = 4,
		TEXT_TYPE = 5,
		WAIT_MODE = 6,
		PREFAB_NAME = 7,
		STRING_TEXT = 8,
		STRING_CNT = 9,
		SKIP = 10,
		SKIP_STEP = 11,
		ACTION_CNT = 12,
		NEXT_STEP = 13,
		SAVE = 14,
		STOP = 15,
		ACTIVE_STEP = 16,
		SHORTCUT_TYPE = 17,
		SHORTCUT_WORLD = 18,
		SHORTCUT_STAGE = 19,
		DESCRIPTION = 20, // (string) 
		BOXID_ALL = 21, // (string) 
		BOXID1 = 22, // (string) 
		BOXID2 = 23, // (string) 
		BOXID3 = 24, // (string)
		CONDITION_TYPE = 25,
		CONDITION_VALUE1 = 26,
		CONDITION_VALUE2 = 27,
		CLEAR_STEP = 28,
}

public
enum
UI_ANIMATION
{
		DEFAULT,
		INVENTORY_MOVE,
		MISSION_MAP,
		MISSION_PANEL,
		MISSION_INFO,
		SHOP_MOVE,
		RAID_BRIDGE,
		OPEN_MODE_BRIDGE,
		INVISIBLE_MODE_BRIDGE,
		CHARGE_RUBY_COMMON_SHOP,
		BATTLE_MAIN,
		SOUL_EDIT_WINDOW,
		GUERRILLA_INFO,
		GACHA_MOVE,
		FRIEND_MOVE,
		ACHIEVEMENT_MOVE,
		EVENT_LIST_MOVE,
		OPEN_CHARGE_RUBY,
		RAID_JOIN,
		RAID_FRIEND_INFO,
		UIPAWN_SOLO,
		/// <summary>
		/// EMPTY entries keep the numbers of the entries after them fixed; removing one shifts
		/// every later animation id.
		/// </summary>
		EMPTY_5,
		BUFF_ALPHA,
		PREVIEW_MOVE,
		GUILD_MAIN,
		GUILD_MAIN_FRIEND,
		GUILD_OTHER_FRIEND,
		GUILD_OTHER_GUILD_INFO,
		GUILD_WAR_MAKE, //!< 길드전 메인화면에 연출하고 사라진다. 여기서 다 보여줌.
		GUILD_WAR_FRIEND,
		EMPTY_6,
		EMPTY_8,
		EMPTY_7,
		EMPTY_11,
		EMPTY_1,
		EMPTY_2,
		COMMON_SHOP,
		ELITE_DUNGEON,
		EMPTY_10,
		EMPTY_9,
		ITEM_CREATE,
		GUILDWAR_TEAMMAKE,
		CHAT_MOVE,
		TREASURE_GACHA,
		TREASURE_GACHA_MAIN,
		TREASURE_GACHA_SUB,
		TREASURE_GACHA_SUB_OUT,
		GUILDWAR_TEAMLIST,
		SHOPITEM_FOLD_OUT,
		SHOPITEM_FOLD,
		DAY7_SHOP_MOVE,
		GOD_WEAPON, //!< 신화 요새 연출 -_-;;;;
		TREASURE_SHOP,
}

public 
enum 
UI_ID
{
	/// <summary>
	/// NONE is 0 so an unset screen id defaults to it.
	/// </summary>
	NONE,
	ACHIEVEMENT,		//!< 업적 - 팝업
	SHOP,				//!< 로비 상점 - 팝업
	SHOP_KEY,			//!< 요 구석 구석에 상점 - 팝업
	SHOP_TICKET,		//!< 요 구석 구석에 상점 - 팝업
	SHOP_RUBY,			//!< 요 구석 구석에 상점 - 팝업
	SHOP_GOLD,			//!< 요 구석 구석에 상점 - 팝업
	SHOP_ETC,			//!< 요 구석 구석에 상점 - 팝업
	INVEN,				//!< 가방 - 팝업
	MAIL,				//!< 편지 - 팝업
	PVP_RANKING_FREE,	//!< 자유전투 - 팝업
	PVP_RANKING_1VS1,	//!< 1vs1 - 팝업
	PVP_RANKING_TEAM,	//!< 팀전 - 팝업
	PVP_PARTY,			//!< 파티플레이 - 팝업
	FRIEND,				//!< 친구 - 팝업
	SOUL,				//!< 영혼 - 팝업
	MAP,				//!< 본토 지도 - 팝업
	PVP_RUBY_BATTLE,	//!< 결투장 - 팝업
	ELITE_DUNGEON,		//!< 일반 던전 - 팝업
	EXPEDITION_DUNGEON,	//!< 원정 던전 - 팝업
	SCENARIO,			//!< 시나리오 - 팝업
	LOM,				//!< 마스터의 부름 - 팝업
	GACHA,				//!< 영웅 소환 - 팝업
	GLOBAL_FRIEND,      //!< 전국구친구리스트 - 팝업
	DARK_DUNGEON,       //!< 다크 던전 - 팝업
	TREASURE_SHOP,		//!< 보물저자
	SCENARIO_SHORCUT,   //!< 시나리오 바로가기 단축 버튼 누를때
}



public	enum	UI_INGAME_ANIM
{
			DEFAULT = 0,
			MISSION_INFO,
			MISSION_RESULT,
			SOUL_WINDOW_MOVE,
}


public	enum	UI_LOBBY_ANIM
{
			DEFAULT = 0,
			CLASS_SELECT_MOVE,
			CLASS_INFO_MOVE,
			

}

}
