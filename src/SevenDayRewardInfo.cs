/*
 * Fills one seven-day reward group from JSON and sends its claim request. The button is enabled
 * only when SevenDayevent allows claims for the current day count, clearflag is "Y" and rewardflag
 * is "N". A claimed entry also shows MSG_106 on its label. Progress text is written only when
 * max_value2 is nonzero.
 */
using UnityEngine;
using CALRERO.Attributes;
public class SevenDayRewardInfo : MonoBehaviour
{

    public UILabel Title;
    public UILabel TitleCount;
    public GameObject GetBtn;
    int eventid;
    public GameObject[] items = new GameObject[3];
    

    public void InitData(JSONObject json)
    {
        Title.text = Data.GetString_Localize(json.GetString("event_name"));
        if (json.GetInt("max_value2") != 0)
        {
            TitleCount.text = json.GetInt("currentvalue2").ToString() + "/" + json.GetInt("max_value2");
        }
        GetBtn.GetComponentInChildren<UILabel>().text = Data.GetString_UI("STRING_UI_7EVENT_BT_003");

        eventid = json.GetInt("event_id");
        GetBtn.GetComponent<UIButton>().isEnabled = true;
        if (!(AnimateUI.GetInstance().m_SevendayEvent.GetComponent<SevenDayevent>().IsEnableGetByDayCount() && json.GetString("clearflag") == "Y" && json.GetString("rewardflag") == "N"))
        {
            GetBtn.GetComponent<UIButton>().isEnabled = false;
            if (json.GetString("clearflag") == "Y" && json.GetString("rewardflag") == "Y")
            {
                GetBtn.GetComponentInChildren<UILabel>().text = Data.GetString_UI("STRING_UI_VIP_INFOWINDOW_MSG_106");
            }
        }

        JSONObject item = json.Get("reward_item");

        int count = 0;

        // At most three rewards are shown to match the three slots. Slots beyond the reward count
        // are not deactivated here.
        if (item.Count > 3)
            count = 3;
        else
            count = item.Count;
        
        for (int i = 0; i < count; ++i)
        {

            Item itempart = new Item();
            itempart.nItemID = item[i].GetInt("item_id");
            itempart.nItemCnt = item[i].GetInt("item_num");
            itempart.nEnchantGrade = item[i].GetInt("item_grade");
            itempart.nEnchantLevel = item[i].GetInt("item_level");

            items[i].SetActive(true);
            items[i].GetComponent<CommonResultItemCell>().InitItemInfoReward(itempart, -1);
        }

    }

    [UsedImplicitly]
    public void OnClickGet()
    {
        // The request uses the event id stored by InitData, and a full inventory cancels it.
        if (GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI())
        {
            return;
        }

        UINetManager.GetInstance().RequestSevendayEventReward(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, eventid);
    }

}
