/*
 * Sets the result screen's column headers and fills the top and bottom rank grids through
 * RankGridControl.
 */
using UnityEngine;

public class BattleResultRankControl : MonoBehaviour
{
    public UILabel Rank;
    public UILabel Name;
    public UILabel KillDeath;
    public UILabel Point;
    public GameObject TopGrid;
    public GameObject DownGrid;

    public void InitResultRank()
    {
        InitString();

        TopGrid.GetComponent<RankGridControl>().InitRankGrid();
        DownGrid.GetComponent<RankGridControl>().InitDownRankGrid();
    }

    public void InitString()
    {
        Rank.text = Data.GetString_UI("STRING_UI_BATTLE_LABEL_003");
        Name.text = Data.GetString_UI("STRING_UI_BATTLE_LABEL_004");
        // Free battle uses one kill/death header key and every other sub-mode uses a different
        // key.
        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
        {
            KillDeath.text = Data.GetString_UI("STRING_UI_BATTLE_LABEL_005");
        }
        else
        {
            KillDeath.text = Data.GetString_UI("STRING_UI_BATTLE_LABEL_017");
        }
        Point.text = Data.GetString_UI("STRING_UI_BATTLE_LABEL_006");
    }
}
