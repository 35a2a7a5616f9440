/*
 * Builds, runs and tears down combat characters, both player characters and table-driven NPCs, as
 * one MonoBehaviour. The static Spawn, HomeSpawn and SpawnNPC methods put together a GameObject: a
 * combined skinned mesh, an animator, a controller, weapons, colliders, UI and a buff manager.
 * Each ends by calling initStat, which fills stat from level tables, equipment and god-weapon
 * options for players, or from the NPC table row. In play, takeDamage, addHP and addMP change
 * stat.HP and stat.MP, refresh UI and mode trackers, and lead through checkHP and checkDie into
 * changePawnState(DIE) and OnDie. changePawnState is where the control, immortal and skill flags
 * are set for each state, while coroutines started by name watch animator clips to end knock
 * states, fever and resurrection. Most branches read the GAME singleton's playMode and
 * playSubMode, so the same call behaves differently from one game mode to the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CALRERO;
using UnityEngine;
using System.Globalization;

public class Pawn : MonoBehaviour
{
	/// <summary>
	/// Backed by m_nCID. HomeSpawn sets it to 1 for a non-virtual character and leaves a virtual
	/// one at its default of 0.
	/// </summary>
	public long PawnID
	{
		get
		{
			return this.m_nCID;
		}
		set
		{
			this.m_nCID = value;
		}
	}

	public int PawnIndex
	{
		get
		{
			return this.m_nPawnIndex;
		}
		set
		{
			this.m_nPawnIndex = value;
		}
	}

	/// <summary>
	/// Counts the levels gained while this pawn lives. Only CalExp raises it, by one each time EXP
	/// crosses the next level's threshold, and no setter is exposed.
	/// </summary>
	public int IncreaseLevel
	{
		get
		{
			return this.m_nIncreaseLevel;
		}
	}

	/// <summary>
	/// Raised only by kill(), for a non-NPC attacker while logged in and outside the free-battle
	/// tutorial, where kills go to the HUD counters instead.
	/// </summary>
	public int KillCount
	{
		get
		{
			return this.m_nKIllCnt;
		}
	}

	public int HPPotionCnt
	{
		get
		{
			return this.m_nHPPotionCnt;
		}
		set
		{
			this.m_nHPPotionCnt = value;
		}
	}

	public int SPPotionCnt
	{
		get
		{
			return this.m_nSPPotionCnt;
		}
		set
		{
			this.m_nSPPotionCnt = value;
		}
	}

	/// <summary>
	/// Installs the default die handler before any other script can call checkDie. Passing null to
	/// SetCheckDie selects DoCheckDie, and another component may later swap in its own
	/// CheckDieProc.
	/// </summary>
	private void Awake()
	{
		this.SetCheckDie(null);
	}

	/// <summary>
	/// Runs after the spawn helpers have set bNPC, CODE and the stats in the same frame, so
	/// initState can choose NORMAL for NPCs or SPAWNING for players. ComboState is reset here so
	/// every pawn starts with no combo.
	/// </summary>
	private void Start()
	{
		this.ComboState = default(Pawn.Combo);
		this.initState();
	}

	/// <summary>
	/// Replaces all four stat containers, which drops any buff values held in the old ones. CalExp
	/// relies on this to rebuild a player after a level-up. Players need a non-null charData and
	/// the controller already assigned, because calcBaseStat writes controller.MoveDebuff. NPCs
	/// ignore charData, read their table row and then ask the AIController to load skills, so
	/// SpawnNPC attaches that controller before calling this.
	/// </summary>
	public void initStat(CharacterData charData)
	{
		this.stat = new STAT();
		this.AP_Stat = new APSTAT();
		this.DP_Stat = new DPSTAT();
		this.BUFF_Stat = new BUFFSTAT();
		if (!this.bNPC)
		{
			// Order matters: calcBaseStat chooses which AP_Stat and DP_Stat objects are used, and
			// calcStat then reads them to derive HP, MP, attack and defence.
			this.calcBaseStat(charData);
			this.calcStat(charData);
			// EXP and LEVEL are copied after calcStat. calcStat reads charData.Level directly to
			// pick the base HP/MP row, not stat.LEVEL.
			this.stat.EXP = (int)charData.Exp;
			this.stat.LEVEL = charData.Level;
		}
		else
		{
			this.initNPCStatData();
			base.gameObject.GetComponent<AIController>().initSkillData();
		}
	}

	/// <summary>
	/// Chooses where the attack and defence sources come from. A pawn that is neither a net player
	/// nor a data pawn takes its CharStatManager entry outside the tutorial. The ruby battle
	/// sub-mode takes the expedition alliance tables, and every other case uses what charData
	/// carries. Both tables are indexed by CODE - 1, so classes 1 to 3 map to slots 0 to 2. Then,
	/// outside home mode and for that same kind of pawn, each active mission function button adds
	/// its FunctionValue entry to one bonus.
	/// </summary>
	private void calcBaseStat(CharacterData charData)
	{
		if (!this.bNetPlayer && !this.bDataPawn && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.TUTORIAL)
		{
			this.AP_Stat = GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[this.CODE - 1];
			this.DP_Stat = GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[this.CODE - 1];
			// Only the CharStatManager entries get resetSomeData. The alliance and charData
			// sources are used as they are.
			this.AP_Stat.resetSomeData();
			this.DP_Stat.resetSomeData();
		}
		else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_RUBY)
		{
			this.AP_Stat = ExpeditionMgr.GetInstance().AllianceApStat[this.CODE - 1];
			this.DP_Stat = ExpeditionMgr.GetInstance().AllianceDpStat[this.CODE - 1];
		}
		else
		{
			this.AP_Stat = charData.AP_Stat;
			this.DP_Stat = charData.DP_Stat;
		}
		if (GAME.GetInstance().playMode != PLAY_MODE.HOME && !this.bNetPlayer && !this.bDataPawn)
		{
			// The FunctionValue slots are fixed here: 0 feeds the attack percent, 2 the HP
			// percent, 1 the defence percent and 3 the controller's movement value. The slot is
			// not derived from the FUNCTION_TYPE value.
			if (GAME.GetInstance().GetComponent<MissionChecker>().GetFunctionBtnUSe(FUNCTION_TYPE.ATTACK_UP))
			{
				this.AP_Stat.AP_SKILL_BUFF_PER += GAME.GetInstance().GetComponent<MissionChecker>().FunctionValue[0];
			}
			if (GAME.GetInstance().GetComponent<MissionChecker>().GetFunctionBtnUSe(FUNCTION_TYPE.HP_UP))
			{
				this.DP_Stat.HP_SKILL_PER += GAME.GetInstance().GetComponent<MissionChecker>().FunctionValue[2];
			}
			if (GAME.GetInstance().GetComponent<MissionChecker>().GetFunctionBtnUSe(FUNCTION_TYPE.DEF_UP))
			{
				this.DP_Stat.DEFENCE_POINT_SKILL_PER += GAME.GetInstance().GetComponent<MissionChecker>().FunctionValue[1];
			}
			if (GAME.GetInstance().GetComponent<MissionChecker>().GetFunctionBtnUSe(FUNCTION_TYPE.SPEED_UP))
			{
				// The speed bonus goes to the controller rather than to the stat objects, so a
				// later initStat, which only recreates the stat objects, does not rebuild it.
				this.controller.MoveDebuff += GAME.GetInstance().GetComponent<MissionChecker>().FunctionValue[3];
			}
		}
	}

	/// <summary>
	/// Derives every combat stat for a player. Each block has the form (flat sum) × (1 + summed
	/// percents / 100), truncated to int, sometimes with a flat skill value added after the
	/// multiply. God weapon option slots are fixed: 0 is attack, 1 HP, 2 MP and 3 defence. Each is
	/// read from both the main list (0) and the sub list (1). Data pawns get zero option bonus, so
	/// their lists are fetched but never indexed.
	/// </summary>
	private void calcStat(CharacterData charData)
	{
		// The level row holds base HP and MP for the three classes side by side: CODE 1 uses
		// columns 0/1, CODE 2 uses 2/3 and CODE 3 uses 4/5. Any other CODE leaves BaseHP and
		// BaseMP as a new STAT starts them.
		List<string> charStatByLevel = GAME.GetInstance().GetCharStatByLevel(charData.Level);
		if (this.CODE == 1)
		{
			this.stat.BaseHP = int.Parse(charStatByLevel[0]);
			this.stat.BaseMP = int.Parse(charStatByLevel[1]);
		}
		else if (this.CODE == 2)
		{
			this.stat.BaseHP = int.Parse(charStatByLevel[2]);
			this.stat.BaseMP = int.Parse(charStatByLevel[3]);
		}
		else if (this.CODE == 3)
		{
			this.stat.BaseHP = int.Parse(charStatByLevel[4]);
			this.stat.BaseMP = int.Parse(charStatByLevel[5]);
		}
		// Options come from the currently selected character's god weapons whatever pawn is being
		// built. Only bDataPawn keeps them out of the totals.
		List<GodWeaponOption> mainOptionList = GodWeaponUtil.GetOptionList(GAME.GetInstance().getSelectedCharacterInfo().stGodWeaponList, 0, 0);
		List<GodWeaponOption> subOptionList = GodWeaponUtil.GetOptionList(GAME.GetInstance().getSelectedCharacterInfo().stGodWeaponList, 1, 0);
		int mainOptionValue = 0;
		int subOptionValue = 0;
		if (!this.bDataPawn)
		{
			mainOptionValue = mainOptionList[1].m_iOptionValue;
			subOptionValue = subOptionList[1].m_iOptionValue;
		}
		else
		{
			mainOptionValue = 0;
			subOptionValue = 0;
		}
		// Worked example: BaseHP 1000, item 200, options 50 + 50 gives 1300. Item 10% plus guild
		// 5% gives 1.15, and 1300 × 1.15 = 1495. HPMax is then set equal, so the pawn starts at
		// full HP. Only HP includes the guild percent.
		this.stat.HP = (int)((stat.BaseHP + this.DP_Stat.HP_ITEM_VALUE + this.DP_Stat.HP_TITLE_VALUE + this.DP_Stat.HP_SKILL_VALUE + mainOptionValue + subOptionValue) * (1f + (this.DP_Stat.HP_ITEM_PER + this.DP_Stat.HP_TITLE_PER + this.DP_Stat.HP_SKILL_PER + this.DP_Stat.HP_GUILD_PER) / 100f));
		this.stat.HPMax = this.stat.HP;
		if (!this.bDataPawn)
		{
			mainOptionValue = mainOptionList[2].m_iOptionValue;
			subOptionValue = subOptionList[2].m_iOptionValue;
		}
		else
		{
			mainOptionValue = 0;
			subOptionValue = 0;
		}
		// Same shape as HP, but there is no guild percent term in the MP multiplier. MPMax equals
		// MP, so MP also starts full.
		this.stat.MP = (int)((stat.BaseMP + this.DP_Stat.MP_ITEM_VALUE + this.DP_Stat.MP_TITLE_VALUE + this.DP_Stat.MP_SKILL_VALUE + mainOptionValue + subOptionValue) * (1f + (this.DP_Stat.MP_ITEM_PER + this.DP_Stat.MP_TITLE_PER + this.DP_Stat.MP_SKILL_PER) / 100f));
		this.stat.MPMax = this.stat.MP;
		if (!this.bDataPawn)
		{
			mainOptionValue = mainOptionList[0].m_iOptionValue;
			subOptionValue = subOptionList[0].m_iOptionValue;
		}
		else
		{
			mainOptionValue = 0;
			subOptionValue = 0;
		}
		// The flat skill buff is added after the multiply, so percents do not scale it. Example:
		// weapon max 100, item option 20 and main option 10 give 130. Skill 10% and guild 5% give
		// 1.15, so 149.5 plus a skill value of 5 is 154.5, stored as 154. ATTACK_MIN below uses
		// the same option values and multiplier.
		this.stat.ATTACK_MAX = (int)((AP_Stat.AP_WEAPON_MAX + this.AP_Stat.AP_ITEM_OPTION_VALUE + mainOptionValue + subOptionValue) * (1f + this.AP_Stat.AP_SKILL_BUFF_PER / 100f + this.AP_Stat.AP_GUILD_BUFF_PER / 100f + this.AP_Stat.AP_ITEM_OPTION_PER / 100f + this.AP_Stat.AP_TITLE_REWARD_PER / 100f) + this.AP_Stat.AP_SKILL_BUFF_VALUE);
		this.stat.ATTACK_MIN = (int)((AP_Stat.AP_WEAPON_MIN + this.AP_Stat.AP_ITEM_OPTION_VALUE + mainOptionValue + subOptionValue) * (1f + this.AP_Stat.AP_SKILL_BUFF_PER / 100f + this.AP_Stat.AP_GUILD_BUFF_PER / 100f + this.AP_Stat.AP_ITEM_OPTION_PER / 100f + this.AP_Stat.AP_TITLE_REWARD_PER / 100f) + this.AP_Stat.AP_SKILL_BUFF_VALUE);
		this.stat.CRITICAL = this.AP_Stat.CRITICAL_PROB_ITEM_VALUE + this.AP_Stat.CRITICAL_PROB_TITLE_VALUE + this.AP_Stat.CRITICAL_PROB_SKILL_BUFF_VALUE;
		this.stat.CRITICAL_PROTECTION = this.DP_Stat.CRITICAL_PROTECTION_SKILL_BUFF_PER + this.DP_Stat.CRITICAL_PROTECTION_TITLE_PER + this.DP_Stat.CRITICAL_PROTECTION_ITEM_PER;
		// The sum of percents is divided by 100 and capped at 3. With a base constant of 150 and
		// 20 more from buffs and items, 170 / 100 gives a rating of 1.7. Any total above 300
		// yields exactly 3.
		this.stat.CRITICAL_RATING = Mathf.Min(3f, (Data.GetConstFloat("DEF_PARAMETER_CR_BASE_VALUE") + this.AP_Stat.CRITICAL_RATING_GUILD_BUFF_PER + this.AP_Stat.CRITICAL_RATING_SKILL_BUFF_PER + this.AP_Stat.CRITICAL_RATING_TITLE_PER + this.AP_Stat.CRITICAL_RATING_ITEM_PER) / 100f);
		// Unlike CRITICAL_RATING this sum has no cap. Three percents of 10 each give 0.3.
		this.stat.DEFENCE_CRITICAL_RATING = (this.DP_Stat.DECREASE_CRIRICAL_RATING_SKILL_PER + this.DP_Stat.DECREASE_CRIRICAL_RATING_ITEM_PER + this.DP_Stat.DECREASE_CRIRICAL_RATING_TITLE_PER) / 100f;
		// The per-class maximum critical value comes from Att_MaxCPR at CODE - 1, not from
		// equipment.
		this.stat.MAX_CRITICAL_PROP = Data.GetInstance().Att_MaxCPR[this.CODE - 1];
		if (!this.bDataPawn)
		{
			mainOptionValue = mainOptionList[3].m_iOptionValue;
			subOptionValue = subOptionList[3].m_iOptionValue;
		}
		else
		{
			mainOptionValue = 0;
			subOptionValue = 0;
		}
		// The (float) cast moves the sum into float arithmetic. The flat skill defence value is
		// added after the percent multiplier, as with attack.
		this.stat.DEFENCE_POINT = (int)((DP_Stat.DEFENCE_POINT_ITEM_VALUE + (float)mainOptionValue + subOptionValue) * (1f + (this.DP_Stat.DEFENCE_POINT_ITEM_PER + this.DP_Stat.DEFENCE_POINT_TITLE_PER + this.DP_Stat.DEFENCE_POINT_SKILL_PER) / 100f) + this.DP_Stat.DEFENCE_POINT_SKILL_VALUE);
	}

	/// <summary>
	/// Recomputes only attack, for use after attack buffs change. For NPCs the base comes from
	/// table columns 8 and 9, scaled by the skill buff percent plus the flat skill value; the
	/// trailing * 1f leaves the value as it is. Players use the same formula as calcStat, with god
	/// weapon slot 0.
	/// </summary>
	public void CalAPStat()
	{
		if (this.bNPC)
		{
			List<string> npcStat = GAME.GetInstance().GetNPCStatByCode(this.CODE);
			// Example: column 8 reads 200 and the buff is 25%, so 200 × 1.25 = 250. Adding a flat
			// 10 gives ATTACK_MAX 260.
			this.stat.ATTACK_MAX = (int)((float.Parse(npcStat[8], CultureInfo.InvariantCulture) * (1f + this.AP_Stat.AP_SKILL_BUFF_PER / 100f) + this.AP_Stat.AP_SKILL_BUFF_VALUE) * 1f);
			this.stat.ATTACK_MIN = (int)((float.Parse(npcStat[9], CultureInfo.InvariantCulture) * (1f + this.AP_Stat.AP_SKILL_BUFF_PER / 100f) + this.AP_Stat.AP_SKILL_BUFF_VALUE) * 1f);
			return;
		}
		List<GodWeaponOption> mainOptionList = GodWeaponUtil.GetOptionList(GAME.GetInstance().getSelectedCharacterInfo().stGodWeaponList, 0, 0);
		List<GodWeaponOption> subOptionList = GodWeaponUtil.GetOptionList(GAME.GetInstance().getSelectedCharacterInfo().stGodWeaponList, 1, 0);
		int mainOptionValue = 0;
		int subOptionValue = 0;
		if (!this.bDataPawn)
		{
			mainOptionValue = mainOptionList[0].m_iOptionValue;
			subOptionValue = subOptionList[0].m_iOptionValue;
		}
		else
		{
			mainOptionValue = 0;
			subOptionValue = 0;
		}
		this.stat.ATTACK_MAX = (int)((AP_Stat.AP_WEAPON_MAX + this.AP_Stat.AP_ITEM_OPTION_VALUE + mainOptionValue + subOptionValue) * (1f + this.AP_Stat.AP_SKILL_BUFF_PER / 100f + this.AP_Stat.AP_GUILD_BUFF_PER / 100f + this.AP_Stat.AP_ITEM_OPTION_PER / 100f + this.AP_Stat.AP_TITLE_REWARD_PER / 100f) + this.AP_Stat.AP_SKILL_BUFF_VALUE);
		this.stat.ATTACK_MIN = (int)((AP_Stat.AP_WEAPON_MIN + this.AP_Stat.AP_ITEM_OPTION_VALUE + mainOptionValue + subOptionValue) * (1f + this.AP_Stat.AP_SKILL_BUFF_PER / 100f + this.AP_Stat.AP_GUILD_BUFF_PER / 100f + this.AP_Stat.AP_ITEM_OPTION_PER / 100f + this.AP_Stat.AP_TITLE_REWARD_PER / 100f) + this.AP_Stat.AP_SKILL_BUFF_VALUE);
	}

	/// <summary>
	/// NPCs start from table column 12, scaled by the skill buff percent plus the flat skill value.
	/// Players have no base here: their value is the plain sum of the skill, title and item
	/// percents.
	/// </summary>
	public void CalCriticalProtection()
	{
		if (this.bNPC)
		{
			List<string> npcStat = GAME.GetInstance().GetNPCStatByCode(this.CODE);
			this.stat.CRITICAL_PROTECTION = float.Parse(npcStat[12], CultureInfo.InvariantCulture) * (1f + this.DP_Stat.CRITICAL_PROTECTION_SKILL_BUFF_PER / 100f) + this.DP_Stat.CRITICAL_PROTECTION_SKILL_BUFF_VALUE;
			return;
		}
		this.stat.CRITICAL_PROTECTION = this.DP_Stat.CRITICAL_PROTECTION_SKILL_BUFF_PER + this.DP_Stat.CRITICAL_PROTECTION_TITLE_PER + this.DP_Stat.CRITICAL_PROTECTION_ITEM_PER;
	}

	/// <summary>
	/// Has no NPC branch. For any pawn, the critical value becomes the sum of the three AP_Stat
	/// critical values, replacing what initNPCStatData read from column 11.
	/// </summary>
	public void CalCriticalStat()
	{
		this.stat.CRITICAL = this.AP_Stat.CRITICAL_PROB_ITEM_VALUE + this.AP_Stat.CRITICAL_PROB_TITLE_VALUE + this.AP_Stat.CRITICAL_PROB_SKILL_BUFF_VALUE;
	}

	/// <summary>
	/// NPCs return early and keep the base-only rating that initNPCStatData set.
	/// </summary>
	public void CalCriticalRating()
	{
		if (this.bNPC)
		{
			return;
		}
		this.stat.CRITICAL_RATING = Mathf.Min(3f, (Data.GetConstFloat("DEF_PARAMETER_CR_BASE_VALUE") + this.AP_Stat.CRITICAL_RATING_GUILD_BUFF_PER + this.AP_Stat.CRITICAL_RATING_SKILL_BUFF_PER + this.AP_Stat.CRITICAL_RATING_TITLE_PER + this.AP_Stat.CRITICAL_RATING_ITEM_PER) / 100f);
	}

	/// <summary>
	/// Same defence formula as calcStat, using god weapon slot 3. It has no NPC branch, so it
	/// always reads DP_Stat item and skill values.
	/// </summary>
	public void CalDefencePoint()
	{
		List<GodWeaponOption> mainOptionList = GodWeaponUtil.GetOptionList(GAME.GetInstance().getSelectedCharacterInfo().stGodWeaponList, 0, 0);
		List<GodWeaponOption> subOptionList = GodWeaponUtil.GetOptionList(GAME.GetInstance().getSelectedCharacterInfo().stGodWeaponList, 1, 0);
		int mainOptionValue = 0;
		int subOptionValue = 0;
		if (!this.bDataPawn)
		{
			mainOptionValue = mainOptionList[3].m_iOptionValue;
			subOptionValue = subOptionList[3].m_iOptionValue;
		}
		else
		{
			mainOptionValue = 0;
			subOptionValue = 0;
		}
		this.stat.DEFENCE_POINT = (int)((DP_Stat.DEFENCE_POINT_ITEM_VALUE + (float)mainOptionValue + subOptionValue) * (1f + (this.DP_Stat.DEFENCE_POINT_ITEM_PER + this.DP_Stat.DEFENCE_POINT_TITLE_PER + this.DP_Stat.DEFENCE_POINT_SKILL_PER) / 100f) + this.DP_Stat.DEFENCE_POINT_SKILL_VALUE);
	}

	/// <summary>
	/// Recomputes HPMax and moves current HP by the change in the maximum. If a buff raises the max
	/// by 200, HP also rises by 200, and removing it takes 200 off, clamped to 0..HPMax. With
	/// bChekMax true, current HP is only touched when it now exceeds the new max. Example: HP 800
	/// of 1000 and the max becomes 1200; without the flag HP becomes 1000, with it HP stays 800.
	/// </summary>
	public void CalHPStat(bool bChekMax = false)
	{
		if (this.bNPC)
		{
			List<string> npcStat = GAME.GetInstance().GetNPCStatByCode(this.CODE);
			// In this NPC branch HP_SKILL_PER is a percentage divided by 100, as in the player
			// formula and the NPC MP branch.
			this.stat.HPMax = (int)(float.Parse(npcStat[6], CultureInfo.InvariantCulture) * (1f + this.DP_Stat.HP_SKILL_PER / 100f) + this.DP_Stat.HP_SKILL_VALUE);
			// Current HP gets only the bonus part, not the difference from the old max. Example:
			// base 5000 and 10% gives HPMax 5500, and HP rises by 500, then is clamped to 0..5500.
			this.stat.HP = this.stat.HP + (int)(float.Parse(npcStat[6], CultureInfo.InvariantCulture) * (this.DP_Stat.HP_SKILL_PER / 100f) + this.DP_Stat.HP_SKILL_VALUE);
			this.stat.HP = Mathf.Clamp(this.stat.HP, 0, this.stat.HPMax);
			return;
		}
		List<GodWeaponOption> mainOptionList = GodWeaponUtil.GetOptionList(GAME.GetInstance().getSelectedCharacterInfo().stGodWeaponList, 0, 0);
		List<GodWeaponOption> subOptionList = GodWeaponUtil.GetOptionList(GAME.GetInstance().getSelectedCharacterInfo().stGodWeaponList, 1, 0);
		int mainOptionValue = 0;
		int subOptionValue = 0;
		if (!this.bDataPawn)
		{
			mainOptionValue = mainOptionList[1].m_iOptionValue;
			subOptionValue = subOptionList[1].m_iOptionValue;
		}
		else
		{
			mainOptionValue = 0;
			subOptionValue = 0;
		}
		// Taken before HPMax is rebuilt, so the difference applied below is (new max - old max).
		int prevHPMax = this.stat.HPMax;
		float hpRate = 1f + (this.DP_Stat.HP_ITEM_PER + this.DP_Stat.HP_TITLE_PER + this.DP_Stat.HP_SKILL_PER + this.DP_Stat.HP_GUILD_PER) / 100f;
		this.stat.HPMax = (int)((stat.BaseHP + this.DP_Stat.HP_ITEM_VALUE + this.DP_Stat.HP_TITLE_VALUE + this.DP_Stat.HP_SKILL_VALUE + mainOptionValue + subOptionValue) * hpRate);
		// With bChekMax true, the shift below also pulls HP down to the new max whenever it is
		// above it.
		if (!bChekMax || this.stat.HP > this.stat.HPMax)
		{
			this.stat.HP = this.stat.HP + this.stat.HPMax - prevHPMax;
			this.stat.HP = Mathf.Clamp(this.stat.HP, 0, this.stat.HPMax);
		}
	}

	/// <summary>
	/// Mirrors CalHPStat for MP, but always shifts current MP by the change in MPMax; there is no
	/// max-only option. NPCs add base × percent / 100 plus the flat value from table column 7.
	/// </summary>
	public void CalMPStat()
	{
		if (this.bNPC)
		{
			List<string> npcStat = GAME.GetInstance().GetNPCStatByCode(this.CODE);
			this.stat.MPMax = (int)(float.Parse(npcStat[7], CultureInfo.InvariantCulture) * (1f + this.DP_Stat.MP_SKILL_PER / 100f) + this.DP_Stat.MP_SKILL_VALUE);
			this.stat.MP = this.stat.MP + (int)(float.Parse(npcStat[7], CultureInfo.InvariantCulture) * (this.DP_Stat.MP_SKILL_PER / 100f) + this.DP_Stat.MP_SKILL_VALUE);
			this.stat.MP = Mathf.Clamp(this.stat.MP, 0, this.stat.MPMax);
			return;
		}
		List<GodWeaponOption> mainOptionList = GodWeaponUtil.GetOptionList(GAME.GetInstance().getSelectedCharacterInfo().stGodWeaponList, 0, 0);
		List<GodWeaponOption> subOptionList = GodWeaponUtil.GetOptionList(GAME.GetInstance().getSelectedCharacterInfo().stGodWeaponList, 1, 0);
		int mainOptionValue = 0;
		int subOptionValue = 0;
		if (!this.bDataPawn)
		{
			mainOptionValue = mainOptionList[2].m_iOptionValue;
			subOptionValue = subOptionList[2].m_iOptionValue;
		}
		else
		{
			mainOptionValue = 0;
			subOptionValue = 0;
		}
		// Read before MPMax is rebuilt. Example: MP 300 of 500, and the max becomes 600, so MP
		// becomes 400.
		int prevMPMax = this.stat.MPMax;
		this.stat.MPMax = (int)((stat.BaseMP + this.DP_Stat.MP_ITEM_VALUE + this.DP_Stat.MP_TITLE_VALUE + this.DP_Stat.MP_SKILL_VALUE + mainOptionValue + subOptionValue) * (1f + (this.DP_Stat.MP_ITEM_PER + this.DP_Stat.MP_TITLE_PER + this.DP_Stat.MP_SKILL_PER) / 100f));
		this.stat.MP = this.stat.MP + this.stat.MPMax - prevMPMax;
		this.stat.MP = Mathf.Clamp(this.stat.MP, 0, this.stat.MPMax);
	}

	/// <summary>
	/// Fills stat and npcData from the NPC table row. The columns used are: 0 name key, 1 tooltip
	/// key, 3 type, 4 grade, 5 level, 6 HP, 7 MP, 8/9 attack max/min, 10 defence, 11 critical, 12
	/// critical protection, 13 max critical, 15 experience, 16 drop group, 17 knock flags, 23
	/// weapon type. Integer columns go through int.Parse in the current culture, float columns
	/// through the invariant culture. A non-numeric cell throws FormatException.
	/// </summary>
	private void initNPCStatData()
	{
		List<string> npcStat = GAME.GetInstance().GetNPCStatByCode(this.CODE);
		// Bit mask in which a set bit disables a reaction: 1 push, 2 knockback, 4 knockup, 8
		// knockdown. Example: flags 6 gives push enabled, knockback disabled, knockup disabled and
		// knockdown enabled.
		int knockFlags = int.Parse(npcStat[17]);
		this.npcData = new NPCDATA();
		this.stat.HP = int.Parse(npcStat[6]);
		this.stat.HPMax = this.stat.HP;
		this.stat.MP = int.Parse(npcStat[7]);
		this.stat.MPMax = this.stat.MP;
		this.stat.ATTACK_MAX = int.Parse(npcStat[8]);
		this.stat.ATTACK_MIN = int.Parse(npcStat[9]);
		this.stat.CRITICAL = float.Parse(npcStat[11], CultureInfo.InvariantCulture);
		this.stat.CRITICAL_PROTECTION = float.Parse(npcStat[12], CultureInfo.InvariantCulture);
		this.stat.LEVEL = int.Parse(npcStat[5]);
		// NPCs get only the base constant / 100, capped at 3, with no buff terms, because
		// CalCriticalRating returns early for them.
		this.stat.CRITICAL_RATING = Mathf.Min(3f, Data.GetConstFloat("DEF_PARAMETER_CR_BASE_VALUE") / 100f);
		this.stat.MAX_CRITICAL_PROP = float.Parse(npcStat[13], CultureInfo.InvariantCulture);
		this.stat.DEFENCE_POINT = int.Parse(npcStat[10]);
		this.npcData.NPC_TYPE = int.Parse(npcStat[3]);
		this.npcData.GRADE = int.Parse(npcStat[4]);
		this.npcData.EXP_NPC = int.Parse(npcStat[15]);
		this.npcData.NPC_NAME = Data.GetString_NAMING(npcStat[0]);
		this.npcData.NPC_DESC = Data.GetString_TOOLTIP(npcStat[1]);
		this.npcData.DROPBOX_GROUP_CODE = int.Parse(npcStat[16]);
		this.npcData.WEAPON_TYPE = npcStat[23];
		// Each flag is true when its bit is clear, so a row with 0 in column 17 allows every
		// reaction.
		this.npcData.EnablePUSH = ((knockFlags & 1) != 1);
		this.npcData.EnableKnockBack = ((knockFlags & 2) != 2);
		this.npcData.EnableKnockUp = ((knockFlags & 4) != 4);
		this.npcData.EnableKnockDown = ((knockFlags & 8) != 8);
	}

	/// <summary>
	/// Overwrites the maximums before the current values, with no clamping, so the server's numbers
	/// are taken as given.
	/// </summary>
	public void SetStatByServer(CharacterData charData, bool itsMe)
	{
		this.stat.HPMax = charData.MaxHp;
		this.stat.HP = charData.Hp;
		this.stat.MPMax = charData.MaxMp;
		this.stat.MP = charData.Mp;
	}

	/// <summary>
	/// NPCs go straight to NORMAL. A player enters SPAWNING unless the game is in battle mode and
	/// the pawn is already IMMORTAL, for example from battleStartImmortal called before Start.
	/// SPAWNING's OnSpawning switches on to NORMAL unless a subclass overrides it.
	/// </summary>
	private void initState()
	{
		if (this.bNPC)
		{
			this.changePawnState(CHAR_STATE.NORMAL);
			return;
		}
		if (GAME.GetInstance().playMode != PLAY_MODE.BATTLE || this.curState != CHAR_STATE.IMMORTAL)
		{
			this.changePawnState(CHAR_STATE.SPAWNING);
		}
	}

	/// <summary>
	/// Sets the control, immortal and skill flags for each state. prevState is written before the
	/// switch so OnDie and CheckPawnState can tell that a death or immortality followed a knock.
	/// SPAWNING, DIE, IMMORTAL, STAND_UP and RESURRECTION leave bCanUseSkill as the previous state
	/// had it. This call can re-enter itself: SPAWNING calls OnSpawning, which calls
	/// changePawnState(NORMAL), so the passive buff check at the end runs for the inner call first
	/// and then the outer one.
	/// </summary>
	public void changePawnState(CHAR_STATE newState)
	{
		this.prevState = this.curState;
		this.curState = newState;
		switch (this.curState)
		{
		case CHAR_STATE.SPAWNING:
			this.bCanControl = false;
			this.bImmortal = true;
			this.OnSpawning();
			break;
		case CHAR_STATE.NORMAL:
			this.bCanControl = true;
			this.bImmortal = false;
			this.bCanUseSkill = true;
			this.ComboContinusCheck();
			break;
		case CHAR_STATE.DIE:
			this.bCanControl = false;
			this.bImmortal = true;
			this.OnDie(this.prevState);
			break;
		case CHAR_STATE.KNOCK_BACK:
			this.bCanControl = false;
			this.bImmortal = true;
			this.bCanUseSkill = false;
			this.OnKnockBack();
			break;
		case CHAR_STATE.KNOCK_DOWN:
			this.bCanControl = false;
			this.bImmortal = false;
			this.bCanUseSkill = false;
			break;
		case CHAR_STATE.KNOCK_UP:
			this.bCanControl = false;
			this.bImmortal = true;
			this.bCanUseSkill = false;
			this.OnKnockUp();
			break;
		case CHAR_STATE.STUN:
			this.bCanControl = false;
			this.bImmortal = false;
			this.bCanUseSkill = false;
			// Entering STUN at 0 HP runs the die check, so a stunned pawn with no HP left still
			// dies.
			this.checkDie(false);
			break;
		case CHAR_STATE.ELECTRIC:
			this.bCanControl = true;
			this.bImmortal = false;
			this.bCanUseSkill = false;
			break;
		case CHAR_STATE.IMMORTAL:
			this.bCanControl = true;
			this.bImmortal = true;
			break;
		case CHAR_STATE.STAND_UP:
			this.bCanControl = false;
			this.bImmortal = true;
			break;
		case CHAR_STATE.RESURRECTION:
			this.bCanControl = true;
			this.bImmortal = false;
			this.OnResurrection();
			break;
		}
		// The passive STATE_CHANGE buff check runs only inside a stage (StageID > 0), with no
		// AnimateUI, with a controller, and for players. NPC state changes never trigger it.
		if (GAME.GetInstance().StageID > 0 && AnimateUI.GetInstance() == null && this.controller && !this.bNPC)
		{
			this.BuffController.CheckPassiveBuff(BUFF_APPLY_TYPE.STATE_CHANGE, null, this, false);
		}
	}

	/// <summary>
	/// Only players have a PlayerController to resume a combo on entering NORMAL. For NPCs this
	/// does nothing.
	/// </summary>
	private void ComboContinusCheck()
	{
		if (!this.bNPC)
		{
			base.GetComponent<PlayerController>().CheckContinuCombo(false);
		}
	}

	/// <summary>
	/// Any state without its own label, such as one added to CHAR_STATE later, reads "None".
	/// </summary>
	public string GetCurrenStateToString()
	{
		switch (this.curState)
		{
		case CHAR_STATE.SPAWNING:
			return "Spawning";
		case CHAR_STATE.NORMAL:
			return "Normal";
		case CHAR_STATE.DIE:
			return "Die";
		case CHAR_STATE.KNOCK_BACK:
			return "Knock_back";
		case CHAR_STATE.KNOCK_DOWN:
			return "Knock_down";
		case CHAR_STATE.KNOCK_UP:
			return "Knock_up";
		case CHAR_STATE.STUN:
			return "Stun";
		case CHAR_STATE.IMMORTAL:
			return "Immortal";
		case CHAR_STATE.STAND_UP:
			return "Stand_up";
		case CHAR_STATE.ELECTRIC:
			return "ElectricShock";
		case CHAR_STATE.RESURRECTION:
			return "Resurrection";
		default:
			return "None";
		}
	}

	/// <summary>
	/// The overhead HP bar is refreshed only in battle mode or the free-battle tutorial. The 1vs1,
	/// ruby, friend and 1vs1-bot sub-modes are left out, and so is a pawn with no CharacterUI.
	/// </summary>
	public void updateHPOfUI_Character()
	{
		if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL)
		{
			if (GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_1VS1 && GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_RUBY && GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_FRIEND && GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_1VS1_BOT && this.CharacterUI != null)
			{
				this.CharacterUI.SetHP(this.stat.getHPPer());
			}
		}
	}

	/// <summary>
	/// A costume row with anything but "x" in both column 9 and column 10 counts as all-in-one, and
	/// Spawn then uses column 9 as the weapon model. An ID missing from ITEM_COSTUME_Dic throws
	/// KeyNotFoundException.
	/// </summary>
	public static bool IsAllInOneCostume(int nPartID)
	{
		List<string> costumeData = Data.GetInstance().ITEM_COSTUME_Dic[nPartID];
		return !costumeData[9].Equals("x") && !costumeData[10].Equals("x");
	}

	/// <summary>
	/// Adds one equipped part's mesh and material to the shared lists that Spawn later combines;
	/// accessories add nothing. While a costume is worn, only parts whose model name contains
	/// "body" are built, using the costume's model from column 7 and texture from column 8 when its
	/// column 1 is "ItemType_Wear". Other parts are skipped. Without a costume, parts whose model
	/// is "x" are skipped, and the rest take a texture chosen by item, enchant grade and enchant
	/// level.
	/// </summary>
	public static void makeCharacter(int nItemID, int nCostumeID, int nEnchantGrade, int nEnchantLevel, string characterName, List<CombineInstance> combineInstances, Transform[] transforms, List<Transform> bones, List<Material> materials, bool isCostume)
	{
		E_ITEM_EQUIP_TYPE itemEquipType = GAME.GetInstance().ItemMgr.GetItemEquipType(nItemID);
		if (itemEquipType == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY)
		{
			return;
		}
		string resModel = GAME.GetInstance().ItemMgr.GetResModelByIDGradeNLevel(nItemID, nEnchantGrade, nEnchantLevel);
		string textureName = string.Empty;
		if (isCostume)
		{
			List<string> costumeData = Data.GetInstance().ITEM_COSTUME_Dic[nCostumeID];
			// A part whose model name has no "body" falls through without adding a mesh or
			// material, so the costume body stands in for the other wearable parts.
			if (resModel != null && resModel.ToLower().Contains("body"))
			{
				if (costumeData[1].Equals("ItemType_Wear"))
				{
					resModel = costumeData[7];
					textureName = costumeData[8];
				}
				Pawn.makeParts(characterName, resModel, combineInstances, transforms, bones);
				Pawn.makeMaterial(materials, characterName, textureName);
				return;
			}
		}
		else if (!resModel.Equals("x"))
		{
			textureName = GAME.GetInstance().ItemMgr.GetResTextureByIDGradeNLevel(nItemID, nEnchantGrade, nEnchantLevel);
			Pawn.makeParts(characterName, resModel, combineInstances, transforms, bones);
			Pawn.makeMaterial(materials, characterName, textureName);
		}
	}

	/// <summary>
	/// Assembles a player character. The order matters: mesh combine, animator, PlayerController,
	/// Pawn fields, weapons, colliders, UI, buffs, and then initStat last. makeWeapon reads
	/// con.pawn.bNPC, so playerController.pawn is set before any weapon is made. initStat writes
	/// controller.MoveDebuff, so the controller is assigned first. bNet marks a remote player and
	/// bData a pawn built from data. When both are false the pawn becomes GAME.Player and gets
	/// camera, PlayerUI and guild info from the local account.
	/// </summary>
	public static GameObject Spawn(CharacterData charData, bool bNet = false, bool bData = false)
	{
		// Fog is switched off for a local spawn on low quality, and this method never turns it
		// back on.
		if (OptionManager.Instance.QUALITY == QUALITY_CODE.LOW && !bNet && !bData)
		{
			RenderSettings.fog = false;
		}
		string charResNameByCode = GAME.GetInstance().getCharResNameByCode(charData.code, false);
		GameObject gameObject = (GameObject)ResManager.Instance.Load("Character/" + charResNameByCode + "/bone");
		gameObject.name = charResNameByCode;
		gameObject.tag = "PAWN";
		Pawn.setLayerForShadow(gameObject);
		List<CombineInstance> combineInstances = new List<CombineInstance>();
		List<Material> materials = new List<Material>();
		List<Transform> bones = new List<Transform>();
		// Snapshot of the skeleton's transforms, which makeParts searches by name to build the
		// bone list for the combined mesh.
		Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
		int nCostumeID = 0;
		bool hasCostume = false;
		bool allInOneCostume = false;
		// The first costume part of type "ItemType_Wear" wins, and the loop stops there. With no
		// such part nCostumeID stays 0 and hasCostume false.
		for (int i = 0; i < charData.partIDGLs.Count; i++)
		{
			IDGL partIDGL = charData.partIDGLs[i];
			if (GAME.GetInstance().ItemMgr.getEquipPosBycode(partIDGL.ID).Equals("EquipPosition_Costume") && Data.GetInstance().ITEM_COSTUME_Dic[partIDGL.ID][1].Equals("ItemType_Wear"))
			{
				hasCostume = true;
				nCostumeID = partIDGL.ID;
				if (Pawn.IsAllInOneCostume(nCostumeID))
				{
					allInOneCostume = true;
				}
				break;
			}
		}
		// Every part goes through makeCharacter in list order. makeParts adds one CombineInstance
		// per submesh and makeMaterial adds one material per part, so material i lines up with
		// submesh i while each part mesh has a single submesh.
		foreach (IDGL part in charData.partIDGLs)
		{
			Pawn.makeCharacter(part.ID, nCostumeID, part.GRADE, part.LEVEL, charResNameByCode, combineInstances, transforms, bones, materials, hasCostume);
		}
		SkinnedMeshRenderer skinnedMeshRenderer = gameObject.GetComponent<SkinnedMeshRenderer>();
		skinnedMeshRenderer.sharedMesh = new Mesh();
		// mergeSubMeshes false keeps each instance as its own submesh, so each material in the
		// array below lands on its own part. useMatrices false ignores the instances' transforms.
		skinnedMeshRenderer.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, false);
		skinnedMeshRenderer.bones = bones.ToArray();
		skinnedMeshRenderer.materials = materials.ToArray();
		Pawn.attachAnimator(gameObject, "Character/Animator/PCAnimator_" + charResNameByCode);
		PlayerController playerController = Pawn.attachPlayerController(gameObject);
		Pawn pawn = gameObject.AddComponent<Pawn>();
		pawn.bDataPawn = bData;
		pawn.CODE = charData.code;
		pawn.teamType = TEAM_TYPE.PC_1;
		pawn.controller = playerController;
		pawn.bNetPlayer = bNet;
		// The trail pool is skipped in INIT and SCENE_TEST modes, and TrailEffectIndex then stays
		// at -1.
		if (GAME.GetInstance().playMode != PLAY_MODE.INIT && GAME.GetInstance().playMode != PLAY_MODE.SCENE_TEST)
		{
			pawn.TrailEffectIndex = ObjectPoolMgr.GetInstance().InitTrail(pawn.CODE);
		}
		playerController.pawn = pawn;
		playerController.bForData = bData;
		if (pawn.CODE == 3)
		{
			playerController.UseRush(false);
		}
		AutoSkillPC autoSkillPC = gameObject.AddComponent<AutoSkillPC>();
		autoSkillPC.OwnerPawn = pawn;
		// AutoPC and a disabled NavMeshAgent are added outside battle mode, and in the party and
		// 1vs1-bot battles.
		if (GAME.GetInstance().playMode != PLAY_MODE.BATTLE || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT)
		{
			AutoPC autoPC = gameObject.AddComponent<AutoPC>();
			autoPC.pc = playerController;
			NavMeshAgent navMeshAgent = gameObject.AddComponent<NavMeshAgent>();
			navMeshAgent.enabled = false;
		}
		int weaponLevel = charData.weaponIDGL.LEVEL;
		string weaponName = string.Empty;
		// Weapon choice, in order: an all-in-one costume uses costume column 9 with the weapon's
		// level; a god weapon uses ULTIMATE columns 34 (model) and 36 (effect), with its grade
		// from ITEM_ULTIMATE column 4; otherwise the ordinary model is looked up at grade 1, level
		// 1. CODE 2 passes "ds" so makeWeapon attaches dual weapons, and every other class gets a
		// right-hand weapon.
		if (allInOneCostume)
		{
			List<string> costumeData = Data.GetInstance().ITEM_COSTUME_Dic[nCostumeID];
			weaponName = costumeData[9];
			Pawn.makeWeapon(gameObject, playerController, weaponName, null, (charData.code == 2) ? "ds" : string.Empty, weaponLevel, nCostumeID, null);
		}
		else if (charData.GodWeaponID != 0)
		{
			int ultimateIndex = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[charData.GodWeaponID][0]);
			int godWeaponGrade = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[charData.GodWeaponID][4]);
			weaponName = Data.GetInstance().ULTIMATE_Dic[ultimateIndex][34];
			string szGodWeaponEffect = Data.GetInstance().ULTIMATE_Dic[ultimateIndex][36];
			Pawn.makeWeapon(gameObject, playerController, weaponName, null, (charData.code == 2) ? "ds" : string.Empty, godWeaponGrade, 0, szGodWeaponEffect);
		}
		else
		{
			weaponName = GAME.GetInstance().ItemMgr.GetResModelByIDGradeNLevel(charData.weaponIDGL.ID, 1, 1);
			Pawn.makeWeapon(gameObject, playerController, weaponName, null, (charData.code == 2) ? "ds" : string.Empty, weaponLevel, 0, null);
		}
		gameObject.GetComponentInChildren<SkinnedMeshRenderer>().receiveShadows = false;
		gameObject.GetComponentInChildren<SkinnedMeshRenderer>().useLightProbes = true;
		pawn.CurWeaponAP = 0;
		Pawn.addCharacterController(gameObject);
		Pawn.addRigidBody(gameObject, false);
		gameObject.AddComponent<HitProc>();
		pawn.CharacterUI = gameObject.AddComponent<UI_Character>();
		pawn.CharacterUI.setTarget(gameObject.transform);
		// Only a pawn that is neither remote nor data gets PlayerUI (not in home mode) and becomes
		// the camera target. The camera controller object is loaded once and then reused across
		// spawns.
		if (!bNet && !bData)
		{
			if (GAME.GetInstance().playMode != PLAY_MODE.HOME)
			{
				pawn.PlayerUi = gameObject.AddComponent<PlayerUI>();
			}
			if (GAME.GetInstance().CameracontrollerObj == null)
			{
				GAME.GetInstance().CameracontrollerObj = (GameObject)ResManager.Instance.Load("Character/CameraControllerObj");
			}
			CameraController cameraController = GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>();
			cameraController.targetTR = gameObject.transform;
		}
		else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1 || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_RUBY || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT)
		{
			NPCDirectionMgr.GetInstance().AddNPC(pawn, false);
			if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL)
			{
				pawn.CharacterUI.CreateHPGuageForNetPlayer(3);
			}
		}
		// NonObjectWeapon and RangeWeapon live on the pawn root with the pawn as owner. The
		// controller reaches them as radiusWeapon and rangeWeapon.
		gameObject.AddComponent<NonObjectWeapon>();
		gameObject.GetComponent<NonObjectWeapon>().owner = gameObject.gameObject;
		playerController.radiusWeapon = gameObject.GetComponent<NonObjectWeapon>();
		gameObject.GetComponent<NonObjectWeapon>().addRigidBody();
		gameObject.AddComponent<RangeWeapon>();
		gameObject.GetComponent<RangeWeapon>().owner = gameObject.gameObject;
		playerController.rangeWeapon = gameObject.GetComponent<RangeWeapon>();
		pawn.BuffController = gameObject.AddComponent<BuffEffectManager>();
		pawn.BuffController.thisPawn = pawn;
		// Only the local player takes the local guild info. Remote and data pawns use the guild
		// data carried in charData.
		if (!bNet && !bData)
		{
			bool havebuff = false;
			pawn.BuffController.SetGuildInfo(GAME.GetInstance().guildInfo.nGuildLevel, GAME.GetInstance().guildInfo.nYesterdayCheck, havebuff);
		}
		else
		{
			pawn.BuffController.SetGuildInfo(charData.GuildLevel, charData.GuildAttendence, charData.HaveGuildSkillBuff);
		}
		GameObject rushTrail = (GameObject)ResManager.Instance.Load("Effect/RushTrail_new");
		rushTrail.transform.position = gameObject.transform.position;
		rushTrail.transform.parent = gameObject.transform;
		playerController.RushTrail = rushTrail.GetComponentInChildren<ParticleSystem>();
		// The point light needs non-low quality, a local pawn or a 1vs1-like game, and none of the
		// three world/raid/dungeon IDs tested here.
		if (OptionManager.Instance.QUALITY != QUALITY_CODE.LOW)
		{
			if (!bNet || GAME.GetInstance().is1VS1Like())
			{
				if (GAME.GetInstance().WorldID != 13 && GAME.GetInstance().PlayRaidID != 12 && GAME.GetInstance().DarkDungeonID != 13)
				{
					pawn.PointLight = (GameObject)ResManager.Instance.Load("Character/PointLightForPC");
					pawn.PointLight.transform.parent = gameObject.transform;
					pawn.PointLight.transform.localPosition = new Vector3(0f, 2.78f, 0f);
					// This test needs WorldID, PlayRaidID and DarkDungeonID to match all at once.
					if (GAME.GetInstance().WorldID == 14 && GAME.GetInstance().PlayRaidID == 13 && GAME.GetInstance().DarkDungeonID == 14)
					{
						pawn.PointLight.GetComponent<Light>().intensity = 1.5f;
					}
				}
			}
			pawn.SetDecal(gameObject);
		}
		// GAME.Player and MissionChecker.PlayerPawn point at the pawn that is neither remote nor
		// data. SpawnNPC and the resurrection code read GAME.Player.PlayerUi.
		if (!bNet && !bData)
		{
			GAME.GetInstance().Player = pawn;
			GAME.GetInstance().GetComponent<MissionChecker>().PlayerPawn = pawn;
		}
		if (pawn.PlayerUi && !bNet)
		{
			pawn.PlayerUi.SetBasicData(pawn);
		}
		playerController.ReadyImmotalMaterial();
		// initStat runs after the controller, BuffController and PlayerUI exist.
		// StartStateCheckLoop starts the 0.5 s flag repair only for non-net pawns.
		pawn.initStat(charData);
		pawn.StartStateCheckLoop(bNet);
		return gameObject;
	}

	/// <summary>
	/// Town version of Spawn. It uses the "_town" animator, the weapon's real grade and level, and
	/// adds no HitProc, PlayerUI, buff manager, NonObjectWeapon or state loop. bHomeSpawn makes
	/// Update return at once. A virtual character gets the "Virtual-" name prefix and skips the
	/// camera, point light, GAME.Player and initStat.
	/// </summary>
	public static GameObject HomeSpawn(CharacterData charData, bool _bVirtualCharacter = false)
	{
		if (OptionManager.Instance.QUALITY == QUALITY_CODE.LOW)
		{
			RenderSettings.fog = false;
		}
		string charResNameByCode = GAME.GetInstance().getCharResNameByCode(charData.code, false);
		GameObject gameObject = (GameObject)ResManager.Instance.Load("Character/" + charResNameByCode + "/bone");
		gameObject.name = ((!_bVirtualCharacter) ? charResNameByCode : ("Virtual-" + charResNameByCode));
		gameObject.tag = "PAWN";
		Pawn.setLayerForShadow(gameObject);
		List<CombineInstance> combineInstances = new List<CombineInstance>();
		List<Material> materials = new List<Material>();
		List<Transform> bones = new List<Transform>();
		Transform[] transforms = gameObject.GetComponentsInChildren<Transform>();
		int nCostumeID = 0;
		bool hasCostume = false;
		bool allInOneCostume = false;
		for (int i = 0; i < charData.partIDGLs.Count; i++)
		{
			IDGL partIDGL = charData.partIDGLs[i];
			if (GAME.GetInstance().ItemMgr.getEquipPosBycode(partIDGL.ID).Equals("EquipPosition_Costume") && Data.GetInstance().ITEM_COSTUME_Dic[partIDGL.ID][1].Equals("ItemType_Wear"))
			{
				hasCostume = true;
				nCostumeID = partIDGL.ID;
				if (Pawn.IsAllInOneCostume(nCostumeID))
				{
					allInOneCostume = true;
				}
				break;
			}
		}
		foreach (IDGL part in charData.partIDGLs)
		{
			Pawn.makeCharacter(part.ID, nCostumeID, part.GRADE, part.LEVEL, charResNameByCode, combineInstances, transforms, bones, materials, hasCostume);
		}
		SkinnedMeshRenderer skinnedMeshRenderer = gameObject.GetComponent<SkinnedMeshRenderer>();
		skinnedMeshRenderer.sharedMesh = new Mesh();
		skinnedMeshRenderer.sharedMesh.CombineMeshes(combineInstances.ToArray(), false, false);
		skinnedMeshRenderer.bones = bones.ToArray();
		skinnedMeshRenderer.materials = materials.ToArray();
		Pawn.attachAnimator(gameObject, "Character/Animator/PCAnimator_" + charResNameByCode + "_town");
		PlayerController playerController = Pawn.attachPlayerController(gameObject);
		Pawn pawn = gameObject.AddComponent<Pawn>();
		pawn.bDataPawn = false;
		pawn.CODE = charData.code;
		pawn.controller = playerController;
		pawn.bNetPlayer = false;
		pawn.bHomeSpawn = true;
		if (!_bVirtualCharacter)
		{
			pawn.PawnID = 1L;
		}
		playerController.pawn = pawn;
		playerController.bForData = false;
		if (pawn.CODE == 3)
		{
			playerController.UseRush(false);
		}
		AutoPC autoPC = gameObject.AddComponent<AutoPC>();
		autoPC.pc = playerController;
		int weaponLevel = charData.weaponIDGL.LEVEL;
		string weaponName = string.Empty;
		if (allInOneCostume)
		{
			List<string> costumeData = Data.GetInstance().ITEM_COSTUME_Dic[nCostumeID];
			weaponName = costumeData[9];
			Pawn.makeWeapon(gameObject, playerController, weaponName, null, (charData.code == 2) ? "ds" : string.Empty, weaponLevel, nCostumeID, null);
		}
		else if (charData.GodWeaponID != 0)
		{
			int ultimateIndex = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[charData.GodWeaponID][0]);
			int godWeaponGrade = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[charData.GodWeaponID][4]);
			weaponName = Data.GetInstance().ULTIMATE_Dic[ultimateIndex][34];
			string szGodWeaponEffect = Data.GetInstance().ULTIMATE_Dic[ultimateIndex][36];
			Pawn.makeWeapon(gameObject, playerController, weaponName, null, (charData.code == 2) ? "ds" : string.Empty, godWeaponGrade, 0, szGodWeaponEffect);
		}
		else
		{
			weaponName = GAME.GetInstance().ItemMgr.GetResModelByIDGradeNLevel(charData.weaponIDGL.ID, charData.weaponIDGL.GRADE, charData.weaponIDGL.LEVEL);
			Pawn.makeWeapon(gameObject, playerController, weaponName, null, (charData.code == 2) ? "ds" : string.Empty, weaponLevel, 0, null);
		}
		gameObject.GetComponentInChildren<SkinnedMeshRenderer>().receiveShadows = false;
		gameObject.GetComponentInChildren<SkinnedMeshRenderer>().useLightProbes = true;
		pawn.CurWeaponAP = 0;
		Pawn.addCharacterController(gameObject);
		Pawn.addRigidBody(gameObject, false);
		if (!_bVirtualCharacter)
		{
			// The existing camera controller is destroyed and loaded again, so each non-virtual
			// home spawn gets a new camera aimed at itself.
			if (GAME.GetInstance().CameracontrollerObj != null)
			{
				UnityEngine.Object.DestroyImmediate(GAME.GetInstance().CameracontrollerObj);
			}
			if (GAME.GetInstance().CameracontrollerObj == null)
			{
				GAME.GetInstance().CameracontrollerObj = (GameObject)ResManager.Instance.Load("Character/CameraControllerObj");
			}
			CameraController cameraController = GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>();
			cameraController.targetTR = gameObject.transform;
			if (OptionManager.Instance.QUALITY != QUALITY_CODE.LOW)
			{
				pawn.PointLight = (GameObject)ResManager.Instance.Load("Character/PointLightForPC");
				pawn.PointLight.transform.parent = gameObject.transform;
				pawn.PointLight.transform.localPosition = new Vector3(0f, 2.78f, 0f);
				pawn.PointLight.GetComponent<Light>().intensity = 0.5f;
				pawn.SetDecal(gameObject);
			}
			GAME.GetInstance().Player = pawn;
			GAME.GetInstance().pcForCam = playerController;
			// The player's SphereCollider is removed in home mode.
			UnityEngine.Object.DestroyObject(playerController.GetComponent<SphereCollider>());
			if (pawn.PlayerUi)
			{
				pawn.PlayerUi.SetBasicData(pawn);
			}
			pawn.initStat(charData);
		}
		playerController.ReadyImmotalMaterial();
		// Sets the whole hierarchy, weapons included, to layer 10, the same layer
		// setLayerForShadow gives the root.
		NGUITools.SetLayer(gameObject, 10);
		return gameObject;
	}

	/// <summary>
	/// The decal is parented to root and placed 4 units above its origin.
	/// </summary>
	public void SetDecal(GameObject root)
	{
		GameObject decal = (GameObject)ResManager.Instance.Load("effect/EF_PC1_DECAL");
		decal.transform.parent = root.transform;
		decal.transform.localPosition = new Vector3(0f, 4f, 0f);
	}

	/// <summary>
	/// Started only for a pawn that is not remote, with no AnimateUI, outside tutorial mode. The
	/// string overload is used so OnEnable and OnApplicationPause can stop it by name before
	/// starting it again.
	/// </summary>
	public void StartStateCheckLoop(bool bNet)
	{
		if (!bNet && AnimateUI.GetInstance() == null && GAME.GetInstance().playMode != PLAY_MODE.TUTORIAL)
		{
			base.StartCoroutine("LoopForPCStateCheck");
		}
	}

	/// <summary>
	/// Column 0 of the AI row names the NPC code, so one NPC model can be driven by several AI
	/// codes.
	/// </summary>
	public static GameObject SpawnAI(int code)
	{
		return Pawn.SpawnNPC(int.Parse(Data.GetInstance().AI_Dic[code][0]), code);
	}

	/// <summary>
	/// Assembles an NPC from table rows. Pawn is added and flagged bNPC before attachAIController
	/// and makeWeapon, because makeWeapon and addCollider read the Pawn. initStat runs after the
	/// weapon and before the colliders and the buff manager. Grade (column 4) drives boss handling:
	/// 4 outside guerilla and elite, or 5/6 outside elite, registers a scenario boss with HUD info
	/// and a decal. Any grade above 1 prepares the super-armor material.
	/// </summary>
	public static GameObject SpawnNPC(int npcCode, int aiCode)
	{
		// When a time-limit mission is tracking this NPC code, spawning it starts that timer.
		if (GAME.GetInstance().missionChecker.Time2Check && GAME.GetInstance().missionChecker.Time2BossID == npcCode)
		{
			GAME.GetInstance().missionChecker.CountTime2 = true;
		}
		string charResNameByCode = GAME.GetInstance().getCharResNameByCode(npcCode, true);
		string resVariation = GAME.GetInstance().getNPCResVariation(npcCode);
		string weaponResNameByCode = GAME.GetInstance().getWeaponResNameByCode(npcCode);
		string subWeaponResNameByCode = GAME.GetInstance().getSubWeaponResNameByCode(npcCode);
		GameObject gameObject = (GameObject)ResManager.Instance.Load("NPC/" + charResNameByCode);
		// A variation is applied only when the string is non-empty and has no "_a", and only to a
		// renderer with a single material.
		if (resVariation.Length > 0 && !resVariation.Contains("_a"))
		{
			SkinnedMeshRenderer variationRenderer = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
			if (variationRenderer.materials.Length == 1)
			{
				variationRenderer.material = (Material)ResManager.Instance.LoadOnly("NPC/Materials/" + resVariation);
			}
		}
		gameObject.name = charResNameByCode;
		gameObject.tag = "PAWN";
		Pawn.setLayerForShadow(gameObject);
		// The animator path joins NPC columns 22 and 23 with "_anim". Column 23 also feeds
		// makeWeapon below as the weapon-type prefix.
		Pawn.attachAnimator(gameObject, "NPC/Animator/" + Data.GetInstance().NPC_Dic[npcCode][22] + "_" + Data.GetInstance().NPC_Dic[npcCode][23] + "_anim");
		gameObject.GetComponent<Animator>().SetFloat("BC_State", 0f);
		Pawn pawn = gameObject.AddComponent<Pawn>();
		pawn.CODE = npcCode;
		pawn.bNPC = true;
		pawn.teamType = TEAM_TYPE.NPC;
		AIController aicontroller = Pawn.attachAIController(gameObject);
		aicontroller.initAIData(aiCode);
		pawn.controller = aicontroller;
		aicontroller.pawn = pawn;
		// Column 27 is both the default and the current super-armor value at spawn.
		aicontroller.DefaultSuperArmor = float.Parse(Data.GetInstance().NPC_Dic[npcCode][27], CultureInfo.InvariantCulture);
		aicontroller.superArmorDefence = aicontroller.DefaultSuperArmor;
		// A weapon-type column of "no" means the NPC carries no weapon object.
		if (!Data.GetInstance().NPC_Dic[npcCode][23].Equals("no"))
		{
			Pawn.makeWeapon(gameObject, aicontroller, weaponResNameByCode, subWeaponResNameByCode, Data.GetInstance().NPC_Dic[npcCode][23], 0, 0, null);
		}
		pawn.initStat(null);
		Pawn.addCollider(gameObject);
		Pawn.addRigidBody(gameObject, true);
		gameObject.AddComponent<HitProc>();
		NavMeshAgent navMeshAgent = gameObject.AddComponent<NavMeshAgent>();
		navMeshAgent.enabled = false;
		gameObject.GetComponentInChildren<SkinnedMeshRenderer>().receiveShadows = false;
		gameObject.GetComponentInChildren<SkinnedMeshRenderer>().useLightProbes = true;
		pawn.CharacterUI = gameObject.AddComponent<UI_Character>();
		pawn.CharacterUI.setTarget(gameObject.transform);
		pawn.CharacterUI.CreateDotDmg();
		gameObject.AddComponent<NonObjectWeapon>();
		gameObject.GetComponent<NonObjectWeapon>().owner = gameObject.gameObject;
		pawn.BuffController = gameObject.AddComponent<BuffEffectManager>();
		pawn.BuffController.thisPawn = pawn;
		if (int.Parse(Data.GetInstance().NPC_Dic[npcCode][4]) == 4 && GAME.GetInstance().playSubMode != PLAY_SUB_MODE.GUERILLA && GAME.GetInstance().playMode != PLAY_MODE.ELITE)
		{
			string bossName = Data.GetString_NAMING(Data.GetInstance().NPC_Dic[npcCode][0]);
			if (GAME.GetInstance().Player != null)
			{
				// The boss decal is a projector sized by column 26, the same value used below for
				// the NPC's uniform scale.
				GAME.GetInstance().Player.PlayerUi.spawnBossInfo(bossName, Data.GetInstance().NPC_Dic[npcCode][5]);
			}
			GAME.GetInstance().GetComponent<MissionChecker>().ScenarioBoss = pawn;
			pawn.showEffectBy("Effect/EF_BOSS_DECAL", float.Parse(Data.GetInstance().NPC_Dic[npcCode][26], CultureInfo.InvariantCulture));
		}
		else if (GAME.GetInstance().playMode != PLAY_MODE.ELITE && (int.Parse(Data.GetInstance().NPC_Dic[npcCode][4]) == 5 || int.Parse(Data.GetInstance().NPC_Dic[npcCode][4]) == 6))
		{
			string bossName = Data.GetString_NAMING(Data.GetInstance().NPC_Dic[npcCode][0]);
			GAME.GetInstance().Player.PlayerUi.spawnBossInfo(bossName, Data.GetInstance().NPC_Dic[npcCode][5]);
			GAME.GetInstance().GetComponent<MissionChecker>().ScenarioBoss = pawn;
			pawn.showEffectBy("Effect/EF_BOSS_DECAL", float.Parse(Data.GetInstance().NPC_Dic[npcCode][26], CultureInfo.InvariantCulture));
		}
		// Any grade above 1 prepares the super-armor material, including grades with no boss HUD.
		if (int.Parse(Data.GetInstance().NPC_Dic[npcCode][4]) > 1)
		{
			aicontroller.ReadyBossSuperAmorMaterial();
		}
		gameObject.transform.localScale = Vector3.one * float.Parse(Data.GetInstance().NPC_Dic[npcCode][26], CultureInfo.InvariantCulture);
		if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.SCENARIO || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
		{
			NPCDirectionMgr.GetInstance().AddNPC(pawn, false);
		}
		SkinnedMeshRenderer bodyRenderer = gameObject.transform.GetComponentInChildren<SkinnedMeshRenderer>();
		// The body's render queue is lowered by 10, as attachWeapon does for weapons.
		bodyRenderer.material.renderQueue -= 10;
		return gameObject;
	}

	/// <summary>
	/// Takes an AI code, not an NPC code: the NPC row is found through AI column 0, and grade
	/// (column 4), animation type (column 22) and scale (column 26) are read from it.
	/// </summary>
	public void MakeHPGage(int code)
	{
		int grade = int.Parse(Data.GetInstance().NPC_Dic[int.Parse(Data.GetInstance().AI_Dic[code][0])][4]);
		string type = Data.GetInstance().NPC_Dic[int.Parse(Data.GetInstance().AI_Dic[code][0])][22];
		float scale = float.Parse(Data.GetInstance().NPC_Dic[int.Parse(Data.GetInstance().AI_Dic[code][0])][26], CultureInfo.InvariantCulture);
		this.CharacterUI.CreateHPGage(grade, type, scale);
	}

	/// <summary>
	/// Only the root and objects holding a SkinnedMeshRenderer are moved to layer 10; other
	/// children keep their layers.
	/// </summary>
	private static void setLayerForShadow(GameObject root)
	{
		int shadowLayer = 10;
		root.layer = shadowLayer;
		SkinnedMeshRenderer[] renderers = root.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach (SkinnedMeshRenderer skinnedMeshRenderer in renderers)
		{
			skinnedMeshRenderer.gameObject.layer = shadowLayer;
		}
	}

	/// <summary>
	/// Needs a Pawn already on root. NPCs take their radius from column 25. In party battle that
	/// radius is halved and a second, disabled capsule of radius 1.5 is added as
	/// KnockbackCheckCollider, which ReleaseKnockback disables again. Reading Collider.material
	/// gives the collider its own material instance, so the zero friction set here affects only
	/// this collider.
	/// </summary>
	public static void addCollider(GameObject root)
	{
		CapsuleCollider capsuleCollider = root.AddComponent<CapsuleCollider>();
		capsuleCollider.center = new Vector3(0f, 1.5f, 0f);
		capsuleCollider.height = 3f;
		if (root.GetComponent<Pawn>().bNPC)
		{
			capsuleCollider.radius = float.Parse(Data.GetInstance().NPC_Dic[root.GetComponent<Pawn>().CODE][25], CultureInfo.InvariantCulture);
			if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
			{
				capsuleCollider.radius *= 0.5f;
				root.GetComponent<Pawn>().KnockbackCheckCollider = root.AddComponent<CapsuleCollider>();
				root.GetComponent<Pawn>().KnockbackCheckCollider.center = capsuleCollider.center;
				root.GetComponent<Pawn>().KnockbackCheckCollider.height = 2f;
				root.GetComponent<Pawn>().KnockbackCheckCollider.radius = 1.5f;
				root.GetComponent<Pawn>().KnockbackCheckCollider.enabled = false;
			}
		}
		else
		{
			capsuleCollider.radius = 0.5f;
		}
		capsuleCollider.material.dynamicFriction = 0f;
		capsuleCollider.material.staticFriction = 0f;
	}

	/// <summary>
	/// Battle mode, except the 1vs1-bot sub-mode, adds a trigger capsule the same size as the
	/// CharacterController.
	/// </summary>
	public static void addCharacterController(GameObject root)
	{
		CharacterController characterController = root.AddComponent<CharacterController>();
		characterController.height = 3f;
		characterController.radius = 0.5f;
		characterController.center = new Vector3(0f, 1.5f, 0f);
		if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE && GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_1VS1_BOT)
		{
			CapsuleCollider capsuleCollider = root.AddComponent<CapsuleCollider>();
			capsuleCollider.center = new Vector3(0f, 1.5f, 0f);
			capsuleCollider.height = 3f;
			capsuleCollider.radius = 0.5f;
			capsuleCollider.isTrigger = true;
		}
	}

	/// <summary>
	/// NPCs get gravity, frozen rotation and a non-kinematic body; players get a kinematic body
	/// without gravity. Party battle makes every body kinematic.
	/// </summary>
	public static void addRigidBody(GameObject root, bool bNPC)
	{
		Rigidbody rigidbody = root.AddComponent<Rigidbody>();
		rigidbody.mass = 100f;
		rigidbody.drag = 0f;
		rigidbody.angularDrag = 0f;
		rigidbody.useGravity = bNPC;
		rigidbody.freezeRotation = bNPC;
		rigidbody.isKinematic = !bNPC;
		if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
		{
			rigidbody.isKinematic = true;
		}
	}

	/// <summary>
	/// Loads one part prefab and adds a CombineInstance for each submesh of its mesh. It then reads
	/// the "&lt;part&gt;_bone" StringHolder and adds the first skeleton transform whose name
	/// matches each listed bone; a name with no match adds nothing. The loaded part object is
	/// destroyed at once, and only the mesh reference in the instances is kept. A null prefab adds
	/// nothing.
	/// </summary>
	public static void makeParts(string characterName, string partName, List<CombineInstance> combineInstances, Transform[] transforms, List<Transform> bones)
	{
		GameObject part = (GameObject)ResManager.Instance.Load("Character/" + characterName + "/" + partName);
		if (part != null)
		{
			SkinnedMeshRenderer skinnedMeshRenderer = (SkinnedMeshRenderer)part.renderer;
			for (int i = 0; i < skinnedMeshRenderer.sharedMesh.subMeshCount; i++)
			{
				CombineInstance combineInstance = default(CombineInstance);
				combineInstance.mesh = skinnedMeshRenderer.sharedMesh;
				combineInstance.subMeshIndex = i;
				combineInstances.Add(combineInstance);
			}
			StringHolder stringHolder = (StringHolder)ResManager.Instance.LoadOnly("Character/" + characterName + "/" + partName + "_bone", typeof(StringHolder));
			foreach (string boneName in stringHolder.content)
			{
				foreach (Transform transform in transforms)
				{
					if (transform.name == boneName)
					{
						bones.Add(transform);
						break;
					}
				}
			}
			UnityEngine.Object.DestroyImmediate(skinnedMeshRenderer.gameObject);
		}
	}

	/// <summary>
	/// Material names containing "cape" or "wing" are read from the shared "cape" folder rather
	/// than the character's folder. A copy is instantiated into the list, and then the loaded
	/// resource is unloaded.
	/// </summary>
	public static void makeMaterial(List<Material> materials, string characterName, string matName)
	{
		string folderName = characterName;
		if (matName.Contains("cape") || matName.Contains("wing"))
		{
			folderName = "cape";
		}
		UnityEngine.Object materialRes = ResManager.Instance.LoadOnly("Character/" + folderName + "/Materials/" + matName);
		Material material = UnityEngine.Object.Instantiate(materialRes) as Material;
		materials.Add(material);
		ResManager.Instance.UnLoad(materialRes, "Character/" + characterName + "/Materials/" + matName);
	}

	/// <summary>
	/// Swaps the renderer's whole material array for Immotalmaterials. ReturnMaterial restores it
	/// from materialsBackup, so both lists must match the combined mesh's submesh count.
	/// </summary>
	public void AddImmotalMaterial()
	{
		SkinnedMeshRenderer skinnedMeshRenderer = base.transform.GetComponent<SkinnedMeshRenderer>();
		skinnedMeshRenderer.materials = this.Immotalmaterials.ToArray();
	}

	public void ReturnMaterial()
	{
		SkinnedMeshRenderer skinnedMeshRenderer = base.transform.GetComponent<SkinnedMeshRenderer>();
		skinnedMeshRenderer.materials = this.materialsBackup.ToArray();
	}

	/// <summary>
	/// Replaces only the main material of the first SkinnedMeshRenderer found among the children.
	/// </summary>
	public void AddBossSuperAmorMaterial()
	{
		SkinnedMeshRenderer skinnedMeshRenderer = base.transform.GetComponentInChildren<SkinnedMeshRenderer>();
		skinnedMeshRenderer.material = this.BossSuperAmormaterial;
	}

	/// <summary>
	/// Uses the first Animator among the children and replaces its controller with the resource at
	/// animatorPath.
	/// </summary>
	protected static Animator attachAnimator(GameObject root, string animatorPath)
	{
		Animator animator = root.GetComponentInChildren<Animator>();
		RuntimeAnimatorController runtimeAnimatorController = (RuntimeAnimatorController)ResManager.Instance.LoadOnly(animatorPath, typeof(RuntimeAnimatorController));
		animator.runtimeAnimatorController = runtimeAnimatorController;
		return animator;
	}

	/// <summary>
	/// Adds the component by type name through the string overload of AddComponent, then casts with
	/// as, so an unknown name yields null.
	/// </summary>
	protected static PlayerController attachPlayerController(GameObject root)
	{
		return root.AddComponent("PlayerController") as PlayerController;
	}

	private static AIController attachAIController(GameObject root)
	{
		return root.AddComponent("AIController") as AIController;
	}

	public void AttachFlagWithTeam(TEAM_TYPE newTeamType)
	{
		this.teamType = newTeamType;
		this.AttachFlag();
	}

	/// <summary>
	/// The flag goes on the spine bone: team PC_1 and team PC_2 each load their own prefab, and any
	/// other team gets no flag.
	/// </summary>
	public void AttachFlag()
	{
		Transform spine = base.gameObject.transform.Find("ROOT/Bip01/Bip01 Pelvis/Bip01 Spine/");
		GameObject flag = null;
		if (this.teamType == TEAM_TYPE.PC_1)
		{
			flag = (GameObject)ResManager.Instance.Load("character/PC_Guild_Flag_01_B");
		}
		else if (this.teamType == TEAM_TYPE.PC_2)
		{
			flag = (GameObject)ResManager.Instance.Load("character/PC_Guild_Flag_01_R");
		}
		if (flag != null)
		{
			flag.transform.position = spine.position;
			flag.transform.rotation = spine.rotation;
			flag.transform.parent = spine;
		}
	}

	/// <summary>
	/// For NPCs the table's weapon-type prefix picks the attach and attack type: bo is left-hand
	/// ranged; cb, bp, xf, xw and xb are right-hand ranged; ds, xx and dc are dual melee; dw is
	/// dual ranged; dk is dual-claw melee; hs is sword and shield; anything else is right-hand
	/// melee. NPCs pass grade 0, costume 0 and no god effect, so they never get enchant effects.
	/// Players get dual melee for "ds", otherwise right-hand melee, and never a separate sub
	/// weapon.
	/// </summary>
	protected static void makeWeapon(GameObject root, Controller con, string weaponName, string subweaponName, string weaponPrefx = "", int Grade = 0, int isCostumeID = 0, string szGodWeaponEffect = null)
	{
		if (con.pawn.bNPC)
		{
			if (weaponPrefx == "bo")
			{
				Pawn.makeWeapons(root, WEAPON_ATTACH_TYPE.LEFT_HAND, WEAPON_ATTACK_TYPE.RANGE, con, weaponName, subweaponName, 0, 0, null);
			}
			else if (weaponPrefx == "cb" || weaponPrefx == "bp" || weaponPrefx == "xf" || weaponPrefx == "xw" || weaponPrefx == "xb")
			{
				Pawn.makeWeapons(root, WEAPON_ATTACH_TYPE.RIGHT_HAND, WEAPON_ATTACK_TYPE.RANGE, con, weaponName, subweaponName, 0, 0, null);
			}
			else if (weaponPrefx == "ds" || weaponPrefx == "xx" || weaponPrefx == "dc")
			{
				Pawn.makeWeapons(root, WEAPON_ATTACH_TYPE.DUAL_HANDS, WEAPON_ATTACK_TYPE.MELEE, con, weaponName, subweaponName, 0, 0, null);
			}
			else if (weaponPrefx == "dw")
			{
				Pawn.makeWeapons(root, WEAPON_ATTACH_TYPE.DUAL_HANDS, WEAPON_ATTACK_TYPE.RANGE, con, weaponName, subweaponName, 0, 0, null);
			}
			else if (weaponPrefx == "dk")
			{
				Pawn.makeWeapons(root, WEAPON_ATTACH_TYPE.DUAL_CLOW, WEAPON_ATTACK_TYPE.MELEE, con, weaponName, subweaponName, 0, 0, null);
			}
			else if (weaponPrefx == "hs")
			{
				Pawn.makeWeapons(root, WEAPON_ATTACH_TYPE.SWORD_SHIELD, WEAPON_ATTACK_TYPE.MELEE, con, weaponName, subweaponName, 0, 0, null);
			}
			else
			{
				Pawn.makeWeapons(root, WEAPON_ATTACH_TYPE.RIGHT_HAND, WEAPON_ATTACK_TYPE.MELEE, con, weaponName, subweaponName, 0, 0, null);
			}
		}
		else if (weaponPrefx == "ds")
		{
			Pawn.makeWeapons(root, WEAPON_ATTACH_TYPE.DUAL_HANDS, WEAPON_ATTACK_TYPE.MELEE, con, weaponName, null, Grade, isCostumeID, szGodWeaponEffect);
		}
		else
		{
			Pawn.makeWeapons(root, WEAPON_ATTACH_TYPE.RIGHT_HAND, WEAPON_ATTACK_TYPE.MELEE, con, weaponName, null, Grade, isCostumeID, szGodWeaponEffect);
		}
	}

	/// <summary>
	/// Works in two phases: first choose glow effects, then create the weapon objects on their
	/// bones and parent the effects to them. Effects are made only when isCostumeID is 0. With no
	/// god effect, grade must exceed 2 and fall in a band set by the LV1, LV2 and LV3 constants
	/// (with DEF_ITEM_MAX_ENCHANT_CNT as the top) to get the blue, green or red effect. God weapons
	/// enable child i of their effect when Grade meets the LV0(i+1) constant.
	/// </summary>
	protected static void makeWeapons(GameObject root, WEAPON_ATTACH_TYPE attachType, WEAPON_ATTACK_TYPE weaponAttackType, Controller con, string weaponName, string subweaponName, int Grade = 0, int isCostumeID = 0, string szGodWeaponEffect = null)
	{
		Transform prop1 = root.transform.Find("ROOT/Bip01/Bip01 Prop1");
		Transform prop2 = root.transform.Find("ROOT/Bip01/Bip01 Prop2");
		Transform leftHand = root.transform.Find("ROOT/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm/Bip01 L Hand");
		Transform rightHand = root.transform.Find("ROOT/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand");
		GameObject effect = null;
		GameObject subEffect = null;
		if (isCostumeID == 0)
		{
			if (szGodWeaponEffect == null)
			{
				// A grade of 0 to 2 never gets an enchant effect, even if a threshold constant is
				// set lower.
				if (Grade > 2)
				{
					if (attachType == WEAPON_ATTACH_TYPE.RIGHT_HAND)
					{
						if (Grade >= Data.GetConstInt("DEF_WEAPON_EFFECT_ENCHANT_LV1") && Grade < Data.GetConstInt("DEF_WEAPON_EFFECT_ENCHANT_LV2"))
						{
							effect = (GameObject)ResManager.Instance.Load("effect/EF_Wp_gs_blue");
						}
						else if (Grade >= Data.GetConstInt("DEF_WEAPON_EFFECT_ENCHANT_LV2") && Grade < Data.GetConstInt("DEF_WEAPON_EFFECT_ENCHANT_LV3"))
						{
							effect = (GameObject)ResManager.Instance.Load("effect/EF_Wp_gs_green");
						}
						else if (Grade >= Data.GetConstInt("DEF_WEAPON_EFFECT_ENCHANT_LV3") && Grade <= Data.GetConstInt("DEF_ITEM_MAX_ENCHANT_CNT"))
						{
							effect = (GameObject)ResManager.Instance.Load("effect/EF_Wp_gs_red");
						}
					}
					else if (Grade >= Data.GetConstInt("DEF_WEAPON_EFFECT_ENCHANT_LV1") && Grade < Data.GetConstInt("DEF_WEAPON_EFFECT_ENCHANT_LV2"))
					{
						effect = (GameObject)ResManager.Instance.Load("effect/EF_Wp_ds_blue");
						subEffect = (GameObject)ResManager.Instance.Load("effect/EF_Wp_ds_blue");
					}
					else if (Grade >= Data.GetConstInt("DEF_WEAPON_EFFECT_ENCHANT_LV2") && Grade < Data.GetConstInt("DEF_WEAPON_EFFECT_ENCHANT_LV3"))
					{
						effect = (GameObject)ResManager.Instance.Load("effect/EF_Wp_ds_green");
						subEffect = (GameObject)ResManager.Instance.Load("effect/EF_Wp_ds_green");
					}
					else if (Grade >= Data.GetConstInt("DEF_WEAPON_EFFECT_ENCHANT_LV3") && Grade <= Data.GetConstInt("DEF_ITEM_MAX_ENCHANT_CNT"))
					{
						effect = (GameObject)ResManager.Instance.Load("effect/EF_Wp_ds_red");
						subEffect = (GameObject)ResManager.Instance.Load("effect/EF_Wp_ds_red");
					}
				}
			}
			else if (attachType == WEAPON_ATTACH_TYPE.RIGHT_HAND)
			{
				effect = (GameObject)ResManager.Instance.Load(string.Format("effect/{0}", szGodWeaponEffect));
				// The god effect prefab needs at least four children. Example: with thresholds 1,
				// 3, 5 and 7, grade 3 turns on children 0 and 1 and turns off 2 and 3.
				for (int i = 0; i < 4; i++)
				{
					if (Grade >= Data.GetConstInt(string.Format("DEF_ULTIMATE_ENCHANT_EFFECT_LV0{0}", i + 1)))
					{
						effect.transform.GetChild(i).gameObject.SetActive(true);
					}
					else
					{
						effect.transform.GetChild(i).gameObject.SetActive(false);
					}
				}
			}
			else
			{
				effect = (GameObject)ResManager.Instance.Load(string.Format("effect/{0}", szGodWeaponEffect));
				subEffect = (GameObject)ResManager.Instance.Load(string.Format("effect/{0}", szGodWeaponEffect));
				for (int j = 0; j < 4; j++)
				{
					if (Grade >= Data.GetConstInt(string.Format("DEF_ULTIMATE_ENCHANT_EFFECT_LV0{0}", j + 1)))
					{
						effect.transform.GetChild(j).gameObject.SetActive(true);
						subEffect.transform.GetChild(j).gameObject.SetActive(true);
					}
					else
					{
						effect.transform.GetChild(j).gameObject.SetActive(false);
						subEffect.transform.GetChild(j).gameObject.SetActive(false);
					}
				}
			}
		}
		// LEFT_HAND puts the weapon on Prop2 and never attaches an effect.
		if (attachType == WEAPON_ATTACH_TYPE.LEFT_HAND)
		{
			UnityEngine.Object weaponRes = ResManager.Instance.LoadOnly("Weapon/" + weaponName);
			if (prop2)
			{
				GameObject weaponObj = Pawn.attachWeapon(weaponRes, prop2, weaponAttackType);
				if (con)
				{
					weaponObj.GetComponentInChildren<Weapon>().owner = con.gameObject;
					con.weapon = weaponObj.GetComponentInChildren<Weapon>();
				}
			}
		}
		else if (attachType == WEAPON_ATTACH_TYPE.RIGHT_HAND)
		{
			UnityEngine.Object weaponRes = ResManager.Instance.LoadOnly("Weapon/" + weaponName);
			if (prop1)
			{
				GameObject weaponObj = Pawn.attachWeapon(weaponRes, prop1, weaponAttackType);
				if (con && weaponObj != null)
				{
					weaponObj.GetComponentInChildren<Weapon>().owner = con.gameObject;
					con.weapon = weaponObj.GetComponentInChildren<Weapon>();
					if (effect != null)
					{
						// The effect is placed on the weapon, parented to it, and given the
						// weapon's local scale after parenting.
						effect.transform.position = weaponObj.transform.position;
						effect.transform.rotation = weaponObj.transform.rotation;
						effect.transform.parent = weaponObj.transform;
						effect.transform.localScale = weaponObj.transform.localScale;
					}
				}
			}
		}
		else if (attachType == WEAPON_ATTACH_TYPE.DUAL_HANDS)
		{
			// DUAL_HANDS creates two copies of the same resource, on Prop1 and Prop2. The second
			// copy becomes con.subWeapon and carries subEffect.
			UnityEngine.Object weaponRes = ResManager.Instance.LoadOnly("Weapon/" + weaponName);
			if (prop1)
			{
				GameObject weaponObj = Pawn.attachWeapon(weaponRes, prop1, weaponAttackType);
				if (con && weaponObj != null)
				{
					weaponObj.GetComponentInChildren<Weapon>().owner = con.gameObject;
					con.weapon = weaponObj.GetComponentInChildren<Weapon>();
					if (effect != null)
					{
						effect.transform.position = weaponObj.transform.position;
						effect.transform.rotation = weaponObj.transform.rotation;
						effect.transform.parent = weaponObj.transform;
						effect.transform.localScale = weaponObj.transform.localScale;
					}
				}
			}
			if (prop2)
			{
				GameObject subWeaponObj = Pawn.attachWeapon(weaponRes, prop2, weaponAttackType);
				if (con && subWeaponObj != null)
				{
					subWeaponObj.GetComponentInChildren<Weapon>().owner = con.gameObject;
					con.subWeapon = subWeaponObj.GetComponentInChildren<Weapon>();
					if (subEffect != null)
					{
						subEffect.transform.position = subWeaponObj.transform.position;
						subEffect.transform.rotation = subWeaponObj.transform.rotation;
						subEffect.transform.parent = subWeaponObj.transform;
						subEffect.transform.localScale = subWeaponObj.transform.localScale;
					}
				}
			}
		}
		else if (attachType == WEAPON_ATTACH_TYPE.DUAL_CLOW)
		{
			// Claws attach to the hand bones instead of the prop bones, with the right hand as the
			// main weapon and the left as the sub weapon.
			UnityEngine.Object weaponRes = ResManager.Instance.LoadOnly("Weapon/" + weaponName);
			if (rightHand)
			{
				GameObject weaponObj = Pawn.attachWeapon(weaponRes, rightHand, weaponAttackType);
				if (con && weaponObj != null)
				{
					weaponObj.GetComponentInChildren<Weapon>().owner = con.gameObject;
					con.weapon = weaponObj.GetComponentInChildren<Weapon>();
					if (effect != null)
					{
						effect.transform.position = weaponObj.transform.position;
						effect.transform.rotation = weaponObj.transform.rotation;
						effect.transform.parent = weaponObj.transform;
						effect.transform.localScale = weaponObj.transform.localScale;
					}
				}
			}
			if (leftHand)
			{
				GameObject subWeaponObj = Pawn.attachWeapon(weaponRes, leftHand, weaponAttackType);
				if (con && subWeaponObj != null)
				{
					subWeaponObj.GetComponentInChildren<Weapon>().owner = con.gameObject;
					con.subWeapon = subWeaponObj.GetComponentInChildren<Weapon>();
					if (subEffect != null)
					{
						subEffect.transform.position = subWeaponObj.transform.position;
						subEffect.transform.rotation = subWeaponObj.transform.rotation;
						subEffect.transform.parent = subWeaponObj.transform;
						subEffect.transform.localScale = subWeaponObj.transform.localScale;
					}
				}
			}
		}
		else if (attachType == WEAPON_ATTACH_TYPE.SWORD_SHIELD)
		{
			// Sword and shield load a separate sub-weapon resource named by subweaponName for
			// Prop2.
			UnityEngine.Object weaponRes = ResManager.Instance.LoadOnly("Weapon/" + weaponName);
			UnityEngine.Object subWeaponRes = ResManager.Instance.LoadOnly("Weapon/" + subweaponName);
			if (prop1)
			{
				GameObject weaponObj = Pawn.attachWeapon(weaponRes, prop1, weaponAttackType);
				if (con && weaponObj != null)
				{
					weaponObj.GetComponentInChildren<Weapon>().owner = con.gameObject;
					con.weapon = weaponObj.GetComponentInChildren<Weapon>();
					if (effect != null)
					{
						effect.transform.position = weaponObj.transform.position;
						effect.transform.rotation = weaponObj.transform.rotation;
						effect.transform.parent = weaponObj.transform;
						effect.transform.localScale = weaponObj.transform.localScale;
					}
				}
			}
			if (prop2)
			{
				GameObject subWeaponObj = Pawn.attachWeapon(subWeaponRes, prop2, weaponAttackType);
				if (con && subWeaponObj != null)
				{
					subWeaponObj.GetComponentInChildren<Weapon>().owner = con.gameObject;
					con.subWeapon = subWeaponObj.GetComponentInChildren<Weapon>();
					if (subEffect != null)
					{
						subEffect.transform.position = subWeaponObj.transform.position;
						subEffect.transform.rotation = subWeaponObj.transform.rotation;
						subEffect.transform.parent = subWeaponObj.transform;
						subEffect.transform.localScale = subWeaponObj.transform.localScale;
					}
				}
			}
		}
		// Moves everything under root, including the new weapons and effects, onto the root's
		// layer.
		NGUITools.SetLayer(root, root.gameObject.layer);
	}

	/// <summary>
	/// Destroys whatever is already under the bone first, so calling it again (as ChangeWepaon
	/// does) replaces the old weapon and any effect parented to it. The prefab's own local scale is
	/// saved and put back after parenting. Ranged weapons get RangeWeapon with bRange set, and the
	/// rest get MeleeWeapon. A null resource returns null and leaves the bone untouched.
	/// </summary>
	private static GameObject attachWeapon(UnityEngine.Object weaponRes, Transform weaponBone, WEAPON_ATTACK_TYPE weaponAttackType)
	{
		if (weaponRes != null)
		{
			NGUITools.DestroyChildren(weaponBone);
			GameObject weaponObj = UnityEngine.Object.Instantiate(weaponRes) as GameObject;
			weaponObj.GetComponentInChildren<MeshRenderer>().receiveShadows = false;
			Vector3 localScale = weaponObj.transform.localScale;
			weaponObj.transform.position = weaponBone.position;
			weaponObj.transform.rotation = weaponBone.rotation;
			weaponObj.transform.parent = weaponBone;
			weaponObj.transform.localScale = localScale;
			weaponObj.renderer.material.renderQueue -= 10;
			if (weaponAttackType == WEAPON_ATTACK_TYPE.RANGE)
			{
				weaponObj.AddComponent<RangeWeapon>().bRange = true;
			}
			else
			{
				weaponObj.AddComponent<MeleeWeapon>();
			}
			return weaponObj;
		}
		return null;
	}

	/// <summary>
	/// Works in stages. (1) Record damage statistics for hits by GAME.Player in raid-boss,
	/// expedition, lord and 1vs1-bot modes. (2) A player already at 0 HP only forwards the damage
	/// to the expedition trackers. (3) Ignore the hit in the IMMORTAL state unless it came from the
	/// network, or while a camera path runs. (4) Change HP from damage, or from netCurHP when that
	/// is not -1. (5) Reflect damage. (6) Update combo and HP UI. (7) Show the popup and run
	/// checkHP. Only the IMMORTAL state is tested, not bImmortal, so knockback and other flagged
	/// states still take damage.
	/// </summary>
	public void takeDamage(int damage, Pawn attackerPawn, bool bDirect, bool bCritical = false, bool bAddDemage = false, bool bDotDmg = false, bool bnet = false, int netCurHP = -1, int nFixAPSkillID = 0)
	{
		if ((GAME.GetInstance().playSubMode == PLAY_SUB_MODE.RAID && this.IsRaidBoss) || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.EXPEDITION_DUNGEON || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.LOAD_OF_MASTER || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT)
		{
			if (attackerPawn == GAME.GetInstance().Player)
			{
				bool foundSkillButton = false;
				// Attribution: nFixAPSkillID overrides the current skill. If the counter-attack
				// skill's column 52 equals the current skill, the counter's origin ID is credited
				// instead.
				int skillID = attackerPawn.nUseSkillIndex;
				if (nFixAPSkillID != 0)
				{
					skillID = nFixAPSkillID;
				}
				if (attackerPawn.gameObject.GetComponent<PlayerController>().CountattackOriSkillID != 0)
				{
					List<string> counterSkill = Data.GetInstance().SKILL_Dic[attackerPawn.gameObject.GetComponent<PlayerController>().CountattackOriSkillID];
					if (int.Parse(counterSkill[52]) == attackerPawn.nUseSkillIndex)
					{
						skillID = attackerPawn.gameObject.GetComponent<PlayerController>().CountattackOriSkillID;
					}
				}
				// The first of the four skill buttons that matches records the damage under that
				// button's soul group, star level and link level.
				for (int i = 0; i < 4; i++)
				{
					if (skillID == GAME.GetInstance().SkillButton[i])
					{
						GAME.GetInstance().missionChecker.SetDmg(GAME.GetInstance().SkillButtonSoulGroupID[i], GAME.GetInstance().SkillButtonSoulStarLevel[i], GAME.GetInstance().SkillButtonLinkedLevel[i], damage, attackerPawn.CODE, false);
						foundSkillButton = true;
						break;
					}
				}
				// Combo attacks are recorded as basic attacks with the flag true, skipping
				// additional and damage-over-time hits. Because of the grouping, the 10001–10005
				// range counts only when no button matched, while 20001–20005 counts either way.
				// With a fixed skill ID, a button must have matched.
				if ((nFixAPSkillID == 0 || foundSkillButton) && ((!foundSkillButton && attackerPawn.nUseSkillIndex > 10000 && attackerPawn.nUseSkillIndex < 10006) || (attackerPawn.nUseSkillIndex > 20000 && attackerPawn.nUseSkillIndex < 20006)) && !bAddDemage && !bDotDmg)
				{
					GAME.GetInstance().missionChecker.SetDmg(attackerPawn.nUseSkillIndex, 1, 1, damage, attackerPawn.CODE, true);
				}
			}
		}
		// A player already at 0 HP still reports the damage to the expedition trackers, but its
		// HP, combo and UI are left alone.
		if (this.stat.HP == 0 && !this.bNPC)
		{
			if (GAME.GetInstance().playMode == PLAY_MODE.EXPEDITION || GAME.GetInstance().playMode == PLAY_MODE.LOAD_OF_MASTER || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT)
			{
				if (!this.bDataPawn)
				{
					ExpeditionMgr.GetInstance().CurHpState(this.stat.HP, true);
					ExpeditionMgr.GetInstance().battle1vs1PlayerInfo[0].addHP(-damage);
				}
				else
				{
					ExpeditionMgr.GetInstance().CurHpState(this.stat.HP, false);
					ExpeditionMgr.GetInstance().battle1vs1PlayerInfo[1].addHP(-damage);
				}
			}
			return;
		}
		bool alreadyDead = false;
		// An NPC already at 0 HP still gets its HP bar and damage popup, but no combo credit and
		// no second checkHP, so kill() runs once.
		if (this.stat.HP == 0 && this.bNPC)
		{
			alreadyDead = true;
		}
		if (this.curState == CHAR_STATE.IMMORTAL && !bnet)
		{
			return;
		}
		if (!this.bNPC && this.CamPathDoing)
		{
			return;
		}
		// Example: HP 500 and damage 120 gives 380. With netCurHP 300 the HP becomes 300 whatever
		// the damage. A pawn already at 0 takes neither path.
		if (this.stat.HP != 0 && netCurHP == -1)
		{
			this.stat.HP -= damage;
			this.stat.HP = Mathf.Clamp(this.stat.HP, 0, this.stat.HPMax);
		}
		else if (this.stat.HP != 0 && netCurHP != -1)
		{
			this.stat.HP = netCurHP;
			this.stat.HP = Mathf.Clamp(this.stat.HP, 0, this.stat.HPMax);
		}
		// Reflection runs only for nonzero damage. A reflected hit may reflect back on the
		// attacker, and the exchange ends once the truncated damage reaches zero.
		if (this.BuffController.fReflectionValue != 0f && damage > 0)
		{
			attackerPawn.takeDamage((int)((float)damage * this.BuffController.fReflectionValue), this, false, false, false, false, false, -1, 0);
		}
		if (!this.bNPC)
		{
			if (GAME.GetInstance().playMode == PLAY_MODE.EXPEDITION || GAME.GetInstance().playMode == PLAY_MODE.LOAD_OF_MASTER || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT)
			{
				if (!this.bDataPawn)
				{
					ExpeditionMgr.GetInstance().CurHpState(this.stat.HP, true);
					ExpeditionMgr.GetInstance().battle1vs1PlayerInfo[0].addHP(-damage);
				}
				else
				{
					ExpeditionMgr.GetInstance().CurHpState(this.stat.HP, false);
					ExpeditionMgr.GetInstance().battle1vs1PlayerInfo[1].addHP(-damage);
				}
			}
			// When a player is hit, its own running combo is added to the totals and reset, and
			// the attacker's combo timer is zeroed.
			this.AccumulatedComboCount += this.ComboState.ComboCount;
			if (this.MaxComboCount < this.ComboState.ComboCount)
			{
				this.MaxComboCount = this.ComboState.ComboCount;
			}
			this.ComboState.ComboCount = 0;
			if (attackerPawn)
			{
				attackerPawn.ComboState.ComboStartTime = 0f;
			}
			if (this.PlayerUi)
			{
				this.PlayerUi.Combo(-1);
			}
			this.updateHPOfUI_Character();
		}
		else if (!alreadyDead)
		{
			if (bDirect && attackerPawn != null)
			{
				// A direct hit on a live NPC adds to the attacker's combo and restarts its timer.
				// The combo counter appears only above 5 hits, and CheckComboTime ends the combo 5
				// s after the last hit.
				attackerPawn.ComboState.ComboCount++;
				attackerPawn.ComboState.ComboStartTime = Time.time;
				if (attackerPawn.ComboState.ComboCount > 5 && attackerPawn.PlayerUi)
				{
					attackerPawn.PlayerUi.Combo(attackerPawn.ComboState.ComboCount);
				}
			}
			// Grade 4 outside guerilla, and grades 5 and 6, drive the boss bar on GAME.Player's
			// HUD. Grade 4 in guerilla and grades below 4 use the overhead bar. The ratio divides
			// by the table's base HP (column 6), not HPMax: 3000 / 5000 gives 0.6, and HP buffed
			// above the base gives more than 1.
			if (int.Parse(Data.GetInstance().NPC_Dic[this.CODE][4]) == 4 && GAME.GetInstance().playSubMode != PLAY_SUB_MODE.GUERILLA)
			{
				GAME.GetInstance().Player.PlayerUi.BossHP(stat.HP / float.Parse(Data.GetInstance().NPC_Dic[this.CODE][6], CultureInfo.InvariantCulture));
			}
			else if (int.Parse(Data.GetInstance().NPC_Dic[this.CODE][4]) == 5 || int.Parse(Data.GetInstance().NPC_Dic[this.CODE][4]) == 6)
			{
				GAME.GetInstance().Player.PlayerUi.BossHP(stat.HP / float.Parse(Data.GetInstance().NPC_Dic[this.CODE][6], CultureInfo.InvariantCulture));
			}
			else if (int.Parse(Data.GetInstance().NPC_Dic[this.CODE][4]) == 4 && GAME.GetInstance().playSubMode == PLAY_SUB_MODE.GUERILLA)
			{
				this.CharacterUI.SetHP(stat.HP / float.Parse(Data.GetInstance().NPC_Dic[this.CODE][6], CultureInfo.InvariantCulture));
			}
			else if (int.Parse(Data.GetInstance().NPC_Dic[this.CODE][4]) < 4)
			{
				this.CharacterUI.SetHP(stat.HP / float.Parse(Data.GetInstance().NPC_Dic[this.CODE][6], CultureInfo.InvariantCulture));
			}
			if (this.IsRaidBoss)
			{
				GAME.GetInstance().GetComponent<MissionChecker>().CurrentBossHP = this.stat.HP;
			}
		}
		this.showDamageUI(damage, bCritical, attackerPawn, bAddDemage, bDotDmg);
		this.updatePlayerUI();
		// checkHP is skipped only for an NPC that was already at 0 before this hit.
		if (!this.bNPC || !alreadyDead)
		{
			this.checkHP(attackerPawn);
		}
	}

	/// <summary>
	/// Message kinds passed to spawnDemageMessage: critical 2; a player that is not a peer 3; a
	/// peer player 1; additional damage 4; damage over time 5; otherwise 1. Critical is tested
	/// first, so it wins over the other flags. A zero-damage hit shows nothing, and a player pawn
	/// without a PlayerController is skipped.
	/// </summary>
	public void showDamageUI(int damage, bool bCritical, Pawn attackerPawn, bool baddDemage = false, bool bDotDmg = false)
	{
		if (this.CharacterUI)
		{
			PlayerController playerController = this.controller as PlayerController;
			if (!this.bNPC && playerController == null)
			{
				return;
			}
			if (damage == 0)
			{
				return;
			}
			if (bCritical)
			{
				this.CharacterUI.spawnDemageMessage(damage, 2, attackerPawn);
			}
			else if (!this.bNPC && playerController.netPlayerType != NET_PLAYER.PEER)
			{
				this.CharacterUI.spawnDemageMessage(damage, 3, attackerPawn);
			}
			else if (!this.bNPC && playerController.netPlayerType == NET_PLAYER.PEER)
			{
				this.CharacterUI.spawnDemageMessage(damage, 1, attackerPawn);
			}
			else if (baddDemage)
			{
				this.CharacterUI.spawnDemageMessage(damage, 4, attackerPawn);
			}
			else if (bDotDmg)
			{
				this.CharacterUI.spawnDemageMessage(damage, 5, attackerPawn);
			}
			else
			{
				this.CharacterUI.spawnDemageMessage(damage, 1, attackerPawn);
			}
		}
	}

	public void updatePlayerUI()
	{
		if (this.PlayerUi)
		{
			if (this.PlayerUi.HP == null)
			{
				return;
			}
			// Refreshes both bars and their "current / max" texts. It also rechecks the warning
			// state and, when a control UI exists, which skill buttons the current MP allows.
			this.PlayerUi.HP.value = this.stat.getHPPer();
			this.PlayerUi.HPInfo.text = this.stat.HP + " / " + this.stat.HPMax;
			this.PlayerUi.CheckWarningState();
			this.PlayerUi.MP.value = this.stat.getMPPer();
			this.PlayerUi.MPInfo.text = this.stat.MP + " / " + this.stat.MPMax;
			if (this.PlayerUi.UIControl)
			{
				this.PlayerUi.CheckSKillButtonEnableByMP(false);
			}
			if (GAME.GetInstance().CharChangeCtrl != null)
			{
				GAME.GetInstance().CharChangeCtrl.UpdateSelectCharHP(this.stat.getHPPer());
			}
		}
	}

	/// <summary>
	/// At 0 HP: run the die check, apply every DIE-triggered buff from the attacker's current
	/// skill, then credit the attacker through kill(). attackerPawn must be non-null here.
	/// </summary>
	private void checkHP(Pawn attackerPawn)
	{
		if (this.stat.HP <= 0)
		{
			this.checkDieWithState();
			List<int> buffIDs = GAME.GetInstance().FindBuffBySkillIndex(attackerPawn.nUseSkillIndex);
			if (buffIDs != null)
			{
				for (int i = 0; i < buffIDs.Count; i++)
				{
					List<string> buffData = Data.GetInstance().BUFF_Dic[buffIDs[i]];
					this.BuffController.CheckBuffByState(BUFF_APPLY_TYPE.DIE, attackerPawn, this, buffData, false, false);
				}
			}
			attackerPawn.kill(this);
		}
	}

	/// <summary>
	/// During a knock state with NeedCheckDieForKnock set, death waits. The knock coroutines clear
	/// the flag and call controller.checkDieForKnock once the animation reaches 80%.
	/// </summary>
	public void checkDieWithState()
	{
		if (this.curState != CHAR_STATE.KNOCK_BACK && this.curState != CHAR_STATE.KNOCK_UP && this.curState != CHAR_STATE.KNOCK_DOWN)
		{
			this.checkDie(false);
		}
		else if (!this.NeedCheckDieForKnock)
		{
			this.checkDie(false);
		}
	}

	/// <summary>
	/// Kills the pawn at once. An owning net player also reports the ring-out to the server.
	/// </summary>
	public void ringout()
	{
		this.suicide();
		PlayerController playerController = this.controller as PlayerController;
		if (playerController && playerController.netPlayerType == NET_PLAYER.OWNER)
		{
			NetClient.GetInstance().SendRingout();
		}
	}

	/// <summary>
	/// bDied is set after checkDie on purpose: OnDie returns early when bDied is already true, so
	/// setting it first would skip the death handling.
	/// </summary>
	public void suicide()
	{
		this.stat.HP = 0;
		this.updateHPOfUI_Character();
		this.checkDie(false);
		this.bDied = true;
	}

	/// <summary>
	/// A null argument restores the default DoCheckDie.
	/// </summary>
	public void SetCheckDie(Pawn.CheckDieProc proc)
	{
		this.checkDieProc = proc ?? new Pawn.CheckDieProc(this.DoCheckDie);
	}

	public void checkDie(bool bKnock = false)
	{
		this.checkDieProc(bKnock);
	}

	/// <summary>
	/// At 0 HP, pending knock releases are stopped first. After a guerilla, scenario or raid
	/// mission ends, a player's death is ignored. In networked battle (not 1vs1-bot) HP is forced
	/// to 0 and buffs are cleared without entering DIE; SimDie does both in one call. Otherwise the
	/// pawn enters DIE, which runs OnDie.
	/// </summary>
	public void DoCheckDie(bool bKnock)
	{
		if (this.stat.HP <= 0)
		{
			base.StopCoroutine("ReleaseKnockback");
			base.StopCoroutine("ReleaseKnockup");
			if (!this.bNPC && (GAME.GetInstance().playMode == PLAY_MODE.GUERILLA || GAME.GetInstance().playMode == PLAY_MODE.SCENARIO || GAME.GetInstance().playMode == PLAY_MODE.RAID) && GAME.GetInstance().missionChecker.bMissionEnd)
			{
				return;
			}
			if (this.bNPC && bKnock)
			{
				// An NPC killed by a knock is marked so OnDie can pick the downed death blend if a
				// knock clip is still playing.
				this.bDownDyingAnim = true;
			}
			if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE && GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_1VS1_BOT)
			{
				this.stat.HP = 0;
				this.BuffController.ClearAllBuffstate();
			}
			else
			{
				this.changePawnState(CHAR_STATE.DIE);
			}
		}
	}

	public void SimDie()
	{
		this.stat.HP = 0;
		this.BuffController.ClearAllBuffstate();
		this.updateHPOfUI_Character();
		if (this.PlayerUi != null)
		{
			this.updatePlayerUI();
		}
		this.changePawnState(CHAR_STATE.DIE);
	}

	/// <summary>
	/// Besides answering, this can kill the pawn: at 0 HP it runs the die check. It returns true
	/// only with HP above 0 and bImmortal false.
	/// </summary>
	public bool targetable()
	{
		if (this.stat.HP <= 0)
		{
			this.checkDie(false);
		}
		return !this.bImmortal && this.stat.HP > 0;
	}

	public bool isHpZero()
	{
		return this.stat.HP == 0;
	}

	public int getHP()
	{
		return this.stat.HP;
	}

	/// <summary>
	/// Ignored after death, and positive amounts are ignored under the curse debuff. The value is
	/// clamped to 0..HPMax, and the real change is spread to boss UI, HUD and mode trackers.
	/// Example: 950 of 1000 plus 100 gives 1000, a change of 50. In networked battle, for this
	/// client's own pawn, the change is sent as HOT/DOT HP and HP is put back to prevHP, so the
	/// server's reply sets the final value.
	/// </summary>
	public void addHP(int added, int buffID)
	{
		if (this.bDied)
		{
			return;
		}
		if (this.controller.AddCurseDebuff && added > 0)
		{
			return;
		}
		int prevHP = this.stat.HP;
		this.stat.HP += added;
		this.stat.HP = Mathf.Clamp(this.stat.HP, 0, this.stat.HPMax);
		if (this.bNPC)
		{
			if (int.Parse(Data.GetInstance().NPC_Dic[this.CODE][4]) == 4 && GAME.GetInstance().playSubMode != PLAY_SUB_MODE.GUERILLA)
			{
				GAME.GetInstance().Player.PlayerUi.BossHP(stat.HP / float.Parse(Data.GetInstance().NPC_Dic[this.CODE][6], CultureInfo.InvariantCulture));
			}
			else if (int.Parse(Data.GetInstance().NPC_Dic[this.CODE][4]) == 5 || int.Parse(Data.GetInstance().NPC_Dic[this.CODE][4]) == 6)
			{
				GAME.GetInstance().Player.PlayerUi.BossHP(stat.HP / float.Parse(Data.GetInstance().NPC_Dic[this.CODE][6], CultureInfo.InvariantCulture));
			}
			if (this.IsRaidBoss)
			{
				GAME.GetInstance().GetComponent<MissionChecker>().CurrentBossHP = this.stat.HP;
			}
		}
		if (this.PlayerUi)
		{
			this.PlayerUi.HP.value = this.stat.getHPPer();
			this.PlayerUi.HPInfo.text = this.stat.HP + " / " + this.stat.HPMax;
			this.PlayerUi.CheckWarningState();
		}
		if (this.stat.HP - prevHP != 0)
		{
			if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE && NetClient.GetInstance().myPlayer.pawn == this && GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_1VS1_BOT)
			{
				NetClient.GetInstance().SendDotHP(this.stat.HP - prevHP, buffID);
				this.stat.HP = prevHP;
			}
			if (GAME.GetInstance().is1VS1Like())
			{
				NetClient.GetInstance().battle1vs1PlayerInfo[NetClient.GetInstance().myPlayer.PlayerIndex - 1].addHP(this.stat.HP - prevHP);
			}
			if (GAME.GetInstance().playMode == PLAY_MODE.EXPEDITION || GAME.GetInstance().playMode == PLAY_MODE.LOAD_OF_MASTER || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT)
			{
				if (!this.bDataPawn)
				{
					ExpeditionMgr.GetInstance().battle1vs1PlayerInfo[0].addHP(this.stat.HP - prevHP);
				}
				else
				{
					ExpeditionMgr.GetInstance().battle1vs1PlayerInfo[1].addHP(this.stat.HP - prevHP);
				}
			}
		}
	}

	/// <summary>
	/// Same guards and clamping as addHP, but nothing is sent to the server. The 1vs1 and
	/// expedition trackers receive absolute MP and MPMax, and the expedition tracker is refreshed
	/// even when MP did not change.
	/// </summary>
	public void addMP(int added, int buffID)
	{
		if (this.bDied)
		{
			return;
		}
		if (this.controller.AddCurseDebuff && added > 0)
		{
			return;
		}
		int prevMP = this.stat.MP;
		this.stat.MP += added;
		this.stat.MP = Mathf.Clamp(this.stat.MP, 0, this.stat.MPMax);
		if (this.PlayerUi)
		{
			this.PlayerUi.MP.value = this.stat.getMPPer();
			this.PlayerUi.MPInfo.text = this.stat.MP + " / " + this.stat.MPMax;
			if (this.PlayerUi.UIControl)
			{
				this.PlayerUi.CheckSKillButtonEnableByMP(false);
			}
		}
		if (this.stat.MP - prevMP != 0 && GAME.GetInstance().is1VS1Like())
		{
			NetClient.GetInstance().battle1vs1PlayerInfo[NetClient.GetInstance().myPlayer.PlayerIndex - 1].resetMP(this.stat.MP, this.stat.MPMax);
		}
		if (GAME.GetInstance().playMode == PLAY_MODE.EXPEDITION || GAME.GetInstance().playMode == PLAY_MODE.LOAD_OF_MASTER || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT)
		{
			if (!this.bDataPawn)
			{
				ExpeditionMgr.GetInstance().battle1vs1PlayerInfo[0].resetMP(this.stat.MP, this.stat.MPMax);
				ExpeditionMgr.GetInstance().CurMpState(this.stat.MP);
			}
			else
			{
				ExpeditionMgr.GetInstance().battle1vs1PlayerInfo[1].resetMP(this.stat.MP, this.stat.MPMax);
			}
		}
	}

	/// <summary>
	/// Runs on the attacker. In the free-battle tutorial it bumps a HUD kill count: for a data pawn
	/// the index comes from the first PCAISpawner, otherwise fixed slot 7. Otherwise a logged-in
	/// player counts the kill, rolls drops in scenario mode and reports the NPC code to the mission
	/// checker.
	/// </summary>
	private void kill(Pawn killedPawn)
	{
		if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL)
		{
			PCAISpawner[] spawners = UnityEngine.Object.FindObjectsOfType<PCAISpawner>();
			if (this.bDataPawn)
			{
				NetClient.GetInstance().battleFreeHUD.battleUserInfoManager.addUserKillCount(spawners[0].FindObjIndex(base.gameObject));
			}
			else
			{
				NetClient.GetInstance().battleFreeHUD.battleUserInfoManager.addUserKillCount(7);
			}
		}
		else if (!this.bNPC && GAME.GetInstance().IsLogin)
		{
			this.m_nKIllCnt++;
			if (GAME.GetInstance().playMode == PLAY_MODE.SCENARIO)
			{
				this.calDropItem(killedPawn);
			}
			GAME.GetInstance().GetComponent<MissionChecker>().CheckKilledNPC(killedPawn.CODE);
		}
	}

	/// <summary>
	/// Only NPC kills give experience. The NPC's column 15 value is multiplied by EXP_INCREASE_PER
	/// as a plain factor, not a percent, and is skipped while the resurrection flag is set, though
	/// the mission's GainExp still counts it. One call raises at most one level. Example: threshold
	/// 1000 and EXP 950 + 80 = 1030 gives one level and leaves 30.
	/// </summary>
	private void CalExp(Pawn killedPawn)
	{
		if (!killedPawn.bNPC)
		{
			return;
		}
		List<string> expData = Data.GetInstance().EXP_Dic[killedPawn.stat.LEVEL];
		List<string> npcStat = GAME.GetInstance().GetNPCStatByCode(killedPawn.CODE);
		int npcExp = int.Parse(npcStat[15]);
		if (!GAME.GetInstance().missionChecker.IsResurrection)
		{
			this.stat.EXP += (int)(npcExp * this.BUFF_Stat.EXP_INCREASE_PER);
		}
		GAME.GetInstance().GetComponent<MissionChecker>().GainExp += npcExp;
		expData = Data.GetInstance().EXP_Dic[this.stat.LEVEL + 1];
		if (this.stat.EXP >= int.Parse(expData[0]))
		{
			this.m_nIncreaseLevel++;
			this.stat.LEVEL += 1;
			this.stat.EXP -= int.Parse(expData[0]);
			CharacterData charData = GAME.GetInstance().accountInfo.convertCharData();
			charData.Level = this.stat.LEVEL;
			charData.Exp = this.stat.EXP;
			// Rebuilds the whole stat set from the account's data with the new level and EXP.
			// Because calcStat makes HP and MP equal their maximums, levelling up also refills
			// both.
			this.initStat(charData);
			GameObject levelupEffect = (GameObject)ResManager.Instance.Load("effect/EF_PC1_all_levelup");
			levelupEffect.transform.position = base.transform.position;
			levelupEffect.transform.rotation = base.transform.rotation;
			levelupEffect.transform.parent = base.transform;
			base.StartCoroutine("LevelupAlarm");
		}
		expData = Data.GetInstance().EXP_Dic[this.stat.LEVEL + 1];
		if (this.PlayerUi)
		{
			this.PlayerUi.HP.value = stat.HP / (float)this.stat.HPMax;
			this.PlayerUi.HPInfo.text = this.stat.HP + " / " + this.stat.HPMax;
			this.PlayerUi.MP.value = stat.MP / (float)this.stat.MPMax;
			this.PlayerUi.MPInfo.text = this.stat.MP + " / " + this.stat.MPMax;
			this.PlayerUi.CheckWarningState();
			this.PlayerUi.CheckSKillButtonEnableByMP(false);
		}
	}

	/// <summary>
	/// Started by name. Shows the level-up UI under InGameMission for 2 s, then the notice with the
	/// new level, and hides the mission root again.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	private IEnumerator LevelupAlarm()
	{
		GameObject levelupSKillEffect = (GameObject)ResManager.Instance.Load("UI/UI_LevelUp");
		UINetManager.GetInstance().InGameMission.gameObject.SetActive(true);
		levelupSKillEffect.transform.parent = UINetManager.GetInstance().InGameMission.transform;
		levelupSKillEffect.transform.localScale = Vector3.one;
		levelupSKillEffect.transform.localPosition = Vector3.zero;
		SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_LEVELUP", base.gameObject.transform);
		yield return new WaitForSeconds(2f);
		UnityEngine.Object.Destroy(levelupSKillEffect);
		string msg = Data.GetString_MSG("STRING_MSG_NOTICE_LEVELUP_001");
		msg = string.Format(msg, this.stat.LEVEL);
		this.ShowInstanceMessgae(msg, false);
		UINetManager.GetInstance().InGameMission.gameObject.SetActive(false);
		yield break;
	}

	/// <summary>
	/// The drop box is chosen from this pawn's class and the killed NPC's group (column 16), and 0
	/// means no drop. A "Random" box rolls column 5 times over column 4 groups, starting at ID
	/// column 3.
	/// </summary>
	private void calDropItem(Pawn killedPawn)
	{
		List<string> npcStat = GAME.GetInstance().GetNPCStatByCode(killedPawn.CODE);
		int dropBoxIDByClass = GAME.GetInstance().ItemMgr.GetDropBoxIDByClass(this.CODE, int.Parse(npcStat[16]));
		if (dropBoxIDByClass == 0)
		{
			return;
		}
		List<string> dropBox = Data.GetInstance().Droup_Box_Dic[dropBoxIDByClass];
		if (dropBox[1] == "Random")
		{
			for (int i = 0; i < int.Parse(dropBox[5]); i++)
			{
				this.calDropProf(int.Parse(dropBox[3]), int.Parse(dropBox[4]), killedPawn.gameObject.transform.position);
			}
		}
	}

	/// <summary>
	/// One roll in [0, 1] is compared with running sums of column 8, read as parts per million; the
	/// first group whose sum reaches the roll wins. Example: weights 300000 and 500000 with a roll
	/// of 0.6 give 0.3 &lt; 0.6, then 0.8 ≥ 0.6, so the second group wins. If the sums never reach
	/// the roll, nothing drops.
	/// </summary>
	public void calDropProf(int nDropGroupStartID, int nDropGroupNum, Vector3 position)
	{
		float roll = 0f;
		float accumulated = 0f;
		int gold = 0;
		roll = UnityEngine.Random.Range(0f, 1f);
		for (int i = 0; i < nDropGroupNum; i++)
		{
			List<string> dropGroup = Data.GetInstance().Droup_Group_Dic[nDropGroupStartID + i];
			accumulated += float.Parse(dropGroup[8], CultureInfo.InvariantCulture) / 1000000f;
			if (accumulated >= roll)
			{
				if (dropGroup[2] == "Gold")
				{
					// The int overload of Random.Range excludes its maximum, so gold falls in
					// [column 6, column 7 + GOLD_VALUE). The result is then multiplied by (1 +
					// GOLD_PER / 100).
					gold = UnityEngine.Random.Range(int.Parse(dropGroup[6]), int.Parse(dropGroup[7]) + this.BUFF_Stat.GOLD_VALUE);
					gold = (int)(gold * (1f + this.BUFF_Stat.GOLD_PER / 100f));
					GAME.GetInstance().ItemMgr.DropGold += gold;
					// Vector3.zero marks a drop with no place in the world: gold is still added,
					// but no sound or coin appears.
					if (position != Vector3.zero)
					{
						SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_GOLD_BUYSELL", base.gameObject.transform);
					}
					if (OptionManager.Instance.QUALITY == QUALITY_CODE.HIGH && position != Vector3.zero)
					{
						GameObject coin = ObjectPoolMgr.GetInstance().Coin_Pool.pop();
						if (coin != null)
						{
							coin.transform.position = position;
							coin.SetActive(true);
						}
						// The popped coin is handed straight to the pool's return call after it is
						// positioned and activated.
						ObjectPoolMgr.GetInstance().ReturnObjectPool(OBJPOOL_TYPE.COIN, coin);
					}
				}
				if (dropGroup[2] == "Buff")
				{
					GameObject buffItem = null;
					// The int overload of Random.Range(1, 6) gives 1 to 5, which map to drop items
					// 1002 to 1006. In scenario mode with auto play on, the item is used at once.
					int buffType = UnityEngine.Random.Range(1, 6);
					if (buffType == 1)
					{
						buffItem = DropItem.Spawn(1002, position, -1, false, 0);
					}
					else if (buffType == 2)
					{
						buffItem = DropItem.Spawn(1003, position, -1, false, 0);
					}
					else if (buffType == 3)
					{
						buffItem = DropItem.Spawn(1004, position, -1, false, 0);
					}
					else if (buffType == 4)
					{
						buffItem = DropItem.Spawn(1005, position, -1, false, 0);
					}
					else if (buffType == 5)
					{
						buffItem = DropItem.Spawn(1006, position, -1, false, 0);
					}
					if (GAME.GetInstance().playMode == PLAY_MODE.SCENARIO && buffItem != null && this.PlayerUi.AutoOn.enabled)
					{
						buffItem.GetComponent<DropItem>().ForceUseItem(this.controller as PlayerController);
					}
				}
				return;
			}
		}
	}

	/// <summary>
	/// Unless the message is for a buff, the fifth buff icon slot is hidden so the message shows
	/// clearly. A null message or a missing PlayerUI does nothing.
	/// </summary>
	public void ShowInstanceMessgae(string msg, bool bforbuff = false)
	{
		if (msg != null && this.PlayerUi != null)
		{
			if (!bforbuff && this.PlayerUi.UIControl && this.PlayerUi.UIControl.BuffIcon)
			{
				this.PlayerUi.UIControl.BuffIcon.GetComponent<BuffIconControl>().BuffLIst[4].gameObject.SetActive(false);
			}
			if (this.PlayerUi.ImageMessageLabel)
			{
				this.PlayerUi.ImageMessageLabel.text = msg;
				this.PlayerUi.MessagePanelFadeout();
			}
		}
	}

	/// <summary>
	/// bDied makes this run once per death. NPCs notify their AutoPC, drop effects and buffs, pick
	/// a death blend, turn on root motion, play the death animation and are removed or returned to
	/// the pool through OnDestory. Players set mission flags, reset animator and debuff state, end
	/// fever, and then follow their mode: a resurrection popup, a dungeon failure, an expedition
	/// check, a tutorial slow-motion or a free-tutorial respawn.
	/// </summary>
	private void OnDie(CHAR_STATE prevState)
	{
		if (this.bDied)
		{
			return;
		}
		this.bDied = true;
		if (this.bNPC)
		{
			if (base.gameObject.GetComponent<AIController>().autoPC)
			{
				base.gameObject.GetComponent<AIController>().autoPC.notifyDie(base.gameObject.GetComponent<AIController>());
			}
			this.RemoveAttackEffect();
			this.BuffController.ClearAllBuffstate();
			// The int overload of Random.Range(0, 3) gives 0, 1 or 2, so the blend is 0, 0.5 or
			// 1.0. A pawn killed during a knockback or knockup clip uses 1.5.
			float dieBlend = UnityEngine.Random.Range(0, 3) * 0.5f;
			if (this.bDownDyingAnim)
			{
				AnimationInfo[] currentAnimationClipState = this.controller.ator.GetCurrentAnimationClipState(0);
				if (currentAnimationClipState[0].clip.name.Contains("knockback") || currentAnimationClipState[0].clip.name.Contains("knockup"))
				{
					dieBlend = 1.5f;
				}
			}
			// Lighter mass and some drag let a party-battle corpse settle. OnKnockBack and
			// OnKnockUp put back mass 100 and no drag.
			if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY && this.bNPC)
			{
				Rigidbody body = base.gameObject.GetComponent<Rigidbody>();
				body.mass = 1f;
				body.drag = 1f;
				body.angularDrag = 1f;
			}
			this.controller.ator.SetFloat(this.Hash_BC_Die, dieBlend);
			base.gameObject.GetComponent<AIController>().changeState(AI_STATE.DYING);
			base.gameObject.GetComponent<NavMeshAgent>().enabled = false;
			this.controller.ator.applyRootMotion = true;
			this.controller.ator.SetBool(this.Hash_bDie, true);
			this.controller.ator.SetTrigger(this.Hash_tDie);
			if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.SCENARIO)
			{
				if (ObjectPoolMgr.GetInstance().NPCPool && ObjectPoolMgr.GetInstance().NPCPool.FindNPCIndex(this.CODE) == -1)
				{
					NPCDirectionMgr.GetInstance().RemoveNPC(this);
				}
				else if (!ObjectPoolMgr.GetInstance().NPCPool)
				{
					NPCDirectionMgr.GetInstance().RemoveNPC(this);
				}
			}
			base.StartCoroutine(this.OnDestory(1f));
		}
		else
		{
			if (GAME.GetInstance().playMode == PLAY_MODE.GUERILLA || GAME.GetInstance().playMode == PLAY_MODE.SCENARIO || GAME.GetInstance().playMode == PLAY_MODE.RAID)
			{
				if (GAME.GetInstance().missionChecker.bMissionEnd)
				{
					return;
				}
				GAME.GetInstance().missionChecker.bCharDie = true;
			}
			// The death blend is 1 when the pawn died out of a knockback or knockup, and 0
			// otherwise.
			if (prevState == CHAR_STATE.KNOCK_BACK || prevState == CHAR_STATE.KNOCK_UP)
			{
				this.controller.ator.SetFloat(this.Hash_BC_Die, 1f);
			}
			else
			{
				this.controller.ator.SetFloat(this.Hash_BC_Die, 0f);
			}
			this.controller.ator.SetTrigger(this.Hash_tDie);
			this.controller.ator.SetBool(this.Hash_bDie, true);
			this.controller.ator.SetBool(this.Hash_tKnockUp, false);
			this.controller.ator.SetBool(this.Hash_tKnockBack, false);
			this.controller.ator.SetBool("tHit", false);
			this.controller.ator.SetBool("tStun", false);
			base.GetComponent<PlayerController>().ClearAllState(true, false, true);
			this.BuffController.ClearAllBuffstate();
			if (this.controller.AddRootDebuff)
			{
				this.controller.AddRootDebuff = false;
				this.controller.ator.applyRootMotion = true;
			}
			if (this.controller.MoveDebuff != 0f)
			{
				this.controller.MoveDebuff = 0f;
			}
			PlayerController playerController = this.controller as PlayerController;
			if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE && GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE && playerController.netPlayerType == NET_PLAYER.PEER)
			{
				base.StartCoroutine("DelayCheckDieMotion");
				NPCDirectionMgr.GetInstance().RemoveNPC(this);
				this.bUseDirectionMgr = false;
			}
			playerController.PlayerDie();
			if (this.InFeverTime)
			{
				this.FeverForceEnd();
			}
			if (GAME.GetInstance().playMode != PLAY_MODE.BATTLE && GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BOSS_FREE && GAME.GetInstance().playMode != PLAY_MODE.RAID && !GAME.GetInstance().IsPlayTutorial && GAME.GetInstance().playMode != PLAY_MODE.EXPEDITION && GAME.GetInstance().playMode != PLAY_MODE.ELITE && GAME.GetInstance().playMode != PLAY_MODE.LOAD_OF_MASTER && GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL && GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_1VS1_BOT)
			{
				// A popup is offered while deaths stay below the character count minus one, and
				// always when the account has one character. Example: with 3 characters, DieCount
				// 0 or 1 opens the popup and 2 ends the run through OnClickCancel.
				if (GAME.GetInstance().missionChecker.DieCount < GAME.GetInstance().accountInfo.stCharInfo.Count - 1 || GAME.GetInstance().accountInfo.stCharInfo.Count == 1)
				{
					base.StartCoroutine(this.delayedResurrectionPopup(2f, GAME.GetInstance().IsLogin));
				}
				else if (GAME.GetInstance().missionChecker.DieCount == GAME.GetInstance().accountInfo.stCharInfo.Count - 1)
				{
					this.OnClickCancel();
				}
			}
			else if (GAME.GetInstance().playMode == PLAY_MODE.RAID)
			{
				GAME.GetInstance().GetComponent<MissionChecker>().DieIntoDungeon(MissionChecker.DungeonType.BOSS_RAID, false);
			}
			else if (GAME.GetInstance().playMode == PLAY_MODE.EXPEDITION || GAME.GetInstance().playMode == PLAY_MODE.LOAD_OF_MASTER || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT)
			{
				if (!this.bDataPawn)
				{
					ExpeditionMgr.GetInstance().CheckDie(true);
				}
				else
				{
					ExpeditionMgr.GetInstance().CheckDie(false);
				}
			}
			else if (GAME.GetInstance().playMode == PLAY_MODE.ELITE)
			{
				GAME.GetInstance().GetComponent<MissionChecker>().DieIntoDungeon(MissionChecker.DungeonType.ELITE, false);
			}
			else if (GAME.GetInstance().IsPlayTutorial)
			{
				this.checkSlowDying();
			}
			else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL)
			{
				base.StartCoroutine("DelayCheckDieMotion");
				PCAISpawner[] spawners = UnityEngine.Object.FindObjectsOfType<PCAISpawner>();
				if (this.bDataPawn)
				{
					if (base.gameObject.GetComponent<PCAI>().nav.isActiveAndEnabled)
					{
						base.gameObject.GetComponent<PCAI>().nav.Stop();
					}
					base.gameObject.GetComponent<AutoPC>().setAuto(false);
					NPCDirectionMgr.GetInstance().RemoveNPC(this);
					this.bUseDirectionMgr = false;
					spawners[0].ReserectionAIPC(spawners[0].FindObjIndex(base.gameObject));
					NetClient.GetInstance().battleFreeHUD.battleUserInfoManager.addUserDeathCount(spawners[0].FindObjIndex(base.gameObject));
				}
				else
				{
					NetClient.GetInstance().battleFreeHUD.battleUserInfoManager.addUserDeathCount(7);
				}
			}
		}
	}

	/// <summary>
	/// Started by name. After 1 s, if the pawn is still dead but the animator is not in its class's
	/// die blend state, tDie is fired again.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	private IEnumerator DelayCheckDieMotion()
	{
		yield return new WaitForSeconds(1f);
		if (this.curState == CHAR_STATE.DIE)
		{
			AnimatorStateInfo info = this.controller.ator.GetCurrentAnimatorStateInfo(0);
			if (this.CODE == 1)
			{
				if (!info.IsName("Base Layer.gs_die_blend"))
				{
					this.controller.ator.SetTrigger(this.Hash_tDie);
				}
			}
			else if (this.CODE == 2)
			{
				if (!info.IsName("Base Layer.ds_die_blend"))
				{
					this.controller.ator.SetTrigger(this.Hash_tDie);
				}
			}
			else if (this.CODE == 3 && !info.IsName("Base Layer.tp_die_blend"))
			{
				this.controller.ator.SetTrigger(this.Hash_tDie);
			}
		}
		yield break;
	}

	/// <summary>
	/// WaitForSeconds runs on scaled time, so at timeScale 0.15 the 0.3 s wait lasts about 2 s of
	/// real time before time returns to normal and the tutorial moves on.
	/// </summary>
	private void checkSlowDying()
	{
		Time.timeScale = 0.15f;
		base.StartCoroutine(this.endSlowDie(0.3f));
	}

	private IEnumerator endSlowDie(float delay)
	{
		yield return new WaitForSeconds(delay);
		Time.timeScale = 1f;
		PlayTutorial[] ais = UnityEngine.Object.FindObjectsOfType<PlayTutorial>();
		ais[0].DoNextScript();
		yield break;
	}

	public void OpenReserrectionPopup()
	{
		base.StartCoroutine(this.delayedResurrectionPopup(0.1f, GAME.GetInstance().IsLogin));
	}

	/// <summary>
	/// While a camera path runs, the popup is only noted in bNeedDiepopupOpen. Otherwise the game
	/// is paused with timeScale 0, the popup is parented under the mission UI when logged in or the
	/// 2D UI root when not, and its return button calls OnClickCancel. Only logged-in players get
	/// the resurrection button, which also stops the stage timer.
	/// </summary>
	private IEnumerator delayedResurrectionPopup(float fTime, bool bLogin)
	{
		yield return new WaitForSeconds(fTime);
		if (this.CamPathDoing)
		{
			this.bNeedDiepopupOpen = true;
			yield break;
		}
		if ((GAME.GetInstance().playMode == PLAY_MODE.GUERILLA || GAME.GetInstance().playMode == PLAY_MODE.SCENARIO || GAME.GetInstance().playMode == PLAY_MODE.RAID) && GAME.GetInstance().missionChecker.bMissionEnd)
		{
			yield break;
		}
		Time.timeScale = 0f;
		this.DiePopup = (GameObject)ResManager.Instance.Load("UI/UI_IngameDie");
		if (bLogin)
		{
			base.gameObject.GetComponent<PlayerUI>().MissionUI.SetActive(true);
			// The mission root hides itself until something is shown under it.
			UINetManager.GetInstance().InGameMission.gameObject.SetActive(true);
			this.DiePopup.transform.parent = UINetManager.GetInstance().InGameMission.transform.GetChild(0).transform;
		}
		else
		{
			this.DiePopup.transform.parent = GameObject.Find("UI Root (2D)").transform;
		}
		this.DiePopup.transform.localPosition = Vector3.zero;
		this.DiePopup.transform.localScale = Vector3.one;
		this.DiePopup.GetComponent<DiePopupControl>().InitDiePopup(true);
		this.DiePopup.GetComponent<DiePopupControl>().ReturnBtn.GetComponent<UIButton>().SetFunction(new EventDelegate.Callback(this.OnClickCancel));
		if (bLogin)
		{
			this.DiePopup.GetComponent<DiePopupControl>().SetResurrectionBtn();
			if (GAME.GetInstance().StageID > 0)
			{
				GAME.GetInstance().GetComponent<MissionChecker>().bCounttime = false;
			}
		}
		yield break;
	}

	public void tagResurrection(Vector3 spawnPos)
	{
	}

	/// <summary>
	/// Brings a player back where they stand. CODE 1 plays "gs_idle" and every other class
	/// "ds_idle". RESURRECTION refills HP and MP through OnResurrection. bDied is cleared after the
	/// state change, and five skill cooldowns are reset.
	/// </summary>
	public void directResurrection(Vector3 spawnPos)
	{
		GAME.GetInstance().missionChecker.IsResurrection = true;
		GAME.GetInstance().missionChecker.bCharDie = false;
		base.gameObject.transform.position = spawnPos;
		if (this.CODE == 1)
		{
			this.controller.ator.Play("gs_idle");
		}
		else
		{
			this.controller.ator.Play("ds_idle");
		}
		this.changePawnState(CHAR_STATE.RESURRECTION);
		this.bDied = false;
		if (this.PlayerUi.UIControl)
		{
			for (int i = 0; i < 5; i++)
			{
				this.PlayerUi.ResetCooltime(i, true);
			}
			this.PlayerUi.CheckSKillButtonEnableByMP(true);
			this.PlayerUi.CheckWarningState();
		}
	}

	public void autoResurrection(float delay, Vector3 spawnPos)
	{
		base.StartCoroutine(this.CoReadyToResurrection(delay, spawnPos));
	}

	/// <summary>
	/// Same revival as directResurrection after a delay, with a rebirth effect. An owning net
	/// player sends its HPMax and position to the server. A remote player in free battle, or in
	/// guild-team battle by team, is registered again with NPCDirectionMgr. In a stage the timer
	/// restarts, and the boss HUD is rebuilt, with its HP set one frame later.
	/// </summary>
	public IEnumerator CoReadyToResurrection(float delay, Vector3 spawnPos)
	{
		yield return new WaitForSeconds(delay);
		base.gameObject.transform.position = spawnPos;
		if (this.CODE == 1)
		{
			this.controller.ator.Play("gs_idle");
		}
		else
		{
			this.controller.ator.Play("ds_idle");
		}
		this.changePawnState(CHAR_STATE.RESURRECTION);
		this.bDied = false;
		if (this.PlayerUi != null)
		{
			for (int i = 0; i < 5; i++)
			{
				this.PlayerUi.ResetCooltime(i, true);
			}
			this.PlayerUi.CheckSKillButtonEnableByMP(false);
			this.PlayerUi.CheckWarningState();
			if (this.PlayerUi.MissionUI != null)
			{
				this.PlayerUi.MissionUI.SetActive(false);
			}
		}
		this.showEffectBy("effect/EF_Cmm_all_Rebirth_r", 1f);
		PlayerController pc = this.controller as PlayerController;
		if (pc.netPlayerType == NET_PLAYER.OWNER)
		{
			NetClient.GetInstance().SendResurrection(this.stat.HPMax, spawnPos);
		}
		else if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE && GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE)
		{
			NPCDirectionMgr.GetInstance().AddNPC(this, false);
			this.bUseDirectionMgr = true;
		}
		else if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE && GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_GUILD_TEAM && this.bNetPlayer)
		{
			if (GAME.GetInstance().Player.teamType == this.teamType)
			{
				NPCDirectionMgr.GetInstance().AddNPC(this, true);
			}
			else
			{
				NPCDirectionMgr.GetInstance().AddNPC(this, false);
			}
			this.bUseDirectionMgr = true;
		}
		if (GAME.GetInstance().StageID > 0)
		{
			GAME.GetInstance().GetComponent<MissionChecker>().bCounttime = true;
		}
		if (GAME.GetInstance().playMode == PLAY_MODE.GUERILLA || GAME.GetInstance().StageID > 0)
		{
			if (GAME.GetInstance().GetComponent<MissionChecker>().ScenarioBoss != null)
			{
				string name = Data.GetString_NAMING(Data.GetInstance().NPC_Dic[GAME.GetInstance().GetComponent<MissionChecker>().ScenarioBoss.CODE][0]);
				GAME.GetInstance().Player.PlayerUi.spawnBossInfo(name, Data.GetInstance().NPC_Dic[GAME.GetInstance().GetComponent<MissionChecker>().ScenarioBoss.CODE][5]);
				yield return new WaitForEndOfFrame();
				GAME.GetInstance().Player.PlayerUi.BossHP(GAME.GetInstance().GetComponent<MissionChecker>().ScenarioBoss.stat.HP / float.Parse(Data.GetInstance().NPC_Dic[GAME.GetInstance().GetComponent<MissionChecker>().ScenarioBoss.CODE][6], CultureInfo.InvariantCulture));
			}
		}
		yield break;
	}

	/// <summary>
	/// Setting localPosition before a parent exists sets the world position, and parenting keeps
	/// it, so the effect sits at the pawn. A Projector on the effect takes scale as its
	/// orthographic size.
	/// </summary>
	public void showEffectBy(string prefabPath, float scale = 1f)
	{
		GameObject effect = (GameObject)ResManager.Instance.Load(prefabPath);
		effect.transform.localPosition = base.gameObject.transform.position;
		effect.transform.parent = base.gameObject.transform;
		if (effect.GetComponent<Projector>() != null)
		{
			effect.GetComponent<Projector>().orthographicSize = scale;
		}
	}

	/// <summary>
	/// Puts time back to normal, schedules removal of this pawn, banks the running combo, restores
	/// the selected character index, and sends the scenario or guerilla result with the combo
	/// totals, or fails the raid.
	/// </summary>
	public void OnClickCancel()
	{
		Time.timeScale = 1f;
		base.StartCoroutine(this.OnDestory(1f));
		if (this.DiePopup != null)
		{
			UnityEngine.Object.DestroyImmediate(this.DiePopup);
		}
		this.AccumulatedComboCount += this.ComboState.ComboCount;
		if (this.MaxComboCount < this.ComboState.ComboCount)
		{
			this.MaxComboCount = this.ComboState.ComboCount;
		}
		GAME.GetInstance().accountInfo.nSelectedCharIndex = GAME.GetInstance().SelectedCharIndexBackup;
		if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.SCENARIO)
		{
			UINetManager.GetInstance().RequestMissionResult(GAME.CurrentAID, GAME.GetInstance().missionChecker.EngageCID, GAME.GetInstance().WorldID, GAME.GetInstance().StageID, GAME.GetInstance().GetComponent<MissionChecker>().GetGradeKillCnt(), 0, 0, 0, 0, this.MaxComboCount, this.AccumulatedComboCount, (!GAME.GetInstance().missionChecker.BoostUseCheck[0]) ? 0 : 1, (!GAME.GetInstance().missionChecker.BoostUseCheck[1]) ? 0 : 1, (!GAME.GetInstance().missionChecker.BoostUseCheck[2]) ? 0 : 1, (int)GAME.GetInstance().missionChecker.fStagePlayTime, GAME.GetInstance().GetComponent<MissionChecker>().DestroyedObj, false);
		}
		else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.GUERILLA)
		{
			int territoryIDByStageID = int.Parse(Data.GetInstance().Mission_World_Dic[GAME.GetInstance().WorldID][13]);
			UINetManager.GetInstance().RequestGuerrillaResult(GAME.CurrentAID, GAME.GetInstance().missionChecker.EngageCID, territoryIDByStageID, GAME.GetInstance().WorldID, GAME.GetInstance().missionChecker.GetGradeKillCnt(), 0, 0, this.MaxComboCount, this.AccumulatedComboCount, (!GAME.GetInstance().missionChecker.BoostUseCheck[0]) ? 0 : 1, (!GAME.GetInstance().missionChecker.BoostUseCheck[1]) ? 0 : 1, (!GAME.GetInstance().missionChecker.BoostUseCheck[2]) ? 0 : 1, (int)GAME.GetInstance().missionChecker.fStagePlayTime, false);
		}
		else if (GAME.GetInstance().playMode == PLAY_MODE.RAID)
		{
			GAME.GetInstance().GetComponent<MissionChecker>().DieIntoDungeon(MissionChecker.DungeonType.BOSS_RAID, false);
		}
	}

	/// <summary>
	/// StopCoroutine(string) stops only coroutines started with the string overload, so these names
	/// must match the ones passed to StartCoroutine.
	/// </summary>
	public void ClearAllKnockState()
	{
		base.StopCoroutine("ForceStateNormal");
		base.StopCoroutine("CheckDieForKnockUp");
		base.StopCoroutine("ReleaseKnockup");
		base.StopCoroutine("CheckDieForKnockback");
		base.StopCoroutine("ReleaseKnockback");
	}

	/// <summary>
	/// An NPC whose table allows knockback gets mass 100 and no drag again, a random knockback
	/// blend of 0, 0.5 or 1.0, and root motion unless rooted. A player has its controller state
	/// cleared and bKnock set. Either way death now waits for the knock, and a 3 s fail-safe
	/// returns the pawn to NORMAL.
	/// </summary>
	private void OnKnockBack()
	{
		if (this.bNPC)
		{
			if (this.npcData.EnableKnockBack)
			{
				Rigidbody body = base.gameObject.GetComponent<Rigidbody>();
				body.mass = 100f;
				body.drag = 0f;
				body.angularDrag = 0f;
				float knockbackBlend = UnityEngine.Random.Range(0, 3) * 0.5f;
				this.controller.ator.SetFloat(this.Hash_BC_Knockback, knockbackBlend);
				if (!this.controller.AddRootDebuff)
				{
					this.controller.ator.applyRootMotion = true;
				}
				this.controller.ator.SetTrigger(this.Hash_tKnockBack);
				base.StartCoroutine("CheckDieForKnockback");
				this.RemoveAttackEffect();
			}
		}
		else
		{
			base.gameObject.GetComponent<PlayerController>().ClearAllState(false, false, false);
			this.controller.ator.SetBool("tHit", false);
			this.controller.ator.SetBool("bKnock", true);
			this.controller.ator.SetTrigger(this.Hash_tKnockBack);
			base.StartCoroutine("CheckDieForKnockback");
		}
		this.NeedCheckDieForKnock = true;
		base.StartCoroutine("ForceStateNormal", CHAR_STATE.KNOCK_BACK);
	}

	/// <summary>
	/// Started by name. After 3 s, the pawn returns to NORMAL only if it is still in the knock
	/// state that started this coroutine and is not dead. NORMAL or ELECTRIC then get control back,
	/// and NORMAL its skills.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	private IEnumerator ForceStateNormal(CHAR_STATE state)
	{
		yield return new WaitForSeconds(3f);
		if (this.curState == CHAR_STATE.DIE)
		{
			yield break;
		}
		if (this.curState == state)
		{
			this.changePawnState(CHAR_STATE.NORMAL);
		}
		if (this.curState == CHAR_STATE.NORMAL || this.curState == CHAR_STATE.ELECTRIC)
		{
			if (!this.bCanControl)
			{
				this.bCanControl = true;
			}
		}
		if (this.curState == CHAR_STATE.NORMAL && !this.bCanUseSkill)
		{
			this.bCanUseSkill = true;
		}
		yield break;
	}

	/// <summary>
	/// Same shape as OnKnockBack, with the knockup trigger and no random blend.
	/// </summary>
	private void OnKnockUp()
	{
		if (this.bNPC)
		{
			if (this.npcData.EnableKnockUp)
			{
				Rigidbody body = base.gameObject.GetComponent<Rigidbody>();
				body.mass = 100f;
				body.drag = 0f;
				body.angularDrag = 0f;
				if (!this.controller.AddRootDebuff)
				{
					this.controller.ator.applyRootMotion = true;
				}
				this.controller.ator.SetTrigger(this.Hash_tKnockUp);
				base.StartCoroutine("CheckDieForKnockUp");
				this.RemoveAttackEffect();
			}
		}
		else
		{
			base.gameObject.GetComponent<PlayerController>().ClearAllState(false, false, false);
			this.controller.ator.SetBool("tHit", false);
			this.controller.ator.SetBool("bKnock", true);
			this.controller.ator.SetTrigger(this.Hash_tKnockUp);
			// Started from the IEnumerator, unlike the NPC branch, so ClearAllKnockState's
			// StopCoroutine by name does not reach this instance.
			base.StartCoroutine(this.CheckDieForKnockUp());
		}
		this.NeedCheckDieForKnock = true;
		base.StartCoroutine("ForceStateNormal", CHAR_STATE.KNOCK_UP);
	}

	/// <summary>
	/// Waits until the animator enters this pawn's knockup state, then until it is about 80%
	/// through. It then starts the stand-up release, lets the controller run the deferred death
	/// check, and clears NeedCheckDieForKnock. A player whose bKnock is already false returns at
	/// once.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	private IEnumerator CheckDieForKnockUp()
	{
		string name = null;
		if (this.bNPC)
		{
			name = "Base Layer.KnockUp";
		}
		else if (this.CODE == 1)
		{
			name = "Base Layer.gs_knockup";
		}
		else if (this.CODE == 2)
		{
			name = "Base Layer.ds_knockup";
		}
		else if (this.CODE == 3)
		{
			name = "Base Layer.tp_knockup";
		}
		if (!this.bNPC && !this.controller.ator.GetBool("bKnock"))
		{
			yield break;
		}
		AnimatorStateInfo info;
		do
		{
			info = this.controller.ator.GetCurrentAnimatorStateInfo(0);
			yield return new WaitForEndOfFrame();
		}
		while (!info.IsName(name));
		// Adding one frame's deltaTime ends the wait a frame early. Example: normalizedTime 0.78
		// plus deltaTime 0.03 gives 0.81, which is at least 0.8, so the loop ends.
		while (info.normalizedTime + float.Epsilon + Time.deltaTime < 0.8f)
		{
			info = this.controller.ator.GetCurrentAnimatorStateInfo(0);
			yield return new WaitForEndOfFrame();
		}
		base.StartCoroutine("ReleaseKnockup");
		this.controller.checkDieForKnock();
		this.NeedCheckDieForKnock = false;
		yield break;
	}

	/// <summary>
	/// Waits until the stand-up clip plays; if some other clip plays first, tKnockUp is fired again
	/// once. It then sends a stop for this client's own pawn, or for a flagged NPC sends its
	/// position once and makes it kinematic. After the stand-up reaches about 80%, it releases the
	/// knockup state through the controller.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	private IEnumerator ReleaseKnockup()
	{
		string animName = null;
		bool count = false;
		if (this.bNPC)
		{
			animName = this.npcData.WEAPON_TYPE + "_standup";
		}
		else if (this.CODE == 1)
		{
			animName = "gs_standup";
		}
		else if (this.CODE == 2)
		{
			animName = "ds_standup";
		}
		else if (this.CODE == 3)
		{
			animName = "tp_standup";
		}
		if (!this.bNPC && !this.controller.ator.GetBool("bKnock"))
		{
			yield break;
		}
		AnimationInfo[] info;
		do
		{
			info = this.controller.ator.GetCurrentAnimationClipState(0);
			if (!info[0].clip.name.Contains("knockup") && !info[0].clip.name.Contains("standup") && !count)
			{
				count = true;
				this.controller.ator.SetTrigger(this.Hash_tKnockUp);
			}
			yield return new WaitForEndOfFrame();
		}
		while (info[0].clip.name != animName);
		if (!this.bNPC)
		{
			PlayerController playerController = this.controller as PlayerController;
			if (playerController.netPlayerType == NET_PLAYER.OWNER && NetClient.GetInstance().myPlayer != null && NetClient.GetInstance().myPlayer.pawn == this)
			{
				NetClient.GetInstance().SendStop();
			}
		}
		else if (this.bNeedSendPos)
		{
			NetClient.GetInstance().SendNPCPos(this);
			this.bNeedSendPos = false;
			Rigidbody body = base.gameObject.GetComponent<Rigidbody>();
			body.isKinematic = true;
		}
		AnimatorStateInfo stateinfo = this.controller.ator.GetCurrentAnimatorStateInfo(0);
		while (stateinfo.normalizedTime + float.Epsilon + Time.deltaTime < 0.8f)
		{
			stateinfo = this.controller.ator.GetCurrentAnimatorStateInfo(0);
			yield return new WaitForEndOfFrame();
		}
		if (!this.bNPC && base.gameObject.GetComponent<AutoPC>())
		{
			base.gameObject.GetComponent<AutoPC>().KnockProcess();
		}
		this.controller.releaseKnockUpState();
		yield break;
	}

	/// <summary>
	/// Sets bknockCollisionFlag and waits until the current clip is no longer a knockback clip. It
	/// then waits for about 80% of the next state before starting the release and the deferred
	/// death check.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	private IEnumerator CheckDieForKnockback()
	{
		if (!this.bNPC && !this.controller.ator.GetBool("bKnock"))
		{
			yield break;
		}
		this.bknockCollisionFlag = true;
		AnimationInfo[] aniinfo;
		do
		{
			aniinfo = this.controller.ator.GetCurrentAnimationClipState(0);
			yield return new WaitForEndOfFrame();
		}
		while (aniinfo[0].clip.name.Contains("knockback"));
		AnimatorStateInfo info = this.controller.ator.GetCurrentAnimatorStateInfo(0);
		while (info.normalizedTime + float.Epsilon + Time.deltaTime < 0.8f)
		{
			info = this.controller.ator.GetCurrentAnimatorStateInfo(0);
			yield return new WaitForEndOfFrame();
		}
		base.StartCoroutine("ReleaseKnockback");
		this.controller.checkDieForKnock();
		this.NeedCheckDieForKnock = false;
		yield break;
	}

	/// <summary>
	/// Same flow as ReleaseKnockup. A flagged NPC also disables the knockback collider and becomes
	/// kinematic. If it ended more than 2 units above or below the player, it snaps back to
	/// KnockPosbackup before its position is sent, and it is checked again 0.5 s later. Only data
	/// pawns run the AutoPC knock step here.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	private IEnumerator ReleaseKnockback()
	{
		string animName = null;
		bool count = false;
		if (this.bNPC)
		{
			animName = this.npcData.WEAPON_TYPE + "_standup";
		}
		else if (this.CODE == 1)
		{
			animName = "gs_standup";
		}
		else if (this.CODE == 2)
		{
			animName = "ds_standup";
		}
		else if (this.CODE == 3)
		{
			animName = "tp_standup";
		}
		if (!this.bNPC && !this.controller.ator.GetBool("bKnock"))
		{
			yield break;
		}
		AnimationInfo[] info;
		do
		{
			info = this.controller.ator.GetCurrentAnimationClipState(0);
			if (!info[0].clip.name.Contains("knockback") && !info[0].clip.name.Contains("standup") && !count)
			{
				count = true;
				this.controller.ator.SetTrigger(this.Hash_tKnockBack);
			}
			yield return new WaitForEndOfFrame();
		}
		while (info[0].clip.name != animName);
		if (!this.bNPC)
		{
			PlayerController playerController = this.controller as PlayerController;
			if (playerController.netPlayerType == NET_PLAYER.OWNER && NetClient.GetInstance().myPlayer != null && NetClient.GetInstance().myPlayer.pawn == this)
			{
				NetClient.GetInstance().SendStop();
			}
		}
		else if (this.bNeedSendPos)
		{
			this.KnockbackCheckCollider.enabled = false;
			this.bNeedSendPos = false;
			Rigidbody body = base.gameObject.GetComponent<Rigidbody>();
			body.isKinematic = true;
			float posYGap = base.gameObject.transform.position.y - GAME.GetInstance().Player.transform.position.y;
			if (posYGap < 0f)
			{
				posYGap *= -1f;
			}
			if (posYGap > 2f)
			{
				base.gameObject.transform.position = this.KnockPosbackup;
			}
			NetClient.GetInstance().SendNPCPos(this);
			base.StartCoroutine("DelayCheckYPos");
		}
		AnimatorStateInfo stateinfo = this.controller.ator.GetCurrentAnimatorStateInfo(0);
		while (stateinfo.normalizedTime + float.Epsilon + Time.deltaTime < 0.8f)
		{
			stateinfo = this.controller.ator.GetCurrentAnimatorStateInfo(0);
			yield return new WaitForEndOfFrame();
		}
		if (!this.bNPC && base.gameObject.GetComponent<AutoPC>() && this.bDataPawn)
		{
			base.gameObject.GetComponent<AutoPC>().KnockProcess();
		}
		this.controller.releaseKnockBackState();
		yield break;
	}

	/// <summary>
	/// Repeats the 2-unit height check 0.5 s after the position was sent and snaps the NPC back to
	/// KnockPosbackup when it is still too far above or below.
	/// </summary>
	private IEnumerator DelayCheckYPos()
	{
		yield return new WaitForSeconds(0.5f);
		float posYGap = base.gameObject.transform.position.y - GAME.GetInstance().Player.transform.position.y;
		if (posYGap < 0f)
		{
			posYGap *= -1f;
		}
		if (posYGap > 2f)
		{
			base.gameObject.transform.position = this.KnockPosbackup;
		}
		yield break;
	}

	/// <summary>
	/// Virtual so a subclass can hold the SPAWNING state. The default leaves SPAWNING at once.
	/// </summary>
	public virtual void OnSpawning()
	{
		this.changePawnState(CHAR_STATE.NORMAL);
	}

	/// <summary>
	/// Refills HP and MP and starts the 3 s resurrection window. In networked battle (not 1vs1-bot)
	/// only this client's own pawn turns off the grayscale camera effect, while bDie is cleared for
	/// any pawn; in other modes the effect is simply turned off.
	/// </summary>
	private void OnResurrection()
	{
		this.fillHP(1f);
		this.fillMP(1f);
		base.StartCoroutine(this.DoResurrection());
		if (Camera.main.GetComponentInChildren<GrayscaleEffect>())
		{
			if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE && GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_1VS1_BOT)
			{
				if (NetClient.GetInstance().myPlayer.pawn == this)
				{
					Camera.main.GetComponentInChildren<GrayscaleEffect>().enabled = false;
				}
				this.controller.ator.SetBool(this.Hash_bDie, false);
			}
			else
			{
				Camera.main.GetComponentInChildren<GrayscaleEffect>().enabled = false;
			}
		}
	}

	/// <summary>
	/// The fill is truncated: 0.5 of 1001 gives 500. Without PlayerUI, the overhead bar is set to
	/// full before the usual refresh.
	/// </summary>
	private void fillHP(float per)
	{
		this.stat.HP = (int)(stat.HPMax * per);
		if (this.PlayerUi)
		{
			this.PlayerUi.HP.value = stat.HP / (float)this.stat.HPMax;
			this.PlayerUi.HPInfo.text = this.stat.HP + " / " + this.stat.HPMax;
		}
		else if (this.CharacterUI)
		{
			this.CharacterUI.SetHP(1f);
			this.updateHPOfUI_Character();
		}
	}

	private void fillMP(float per)
	{
		this.stat.MP = (int)(stat.MPMax * per);
		if (this.PlayerUi)
		{
			this.PlayerUi.MP.value = stat.MP / (float)this.stat.MPMax;
			this.PlayerUi.MPInfo.text = this.stat.MP + " / " + this.stat.MPMax;
		}
	}

	/// <summary>
	/// Clears player state and buffs, leaves the pawn 3 s in RESURRECTION, then sets NORMAL, clears
	/// bDie and wakes nearby standby AIs.
	/// </summary>
	private IEnumerator DoResurrection()
	{
		PlayerController pc = this.controller as PlayerController;
		if (pc)
		{
			pc.ClearAllState(false, false, false);
			this.BuffController.ClearAllBuffstate();
		}
		yield return new WaitForSeconds(3f);
		this.changePawnState(CHAR_STATE.NORMAL);
		this.controller.ator.SetBool(this.Hash_bDie, false);
		this.notifyResurrection();
		yield break;
	}

	/// <summary>
	/// Mask 1024 has only bit 10 set, the layer setLayerForShadow gives pawns. AIs within 30 units
	/// that are in STANDBY are told the player is back.
	/// </summary>
	private void notifyResurrection()
	{
		LayerMask mask = 1024;
		Collider[] colliders = Physics.OverlapSphere(base.transform.position, 30f, mask);
		foreach (Collider collider in colliders)
		{
			AIController aiController = collider.gameObject.GetComponentInChildren<AIController>();
			if (aiController && aiController.curAIState == AI_STATE.STANDBY)
			{
				aiController.notifyResurrection(this.controller);
			}
		}
	}

	/// <summary>
	/// An NPC the pool knows is returned to the pool after 2 s instead of being destroyed, and
	/// delay is not used on that path. Otherwise weapons are destroyed after 1 s, and after delay
	/// the damage labels and HP gauge go. A tutorial scenario boss is kept. Tree objects lose only
	/// their physics. Grade 5 and up wait 1 s more, slow down and go after 1.7 s; other non-grade-1
	/// NPCs go after 2 s; grade 1 NPCs and players go after 1.5 s.
	/// </summary>
	private IEnumerator OnDestory(float delay)
	{
		if (ObjectPoolMgr.GetInstance().NPCPool && ObjectPoolMgr.GetInstance().NPCPool.FindNPCIndex(this.CODE) != -1)
		{
			this.bUseDirectionMgr = false;
			yield return new WaitForSeconds(2f);
			this.BuffController.ClearAllBuffstate();
			base.StartCoroutine(this.CharacterUI.DelayDestroyHPGage());
			ObjectPoolMgr.GetInstance().ReturnNPC(ObjectPoolMgr.GetInstance().NPCPool.FindNPCIndex(this.CODE), base.gameObject);
			yield break;
		}
		if (this.controller.weapon)
		{
			UnityEngine.Object.Destroy(this.controller.weapon.gameObject, 1f);
		}
		if (this.controller.subWeapon)
		{
			UnityEngine.Object.Destroy(this.controller.subWeapon.gameObject, 1f);
		}
		yield return new WaitForSeconds(delay);
		UnityEngine.Object.Destroy(this.CharacterUI.DotDmg);
		UnityEngine.Object.Destroy(this.CharacterUI.AddDmg);
		base.StartCoroutine(this.CharacterUI.DelayDestroyHPGage());
		if (TutorialManager.GetInstance().m_bIsTutorial && GAME.GetInstance().missionChecker.ScenarioBoss != null && GAME.GetInstance().missionChecker.ScenarioBoss.CODE == this.CODE)
		{
			if (this.bNPC && base.gameObject.GetComponent<AIController>().ForTree)
			{
				UnityEngine.Object.Destroy(base.gameObject.collider);
				if (base.gameObject.rigidbody != null)
				{
					UnityEngine.Object.Destroy(base.gameObject.rigidbody);
				}
			}
			yield break;
		}
		if (this.bNPC && base.gameObject.GetComponent<AIController>().ForTree)
		{
			UnityEngine.Object.Destroy(base.gameObject.collider);
			if (base.gameObject.rigidbody != null)
			{
				UnityEngine.Object.Destroy(base.gameObject.rigidbody);
			}
		}
		else if (this.bNPC && int.Parse(Data.GetInstance().NPC_Dic[this.CODE][4]) >= 5)
		{
			yield return new WaitForSeconds(1f);
			if (base.gameObject.rigidbody != null)
			{
				base.gameObject.rigidbody.drag = 15f;
			}
			UnityEngine.Object.Destroy(base.gameObject.collider);
			UnityEngine.Object.Destroy(this.controller.gameObject, 1.7f);
		}
		else if (this.bNPC && int.Parse(Data.GetInstance().NPC_Dic[this.CODE][4]) != 1)
		{
			UnityEngine.Object.Destroy(base.gameObject.collider);
			if (base.gameObject.rigidbody != null)
			{
				UnityEngine.Object.Destroy(base.gameObject.rigidbody);
			}
			UnityEngine.Object.Destroy(this.controller.gameObject, 2f);
		}
		else
		{
			UnityEngine.Object.Destroy(base.gameObject.collider);
			if (base.gameObject.rigidbody != null)
			{
				UnityEngine.Object.Destroy(base.gameObject.rigidbody);
			}
			UnityEngine.Object.Destroy(this.controller.gameObject, 1.5f);
		}
		yield break;
	}

	/// <summary>
	/// With a nonzero skill, the skill ID comes from the soul group's evolution data, or from
	/// column 53. SkillAp = base × (1 + group percent / 100) + group flat buff, with the group
	/// taken from column 6. "Cal2" skills add a second coefficient × RelationPoint. Example: base
	/// 200, 10%, flat 5, coefficient 30, RelationPoint 3 gives 220 + 90 + 5 = 315. Zero clears the
	/// skill, its hit list and the animator sequence.
	/// </summary>
	public void SetSkillIndex(int nSkillIndex, int nSoulLevel = 1, int nSoulGroupID = 0, int nSoulStarLevel = 0)
	{
		this.nUseSkillIndex = nSkillIndex;
		this.nUseSoulLevel = nSoulLevel;
		if (nSkillIndex != 0)
		{
			List<string> skillData = Data.GetInstance().SKILL_Dic[this.nUseSkillIndex];
			int skillID = 0;
			if (nSoulGroupID > 0)
			{
				skillID = int.Parse(GAME.GetInstance().SoulMgr.GetEvolutionData(nSoulGroupID, 1)[2]);
			}
			if (skillID == 0)
			{
				skillID = int.Parse(skillData[53]);
			}
			List<string> skillLevelData = GAME.GetInstance().SoulMgr.GetSkillLevelData(skillID, nSoulLevel);
			if (skillLevelData != null)
			{
				float[] skillAddStat = GAME.GetInstance().SoulMgr.GetSkillAddStat(skillID, nSoulLevel, this.CODE, this.bNPC);
				this.SkillAp = skillAddStat[0] * (1f + this.GetSkillBuffPercent("SkillAP", int.Parse(skillData[6])) / 100f) + this.GetSkillBuffValue("SkillAP", int.Parse(skillData[6]));
				if (this.bNPC)
				{
					this.setNPCSkillData(skillData);
				}
				else if (skillData[36].Equals("Cal2"))
				{
					this.SkillAp = skillAddStat[0] * (1f + this.GetSkillBuffPercent("SkillAP", int.Parse(skillData[6])) / 100f) + skillAddStat[1] * RelationPoint + this.GetSkillBuffValue("SkillAP", int.Parse(skillData[6]));
				}
			}
			this.controller.ator.SetInteger(this.Hash_nSequenceNum, int.Parse(skillData[13]));
		}
		else
		{
			this.SkillAp = 0f;
			this.nChargingStep = 0;
			this.InUseSkillHitList.Clear();
			this.controller.ator.SetInteger(this.Hash_nSequenceNum, -1);
		}
	}

	/// <summary>
	/// Multiplies SkillAp by column 46 + nChargingStep, so repeated calls compound. Example: 315 at
	/// step 2 with a factor of 1.5 gives 472.5.
	/// </summary>
	public void SetChargingStepAP()
	{
		if (this.nUseSkillIndex != 0)
		{
			List<string> skillData = Data.GetInstance().SKILL_Dic[this.nUseSkillIndex];
			this.SkillAp *= float.Parse(skillData[46 + this.nChargingStep], CultureInfo.InvariantCulture);
		}
	}

	private void setNPCSkillData(List<string> skillData)
	{
		AIController aicontroller = this.controller as AIController;
		if (aicontroller)
		{
			aicontroller.attackRadius = float.Parse(skillData[30], CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// Type 1 adds "_S" (start) and type 2 adds "_E" (end). In low-quality battle a "_low" variant
	/// under Pvp_Lowop is tried first. Example: "EF_X" with type 1 loads
	/// "effect/Pvp_Lowop/EF_X_S_low", falling back to "effect/EF_X_S".
	/// </summary>
	public GameObject GetEffectObj(string prefebName, int nEffectType = 0)
	{
		GameObject effect = null;
		if (nEffectType == 1)
		{
			prefebName += "_S";
		}
		else if (nEffectType == 2)
		{
			prefebName += "_E";
		}
		if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE && OptionManager.Instance.QUALITY == QUALITY_CODE.LOW)
		{
			effect = (GameObject)ResManager.Instance.Load("effect/Pvp_Lowop/" + prefebName + "_low");
			if (effect == null)
			{
				effect = (GameObject)ResManager.Instance.Load("effect/" + prefebName);
			}
		}
		else
		{
			effect = (GameObject)ResManager.Instance.Load("effect/" + prefebName);
		}
		return effect;
	}

	/// <summary>
	/// Combo attacks (10001–10005, 20001–20005) use the pooled trail instead of a prefab. Other
	/// skills use the column 15 effect, else column 17, else nothing. Type 1 attaches to Prop1,
	/// with a second copy on Prop2 for dual-weapon NPCs; other types attach to the root. The name
	/// is kept so RemoveAttackEffect can find it.
	/// </summary>
	public void addStartEffect(int nEffectType)
	{
		if ((this.nUseSkillIndex > 10000 && this.nUseSkillIndex < 10006) || (this.nUseSkillIndex > 20000 && this.nUseSkillIndex < 20006))
		{
			ObjectPoolMgr.GetInstance().addtrail(this.nUseSkillIndex, base.transform, true, this.TrailEffectIndex);
			return;
		}
		if (this.nUseSkillIndex != 0)
		{
			GameObject mainEffect;
			GameObject subEffect = null;
			List<string> skillData = Data.GetInstance().SKILL_Dic[this.nUseSkillIndex];
			bool dualEffect = false;
			if (this.bNPC)
			{
				string weaponType = Data.GetInstance().NPC_Dic[this.CODE][23];
				if (weaponType == "ds" || weaponType == "xx" || weaponType == "dc" || weaponType == "dk")
				{
					if (nEffectType != 2)
					{
						dualEffect = true;
					}
				}
			}
			if (skillData == null)
			{
				return;
			}
			if (skillData[15] != "0")
			{
				mainEffect = this.GetEffectObj(skillData[15], 1);
				if (dualEffect)
				{
					subEffect = this.GetEffectObj(skillData[15], 1);
				}
			}
			else if (skillData[17] != "0")
			{
				mainEffect = this.GetEffectObj(skillData[17], 1);
				if (dualEffect)
				{
					subEffect = this.GetEffectObj(skillData[17], 1);
				}
			}
			else
			{
				return;
			}
			if (mainEffect != null)
			{
				if (nEffectType == 1)
				{
					Transform prop1 = base.transform.Find("ROOT/Bip01/Bip01 Prop1");
					Transform prop2 = base.transform.Find("ROOT/Bip01/Bip01 Prop2");
					if (this.bNPC && dualEffect)
					{
						subEffect.transform.position = prop2.position;
						subEffect.transform.rotation = prop2.rotation;
						subEffect.transform.parent = prop2;
					}
					mainEffect.transform.position = prop1.position;
					mainEffect.transform.rotation = prop1.rotation;
					mainEffect.transform.parent = prop1;
				}
				else
				{
					mainEffect.transform.position = base.transform.position;
					mainEffect.transform.rotation = base.transform.rotation;
					mainEffect.transform.parent = base.transform;
				}
				this.currentEffectname = mainEffect.transform.name;
			}
		}
	}

	/// <summary>
	/// Uses the same column 15 / 17 choice with the "_E" suffix. With bUseForWeapon it is parented
	/// to the MeleeWeapon among the children, so the pawn must have one.
	/// </summary>
	public void addEndEffect(bool bUseForWeapon)
	{
		if (this.nUseSkillIndex != 0)
		{
			GameObject endEffect;
			List<string> skillData = Data.GetInstance().SKILL_Dic[this.nUseSkillIndex];
			if (skillData == null)
			{
				return;
			}
			if (skillData[15] != "0")
			{
				endEffect = this.GetEffectObj(skillData[15], 2);
			}
			else if (skillData[17] != "0")
			{
				endEffect = this.GetEffectObj(skillData[17], 2);
			}
			else
			{
				return;
			}
			if (endEffect != null)
			{
				if (bUseForWeapon)
				{
					endEffect.transform.position = base.GetComponentInChildren<MeleeWeapon>().transform.position;
					endEffect.transform.rotation = base.GetComponentInChildren<MeleeWeapon>().transform.rotation;
					endEffect.transform.parent = base.GetComponentInChildren<MeleeWeapon>().transform;
				}
				else
				{
					endEffect.transform.position = base.transform.position;
					endEffect.transform.rotation = base.transform.rotation;
					endEffect.transform.parent = base.transform;
				}
				this.currentEffectname = endEffect.transform.name;
			}
		}
	}

	/// <summary>
	/// On the attacker (bIsAtk): a skill with a nonzero column 28 and a column 17 effect places
	/// that effect at NonObjectWeapon.LastPos, only for radius attacks. Column 15 places the attack
	/// effect or combo trail for other calls. On the target: nothing on low quality; the attacker's
	/// column 16 hit effect is used, or strChangeHitEffectName when set. Then a pooled hit effect
	/// is added for NPC targets and the listed battle modes.
	/// </summary>
	public void addEffect(bool bIsAtk, bool callfromRadiusAttack, Pawn Attacker = null)
	{
		if (bIsAtk)
		{
			if (this.nUseSkillIndex != 0)
			{
				List<string> skillData = Data.GetInstance().SKILL_Dic[this.nUseSkillIndex];
				if (skillData == null)
				{
					return;
				}
				if (float.Parse(skillData[28], CultureInfo.InvariantCulture) != 0f && skillData[17] != "0" && callfromRadiusAttack)
				{
					GameObject radiusEffect = this.GetEffectObj(skillData[17], 0);
					if (radiusEffect != null)
					{
						radiusEffect.transform.position = base.GetComponentInChildren<NonObjectWeapon>().LastPos;
						radiusEffect.transform.rotation = Quaternion.LookRotation(base.transform.forward);
						this.currentEffectname = radiusEffect.transform.name;
					}
				}
				if (skillData[15] != "0" && !callfromRadiusAttack)
				{
					if ((this.nUseSkillIndex > 10000 && this.nUseSkillIndex < 10006) || (this.nUseSkillIndex > 20000 && this.nUseSkillIndex < 20006))
					{
						ObjectPoolMgr.GetInstance().addtrail(this.nUseSkillIndex, base.transform, false, this.TrailEffectIndex);
					}
					else
					{
						GameObject attackEffect = this.GetEffectObj(skillData[15], 0);
						if (attackEffect != null)
						{
							Vector3 localScale = attackEffect.transform.localScale;
							attackEffect.transform.position = base.transform.position;
							attackEffect.transform.rotation = base.transform.rotation;
							attackEffect.transform.parent = base.transform;
							attackEffect.transform.localScale = localScale;
							this.currentEffectname = attackEffect.transform.name;
						}
					}
				}
			}
		}
		else if (Attacker.nUseSkillIndex != 0)
		{
			if (OptionManager.Instance.QUALITY == QUALITY_CODE.LOW)
			{
				return;
			}
			List<string> attackerSkill = Data.GetInstance().SKILL_Dic[Attacker.nUseSkillIndex];
			if (attackerSkill == null)
			{
				return;
			}
			string hitEffectName = attackerSkill[16];
			if (hitEffectName != "0")
			{
				GameObject hitEffect = null;
				if (!this.strChangeHitEffectName.Equals(string.Empty))
				{
					hitEffect = this.GetEffectObj(this.strChangeHitEffectName, 0);
				}
				else if (!hitEffectName.Equals("EF_HIT_pc2_ds_attack1") && !hitEffectName.Equals("2") && !hitEffectName.Equals("EF_HIT_NPC_Skill"))
				{
					hitEffect = this.GetEffectObj(attackerSkill[16], 0);
				}
				if (hitEffect != null)
				{
					hitEffect.transform.position = new Vector3(base.transform.position.x, base.transform.position.y + 1f, base.transform.position.z);
					if (!hitEffectName.Equals("EF_HIT_PC1_GS_Skill7"))
					{
						Vector3 localScale2 = hitEffect.transform.localScale;
						hitEffect.transform.rotation = base.transform.rotation;
						hitEffect.transform.parent = base.transform;
						hitEffect.transform.localScale = localScale2;
					}
					this.currentEffectname = hitEffect.transform.name;
				}
				GameObject pooledHit = null;
				if (this.bNPC || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1 || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_GUILD_TEAM || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_RUBY || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FRIEND || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.EXPEDITION_DUNGEON || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.LOAD_OF_MASTER || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT)
				{
					if ((Attacker.nUseSkillIndex > 10000 && Attacker.nUseSkillIndex < 10006) || (Attacker.nUseSkillIndex > 20000 && Attacker.nUseSkillIndex < 20006))
					{
						pooledHit = ObjectPoolMgr.GetInstance().ComboHit_Pool.pop();
						// The popped object is handed back to the pool's return call at once, then
						// positioned, activated and, through EffectControllor, restarted and
						// watched.
						ObjectPoolMgr.GetInstance().ReturnObjectPool(OBJPOOL_TYPE.COMBO_HIT, pooledHit);
					}
					else if (hitEffectName.Equals("EF_HIT_PC1_GS_Skill7"))
					{
						pooledHit = ObjectPoolMgr.GetInstance().SkillHit_Pool.pop();
						ObjectPoolMgr.GetInstance().ReturnObjectPool(OBJPOOL_TYPE.SKILL_HIT, pooledHit);
					}
					else if (hitEffectName.Equals("EF_HIT_pc2_ds_attack1"))
					{
						pooledHit = ObjectPoolMgr.GetInstance().ComboHit_Pool.pop();
						ObjectPoolMgr.GetInstance().ReturnObjectPool(OBJPOOL_TYPE.COMBO_HIT, pooledHit);
					}
				}
				else if (hitEffect == null)
				{
					pooledHit = this.GetEffectObj(attackerSkill[16], 0);
				}
				else if (hitEffectName.Equals("EF_HIT_NPC_Skill"))
				{
					pooledHit = ObjectPoolMgr.GetInstance().PCHit_Pool.pop();
					ObjectPoolMgr.GetInstance().ReturnObjectPool(OBJPOOL_TYPE.PC_HIT, pooledHit);
				}
				if (pooledHit != null)
				{
					if (pooledHit.GetComponent<EffectControllor>())
					{
						pooledHit.GetComponent<EffectControllor>().RecycleStart();
					}
					pooledHit.transform.position = new Vector3(base.transform.position.x, base.transform.position.y + 1f, base.transform.position.z);
					pooledHit.transform.rotation = base.transform.rotation;
					pooledHit.SetActive(true);
					if (pooledHit.GetComponent<EffectControllor>())
					{
						pooledHit.GetComponent<EffectControllor>().StartCoroutine(pooledHit.GetComponent<EffectControllor>().ActiveCheck());
					}
				}
			}
		}
	}

	/// <summary>
	/// Transform.Find looks up the stored name among the children. The name check keeps a blank or
	/// root-matching name from deleting the pawn itself.
	/// </summary>
	public void RemoveAttackEffect()
	{
		Transform effect = base.transform.Find(this.currentEffectname);
		if (effect && effect.name != base.transform.name)
		{
			UnityEngine.Object.Destroy(effect.gameObject);
			this.currentEffectname = string.Empty;
		}
	}

	public void AddExchangeEffect()
	{
		GameObject effect = (GameObject)ResManager.Instance.Load("effect/EF_ATK_All_Char_Exchange");
		effect.transform.position = base.transform.position;
		effect.transform.rotation = base.transform.rotation;
		effect.transform.parent = base.transform;
		effect.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// A combo ends 5 s after its last hit, measured from ComboStartTime, which each direct hit
	/// resets. Its count is added to the accumulated and maximum totals.
	/// </summary>
	private void CheckComboTime()
	{
		if (this.ComboState.ComboCount == 0)
		{
			return;
		}
		float elapsed = Time.time - this.ComboState.ComboStartTime;
		if (elapsed > 5f)
		{
			this.AccumulatedComboCount += this.ComboState.ComboCount;
			if (this.MaxComboCount < this.ComboState.ComboCount)
			{
				this.MaxComboCount = this.ComboState.ComboCount;
			}
			this.ComboState.ComboCount = 0;
			this.ComboState.ComboStartTime = 0f;
			if (this.PlayerUi != null)
			{
				this.PlayerUi.ComboTimeOut();
			}
		}
	}

	/// <summary>
	/// Home spawns do nothing per frame. Live players run the passive buff check every frame and
	/// expire their combo.
	/// </summary>
	private void Update()
	{
		if (this.bHomeSpawn)
		{
			return;
		}
		if (this.controller && !this.bNPC && this.curState != CHAR_STATE.DIE)
		{
			if (this.BuffController != null)
			{
				this.BuffController.CheckPassiveBuff(BUFF_APPLY_TYPE.PASSIVE_NORMAL, null, this, false);
			}
			if (this.ComboState.ComboCount != 0)
			{
				this.CheckComboTime();
			}
		}
	}

	public void WaitRPToPoint()
	{
		if (this.AddWaitRP != 0)
		{
			this.AddRelationPoint(this.AddWaitRP);
			this.AddWaitRP = 0;
		}
	}

	/// <summary>
	/// RelationPoint stays within 0..5. Bubbles are lit from the old count up to the new one: 2 + 3
	/// lights 3, 4 and 5. When clamped, 4 + 3 gives 5 and lights 3, 4 and 5 again. A negative value
	/// lights nothing. An owning net player sends the change, and the 1vs1 and expedition HUDs
	/// light index RelationPoint - 1.
	/// </summary>
	public void AddRelationPoint(int value)
	{
		this.RelationPoint += value;
		this.RelationPoint = Mathf.Clamp(this.RelationPoint, 0, 5);
		if (this.RelationPoint <= 5 && this.PlayerUi != null)
		{
			if (value == 1)
			{
				this.PlayerUi.BubbleOn(this.RelationPoint);
			}
			else
			{
				int startPoint = this.RelationPoint - value;
				for (int i = 1; i < value + 1; i++)
				{
					this.PlayerUi.BubbleOn(startPoint + i);
				}
			}
		}
		PlayerController playerController = this.controller as PlayerController;
		if (playerController && GAME.GetInstance().playMode == PLAY_MODE.BATTLE && GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_1VS1_BOT)
		{
			if (playerController.netPlayerType == NET_PLAYER.OWNER)
			{
				NetClient.GetInstance().SendBubblePoint(value);
				if (GAME.GetInstance().is1VS1Like())
				{
					NetClient.GetInstance().battle1vs1PlayerInfo[NetClient.GetInstance().myPlayer.PlayerIndex - 1].BubbleOn(this.RelationPoint - 1);
				}
			}
		}
		else if (GAME.GetInstance().playMode == PLAY_MODE.EXPEDITION || GAME.GetInstance().playMode == PLAY_MODE.LOAD_OF_MASTER || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT)
		{
			if (!this.bDataPawn)
			{
				ExpeditionMgr.GetInstance().battle1vs1PlayerInfo[0].BubbleOn(this.RelationPoint - 1);
			}
			else
			{
				ExpeditionMgr.GetInstance().battle1vs1PlayerInfo[1].BubbleOn(this.RelationPoint - 1);
			}
		}
	}

	/// <summary>
	/// Only CODE 2 uses relation points. bSim clears them at once. Otherwise a known skill whose
	/// column 34 is "BubbleDelete" clears them, tells the server if this is an owning net player,
	/// and clears the HUD bubbles.
	/// </summary>
	public void CheckRelationPointRemove(int skillindex, bool bSim = false)
	{
		if (this.CODE != 2)
		{
			return;
		}
		if (bSim)
		{
			this.RelationPoint = 0;
			if (this.PlayerUi != null)
			{
				this.PlayerUi.BubbleOff();
			}
			if (GAME.GetInstance().is1VS1Like())
			{
				NetPlayer netPlayer = NetClient.GetInstance().findNetPlayerByPawn(this);
				NetClient.GetInstance().battle1vs1PlayerInfo[netPlayer.PlayerIndex - 1].BubbleOff(true);
			}
			return;
		}
		if (!Data.GetInstance().SKILL_Dic.ContainsKey(skillindex))
		{
			return;
		}
		List<string> skillData = Data.GetInstance().SKILL_Dic[skillindex];
		if (skillData[34].Equals("BubbleDelete"))
		{
			this.RelationPoint = 0;
			if (this.PlayerUi != null)
			{
				this.PlayerUi.BubbleOff();
			}
			PlayerController playerController = this.controller as PlayerController;
			if (playerController && GAME.GetInstance().playMode == PLAY_MODE.BATTLE && GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_1VS1_BOT)
			{
				if (playerController.netPlayerType == NET_PLAYER.OWNER)
				{
					NetClient.GetInstance().SendBubblePoint(0);
					if (GAME.GetInstance().is1VS1Like())
					{
						NetClient.GetInstance().battle1vs1PlayerInfo[NetClient.GetInstance().myPlayer.PlayerIndex - 1].BubbleOff(true);
					}
				}
			}
			if (playerController && GAME.GetInstance().playMode == PLAY_MODE.EXPEDITION || GAME.GetInstance().playMode == PLAY_MODE.LOAD_OF_MASTER || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT)
			{
				if (!this.bDataPawn)
				{
					ExpeditionMgr.GetInstance().battle1vs1PlayerInfo[0].BubbleOff(true);
				}
				else
				{
					ExpeditionMgr.GetInstance().battle1vs1PlayerInfo[1].BubbleOff(true);
				}
			}
		}
	}

	/// <summary>
	/// Adds up every "Value" buff for this skill group and type. Example: two flat buffs of 5 and 8
	/// give 13.
	/// </summary>
	public int GetSkillBuffValue(string type, int id)
	{
		int total = 0;
		if (this.SkillBuff.Count == 0)
		{
			return 0;
		}
		for (int i = 0; i < this.SkillBuff.Count; i++)
		{
			if (this.SkillBuff[i].skillgroupID == id)
			{
				if (this.SkillBuff[i].buffType.Equals(type))
				{
					if (this.SkillBuff[i].valueType.Equals("Value"))
					{
						total += this.SkillBuff[i].value;
					}
				}
			}
		}
		return total;
	}

	/// <summary>
	/// Unlike GetSkillBuffValue, this returns the first matching "Percent" buff rather than a sum.
	/// Example: percent buffs of 10 and 20 return 10.
	/// </summary>
	public int GetSkillBuffPercent(string type, int id)
	{
		if (this.SkillBuff.Count == 0)
		{
			return 0;
		}
		for (int i = 0; i < this.SkillBuff.Count; i++)
		{
			if (this.SkillBuff[i].skillgroupID == id)
			{
				if (this.SkillBuff[i].buffType.Equals(type))
				{
					if (this.SkillBuff[i].valueType.Equals("Percent"))
					{
						return this.SkillBuff[i].value;
					}
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Applies the attacker's current skill buff to this pawn as an ATTACK-triggered buff, if the
	/// skill has one.
	/// </summary>
	public void checkCurSkillBuff(Pawn attacker)
	{
		List<string> buffData = GAME.GetInstance().SoulMgr.GetBuffDataBy(attacker.nUseSkillIndex);
		if (buffData != null)
		{
			this.BuffController.CheckBuffByState(BUFF_APPLY_TYPE.ATTACK, attacker, this, buffData, false, false);
		}
	}

	/// <summary>
	/// Durations of 0 or less are ignored and anything shorter than 2 s is raised to 2: 1 gives 2
	/// and 3 stays 3.
	/// </summary>
	public void battleStartImmortal(float duration = 1f)
	{
		if (duration > 0f)
		{
			if (duration < 2f)
			{
				duration = 2f;
			}
			this.StartCoroutine(this.CobattleStartImmortal(duration));
		}
	}

	private IEnumerator CobattleStartImmortal(float duration)
	{
		this.changePawnState(CHAR_STATE.IMMORTAL);
		yield return new WaitForSeconds(duration);
		this.changePawnState(CHAR_STATE.NORMAL);
		yield break;
	}

	/// <summary>
	/// Sets curState directly instead of through changePawnState, so prevState, bImmortal and the
	/// passive buff check are left alone. CODE other than 1 to 3 plays an empty state name.
	/// </summary>
	public void stopPlay()
	{
		string stateName;
		if (this.CODE == 1)
		{
			stateName = "Base Layer.gs_idle";
		}
		else if (this.CODE == 2)
		{
			stateName = "Base Layer.ds_idle";
		}
		else if (this.CODE == 3)
		{
			stateName = "Base Layer.tp_idle";
		}
		else
		{
			stateName = string.Empty;
		}
		PlayerController playerController = this.controller as PlayerController;
		playerController.Stop();
		this.controller.ator.Play(stateName);
		this.curState = CHAR_STATE.IMMORTAL;
		this.bCanControl = false;
		this.bCanUseSkill = false;
	}

	/// <summary>
	/// The light is detached and placed three quarters of the way toward the pawn: pawn at 0 and
	/// camera at 8 give 2.
	/// </summary>
	public void changePointLightPosition()
	{
		if (OptionManager.Instance.QUALITY == QUALITY_CODE.LOW)
		{
			return;
		}
		this.PointLight.transform.parent = null;
		this.PointLight.transform.position = base.transform.position * 0.75f + Camera.main.transform.position * 0.25f;
	}

	/// <summary>
	/// Each call adds one point, except for peers or while fever is ready or running. CODE 1 needs
	/// 50 points and CODE 2 and 3 need 70, and the gauge shows count / threshold: 35 of 70 gives
	/// 0.5. Until the tutorial script count reaches 3, the count is pushed back to 45, 60 or 65 so
	/// fever cannot start.
	/// </summary>
	public void CheckFeverMode()
	{
		if (this.FeverReady || this.InFeverTime)
		{
			return;
		}
		PlayerController playerController = this.controller as PlayerController;
		if (playerController && playerController.netPlayerType == NET_PLAYER.PEER)
		{
			return;
		}
		this.Fevercount++;
		if (this.CODE == 1)
		{
			if (this.PlayerUi)
			{
				this.PlayerUi.SetFeverGage(Fevercount / 50f);
			}
			if (this.Fevercount >= 50)
			{
				if (GAME.GetInstance().IsPlayTutorial)
				{
					PlayTutorial[] tutorials = UnityEngine.Object.FindObjectsOfType<PlayTutorial>();
					if (tutorials[0].ScriptCount < 3)
					{
						this.Fevercount = 45;
						return;
					}
					tutorials[0].DoNextScript();
				}
				this.FeverReady = true;
				SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_FEVERREADY", base.gameObject.transform);
				if (this.PlayerUi)
				{
					this.PlayerUi.FeverBloodOn(true);
				}
			}
		}
		else if (this.CODE == 2)
		{
			if (this.PlayerUi)
			{
				this.PlayerUi.SetFeverGage(Fevercount / 70f);
			}
			if (this.Fevercount >= 70)
			{
				if (GAME.GetInstance().IsPlayTutorial)
				{
					PlayTutorial[] tutorials = UnityEngine.Object.FindObjectsOfType<PlayTutorial>();
					if (tutorials[0].ScriptCount < 3)
					{
						this.Fevercount = 60;
						return;
					}
					tutorials[0].DoNextScript();
				}
				this.FeverReady = true;
				SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_FEVERREADY", base.gameObject.transform);
				if (this.PlayerUi)
				{
					this.PlayerUi.FeverBloodOn(true);
				}
			}
		}
		else if (this.CODE == 3)
		{
			if (this.PlayerUi)
			{
				this.PlayerUi.SetFeverGage(Fevercount / 70f);
			}
			if (this.Fevercount >= 70)
			{
				if (GAME.GetInstance().IsPlayTutorial)
				{
					PlayTutorial[] tutorials = UnityEngine.Object.FindObjectsOfType<PlayTutorial>();
					if (tutorials[0].ScriptCount < 3)
					{
						this.Fevercount = 65;
						return;
					}
					tutorials[0].DoNextScript();
				}
				this.FeverReady = true;
				SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_FEVERREADY", base.gameObject.transform);
				if (this.PlayerUi)
				{
					this.PlayerUi.FeverBloodOn(true);
				}
			}
		}
	}

	/// <summary>
	/// Needs FeverReady and a live pawn. Fever lasts the 10 s of CheckFeverEnd. Pawns that are not
	/// data pawns also show the fever UI and drain the gauge, and an owning net player sends the
	/// start. Both coroutines are started by name so FeverForceEnd can stop them.
	/// </summary>
	public void StartFever()
	{
		if (this.FeverReady)
		{
			if (this.curState == CHAR_STATE.DIE)
			{
				return;
			}
			if (GAME.GetInstance().IsPlayTutorial)
			{
				PlayTutorial[] tutorials = UnityEngine.Object.FindObjectsOfType<PlayTutorial>();
				tutorials[0].OnClick();
			}
			SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_FEVERSTART", base.gameObject.transform);
			if (!this.bDataPawn)
			{
				this.PlayerUi.UIControl.Fever.SetActive(true);
				if (this.PlayerUi.UIControl.Fever.GetComponentInChildren<MoveObj>() != null)
				{
					this.PlayerUi.UIControl.Fever.GetComponentInChildren<MoveObj>().FeverMove();
				}
				this.PlayerUi.UIControl.FeverStartEffect.SetActive(true);
				this.PlayerUi.FeverBloodOn(false);
				base.StartCoroutine("ConsumeFeverGage");
			}
			this.FeverReady = false;
			this.InFeverTime = true;
			this.Fevercount = 0;
			base.StartCoroutine("CheckFeverEnd");
			PlayerController playerController = this.controller as PlayerController;
			if (playerController && playerController.netPlayerType == NET_PLAYER.OWNER)
			{
				NetClient.GetInstance().SendFeverStart();
			}
			GameObject feverEffect = (GameObject)ResManager.Instance.Load("effect/EF_ATK_ALL_FEVER");
			if (feverEffect != null)
			{
				feverEffect.transform.position = base.transform.position;
				feverEffect.transform.rotation = base.transform.rotation;
				feverEffect.transform.parent = base.transform;
				UnityEngine.Object.Destroy(feverEffect, 10f);
			}
		}
	}

	/// <summary>
	/// Plays only the 10 s fever effect, with no gauge or state change.
	/// </summary>
	public void SimStartFever()
	{
		GameObject feverEffect = (GameObject)ResManager.Instance.Load("effect/EF_ATK_ALL_FEVER");
		if (feverEffect != null)
		{
			feverEffect.transform.position = base.transform.position;
			feverEffect.transform.rotation = base.transform.rotation;
			feverEffect.transform.parent = base.transform;
			UnityEngine.Object.Destroy(feverEffect, 10f);
		}
	}

	/// <summary>
	/// Stops both fever coroutines, clears the fever UI for pawns that are not data pawns, removes
	/// the fever effect child by name, and clears InFeverTime. OnDie calls this during fever.
	/// </summary>
	private void FeverForceEnd()
	{
		base.StopCoroutine("CheckFeverEnd");
		base.StopCoroutine("ConsumeFeverGage");
		if (!this.bDataPawn)
		{
			if (this.PlayerUi.UIControl.Fever.GetComponentInChildren<MoveObj>())
			{
				this.PlayerUi.UIControl.Fever.GetComponentInChildren<MoveObj>().FeverOut();
			}
			this.PlayerUi.FeverBloodOn(false);
			this.PlayerUi.SetFeverGage(0f);
			if (this.PlayerUi.UIControl)
			{
				this.PlayerUi.UIControl.FeverStartEffect.SetActive(false);
			}
		}
		Transform feverEffect = base.transform.Find("EF_ATK_All_Fever(Clone)");
		if (feverEffect && feverEffect.name != base.transform.name)
		{
			UnityEngine.Object.Destroy(feverEffect.gameObject);
		}
		this.InFeverTime = false;
	}

	/// <summary>
	/// Started by name. After 10 s it stops the drain, clears the UI for pawns that are not data
	/// pawns and ends fever.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	private IEnumerator CheckFeverEnd()
	{
		yield return new WaitForSeconds(10f);
		base.StopCoroutine("ConsumeFeverGage");
		if (!this.bDataPawn)
		{
			if (this.PlayerUi && this.PlayerUi.UIControl && this.PlayerUi.UIControl.Fever && this.PlayerUi.UIControl.Fever.GetComponentInChildren<MoveObj>())
			{
				this.PlayerUi.UIControl.Fever.GetComponentInChildren<MoveObj>().FeverOut();
			}
			this.PlayerUi.FeverBloodOn(false);
			this.PlayerUi.SetFeverGage(0f);
			if (this.PlayerUi.UIControl)
			{
				this.PlayerUi.UIControl.FeverStartEffect.SetActive(false);
			}
		}
		this.InFeverTime = false;
		yield break;
	}

	/// <summary>
	/// The loop runs 99 times at 0.1 s each, about 9.9 s, moving the gauge from 0.98 down to 0 just
	/// before the 10 s end.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	private IEnumerator ConsumeFeverGage()
	{
		float i = 1f;
		float gage = 1f;
		while (i < 100f)
		{
			yield return new WaitForSeconds(0.1f);
			i += 1f;
			gage = (100f - i) / 100f;
			this.PlayerUi.SetFeverGage(gage);
		}
		yield break;
	}

	public void removePointLight()
	{
		UnityEngine.Object.Destroy(this.PointLight);
	}

	/// <summary>
	/// Remembers the pair so other code can reach it, then turns collision between them back on
	/// after waittime. The player's SphereCollider is switched off and on again at the same moment.
	/// </summary>
	public void StartIgnoreCollisionFalse(Collider a, Collider b, float waittime = 1f)
	{
		this.IgnorebackupMe = a;
		this.Ignorebackup = b;
		base.StartCoroutine(this.IgnoreCollisionFalse(a, b, waittime));
	}

	public IEnumerator IgnoreCollisionFalse(Collider a, Collider b, float waittime = 1f)
	{
		yield return new WaitForSeconds(waittime);
		if (a != null && b != null)
		{
			Physics.IgnoreCollision(a, b, false);
		}
		if (GAME.GetInstance().Player.GetComponent<SphereCollider>())
		{
			GAME.GetInstance().Player.GetComponent<SphereCollider>().enabled = false;
			GAME.GetInstance().Player.GetComponent<SphereCollider>().enabled = true;
		}
		yield break;
	}

	/// <summary>
	/// On resume, stops any running loop before starting a new one, so only one loop runs. OnEnable
	/// below does the same, and it also runs during AddComponent, before the spawn code sets
	/// bNetPlayer.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (!pause)
		{
			base.StopCoroutine("LoopForPCStateCheck");
			this.StartStateCheckLoop(this.bNetPlayer);
		}
	}

	private void OnEnable()
	{
		base.StopCoroutine("LoopForPCStateCheck");
		this.StartStateCheckLoop(this.bNetPlayer);
	}

	/// <summary>
	/// Repairs flags every 0.5 s. NORMAL always regains control and skills, and an IMMORTAL state
	/// entered from a knockback or knockup regains skills. Dead pawns are left alone.
	/// </summary>
	private void CheckPawnState()
	{
		if (this.curState == CHAR_STATE.DIE)
		{
			return;
		}
		if (this.curState == CHAR_STATE.NORMAL)
		{
			if (!this.bCanControl)
			{
				this.bCanControl = true;
			}
			if (!this.bCanUseSkill)
			{
				this.bCanUseSkill = true;
			}
		}
		if (this.curState == CHAR_STATE.IMMORTAL)
		{
			if (this.prevState == CHAR_STATE.KNOCK_BACK || this.prevState == CHAR_STATE.KNOCK_UP)
			{
				this.bCanUseSkill = true;
			}
		}
	}

	/// <summary>
	/// Started by name so it can be stopped by name. It runs until the component stops or is
	/// disabled.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	private IEnumerator LoopForPCStateCheck()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			this.CheckPawnState();
		}
	}

	/// <summary>
	/// A god weapon ID found in ITEM_ULTIMATE_Dic builds that weapon and its effect. Otherwise the
	/// first equipped weapon item of the selected character is used, with its enchant level as the
	/// grade. Class type 2 passes "ds" for dual weapons, and makeWeapons replaces any model already
	/// on the bones.
	/// </summary>
	public void ChangeWepaon(GameObject _kGameObject, Controller _kController, int _iGodWeaponID)
	{
		if (Data.GetInstance().ITEM_ULTIMATE_Dic.ContainsKey(_iGodWeaponID))
		{
			int ultimateIndex = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[_iGodWeaponID][0]);
			int godWeaponGrade = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[_iGodWeaponID][4]);
			string weaponName = Data.GetInstance().ULTIMATE_Dic[ultimateIndex][34];
			string szGodWeaponEffect = Data.GetInstance().ULTIMATE_Dic[ultimateIndex][36];
			Pawn.makeWeapon(_kGameObject, _kController, weaponName, null, (GAME.GetInstance().getSelectedCharacterInfo().nClassType == 2) ? "ds" : string.Empty, godWeaponGrade, 0, szGodWeaponEffect);
		}
		else
		{
			Item weaponItem = null;
			List<Item> stItemList = GAME.GetInstance().getSelectedCharacterInfo().stItemList;
			for (int i = 0; i < stItemList.Count; i++)
			{
				E_ITEM_EQUIP_TYPE itemEquipType = GAME.GetInstance().ItemMgr.GetItemEquipType(stItemList[i].nItemID);
				if (itemEquipType == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON && stItemList[i].bEqiup)
				{
					weaponItem = stItemList[i];
					break;
				}
			}
			string itemWeaponName = GAME.GetInstance().ItemMgr.GetResModelByIDGradeNLevel(weaponItem.nItemID, weaponItem.nEnchantGrade, weaponItem.nEnchantLevel);
			Pawn.makeWeapon(_kGameObject, _kController, itemWeaponName, null, (GAME.GetInstance().getSelectedCharacterInfo().nClassType == 2) ? "ds" : string.Empty, weaponItem.nEnchantLevel, 0, null);
		}
	}

	/// <summary>
	/// Class 1 to 3 for players, where CODE - 1 indexes the per-class tables; for NPCs, the NPC_Dic
	/// key.
	/// </summary>
	public int CODE;

	/// <summary>
	/// When true, god weapon options count as zero, the expedition and 1vs1-bot trackers use slot 1
	/// instead of 0, and Spawn skips local-only setup.
	/// </summary>
	public bool bDataPawn;

	public Controller controller;

	public CHAR_STATE curState;

	/// <summary>
	/// Written only by changePawnState. stopPlay's direct write to curState leaves it as it was.
	/// </summary>
	public CHAR_STATE prevState;

	public bool bCanControl = true;

	public bool bCanUseSkill = true;

	public bool bCanUseItem = true;

	public STAT stat;

	public APSTAT AP_Stat;

	public DPSTAT DP_Stat;

	public BUFFSTAT BUFF_Stat;

	public NPCDATA npcData;

	/// <summary>
	/// Set per state by changePawnState and read by targetable. takeDamage checks curState IMMORTAL
	/// instead.
	/// </summary>
	public bool bImmortal;

	public bool bNPC;

	/// <summary>
	/// Set by OnDie and suicide and cleared on resurrection. While set, addHP, addMP and further
	/// OnDie calls do nothing.
	/// </summary>
	public bool bDied;

	public TEAM_TYPE teamType;

	public List<GameObject> InUseSkillHitList = new List<GameObject>();

	/// <summary>
	/// 0 means no skill is in use. The 10001–10005 and 20001–20005 ranges count as combo attacks
	/// for trails, damage statistics and pooled hits.
	/// </summary>
	public int nUseSkillIndex;

	/// <summary>
	/// SetChargingStepAP reads skill column 46 + this step. Clearing the skill resets it to 0.
	/// </summary>
	public int nChargingStep;

	public int nUseSoulLevel;

	public bool bUseDirectionMgr = true;

	public int NpcSpawnIndex = -1;

	/// <summary>
	/// Stays -1 when Spawn skips trail pool setup.
	/// </summary>
	public int TrailEffectIndex = -1;

	public float SkillAp;

	/// <summary>
	/// Name of the last attack or hit effect parented to this pawn, read by RemoveAttackEffect.
	/// </summary>
	public string currentEffectname;

	/// <summary>
	/// When not empty, replaces the attacker's hit effect name for hits on this pawn.
	/// </summary>
	public string strChangeHitEffectName = string.Empty;

	public int CurAttackType;

	public int CurWeaponAP;

	public List<Material> materialsBackup;

	public List<Material> Immotalmaterials;

	public Material BossSuperAmormaterial;

	public Material BossmaterialBackup;

	/// <summary>
	/// Relation points, kept within 0..5 by AddRelationPoint. "Cal2" skills scale their attack by
	/// this value.
	/// </summary>
	public int RelationPoint;

	/// <summary>
	/// Points held back until WaitRPToPoint adds them and resets this to 0.
	/// </summary>
	public int AddWaitRP;

	public Pawn.Combo ComboState;

	public int AccumulatedComboCount;

	public int MaxComboCount;

	public BuffEffectManager BuffController;

	/// <summary>
	/// Per-skill-group buffs read by GetSkillBuffValue and GetSkillBuffPercent.
	/// </summary>
	public List<Pawn.SkillGroupBUff> SkillBuff = new List<Pawn.SkillGroupBUff>();

	private GameObject PointLight;

	/// <summary>
	/// Fever points since the last fever; CheckFeverMode adds to it and StartFever resets it.
	/// </summary>
	public int Fevercount;

	public bool InFeverTime;

	public bool FeverReady;

	public bool IsRaidBoss;

	/// <summary>
	/// While true, takeDamage ignores hits on players and the death popup waits in
	/// bNeedDiepopupOpen.
	/// </summary>
	public bool CamPathDoing;

	/// <summary>
	/// True from the start of a knock until its animation reaches 80%; while set, checkDieWithState
	/// leaves death to the knock coroutines.
	/// </summary>
	private bool NeedCheckDieForKnock;

	public bool bDownDyingAnim;

	/// <summary>
	/// Handler that checkDie calls, DoCheckDie unless SetCheckDie installed another.
	/// </summary>
	private Pawn.CheckDieProc checkDieProc;

	public Collider IgnorebackupMe;

	public Collider Ignorebackup;

	public bool bNetPlayer;

	public PlayerUI PlayerUi;

	public UI_Character CharacterUI;

	public bool bNeedDiepopupOpen;

	public bool bknockCollisionFlag;

	/// <summary>
	/// When true, the knock release coroutines send this NPC's position once, make its body
	/// kinematic and clear the flag.
	/// </summary>
	public bool bNeedSendPos;

	/// <summary>
	/// Position an NPC is snapped back to if a knockback leaves it more than 2 units above or below
	/// the player.
	/// </summary>
	public Vector3 KnockPosbackup;

	public CapsuleCollider KnockbackCheckCollider;

	private bool bHomeSpawn;

	[HideInInspector]
	public GameObject DiePopup;

	private long m_nCID;

	private int m_nPawnIndex;

	private int m_nIncreaseLevel;

	private int m_nKIllCnt;

	private int m_nHPPotionCnt;

	private int m_nSPPotionCnt;

	public bool bStatDebug;

	/// <summary>
	/// These parameter hashes are computed once per instance. "tHit", "bKnock" and "tStun" are
	/// still passed as strings.
	/// </summary>
	private int Hash_tDie = Animator.StringToHash("tDie");

	private int Hash_bDie = Animator.StringToHash("bDie");

	private int Hash_BC_Die = Animator.StringToHash("BC_Die");

	private int Hash_BC_Knockback = Animator.StringToHash("BC_Knockback");

	private int Hash_tKnockBack = Animator.StringToHash("tKnockBack");

	private int Hash_tKnockUp = Animator.StringToHash("tKnockUp");

	private int Hash_nSequenceNum = Animator.StringToHash("nSequenceNum");

	public delegate void CheckDieProc(bool bKnock);

	/// <summary>
	/// Running hit streak: the count and the time of the last hit, which CheckComboTime measures
	/// its 5 s window from.
	/// </summary>
	public struct Combo
	{
		public int ComboCount;

		public float ComboStartTime;
	}

	/// <summary>
	/// One skill-group buff. buffType is compared with names such as "SkillAP", and valueType
	/// "Value" or "Percent" picks which getter counts it.
	/// </summary>
	public struct SkillGroupBUff
	{
		public int skillgroupID;

		public string buffType;

		public string valueType;

		public int value;
	}
}
