/*
 * Maps entity ids to HP gauge cells. In party mode, cells are taken in order as players are added.
 * Otherwise allies take cells from index 0 and enemies from index 2, each side with its own
 * counter. Gauge, character and camera calls are forwarded to the cell found by entity, which must
 * already have been added.
 */
using UnityEngine;
using System.Collections.Generic;
using CALRERO;

public class HPGageGroupControl : MonoBehaviour {
    public GameObject VSSprObj;
    public List<HPGageGroupCellCtrl> cellCtrl;
    private int sameTeamCount = 0;
    private int enemyTeamCount = 0;
    /// <summary>
    /// Entries are never removed, because RemoveCharacter only hides the cell.
    /// </summary>
    public Dictionary<uint, HPGageGroupCellCtrl> PlayerDic = new Dictionary<uint, HPGageGroupCellCtrl>();

    /// <summary>
    /// Does its reset only while no player has been added. Guild team mode deactivates the first
    /// five cells, so cellCtrl needs at least five entries.
    /// </summary>
    public void InitHPgageGroup() {
        if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY) {
            if (PlayerDic.Count == 0) {
                cellCtrl[0].gameObject.SetActive(false);
                cellCtrl[1].gameObject.SetActive(false);
            }
        } else if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE && GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_GUILD_TEAM) {
            if (PlayerDic.Count == 0) {
                cellCtrl[0].ShowCameraIcon(false);
                cellCtrl[1].ShowCameraIcon(false);
                for (int i = 0; i < 5; i++)
                    cellCtrl[i].gameObject.SetActive(false);
            }
            if (!GAME.GetInstance().IsWideScreen)
                this.gameObject.transform.localPosition = new Vector3(50f, 0f);
        }	
	}

	public void SetGaugeValue(uint uiEntity, float fValue) {
        PlayerDic[uiEntity].UpdateGage(fValue);
    }

    /// <summary>
    /// In party mode the slot index is PlayerDic.Count before this insertion, so the third player
    /// gets cellCtrl[2]. Adding an entity that is already present overwrites its mapping with the
    /// newly chosen cell.
    /// </summary>
    public void AddPlayer(uint entity, int classtype, string username, bool bSameTeam = true) {
        if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY) {
            cellCtrl[PlayerDic.Count].gameObject.SetActive(true);
            PlayerDic[entity] = cellCtrl[PlayerDic.Count];
            PlayerDic[entity].InitGageStyle(classtype, 2, username);
        } else if (bSameTeam) {
            cellCtrl[sameTeamCount].gameObject.SetActive(true);
            PlayerDic[entity] = cellCtrl[sameTeamCount];
            PlayerDic[entity].InitGageStyle(classtype, 2, username);
            sameTeamCount++;
        } else {
            // Enemy cells start at index 2, leaving indices 0 and 1 for allies.
            cellCtrl[2 + enemyTeamCount].gameObject.SetActive(true);
            PlayerDic[entity] = cellCtrl[2 + enemyTeamCount];
            PlayerDic[entity].InitGageStyle(classtype, 2, username);
            enemyTeamCount++;
        }
    }

    public void changeCharacter(uint entity, int classcode, float hpPer) {
        PlayerDic[entity].changeCharacter(classcode, hpPer);
    }

    public void RemoveCharacter(uint entity) {
        if (PlayerDic.ContainsKey(entity))
            PlayerDic[entity].gameObject.SetActive(false);
    }

    public void ShowCameraIcon(uint entity, bool bShow) {
        PlayerDic[entity].ShowCameraIcon(bShow);
    }

    public void UseCameraSet(uint entity, bool buse = true) {
        PlayerDic[entity].UseCameraSet(buse);
    }
}
