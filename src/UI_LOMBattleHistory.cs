/*
 * Fills a battle-record panel from a JSON array of past challenges. Each entry turns on one preset
 * history cell and passes it the win flag, the challenger's details, the rank change and the
 * caller's play counts. Closing the panel goes through the shared AnimateUI instance.
 */
using UnityEngine;

public class UI_LOMBattleHistory : MonoBehaviour {
    public UILabel Title;
    public UI_LOMBattleHistoryCell[] HistoryList = new UI_LOMBattleHistoryCell[4];
	
    public void InitHistroy(scOverlordLobbyBattleRecord scData)
    {
    }
    public void InitHistroy(JSONObject json, int playcount, int playlimtcount)
    {
        Title.text = Data.GetString_UI("STRING_UI_BATTLE_RANKING_BATTLE_RECORD");
        // JSON entry i fills HistoryList cell i. Cells past the entry count are not touched here.
        for (int i = 0; i < json.Count; ++i)
        {
            JSONObject history = json[i];
            HistoryList[i].gameObject.SetActive(true);
            HistoryList[i].InitCellInfo(history.GetInt("win"), history.GetInt("challenger_level"), history.GetLong("challenger_aid"), history.GetString("challenger_username"), history.GetInt("before_rank"), history.GetInt("after_rank"), playcount, playlimtcount, history.GetInt("challenger_rank"));
        }
    }

    public void OnClickClose()
    {
        AnimateUI.GetInstance().CloseLOMBattleHistory();
    }
}
