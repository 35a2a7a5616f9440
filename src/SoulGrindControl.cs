/*
 * Runs the soul grinding screen. It lists the selected character's skill souls that have parts,
 * keeps a per-soul tally of chosen parts and the market points they give, and sends the chosen
 * counts to the server. InitSoulGrind resets all tallies and rebuilds one card per soul. AddParts
 * takes signed counts and updates both totals and the grind button. StartEffect plays the grind
 * effect, locks the cards, and after three seconds shows the result popup and unlocks them.
 */
using UnityEngine;
using System.Collections.Generic;
using CALRERO;
using CALRERO.Attributes;

public class SoulGrindControl : MonoBehaviour {

    private static SoulGrindControl _instance = null;
    public UILabel Title;
    public UILabel Description;
    public UILabel SoulPartsCnt;
    public UILabel GetMarketPoint;

    public UIButton GrindBtn;
    public UIButton CloseBtn;
    public AddItem AddSoulItem;
    public UIScrollView DraggablePanel;

    public SpriteRenderer EffectSprite;
    public GameObject Effect;
    public GameObject EffectMesh;

    private int m_nAddSoulParts = 0;
    private int m_nGetMarketPoint = 0;
    private bool m_bPressed = false;
    private List<GameObject> m_itemList = new List<GameObject>();
    /// <summary>
    /// Soul sequence to chosen part count; an entry whose count returns to zero is removed, so only
    /// non-zero choices are sent.
    /// </summary>
    private Dictionary<int, int> m_addPartsDic = new Dictionary<int, int>();    

    public bool IsPress
    {
        get { return m_bPressed; }
        set { m_bPressed = value; }
    }

    public static SoulGrindControl GetInstance()
    {
        return _instance;
    }

    void OnEnable()
    {
        _instance = this;
    }

    void OnDisable()
    {
        if (_instance == this) _instance = null;
        
    }

    public void InitSoulGrind()
    {
        if (!GAME.GetInstance().IsWideScreen)
        {
            // On screens that are not wide, the close button is moved to x 507 and keeps its
            // height.
            this.CloseBtn.gameObject.transform.localPosition = new Vector3(507, CloseBtn.gameObject.transform.localPosition.y);
        }

        InitString();
        // Cards from an earlier run are destroyed before the tallies are reset.
        if (this.m_itemList.Count > 0)
        {
            AddSoulItem.DestroyAllItem();
            m_itemList.Clear();
        }
        m_nAddSoulParts = 0;
        m_nGetMarketPoint = 0;
        m_addPartsDic.Clear();

        GrindBtn.isEnabled = false;

        List<Soul> list = new List<Soul>();
        List<Soul> dest = GAME.GetInstance().SoulMgr.SkillSoulDic[GAME.GetInstance().accountInfo.nSelectedCharIndex];
        for (int i = 0; i < dest.Count; i++)
        {
            if (dest[i].nSoulParts > 0)
            {
                list.Add(dest[i]);
            }
        }

        // Only souls with parts are counted; the returned cards are matched to list by index.
        AddSoulItem.ItemCount = list.Count;

        this.m_itemList = AddSoulItem.SetItem("UI/UI_GrindSoulCard", Vector3.one);
        for (int i = 0; i < m_itemList.Count; i++)
        {
            this.m_itemList[i].GetComponent<GrindSoulCardInfo>().InitGrindSoulCard(list[i]);
        }

        AddSoulItem.gameObject.GetComponent<UIGrid>().Reposition();
    }    

    /// <summary>
    /// Example: adding 3 then -3 for soul 5 stores 3, then reaches 0 and removes the entry. The
    /// totals return to 0 and the grind button is disabled. Points grow by the count times
    /// DEF_BLACKMARKET_POWDOR_NUM.
    /// </summary>
    public void AddParts(int nSoulSeq, int nSoulPartsCnt)
    {
        if (m_addPartsDic.ContainsKey(nSoulSeq))
        {
            m_addPartsDic[nSoulSeq] += nSoulPartsCnt;
            if (m_addPartsDic[nSoulSeq] == 0)
                m_addPartsDic.Remove(nSoulSeq);
        }
        else if (!m_addPartsDic.ContainsKey(nSoulSeq))
        {
            m_addPartsDic.Add(nSoulSeq, nSoulPartsCnt);
        }

        m_nAddSoulParts += nSoulPartsCnt;
        m_nGetMarketPoint += nSoulPartsCnt * Data.GetConstInt("DEF_BLACKMARKET_POWDOR_NUM");
        SoulPartsCnt.text = m_nAddSoulParts.ToString();
        GetMarketPoint.text = m_nGetMarketPoint.ToString();

        if (m_nAddSoulParts == 0)
            GrindBtn.isEnabled = false;
        else if(m_nAddSoulParts > 0)
            GrindBtn.isEnabled = true;
    }

    public void StartEffect(int nGainSoulDust)
    {
		Effect.SetActive(true);
        EffectSprite.gameObject.SetActive(true);
        EffectMesh.SetActive(true);
        // The check coroutine runs on the EffectControllor component itself, so it is tied to that
        // component's lifetime.
        EffectMesh.GetComponent<EffectControllor>().StartCoroutine(EffectMesh.GetComponent<EffectControllor>().ActiveCheck());

		SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_WEAPON_REFINING", this.gameObject.transform);

        // Card colliders, scrolling and the close button stay disabled until DelayGrindResult
        // turns them back on.
        SetCardColider(false);

        // The effect sprite hides after 1.05 seconds; the result popup appears after 3.0 seconds.
        StartCoroutine(DelayDisableIcon(1.05f));
        StartCoroutine(DelayGrindResult(3.0f, nGainSoulDust));
    }

    [UsedImplicitly]
    public void OnClickClose()
    {
        DestroyImmediate(this.gameObject);
    }

    [UsedImplicitly]
    public void OnClickGrind()
    {
        // Builds an array of {soulseq, count} objects, one for each chosen soul.
        var json = new JSONObject();
        foreach (KeyValuePair<int, int> pair in m_addPartsDic)
        {
            var param = new JSONObject();
            param.Put("soulseq", pair.Key);
            param.Put("count", pair.Value);
            json.Put(param);
        }

        UINetManager.GetInstance().RequestSoulDisassemble(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, json);
    }

	private System.Collections.IEnumerator DelayDisableIcon(float fTime)
	{
		yield return new WaitForSeconds(fTime);
        EffectSprite.gameObject.SetActive(false);
    }

    private System.Collections.IEnumerator DelayGrindResult(float fTime, int nGainSoulDust)
    {
        yield return new WaitForSeconds(fTime);

        this.EffectMesh.SetActive(false);
        Effect.SetActive(false);

        // The result popup is parented to this screen at unit scale and origin, so it is destroyed
        // with it.
        GameObject go = (GameObject)ResManager.Instance.Load("UI/UI_ShopGachaResult");
        go.transform.parent = this.gameObject.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.GetComponent<ShopGachaResultControl>().InitSoulGrindResult(nGainSoulDust);

        SetCardColider(true);
    }

    private void InitString()
    {
        this.Title.text = Data.GetString_UI("STRING_UI_SHOP_BLACKMARKET_SOUL_DISASSEMBLE");
        this.Description.text = Data.GetString_UI("STRING_UI_SHOP_BLACKMARKET_DISASSEMBLE_DESC");
        GrindBtn.title.text = Data.GetString_UI("STRING_UI_SHOP_BLACKMARKET_DISASSEMBLE");
        SoulPartsCnt.text = "0";
        GetMarketPoint.text = "0";
    }

    private void SetCardColider(bool bEnable)
    {
        for (int i = 0; i < m_itemList.Count; i++)
        {
            m_itemList[i].GetComponent<BoxCollider>().enabled = bEnable;
        }
        DraggablePanel.enabled = bEnable;
        CloseBtn.isEnabled = bEnable;

        if (bEnable)
        {
            // The scroll view is reset only when the cards are re-enabled after a grind.
            DraggablePanel.ResetPosition();
        }
    }
}
