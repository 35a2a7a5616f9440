/*
 * Holds the state of a 1-vs-1 battle in which each side fields up to three characters, one on the
 * field at a time, and spawns, swaps and tracks those characters. GetInstance lazily creates one
 * persistent instance. InitTargetInfo first calls ClearAllData, then loads the enemy roster, stats
 * and HP from a server JSON object, while MycharList holds the player's three slots. Once the
 * battle scene loads, LoadSceneComplete builds the HUD, spawns both pawns and runs the intro
 * coroutine that starts the fight. During play, CurHpState and CurMpState record HP and mana,
 * CheckDie picks the next living character or ends the battle, and GetMyCharInfo and GetEnemyInfo
 * serialize the state. Per-class data (cooldowns, mana, enemy stats) is indexed by class type
 * minus one, while the enemy HP arrays are indexed by roster position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExpeditionMgr : MonoBehaviour {

    /// <summary>
    /// Shown on the enemy name bar and the right HUD. InitTargetInfo sets it except in the
    /// LOAD_OF_MASTER sub mode, where it keeps its previous value.
    /// </summary>
    public string EnemyName;
    public string AllianceName;
    public bool bNeedShowVisit;
    /// <summary>
    /// Created by InitMyChar and kept across swaps; SetChar replaces only its GO and pawn each time
    /// a character is spawned.
    /// </summary>
    public NetPlayer myPlayer;
    public NetPlayer EnemyPlayer;
    public Battle1vs1Control battle1vs1Control;
    /// <summary>
    /// Remaining cooldowns of the four skill slots of one character. MyCoolTime keeps one set per
    /// class, so a character that is swapped out and back in resumes its cooldowns.
    /// </summary>
    public struct stslotCoolTime
    {
        public float cooltime1;
        public float cooltime2;
        public float cooltime3;
        public float cooltime4;

        internal stslotCoolTime( float slot1, float slot2, float slot3, float slot4 )
        {
            cooltime1 = slot1;
            cooltime2 = slot2;
            cooltime3 = slot3;
            cooltime4 = slot4;
        }

        /// <summary>
        /// Indexes 0 to 3 map to the four slots. Any other index is ignored here, just as GetValue
        /// returns 0 for it.
        /// </summary>
        public void SetValue(float value, int index)
        {
            switch(index)
            {
                case 0: cooltime1 = value; break;
                case 1: cooltime2 = value; break;
                case 2: cooltime3 = value; break;
                case 3: cooltime4 = value; break;
            }
        }
        public float GetValue(int index)
        {
            switch (index)
            {                    
                case 0: return cooltime1;                    
                case 1: return cooltime2;                    
                case 2: return cooltime3;                    
                case 3: return cooltime4;                    
                default: return 0;
            }
        }

        /// <summary>
        /// Zero means no cooldown; DelayActAutoMyPc skips slots whose value is 0.
        /// </summary>
        public void Reset()
        {
            cooltime1 = 0;
            cooltime2 = 0;
            cooltime3 = 0;
            cooltime4 = 0;
        }
    }



    #region Expedition Data


    //내 캐릭터 순서 체인지는 기본3개 내에서만 이동
    public ExpeditionMgr.stslotCoolTime[] MyCoolTime = new stslotCoolTime[4];

    /// <summary>
    /// Auto-play setting read by DelayActAutoMyPc whenever a new player pawn is spawned;
    /// ClearAllData sets it to false.
    /// </summary>
    public bool buseAuto;

    /// <summary>
    /// Set by ChangeMyChar just before the new pawn is spawned and consumed by OnPawnChanged, which
    /// restores the battle UI only while this flag is on.
    /// </summary>
    bool isChangingPawn = false;
    /// <summary>
    /// Slot in MycharList of the character on the field. MyCharIndexbackup keeps the previous slot
    /// so InitCharChanger can tell that a swap happened.
    /// </summary>
    int MyCharCurrentIndex = 0;
    int MyCharIndexbackup = 0;
    /// <summary>
    /// Roster position in CharInfoList of the enemy on the field; CurHpState writes enemy HP into
    /// CurHP at this position.
    /// </summary>
    int enemyIndex = 0;

    // 상대 체력
    // -1: 노 데이터
    //  0: 죽은 상태
    //  base: 풀체력
    public int[] CurHP = new int[3];
    // 전력
    public int[] WarPoint = new int[3];

    // 내캐릭터 마나
    // -1 : no data
    //  base : max
    public int[] MyCurMP = new int[3];

    // 적 최대 체력
    //0 : no data
    //base : max
    public int[] StageEnemyMaxHP = new int[3];

    //적 기본치 상태창
    public APSTAT[] EnemyApStat            = new APSTAT[3];
    /// <summary>
    /// Enemy stat blocks are indexed by class type minus one, not by roster position.
    /// InitTargetInfo fills them from item and god-weapon options before CalEnemyMaxHP reads their
    /// HP bonuses.
    /// </summary>
    public DPSTAT[] EnemyDpStat            = new DPSTAT[3];

    //아군 기본치 상태창
    public APSTAT[] AllianceApStat        = new APSTAT[3];
    public DPSTAT[] AllianceDpStat        = new DPSTAT[3];    
    /// <summary>
    /// Enemy roster in server order; CurHP and StageEnemyMaxHP use the same positions.
    /// </summary>
    public List<stCharacterInfo> CharInfoList = new List<stCharacterInfo>();

    public stCharacterInfo[] AllianceCharInfo = new stCharacterInfo[3];

    /// <summary>
    /// The player's three slots, where nCid 0 marks an empty slot. ClearAllData leaves these
    /// untouched, so the roster set before InitTargetInfo survives the reset it performs.
    /// </summary>
    public UIExpeditionLoby.ExpeditionCharInfo[] MycharList = new UIExpeditionLoby.ExpeditionCharInfo[3];


    /// <summary>
    /// Index 0 is the player's (left) side and index 1 the enemy's (right) side, as wired up in
    /// MakeHud.
    /// </summary>
    public Battle1vs1UserControl[] battle1vs1UserControl = new Battle1vs1UserControl[2];
    public Battle1vs1PlayerInfo[] battle1vs1PlayerInfo = new Battle1vs1PlayerInfo[2];
    #endregion

    static ExpeditionMgr _expdeition = null;
    /// <summary>
    /// On first call, loads the prefab through ResManager and keeps the component found under it.
    /// Unity compares destroyed objects equal to null, so a call after DestroyMgr loads a fresh
    /// instance. DontDestroyOnLoad keeps the object and its battle state across scene loads.
    /// </summary>
    public static ExpeditionMgr GetInstance()
    {
        if (_expdeition == null)
        {
            GameObject obj = ResManager.Instance.Load("Game/ExpeditionMgr") as GameObject;
            _expdeition = obj.GetComponentInChildren<ExpeditionMgr>();
            
            DontDestroyOnLoad(obj);
            return _expdeition;
        }
        return _expdeition;
    }
   
    public void DestroyMgr()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Resets enemy data, indexes, player references, flags and cooldowns for a new battle. The
    /// player's roster in MycharList and the alliance data are not touched here.
    /// </summary>
    public void ClearAllData()
    {
        // 전체 상황판 초기화

        for (int i = 0; i < 3; i++)
        {
            CurHP[i] = -1;
            StageEnemyMaxHP[i] = 0;
            EnemyApStat[i].InitData();
            EnemyDpStat[i].InitData();
            MyCurMP[i] = -1;            
        }
        WarPoint.Initialize();
        CharInfoList.Clear();

        isChangingPawn = false;
        MyCharCurrentIndex = 0;
        MyCharIndexbackup = 0;
        enemyIndex = 0;
        myPlayer = null;
        EnemyPlayer = null;
        battle1vs1Control = null;
        battle1vs1UserControl.Initialize();
        battle1vs1PlayerInfo.Initialize();
        buseAuto = false;
        bMissionOver = false;

        // All four class cooldown sets are cleared, so no cooldown carries over from a previous
        // battle.
        for (int i = 0; i < 4; i++)
            MyCoolTime[i].Reset();
    }
    /// <summary>
    /// Empties all three player slots by setting nCid to 0 and forgets stored mana; MyMPReset does
    /// only the mana part.
    /// </summary>
    public void ResetMyList()
    {
        for (int i = 0; i < 3; i++)
        {
            MyCurMP[i] = -1;
            MycharList[i].nCid = 0;
        }
    }
    public void MyMPReset()
    {
        for (int i = 0; i < 3; i++)
        {            
            MyCurMP[i] = -1;
        }
    }
    /// <summary>
    /// Moves dead characters (nCurHp 0) behind the living ones and keeps the relative order within
    /// each group. The dead are collected first so the moves do not disturb the scan. Example:
    /// slots [A dead, B dead, C] become [B, C, A] after A is moved, then [C, A, B] after B.
    /// </summary>
    public void sortCharlistbylive()
    {
        List<long> sequenceindex = new List<long>();
        for (int i = 0; i < 3; i++)
        {
            if (MycharList[i].nCid != 0)
            {
                if(MycharList[i].nCurHp == 0)
                    sequenceindex.Add(MycharList[i].nCid);
            }
        }
        if (sequenceindex.Count > 0)
        {
            for (int i = 0; i < sequenceindex.Count; i++)
            {
                gobackDieChar(sequenceindex[i]);
            }
        }
    }

    /// <summary>
    /// Finds the slot holding the given cid, shifts each following occupied slot one place left,
    /// and puts the removed character into the last occupied position. Example: [A, B, empty] with
    /// A gives [B, A, empty], because the loop stops where the next slot is empty.
    /// </summary>
    public void gobackDieChar(long index)
    {
        UIExpeditionLoby.ExpeditionCharInfo backup = new UIExpeditionLoby.ExpeditionCharInfo();
        int backupindex = 0;
        for (int i = 0; i < 3; i++)
        {
            if (MycharList[i].nCid == index)
            {
                backup = MycharList[i];
                backupindex = i;
                break;
            }
        }
        for (int i = backupindex; i < 3; i++)
        {
            if (i + 1 < 3 && MycharList[i + 1].nCid != 0)
            {
                MycharList[i] = MycharList[i + 1];
            }
            else
            {
                MycharList[i] = backup;
                break;
            }
        }
    }

    /// <summary>
    /// Fills the stats, souls and gear of support slot index from a server JSON object, and does
    /// nothing when the object is missing or its aid is 0. The slot's nCID and nClassType must
    /// already be set: they are read here to pick the slot's gear and to scale soul cooldowns, but
    /// are never written.
    /// </summary>
    public void InitAllianceInfo(JSONObject allyInfo, bool balliance = true, int index = 0)
    {
        if (allyInfo && allyInfo.GetLong("aid") != 0)
        {
            AllianceApStat[index].InitData();
            AllianceDpStat[index].InitData();

            // A null skill soul dictionary is taken to mean that the three collections were never
            // created. Otherwise they are emptied, so a second call does not stack souls and gear.
            if (AllianceCharInfo[index].EquipSkillSoulDic == null)
            {
                AllianceCharInfo[index].stItemList = new List<Item>();
                AllianceCharInfo[index].EquipSkillSoulDic = new Dictionary<int, Soul>();
                AllianceCharInfo[index].EquipSubSoulDic = new Dictionary<int, Soul>();
            }
            else
            {
                AllianceCharInfo[index].stItemList.Clear();
                AllianceCharInfo[index].EquipSkillSoulDic.Clear();
                AllianceCharInfo[index].EquipSubSoulDic.Clear();
            }


            JSONObject jsonEquipSkill = allyInfo["equip_active_soul"];
            for (int j = 0; j < jsonEquipSkill.Count; j++)
            {
                Soul soul = UINetManager.GetInstance().GetJsonSkillSoulInfo(jsonEquipSkill[j]);
                GAME.GetInstance().SoulMgr.SetReduceCoolTime(ref soul, AllianceCharInfo[index].nClassType);

                // Dictionary.Add throws if two souls share an nSoulSeq.
                AllianceCharInfo[index].EquipSkillSoulDic.Add(soul.nSoulSeq, soul);
                // SetAddStat receives balliance and its negation as its last two flags.
                GAME.GetInstance().SoulMgr.SetAddStat(AllianceCharInfo[index].nClassType, 0, soul, false, false, balliance, !balliance);
            }
            JSONObject jsonEquipSub = allyInfo["equip_passive_soul"];
            for (int j = 0; j < jsonEquipSub.Count; j++)
            {
                Soul soul = UINetManager.GetInstance().GetJsonSubSoulInfo(jsonEquipSub[j]);
                AllianceCharInfo[index].EquipSubSoulDic.Add(soul.nSoulSeq, soul);
            }

            // The equip list can carry entries for several characters; only those whose cid
            // matches this slot are kept.
            JSONObject equipList = allyInfo["equiplist"];
            for (int j = 0; j < equipList.Count; j++)
            {
                int cid = equipList[j].GetInt("cid");
                if (AllianceCharInfo[index].nCID == cid)
                {
                    Item item = Item.FromJson(equipList[j]);
                    AllianceCharInfo[index].stItemList.Add(item);
                }
            }           

            // 20150128 스펙계산중 버프에 있는 아이템 옵션 계산 추가
            GAME.GetInstance().ItemMgr.SetItemOptionStat(AllianceApStat[index], AllianceDpStat[index], AllianceCharInfo[index].stItemList);
        }
    }

    //보스 전투 체력 초기화
    public void InitTargetInfo(JSONObject json)
    {
        // Starts a battle from the server payload. ClearAllData wipes the previous battle first,
        // so CurHP is -1 at every position before the enemy HP info is applied.
        ClearAllData();

        JSONObject enemyCharInfo = json["enemy_char_info"];
        JSONObject enemyhpinfo = json["enemy_hp_info"];
        if(GAME.GetInstance().playSubMode != CALRERO.PLAY_SUB_MODE.LOAD_OF_MASTER)
        {
            EnemyName = json.OptString("enemy_username");
        }
        for (int i = 0; i < enemyCharInfo.Count; i++)
        {
            stCharacterInfo charInfo  = new stCharacterInfo();
            charInfo.SetCharacterInfo(enemyCharInfo[i].GetLong("cid"), enemyCharInfo[i]["level"].i, enemyCharInfo[i]["Class"].i, 0, 0, "N", true);
            
            // Class must be 1 to 3 because it indexes the three-element per-class arrays. Enemies
            // of the same class share one WarPoint entry and one stat slot.
            int classType = enemyCharInfo[i].GetInt("Class") - 1;
            WarPoint[classType] = enemyCharInfo[i].GetInt("warpoint");

            JSONObject equipList = enemyCharInfo[i]["equiplist"];
            for (int j = 0; j < equipList.Count; j++)
            {
                int cid = equipList[j].GetInt("cid");
                if (charInfo.nCID == cid)
                {
                    Item item = Item.FromJson(equipList[j]);
                    charInfo.stItemList.Add(item);
                }                
            }

            // God weapons are optional in the payload, unlike the other lists read here.
            if (enemyCharInfo[i].keys.Contains("equip_ultimate"))
            {
                JSONObject jGodList = enemyCharInfo[i]["equip_ultimate"];
                for (int j = 0; j < jGodList.Count; j++)
                {
                    GodWeaponItem stItem = UINetManager.GetInstance().GetGodWeaponItem(jGodList[j]);
                    charInfo.stGodWeaponList.Add(stItem);
                }
            }           

            // 20150128 스펙계산중 버프에 있는 아이템 옵션 계산 추가
            GAME.GetInstance().ItemMgr.SetItemOptionStat(EnemyApStat[classType], EnemyDpStat[classType], charInfo.stItemList);
            // Item and god-weapon options accumulate into the class stat blocks that SetEnemyChar
            // later hands to the spawned pawn.
            GAME.GetInstance().ItemMgr.SetGodWeaponOptionStat(EnemyApStat[classType], EnemyDpStat[classType], charInfo.stGodWeaponList);

            JSONObject jsonEquipSkill = enemyCharInfo[i]["equip_active_soul"];
            for (int j = 0; j < jsonEquipSkill.Count; j++)
            {
                Soul soul = UINetManager.GetInstance().GetJsonSkillSoulInfo(jsonEquipSkill[j]);
                GAME.GetInstance().SoulMgr.SetReduceCoolTime(ref soul, charInfo.nClassType);

                charInfo.EquipSkillSoulDic.Add(soul.nSoulSeq, soul);
                GAME.GetInstance().SoulMgr.SetAddStat(charInfo.nClassType, 0, soul, false, true);
            }

            JSONObject jsonEquipSub = enemyCharInfo[i]["equip_passive_soul"];
            for (int j = 0; j < jsonEquipSub.Count; j++)
            {
                Soul soul = UINetManager.GetInstance().GetJsonSubSoulInfo(jsonEquipSub[j]);
                charInfo.EquipSubSoulDic.Add(soul.nSoulSeq, soul);
            }           
            CharInfoList.Add(charInfo);

            // Without curhp, the position stays -1 and CalEnemyMaxHP below replaces it with full
            // HP. With curhp, the damage saved from an earlier fight is kept.
            if (enemyhpinfo != null && enemyhpinfo[i].Has("curhp"))
            {
                CurHP[i] = enemyhpinfo[i]["curhp"].i;
            }
        }

        // Must run after the loop, when every enemy's HP bonuses are in EnemyDpStat and CurHP
        // holds the saved values.
        CalEnemyMaxHP();

        JSONObject mychar = json["mycharinfo"];
        if (mychar)
        {
            
            // The player's saved HP is matched to slots by cid, so the payload order need not
            // match MycharList, but the payload must hold at least three entries. Current HP is
            // clamped to max: curhp 1200 with maxhp 1000 stores 1000. nMaxHp itself is not
            // changed.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (MycharList[j].nCid == mychar[i].GetInt("cid"))
                    {
                        MycharList[j].nCurHp = Mathf.Min( mychar[i].GetInt("curhp"), mychar[i].GetInt("maxhp") );
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Fills the player's slots from the account's selected characters in selection order, giving
    /// each the HP of its class base stats at full health. At most three characters may be
    /// selected, because slot i is written directly.
    /// </summary>
    public void InitMyInfobyLOM()
    {
        for (int i = 0; i < GAME.GetInstance().accountInfo.SelectedCharList.Count; i++)
        {
            for (int j = 0; j < GAME.GetInstance().accountInfo.stCharInfo.Count; j++)
            {
                if (GAME.GetInstance().accountInfo.stCharInfo[j].nCID == GAME.GetInstance().accountInfo.SelectedCharList[i])
                {
                    MycharList[i].nCid = GAME.GetInstance().accountInfo.stCharInfo[j].nCID;
                    MycharList[i].nClassType = GAME.GetInstance().accountInfo.stCharInfo[j].nClassType;
                    MycharList[i].nLevel = GAME.GetInstance().accountInfo.stCharInfo[j].nLevel;
                    MycharList[i].nMaxHp = GAME.GetInstance().GetComponent<CharStatManager>().CharStat[ MycharList[i].nClassType-1 ].HPMax;
                    MycharList[i].nCurHp = MycharList[i].nMaxHp;
                    break;
                }
            }
        }
    }

    // 캐릭터 별 체력을 계산한다
    private void CalEnemyMaxHP()
    {
        // Computes each enemy's maximum HP as (base + flat item, title and skill HP) times (1 +
        // summed percent bonuses / 100), truncated to int. Example: base 1000 with flat bonuses of
        // 200 and 50 gives 1250, and 10% plus 5% gives 1250 × 1.15 = 1437.5, stored as 1437.
        List<string> stat = null;
        int baseHP = 0;
        for (int i = 0; i < CharInfoList.Count; i++)
        {
            int classType = CharInfoList[i].nClassType - 1;

            stat = GAME.GetInstance().GetCharStatByLevel(CharInfoList[i].nLevel);
            // The level stat row stores two columns per class, and the base HP column is at class
            // index * 2.
            baseHP = int.Parse(stat[0 + classType * 2]);

            StageEnemyMaxHP[i] = (int)((baseHP + EnemyDpStat[classType].HP_ITEM_VALUE + EnemyDpStat[classType].HP_TITLE_VALUE + EnemyDpStat[classType].HP_SKILL_VALUE) *
                                     (1f + (
                                                EnemyDpStat[classType].HP_ITEM_PER + EnemyDpStat[classType].HP_TITLE_PER + EnemyDpStat[classType].HP_SKILL_PER
                                            ) / 100f));

            // Only positions that got no HP from the server are set to full.
            if (CurHP[i] == -1)
                CurHP[i] = StageEnemyMaxHP[i];
        }
    }

    public bool bUseOFBuff = false;
    public bool bUseDFBuff = false;
    public bool bUseHPBuff = false;

    /// <summary>
    /// Shown as rank labels by InitMyChar and InitEnemyChar in LOAD_OF_MASTER play mode.
    /// </summary>
    public int LOMMyRanking;
    public int LOMEnemyRanking;

    /// <summary>
    /// Selects the account character in the first slot through convertCharDataByIndex, the same
    /// call SetChar makes before it reads getSelectedCharacterInfo.
    /// </summary>
    public void SetMyCharFirstIndex()
    {
        for (int i = 0; i < GAME.GetInstance().accountInfo.stCharInfo.Count; i++)
        {
            if (GAME.GetInstance().accountInfo.stCharInfo[i].nCID == MycharList[0].nCid)
            {
                GAME.GetInstance().accountInfo.convertCharDataByIndex(i);
                break;
            }
        }
    }


    /// <summary>
    /// Entry point once the battle scene has loaded. MakeHud must run first because InitMyChar and
    /// InitEnemyChar write into the HUD components it looks up. Both pawns must exist before
    /// StartEffect attaches cameras to them.
    /// </summary>
    public void LoadSceneComplete()
    {
        MakeHud();
        InitMyChar(0);
        InitEnemyChar();
        StartEffect();


        // Keeps the device screen from sleeping during the battle; DelayActAuto sets this again
        // after each enemy spawn.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            GAME.GetInstance().backupSelectedCharIndex();
        }
    }

    /// <summary>
    /// Loads the 1-vs-1 HUD, places it at height 10000, and caches its left (player) and right
    /// (enemy) components in slots 0 and 1.
    /// </summary>
    public void MakeHud()
    {
        GameObject hud = ResManager.Instance.Load("UI/UI_HUD_Battle1VS1") as GameObject;
        hud.transform.position = new Vector3(0, 10000, 0);
        battle1vs1Control = hud.GetComponentInChildren<Battle1vs1Control>();
        battle1vs1UserControl[0] = battle1vs1Control.LeftPlayerInfo.GetComponent<Battle1vs1UserControl>();
        battle1vs1UserControl[1] = battle1vs1Control.RightPlayerInfo.GetComponent<Battle1vs1UserControl>();

        battle1vs1PlayerInfo[0] = battle1vs1Control.LeftPlayerData.GetComponent<Battle1vs1PlayerInfo>();
        battle1vs1PlayerInfo[1] = battle1vs1Control.RightPlayerData.GetComponent<Battle1vs1PlayerInfo>();

        DestroyImmediate(GameObject.Find("BackgroundCam"));
    }
    /// <summary>
    /// Attaches a SecondCameraController to both pawns, then starts a five second ready countdown
    /// and the intro coroutine with the same five second delay, so the camera walk begins as the
    /// countdown ends. The coroutine is started by name, so renaming CoCameraWalk1VS1 breaks this
    /// call without a compile error.
    /// </summary>
    public void StartEffect()
    {
        bool bplayEffect = true;
        SecondCameraController secondCamCtr = myPlayer.GO.AddComponent<SecondCameraController>();
        secondCamCtr.SetTarget(myPlayer.GO.transform, !bplayEffect );
        	
        	
        secondCamCtr = EnemyPlayer.GO.AddComponent<SecondCameraController>();
        secondCamCtr.SetTarget(EnemyPlayer.GO.transform, !bplayEffect );

        battle1vs1Control.setReadyTime(5.0f);
        StartCoroutine("CoCameraWalk1VS1", 5);
        battle1vs1PlayerInfo[0].startShow();
        battle1vs1PlayerInfo[1].startShow();
    }

    /// <summary>
    /// After the intro delay, starts the camera walk from the player toward the enemy, waits half a
    /// second and releases the HUD into play. The mission checker is then started for the current
    /// mode; the bot sub mode is checked only when the play mode is neither EXPEDITION nor
    /// LOAD_OF_MASTER. Finally the changer slots are set up and the enemy's auto play starts after
    /// 0.1 seconds.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    IEnumerator CoCameraWalk1VS1(float duration)
    {
       
        yield return new WaitForSeconds(duration);
        CameraController camCon = GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>();
        camCon.cameraWalk1VS1Start(myPlayer.PlayerIndex, EnemyPlayer.GO.transform);
        yield return new WaitForSeconds(0.5f);
        battle1vs1Control.ReadyToPlay();

        if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.EXPEDITION)
        {
            GAME.GetInstance().GetComponent<MissionChecker>().StartDunegon(MissionChecker.DungeonType.EXPEDITION);
        }
        else if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.LOAD_OF_MASTER)
        {
            GAME.GetInstance().GetComponent<MissionChecker>().StartDunegon(MissionChecker.DungeonType.LOM);
        }
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            GAME.GetInstance().GetComponent<MissionChecker>().StartDunegon(MissionChecker.DungeonType.PVP_BOT);
        }
        

        InitCharChanger();

        StartCoroutine(DelayActAuto(0.1f));
    }

    /// <summary>
    /// Spawns the player's character from slot index at the spawn point with playerIndex 1 and
    /// wires up its camera, name bar and left HUD. The scene must contain such a point; if several
    /// share that index, the last one found is used.
    /// </summary>
    public void InitMyChar(int index)
    {
        myPlayer = new NetPlayer();
        myPlayer.PlayerIndex = 1;

        SpawnPoint[] sp = (SpawnPoint[])FindObjectsOfType(typeof(SpawnPoint));
        SpawnPoint tsp = null;
        foreach (SpawnPoint p in sp)
        {
            if (p.playerIndex == 1)
            {
                tsp = p;
            }
        }

        SetChar(index, tsp.transform.position);
        myPlayer.GO.transform.rotation = tsp.transform.rotation;
        CameraWalkManager cwm = GameObject.Find( "CameraWalk" ).GetComponentInChildren<CameraWalkManager>();
        myPlayer.controller.camWalker = cwm;
        cwm.camCon = GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>();


        Color barColor = new Color(0.3647059f, 1f, 0f);
        myPlayer.pawn.CharacterUI.CreateNameBar(GAME.GetInstance().accountInfo.strAccountName, null, Color.green, barColor);

        //로봇인 경우 PLAYER로 설정 가능하도록 합니다
        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            NetClient.GetInstance().myPlayer = myPlayer;
        }

        // MPMax is passed as both current and maximum mana, so the bar starts full; ChangeMyChar
        // passes the stored MP instead.
        battle1vs1PlayerInfo[0].InitPlayerInfo(myPlayer.pawn.stat.HP, myPlayer.pawn.stat.HPMax, myPlayer.pawn.stat.MPMax, myPlayer.pawn.stat.MPMax, MycharList[index].nClassType, false);
        battle1vs1UserControl[0].Name.text = GAME.GetInstance().accountInfo.strAccountName;
        battle1vs1UserControl[0].Level.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + MycharList[index].nLevel.ToString();
        if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.LOAD_OF_MASTER)
        {
            battle1vs1UserControl[0].Rank.text = LOMMyRanking.ToString() + Data.GetString_UI("STRING_UI_BATTLE_RANKING_RANK_SHORT");
        }
         // Active souls are shown in equip slot order. Only the first four fill the HUD, and
         // unused boxes are hidden: with two souls, boxes 0 and 1 are shown and 2 and 3 are
         // hidden.
         List<Soul> soulList = new List<Soul>();
        foreach (var soul in GAME.GetInstance().getSelectedCharacterInfo().EquipSkillSoulDic)
            soulList.Add(soul.Value);
        soulList.Sort(ActiveSoulSort_SlotNum);


        for (int i = 0; i < 4; i++)
        {
            if (soulList.Count - 1 < i)
                battle1vs1UserControl[0].SoulInfo[i].SetActive(false);
            else
            {
                battle1vs1UserControl[0].SoulInfo[i].SetActive(true);
                battle1vs1UserControl[0].SoulInfo[i].GetComponent<Battle1vs1SoulInfo>().InitSoulInfo(soulList[i].nSoulID, soulList[i].nLevel, soulList[i].nStarLevel, soulList[i].nGrade);
            }
        }


        CameraController camCon = GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>();
        camCon.set1VS1CameraView(true, false);
    }

    //바뀐 캐릭터 c를 인자로받지만..c는 index의 n가 되어버림;;
    public void ChangeMyChar(int index, bool callfromChrChanger = false)
    {
        // Swaps the player's field character for slot index while keeping its position. Calls are
        // ignored while bChangeLock is set by the countdown in DelayActRebithPlay.
        if (bChangeLock)
            return;

        MyCharIndexbackup = MyCharCurrentIndex;
        MyCharCurrentIndex = index;
        // The position is read before the old pawn is destroyed.
        Vector3 pos = myPlayer.pawn.gameObject.transform.position;

        // The outgoing character's skill cooldowns are saved under its class before its pawn and
        // AutoSkillPC are destroyed; DelayActAutoMyPc later restores those of the incoming class.
        // Example: leaving a class 2 character stores its four timers in MyCoolTime[1].
        int cooltimeindex = 0;
            cooltimeindex = MycharList[MyCharIndexbackup].nClassType-1;

        for (int i = 0; i < 4; i++)
        {
            MyCoolTime[cooltimeindex].SetValue(myPlayer.GO.GetComponent<AutoSkillPC>().fCountTime[i],i);
        }


        ObjectPoolMgr.GetInstance().TrailDestroy(myPlayer.pawn.CODE, myPlayer.pawn.TrailEffectIndex);
        DestroyImmediate(myPlayer.pawn.gameObject);
        DestroyImmediate(UINetManager.GetInstance().IngameBattle);

        // Tells OnPawnChanged that the new pawn came from a swap, so it restores the battle UI.
        isChangingPawn = true;

        SetChar(index, pos);

        Color nameColor = new Color(0f, 1f, 0.7843137f);
        CameraWalkManager cwm = GameObject.Find("CameraWalk").GetComponentInChildren<CameraWalkManager>();
        myPlayer.controller.camWalker = cwm;
        cwm.InitCamAinForPC();
        myPlayer.pawn.CharacterUI.CreateNameBar(GAME.GetInstance().accountInfo.strAccountName, null, Color.green, nameColor);

        // Uses the incoming pawn's current MP, which SetChar restored from MyCurMP.
        battle1vs1PlayerInfo[0].InitPlayerInfo(myPlayer.pawn.stat.HP, myPlayer.pawn.stat.HPMax, myPlayer.pawn.stat.MP, myPlayer.pawn.stat.MPMax, MycharList[index].nClassType, true);

        
        if (Camera.main.GetComponentInChildren<GrayscaleEffect>() )
            Camera.main.GetComponentInChildren<GrayscaleEffect>().enabled = false;
        myPlayer.pawn.battleStartImmortal();
        myPlayer.pawn.AddExchangeEffect();
        
        //로봇인 경우 PLAYER로 설정 가능하도록 합니다
        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            NetClient.GetInstance().myPlayer = myPlayer;
        }
        StartCoroutine(DelayActAutoMyPc());
    }

    /// <summary>
    /// Selects the account character of slot index and builds its spawn data from its class, level,
    /// experience, god weapon and gear. It then spawns that character as player 1 at position and
    /// restores its HP and mana from the stored battle state.
    /// </summary>
    void SetChar(int index, Vector3 position)
    {
        CharacterData cdata = new CharacterData();
        for (int j = 0; j < GAME.GetInstance().accountInfo.stCharInfo.Count; j++)
        {
            if (GAME.GetInstance().accountInfo.stCharInfo[j].nCID == MycharList[index].nCid)
            {
                GAME.GetInstance().accountInfo.convertCharDataByIndex(j);
                break;
            }
        }
        stCharacterInfo info = GAME.GetInstance().getSelectedCharacterInfo();
        cdata.code = info.nClassType;
        cdata.Level = info.nLevel;
        cdata.Exp = info.nExp;
        GodWeaponItem item = info.GetEquipGodWeapon();
        cdata.GodWeaponID = item != null ? item.m_iItemID : 0;

        var list = info.getEquipItems();

        GAME.GetInstance().ItemMgr.SetItemOptionStat(cdata.AP_Stat, cdata.DP_Stat, list);

        // Weapons go into the single weapon entry, so with several weapons the last one wins;
        // every other item becomes a part entry.
        for (var i = 0; i < list.Count; i++)
        {
            if (list[i].IsWeapon())
            {
                cdata.weaponIDGL.ID = list[i].nItemID;
                cdata.weaponIDGL.GRADE = list[i].nEnchantGrade;
                cdata.weaponIDGL.LEVEL = list[i].nEnchantLevel;
            }
            else
            {
                cdata.partIDGLs.Add(new IDGL(list[i].nItemID, list[i].nEnchantGrade, list[i].nEnchantLevel));
            }
        }

        myPlayer.GO = Pawn.Spawn(cdata);
        myPlayer.setData(1, null);

        // HP comes from the slot rather than from the spawned stats, so damage taken before a swap
        // persists.
        myPlayer.pawn.stat.HP = MycharList[index].nCurHp;
        myPlayer.pawn.stat.HPMax = MycharList[index].nMaxHp;
        int indexbyClass = MycharList[index].nClassType-1;
        // -1 means this class has not been on the field yet in this battle, so it starts with full
        // mana and that value is recorded. Otherwise the mana it had when swapped out is restored,
        // because CurMpState stores mana per class.
        if (MyCurMP[indexbyClass] == -1)
        {
            myPlayer.pawn.stat.MP = myPlayer.pawn.stat.MPMax;
            MyCurMP[indexbyClass] = myPlayer.pawn.stat.MPMax;
        }
        else
        {
            myPlayer.pawn.stat.MP = MyCurMP[indexbyClass];
        }
        myPlayer.GO.GetComponentInChildren<SphereCollider>().radius = 40;

        myPlayer.controller.netPlayerType = NET_PLAYER.NONE;
        myPlayer.GO.transform.position = position;
        myPlayer.controller.UseRush(false);
        // 버프 데이터 리셋.
        GAME.GetInstance().BuffListReset();
    }

    /// <summary>
    /// Restores the saved cooldowns of the class now on the field to both the skill UI and
    /// AutoSkillPC, then sets the auto-play flag and calls AutoToggleReleased.
    /// </summary>
    IEnumerator DelayActAutoMyPc()
    {
        int cooltimeindex = MycharList[MyCharCurrentIndex].nClassType-1;

        //PC는 스킬 슬롯 이벤트 초기화 시점이 Awake기 때문에 텀을 추가해줍니다
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < 4; i++)
        {
            if ( MyCoolTime[cooltimeindex].GetValue(i) != 0 )
            {
                myPlayer.pawn.PlayerUi.StartCooltime( i, MyCoolTime[cooltimeindex].GetValue(i) );
                myPlayer.GO.GetComponent<AutoSkillPC>().SetCoolTime(i, MyCoolTime[cooltimeindex].GetValue(i));
            }
        }

        //프리미엄 서버의 경우 배틀 시작과 함께 오토를 켭니다
        if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.LOAD_OF_MASTER)
            myPlayer.GO.GetComponentInChildren<AutoPC>().bUseAuto = false;
        else
            myPlayer.GO.GetComponentInChildren<AutoPC>().bUseAuto = !buseAuto;

        // Before this call, the flag is false in LOAD_OF_MASTER play mode and the inverse of
        // buseAuto in every other mode.
        myPlayer.GO.GetComponentInChildren<AutoPC>().AutoToggleReleased();
    }

    /// <summary>
    /// Records HP reported during battle: the player's value goes into the slot on the field, the
    /// enemy's into CurHP at enemyIndex. These values feed CheckDie, the changer slots, and
    /// GetMyCharInfo and GetEnemyInfo.
    /// </summary>
    public void CurHpState(int curhp, bool isMy)
    {
        if (isMy)
        {
            //프리미엄의 경우 캐릭터가 죽어도 회복 체력이 설정되면 살아나게 되므로 체크 합니다
            MycharList[MyCharCurrentIndex].nCurHp = curhp;
        }
        else
        {
            CurHP[enemyIndex] = curhp;
        }
    }

    /// <summary>
    /// Mana is stored by class minus one, so SetChar can restore it when this character comes back.
    /// </summary>
    public void CurMpState(int curmp)
    {
        MyCurMP[MycharList[ MyCharCurrentIndex ].nClassType-1] = curmp;
    }

    /// <summary>
    /// Sends out the highest-level enemy whose CurHP is not 0. Ties go to the earliest position,
    /// and position 0 is used if none qualifies. Example: levels [30, 45, 45] with HP [500, 0, 800]
    /// pick position 2.
    /// </summary>
    public void InitEnemyChar()
    {
        int index = 0;
        int maxLevel = 0;
        for (int i = 0; i < CharInfoList.Count; i++)
        {
            if (CurHP[i] != 0)
            {
                if (CharInfoList[i].nLevel > maxLevel)
                {
                    index = i;
                    maxLevel = CharInfoList[i].nLevel;
                }
            }
        }
        enemyIndex = index;
        EnemyPlayer = new NetPlayer();
        EnemyPlayer.PlayerIndex = 2;

        // Uses the spawn point with playerIndex 2; the last one found wins, and one must exist.
        SpawnPoint[] sp = (SpawnPoint[])FindObjectsOfType(typeof(SpawnPoint));
        SpawnPoint tsp = null;
        foreach (SpawnPoint p in sp)
        {
            if (p.playerIndex == 2)
            {
                tsp = p;
            }
        }

        SetEnemyChar(index);
        EnemyPlayer.GO.transform.rotation = tsp.transform.rotation;
        EnemyPlayer.GO.transform.position = tsp.transform.position;

        //추가: 로딩 컴플리트시에 컨트롤러를 인스턴스 적용해줌
        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            NetClient.GetInstance().enemyPlayer = EnemyPlayer;
        }

        // The HP bar uses the stored current HP and the computed maximum HP, and mana starts full.
        battle1vs1PlayerInfo[1].InitPlayerInfo(CurHP[index], StageEnemyMaxHP[index], EnemyPlayer.pawn.stat.MPMax, EnemyPlayer.pawn.stat.MPMax, CharInfoList[index].nClassType, false);
        battle1vs1UserControl[1].Name.text = EnemyName;
        battle1vs1UserControl[1].Level.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + CharInfoList[index].nLevel.ToString();
        if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.LOAD_OF_MASTER)
        {
            battle1vs1UserControl[1].Rank.text = LOMEnemyRanking.ToString() + Data.GetString_UI("STRING_UI_BATTLE_RANKING_RANK_SHORT");
        }



        List<Soul> soulList = new List<Soul>();
        foreach (var soul in CharInfoList[index].EquipSkillSoulDic)
            soulList.Add(soul.Value);
        soulList.Sort(ActiveSoulSort_SlotNum);

        for (int i = 0; i < 4; i++)
        {
            if (soulList.Count - 1 < i)
                battle1vs1UserControl[1].SoulInfo[i].SetActive(false);
            else
            {
                battle1vs1UserControl[1].SoulInfo[i].SetActive(true);
                battle1vs1UserControl[1].SoulInfo[i].GetComponent<Battle1vs1SoulInfo>().InitSoulInfo(soulList[i].nSoulID, soulList[i].nLevel, soulList[i].nStarLevel, soulList[i].nGrade);
            }
        }
    }
    /// <summary>
    /// Replaces the enemy pawn with the one at roster position index. When the stored HP is above
    /// 0, the HUD uses CurHP and StageEnemyMaxHP; otherwise it falls back to the pawn's own spawned
    /// stats, matching what SetEnemyChar applied.
    /// </summary>
    public void ChangeEnemyChar(int index)
    {
        enemyIndex = index;

        ObjectPoolMgr.GetInstance().TrailDestroy(EnemyPlayer.pawn.CODE, EnemyPlayer.pawn.TrailEffectIndex);
        DestroyImmediate(EnemyPlayer.pawn.gameObject);
        SetEnemyChar(index);
        
        //추가: 체력을 분명 로딩 완료시 UI에서 설정해줬으나 같이 업데이트 되지 않았음
        if (CurHP[index] > 0)
        {
            battle1vs1PlayerInfo[1].InitPlayerInfo(CurHP[index], StageEnemyMaxHP[index], EnemyPlayer.pawn.stat.MPMax, EnemyPlayer.pawn.stat.MPMax, CharInfoList[index].nClassType,true);
        }
        else
        {
            battle1vs1PlayerInfo[1].InitPlayerInfo(EnemyPlayer.pawn.stat.HP, EnemyPlayer.pawn.stat.HPMax, EnemyPlayer.pawn.stat.MPMax, EnemyPlayer.pawn.stat.MPMax, CharInfoList[index].nClassType, true);
        }

        battle1vs1UserControl[1].Name.text = EnemyName;
        battle1vs1UserControl[1].Level.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + CharInfoList[index].nLevel.ToString();
    }

    

    /// <summary>
    /// Builds the enemy pawn for roster position index from the class-indexed stat blocks, its gear
    /// and its equipped god weapon. It spawns the pawn as player 2 and feeds its souls to
    /// AutoSkillPC.
    /// </summary>
    private void SetEnemyChar(int index)
    {
        CharacterData cdata = new CharacterData();
        stCharacterInfo info = CharInfoList[index];
        cdata.AP_Stat = EnemyApStat[info.nClassType - 1];
        cdata.DP_Stat = EnemyDpStat[info.nClassType - 1];
        cdata.code = info.nClassType;
        cdata.Level = info.nLevel;
        var list = info.getEquipItems();

        for (var i = 0; i < list.Count; i++)
        {
            if (list[i].IsWeapon())
            {
                cdata.weaponIDGL.ID = list[i].nItemID;
                cdata.weaponIDGL.GRADE = list[i].nEnchantGrade;
                cdata.weaponIDGL.LEVEL = list[i].nEnchantLevel;
            }
            else
            {
                cdata.partIDGLs.Add(new IDGL(list[i].nItemID, list[i].nEnchantGrade, list[i].nEnchantLevel));
            }
        }

        // If several god weapons are flagged as equipped, the last one wins.
        for (int i = 0; i < info.stGodWeaponList.Count; i++)
        {
            if (info.stGodWeaponList[i].m_bEquipFlag)
            {
                cdata.GodWeaponID = info.stGodWeaponList[i].m_iItemID;
            }
        }

        EnemyPlayer.GO = Pawn.Spawn(cdata, false, true);
        EnemyPlayer.setData(2, null);

        List<Soul> equipSkillSoul = new List<Soul>();
        foreach (var soul in info.EquipSkillSoulDic)
            equipSkillSoul.Add(soul.Value);

        EnemyPlayer.GO.GetComponentInChildren<AutoSkillPC>().SetBtnInfobySoulInfo(equipSkillSoul, info.nClassType);
        
        // 패시브는 버튼 초기화와 상관없이 넣어줌
        List<string> stat;
        // Each passive soul looks up its row in SOUL_PASSIVE_Dic and reads the buff index from the
        // column chosen for this class. A soul id missing from the table throws
        // KeyNotFoundException.
        foreach (var soul in info.EquipSubSoulDic)
        {
            stat = Data.GetInstance().SOUL_PASSIVE_Dic[soul.Value.nSoulID];            
            EnemyPlayer.GO.GetComponentInChildren<AutoSkillPC>().SetBuffIndex(0, int.Parse(stat[GAME.GetInstance().SoulMgr.GetSubSoulBuffIndexByClass(info.nClassType)]));
        }
			
        // Only a positive stored HP overrides the spawned stats; otherwise the pawn keeps the HP
        // it spawned with.
        if (CurHP[index] > 0)
        {
            EnemyPlayer.pawn.stat.HP = CurHP[index];
            EnemyPlayer.pawn.stat.HPMax = StageEnemyMaxHP[index];
        }
        
        EnemyPlayer.pawn.stat.MP = EnemyPlayer.pawn.stat.MPMax;
        EnemyPlayer.controller.netPlayerType = NET_PLAYER.NONE;
        EnemyPlayer.pawn.teamType = CALRERO.TEAM_TYPE.PC_2;
        EnemyPlayer.GO.GetComponentInChildren<SphereCollider>().radius = 40;
        EnemyPlayer.controller.UseRush( false );

        
        Color barColor = new Color(0.3647059f, 1f, 0f);
        Color nameColor = new Color(0.9411765f, 0.8627451f, 200 / 255f, 255 / 255f);
        EnemyPlayer.pawn.CharacterUI.CreateNameBar(EnemyName, null, nameColor, barColor);

        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            NetClient.GetInstance().enemyPlayer = EnemyPlayer;
        }
    }

    /// <summary>
    /// Turns on the enemy's auto play after a delay of time seconds and keeps the screen awake.
    /// </summary>
    IEnumerator DelayActAuto(float time)
    {
        yield return new WaitForSeconds(time);
        EnemyPlayer.GO.GetComponentInChildren<AutoPC>().setAuto(true);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// Runs the swap follow-up only when ChangeMyChar set isChangingPawn, and clears the flag first
    /// so a later call does nothing. It re-enables the battle controls on the new pawn's UI (only
    /// GameOption in LOAD_OF_MASTER) and refreshes the changer slots.
    /// </summary>
    public void OnPawnChanged()
    {
        //스왑 한 경우
        if (isChangingPawn)
        {
            isChangingPawn = false;
            if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.LOAD_OF_MASTER)
            {
                myPlayer.pawn.PlayerUi.UIControl.GameOption.SetActive(true);
            }
            else
            {
                // 내가 고른 것
                myPlayer.pawn.PlayerUi.UIControl.FeverButton.SetActive(true);
                myPlayer.pawn.PlayerUi.UIControl.Button.SetActive(true);
                myPlayer.pawn.PlayerUi.UIControl.GameOption.SetActive(true);
                myPlayer.pawn.PlayerUi.UIControl.JoyStic.SetActive(true);
                myPlayer.pawn.PlayerUi.UIControl.CharChangerObj.SetActive(true);

                //로봇 대결은 자동 사냥이 삭제 됩니다
                if (GAME.GetInstance().playSubMode != CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
                {
                    myPlayer.pawn.PlayerUi.UIControl.AutoToggle.SetActive(true);
                    myPlayer.pawn.PlayerUi.UIControl.AutoToggle.transform.localPosition = new Vector3(84, -127, 0);
                }
            }
            InitCharChanger();
        }
    }

    /// <summary>
    /// Sets each of the three changer slots. The slot on the field is USE with its HP ratio, and a
    /// slot with 0 HP is DIE. Any other slot is CHANGE_COUNT right after a swap that did not come
    /// from a death, and ENABLE otherwise. Example: 750 of 1000 HP shows 0.75.
    /// </summary>
    public void InitCharChanger()
    {
        for (int i = 0; i < MycharList.Length; i++)
        {
            if (i == 3) break;
            if (MyCharCurrentIndex == i)
            {
                if (GAME.GetInstance().CharChangeCtrl.slotControl[i] != null)
                {
                    GAME.GetInstance().CharChangeCtrl.slotControl[i].StateChange(CharChangerSlotCtrl.SLotState.USE);
                    GAME.GetInstance().CharChangeCtrl.SetHPState(i, MycharList[MyCharCurrentIndex].nCurHp / (float)MycharList[MyCharCurrentIndex].nMaxHp);
                }
            }
            else
            {
                // A swap that came from a death (bDieChange) is treated like no swap, so the other
                // living slots stay ENABLE.
                if (MyCharCurrentIndex != MyCharIndexbackup && !bDieChange)
                {
                    if (MycharList[i].nCurHp == 0)
                    {
                        GAME.GetInstance().CharChangeCtrl.slotControl[i].StateChange(CharChangerSlotCtrl.SLotState.DIE);
                    }
                    else
                    {
                        GAME.GetInstance().CharChangeCtrl.slotControl[i].StateChange(CharChangerSlotCtrl.SLotState.CHANGE_COUNT);
                        GAME.GetInstance().CharChangeCtrl.SetHPState(i, MycharList[i].nCurHp / (float)MycharList[i].nMaxHp);                        
                    }
                    
                }
                else
                {
                    // A 0 HP slot never reaches the HP division, so a zero nMaxHp there produces
                    // no ratio.
                    if (MycharList[i].nCurHp == 0)
                    {
                        GAME.GetInstance().CharChangeCtrl.slotControl[i].StateChange(CharChangerSlotCtrl.SLotState.DIE);
                    }
                    else
                    {
                        GAME.GetInstance().CharChangeCtrl.slotControl[i].StateChange(CharChangerSlotCtrl.SLotState.ENABLE);
                        GAME.GetInstance().CharChangeCtrl.SetHPState(i, MycharList[i].nCurHp / (float)MycharList[i].nMaxHp);
                    }
                }
            }
        }
        // bDieChange applies to one refresh only.
        bDieChange = false;
    }

    public bool bChangeLock = false;
    /// <summary>
    /// Each counter rises by one per CheckDie call, for the player's and the enemy's deaths
    /// respectively.
    /// </summary>
    public int diecount = 0;
    public int killcount = 0;
    /// <summary>
    /// Handles a death. For the player, the slot on the field is marked dead and the first living
    /// slot is searched for; for the enemy, the first position with HP above 0 or still -1. The
    /// sentinel 99 means none was found and ends the battle with a defeat report or a victory
    /// message; otherwise a replacement is scheduled unless the mission is already over. The enemy
    /// path does not mark the fallen enemy itself, so CurHpState must already have stored its HP as
    /// 0.
    /// </summary>
    public void CheckDie(bool bMy)
    {
        int index = 99;
        // GameOption stays hidden during death handling; OnPawnChanged, or the enemy branch of
        // DelayActRebithPlay, shows it again.
        myPlayer.pawn.PlayerUi.UIControl.GameOption.SetActive(false);
        if (bMy)
        {
            diecount++;
            MycharList[MyCharCurrentIndex].nCurHp = 0;
            for (int i = 0; i < MycharList.Length; i++)
            {
                if (MycharList[i].nCid != 0 && MycharList[i].nCurHp != 0)
                {
                    index = i;
                    break;
                }
            }
            if (index == 99)
            {
                // Once set, pending replacement coroutines spawn nothing; the enemy's auto play is
                // also switched off.
                bMissionOver = true;
                EnemyPlayer.GO.GetComponentInChildren<AutoPC>().setAuto(false);
                if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.EXPEDITION)
                {
                    GAME.GetInstance().GetComponent<MissionChecker>().DieIntoDungeon(MissionChecker.DungeonType.EXPEDITION, false);
                }
                else if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.LOAD_OF_MASTER)
                {
                    GAME.GetInstance().GetComponent<MissionChecker>().DieIntoDungeon(MissionChecker.DungeonType.LOM, false);
                }
                else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
                {
                    GAME.GetInstance().GetComponent<MissionChecker>().DieIntoDungeon(MissionChecker.DungeonType.PVP_BOT, false);
                }
            }
            else
            {
                if (!bMissionOver)
                {
                    StartCoroutine(CountCharDieChange(index, MyCharCurrentIndex));
                }
            }
        }
        else
        {
            killcount++;

            for (int i = 0; i < CharInfoList.Count; i++)
            {
                if (CurHP[i] > 0 || CurHP[i] == -1)
                {
                    index = i;
                    break;
                }
            }
            if (index == 99)
            {
                bMissionOver = true;
                if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.EXPEDITION)
                {                    
                    GAME.GetInstance().GetComponent<MissionChecker>().DungeonMessage(MissionChecker.DungeonType.EXPEDITION, 3);                    
                }
                else if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.LOAD_OF_MASTER)
                {
                    GAME.GetInstance().GetComponent<MissionChecker>().DungeonMessage(MissionChecker.DungeonType.LOM, 3);
                }
                else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
                {
                    GAME.GetInstance().GetComponent<MissionChecker>().DungeonMessage(MissionChecker.DungeonType.PVP_BOT, 3);
                }
                //PC AUTO MODE에서 사망으로 인한 종료시 초기화
                myPlayer.GO.GetComponentInChildren<AutoPC>().AutoToggleReleased();
            }
            else
            {
                if (!bMissionOver)
                {
                    StartCoroutine(DelayActRebithPlay(index, false));
                }
            }
        }
    }

    /// <summary>
    /// In EXPEDITION mode this shows the character-change message, resets the changer cooldowns and
    /// waits five seconds; in other modes it continues at once. The replacement goes ahead only if
    /// the field slot is still currentIndex, so a swap the player made during the wait is not
    /// overridden.
    /// </summary>
    IEnumerator CountCharDieChange(int charIndex, int currentIndex)
    {
        if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.EXPEDITION)
        {
            GAME.GetInstance().Player.PlayerUi.UIControl.DieMsg.SetActive(true);
            GAME.GetInstance().Player.PlayerUi.UIControl.DieMsg.GetComponentInChildren<UILabel>().text = Data.GetString_MSG("STRING_MSG_INGAME_CHARACTER_CHANGE");
            GAME.GetInstance().CharChangeCtrl.ResetCooltime();
            yield return new WaitForSeconds(5f);
        }

        if (MyCharCurrentIndex == currentIndex)
        {
            StartCoroutine(DelayActRebithPlay(charIndex, true));
        }
    }
    bool bDieChange = false;
    /// <summary>
    /// Cleared only by ClearAllData, so it holds for the rest of the battle.
    /// </summary>
    bool bMissionOver = false;
    /// <summary>
    /// Runs the three second ready countdown before a replacement and holds bChangeLock so
    /// ChangeMyChar ignores swaps meanwhile. bMissionOver is checked both before and after the
    /// wait, so a battle that ended during the countdown spawns nothing.
    /// </summary>
    IEnumerator DelayActRebithPlay(int chrindex,bool bMy)
    {
        if (bMissionOver)
        {
            yield break;
        }

        bChangeLock = true;

        battle1vs1Control.setReadyTime(3f);
        yield return new WaitForSeconds(3f);

        if (bMissionOver)
        {
            bChangeLock = false;
            yield break;
        }

        // The lock must be released before ChangeMyChar, which returns at once while it is set.
        bChangeLock = false;

        if (bMy)
        {
            ChangeMyChar(chrindex);
            // Marks this as a death swap for the next InitCharChanger refresh.
            bDieChange = true;
        }
        else 
        {
            //적일때 내파워차지불은  없다	
            ChangeEnemyChar(chrindex);
            StartCoroutine(DelayActAuto(0.1f));
            myPlayer.pawn.PlayerUi.UIControl.GameOption.SetActive(true);
        }

        // Both fighters are put back on their spawn points; every point whose playerIndex is not 1
        // moves the enemy.
        SpawnPoint[] sps = (SpawnPoint[])FindObjectsOfType(typeof(SpawnPoint));
        foreach (SpawnPoint sp in sps) 
        {
            if (sp.playerIndex == 1) 
            {
                myPlayer.GO.transform.rotation = sp.transform.rotation;
                myPlayer.GO.transform.position = sp.transform.position;
            }
            else 
            {
                EnemyPlayer.GO.transform.rotation = sp.transform.rotation;
                EnemyPlayer.GO.transform.position = sp.transform.position;
            }
        }
    }

    /// <summary>
    /// Always writes three entries, including empty slots with cid 0, using the cid, curhp and
    /// maxhp keys that InitTargetInfo reads back from mycharinfo.
    /// </summary>
    public JSONObject GetMyCharInfo()
    {
        JSONObject result = new JSONObject();
        for (int i = 0; i < 3; i++)
        {
            JSONObject json = new JSONObject();
            json.Put("cid", MycharList[i].nCid);
            json.Put("curhp", MycharList[i].nCurHp);
            json.Put("maxhp", MycharList[i].nMaxHp);
            json.Put("class_type", MycharList[i].nClassType);
            json.Put("level", MycharList[i].nLevel);
            result.Put(json);
        }
        return result;
    }


    /// <summary>
    /// Writes one entry per roster position, with its current HP and its computed maximum HP.
    /// </summary>
    public JSONObject GetEnemyInfo()
    {
        JSONObject result = new JSONObject();
        for (int i = 0; i < CharInfoList.Count; i++)
        {
            JSONObject json = new JSONObject();
            json.Put("cid", CharInfoList[i].nCID);
            json.Put("curhp", CurHP[i]);
            json.Put("maxhp", StageEnemyMaxHP[i]);
            json.Put("class_type", CharInfoList[i].nClassType);
            json.Put("level", CharInfoList[i].nLevel);            
            result.Put(json);
        }
        return result;
    }
    /// <summary>
    /// Orders souls by ascending nEquipSlot. The comparison never returns 0, so two souls in the
    /// same slot are never reported as equal.
    /// </summary>
    int ActiveSoulSort_SlotNum(Soul s1, Soul s2)
    {
        if (s1.nEquipSlot < s2.nEquipSlot)
            return -1;
        else
            return 1;
    }
}
