/*
 * Serializable holder for the player's guild membership. SetGuildInfo fills it from server values
 * and marks that a guild exists, and InitGuildInfo returns it to the no-guild state. Neither
 * method touches bIsMaster, nGuildPoint, nGivePoint or bTodayDonate.
 */
using System;
using UnityEngine;
using CALRERO;

[System.Serializable]

public class stGuildInfo
{
    public bool bHaveGuild;
    public long nGuildID;
    public string strGuildName;
    public long nMasteraID;
    public string strMasterName;
    public int nGuildLevel;
    public int nYesterdayCheck;
    public int nGuildType;
    public bool bAttandent;
    public bool bIsMaster;
    public int nMarkIndex;
    
    public int nGuildPoint;
    public int nGivePoint;
    public bool bTodayDonate;

    public stGuildInfo()
    {

    }

    public void SetGuildInfo(long guildid, string guildname, long masteraid, string mastername, int guildlevel, int YesterdaycheckNum, int GuildType, string TodayCheck, int MarkIndex)
    {
        bHaveGuild = true;
        nGuildID = guildid;
        strGuildName = guildname;
        nMasteraID = masteraid;
        strMasterName = mastername;
        nGuildLevel = guildlevel;
        nYesterdayCheck = YesterdaycheckNum;
        nGuildType = GuildType;
        // Only the exact string Y sets today's attendance.
        if (TodayCheck.Equals("Y"))
        {
            bAttandent = true;
        }
        else
        {
            bAttandent = false;
        }
        nMarkIndex = MarkIndex;
    }

    public void InitGuildInfo()
    {
        bHaveGuild = false;
        nGuildID = 0;
        strGuildName = string.Empty;
        nMasteraID = 0;
        strMasterName = string.Empty;
        nGuildLevel = 0;
        nYesterdayCheck = 0;
        nGuildType = 0;
        bAttandent = false;
        // Leaving the guild also removes the guild skill buff through the CharStatManager on the
        // GAME object.
        GAME.GetInstance().GetComponent<CharStatManager>().RemoveGuildSKillBuff();
    }
}
