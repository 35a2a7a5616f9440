using CALRERO;

/// <summary>
/// An NPC's behaviour from its AI table row, with the radii its spawner sets. The attack interval
/// runs through up to three phases: the first from ATTACK_INTERVAL_MIN/MAX, then each
/// changeAttackInterval moves on to the _1 and then the _2 pair.
/// </summary>
[System.Serializable]
public class AIDATA
{
	public int AI_CODE;
	public int NPC_CODE;
	public int SKILL_PHASE_ID;
	public RESPONSE_TYPE responseType;
	public float MOVE_SPEED_RATIO;

	public INTERVAL_CHANGE_TYPE intervalChangeType;
	public float ATTACK_INTERVAL_MIN;
	public float ATTACK_INTERVAL_MAX;
	public float INTERVAL_CHANGE_CONDITION_1;
	public float ATTACK_INTERVAL_MIN_1;
	public float ATTACK_INTERVAL_MAX_1;
	public float INTERVAL_CHANGE_CONDITION_2;
	public float ATTACK_INTERVAL_MIN_2;
	public float ATTACK_INTERVAL_MAX_2;
	public int AttackIntervalPhaseIndex;

	public float SIGHT_RADIUS;
	public float ROAMING_RADIUS;
	public float ROAM_PATROL_IDLE_DUR;
	public float ATTACK_WALK_RADIUS;

	public void changeAttackInterval()
	{
		if (AttackIntervalPhaseIndex == 0)
		{
			ATTACK_INTERVAL_MIN = ATTACK_INTERVAL_MIN_1;
			ATTACK_INTERVAL_MAX = ATTACK_INTERVAL_MAX_1;
		}
		else if (AttackIntervalPhaseIndex == 1)
		{
			ATTACK_INTERVAL_MIN = ATTACK_INTERVAL_MIN_2;
			ATTACK_INTERVAL_MAX = ATTACK_INTERVAL_MAX_2;
		}
		AttackIntervalPhaseIndex++;
	}
}
