/*
 * Test harness for a party dungeon. Start switches the game into battle party mode. The Spawn
 * button passes each listed spawn packet that has a positive entity number to the network client's
 * spawn handler, then attaches a ServerAIController to each NPC returned. The Move button sends
 * those NPCs to melee slots around the player. The other helpers build single packets for entity 1
 * and hand them straight to the client's NPC handlers.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 던전 가구배치 별로 빠른 테스트를 해본다.
/// </summary>
public class PartyDungeonTest : MonoBehaviour {

    /// <summary>
    /// Filled in the inspector; entries whose NpcEntity is 0 or less are skipped.
    /// </summary>
    public List<scNpcSpawn> npcSpawnList = new List<scNpcSpawn>();
    /// <summary>
    /// NPCs spawned by this component; only these receive move orders.
    /// </summary>
    List<GameObject> npcGO = new List<GameObject>();

    void Awake()
    {
    }


    void Start()
    {
        GAME.GetInstance().playMode = CALRERO.PLAY_MODE.BATTLE;
        GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.BATTLE_PARTY;
    }
    void spawnNpcFromList()
    {
        for(int index = 0; index < npcSpawnList.Count; index++)
        {
            if(npcSpawnList[index].NpcEntity > 0)
            {
                GameObject npc = NetClient.GetInstance().OnScNpcSpawn(npcSpawnList[index]);
                // Adding the component runs its Awake, which finds the player and, half a second
                // later, records the other AI controllers.
                npc.AddComponent<ServerAIController>();

                npcGO.Add(npc);
            }
        }
    }

    void MoveToTargetPC()
    {
        // 가장 가까운편, 가장 멀리있는 순서대로 위치가 결정되도록 하자.
        npcGO.Sort(delegate(GameObject npc1, GameObject npc2)
        {
            float npc1Distance = Vector3.Distance(npc1.GetComponent<ServerAIController>().targetPC.transform.position, npc1.transform.position);
            return (Vector3.Distance(npc2.GetComponent<ServerAIController>().targetPC.transform.position, npc2.transform.position)).CompareTo(npc1Distance);
        });

        foreach(GameObject navobs in npcGO)
        {
            navobs.GetComponent<ServerAIController>().MoveToTargetPC();
        }
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(10, 70, 160, 20), "Spawn NCPList"))
        {
            spawnNpcFromList();
        }

        if (GUI.Button(new Rect(10, 100, 160, 20), "Move TO PC"))
        {
            MoveToTargetPC();
        }
    }


    void attack()
    {
        scNpcSkill skill = new scNpcSkill();
        skill.NpcEntity = 1;
        skill.SkillID = 10101043;
        NetClient.GetInstance().OnScNpcSkill(skill);
    }

    void spawnNPC()
    {
        scNpcSpawn spawn = new scNpcSpawn();
        spawn.aiCode = 1010104;
        spawn.NpcEntity = 1;
        NetClient.GetInstance().OnScNpcSpawn(spawn);
    }

    void runToRandom()
    {
        scNpcMoveTo moveTo = new scNpcMoveTo();
        moveTo.NpcEntity = 1;
        // Int Random.Range excludes the maximum, so coordinates fall between -50 and 50.
        moveTo.npcPos_X = Random.Range(-50, 51);
        moveTo.npcPos_Z = Random.Range(-50, 51);
        // 1 asks the NPC to run; walkToRandom sends 0.
        moveTo.bRun = 1;
        NetClient.GetInstance().OnScNpcMoveTo(moveTo);
    }

    void walkToRandom()
    {
        scNpcMoveTo moveTo = new scNpcMoveTo();
        moveTo.NpcEntity = 1;
        moveTo.npcPos_X = Random.Range(-50, 51);
        moveTo.npcPos_Z = Random.Range(-50, 51);
        moveTo.bRun = 0;
        NetClient.GetInstance().OnScNpcMoveTo(moveTo);
    }

    void instantStop()
    {
        scNpcInstantStop stop = new scNpcInstantStop();
        stop.NpcEntity = 1;
        NetClient.GetInstance().OnScNpcInstantStop(stop);
    }

    void Login()
    {
    }
}
