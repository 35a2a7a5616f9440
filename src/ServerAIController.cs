/*
 * Drives NPCs on the client by building move and stop packets and passing them to the network
 * client's NPC handlers. Awake finds this NPC's AIController and the player, and half a second
 * later records every other AIController. MoveToTargetPC sorts six slots around the player by
 * distance and takes the nearest one that no other NPC's stored TargetPos lies within 1.3 units
 * of. Update sends a stop once a running NPC nears the end of its nav path. TargetPos is public
 * because NPCs read each other's values to avoid sharing a slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ServerAIController : MonoBehaviour
{
    /// <summary>
    /// Found on this object or a parent; it supplies the animator, the nav agent and the entity
    /// number.
    /// </summary>
    AIController aiCon;
    public PlayerController targetPC = null;
    List<AIController> otherAIList = new List<AIController>();

    public Vector3 TargetPos;

    void Awake()
    {
        aiCon = gameObject.GetComponentInParent<AIController>();
        // Takes whichever PlayerController FindObjectOfType returns, so the scene should hold one
        // player.
        targetPC = FindObjectOfType<PlayerController>(); //놀라지 마! Single Dungeon이잖아.
        StartCoroutine(collectAiControllerButMe());
    }

    IEnumerator collectAiControllerButMe()
    {
        // Scans after the delay, so only AIControllers that exist by then are recorded; NPCs
        // spawned later are not seen.
        yield return new WaitForSeconds(0.5f);
        AIController[] ais = FindObjectsOfType<AIController>();
        for (int i = 0; i < ais.Length; i++)
        {
            if (ais[i] != aiCon)
                otherAIList.Add(ais[i]);
        }
    }
    void Update()
    {
        // Once a running NPC is within 0.2 units of its path end, it is stopped at its current
        // position, which also becomes its TargetPos.
        if (aiCon.ator.GetBool("bRun") && aiCon.nav.remainingDistance < 0.2f)
        {
            instantStop(transform.position);
        }

        if (aiCon.ator.GetBool("bRun"))
        {
            Debug.DrawLine(transform.position + new Vector3(0, 2, 0), TargetPos, Color.red);
        }
    }

    public void MoveToTargetPC()
    {
        moveTo(calcTargetPosByFixedSixMeleePos(targetPC.transform.position));
    }

    private Vector3 calcTargetPosByFixedSixMeleePos(Vector3 targetPos)
    {
        //타겟 주위를 6각으로 만든다.
        Vector3[] meleePos = getFixedSixMeleePos(targetPos, 0.5f, 1.5f /*attackRadius*/);

        //타겟 주위의 6각 중 가장 가까운 위치벡터 정렬
        Vector3 originPos = this.transform.position;
        // Nearest slot first, so the loop below returns the closest free slot.
        System.Array.Sort(meleePos, delegate(Vector3 vec1, Vector3 vec2)
        {
            return (Vector3.Distance(vec1, originPos)).CompareTo(Vector3.Distance(vec2, originPos));
        });

        //가장 가까운 위치벡터부터 같은 위치는 무시
        for (int index = 0; index < meleePos.Length; index++)
        {
            // Both radii are 0.65, so a slot counts as taken when another NPC's TargetPos is
            // closer than 1.3. Every other recorded AIController must carry a ServerAIController
            // for this lookup.
            if (!isOverLappedWithOtherAIsWithNoDV(meleePos[index], 0.65f, 0.65f))
            {
                return meleePos[index];
            }
        }

        // If every slot is taken, the NPC falls back to a slot chosen by entity number. Entity
        // numbers wrap around the six slots.
        return meleePos[(aiCon.NpcEntity - 1) % meleePos.Length];
    }

    /// <summary>
    /// Same layout as the FixedSixMeleePos gizmo. Here the radii are 0.5 and 1.5, so slot 0 lies 2
    /// units along +X from the target and the others follow at 60° steps.
    /// </summary>
    private Vector3[] getFixedSixMeleePos(Vector3 originPos, float originRadius, float attackRadius)
    {
        Vector3[] posArr = new Vector3[6];

        posArr[0] = originPos - new Vector3(-(originRadius + attackRadius), 0, 0);

        for (int index = 1; index < 6; index++)
        {
            posArr[index] = ((Quaternion.Euler(0, 60 * index, 0) * (posArr[0] - originPos) + originPos));
        }

        return posArr;
    }

    /// <summary>
    /// Other placement: it starts 1.5 units short of the target on this NPC's side. Up to 10 times,
    /// it steps 1.3 units away from the first other NPC whose TargetPos overlaps the candidate.
    /// </summary>
    private Vector3 calcTargetPosWithFormation(Vector3 targetPos)
    {
        //이동벡터 구하기
        int iterCount = 0;
        Vector3 calcTargetPos = this.calcTargetPos(targetPos);
        Vector3 directionV = Vector3.zero;
        // After 10 steps it returns the last candidate even if it still overlaps.
        while (isOverLappedWithOtherAIs(calcTargetPos, out directionV, 0.65f, 0.65f) && iterCount < 10)
        {
            calcTargetPos = findCandidateTargetPos(calcTargetPos, directionV);
            iterCount++;
        }

        return calcTargetPos;
    }

    private Vector3 findCandidateTargetPos(Vector3 calcTargetPos, Vector3 directionVector)
    {
        // The direction points toward the other NPC's target, so negating it steps away. If both
        // points coincide, the direction is zero and the candidate does not move.
        return calcTargetPos + (directionVector).normalized * 1.3f * -1;
    }

    /// <summary>
    /// Returns at the first overlap found, so the direction reflects only that one NPC.
    /// </summary>
    private bool isOverLappedWithOtherAIs(Vector3 targetPos, out Vector3 directionVector, float myRaidus, float targetRadius)
    {
        for (int i = 0; i < otherAIList.Count; i++)
        {
            if (isOverLapped(otherAIList[i].gameObject.GetComponent<ServerAIController>().TargetPos, targetPos, myRaidus + targetRadius))
            {
                directionVector = (otherAIList[i].gameObject.GetComponent<ServerAIController>().TargetPos - targetPos);
                return true;
            }
        }

        directionVector = Vector3.zero;
        return false;
    }

    private bool isOverLappedWithOtherAIsWithNoDV(Vector3 targetPos, float myRaidus, float targetRadius)
    {
        for (int i = 0; i < otherAIList.Count; i++)
        {
            if (isOverLapped(otherAIList[i].gameObject.GetComponent<ServerAIController>().TargetPos, targetPos, myRaidus + targetRadius))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The comparison is strict, so a distance exactly equal to the threshold is not an overlap.
    /// </summary>
    private bool isOverLapped(Vector3 pos1, Vector3 pos2, float threshould)
    {
        float dis = Vector3.Distance(pos1, pos2);
        if (dis < threshould)
        {
            return true;
        }

        return false;
    }

    //타겟의 반대 방향을 피해서, 주변 몇도 내의 위치 벡터를 계산한다.
    private Vector3 calcTargetPos(Vector3 targetPos)
    {
        // Negating the NPC-to-target direction places the point on the NPC's side. For example, an
        // NPC at the origin with a target at (10,0,0) gives (8.5,0,0).
        return targetPos + (targetPos - this.transform.position).normalized * -1 * 1.5f; //1.5f는 pc중심의 위치는 피하게 만든다.
    }

    private void moveTo(Vector3 targetPos)
    {
        // Stored before the packet is sent, so NPCs that pick slots right after this one see it as
        // taken.
        TargetPos = targetPos;
        scNpcMoveTo moveToMsg = new scNpcMoveTo();
        moveToMsg.bRun = 1;
        moveToMsg.NpcEntity = aiCon.NpcEntity;
        // Only X and Z are sent in the move packet.
        moveToMsg.npcPos_X = targetPos.x;
        moveToMsg.npcPos_Z = targetPos.z;
        NetClient.GetInstance().OnScNpcMoveTo(moveToMsg);
    }

    private void instantStop(Vector3 targetPos)
    {
        TargetPos = targetPos;
        scNpcInstantStop stopMsg = new scNpcInstantStop();
        stopMsg.NpcEntity = aiCon.NpcEntity;
        stopMsg.npcPos.x = targetPos.x;
        stopMsg.npcPos.y = targetPos.y;
        stopMsg.npcPos.z = targetPos.z;
        NetClient.GetInstance().OnScNpcInstantStop(stopMsg);
    }
}
