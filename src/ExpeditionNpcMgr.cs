/*
 * Keeps the current HP for up to 18 regular NPCs and one boss across scene loads. The values are
 * filled from JSON and written back with MakeCurHPJsonObject.
 */
using UnityEngine;

public class ExpeditionNpcMgr : MonoBehaviour {
    static ExpeditionNpcMgr _expdeition = null;

    public void DestroyMgr()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Loads the manager prefab on first use and keeps it over scene loads; after DestroyMgr,
    /// Unity's destroyed-object null check makes the next call load a new one.
    /// </summary>
    public static ExpeditionNpcMgr GetInstance()
    {
        if (_expdeition == null)
        {
            GameObject Mgr_obj = (GameObject)ResManager.Instance.Load("Game/ExpeditionNpcMgr");
            _expdeition = Mgr_obj.GetComponentInChildren<ExpeditionNpcMgr>();
            DontDestroyOnLoad(Mgr_obj);
            return _expdeition;
        }
        else
            return _expdeition;
    }
    //NPC index에 대한 현 HP저장용
    public NPCInfo[] NpcInfoArray = new NPCInfo[18]; // NPC 의 최대 값 18 ( 보스적외)
    public NPCInfo Boss = new NPCInfo();
    public struct NPCInfo
    {
        public int index;
        public int NpcID;
        public int CurHP;
	}

    public void InitNpcInfoByJson(JSONObject json)
    {
        // Fills slots 0 onward from every JSON entry but the last.
        for(int i = 0 ; i < json.Count-1; i++)
        {
            NpcInfoArray[i].index = json[i].GetInt("index");
            NpcInfoArray[i].NpcID = json[i].GetInt("npcid");
            NpcInfoArray[i].CurHP = json[i].GetInt("npchp");
        }
    }

    public void InitNpcInfoByData(int dungeonID)
    {
    }
    
    void ResetNPCInfo()
    {
        for(int i = 0 ; i < 18; i++)
        {
            NpcInfoArray[i].NpcID = 0;
            NpcInfoArray[i].CurHP = 0;
        }
    }

    public int GetCurHPByIndex(int index)
    {
        // Indices outside 0 to 17 return 0 rather than throwing.
        if (index > 17 || index < 0)
            return 0;

        return NpcInfoArray[index].CurHP;
    }

	public void SetCurHpByIndex(int index, int HP)
	{
		NpcInfoArray[index].CurHP = HP;
	}
    
    public void SetBossHP(int index, int HP)
    {
        Boss.index = index;
        Boss.CurHP = HP;
    }

    public void SetCurBossHP(int HP)
    {
        Boss.CurHP = HP;
    }

    public int GetBossHP()
    {
        return Boss.CurHP;
    }

    public JSONObject MakeCurHPJsonObject()
    {
        JSONObject ret = new JSONObject();
        for(int i = 0 ; i < 18; i++)
        {
            // Stops at the first empty NpcID, so with slots 0 and 1 set and slot 2 empty the
            // result holds two NPC entries plus the boss, which is always appended last.
            if(NpcInfoArray[i].NpcID == 0)
                break;

            JSONObject temp = new JSONObject();
            temp.Put("index", NpcInfoArray[i].index);
            temp.Put("curhp", NpcInfoArray[i].CurHP);
            ret.Put(temp);
        }
        JSONObject boss = new JSONObject();
        boss.Put("index", Boss.index);
        boss.Put("curhp", Boss.CurHP);
        ret.Put(boss);
        return ret;
    }

}
