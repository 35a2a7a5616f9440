/*
 * Resolves what happens when this object's pawn is struck. PreHitcheck rolls a critical and runs
 * the attacker's buff checks. Hit, or HitforRE, which takes an explicit origin point and does its
 * own roll and buff pass, then computes or accepts damage, applies it and picks a reaction. calCRI
 * writes bCritical, calcDamage reads it, and the callers clear it after takeDamage, so a roll must
 * come before the damage it scales. When superArmored holds, damage lands but no stagger follows;
 * otherwise the attack type selects a hit animation, a push coroutine or a knock back, up or down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CALRERO;

public class HitProc : MonoBehaviour
{
	/// <summary>
	/// Component caches filled in Start. Every entry point fetches them again when pawn is null, so
	/// a call that arrives before Start can still run.
	/// </summary>
	private Rigidbody       body;
	private PlayerController pc;
    public Pawn pawn;
	private Animator        ator;
    private CharacterController charCon;
	/// <summary>
	/// Result of the latest superArmored call, reported by isSuperArmored.
	/// </summary>
	private	bool			bSuperArmored;
	/// <summary>
	/// Set by calCRI, or from network data in a simulated Hit. It is read by calcDamage and passed
	/// to takeDamage, then reset to false after each damage application in Hit and HitforRE.
	/// </summary>
	public	bool			bCritical;
	/// <summary>
	/// Group index of the last non-simulated PreHitcheck; simulated checks leave it unchanged.
	/// </summary>
	public	int   AttackergroupIndex = 0;
	/// <summary>
	/// Frame counter for the manual push loop in Push, which gives up when it reaches 30.
	/// </summary>
	public byte pushcheckcount = 0;

	/// <summary>
	/// Pawn of the most recent attacker, overwritten at the start of each hit entry point.
	/// </summary>
	Pawn AttackerPawn;

	/// <summary>
	/// Animator parameter IDs are hashed once so GetBool and SetTrigger avoid string lookups.
	/// Hash_bRush maps to the "tRush" parameter.
	/// </summary>
	int Hash_bRush      = Animator.StringToHash("tRush");
	int Hash_tHit       = Animator.StringToHash("tHit");
	int Hash_tStartSkill= Animator.StringToHash("tStartSkill");
	int	Hash_tKnockBack = Animator.StringToHash("tKnockBack");
	int Hash_tStun		= Animator.StringToHash("tStun");
	int	Hash_bMovetTarget= Animator.StringToHash("bMoveTarget");
	// use this for initialization
	int	hashHit;
	void Start ()
	{
	 	body		= this.gameObject.rigidbody;
	    ator		= this.gameObject.GetComponentInChildren<Animator>();
		pc          = this.gameObject.GetComponentInChildren<PlayerController>();
        pawn        = this.gameObject.GetComponentInChildren<Pawn>();
        charCon     = this.gameObject.GetComponent<CharacterController>();
	}

	/// <summary>
	/// Runs the attacker-side work before a hit lands. A skillindex of 0 means the attacker's
	/// current nUseSkillIndex is used. With bSim true, the group index is not recorded and
	/// WaitRPToPoint is not called, but the critical roll and the buff checks still run.
	/// </summary>
	public void PreHitcheck(int groupindex, GameObject attacker, int skillindex, bool bSim = false)
	{
		if (pawn == null)
		{
			pawn = this.gameObject.GetComponentInChildren<Pawn>();
			body = this.gameObject.rigidbody;
			ator = this.gameObject.GetComponentInChildren<Animator>();
			pc = this.gameObject.GetComponentInChildren<PlayerController>();
			charCon = this.gameObject.GetComponent<CharacterController>();
			if (pawn == null)
				return;
		}

		int nSkillIndex = skillindex;
		if (nSkillIndex == 0)
		{
			nSkillIndex = attacker.GetComponent<Pawn>().nUseSkillIndex;
		}

		AttackerPawn = attacker.GetComponent<Pawn>();

		if (!bSim)
            AttackergroupIndex = groupindex;

		// An immortal target returns before the critical roll, so bCritical is not touched.
		if (pawn && pawn.curState == CHAR_STATE.IMMORTAL)
            return;

        calCRI(attacker.GetComponent<Pawn>());

		// Buff processing happens only for player attackers whose network type isn't PEER; NPC
		// attackers get just the critical roll.
		if (!AttackerPawn.bNPC && attacker.GetComponent<PlayerController>().netPlayerType != NET_PLAYER.PEER)
		{
			if (!bSim)
				AttackerPawn.WaitRPToPoint();

			List<string> BuffData;
			List<int> Buff_Array;
			// Attackers flagged bForData look up skill buffs through their AutoSkillPC instead of
			// the GAME table.
			if (!attacker.GetComponent<PlayerController>().bForData)
				Buff_Array = GAME.GetInstance().FindBuffBySkillIndex(nSkillIndex);
			else
				Buff_Array = attacker.GetComponent<AutoSkillPC>().FindBuffBySkillIndex(nSkillIndex);

			// The buff controller gets the checks in a fixed order: per-skill ATTACK_COUNT and
			// ATTACK_COUNT_CRI first, then passive ATTACK, then per-skill ATTACK, then
			// PASSIVE_ATTACK. A null list skips only the per-skill loops.
			if (Buff_Array != null)
			{
				for (int i = 0; i < Buff_Array.Count; i++)
				{
					BuffData = Data.GetInstance().BUFF_Dic[Buff_Array[i]];
					AttackerPawn.BuffController.CheckBuffByState(BUFF_APPLY_TYPE.ATTACK_COUNT, AttackerPawn, pawn, BuffData);
					AttackerPawn.BuffController.CheckBuffByState(BUFF_APPLY_TYPE.ATTACK_COUNT_CRI, AttackerPawn, pawn, BuffData);
				}
			}
			AttackerPawn.BuffController.CheckPassiveBuff(BUFF_APPLY_TYPE.ATTACK, AttackerPawn, pawn);

			if (Buff_Array != null)
			{
				for (int i = 0; i < Buff_Array.Count; i++)
				{
					BuffData = Data.GetInstance().BUFF_Dic[Buff_Array[i]];
					AttackerPawn.BuffController.CheckBuffByState(BUFF_APPLY_TYPE.ATTACK, AttackerPawn, pawn, BuffData);
				}
			}
			AttackerPawn.BuffController.CheckPassiveBuff(BUFF_APPLY_TYPE.PASSIVE_ATTACK, AttackerPawn, pawn);
		}
	}

	/// <summary>
	/// Applies one hit and returns the damage dealt, or 0 when the hit is absorbed. It does not
	/// roll a critical itself. For local hits, bCritical comes from a preceding PreHitcheck. With
	/// bSimulated true, damage and critical come from the net arguments, and in battle mode super
	/// armor does too.
	/// </summary>
	public int Hit(int groupindex, GameObject attacker, ATTACK attackType, float pushDistance, float saoffence, bool bSimulated = false, int netDamage = 0, float FixedAP = 0,  int bNetSuperArmored = 0, int bNetCritical = 0, int netCurHP = -1, int nFixapSkillID = 0)
	{
		if (pawn == null)
		{
            pawn = this.gameObject.GetComponentInChildren<Pawn>();
			body = this.gameObject.rigidbody;
			ator = this.gameObject.GetComponentInChildren<Animator>();
			pc = this.gameObject.GetComponentInChildren<PlayerController>();
            charCon = this.gameObject.GetComponent<CharacterController>();

			if (pawn == null)
				return 0;
		}

		// A player who is ready to counter spends the hit on the counter. DoCountAttack fires with
		// the player's current skill, the flag is cleared and no damage is taken.
		if (pawn && !pawn.bNPC && pc.CountAttackReady)
		{
			pc.DoCountAttack(pawn.nUseSkillIndex);
			pc.CountAttackReady = false;
			return 0;
		}

		AttackerPawn = attacker.GetComponent<Pawn>();

		if (pawn && pawn.curState == CHAR_STATE.IMMORTAL)
            return 0;

		pawn.controller.releaseMeleeWeaponAttacking();
		pawn.controller.playHitSound(attacker.GetComponentInChildren<Pawn>());

		if (bSimulated)
			bCritical = bNetCritical == 1 ? true : false;

		// When an NPC strikes, the target runs its own reactions: AutoPC hit handling, a check of
		// its current skill buff, and BEATTACKED buffs looked up from the target's own skill index
		// rather than the attacker's.
		if (AttackerPawn.bNPC)
		{
			if (pawn.GetComponent<AutoPC>() != null)
				pawn.GetComponent<AutoPC>().OnHittedCheck(attacker);

			pawn.checkCurSkillBuff(AttackerPawn);
			
			List<int> Buff_Array = GAME.GetInstance().FindBuffBySkillIndex(pawn.nUseSkillIndex);
	        if (Buff_Array != null)
	        {
	            for (int i = 0; i < Buff_Array.Count; i++)
	            {
	                List<string> BuffData = Data.GetInstance().BUFF_Dic[Buff_Array[i]];
					pawn.BuffController.CheckBuffByState(BUFF_APPLY_TYPE.BEATTACKED, AttackerPawn, pawn, BuffData);
				}
	        }
		}

		int damage = 0;
		if (bSimulated)
		{
			damage = netDamage;
		}
		else
			damage = calcDamage( AttackerPawn, FixedAP );

		// The skill id is cleared when FixedAP is 0, so takeDamage sees one only with a fixed AP.
		// takeDamage also receives netDamage != 0 as a flag.
		if (FixedAP == 0)
			nFixapSkillID = 0;
		pawn.takeDamage( damage, AttackerPawn, true, bCritical, false, false, netDamage != 0 ? true : false ,netCurHP,  nFixapSkillID);
		bCritical = false;

		// Passive damaged buffs on a player target fire for NPC attackers and for non-PEER
		// players, matching the condition PreHitcheck uses for attacker buffs.
		if (!pawn.bNPC)//아바타가 맞을때
		{
			if (AttackerPawn.bNPC || !AttackerPawn.bNPC && attacker.GetComponent<PlayerController>().netPlayerType != NET_PLAYER.PEER)
			{
				pawn.BuffController.CheckPassiveBuff(BUFF_APPLY_TYPE.PASSIVE_DAMAGED, AttackerPawn, pawn);
			}
		}

		// In battle modes other than 1vs1 bot, a simulated hit from the local player's own pawn
		// takes its super armor result from the network value instead of the local comparison.
		bool superArmored = this.superArmored(attacker, saoffence);
		if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE &&
			GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_1VS1_BOT &&
			bSimulated && attacker == NetClient.GetInstance().myPlayer.pawn.gameObject)
		{
			superArmored = bNetSuperArmored == 1 ? true : false;
		}

		pawn.controller.StopSkillSound();
		// A super armored target takes the damage but no stagger. Death is checked, a boss with a
		// super armor material flashes it, the NPC retargets the attacker, and the method returns
		// before any hit reaction.
		if (superArmored)
		{
			pawn.checkDie(false);
			if (pawn.bNPC)
			{
				if (pawn.BossSuperAmormaterial != null)
				{
					// Stopping the coroutine by name before restarting it makes repeated hits push
					// the material restore to 0.5 s after the latest hit.
					StopCoroutine("ReturnBossSuperAmorEffect");
					pawn.AddBossSuperAmorMaterial();
					StartCoroutine("ReturnBossSuperAmorEffect");
				}
				pawn.GetComponent<AIController>().setTarget(attacker.GetComponent<PlayerController>());

			}
			pawn.addEffect(false, false, AttackerPawn);
			return damage;
		}

		if (pawn.bNPC)
			pawn.controller.showHitEffect(0.2f);

		// A player who is moving to a target keeps that movement. Damage and effects have already
		// been applied, but the reactions are skipped.
		if (!pawn.bNPC && ator.GetBool(Hash_bMovetTarget))
			return damage;

        pawn.addEffect(false, false, AttackerPawn);
        pawn.controller.playHitSound(AttackerPawn);
        Vector3 AttackerPos = attacker.transform.position;

        // The player's current states are cleared, or the NPC is forced out of its attack, before
        // the attack type picks the reaction.
        if (!pawn.bNPC)
		{
			pc.ClearAllState(true, true, false);
		}
		else
		{
			ator.gameObject.GetComponent<AIController>().forceReleaseAttack();
		}


		// NOPUSH and PUSH play the hit animation and check death here; KnockBack and KnockUp call
		// checkDie themselves; KNOCK_DOWN only switches on root motion. Any other value gives no
		// reaction.
		switch(attackType)
		{
			case ATTACK.NOPUSH:
				{
					this.checkedHitAnim();
					NoPush(AttackerPos);
					pawn.checkDie(false);
				}
				break;
			case ATTACK.PUSH:
				{
					this.checkedHitAnim();
					StartCoroutine(Push(AttackerPos, pushDistance));
					pawn.checkDie(false);
				}
				break;
			case ATTACK.KNOCK_BACK:
				{
					KnockBack(attacker.transform.position);
				}
				break;
			case ATTACK.KNOCK_UP:
				{
					KnockUp(AttackerPos);
				}
				break;
			case ATTACK.KNOCK_DOWN:
				KnockDown(AttackerPos);
				break;
		}

		// An NPC target takes the attacker's PlayerController as its target after every
		// non-armored hit that reaches this point.
		pawn.controller.validHit();
		if (pawn.bNPC)
			pawn.GetComponent<AIController>().setTarget(attacker.GetComponent<PlayerController>());

		return damage;
	}
	/// <summary>
	/// A variant of Hit whose push, knock up and knock down originate from ObjPosition, while knock
	/// back still faces the attacker. It rolls its own critical and runs the attacker buff pass
	/// itself. With bSim true, no damage is computed and 0 is returned. The reaction switch is also
	/// skipped, though super armor, effects and state clearing still run.
	/// </summary>
	public int HitforRE( GameObject attacker, ATTACK attackType, float pushDistance, float FixskillAP ,int nSKillIndex, Vector3 ObjPosition, float superamorattack, bool bSim = false)
	{
		if (pawn == null)
		{
			pawn = this.gameObject.GetComponentInChildren<Pawn>();
			body = this.gameObject.rigidbody;
			ator = this.gameObject.GetComponentInChildren<Animator>();
			pc = this.gameObject.GetComponentInChildren<PlayerController>();
			charCon = this.gameObject.GetComponent<CharacterController>();

			if (pawn == null)
				return 0;
		}

		if (pawn.curState == CHAR_STATE.IMMORTAL)
			return 0;

		AttackerPawn = attacker.GetComponent<Pawn>();
        pawn.controller.playHitSound(AttackerPawn);

		int damage = 0;
		if (!bSim)
		{
			this.calCRI(AttackerPawn);

			if (!AttackerPawn.bNPC && nSKillIndex != 0 && attacker.GetComponent<PlayerController>().netPlayerType != NET_PLAYER.PEER)
			{
				if (!bSim)
					AttackerPawn.WaitRPToPoint();

		#region apply buff
				List<string> BuffData;
				List<int> Buff_Array;
				// Pawns flagged bDataPawn look up skill buffs through their AutoSkillPC. The order
				// matches PreHitcheck, with an extra true argument on the ATTACK_COUNT, ATTACK and
				// PASSIVE_ATTACK checks.
				if (!AttackerPawn.bDataPawn)
					Buff_Array = GAME.GetInstance().FindBuffBySkillIndex(nSKillIndex);
				else 
					Buff_Array = attacker.GetComponent<AutoSkillPC>().FindBuffBySkillIndex(nSKillIndex);

				if (Buff_Array != null)
				{
					for (int i = 0; i < Buff_Array.Count; i++)
					{
						BuffData = Data.GetInstance().BUFF_Dic[Buff_Array[i]];
						AttackerPawn.BuffController.CheckBuffByState(BUFF_APPLY_TYPE.ATTACK_COUNT, AttackerPawn, pawn, BuffData, true);
						AttackerPawn.BuffController.CheckBuffByState(BUFF_APPLY_TYPE.ATTACK_COUNT_CRI, AttackerPawn, pawn, BuffData);
					}
				}
				AttackerPawn.BuffController.CheckPassiveBuff(BUFF_APPLY_TYPE.ATTACK, AttackerPawn, pawn);

				if (Buff_Array != null)
				{
					for (int i = 0; i < Buff_Array.Count; i++)
					{
						BuffData = Data.GetInstance().BUFF_Dic[Buff_Array[i]];
						AttackerPawn.BuffController.CheckBuffByState(BUFF_APPLY_TYPE.ATTACK, AttackerPawn, pawn, BuffData, true);
					}
				}
				AttackerPawn.BuffController.CheckPassiveBuff(BUFF_APPLY_TYPE.PASSIVE_ATTACK, AttackerPawn, pawn, true);

		#endregion
			}
			// The bCritical set by calCRI above scales this damage and is cleared after
			// takeDamage, which also receives the skill index.
			damage = calcDamage(AttackerPawn, FixskillAP);

				
			pawn.takeDamage(damage, AttackerPawn, true, bCritical, false, false, false, -1, nSKillIndex);
			bCritical = false;
		}

		if (superArmored(attacker, superamorattack))
		{
			pawn.checkDie(false);
			if (pawn.bNPC)
			{
				if (pawn.BossSuperAmormaterial != null)
				{
					StopCoroutine("ReturnBossSuperAmorEffect");
					pawn.AddBossSuperAmorMaterial();
					StartCoroutine("ReturnBossSuperAmorEffect");
				}
				pawn.GetComponent<AIController>().setTarget(attacker.GetComponent<PlayerController>());

			}
			pawn.addEffect(false, false, AttackerPawn);

			return damage;
		}

		if (pawn.bNPC)
			pawn.controller.showHitEffect(0.2f);

		if (!pawn.bNPC && ator.GetBool(Hash_bMovetTarget))
			return damage;

		

		pawn.controller.StopSkillSound();
        pawn.addEffect(false, false, AttackerPawn);
        pawn.controller.playHitSound(AttackerPawn);

        if (!pawn.bNPC)
		{
			ator.gameObject.GetComponent<PlayerController>().ClearAllState(true, true, false);
		}
		else
		{
			ator.gameObject.GetComponent<AIController>().forceReleaseAttack();
		}

		// Reactions run only for locally resolved hits.
		if (!bSim)
		{
			switch (attackType)
			{
				case ATTACK.NOPUSH:
					{
						this.checkedHitAnim();
						NoPush(ObjPosition);
						pawn.checkDie(false);
					}
					break;
				case ATTACK.PUSH:
					{
						this.checkedHitAnim();
						StartCoroutine(Push(ObjPosition, pushDistance));
						pawn.checkDie(false);
					}
					break;
				case ATTACK.KNOCK_BACK:
					{
						KnockBack(attacker.transform.position);
					}
					break;
				case ATTACK.KNOCK_UP:
					{
						KnockUp(ObjPosition);
					}
					break;
				case ATTACK.KNOCK_DOWN:
					KnockDown(ObjPosition);
					break;
			}
		}

        pawn.controller.validHit();
        if (pawn.bNPC)
			pawn.GetComponent<AIController>().setTarget(attacker.GetComponent<PlayerController>());

		return damage;
    }
	/// <summary>
	/// After 0.5 s, puts the boss's backed-up material back on the first SkinnedMeshRenderer under
	/// the pawn. This ends the super armor flash started in Hit or HitforRE.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	public IEnumerator ReturnBossSuperAmorEffect()
	{
		if (pawn == null)
		{
			pawn = this.gameObject.GetComponentInChildren<Pawn>();
			body = this.gameObject.rigidbody;
			ator = this.gameObject.GetComponentInChildren<Animator>();
			pc = this.gameObject.GetComponentInChildren<PlayerController>();
			charCon = this.gameObject.GetComponent<CharacterController>();

			if (pawn == null)
				yield break;
		}

		yield return new WaitForSeconds(0.5f);
		SkinnedMeshRenderer r = pawn.transform.GetComponentInChildren<SkinnedMeshRenderer>();
		r.material = pawn.BossmaterialBackup;
	}

	/// <summary>
	/// Triggers the light hit animation unless the pawn is dead or its HP is zero.
	/// </summary>
	void checkedHitAnim()
	{
		if (pawn == null)
		{
			pawn = this.gameObject.GetComponentInChildren<Pawn>();
			body = this.gameObject.rigidbody;
			ator = this.gameObject.GetComponentInChildren<Animator>();
			pc = this.gameObject.GetComponentInChildren<PlayerController>();
			charCon = this.gameObject.GetComponent<CharacterController>();

			if (pawn == null)
				return;
		}

		if(ator.GetBool("bDie"))
			return;

		if (pawn.isHpZero())
			return;

		// For players, rushing or moving to a target blocks the reaction entirely. The hit trigger
		// also waits out a skill start or a knock back, yet the combo check is restarted either
		// way.
		if(!ator.gameObject.GetComponent<Pawn>().bNPC)
		{
			if(ator.GetBool(Hash_bRush))
				return;

			if(ator.GetBool(Hash_bMovetTarget))
				return;

			if(!ator.GetBool(Hash_tStartSkill) && !ator.GetBool(Hash_tKnockBack))
				ator.SetTrigger(Hash_tHit);

			// Restarting by name keeps a single pending combo check, due 0.5 s after the latest
			// hit.
			StopCoroutine("DelyacheckContinueCombo");
			StartCoroutine("DelyacheckContinueCombo");
		}
		else
		{
			// NPCs drop their attack. They play the hit trigger only if knock back is enabled for
			// them and they are not already knocked back.
			pawn.GetComponent<AIController>().releaseAttack();

			if(pawn.npcData.EnableKnockBack && !ator.GetBool(Hash_tKnockBack))
				ator.SetTrigger(Hash_tHit);
		}
	}

	[System.Reflection.Obfuscation(Exclude = true)]
	IEnumerator DelyacheckContinueCombo()
	{
		yield return new WaitForSeconds(0.5f);
		ator.gameObject.GetComponent<PlayerController>().CheckContinuCombo(false);
	}

	/// <summary>
	/// No displacement; root motion is turned back on unless a root debuff holds the pawn.
	/// </summary>
	void	NoPush(Vector3 attackerPos)
	{
		if (!pawn.controller.AddRootDebuff)
			ator.applyRootMotion = true;
	}

	/// <summary>
	/// Pushes the pawn away from attackerPos by pushDistance. It is skipped in BATTLE_PARTY, for
	/// NPCs with pushing disabled, and for a living pawn already in a knock back, stand up or stun
	/// clip, state or trigger. A dead pawn skips those checks.
	/// </summary>
	IEnumerator	Push(Vector3 attackerPos, float pushDistance)
	{
		if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
			yield break;

		if (pawn.bNPC && !pawn.npcData.EnablePUSH)
			yield break;
		
		if(!pawn.bDied)
		{
			AnimationInfo[]	info = ator.GetCurrentAnimationClipState(0);
			if (info.Length == 0)
				yield break;

			if (info[0].clip.name.Contains("knockback") ||
				info[0].clip.name.Contains("standup") || 
				info[0].clip.name.Contains("stun"))
				yield break;
			
			if (pawn.curState == CHAR_STATE.KNOCK_BACK || pawn.curState == CHAR_STATE.STUN)
				yield break;
			
			if(pawn.bNPC)
			{
				if(pawn.npcData.EnableKnockBack && ator.GetBool(Hash_tKnockBack) || 
				   ator.GetBool(Hash_tStun))
					yield break;
			}
			else
			{
				if(ator.GetBool(Hash_tKnockBack) || 
				   ator.GetBool(Hash_tStun) ||
				   ator.GetBool(Hash_bMovetTarget))
					yield break;
			}
		}

		// The direction is normalized before y is zeroed, so an attacker above or below yields a
		// horizontal vector shorter than 1 and a weaker force on the rigidbody path.
		Vector3	attackDir	= transform.position - attackerPos;
		attackDir.Normalize();
		attackDir.y			= 0.0f;
		// For example, a pushDistance of 0.8 gives a pushForce of 500, and AddForce below receives
		// 500 × 100 along attackDir.
		float	pushForce	= pushDistance > 0.0f ? pushDistance / 0.0016f : 0.0f;

		if(body && pushForce > 0)
		{
			// Kinematic bodies and CharacterController pawns are stepped by hand through
			// pc.moveByCC; other bodies get a physics force.
			if(body.isKinematic || charCon != null)
			{
				Vector3 startPos = gameObject.transform.position;

			    // Moves at 10 units per second, one step per frame, until the distance from
			    // startPos reaches pushDistance. At 60 fps that is about 0.167 per frame, so 0.8
			    // takes 5 frames. At 30 frames the coroutine stops where it is, without the final
			    // correction or the combo check.
			    pushcheckcount = 0;
			    float colliderDistance;
			    do
			    {
			        pushcheckcount++;
			        if (pushcheckcount >= 30)
			        {
			            pushcheckcount = 0;
			            yield break;
			        }
			        

			        float deltaTime = Time.deltaTime;
					Vector3 incrementMotion = attackDir * 10.0f * deltaTime;
					pc.moveByCC(incrementMotion);
                    Vector3 curPos = gameObject.transform.position;
			        colliderDistance = Vector3.Distance(startPos, curPos);
			        yield return new WaitForEndOfFrame();

			    } while (colliderDistance < pushDistance);

                // Corrects any overshoot by aiming the pawn at exactly pushDistance from startPos
                // along attackDir.
                pc.moveByCC(startPos + attackDir * pushDistance - gameObject.transform.position);
				if(!pawn.bNPC)
					ator.gameObject.GetComponent<PlayerController>().CheckContinuCombo(false);
			}
			else
			{
				// Physics push: root motion is off and drag is 10 so the force dies out quickly.
				// checkRigidBodyVelocity restores both once the body stops.
				if (pawn.isHpZero())
					yield break;
				ator.applyRootMotion = false;
				body.drag			 = 10.0f;
				body.AddForce(attackDir * pushForce * 100);

				StartCoroutine("checkRigidBodyVelocity");
			}
		}
	}

	/// <summary>
	/// Polls every 0.05 s, restarting itself by name, until the velocity is exactly zero. It then
	/// returns root motion and clears drag.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	IEnumerator	checkRigidBodyVelocity()
	{
		yield return new WaitForSeconds(0.05f);
		if(body && Vector3.Magnitude(body.velocity) == 0)
        {
			ator.applyRootMotion = true;
			body.drag			 = 0.0f;
		}
		else
			StartCoroutine("checkRigidBodyVelocity");
	}

	/// <summary>
	/// Turns the pawn toward attackerPos and enters the KNOCK_BACK state. Death is checked first,
	/// and a pawn already knocked up, knocked back or dead is left alone. NPCs with knock back
	/// disabled are skipped.
	/// </summary>
	public void	KnockBack(Vector3 attackerPos)
	{
		if (pawn == null)
		{
			pawn = this.gameObject.GetComponentInChildren<Pawn>();
			body = this.gameObject.rigidbody;
			ator = this.gameObject.GetComponentInChildren<Animator>();
			pc = this.gameObject.GetComponentInChildren<PlayerController>();
			charCon = this.gameObject.GetComponent<CharacterController>();

			if (pawn == null)
				return;
		}

		if (pawn.bNPC && !pawn.npcData.EnableKnockBack)
			return;

		pawn.checkDie (false);
		if (pawn.curState == CHAR_STATE.KNOCK_UP ||pawn.curState == CHAR_STATE.KNOCK_BACK || pawn.curState == CHAR_STATE.DIE)
			return;
		if(pawn.bNPC)
		{
			pawn.GetComponent<AIController>().releaseAttack();
		}

		if (!pawn.controller.AddRootDebuff)
			ator.applyRootMotion = true;
		
		// Using the pawn's own height makes LookAt rotate only around the vertical axis.
		Vector3	attackDir	= attackerPos;
		attackDir.y		= this.transform.position.y;
		
		this.gameObject.transform.LookAt(attackDir);

		// In BATTLE_PARTY, the body turns non-kinematic and the pawn's knock back collider is
		// enabled.
		if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
		{
			this.gameObject.GetComponent<Rigidbody>().isKinematic = false;
			pawn.KnockbackCheckCollider.enabled = true;
		}

		pawn.CharacterUI.spawnStateMessage(KNOCK_STATE_MESSAGE.KNOCK_BACK);

		pawn.changePawnState(CHAR_STATE.KNOCK_BACK);		
	}

	/// <summary>
	/// Uses the same guards and facing as KnockBack, but enables root motion regardless of
	/// AddRootDebuff and enters the KNOCK_UP state.
	/// </summary>
	public void	KnockUp(Vector3 attackerPos)
	{
		if (pawn == null)
		{
			pawn = this.gameObject.GetComponentInChildren<Pawn>();
			body = this.gameObject.rigidbody;
			ator = this.gameObject.GetComponentInChildren<Animator>();
			pc = this.gameObject.GetComponentInChildren<PlayerController>();
			charCon = this.gameObject.GetComponent<CharacterController>();

			if (pawn == null)
				return;
		}

		if (pawn.bNPC && !pawn.npcData.EnableKnockUp)
			return;

		pawn.checkDie (false);
		if (pawn.curState == CHAR_STATE.KNOCK_UP ||pawn.curState == CHAR_STATE.KNOCK_BACK || pawn.curState == CHAR_STATE.DIE)
			return;
		if(pawn.bNPC)
			pawn.GetComponent<AIController>().releaseAttack();

		ator.applyRootMotion = true;

		Vector3	attackDir 	= attackerPos;
		attackDir.y				= this.transform.position.y;
		
		this.gameObject.transform.LookAt(attackDir);

		pawn.CharacterUI.spawnStateMessage(KNOCK_STATE_MESSAGE.KNOCK_UP);

        pawn.changePawnState(CHAR_STATE.KNOCK_UP);
	}

	/// <summary>
	/// Knock down changes no pawn state here. It only re-enables root motion, for players and for
	/// NPCs allowed to be knocked down.
	/// </summary>
	void	KnockDown(Vector3 attackerPos)
	{
		if (pawn == null)
		{
			pawn = this.gameObject.GetComponentInChildren<Pawn>();
			body = this.gameObject.rigidbody;
			ator = this.gameObject.GetComponentInChildren<Animator>();
			pc = this.gameObject.GetComponentInChildren<PlayerController>();
			charCon = this.gameObject.GetComponent<CharacterController>();

			if (pawn == null)
				return;
		}

		if (pawn.bNPC && !pawn.npcData.EnableKnockDown)
			return;

		ator.applyRootMotion = true;
	}

	/// <summary>
	/// Rolls a critical for Attacker against this pawn and sets bCritical on success. A failed roll
	/// returns false and leaves bCritical as it was.
	/// </summary>
	public bool	calCRI(Pawn Attacker)
	{
		if (pawn == null)
		{
			pawn = this.gameObject.GetComponentInChildren<Pawn>();
			body = this.gameObject.rigidbody;
			ator = this.gameObject.GetComponentInChildren<Animator>();
			pc = this.gameObject.GetComponentInChildren<PlayerController>();
			charCon = this.gameObject.GetComponent<CharacterController>();

			if (pawn == null)
				return false;
		}

		STAT          Def             			= pawn.stat;
		STAT          Att             			= Attacker.stat;
		// The chance is min(cap, attacker CRITICAL − defender protection) / 100, then scaled by
		// the skill and guild buff percentages and raised by a flat buff value. For example, cap
		// 50, CRITICAL 30 and protection 10 give 0.2; a 10% skill buff and a flat 5 then give 0.2
		// × 1.1 + 0.05 = 0.27.
		float         fThr             			= Mathf.Min(Att.MAX_CRITICAL_PROP, Att.CRITICAL - Def.CRITICAL_PROTECTION) / 100.0f;

		// 치릭타율 버프 적용
		fThr = fThr * (1 + (Attacker.AP_Stat.CRITICAL_PROB_SKILL_BUFF_PER / 100.0f) + (Attacker.AP_Stat.CRITICAL_PROB_GUILD_BUFF_PER / 100.0f)) + (Attacker.AP_Stat.CRITICAL_PROB_SKILL_BUFF_VALUE / 100.0f);

		// Integer Random.Range excludes its maximum, so the roll is 1 to 99, and a critical needs
		// roll < gate. A gate of 27 succeeds on 26 of 99 values, and a gate of 100 or more always
		// succeeds.
		int   nRandomInteger  			= Random.Range(1, 100);
		int   nGate            			= (int)(fThr * 100);              // 임계치
		if (nGate > nRandomInteger)
		{
			bCritical = true;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns the damage this pawn takes from Attacker, at least 1, using bCritical as already
	/// set. Skill AP scales a random attack roll; a nonzero FixSkillAP replaces the attacker's
	/// SkillAp.
	/// </summary>
	public int calcDamage(Pawn Attacker, float FixSkillAP = 0)
	{
		if (pawn == null)
		{
			pawn = this.gameObject.GetComponentInChildren<Pawn>();
			body = this.gameObject.rigidbody;
			ator = this.gameObject.GetComponentInChildren<Animator>();
			pc = this.gameObject.GetComponentInChildren<PlayerController>();
			charCon = this.gameObject.GetComponent<CharacterController>();

			if (pawn == null)
				return 0;
		}

		STAT          Def             = pawn.stat;
		STAT          Att             = Attacker.stat;

		float nDamage = 1;
		float real_damage;
		if (FixSkillAP == 0)
			real_damage = ( Random.Range(Att.ATTACK_MIN, Att.ATTACK_MAX) * ( (Attacker.SkillAp) / 100.0f) );
		else
			real_damage = (Random.Range(Att.ATTACK_MIN, Att.ATTACK_MAX) * ((FixSkillAP) / 100));

		if (bCritical)
		{
			// The critical multiplier is the rating difference, floored at 1. For example, a roll
			// of 110 × SkillAp 150 / 100 = 165; a multiplier of 2 gives 330, minus DEFENCE_POINT
			// 30 is 300, and DEFENCE_POWER 20 leaves 240.
			float nCriticalResult = Mathf.Max(1, (Att.CRITICAL_RATING - Def.DEFENCE_CRITICAL_RATING));
			nDamage = (real_damage * nCriticalResult) - Def.DEFENCE_POINT;
		}
		else
		{
			nDamage = real_damage - Def.DEFENCE_POINT;
		}
		nDamage = nDamage * (1 - (Def.DEFENCE_POWER / 100.0f));


		// Boss에게 맞을경우 데미지 조정
		if (!pawn.bNPC)
		{
            if (Attacker.bNPC)
            {
                // Player targets are scaled and truncated to a whole number. Against NPCs, the
                // level-gap constant for NPC_Dic entry 5 of the attacker's CODE minus the player's
                // level is used. Against players, a PvP constant for the current sub mode and the
                // selected character's level is used.
                int nLevelGap = (int.Parse(Data.GetInstance().NPC_Dic[Attacker.CODE][5]) - pawn.stat.LEVEL);
                nDamage = (int)(nDamage * Data.GetInstance().GetConstByLevelGap(nLevelGap));
            }
			else
			{
				nDamage = (int)(nDamage * Data.GetInstance().GetPvPConstValue(GAME.GetInstance().playSubMode, GAME.GetInstance().getSelectedCharacterInfo().nLevel));
			}
		}

		// 모든 계산이 끝난 후 최소공격력 체크
		if ( nDamage < 1 )
		{
			// The floor of 1 applies after every modifier, so even fully absorbed or negative
			// damage deals 1.
			nDamage = 1;
		} 

		return (int)nDamage;
    }

	/// <summary>
	/// Armor holds when this pawn's defence is at least the attacker's offence, so ties favor the
	/// defender. A nonzero Fixedoffence replaces the attacker's value, and the result is stored for
	/// isSuperArmored.
	/// </summary>
	public bool	superArmored(GameObject attacker, float Fixedoffence = 0)
	{
		float defence =	this.gameObject.GetComponentInChildren<Controller>().superArmorDefence;
		float offence =	attacker.GetComponentInChildren<Controller>().superArmorOffence;

		if(Fixedoffence != 0)
			offence = Fixedoffence;

		bSuperArmored =	defence >= offence ? true : false;
		
		return bSuperArmored;
	}

	public bool	isSuperArmored()
	{
		return bSuperArmored;
	}
}
