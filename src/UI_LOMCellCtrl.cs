/*
 * Builds the scrolling opponent list for the ranking battle lobby, and separately a top-ranking
 * list. InitItems creates one cell per opponent plus one extra and places the player's own cell
 * where the ranks pass the player's rank. It then repositions the grid and, when that cell lies
 * far down, centers the view on it after a short delay. InitTopRanking instead creates at most six
 * template cells and lets the wrap-content component recycle them. SetTopRankItem fills each
 * recycled cell from the stored rank list. Both entry points call Clear first, so earlier cells
 * are destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_LOMCellCtrl : MonoBehaviour {
    public UIWrapContentExpansion WrapContent;
    public AddItem AddItemComponent;
    public UICenterOnChild center;

    /// <summary>
    /// Rank data kept for SetTopRankItem, which the wrap-content callback invokes after
    /// InitTopRanking has returned.
    /// </summary>
    private JSONObject m_rankList = new JSONObject();
    
    private List<GameObject> m_listItem = new List<GameObject>();
    public List<GameObject> ItemList
    {
        get { return m_listItem; }
        set { m_listItem = value; }
    }
    public void Clear()
    {
        AddItemComponent.DestroyAllItem();
        m_listItem.Clear();
        return;
    }
    public void InitItems(JSONObject targets, int myranking, int todayPlay, int PlayLimit)
    {
        Clear();
   
        // The extra cell is the player's own row.
        AddItemComponent.ItemCount = targets.Count+1;
        m_listItem = AddItemComponent.SetItem("UI/UI_LOMEnemyInfoCell", Vector3.one);
        JSONObject target;
        // rankingline becomes 1 once the player's cell is placed. From then on cell i shows
        // opponent i-1, which is why the lookups subtract it.
        int rankingline = 0;
        int mycellindex = 0;
        
        for (int i = 0; i < targets.Count + 1; i++)
        {
            if (targets.Count != i)
            {
                target = targets[i - rankingline];
                // The player's cell goes before the first opponent with a larger rank number than
                // the player. A myranking of 0 means unranked and never triggers this. With ranks
                // 3, 5, 9 and myranking 6, the cells read 3, 5, me, 9; the opponent at this index
                // is shown one cell later rather than skipped.
                if (target.GetInt("rank") > myranking && rankingline == 0 && myranking != 0)
                {
                    m_listItem[i].GetComponent<UI_LOMEnemyInfoCell>().InitCellInfo(true, myranking, 0, 0, null, 0, 0, 0, 0, 0, 0);
                    rankingline = 1;
                    mycellindex = i;
                }
                else
                {
                    m_listItem[i].GetComponent<UI_LOMEnemyInfoCell>().InitCellInfo(false, target.GetInt("rank"), target.GetInt("classtype"), target.GetInt("level"), target.GetString("username"), target.GetInt("warpoint"), target.GetInt("isnpc"), target.GetLong("aid"), todayPlay, PlayLimit, target.GetInt("playflag"));
                }
            }
            else if(rankingline == 0)
            {
                // This branch is reached at the last index only when no opponent ranked below the
                // player, so the player's cell goes at the end.
                if (myranking == 0 && i > 0)
                {
                    // An unranked player is shown one below the last listed cell; with no
                    // opponents there is no previous cell and the ranking is shown as given.
                    int newranking = int.Parse(m_listItem[i - 1].GetComponent<UI_LOMEnemyInfoCell>().Rank.text)+1;
                    m_listItem[i].GetComponent<UI_LOMEnemyInfoCell>().InitCellInfo(true, newranking, 0, 0, null, 0, 0, 0, 0, 0, 0);
                }
                else
                {
                    m_listItem[i].GetComponent<UI_LOMEnemyInfoCell>().InitCellInfo(true, myranking, 0, 0, null, 0, 0, 0, 0, 0, 0);
                }
                rankingline = 1;
                mycellindex = i;
            }
            else
            {
                // This is the last index after the player's cell was inserted earlier, so it shows
                // the final opponent, targets[Count-1].
                target = targets[i - rankingline];
                m_listItem[i].GetComponent<UI_LOMEnemyInfoCell>().InitCellInfo(false, target.GetInt("rank"), target.GetInt("classtype"), target.GetInt("level"), target.GetString("username"), target.GetInt("warpoint"), target.GetInt("isnpc"), target.GetLong("aid"), todayPlay, PlayLimit, target.GetInt("playflag"));
            }
        }
        gameObject.GetComponent<UIGrid>().Reposition();
        gameObject.GetComponentInParent<UIScrollView>().ResetPosition();
        // The view is centered only when the player's cell is the fifth or later (index above 3).
        // Otherwise the list stays at its reset position.
        if (mycellindex > 3)
        {
            StartCoroutine(DelayCenterOn(mycellindex));
        }
    }

    IEnumerator DelayCenterOn(int index)
    {
        // Waits 0.1 s after the grid reposition before centering. The centering component is then
        // disabled so it no longer acts on later drags, and the scroll view's drag amount is set
        // to (0, 1).
        yield return new WaitForSeconds(0.1f);
        center.CenterOn(m_listItem[index].transform);
        center.enabled = false;
        gameObject.GetComponentInParent<UIScrollView>().SetDragAmount(0, 1, false);
    }
    public void InitTopRanking(JSONObject json)
    {
        Clear();
        m_rankList = json["overlord_rank_list"];
        // At most six cells are built, or one per entry when there are fewer. WrapContent reuses
        // them across every entry, so 50 entries scroll through 6 cells.
        int templateCount = 6;
        if (m_rankList.Count < templateCount)
        {
            templateCount = m_rankList.Count;
        }
        gameObject.GetComponent<AddItem>().ItemCount = templateCount;
        m_listItem = gameObject.GetComponent<AddItem>().SetItem("UI/UI_LOMEnemyInfoCell", Vector3.one);


        // The first call enables the wrap content and hooks SetTopRankItem. Later calls only
        // re-lay the existing cells over the new index range 0..Count-1, re-sort them and reset
        // the scroll.
        if (!WrapContent.enabled)
        {		
		    WrapContent.enabled = true;
            WrapContent.RepositionChildrenToStartFromTop(gameObject.GetComponentInParent<UIPanel>(), 0, m_rankList.Count - 1, templateCount);
            WrapContent.onInitializeItem = SetTopRankItem;
        }
        else if(WrapContent.enabled)
        {			
            WrapContent.RepositionChildrenToStartFromTop(gameObject.GetComponentInParent<UIPanel>(), 0, m_rankList.Count - 1, templateCount);
            WrapContent.SortBasedOnScrollMovement();
            gameObject.GetComponentInParent<UIScrollView>().ResetPosition();
        }
    }
    void SetTopRankItem(GameObject _go, int _wrapIndex, int _realIndex, int _nDataIndex)
    {
        // A data index past the list leaves the recycled cell as it was.
        if (m_rankList.Count > _nDataIndex)
        {
            JSONObject rank = m_rankList[_nDataIndex];
            _go.GetComponent<UI_LOMEnemyInfoCell>().InitTopRanking(rank.GetInt("rank"), rank.GetInt("classtype"), rank.GetInt("level"), rank.GetString("username"), rank.GetInt("warpoint"), rank.GetLong("aid"), rank.GetInt("isnpc"));
        }
    }
}
