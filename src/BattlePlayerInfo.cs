/*
 * Fills one lobby row with a player's or a guild's details. In one-on-one the sprite is a grade
 * from BattleModeControl.GetGradeSprite_1vs1. In free-for-all it is a rank grade derived from the
 * rank and BattleModeControl.TotalPlayerCnt. Other sub-modes set only the name. Guild rows show
 * the name, a level label and a mark sprite from one of the guild mark atlases.
 */
using UnityEngine;
using CALRERO;

public class BattlePlayerInfo : MonoBehaviour {

    public UILabel Level;
    public UILabel CharacaterName;
    public UISprite Class;

    public void InitPlayerInfo(RankInfo _rankInfo, string strName)
    {
        CharacaterName.text     = strName;

        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1)
        {
            Class.spriteName = BattleModeControl.GetInstance().GetGradeSprite_1vs1(_rankInfo.m_iScore);
        }
        else if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
        {
            // Rank 0 hides the sprite and clears the level text. Negative ranks touch neither,
            // leaving earlier values in place.
            if (_rankInfo.m_iRank == 0)
            {
                Class.enabled = false;
                Level.text = string.Empty;
            }
            else if (_rankInfo.m_iRank > 0)
            {
                Class.enabled = true;
                
                // Element 0 is used as a naming key and element 1 as a sprite name.
                System.Collections.Generic.List<string> strRank = GAME.GetInstance().ItemMgr.GetRankGrade(_rankInfo.m_iRank, BattleModeControl.GetInstance().TotalPlayerCnt);
                Class.spriteName = strRank[1];
                Level.text = Data.GetString_NAMING(strRank[0]);
            }
        }
    }

    public void InitGuildInfo(CALRERO.stGuildWarRankInfo historyInfo)
    {
        CharacaterName.text = historyInfo.strGuildName;

        System.Text.StringBuilder sb_ = new System.Text.StringBuilder();
        sb_.Append(Data.GetString_UI("STRING_UI_HERO_ABILTIY_001")).Append(historyInfo.nGuildLevel);
        Level.text = sb_.ToString();

        Class.atlas = GetGuildMark(historyInfo.nGuildMark);
        // The builder is cleared and reused for the sprite name.
        sb_.Remove(0, sb_.Length);
        sb_.Append("guild_mark_").Append(historyInfo.nGuildMark);
        Class.spriteName = sb_.ToString();
        Class.MakePixelPerfect();
    }

    public UIAtlas GetGuildMark(int nMarkIndex)
    {
        int GuildAtlasNum = 1;
        // Marks up to 120 use atlas 1 and 121–240 use atlas 2; higher marks keep the default of 1.
        // For example, mark 130 loads GuildMarkAtlas_2.
        if (nMarkIndex <= 120)
        {
            GuildAtlasNum = 1;
        }
        else if (nMarkIndex <= 240)
        {
            GuildAtlasNum = 2;
        }

        UIAtlas obj = ResManager.Instance.LoadAtlas("Atlas/GuildMarkAtlas_" + GuildAtlasNum.ToString());
        return obj;
    }
}
