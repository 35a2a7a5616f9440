/*
 * Fills the reward list panel. It writes the header labels for the battle mode, destroys any rows
 * from a previous call, creates one CommonRewardItemInfo row per event, and adjusts the parent
 * scroll view.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class CommonRewardListInfo : MonoBehaviour {

    public UILabel CurrentRank;
    public UILabel HigherRank;

    public AddItem AddItemComponent;
    public InfiniteListPopulator ListPopulator;

    private List<CALRERO.EventInfo> m_rewardInfoList = new List<CALRERO.EventInfo>();
    private List<GameObject> m_itemList = new List<GameObject>();
    
    public void InitRewardList(CALRERO.RANKING_REWARD_TYPE eType, List<CALRERO.EventInfo> rewardInfoList)
    {
        // The list is stored by reference, and row i shows event i.
        m_rewardInfoList = rewardInfoList;

        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            StringBuilder strDescription = new StringBuilder();
            strDescription.Append(Data.GetString_UI("STRING_UI_1VS1REAL_CURRENT_GRADE")).Append(" : ");

            // Converts a grade to a table key as Count - grade + 1, so grade 1 maps to the last
            // key. For example, with 10 grades, grade 3 gives key 8. Column 1 of that row is a
            // naming key.
            int nIndex = Data.GetInstance().BATTLE_1VS1_GRADE_Dic.Count - CommonRewardControl.GetInstance().CurrentGrade+1;
            string strMarkKey = Data.GetInstance().BATTLE_1VS1_GRADE_Dic[nIndex][1];
            strDescription.Append(Data.GetString_NAMING(strMarkKey));
            this.CurrentRank.text = strDescription.ToString();

            strDescription.Remove(0, strDescription.Length);
            strDescription.Append(Data.GetString_UI("STRING_UI_1VS1REAL_TOP_GRADE")).Append(" : ");

            nIndex = Data.GetInstance().BATTLE_1VS1_GRADE_Dic.Count - CommonRewardControl.GetInstance().HigherGrade+1;
            strMarkKey = Data.GetInstance().BATTLE_1VS1_GRADE_Dic[nIndex][1];
            strDescription.Append(Data.GetString_NAMING(strMarkKey));
            this.HigherRank.text = strDescription.ToString();
        }
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
        {
            // Free-for-all shows one description and hides the higher rank label; guild mode
            // leaves both labels as they were.
            this.CurrentRank.text = Data.GetString_UI("STRING_UI_BATTLE_FREEFORALL_MULTIKILL_DESC");
            this.HigherRank.enabled = false;
        }

        // Rows from an earlier call are destroyed before new ones are made, so repeated tab
        // switches do not stack rows.
        if (m_itemList.Count > 0)
        {
            AddItemComponent.DestroyAllItem();
            m_itemList.Clear();
        }

        AddItemComponent.ItemCount = m_rewardInfoList.Count;
        m_itemList = AddItemComponent.SetItem("UI/UI_CommonBattleRewardCell", Vector3.one);
        for (int i = 0; i < m_itemList.Count; i++)
        {
            m_itemList[i].GetComponent<CommonRewardItemInfo>().InitRewardItem(m_rewardInfoList[i]);
        }

        // Sets the parent scroll view's drag amount after the rows are rebuilt.
        this.AddItemComponent.GetComponentInParent<UIScrollView>().SetDragAmount(0, -1, false);
    }

}
