/*
 * Handles area attacks that have no projectile object. radiusAttack picks a center point from the
 * current skill row, snaps it onto the ground with a downward raycast, stores it in LastPos, runs
 * the hit check unless simulating, and starts the controller's radius effect. endAttack resets
 * LastPos to Vector3.one, the same value Start assigns.
 */
using UnityEngine;
using System.Globalization;

public class NonObjectWeapon : Weapon
{
    public Vector3 LastPos;
    SphereCollider forCheck;
    Pawn OwnerPawn;
	void Start () 
	{
        LastPos = Vector3.one;
        OwnerPawn = owner.GetComponent<Pawn>();
	}
	
    //트리거 이벤트를 사용하기 위해 리지드바디 추가
    public void addRigidBody()
    {
        // A kinematic body lets trigger events fire without physics moving the object; none is
        // added if any child already has one.
        if (this.gameObject.GetComponentInChildren<Rigidbody>() == null)
        {
            Rigidbody rigid = this.gameObject.AddComponent<Rigidbody>();
            rigid.isKinematic = true;
        }
    }

    //정조준 방식을 이용한 광역 스킬 공격 Action Collider 활성화 or 피격 판정 함수 호출
    public override void radiusAttack(int groupindex, bool bSim = false)
    {
        // NPCs in BATTLE_PARTY are forced into simulation, so the effect still plays but no hit is
        // checked.
        if (OwnerPawn.bNPC && GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY)
        {
            bSim = true;
        }
        if (OwnerPawn.CurAttackType != (int)CALRERO.ATTACK.RADIUS)
            return;
        this.groupIndex = groupindex;
        Vector3 TargetPos = Vector3.zero;

        // A skill index that is not in the table ends the attack with no effect and no damage.
        if (Data.GetInstance().SKILL_Dic.ContainsKey(OwnerPawn.nUseSkillIndex) == false)
            return;
        var skilldata = Data.GetInstance().SKILL_Dic[OwnerPawn.nUseSkillIndex];
        // A positive offset wins over the target column: with skilldata[29]=4 the center is 4
        // units in front of the owner.
        if (float.Parse(skilldata[29], CultureInfo.InvariantCulture) > 0)
        {
            TargetPos = OwnerPawn.transform.position + OwnerPawn.transform.forward * float.Parse(skilldata[29], CultureInfo.InvariantCulture);
        }
        else
        {
            int fAttackTarget = int.Parse(skilldata[26]);
            switch ( fAttackTarget )
            {
                // SELF and any unknown value use the owner's position. SINGLE and MULTI need an
                // AIController; without one the center stays at Vector3.zero.
                case (int)CALRERO.TARGET_SKILL.SELF:
                default:
                    TargetPos = owner.gameObject.transform.position;
                    break;
                case (int)CALRERO.TARGET_SKILL.SINGLE:
                    AIController aicontrol1 = this.OwnerPawn.controller as AIController;
                    if(aicontrol1)
                    {
                        TargetPos = aicontrol1.targetPC.transform.position;
                    }
                    break;
                case (int)CALRERO.TARGET_SKILL.MULTI:

                    AIController aicontrol2 = this.OwnerPawn.controller as AIController;
                    if (aicontrol2)
                    {
                        TargetPos = aicontrol2.RadiusAttackPosition;
                    }
                    break;
            }
            
        }

        owner.GetComponent<Controller>().curAttackType = (CALRERO.ATTACK)(int.Parse(skilldata[8]));//현재 공격타입

        //보정계산
        Vector3 BeforePos = TargetPos;
        LayerMask mask = new LayerMask();
        mask = 2098176;
        RaycastHit hit;
        // The ray casts down up to 100 units. On a hit the point drops onto the surface, but if
        // that moves it more than 1 unit from the original, the original is kept: a point 0.4
        // above ground is lowered, while one 3 above is not. On a miss the start is raised 0.1 and
        // retried; after about 50 steps with no hit, the original is restored.
        for (float i = 0; i < 5; i += 0.1f)
        {
            if (Physics.Raycast(TargetPos, new Vector3(0, -1, 0), out hit, 100, mask))
            {
                TargetPos.y -= hit.distance;
                float distance = Vector3.Distance(BeforePos, TargetPos);
                if (distance > 1)//보정위치가 1이상 차이가 날 경우 
                    TargetPos = BeforePos;
                break;
            }
            else
            {
                TargetPos.y += 0.1f;
                if (i >= 4.9f)
                {
                    TargetPos = BeforePos;
                    break;
                }
            }
        }
        // LastPos is recorded even when simulating.
        LastPos = TargetPos;
        // The buff's RADIUS_RANGE_VALUE is added to skilldata[28] before it is passed in.
        if(bSim == false)
            CheckWeaponHit(TargetPos, float.Parse(skilldata[28], CultureInfo.InvariantCulture) + OwnerPawn.BUFF_Stat.RADIUS_RANGE_VALUE, float.Parse(skilldata[27], CultureInfo.InvariantCulture));
        owner.GetComponent<Controller>().StartRadiusEffect();

    }




    public override void endAttack()
    {
        
        LastPos = Vector3.one;
    }
}
