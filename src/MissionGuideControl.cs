/*
 * Sets up a mission guide button from the last cleared stage and, when the button is pressed,
 * sends the player to the matching content. InitMissionGuide looks up the cleared stage in the
 * navigation table and uses its first waypoint entry as a shortcut group id. It then finds that
 * group's row in the item shortcut table, labels the button from column 9, and stores the shortcut
 * type plus any world or stage ids in fields. OnClickBtn reads those fields later, so
 * InitMissionGuide must run before a click. SetBtnEffect shows or hides the highlight based only
 * on clear progress and tutorial state.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionGuideControl : MonoBehaviour {

    public UIButton GuideBtn;
    public GameObject BtnEffect;

    private int m_nIndex;
    /// <summary>
    /// World id, stage id and shortcut type are written by InitMissionGuide and read by OnClickBtn.
    /// Each switch case assigns only some of them, so any field a case leaves alone keeps its value
    /// from an earlier call.
    /// </summary>
    private int m_nWorldID;
    private int m_nStageID;
    private CALRERO.SHORTCUT_TYPE m_eType;

    public void InitMissionGuide() {
        // The last cleared stage id is the key into the navigation table.
        int nClearID = GAME.GetInstance().missionChecker.LastClearStageID;
        List<string> listWaypoint = new List<string>();
        if (Data.GetInstance().MISSION_NAVI_Dic.ContainsKey(nClearID)) {
            listWaypoint = Data.GetInstance().MISSION_NAVI_Dic[nClearID];
        }
        else if (!Data.GetInstance().MISSION_NAVI_Dic.ContainsKey(nClearID)) {
            // If the cleared stage has no navigation row, the shared direct effect is hidden and
            // the button keeps its previous label and target.
            AnimateUI.GetInstance().m_kDirectEffect.gameObject.SetActive(false);
            return;
        }
        // The highlight is refreshed only when a navigation row exists.
        SetBtnEffect();
        // The group id is taken here and taken again if the stage-20 override below replaces
        // listWaypoint, so the button target follows the row in use.
        int nID = int.Parse(listWaypoint[0]);

        // 엘리트 던전 개방 안내인데 던전을 열어두로 바로버튼이 실행됨. 20스테이지 클리어후에 열려야정상.
        if(nClearID == 20 && GAME.GetInstance().missionChecker.EliteDungeonInfoDic.ContainsKey((int)CALRERO.E_ELITE_DUNGEON_TYPE.Dark_Slime)) {
            // Clearing stage 20 while a Dark_Slime elite dungeon entry exists switches to
            // navigation row 10002. That row must be in the table, or the indexer throws
            // KeyNotFoundException.
            nClearID = 10002;
            listWaypoint = Data.GetInstance().MISSION_NAVI_Dic[nClearID];
            nID = int.Parse(listWaypoint[0]);
        }

        List<string> listGroup = new List<string>();
        Dictionary<int, List<string>> dicItem = Data.GetInstance().ITEM_SHORTCUT_GROUP_Dic;
        // Group rows are read by the keys 1 through Count, so the keys must be contiguous or a
        // lookup throws. Column 0 holds the group id compared against nID. If no row matches,
        // listGroup stays empty and indexing column 9 below throws ArgumentOutOfRangeException.
        for (int i = 1; i < dicItem.Count + 1; i++) {
            if (nID == int.Parse(dicItem[i][0])) {
                listGroup = dicItem[i];
                break;
            }
        }

        // Column 9 holds a UI string key used for the button title.
        GuideBtn.title.text = Data.GetString_UI(listGroup[9]);

        int nStageIndex = 0;
        int nMissionID = 0;
        int nWorldIndex = 0;

        // Column 1 names the content kind. A name with no case leaves m_eType as it was.
        switch (listGroup[1]) {
            case "NormalDungeon":
            case "BossDungeon":
                m_eType = CALRERO.SHORTCUT_TYPE.NORMAL_DUNGEON;
                // The mission id from column 4 is split into worlds of ten stages. For example, 23
                // gives world 3 and stage index 3, while 20 gives world 2 and stage index 10.
                // m_nStageID keeps the full mission id.
                nMissionID = int.Parse(listGroup[4]);
                if (nMissionID % 10 == 0) {
                    nWorldIndex = nMissionID / 10;
                }
                else {
                    nWorldIndex = (nMissionID / 10) + 1;
                }
                nStageIndex = nMissionID - (10 * (nWorldIndex - 1));
                m_nWorldID = nWorldIndex;
                m_nStageID = nMissionID;
                break;

            case "DarkDungeon":
                m_eType = CALRERO.SHORTCUT_TYPE.DARK_DUNGEON;
                // The dark dungeon case reads only the world id, from column 5. m_nStageID keeps
                // its earlier value and is later sent as DarkDungeonID.
                m_nWorldID = int.Parse(listGroup[5]);
                break;

            case "EliteDungeon":
                m_eType = CALRERO.SHORTCUT_TYPE.ELITE_DUNGEON;
                // The elite dungeon case reads only the stage id, from column 6. The world id is
                // left unchanged.
                m_nStageID = int.Parse(listGroup[6]);
                break;

            case "BossRaid":
                m_eType = CALRERO.SHORTCUT_TYPE.BOSS_RAID;
                // The boss raid case reads the world id from column 7.
                m_nWorldID = int.Parse(listGroup[7]);
                break;

            case "Expedition":
                m_eType = CALRERO.SHORTCUT_TYPE.EXPEDITION;
                break;

            case "PartyDungeon":
                m_eType = CALRERO.SHORTCUT_TYPE.PARTY_DUNGEON;
                break;

            case "PointShop1":
                m_eType = CALRERO.SHORTCUT_TYPE.POINT_SHOP1;
                break;

            case "PointShop2":
                m_eType = CALRERO.SHORTCUT_TYPE.POINT_SHOP2;
                break;

            case "PointShop3":
                m_eType = CALRERO.SHORTCUT_TYPE.POINT_SHOP3;
                break;

            case "PointShop4":
                m_eType = CALRERO.SHORTCUT_TYPE.POINT_SHOP4;
                break;

            case "PointShop5":
                m_eType = CALRERO.SHORTCUT_TYPE.POINT_SHOP5;
                break;

			case "PointShop6":
				m_eType = CALRERO.SHORTCUT_TYPE.POINT_SHOP6;
				break;

            case "Shop":
                m_eType = CALRERO.SHORTCUT_TYPE.SHOP;
                break;

            case "Shop_Item":
                m_eType = CALRERO.SHORTCUT_TYPE.SHOP_ITEM;
                break;

            case "Gacha":
                m_eType = CALRERO.SHORTCUT_TYPE.GACHA;
                break;

            case "ETC":
                m_eType = CALRERO.SHORTCUT_TYPE.ETC;
                break;
        }
    }

    public void OnClickBtn() {
        // With a full inventory, the UI for that is shown and the click stops before ShortCutType
        // is set.
        if(GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI()) {
            return;
        }

        // ShortCutType is stored on AnimateUI before any screen opens, so a screen such as
        // ModeBridgeControl.InitModeBridge can read it and continue on to the target.
        AnimateUI.GetInstance().ShortCutType = m_eType;
        switch (m_eType) {
            case CALRERO.SHORTCUT_TYPE.NORMAL_DUNGEON:
            case CALRERO.SHORTCUT_TYPE.BOSS_DUNGEON:
            case CALRERO.SHORTCUT_TYPE.BOSS_RAID:
                // The dungeon cases copy the stored ids into global game state. They open the
                // mission screen if scenario info is already loaded; otherwise they request it
                // from the server for the selected character.
                GAME.GetInstance().WorldID = m_nWorldID;
                GAME.GetInstance().StageID = m_nStageID;
                if (GAME.GetInstance().missionChecker.ScenarioInfoDic.Count > 0) {
                    AnimateUI.GetInstance().OpenMission(false);
                }
                else if (GAME.GetInstance().missionChecker.ScenarioInfoDic.Count == 0) {
                    //@ 모험 던젼 진입시 ScenarioInfo 없을때 서버에 요청
                    UINetManager.GetInstance().RequestMissionModeInfo(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
                }
                break;

            case CALRERO.SHORTCUT_TYPE.DARK_DUNGEON:
                GAME.GetInstance().WorldID = m_nWorldID;
                GAME.GetInstance().DarkDungeonID = m_nStageID;
                if (GAME.GetInstance().missionChecker.ScenarioInfoDic.Count > 0) {
                    AnimateUI.GetInstance().OpenMission(true);
                }
                else if (GAME.GetInstance().missionChecker.ScenarioInfoDic.Count == 0) {
                    //@ 모험 던젼 진입시 ScenarioInfo 없을때 서버에 요청
                    UINetManager.GetInstance().RequestMissionModeInfo(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
                }
                break;

            case CALRERO.SHORTCUT_TYPE.ELITE_DUNGEON:
                GAME.GetInstance().WorldID = m_nWorldID;
                GAME.GetInstance().EliteDungeonID = m_nStageID;
                if (GAME.GetInstance().missionChecker.ScenarioInfoDic.Count > 0) {
                    AnimateUI.GetInstance().OpenMission(true);
                }
                else if (GAME.GetInstance().missionChecker.ScenarioInfoDic.Count == 0) {
                    //@ 모험 던젼 진입시 ScenarioInfo 없을때 서버에 요청
                    UINetManager.GetInstance().RequestMissionModeInfo(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
                }
                break;

            case CALRERO.SHORTCUT_TYPE.EXPEDITION:
            // POINT_SHOP2 uses the expedition entry point, and POINT_SHOP1 below uses the party
            // dungeon entry point.
            case CALRERO.SHORTCUT_TYPE.POINT_SHOP2:
                AnimateUI.GetInstance().OpenExpeditionDungeon_Direct();
                break;

            case CALRERO.SHORTCUT_TYPE.PARTY_DUNGEON:
            case CALRERO.SHORTCUT_TYPE.POINT_SHOP1:
                AnimateUI.GetInstance().OpenBattleParty_Direct();
                break;

            case CALRERO.SHORTCUT_TYPE.POINT_SHOP3:
                AnimateUI.GetInstance().OpenBattle1VS1_Direct();
                break;

            case CALRERO.SHORTCUT_TYPE.POINT_SHOP4:
                AnimateUI.GetInstance().OpenBattleFree_Direct();
                break;

            case CALRERO.SHORTCUT_TYPE.POINT_SHOP5:
                AnimateUI.GetInstance().OpenGuildMain();
                break;

            case CALRERO.SHORTCUT_TYPE.POINT_SHOP6:
                AnimateUI.GetInstance().OpenLOM_Direct();
                break;

            case CALRERO.SHORTCUT_TYPE.SHOP:
                AnimateUI.GetInstance().OpenShop(CALRERO.RegularShopTabs.Ruby);
                break;

            case CALRERO.SHORTCUT_TYPE.SHOP_ITEM:
                AnimateUI.GetInstance().OpenShop(CALRERO.RegularShopTabs.Gold);
                break;

            case CALRERO.SHORTCUT_TYPE.GACHA:
                // ETC has no case here, so a click only sets ShortCutType.
                AnimateUI.GetInstance().OpenTreasureBoxPopup();
                break;
        }
    }

    /// <summary>
    /// The effect is shown only while fewer than 3 stages are cleared and the passive tutorial step
    /// equals FINISH. For example, LastClearStageID 2 with the tutorial finished shows it, and 3
    /// hides it.
    /// </summary>
    public void SetBtnEffect() {
        // 생사역 마법석 튜토리얼, 천벌의 열매 튜토리얼 안내가 모두 끝난 시점부터 출력되도록 한다.
        if (GAME.GetInstance().missionChecker.LastClearStageID < 3 && GAME.GetInstance().m_iPassiveTutorialStep == (int)CALRERO.E_PASSIVE_TUTORIAL_MSG.FINISH) {
            BtnEffect.SetActive(true);
        }
        else {
            BtnEffect.SetActive(false);
        }
    }
}
