/// <summary>
/// The attack side of a character's stats, summed from weapons and item options, skill and soul
/// buffs, the guild and titles. The skill buff part is what souls add before a battle and buffs
/// change during it: BackupSomeData keeps it, resetSomeData brings it back before a pawn adds its
/// own bonuses, and InitSomeData clears it before the souls are added again.
/// </summary>
[System.Serializable]
public class APSTAT
{
	public int AP_WEAPON_MIN;
	public int AP_WEAPON_MAX;
	public float AP_ITEM_OPTION_VALUE;
	public float AP_ITEM_OPTION_PER;
	public float AP_SKILL_BUFF_VALUE;
	public float AP_SKILL_BUFF_PER;
	public float AP_GUILD_BUFF_PER;
	public float AP_TITLE_REWARD_PER;

	public float CRITICAL_PROB_ITEM_VALUE;
	public float CRITICAL_PROB_SKILL_BUFF_VALUE;
	public float CRITICAL_PROB_SKILL_BUFF_PER;
	public float CRITICAL_PROB_GUILD_BUFF_PER;
	public float CRITICAL_PROB_TITLE_VALUE;

	public float CRITICAL_RATING_ITEM_PER;
	public float CRITICAL_RATING_SKILL_BUFF_VALUE;
	public float CRITICAL_RATING_SKILL_BUFF_PER;
	public float CRITICAL_RATING_GUILD_BUFF_PER;
	public float CRITICAL_RATING_TITLE_PER;

	public float CRITICAL_SKILL_BUFF_VALUE;
	public float CRITICAL_SKILL_BUFF_PER;

	float[] m_backup = new float[8];

	public void InitData()
	{
		AP_WEAPON_MIN = AP_WEAPON_MAX = 0;
		AP_ITEM_OPTION_VALUE = AP_ITEM_OPTION_PER = AP_GUILD_BUFF_PER = AP_TITLE_REWARD_PER = 0f;
		CRITICAL_PROB_ITEM_VALUE = CRITICAL_PROB_GUILD_BUFF_PER = CRITICAL_PROB_TITLE_VALUE = 0f;
		CRITICAL_RATING_ITEM_PER = CRITICAL_RATING_GUILD_BUFF_PER = CRITICAL_RATING_TITLE_PER = 0f;
		InitSomeData();
	}

	public void InitSomeData()
	{
		m_backup = new float[8];
		resetSomeData();
	}

	public void BackupSomeData()
	{
		m_backup = new float[] {
			AP_SKILL_BUFF_VALUE, AP_SKILL_BUFF_PER,
			CRITICAL_PROB_SKILL_BUFF_VALUE, CRITICAL_PROB_SKILL_BUFF_PER,
			CRITICAL_RATING_SKILL_BUFF_VALUE, CRITICAL_RATING_SKILL_BUFF_PER,
			CRITICAL_SKILL_BUFF_VALUE, CRITICAL_SKILL_BUFF_PER,
		};
	}

	public void resetSomeData()
	{
		AP_SKILL_BUFF_VALUE					= m_backup[0];
		AP_SKILL_BUFF_PER					= m_backup[1];
		CRITICAL_PROB_SKILL_BUFF_VALUE		= m_backup[2];
		CRITICAL_PROB_SKILL_BUFF_PER		= m_backup[3];
		CRITICAL_RATING_SKILL_BUFF_VALUE	= m_backup[4];
		CRITICAL_RATING_SKILL_BUFF_PER		= m_backup[5];
		CRITICAL_SKILL_BUFF_VALUE			= m_backup[6];
		CRITICAL_SKILL_BUFF_PER				= m_backup[7];
	}
}
