/*
 * Derives each character's combat stats and a summed war point score from level tables, item,
 * title, skill, guild and god weapon bonuses, plus a reduced stat sheet for a friend's character.
 * Per-class arrays are indexed by class type minus one (0 to 2). CharApStat and CharDpStat hold
 * bonus inputs, SetGuildSKillBuff writes guild percentages into them, and CalCharWarpoint turns
 * them into CharStat and CharWarpoint. Guild changes reach the stats only once CalCharWarpoint
 * runs: RemoveGuildSKillBuff calls it itself, SetGuildSKillBuff does not.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class CharStatManager : MonoBehaviour
{
	/// <summary>
	/// Computed stat sheets, one per class slot, refilled by CalCharWarpoint.
	/// </summary>
	public STAT[] CharStat = new STAT[3];
	/// <summary>
	/// Not sized here, yet every method below indexes slots 0 to 2, so both arrays need at least
	/// three entries before those methods run.
	/// </summary>
	public APSTAT[] CharApStat;
	public DPSTAT[] CharDpStat;
	
	/// <summary>
	/// FriendApStat and FriendDpStat are read, not written, by CalFriendWarpoint, so they must be
	/// filled beforehand.
	/// </summary>
	public STAT FriendStat = new STAT();
	public APSTAT FriendApStat; 
	public DPSTAT FriendDpStat;
	
	// store char warpoint
	public int[] CharWarpoint = new int[3];
	/// <summary>
	/// In the code shown, TotalWarpoint is only ever set to zero, by ResetWarpoint.
	/// </summary>
	public int TotalWarpoint;
	public int[] SkillSoulWarPoint = new int[3];
	public int[] SubSoulWarPoint = new int[3];
	
	/// <summary>
	/// Scratch buffer for the seven stat contributions (HP, average attack, critical probability,
	/// critical protection, critical rating, critical rating defence, defence point), overwritten
	/// for each character, so afterwards it holds the last character's breakdown.
	/// </summary>
	public int[] charStatWarpoint = new int[7];
	
	
	/// <summary>
	/// Class types 1 to 3 map to slots 0 to 2; the value is whatever the last CalCharWarpoint
	/// stored.
	/// </summary>
	public int GetWarPointByCurChar()
	{
		int iClassType = GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1;
		return CharWarpoint[iClassType];
	}
	
	/// <summary>
	/// Only the totals are cleared; SkillSoulWarPoint, SubSoulWarPoint and charStatWarpoint keep
	/// their values.
	/// </summary>
	public void ResetWarpoint()
	{
		TotalWarpoint = 0;
		for (int i = 0; i < 3; i++)
		{
			CharWarpoint[i] = 0;
		}
	}
	
	/// <summary>
	/// Walks guild levels 1 through the current level; column 2 of each GUILD_Dic row is either "0"
	/// or a buff id. In that buff's BUFF_EFFECT_Dic entry, field 1 picks the stat, field 2 must be
	/// "Percent", field 5 is the amount per success and field 6 the cap. A later level with the
	/// same stat overwrites an earlier one instead of adding to it.
	/// </summary>
	public void SetGuildSKillBuff()
	{
		if( !GAME.GetInstance().guildInfo.bHaveGuild )
			return;
		
		// A level of 0 skips the table lookups entirely.
		if( GAME.GetInstance().guildInfo.nGuildLevel != 0 )
		{
			int guildLevel = GAME.GetInstance().guildInfo.nGuildLevel;
			int YesterdayMissionSuccess = GAME.GetInstance().guildInfo.nYesterdayCheck;
				
			for(int i = 1 ; i < guildLevel+1; i++ )
			{
				if( !Data.GetInstance().GUILD_Dic[i][2].Equals("0") )
				{
					int guildSkillId = int.Parse(Data.GetInstance().GUILD_Dic[i][2]);
					List<string> str = Data.GetInstance().BUFF_EFFECT_Dic[guildSkillId];

					switch( str[1] )
					{
					case "GuildAttackPower" :
						if( str[2] == "Percent")
						{
							// Amount times yesterday's successes, clamped to zero and the cap: 0.5
							// per success with 8 successes gives 4, which a cap of 3 cuts to 3.
							// All three class slots get the same value.
							CharApStat[0].AP_GUILD_BUFF_PER = Mathf.Clamp(float.Parse(str[5], CultureInfo.InvariantCulture) * YesterdayMissionSuccess, 0, int.Parse(str[6]) );
							CharApStat[1].AP_GUILD_BUFF_PER = CharApStat[0].AP_GUILD_BUFF_PER;
							CharApStat[2].AP_GUILD_BUFF_PER = CharApStat[0].AP_GUILD_BUFF_PER;
						}
						break;
						
					case "GuildCriticalRating" :
						if( str[2] == "Percent")
						{
							CharApStat[0].CRITICAL_RATING_GUILD_BUFF_PER = Mathf.Clamp(float.Parse(str[5], CultureInfo.InvariantCulture) * YesterdayMissionSuccess, 0, int.Parse(str[6]) );
							CharApStat[1].CRITICAL_RATING_GUILD_BUFF_PER = CharApStat[0].CRITICAL_RATING_GUILD_BUFF_PER;
							CharApStat[2].CRITICAL_RATING_GUILD_BUFF_PER = CharApStat[0].CRITICAL_RATING_GUILD_BUFF_PER;
						}
						break;
						
					case "GuildCriticalProb" :
						if( str[2] == "Percent")
						{
							// The int cast truncates, so 2.5 times 3 stores 7, not 7.5.
							CharApStat[0].CRITICAL_PROB_GUILD_BUFF_PER = (int)Mathf.Clamp(float.Parse(str[5], CultureInfo.InvariantCulture) * YesterdayMissionSuccess, 0, int.Parse(str[6]) );
							CharApStat[1].CRITICAL_PROB_GUILD_BUFF_PER =  CharApStat[0].CRITICAL_PROB_GUILD_BUFF_PER;
							CharApStat[2].CRITICAL_PROB_GUILD_BUFF_PER = CharApStat[0].CRITICAL_PROB_GUILD_BUFF_PER;
						}
						break;
						
					case "GuildDefencePoint" :
						if( str[2] == "Percent")
						{
							CharDpStat[0].DEFENCE_POINT_GUILD_PER = (int)Mathf.Clamp(float.Parse(str[5], CultureInfo.InvariantCulture) * YesterdayMissionSuccess, 0, int.Parse(str[6]) );
							CharDpStat[1].DEFENCE_POINT_GUILD_PER = CharDpStat[0].DEFENCE_POINT_GUILD_PER;
							CharDpStat[2].DEFENCE_POINT_GUILD_PER = CharDpStat[0].DEFENCE_POINT_GUILD_PER;
						}
						break;
						
					case "GuildHP" :
						if( str[2] == "Percent")
						{
							CharDpStat[0].HP_GUILD_PER = Mathf.Clamp(float.Parse(str[5], CultureInfo.InvariantCulture) * YesterdayMissionSuccess, 0, int.Parse(str[6]) );
							CharDpStat[1].HP_GUILD_PER = CharDpStat[0].HP_GUILD_PER;
							CharDpStat[2].HP_GUILD_PER = CharDpStat[0].HP_GUILD_PER;
						}
						break;
					
					}	
				}
			}
		}
	}
	
	/// <summary>
	/// Zeros exactly the five fields SetGuildSKillBuff can set, in all three slots, then
	/// recalculates so stats and war points drop the guild bonus.
	/// </summary>
	public void RemoveGuildSKillBuff()
	{
		for( int i = 0 ; i < 3; i++ )
		{
			CharApStat[i].AP_GUILD_BUFF_PER = 0;
			CharApStat[i].CRITICAL_RATING_GUILD_BUFF_PER = 0;
			CharApStat[i].CRITICAL_PROB_GUILD_BUFF_PER = 0;
			
			CharDpStat[i].DEFENCE_POINT_GUILD_PER = 0;
			CharDpStat[i].HP_GUILD_PER = 0;
		}
		
		CalCharWarpoint();	
	}
	
	/// <summary>
	/// For each account character: base HP and MP from the level table, flat bonuses summed and
	/// scaled by summed percentages, each stat turned into a war point term by table constants,
	/// then soul scores added. A later character with the same class type overwrites the earlier
	/// one's slot, because the slot is reset to zero first.
	/// </summary>
	public void CalCharWarpoint( bool bVirtual = false )
	{
		// here warpoint calculation	
		List<string> tempStr = null;
		int baseHp = 0;
		int baseMp = 0;
		
		// Constants are read once per call and shared by every character in the loop.
		float iHP_TO_POWERLEVEL = Data.GetConstFloat("HP_TO_POWERLEVEL");
		float iDAMAGE_TO_POWERLEVEL = Data.GetConstFloat("DAMAGE_TO_POWERLEVEL");
		float iDEF_PARAMETER_CR_BASE_VALUE = Data.GetConstFloat ("DEF_PARAMETER_CR_BASE_VALUE");
		float iDEF_POWERLEVEL_CPR_VALUE_1 = Data.GetConstFloat ("DEF_POWERLEVEL_CPR_VALUE_1");		
		float iDEF_POWERLEVEL_CP_VALUE_1 = Data.GetConstFloat ("DEF_POWERLEVEL_CP_VALUE_1");		
		float iDEF_POWERLEVEL_DCR_VALUE_1 = Data.GetConstFloat ("DEF_POWERLEVEL_DCR_VALUE_1");		
		float iDEF_POWERLEVEL_CR_VALUE_2 = Data.GetConstFloat ("DEF_POWERLEVEL_CR_VALUE_2");
		float iCRI_DMG_TO_POWERLEVEL = Data.GetConstFloat ("CRI_DMG_TO_POWERLEVEL");				
		float iCRI_DMG_PROTECT_TO_POWERLEVEL = Data.GetConstFloat ("CRI_DMG_PROTECT_TO_POWERLEVEL");
		float iCRI_PROB_TO_POWERLEVEL = Data.GetConstFloat ("CRI_PROB_TO_POWERLEVEL");
		float iCRI_PROTECT_TO_POWERLEVEL = Data.GetConstFloat ("CRI_PROTECT_TO_POWERLEVEL");
		float iDMG_DEC_TO_POWERLEVEL = Data.GetConstFloat ("DMG_DEC_TO_POWERLEVEL");
		float iDEF_POWERLEVEL_DAMAGE_VALUE_1 = Data.GetConstFloat ("DEF_POWERLEVEL_DAMAGE_VALUE_1");
		
		List<stCharacterInfo> m_Char = GAME.GetInstance().accountInfo.stCharInfo;
		

		for (int i = 0; i < m_Char.Count; i++)
		{
			int iClassType = m_Char[i].nClassType - 1;
			tempStr = GAME.GetInstance().GetCharStatByLevel(m_Char[i].nLevel);
			
			// Columns come in pairs per class: class type 2 gives slot 1, so columns 2 (HP) and 3
			// (MP).
			baseHp = int.Parse(tempStr[(0 + iClassType * 2)]);
			baseMp = int.Parse(tempStr[(1 + iClassType * 2)]);
			
			STAT tempStat = CharStat[iClassType];
			APSTAT tempApStat = CharApStat[iClassType];
			DPSTAT tempDpStat = CharDpStat[iClassType];
			
			CharWarpoint[iClassType] = 0;
			
			// Both option lists are indexed by OPTION_TYPE below, so each must hold an entry at
			// the HP, MP, ATTACK_POWER and DEFENSE_POWER positions.
			List<GodWeaponOption> l_MainGodWeaponOption = GodWeaponUtil.GetOptionList( m_Char[i].stGodWeaponList, (int)GodWeapon.WHICH.MAIN_GOD_WEAPON, (int)GodWeapon.WHERE.INVEN );
			List<GodWeaponOption> l_SubGodWeaponOption = GodWeaponUtil.GetOptionList( m_Char[i].stGodWeaponList, (int)GodWeapon.WHICH.SUB_GOD_WEAPON, (int)GodWeapon.WHERE.INVEN );
			
			tempStat.BaseHP = baseHp;			
			// HP_GUILD_PER is a float, so this percent sum divides as a float: base 1000 plus 200
			// flat with 25 percent total gives 1200 × 1.25 = 1500.
			tempStat.HP =(int)((baseHp + tempDpStat.HP_ITEM_VALUE + tempDpStat.HP_TITLE_VALUE 
				+ tempDpStat.HP_SKILL_VALUE + l_MainGodWeaponOption[(int)GodWeapon.OPTION_TYPE.HP].m_iOptionValue + l_SubGodWeaponOption[(int)GodWeapon.OPTION_TYPE.HP].m_iOptionValue)
				* (1 + ( tempDpStat.HP_ITEM_PER + tempDpStat.HP_TITLE_PER + tempDpStat.HP_SKILL_PER + tempDpStat.HP_GUILD_PER )/ 100));			
			tempStat.HPMax = tempStat.HP;		
			// HP contribution is HP times a single constant.
			charStatWarpoint[0] = (int)(tempStat.HP * iHP_TO_POWERLEVEL);			
			tempStat.BaseMP = baseMp;
			tempStat.MP =(int)((baseMp + tempDpStat.MP_ITEM_VALUE + tempDpStat.MP_TITLE_VALUE
				+ tempDpStat.MP_SKILL_VALUE + l_MainGodWeaponOption[(int)GodWeapon.OPTION_TYPE.MP].m_iOptionValue + l_SubGodWeaponOption[(int)GodWeapon.OPTION_TYPE.MP].m_iOptionValue)
				* (1 + (tempDpStat.MP_ITEM_PER + tempDpStat.MP_TITLE_PER + tempDpStat.MP_SKILL_PER)
					/ 100));
			tempStat.MPMax = tempStat.MP;			
			// Weapon maximum plus flat item and god weapon attack, scaled by four percentages each
			// divided by 100, with the flat skill buff added after scaling so percentages never
			// multiply it; ATTACK_MIN repeats this with the weapon minimum.
			tempStat.ATTACK_MAX =(int)((tempApStat.AP_WEAPON_MAX + tempApStat.AP_ITEM_OPTION_VALUE+ l_MainGodWeaponOption[(int)GodWeapon.OPTION_TYPE.ATTACK_POWER].m_iOptionValue + l_SubGodWeaponOption[(int)GodWeapon.OPTION_TYPE.ATTACK_POWER].m_iOptionValue)
				* (1 + tempApStat.AP_SKILL_BUFF_PER / 100 + tempApStat.AP_GUILD_BUFF_PER / 100 + tempApStat.AP_ITEM_OPTION_PER / 100 + tempApStat.AP_TITLE_REWARD_PER / 100 ) + tempApStat.AP_SKILL_BUFF_VALUE);
			tempStat.ATTACK_MIN =(int)((tempApStat.AP_WEAPON_MIN + tempApStat.AP_ITEM_OPTION_VALUE+ l_MainGodWeaponOption[(int)GodWeapon.OPTION_TYPE.ATTACK_POWER].m_iOptionValue + l_SubGodWeaponOption[(int)GodWeapon.OPTION_TYPE.ATTACK_POWER].m_iOptionValue)
				* (1 + tempApStat.AP_SKILL_BUFF_PER / 100 + tempApStat.AP_GUILD_BUFF_PER / 100 + tempApStat.AP_ITEM_OPTION_PER / 100 + tempApStat.AP_TITLE_REWARD_PER / 100 )
				+ tempApStat.AP_SKILL_BUFF_VALUE);		
			// Midpoint of the attack range, less an offset constant, times a factor.
			charStatWarpoint[1] = (int)(((tempStat.ATTACK_MAX + tempStat.ATTACK_MIN)/2 - iDEF_POWERLEVEL_DAMAGE_VALUE_1) * iDAMAGE_TO_POWERLEVEL);			
			tempStat.CRITICAL =( tempApStat.CRITICAL_PROB_ITEM_VALUE
				+ tempApStat.CRITICAL_PROB_TITLE_VALUE + tempApStat.CRITICAL_PROB_SKILL_BUFF_PER + tempApStat.CRITICAL_PROB_GUILD_BUFF_PER);			
			// Critical probability includes the guild buff set by SetGuildSKillBuff and is scaled
			// by two constants.
			charStatWarpoint[2] = (int)(tempStat.CRITICAL * iDEF_POWERLEVEL_CPR_VALUE_1 * iCRI_PROB_TO_POWERLEVEL);
			tempStat.CRITICAL_PROTECTION =( tempDpStat.CRITICAL_PROTECTION_SKILL_BUFF_PER
				+ tempDpStat.CRITICAL_PROTECTION_TITLE_PER 
					+ tempDpStat.CRITICAL_PROTECTION_ITEM_PER);			
			charStatWarpoint[3] = (int)(tempStat.CRITICAL_PROTECTION * iDEF_POWERLEVEL_CP_VALUE_1 * iCRI_PROTECT_TO_POWERLEVEL);
			// Percentages sum to a multiplier capped at 3: a sum of 180 gives 1.8.
			tempStat.CRITICAL_RATING = Mathf.Min(3f, (iDEF_PARAMETER_CR_BASE_VALUE
				+ tempApStat.CRITICAL_RATING_GUILD_BUFF_PER + tempApStat.CRITICAL_RATING_SKILL_BUFF_PER + tempApStat.CRITICAL_RATING_TITLE_PER +  tempApStat.CRITICAL_RATING_ITEM_PER)/ 100);						
			// Only the part above 1.5 counts: 1.8 contributes 0.3 times the two constants, and a
			// rating below 1.5 makes this term negative.
			charStatWarpoint[4] = (int)((tempStat.CRITICAL_RATING - 1.5f) * iDEF_POWERLEVEL_CR_VALUE_2 * iCRI_DMG_TO_POWERLEVEL);			
			// Reduction percentages become a fraction, with no cap, unlike CRITICAL_RATING.
			tempStat.DEFENCE_CRITICAL_RATING = (tempDpStat.DECREASE_CRIRICAL_RATING_SKILL_PER
				+ tempDpStat.DECREASE_CRIRICAL_RATING_ITEM_PER + tempDpStat.DECREASE_CRIRICAL_RATING_TITLE_PER)/ 100;			
			float calCRCalPowerValue = tempStat.DEFENCE_CRITICAL_RATING * iDEF_POWERLEVEL_DCR_VALUE_1* iCRI_DMG_PROTECT_TO_POWERLEVEL;			
			charStatWarpoint[5] =(int) calCRCalPowerValue;
			
			// Item and god weapon defence scaled by the four percentages, with the skill flat
			// value added after scaling.
			tempStat.DEFENCE_POINT =(int)((tempDpStat.DEFENCE_POINT_ITEM_VALUE + l_MainGodWeaponOption[(int)GodWeapon.OPTION_TYPE.DEFENSE_POWER].m_iOptionValue + l_SubGodWeaponOption[(int)GodWeapon.OPTION_TYPE.DEFENSE_POWER].m_iOptionValue)
				* (1 + ( tempDpStat.DEFENCE_POINT_ITEM_PER + tempDpStat.DEFENCE_POINT_TITLE_PER + tempDpStat.DEFENCE_POINT_SKILL_PER + tempDpStat.DEFENCE_POINT_GUILD_PER )/ 100)
				+ tempDpStat.DEFENCE_POINT_SKILL_VALUE);			
			charStatWarpoint[6] = (int)(tempStat.DEFENCE_POINT * iDMG_DEC_TO_POWERLEVEL);					
			
			int tempTotalChar = 0; 
			int temp = 0;
			// Sums all seven stat contributions into the character's base score.
			for ( int k = 0; k < 7; k++ )
			{
				temp += charStatWarpoint[k];	
			}			
			tempTotalChar = temp;
			
			// Same list as m_Char; each equipped item gets its own war point here, but none of it
			// is added to CharWarpoint.
			List<Item> l_Equip = GAME.GetInstance().accountInfo.stCharInfo[i].stItemList;
			for( int j = 0 ; j < l_Equip.Count ; j++ )
			{
				GAME.GetInstance().ItemMgr.SetItemWarPoint(l_Equip[j]);
			}
			
			// Soul scores are kept per class slot and then added to the stat total.
			SkillSoulWarPoint[iClassType] = m_Char[i].GetEquipSoulWarpoint();
			SubSoulWarPoint[iClassType] = m_Char[i].GetEquipSubSoulWarpoint();
			
			CharWarpoint[iClassType] += SkillSoulWarPoint[iClassType];
			CharWarpoint[iClassType] += SubSoulWarPoint[iClassType];
			CharWarpoint[iClassType] += tempTotalChar;		
		}
		
		// Refreshes the home character panel only when that UI exists, so the calculation can also
		// run without it.
		if( AnimateUI.GetInstance() != null )
			AnimateUI.GetInstance().HomeCharacterInfo.GetComponent<CharacterBaseInfo>().SetBaseInfo();
	}
	
	/// <summary>
	/// Fills only FriendStat; iClass indexes the level table directly, so it must already be
	/// zero-based. Unlike CalCharWarpoint it has no god weapon options, no guild term in critical
	/// probability or defence, and no war point terms.
	/// </summary>
	public void CalFriendWarpoint(int iLevel, int iClass)
	{
		List<string> tempStr = null;
		int baseHp = 0;
		int baseMp = 0;
		
		tempStr = GAME.GetInstance().GetCharStatByLevel(iLevel);		
		baseHp = int.Parse(tempStr[(0 + iClass * 2)]);
		baseMp = int.Parse(tempStr[(1 + iClass * 2)]);
		
		FriendStat.BaseHP = baseHp;
		FriendStat.BaseMP = baseMp;
		FriendStat.HP =(int)((baseHp + FriendDpStat.HP_ITEM_VALUE + FriendDpStat.HP_TITLE_VALUE + FriendDpStat.HP_SKILL_VALUE)
			* (1 + ( FriendDpStat.HP_ITEM_PER + FriendDpStat.HP_TITLE_PER + FriendDpStat.HP_SKILL_PER + FriendDpStat.HP_GUILD_PER )/ 100));
		FriendStat.HPMax = FriendStat.HP;
		FriendStat.MP =(int)((baseMp + FriendDpStat.MP_ITEM_VALUE + FriendDpStat.MP_TITLE_VALUE
			+ FriendDpStat.MP_SKILL_VALUE) * (1 + (FriendDpStat.MP_ITEM_PER + FriendDpStat.MP_TITLE_PER + FriendDpStat.MP_SKILL_PER) / 100));
		FriendStat.MPMax = FriendStat.MP;
		FriendStat.ATTACK_MAX =(int)((FriendApStat.AP_WEAPON_MAX + FriendApStat.AP_ITEM_OPTION_VALUE) * (1 + FriendApStat.AP_SKILL_BUFF_PER / 100 + FriendApStat.AP_GUILD_BUFF_PER / 100 + FriendApStat.AP_ITEM_OPTION_PER / 100 + FriendApStat.AP_TITLE_REWARD_PER / 100 )
			+ FriendApStat.AP_SKILL_BUFF_VALUE);
		FriendStat.ATTACK_MIN =(int)((FriendApStat.AP_WEAPON_MIN + FriendApStat.AP_ITEM_OPTION_VALUE) * (1 + FriendApStat.AP_SKILL_BUFF_PER / 100 + FriendApStat.AP_GUILD_BUFF_PER / 100 + FriendApStat.AP_ITEM_OPTION_PER / 100 + FriendApStat.AP_TITLE_REWARD_PER / 100 )
			+ FriendApStat.AP_SKILL_BUFF_VALUE);
		FriendStat.CRITICAL =( FriendApStat.CRITICAL_PROB_ITEM_VALUE
			+ FriendApStat.CRITICAL_PROB_TITLE_VALUE + FriendApStat.CRITICAL_PROB_SKILL_BUFF_PER);
		FriendStat.CRITICAL_PROTECTION =( FriendDpStat.CRITICAL_PROTECTION_SKILL_BUFF_PER
			+ FriendDpStat.CRITICAL_PROTECTION_TITLE_PER + FriendDpStat.CRITICAL_PROTECTION_ITEM_PER);
		// Reads the base constant per call, since this method does not preload constants.
		FriendStat.CRITICAL_RATING = Mathf.Min(3f, (Data.GetConstFloat ("DEF_PARAMETER_CR_BASE_VALUE")
			+ FriendApStat.CRITICAL_RATING_GUILD_BUFF_PER + FriendApStat.CRITICAL_RATING_SKILL_BUFF_PER + FriendApStat.CRITICAL_RATING_TITLE_PER +  FriendApStat.CRITICAL_RATING_ITEM_PER) / 100);
		FriendStat.DEFENCE_CRITICAL_RATING =( FriendDpStat.DECREASE_CRIRICAL_RATING_SKILL_PER
			+ FriendDpStat.DECREASE_CRIRICAL_RATING_ITEM_PER + FriendDpStat.DECREASE_CRIRICAL_RATING_TITLE_PER)/ 100;
		FriendStat.DEFENCE_POINT =(int)((FriendDpStat.DEFENCE_POINT_ITEM_VALUE)
			* (1 + ( FriendDpStat.DEFENCE_POINT_ITEM_PER
				+ FriendDpStat.DEFENCE_POINT_TITLE_PER + FriendDpStat.DEFENCE_POINT_SKILL_PER )/ 100) + FriendDpStat.DEFENCE_POINT_SKILL_VALUE);
			
	}
}
