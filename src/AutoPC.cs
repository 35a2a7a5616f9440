/*
 * Runs a player character on autopilot, as a state machine that changeState drives through READY,
 * ENABLING, MOVING, CHASING, ATTACKING, WAITING, WAITING_GATE and DISABLING, turning the
 * NavMeshAgent on or off for each state. A trigger sphere added in Awake gathers enemies, chests
 * and opposing players into targetList. getTarget picks the nearest valid one, and decideState
 * chooses attacking, chasing, gate waiting or walking the PCPathNode chain. Timed work runs in
 * coroutines that start themselves again by string name, so StopCoroutine by the same name can
 * cancel them. User input pauses auto, and delayedEnabling restores prevState once the move,
 * attack and skill flags are all clear.
 */
using CALRERO;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class AutoPC : MonoBehaviour
{
    public const float MOVE_SPEED = 8.2f;

    /// <summary>
    /// Each character code has two ranges. decideState uses the plain radius to start attacking,
    /// and AttackingTick uses the _A radius to keep attacking. For code 1, a target at 3.5 is too
    /// far to begin an attack from chasing, but once attacking it is kept, because 3.5 &lt;= 4.0.
    /// </summary>
    public const float PC1_ATTACK_RADIUS = 3.2f;
    public const float PC1_ATTACK_RADIUS_A = 4.0f;
    public const float PC2_ATTACK_RADIUS = 2.4f;
    public const float PC2_ATTACK_RADIUS_A = 3.2f;
    public const float PC3_ATTACK_RADIUS = 5.4f;
    public const float PC3_ATTACK_RADIUS_A = 6.0f;
    /// <summary>
    /// Radius of the trigger sphere that collects targets. OnArrival can override it per path node
    /// through SightRadius.
    /// </summary>
    public const float SIGHT_RADIUS = 15f;
    public const float SIGHT_RADIUS_BATTLE_PARTY = 50f;

    public const float GATE_CHECK_TICK = 0.2f;
    /// <summary>
    /// Multiplies the current clip length on ATTACK_UP to get the delay before auto resumes. For
    /// code 1, a 1.2 s clip gives 1.2 * 0.75 = 0.9 s.
    /// </summary>
    float attackAnimMul = 0;
    const float PC1_ATTACK_ANIM_MUL = 0.75f;
    const float PC2_ATTACK_ANIM_MUL = 0.3f;
    const float PC3_ATTACK_ANIM_MUL = 0.3f;
    /// <summary>
    /// Extra seconds added to most attack and skill waits. initAutoPC sets it to 0.2 in party
    /// battle and 0 elsewhere, so the base 0.6 s attack retry becomes 0.8 s in party battle.
    /// </summary>
    float PVP_INTERVAL = 0;

    /// <summary>
    /// ChasingTick and delayedMoveTo poll at this 0.05 s interval.
    /// </summary>
    public const float CHASING_TICK_INTERVAL = 0.05f;
    public const float ATTACKING_TICK_INTERVAL = 0.6f;
    public const float ATTACKING_TICK_INTERVAL2 = 0.2f;
    public const float ATTACKING_TICK_INTERVAL_FORSKILL = 1.0f;

    /// <summary>
    /// Animator parameter ids, hashed once so SetBool and GetBool avoid string lookups every tick.
    /// </summary>
    int Hash_tStartSkill = Animator.StringToHash("tStartSkill");
    int Hash_bMove = Animator.StringToHash("bMove");

    /// <summary>
    /// bUseAuto means auto is running now. prevUseAuto marks that auto was on when the user took
    /// over and should come back once their input ends.
    /// </summary>
    public bool bUseAuto = false;
    public bool prevUseAuto = false;
    public PlayerController pc = null;
    public List<GameObject> targetList = new List<GameObject>();
    public PCPathNode targetPathNode = null;
    public PCPathNode curPathNode = null;
    SphereCollider sightCollider = null;
    /// <summary>
    /// Filled by checkPC from the pawn's CODE. Codes other than 1 to 3 leave these at their
    /// previous values, which start at 0.
    /// </summary>
    public float attackRadius = 0f;
    public float attackRadius_A = 0f;   //  자동플레이용 일반 공격 공격범위 추가
    public float moveSpeed = 0;
    /// <summary>
    /// moveSpeed after UpdateMoveSpeed applies the movement debuff. moveTo copies it into
    /// nav.speed.
    /// </summary>
    public float CurrentmoveSpeed = 0;

    /// <summary>
    /// prevState is the state that delayedEnabling returns to after the user stops interfering.
    /// </summary>
    public AUTO_PC_STATE state = AUTO_PC_STATE.READY;
    public AUTO_PC_STATE prevState = AUTO_PC_STATE.READY;

    public NavMeshAgent nav = null;
    public GameObject targetNPC = null;

    public bool bDebug = false;
    /// <summary>
    /// While any of these three user flags is true, delayedEnabling and skillMonitoringTick do not
    /// restore auto.
    /// </summary>
    public bool bUserMoveInAuto = false;
    public bool bUserAttackInAuto = false;
    public bool bUserSkillInAuto = false;
    /// <summary>
    /// When bDisabledByCutScene is set, enableAuto only records the request in bEnablingByCutScene
    /// instead of changing state.
    /// </summary>
    public bool bDisabledByCutScene = false;
    public bool bEnablingByCutScene = false;
    public bool bSkillInAuto = false;
    AutoSkillPC AutoSkill = null;

    public bool bUseSkillSendNet = false;
    /// <summary>
    /// Middle-range skills are used only inside the band 6 &lt; distance &lt;= 8 (see
    /// isInAttackRadius).
    /// </summary>
    public float attackRadius_MAX_M = 8f;                   //  최대 사거리
    public float attackRadius_LOW_M = 6f;                   //  최소 사거리

    /// <summary>
    /// Counts AttackingTick passes in a row that found pc.bDoingSkill set. It is used to clear a
    /// character stuck in a skill state.
    /// </summary>
    int attackloopcheck = 0;

    void Update()
    {
        // In party battle, the position is sent every frame while auto is on, in addition to the
        // start and stop messages from moveTo and stopMove.
        if (bUseAuto && GAME.GetInstance().playMode == PLAY_MODE.BATTLE && GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY &&
            GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            NetClient.GetInstance().SendPos(false);
        }
    }

    public void UpdateMoveSpeed()
    {
        // MoveDebuff is a percentage with a floor of -60. With moveSpeed 8, a debuff of -80 is
        // clamped to -60, giving 8 + 8 * -0.6 = 3.2. A value of +20 is not clamped and gives 9.6.
        float clampMD = 0;

        if(pc.MoveDebuff < -60f)
        {
            clampMD = -60f;
        }
        else
        {
            clampMD = pc.MoveDebuff;
        }
       
        if (clampMD != 0)
        {
            CurrentmoveSpeed = moveSpeed + (moveSpeed * (clampMD / 100));
        }
        else
        {
            CurrentmoveSpeed = moveSpeed;
        }

        // Needs nav to be assigned, which Start does. Calling this before Start or without a
        // NavMeshAgent fails here.
        nav.speed = CurrentmoveSpeed;



    }

    /// <summary>
    /// option is passed only to OnWaiting, as the delay before moving on. Other states ignore it.
    /// </summary>
    public void changeState(AUTO_PC_STATE newState, float option = 0f)
    {
        prevState = state;
        state = newState;

        // Leaving ATTACKING always cancels the attack in progress. This includes ATTACKING to
        // ATTACKING, which cancels and then restarts AttackingTick through OnAttacking.
        if (prevState == AUTO_PC_STATE.ATTACKING)
        {
            pc.CancelAttack(false, true);
        }

        // Chasing and path moving need the agent on. Attacking and disabling turn it off so the
        // agent does not fight the attack animation. READY leaves the agent as it is.
        switch (state)
        {
            case AUTO_PC_STATE.READY:
                OnReady();
                break;
            case AUTO_PC_STATE.ENABLING:
                SetNav(true);
                OnEnabling();
                break;
            case AUTO_PC_STATE.MOVING:
                SetNav(true);
                OnMoving();
                break;
            case AUTO_PC_STATE.CHASING:
                SetNav(true);
                OnChaising();
                break;
            case AUTO_PC_STATE.ATTACKING:
                SetNav(false);
                OnAttacking();
                break;
            case AUTO_PC_STATE.WAITING:
                SetNav(true);
                OnWaiting(option);
                break;
            case AUTO_PC_STATE.DISABLING:
                SetNav(false);
                OnDisabling();
                break;
            case AUTO_PC_STATE.WAITING_GATE:
                SetNav(true);
                OnWaitingGate();
                break;

        }
    }
    /// <summary>
    /// Does nothing when nav is null, so changeState can run before Start has found the agent.
    /// </summary>
    void SetNav(bool bEnable)
    {
        if (nav == null)
            return;


        if (bEnable == nav.enabled) return;
        nav.enabled = bEnable;
    }
    /// <summary>
    /// If the top clip on layer 0 is an attack clip, waits for its full length and clears the
    /// character state before switching. Otherwise it switches in the same frame.
    /// </summary>
    IEnumerator delayedChangeState(AUTO_PC_STATE newState)
    {
        AnimationInfo info = pc.ator.GetCurrentAnimationClipState(0)[0];
        if (info.clip.name.Contains("attack"))
        {
            yield return new WaitForSeconds(info.clip.length);
            pc.ClearAllState();
        }


        changeState(newState, 0f);
    }

    /// <summary>
    /// Called from Awake, so the sight sphere exists before any trigger callback. It is a trigger
    /// so that only OnTriggerEnter and OnTriggerExit report what comes into sight.
    /// </summary>
    void initAutoPC()
    {
        sightCollider = gameObject.AddComponent<SphereCollider>();

        if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
        {
            sightCollider.radius = SIGHT_RADIUS_BATTLE_PARTY;
            PVP_INTERVAL = 0.2f;
        }
        else
        {
            sightCollider.radius = SIGHT_RADIUS;
            PVP_INTERVAL = 0.0f;
        }
        sightCollider.isTrigger = true;

        AutoSkill = gameObject.GetComponent<AutoSkillPC>();

        // Started directly rather than by name, so the StopCoroutine calls that use names do not
        // cancel it.
        StartCoroutine(checkPC());
    }

    /// <summary>
    /// Waits 0.1 s before reading pc.pawn.CODE, then sets the ranges, animation multiplier and base
    /// speed for that code. Last, it points targetPathNode at the nearest path node.
    /// refreshFindPath reruns the whole sequence.
    /// </summary>
    IEnumerator checkPC()
    {
        yield return new WaitForSeconds(0.1f);

        if (pc.pawn.CODE == 1)
        {
            attackRadius = PC1_ATTACK_RADIUS;
            attackRadius_A = PC1_ATTACK_RADIUS_A;
            attackAnimMul = PC1_ATTACK_ANIM_MUL;
            moveSpeed = pc.fPC1MoveSpeed;
        }
        else if (pc.pawn.CODE == 2)
        {
            attackRadius = PC2_ATTACK_RADIUS;
            attackRadius_A = PC2_ATTACK_RADIUS_A;
            attackAnimMul = PC2_ATTACK_ANIM_MUL;
            moveSpeed = pc.fPC2MoveSpeed;
        }
        else if (pc.pawn.CODE == 3)
        {
            attackRadius = PC3_ATTACK_RADIUS;
            attackRadius_A = PC3_ATTACK_RADIUS_A;
            attackAnimMul = PC3_ATTACK_ANIM_MUL;
            moveSpeed = pc.fPC3MoveSpeed;
        }

        CurrentmoveSpeed = moveSpeed;

        // Walking resumes from whichever node is nearest now, not from where the chain was left.
        targetPathNode = findPathNodeByNear();
    }

    public void refreshFindPath()
    {
        StartCoroutine(checkPC());
    }

    void OnReady()
    {
    }

    /// <summary>
    /// Advances to the node after the current one. For a local pawn that is not a data pawn, it
    /// leaves with the agent off and bUseAuto unchanged if there is no UI control, the auto-off
    /// indicator is enabled, or the mission has ended.
    /// </summary>
    void OnEnabling()
    {
        if (curPathNode != null)
            targetPathNode = curPathNode.nextPN;

        if (!gameObject.GetComponent<Pawn>().bNetPlayer && !gameObject.GetComponent<Pawn>().bDataPawn) // 튜토리얼에서는 인터페이스 켜지지 않기 때문에 예외 처리
        {

            if (pc.pawn.PlayerUi.UIControl == null)
            {
                SetNav(false);
                return;
            }
            else if (pc.pawn.PlayerUi.UIControl != null && pc.pawn.PlayerUi.AutoOff.enabled)
            {
                SetNav(false);
                return;
            }
            else if (GAME.GetInstance().missionChecker.bMissionEnd)
            {
                SetNav(false);
                return;
            }
        }

        // bUseAuto is set here and not in enableAuto, so an aborted enable leaves auto off.
        bUseAuto = true;
        calcTarget();
        decideState();
    }

    /// <summary>
    /// Order of checks: a target wins over a closed gate, and a closed gate wins over walking. The
    /// attack test reads as melee range, or (middle band and a usable middle skill and a target
    /// that is not a chest), or already casting. 99 is the value the code treats as no usable
    /// skill.
    /// </summary>
    void decideState()
    {
        if (!bUseAuto) 
            return;

        if (targetNPC)
        {
            // Turns to face the target when it lies 45 degrees or more off the forward direction,
            // before the range checks.
            if (!isInAttackAngle())
            {
                gameObject.transform.forward = targetNPC.transform.position - pc.pawn.transform.position;
            }
            //  근접 스킬로 공격
            if (isInAttackRadius(bForattack: false, bMiddleRangeAttack: false) ||
                //  원거리 스킬 사용조건 (1.공격범위, 2.원거리 스킬 사용가능, 3.개체가 몬스터)
                isInAttackRadius(bForattack: true, bMiddleRangeAttack: true) && AutoSkill.GetUsableMiddleRangeSKillBtnIndex() != 99 && targetNPC.GetComponentInChildren<ChestManager>() == null || pc.bDoingSkill)
                changeState(AUTO_PC_STATE.ATTACKING, 0f);
            else
                changeState(AUTO_PC_STATE.CHASING, 0f);
        }
        else if (curPathNode && curPathNode.gateManager && !curPathNode.gateManager.isOpened)
        {
            changeState(AUTO_PC_STATE.WAITING_GATE, 0f);
        }
        else
        {
            changeState(AUTO_PC_STATE.MOVING, 0f);
        }
    }

    /// <summary>
    /// When auto is turned off during a gate wait, the target node is pointed back at the current
    /// node.
    /// </summary>
    void OnDisabling()
    {
        if (prevState == AUTO_PC_STATE.WAITING_GATE)
        {
            targetPathNode = curPathNode;
        }

        stopMove();

        // These names match coroutines started with StartCoroutine(string). Unity stops only
        // string-started coroutines by name, so each loop must keep being started that way.
        StopCoroutine("delayedMoveToPN");
        StopCoroutine("AttackingTick");
        StopCoroutine("ChasingTick");
        StopCoroutine("CoCheckGateTick");

        bUseAuto = false;
    }


    /// <summary>
    /// Scans every PCPathNode in the scene and returns the nearest one. Returns null when none
    /// exist or all are 100000 units away or more.
    /// </summary>
    PCPathNode findPathNodeByNear()
    {
        float minDist = 100000f;
        PCPathNode minPN = null;

        PCPathNode[] pcpnArr = FindObjectsOfType(typeof(PCPathNode)) as PCPathNode[];

        foreach (PCPathNode pcpn in pcpnArr)
        {
            float curDist = Vector3.Distance(transform.position, pcpn.transform.position);

            if (curDist < minDist)
            {
                minDist = curDist;
                minPN = pcpn;
            }
        }

        return minPN;
    }

    void OnMoving()
    {
        moveToPN();
    }

    /// <summary>
    /// Cancels any pending resume along the path, heads toward the target, and restarts the chase
    /// poll so only one chase loop runs.
    /// </summary>
    void OnChaising()
    {
        StopCoroutine("delayedMoveToPN");
        moveToTarget();

        StopCoroutine("ChasingTick");
        StartCoroutine("ChasingTick");
    }

    [Obfuscation(Exclude = true)]
    IEnumerator ChasingTick()
    {
        // Runs once per 0.05 s and schedules the next run itself. It stops when auto has moved to
        // DISABLING, or when a branch hands control to decideState or ATTACKING.
        yield return new WaitForSeconds(CHASING_TICK_INTERVAL);

        if (state == AUTO_PC_STATE.DISABLING)
            yield break;

        // A deactivated target is dropped and a new one chosen before anything else is checked.
        if (targetNPC && !targetNPC.activeSelf)
        {
            GameObject target = targetNPC;
            targetNPC = null;
            removeTarget(target);
            calcTarget();
            decideState();
        }
        else
        {
            if (isInAttackRadius(bForattack: false, bMiddleRangeAttack: false) ||
                isInAttackRadius(bForattack: true, bMiddleRangeAttack: true) && AutoSkill.GetUsableMiddleRangeSKillBtnIndex() != 99 && targetNPC.GetComponentInChildren<ChestManager>() == null)
            {
                // The target is in range but already in the DIE state, so it picks again instead
                // of attacking a corpse.
                if (targetNPC && targetNPC.GetComponent<Pawn>() && targetNPC.GetComponent<Pawn>().curState == CHAR_STATE.DIE)
                {
                    calcTarget();
                    decideState();
                }
                else
                    changeState(AUTO_PC_STATE.ATTACKING, 0f);
            }
            else
            {
                //  몬스터 즉사하거나 자동 재타겟팅 중이면 CHASING 불가능 하므로 체크
                if (targetNPC != null && targetNPC.GetComponentInChildren<ChestManager>() != null)
                {
                    // Chests are re-evaluated on every chase tick, so a nearer creature can
                    // replace a chest target.
                    calcTarget();
                }
                moveToTarget();

                // Re-arms the loop by name so OnDisabling and OnChaising can stop it.
                StopCoroutine("ChasingTick");
                StartCoroutine("ChasingTick");
            }
        }
    }

    /// <summary>
    /// Stops movement and any middle-skill poll, then starts a single fresh AttackingTick.
    /// </summary>
    public void OnAttacking()
    {
        stopMove();
        StopCoroutine("CheckMiddleRangeSkill");
        StopCoroutine("AttackingTick");
        StartCoroutine("AttackingTick");
    }

    [Obfuscation(Exclude = true)]
    IEnumerator AttackingTick()
    {
        // Each run takes the first matching branch in priority order. A branch either waits and
        // restarts itself, or hands control to decideState or CheckMiddleRangeSkill. When bUseAuto
        // is false the loop simply ends.
        if (bUseAuto)
        {
            // While a skill is being sent over the network, it only waits and retries: 0.6 s, or
            // 0.8 s in party battle.
            if (bUseSkillSendNet)
            {
                yield return new WaitForSeconds(ATTACKING_TICK_INTERVAL + PVP_INTERVAL);
                StartCoroutine("AttackingTick");
            }
            else if (targetNPC && !targetNPC.activeSelf)
            {
                GameObject target = targetNPC;
                targetNPC = null;
                removeTarget(target);
                calcTarget();
                decideState();
            }
            else if (targetNPC && targetNPC.GetComponent<Pawn>() && targetNPC.GetComponent<Pawn>().stat.getHPPer() == 0)
            {
                if (pc.bDoingSkill)
                {
                    yield return new WaitForSeconds(0.2f + PVP_INTERVAL);
                    StartCoroutine("AttackingTick");
                }
                else
                {
                    targetNPC.GetComponent<Pawn>().checkDie();
                    calcTarget();
                    decideState();
                }
            }
            else if (pc.GetComponent<Pawn>().curState == CHAR_STATE.STUN ||
                pc.GetComponent<Pawn>().curState == CHAR_STATE.KNOCK_BACK ||
                pc.GetComponent<Pawn>().curState == CHAR_STATE.KNOCK_UP)
            {
                pc.CancelAttack(false, true);
                yield return new WaitForSeconds(ATTACKING_TICK_INTERVAL + PVP_INTERVAL);
                StartCoroutine("AttackingTick");
            }
            else if (pc.BreakSync && pc.coroutineCount != 0)
            {
                pc.CancelAttack(false, true);
                yield return new WaitForSeconds(ATTACKING_TICK_INTERVAL + PVP_INTERVAL);
                StartCoroutine("AttackingTick");
            }
            //  원거리 스킬 (타겟이 몬스터 경우만 사용)
            else if (gameObject && AutoSkill.GetUsableMiddleRangeSKillBtnIndex() != 99 && targetNPC && targetNPC.GetComponentInChildren<ChestManager>() == null && isInAttackRadius(bForattack: true, bMiddleRangeAttack: true))
            {
                int skillindex = AutoSkill.GetUsableMiddleRangeSKillBtnIndex();

                //  플레이어가 시전하는 방향으로 회전 (시뮬레이션 버전과 개념이 다름)
                if (skillindex != 99)
                {
                    // The height difference is removed so the character only turns around the
                    // vertical axis. A zero vector is skipped because it has no direction to look
                    // along.
                    Vector3 Targetdirection = (targetNPC.transform.position - gameObject.transform.position);
                    Targetdirection.y = 0F;

                    if (Targetdirection != Vector3.zero)
                    {
                        gameObject.transform.rotation = Quaternion.LookRotation(Targetdirection, Vector3.up);
                    }

                    pc.DoSkill(skillindex);
                }

                StartCoroutine("CheckMiddleRangeSkill");
            }
            else if (pc.bDoingSkill)
            {
                yield return new WaitForSeconds(0.2f + PVP_INTERVAL);

                //  수정(2016.4.18) 캐릭터들이 자동공격 도중 랙 현상으로 타겟 잡힘 현상이 일어나서 이동하지 않는 현상해결
                if (pc.CurrentAnimationIsAttackable() && pc.ator.GetBool(Hash_tStartSkill) == false && attackloopcheck > 0)
                {
                    attackloopcheck = 0;
                    pc.ClearAllState();
                }
                else
                {
                    attackloopcheck += 1;
                }
                StartCoroutine("AttackingTick");
            }
            else if (!isInAttackRadius(bForattack: true, bMiddleRangeAttack: false) || !isInAttackAngle() ||
                (targetNPC != null && targetNPC.GetComponentInChildren<ChestManager>() != null && targetNPC.GetComponentInChildren<ChestManager>().IsDestroy == true))
            {
                if (pc.bDoingSkill || pc.ator.GetBool(Hash_tStartSkill))
                {
                    yield return new WaitForSeconds(0.2f + PVP_INTERVAL);
                    StartCoroutine("AttackingTick");
                }
                else
                {
                    if (GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL) //  튜토리얼이 아닐 경우 (2016.04.07 어택시 타겟 재설정시에 섬세히 가지못함 튜토리얼 대신하여 추가)
                        calcTarget();
                    decideState();
                }
            }
            else if (GetTargetStateNoAttackable(targetNPC))
            {
                pc.CancelAttack(false, true);
                yield return new WaitForSeconds(ATTACKING_TICK_INTERVAL + PVP_INTERVAL);
                calcTarget();
                StartCoroutine("AttackingTick");
            }
            else if (targetNPC == null && targetList.Count != 0)
            {
                pc.CancelAttack(false, true);
                yield return new WaitForSeconds(ATTACKING_TICK_INTERVAL + PVP_INTERVAL);
                calcTarget();
                StartCoroutine("AttackingTick");
            }
            else if (targetNPC == null && targetList.Count == 0)
            {
                if (pc.bDoingSkill)
                {
                    yield return new WaitForSeconds(0.2f + PVP_INTERVAL);
                    StartCoroutine("AttackingTick");
                }
                else
                {
                    pc.CancelAttack(false, true);
                    calcTarget();
                    decideState();
                }
            }
            else
            {
                int skillindex = AutoSkill.GetUsableBtnIndex();

                if (skillindex != 99 && targetNPC.GetComponentInChildren<ChestManager>() == null)
                {
                    pc.DoSkill(skillindex);
                }
                else if (!pc.bEndlessAttack && !pc.bDoingSkill)
                {
                    pc.DoAttack(false, true, false);
                }

                yield return new WaitForSeconds(0.2f);

                AnimationInfo info = pc.ator.GetCurrentAnimationClipState(0)[0];
                if (info.clip.name.Contains("idle") && !pc.ator.IsInTransition(0))
                {
                    skillindex = AutoSkill.GetUsableBtnIndex();

                    if (skillindex != 99 && targetNPC.GetComponentInChildren<ChestManager>() == null)
                    {
                        pc.DoSkill(skillindex);
                    }
                    else if (!pc.bDoingSkill)
                    {
                        pc.DoAttack(false, true, false);
                    }
                    yield return new WaitForSeconds(0.2f);
                    
                }

                StartCoroutine("AttackingTick");
            }
        }
    }

    /// <summary>
    /// Polls every 0.3 s until the pawn's nUseSkillIndex returns to 0, then resumes AttackingTick.
    /// </summary>
    IEnumerator CheckMiddleRangeSkill()
    {
        yield return new WaitForSeconds(0.3f);
        if (pc.GetComponent<Pawn>().nUseSkillIndex == 0)
            StartCoroutine("AttackingTick");
        else
            StartCoroutine("CheckMiddleRangeSkill");
    }

    //  KnockBack , KnockUp 판단을 별도로 하는이유는 Attacking Animation State 에서 같이 처리시 문제가 다른 문제가 있음
    bool GetTargetStateNoAttackable(GameObject targetNPC)
    {
        if (targetNPC == null)
            return false;

        Pawn TargetNPCPawn = targetNPC.GetComponent<Pawn>();

        if (TargetNPCPawn == null)
            return false;

        if (TargetNPCPawn.curState == CHAR_STATE.KNOCK_UP ||
            TargetNPCPawn.curState== CHAR_STATE.KNOCK_BACK ||
            TargetNPCPawn.curState == CHAR_STATE.STAND_UP ||
            TargetNPCPawn.curState == CHAR_STATE.IMMORTAL)
            return true;


        return false;
    }

    /// <summary>
    /// With a duration of 0 the character stays stopped until another event, such as a target
    /// entering sight, changes state.
    /// </summary>
    void OnWaiting(float duration)
    {
        stopMove();
        if (duration > 0)
        {
            StartCoroutine("delayedMoveToPN", duration);
        }
    }

    /// <summary>
    /// Stops and polls the gate every GATE_CHECK_TICK. This needs curPathNode to be set.
    /// </summary>
    void OnWaitingGate()
    {
        stopMove();
        StartCoroutine("CoCheckGateTick");
    }

    /// <summary>
    /// Skips pawns on the same team unless the team type is ALL_ENEMY. Adds each object only once
    /// and gives its AIController a back-reference to this component.
    /// </summary>
    public void addTarget(GameObject target)
    {
        if (target.GetComponent<Pawn>() &&
            target.GetComponent<Pawn>().teamType == pc.GetComponent<Pawn>().teamType && pc.GetComponent<Pawn>().teamType != TEAM_TYPE.ALL_ENEMY)
            return;

        if (!isInTargetList(target))
        {
            AIController ai = target.GetComponent<AIController>();

            if (ai)
            {
                ai.autoPC = this;
            }

            targetList.Add(target);
        }
    }

    bool isInTargetList(GameObject target)
    {
        foreach (GameObject go in targetList)
        {
            if (go == target)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Removing a target while attacking restarts the attack loop, so it sees the changed list at
    /// once.
    /// </summary>
    void removeTarget(GameObject target)
    {
        targetList.Remove(target);

        if (state == AUTO_PC_STATE.ATTACKING)
        {
            pc.CancelAttack(false, true);
            OnAttacking();
        }
    }

    /// <summary>
    /// In 1vs1 bot battles, only the data pawn accepts auto changes. In expedition and master modes
    /// the local player's choice is also stored on ExpeditionMgr.
    /// </summary>
    public void setAuto(bool bAuto)
    {
        if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT && !pc.pawn.bDataPawn)
            return;

        if (GAME.GetInstance().playMode == PLAY_MODE.EXPEDITION ||
            GAME.GetInstance().playMode == PLAY_MODE.LOAD_OF_MASTER)
        {
            if (pc.pawn.bDataPawn == false)
            {
                ExpeditionMgr.GetInstance().buseAuto = bAuto;
            }
        }

        if (bAuto)
        {
            enableAuto();
        }
        else
        {
            disableAuto(true);
        }
    }

    /// <summary>
    /// Always goes through ENABLING, which checks the UI and the mission before bUseAuto is set.
    /// </summary>
    void enableAuto()
    {
        if (!bDisabledByCutScene)
        {
            changeState(AUTO_PC_STATE.ENABLING, 0f);
        }
        else
        {
            bEnablingByCutScene = true;
        }
    }

    /// <summary>
    /// Only the auto button passes true. That clears the pending skill pause, whereas user moves
    /// and attacks keep their monitoring running.
    /// </summary>
    void disableAuto(bool AutoButton = false)
    {
        changeState(AUTO_PC_STATE.DISABLING, 0f);

        if (AutoButton == true)
        {
            bUserSkillInAuto = false;
            StopCoroutine("skillMonitoringTick");
        }
    }

    /// <summary>
    /// Handles reaching a node. At the end of the chain it stops and waits, unless it is fighting.
    /// Otherwise the reached node becomes current, the next node becomes the target, and the
    /// character fights, waits for a gate, waits for the node's delay, or walks on.
    /// </summary>
    public void OnArrival(PCPathNode pcpn)
    {
        if (targetPathNode == null && pcpn.nextPN == null)
        {
            if (state == AUTO_PC_STATE.CHASING || state == AUTO_PC_STATE.ATTACKING)
                return;

            stopMove();
            changeState(AUTO_PC_STATE.WAITING, 0f);
        }
        else if (targetPathNode != null)
        {
            curPathNode = targetPathNode;

            // A positive SightRadius on the node replaces the sight sphere size from then on.
            if (targetPathNode.SightRadius > 0)
                sightCollider.radius = targetPathNode.SightRadius;

            targetPathNode = targetPathNode.nextPN;

            if (bUseAuto)
            {
                if (state == AUTO_PC_STATE.CHASING || state == AUTO_PC_STATE.ATTACKING)
                    return;

                // Targets gathered while walking take priority over continuing along the path.
                if (targetList.Count > 0)
                {
                    calcTarget();
                    decideState();
                }
                else
                {
                    if (targetPathNode)
                    {
                        if (curPathNode.gateManager != null && !curPathNode.gateManager.isOpened)
                        {
                            changeState(AUTO_PC_STATE.WAITING_GATE, 0);
                        }
                        else if (curPathNode.delay > 0)
                        {
                            changeState(AUTO_PC_STATE.WAITING, curPathNode.delay);
                        }
                        else
                        {
                            moveToPN();
                        }
                    }
                    else
                    {
                        stopMove();
                        changeState(AUTO_PC_STATE.WAITING, 0f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Polls the current node's gate every 0.2 s. A missing or opened gate resumes moving at once
    /// through delayedMoveToPN with a 0 delay.
    /// </summary>
    [Obfuscation(Exclude = true)]
    IEnumerator CoCheckGateTick()
    {
        yield return new WaitForSeconds(GATE_CHECK_TICK);

        if (curPathNode.gateManager == null ||
            curPathNode.gateManager.isOpened == true)
        {
            StartCoroutine("delayedMoveToPN", 0f);
        }
        else
        {
            StartCoroutine("CoCheckGateTick");
        }
    }

    /// <summary>
    /// Waits delay seconds and resumes MOVING only if auto is still on. OnChaising and OnDisabling
    /// cancel it by name.
    /// </summary>
    [Obfuscation(Exclude = true)]
    IEnumerator delayedMoveToPN(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (bUseAuto)
        {
            changeState(AUTO_PC_STATE.MOVING, 0f);
        }
    }

    /// <summary>
    /// Fallback order: the target node, then the current node (stopping within 1 unit), then the
    /// tutorial path finder for data pawns, then a delayed retarget.
    /// </summary>
    void moveToPN()
    {
        if (targetPathNode)
        {
            moveTo(targetPathNode.transform.position);
        }
        else if (curPathNode)
        {
            // Compares distance on the ground plane only. SetY(0f) flattens both points, so a
            // height difference does not keep the character walking.
            if (Vector3.Distance(curPathNode.transform.position.SetY(0f), transform.position.SetY(0f)) < 1f)
            {
                stopMove();
                changeState(AUTO_PC_STATE.WAITING, 0f);
            }
            else
            {
                moveTo(curPathNode.transform.position);
            }
        }
        else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL && pc.GetComponent<Pawn>().bDataPawn == true)
        {
            if (gameObject.GetComponent<PCAI>())
            {
                gameObject.GetComponent<PCAI>().FindNewWay();
            }
        }
        else
        {
            // Nothing to walk to, so it checks for targets again after 0.5 s.
            StartCoroutine("DelayCheckTarget");
        }
    }
    [Obfuscation(Exclude = true)]
    IEnumerator DelayCheckTarget()
    {
        yield return new WaitForSeconds(0.5f);

        calcTarget();
        decideState();
    }

    /// <summary>
    /// Re-decides with the current targetNPC and does not pick a new target first.
    /// </summary>
    public void Retargeting()
    {
        decideState();
    }

    void moveToTarget()
    {
        if (targetNPC != null)
        {
            moveTo(targetNPC.transform.position);
        }
        else
        {
            calcTarget();
            decideState();
        }
    }

    /// <summary>
    /// Sets the move flag, then sets the agent's destination only once the top clip is run or idle.
    /// Otherwise delayedMoveTo retries every 0.05 s, so an attack animation is not cut short. A
    /// root debuff stops the agent instead.
    /// </summary>
    void moveTo(Vector3 targetPos)
    {
        StopCoroutine("delayedMoveTo");
        pc.ator.SetBool(Hash_bMove, true);
        AnimationInfo info = pc.ator.GetCurrentAnimationClipState(0)[0];
        if (!info.clip.name.Contains("run") && !info.clip.name.Contains("idle"))
        {
            StartCoroutine("delayedMoveTo", targetPos);
        }
        else
        {


            nav.speed = CurrentmoveSpeed;
            if (pc.AddRootDebuff)
            {
                if (nav.enabled) nav.Stop();
            }
            else if (nav.enabled)
            {
                nav.destination = targetPos;
            }

        }

        if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE && GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY &&
            GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            // Sends the current facing, not the destination, as the move direction for party
            // battle.
            NetClient.GetInstance().SendStartMove(pc.transform.forward.x, pc.transform.forward.z);
        }
    }

    [Obfuscation(Exclude = true)]
    IEnumerator delayedMoveTo(Vector3 targetPos)
    {
        yield return new WaitForSeconds(CHASING_TICK_INTERVAL);
        pc.ator.SetBool(Hash_bMove, true);

        AnimationInfo info = pc.ator.GetCurrentAnimationClipState(0)[0];
        if (!info.clip.name.Contains("run") && !info.clip.name.Contains("idle"))
        {
            StartCoroutine("delayedMoveTo", targetPos);
        }
        else
        {
            nav.speed = CurrentmoveSpeed;
            if (pc.AddRootDebuff)
            {
                if (nav.enabled) nav.Stop();
            }
            else if (nav.enabled)
            {
                nav.destination = targetPos;
            }
        }
    }

    /// <summary>
    /// Cancels any deferred move, stops the agent if enabled, clears the run animation, and
    /// notifies the server in party battle.
    /// </summary>
    void stopMove()
    {
        StopCoroutine("delayedMoveTo");
        if (nav.enabled) nav.Stop();
        pc.ator.SetBool(Hash_bMove, false);

        if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE && GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY &&
            GAME.GetInstance().playSubMode != PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            NetClient.GetInstance().SendStop();
        }
    }

    /// <summary>
    /// Walks the list backwards so RemoveAt does not skip entries. It prunes destroyed objects,
    /// zero-HP or dead pawns and destroyed chests, skips untargetable pawns without removing them,
    /// and keeps the nearest remaining one.
    /// </summary>
    GameObject getTarget()
    {
        if (targetList.Count > 0)
        {
            float minDist = 100000f;
            GameObject minGo = null;

            for (int n = targetList.Count - 1; n >= 0; n--)
            {
                if (!targetList[n])
                {
                    targetList.RemoveAt(n);
                }
                else
                {
                    if (targetList[n].GetComponent<Pawn>() && targetList[n].GetComponent<Pawn>().isHpZero())
                    {
                        targetList.RemoveAt(n);
                        continue;
                    }

                    if (targetList[n].GetComponent<Pawn>() && targetList[n].GetComponent<Pawn>().curState == CHAR_STATE.DIE)
                    {
                        targetList.RemoveAt(n);
                        continue;
                    }

                    if (targetList[n].GetComponentInChildren<ChestManager>() && targetList[n].GetComponentInChildren<ChestManager>().IsDestroy == true)
                    {
                        targetList.RemoveAt(n);
                        continue;
                    }
                    if (targetList[n].GetComponent<Pawn> () && !targetList [n].GetComponent<Pawn> ().targetable ())
                        continue;
                    

                    float curDist = Vector3.Distance(transform.position, targetList[n].gameObject.transform.position);

                    if (curDist < minDist)
                    {
                        minGo = targetList[n];
                        minDist = curDist;
                    }
                }
            }
            //  모두 타겟 거리가 너무 가까우면 이동이 불가능 해지므로 타겟 실패시 거리 관계없이 타겟
            if (minGo == null)
            {
                // Second pass over what remains after pruning, with no targetable check. minDist
                // is still 100000 here, so in practice any target nearer than that is accepted.
                for (int i = 0; i < targetList.Count; ++i)
                {
                    if (!targetList[i].gameObject) continue;
                                        
                    float curDist = Vector3.Distance(transform.position, targetList[i].gameObject.transform.position);

                    if (curDist < minDist)
                    {
                        minGo = targetList[i];
                        minDist = curDist;
                    }
                }
            }

            return minGo;
        }

        return null;
    }

    void calcTarget()
    {
        targetNPC = getTarget();
    }

    /// <summary>
    /// The middle band takes priority over bForattack. For code 3 at distance 7: the band check
    /// gives true, since 6 &lt; 7 &lt;= 8, while the _A check would give false, since 7 &gt; 6.0.
    /// </summary>
    bool isInAttackRadius(bool bForattack = false, bool bMiddleRangeAttack = false)
    {
        if (targetNPC != null)
        {
            float dist = Vector3.Distance(transform.position, targetNPC.transform.position);

            if (bMiddleRangeAttack)
                return dist <= attackRadius_MAX_M && dist > attackRadius_LOW_M;

            if (bForattack)
                return dist <= attackRadius_A;

            return dist <= attackRadius;
        }

        return false;
    }

    /// <summary>
    /// Needs targetNPC to be non-null. Accepts a 90 degree cone, 45 degrees on each side of
    /// forward, and counts a target at the same position as inside.
    /// </summary>
    bool isInAttackAngle()
    {
        Vector3 targetDir = targetNPC.transform.position - pc.pawn.transform.position;

        if (targetDir == Vector3.zero)
            return true;

        float angle = Vector3.Angle(targetDir, pc.pawn.transform.forward);

        return angle < 45.0f;
    }

    /// <summary>
    /// Runs before Start, so the sight sphere is configured before the nav agent is looked up.
    /// </summary>
    void Awake()
    {
        initAutoPC();
    }

    // Use this for initialization
    void Start()
    {
        // The agent takes its size from the CharacterController. Speed starts at 0 until moveTo
        // sets it, and the very high acceleration makes it reach that speed almost at once.
        nav = gameObject.GetComponent<NavMeshAgent>();

        if (nav)
        {
            nav.radius = gameObject.GetComponent<CharacterController>().radius;
            nav.height = gameObject.GetComponent<CharacterController>().height;
            nav.baseOffset = 0.1f;
            nav.speed = 0f;
            nav.acceleration = 10000f;
            nav.angularSpeed = 360f;
            nav.avoidancePriority = 99;
        }
    }

    /// <summary>
    /// Ignores other trigger colliders, including other characters' sight spheres, so only real
    /// bodies become targets.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.isTrigger)
            return;

        AIController otherAI = other.gameObject.GetComponent<AIController>();
        ChestManager boxManager = other.gameObject.GetComponentInChildren<ChestManager>();
        PlayerController otherPlayerController = other.gameObject.GetComponent<PlayerController>();


        if (otherAI || boxManager || otherPlayerController)
        {
            //  CharacterController의 중복처리 막음(PlayerController와 Other.GetComponent)
            if (otherPlayerController != null && otherPlayerController.Equals(gameObject.GetComponent<PlayerController>()))
            {
                return;
            }

            if (otherPlayerController != null &&
                gameObject.GetComponent<Pawn>().teamType == otherPlayerController.GetComponent<Pawn>().teamType && otherPlayerController.GetComponent<Pawn>().teamType != TEAM_TYPE.ALL_ENEMY)
            {
                return;
            }
        
            // Assumes every AIController object also has a Pawn, and skips ones already marked
            // dead.
            if (otherAI != null && other.GetComponent<Pawn>().bDied == true)
            {
                return;
            }

            addTarget(other.gameObject);

            // A new target interrupts walking or waiting only when there is no current target.
            // Chasing and attacking keep their target.
            if (bUseAuto)
            {
                if (state == AUTO_PC_STATE.MOVING ||
                    state == AUTO_PC_STATE.WAITING ||
                    state == AUTO_PC_STATE.WAITING_GATE)
                {
                    if (targetNPC == null)
                    {
                        calcTarget();
                        decideState();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Being hit while idle on the path makes the attacker a target. This happens only when nothing
    /// is in the list, and never in the free tutorial.
    /// </summary>
    public void OnHittedCheck(GameObject attacker)
    {
        if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL)
            return;

        if (bUseAuto && targetList.Count == 0)
        {
            if (state == AUTO_PC_STATE.MOVING ||
                state == AUTO_PC_STATE.WAITING ||
                state == AUTO_PC_STATE.WAITING_GATE)
            {
                if (!targetList.Contains(attacker))
                    addTarget(attacker);

                calcTarget();
                decideState();
            }
        }
    }

    /// <summary>
    /// Only creatures and chests are dropped on leaving sight. Players stay in the list until
    /// getTarget prunes them.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.isTrigger)
            return;

        AIController otherAI = other.gameObject.GetComponent<AIController>();
        ChestManager boxManager = other.gameObject.GetComponentInChildren<ChestManager>();

        if (otherAI || boxManager)
        {
            removeTarget(other.gameObject);
        }
    }

    public void notifyDie(Controller con)
    {
        removeTarget(con.gameObject);
    }

    public void notifyBoxCrash(GameObject obj)
    {
        removeTarget(obj);
    }

    /// <summary>
    /// Moves and attacks suspend auto and set a flag. Releasing the input schedules
    /// delayedEnabling, which runs only once no other input flag remains set.
    /// </summary>
    public void notifyUserInput(USER_INPUT userInput, bool bSkillAuto = false)
    {
        if (bUseAuto)
            prevUseAuto = true;

        switch (userInput)
        {
            case USER_INPUT.MOVE_DOWN:
                if (bUseAuto)
                    disableAuto();

                bUserMoveInAuto = true;
                break;

            case USER_INPUT.ATTACK_DOWN:
                if (bUseAuto)
                {
                    disableAuto();
                    StopCoroutine("delayedEnabling");
                }
                bUserAttackInAuto = true;
                break;

            case USER_INPUT.MOVE_UP:
                bUserMoveInAuto = false;

                if (prevUseAuto && !bUserAttackInAuto && !bUserSkillInAuto)
                {
                    StopCoroutine("delayedEnabling");
                    StartCoroutine("delayedEnabling", 0f);
                }
                break;

            case USER_INPUT.ATTACK_UP:
                bUserAttackInAuto = false;

                if (prevUseAuto && !bUserMoveInAuto && !bUserSkillInAuto)
                {
                    AnimationInfo info = pc.ator.GetCurrentAnimationClipState(0)[0];
                    StopCoroutine("delayedEnabling");
                    // Resumes after the scaled length of the current clip, so the user's last
                    // swing can finish.
                    StartCoroutine("delayedEnabling", info.clip.length * attackAnimMul);
                    }
                break;

            case USER_INPUT.SKILL_DOWN:
                // Only a running non-combo skill or an attack suspends auto here.
                if (isSkillActivated() || pc.bDoingAttack)
                {
                    StopCoroutine("delayedEnabling");

                    if (bUseAuto || prevUseAuto)
                    {
                        if (bSkillAuto)
                            bSkillInAuto = true;

                        prevUseAuto = true;
                        bUserSkillInAuto = true;
                        disableAuto();
                        // Set after disableAuto on purpose. disableAuto would record the previous
                        // state, and forcing ENABLING makes the resume run the full enabling
                        // checks.
                        prevState = AUTO_PC_STATE.ENABLING;
                        StopCoroutine("skillMonitoringTick");
                        StartCoroutine("skillMonitoringTick", 0.1f + PVP_INTERVAL);
                    }
                }
                break;
            case USER_INPUT.SKILL_UP:
                break;
        }
    }

    /// <summary>
    /// Ends the skill pause when the character is back in idle or run and not in a transition, or
    /// when it is no longer casting. Otherwise it checks again every 0.1 s.
    /// </summary>
    [Obfuscation(Exclude = true)]
    IEnumerator skillMonitoringTick(float delay)
    {

        yield return new WaitForSeconds(delay);

        AnimationInfo info = pc.ator.GetCurrentAnimationClipState(0)[0];
        if ((info.clip.name.Contains("idle") || info.clip.name.Contains("run")) && !pc.ator.IsInTransition(0) || !pc.bDoingSkill)
        {
            bUserSkillInAuto = false;

            if (prevUseAuto && !bUserMoveInAuto && !bUserAttackInAuto)
            {
                StopCoroutine("delayedEnabling");
                StartCoroutine("delayedEnabling", 0f);
            }
        }
        else
        {
            StartCoroutine("skillMonitoringTick", 0.1f);
        }
    }

    /// <summary>
    /// Stops every coroutine on this component, including all ticks, clears the user flags, and
    /// resumes prevState after 0.5 s.
    /// </summary>
    public void KnockProcess()
    {
        StopAllCoroutines();

        bUserMoveInAuto = false;
        bUserAttackInAuto = false;
        bUserSkillInAuto = false;

        StartCoroutine("delayedEnabling", 0.5f);
    }

    [Obfuscation(Exclude = true)]
    IEnumerator delayedEnabling(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (!bUserMoveInAuto && !bUserAttackInAuto && !bUserSkillInAuto)
        {
            prevUseAuto = false;
            bUseAuto = true;
            bSkillInAuto = false;

            changeState(prevState, 0f);
        }
    }

    bool isSkillActivated()
    {
        if (pc.pawn.nUseSkillIndex != 0 && !isComboSkill(pc.pawn.nUseSkillIndex))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true for ids 10001 to 10005 and 20001 to 20005. Bounds are exclusive, so 10000 and
    /// 10006 are not combo skills.
    /// </summary>
    bool isComboSkill(int skillID)
    {
        if ((skillID > 10000 && skillID < 10006) || (skillID > 20000 && skillID < 20006))
        {
            return true;
        }

        return false;
    }

    public void AutoTogglePressed()
    {
        pc.pawn.PlayerUi.AutoPressed();
    }

    /// <summary>
    /// Toggles auto. Turning it off may enable rush, except for code 3 and in battle, expedition
    /// and master modes. Turning it on disables rush and keeps the screen awake.
    /// </summary>
    public void AutoToggleReleased()
    {
        if (bUseAuto || prevUseAuto)
        {
            bUseAuto = false;
            prevUseAuto = false;
            if (pc.pawn.CODE != 3 && bEnableRushMode())
                pc.bUseRush = true;

            pc.pawn.PlayerUi.AutoReleasedOff();

            if (GAME.GetInstance().playSubMode != PLAY_SUB_MODE.LOAD_OF_MASTER)
            {
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }
        }
        else
        {
            // Turning auto on while moving by hand records ATTACKING. setAuto(false) then
            // disables, which stores ATTACKING as prevState, and delayedEnabling later resumes
            // into it when the move ends.
            if (bUserMoveInAuto && state == AUTO_PC_STATE.DISABLING && !bUserAttackInAuto && !bUserSkillInAuto)
            { 
                state = AUTO_PC_STATE.ATTACKING;
            }

            if (bUserMoveInAuto || bUserAttackInAuto || bUserSkillInAuto)
            { 
                prevUseAuto = true;
            }
            else
            { 
                bUseAuto = true;
            }

            pc.pawn.PlayerUi.AutoReleasedOn();
            pc.bUseRush = false;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        // bUseAuto is still false when user input is held, so setAuto disables now and leaves the
        // resume to prevUseAuto.
        setAuto(bUseAuto);
    }

    /// <summary>
    /// Rush is allowed in every play mode except battle, expedition and master.
    /// </summary>
    bool bEnableRushMode()
    {
        if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE)
            return false;
        if (GAME.GetInstance().playMode == PLAY_MODE.EXPEDITION)
            return false;

        if (GAME.GetInstance().playMode == PLAY_MODE.LOAD_OF_MASTER)
            return false;

        return true;
    }

    /// <summary>
    /// Draws a yellow button above the character with the state, the next and current nodes, the
    /// gate status, the target and the target count.
    /// </summary>
    void debugInfo()
    {
        if (Camera.main && Camera.main.enabled)
        {
            GUI.color = Color.yellow;
            Vector3 namePos = Camera.main.WorldToScreenPoint(gameObject.transform.position + new Vector3(0, gameObject.GetComponent<NavMeshAgent>().height, 0));

            string gateInfo = curPathNode ? (curPathNode.gateManager ? curPathNode.gateManager.isOpened.ToString() : "No Gate") : "No Gate";
            string aiInfo =
                state + "\n" +
                (targetPathNode ? targetPathNode.name : "NEXT PATH") + "\n" +
                (curPathNode ? curPathNode.name : "CUR PATH") + "\n" +
                gateInfo + "\n" +
                (targetNPC ? targetNPC.name : "NO TARGET") + "(" + targetList.Count + ")";

            GUI.Button(new Rect(namePos.x - 120, Screen.height - namePos.y, 240f, 90f), aiInfo);
        }
    }
}
