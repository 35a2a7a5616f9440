/*
 * Runs a boss intro cut scene. startCutScene stores the boss controller and, unless the time
 * attack has ended, freezes the player, other AI and spawners, switches to the cut scene camera
 * and starts the optional music, boss animation, camera walk and name UI. A chain of coroutines
 * then times it: after cutSceneDuration the game slows to pauseTimeScale, after pauseDuration real
 * seconds time returns to 1, and endCutScene restores the cameras, sets the boss to READY and
 * resumes what was paused. The boss controller, the player references and the list of paused AI
 * are shared across these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CALRERO;

public class CutSceneManager : MonoBehaviour
{
    private Camera mainCamera;
    private Camera cutSceneCamera;
    private Controller targetCon;

    public string charAnim;
    public string cameraWalkAnim;
    public string uiName;
    public string bgmName;

    public float pauseDuration;
    public Animation cameraWalk;

    /// <summary>
    /// Holds the AI paused by this cut scene so only those are resumed; the boss is never added.
    /// </summary>
    List<AIController> pauseAIList = new List<AIController>();

    private GameObject uiGO;
    /// <summary>
    /// Time scale held during the freeze; the resume wait is multiplied by it to stay in real
    /// seconds.
    /// </summary>
    private float pauseTimeScale = 0.01f;
    public float cutSceneDuration = 3.0f;
    /// <summary>
    /// Remembers whether auto play was on so resumePlayer can turn it back on.
    /// </summary>
    bool bUserAutoPC = false;

    GameObject bossNameGO;
    GameObject bossDescGO;
    GameObject pointLightGO;

    // AG wideScreen 때문에 추가
    void Awake()
    {
        mainCamera = Camera.main;
        cutSceneCamera = gameObject.GetComponentInChildren<Camera>();
        if (false == GAME.GetInstance().IsWideScreen && null != cutSceneCamera)
        {
            cutSceneCamera.gameObject.AddComponent<AspectUtility>();
            cutSceneCamera.GetComponent<AspectUtility>().InitAspectUtility();
        }

        StartCoroutine(CoFindPC());
    }

    private PlayerController _pc;
    private AutoPC _autoPC;
    private NGUI_Receiver _uiCon;

    /// <summary>
    /// Waits a second before looking up the player, AutoPC and UI receiver; pausePlayer looks them
    /// up itself if _autoPC is still unset.
    /// </summary>
    IEnumerator CoFindPC()
    {
        yield return new WaitForSeconds(1f);

        _pc = GAME.GetInstance().pcForCam;
        if (_pc)
        {
            _autoPC = _pc.gameObject.GetComponentInChildren<AutoPC>();
        }
        _uiCon = FindObjectOfType(typeof(NGUI_Receiver)) as NGUI_Receiver;
    }
    public void startCutScene(AIController con)
    {
        targetCon = con;

        // A finished time attack skips the whole cut scene, leaving targetCon set but nothing
        // paused.
        if (!GAME.GetInstance().GetComponent<MissionChecker>().CheckTimeattackEnd())
        {            
            realStartCutScene();
        }
    }

    public void realStartCutScene()
    {
        // pausePlayer runs first because it may be what finds _pc and _autoPC, which the control
        // coroutine and resumePlayer use later.
        pausePlayer();
        addBossPointLight();
        pauseAI();
        pauseNPCSpawner();
        changeCutSceneCamera();        
        checkDramaticPlay();
    }

    void addBossPointLight()
    {
        pointLightGO = (GameObject)ResManager.Instance.Load("Character/PointLightForPC");
        pointLightGO.transform.parent = targetCon.pawn.transform;
        // Places the light two units behind the boss, opposite its forward direction, as a child
        // so it follows the boss.
        pointLightGO.transform.localPosition = (-(targetCon.pawn.transform.forward)) * 2.0f;    
    }

    void removeBOssPointLight()
    {
        pointLightGO.SetActive(false);
    }

    void pausePlayer()
    {
        if (_autoPC == null)
        {
            _pc = GAME.GetInstance().Player.controller as PlayerController;
            if (_pc)
            {
                _autoPC = _pc.gameObject.GetComponentInChildren<AutoPC>();
            }
            _uiCon = FindObjectOfType(typeof(NGUI_Receiver)) as NGUI_Receiver;
        }

        // Auto play counts as on if it is active now or was before, so it is restored after the
        // cut scene.
        if (_autoPC.bUseAuto || _autoPC.prevUseAuto)
        {
            bUserAutoPC = true;
            _autoPC.setAuto(false);
        }

        _autoPC.bDisabledByCutScene = true;
        StartCoroutine(DelayActiveControl());
        _pc.CancelAttack(true, false);
        _uiCon.OnDragButtonReleased();
    }

    IEnumerator DelayActiveControl()
    {
        yield return new WaitForEndOfFrame();
        _pc.pawn.PlayerUi.UIControl.gameObject.SetActive(false);
    }

    void resumePlayer()
    {
        _pc.pawn.PlayerUi.UIControl.gameObject.SetActive(true);

        if (bUserAutoPC || _autoPC.bEnablingByCutScene)
        {
            _autoPC.bDisabledByCutScene = false;
            _autoPC.setAuto(true);
        }
    }

    void pauseAI()
    {
        AIController[] cons = FindObjectsOfType<AIController>();

        foreach (AIController con in cons)
        {
            // The boss is left running so it can play its cut scene animation.
            if (con != targetCon)
            {
                con.pauseAI();
                pauseAIList.Add(con);
            }
        }
    }

    void pauseNPCSpawner()
    {
        NPCSpawner[] spawners = FindObjectsOfType<NPCSpawner>();

        foreach (NPCSpawner spawner in spawners)
        {
            spawner.pauseSpawner();
        }
    }

    void resumeAI()
    {
        foreach (AIController con in pauseAIList)
        {
            con.resumeAI();
        }
    }

    void resumeNPCSpawner()
    {
        NPCSpawner[] spawners = FindObjectsOfType<NPCSpawner>();

        foreach (NPCSpawner spawner in spawners)
        {
            spawner.resumeSpawner();
        }
    }

    void changeCutSceneCamera()
    {
        cutSceneCamera.enabled = true;
        mainCamera.enabled = false;
        // WaitForSeconds counts scaled time, so scaling by the current time scale keeps the wait
        // near cutSceneDuration real seconds; at timeScale 0.5 and 3 seconds it waits 1.5 scaled
        // seconds, about 3 real ones.
        StartCoroutine(delayedPauseCutScene(cutSceneDuration * Time.timeScale));
    }

    IEnumerator endCutScene(float delay)
    {
        yield return new WaitForSeconds(delay);
        removeBOssPointLight();
        mainCamera.enabled = true;
        cutSceneCamera.enabled = false;

        // If the time attack ended during the scene, only the cameras and light are restored and
        // everything paused stays paused.
        if (!GAME.GetInstance().GetComponent<MissionChecker>().CheckTimeattackEnd())
        {
            AIController ai = targetCon as AIController;

            if (ai)
            {
                ai.changeState(AI_STATE.READY);
            }

            if (uiGO)
            {
                DestroyImmediate(uiGO);
            }

            resumeAI();        
            resumeNPCSpawner();
            resumePlayer();

            // If time is stopped at this point, the game option control's click handler is called.
            if (Time.timeScale == 0.0f)
            {
                _pc.pawn.PlayerUi.UIControl.gameObject.GetComponent<GameOptionControl>().OnClickGameOption();
            }
        }
    }


    /// <summary>
    /// Restores the cameras, light and UI only; AI, spawners, player control and time scale keep
    /// whatever state the scene left.
    /// </summary>
    public void ForceStopCutScene()
    {
        removeBOssPointLight();
        mainCamera.enabled = true;
        cutSceneCamera.enabled = false;

        if (uiGO)
        {
            DestroyImmediate(uiGO);
        }

    }

    
    IEnumerator delayedPauseCutScene(float delay)
    {
        yield return new WaitForSeconds(delay);
        pauseCutScene();
    }

    void pauseCutScene()
    {
        Time.timeScale = pauseTimeScale;
        StartCoroutine(delayedResumeCutScene(pauseDuration));
    }

    IEnumerator delayedResumeCutScene(float duration)
    {
        // With pauseTimeScale 0.01 and pauseDuration 2, this waits 0.02 scaled seconds, which is 2
        // real seconds.
        yield return new WaitForSeconds(duration * pauseTimeScale);
        resumeCutScene();
    }

    void resumeCutScene()
    {
        Time.timeScale = 1.0f;
        targetCon.ator.speed = 1.0f;

        StartCoroutine(endCutScene(0.0f));
    }

    void checkDramaticPlay()
    {
        checkCutSceneBgm();
        checkCharacterAnim();
        checkCameraWalkAnim();
        checkCutSceneUI();        
    }

    void checkCutSceneBgm()
    {
        if (bgmName.Length > 0)
        {
            BgmManager.GetInstance().playBgm(bgmName);
        }
    }

    void checkCharacterAnim()
    {
        if (charAnim.Length > 0)
        {
            targetCon.ator.Play(charAnim);
        }
    }

    void checkCameraWalkAnim()
    {
        if (cameraWalkAnim.Length > 0)
        {
            cameraWalk.Play(cameraWalkAnim);
        }
    }

    void checkCutSceneUI()
    {
        if (uiName.Length > 0)
        {
            uiGO = (GameObject)ResManager.Instance.Load("UI/" + uiName);
            // AG wideScreen 때문에 추가
            if (false == GAME.GetInstance().IsWideScreen)
            {
                uiGO.GetComponentInChildren<AspectUtility>().InitAspectUtility();
            }
            checkCutSceneGO();
        }
    }

    void checkCutSceneGO()
    {
        bossNameGO = GameObject.FindWithTag("CUTSCENE_BOSS_NAME");
        // The UI prefab must contain objects tagged CUTSCENE_BOSS_NAME and CUTSCENE_BOSS_DESC,
        // which are filled from the boss's NPC data.
        bossNameGO.GetComponentInChildren<UILabel>().text = targetCon.pawn.npcData.NPC_NAME;
        bossDescGO = GameObject.FindWithTag("CUTSCENE_BOSS_DESC");
        bossDescGO.GetComponentInChildren<UILabel>().text = targetCon.pawn.npcData.NPC_DESC;
    }
}
