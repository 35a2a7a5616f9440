//auto enum class
[CALRERO.Attributes.SharedCode(CALRERO.Attributes.SharedCodeElement.GameServer)]
public enum eServerStatus
{
    /// <summary>
    /// Normal takes the implicit value 0, while the other statuses are pinned to 10 through 14. No
    /// member has a value from 1 to 9, so casting such a number gives a status with no name. The
    /// explicit values keep each status's number even if lines are reordered.
    /// </summary>
    Normal,
    CLOSE = 10, //정기 점검 등으로 인한 서비스 종료
    Hot = 11, //HOT
    Recommand = 12, //추천
    New = 13, //신규
    Maintenance = 14, //셧다운 제한
}

/// <summary>
/// E_EQUIP_TYPE through E_ORB_TYPE are 0 to 2. E_MAX_TYPE takes the value 3, the count of members
/// before it, but only while it stays last.
/// </summary>
public enum eWeaponType{
	 E_EQUIP_TYPE,
	 E_UP_TYPE,
	 E_ORB_TYPE,
	 E_MAX_TYPE,
}

/// <summary>
/// TOP is 0 and BOTTOM is 1, the implicit values from declaration order, so default(iAdGravity) is
/// TOP.
/// </summary>
public enum iAdGravity { TOP, BOTTOM, };

namespace CALRERO
{
// 업적 CSV Column 정보
    public enum ACHIVE
    {
        /// <summary>
        /// Members take implicit values from their order, starting with TASK_CN at 0. Inserting or
        /// removing a member shifts every later value. For example, REWARD_BOX1_ID is 21 and
        /// REWARD_EXP is 27.
        /// </summary>
        TASK_CN,
        DESCRIPTION,
        EVENT_LOOP_TYPE,
        ICON_TYPE,
        NEXT_ACHIVEID,
        /// <summary>
        /// Each trigger block is an ID followed by three values, four columns in all.
        /// ACTIVE_TRIGGERID1 is 5, ACTIVE_TRIGGERID2 is 9, CLEAR_TRIGGERID1 is 13 and
        /// CLEAR_TRIGGERID2 is 17.
        /// </summary>
        ACTIVE_TRIGGERID1,
        ACTIVE_TRIGGERID1_VALUE1,
        ACTIVE_TRIGGERID1_VALUE2,
        ACTIVE_TRIGGERID1_VALUE3,
        ACTIVE_TRIGGERID2,
        ACTIVE_TRIGGERID2_VALUE1,
        ACTIVE_TRIGGERID2_VALUE2,
        ACTIVE_TRIGGERID2_VALUE3,
        CLEAR_TRIGGERID1,
        CLEAR_TRIGGERID1_VALUE1,
        CLEAR_TRIGGERID1_VALUE2,
        CLEAR_TRIGGERID1_VALUE3,
        CLEAR_TRIGGERID2,
        CLEAR_TRIGGERID2_VALUE1,
        CLEAR_TRIGGERID2_VALUE2,
        CLEAR_TRIGGERID2_VALUE3,

        REWARD_BOX1_ID,
        REWARD_BOX2_ID,
        REWARD_BOX3_ID,
        REWARD_BOX4_ID,
                
        SHORTCUT_TYPE,
        SHORTCUT_ID,
        REWARD_EXP,

    };

    public enum ACHIVE_REWARDBOX
    {
        /// <summary>
        /// Values run from 0 to 12. The three random type/value pairs sit at 6 through 11, so RNDn
        /// TYPE is 4 + 2n and its value follows it. For example, EVENTITEM_RND2TYPE is 8 and
        /// EVENTITEM_RND2VALUE is 9.
        /// </summary>
        EVENT_BOXID,
        BOXITEM_INDEX,
        EVENT_ITEM_TARGETTYPE,
        EVENTITEM_ID,
        EVENTITEM_LEVEL,
        EVENTITEM_GRADE,
        EVENTITEM_RND1TYPE,
        EVENTITEM_RND1VALUE,
        EVENTITEM_RND2TYPE,
        EVENTITEM_RND2VALUE,
        EVENTITEM_RND3TYPE,
        EVENTITEM_RND3VALUE,
        EVENTITEM_NUM
    };

    public enum AI
    {
        /// <summary>
        /// Implicit values run from 0 to 15. The base interval pair is at 5 and 6. Each change
        /// condition is followed by its own min/max pair: condition 1 is 7 with 8 and 9, and
        /// condition 2 is 10 with 11 and 12.
        /// </summary>
        NPC_CODE,
        SKILL_PHASE_ID,
        RESPONSE_TYPE,
        MOVE_SPEED_RATIO,

        INTERCHANGETYPE,                //위치 교환 여부	0:변경 없음 ,1:인터렉션 타입별 이동 , 2:편대 이동
        ATTACK_INTERVAL_MIN,
        ATTACK_INTERVAL_MAX,
        INTERVAL_CHANGE_CONDITION_1,
        ATTACK_INTERVAL_MIN_1,
        ATTACK_INTERVAL_MAX_1,
        INTERVAL_CHANGE_CONDITION_2,    //0:없음,1:생성시 n초,2:체력 %,3:n초마다
        ATTACK_INTERVAL_MIN_2,
        ATTACK_INTERVAL_MAX_2,
        RUN_SPEED,
        WALK_SPEED,
        ATTACK_WALK_SPEED,
    };

    public enum AI_STATE
    {
        /// <summary>
        /// Every value is explicit and equals its position in the list, 0 to 10, so moving a line
        /// does not change any state's number.
        /// </summary>
        NONE = 0,
        SPAWNING = 1,
        READY = 2,
        CHASING = 3,
        ATTACKWALK = 4,
        ATTACKING = 5,
        ATTACKREADY = 6,
        FLEEING = 7,
        STANDBY = 8,
        HITTED = 9,
        DYING = 10,
    };

    public enum AI_STATE_READY
    {
        /// <summary>
        /// WAIT is 0, so a zeroed or default value reads as WAIT. CONBYSERVER is last at 3.
        /// </summary>
        WAIT,
        ROAMING,
        PATROL,
        CONBYSERVER,
    };

    public enum ATTACK
    {
        /// <summary>
        /// NOPUSH through NOTHING count from 0 to 6, and then RANGE and RADIUS restart at 1 and 2.
        /// They share those values with PUSH and KNOCK_BACK, so the pairs compare equal. Both
        /// members of a pair cannot be case labels in one switch, and ToString on 1 or 2 may return
        /// either name.
        /// </summary>
        NOPUSH,
        PUSH,
        KNOCK_BACK,
        KNOCK_UP,
        KNOCK_DOWN,
        NONE,
        NOTHING,
        RANGE = 1,
        RADIUS = 2,
    }

    internal enum ATTACK_TYPE
    {
        /// <summary>
        /// MELEE is 0, RANGE is 1 and RADIUS is 2. The last two equal ATTACK.RANGE and
        /// ATTACK.RADIUS numerically, so an int cast carries them between the two enums.
        /// </summary>
        MELEE,
        RANGE,
        RADIUS,
    };

    public enum AUTO_PC_STATE
    {
        /// <summary>
        /// Implicit values run from 0 to 7, READY first and WAITING_GATE last, so a default value
        /// reads as READY.
        /// </summary>
        READY,
        ENABLING,
        MOVING,
        CHASING,
        ATTACKING,
        WAITING,
        DISABLING,
        WAITING_GATE,
    };

    public enum BAG_TYPE
    {
        INVENTORY,
        SHOP,
        REINFORCE,
        STATINFO,
        /// <summary>
        /// MAX is 4, the count of the members before it, and it stays that count only while it is
        /// declared last.
        /// </summary>
        MAX
    }

    public enum BATTLE_1VS1_GRADE
    {
        DESCRIPTION,
        TASK_CN,
        GRADE,
        GRADE_INDEX,
        START_POINT,
        END_POINT,
        /// <summary>
        /// The column members run from 0 to 5, and MAX comes after them with the value 6.
        /// </summary>
        MAX
    }

    public enum BATTLE_REWARD
    {
        DESC,
        BATTLE_TYPE,
        INDEX,
        RANKING_TYPE,
        DAY_TYPE,
        MIN_VALUE,
        MAX_VALUE,
        REWARD_TYPE1,
        REWARD_VALUE1,
        REWARD_TYPE2,
        REWARD_VALUE2,
        /// <summary>
        /// MAX is 11. The two reward type/value pairs occupy 7–8 and 9–10.
        /// </summary>
        MAX
    }

    public enum BATTLE_TAB_TYPE
    {
        RANK,
        HISTORY,
        /// <summary>
        /// RANK is 0, HISTORY is 1 and MAX is 2.
        /// </summary>
        MAX
    }

    public enum BOOSTER_GROUP
    {
        DESC,
        CONTENT_TYPE,
        /// <summary>
        /// Each boost slot n is split across two blocks. CN, TYPE and VALUE start at 2 + 3(n-1),
        /// and ITEM_ID, COINTYPE and COINVALUE start at 11 + 3(n-1). For slot 2 this gives
        /// BOOST2_CN at 5 and BOOST2_ITEM_ID at 14.
        /// </summary>
        BOOST1_CN,
        BOOST1_TYPE,
        BOOST1_VALUE,
        BOOST2_CN,        
        BOOST2_TYPE,
        BOOST2_VALUE,
        BOOST3_CN,
        BOOST3_TYPE,
        BOOST3_VALUE,
        BOOST1_ITEM_ID,
        BOOST1_COINTYPE,
        BOOST1_COINVALUE,
        BOOST2_ITEM_ID,
        BOOST2_COINTYPE,
        BOOST2_COINVALUE,
        BOOST3_ITEM_ID,
        BOOST3_COINTYPE,
        BOOST3_COINVALUE,
    };

    public enum BOSS_RAID
    {
        DESCRIPTION,
        BOSS_ID,
        SCENE_NAME,
        PREFEB_NAME,
        PLAY_COIN,
        REWARD_EXP,                
        BASE_RAND_BOX_GROUP1,
        ADD_RAND_BOX_GROUP1,
        /// <summary>
        /// Each reward item/grade pair for item n and PC m starts at 8 + 6(n-1) + 2(m-1), with the
        /// grade just after it. For example, B_REWARD_ITEM2_PC3 is 18 and ITEM2_GRADE_PC3 is 19.
        /// BOSS_ATLAS follows at 26.
        /// </summary>
        B_REWARD_ITEM1_PC1,
        ITEM1_GRADE_PC1,
        B_REWARD_ITEM1_PC2,
        ITEM1_GRADE_PC2,
        B_REWARD_ITEM1_PC3,
        ITEM1_GRADE_PC3,
        B_REWARD_ITEM2_PC1,
        ITEM2_GRADE_PC1,
        B_REWARD_ITEM2_PC2,
        ITEM2_GRADE_PC2,
        B_REWARD_ITEM2_PC3,
        ITEM2_GRADE_PC3,
        B_REWARD_ITEM3_PC1,
        ITEM3_GRADE_PC1,
        B_REWARD_ITEM3_PC2,
        ITEM3_GRADE_PC2,
        B_REWARD_ITEM3_PC3,
        ITEM3_GRADE_PC3,      
        BOSS_ATLAS,
        BOSS_IMAGE,
        BOOSTER_ID,            
    };

    internal enum BUFF
    {
        /// <summary>
        /// The enum is internal, so it can be used only inside this assembly. Implicit values run
        /// from BUFF_NAME at 0 to BUFF_TARGET3 at 17.
        /// </summary>
        BUFF_NAME,
        SPECIAL_BUFF_NAME,                
        SPECIAL_BUFF_ICON,
        SPECIAL_OPT_TOOLTIP,        
        APPLY_PROBABILITY,
        BUFF_TYPE,
        BUFF_GRUOP,
        BUFF_LEVEL,
        BUFF_OVERLAP,
        APPLY_EVENT_TYPE,        
        STATE_TYPE1,
        STATE_ARG,
        APPLY_EFFECTTYPE1,
        BUFF_TARGET1,
        APPLY_EFFECTTYPE2,
        BUFF_TARGET2,
        APPLY_EFFECTTYPE3,
        BUFF_TARGET3,        
    };

    public enum BUFF_APPLY_TYPE
    {
        /// <summary>
        /// NONE is last with the value 14, not 0, so default(BUFF_APPLY_TYPE) is ATTACK.
        /// </summary>
        ATTACK,
        BEATTACKED,
        PASSIVE_NORMAL, 
        PASSIVE_ATTACK,
        PASSIVE_DAMAGED,
        PASSIVE_SKILL_USE,
        ATTACK_COUNT,
        ATTACK_COUNT_CRI,
        ATTACK_CHARGING,
        SKILL_USE,
        HIT_COUNT,
        STATE_CHANGE,
        DIE,  
        SKILL_ATTACK_COUNT,
        NONE,
    };
    internal enum BUFF_EFFECT
    {
        /// <summary>
        /// Values run from 0 to 7, with EFFECT_PREFEB first.
        /// </summary>
        EFFECT_PREFEB,
        EFFECT_TYPE,
        VALUE_TYPE,
        LIFE_TIME,
        CHECK_TIME,
        VALUE1,
        VALUE2,
        DESCRIPTION,
    };

    public enum BUFF_TYPE
    {
        /// <summary>
        /// MAX is 4, one past SOUL100.
        /// </summary>
        EXP50,
        EXP100,
        SOUL50,
        SOUL100,
        MAX,
    }


    public enum CAMERA_VIEW
    {
        /// <summary>
        /// QUATER is 0, so a default value reads as QUATER. GUILDWAR is last at 5.
        /// </summary>
        QUATER,
        SANGMOON,
        BACK,
        RESULT1,
        RESULT2,
        GUILDWAR,
    };

    public enum CAM_WALK
    {
        CLIP_NAME,
        PC_TYPE,
    };

    public enum CHARACTER_RANK_TYPE
    {
        DEFAULT,
        /// <summary>
        /// DEFAULT is 0 and WARPOINT jumps to 100, leaving 1 to 99 with no names.
        /// </summary>
        WARPOINT = 100,
        MAX = 101, //서버와 맞출수 없으니 무조건 하나 크게
    }

    public enum CHAR_STATE
    {
        /// <summary>
        /// SPAWNING is 0, so a zeroed or default value reads as SPAWNING rather than NORMAL.
        /// </summary>
        SPAWNING,
        NORMAL,
        DIE,
        KNOCK_BACK,
        KNOCK_UP,
        KNOCK_DOWN,
        STUN,
        ELECTRIC,
        IMMORTAL,
        STAND_UP,
        RESURRECTION,
    };

    public enum CLASS_ICON_TYPE {
        HOME,
        FRIEND,
        INGAME,
        GUILD_WAR,
        PLAYER,
        /// <summary>
        /// MAX is 5, the count of the icon members before it.
        /// </summary>
        MAX
    }

    public enum CLASS_INDEX
    {
        /// <summary>
        /// Numbering starts at 1, so default(CLASS_INDEX), which is 0, matches no member. MAX is 3,
        /// one past SWORDMASTER, so a table indexed by these values needs 3 slots.
        /// </summary>
        WARRIOR = 1,
        SWORDMASTER = 2,
        MAX = 3,
    };

    public enum COMBATPOWER
    {
        ARMOR,
        WEAPON,
        ACCESSORY,
        SOUL,
    };

    public enum COMMON_RULE_TYPE
    {
        DEFAULT,        
        INVENTORY,
        SOUL,
        EXPEDITION,
        GUILD_HERO,
        GUILD_HERO_HIRE,        
        FREE_BATTLE,
        GLADIATOR,
        ONE_ON_ONE,
        BATTLE_RANKING,   
        GUILD_WAR,
        PARTY_DUNGEON,     
        GOD_WEAPON,
        MAX,
        /// <summary>
        /// MAIN is an alias with the value 0. Because it is declared after MAX, MAX stays 13.
        /// ToString on 0 may return either DEFAULT or MAIN.
        /// </summary>
        MAIN = DEFAULT,
    }
    public enum DROP_BOX
    {
        /// <summary>
        /// Five groups of five columns follow DESCRIPTION, and group n starts at 1 + 5(n-1). For
        /// example, DROUP_GROUP_3TYPE is 11 and DROUP_GROUP_3DROUPNUM is 15.
        /// </summary>
        DESCRIPTION,
        DROUP_GROUP_1TYPE,
        DROUP_GROUP_1ID,
        DROUP_GROUP_START_ID1,
        DROUP_GROUP_ID_NUM1,
        DROUP_GROUP_1DROUPNUM,
        DROUP_GROUP_2TYPE,
        DROUP_GROUP_2ID,
        DROUP_GROUP_START_ID2,
        DROUP_GROUP_ID_NUM2,
        DROUP_GROUP_2DROUPNUM,
        DROUP_GROUP_3TYPE,
        DROUP_GROUP_3ID,
        DROUP_GROUP_START_ID3,
        DROUP_GROUP_ID_NUM3,
        DROUP_GROUP_3DROUPNUM,
        DROUP_GROUP_4TYPE,
        DROUP_GROUP_4ID,
        DROUP_GROUP_START_ID4,
        DROUP_GROUP_ID_NUM4,
        DROUP_GROUP_4DROUPNUM,
        DROUP_GROUP_5TYPE,
        DROUP_GROUP_5ID,
        DROUP_GROUP_START_ID5,
        DROUP_GROUP_ID_NUM5,
        DROUP_GROUP_5DROUPNUM,        
    }
    public enum DROP_BOX_GROUP
    {
        DESCRIPTION,
        DROP_BOX_TYPE,
        DROP_BOX_COMMON_ID,
        DROP_BOX_PC1ID,
        DROP_BOX_PC2ID,
        DROP_BOX_PC3ID
    }
    public enum DROP_GROUP
    {
        /// <summary>
        /// Values run from 0 to 8, ending with DROUP_PROB.
        /// </summary>
        DROUP_GROUP_ID,
        DROUP_INDEX,
        DROUP_TYPE,
        DROUP_ITEM_ID,
        DROP_ITEM_LEVEL,
        DROP_ITEM_GRADE,
        DROUP_MIN_NUM,
        DROUP_MAX_NUM,
        DROUP_PROB
    }
    public enum EFFECT_MONTYPE
    {
        /// <summary>
        /// Each value equals the position of that type's X column in EFFECT_SCALE, with the Y and Z
        /// columns at +1 and +2. For CWB, the value 11 gives CWB_X 11, CWB_Y 12 and CWB_Z 13. The
        /// match holds only while both enums keep their groups in the same order.
        /// </summary>
        HMN = 2,
        HMB = 5,
        HMP = 8,
        CWB = 11,
        CWC = 14,
        HON = 17,
        HMT = 20
    }
    public enum EFFECT_SCALE
    {
        /// <summary>
        /// DESCRIPTION is 0 and EFFECT_PREFEB is 1. After them come groups of three that start at 2
        /// and step by 3, so HMT_Z is 22.
        /// </summary>
        DESCRIPTION,
        EFFECT_PREFEB,
        HMN_X,
        HMN_Y,
        HMN_Z,
        HMB_X,
        HMB_Y,
        HMB_Z,
        HMP_X,
        HMP_Y,
        HMP_Z,
        CWB_X,
        CWB_Y,
        CWB_Z,
        CWC_X,
        CWC_Y,
        CWC_Z,
        HON_X,
        HON_Y,
        HON_Z,
        HMT_X,
        HMT_Y,
        HMT_Z
    }
};
