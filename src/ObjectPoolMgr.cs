/*
 * Manages pooled effects, damage-number UI, NPC AI pawns and per-character attack trails, and is
 * reached through the lazily loaded instance from GetInstance. Start picks which effect and UI
 * pools to build from the play mode and the quality option. Each pool's factory loads its prefab
 * through ResManager. Objects leave through pop on the public pools or GetNPC. They come back
 * through ReturnObjectPool, DemagePoolReturn or ReturnNPC, and effect returns wait in a coroutine
 * for a delay set per type. Trails sit in a fixed table of 2 character types by 8 slots: InitTrail
 * claims and fills a free slot, addtrail places a trail from it at a target, and TrailDestroy
 * frees it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CALRERO;
using System;

public class ObjectPoolMgr : MonoBehaviour
{
    /// <summary>
    /// Indexed as [character code - 1, slot, attack step]. A slot counts as taken while its step-0
    /// entry is non-null, and InitTrail fills only steps 0 to 4.
    /// </summary>
    public GameObject[,,] pctrail = new GameObject[2, 8, 6];
    /// <summary>
    /// Extra pc1 trail per slot, numbered like pctrail's second dimension. It is filled only for
    /// character code 1 and read by addtrail for skill 10005 with bStart.
    /// </summary>
    public GameObject[] pc1Trail5 = new GameObject[8];

    /// <summary>
    /// Which of these are non-null depends on the branch Start takes and the quality option.
    /// Pushing or popping on a pool that was never built throws NullReferenceException.
    /// </summary>
    public CGameObjectPool<GameObject> ComboHit_Pool;
    public CGameObjectPool<GameObject> SkillHit_Pool;
    public CGameObjectPool<GameObject> PCHit_Pool;
    public CGameObjectPool<GameObject> NPCRespawn_Pool;
    public CGameObjectPool<GameObject> NPCDie_Pool;
    public CGameObjectPool<GameObject> NDemage_Pool;
    public CGameObjectPool<GameObject> CDemage_Pool;
    public CGameObjectPool<GameObject> PCDemage_Pool;
    public CGameObjectPool<GameObject> Coin_Pool;

    /// <summary>
    /// One pool per NPC index 0 to 6. Each is created by NPCInit and then used by GetNPC and
    /// ReturnNPC.
    /// </summary>
    public CGameObjectPool<GameObject> NPC0_Pool;
    public CGameObjectPool<GameObject> NPC1_Pool;
    public CGameObjectPool<GameObject> NPC2_Pool;
    public CGameObjectPool<GameObject> NPC3_Pool;
    public CGameObjectPool<GameObject> NPC4_Pool;
    public CGameObjectPool<GameObject> NPC5_Pool;
    public CGameObjectPool<GameObject> NPC6_Pool;

    public CGameObjectPool<GameObject> Blood_Pool;
    public NPCPoolMgr NPCPool;

    //오브젝트 풀 전역참조
    private static ObjectPoolMgr _Pool = null;

    /// <summary>
    /// The first call loads the Game/ObjPoolMgr resource and takes the first ObjectPoolMgr on it or
    /// its children, and later calls return that cached reference. If no component is found, null
    /// is cached and the load runs again on the next call.
    /// </summary>
    public static ObjectPoolMgr GetInstance()
    {
        if (_Pool == null)
        {
            var findObj = (GameObject)ResManager.Instance.Load("Game/ObjPoolMgr");
            _Pool = findObj.GetComponentInChildren<ObjectPoolMgr>();
            return _Pool;
        }
        else
        {
            return _Pool;
        }
    }

    /// <summary>
    /// Pools are built once here from playMode, playSubMode and the quality option as they are at
    /// this moment. Changing quality later does not rebuild them.
    /// </summary>
    void Start()
    {
        // Non-battle modes and party battles take this branch, which has the widest set of pools.
        // Only the current player's character code gets its projectiles preloaded.
        if (GAME.GetInstance().playMode != PLAY_MODE.BATTLE || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
        {
            if (GAME.GetInstance().Player != null)
            {
                PreloadProjectile(GAME.GetInstance().Player.CODE);
            }
            NPCRespawn_Pool = new CGameObjectPool<GameObject>(10,
            () =>
            {
               GameObject obj = (GameObject)ResManager.Instance.Load("effect/EF_Npc_spawn");
                return obj;
            });

            NPCDie_Pool = new CGameObjectPool<GameObject>(5,
            () =>
            {
              GameObject obj = (GameObject)ResManager.Instance.Load("effect/EF_Npc_death");
                return obj;
            });
            // The coin effect pool exists only at HIGH quality, so a COIN return at other
            // qualities hits a null pool.
            if (OptionManager.Instance.QUALITY == QUALITY_CODE.HIGH)
            {
                Coin_Pool = new CGameObjectPool<GameObject>(5,
                       () =>
                       {
                           GameObject obj = (GameObject)ResManager.Instance.Load("effect/EF_Coin_generator");
                           return obj;
                       });


            }
            // At LOW quality the skill-hit and PC-hit effect pools are skipped in this branch.
            if (OptionManager.Instance.QUALITY != QUALITY_CODE.LOW)
            {
                SkillHit_Pool = new CGameObjectPool<GameObject>(5,
            () =>
            {
                GameObject obj = (GameObject)ResManager.Instance.Load("effect/EF_Hit_blood_particles_skill");
                return obj;
            });

                PCHit_Pool = new CGameObjectPool<GameObject>(5,
            () =>
            {
                GameObject obj = (GameObject)ResManager.Instance.Load("effect/EF_HIT_NPC_Skill");
                return obj;
            });

            }

            // Damage-number UI objects get their fonts refreshed through UpdateUGUIFont and start
            // inactive.
            PCDemage_Pool = new CGameObjectPool<GameObject>(7,
            () =>
            {

                GameObject obj = ResManager.Instance.UpdateUGUIFont((GameObject)ResManager.Instance.Load("UI/UI_PCDemage"));
                obj.SetActive(false);
                return obj;
            });

        NDemage_Pool = new CGameObjectPool<GameObject>(10,
    () =>
    {
        GameObject obj = ResManager.Instance.UpdateUGUIFont((GameObject)ResManager.Instance.Load("UI/UI_NDemage"));
        obj.SetActive(false);
        return obj;
    });

            CDemage_Pool = new CGameObjectPool<GameObject>(5,
   () =>
   {

       GameObject obj = ResManager.Instance.UpdateUGUIFont((GameObject)ResManager.Instance.Load("UI/UI_CDemage"));
       // The critical-damage prefab needs at least two Text children, and the second one gets the
       // localized STRING_UI_COMBAT_005 string. With fewer than two children, indexing ts[1]
       // throws IndexOutOfRangeException.
       Text[] ts = obj.GetComponentsInChildren<Text>();
       ts[1].text = Data.GetString_UI("STRING_UI_COMBAT_005");
       obj.SetActive(false);
       return obj;
   });
        }
        else if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE || GAME.GetInstance().playSubMode== PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL)  // game이 파티전인경우.
        {
            if (OptionManager.Instance.QUALITY != QUALITY_CODE.LOW)
            {
                // In this branch the skill-hit pool is sized 8, and there are no respawn, death or
                // coin pools.
                SkillHit_Pool = new CGameObjectPool<GameObject>(8,
            () =>
            {
                GameObject obj = (GameObject)ResManager.Instance.Load("effect/EF_Hit_blood_particles_skill");
                return obj;
            });
            }

            PCDemage_Pool = new CGameObjectPool<GameObject>(5,
            () =>
            {

                GameObject obj = ResManager.Instance.UpdateUGUIFont((GameObject)ResManager.Instance.Load("UI/UI_PCDemage"));
                obj.SetActive(false);
                return obj;
            });

            NDemage_Pool = new CGameObjectPool<GameObject>(5,
    () =>
    {
        GameObject obj = ResManager.Instance.UpdateUGUIFont((GameObject)ResManager.Instance.Load("UI/UI_NDemage"));
        obj.SetActive(false);
        return obj;
    });

            CDemage_Pool = new CGameObjectPool<GameObject>(5,
   () =>
   {

       GameObject obj = ResManager.Instance.UpdateUGUIFont((GameObject)ResManager.Instance.Load("UI/UI_CDemage"));
       Text[] ts = obj.GetComponentsInChildren<Text>();
       ts[1].text = Data.GetString_UI("STRING_UI_COMBAT_005");
       obj.SetActive(false);
       return obj;
   });

            // Both character codes are preloaded here, not only the local player's.
            PreloadProjectile(1);
            PreloadProjectile(2);
        }
        else // for test.
        {
            SkillHit_Pool = new CGameObjectPool<GameObject>(16,
            () =>
            {
                // This factory goes through GetEffectObj, so the low-quality variant is used
                // wherever GetEffectObj selects it.
                GameObject obj = GetEffectObj("EF_Hit_blood_particles_skill");
                return obj;
            });

            PreloadProjectile(1);
            PreloadProjectile(2);
        }



   
        // Runs after whichever branch was taken. It assigns PCHit_Pool again, so where the first
        // branch built a size-5 PC-hit pool, this size-10 pool replaces it.
        if (OptionManager.Instance.QUALITY != QUALITY_CODE.LOW)
        {
            ComboHit_Pool = new CGameObjectPool<GameObject>(16,
       () =>
       {
           GameObject obj = (GameObject)ResManager.Instance.Load("effect/EF_HIT_pc2_ds_attack1");
           return obj;
       });

            PCHit_Pool = new CGameObjectPool<GameObject>(10,
           () =>
           {
               GameObject obj = (GameObject)ResManager.Instance.Load("effect/EF_HIT_NPC_Skill");
               return obj;
           });
        }
    }

    /// <summary>
    /// Resolves an effect prefab by name, preferring a low-quality variant in battle or the free
    /// tutorial at LOW quality.
    /// </summary>
    public GameObject GetEffectObj(string prefebName)
    {
        GameObject obj = null;

        // 플레이 모드 + 피질떄만 적용을 한다. 
        if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL)
        {
            if (OptionManager.Instance.QUALITY == QUALITY_CODE.LOW)
            {
                // Example: prefebName EF_ATK_pc2_ds_attack1 first loads
                // effect/Pvp_Lowop/EF_ATK_pc2_ds_attack1_low. If that load gives null, it falls
                // back to effect/EF_ATK_pc2_ds_attack1.
                obj = (GameObject)ResManager.Instance.Load("effect/Pvp_Lowop/" + prefebName + "_low");
                if (obj == null)
                {
                    obj = (GameObject)ResManager.Instance.Load("effect/" + prefebName);
                }
                    return obj;
            }
        }
        
        // Any other mode or quality uses the plain effect path directly.
        obj = (GameObject)ResManager.Instance.Load("effect/" + prefebName);
        return obj;
    }

    /// <summary>
    /// Loads projectile and sprite resources for a character code and then destroys what was
    /// loaded, keeping nothing in this class. The lasting effect is whatever ResManager.Load does
    /// on a first load of each path. Codes other than 1 and 2 do nothing.
    /// </summary>
    private void PreloadProjectile(int PCtype)
    {
        if (PCtype == 1)
        {
            UnityEngine.Object prj1 = ResManager.Instance.Load("Weapon/EF_PRJT_PC1_GS_Skill21_Object");
            if (prj1 != null)
            {
                // The as cast gives null for a result that is not a GameObject, so only
                // GameObjects are destroyed.
                GameObject pobj1 = prj1 as GameObject;
                if (pobj1 != null)
                {
                    GameObject.Destroy(pobj1);
                }
            }

            UnityEngine.Object spr1 = ResManager.Instance.Load("Weapon/spr_005_000");
            if (spr1 != null)
            {
                GameObject sobj1 = spr1 as GameObject;
                if (sobj1 != null)
                {
                    // Sprite objects are parked at (300, 300, 300) and destroyed after 0.5 s
                    // rather than at once.
                    sobj1.transform.position = new Vector3(300, 300, 300);
                    GameObject.Destroy(sobj1, 0.5f);

                }
            }

            UnityEngine.Object spr2 = ResManager.Instance.Load("Weapon/spr_005_001");
            if (spr2 != null)
            {
                GameObject sobj2 = spr2 as GameObject;
                if (sobj2 != null)
                {
                    sobj2.transform.position = new Vector3(300, 300, 300);
                    GameObject.Destroy(sobj2, 0.5f);
                }
            }

            UnityEngine.Object spr3 = ResManager.Instance.Load("Weapon/spr_005_002");
            if (spr3 != null)
            {
                GameObject sobj3 = spr3 as GameObject;
                if (sobj3 != null)
                {
                    sobj3.transform.position = new Vector3(300, 300, 300);
                    GameObject.Destroy(sobj3, 0.5f);

                }
            }

        }
        else if (PCtype == 2)
        {
            UnityEngine.Object prj1 = ResManager.Instance.Load("Weapon/EF_PRJT_PC2_DS_Skill5_Object");
            if (prj1 != null)
            {
                GameObject pobj1 = prj1 as GameObject;
                if (pobj1 != null)
                {
                    pobj1.transform.position = new Vector3(300, 300, 300);
                    GameObject.Destroy(pobj1, 0.5f);
                }
            }
            UnityEngine.Object prj2 = ResManager.Instance.Load("Weapon/EF_PRJT_PC2_DS_Skill5_Object_TrailPlus");
            if (prj2 != null)
            {
                GameObject pobj2 = prj2 as GameObject;
                if (pobj2 != null)
                {
                    pobj2.transform.position = new Vector3(300, 300, 300);
                    GameObject.Destroy(pobj2, 0.5f);
                }
            }
            UnityEngine.Object prj3 = ResManager.Instance.Load("Weapon/EF_PRJT_PC2_DS_Skill30_Object");
            if (prj3 != null)
            {
                GameObject pobj3 = prj3 as GameObject;
                if (pobj3 != null)
                {
                    pobj3.transform.position = new Vector3(300, 300, 300);
                    GameObject.Destroy(pobj3, 0.5f);
                }
            }

        }


    }


    /// <summary>
    /// Claims a free trail slot for pcCode and fills it with that character's attack trail effects.
    /// It returns the slot index for later addtrail and TrailDestroy calls, or -1 when all 8 slots
    /// are taken.
    /// </summary>
    public int InitTrail(int pcCode)
    {
        // pcCode must be 1 or 2 before this call, because FindIndex indexes pctrail with pcCode -
        // 1.
        int listIndex = FindIndex(pcCode);
        if (listIndex == -1)
        {
            return listIndex;
        }
        else
        {
            if (pcCode == 1)
            {
                for (int i = 1; i < 6; i++)
                {
                    // i runs from 1 to 5, so prefabs attack1 to attack5 land in steps 0 to 4. For
                    // example, i = 3 stores EF_ATK_pc1_gs_attack3 at [0, listIndex, 2]. Step 5 of
                    // the table stays empty.
                    pctrail[pcCode - 1, listIndex, i - 1] = GetEffectObj("EF_ATK_pc1_gs_attack" + i);
                }
                pc1Trail5[listIndex] = GetEffectObj("EF_ATK_pc1_gs_attack5_S");
            }
            else if (pcCode == 2)
            {
                for (int i = 1; i < 6; i++)
                {
                    pctrail[pcCode - 1, listIndex, i - 1] = GetEffectObj("EF_ATK_pc2_ds_attack" + i);
                }
            }
            else
            {
                return -1;
            }
        }
        return listIndex;
       
    }
   
    /// <summary>
    /// Releases a slot claimed by InitTrail. index must be the value InitTrail returned, not -1.
    /// </summary>
    public void TrailDestroy(int pcCode, int index)
    {
        for (int i = 1; i < 6; i++)
        {
            Destroy(pctrail[pcCode - 1, index, i - 1]);
            // Setting step 0 back to null is what lets FindIndex hand this slot out again.
            pctrail[pcCode - 1, index, i - 1] = null;
        }

        if (pcCode == 1)  // pc1일떄는 5trail이 추가됨.
        {
            Destroy(pc1Trail5[index]);
        }
    }

    /// <summary>
    /// Scans the 8 slots in order and returns the first whose step-0 entry is null. Unity's
    /// overloaded null check also treats destroyed objects as null.
    /// </summary>
    private int FindIndex(int pcCode)
    {
        for (int i = 0; i < 8; i++)
        {
            if (pctrail[pcCode - 1, i, 0] == null)
            {
                return i;
            }
        }
        return -1;
    }



    /// <summary>
    /// Creates or replaces the pool for NPC index 0 to 6, with a factory that spawns AI pawns of
    /// the given code. An index above 6 returns early, and a negative index matches no case, so no
    /// pool is built.
    /// </summary>
    public void NPCInit(int index, int code, short count)
    {
        if (index > 6) return;

        switch (index)
        {
            case 0:
                NPC0_Pool = new CGameObjectPool<GameObject>(count,
                () =>
                {
                       // code is captured by the lambda, so every pawn this pool makes uses the
                       // code passed to NPCInit. Each new pawn is returned inactive.
                       GameObject obj =Pawn.SpawnAI(code);
                       obj.GetComponent<Pawn>().bUseDirectionMgr = false; // 오브젝트 풀은 별도  DirectionMgr을 사용안하므로 false.
                       obj.SetActive(false);
                       return obj;

                });
                break;

            case 1:
                NPC1_Pool = new CGameObjectPool<GameObject>(count,
                () =>
                {
                     GameObject   obj = Pawn.SpawnAI(code);
                        obj.GetComponent<Pawn>().bUseDirectionMgr = false; // 오브젝트 풀은 별도  DirectionMgr을 사용안하므로 false.
                        obj.SetActive(false);
                        return obj;

                });
                break;

            case 2:
                NPC2_Pool = new CGameObjectPool<GameObject>(count,
                () =>
                {
                    GameObject obj = Pawn.SpawnAI(code);
                        obj.GetComponent<Pawn>().bUseDirectionMgr = false; // 오브젝트 풀은 별도  DirectionMgr을 사용안하므로 false.
                        obj.SetActive(false);
                        return obj;

                });
                break;

            case 3:
                NPC3_Pool = new CGameObjectPool<GameObject>(count,
                () =>
                {
                    GameObject obj = Pawn.SpawnAI(code);
                      obj.GetComponent<Pawn>().bUseDirectionMgr = false; // 오브젝트 풀은 별도  DirectionMgr을 사용안하므로 false.
                      obj.SetActive(false);
                    return obj;
                });
                break;
            case 4:
                NPC4_Pool = new CGameObjectPool<GameObject>(count,
                () =>
                {
                    GameObject obj = Pawn.SpawnAI(code);
                        obj.GetComponent<Pawn>().bUseDirectionMgr = false; // 오브젝트 풀은 별도  DirectionMgr을 사용안하므로 false.
                        obj.SetActive(false);
                    return obj;
                });
                break;

            case 5:
                NPC5_Pool = new CGameObjectPool<GameObject>(count,
                () =>
                {
                    GameObject obj = Pawn.SpawnAI(code);
                        obj.GetComponent<Pawn>().bUseDirectionMgr = false; // 오브젝트 풀은 별도  DirectionMgr을 사용안하므로 false.
                        obj.SetActive(false);
                    return obj;
                });
                break;

            case 6:
                NPC6_Pool = new CGameObjectPool<GameObject>(count,
                () =>
                {
                    GameObject obj = Pawn.SpawnAI(code);
                    obj.GetComponent<Pawn>().bUseDirectionMgr = false; // 오브젝트 풀은 별도  DirectionMgr을 사용안하므로 false.
                    obj.SetActive(false);
                    return obj;
                });
                break;

               

        }
    }

    /// <summary>
    /// After the delay, sends obj back to the pool for its type. Damage UI and blood objects are
    /// pushed without changing their active state or parent. A type not listed here is pushed
    /// nowhere.
    /// </summary>
    IEnumerator WaitReturn(float time,OBJPOOL_TYPE type,GameObject obj)
    {
        
        yield return new WaitForSeconds(time);

        if (type == OBJPOOL_TYPE.NPC_RESPAWN)
        {
            // Detaching first means a pooled effect stops following its former parent and is not
            // destroyed along with it.
            obj.transform.parent = null;
            obj.SetActive(false);
            NPCRespawn_Pool.push(obj);
        }
        else if (type == OBJPOOL_TYPE.NPC_DIE)
        {
            obj.transform.parent = null;
            obj.SetActive(false);
            NPCDie_Pool.push(obj);
        }
        else if (type == OBJPOOL_TYPE.COMBO_HIT)
        {
            obj.transform.parent = null;
            obj.SetActive(false);
            ComboHit_Pool.push(obj);
        }
        else if (type == OBJPOOL_TYPE.SKILL_HIT)
        {
            obj.transform.parent = null;
            obj.SetActive(false);
            SkillHit_Pool.push(obj);
        }
        else if (type == OBJPOOL_TYPE.PC_HIT)
        {
            obj.transform.parent = null;
            obj.SetActive(false);
            PCHit_Pool.push(obj);
        }
        else if (type == OBJPOOL_TYPE.COIN)
        {
            // Coins are deactivated but keep whatever parent they had.
            obj.SetActive(false);
            Coin_Pool.push(obj);
        }
        else if (type == OBJPOOL_TYPE.CDEMAGE)
        {
            CDemage_Pool.push(obj);
        }
        else if (type == OBJPOOL_TYPE.NDEMAGE)
        {
            NDemage_Pool.push(obj);
        }
        else if (type == OBJPOOL_TYPE.PCDEMAGE)
        {
            PCDemage_Pool.push(obj);
        }
        else if (type == OBJPOOL_TYPE.BLOOD)
        {
            Blood_Pool.push(obj);
        }


    }

    /// <summary>
    /// Picks a per-type delay and returns obj through the WaitReturn coroutine. Example: an NPC_DIE
    /// effect stays active and re-enters its pool 3.0 s later. The coroutine belongs to this
    /// component, so disabling or destroying the component before the delay ends stops the return.
    /// </summary>
    public  void ReturnObjectPool(OBJPOOL_TYPE type,GameObject obj)
    {
       
        float time=0;
        if (type == OBJPOOL_TYPE.NPC_RESPAWN)
        {
            time = 0.62f;
        }
        else if (type == OBJPOOL_TYPE.NPC_DIE)
        {
            time = 3.0f;
        }
        else if (type == OBJPOOL_TYPE.SKILL_HIT)
        {
            time = 0.66f;
        }
        else if (type == OBJPOOL_TYPE.COMBO_HIT)
        {
            time = 0.66f;
        }
        else if (type == OBJPOOL_TYPE.PC_HIT)
        {
            time = 0.66f;
        }
        else if(type== OBJPOOL_TYPE.COIN)
        {
            time = 1.5f;
        }
        else if(type== OBJPOOL_TYPE.BLOOD)
        {
            time = 2.25f;
        }
        else
        {
            // Damage UI types get zero delay, but they still pass through the coroutine, so the
            // push happens after the yield rather than inside this call.
            time = 0;
        }
        StartCoroutine(WaitReturn(time,type,obj));
    }

    /// <summary>
    /// Maps 1 to normal damage and 2 to critical damage. Any other value, including 0 or negatives,
    /// goes to the PC damage pool.
    /// </summary>
    public  void DemagePoolReturn(int type,GameObject obj)
    {
        if (type == 1)
        {
            ReturnObjectPool(OBJPOOL_TYPE.NDEMAGE, obj);
        }
        else if (type == 2)
        {
            ReturnObjectPool(OBJPOOL_TYPE.CDEMAGE, obj);
        }
        else
        {
            ReturnObjectPool(OBJPOOL_TYPE.PCDEMAGE, obj);
        }
    }

    
    //NPC ai 오브젝트 풀
    public  void ReturnNPC(int index, GameObject obj)
    {
        // An index above 6 returns with obj untouched. A negative index still resets and
        // deactivates obj, but pushes it to no pool.
        if (index > 6) return;

        // Resets drag and agent speed so a reused pawn does not carry them over from its last use.
        // obj needs both a Rigidbody and a NavMeshAgent, or GetComponent gives null and this line
        // throws.
        obj.GetComponent<Rigidbody>().drag = 0;
        obj.GetComponent<NavMeshAgent>().speed = 0;
        obj.SetActive(false);

        switch (index)
        {
            case 0:
                NPC0_Pool.push(obj);
                break;
            case 1:
                NPC1_Pool.push(obj);
                break;
            case 2:
                NPC2_Pool.push(obj);
                break;
            case 3:
                NPC3_Pool.push(obj);
                break;
            case 4:
                NPC4_Pool.push(obj);
                break;
            case 5:
                NPC5_Pool.push(obj);
                break;
            case 6:
                NPC6_Pool.push(obj);
                break;
        }
    }

    /// <summary>
    /// NPCInit must have built the pool for this index first, since it is the only code here that
    /// creates NPC pools. An index above 6 or below 0 gives null.
    /// </summary>
    public  GameObject GetNPC(int index)
    {
        if (index > 6) return null;

        switch (index)
        {
            case 0:
                return NPC0_Pool.pop();
            case 1:
                return NPC1_Pool.pop();
            case 2:
                return NPC2_Pool.pop();
            case 3:
                return NPC3_Pool.pop();
            case 4:
                return NPC4_Pool.pop();
            case 5:
                return NPC5_Pool.pop();
            case 6:
                return NPC6_Pool.pop();
        }
        return null;

    }


    /// <summary>
    /// Shows one trail from slot index at target's pose, choosing the character table and step from
    /// skillindex.
    /// </summary>
    public void addtrail(int skillindex, Transform target, bool bStart = false, int index = 0)
    {
        int listIndex;
		GameObject obj = null;

        // This check comes first, so 10005 with bStart uses pc1Trail5. Without bStart, 10005 falls
        // to the last branch and uses step 4 of pctrail.
        if (skillindex == 10005 && bStart==true)
        {
            obj = GetPc1Trail5(index);
        }
        else if (skillindex > 20000 && skillindex < 20006)  // npc 궤도
        {
            // Example: skillindex 20003 gives listIndex 2, which is the entry InitTrail filled
            // from EF_ATK_pc2_ds_attack3.
            listIndex = skillindex - 20001;
            obj = GetTrailByIndex(2, index, listIndex);
        }
        else if (skillindex > 10000 && skillindex < 10006)  
        {
            listIndex = skillindex - 10001;
            obj = GetTrailByIndex(1,index, listIndex);
        }

       
        // obj is null when skillindex matches no range or the slot was never filled by InitTrail,
        // and then nothing happens.
        if (obj != null)
        {
            obj.SetActive(true);
            // The coroutine runs on the effect's own EffectControllor, so it lives with the effect
            // object rather than with this manager.
            obj.GetComponent<EffectControllor>().StartCoroutine(obj.GetComponent<EffectControllor>().ActiveCheck());
            obj.GetComponent<EffectControllor>().RecycleStart();
            obj.transform.position = target.position;
            obj.transform.rotation = target.rotation;
            if (bStart==false)
            {
                // The pose is copied before parenting, and setting Transform.parent keeps the
                // world pose, so the trail starts on the target and then follows it. With bStart
                // it stays where it was placed.
                obj.transform.parent = target;
            }
           

        }
    }



    private GameObject GetPc1Trail5(int TrailListIndex)
    {
        // Accepts slots 0 to 7, matching the 8-entry array, and returns null for -1 or anything
        // above 7.
        if (TrailListIndex == -1 || TrailListIndex > 7)
        {
            return null;
        }

        return pc1Trail5[TrailListIndex];
    }

    private GameObject GetTrailByIndex(int PCType, int TrailListIndex, int listIndex)
    {
        
        // Rejected indices give null. addtrail passes only type 1 or 2 and steps 0 to 4.
        if (PCType >2 || TrailListIndex == -1 || TrailListIndex > 7  || listIndex > 6)
        {
            return null;
        }

        return pctrail[PCType - 1, TrailListIndex, listIndex];
    }

}
