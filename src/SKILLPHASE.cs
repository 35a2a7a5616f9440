using UnityEngine;
using System.Collections;
using CALRERO;

/// <summary>
/// An NPC's skill phases from its NPC_SKILL_PHASE row. The NPC uses the skill of the current phase;
/// phases 0 to 2 each end when their condition is met, by phaseTarget's HP falling to
/// PHASE_SKILL_ACTIVATE_VALUE (a share of its HP, from 0 to 1) or by that many seconds passing in
/// the phase, and the next phase begins. Phase 3 has a skill only and lasts.
/// </summary>
public class SKILLPHASE : MonoBehaviour
{
	[System.Serializable]
	public class PHASE
	{
		public int PHASE_SKILL_ID;
		public PHASE_ACTIVATE_TYPE PHASE_SKILL_ACTIVATE_TYPE;
		public float PHASE_SKILL_ACTIVATE_VALUE;
	}

	public int PHASE_ID;
	public bool PHASE_USE;
	public int TARGET_ID;
	public PHASE[] Phase = { new PHASE(), new PHASE(), new PHASE(), new PHASE() };

	public AIController controller;
	public Pawn phaseTarget;

	int m_curPhase;

	public void startPhase()
	{
		m_curPhase = 0;
		StopAllCoroutines();
		StartCoroutine(CoPhase());
	}

	public int getCurSkillID()
	{
		return Phase[m_curPhase].PHASE_SKILL_ID;
	}

	IEnumerator CoPhase()
	{
		while (m_curPhase < Phase.Length - 1)
		{
			PHASE phase = Phase[m_curPhase];
			float start = Time.time;
			while (!IsPhaseOver(phase, Time.time - start))
				yield return null;
			m_curPhase++;
		}
	}

	bool IsPhaseOver(PHASE phase, float elapsed)
	{
		switch (phase.PHASE_SKILL_ACTIVATE_TYPE)
		{
			case PHASE_ACTIVATE_TYPE.HP:	return phaseTarget != null && phaseTarget.stat.getHPPer() <= phase.PHASE_SKILL_ACTIVATE_VALUE;
			case PHASE_ACTIVATE_TYPE.TIME:	return elapsed >= phase.PHASE_SKILL_ACTIVATE_VALUE;
			default:						return false;
		}
	}

	public void Dump()
	{
		Debug.Log(string.Format("SKILLPHASE {0} use {1} target {2}: {3}/{4}/{5}, {6}/{7}/{8}, {9}/{10}/{11}, {12}",
			PHASE_ID, PHASE_USE, TARGET_ID,
			Phase[0].PHASE_SKILL_ID, Phase[0].PHASE_SKILL_ACTIVATE_TYPE, Phase[0].PHASE_SKILL_ACTIVATE_VALUE,
			Phase[1].PHASE_SKILL_ID, Phase[1].PHASE_SKILL_ACTIVATE_TYPE, Phase[1].PHASE_SKILL_ACTIVATE_VALUE,
			Phase[2].PHASE_SKILL_ID, Phase[2].PHASE_SKILL_ACTIVATE_TYPE, Phase[2].PHASE_SKILL_ACTIVATE_VALUE,
			Phase[3].PHASE_SKILL_ID));
	}
}
