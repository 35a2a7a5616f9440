/*
 * Rebuilds the seven-day reward grid from a JSON array. The tab index filters entries: 1 and -1
 * keep all of them, 2 keeps only those whose max_value2 is 0, and any other value keeps none. The
 * item count must be set before SetItem creates the group prefabs, which are then repositioned and
 * given their entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class SevenDayGridCtrl : MonoBehaviour {

    private List<GameObject> m_listItem = new List<GameObject>();
    public List<GameObject> ItemList { get { return m_listItem; } set { m_listItem = value; } }

    public void InitGrid(JSONObject json, int tapIndex = -1)
    {
        gameObject.GetComponent<AddItem>().DestroyAllItem();
        m_listItem.Clear();
        List<JSONObject> jsonList = new List<JSONObject>();
        if (json != null)
        {
            for (int i = 0; i < json.Count; ++i)
            {
                if (tapIndex == 1)
                {
                    jsonList.Add(json[i]);
                }
                else if (tapIndex == 2)
                {
                    if(json[i].GetInt("max_value2") != 0 )
                        continue;
                    
                    jsonList.Add(json[i]);
                }
                else if (tapIndex == -1)
                {
                    jsonList.Add(json[i]);
                }
            }
        }
        gameObject.GetComponent<AddItem>().ItemCount = jsonList.Count;
        m_listItem = gameObject.GetComponent<AddItem>().SetItem("UI/UI_7DayRewardGroup");

        gameObject.GetComponent<UIGrid>().Reposition();
        for (int i = 0; i < gameObject.GetComponent<AddItem>().ItemCount; ++i)
        {
            m_listItem[i].GetComponent<SevenDayRewardInfo>().InitData(jsonList[i]);
        }

    }
}
