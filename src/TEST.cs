/*
 * Test helpers; the single on-screen button loads a prefab from a Resources path and instantiates
 * it, logging the asset and the instance. The other methods build sample packets for NPC spawning
 * and movement, guild war matching, guild war results and world guild ranking. Some hand their
 * packet to the network client, while the guild war matching and ranking helpers only fill a local
 * packet.
 */
using UnityEngine;

public class TEST : MonoBehaviour {

    void OnGUI() {

        if(GUI.Button(new Rect(10, 70, 50, 30), "Func 1")) {
            SceneLoadTest();
        }
    }

    void SceneLoadTest() {
        makeNavMesh();
    }


    void makeNavMesh()
    {
        // The asset must exist at this path under a Resources folder. Otherwise Load returns null
        // and Instantiate fails.
        Object navMesh = Resources.Load("WillAssetBundle/NavMesh/NavMesh1");
        Debug.Log("obj:" + navMesh);
        Object go = Instantiate(navMesh);
        Debug.Log(go);
    }

    void spawnNPC()
    {
        scNpcSpawn spawn = new scNpcSpawn();
        spawn.aiCode = 1010104; //B급 몬스터 (1010104/1010105/1010106)
        spawn.NpcEntity = 1;
        NetClient.GetInstance().OnScNpcSpawn(spawn);
    }

    void npcMoveRandom() {
        scNpcMoveTo npcMoveTo = new scNpcMoveTo();
        npcMoveTo.NpcEntity = 1;
        npcMoveTo.npcPos_X = Random.Range(-50, 51);
        npcMoveTo.npcPos_Z = Random.Range(-50, 51);
        // bRun is never set here, so it keeps its default value.
        NetClient.GetInstance().OnScNpcMoveTo(npcMoveTo);
    }
    
    void hideUserInfoUI() {
        NetClient.GetInstance().hideUserInfoUI();
    }

    void changePawn()
    {
    }

    void sendGWTicketShortageMe() {
        scMatchWait sc = new scMatchWait();
        // Three account ids; this version fills only the first, while the Other version leaves all
        // three at 0.
        sc.AIDs = new long[3];
        sc.Result = (short)E_ERROR_CODE.GW_TICKET_SHORTAGE;
        sc.AIDs[0] = 2663;
    }

    void sendGWTicketShortageOther() {
        scMatchWait sc = new scMatchWait();
        sc.AIDs = new long[3];
        sc.Result = (short)E_ERROR_CODE.GW_TICKET_SHORTAGE;
    }

    void showGuildWarResult() {
        scGwMatchResultGuildWar3VS3 sc = new scGwMatchResultGuildWar3VS3();
        sc.SquadID = 1;
        sc.GuildID = 2;
        sc.GuildExpPoint = 3;
        sc.TotalGuildExpPoint = 4;
        sc.RankPoint = 5;
        sc.TotalRankPoint = 6;
        sc.WinLoseCount = (byte)GUILD_WAR_WIN_LOSE_RESULT.WIN_BY_TEST;

        // Converts the struct to bytes and rebuilds it with the byte-array constructor before
        // handing it to the guild war result display.
        byte[] bytes = CALRERO.CALRERO_Util.StructToBytes(sc);
        sc = new scGwMatchResultGuildWar3VS3(bytes);
        NetClient.GetInstance().guildWarControl.setResult(sc);
    }

    void showGuildRanking() {
        scWorldGuildRank sc = new scWorldGuildRank();
        sc.Result = 0;
        sc.pvpType = (int)CALRERO.PVPType.PVP_3VS3;
        sc.rankType = (int)CALRERO.PVPRankType.RANK_TYPE_CURRENT_LEADER;
        sc.version = 1;
        // Fills 100 identical entries, each ranked 1 with 999 points.
        sc.Ranks = new stWorldGuildRank[100];

        for(int index = 0; index < 100; index++) {
            sc.Ranks[index] = new stWorldGuildRank();
            sc.Ranks[index].rank = 1;
            sc.Ranks[index].grade = 1;
            sc.Ranks[index].win = 1;
            sc.Ranks[index].lose = 1;
            sc.Ranks[index].point = 999;
            sc.Ranks[index].GuildName = "GuildName";
            sc.Ranks[index].GuildMarkIndex = 1;
        }
    }

    void Login()
    {
    }
}
