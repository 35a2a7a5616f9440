/// <summary>
/// The defence side of a character's stats: HP, MP, defence, critical protection and the
/// protection against states, summed as APSTAT sums the attack side, with the same keeping of the
/// skill buff part.
/// </summary>
[System.Serializable]
public class DPSTAT
{
	public float HP_ITEM_VALUE;
	public float HP_ITEM_PER;
	public float HP_SKILL_VALUE;
	public float HP_SKILL_PER;
	public float HP_GUILD_PER;
	public float HP_TITLE_VALUE;
	public float HP_TITLE_PER;

	public float MP_ITEM_VALUE;
	public float MP_ITEM_PER;
	public float MP_SKILL_VALUE;
	public float MP_SKILL_PER;
	public float MP_TITLE_VALUE;
	public float MP_TITLE_PER;

	public int DEFENCE_POINT_ITEM_VALUE;
	public float DEFENCE_POINT_ITEM_PER;
	public float DEFENCE_POINT_SKILL_VALUE;
	public float DEFENCE_POINT_SKILL_PER;
	public float DEFENCE_POINT_GUILD_PER;
	public float DEFENCE_POINT_TITLE_PER;

	public float CRITICAL_PROTECTION_ITEM_PER;
	public float CRITICAL_PROTECTION_SKILL_BUFF_VALUE;
	public float CRITICAL_PROTECTION_SKILL_BUFF_PER;
	public float CRITICAL_PROTECTION_TITLE_PER;

	public float DECREASE_CRIRICAL_RATING_ITEM_PER;
	public float DECREASE_CRIRICAL_RATING_SKILL_PER;
	public float DECREASE_CRIRICAL_RATING_TITLE_PER;

	/// <summary>
	/// Chances in percent that a state does not take hold.
	/// </summary>
	public int PROTECT_STUN;
	public int PROTECT_ELECTRIC;
	public int PROTECT_BLEEDING;
	public int PROTECT_KNOCKBACK;
	public int PROTECT_POISION;
	public int PROTECT_FLAMING;

	/// <summary>
	/// m_backup keeps the nine skill values in the order BackupSomeData writes them and
	/// resetSomeData reads them back, so the two index lists must match or stats get swapped; the
	/// first array is all zeros, so a reset before any backup sets those nine fields to 0.
	/// </summary>
	float[] m_backup = new float[9];

	/// <summary>
	/// Only the item, guild and title parts and the protections are cleared here; the skill fields
	/// are zeroed by InitSomeData, which also drops any earlier backup.
	/// </summary>
	public void InitData()
	{
		HP_ITEM_VALUE = HP_ITEM_PER = HP_GUILD_PER = HP_TITLE_VALUE = HP_TITLE_PER = 0f;
		MP_ITEM_VALUE = MP_ITEM_PER = MP_TITLE_VALUE = MP_TITLE_PER = 0f;
		DEFENCE_POINT_ITEM_VALUE = 0;
		DEFENCE_POINT_ITEM_PER = DEFENCE_POINT_GUILD_PER = DEFENCE_POINT_TITLE_PER = 0f;
		CRITICAL_PROTECTION_ITEM_PER = CRITICAL_PROTECTION_TITLE_PER = 0f;
		DECREASE_CRIRICAL_RATING_ITEM_PER = DECREASE_CRIRICAL_RATING_TITLE_PER = 0f;
		PROTECT_STUN = PROTECT_ELECTRIC = PROTECT_BLEEDING = PROTECT_KNOCKBACK = PROTECT_POISION = PROTECT_FLAMING = 0;
		InitSomeData();
	}

	/// <summary>
	/// A fresh zero array is made before the reset, so the skill fields become 0 rather than the
	/// last backed-up values.
	/// </summary>
	public void InitSomeData()
	{
		m_backup = new float[9];
		resetSomeData();
	}

	/// <summary>
	/// Takes a new array each call, so only the latest snapshot is kept; for example, back up
	/// HP_SKILL_PER 0.1, raise it to 0.3 with a buff, and resetSomeData returns it to 0.1.
	/// </summary>
	public void BackupSomeData()
	{
		m_backup = new float[] {
			HP_SKILL_VALUE, HP_SKILL_PER, MP_SKILL_VALUE, MP_SKILL_PER,
			DEFENCE_POINT_SKILL_VALUE, DEFENCE_POINT_SKILL_PER,
			CRITICAL_PROTECTION_SKILL_BUFF_VALUE, CRITICAL_PROTECTION_SKILL_BUFF_PER,
			DECREASE_CRIRICAL_RATING_SKILL_PER,
		};
	}

	/// <summary>
	/// Only these nine skill fields are restored; item, guild and title fields keep their values.
	/// </summary>
	public void resetSomeData()
	{
		HP_SKILL_VALUE							= m_backup[0];
		HP_SKILL_PER							= m_backup[1];
		MP_SKILL_VALUE							= m_backup[2];
		MP_SKILL_PER							= m_backup[3];
		DEFENCE_POINT_SKILL_VALUE				= m_backup[4];
		DEFENCE_POINT_SKILL_PER					= m_backup[5];
		CRITICAL_PROTECTION_SKILL_BUFF_VALUE	= m_backup[6];
		CRITICAL_PROTECTION_SKILL_BUFF_PER		= m_backup[7];
		DECREASE_CRIRICAL_RATING_SKILL_PER		= m_backup[8];
	}
}
