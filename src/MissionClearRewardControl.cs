/*
 * Shows the scenario completion-reward UI in two ways. InitClearReward sets a progress bar and the
 * half and full chest icons from the player's rank count against the STEP1 and STEP2 constants.
 * InitReward fills the reward window for one chest: it sets the claim button's state and handler,
 * then builds the item list from table rows. The drop box ID read from the world row selects five
 * drop groups, and each group expands into a run of item rows. Those items are collected in
 * m_itemDataList and turned into result-item cells through AddItemComponent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using CALRERO;

public class MissionClearRewardControl : MonoBehaviour
{
    public UILabel PopupTitle;

    public UILabel HalfRewardCnt;
    public UILabel AllRewardCnt;
    public UILabel CurrnetCnt;

    public UISprite HalfReward;
    public UISprite AllReward;

    public UISprite HalfRewardAlram;
    public UISprite AllRewardAlram;

    public UIButton RewardBtn;

    public UISlider ClearProgress;

    public AddItem AddItemComponent;

    public GameObject HalfRewardEffect_Active;
    public GameObject HalfRewardEffect_Fx;
    public GameObject AllRewardEffect_Active;
    public GameObject AllRewardEffect_Fx;

    private GameObject m_popup;

    List<GameObject> m_itemList = new List<GameObject>();
    List<Item> m_itemDataList = new List<Item>();

    /// <summary>
    /// One drop group read from a drop box row: nStartID is the first row in the drop group table,
    /// and nGroupIndex is how many rows follow from it.
    /// </summary>
    private struct DropInfo
    {
        public int nDropGroupID;
        public int nStartID;
        public int nGroupIndex;
        public int nDropNum;
    }


    public void InitClearReward(MissionRewardInfo rewardInfo)
    {
        // Fraction of the full target reached; for example, a count of 15 with a STEP2 of 30 gives
        // 0.5. The count is not clamped here.
        ClearProgress.value = rewardInfo.nRankCnt / (float)Data.GetConstFloat("DEF_SCENARIO_COMPLETE_GIFT_STEP2");
        
        int nHalfTargetCnt = Data.GetConstInt("DEF_SCENARIO_COMPLETE_GIFT_STEP1");
        int nAllTargetCnt = Data.GetConstInt("DEF_SCENARIO_COMPLETE_GIFT_STEP2");

        HalfRewardCnt.text = nHalfTargetCnt.ToString();
        AllRewardCnt.text = nAllTargetCnt.ToString();

        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        builder.Append(rewardInfo.nRankCnt).Append("/").Append(nAllTargetCnt);
        CurrnetCnt.text = builder.ToString();

        // Each chest has three states: claimable (alarm, closed sprite, both effects on), not yet
        // reached (closed sprite, only the Fx object on) and claimed (open sprite, both effects
        // off).
        if (rewardInfo.nRankCnt >= nHalfTargetCnt && rewardInfo.bHalfClear == false)
        {// 보상을 수령할 수 있는 상태
            HalfRewardAlram.enabled = true;
            HalfReward.spriteName = "musinbox01";   
            HalfRewardEffect_Active.SetActive(true);
            HalfRewardEffect_Fx.SetActive(true);
            
        }
        else if (rewardInfo.nRankCnt < nHalfTargetCnt)
        {
            HalfRewardAlram.enabled = false;
            HalfReward.spriteName = "musinbox01";
            HalfRewardEffect_Active.SetActive(false);
            HalfRewardEffect_Fx.SetActive(true);
        }
        else if (rewardInfo.nRankCnt >= nHalfTargetCnt && rewardInfo.bHalfClear == true)
        {// 모두 수령한 상태
            HalfRewardAlram.enabled = false;
            HalfReward.spriteName = "musinbox01_open";
            HalfRewardEffect_Active.SetActive(false);
            HalfRewardEffect_Fx.SetActive(false);
            
        }


        // The full chest counts as claimable once the count reaches STEP2 and it has not yet
        // been claimed.
        if (rewardInfo.nRankCnt >= nAllTargetCnt && rewardInfo.bAllClear == false)
        {// 보상을 수령할 수 있는 상태
            AllRewardAlram.enabled = true;
            AllReward.spriteName = "musinbox02";
            AllRewardEffect_Active.SetActive(true);
            AllRewardEffect_Fx.SetActive(true);
        }
        else if (rewardInfo.nRankCnt < nAllTargetCnt)
        {
            AllRewardAlram.enabled = false;
            AllReward.spriteName = "musinbox02";
            AllRewardEffect_Active.SetActive(false);
            AllRewardEffect_Fx.SetActive(true);
        }
        else if (rewardInfo.nRankCnt >= nAllTargetCnt && rewardInfo.bAllClear == true)
        {// 모두 수령한 상태
            AllRewardAlram.enabled = false;
            AllReward.spriteName = "musinbox02_open";
            AllRewardEffect_Active.SetActive(false);
            AllRewardEffect_Fx.SetActive(false);
            
        }
    }

    /// <summary>
    /// nGroupIndex is a column index into the world's row in Mission_World_Dic, and that cell is
    /// parsed as the drop box ID. bGet marks the chest as already claimed.
    /// </summary>
    public void InitReward(int nCurCnt, int nTargetCnt, int nWorldID, int nGroupIndex, bool bGet)
    {
        // Cells and data from an earlier call are cleared first so that reopening the window for
        // the other chest does not add to the old list.
        if (m_itemDataList.Count > 0)
        {
            AddItemComponent.DestroyAllItem();
            m_itemDataList.Clear();
        }

        InitString();

        int nDropBoxID = int.Parse(Data.GetInstance().Mission_World_Dic[nWorldID][nGroupIndex]);


        // 보상 수령 버튼
        if (bGet == true)
        {
            RewardBtn.isEnabled = false;
            RewardBtn.title.text = Data.GetString_UI("STRING_UI_SENARIO_MUSINWINDOW_BUTTON_003");
        }
        else
        {   
            if (nCurCnt < nTargetCnt)
            {
                RewardBtn.isEnabled = false;
                RewardBtn.title.text = Data.GetString_UI("STRING_UI_SENARIO_MUSINWINDOW_BUTTON_002");
            }
           
            else if (bGet == false && nCurCnt >= nTargetCnt)
            {
                RewardBtn.isEnabled = true;
                RewardBtn.title.text = Data.GetString_UI("STRING_UI_SENARIO_MUSINWINDOW_BUTTON_001");

                // The handler is picked by comparing nTargetCnt with the two constants, so callers
                // must pass exactly STEP1 or STEP2. Any other value leaves the button enabled
                // without this call setting a handler.
                if (nTargetCnt == Data.GetConstInt("DEF_SCENARIO_COMPLETE_GIFT_STEP1"))
                {
                    RewardBtn.SetFunction(OnClickGetHalfReward);
                }
                else if (nTargetCnt == Data.GetConstInt("DEF_SCENARIO_COMPLETE_GIFT_STEP2"))
                {
                    RewardBtn.SetFunction(OnClickGetAllReward);
                }
            }            
        }


        Dictionary<int, DropInfo> dic = GetDropInfoDic(nDropBoxID);

        // Looking up dic[i] for i from 0 to Count-1 works because GetDropInfoDic uses the keys 0
        // to 4 in order. The items are appended in group order.
        for (int i = 0; i < dic.Count; ++i)
        {
            SetItemArray(dic[i]);
        }

        // This is set before the cells are built. OnClickClose resets it to NONE, but
        // OnClickClose_RewardWindow does not.
        GAME.GetInstance().playSubMode = PLAY_SUB_MODE.SCENARIO; // 아이템 정보 띄울 때 필요한 모드 세팅

        // ItemCount has to be set before SetItem, and the returned list is indexed in step with
        // m_itemDataList. It must therefore hold at least as many cells as there are items.
        AddItemComponent.ItemCount = m_itemDataList.Count;
        m_itemList = AddItemComponent.SetItem("UI/UI_CommonResultItemCell", Vector3.one);
        for (int i = 0; i < m_itemDataList.Count; ++i)
        {
            m_itemList[i].GetComponent<CommonResultItemCell>().InitItemInfoReward(m_itemDataList[i], -1);
        }
        // Lays the grid out again only after every cell has been initialised.
        AddItemComponent.GetComponent<UIGrid>().Reposition();
        
    }
   
    #region OnClick Event

    public void OnClickGetHalfReward()
    {
        // The last argument picks the reward tier, 1 for the half chest and 2 for the full chest.
        // Account, character and world all come from the global GAME state, not from the values
        // InitReward was given.
        UINetManager.GetInstance().RequestRankReward(GAME.GetInstance().accountInfo.accountID,
                                                      GAME.GetInstance().getSelectedCharacterInfo().nCID,
                                                      GAME.GetInstance().WorldID,
                                                      1);        
    }

    public void OnClickGetAllReward()
    {
        UINetManager.GetInstance().RequestRankReward(GAME.GetInstance().accountInfo.accountID,
                                                      GAME.GetInstance().getSelectedCharacterInfo().nCID,
                                                      GAME.GetInstance().WorldID,
                                                      2);
    }

    public void OnClickClose()
    {
        GAME.GetInstance().playSubMode = PLAY_SUB_MODE.NONE;
        this.gameObject.SetActive(false);
    }

    public void OnClickClose_RewardWindow()
    {
        this.gameObject.SetActive(false);
    }

    public void OnClickInvenExtendConfirm()
    {
        if (m_popup != null)
        {
            DestroyImmediate(m_popup);
            m_popup = null;
        }

        DestroyImmediate(m_popup);

        StartCoroutine(MoveToInventory(AnimateUI.GetInstance()));
    }

    /// <summary>
    /// Closes the mission plate and mode panels, waits one frame, and then opens the armor window.
    /// </summary>
    private IEnumerator MoveToInventory(AnimateUI animateUI)
    {
        animateUI.CloseMissionPlate();
        animateUI.CloseModeBidge();
        yield return null;
        animateUI.OpenArmorWindow();
    }
    #endregion

    #region Id/Value Get Method


    private void InitString()
    {
        PopupTitle.text = Data.GetString_UI("STRING_UI_SENARIO_CHAPTER_MUSINBOX_TITLE");        
    }

   
    /// <summary>
    /// Reads five groups of four integers from the drop box row, each group five columns after the
    /// last. Group i uses columns 2+5i to 5+5i, so group 1 reads columns 7, 8, 9 and 10. The row
    /// must have at least 27 entries, or the indexing throws.
    /// </summary>
    private Dictionary<int, DropInfo> GetDropInfoDic(int nDropBoxID)
    {
        Dictionary<int, DropInfo> dic = new Dictionary<int, DropInfo>();
        List<string> list = Data.GetInstance().Droup_Box_Dic[nDropBoxID];

        for (int i = 0; i < 5; ++i)
        {
            DropInfo info = new DropInfo();
            info.nDropGroupID = int.Parse(list[2 + (i * 5)]);
            info.nStartID = int.Parse(list[3 + (i * 5)]);
            info.nGroupIndex = int.Parse(list[4 + (i * 5)]);
            info.nDropNum = int.Parse(list[5 + (i * 5)]);
            dic.Add(i, info);
        }
        return dic;
    }

    /// <summary>
    /// Adds one Item for each drop group row from nStartID to nStartID+nGroupIndex-1. For example,
    /// start 100 with count 3 reads rows 100, 101 and 102. A count of 0 adds nothing.
    /// </summary>
    private void SetItemArray(DropInfo info)
    {
        Dictionary<int, List<string>> groupDic = Data.GetInstance().Droup_Group_Dic;

        for (int i = info.nStartID; i < info.nStartID + info.nGroupIndex; ++i)
        {
            List<string> list = groupDic[i];
            Item item = new Item();
            // Column 3 is the item ID, column 5 the enchant grade, column 4 the enchant level and
            // column 7 the item count. Grade and level are read in that crossed order.
            item.nItemID = int.Parse(list[3]);
            item.nEnchantGrade = int.Parse(list[5]);
            item.nEnchantLevel = int.Parse(list[4]);
            item.nItemCnt = int.Parse(list[7]);
            m_itemDataList.Add(item);
        }
    }

    /// <summary>
    /// Switches a chest sprite between its glow and plain forms according to bAble.
    /// </summary>
    private void SetBtnSprite(int nIndex, UISprite rewardSprite, bool bAble)
    {
        if (bAble == true)
        {
            rewardSprite.spriteName = "musinbox02_glow";
        }
        else if (bAble == false)
        {
            rewardSprite.spriteName = "musinbox02";
        }
    }
    #endregion
}
