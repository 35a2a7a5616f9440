/*
 * Resolves a melee skill's hit area when an attack starts. Start caches the owner's Pawn, and
 * startAttack relies on that cache. It looks up the row for the owner's current skill in the skill
 * table, places the hit origin ahead of the pawn, and runs either a sphere check or a capsule
 * check along the pawn's facing. In debug mode it positions marker objects that show the capsule.
 */
using UnityEngine;
using System.Globalization;

public class MeleeWeapon : Weapon {

    public bool bDebug;

    Pawn ownerPawn;
	void Start () 
	{
        ownerPawn = owner.GetComponentInChildren<Pawn>();       
    }

    Vector3 TargetPos;
    public override void startAttack(int groupindex = 0)
    {
        this.groupIndex = groupindex;

        // NPCs in BATTLE_PARTY sub-mode skip hit checks here entirely.
        if (ownerPawn.bNPC && GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY)
            return;

        // Skill index 0 means no skill row, so nothing is checked. A nonzero index missing from
        // SKILL_Dic makes the indexer throw.
        if (ownerPawn.nUseSkillIndex != 0)
        {
                
            var skilldata = Data.GetInstance().SKILL_Dic[ownerPawn.nUseSkillIndex];

            // The invariant culture makes "1.5" parse the same on any device locale. With
            // skilldata[25]=2 the origin sits 2 units in front of the pawn.
            if (float.Parse(skilldata[25], CultureInfo.InvariantCulture) != 0)
            {
                this.TargetPos = ownerPawn.transform.position + ownerPawn.transform.forward * float.Parse(skilldata[25], CultureInfo.InvariantCulture);
            }
            else
                this.TargetPos = owner.transform.position;

            // Column 12 picks the shape: 0 uses the sphere check, and any other value uses the
            // capsule check.
            if (int.Parse(skilldata[12]) == 0)
            {
                CheckWeaponHit(TargetPos, float.Parse(skilldata[24], CultureInfo.InvariantCulture), float.Parse(skilldata[23], CultureInfo.InvariantCulture));
            }
            else
            {
                // The capsule's far end lies skilldata[24] further along the facing. With the
                // origin 2 ahead and a value of 3, the capsule spans from 2 to 5 units ahead.
                var TargetPos2 = this.TargetPos + ownerPawn.transform.forward * float.Parse(skilldata[24], CultureInfo.InvariantCulture);;
                //피격테스트 디버그
                CheckWeaponHitCapsule(TargetPos, TargetPos2, ownerPawn.transform.forward, float.Parse(skilldata[23], CultureInfo.InvariantCulture), float.Parse(skilldata[24], CultureInfo.InvariantCulture));

                // This reads the PlayerController's bDebug flag, not this weapon's own bDebug
                // field.
                if (ownerPawn.gameObject.GetComponent<PlayerController>().bDebug)
                {
                    // Markers are loaded once and then reused on later attacks.
                    if (DebugObj == null)
                    {
                        
                        DebugObj = ResManager.Instance.Load("Character/PC") as GameObject;                       
                    }
                    if (DebugObj2 == null)
                    {
                        DebugObj2 = ResManager.Instance.Load("Character/PC") as GameObject;                    
                    }
                    DebugObj2.transform.localPosition = TargetPos2;
                    DebugObj.transform.localPosition = TargetPos;
                    DebugObj.transform.forward = ownerPawn.transform.forward;
                    // Centering the collider at half the height along local z makes the marker
                    // capsule run from TargetPos forward to TargetPos2.
                    DebugObj.GetComponent<CapsuleCollider>().center = new Vector3(0,0, float.Parse(skilldata[24], CultureInfo.InvariantCulture) / 2f);
                    DebugObj.GetComponent<CapsuleCollider>().radius = float.Parse(skilldata[23], CultureInfo.InvariantCulture);
                    DebugObj.GetComponent<CapsuleCollider>().height = float.Parse(skilldata[24], CultureInfo.InvariantCulture);
                }

                
            }
         
        }
    }
    /// <summary>
    /// Melee hits are resolved entirely in startAttack, so there is nothing to undo here.
    /// </summary>
    public override void endAttack()
    {
        
    }

    public override void setSphereRadius(float radius)
    {
        this.sphereRadius = radius;
    }

}
