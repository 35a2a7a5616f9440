/// <summary>
/// What buffs add to a pawn beside its AP and DP: longer or shorter states, a wider radius attack,
/// more gold, and the rate at which kills give experience.
/// </summary>
[System.Serializable]
public class BUFFSTAT
{
	public int STUN_LIFETIME_VALUE;
	public float STUN_LIFETIME_PER;
	public int ELECTRICSHOCK_LIFETIME_VALUE;
	public float ELECTRICSHOCK_LIFETIME_PER;
	public int BLEEDING_LIFETIME_VALUE;
	public float BLEEDING_LIFETIME_PER;
	public int FLAMING_LIFETIME_VALUE;
	public float FLAMING_LIFETIME_PER;
	public int POISON_LIFETIME_VALUE;
	public float POISON_LIFETIME_PER;

	public float RADIUS_RANGE_VALUE;
	public int GOLD_VALUE;
	public float GOLD_PER;

	/// <summary>
	/// Multiplies the experience of a kill, so 1 gives it as the table has it.
	/// </summary>
	public float EXP_INCREASE_PER = 1f;
}
