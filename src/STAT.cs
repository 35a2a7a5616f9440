/// <summary>
/// A pawn's stats as Pawn.calcStat works them out from the level tables and the AP, DP and buff
/// blocks; HP and MP are the current values, HPMax and MPMax their caps.
/// </summary>
[System.Serializable]
public class STAT
{
	public int LEVEL;
	public int EXP;
	public int BaseHP;
	public int BaseMP;
	public int HP;
	public int HPMax;
	public int MP;
	public int MPMax;
	public int ATTACK_MIN;
	public int ATTACK_MAX;
	public int DEFENCE_POINT;
	/// <summary>
	/// Damage taken is cut by this many percent.
	/// </summary>
	public int DEFENCE_POWER;
	public float CRITICAL;
	public float CRITICAL_PROTECTION;
	public float CRITICAL_RATING;
	public float DEFENCE_CRITICAL_RATING;
	public float MAX_CRITICAL_PROP;

	/// <summary>
	/// HP as a share of HPMax, from 0 to 1, as a gauge shows it.
	/// </summary>
	public float getHPPer()
	{
		return (float)HP / HPMax;
	}

	public float getMPPer()
	{
		return (float)MP / MPMax;
	}

	/// <summary>
	/// Takes HP and MP given against other caps, as a character change passes them against the
	/// previous character's, and keeps their share of this pawn's caps.
	/// </summary>
	public void changeStat(int hp, int maxHp, int mp, int maxMp)
	{
		HP = maxHp > 0 ? (int)((long)hp * HPMax / maxHp) : hp;
		MP = maxMp > 0 ? (int)((long)mp * MPMax / maxMp) : mp;
	}
}
