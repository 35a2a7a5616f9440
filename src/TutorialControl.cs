/*
 * Drives one tutorial step as an overlay on top of the live UI. It highlights a button, an area, a
 * drag path or a nearby monster. InitTutorialInfo stores the step data, resets leftovers and
 * starts WaitTime. WaitTime then calls SetTutorialInfo, which picks the talk box, layer and time
 * scale. NextTutorialInfo runs once per text page and, on the first page, builds the interaction.
 * For most kinds of interaction the control clones the real UI object under its own panel, rewires
 * the clone's click handlers back to this control, and replays the click on the original before
 * TutorialManager.NextStep advances. Shared fields hold the current step data, the clones and the
 * run flag, and DeactiveObject and ResetControl tear these down between steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CALRERO;

internal class TutorialControl : MonoBehaviour
{
    /// <summary>
    /// Inspector reference that no shown method reads; OnClickAllSkip has an empty body.
    /// </summary>
    public GameObject               m_kAllSkip;

    /// <summary>
    /// Skip button of the active talk box: child 1 of the chosen m_kArrType entry, assigned in
    /// SetTalkType.
    /// </summary>
    GameObject                      m_kSkipObejct;
    /// <summary>
    /// Text label of the active talk box, child 0 of the chosen m_kArrType entry. It stays
    /// unchanged if no entry matches the text mode.
    /// </summary>
    UILabel                         m_kDescriptionLabel;
    public GameObject               m_kCharacterImage;

    public GameObject               m_kTextBG;
    public GameObject               m_kBlackBG;
    public GameObject               m_kAreaObject;
    public GameObject               m_kHandObject;
    public GameObject               m_kNextTalk;
    public GameObject               m_kEffectObject;
    public UISprite                 m_kDrawLine;
    public GameObject               m_kHomeObject;
    /// <summary>
    /// Talk box variants indexed by the integer value of TUTORIAL_TEXT_MODE. Each needs a label at
    /// child 0, a skip object at child 1 and a "RightAnchor/Sprite" descendant.
    /// </summary>
    public GameObject[]             m_kArrType;
    GameObject                      m_kCurrentType;
    public TutorialInfo             m_kTutorialInfo;

    /// <summary>
    /// Real UI object the step points at. Clicks on its clone are replayed on this object, and
    /// OnClickNext reactivates it.
    /// </summary>
    GameObject                      m_kActionObject;
    /// <summary>
    /// Clone of the action object parented under this control. In E_AREA mode a non-null value
    /// stops a second clone from being built; ResetControl destroys it, which makes Unity's
    /// overloaded null check pass again.
    /// </summary>
    public GameObject               m_kDumyObject;
    /// <summary>
    /// Original children of the action object in multi-button sub-modes. OnSubBtnMsg nulls an entry
    /// once it is handled, and E_MULTI_CLICK waits until all entries are null.
    /// </summary>
    GameObject[]                    m_kSubDumyObject;
    /// <summary>
    /// Scroll view disabled while a clone is shown so the list under it cannot move; DeactiveObject
    /// re-enables it.
    /// </summary>
    UIScrollView                    m_kDumyScrollView;

    /// <summary>
    /// Index 0 is the drag source and index 1 the drop target, both resolved from the
    /// "parent-child;target" object string.
    /// </summary>
    GameObject[] m_kDragActionObject    = new GameObject[2];
    GameObject[] m_kDragDumyObject      = new GameObject[2];

    public AudioSource              audioplayer;
    Soul                            kSoul;
    /// <summary>
    /// Depth of this control's own UIPanel, captured at init and copied onto every panel inside a
    /// clone so the clones render at the overlay's depth.
    /// </summary>
    int                             m_iDepth;

    /// <summary>
    /// Unscaled seconds accumulated by WaitTime in the coroutine wait mode; reset to 0 on each
    /// init.
    /// </summary>
    float                           fTime;
    /// <summary>
    /// Gate for NextTutorialInfo. It is false until WaitTime finishes and SetTutorialInfo runs, and
    /// false again once the step hands off at the end of its text.
    /// </summary>
    bool                            m_bRun;
    /// <summary>
    /// Entry point for a new step. The panel depth is read before ResetControl so clones built
    /// later use it, and the black background is shown unless the sub-mode waits with it hidden.
    /// Everything visible is deferred to WaitTime, so NextTutorialInfo calls made before then
    /// return early because m_bRun is false.
    /// </summary>
    public void InitTutorialInfo(TutorialInfo kTutorialInfo)
    {
        m_kEffectObject.SetActive(false);

        m_bRun = false;

        m_iDepth = gameObject.GetComponent<UIPanel>().depth;
        ResetControl();
        m_kTutorialInfo = kTutorialInfo;
        fTime = 0;
        TutorialManager.GetInstance().m_bIsTutorial = true;

        if (m_kTutorialInfo.m_eSubMode == TUTORIAL_SUB_MODE.E_WAIT_DEACTIVE_BG)
        {
            if (m_kBlackBG.activeSelf)
            {
                m_kBlackBG.SetActive(false);
            }
        }
        else if (!m_kBlackBG.activeSelf)
        {
            m_kBlackBG.SetActive(true);
        }

        // Runs for at least one frame, so the step's UI always appears after the current frame has
        // rendered.
        StartCoroutine(WaitTime());
    }
    /// <summary>
    /// Delays the step by its wait time plus 0.1 s. E_NOT_CO uses WaitForSeconds, which counts
    /// scaled time. The other mode sums Time.unscaledDeltaTime, so it still advances while
    /// Time.timeScale is 0. For example, with a wait time of 1.0 the loop exits once fTime reaches
    /// 1.1.
    /// </summary>
    IEnumerator WaitTime()
    {
        yield return new WaitForEndOfFrame();
        if (m_kTutorialInfo.m_eWaitMode == TUTORIAL_WAIT_MODE.E_NOT_CO)
        {
            yield return new WaitForSeconds(m_kTutorialInfo.m_fWaitTime + 0.1f);
        }
        else
        {
            while (fTime < m_kTutorialInfo.m_fWaitTime + 0.1f)
            {
                fTime += Time.unscaledDeltaTime;
                yield return null;
            }
        }

        // Polls every frame for steps 13 and 21102 until their UI reports ready; every other step
        // breaks out at once.
        while (true)
        {
            if (m_kTutorialInfo.m_iPassiveStep == 13)
            {
                if (UINetManager.GetInstance().ScenarioReward != null && UINetManager.GetInstance().ScenarioReward.GetComponent<ScenarioRewardControl>().bRunCardActive)
                {
                    break;
                }
            }
            else if (m_kTutorialInfo.m_iPassiveStep == 21102)
            {
                if(AnimateUI.GetInstance().Raid.GetComponent<RaidinfoCtrl>().IsRaidListComplate())
                {
                    break;
                }
            }
            else
            {
                break;
            }
            yield return null;
        }
        SetTutorialInfo();
    }
    /// <summary>
    /// Makes the step visible. m_bRun is set before SetTalkType and NextTutorialInfo because
    /// NextTutorialInfo does nothing while it is false. The talk box is chosen first because
    /// NextTutorialInfo writes into m_kDescriptionLabel. The layer is picked from the root and step
    /// number, and the time scale is applied only in E_NOT_CO wait mode.
    /// </summary>
    void SetTutorialInfo()
    {
        // Steps 17101 through 17999 hide the collider panel of AnimateUI, when that instance
        // exists.
        if (m_kTutorialInfo.m_iPassiveStep > 17100 && m_kTutorialInfo.m_iPassiveStep < 18000)
        {
            if (AnimateUI.GetInstance() != null)
            {
                AnimateUI.GetInstance().ColliderPanel.SetActive(false);
            }
        }
        if (m_kTutorialInfo.m_iPassiveStep == 30002)
        {
            m_kHomeObject.SetActive(true);
        }
        if(m_kTutorialInfo.m_iPassiveStep == 31002)
        {
            m_kHomeObject.SetActive(true);
        }
        string szLog = string.Format("Tutorial Step = {0}, Next Step = {1}\n", m_kTutorialInfo.m_iPassiveStep, m_kTutorialInfo.m_iNextStep);

        if (m_kTutorialInfo.m_iPassiveStep == 23208 || m_kTutorialInfo.m_iPassiveStep == 23108)
        {
        }
        else if (16000 <= m_kTutorialInfo.m_iPassiveStep && m_kTutorialInfo.m_iPassiveStep < 16010)
        {
            if(MissionPopupControl.GetInstance() != null)
            {
                if(MissionPopupControl.GetInstance().IsOpen)
                {
                    AnimateUI.GetInstance().CloseStageInfo();
                }
            }
        }
        m_bRun = true;
        SetTalkType();
        NextTutorialInfo();
        // The first test catches E_MAIN_UI and every step from 30000 upward whatever its root.
        // Because of that, the E_BATTLE_UI branch below only sees steps under 30000 and goes to
        // layer 12.
        if (m_kTutorialInfo.m_eRoot == TUTORIAL_ROOT.E_MAIN_UI || m_kTutorialInfo.m_iPassiveStep >= 30000)
        {
            NGUITools.SetLayer(gameObject, 17);
        }
        else if (m_kTutorialInfo.m_eRoot == TUTORIAL_ROOT.E_BATTLE_UI)
        {
            if (!GAME.GetInstance().IsWideScreen && m_kTutorialInfo.m_iPassiveStep >= 30000)
            {
                NGUITools.SetLayer(gameObject, 13);
            }
            else
            {
                NGUITools.SetLayer(gameObject, 12);
            }
        }
        else if (m_kTutorialInfo.m_eRoot == TUTORIAL_ROOT.E_INGAME_UI)
        {
            // In-game steps 21000 to 21999 use layer 13 on non-wide screens and 17 on wide ones;
            // all other in-game steps use layer 5.
            if (21000 <= m_kTutorialInfo.m_iPassiveStep && m_kTutorialInfo.m_iPassiveStep < 22000)
            {
                if (!GAME.GetInstance().IsWideScreen)
                {
                    NGUITools.SetLayer(gameObject, 13);
                }
                else
                {
                    NGUITools.SetLayer(gameObject, 17);
                }
            }
            else
            {
                NGUITools.SetLayer(gameObject, 5);
            }
        }
        else
        {
            NGUITools.SetLayer(gameObject, 5);
        }

        if (m_kTutorialInfo.m_eWaitMode == TUTORIAL_WAIT_MODE.E_NOT_CO)
        {
            if (!m_kTutorialInfo.m_bStop)
            {
                Time.timeScale = 1f;
            }
            else if(m_kTutorialInfo.m_bStop)
            {
                Time.timeScale = 0f;
            }
        }
        // E_DEACTIVE_BG mode hides the black background here, after setup. The E_WAIT_DEACTIVE_BG
        // sub-mode already hid it in InitTutorialInfo.
        if (m_kTutorialInfo.m_eMode == TUTORIAL_MODE.E_DEACTIVE_BG || m_kTutorialInfo.m_eSubMode == TUTORIAL_SUB_MODE.E_WAIT_DEACTIVE_BG)
        {
            m_kBlackBG.SetActive(false);
        }
    }
    /// <summary>
    /// Shows only the talk box whose index equals the text mode and hides the rest. For example, a
    /// text mode with integer value 1 activates m_kArrType[1] and binds its label, skip object and
    /// next-arrow. The skip object is hidden afterwards, even when it was kept from a previous
    /// step.
    /// </summary>
    void SetTalkType()
    {
        for(int i = 0; i < m_kArrType.Length; ++i)
        {
            if (m_kTutorialInfo.m_eTextMode == (TUTORIAL_TEXT_MODE)i)
            {
                m_kCurrentType = m_kArrType[i];
                m_kArrType[i].SetActive(true);
                m_kDescriptionLabel = m_kArrType[i].transform.GetChild(0).GetComponent<UILabel>();
                m_kSkipObejct = m_kArrType[i].transform.GetChild(1).gameObject;

                m_kNextTalk = m_kArrType[i].transform.FindChild("RightAnchor/Sprite").gameObject;
            }
            else
            {
                m_kArrType[i].SetActive(false);
            }
        }
        if (m_kSkipObejct != null)
        {
            m_kSkipObejct.SetActive(false);
        }
    }
    /// <summary>
    /// Requires SetTalkType to have set m_kSkipObejct; the label is filled only while the skip
    /// object is active.
    /// </summary>
    void InitString()
    {
        if (m_kSkipObejct.activeSelf)
        {
            UILabel kLabel = m_kSkipObejct.GetComponentInChildren<UILabel>();
            kLabel.text = Data.GetString_UI("STRING_UI_TUTORIAL_SKIP");
        }
    }
    /// <summary>
    /// Splits "root-child;target" into {root, child, target}. For example, "Root-Child;Target" has
    /// ';' at 10 and '-' at 4, giving "Root", "Child" and "Target". The input needs a ';' and a '-'
    /// before it; without them IndexOf returns -1 and Substring throws ArgumentOutOfRangeException.
    /// </summary>
    public string[] GetSearchObjectName(string _szString)
    {
        string[] arrString = new string[3];
        int iSeparator = _szString.IndexOf(";");

        arrString[0] = _szString.Substring(0, iSeparator);
        int iRoot = arrString[0].IndexOf("-");

        arrString[2] = _szString.Substring(iSeparator + 1, _szString.Length - arrString[0].Length - 1);
        arrString[1] = arrString[0].Substring(iRoot + 1, arrString[0].Length - iRoot - 1);
        arrString[0] = arrString[0].Substring(0, iRoot);

        return arrString;
    }
    /// <summary>
    /// Advances one text page per call, from SetTutorialInfo and from OnClickNext. While pages
    /// remain it shows the page whose key is m_szStepString followed by m_iTextStep, for example
    /// "ABC" and 2 give "ABC2". On the first page whose action is not yet built it also builds the
    /// interaction. After the last page, an area step, or a button step whose action was never set,
    /// hides the overlay and asks TutorialManager for the next step. Button steps that were set up
    /// wait for OnBtnMsg instead.
    /// </summary>
    public void NextTutorialInfo()
    {
        if (!m_bRun)
            return;
        if (m_kTutorialInfo.m_iTextStep <= m_kTutorialInfo.m_iMaxTextStep)
        {
            string szStepString = string.Format("{0}{1}", m_kTutorialInfo.m_szStepString, m_kTutorialInfo.m_iTextStep);
            if (m_kDescriptionLabel != null)
            {
                // 튜토리얼 2스텝의 경우 아이템 드롭 갯수를 명시하는 특수성을 반영
                if (m_kTutorialInfo.m_szStepString.Contains("QUESTITEMDROP") || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL)
                {
                    // The reward list decides which format arguments go with the text key. With
                    // three items and the first two sharing an item ID, only items 0 and 2 are
                    // passed. Otherwise each item contributes its name and count, and zero or more
                    // than three items pass the key alone.
                    List<Item> kItems = TutorialManager.GetInstance().m_kReceiveItem;
                    string[] arrST = new string[TutorialManager.GetInstance().m_kReceiveItem.Count];
                    for (int i = 0; i < kItems.Count; ++i)
                    {
                        arrST[i] = Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[kItems[i].nItemID][0]);
                    }
                    if (kItems.Count == 3)
                    {
                        if (kItems[0].nItemID == kItems[1].nItemID)
                        {
                            //    강철조각 x ??   기회주의자 x ??
                            // -> [기회주의자] x ?? 이런식이므로 괄호를 벗겨줘야한다.
                            m_kDescriptionLabel.text = Data.GetString_TOOLTIP(szStepString, arrST[0], kItems[0].nItemCnt, arrST[2], kItems[2].nItemCnt);
                        }
                        else
                        {
                            //    [강철조각] x ??   [강철조각] x ??   기회주의자 x ??
                            // -> [강철조각] x ??   [강철조각] x ??   기회주의자 x ?? 이런식이므로 괄호를 혼합해서 벗겨줘야한다.
                            m_kDescriptionLabel.text = Data.GetString_TOOLTIP(szStepString, arrST[0], kItems[0].nItemCnt, arrST[1], kItems[1].nItemCnt, arrST[2], kItems[2].nItemCnt);
                        }
                    }
                    else if (kItems.Count == 2)
                    {
                        m_kDescriptionLabel.text = Data.GetString_TOOLTIP(szStepString, arrST[0], kItems[0].nItemCnt, arrST[1], kItems[1].nItemCnt);
                    }
                    else if (kItems.Count == 1)
                    {
                        m_kDescriptionLabel.text = Data.GetString_TOOLTIP(szStepString, arrST[0], kItems[0].nItemCnt);
                    }
                    else
                    {
                        m_kDescriptionLabel.text = Data.GetString_TOOLTIP(szStepString);
                    }

                }
                else
                {
                    m_kDescriptionLabel.text = Data.GetString_TOOLTIP(szStepString);
                }
            }

            // Builds the interaction only once per step: m_bAction is set as each mode is built,
            // and an action count of -1 means the step has no interaction.
            if (!m_kTutorialInfo.m_bAction && m_kTutorialInfo.m_iActionCnt != -1)
            {
                if (m_kTutorialInfo.m_eMode == TUTORIAL_MODE.E_DRAG)
                {
                    // Drag mode reads the object string as parent-child-target. The source is
                    // searched under the parent, and the target is searched from the root.
                    m_kTutorialInfo.m_bAction = true;
                    string[] arrString = GetSearchObjectName(m_kTutorialInfo.m_szObjectName);
                    GameObject kParentObject = Tutorial_Util.GetStringToActionObject(arrString[0], m_kTutorialInfo.m_eRoot);
                    if (m_kTutorialInfo.m_eSubMode == TUTORIAL_SUB_MODE.E_MULTI)
                    {
                        m_kDragActionObject[0] = Tutorial_Util.GetStringToActionObject(arrString[1], m_kTutorialInfo.m_eRoot, kParentObject);

                    }
                    else if (m_kTutorialInfo.m_eSubMode == TUTORIAL_SUB_MODE.E_MULTI_CLICK)
                    {
                        m_kDragActionObject[0] = Tutorial_Util.GetStringToActionObject(arrString[1], m_kTutorialInfo.m_eRoot, kParentObject);
                    }
                    else
                    {
                        m_kDragActionObject[0] = Tutorial_Util.GetStringToActionObject(arrString[1], m_kTutorialInfo.m_eRoot, kParentObject);
                    }
                    m_kDragActionObject[1] = Tutorial_Util.GetStringToActionObject(arrString[2], m_kTutorialInfo.m_eRoot);

                    SetDragActionObject();
                }
                else if(m_kTutorialInfo.m_eMode == TUTORIAL_MODE.E_SEARCH_MOB)
                {
                    SetSearchMonster();
                }
                else
                {
                    // Button, area and destroy modes resolve the object name directly. If nothing
                    // is found, no interaction is built, so the step advances once the text runs
                    // out.
                    m_kActionObject = Tutorial_Util.GetStringToActionObject(m_kTutorialInfo.m_szObjectName, m_kTutorialInfo.m_eRoot);
                    if (m_kActionObject != null)
                    {
                        if (m_kTutorialInfo.m_eMode == TUTORIAL_MODE.E_BTN)
                        {
                            m_kTutorialInfo.m_bAction = true;
                            // 유닛소울 선택의 경우 첫번째 셀을 넣으면 잠김이 있으므로 강제적으로 잠김이 해제된 셀을 넣어준다.
                            if (m_kTutorialInfo.m_eSubMode == TUTORIAL_SUB_MODE.E_WAIT_SELECT)
                            {
                                // Scans the siblings of the found cell for one whose child 1
                                // sprite is disabled and whose child 3 sprite name contains "x",
                                // and uses the first such cell as the action object. Each sibling
                                // needs at least four children.
                                Transform kParentTrans = m_kActionObject.transform.parent;
                                for (int i = 0; i < kParentTrans.childCount; ++i)
                                {
                                    Transform kChildTrans = kParentTrans.GetChild(i);
                                    if (kChildTrans.GetChild(1).GetComponent<UISprite>().enabled == false && kChildTrans.GetChild(3).GetComponent<UISprite>().spriteName.Contains("x") == true)
                                    {
                                        m_kActionObject = kChildTrans.gameObject;
                                        break;
                                    }
                                }
                            }
                            SetBtnActionObject();
                        }
                        else if (m_kTutorialInfo.m_eMode == TUTORIAL_MODE.E_AREA)
                        {
                            // Guards against building a second area clone when a clone from this
                            // step still exists.
                            if (m_kDumyObject == null)
                                SetAreaActionObject();
                        }
                        else if (m_kTutorialInfo.m_eMode == TUTORIAL_MODE.E_DESTROY)
                        {
                            // Destroy mode removes the object and advances at once, returning
                            // before the text step is incremented.
                            DestroyImmediate(m_kActionObject);
                            TutorialManager.GetInstance().NextStep();
                            return;
                        }
                    }
                }
            }

            m_kTutorialInfo.m_iTextStep++;
        }
        else if (m_kTutorialInfo.m_eMode == TUTORIAL_MODE.E_AREA || (m_kTutorialInfo.m_eMode == TUTORIAL_MODE.E_BTN && !m_kTutorialInfo.m_bAction))
        {
            // Listed step numbers restore normal time before advancing, since earlier setup may
            // have paused the game.
            if (!m_kTutorialInfo.m_bAction)
            {
                if (m_kTutorialInfo.m_iPassiveStep == 25013)
                {
                    Time.timeScale = 1f;
                }
                else if (m_kTutorialInfo.m_iPassiveStep == 11101)
                {
                    Time.timeScale = 1f;
                }
                else if (m_kTutorialInfo.m_iPassiveStep == 2007)
                {
                    Time.timeScale = 1f;
                }
                else if (m_kTutorialInfo.m_iPassiveStep == 2014)
                {
                    Time.timeScale = 1f;
                }
                else if (m_kTutorialInfo.m_iPassiveStep == 66)
                {
                    Time.timeScale = 1f;
                }
                else if (m_kTutorialInfo.m_iPassiveStep == 59)
                {
                    Time.timeScale = 1f;
                }
                else if (m_kTutorialInfo.m_iPassiveStep == 54)
                {
                    Time.timeScale = 1f;
                }
                DeactiveObject();
                TutorialManager.GetInstance().NextStep();
                m_bRun = false;
            }
        }
    }
    GameObject CreateaActionObject(GameObject _kActionObject)
    {
        GameObject kActionObject = Instantiate(_kActionObject);
        UIPlaySound kPlaySound = kActionObject.GetComponentInChildren<UIPlaySound>();
        if(kPlaySound != null)
        {
            Destroy(kPlaySound);
        }

        kActionObject.transform.parent = this.transform;
        kActionObject.transform.localScale = Vector3.one;
        kActionObject.transform.position = _kActionObject.transform.position;
        if (m_kTutorialInfo.m_eMode == TUTORIAL_MODE.E_AREA)
        {
            // In area mode the nearest panel at or above the clone gets m_iDepth added before the
            // child-panel loop runs; a panel on the clone itself is then set to m_iDepth by that
            // loop.
            if (kActionObject.GetComponentInParent<UIPanel>() != null)
            {
                kActionObject.GetComponentInParent<UIPanel>().depth += m_iDepth;
            }
        }

        UIPanel[] arrPanel = kActionObject.GetComponentsInChildren<UIPanel>();
        for (int i = 0; i < arrPanel.Length; ++i)
            arrPanel[i].depth = m_iDepth;
        if (m_kTutorialInfo.m_eRoot != TUTORIAL_ROOT.E_BATTLE_UI)
        {
            NGUITools.SetLayer(kActionObject, 13);
        }
        else
        {
            NGUITools.SetLayer(kActionObject, 12);
        }
        return kActionObject;
    }
    /// <summary>
    /// Button mode. The next-arrow is hidden because progress comes from clicking the highlighted
    /// button, not from OnClickNext. Multi sub-modes route every clickable in the clone to
    /// OnSubBtnMsg. All other sub-modes strip the clone's handlers and give it a single trigger
    /// that calls OnBtnMsg. Afterwards the hand pointer and effect are positioned on the clone.
    /// </summary>
    void SetBtnActionObject()
    {
        if (m_kNextTalk != null)
        {
            m_kNextTalk.SetActive(false);
        }

        // For a skill button, MP is refilled to maximum and cooldown slots 0 to 5 are reset, so
        // the highlighted skill can be used when clicked.
        if (m_kActionObject.name.Contains("skillButton"))
        {
            GAME.GetInstance().Player.addMP(GAME.GetInstance().Player.stat.MPMax, 0);
            for (int i = 0; i < 6; i++)
            {
                GAME.GetInstance().Player.PlayerUi.ResetCooltime(i, false);
            }
        }

        m_kDumyObject = CreateaActionObject(m_kActionObject);

        if (m_kTutorialInfo.m_eSubMode == TUTORIAL_SUB_MODE.E_MULTI || m_kTutorialInfo.m_eSubMode == TUTORIAL_SUB_MODE.E_MULTI_CLICK)
        {
            GameObject[] arrCollierWithClick;
            UIEventTrigger[] arrCollider = m_kDumyObject.GetComponentsInChildren<UIEventTrigger>();
            int iSubMax = 0;
            // UIEventTrigger components take priority; UIButton components are used only when the
            // clone has no triggers. Each delegate passes the clicked GameObject so OnSubBtnMsg
            // can tell which one fired.
            if (arrCollider.Length > 0)
            {
                arrCollierWithClick = new GameObject[arrCollider.Length];
                for (int i = 0; i < arrCollider.Length; ++i)
                {
                    EventDelegate onClickEventDelegate = new EventDelegate(this, "OnSubBtnMsg");
                    onClickEventDelegate.parameters[0] = new EventDelegate.Parameter() { obj = arrCollider[i].gameObject };
                    arrCollider[i].onClick.Clear();
                    arrCollider[i].onClick.Add(onClickEventDelegate);
                    arrCollierWithClick[i] = arrCollider[i].gameObject;
                    if(arrCollierWithClick[i].GetComponentInParent<UIPanel>() != null)
                    {
                        arrCollierWithClick[i].GetComponentInParent<UIPanel>().depth += 104;
                    }
                }

                iSubMax = arrCollider.Length;
            }
            else
            {
                UIButton[] arrButton = m_kDumyObject.GetComponentsInChildren<UIButton>();
                arrCollierWithClick = new GameObject[arrButton.Length];
                for (int i = 0; i < arrButton.Length; ++i)
                {
                    EventDelegate onClickEventDelegate = new EventDelegate(this, "OnSubBtnMsg");
                    onClickEventDelegate.parameters[0] = new EventDelegate.Parameter() { obj = arrButton[i].gameObject };
                    arrButton[i].onClick.Clear();
                    arrButton[i].onClick.Add(onClickEventDelegate);
                    arrCollierWithClick[i] = arrButton[i].gameObject;
                }
                iSubMax = arrButton.Length;
            }

            m_kHandObject.SetActive(true);
            // Each clickable gets its own hand pointer and effect copy. The template hand is
            // active while it is being copied and is hidden again after the loop.
            for (int i = 0; i < iSubMax; ++i)
            {
                GameObject kHandObject = Instantiate(m_kHandObject);
                kHandObject.transform.parent = arrCollierWithClick[i].transform;
                kHandObject.transform.localPosition = new Vector3(kHandObject.GetComponent<UISprite>().localSize.x * 0.25f, kHandObject.GetComponent<UISprite>().localSize.x * -0.25f);
                // 이펙트 추가
                GameObject kEffectObject = Instantiate(m_kEffectObject);
                // The effect sits one quarter of the hand's width to the left and a quarter of its
                // height up from the hand. For an 80x80 hand at (20,-20) it lands at (0,0).
                kEffectObject.SetActive(true);
                kEffectObject.transform.parent = arrCollierWithClick[i].transform;
                kEffectObject.transform.localScale = Vector3.one * 0.5f;
                kEffectObject.transform.localPosition = kHandObject.transform.localPosition + new Vector3(-(kHandObject.GetComponent<UISprite>().localSize.x * 0.25f), kHandObject.GetComponent<UISprite>().localSize.y * 0.25f, 0f);

                kHandObject.GetComponent<TweenScale>().PlayForward();
            }
            if (iSubMax > 0)
            {
                // The array is sized by the clone's clickable count but filled from the original's
                // children. The original must not have more children than the clone has
                // clickables, or the index goes out of range.
                m_kSubDumyObject = new GameObject[iSubMax];
                m_kHandObject.SetActive(true);
                for (int i = 0; i < m_kActionObject.transform.childCount; ++i)
                {
                    m_kSubDumyObject[i] = m_kActionObject.transform.GetChild(i).gameObject;
                }
            }
            m_kHandObject.SetActive(false);
        }
        else
        {
            UIButton[] arrButton = m_kDumyObject.GetComponentsInChildren<UIButton>();
            for (int i = 0; i < arrButton.Length; ++i)
            {
                arrButton[i].onClick.Clear();
            }


            // DestroyImmediate is used instead of Destroy because Destroy only takes effect at the
            // end of the frame. The GetComponent calls below would otherwise still find an old
            // trigger rather than the one added here.
            UIEventTrigger[] arrTrigger = m_kDumyObject.GetComponentsInChildren<UIEventTrigger>();
            for (int i = 0; i < arrTrigger.Length; ++i)
            {
                DestroyImmediate(arrTrigger[i]);
            }
            m_kDumyObject.AddComponent<UIEventTrigger>();

			EventDelegate onClickEventDelegate = new EventDelegate(this, "OnBtnMsg");
			onClickEventDelegate.parameters[0] = new EventDelegate.Parameter() { obj = m_kDumyObject };
			m_kDumyObject.GetComponent<UIEventTrigger>().onClick.Clear();
			m_kDumyObject.GetComponent<UIEventTrigger>().onClick.Add(onClickEventDelegate);
            if (m_kTutorialInfo.m_iPassiveStep == 10101)
            {
                // #47582
                BoxCollider[] arrCollider = m_kDumyObject.GetComponentsInChildren<BoxCollider>();
                // Step 10101 disables every child collider. When one exists, a single 170x52
                // collider is added on the clone root, so only that box receives the click.
                for (int i = 0; i < arrCollider.Length; ++i)
                {
                    arrCollider[i].enabled = false;
                }
                if (m_kDumyObject.GetComponentInChildren<BoxCollider>() != null)
                {
                    BoxCollider kMyCollider = m_kDumyObject.AddComponent<BoxCollider>();
                    kMyCollider.size = new Vector3(170, 52, 0);
                    kMyCollider.center = new Vector3(0, 0, -20);
                }
            }
            else if (m_kTutorialInfo.m_iPassiveStep == 28014)
            {
                // #49025
                m_kDumyObject.transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;
                {
                    // Step 28014 disables the collider of child 0 and adds a 222x226 box collider
                    // on the clone root in its place.
                    BoxCollider kMyCollider = m_kDumyObject.AddComponent<BoxCollider>();
                    kMyCollider.size = new Vector3(222, 226, 0);
                }
            }
            else if (m_kTutorialInfo.m_iPassiveStep == 22003 || m_kTutorialInfo.m_iPassiveStep == 22007)
            {
                // #49025
                BoxCollider[] arrCollider = m_kDumyObject.GetComponentsInChildren<BoxCollider>();
                // Steps 22003 and 22007 disable the second collider found, so at least two
                // colliders must exist.
                arrCollider[1].enabled = false;
            }
            else if (m_kDumyObject.GetComponentInChildren<BoxCollider>() != null)
            {
                m_kDumyObject.GetComponentInChildren<BoxCollider>().enabled = true;
            }

            // Except on step 52, when a "DraggablePanel" exists the clone's drag component is
            // removed and the list's scroll view is disabled, so dragging on the clone cannot
            // scroll the real list. Step 17 instead raises the clone's panel above this control's
            // panel.
            if(m_kTutorialInfo.m_iPassiveStep != 52)
            {
                GameObject kDraggablePanel = Tutorial_Util.GetStringToActionObject("DraggablePanel", m_kTutorialInfo.m_eRoot);
                if (kDraggablePanel != null)
                {
                    UIPanel kDraggablePanelUI = kDraggablePanel.GetComponent<UIPanel>();
                    Vector3 kRootDepth = m_kDumyObject.transform.localPosition;
                    m_kDumyObject.transform.localPosition = kRootDepth;
                    if (m_kTutorialInfo.m_iPassiveStep != 17)
                    {
                        if (m_kDumyObject.GetComponentInChildren<UIDragScrollView>() != null)
                        {
                            Destroy(m_kDumyObject.GetComponentInChildren<UIDragScrollView>());
                            m_kDumyScrollView = kDraggablePanel.GetComponentInChildren<UIScrollView>();
                            m_kDumyScrollView.enabled = false;
                        }
                    }
                    else
                    {
                        m_kDumyObject.GetComponentInChildren<UIPanel>().depth += this.GetComponent<UIPanel>().depth + 1;
                    }
                }
            }
        }

        // Step 23000 uses a fixed hand position. Other steps place the hand a quarter of its width
        // right and down from the clone, for example (20,-20) for an 80-wide sprite, and step 32
        // shifts it a further 150 left.
        m_kHandObject.SetActive(true);
        if (m_kTutorialInfo.m_iPassiveStep == 23000)
        {
            m_kHandObject.transform.localPosition = new Vector3(-440.0f, 270.0f, 0.0f);
        }
        else
        {
            m_kHandObject.transform.localPosition = m_kDumyObject.transform.localPosition + new Vector3(m_kHandObject.GetComponent<UISprite>().localSize.x * 0.25f, m_kHandObject.GetComponent<UISprite>().localSize.x * -0.25f);

            if ( m_kTutorialInfo.m_iPassiveStep == 32 )
            {
                m_kHandObject.transform.localPosition += new Vector3(-150.0f, 0.0f);
            }
        }

        m_kHandObject.GetComponent<TweenScale>().PlayForward();

        m_kEffectObject.SetActive(true);
        m_kEffectObject.transform.localScale = Vector3.one;
        m_kEffectObject.transform.localPosition = m_kHandObject.transform.localPosition + new Vector3(-(m_kHandObject.GetComponent<UISprite>().localSize.x * 0.25f), m_kHandObject.GetComponent<UISprite>().localSize.y * 0.25f, 0f);
    }
    /// <summary>
    /// Area mode. The next-arrow is shown because OnClickNext advances this step. A highlight frame
    /// is sized and placed over the action object's first sprite. A leaf action object in the
    /// E_NONE sub-mode is replaced by its parent, that object is cloned with all colliders off so
    /// the clone cannot be clicked, and the original is hidden until OnClickNext reactivates it
    /// using the same choice.
    /// </summary>
    void SetAreaActionObject()
    {
        if (m_kNextTalk != null)
        {
            m_kNextTalk.SetActive(true);
        }


        m_kAreaObject.SetActive(true);
        UISprite kAreaSprite = m_kAreaObject.GetComponent<UISprite>();
        UISprite kActionSprite = m_kActionObject.GetComponentInChildren<UISprite>();
        kAreaSprite.width = kActionSprite.width;
        kAreaSprite.height = kActionSprite.height;
        m_kAreaObject.transform.position = m_kActionObject.transform.position;

        GameObject kEnableActionObject = null;
        if (m_kTutorialInfo.m_eSubMode == TUTORIAL_SUB_MODE.E_NONE)
        {
            if (m_kActionObject.transform.childCount > 0)
            {
                kEnableActionObject = m_kActionObject;
            }
            else
            {
                kEnableActionObject = m_kActionObject.transform.parent.gameObject;
            }
        }
        else
        {
            kEnableActionObject = m_kActionObject;
        }
        m_kDumyObject = CreateaActionObject(kEnableActionObject);
        if (m_kTutorialInfo.m_eSubMode == TUTORIAL_SUB_MODE.E_NONE)
        {
            GameObject kDraggablePanel = Tutorial_Util.GetStringToActionObject("DraggablePanel", m_kTutorialInfo.m_eRoot);
            if (kDraggablePanel != null)
            {
                UIPanel kDraggablePanelUI = kDraggablePanel.GetComponent<UIPanel>();
                Vector3 kRootDepth = m_kDumyObject.transform.localPosition;
                m_kDumyObject.transform.localPosition = kRootDepth;
                if (m_kTutorialInfo.m_iPassiveStep != 17)
                {
                    if (m_kDumyObject.GetComponentInChildren<UIDragScrollView>() != null)
                    {
                        Destroy(m_kDumyObject.GetComponentInChildren<UIDragScrollView>());
						// The clone's own UIEventTrigger is removed together with the drag
						// component so it cannot start actions on the real list.
						if(m_kDumyObject.GetComponent<UIEventTrigger>() != null)
						{
							Destroy(m_kDumyObject.GetComponent<UIEventTrigger>());
						}
                        m_kDumyScrollView = kDraggablePanel.GetComponentInChildren<UIScrollView>();
                        m_kDumyScrollView.enabled = false;
                    }
                }
                else
                {
                    m_kDumyObject.GetComponentInChildren<UIPanel>().depth += this.GetComponent<UIPanel>().depth + 1;
                }
            }
        }
        else
        {
            // Other sub-modes forget a scroll view kept from an earlier step without re-enabling
            // it.
            if (m_kDumyScrollView != null)
            {
                m_kDumyScrollView = null;
            }
        }

        BoxCollider[] arrCollider = m_kDumyObject.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < arrCollider.Length; ++i)
        {
            arrCollider[i].enabled = false;
        }
        kEnableActionObject.SetActive(false);

        if (m_kTutorialInfo.m_iPassiveStep != 17 && m_kDumyObject.GetComponent<BoxCollider>() != null)
        {
            m_kDumyObject.GetComponent<BoxCollider>().enabled = false;
        }
    }
    /// <summary>
    /// Drag mode. It clones the source and target, then draws a line sprite from the source toward
    /// the target. For example, source (0,0) and target (100,100) give an angle of 45° and a width
    /// of 141. The hand loops along the same path over 2.5 s. The TweenPosition added here is
    /// destroyed by DeactiveObject, SetCharacterInfo or SetSoulInfo, so each drag step starts with
    /// a fresh one.
    /// </summary>
    void SetDragActionObject()
    {
        for (int i = 0; i < m_kDragActionObject.Length; ++i)
        {
            m_kDragDumyObject[i] = CreateaActionObject(m_kDragActionObject[i]);
        }

        Vector3 kPointA = m_kDragDumyObject[0].transform.localPosition;
        Vector3 kPointB = m_kDragDumyObject[1].transform.localPosition;
        Vector3 kDiff = kPointB - kPointA;
        float fAngle = Mathf.Atan2(kDiff.y, kDiff.x) * Mathf.Rad2Deg;
        float fDistance = Vector3.Distance(kPointA, kPointB);
        m_kDrawLine.gameObject.SetActive(true);
        m_kDrawLine.transform.localPosition = kPointA;
        m_kDrawLine.transform.rotation = Quaternion.AngleAxis(fAngle, Vector3.forward);
        m_kDrawLine.width = (int)fDistance;

        m_kHandObject.SetActive(true);
        TweenPosition kTweenPosition = m_kHandObject.AddComponent<TweenPosition>();
        kTweenPosition.from = kPointA + new Vector3(m_kHandObject.GetComponent<UISprite>().localSize.x * 0.25f, m_kHandObject.GetComponent<UISprite>().localSize.x * -0.25f);
        kTweenPosition.to = kPointB + new Vector3(m_kHandObject.GetComponent<UISprite>().localSize.x * 0.25f, m_kHandObject.GetComponent<UISprite>().localSize.x * -0.25f);
        kTweenPosition.style = UITweener.Style.Loop;
        kTweenPosition.duration = 2.5f;
        kTweenPosition.method = UITweener.Method.EaseInOut;
        kTweenPosition.PlayForward();
        if (m_kTutorialInfo.m_eSubMode == TUTORIAL_SUB_MODE.E_NONE)
        {
            // The E_NONE sub-mode requires a SoulCardInfo above the source so its Soul can be
            // loaded into the cloned drag component.
            kSoul = m_kDragActionObject[0].GetComponentInParent<SoulCardInfo>().Soul;
            m_kDragDumyObject[0].GetComponentInChildren<EquipDragDrop>().InitDragDropSoul(kSoul);
        }
        // From step 23000 upward the step is switched to area mode with no action. Once its text
        // runs out, NextTutorialInfo hides the overlay and advances.
        if (m_kTutorialInfo.m_iPassiveStep >= 23000)
        {
            m_kTutorialInfo.m_eMode = TUTORIAL_MODE.E_AREA;
            m_kTutorialInfo.m_bAction = false;
        }
    }

    // 튜토리얼 캐릭터의 장착/장착해제 이후 반응
    public void SetCharacterInfo(long nCID, int iDropCode)
    {
        // Called after a drag completes. It requires SetDragActionObject to have filled both drag
        // clones. It clears the manager's tutorial flag, hides the drag visuals and removes the
        // hand tween, then advances unless the active step is -1. Neither argument is read.
        TutorialManager.GetInstance().m_bIsTutorial = false;
        for(int i = 0 ; i < 2; ++i)
        {
            m_kDragDumyObject[i].SetActive(false);
        }
        m_kDrawLine.gameObject.SetActive(false);
        Destroy(m_kHandObject.GetComponent<TweenPosition>());

        if (m_kTutorialInfo.m_iActiveStep != -1)
        {
            m_kTutorialInfo.m_bAction = false;
            TutorialManager.GetInstance().NextStep();
        }
    }

    // 튜토리얼 소울의 장착/장착해제 이후 반응
    public void SetSoulInfo(int iIndex, bool bFlag)
    {
        // Same teardown as SetCharacterInfo for the soul drag, and it also clears the Soul kept
        // for the dragged clone; neither argument is read.
        TutorialManager.GetInstance().m_bIsTutorial = false;
        for (int i = 0; i < 2; ++i)
        {
            m_kDragDumyObject[i].SetActive(false);
            kSoul = null;
        }
        m_kDrawLine.gameObject.SetActive(false);
        Destroy(m_kHandObject.GetComponent<TweenPosition>());

        if (m_kTutorialInfo.m_iActiveStep != -1)
        {
            m_kTutorialInfo.m_bAction = false;
            TutorialManager.GetInstance().NextStep();
        }
    }
    /// <summary>
    /// Replays a click on the real object. A UIEventTrigger found in the object or its children
    /// fires onPress, then onRelease, falling back to onClick when there are no release handlers.
    /// Otherwise a UIButton's onClick is fired, and as a last resort an "OnClick" message is sent
    /// to the object itself.
    /// </summary>
    void SendActionObjectMsg(GameObject _kGameObject)
    {
        if (_kGameObject.GetComponentInChildren<UIEventTrigger>() != null)
        {
            if (_kGameObject.GetComponentInChildren<UIEventTrigger>().onPress.Count > 0)
            {
                EventDelegate.Execute(_kGameObject.GetComponentInChildren<UIEventTrigger>().onPress);
            }
            if (_kGameObject.GetComponentInChildren<UIEventTrigger>().onRelease.Count > 0)
            {
                EventDelegate.Execute(_kGameObject.GetComponentInChildren<UIEventTrigger>().onRelease);
            }
            else
            {
                EventDelegate.Execute(_kGameObject.GetComponentInChildren<UIEventTrigger>().onClick);
            }
        }
        else if (_kGameObject.GetComponentInChildren<UIButton>() != null)
        {
            EventDelegate.Execute(_kGameObject.GetComponentInChildren<UIButton>().onClick);
        }
        else
        {
            _kGameObject.SendMessage("OnClick");
        }
    }
    /// <summary>
    /// Handler wired onto the button clone. The argument is not read; the click is forwarded to the
    /// original action object, so the real UI reacts as if clicked. The overlay is then hidden,
    /// normal time is restored in E_NOT_CO mode, and the step advances unless the active step is
    /// -1.
    /// </summary>
    public void OnBtnMsg(GameObject _kGameObject)
    {
        SendActionObjectMsg(m_kActionObject);
        DeactiveObject();
        if (m_kTutorialInfo.m_eWaitMode == TUTORIAL_WAIT_MODE.E_NOT_CO)
        {
            Time.timeScale = 1f;
        }

        if (m_kTutorialInfo.m_iActiveStep != -1)
        {
            TutorialManager.GetInstance().NextStep();
        }
        // #37141 -----------------------------------------------
        if (m_kTutorialInfo.m_iPassiveStep < 3000 && m_kTutorialInfo.m_eRoot == TUTORIAL_ROOT.E_BATTLE_UI)
        {
            // Battle steps below 3000 then reset cooldown slots 0 and 1 with a true flag.
            for (int i = 0; i < 2; i++)
            {
                GAME.GetInstance().Player.PlayerUi.ResetCooltime(i, true);
            }
        }
        // ------------------------------------------------------
    }

    public void OnSubBtnMsg(GameObject _kGameObject)
    {
      
        GameObject kGameObject = null;
        // Maps the clicked clone part back to the original child by name. First it checks whether
        // the clicked object's parent has the same name. Then it checks whether the clicked name
        // contains the original's name: a clone named "BtnA(Clone)" matches an original "BtnA".
        // Only the second kind of match marks the entry as handled. The clicked object's parent
        // must exist, and a match is needed, because a null target is then passed to
        // SendActionObjectMsg.
        for (int i = 0; i < m_kSubDumyObject.Length; ++i)
        {
            if (m_kSubDumyObject[i] == null) continue;

            // 롱 버튼을 누르면 _kGameObject가 UIPlaySound를 달아놓은 오브젝트인데 메시지를 받아야하는건 UIButton이 달린 부모오브젝트이다.
            if(_kGameObject.transform.parent.name.Equals(this.m_kSubDumyObject[i].name) == true)
            {
                kGameObject = m_kSubDumyObject[i];
                break;
            }
            // Select Btn의 경우 UIButton이 달린 버튼을 누르면 이름 뒤에 (Clone)이 포함되어 있다.
            else if (_kGameObject.name.Contains(this.m_kSubDumyObject[i].name) == true)
            {
                kGameObject = m_kSubDumyObject[i];
                m_kSubDumyObject[i] = null;
                break;
            }

        }

        SendActionObjectMsg(kGameObject);
        // E_MULTI_CLICK hides each clicked clone part and returns while any entry is still
        // unhandled, so the step advances only after every button has been clicked. Other
        // sub-modes advance on the first click.
        if (m_kTutorialInfo.m_eSubMode == TUTORIAL_SUB_MODE.E_MULTI_CLICK)
        {
            _kGameObject.SetActive(false );

            for (int i = 0; i < m_kSubDumyObject.Length; ++i)
            {
                if (m_kSubDumyObject[i] != null)
                {
                    return;
                }
            }
        }

        if (m_kTutorialInfo.m_iActiveStep != -1)
        {
            TutorialManager.GetInstance().NextStep();
        }
    }
    /// <summary>
    /// Next-arrow handler. It shows the original object that SetAreaActionObject hid: the action
    /// object itself when it has children or the sub-mode is not E_NONE, otherwise its parent. It
    /// then moves to the next text page.
    /// </summary>
    public void OnClickNext()
    {
        if (m_kActionObject != null)
        {
            GameObject kEnableActionObject = null;
            if (m_kActionObject.transform.childCount > 0 || m_kTutorialInfo.m_eSubMode != TUTORIAL_SUB_MODE.E_NONE)
            {
                kEnableActionObject = m_kActionObject;
            }
            else
            {
                kEnableActionObject = m_kActionObject.transform.parent.gameObject;
            }
            kEnableActionObject.SetActive(true);
        }
        NextTutorialInfo();
    }

    /// <summary>
    /// Hides every overlay piece this control built for a step (hand, area frame, effect, clones,
    /// talk box, character image, drag line), removes the hand tween and re-enables any scroll view
    /// disabled during setup. The clones are hidden rather than destroyed; ResetControl destroys
    /// them.
    /// </summary>
    void DeactiveObject()
    {
        m_kHandObject.SetActive(false);
        m_kAreaObject.SetActive(false);
        m_kEffectObject.SetActive(false);
        if (m_kDumyObject != null)
        {
            m_kDumyObject.SetActive(false);
        }

        if (m_kCurrentType != null)
        {
            m_kCurrentType.SetActive(false);
        }
        if (m_kCharacterImage != null)
        {
            m_kCharacterImage.SetActive(false);
        }

        if (m_kSubDumyObject != null)
        {
            for (int i = 0; i < m_kSubDumyObject.Length; ++i)
            {
                if (m_kSubDumyObject[i] != null)
                {
                    m_kSubDumyObject[i].SetActive(false);
                }
            }
        }
        for (int i = 0; i < 2; ++i)
        {
            if (m_kDragDumyObject[i] != null)
            {
                m_kDragDumyObject[i].SetActive(false);
            }
        }
        if (m_kDrawLine != null)
        {
            m_kDrawLine.gameObject.SetActive(false);
        }
        Destroy(m_kHandObject.GetComponent<TweenPosition>());
        if (m_kDumyScrollView != null)
        {
            m_kDumyScrollView.enabled = true;
        }
    }
    /// <summary>
    /// Clears the previous step before a new one is stored. The button or area clone is destroyed
    /// immediately. The sub-object entries are destroyed only when an AnimateUI instance exists and
    /// are always nulled, so the next step starts with no sub-objects.
    /// </summary>
    public void ResetControl()
    {
        m_kTutorialInfo = null;
        m_kActionObject = null;
        DestroyImmediate(m_kDumyObject);

        // 서브 튜토리얼동작에 복제를 사용하기 때문에 여기서 처리해준다.
        if (m_kSubDumyObject != null)
        {
            for (int i = 0; i < m_kSubDumyObject.Length; ++i)
            {
                if (AnimateUI.GetInstance() != null)
                {
                    DestroyImmediate(m_kSubDumyObject[i]);
                }
                m_kSubDumyObject[i] = null;
            }
            m_kSubDumyObject = null;
        }
        m_kAreaObject.SetActive(false);
        m_kHandObject.SetActive(false);
    }
    /// <summary>
    /// Search-monster mode hides the black background and lets the SearchMonster coroutine decide
    /// when the step ends.
    /// </summary>
    void SetSearchMonster()
    {
        m_kBlackBG.SetActive(false);
        StartCoroutine(SearchMonster());
    }
    /// <summary>
    /// Checks the player's AutoPC target list at the end of each frame. When any target is closer
    /// than 2 units, the game is paused, the action flag is cleared and the step advances; the
    /// coroutine then stops. The loop runs until that happens.
    /// </summary>
    IEnumerator SearchMonster()
    {
        yield return new WaitForEndOfFrame();
        float fDistance = 0.0f;

        while (true)
        {
            while (fDistance > 1.0f)
            {
                fDistance += Time.unscaledDeltaTime;
                yield return null;
            }
            List<GameObject> kTargetList = GAME.GetInstance().Player.GetComponent<AutoPC>().targetList;
            for (int i = 0; i < kTargetList.Count; ++i)
            {
                float fMinDistnace = Vector3.Distance(GAME.GetInstance().Player.transform.position, kTargetList[i].transform.position);
                if (Mathf.Abs(fMinDistnace) < 2.0f)
                {
                    Time.timeScale = 0.0f;
                    m_kTutorialInfo.m_bAction = false;
                    TutorialManager.GetInstance().NextStep();

                    yield return new WaitForEndOfFrame();
                    yield break;
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Hides the current talk box without touching the other overlay pieces.
    /// </summary>
    public void SetWaitMode()
    {
        if (m_kCurrentType != null)
        {
            m_kCurrentType.SetActive(false);
        }
    }
    /// <summary>
    /// Skip handler. Steps below 10 look up their own table row. Later steps round down to the
    /// hundred, for example 16005 % 100 = 5, so row 16000 is used. The value at index 11 of that
    /// row is converted to the ID sent with the account and character. The step is then set to
    /// 999999 in the first case and 0 in the second, and the manager's skip flag is set.
    /// </summary>
    void OnClickSkip()
    {
        if (m_kTutorialInfo.m_iPassiveStep < 10)
        {
            int iTutorialID = CALRERO.SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[m_kTutorialInfo.m_iPassiveStep][11]);

            UINetManager.GetInstance().OnRequestTutorialSet(GAME.GetInstance().accountInfo.accountID,
           GAME.GetInstance().getSelectedCharacterInfo().nCID, iTutorialID);

            m_kTutorialInfo.m_iPassiveStep = 999999;
            GAME.GetInstance().m_iTutorialStep = 999999;
            TutorialManager.GetInstance().m_bSkip = true;

        }
        else
        {
            int iLastStep = m_kTutorialInfo.m_iPassiveStep % 100;


            int iTutorialID = CALRERO.SafeConvert.ToInt32(Data.GetInstance().TUTORIAL_Dic[m_kTutorialInfo.m_iPassiveStep - iLastStep][11]);

            UINetManager.GetInstance().OnRequestTutorialSet(GAME.GetInstance().accountInfo.accountID,
                GAME.GetInstance().getSelectedCharacterInfo().nCID, iTutorialID);

            m_kTutorialInfo.m_iPassiveStep = 0;
            GAME.GetInstance().m_iTutorialStep = 0;
            TutorialManager.GetInstance().m_bSkip = true;

        }
    }
    void OnClickAllSkip()
    {

    }
    /// <summary>
    /// Home handler. With an AnimateUI present, open windows are closed in CoHomeStart. Otherwise
    /// the stage, scene name, gained experience, buffs and play modes are reset before the
    /// "Loading" scene is loaded.
    /// </summary>
    void OnClickHome()
    {
        if (AnimateUI.GetInstance() != null)
        {
            StartCoroutine(CoHomeStart());
        }
        else
        {
            GAME.GetInstance().StageID = 0;
            GAME.GetInstance().LoadSceneName = string.Empty;

            GAME.GetInstance().GetComponent<MissionChecker>().GainExp = 0;
            GAME.GetInstance().BuffListReset();

            GAME.GetInstance().playMode = PLAY_MODE.HOME;
            GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.NONE;
            GAME.GetInstance().UIID = CALRERO.UI_ID.NONE;
            
            Application.LoadLevel("Loading");
        }
    }
    /// <summary>
    /// Waits for the end of the frame, then closes each open window that AnimateUI reports, or that
    /// the mission or soul controls hold. It then waits a further end of frame and 0.5 s of scaled
    /// time before resetting the shortcut state and advancing the tutorial.
    /// </summary>
    IEnumerator CoHomeStart()
    {
        yield return new WaitForEndOfFrame();
        int iCount = 0;
        if (AnimateUI.GetInstance().LevelUpAlram != null)
        {
            iCount += 1;
            DestroyImmediate(AnimateUI.GetInstance().LevelUpAlram);
        }
        if (AnimateUI.GetInstance().Achievement != null)
        {
            iCount += 1;
            AnimateUI.GetInstance().CloseAchievement();
            UINetManager.GetInstance().OnRequestRefreshNewFlag(GAME.GetInstance().accountInfo.accountID,
            NetClient.GetInstance().chatChannelID, 0, GAME.GetInstance().GetMinTime(), false, null);
        }
        if (AnimateUI.GetInstance().m_kAttendEvent != null)
        {
            iCount += 1;
            DestroyImmediate(AnimateUI.GetInstance().m_kAttendEvent);
        }
        if (AnimateUI.GetInstance().EliteDungeon != null)
        {
            iCount += 1;
            AnimateUI.GetInstance().CloseEliteDungeon();
            AnimateUI.GetInstance().CloseModeBidge();
        }
        if (AnimateUI.GetInstance().DarkDungeon != null)
        {
            iCount += 1;
            AnimateUI.GetInstance().CloseGuerrillaInfo();
            AnimateUI.GetInstance().CloseModeBidge();
        }

        if (MissionControl.GetInstance() != null)
        {
            iCount += 1;
            MissionControl.GetInstance().OnClickClose();
            AnimateUI.GetInstance().CloseModeBidge();
        }
        if (AnimateUI.GetInstance().SoulWindow != null)
        {
            iCount += 1;
            SoulControl.GetInstance().OnClickClose();
        }

        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.5f);

        AnimateUI.GetInstance().ShortCutType = SHORTCUT_TYPE.DEFAULT;
        GAME.GetInstance().SoulMgr.IsSoulShortcut = false;
        TutorialManager.GetInstance().NextStep();
    }
    /// <summary>
    /// Builds the voice key from the step number. Step 1 appends the page just shown:
    /// NextTutorialInfo has already incremented m_iTextStep, so after page 3 the value is 4 and the
    /// key is "1_3".
    /// </summary>
    IEnumerator SetTutorialSound()
    {
        yield return new WaitForEndOfFrame();
        string szSound = m_kTutorialInfo.m_iPassiveStep.ToString();
        if (m_kTutorialInfo.m_iPassiveStep == 1)
        {
            szSound = string.Format("{0}_{1}", szSound, m_kTutorialInfo.m_iTextStep-1);
        }
        PlaySound(szSound);
    }
    /// <summary>
    /// Plays nothing while the SFX option is off or when no clip loads from the tutorial voice path
    /// for the given key.
    /// </summary>
    void PlaySound(string _szSoundIndex)
    {
        if (!OptionManager.Instance.SFX)
        {
            return;
        }

        string szAddress = string.Format("Sound/SFX/INGAME/TUTORIAL/T_Voice_{0}", _szSoundIndex);
        AudioClip kAudioClip = (AudioClip)ResManager.Instance.LoadOnly(szAddress, typeof(AudioClip));

        if (kAudioClip != null)
        {
            audioplayer.clip = kAudioClip;
            audioplayer.Play();
        }
    }
    /// <summary>
    /// Stops playback and clears the clip, so a later PlaySound always assigns a fresh one.
    /// </summary>
    public void StopSound()
    {
        audioplayer.Stop();
        audioplayer.clip = null;
    }
}
