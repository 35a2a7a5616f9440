/*
 * Fills one row of the reward list: title from the event's name key, background by battle
 * sub-mode, the claim button's look from the event's m_bClear and m_bRewardFlag, and up to three
 * reward item cells. Its click handler sends the same achievement reward request as the
 * single-reward panel.
 */
using UnityEngine;

public class CommonRewardItemInfo : MonoBehaviour {

    public UILabel Title;
    public UISprite BtnLight;
    public UISprite Background;
    public UIButton RewardBtn;
    public GameObject ComplateSet;
    /// <summary>
    /// Cell i shows reward entry i; an entry beyond the array's length with a positive ID would
    /// throw.
    /// </summary>
    public CommonResultItemCell[] ItemCellList = new CommonResultItemCell[3];

    private CALRERO.EventInfo m_rewardInfo = new CALRERO.EventInfo();

    public void InitRewardItem(CALRERO.EventInfo rewardInfo)
    {
        m_rewardInfo = rewardInfo;

        Title.text = Data.GetString_UI(rewardInfo.m_szEventName);

        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            Background.spriteName = "reward_cell01";
        }
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
        {
            Background.spriteName = "reward_cell02";
        }
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
        {
            Background.spriteName = "reward_cell03";
        }

        // Hidden first; only the two claimed states below turn the completed marker back on.
        ComplateSet.SetActive(false);

        // 완료된 상태 = === = = = = = = = = = =
        if (m_rewardInfo.m_bClear && m_rewardInfo.m_bRewardFlag)
        {
            RewardBtn.isEnabled = false;
            RewardBtn.title.alpha = 1;
            RewardBtn.title.text = Data.GetString_UI("STRING_UI_BATTLE_FREEFORALL_REWARD_GET");
            RewardBtn.SetSpriteName("btn_081", null, null);
            RewardBtn.buttonLight.enabled = true;
            RewardBtn.buttonLight.spriteName = "btn_light02";
            ComplateSet.SetActive(true);
        }

        // 목표 조건 미충족, 보상 미수령 = === = = = = = = = = = 
        if(!m_rewardInfo.m_bClear && !m_rewardInfo.m_bRewardFlag)
        {
            RewardBtn.isEnabled = false;
            RewardBtn.title.alpha = 1;
            RewardBtn.title.text = Data.GetString_UI("STRING_UI_BATTLE_FREEFORALL_NOT_GOAL");
            RewardBtn.SetSpriteName("btn_080", null, null);
            RewardBtn.buttonLight.enabled = true;
            RewardBtn.buttonLight.spriteName = "btn_light01";

        }
        // 목표 조건 충족, 보상 미수령 = === = = = = = = = = = 
        else if(m_rewardInfo.m_bClear && !m_rewardInfo.m_bRewardFlag)
        {
            // The only state that enables the button: the goal is met and the reward is not taken.
            RewardBtn.isEnabled = true;
            RewardBtn.gameObject.SetActive(true);
            RewardBtn.SetSpriteName("btn_081", null, null);
            RewardBtn.title.text = Data.GetString_UI("STRING_UI_BATTLE_FREEFORALL_REWARD");
            RewardBtn.buttonLight.spriteName = "btn_light02";

        }
        // 목표 조건 미충족, 보상 수령 = === = = = = = = = = = 
        else if(!m_rewardInfo.m_bClear && m_rewardInfo.m_bRewardFlag)
        {
            RewardBtn.isEnabled = false;
            RewardBtn.title.alpha = 1;
            RewardBtn.title.text = Data.GetString_UI("STRING_UI_BATTLE_FREEFORALL_REWARD_GET");
            RewardBtn.SetSpriteName("btn_081", null, null);
            RewardBtn.buttonLight.enabled = true;
            RewardBtn.buttonLight.spriteName = "btn_light02";
            ComplateSet.SetActive(true);
        }

        // All cells are hidden, then cell i is shown for each reward entry i with a positive ID.
        for (int i = 0; i < ItemCellList.Length; i++)
        {
            ItemCellList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_rewardInfo.m_iRewardItemID.Length; i++)
        {
            if (m_rewardInfo.m_iRewardItemID[i] > 0)
            {
                ItemCellList[i].gameObject.SetActive(true);
                ItemCellList[i].InitRankingReward(m_rewardInfo.m_iRewardItemID[i], m_rewardInfo.m_iRewardItemGrade[i], m_rewardInfo.m_nRewardItemEA[i]);
            }
        }
    }

    /// <summary>
    /// Same request as CommonRewardInfo.OnClickGetReward, for this row's event.
    /// </summary>
    public void OnClickReward()
    {
        UINetManager.GetInstance().RequestGetPvpAchieveReward(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_rewardInfo.m_iUserEventID);
    }
}
