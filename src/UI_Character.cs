/*
 * Drives the world-space UI of one character: an NPC HP gauge, a name bar, and floating damage and
 * state texts, all placed relative to target. setTarget must run before the Create and spawn
 * methods, which read target's position; Update then keeps the gauge and name bar above target,
 * facing along the main camera. SetHP defers most slider writes to the end of the frame and hides
 * the gauge a frame later when the value reaches 0, except for peer players. Head, critical and
 * plain damage come from object pools, while dot and additional damage reuse the DotDmg and AddDmg
 * texts, which timed coroutines clear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CALRERO;

public class UI_Character : MonoBehaviour
{
    /// <summary>
    /// World-space height above target where Update places the name bar.
    /// </summary>
    private const float nameBarHeightFromPawn = (2.9f);       //UI Nampe 높이

    public Vector3 offset_hp = Vector3.zero;
    public Transform target = null;

    GameObject              HPGage = null;
    public GameObject       DotDmg = null;
    public GameObject AddDmg = null;
    /// <summary>
    /// Height of the HP gauge above target; CreateHPGage overwrites it by type and multiplies it by
    /// scale, and CreateHPGuageForNetPlayer uses the current value.
    /// </summary>
    private float HPGaugePositionGap = 2.5f;
    private GameObject NameBarGO = null;

    /// <summary>
    /// Additional-damage values waiting their turn on AddDmg while it still shows an earlier one;
    /// DelayResetAdd drains it.
    /// </summary>
    private Queue<int> adddemageQ = new Queue<int>();

    /// <summary>
    /// Found in the gauge's children when a gauge is created; SetHP and the delayed paths write to
    /// it only when it is set.
    /// </summary>
    private UISlider HPSlider = null;
    public bool bShowDamage = true;
    public bool bShowMessage = false;

    void Awake()
    {
        HPGage = null;
    }

    //--------------------------------------------------------------------------------
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
        }
        else
        {
            // On resume both reused texts are blanked, so no number shown before the pause stays
            // on screen.
            if (DotDmg != null) DotDmg.GetComponentInChildren<UnityEngine.UI.Text>().text = string.Empty;
            if (AddDmg != null) AddDmg.GetComponentInChildren<UnityEngine.UI.Text>().text = string.Empty;
        }
    }
    //--------------------------------------------------------------------------------
    public void setTarget(Transform newTarget)
    {
        target = newTarget;
    }

    /// <summary>
    /// Runs every frame and keeps each existing element at a fixed height above target, with its
    /// forward matching the camera's so the text faces the view.
    /// </summary>
    void Update()
    {
        if (target)
        {
            // A hidden gauge is skipped and is not moved until SetHP activates it again.
            if (HPGage != null && HPGage.activeSelf)
            {
                //HPBar 위치 조정
                HPGage.transform.position = target.transform.position + Vector3.up * HPGaugePositionGap;
                if (Camera.main && Camera.main.enabled)
                    HPGage.transform.forward = Camera.main.transform.forward;
            }

            //NameBar
            if (NameBarGO != null)
            {
                NameBarGO.transform.position = target.transform.position + Vector3.up * nameBarHeightFromPawn;
                //NameBar는 카메라를 바라 보게... 
                if (Camera.main && Camera.main.enabled)
                    NameBarGO.transform.forward = Camera.main.transform.forward;

            }
        }        
    } //--------------------------------------------------------------------------------        
    //네임바 생성
    public void CreateNameBar(string playerName, string guildName, Color nameColor, Color guildColor, bool bAnonymous = false)
    {
        // Parented to target so it follows it, and Update still resets its position every frame.
        NameBarGO = ResManager.Instance.Load("UI/UI_NameBar") as GameObject;
        NameBarGO.transform.parent = target.transform;

        // The first UILabel found becomes the player name and the second the guild tag, so the
        // prefab must hold at least two labels in that order.
        UILabel[] labs = NameBarGO.GetComponentsInChildren<UILabel>();
        labs[0].text = playerName;
        labs[0].color = nameColor;

        // Example: guild "Alpha" shows as [Alpha] in guildColor; a null or empty name, a name of
        // exactly 10 characters, or bAnonymous hides the guild label.
        if (guildName != null && guildName.Length > 0 && guildName.Length != 10 && !bAnonymous)
        {
            labs[1].text = string.Format("[{0}]", guildName);
            labs[1].color = guildColor;
        }
        else
        {
            labs[1].gameObject.SetActive(false);
        }
    }

    public void CreateDotDmg()
    {
        // Both texts are reused for every dot and additional hit instead of new ones being
        // spawned; SpawnDotDemage and SpawnAddDemage return early until this has run.
        DotDmg = ResManager.Instance.UpdateUGUIFont(ResManager.Instance.Load("UI/UI_DotDemage") as GameObject);
        AddDmg = ResManager.Instance.UpdateUGUIFont(ResManager.Instance.Load("UI/UI_AddDemage") as GameObject);
    }
    
    public void CreateHPGage(int ngrade, string type, float scale)
    {
        // In tutorial mode a type of "knwu" gets no gauge; type must not be null, because Equals
        // is called on it.
        if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.TUTORIAL)
        {
            if (type.Equals("knwu"))
            {
                return;
            }
        }

        // Outside guerilla and raid modes, only grades up to 3 get a gauge.
        if (ngrade > 3 && GAME.GetInstance().playSubMode != CALRERO.PLAY_SUB_MODE.GUERILLA && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.RAID)
        {
            return;
        }

        // In guerilla or raid, grade 5 gets no gauge and higher grades are clamped, so grade 4
        // loads UI/UI_NPCHPGage3.
        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.GUERILLA ||
            GAME.GetInstance().playMode == CALRERO.PLAY_MODE.RAID)
        {
            if (ngrade == 5)
            {
                return;
            }

            if (ngrade > 3)
            {
                ngrade = 3;
            }
        }

        // An existing gauge is reused, so a later call with another grade keeps the first prefab
        // but still recomputes its height.
        if (HPGage == null)
        {
            HPGage = ResManager.Instance.Load("UI/UI_NPCHPGage" + ngrade) as GameObject;
        }

        // Example: type "hmp" with scale 1.5 gives 3.2 * 1.5 = 4.8 units above target; other types
        // keep the current value, which is 2.5 on a fresh component.
        if (type.Equals("hmb"))
        {
            HPGaugePositionGap = 2.8f;
        }
        else if (type.Equals("hmp") || type.Equals("cwc"))
        {
            HPGaugePositionGap = 3.2f;
        }

        HPGaugePositionGap = HPGaugePositionGap * scale;

        // Position is set before parenting, and assigning Transform.parent keeps the world
        // position, so the gauge stays at that height under target.
        HPGage.transform.position = target.transform.position + Vector3.up * HPGaugePositionGap;
        HPGage.transform.parent = target.transform;

        if (Camera.main && Camera.main.enabled) HPGage.transform.forward = Camera.main.transform.forward;

        if (HPSlider == null) HPSlider = HPGage.GetComponentInChildren<UISlider>();

        // New gauges start hidden, and the first SetHP call shows them.
        HideHp();
    }

    public void CreateHPGuageForNetPlayer(int ngrade)
    {
        // Unlike CreateHPGage, this always loads a new gauge and replaces the slider reference,
        // with no mode or grade checks.
        HPGage = ResManager.Instance.Load("UI/UI_NPCHPGage" + ngrade) as GameObject;

        HPGage.transform.position = target.transform.position + Vector3.up * HPGaugePositionGap;
        HPGage.transform.parent = target.transform;

        if (Camera.main && Camera.main.enabled) HPGage.transform.forward = Camera.main.transform.forward;

        HPSlider = HPGage.GetComponentInChildren<UISlider>();
    }

    public void HideHp()
    {
        if (HPGage)
        {
            HPGage.SetActive(false);
        }
    }

    //HP 컨트롤 
    public void SetHP(float fvalue)
    {
        // There are three paths: an existing gauge is shown and updated at the end of the frame, a
        // peer player without a gauge first gets a grade 3 gauge, and anything else writes the
        // slider at once.
        if (HPGage != null)
        {
            if (!HPGage.activeSelf) HPGage.SetActive(true);

            // Started by name, so DelaySetHP must keep that name for the call to find it.
            StartCoroutine("DelaySetHP", fvalue);
        }
        else
        {
            PlayerController pc = gameObject.GetComponentInChildren<PlayerController>();
            if (pc && pc.netPlayerType == NET_PLAYER.PEER)
            {
                CreateHPGuageForNetPlayer(3);
                StartCoroutine("DelaySetHP", fvalue);
            }
            else
            {
                //하찮은 스코프 달린 UI는 여기서 들어옵니다.
                if (HPSlider)
                {
                    // Direct path where the slider exists without HPGage; a value of 0 schedules
                    // hiding unless the character is a peer player.
                    HPSlider.value = fvalue;
                    if (fvalue == 0)
                    {
                        PlayerController combat = gameObject.GetComponentInChildren<PlayerController>();
                        if (combat && combat.netPlayerType == NET_PLAYER.PEER)
                        {
                            return;
                        }

                        StartCoroutine(DelayDestroyHPGage());
                    }
                }
            }
        }
    }

    IEnumerator DelaySetHP(float fvalue)
    {
        // Waits for the end of the frame before writing, and a value of 0 then schedules
        // DelayDestroyHPGage one frame later.
        yield return new WaitForEndOfFrame();

        if (HPSlider)
        {
            HPSlider.value = fvalue;
            if (fvalue == 0)
            {
                PlayerController combat = gameObject.GetComponentInChildren<PlayerController>();
                // Peer players keep their gauge visible at 0 instead of having it hidden.
                if (combat && combat.netPlayerType == NET_PLAYER.PEER)
                {
                    //원격 캐릭터는 위 코드에서 바꾸고 이쪽에서는 패스.
                    yield break;
                }

                StartCoroutine(DelayDestroyHPGage());
            }
        }
    }

    public IEnumerator DelayDestroyHPGage()
    {
        yield return new WaitForEndOfFrame();

        if (HPGage != null)
        {
            HPGage.SetActive(false);
            // Reset to full so the gauge shows 1 when SetHP next activates it.
            HPSlider.value = 1.0f;                       //다음번에 쓸때 오류가 나지 않도록 value 초기화
        }
    }

    /// <summary>
    /// Same hiding and reset as DelayDestroyHPGage, but done at once without waiting for the end of
    /// the frame.
    /// </summary>
    public void directDestroy()
    {
        if (HPGage != null)
        {
            HPGage.SetActive(false);
            HPSlider.value = 1.0f;
        }
    }

    //--------------------------------------------------------------------------------
    //뎀지 메세지
    public void spawnDemageMessage(int damage, int demageType, Pawn Attacker)
    {
        // Nothing is spawned without an enabled main camera, since every message is turned to face
        // it.
        if (!Camera.main || !Camera.main.enabled) return;

        // HEAD uses the N pool and CRITICAL the C pool; any type not listed falls through to the
        // plain PC damage text.
        if (demageType == (int)DRA_BulletHitType.HEAD) { SpawnNDemage(damage); }
        else if (demageType == (int)DRA_BulletHitType.CRITICAL) { SpawnCDemage(damage); }
        else if (demageType == (int)DRA_BulletHitType.ADD) { SpawnAddDemage(damage); }
        else if (demageType == (int)DRA_BulletHitType.DOT) { SpawnDotDemage(damage); }
        else { SpawnPCDemage(damage); }
    }
    //--------------------------------------------------------------------------------    
    //PC 기본 뎀지    
    void SpawnPCDemage(int damage)
    {
        if (!Camera.main || !Camera.main.enabled) return;

        // Taken from a pool and reactivated, then animated by MoveFade, so the popped object must
        // carry a UIObjectMoveFadeOut component.
        GameObject prefab = ObjectPoolMgr.GetInstance().PCDemage_Pool.pop();
        prefab.SetActive(true);
        prefab.transform.position = target.transform.position;

        prefab.transform.forward = Camera.main.transform.forward;

        if (prefab.GetComponentInChildren<UnityEngine.UI.Text>() != null)
        {
            prefab.GetComponentInChildren<UnityEngine.UI.Text>().text = "-" + damage.ToString();
        }

        prefab.GetComponent<UIObjectMoveFadeOut>().MoveFade(3, 0.05f, true);
    }
    //--------------------------------------------------------------------------------    
    //치명타 뎀지    
    void SpawnCDemage(int damage)
    {
        if (!Camera.main || !Camera.main.enabled) return;

        GameObject prefab = ObjectPoolMgr.GetInstance().CDemage_Pool.pop();
        prefab.SetActive(true);
        prefab.transform.position = target.transform.position;

        prefab.transform.forward = Camera.main.transform.forward;

        if (prefab.GetComponentInChildren<UnityEngine.UI.Text>() != null)
        {
            prefab.GetComponentInChildren<UnityEngine.UI.Text>().text = damage.ToString();
        }

        // Same steps as SpawnPCDemage, but without the minus sign and with PopFade instead of
        // MoveFade.
        prefab.GetComponent<UIObjectMoveFadeOut>().PopFade(0.15f, 0.2f, 1.5f, 2, true);
    }
    //--------------------------------------------------------------------------------    
    //헤드 뎀지    
    void SpawnNDemage(int damage)
    {
        if (!Camera.main || !Camera.main.enabled) return;

        GameObject prefab = ObjectPoolMgr.GetInstance().NDemage_Pool.pop();
        prefab.SetActive(true);
        prefab.transform.position = target.transform.position;

        prefab.transform.forward = Camera.main.transform.forward;

        if (prefab.GetComponentInChildren<UnityEngine.UI.Text>() != null)
        {
            prefab.GetComponentInChildren<UnityEngine.UI.Text>().text = damage.ToString();
        }
        prefab.GetComponent<UIObjectMoveFadeOut>().PopFade(0.1f, 0.2f, 2.0f, 1, true);
    }

    /// <summary>
    /// Battle mode shows no dot numbers; otherwise each hit overwrites the single DotDmg text at
    /// target.
    /// </summary>
    void SpawnDotDemage(int damage)
    {
        //대전모드에서 dot 디맬-메시지 띄우지 않는다.
        if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.BATTLE) return;
        if (!Camera.main || !Camera.main.enabled) return;

        if (!DotDmg) return;
        DotDmg.transform.position = target.transform.position;

        DotDmg.transform.forward = Camera.main.transform.forward;

        if (DotDmg.GetComponentInChildren<UnityEngine.UI.Text>() != null)
        {
            DotDmg.GetComponentInChildren<UnityEngine.UI.Text>().text = damage.ToString();            
        }

        // Stopping the pending DotProcessing first restarts the 0.3 second timer, so a steady
        // stream of dot hits keeps the newest number visible until 0.3 seconds after the last one.
        StopCoroutine("DotProcessing");
        StartCoroutine("DotProcessing");
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    IEnumerator DotProcessing()
    {
        yield return new WaitForSeconds(0.3f);

        if (DotDmg && DotDmg.GetComponentInChildren<UnityEngine.UI.Text>() != null)
        {
            DotDmg.GetComponentInChildren<UnityEngine.UI.Text>().text = string.Empty;            
        }
    }

    /// <summary>
    /// An empty AddDmg text means nothing is shown, so the number appears at once and clears after
    /// 0.3 seconds; otherwise the value waits in adddemageQ.
    /// </summary>
    void SpawnAddDemage(int damage)
    {
        if (!Camera.main || !Camera.main.enabled) return;

        if (!AddDmg) return;
        AddDmg.transform.position = target.transform.position;

        AddDmg.transform.forward = Camera.main.transform.forward;
        if (AddDmg.GetComponentInChildren<UnityEngine.UI.Text>().text.Equals(string.Empty))
        {
            AddDmg.GetComponentInChildren<UnityEngine.UI.Text>().text = "+" + damage.ToString();                        
            StartCoroutine("AddProcessing", 0.3f);
        }
        else
        {
            // Only the value that lands in an empty queue starts DelayResetAdd, so one drain chain
            // runs at a time.
            if (adddemageQ.Count == 0)
            {
                adddemageQ.Enqueue(damage);
                StartCoroutine("DelayResetAdd");
            }
            else
            {
                adddemageQ.Enqueue(damage);
            }
        }
    }

    /// <summary>
    /// Shows the next queued value every 0.15 seconds and cancels any pending clear. Example: a
    /// shows at once and b and c arrive while it is up; b shows at 0.15, c at 0.30, and the text
    /// clears at 0.45.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    IEnumerator DelayResetAdd()
    {
        yield return new WaitForSeconds(0.15f);

        if (!Camera.main || !Camera.main.enabled) yield break;
        if (!AddDmg) yield break;

        AddDmg.transform.forward = Camera.main.transform.forward;
        StopCoroutine("AddProcessing");

        AddDmg.GetComponentInChildren<UnityEngine.UI.Text>().text = "+" + adddemageQ.Dequeue().ToString();

        // Restarts itself while values remain, and once the queue is empty schedules the clear
        // 0.15 seconds later.
        if (adddemageQ.Count > 0)
        {
            StartCoroutine("DelayResetAdd");
        }
        else
        {
            StartCoroutine("AddProcessing", 0.15f);
        }
    }

    /// <summary>
    /// Clears AddDmg after time seconds; DelayResetAdd stops it by name when a newer value takes
    /// over.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    IEnumerator AddProcessing(float time)
    {
        yield return new WaitForSeconds(time);

        if (AddDmg)
        {
            AddDmg.GetComponentInChildren<UnityEngine.UI.Text>().text = string.Empty;
        }
    }

    /// <summary>
    /// Types 0 to 3 choose the label text, and any other type keeps the prefab's own text.
    /// </summary>
    public void spawnStateMessage(int type)
    {
        if (!Camera.main || !Camera.main.enabled) return;
        
        GameObject prefab = ResManager.Instance.UpdateUGUIFont(ResManager.Instance.Load("UI/UI_StateMessage") as GameObject);
        UnityEngine.UI.Text label = prefab.GetComponentInChildren<UnityEngine.UI.Text>();
        prefab.transform.position = target.transform.position;
        prefab.transform.forward = Camera.main.transform.forward;
        // Without a label the message is positioned but never animated.
        if (label == null) { return; }

        if (type == 0)
        {
            label.text = Data.GetString_UI("STRING_UI_COMBAT_001");//"가드";
        }
        else if (type == 1)
        {
            label.text = "KNOCKDWON";
        }
        else if (type == 2)
        {
            label.text = Data.GetString_UI("STRING_UI_COMBAT_002");//"스턴";
        }
        else if (type == 3)
        {
            label.text = Data.GetString_UI("STRING_UI_COMBAT_004");
        }

        prefab.GetComponent<UIObjectMoveFadeOut>().Start("up", 1.0f, false);
    }

    /// <summary>
    /// Shows a fixed armor-break text at target, so the prefab must contain a Text.
    /// </summary>
    public void SpawnAmorBreakMsg()
    {
        if (!Camera.main || !Camera.main.enabled) return;

        GameObject prefab = ResManager.Instance.UpdateUGUIFont(ResManager.Instance.Load("UI/UI_BreakMsg") as GameObject);
        prefab.transform.position = target.transform.position;
        prefab.transform.forward = Camera.main.transform.forward;

        UnityEngine.UI.Text label = prefab.GetComponentInChildren<UnityEngine.UI.Text>();
        label.text = Data.GetString_UI("STRING_UI_COMBAT_003");//아머브레이크

        prefab.GetComponent<UIObjectMoveFadeOut>().Start("up", 1.0f, false);
    }
    //--------------------------------------------------------------------------------
    //--------------------------------------------------------------------------------
}
