/*
 * Builds the mode selection screen for battle or scenario mode: a paged grid of menu items from
 * the main menu table, page dots, and arrow buttons that slide the grid 920 units per page.
 * InitModeBridge fills the item, point and collider lists that the paging, collider and shortcut
 * methods index into, so it must run first. A static instance is published while the object is
 * enabled. If AnimateUI holds a shortcut type, the screen goes on to the requested dungeon after a
 * short delay or a server request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class ModeBridgeControl : MonoBehaviour {
    /// <summary>
    /// This is the duration of the page slide tween. DeleteComponent destroys the tween 0.5 s after
    /// it starts, whatever this value is.
    /// </summary>
    public float AnimateTime;

    public UILabel ModeTitle;

    public UIButton NextBtn;
    public UIButton PreBtn;

    public GameObject ItemGridObject;
    public GameObject PointGridObject;

    public GameObject BlackBG;

    public AddItem ItemGrid;
    public AddItem PointGrid;

    public UIButton CloseBtn;

    public UILabel ServerTimeLabel;

    /// <summary>
    /// The value is 1 for scenario and 2 for battle; any other mode leaves it at 0. It selects the
    /// main menu rows and decides how DelayOpenNormalDungeon clicks.
    /// </summary>
    int m_nType;
    int m_nPageIndex;

    /// <summary>
    /// Holds the last value passed to SetCollider and is exposed by ColliderState.
    /// SetColliderByIndex does not update it.
    /// </summary>
    bool m_bCollider;

    GameObject m_errorPopup;

    List<GameObject> m_listItem = new List<GameObject>();
    List<GameObject> m_listPoint = new List<GameObject>();
    /// <summary>
    /// This list and m_listPointInfo are only appended to, so a second InitModeBridge call on the
    /// same instance adds entries after the old ones.
    /// </summary>
    List<BoxCollider> m_listCollider = new List<BoxCollider>();
    List<ModeMainPagePtnInfo> m_listPointInfo = new List<ModeMainPagePtnInfo>();

    private static ModeBridgeControl _instance = null;
    
    public bool ColliderState { get { return m_bCollider; } }

    public GameObject ErrorPopup {
        get {
            return m_errorPopup;
        }
        set {
            m_errorPopup = value;
        }
    }

    public static ModeBridgeControl GetInstance() {
        return _instance;
    }

    void OnEnable() {
        // The most recently enabled instance wins. OnDisable clears the reference only if it still
        // points here, so a newer instance is not erased.
        _instance = this;
    }

    void OnDisable() {
        if (_instance == this) {
            _instance = null;
        }
    }

    public void InitModeBridge(CALRERO.PLAY_MODE eMode) {
        if (!GAME.GetInstance().IsWideScreen) {
            CloseBtn.gameObject.transform.localPosition = new Vector3(507.0f, CloseBtn.gameObject.transform.localPosition.y);
        }

        ServerTimeLabel.gameObject.SetActive(false);
        if (eMode == CALRERO.PLAY_MODE.BATTLE) {
            m_nType = 2;
            ModeTitle.text = Data.GetString_UI("STRING_UI_MAIN_BATTLE_TITLE");
			// The server time label is started only in battle mode.
			StartCoroutine(AnimateUI.CoDisplayServerTime(ServerTimeLabel.gameObject, ServerTimeLabel));
        }
        else if (eMode == CALRERO.PLAY_MODE.SCENARIO) {
            m_nType = 1;
            ModeTitle.text = Data.GetString_UI("STRING_UI_MAIN_ADVENTURE_TITLE");
        }

        SortedList<int, List<string>> temp = Data.GetInstance().GetMainMenu(m_nType);
        ItemGrid.ItemCount = temp.Count;
        m_listItem = ItemGrid.SetItem("UI/UI_ModeItem", Vector3.one);

        // Each page shows four items. For example, 9 items give nValue 2 and 3 page dots, and 6
        // items give 2 dots.
        int nValue = ItemGrid.ItemCount / 4;

        if (ItemGrid.ItemCount <= 4) {
            PointGrid.gameObject.SetActive(false);
            PreBtn.gameObject.SetActive(false);
            NextBtn.gameObject.SetActive(false);
        }
        else if (ItemGrid.ItemCount > 4) {
            if (nValue == 0) {
                PointGrid.ItemCount = 1;
            }
            else if (nValue > 0) {
                PointGrid.ItemCount = (ItemGrid.ItemCount / 4) + 1;
            }
            m_listPoint = PointGrid.SetItem("UI/UI_PagePoint", Vector3.one);
            // The dots are centred by shifting the grid left 15 units per extra dot, so 3 dots
            // move it to -30.
            PointGrid.transform.localPosition = new Vector3(-15.0f * (PointGrid.ItemCount - 1), PointGrid.transform.localPosition.y);

            for (int i = 0; i < m_listPoint.Count; i++) {
                m_listPointInfo.Add(m_listPoint[i].GetComponent<ModeMainPagePtnInfo>());
                m_listPointInfo[i].InitMainPagePtn(i);
            }

            SetPagePoint(0);
        }

        int nCount = 0;
        foreach (KeyValuePair<int, List<string>> item in temp) {
            // Items are initialized in ascending key order from the SortedList, so m_listItem
            // indexes follow that order. DelayOpenDarkDungeon relies on this when it uses index 2.
            m_listItem[nCount].GetComponent<ModeMainItemInfo>().InitModeMainItem(item.Key, item.Value, eMode);
            m_listCollider.Add(m_listItem[nCount].GetComponent<BoxCollider>());
            nCount++;
        }

        // The shortcut runs only after all items and colliders exist, because the delayed openers
        // click items from m_listItem.
        if (AnimateUI.GetInstance().ShortCutType != CALRERO.SHORTCUT_TYPE.NULL) {
            GotoShortCut();
        }
    }

    public void GotoShortCut() {
        switch (AnimateUI.GetInstance().ShortCutType) {
            case CALRERO.SHORTCUT_TYPE.NORMAL_DUNGEON:
                StartCoroutine(DelayOpenNormalDungeon());
                break;

            case CALRERO.SHORTCUT_TYPE.DARK_DUNGEON:
                StartCoroutine(DelayOpenDarkDungeon());
                break;

            case CALRERO.SHORTCUT_TYPE.ELITE_DUNGEON:
                // The elite dungeon shortcut sends a server request instead of clicking an item.
                UINetManager.GetInstance().OnReqEliteDungeonOpen(GAME.GetInstance().accountInfo.accountID);
                break;

            case CALRERO.SHORTCUT_TYPE.BOSS_RAID:
                AnimateUI.GetInstance().OpenRaidBridge(false);
                break;

            case CALRERO.SHORTCUT_TYPE.GUILD_WAR:
                break;
        }
    }

    public void OnClickClose() {
        // If the update reward has not been collected, its side button is shown again and the side
        // buttons are rearranged before the screen closes.
        if (!GAME.GetInstance().is_GotUpdateReward) {
            if(AnimateUI.GetInstance() != null) {
                AnimateUI.GetInstance().SideFuncBtn.UpdateRewardBtn.gameObject.SetActive(true);
                AnimateUI.GetInstance().ArrangeSideButton();
            }
        }
        AnimateUI.GetInstance().CloseModeBidge();
    }

    public void OnClickPrePage() {
        if (m_nPageIndex == 0) {
            return;
        }

        TweenPosition _tween = ItemGridObject.AddComponent<TweenPosition>();

        _tween.duration = AnimateTime;
        _tween.from = ItemGridObject.transform.localPosition;
        // Adding 920 moves the grid right so the previous page comes into view; OnClickNextPage
        // subtracts the same amount.
        _tween.to = new Vector3(_tween.from.x + 920.0f, _tween.from.y);
        _tween.PlayForward();

        SetPagePoint(m_nPageIndex - 1);
        // The coroutine is started by name, so the string must match the method name
        // DeleteComponent.
        StartCoroutine("DeleteComponent", 0.5f);
    }

    public void OnClickNextPage() {
        if (m_nPageIndex == m_listPointInfo.Count - 1) {
            return;
        }

        TweenPosition _tween = ItemGridObject.AddComponent<TweenPosition>();

        _tween.duration = AnimateTime;
        _tween.from = ItemGridObject.transform.localPosition;
        _tween.to = new Vector3(_tween.from.x - 920.0f, _tween.from.y);
        _tween.PlayForward();

        SetPagePoint(m_nPageIndex + 1);
        StartCoroutine("DeleteComponent", 0.5f);
    }

    [Obfuscation(Exclude = true)]
    IEnumerator DeleteComponent(float fTime) {
        yield return new WaitForSeconds(fTime);
        DestroyImmediate(ItemGridObject.GetComponent<TweenPosition>());
    }

    public void SetPagePoint(int nPageIndex) {
        m_nPageIndex = nPageIndex;

        for (int i = 0; i < m_listPointInfo.Count; i++) {
            m_listPointInfo[i].SetNearPage();
        }
        // Every dot is first set to the near state, then the chosen page's dot is marked current.
        // An index outside the dot list throws.
        m_listPointInfo[nPageIndex].SetCurrentPage();
    }

    public void SetCollider(bool bEnable) {
        m_bCollider = bEnable;

        for (int i = 0; i < m_listCollider.Count; i++) {
            m_listCollider[i].enabled = bEnable;
        }
    }

    /// <summary>
    /// Only the collider at nIndex stays enabled and all others are turned off. An index outside
    /// the list disables them all.
    /// </summary>
    public void SetColliderByIndex(int nIndex) {
        for (int i = 0; i < m_listCollider.Count; i++) {
            if (i == nIndex) {
                m_listCollider[i].enabled = true;
            }
            else if (i != nIndex) {
                m_listCollider[i].enabled = false;
            }
        }
    }

    IEnumerator DelayOpenNormalDungeon() {
        yield return new WaitForSeconds(0.2f);
        if (m_nType == 1) {
            m_listItem[0].GetComponent<ModeMainItemInfo>().OnClickMissionItemInfo();
        }
        else if (m_nType == 2) {
            // In battle mode, ModeType on the first item is lowered by 4 just for this click and
            // then restored.
            m_listItem[0].GetComponent<ModeMainItemInfo>().ModeType -= 4;
            m_listItem[0].GetComponent<ModeMainItemInfo>().OnClickMissionItemInfo();
            m_listItem[0].GetComponent<ModeMainItemInfo>().ModeType += 4;
        }
    }

    IEnumerator DelayOpenDarkDungeon() {
        yield return new WaitForSeconds(0.2f);
        // This clicks the third item in sorted key order.
        m_listItem[2].GetComponent<ModeMainItemInfo>().OnClickMissionItemInfo();
    }
}
