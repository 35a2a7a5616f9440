/*
 * Runs one NPC as a state machine. changeState records the previous state, stores the new one and
 * calls that state's On* handler. The handler starts a coroutine that re-checks the target's
 * distance and life every few hundredths of a second and calls changeState again. Each of these
 * coroutines restarts itself by name: chasingTick, attackWalkTick, attackTick, standByTick, and
 * monitoringTarget with targetingTick. initAIData fills speeds and attack intervals from a table
 * row, and initSkillData must follow it because it reads aiData.SKILL_PHASE_ID. All movement
 * funnels through moveTo, which checks the forced-move, root, animator, debuff and pause state
 * before writing the NavMeshAgent. Server handlers, summon and death helpers act on the same
 * fields.
 */
using UnityEngine;
using System.Collections;
using CALRERO;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
/// <summary>
/// Base Controller members such as pawn, ator, targetPC, weapon and the super-armor values are
/// shared with the methods below.
/// </summary>
public class AIController : Controller
{
    // 워프 관련.
    const float WARP_DIST_THRESHOLD = 0.1f;
    /// <summary>
    /// FixedUpdate ends a scripted walk started by stopMove(Vector3) once the agent's remaining
    /// path is shorter than this.
    /// </summary>
    const float REMAINING_DIST_THRESHOLD = 0.1f;
    /// <summary>
    /// Polling intervals in seconds: each tick coroutine waits one of these before starting a fresh
    /// copy of itself.
    /// </summary>
    public float ATTACK_TICK = 0.1f;
    public float ATTACK_ROTATION_TICK = 0.03f;
    public float ATTACK_READY_TICK = 0.05f;
    public float ATTACK_WALK_TICK = 0.1f;
    public float CHASING_TICK = 0.05f;
    
    /// <summary>
    /// initAIData overwrites these three speeds from table columns 13 to 15. WalkOrRunTo compares
    /// nav.speed against RUN_SPEED exactly to decide whether a move counts as running.
    /// </summary>
    public float RUN_SPEED = 4.1f;
    public float WALK_SPEED = 1.2f;
    public float ATTACK_WALK_SPEED = 1.5f;

    public AIDATA aiData = new AIDATA();

    /// <summary>
    /// A target at or within this straight-line distance (height included) lets attackTick attack;
    /// aiData.ATTACK_WALK_RADIUS plays the same role for ATTACKWALK.
    /// </summary>
    public float attackRadius = 1.0f;

    public AI_DEBUG_TYPE aiDubgType;

    enum AI_DIR { FORWARD, RIGHT, LEFT };

    /// <summary>
    /// prevState is what standByTick returns to once the target is targetable again. OnHitted also
    /// reads it to stop the coroutine of the state it just left.
    /// </summary>
    public CALRERO.AI_STATE curAIState;
    public CALRERO.AI_STATE prevState;
    /// <summary>
    /// CONBYSERVER turns off local targeting, hit reactions and the return to ATTACKREADY after an
    /// attack, leaving the NPC to the server handlers.
    /// </summary>
    public CALRERO.AI_STATE_READY readyState;
    public SKILLPHASE skillPhase;

    /// <summary>
    /// While true, OnChasing recomputes the phase skill. doAttack clears it after the first attack,
    /// and RecallAI sets it again for a reused summon.
    /// </summary>
    public bool bSkillSetAtFirstChasing = true;

    public NavMeshAgent nav;
    /// <summary>
    /// Next destination for PATROL and ROAMING. Roaming nodes are created by
    /// makeRandomPathNodeInRoamingRadius and destroyed on arrival.
    /// </summary>
    public PathNode targetPathNode;
    private Vector3 roamingCenter;

    public NPCSpawner spawner;

    // Escort dedicated
    public AutoPC autoPC;

    // Npc 이동중 Escort 할때 target이 붙어서 공격해서 no attack walk를 설정한다.
    public bool bNoAttackWalk = false;
    /// <summary>
    /// Seconds spent in ATTACKREADY before monitoringTarget picks the next state. It is drawn from
    /// the attack interval range, or shortened by time already used when a hit interrupted it.
    /// </summary>
    public float attackReadyDur = 0f;
    private float attackReadyStartTime = 0f;

    /// <summary>
    /// Set by resetAttackInterval so the next resetAttackReadyDuration keeps the remaining ready
    /// time instead of drawing a new one.
    /// </summary>
    private bool bHittedSwitch = false;

    /// <summary>
    /// Minimum real time since chasing began before attackTick may call doAttack.
    /// bChasingToAttackSwitch keeps one draw alive until an attack happens.
    /// </summary>
    public float chasingToAttackInterval;
    private float chasingStartTime;
    private bool bChasingToAttackSwitch = false;

    public float slowDieTimeScale;
    public float slowDieDuration;

    public int curSkillID;
    public int curSkillSetID;
    public int curDepth;

    /// <summary>
    /// Animator parameter names are hashed once so every SetBool or SetTrigger avoids a string
    /// lookup.
    /// </summary>
    private int Hash_bWalk = Animator.StringToHash("bWalk");
    private int Hash_bRun = Animator.StringToHash("bRun");
    private int Hash_BC_State = Animator.StringToHash("BC_State");
    private int Hash_tHit = Animator.StringToHash("tHit");
    private int Hash_tAttack = Animator.StringToHash("tAttack");

    public bool bServerMoveToWarp = true;
    /// <summary>
    /// When true, stopMove(Vector3) warps straight to the server position; when false it walks or
    /// runs there and lets FixedUpdate stop it.
    /// </summary>
    private bool bServerStopWarp = true;

    /// <summary>
    /// Skill index captured by doAttack. releaseAttackOverride acts only while the pawn's skill
    /// index still equals it, so a release for an older skill is ignored.
    /// </summary>
    private int UseSkillID;
    public float DefaultSuperArmor;

    /// <summary>
    /// Set when moveTo runs with bForce. While set, moveTo ignores new requests and the stopping
    /// and rotating methods leave the agent alone. It is cleared by ForceMoveTarget on arrival, by
    /// OnSpawning and by OnDying.
    /// </summary>
    private bool bForceMove = false;
    /// <summary>
    /// Speeds saved by pauseAI and restored by resumeAI. moveTo writes navSpeedBackup instead of
    /// nav.speed while bPaused is set, so a move ordered during a pause takes effect on resume.
    /// </summary>
    private float atorSpeedBackup;
    private float navSpeedBackup;
    private bool bPaused;

    public Vector3 RadiusAttackPosition;
    /// <summary>
    /// Above zero, FixedUpdate turns the NPC toward the target at this rate while ATTACKING, except
    /// in battle party mode. AttackRotateStart and AttackRotateEnd set it, and OnAttacking resets
    /// it.
    /// </summary>
    public float bAttackRotateSpeed = 0f;
    public int NpcEntity;
    private bool bScriptBreaking;

    // 소환 
    public AIController RecallOwner = null;
    public int RecallNPCCount = 0;
    public bool bCheckBuffActivetypeHPOnce = false;

    // Tree Monster Names.
    public bool ForTree = false;
    private GameObject TreeEffect;

    /// <summary>
    /// Caches the pawn from children and the Animator before Start runs, so Start and the state
    /// handlers can use them.
    /// </summary>
    private void Awake()
    {
        this.pawn = this.GetComponentInChildren<Pawn>();
        this.ator = this.GetComponent<Animator>();
    }

    private void Start()
    {
        // The agent's radius and height are copied from the CapsuleCollider, so both components
        // must be on this GameObject.
        this.nav = this.gameObject.GetComponent<NavMeshAgent>();
        if (this.nav)
        {
            this.nav.radius = this.gameObject.GetComponent<CapsuleCollider>().radius;
            this.nav.height = this.gameObject.GetComponent<CapsuleCollider>().height;
            // Speed 0 keeps the agent still until moveTo sets a real speed.
            this.nav.speed = 0;
            // 2015. 1. 13 액셀과 각속도를 무제한으로 높임. Latency로 인한 Warp 후 회전축 떨림과 지터링 보정
            this.nav.acceleration = 100;
            this.nav.angularSpeed = 360;
            // With autoRepath off, a path that becomes invalid is not recomputed on its own; new
            // paths come only from fresh destination writes.
            this.nav.autoRepath = false;
            this.nav.enabled = true;

            // SoloMode에서는 보스와 같이 떨어져 있으므로 서로 밀지 않도록 우선순위를 준다.
            this.nav.avoidancePriority = 99;
            this.nav.obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;

            // Battle Party Mode 에서는 Latency로 인한 Warp을 방지하도록 NavMeshAgent를 Teleport 형태로 적용한다.
            if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY)
            {
                this.nav.acceleration = 10000.0f;
                this.nav.angularSpeed = 10000.0f; 
            }
        }
        // Enters the state machine; OnSpawning either hands control to a cut scene or goes
        // straight to READY.
        this.changeState(AI_STATE.SPAWNING);

        if(ForTree)
            TreeEffect = GameObject.Find("EF_BOSS_Tma_fx");
    }

    private void FixedUpdate()
    {
        // Keeps turning toward the target during an attack animation window opened by
        // AttackRotateStart.
        if (GAME.GetInstance().playSubMode != CALRERO.PLAY_SUB_MODE.BATTLE_PARTY 
            && curAIState == AI_STATE.ATTACKING
            && bAttackRotateSpeed > 0f
            && targetPC != null
            )
        {
            Rotating(targetPC.transform, bAttackRotateSpeed);
        }

        // bScriptBreaking is set only by stopMove(Vector3) when it walks to a server position.
        // This check ends that walk once the agent is within REMAINING_DIST_THRESHOLD.
        if (bScriptBreaking)
        {
            if (nav.enabled && nav.remainingDistance < REMAINING_DIST_THRESHOLD)
            {
                bScriptBreaking = false;
                stopMove();
            }
        }
    }

    public void initAIData(int code)
    {
        // Columns are read by fixed index 0 to 15. A missing code throws KeyNotFoundException and
        // a bad cell throws FormatException. InvariantCulture makes the decimal point parse the
        // same on every device locale.
        List<string> ai = Data.GetInstance().AI_Dic[code];
        this.aiData.AI_CODE = code;
        this.aiData.NPC_CODE = int.Parse(ai[0]);
        this.aiData.SKILL_PHASE_ID = int.Parse(ai[1]);
        this.aiData.responseType = (RESPONSE_TYPE)int.Parse(ai[2]);
        this.aiData.MOVE_SPEED_RATIO = float.Parse(ai[3], CultureInfo.InvariantCulture);
        this.aiData.intervalChangeType = (INTERVAL_CHANGE_TYPE)int.Parse(ai[4]);
        this.aiData.ATTACK_INTERVAL_MIN = float.Parse(ai[5], CultureInfo.InvariantCulture);
        this.aiData.ATTACK_INTERVAL_MAX = float.Parse(ai[6], CultureInfo.InvariantCulture);
        this.aiData.INTERVAL_CHANGE_CONDITION_1 = float.Parse(ai[7], CultureInfo.InvariantCulture);
        this.aiData.ATTACK_INTERVAL_MIN_1 = float.Parse(ai[8], CultureInfo.InvariantCulture);
        this.aiData.ATTACK_INTERVAL_MAX_1 = float.Parse(ai[9], CultureInfo.InvariantCulture);
        this.aiData.INTERVAL_CHANGE_CONDITION_2 = float.Parse(ai[10], CultureInfo.InvariantCulture);
        this.aiData.ATTACK_INTERVAL_MIN_2 = float.Parse(ai[11], CultureInfo.InvariantCulture);
        this.aiData.ATTACK_INTERVAL_MAX_2 = float.Parse(ai[12], CultureInfo.InvariantCulture);
        this.RUN_SPEED = float.Parse(ai[13], CultureInfo.InvariantCulture);
        this.WALK_SPEED = float.Parse(ai[14], CultureInfo.InvariantCulture);
        this.ATTACK_WALK_SPEED = float.Parse(ai[15], CultureInfo.InvariantCulture);
    }

    public void initSkillData()
    {
        bCheckBuffActivetypeHPOnce = false;

        // skillPhase is assigned here only when the component is added, so when one already exists
        // the field keeps whatever it held before.
        if (!this.gameObject.GetComponent<SKILLPHASE>())
        {
            skillPhase = this.gameObject.AddComponent<SKILLPHASE>();
        }
        List<string> phase = Data.GetInstance().NPC_SKILL_PHASE_Dic[this.aiData.SKILL_PHASE_ID];
        skillPhase.PHASE_ID = aiData.SKILL_PHASE_ID;
        skillPhase.PHASE_USE = int.Parse(phase[0])==1?true:false;
        skillPhase.TARGET_ID = int.Parse(phase[1]);

        // Columns 2 to 10 hold three triples of skill id, activate type and value. For example, i
        // = 2 reads columns 8, 9 and 10. Column 11 holds only the fourth phase's skill id.
        for (int i = 0; i < 3; i++)
        {
            skillPhase.Phase[i].PHASE_SKILL_ID = int.Parse(phase[2 + 3 * i]);
            skillPhase.Phase[i].PHASE_SKILL_ACTIVATE_TYPE = (PHASE_ACTIVATE_TYPE)int.Parse(phase[3 + 3 * i]);
            skillPhase.Phase[i].PHASE_SKILL_ACTIVATE_VALUE = float.Parse(phase[4 + 3 * i], CultureInfo.InvariantCulture);
        }
        skillPhase.Phase[3].PHASE_SKILL_ID = int.Parse(phase[11]);

        skillPhase.controller = this;
        skillPhase.Dump();
        // With phases on, the phase target is resolved before startPhase. Without phases, the
        // first phase skill is set at level 1 if it is non-zero.
        if (skillPhase.PHASE_USE)
        {
            checkPhaseTarget();
            skillPhase.startPhase();
        }
        else
        {
            if (skillPhase.Phase[0].PHASE_SKILL_ID != 0)
            {
                this.pawn.SetSkillIndex(skillPhase.Phase[0].PHASE_SKILL_ID, 1);
            }
        }
        checkAttackintervalType();
    }

    /// <summary>
    /// TARGET_ID 0 targets this pawn, 1 targets a player pawn, and any other value targets an NPC
    /// whose AI_CODE matches. If the sphere finds no colliders, phaseTarget keeps its previous
    /// value.
    /// </summary>
    private void checkPhaseTarget()
    {
        if (skillPhase.TARGET_ID == 0)
        {
            skillPhase.phaseTarget = this.pawn;
        }
        else
        {
            LayerMask layer = 1 << 10;

            // Radius 10000 on layer 10 covers practically the whole scene around the pawn.
            Collider[] colliders = Physics.OverlapSphere(this.pawn.transform.position, 10000, layer);
            foreach (Collider col in colliders)
            {
                if (skillPhase.TARGET_ID == 1)
                {
                    // There is no break here, so with several players the last collider found
                    // wins.
                    if (col.gameObject.GetComponentInChildren<PlayerController>())
                        skillPhase.phaseTarget = col.gameObject.GetComponentInChildren<PlayerController>().pawn;
                }
                else
                {
                    AIController target = col.gameObject.GetComponentInChildren<AIController>();
                    if (target && target.aiData.AI_CODE == skillPhase.TARGET_ID)
                    {
                        skillPhase.phaseTarget = target.pawn;
                        break;
                    }
                    else
                        skillPhase.phaseTarget = this.pawn;
                }
            }
        }
    }

    private void calcCurSkillID()
    {
        // Phase-driven NPCs refresh their skill index from the current phase at level 1; others
        // keep the skill set in initSkillData.
        if (skillPhase.PHASE_USE)
            this.pawn.SetSkillIndex(skillPhase.getCurSkillID(),1);

    }

    //--------------------------------------------
    //공격 주기 체크
    //--------------------------------------------
    private void checkAttackintervalType()
    {
        // TIME schedules interval changes after fixed delays, HP polls this NPC's HP percentage,
        // and NONE keeps the first interval range for good.
        switch (this.aiData.intervalChangeType)
        {
            case INTERVAL_CHANGE_TYPE.NONE: break;
            case INTERVAL_CHANGE_TYPE.TIME: changeAttackIntervalByTime(); break;
            case INTERVAL_CHANGE_TYPE.HP: StartCoroutine(checkAttackIntervalByMyHP()); break;
        }
    }


    private void changeAttackIntervalByTime()
    {
        // Index 0 waits INTERVAL_CHANGE_CONDITION_1 seconds and index 1 waits CONDITION_2; any
        // other index schedules nothing.
        switch (this.aiData.AttackIntervalPhaseIndex)
        {
            case 0: StartCoroutine(delayedChangeAttackIntervalByTime(this.aiData.INTERVAL_CHANGE_CONDITION_1)); break;
            case 1: StartCoroutine(delayedChangeAttackIntervalByTime(this.aiData.INTERVAL_CHANGE_CONDITION_2)); break;
        }
    }
    IEnumerator delayedChangeAttackIntervalByTime(float delay)
    {
        yield return new WaitForSeconds(delay);
        //공격주기 on
        this.aiData.changeAttackInterval();
        // The chain continues only while AttackIntervalPhaseIndex stays below 2 after
        // changeAttackInterval.
        if (this.aiData.AttackIntervalPhaseIndex < 2)
            this.changeAttackIntervalByTime();
    }
    /// <summary>
    /// Checks once a second. Each check starts a new copy of this coroutine, and polling stops as
    /// soon as the phase index is neither 0 nor 1.
    /// </summary>
    IEnumerator checkAttackIntervalByMyHP()
    {
        yield return new WaitForSeconds(1f);
        if (this.aiData.AttackIntervalPhaseIndex == 0)
        {
            // Passes when the HP percentage has dropped to or below the threshold. With a
            // threshold of 50, the check at 49 passes and the check at 51 waits another second.
            if (pawn.stat.getHPPer() <= this.aiData.INTERVAL_CHANGE_CONDITION_1)
            {
                //공격주기 on
                this.aiData.changeAttackInterval();
            }
            StartCoroutine(checkAttackIntervalByMyHP());
        }
        else if (this.aiData.AttackIntervalPhaseIndex == 1)
        {
            if (pawn.stat.getHPPer() <= this.aiData.INTERVAL_CHANGE_CONDITION_2)
            {
                //공격주기 on
                this.aiData.changeAttackInterval();
            }
            StartCoroutine(checkAttackIntervalByMyHP());
        }
    }

    /// <summary>
    /// Loads the "_s" variant of this NPC's material and keeps an instantiated copy on the pawn
    /// before unloading the loaded asset. It also backs up the renderer's current material so the
    /// two can be swapped later.
    /// </summary>
    public void ReadyBossSuperAmorMaterial()
    {
        SkinnedMeshRenderer cr = this.pawn.transform.GetComponentInChildren<SkinnedMeshRenderer>();
        Object o = ResManager.Instance.LoadOnly(
            "NPC/Materials/" +GAME.GetInstance().getNPCResVariation(this.pawn.CODE) + "_s"
            );
        pawn.BossSuperAmormaterial = GameObject.Instantiate(o) as Material;
        ResManager.Instance.UnLoad(o,
            "NPC/Materials/" + GAME.GetInstance().getNPCResVariation(this.pawn.CODE) + "_s"
            );
        pawn.BossmaterialBackup = cr.material;
    }


    //--------------------------------------------
    // STATE
    //--------------------------------------------
    public void changeState(AI_STATE newState)
    {
        // Re-entering the same state is ignored, so handlers and their coroutines do not start
        // twice. Nothing leaves DYING through this method.
        if (newState == this.curAIState || curAIState == AI_STATE.DYING)
            return;

        prevState = curAIState;
        curAIState = newState;
        switch (curAIState)
        {
            case AI_STATE.SPAWNING: OnSpawning(); break;
            case AI_STATE.READY: OnReady(); break;
            case AI_STATE.CHASING: OnChasing(); break;
            case AI_STATE.ATTACKWALK: OnAttackWalk(); break;
            case AI_STATE.ATTACKING: OnAttacking(); break;
            // The ready duration is recalculated before OnAttackReady, because monitoringTarget is
            // started with attackReadyDur as its wait.
            case AI_STATE.ATTACKREADY: resetAttackReadyDuration(); OnAttackReady(); break;

            case AI_STATE.FLEEING: OnFleeing(); break;
            case AI_STATE.STANDBY: OnStandBy(); break;
            case AI_STATE.HITTED: OnHitted(); break;
            case AI_STATE.DYING: OnDying(); break;
        }
    }

    IEnumerator delayedChangeState(AI_STATE newState, float delay)
    {
        yield return new WaitForSeconds(delay);
        this.changeState(newState);
    }

    /// <summary>
    /// Adds half a second when the pawn is still knocked back after the first wait, so the state
    /// change comes after the push.
    /// </summary>
    IEnumerator releaseHitState(AI_STATE newState, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (pawn.curState == CHAR_STATE.KNOCK_BACK)
        {
            yield return new WaitForSeconds(0.5f);
        }
        this.changeState(newState);
    }

    private void OnSpawning()
    {
        this.bForceMove = false;
        // With a cut scene manager, the cut scene drives the NPC and the mission checker is told
        // about it; otherwise the NPC is ready at once.
        if (cutSceneManager)
        {
            this.cutSceneManager.startCutScene(this);

            GAME.GetInstance().missionChecker.CutScene = cutSceneManager;
        }
        else
            this.changeState(AI_STATE.READY);
    }

    private void OnReady()
    {

        // 무조건 서버 컨트롤 패킷을 받는 구조
        if (this.aiData.responseType == CALRERO.RESPONSE_TYPE.PASSIVE)
        {
            SphereCollider sight = this.gameObject.GetComponent<SphereCollider>();
            if (!sight)
            {
                sight = this.gameObject.AddComponent<SphereCollider>();
            }
            sight.radius = this.aiData.SIGHT_RADIUS;
            sight.isTrigger = true;
        }

        switch (this.readyState)
        {
            case AI_STATE_READY.PATROL:
                moveToPN();
                break;

            case AI_STATE_READY.ROAMING:
                // The roaming centre is taken at the moment READY is entered, so later random
                // nodes stay around where the NPC stood then.
                makeRoamingArea();
                makeRandomPathNodeInRoamingRadius();
                moveToPN();
                break;
        }
    }

    public void SetSightCollider()
    {
        SphereCollider sight = this.gameObject.GetComponent<SphereCollider>();
        if (sight)
        {
            sight.radius = this.aiData.SIGHT_RADIUS;
            sight.isTrigger = true;
        }
    }
    /// <summary>
    /// Shrinks sight to radius 1 so the NPC barely notices players. RecallAI uses this before
    /// widening sight again.
    /// </summary>
    public void ResetSightCollider()
    {
        SphereCollider sight = this.gameObject.GetComponent<SphereCollider>();
        if (sight)
        {
            sight.radius = 1f;
        }
    }

    private void moveToPN()
    {
        // targetPathNode가 지정된 상태에서만 패트롤 동작을 한다
        if (targetPathNode != null)
        {
            ator.SetBool(Hash_bWalk, true);
            this.moveTo(targetPathNode.transform.position, WALK_SPEED);
        }
    }

    /// <summary>
    /// The checks run in order: forced move, root debuff, then the animator state unless bForce is
    /// set. The debuff is clamped at -60 percent. For example, navSpeed 4.1 with MoveDebuff -80
    /// becomes 4.1 - 4.1 * 60 / 100 = 1.64, and MoveDebuff +20 gives 4.92. Forced moves skip both
    /// the animator check and the debuff.
    /// </summary>
    public void moveTo(Vector3 targetPos, float navSpeed, bool bForce = false)
    {
        // 강제 이동 중인걸 체크하기 때문에 시작부분에 체크한다.
        if (bForceMove)
            return;

        if (AddRootDebuff)
            return;

        float CalcSpeed = navSpeed;

        if (!IsCanMoveAnimatorState() && bForce == false)
            return;

        float Debuff_MoveValue = 0f;

        if (MoveDebuff < -60f)
            Debuff_MoveValue = -60f;
        else
            Debuff_MoveValue = MoveDebuff;

        if(Debuff_MoveValue != 0 && bForce == false)
            CalcSpeed = navSpeed + (navSpeed * Debuff_MoveValue / 100f);

        if (this.bPaused)
        {
            this.navSpeedBackup = CalcSpeed;
        }
        else
        {
            nav.speed = CalcSpeed;
        }
        // A forced move locks out later moveTo calls until ForceMoveTarget or death clears the
        // flag.
        this.bForceMove = bForce;
        nav.destination = targetPos;
    }

    public void CallForceMove(Vector3 TargetPos, bool bNet = false)
    {
        if (ForTree == true)
            return;
        StartCoroutine(ForceMoveTarget(TargetPos, bNet));
    }

    /// <summary>
    /// Polls every frame until the NPC is within 3 units of the target, or 0.5 units for network
    /// moves. There is no timeout, so it keeps polling until that distance is reached.
    /// </summary>
    private IEnumerator ForceMoveTarget(Vector3 targetPos, bool bNet)
    {
        float checkDistance = 3f;
        if (bNet)
            checkDistance = 0.5f;

        float colliderDistance;
        do
        {
            colliderDistance = Vector3.Distance(this.gameObject.transform.position, targetPos);
            yield return new WaitForEndOfFrame();
        } while (colliderDistance >= checkDistance);

        bForceMove = false;
        if(nav.isActiveAndEnabled)
            nav.Stop(true);
    }


    /// <summary>
    /// Reads only the first clip of layer 0. Clips whose names contain "run", "walk" or "idle"
    /// (case-sensitive) allow movement, and an empty clip list blocks it.
    /// </summary>
    private bool IsCanMoveAnimatorState()
    {

        AnimationInfo[] animIngos = ator.GetCurrentAnimationClipState(0);

        if (animIngos == null || (animIngos != null && animIngos.Length == 0))
            return false;

        if (animIngos[0].clip.name.Contains("run"))
            return true;

        if (animIngos[0].clip.name.Contains("walk"))
            return true;

        if (animIngos[0].clip.name.Contains("idle"))
            return true;

        return false;

    }

    public void OnArrival()
    {
        // Server-controlled NPCs treat the node as a one-shot destination: it is destroyed and the
        // NPC stops.
        if (readyState == AI_STATE_READY.CONBYSERVER)
        {
            Destroy(targetPathNode.gameObject);
            this.stopMove();
        }
        else
        {

            if (curAIState == AI_STATE.READY)
            {
                switch (this.readyState)
                {
                    case AI_STATE_READY.PATROL:
                        OnArrivalByPatrol();
                        break;

                    case AI_STATE_READY.ROAMING:
                        OnArrivalByRoaming();
                        break;
                }
            }
        }

    }

    private void OnArrivalByPatrol()
    {
        // Advances along the linked nodes. When idling is configured, the NPC stops and resumes
        // after ROAM_PATROL_IDLE_DUR seconds.
        targetPathNode = targetPathNode.nextPN;
        if (this.aiData.ROAM_PATROL_IDLE_DUR > 0)
        {
            this.stopMove();
            StartCoroutine(delayedMove(this.aiData.ROAM_PATROL_IDLE_DUR));
        }
        else
        {
            this.moveToPN();
        }
    }

    private void OnArrivalByRoaming()
    {
        // The reached node is destroyed before a new random one is made, so at most one roaming
        // node exists per NPC.
        Destroy(targetPathNode.gameObject);
        makeRandomPathNodeInRoamingRadius();
        if (this.aiData.ROAM_PATROL_IDLE_DUR > 0)
        {
            this.stopMove();
            StartCoroutine(delayedMove(this.aiData.ROAM_PATROL_IDLE_DUR));
        }
        else
        {
            this.moveToPN();
        }
    }

    private void stopMove()
    {
        ator.SetBool(Hash_bWalk, false);
        ator.SetBool(Hash_bRun, false);
        // A forced move keeps its agent path, and a disabled agent cannot be stopped.
        if (!bForceMove && nav.enabled)
        {
            nav.Stop(true);
        }
    }

    private void EnableObstacle(bool bEnable)
    {
        // Acts only when a NavMeshObstacle exists and its enabled flag differs from bEnable;
        // carving is then set to bEnable.
        NavMeshObstacle obs = this.gameObject.GetComponent<NavMeshObstacle>();
        if (obs && bEnable != obs.enabled)
        {
            Debug.Log("EnableObstacle:" + bEnable);
            obs.carving = bEnable;
        }
    }

    /// <summary>
    /// For example, with a server stop point 0.05 away the NPC simply stops; at 0.3 away it warps
    /// there when bServerStopWarp is true, otherwise it walks or runs there.
    /// </summary>
    private void stopMove(Vector3 stopPos)
    {
        float distFromMyPos = Vector3.Distance(this.gameObject.transform.position, stopPos);

        if (nav && nav.enabled)
        {
            if (distFromMyPos > WARP_DIST_THRESHOLD)
            {
                if (bServerStopWarp)
                {
                    ator.SetBool(Hash_bRun, false);
                    nav.Warp(stopPos);
                    // 네비게이션 에이전트가 가끔 타겟 위치로 뻗어나가는 현상이 있다.
                    // 서버에서 위치를 리턴해 주면 그곳으로 이동시켜, 클라이언트 캐릭터는 겉돌지 않게 한다.
                }
                else
                {
                    // 멈추지만, 스틸이 플레이 되지는 않아 밀리는 위치에서 스르륵 이동시킵니다. 패킷 리턴에 대한 대기시간이 존재합니다.
                    // 스킬을 사용중에 CharacterMove()가 늦게 들어온 경우 Skill->Idle->Walk로 보이는 경우가 발생해서 Phase로 막았습니다.

                    // 2015. 1. 13 위치 점검 후 장애물 회피 스크립트가 동작하도록 수정, 위치가 비슷할 경우 멈추고 그렇지 않으면 Run 방식으로 뻗어나감
                    this.bScriptBreaking = true;
                    this.WalkOrRunTo(stopPos);
                }
            }
            else
            {
                ator.SetBool(Hash_bRun, false);
                if (!bForceMove && nav.enabled)
                {
                    nav.Stop(true);
                }

            }
        }
    }

    private void WalkOrRunTo(Vector3 targetPos)
    {
        if (nav.enabled)
        {
            // An exact match is needed: a debuffed run speed such as 3.28 is not equal to 4.1, so
            // that NPC walks.
            if (nav.speed == RUN_SPEED) // run
            {
                this.runTo(targetPos);
            }
            else
            {
                this.walkTo(targetPos);
            }
        }
    }

    IEnumerator delayedMove(float delay)
    {
        yield return new WaitForSeconds(delay);
        this.moveToPN();
    }

    void makeRoamingArea()
    {
        this.roamingCenter = this.gameObject.transform.position;
    }

    void makeRandomPathNodeInRoamingRadius()
    {

        // insideUnitSphere scaled by ROAMING_RADIUS gives a point at most that far from the
        // centre. Its height is then set to 0 and the point is snapped to the nav mesh within 100
        // units on area mask 1.
        Vector3 randomPos = Random.insideUnitSphere * this.aiData.ROAMING_RADIUS + this.roamingCenter;
        randomPos.y = 0f;
        NavMeshHit hit;
        NavMesh.SamplePosition(randomPos, out hit, 100f, 1);
        randomPos = hit.position;

        GameObject go = (GameObject)ResManager.Instance.Load("LevelObject/PathNode");
        go.transform.position = randomPos;
        targetPathNode = go.GetComponent<PathNode>();
    }


    void OnTriggerEnter(Collider other)
    {
        PlayerController pc = other.gameObject.GetComponent<PlayerController>();

        // Trigger colliders, such as other NPCs' sight spheres, are ignored. Only a
        // PlayerController on the entering object becomes a target.
        if (other.isTrigger)
            return;

        if (pc)
        {
            this.setTarget(pc);
        }

    }

    public void setTarget(PlayerController pc)
    {
        // Server-controlled and tree NPCs never pick targets locally.
        if (readyState == AI_STATE_READY.CONBYSERVER)
            return;

        if (ForTree == true)
            return;

        if (targetPC != pc)
        {
            targetPC = pc;

            // In these modes the player's AutoPC is told about this NPC whenever the target
            // changes, including a change to null.
            if (GAME.GetInstance().playMode == PLAY_MODE.GUERILLA 
                || GAME.GetInstance().playMode == PLAY_MODE.SCENARIO
                || (GAME.GetInstance().playMode == PLAY_MODE.BATTLE && GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
            )
            {
                GAME.GetInstance().Player.GetComponent<AutoPC>().addTarget(this.gameObject);
            }

            if (targetPC)
            {
                changeState(AI_STATE.CHASING);
            }
            else if (curAIState == AI_STATE.CHASING)
            {
                StopCoroutine("chasingTick");
                changeState(AI_STATE.STANDBY);
            }
        }

    }

    private void OnChasing()
    {
        if(bSkillSetAtFirstChasing)
        {
            calcCurSkillID();
        }
        // 서버로부터 적이 만나진 알림 패킷을 받았다면, 타겟 설정과 동시에 추격한다.
        // 그래서 OnReady()에서 받았을 때 OnChasing 부분을 하면 타겟이 되지 않는 것 처럼 보인다. Anyway watching.
        this.resetChasingToAttackInterval();
        ator.SetBool(Hash_bWalk, false);
        ator.SetBool(Hash_bRun, true);

        this.selectSkillIndex();
        // Started by name so setTarget and OnHitted can stop it with StopCoroutine("chasingTick").
        // The method name must stay as written.
        StartCoroutine("chasingTick");
    }

    void OnAttackWalk()
    {
        if(ator.GetFloat(Hash_BC_State) == 0.0f)
            ator.SetFloat(Hash_BC_State, 1);

        ator.SetBool(Hash_bRun, false);
        ator.SetBool(Hash_bWalk, true);
        StartCoroutine("attackWalkTick");
    }

    void selectSkillIndex()
    {
    }

    private void selectByRandom()
    {
    }

    private void selectByOrder()
    {
    }


    [Obfuscation(Exclude = true)]
    IEnumerator chasingTick()
    {
        // Each tick checks the attack-walk radius first, unless bNoAttackWalk is set, then the
        // attack radius, and otherwise runs toward the target. A target that is alive but not
        // targetable is still chased, but reaching attack range then parks the NPC in STANDBY.
        if (curAIState == AI_STATE.CHASING)
        {
            if (targetable())
            {
                if (isInAttackWalkRadius() && !bNoAttackWalk)
                {
                    changeState(AI_STATE.ATTACKWALK);
                    yield break;
                }
                if (isInAttackRadius())
                {
                    changeState(AI_STATE.ATTACKING);
                    yield break;
                }

                moveTo(targetPC.transform.position, RUN_SPEED);

                yield return new WaitForSeconds(CHASING_TICK);
                StartCoroutine("chasingTick");
            }
            else if (targetableforWalk())
            {
                if (isInAttackWalkRadius() && !bNoAttackWalk)
                {
                    changeState(AI_STATE.ATTACKWALK);
                    yield break;
                }
                if (!isInAttackRadius())
                {
                    moveTo(targetPC.transform.position, RUN_SPEED);
                    yield return new WaitForSeconds(CHASING_TICK);
                    StartCoroutine("chasingTick");
                }
                else
                {
                    changeState(AI_STATE.STANDBY);
                }
            }
            else
            {
                changeState(AI_STATE.STANDBY);
            }
        }
    }

    private void checkBattleFormation()
    {
        if (this.isNPCAround(AI_DIR.FORWARD))
        {
            this.doAvoiding();
        }
    }


    /// <summary>
    /// Probes a point one unit to the front, right or left with a vertical capsule of radius 0.5 on
    /// layer 10. It returns true only for another NPC in a state between ATTACKWALK and
    /// ATTACKREADY, which relies on the enum's declared order.
    /// </summary>
    private bool isNPCAround(AI_DIR dir)
    {
        RaycastHit hit;
        Vector3 dirVec = Vector3.zero;
        switch (dir)
        {
            case AI_DIR.FORWARD: dirVec = this.pawn.transform.position + this.pawn.transform.forward; break;
            case AI_DIR.RIGHT: dirVec = this.pawn.transform.position + this.pawn.transform.right; break;
            case AI_DIR.LEFT: dirVec = this.pawn.transform.position - this.pawn.transform.right; break;
        }

        LayerMask layer = 1 << 10;
        if (Physics.CapsuleCast(dirVec + Vector3.up, dirVec + Vector3.down, 0.5f, Vector3.down, out hit, 1f, layer))
        {
            if (hit.collider.gameObject != this.gameObject && hit.collider.gameObject.GetComponentInChildren<AIController>())
            {
                AI_STATE state = hit.collider.gameObject.GetComponentInChildren<AIController>().curAIState;
                if (state >= AI_STATE.ATTACKWALK && state <= AI_STATE.ATTACKREADY)
                    return true;
            }
        }
        return false;
    }

    private void doAvoiding()
    {
        // Sidesteps 0.02 units to the right when the right is free, otherwise to the left.
        if (!this.isNPCAround(AI_DIR.RIGHT))
            this.nav.SetDestination(this.transform.position + this.transform.right * 0.02f);
        else
            this.nav.SetDestination(this.transform.position - this.transform.right * 0.02f);
    }

    /// <summary>
    /// The agent stops unless a forced move is running, and attackTick starts by name so OnHitted
    /// can stop it.
    /// </summary>
    void OnAttacking()
    {
        bAttackRotateSpeed = 0f;
        // BC_State is raised from 0 to 1 only; any other value the animator already holds is kept.
        if(ator.GetFloat(Hash_BC_State) == 0.0f)
            ator.SetFloat(Hash_BC_State, 1);

        ator.SetBool(Hash_bRun, false);
        ator.SetBool(Hash_bWalk, false);

        if (!bForceMove)
        {
            nav.Stop(true);
        }
        StartCoroutine("attackTick");
    }

    [Obfuscation(Exclude = true)]
    IEnumerator attackWalkTick()
    {
        // Inside the attack radius it switches to ATTACKING; inside the walk radius it keeps
        // closing in at ATTACK_WALK_SPEED; beyond that it goes back to CHASING.
        if (curAIState == AI_STATE.ATTACKWALK)
        {
            if (targetable())
            {
                if (isInAttackRadius())
                {
                    changeState(AI_STATE.ATTACKING);
                }
                else if (isInAttackWalkRadius())
                {
                    moveTo(targetPC.transform.position, ATTACK_WALK_SPEED);
                    yield return new WaitForSeconds(ATTACK_WALK_TICK);
                    StartCoroutine("attackWalkTick");
                        
                }
                else
                {
                    changeState(AI_STATE.CHASING);
                }

            }
            else
            {
                changeState(AI_STATE.STANDBY);
            }
        }
    }

    [Obfuscation(Exclude = true)]
    IEnumerator attackTick()
    {
        // The attack fires as soon as the chase-to-attack interval has passed, whether or not the
        // NPC faces the target. Until then it waits, turning each tick if not facing. After
        // doAttack the loop ends, and the attack release brings the NPC back through ATTACKREADY.
        if (curAIState == AI_STATE.ATTACKING)
        {
            if (targetable())
            {
                if (isInAttackRadius())
                {
                    if (isInAttackDirection())
                    {
                        if (isChasingToAttackIntervalElapsed())
                            doAttack();
                        else
                        {
                            yield return new WaitForSeconds(ATTACK_TICK);
                            StartCoroutine("attackTick");
                        }
                    }
                    else
                    {
                        if (isChasingToAttackIntervalElapsed())
                            doAttack();
                        else
                        {
                            rotateToTarget();
                            yield return new WaitForSeconds(ATTACK_ROTATION_TICK);
                            StartCoroutine("attackTick");
                        }
                    }
                }
                else
                {
                    changeState(AI_STATE.CHASING);
                    yield break;
                }

            }
            else
            {
                changeState(AI_STATE.STANDBY);
            }
        }
    }

    public void SimSkill(Vector3 pos, int skillIndex, int skillLevel)
    {
        // Teleports the NPC, sets the skill at the given level and clears a pending hit flag so it
        // does not cut into the skill.
        this.gameObject.transform.position = pos;
        List<string> skillData = Data.GetInstance().SKILL_Dic[skillIndex];
        List<string> skillSubData = null; 
        

        pawn.SetSkillIndex(skillIndex, skillLevel);

        if (ator.GetBool(Hash_tHit) == true)
        {

            ator.SetBool(Hash_tHit, false);
        }

        if (skillSubData != null)
        {
            for (int i = 0; i < int.Parse(skillSubData[1]); i++)
            {
                List<string> aniTime = Data.GetInstance().AniTime_Dic[int.Parse(skillData[14]) + i];

                if (float.Parse(aniTime[7], CultureInfo.InvariantCulture) != 0.0f)
                {
                    StartCoroutine(SimRadiusAttackEffect(aniTime[3], float.Parse(aniTime[7], CultureInfo.InvariantCulture)));
                }
            }
        }
    }

    /// <summary>
    /// The radius attack fires only if the animator is still in the named state after the wait, so
    /// an interrupted animation deals no area hit.
    /// </summary>
    IEnumerator SimRadiusAttackEffect(string aniName, float ratio)
    {

        // 구현 방법에 대한 고찰
        // 문제점 : 캐릭터의 애니메이션과 Zoomeffect 애니메이션률 맞추기 
        //          만약 방법을 못찾으면 캐릭터의 애니메이션에 이펙트를 곱하면 됩니다
        // 해결 방법 
        // 생각 1. 애니메이션의 파일명이나, 플레이 시간에 어떤 부분으로 재생중인지 Getcurrent
        //         해서 실시간으로 비교를 하면서, 원하는 시점에서 radiusAttack을 걸면 된다.
        // 생각 2. 파티클을 between 시킨다( animation.between )
        // 해결 1식은 계속적으로 모니터링을 해야하는 문제가 생기지만 가능할 것이고
        // 해결 2법은 파일 정의시 전부 불러와서 들고다녀야하는 문제가 생기지만 파일명만으로 해결 가능하다
        // 그래서 1 번째것으로 채택
        yield return StartCoroutine(WaitForAnimationForRadiusAttack(aniName, ratio));
        AnimatorStateInfo info = this.ator.GetCurrentAnimatorStateInfo(0);

        if (info.IsName(aniName))
        {
            pawn.CurAttackType = 2;
            radiusWeapon.radiusAttack(0, true);

        }
    }

    IEnumerator WaitForAnimationForRadiusAttack(string name, float ratio)
    {
        
        AnimatorStateInfo info = this.ator.GetCurrentAnimatorStateInfo(0);
        while (!info.IsName(name))
        {
            yield return new WaitForEndOfFrame();
            info = this.ator.GetCurrentAnimatorStateInfo(0);
        }
            
        // One frame's deltaTime is added so the loop stops on the frame that would cross the
        // ratio. For example, ratio 0.5, normalizedTime 0.48 and delta 0.033 give 0.513, so the
        // loop ends. It also stops early if the state changes.
        while (info.normalizedTime + Mathf.Epsilon + Time.deltaTime < ratio)
        {
            if (!info.IsName(name)) break;
            yield return new WaitForEndOfFrame();
            info = this.ator.GetCurrentAnimatorStateInfo(0);
        }
    }

    private void doAttack()
    {
        // An electric shock turns the attack into a hit reaction, and DelayAct releases the attack
        // after one second.
        if (CheckElectricShok())
        {
            ator.SetTrigger(Hash_tHit);
            StartCoroutine("DelayAct");
            return;
        }

        // Clearing the switch makes the next OnChasing draw a fresh chase-to-attack interval.
        bChasingToAttackSwitch = false;

        if (bSkillSetAtFirstChasing)
        {
            bSkillSetAtFirstChasing = false;
        }

        // Skill row columns 19 and 20 give offence and defence super armor, and column 8 gives the
        // attack type. A missing skill index throws KeyNotFoundException.
        List<string> skillData = Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];
        this.superArmorOffence = int.Parse(skillData[19]);
        this.superArmorDefence = int.Parse(skillData[20]);
        this.curAttackType = (ATTACK)int.Parse(skillData[8]);

        ator.SetTrigger(Hash_tAttack);
        this.UseSkillID = this.pawn.nUseSkillIndex;

        if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY)
            ator.applyRootMotion = false;
    }


    IEnumerator DelayAct()
    {
        yield return new WaitForSeconds(1f);

        // Copying the current skill index makes releaseAttackOverride's match check pass.
        this.UseSkillID = this.pawn.nUseSkillIndex;
        releaseAttackOverride();
    }

    /// <summary>
    /// The "0" in skill column 18 means no effect; other values select a HON_EFFECT_Dic row whose
    /// column 2 names the clip played on the first child Animation.
    /// </summary>
    public void SummonHon()
    {
        Animation eyeanimation = null;
        GameObject eye = null;

        if (this.pawn.nUseSkillIndex == 0)
            return;

        List<string> skillData = Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];
        if (skillData[18].Equals("0"))
            return;
        List<string> nData = Data.GetInstance().HON_EFFECT_Dic[int.Parse(skillData[18])];

        eyeanimation = this.gameObject.GetComponentInChildren<Animation>();

        if (eyeanimation != null)
        {
            eye = eyeanimation.gameObject;
            eye.GetComponentInChildren<HonController>().SetOwner(this.pawn);
            eye.transform.position = this.transform.position;
            eye.transform.rotation = this.transform.rotation;
            eyeanimation.animation.clip = eyeanimation.GetClip(nData[2]);
            eyeanimation.animation.Play();
        }
    }


    /// <summary>
    /// The two waits add up to the clip length, but the clip is read after the first 0.7 seconds. A
    /// clip shorter than 0.7 seconds makes the second wait negative, so it ends on the next frame.
    /// </summary>
    IEnumerator delayReleaseAttack()
    {
        yield return new WaitForSeconds(0.7f);
        yield return new WaitForSeconds(GetCurAnimClip().length - 0.7f);
        this.forceReleaseAttack();

    }

    AnimationClip GetCurAnimClip()
    {
        // Throws when layer 0 reports no clips.
        return ator.GetCurrentAnimationClipState(0)[0].clip;
    }



    void RadiusAttack()
    {
        List<string> skillData = Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];
        // Only skills whose column 28 is not "0" deal an area hit through the pawn's
        // NonObjectWeapon.
        if (skillData[28] != "0")
        {
            this.superArmorOffence = int.Parse(skillData[19]);
            this.superArmorDefence = int.Parse(skillData[20]);
            this.pawn.CurAttackType = 2;
            this.curAttackType = (ATTACK)int.Parse(skillData[8]);
            NonObjectWeapon weapon = this.pawn.GetComponent<NonObjectWeapon>();
            weapon.radiusAttack(0, false);
        }
    }


    void OnAttackReady()
    {
        this.selectSkillIndex();
        // Started by name so OnHitted and targetingTick can stop it.
        StartCoroutine("monitoringTarget", attackReadyDur);
    }

    [Obfuscation(Exclude = true)]
    IEnumerator monitoringTarget(float dur)
    {
        // targetingTick keeps the NPC facing the target during the wait and may end the wait
        // early.
        StartCoroutine("targetingTick");

        yield return new WaitForSeconds(dur);
        StopCoroutine("targetingTick");
        // Once the wait ends, the next state is picked with attack range taking priority over
        // attack-walk range, the reverse of chasingTick's order.
        if (targetable())
        {
            if (this.isInAttackRadius())
            {
                changeState(AI_STATE.ATTACKING);
            }
            else
            {
                if (!this.bNoAttackWalk && this.isInAttackWalkRadius())
                {
                    changeState(AI_STATE.ATTACKWALK);
                }
                else
                {
                    changeState(AI_STATE.CHASING);
                }
            }
        }
        else if (this.targetableforWalk())
        {
            if (!this.bNoAttackWalk && this.isInAttackWalkRadius())
            {
                changeState(AI_STATE.ATTACKWALK);
            }
            else
            {
                changeState(AI_STATE.CHASING);
            }
        }
        else
        {
            changeState(AI_STATE.STANDBY);
        }

    }

    [Obfuscation(Exclude = true)]
    IEnumerator targetingTick()
    {
        bool bExit = false;
        // Runs while the target is alive and the NPC is not HITTED. A target leaving attack range
        // stops both coroutines and sends the NPC after it at once.
        while (!bExit && (targetableforWalk() && curAIState != AI_STATE.HITTED))
        {
            if (curAIState != AI_STATE.ATTACKING)
            {
                if (!isInAttackDirection())
                {
                    rotateToTarget();
                }

                if (!isInAttackRadius())
                {
                    StopCoroutine("targetingTick");
                    StopCoroutine("monitoringTarget");
                    bExit = true;
                    if (bNoAttackWalk)
                    {
                        changeState(AI_STATE.CHASING);
                    }
                    else
                    {
                        changeState(AI_STATE.ATTACKWALK);
                    }
                }
            }
            yield return new WaitForSeconds(ATTACK_READY_TICK);
        }
    }

    bool attackable()
    {
        return targetable() && isInAttackRadius() && isInAttackDirection();
    }

    /// <summary>
    /// targetable depends on the target pawn's own targetable check, while targetableforWalk only
    /// needs HP above zero. A target can pass the second and fail the first.
    /// </summary>
    bool targetable()
    {
        return targetPC && targetPC.pawn.targetable();
    }
    bool targetableforWalk()
    {
        return targetPC && !targetPC.pawn.isHpZero();
    }

    bool isInAttackRadius()
    {
        if (targetPC)
        {
            if (Vector3.Distance(targetPC.transform.position, this.gameObject.transform.position) <= attackRadius)
                return true;
        }
        return false;
    }

    bool isInAttackWalkRadius()
    {
        if (targetPC)
        {
            if (Vector3.Distance(targetPC.transform.position, this.gameObject.transform.position) <= aiData.ATTACK_WALK_RADIUS)
                return true;
        }
        return false;
    }

    bool isInAttackDirection()
    {
        // Without a weapon every direction counts as facing. Otherwise the 3D angle must be under
        // one degree, and since turning is horizontal only, a large height difference can keep the
        // angle above that.
        if (this.weapon == null)
        {
            return true;
        }
        Vector3 toTarget = targetPC.transform.position - this.pawn.transform.position;
        Vector3 fwd = this.pawn.transform.forward;

        if (weapon.bRange == true)
            return Vector3.Angle(toTarget, fwd) < 1f;

        return Vector3.Angle(toTarget, fwd) < 1f;
    }

    bool isChasingToAttackIntervalElapsed()
    {
        // realtimeSinceStartup ignores Time.timeScale, so the interval keeps running during a
        // pause or slow-motion death.
        return (this.chasingToAttackInterval < Time.realtimeSinceStartup - this.chasingStartTime);
    }

    void rotateToTarget()
    {
        if (targetPC && !bForceMove)
        {
            // Speed 30 times a frame delta of about 0.033 gives a slerp step near 1, so the NPC
            // turns almost fully in one tick.
            this.Rotating(targetPC.transform, 30f);
        }
    }

    void Rotating(Transform target, float Speed)
    {
        Vector3 direction = target.position - transform.position;
        // Flattening the height keeps the NPC upright when the target stands above or below it.
        direction.y = 0;
        Quaternion rotation = Quaternion.LookRotation(direction, Vector3.up);
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * Speed);
    }

    public void DirectTurnToTarget()
    {
        if (targetPC != null && !bForceMove)
        {
            Vector3 direction = targetPC.transform.position - pawn.transform.position;
            direction.y = 0;
            this.pawn.gameObject.transform.rotation = Quaternion.LookRotation(direction.normalized, Vector3.up);
        }
    }

    private void OnFleeing()
    {

    }

    private void OnStandBy()
    {
        this.stopMove();
        // A dead target is dropped so standByTick does not return to a chase after it.
        if (targetPC && targetPC.pawn.getHP() <= 0)
            targetPC = null;
        StartCoroutine("standByTick");
    }

    [Obfuscation(Exclude = true)]
    IEnumerator standByTick()
    {
        if (targetable())
        {
            // prevState still holds the state before STANDBY, so the NPC resumes chasing,
            // attack-walking or attacking.
            this.changeState(prevState);
        }
        else
        {
            yield return new WaitForSeconds(0.3f);
            StartCoroutine("standByTick");
        }
    }

    private void OnHitted()
    {
        // Server-controlled NPCs show no local hit reaction.
        if (this.readyState == CALRERO.AI_STATE_READY.CONBYSERVER)
            return;

        ator.SetTrigger(Hash_tHit);

        // curAIState is already HITTED here, so this only sets bHittedSwitch, and the next
        // ATTACKREADY keeps its remaining ready time.
        resetAttackInterval();
        switch (prevState)
        {
            case AI_STATE.ATTACKWALK: StopCoroutine("attackWalkTick"); break;
            case AI_STATE.ATTACKREADY: StopCoroutine("monitoringTarget"); StopCoroutine("targetingTick"); break;
            case AI_STATE.ATTACKING: StopCoroutine("attackTick"); break;
            case AI_STATE.CHASING: StopCoroutine("chasingTick"); break;
        }

        // After a knock state the NPC recovers in 3 seconds, or plays the downed death animation
        // if HP is gone; a plain hit recovers in 1 second. For example, a 2.0 second ready time
        // started at t = 10, hit at 10.5 and recovered at 11.5 leaves 2.0 - 1.5 = 0.5.
        if (pawn.curState == CHAR_STATE.KNOCK_BACK || pawn.curState == CHAR_STATE.KNOCK_UP || pawn.curState == CHAR_STATE.KNOCK_DOWN)
        {
            if (pawn.stat.HP <= 0)
                pawn.bDownDyingAnim = true;
            else
                StartCoroutine(delayedChangeState(AI_STATE.ATTACKREADY, 3f));
        }
        else
        {
            StartCoroutine(delayedChangeState(AI_STATE.ATTACKREADY, 1f));
        }
    }

    private void OnDying()
    {
        if(nav != null)
            nav.Stop();
      

        // 강제 운동량 무효화
        this.bForceMove = false;

        // When this NPC's code has no pool slot, its agent is removed; pooled NPCs keep theirs for
        // reuse.
        if (ObjectPoolMgr.GetInstance().NPCPool && ObjectPoolMgr.GetInstance().NPCPool.FindNPCIndex(this.pawn.CODE) == -1)
        {
            this.nav.enabled = false;
            Destroy(this.nav);
        }



        StartCoroutine(OnDied(1f));

        // Frees a summon slot on the owner so ProcessRecallSkill can summon again once all summons
        // are dead.
        if (RecallOwner != null)
            RecallOwner.RecallNPCCount--;

        checkSlowDying();
    }

    private void checkSlowDying()
    {
        if (slowDieTimeScale > 0.0f && slowDieDuration > 0.0f)
        {
            GAME.GetInstance().IsBossDie = true;
            Time.timeScale = slowDieTimeScale;
            Camera.main.GetComponent<Thinksquirrel.Utilities.CameraShake>().CancelShake();
            GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>().BossdieFOV = 20f;
            // WaitForSeconds uses scaled time, so the real slow-motion length is kept. For
            // example, duration 2 and scale 0.25 give a wait of 0.5 scaled seconds, which takes 2
            // real seconds.
            StartCoroutine(endSlowDie(slowDieDuration * slowDieTimeScale));
        }
    }

    IEnumerator endSlowDie(float delay)
    {
        yield return new WaitForSeconds(delay);
        GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>().BossdieFOV = 0f;
        Time.timeScale = 1;
        // IsBossDie stays set only when this NPC is the scenario boss.
        if (GAME.GetInstance().GetComponent<MissionChecker>().ScenarioBoss != this.pawn)
        {
            GAME.GetInstance().IsBossDie = false;
        }

    }

    IEnumerator OnDied(float delay)
    {
        GameObject effect = null;

        // 나무몬스터인 경우
        if (ForTree)
        { 
            TreeEffect.SetActive(false);
            Transform tr = this.gameObject.GetComponent<Pawn>().transform;
            effect = ResManager.Instance.Load("effect/EF_BOSS_tma_deadeffect") as GameObject;
            effect.transform.position = tr.position;
            effect.transform.rotation = tr.rotation;
            effect.transform.parent = tr;
        }

        yield return new WaitForSeconds(delay);

        if (spawner)
        {
            spawner.notifyDie(this);
        }

        // 나무몬스터가 아닌 경우
        if(ForTree == false)
        {
            // A value of 5 or more in NPC column 4 loads a separate effect parented to the pawn.
            // Lower values take a pooled effect and hand it back to the pool right away.
            if (int.Parse(Data.GetInstance().NPC_Dic[this.pawn.CODE][4]) >= 5)
            {
                Transform tr = this.gameObject.GetComponent<Pawn>().transform;
                effect = ResManager.Instance.Load("effect/EF_BOSS_DEATH_S") as GameObject;
                effect.transform.position = tr.position;
                effect.transform.rotation = tr.rotation;
                effect.transform.parent = tr;
            }

            // 그 이외 몬스터인 경우 - 보스급 몬스터는 뒤지기 때문에 효과를 넣어줄 수 있지만 잡몹급은 풀링처리
            else
            {
                effect = ObjectPoolMgr.GetInstance().NPCDie_Pool.pop();
                effect.SetActive(true);

                effect.transform.position = this.gameObject.GetComponent<Pawn>().transform.position;
                effect.transform.rotation = this.gameObject.GetComponent<Pawn>().transform.rotation;

                ObjectPoolMgr.GetInstance().ReturnObjectPool(CALRERO.OBJPOOL_TYPE.NPC_DIE, effect);
            }
        }
    }

    public override void releaseAttackOverride()
    {
        // A mismatch means a newer skill has started since doAttack, so this release is ignored.
        if (this.UseSkillID == this.pawn.nUseSkillIndex)
        {
            // 애니메이션 끝나면 ATTACKED 오버라이드
            this.calcCurSkillID();
            this.superArmorDefence = this.DefaultSuperArmor;
            this.superArmorOffence = 0;
            if (readyState != AI_STATE_READY.CONBYSERVER)
            {
                this.changeState(AI_STATE.ATTACKREADY);

            }
        }
    }

    /// <summary>
    /// Unlike releaseAttackOverride, this always resets super armor and returns to ATTACKREADY,
    /// skipping the skill match check.
    /// </summary>
    public void forceReleaseAttack()
    {
        if (readyState == AI_STATE_READY.CONBYSERVER)
            return;

        this.superArmorDefence = this.DefaultSuperArmor;
        this.superArmorOffence = 0;
        this.changeState(AI_STATE.ATTACKREADY);

    }

    public override void goStateOverride(int newState)
    {

    }
    public override void validHit()
    {
        // A hit only counts while the agent is enabled; a forced move keeps its path.
        if (nav && nav.enabled)
        {
            if(!bForceMove)
                nav.Stop(true);
            this.changeState(AI_STATE.HITTED);
        }
    }


    private void resetChasingToAttackInterval()
    {
        // The first call after an attack starts the clock and draws an interval between
        // ATTACK_INTERVAL_MIN and ATTACK_INTERVAL_MAX. The switch stays set until doAttack clears
        // it.
        if (!bChasingToAttackSwitch)
        {
            this.chasingStartTime = Time.realtimeSinceStartup;

            this.chasingToAttackInterval = Random.Range(this.aiData.ATTACK_INTERVAL_MIN, this.aiData.ATTACK_INTERVAL_MAX);
            bChasingToAttackSwitch = true;
        }
        else
        {
            this.chasingToAttackInterval -= Time.realtimeSinceStartup - this.chasingStartTime;
            this.chasingToAttackInterval = Mathf.Clamp(this.attackReadyDur, 0, this.aiData.ATTACK_INTERVAL_MAX);
        }
    }

    private void resetAttackReadyDuration()
    {
        // A normal entry draws a new ready time. After a hit, the time already spent since
        // attackReadyStartTime is subtracted and the result clamped to between 0 and the maximum.
        if (!bHittedSwitch)
        {
            this.attackReadyStartTime = Time.realtimeSinceStartup;
            this.attackReadyDur = Random.Range(this.aiData.ATTACK_INTERVAL_MIN, this.aiData.ATTACK_INTERVAL_MAX);
        }
        else
        {
            this.attackReadyDur -= Time.realtimeSinceStartup - this.attackReadyStartTime;
            this.attackReadyDur = Mathf.Clamp(this.attackReadyDur, 0, this.aiData.ATTACK_INTERVAL_MAX);
            this.attackReadyStartTime = Time.realtimeSinceStartup;
            bHittedSwitch = false;
        }
    }

    public void resetAttackInterval()
    {
        // An NPC hit mid-attack drops back to ATTACKREADY at once; in other states only the switch
        // is set.
        bHittedSwitch = true;

        if (curAIState == AI_STATE.ATTACKING)
        {
            changeState(AI_STATE.ATTACKREADY);
        }

    }

    public void notifyResurrection(Controller targetController)
    {
        this.targetPC = targetController;
        
    }

    public void pauseAI()
    {
        // A dead pawn is neither paused nor resumed, so its animator and agent keep their speeds.
        if (this.pawn.curState == CHAR_STATE.DIE)
            return;

        bPaused = true;
        atorSpeedBackup = ator.speed;
        ator.speed = 0;
        if (nav != null)
        {
            navSpeedBackup = nav.speed;
            nav.speed = 0;
        }
    }

    public void resumeAI()
    {
        if (this.pawn.curState == CHAR_STATE.DIE)
            return;

        // Without an earlier pauseAI the backups still hold their defaults of 0, so resuming would
        // zero the speeds.
        bPaused = false;

        if (ator != null)
        {
            ator.speed = atorSpeedBackup;
        }
        if (nav != null)
        {
            nav.speed = navSpeedBackup;
        }

    }

    public void ProcessRecallSkill()
    {
        // Summons are skipped in battle party and while earlier summons are still alive.
        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY)
            return;

        if (RecallNPCCount != 0) // summoned mobs exist
            return;

        List<string> data = Data.GetInstance().SKILL_Dic[this.pawn.nUseSkillIndex];

        if (int.Parse(data[7]) != 4) // 스킬 Data에서 유형이 소환이 아니면 return
            return;

        // Skill columns 54 to 59 hold three pairs of summoned AI code and count. For example, i =
        // 1 reads the code from column 56 and the count from column 57.
        for (int i = 0; i < 3; i++)
        {
            if (int.Parse(data[54 + i * 2]) != 0) // 소환 결과물이 0 이 아닐경우
            {
                for (int j = 0; j < int.Parse(data[55 + i * 2]); j++)
                {
                    // Arrangement
                    GameObject NPCarrange = RecallAI(int.Parse(data[54 + i * 2]));
                    
                    // FindRandomPos with zeros uses its defaults: a ring 1 to 1.5 units away in
                    // any direction.
                    NPCarrange.transform.position = FindRandomPos(0, 0, 0);

                    // Effect
                    GameObject popparticle = ObjectPoolMgr.GetInstance().NPCRespawn_Pool.pop();
                    if (popparticle != null)
                    {
                        popparticle.transform.position = NPCarrange.transform.position;
                        popparticle.transform.rotation = NPCarrange.transform.rotation;
                        popparticle.transform.parent = NPCarrange.transform;
                        popparticle.SetActive(true);
                        // The spawn particle is parented to the summon and then handed back to the
                        // pool object.
                        ObjectPoolMgr.GetInstance().ReturnObjectPool(CALRERO.OBJPOOL_TYPE.NPC_SPAWN, popparticle);
                    }
                }
            }
        }
    }

    public GameObject RecallAI(int aiCode)
    {
        GameObject npc = null;
        // A pooled NPC is reused when its code has a pool slot; otherwise a new one is spawned.
        if(ObjectPoolMgr.GetInstance().NPCPool && ObjectPoolMgr.GetInstance().NPCPool.FindNPCIndex(aiCode) != -1)
            npc = ObjectPoolMgr.GetInstance().GetNPC(ObjectPoolMgr.GetInstance().NPCPool.FindNPCIndex(aiCode));
        else
            npc = Pawn.SpawnAI(aiCode);

        npc.SetActive(true);
        AIController npcAi = npc.GetComponent<AIController>();
        Pawn npcpawn = npc.GetComponent<Pawn>();

        npcAi.RecallOwner = this;

        // Stops the pawn's leftover coroutines from its previous life before its state is reset.
        npcpawn.StopAllCoroutines();

        npcAi.aiData.SIGHT_RADIUS = 1f;
        npcAi.ResetSightCollider();

        npcpawn.stat.HP = npcpawn.stat.HPMax;
        npcpawn.bDied = false;

        npcAi.initSkillData();
        npcAi.bSkillSetAtFirstChasing = true;

        npcAi.targetPC = null;
        npcpawn.changePawnState(CHAR_STATE.NORMAL);
        // Writing the states directly after changeState also moves a reused NPC that was DYING,
        // which changeState will not leave, into READY.
        npcAi.changeState(AI_STATE.SPAWNING);
        npcAi.curAIState = AI_STATE.READY;
        npcAi.prevState = AI_STATE.SPAWNING;

        // 소환된 npc hp 정보
        npcpawn.MakeHPGage(aiCode);

        // 스폰시 범위 재 검사
        npcAi.aiData.SIGHT_RADIUS = 20f;
        npcAi.aiData.ATTACK_WALK_RADIUS = 5f;
        npcAi.SetSightCollider();

        // The agent is enabled 0.2 seconds later, after the summon has been moved to its spawn
        // point.
        StartCoroutine(DelayActiveNav(npc));
        RecallNPCCount++;

        return npc;
        
    }

    IEnumerator DelayActiveNav(GameObject go)
    {
        yield return new WaitForSeconds(0.2f);
        go.GetComponent<NavMeshAgent>().enabled = true;
    }


    /// <summary>
    /// Zero arguments mean a ring of 1 to 1.5 units over 360 degrees. Each try adds a random offset
    /// shorter than the outer radius to the current pos, so tries build on the previous one rather
    /// than on the NPC's position. A try is accepted when it lies strictly inside the ring, within
    /// the angle, and a line from 3 units above to 3 below hits the mask.
    /// </summary>
    public Vector3 FindRandomPos(float Inradius = 0, float OutRadius = 0, float angle = 0)
    {
        Vector3 pos = this.gameObject.transform.position;
        float TweenRadius = 1.0f;
        float TweenMaxRadius = 1.5f;
        float Tweenangle = 360.0f;

        float ContValue_X, ContValue_Z;
        float distance = 0;
        float tempangle = 0;

        bool Trigger = true;
        int errorcount = 0;

        if (Inradius != 0) { TweenRadius = Inradius; }
        if (angle != 0) { Tweenangle = angle; }
        if (OutRadius != 0) { TweenMaxRadius = OutRadius; }

        do
        {
            errorcount++;

            // On the hundredth try pos restarts from the NPC's position and the loop ends after
            // this pass, so the result is that position plus one last offset.
            if (errorcount == 100)
            {
                Trigger = false;
                pos = this.gameObject.transform.position;
            }

            Vector2 RandomPos = Random.insideUnitCircle * Random.Range(TweenRadius, TweenMaxRadius);

            ContValue_X = RandomPos.x;
            ContValue_Z = RandomPos.y;

            pos = new Vector3(pos.x + ContValue_X, pos.y, pos.z + ContValue_Z);
            RaycastHit raycast;
            distance = Vector3.Distance(this.gameObject.transform.position, pos);

            if (distance > TweenRadius && distance < TweenMaxRadius)
            {
                tempangle = ContAngle(this.gameObject.transform.forward, pos - this.gameObject.transform.position);
                // An angle within half the span of 0 or of 360 passes, so the default 360 accepts
                // every direction.
                if (tempangle <= Tweenangle / 2 || tempangle >= (360 - Tweenangle / 2))
                {
                    if (Physics.Linecast(pos + new Vector3(0, 3, 0), pos - new Vector3(0, 3, 0), out raycast, 65536))
                    {
                        pos = new Vector3(pos.x, pos.y, pos.z);
                        Trigger = false;
                    }
                }
            }
        } while (Trigger);

        return pos;
    }

    /// <summary>
    /// Tweens from the current scale to one scaled by upsize percent over 3 seconds. For example,
    /// upsize 20 gives 1.2 times the scale when growing and 0.8 times when shrinking.
    /// </summary>
    public void DelayScaleChange(float upsize, bool bUp)
    {
        TweenScale npc = this.gameObject.GetComponent<TweenScale>();
        if (npc == null) //없을 경우
        {
            npc = this.gameObject.AddComponent<TweenScale>();
        }
        npc.from = this.gameObject.transform.localScale;
        if (bUp == true)
            npc.to = this.gameObject.transform.localScale * (1.0f + (upsize / 100.0f));
        else
            npc.to = this.gameObject.transform.localScale * (1.0f - (upsize / 100.0f));
        npc.duration = 3f;
        npc.PlayForward();
    }

    public void Disappear()
    {
        // 소환 패턴 : 소환하고 , 지점을 이동한다.
        GameObject summonEffect = ResManager.Instance.Load("effect/EF_Npc_spawn") as GameObject;
        summonEffect.transform.position = this.gameObject.transform.position;
        summonEffect.transform.rotation = this.gameObject.transform.rotation;
        summonEffect.SetActive(true);
        Destroy(summonEffect, 3f);

        // Moves the pawn to a ring 7 to 8 units away; both spawn effects are destroyed after 3
        // seconds.
        this.pawn.gameObject.transform.position = FindRandomPos(7, 8f);

        GameObject DisappearEffect = ResManager.Instance.Load("effect/EF_Npc_spawn") as GameObject;
        DisappearEffect.transform.position = this.gameObject.transform.position;
        DisappearEffect.transform.rotation = this.gameObject.transform.rotation;
        DisappearEffect.SetActive(true);
        Destroy(DisappearEffect,3);
    }

    public void RadiusAttackPositionUpdate()
    {
        if (this.targetPC != null)
            RadiusAttackPosition = this.targetPC.transform.position;
    }

    public void AttackRotateStart(float RSpeed)
    {
        bAttackRotateSpeed = RSpeed;
    }

    public void AttackRotateEnd()
    {
        bAttackRotateSpeed = 0f;
    }

    public void PlayDeadSound()
    {
        List<string> data = Data.GetInstance().NPC_Dic[this.pawn.CODE];
        SoundManager.GetInstance().DeadSoundPlay(data[28], this.gameObject.transform);
    }

    //------------------------------------------------
    // For scScenario - call by reference
    //------------------------------------------------
    public void walkTo(Vector3 targetPos)
    {
        ator.SetBool(Hash_bWalk, true);
        this.moveTo(targetPos, WALK_SPEED);
    }

    /// <summary>
    /// A target more than 90 degrees off the current facing makes the pawn face it at once, so it
    /// does not turn around while running. It then warps to the server's position before running
    /// on.
    /// </summary>
    public void WarpAndRunTo(Vector3 curPos, Vector3 targetPos)
    {
        if (nav != null && nav.enabled)
        {
            float angle = Vector3.Angle(targetPos - this.pawn.transform.position, this.pawn.transform.forward);
            if (angle > 90f)
            {
                Vector3 dir;
                dir = targetPos - this.pawn.transform.position;
                dir.y = 0;
                dir = dir.normalized;
                this.pawn.transform.forward = dir;
            }

            nav.Warp(curPos);
            runTo(targetPos);
        }
    }

    public void runTo(Vector3 targetPos)
    {
        if (nav != null && nav.enabled)
        {
            // Already running, only the destination changes: the speed and moveTo's checks are
            // left as they are.
            if (!ator.GetBool(Hash_bRun))
            {
                ator.SetBool(Hash_bRun, true);
                this.moveTo(targetPos, RUN_SPEED);
            }
            else
            {
                nav.destination = targetPos;
            }
        }
    }

    public void instantStop()
    {
        this.stopMove();
    }

    public void OnScInstantStop(Vector3 newPos)
    {
        // Knock back and knock up are left to finish rather than being cut off by a server stop.
        if (this.pawn.curState != CHAR_STATE.KNOCK_BACK && this.pawn.curState != CHAR_STATE.KNOCK_UP)
        {
            this.stopMove(newPos);
        }
    }

    public void OnScNpcSkill(scNpcSkill scData, PlayerController targetpc)
    {
        // Faces the target on the flat plane and attacks at once with the server's skill, skipping
        // the chase-to-attack interval.
        this.targetPC = targetpc;
        if (targetPC)
        {
            Vector3 dir = targetPC.gameObject.transform.position - this.pawn.gameObject.transform.position;
            dir.y = 0;
            dir = dir.normalized;
            this.pawn.gameObject.transform.forward = dir;
        }

        this.pawn.SetSkillIndex(scData.SkillID, 1);

        doAttack();
    }

    public void SimHit(Pawn attackerPawn, int attackType, float pushDistance, int damage, int isSuperArmored, int isCritical)
    {
        // Type 1 is passed on to HitProc as type 0.
        if (attackType == 1)
            attackType = 0;

        this.gameObject.GetComponentInChildren<HitProc>().Hit(0, attackerPawn.gameObject, (ATTACK)attackType, pushDistance, 0, true, damage, 0, isSuperArmored, isCritical, -1, 0);

    }

}
