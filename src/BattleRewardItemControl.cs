/*
 * Fills one reward row. InitControl reads a row of reward data as strings, builds the rank text,
 * and marks the row when the player's rank falls in its range. It then sets the main reward icon
 * and count plus an optional secondary reward. The private helpers read PVP_REWARD_Dic directly
 * and compute fixed positions for a two-column layout.
 */
using UnityEngine;
using System.Text;

public class BattleRewardItemControl : MonoBehaviour
{
    public UILabel labelRank;
    public UISprite sprteReward;
    public UILabel labelCount;
    public UISprite PointReward;
    public UILabel PointValue;
    public UISprite PlayerRankChecker;

    /// <summary>
    /// rewardData is read by column: 5 and 6 hold the rank range, 7 and 9 item codes, and 8 and 10
    /// the counts shown. Sub-modes outside this list leave the row unchanged.
    /// </summary>
    public void InitControl(int index, System.Collections.Generic.List<string> rewardData, int nPlayerRank = 0)
    {
        StringBuilder content = new StringBuilder();
        
        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 || 
            GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.LOAD_OF_MASTER ||
            GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM ||
            GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE ||
            GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            int nValueRank = int.Parse(rewardData[5]);
            int nValueRank_Max = int.Parse(rewardData[6]);

            // A single-rank row, such as 3 to 3, shows the formatted rank and is marked only when
            // the player is exactly 3.
            if (nValueRank == nValueRank_Max)
            {
                content = new StringBuilder();
                content.AppendFormat(Data.GetString_UI("STRING_UI_BATTLE_CLEAR_008"), nValueRank_Max);
                labelRank.text = content.ToString();

                // PlayerRankChecker is only ever enabled here, never turned off.
                if(nValueRank == nPlayerRank)
                {
                    PlayerRankChecker.enabled = true;
                }
            }
            else if (nValueRank != nValueRank_Max)
            {
                content.Append(nValueRank);
                content.Append("~");

                // Example: range 4 to 10 with the player at 7 shows "4~" followed by the formatted
                // 10, and the marker is enabled.
                if (nValueRank_Max > 0)
                {
                    content.AppendFormat(Data.GetString_UI("STRING_UI_BATTLE_CLEAR_008"), nValueRank_Max);
                    if (nValueRank <= nPlayerRank && nValueRank_Max >= nPlayerRank)
                    {
                        PlayerRankChecker.enabled = true;
                    }
                }
                else if (nValueRank_Max == 0)
                {
                    // A maximum of 0 means open-ended. The text stays "start~", and any player
                    // rank at or past the start is marked.
                    if (nValueRank <= nPlayerRank)
                    {
                        PlayerRankChecker.enabled = true;
                    }
                }                             

                labelRank.text = content.ToString();
            }

            int nItemCode = int.Parse(rewardData[7]);
            int nRewardItemCode = int.Parse(rewardData[9]);
            sprteReward.spriteName = Data.GetInstance().ITEM_BASE_Dic[nItemCode][9];
            // Ruby and gold icons are resized to pixel size and then halved.
            if (sprteReward.spriteName == "icon_ruby" || sprteReward.spriteName.Equals("icon_coin_gold"))
            {
                sprteReward.MakePixelPerfect();
                sprteReward.transform.localScale = new Vector3(0.5f, 0.5f);
            }
            labelCount.text = rewardData[8];

            // The builder is emptied and reused for the secondary icon name, which is the item's
            // sprite name plus "_mini". A code of 0 hides the secondary icon and value; a negative
            // code changes neither.
            if (nRewardItemCode > 0)
            {
                content.Remove(0, content.Length);
                content.Append(Data.GetInstance().ITEM_BASE_Dic[nRewardItemCode][9]).Append("_mini");
                PointReward.spriteName = content.ToString();
                PointValue.text = rewardData[10];
            }
            else if (nRewardItemCode == 0)
            {
                PointReward.enabled = false;
                PointValue.enabled = false;
            }
        }
    }

    private void InitString(int index)
    {
        // Reward table keys are offset by 1 in free battle and by 15 otherwise, so index 2 in free
        // battle reads key 3.
        int nIndex = GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE ? 1 : 15;
        string post = Data.GetString_UI("STRING_UI_BATTLE_CLEAR_009");
        string rankType = Data.GetInstance().PVP_REWARD_Dic[index + nIndex][3];
        int rangeStart = int.Parse(Data.GetInstance().PVP_REWARD_Dic[index + nIndex][4]);
        int rangeEnd = int.Parse(Data.GetInstance().PVP_REWARD_Dic[index + nIndex][5]);

        // RANKTYPE_RANK rows show a rank or rank range with the suffix string; any other type is
        // shown as a percentage range.
        if (rankType == "RANKTYPE_RANK")
        {
            if (rangeStart == rangeEnd)
            {
                labelRank.text = string.Format("{0:d}" + post, rangeStart);
            }
            else
            {
                labelRank.text = string.Format("{0:d}~{1:d}" + post, rangeStart, rangeEnd);
            }
        }
        else
        {
            labelRank.text = string.Format("{0:d}~{1:d}%", rangeStart, rangeEnd);
        }

        string rewardValue = Data.GetInstance().PVP_REWARD_Dic[index + nIndex][7];
        labelCount.text = string.Format("{0}", rewardValue);
    }

    private Vector3 getPosRankLabel(int index)
    {
        Vector3 returnPos = Vector3.zero;

        // The first three rows get fixed positions and font sizes that shrink row by row.
        switch (index)
        {
            case 0:
                returnPos = new Vector3(-184, 186, 0f);
                labelRank.fontSize = 29;
                labelRank.width = 133;
                labelRank.height = 55;
                break;
            case 1:
                returnPos = new Vector3(-183, 130, 0);
                labelRank.fontSize = 28;
                labelRank.width = 128;
                labelRank.height = 53;
                break;
            case 2:
                returnPos = new Vector3(-184, 74, 0);
                labelRank.fontSize = 26;
                labelRank.width = 119;
                labelRank.height = 50;
                break;
        }
        // Rows 3 to 6 step down 55 units from y 19, so row 5 sits at y -91. Rows after 6 start a
        // second column at x 145, with row 8 at y 129. A negative index returns the zero vector.
        if (index > 2 && index <= 6)
        {
            returnPos = new Vector3(-183, 19 - (55 * (index - 3)), 0f);
        }
        else if (index > 6)
        {
            returnPos = new Vector3(145, 184 - (55 * (index - 7)), 0f);
        }

        return returnPos;
    }

    private Vector3 getPosRewardSprite(int index)
    {
        int nIndex = GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE ? 1 : 15;
        // Also sets the sprite from column 8 of the reward table, lowercased.
        string spriteName = Data.GetInstance().PVP_REWARD_Dic[index + nIndex][8];
        sprteReward.spriteName = spriteName.ToLower();
        sprteReward.MakePixelPerfect();

        Vector3 returnPos = Vector3.zero;

        switch (index)
        {
            case 0:
                returnPos = new Vector3(-107, 182, 0f);
                break;
            case 1:
                returnPos = new Vector3(-109, 116, 0);
                break;
            case 2:
                returnPos = new Vector3(-100, 62, 0);
                break;
            case 3:
                returnPos = new Vector3(-99, 7, 0);
                break;
        }
        // Here the fixed cases run through row 3 and the 55-unit step starts at row 4, so row 6
        // sits at y -165.
        if (index > 3 && index <= 6)
        {
            returnPos = new Vector3(-93, -55 - (55 * (index - 4)), 0f);
        }
        else if (index > 6)
        {
            returnPos = new Vector3(234, 170 - (55 * (index - 7)), 0f);
        }

        return returnPos;
    }

    private Vector3 getPosCountabel(int index)
    {
        Vector3 returnPos = Vector3.zero;

        switch (index)
        {
            case 0:
                returnPos = new Vector3(-11, 185, 0f);
                labelCount.fontSize = 29;
                labelCount.width = 49;
                labelCount.height = 55;
                break;
            case 1:
                returnPos = new Vector3(-11, 130, 0);
                labelCount.fontSize = 28;
                labelCount.width = 47;
                labelCount.height = 53;
                break;
            case 2:
                returnPos = new Vector3(-10, 73, 0);
                labelCount.fontSize = 26;
                labelCount.width = 44;
                labelCount.height = 50;
                break;
        }
        // Same row rule as the rank label, with row 4 at y -37 and the second column at x 315.
        if (index > 2 && index <= 6)
        {
            returnPos = new Vector3(-10, 18 - (55 * (index - 3)), 0f);
        }
        else if (index > 6)
        {
            returnPos = new Vector3(315, 184 - (55 * (index - 7)), 0f);
        }

        return returnPos;
    }
}
