/*
 * Drives the soul screen: InitSoul opens it on the skill-soul section, SetSoulInfo swaps the main
 * window for the detail panel, and OnClickClose sends any pending equipment change to the server
 * before closing the window. A static instance is registered while this component is enabled and
 * cleared when it is disabled, and the shared SoulMgr is cleared when the object is destroyed.
 * SetCreateEffect builds a fading, shrinking sprite for a newly created soul stone.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Text;

public class SoulControl : MonoBehaviour {

    #region Data
    public UILabel Title;

    public GameObject SoulWindow;
    public GameObject SkillSoul;
    public GameObject SubSoul;
    public GameObject SoulEquip;
    public GameObject SoulInfoPopup
    {
        get { return m_soulInfoPopup; }
        set { m_soulInfoPopup = value; }
    }
    public SoulInfoControl SoulInfo;
    [HideInInspector]
    public Soul SelectedSoul = new Soul();
    
	public UITable SkillSoulTable;

    public SoulGridControl SoulGrid;
    public SoulGridControl SubSoulGrid;

    public SkillSlotControl SkillSlots;
    public SkillSlotControl SubSkillSlots;

    public SoulFunctionControl SoulFunc;

    bool m_bEquipable = true;
    public bool CanEquip { get { return m_bEquipable; } set { m_bEquipable = value; } }
    GameObject m_soulInfoPopup;

    [HideInInspector]
    public int SelectedEquipFlag;

    [HideInInspector]
    public int Price_Stone;

    public GameObject BlackBG;
    public GameObject SubSoulGrindPopup {
        set { m_subSoulGrindPopup = value; }
        get { return m_subSoulGrindPopup; }
    }

    public GameObject SubSoulCreatePopup {
        set { m_subSoulCreatePopup = value; }
        get { return m_subSoulCreatePopup;      }
    }

    private GameObject m_subSoulGrindPopup;
    private GameObject m_subSoulCreatePopup;
    
    
    /// <summary>
    /// Set in InitSoul from the camera group and null until InitSoul has run.
    /// </summary>
    Camera m_upperCam;
    public Camera UpperCam {
        get {               return m_upperCam;      }
    }

    public GameObject GachaResultObject;
    
    /// <summary>
    /// Durations that SetCreateEffect gives to its position, scale and alpha tweens.
    /// </summary>
    public float DurationPos;
    public float DurationScale;
    public float DurationAlpha;
    
    #endregion

    #region Instance
    private static SoulControl _instance = null;
    /// <summary>
    /// Returns the instance registered in OnEnable and falls back to a scene search when none is
    /// registered. The result can still be null, because FindObjectOfType skips inactive objects.
    /// </summary>
    public static SoulControl GetInstance()
    {
        if (_instance == null)
        {
            _instance = GameObject.FindObjectOfType(typeof(SoulControl)) as SoulControl;
        }
        return _instance;
    }
    void OnEnable()
    {
        _instance = this;
    }
    /// <summary>
    /// Clears the static reference only while it still points at this component, so disabling an
    /// older copy does not unregister a newer enabled one.
    /// </summary>
    void OnDisable()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
    void OnDestroy() {
        GAME.GetInstance().SoulMgr.Clear();
    }
    #endregion

	void Start () {
	}

    /// <summary>
    /// iTab goes to SoulFunc.InitFunction. Whatever the tab, the window opens with the skill-soul
    /// section shown and the sub-soul, equip and detail panels hidden.
    /// </summary>
    public void InitSoul(int iTab = 0)
    {
        // Uses the camera group's child at index 2 as the upper camera, so that group needs at
        // least three children or GetChild throws.
        m_upperCam = AnimateUI.GetInstance().CameraGroup.transform.GetChild(2).GetComponent<Camera>();
        SoulWindow.SetActive(true);
        SoulInfo.gameObject.SetActive(false);
        SkillSoul.SetActive(true);
        SubSoul.SetActive(false);
        SoulEquip.SetActive(false);
        Title.text = Data.GetString_UI("STRING_UI_SOUL_TITLE");
        SoulFunc.InitFunction(iTab);

        GAME.GetInstance().CloseIndicator(true);
    }

    IEnumerator AnchorFix() {
        yield return new WaitForEndOfFrame();

        UIAnchor[] anchors = GetComponentsInChildren<UIAnchor>();
        foreach (UIAnchor anchor in anchors) {
            if (anchor.side == UIAnchor.Side.TopLeft) {
                if (anchor.uiCamera != null) 
                {
                    anchor.relativeOffset.x = -anchor.uiCamera.rect.y;
                }
                else
                {
                    UICamera anotherCamera = AnimateUI.GetInstance().GetComponentInChildren<UICamera>();
                    anchor.relativeOffset.x = -anotherCamera.GetComponent<Camera>().rect.y;
                }

            }
        }
    }

    public GameObject GetGridType()
    {
       return null;
    }

    public GameObject GetSoulObject(int nIndex)
    {
        for (int i = 0; i < GetGridType().transform.childCount; i++)
        {
            GameObject soul = GetGridType().transform.GetChild(i).gameObject;
            if (soul.GetComponent<InfiniteItemBehavior>().itemDataIndex == nIndex) { return soul; }
        }
        return null;
    }

    public void OnClickClose()
    {
        if( GachaResultObject != null )
            DestroyObject( GachaResultObject );    
        
        // Only one request is sent per close. A sub-soul change takes priority over a skill-soul
        // change, and the action change is sent only when neither equip flag is set.
        if (GAME.GetInstance().SoulMgr.IsChangeSubSoul)
        {
            // The pending passive-slot changes are packed as JSON and sent for the character at
            // SelectedCharIndex in the account's character list.
            JSONObject subEquipObj = GAME.GetInstance().SoulMgr.GetChangeEquipSoul(CALRERO.SLOT_STATE.PASSIVE);
            UINetManager.GetInstance().RequestSubSoulEquip(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, subEquipObj);
        }
        else if(GAME.GetInstance().SoulMgr.IsChangeSkillSoul)
        {
            JSONObject skillEquipObj = GAME.GetInstance().SoulMgr.GetChangeEquipSoul(CALRERO.SLOT_STATE.ACTIVE);
            UINetManager.GetInstance().RequestSkillSoulEquip(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, skillEquipObj);
        }
        else if (!GAME.GetInstance().SoulMgr.IsChangeSkillSoul && !GAME.GetInstance().SoulMgr.IsChangeSubSoul && GAME.GetInstance().SoulMgr.IsChangeAction)
        {
            // The flag is cleared before sending, so a later close does not send the same change
            // again.
            GAME.GetInstance().SoulMgr.IsChangeAction = false;
            NetClient.GetInstance().SendCS_SOUL_CHANGE();
        }
        if (SoulInfo.gameObject.activeSelf) { SoulInfo.OnClickClose(); }
        AnimateUI.GetInstance().CloseSoulWindow();
    }

    public void SetSoulInfo(Soul soul)
    {
        // The main window and the detail panel are shown one at a time.
        SoulWindow.SetActive(false);
        SoulInfo.gameObject.SetActive(true);
        SoulInfo.InitSoulInfo(soul, false);
    }

    public void OnFinished_Soul()
    {
        for (int i = 0, nSize = GetGridType().GetComponent<SoulGridControl>().ActivateObjs.Count; i < nSize; i++)
        {
            GetGridType().GetComponent<SoulGridControl>().ActivateObjs[i].GetComponent<BoxCollider>().enabled = true;
        }
    }
    
    /// <summary>
    /// 영혼석 생성 완료시 표시되는 연출
    /// </summary>
    public void SetCreateEffect( int nSoulID )
    {
        
        // Builds a bare object under this control and gives it a sprite and its own UIPanel.
        GameObject ef = new GameObject();
        ef.transform.parent = gameObject.transform;
        ef.transform.localPosition = Vector3.zero;
        ef.transform.localScale = Vector3.one;
        
        ef.AddComponent<UISprite>();
        ef.AddComponent<UIPanel>();        
        
        StringBuilder sb = new StringBuilder();
        // The atlas path is "Atlas/" plus column 25 of the soul's SOUL_Dic row, and the sprite
        // name is column 26. An nSoulID that is missing from SOUL_Dic throws KeyNotFoundException.
        sb.Append( "Atlas/" ).Append( Data.GetInstance().SOUL_Dic[ nSoulID ][ 25 ] );
        
        ef.GetComponent<UISprite>().atlas    = ResManager.Instance.LoadAtlas( sb.ToString() );
        ef.GetComponent<UISprite>().spriteName = Data.GetInstance().SOUL_Dic[nSoulID][26];
        // The sprite is sized to its source image first and then scaled up by 1.35.
        ef.GetComponent<UISprite>().MakePixelPerfect();
        ef.transform.localScale = new Vector3( 1.35f, 1.35f );
        
        ef.AddComponent<TweenScale>();
        ef.AddComponent<TweenPosition>();
        ef.AddComponent<TweenAlpha>();
        
        NGUITools.SetLayer( ef, 13 );
        // Over their own durations the sprite fades from opaque to transparent, shrinks from full
        // size to zero and slides from 35 units above its parent's origin down to it.
        ef.GetComponent<TweenAlpha>().duration = DurationAlpha;
        ef.GetComponent<TweenAlpha>().from = 1f;
        ef.GetComponent<TweenAlpha>().to = 0f;
        
        ef.GetComponent<TweenScale>().duration = DurationScale;
        ef.GetComponent<TweenScale>().from = Vector3.one;
        ef.GetComponent<TweenScale>().to = Vector3.zero;
        
        ef.GetComponent<TweenPosition>().duration = DurationPos;
        ef.GetComponent<TweenPosition>().from = new Vector3( 0.0f, 35.0f );
        ef.GetComponent<TweenPosition>().to = Vector3.zero;
    }
    
    void InitString()
    {
    }
}
