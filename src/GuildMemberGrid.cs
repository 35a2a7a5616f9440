/*
 * Tracks the six members of a three-versus-three guild match shown in the member grid.
 * InitGuildMemberGrid fills the local guild's three slots and the enemy's three slots, then builds
 * a map from name to GuildMemberInfo. setEntityDic and setNameEntityDic are called separately to
 * map network entity ids to names and back. HP and leave updates arrive by entity id and go
 * through the entity-to-name map to the name-to-info map, so an entity must be in both before
 * calcHP or SetUserLeave is called for it. Lookup helpers pair slot i of the local guild with slot
 * i of the enemy guild, and return 0 or an empty string when nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;
using CALRERO;

public class GuildMemberGrid : MonoBehaviour {
    /// <summary>
    /// Keyed by the label text set in InitGuildMemberGrid. Names whose length is 10 are never
    /// added, so setMaxHP, calcHP and SetUserLeave throw KeyNotFoundException for them.
    /// </summary>
    private Dictionary<string, GuildMemberInfo> guildMemberInfoDic = new Dictionary<string, GuildMemberInfo>();
    /// <summary>
    /// Filled only through setEntityDic. Dictionary.Add throws on a repeated key, so each entity
    /// can be registered only once.
    /// </summary>
    private Dictionary<int, string> guildPlayerEntityDic = new Dictionary<int, string>();
    /// <summary>
    /// Filled only through setNameEntityDic, with the same one-registration-per-name rule.
    /// </summary>
    private Dictionary<string, int> guildPlayerNameEntityDic = new Dictionary<string, int>();

    public bool bObservingMode = false;

    public GameObject[] PlayerGuild = new GameObject[3];
    public GameObject[] EnenmyGuild = new GameObject[3];

    /// <summary>
    /// stInfos must hold two squads, each with at least three member names. When the first squad is
    /// not the local player's guild, pSwap makes squad 1 fill PlayerGuild and squad 0 fill
    /// EnenmyGuild, so the local guild always sits on the player side. For example, if squad 0 is
    /// the opponent, PlayerGuild[0] shows stInfos[1].memberName[0]. Every slot starts at 100 HP
    /// until setMaxHP replaces it.
    /// </summary>
    public void InitGuildMemberGrid(stSquadInfo[] stInfos) {
        bool pSwap = false;
        if(stInfos[0].GuildName != GAME.GetInstance().guildInfo.strGuildName) {
            pSwap = true;
        }
        for (int i = 0; i < PlayerGuild.Length; i++) {
            if (pSwap) {
                PlayerGuild[i].GetComponent<GuildMemberInfo>().InitGuildMember(stInfos[1].memberName[i], stInfos[1].GuildMarkIndex, 100, false);
                EnenmyGuild[i].GetComponent<GuildMemberInfo>().InitGuildMember(stInfos[0].memberName[i], stInfos[0].GuildMarkIndex, 100, true);
            } else if (!pSwap) {
                PlayerGuild[i].GetComponent<GuildMemberInfo>().InitGuildMember(stInfos[0].memberName[i], stInfos[0].GuildMarkIndex, 100, false);
                EnenmyGuild[i].GetComponent<GuildMemberInfo>().InitGuildMember(stInfos[1].memberName[i], stInfos[1].GuildMarkIndex, 100, true);
            }
        }

        // Builds the name map only after all labels are set. guildMemberInfoDic.Add throws if two
        // slots share a name, or if this method runs twice on the same grid.
        for(int i=0; i<PlayerGuild.Length; i++) {
            if (PlayerGuild[i].GetComponent<GuildMemberInfo>().Name.text.Length != 10) {
                guildMemberInfoDic.Add(PlayerGuild[i].GetComponent<GuildMemberInfo>().Name.text, PlayerGuild[i].GetComponent<GuildMemberInfo>());
            }
            if (EnenmyGuild[i].GetComponent<GuildMemberInfo>().Name.text.Length != 10) {
                guildMemberInfoDic.Add(EnenmyGuild[i].GetComponent<GuildMemberInfo>().Name.text, EnenmyGuild[i].GetComponent<GuildMemberInfo>());
            }
        }
    }

    /// <summary>
    /// Throws if the entity was never passed to setEntityDic. Returns true only for names found in
    /// the local guild's slots.
    /// </summary>
    public bool isSameByEntity(int entity) {
        string userName = guildPlayerEntityDic[entity];
        for(int i=0; i<3; i++) {
            if (PlayerGuild[i].GetComponent<GuildMemberInfo>().Name.text == userName)
                return true;
        }
        return false;
    }

    public void setEntityDic(int entity, string userName) {
        guildPlayerEntityDic.Add(entity, userName);
    }

    public void setNameEntityDic(string userName, int entity) {
        guildPlayerNameEntityDic.Add(userName, entity);
    }

    public void setMaxHP(string userName, int maxHP) {
        guildMemberInfoDic[userName].SetMaxHP(maxHP);
    }

    /// <summary>
    /// GuildMemberInfo.SetHP subtracts damage from current HP, so a negative value raises HP.
    /// </summary>
    public void calcHP(int entity, int damage) {
        guildMemberInfoDic[guildPlayerEntityDic[entity]].SetHP(damage);
    }

    public void SetUserLeave(int entity) {
        guildMemberInfoDic[guildPlayerEntityDic[entity]].SetUserLeave();
    }

    /// <summary>
    /// Slots are paired by index: the name in PlayerGuild[i] faces EnenmyGuild[i]. Returns 0 when
    /// myName is not on the player side, when the opposite name is empty or 10 characters long, or
    /// when that name has no registered entity.
    /// </summary>
    public int getCounterPartEntity(string myName) {
        for(int i=0; i<3; i++) {
            if (PlayerGuild[i].GetComponent<GuildMemberInfo>().Name.text == myName) {
                int length = EnenmyGuild[i].GetComponent<GuildMemberInfo>().Name.text.Length;
                if (length > 0 && length != 10) {
                    if (guildPlayerNameEntityDic.ContainsKey(EnenmyGuild[i].GetComponent<GuildMemberInfo>().Name.text))
                        return guildPlayerNameEntityDic[EnenmyGuild[i].GetComponent<GuildMemberInfo>().Name.text];
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Uses the same pairing and filters as getCounterPartEntity, but returns the opposing name
    /// itself, or an empty string.
    /// </summary>
    public string getCounterPartName(string myName) {
        for (int i = 0; i < 3; i++) {
            if (PlayerGuild[i].GetComponent<GuildMemberInfo>().Name.text == myName) {
                int length = EnenmyGuild[i].GetComponent<GuildMemberInfo>().Name.text.Length;
                if (length > 0 && length != 10) {
                    return EnenmyGuild[i].GetComponent<GuildMemberInfo>().Name.text;
                }
            }
        }
        return string.Empty;
    }

    public string getNameByEntity(int entity) {
        if (guildPlayerEntityDic.ContainsKey(entity))
            return guildPlayerEntityDic[entity];
        else
            return string.Empty;
    }

    public int getEntityByName(string userName) {
        if(guildPlayerNameEntityDic.ContainsKey(userName))
            return guildPlayerNameEntityDic[userName];
        else
            return 0;
    }

    public bool isEnemyName(string userName) {
        for(int i=0; i<3; i++) {
            if (EnenmyGuild[i].GetComponent<GuildMemberInfo>().Name.text == userName) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Chooses a teammate from the player-side slots that have a non-empty name, a name not 10
    /// characters long, a name other than myName, and are not marked as left. The first candidate
    /// is kept as leftTeamInfo and the last as rightTeamInfo. With two candidates the higher HP
    /// slider wins, and ties go to the earlier slot; slider values 0.4 and 0.7 pick the second.
    /// Returns 0 when there is no candidate or the chosen name has no registered entity.
    /// </summary>
    public int getSameTeamEntity(string myName) {
        string sameTeamName = null;
        GuildMemberInfo leftTeamInfo = null;
        GuildMemberInfo rightTeamInfo = null;
        for (int i = 0; i < 3; i++) {
            if (!string.IsNullOrEmpty(PlayerGuild[i].GetComponent<GuildMemberInfo>().Name.text) && PlayerGuild[i].GetComponent<GuildMemberInfo>().Name.text.Length != 10
                && PlayerGuild[i].GetComponent<GuildMemberInfo>().Name.text != myName && PlayerGuild[i].GetComponent<GuildMemberInfo>().bUserLeave == false) {
                if (leftTeamInfo == null)
                    leftTeamInfo = PlayerGuild[i].GetComponent<GuildMemberInfo>();
                else
                    rightTeamInfo = PlayerGuild[i].GetComponent<GuildMemberInfo>();
            }
        }
        // Relies on Unity's object-to-bool conversion, which is false for a null or destroyed
        // component.
        if(leftTeamInfo && rightTeamInfo) {
            if (leftTeamInfo.HP.value >= rightTeamInfo.HP.value)
                sameTeamName = leftTeamInfo.Name.text;
            else
                sameTeamName = rightTeamInfo.Name.text;
        } else if(leftTeamInfo != null) {
            sameTeamName = leftTeamInfo.Name.text;
        } else if (rightTeamInfo != null) {
            sameTeamName = rightTeamInfo.Name.text;
        } else {
            return 0;
        }

        if (guildPlayerNameEntityDic.ContainsKey(sameTeamName))
            return guildPlayerNameEntityDic[sameTeamName];
        else
            return 0;
    }
}
