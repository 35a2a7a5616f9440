/*
 * Creates ranking rows through the attached AddItem component and marks one row as selected by
 * swapping its background sprite. Rows come from one of two prefabs, each with a fixed row count.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankGridControl : MonoBehaviour {

    public bool bResultRanking = false;
    public List<GameObject> m_listRank = new List<GameObject>(); 

    public int rankType = 1;
    public int page = 1;


    /// <summary>
    /// -1 means no row has been selected yet.
    /// </summary>
    private int m_nPreSelected = -1;

    public void InitRankGrid()
    {
        // 3 rows when showing the result ranking, otherwise 100.
        gameObject.GetComponent<AddItem>().ItemCount = bResultRanking ? 3 : 100;
        m_listRank = gameObject.GetComponent<AddItem>().SetItem("UI/UI_RankInfo", Vector3.one);
    }

    public void InitDownRankGrid()
    {
        gameObject.GetComponent<AddItem>().ItemCount = 5;
        m_listRank = gameObject.GetComponent<AddItem>().SetItem("UI/UI_DownRankInfo", Vector3.one);
    }

    /// <summary>
    /// Gives the new row the selected sprite, then sets the previously selected row back to the
    /// normal sprite and remembers the new index.
    /// </summary>
    public void SelectedRanker(int nIndex)
    {
        m_listRank[nIndex].GetComponent<UISprite>().spriteName = "battle_rank_cell02";

        if (m_nPreSelected >= 0)
        {
            m_listRank[m_nPreSelected].GetComponent<UISprite>().spriteName = "battle_rank_cell01";
        }

        m_nPreSelected = nIndex;
    }
}
