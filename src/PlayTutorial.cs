/*
 * Runs a scripted in-game tutorial as a numbered sequence of steps kept in ScriptCount. Start
 * registers the component with GAME, loads the tutorial overlay and routes its background click to
 * OnClick. Outside skill-test scenes, Start also keeps the player from dying and begins the first
 * step after a delay. Each DoScriptN call shows an overlay with tooltip text, a highlight pointer
 * and a voice line, then advances both counters. A click on the overlay ends the step, and an
 * outside call to DoNextScript starts the next one, ending in two cutscenes.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayTutorial : MonoBehaviour
{
    /// <summary>
    /// Current tutorial step: 0 before the first script, 1 to 4 for the explained steps, 5 and 6
    /// for the cutscene steps; DoNextScript and OnClick both branch on it.
    /// </summary>
    public int ScriptCount = 0;
    public KASpawner[] npcSpawnerForScript;
    public stCharacterInfo[] characterInfo;
    public GameObject UIIngame;
    /// <summary>
    /// Gate for OnClick; DelayActButton opens it about 1.3 seconds after a step starts, and each
    /// handled click closes it again.
    /// </summary>
    bool bEnableClickFnc = false;

    public GameObject CutsceneCamera;
    TutorialCutSceneManager CameraManager;

    public GameObject PcPoint;
    public GameObject NPCPoint;

    public NPCSpawner a;
    public NPCSpawner a1;
    public NPCSpawner a2;
    public NPCSpawner b;

    public List<Soul> stSoulList = new List<Soul>();
    public bool bInputKeyRock;
    /// <summary>
    /// Key into PLAY_TUTORIAL_Dic and the voice-clip number; it starts at 1 and each DoScriptN call
    /// raises it by one, so steps 1 to 4 read entries 1 to 4.
    /// </summary>
    int CurScriptIndex = 1;

    /// <summary>
    /// Set when step 4 begins and cleared by the step-4 click, so DoNextScript cannot leave step 4
    /// before the player has dismissed the overlay.
    /// </summary>
    bool callFromFever = false;

    public bool bSceneSkillTest;

    public AudioSource audioplayer;

    static Pawn.CheckDieProc amo;

    void Start()
    {
        GAME.GetInstance().PTutorial = this;

        if (bSceneSkillTest == false)
        {
            GAME.GetInstance().IsPlayTutorial = true;
            GAME.GetInstance().missionChecker.EnableStartAlram(1.5f);
        }

        UIIngame = ResManager.Instance.Load("UI/UI_IngamePlayTutorial") as GameObject;
        UIIngame.GetComponent<UI_IngameTutorial>().ClickBg.gameObject.GetComponent<UIEventTrigger>().SetOnClick(OnClick);
        UIIngame.SetActive(false);


        // Skill-test scenes stop here, with no death guard, camera wiring or step sequence.
        if (bSceneSkillTest == false)
    {
        // The handler ignores the knock flag and always checks the player's HP.
        GAME.GetInstance().Player.SetCheckDie((bool bKnock) =>
                                                {
                                                    checkDieProxy(GAME.GetInstance().Player);
                                                });

        CameraManager = CutsceneCamera.GetComponent<TutorialCutSceneManager>();
       
        UIIngame.GetComponent<UI_IngameTutorial>().CameraManager = CameraManager;

        CameraManager.tutorialscript = this;

        StartCoroutine(StartScript1());
    }

}


    /// <summary>
    /// Keeps a pawn alive during the tutorial: at zero or negative HP it cancels pending knockback
    /// and knockup recovery coroutines and adds HPMax back as HP.
    /// </summary>
    private static void checkDieProxy(Pawn pawn)
    {
        if (pawn.stat.HP <= 0)
        {
            pawn.StopCoroutine("ReleaseKnockback");
            pawn.StopCoroutine("ReleaseKnockup");
            pawn.addHP(pawn.stat.HPMax, 0);
        }
    }

    IEnumerator StartScript1()
    {

        // Parenting the voice source to the player makes the voice lines play from the player's
        // position.
        audioplayer.gameObject.transform.parent = GAME.GetInstance().Player.transform;
        yield return new WaitForSeconds(3.9f);
        DoScript1();
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    IEnumerator DelayActButton()
    {
        yield return new WaitForSeconds(0.3f);

        if (ScriptCount == 2)
        {
            a1.bWork = true;
            a1.TriggerEvent();
        }
        else if (ScriptCount == 3)
        {
            a2.bWork = true;
            a2.TriggerEvent();
        }
        else if (ScriptCount == 4)
        {
            a.bWork = true;
            a.TriggerEvent();
        }
        yield return new WaitForSeconds(1f);
        UIIngame.GetComponent<UI_IngameTutorial>().ClickBg.enabled = false;
        bEnableClickFnc = true;
    }

    /// <summary>
    /// Advances the tutorial from whatever step has just finished, with one branch for each
    /// ScriptCount value.
    /// </summary>
    public void DoNextScript()
    {
        // Blocks leaving step 4 until OnClick has cleared callFromFever.
        if(ScriptCount == 4 && callFromFever)
        {
            return;
        }

        // Skip path: all four spawners fire and ScriptCount jumps from 1 to 5. The chain below
        // then sees 5 in this same call, so the first cutscene starts at once.
        if (GAME.GetInstance().DirectPlayTutorialCutScene && ScriptCount == 1)
        {
            a.TriggerEvent();
            a1.TriggerEvent();
            a2.TriggerEvent();
            b.TriggerEvent();

            ScriptCount = 5;
            GAME.GetInstance().Player.SetCheckDie(null);
        }


        if (ScriptCount == 1)
        {
            DoScript2();
        }
        else if (ScriptCount == 2)
        {
            DoScript3();
        }
        else if (ScriptCount == 3)
        {
            callFromFever = true;
            DoScript4();
        }
        else if(ScriptCount == 4)
        {
            // Step 4 to 5 only locks skills and input; the cutscene waits for the next
            // DoNextScript call.
            GAME.GetInstance().Player.bCanUseSkill = false;
            bInputKeyRock = true;
            ScriptCount++;
        }
        else if (ScriptCount == 5)
        {
            GAME.GetInstance().Player.SetCheckDie(null);
            GAME.GetInstance().pausePC();         
            GAME.GetInstance().Player.bCanUseSkill = true;
            // Input stays locked for two more seconds while the cutscene begins.
            StartCoroutine(DelayActKeyRock());

            GAME.GetInstance().Player.gameObject.transform.position = PcPoint.transform.position;
            // Turns the player to face along the point's forward direction, with world up kept
            // upright.
            GAME.GetInstance().Player.gameObject.transform.rotation = Quaternion.LookRotation(PcPoint.transform.forward, Vector3.up);

            CameraManager.StartCutScene(true);
            ScriptCount++;
        }
        else if(ScriptCount == 6)
        {
            GAME.GetInstance().pausePC();

            GAME.GetInstance().Player.gameObject.transform.position = PcPoint.transform.position;
            GAME.GetInstance().Player.gameObject.transform.rotation = Quaternion.LookRotation(PcPoint.transform.forward, Vector3.up);

            // The NPC's navigation is turned off first so that moving its transform directly is
            // not undone by pathing.
            CameraManager.FighterKnwu.GetComponent<AIController>().nav.enabled = false;
            CameraManager.FighterKnwu.gameObject.transform.position = NPCPoint.transform.position;
            CameraManager.FighterKnwu.gameObject.transform.rotation = Quaternion.LookRotation(NPCPoint.transform.forward, Vector3.up);

            CameraManager.SecondCutScene();
        }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    IEnumerator DelayActKeyRock()
    {
        yield return new WaitForSeconds(2.0f);
        bInputKeyRock = false;
    }

    /// <summary>
    /// First step: it hides the player's action buttons, shows the joystick pointer and disables
    /// the attack button. The common show, text, voice and advance sequence is the same in the
    /// three steps below.
    /// </summary>
    public void DoScript1()
    {
        GAME.GetInstance().Player.PlayerUi.ButtonForceActive(false);
        UIIngameSet(true );

        UITweener t = UIIngame.GetComponent<UITweener>();
        t.PlayForward();

        UINetManager.GetInstance().IngameBattle.GetComponent<BattleUIControl>().JoysticPoint.SetActive(true);
        UINetManager.GetInstance().IngameBattle.GetComponent<BattleUIControl>().Attack.isEnabled = false;
        // Tooltip key is the first element of the entry for the current script index.
        String temp = Data.GetString_TOOLTIP(Data.GetInstance().PLAY_TUTORIAL_Dic[CurScriptIndex][0]);
        UIIngame.GetComponent<UI_IngameTutorial>().SetExplain(temp);
        PlayTextSound(CurScriptIndex);

        CurScriptIndex++;
        ScriptCount++;
        StartCoroutine(DelayActButton());
    }

    public void DoScript2()
    {
        // Steps 2 to 4 freeze player and AI while the explanation is on screen; OnClick resumes
        // them.
        GAME.GetInstance().pauseAI(false);
        GAME.GetInstance().pausePC();

        UIIngameSet(true);

        
        UITweener t = UIIngame.GetComponent<UITweener>();
        t.PlayForward();

        UINetManager.GetInstance().IngameBattle.GetComponent<BattleUIControl>().AttackbuttonPoint.SetActive(true);
        UINetManager.GetInstance().IngameBattle.GetComponent<BattleUIControl>().Attack.isEnabled = true;

        String temp = Data.GetString_TOOLTIP(Data.GetInstance().PLAY_TUTORIAL_Dic[CurScriptIndex][0]);
        UIIngame.GetComponent<UI_IngameTutorial>().SetExplain(temp);
        PlayTextSound(CurScriptIndex);

        CurScriptIndex++;
        ScriptCount++;
        StartCoroutine(DelayActButton());
    }

    public void DoScript3()
    {
        GAME.GetInstance().pauseAI(false);
        GAME.GetInstance().pausePC();

        GAME.GetInstance().Player.PlayerUi.ButtonForceActive(true);

        UIIngameSet(true);

        UITweener t = UIIngame.GetComponent<UITweener>();
        t.PlayForward();

        UINetManager.GetInstance().IngameBattle.GetComponent<BattleUIControl>().SkillbuttonPoint.SetActive( true );

        String temp = Data.GetString_TOOLTIP(Data.GetInstance().PLAY_TUTORIAL_Dic[CurScriptIndex][0]);
        UIIngame.GetComponent<UI_IngameTutorial>().SetExplain(temp);
        PlayTextSound(CurScriptIndex);

        CurScriptIndex++;
        ScriptCount++;
        StartCoroutine(DelayActButton());
    }

    public void DoScript4()
    {
        // Guard for calls from outside DoNextScript: it only runs when step 3 has just been
        // handled.
        if (ScriptCount != 3)
        {
            return;
        }

        GAME.GetInstance().pauseAI(false);
        GAME.GetInstance().pausePC();

        UIIngameSet(true);

        UITweener t = UIIngame.GetComponent<UITweener>();
        t.PlayForward();

        UINetManager.GetInstance().IngameBattle.GetComponent<BattleUIControl>().FeverPoint.SetActive( true );

        String temp = Data.GetString_TOOLTIP(Data.GetInstance().PLAY_TUTORIAL_Dic[CurScriptIndex][0]);
        UIIngame.GetComponent<UI_IngameTutorial>().SetExplain(temp);
        PlayTextSound(CurScriptIndex);

        CurScriptIndex++;
        ScriptCount++;
        StartCoroutine(DelayActButton());
    }

    /// <summary>
    /// True attaches the overlay under the battle UI, with unit scale and centred, and shows it.
    /// False turns the click background back on and hides the overlay.
    /// </summary>
    public void UIIngameSet(bool bUse)
    {
        if (bUse)
        {
            UIIngame.transform.parent = UINetManager.GetInstance().IngameBattle.transform;
            UIIngame.transform.localScale = Vector3.one;
            UIIngame.transform.localPosition = Vector3.zero;
            UIIngame.SetActive(true);
        }
        else
        {
            UIIngame.GetComponent<UI_IngameTutorial>().ClickBg.enabled = true;
            UIIngame.SetActive(false);
        }
    }

    /// <summary>
    /// Closes the current step's overlay and pointers and resumes play. Every click that passes the
    /// gate also stops the current voice line.
    /// </summary>
    public void OnClick()
    {
        if (bEnableClickFnc == false)
        {
            return;
        }

        if (ScriptCount == 1)
        {
            // 조이스틱 포인트 비활성화
            UINetManager.GetInstance().IngameBattle.GetComponent<BattleUIControl>().JoysticPoint.SetActive(false);
            UIIngameSet(false);
            bEnableClickFnc = false;
        }
        else if (ScriptCount == 2)
        {
            GAME.GetInstance().resumAI();
            GAME.GetInstance().ResumePC();
            if (UINetManager.GetInstance().IngameBattle.GetComponent<BattleUIControl>().JoysticPoint.activeSelf)
            {
                UINetManager.GetInstance().IngameBattle.GetComponent<BattleUIControl>().JoysticPoint.SetActive(false);
            }
            UINetManager.GetInstance().IngameBattle.GetComponent<BattleUIControl>().AttackbuttonPoint.SetActive(false);
            UIIngameSet(false);
            bEnableClickFnc = false;
        }
        else if (ScriptCount == 3)
        {
            GAME.GetInstance().resumAI();
            GAME.GetInstance().ResumePC();
            UINetManager.GetInstance().IngameBattle.GetComponent<BattleUIControl>().SkillbuttonPoint.SetActive(false);
            UIIngameSet(false);
            bEnableClickFnc = false;
            // Step 3 presets the player's fever count so the fever step can be shown: 50 when CODE
            // is 1, 70 when CODE is 2 or 3, unchanged otherwise.
            if (GAME.GetInstance().Player.CODE == 1)
            {
                GAME.GetInstance().Player.Fevercount = 50;
            }
            else if(GAME.GetInstance().Player.CODE == 2)
            {
                GAME.GetInstance().Player.Fevercount = 70;
            }
            else if(GAME.GetInstance().Player.CODE == 3)
            {
                GAME.GetInstance().Player.Fevercount = 70;
            }
        }
        else if (ScriptCount == 4)
        {
            GAME.GetInstance().resumAI();
            GAME.GetInstance().ResumePC();
            // NPC animators are reset to normal speed and idle before the fever pointer goes away.
            AIAnimatorAct();
            UINetManager.GetInstance().IngameBattle.GetComponent<BattleUIControl>().FeverPoint.SetActive(false);
            UIIngameSet(false);
            bEnableClickFnc = false;
            callFromFever = false;
        }
        else if(ScriptCount == 5)
        {
            GAME.GetInstance().Player.SetCheckDie( null);
        }

        audioplayer.Stop();
    }

    /// <summary>
    /// Scans every Pawn in the scene and restarts only those flagged bNPC.
    /// </summary>
    void AIAnimatorAct()
    {
        Pawn[] pawnList = FindObjectsOfType<Pawn>();

        foreach(Pawn pawn in pawnList)
        {
            if (pawn.bNPC == true)
            {
                pawn.GetComponent<Animator>().speed = 1f;
                pawn.GetComponent<Animator>().Play("Base Layer.Idle Blend");
            }
        }
    }

    /// <summary>
    /// Plays the voice clip for a script index, and does nothing while SFX is off in the options.
    /// </summary>
    public void PlayTextSound(int index)
    {
        if (!OptionManager.Instance.SFX)
        {
            return;
        }

        string folderName = string.Format("Sound/SFX/INGAME/PLAYTUTORIAL/PT_voice_{0}", index);

        // Indexes 9 and 10 have gendered clips: CODE 1 adds "_M" and any other CODE adds "_F", so
        // index 9 with CODE 2 loads "Sound/SFX/INGAME/PLAYTUTORIAL/PT_voice_9_F".
        if(index == 9 || index == 10)
        {
            if(GAME.GetInstance().Player.CODE == 1)
            {
                folderName += "_M";
            }
            else
            {
                folderName += "_F";
            }
        }

        AudioClip ac = ResManager.Instance.LoadOnly(folderName, typeof(AudioClip)) as AudioClip;
        audioplayer.clip = ac;
        audioplayer.Play();
    }
}
