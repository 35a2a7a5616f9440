/*
 * Drives a continuous beam attack. InitLazerObj fixes the damage value and skill index, then
 * starts two coroutines that run until the object is destroyed. The trigger callbacks keep the
 * Target list current as colliders enter and leave the beam. Every 0.1 seconds CheckTime picks the
 * nearest live entry as TargetObject and stretches the beam to reach it. Every fperiodTime seconds
 * DemageCheckLoop applies one hit to TargetObject, either locally or through the network depending
 * on the owner's player type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LazerControl : MonoBehaviour 
{

    public Transform Lazer;
	public List<GameObject> Target = new List<GameObject> ();
	public Pawn OwnerPawn;
	public float SkillDistanceLimit;
    public float TargetDistance;
    public GameObject TargetObject;
    public float fperiodTime;

    public float FixskillAP;
    public float DistancetoChar = 1.7f;
    public float superamor;

    private bool _bSim;
    private int thisSKillIndex;

    public void InitLazerObj(GameObject owner, float periodTime, int SkillLevelID, int skillLevel, float superamorOffence, bool bSim = false)
    {
        OwnerPawn = owner.GetComponent<Pawn>();

        // Only entries 0 and 1 of the returned array are read below.
        float[] skilldata = GAME.GetInstance().SoulMgr.GetSkillAddStat(SkillLevelID, skillLevel, OwnerPawn.CODE);

        // If the owner's animator no longer holds the continue flag, the beam is removed before
        // any coroutine starts. Destroy is deferred to the end of the frame, so the return is what
        // stops the rest of setup.
        if (OwnerPawn.controller.ator.GetBool("bContinueSkill") == false)
        {
            DestroyLazer();
            return;
        }

        // For CODE 2 the damage scales with RelationPoint: with skilldata[1]=10, RelationPoint=3
        // and skilldata[0]=5 the value is 10*3+5=35. Other codes use skilldata[0] as is.
        if(OwnerPawn.CODE == 2)
        {
            FixskillAP = skilldata[1];
            FixskillAP = FixskillAP * owner.GetComponent<Pawn>().RelationPoint + skilldata[0];
        }
        else
        {
            FixskillAP = skilldata[0];
        }

        this.fperiodTime = periodTime;
        _bSim = bSim;

        // The skill index is captured once, so every hit from this beam reports the skill active
        // at creation even if the owner switches skills later.
        thisSKillIndex = OwnerPawn.nUseSkillIndex;
        superamor = superamorOffence;
        StartCoroutine("CheckTime");
        StartCoroutine("DemageCheckLoop");
        
    }

	public void OnTriggerEnter (Collider other) 
	{
		// The isHitList check keeps the list free of duplicates when a collider re-enters.
		if (!isHitList (other.gameObject)) {
			checkHit (other);
		}
	}
    public void OnTriggerExit(Collider other)
    {
        if (isHitList(other.gameObject))
        {
            Target.Remove(other.gameObject);
        }
    }

    void checkHit(Collider other)
    {
        // Trigger colliders and the owner itself never become targets. Pawns are checked for
        // targetable only on entry; chests are always accepted, and other tags are ignored.
        if (other.isTrigger == true)
        {
            return;
        }
        if (other.gameObject == OwnerPawn.gameObject)
        {
            return;
        }
        if (other.gameObject.CompareTag("PAWN"))
        {
            if (other.gameObject.GetComponent<Pawn>().targetable())
            {
                Target.Add(other.gameObject);
            }
        }
        else if (other.gameObject.CompareTag("Chest"))
        {
            

            Target.Add(other.gameObject);
        }
    }

    void ChecktargetDemage()
    {
        // In simulation mode the beam still retargets and resizes but never deals damage.
        if (_bSim || TargetObject == null)
        {
            return;
        }

        if(!OwnerPawn.gameObject || OwnerPawn.curState == CALRERO.CHAR_STATE.DIE)//일반 몬스터가 나온 경우 서버 로직의 혼선 방지를 위해 리턴
        {
            Destroy(this.gameObject);
            return;
        }

        if (TargetObject.CompareTag("Chest"))
        {
            TargetObject.GetComponent<ChestManager>().ChestHit();
        }
        else
        {
            // A pawn that stopped being targetable after it entered is skipped on this tick but
            // stays in the list for later ticks.
            if (!TargetObject.GetComponentInChildren<Pawn>().targetable())
                return;
            var hitproc = TargetObject.GetComponentInChildren<HitProc>();
            if (hitproc) //스킬로직에서 대상자 조건검사를 해 dead상태에서는 데미지 판정이 되지 않는 문제
            {
                // Three paths follow: a PEER owner replays the hit locally with the extra flag
                // set; an OWNER computes crit and damage and sends them to the server; any other
                // type replays the hit locally without the flag.
                if (this.OwnerPawn.gameObject.GetComponentInChildren<PlayerController>().netPlayerType == NET_PLAYER.PEER)
                {
                    hitproc.HitforRE(OwnerPawn.gameObject, CALRERO.ATTACK.NOPUSH, 0,FixskillAP, thisSKillIndex, gameObject.transform.position, superamor, true);
                }
                else
                {
                    var attackerController = this.OwnerPawn.gameObject.GetComponentInChildren<Controller>();

                    if (attackerController && hitproc.pawn.targetable())
                    {
                        if(this.OwnerPawn.gameObject.GetComponentInChildren<PlayerController>() != null && this.OwnerPawn.gameObject.GetComponentInChildren<PlayerController>().netPlayerType == NET_PLAYER.OWNER)
                        {
                            bool isCritical = hitproc.calCRI(OwnerPawn);
                            int damage = hitproc.calcDamage(OwnerPawn, FixskillAP);
                             
                            // These calls run before SendCS_HIT, so the attacker and the target
                            // are prepared before the hit packet goes out.
                            OwnerPawn.WaitRPToPoint();
                            hitproc.PreHitcheck(0, OwnerPawn.gameObject, thisSKillIndex);

                            NetClient.GetInstance().SendCS_HIT(OwnerPawn,
                                hitproc.pawn,
                                attackerController.curAttackType,
                                0,
                                damage,
                                hitproc.superArmored(this.OwnerPawn.gameObject)?1:0,  //피격자 슈퍼아머 체크
                                isCritical?1:0,
                                thisSKillIndex
                                );
                        }
                        else
                        {
                            hitproc.HitforRE(OwnerPawn.gameObject, CALRERO.ATTACK.NOPUSH, 0,FixskillAP, thisSKillIndex, gameObject.transform.position, superamor);
                        }
                    }
                }
            }
        }

    }


	bool isHitList(GameObject hitGO)
	{
		// Linear search, so each trigger event costs one pass over the list.
		for (int i = 0; i < Target.Count; i++) {
			if (hitGO == Target[i]) {
				return true;
			}
		}
		return false;
	}

    [System.Reflection.Obfuscation(Exclude = true)]
    private IEnumerator CheckTime()
    {
        while (true)
        {
            // Retargeting runs on its own fixed 0.1 second cycle, independent of the damage
            // period.
            yield return new WaitForSeconds(0.1f);
            CheckTarget();
        }
    }
    [System.Reflection.Obfuscation(Exclude = true)]
    private IEnumerator DemageCheckLoop()
    {
        while (true)
        {
            // The wait comes before the first call, so the first hit lands one full period after
            // InitLazerObj.
            yield return new WaitForSeconds(fperiodTime);
            ChecktargetDemage();
        }
    }

    void CheckTarget()
    {
        // The owner object acts as the "nothing found" marker, checked after the loop.
        GameObject NearTargetObj = OwnerPawn.gameObject;
        float nDistance = 0;
        // Destroyed objects compare equal to null in Unity and are dropped here before distances
        // are read.
        Target.RemoveAll(t => t == null);
        for(int i=0; i< Target.Count; i++)
        {
            // The field is written before the skip checks, so after the loop it holds the distance
            // of the last entry examined, not of the nearest one.
            TargetDistance = Vector3.Distance(OwnerPawn.gameObject.transform.position, Target[i].gameObject.transform.position);
            if (Target[i].gameObject.CompareTag("Chest") && Target[i].GetComponent<ChestManager>().IsDestroy)
                continue;
			if(Target[i].gameObject.GetComponent<Pawn>() && Target[i].gameObject.GetComponent<Pawn>().curState==CALRERO.CHAR_STATE.DIE)
				continue;

            // Zero in nDistance means no candidate yet. For distances 5, 3 and 7 the first sets it
            // to 5, the second lowers it to 3, and the third is ignored, so the target at 3 wins.
            if (nDistance == 0)
            {
                nDistance = TargetDistance;
                NearTargetObj = Target[i];
            }
            else if(nDistance > TargetDistance)
            {
                nDistance = TargetDistance;
                NearTargetObj = Target[i];
            }
        }
        if (NearTargetObj != OwnerPawn.gameObject)
        {
            TargetObject = NearTargetObj;
            
            // The beam length is measured from a point DistancetoChar in front of the owner: a
            // target at 6 gives 6-1.7=4.3, and one at 12 gives 10.3, which is capped to 8.2.
            float Fdistance = nDistance - DistancetoChar;
            if (Fdistance > 8.2f) //챔답급 최대 사정거리
                Fdistance = 8.2f;
            Lazer.localScale = new Vector3(Fdistance, Lazer.localScale.y, Lazer.localScale.z);
        }
        else
        {
            TargetObject = null;
            // With no valid target the beam is drawn at the full 8.2 length.
            Lazer.localScale = new Vector3(8.2f, Lazer.localScale.y, Lazer.localScale.z);
        }
    }

    public void DestroyLazer()
    {
        Destroy(gameObject);
    }
}
