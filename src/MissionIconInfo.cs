/*
 * Sets up one stage icon on a mission map and handles taps on it. One of three init methods is
 * called first. InitIconInfo handles scenario stages, styled by the stage's row in
 * Mission_Stage_Dic as Normal, SemiBoss or Boss. InitDarkRoadInfo and InitEliteInfo handle the two
 * special dungeons and work out the clear state from the player's records or from an open
 * condition. Each init stores the icon type, world ID and stage or dungeon ID in fields, and the
 * dark and elite inits also store the state they worked out. OnClickMissionIcon later reads those
 * fields to start a stage, open a dungeon, show a lock popup or offer a download, whose buttons
 * either move to the Patcher scene or reset the shortcut type.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

using CALRERO;
using TS;

/// <summary>
/// Most public references are used without null checks, so the prefab must assign them. Only
/// GoldTitle, SteelPartsTitle and, in some branches, StageIndex, ClearEffect and the BoxCollider
/// are checked first.
/// </summary>
public class MissionIconInfo : MonoBehaviour
{
    public UILabel StageIndex;

	/// <summary>
	/// Every rank loop runs to ClearGrade.Length, so the first nRank entries show the earned sprite
	/// and the rest show the empty one, however many sprites are assigned.
	/// </summary>
	public UISprite[] ClearGrade = new UISprite[3];

    public UILabel GoldTitle;
    public UILabel SteelPartsTitle;

    public UISprite BossFace;
    public UISprite Background;
    public UISprite StagePoint;

    public UISprite StageState;

    public UISprite ClearChecker;

    public GameObject NoneClearEffect;
    public GameObject ClearEffect;

    /// <summary>
    /// Stays MAX until an init method runs. OnClickMissionIcon has no case for MAX, so a tap on an
    /// icon that was never set up does nothing.
    /// </summary>
    STAGE_ICON_TYPE		m_eStageType = STAGE_ICON_TYPE.MAX;

    /// <summary>
    /// Written only by InitDarkRoadInfo and InitEliteInfo. It is read only by the DARK and ELITE
    /// click branches, to tell a locked icon from an open one.
    /// </summary>
    STAGE_STATE	m_eStageState = STAGE_STATE.MAX;

    /// <summary>
    /// Holds the scenario stage ID, the dark dungeon ID or the elite dungeon ID, depending on the
    /// init used. The click handler copies these into GAME.
    /// </summary>
    int m_nWorldID = 0;
    int m_nStageID = 0;

    /// <summary>
    /// nIndex is used only for the displayed label, and eState picks the branch. A state other than
    /// CLEAR, NONE_CLEAR or LOCK changes only the title labels, the name and the rank sprites.
    /// </summary>
    public void InitIconInfo(int nIndex, stMissionInfo missionInfo, STAGE_STATE eState)
    {
        m_eStageType = STAGE_ICON_TYPE.NORMAL;
        m_nWorldID = missionInfo.nWorldID;
        m_nStageID = missionInfo.nStageID;

        // Appends rather than replaces. World 3 and stage 1205 add "3_1205" to the current name,
        // and each later call on the same object appends again.
        gameObject.name += String.Format("{0}_{1}", m_nWorldID, m_nStageID);

        // Resets every rank sprite to the empty one before the state branches run. The CLEAR
        // branches then fill in the earned ranks.
        for (int i = 0; i < ClearGrade.Length; i++)
        {
            ClearGrade[i].spriteName = "scenario_rank01";
        }

        if (GoldTitle != null)
        {
            GoldTitle.text = Data.GetString_UI("STRING_UI_GOLD");
        }

        if (SteelPartsTitle != null)
        {
            SteelPartsTitle.text = Data.GetString_NAMING("STRING_NAMING_SHOP_FREEFORALL_1112");
        }

        
        // The indexer throws KeyNotFoundException if m_nStageID is not a key. Column 11 of the row
        // selects the Normal, SemiBoss or Boss layout, and any other value skips all styling
        // below.
        List<string> stageInfoList = Data.GetInstance().Mission_Stage_Dic[m_nStageID];
        if (stageInfoList[11].Equals("Normal"))
        {
            // For world 2 and nIndex 5 the label reads "2-5".
            StageIndex.text = m_nWorldID + "-" + nIndex;

            switch (eState)
            {
                case CALRERO.STAGE_STATE.CLEAR:
                    Background.spriteName = "scenario_stagepoint_bg";
					Background.width = 90;
					Background.height = 90;

                    StagePoint.spriteName = "scenario_stagepoint01";
                    // Enabling the collider lets taps reach OnClickMissionIcon. The LOCK branch
                    // disables it.
                    gameObject.GetComponent<BoxCollider>().enabled = true;
                    InitMissionType();
                    

                    ClearChecker.enabled = true;

                    // With nRank 2 and three sprites, indices 0 and 1 take scenario_rank02 at 44
                    // by 44, and index 2 stays scenario_rank01. With nRank 0 all stay empty.
                    for (int i = 0; i < ClearGrade.Length; i++)
                    {
                        if (i < missionInfo.nRank)
                        {
                            ClearGrade[i].spriteName = "scenario_rank02";
							ClearGrade[i].width = 44;
							ClearGrade[i].height = 44;
                        }
                        else
                        {
                            ClearGrade[i].spriteName = "scenario_rank01";
                        }
                    }
                    break;
              
                case CALRERO.STAGE_STATE.NONE_CLEAR:
                    StageState.enabled = true;
                    ClearChecker.enabled = false;
                    
                    gameObject.GetComponent<BoxCollider>().enabled = true;

                    Background.spriteName = "scenario_stagepoint_glow";
					Background.width = 94;
					Background.height = 94;

                    // Both tweens are enabled and then reset, so the glow on the background starts
                    // over each time the icon is set up.
                    Background.GetComponent<TweenColor>().enabled = true;
                    Background.GetComponent<TweenScale>().enabled = true;

                    Background.GetComponent<TweenColor>().Reset();
                    Background.GetComponent<TweenScale>().Reset();

                    StagePoint.spriteName = "scenario_stagepoint01";
                    
                  
                    InitMissionType();
                    break;
                // Locked stages skip InitMissionType, so StageState shows the lock sprite instead
                // of a stage type. The disabled collider blocks taps.
                case CALRERO.STAGE_STATE.LOCK:
                    StageState.enabled = true;
                    ClearChecker.enabled = false;
                    gameObject.GetComponent<BoxCollider>().enabled = false;

                    Background.spriteName = "scenario_stagepoint_bg";
					Background.width = 90;
					Background.height = 90;

                    StagePoint.spriteName = "scenario_stagepoint01_x";
                    StageState.spriteName = "scenario_stage_lock";
                    break;
            }
        }
        else if (stageInfoList[11].Equals("SemiBoss"))
        {

            StageIndex.text = m_nWorldID + "-" + nIndex;

            switch (eState)
            {
                // Same steps as the Normal layout, but with larger background sizes and the
                // stagepoint02 sprites. Earned rank sprites keep their size here.
                case CALRERO.STAGE_STATE.CLEAR:
                    Background.spriteName = "scenario_stagepoint_bg";
					Background.width = 106;
					Background.height = 106;

                    StagePoint.spriteName = "scenario_stagepoint02";
                    gameObject.GetComponent<BoxCollider>().enabled = true;
                    InitMissionType();

                    ClearChecker.enabled = true;

                    for ( int i = 0; i < ClearGrade.Length; i++ )
                    {
                        if ( i < missionInfo.nRank )
                        {
                            ClearGrade[i].spriteName = "scenario_rank02";
                        }
                        else
                        {
                            ClearGrade[i].spriteName = "scenario_rank01";
                        }
                    }

                    break;
                
                case CALRERO.STAGE_STATE.NONE_CLEAR:
                    StageState.enabled = true;
                    ClearChecker.enabled = false;

                    gameObject.GetComponent<BoxCollider>().enabled = true;

                    Background.spriteName = "scenario_stagepoint_glow";
					Background.width = 114;
					Background.height = 114;
					
                    Background.GetComponent<TweenColor>().enabled = true;
                    Background.GetComponent<TweenScale>().enabled = true;

                    Background.GetComponent<TweenColor>().Reset();
                    Background.GetComponent<TweenScale>().Reset();

                    StagePoint.spriteName = "scenario_stagepoint02";

                    
                    InitMissionType();
                    break;
                case CALRERO.STAGE_STATE.LOCK:
                    StageState.enabled = true;
                    ClearChecker.enabled = false;
                    gameObject.GetComponent<BoxCollider>().enabled = false;

                    Background.spriteName = "scenario_stagepoint_bg";
					Background.width = 106;
					Background.height = 106;

                    StagePoint.spriteName = "scenario_stagepoint02_x";
                    StageState.spriteName = "scenario_stage_lock";
                    break;
            }
        }
        else if (stageInfoList[11].Equals("Boss"))//BOSS
        {
            // Columns 36 and 37 of the stage row name the atlas and the sprite for the boss face.
            // The atlas is loaded from "Atlas/" plus that name through ResManager.
            string atlas = stageInfoList[36];
            string spriteName = stageInfoList[37];

            // Boss icons show a fixed UI string instead of the world-index label.
            StageIndex.text = Data.GetString_UI("STRING_UI_SENARIO_CHAPTER_STAGE_005");

            StageState.enabled = false;
            switch (eState)
            {
                case CALRERO.STAGE_STATE.CLEAR:
                    // Only this use of ClearEffect has a null check. The NONE_CLEAR and LOCK
                    // branches call SetActive on both effect objects directly.
                    if ( ClearEffect != null )
                    {
                        ClearEffect.SetActive(true);
                    }
                    NoneClearEffect.SetActive(false);
                    BossFace.atlas = ResManager.Instance.LoadAtlas("Atlas/" + atlas);
                    BossFace.spriteName = spriteName;
                    Background.spriteName = "scenario_stagepoint_bg";
                    // The background size comes from the sprite through MakePixelPerfect, not from
                    // fixed dimensions.
                    Background.MakePixelPerfect();
                    StagePoint.spriteName = "scenario_stagepoint04";
                    gameObject.GetComponent<BoxCollider>().enabled = true;
                    InitMissionType();


                    ClearChecker.enabled = true;

                    for (int i = 0; i < ClearGrade.Length; i++)
                    {
                        if (i < missionInfo.nRank)
                        {
                            ClearGrade[i].spriteName = "scenario_rank02";
                        }
                        else
                        {
                            ClearGrade[i].spriteName = "scenario_rank01";
                        }
                    }

                    // Each boss branch writes eState to CurrentPlate.StageClearState. Normal and
                    // SemiBoss icons never do.
                    MissionControl.GetInstance().CurrentPlate.StageClearState = eState;
                    break;
                case CALRERO.STAGE_STATE.NONE_CLEAR:
                    NoneClearEffect.SetActive(true);
                    ClearEffect.SetActive(false);
                    BossFace.atlas = ResManager.Instance.LoadAtlas("Atlas/" + atlas);
                    BossFace.spriteName = spriteName;
                    ClearChecker.enabled = false;

                    gameObject.GetComponent<BoxCollider>().enabled = true;

                    Background.spriteName = "scenario_stagepoint_glow";
                    Background.MakePixelPerfect();   

                    Background.GetComponent<TweenColor>().enabled = true;
                    Background.GetComponent<TweenScale>().enabled = true;

                    Background.GetComponent<TweenColor>().Reset();
                    Background.GetComponent<TweenScale>().Reset();

                    StagePoint.spriteName = "scenario_stagepoint04";
                    InitMissionType();

                    MissionControl.GetInstance().CurrentPlate.StageClearState = eState;
                    break;
                case CALRERO.STAGE_STATE.LOCK:
                    NoneClearEffect.SetActive(true);
                    ClearEffect.SetActive(false);
                    // Builds the same "Atlas/" path as the other boss branches, here with a
                    // StringBuilder.
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append("Atlas/").Append(atlas);
                    BossFace.atlas = ResManager.Instance.LoadAtlas(stringBuilder.ToString());
                    BossFace.spriteName = spriteName;
                    ClearChecker.enabled = false;
                    gameObject.GetComponent<BoxCollider>().enabled = false;

                    // The locked look comes from tinting the background black. The sprite and size
                    // are left as they were.
                    Background.color = Color.black;
                    StagePoint.spriteName = "scenario_stagepoint04_x";

                    StageState.enabled = true;

                    StageState.spriteName = "scenario_stage_lock";

                    MissionControl.GetInstance().CurrentPlate.StageClearState = eState;
                    break;
            }
        }


    }

    /// <summary>
    /// Works out the state from the player's dark dungeon records, styles the icon, then stores the
    /// state for the click handler. The record dictionary is looked up by world ID, and
    /// nDarkDungeonID is only kept in m_nStageID.
    /// </summary>
    public void InitDarkRoadInfo(int nWorldID, int nDarkDungeonID)
    {
        m_eStageType = STAGE_ICON_TYPE.DARK;

        m_nWorldID = nWorldID;
        m_nStageID = nDarkDungeonID;

        StageState.enabled = false;
       
        // The LOCK default also covers a record whose nRank is negative, since neither rank test
        // matches it.
        STAGE_STATE eState = STAGE_STATE.LOCK;
        stMissionInfo missionInfo = new stMissionInfo();

        if (GAME.GetInstance().missionChecker.DarkDungeonInfoDic.ContainsKey(nWorldID))
        {
            missionInfo = GAME.GetInstance().missionChecker.DarkDungeonInfoDic[nWorldID];
            // A record with nRank 0 shows as open but uncleared. A positive nRank shows as cleared
            // with that many filled grades.
            if (missionInfo.nRank == 0)
            {
                eState = STAGE_STATE.NONE_CLEAR;
            }
            else if (missionInfo.nRank > 0)
            {
                eState = STAGE_STATE.CLEAR;
            }
        }
        else if (!GAME.GetInstance().missionChecker.DarkDungeonInfoDic.ContainsKey(nWorldID))
        {
            // Without a record, column 5 of the world's GUERILLA_DUNGEON_Dic row is compared with
            // StageClearCnt. With 20 required, a count of 20 opens the icon and 19 keeps it
            // locked.
            int openCondition = SafeConvert.ToInt32(Data.GetInstance().GUERILLA_DUNGEON_Dic[nWorldID][5]);

            if (openCondition <= GAME.GetInstance().missionChecker.StageClearCnt)
            {
                eState = STAGE_STATE.NONE_CLEAR;
            }
            else if (openCondition > GAME.GetInstance().missionChecker.StageClearCnt)
            {
                eState = STAGE_STATE.LOCK;
            }
        }

        if (StageIndex != null)
        {
            StageIndex.text = Data.GetString_UI("STRING_UI_SENARIO_CHAPTER_STAGE_006");
        }

        switch (eState)
        {
            case STAGE_STATE.CLEAR:

                if (gameObject.GetComponent<BoxCollider>() != null)
                {
                    gameObject.GetComponent<BoxCollider>().enabled = true;
                }

                ClearChecker.enabled = true;

                Background.spriteName = "scenario_stagepoint_bg";
                Background.width = 126;
                Background.height = 126;
                StagePoint.spriteName = "scenario_stagepoint04";

                for (int i = 0; i < ClearGrade.Length; i++)
                {
                    if (i < missionInfo.nRank)
                    {
                        ClearGrade[i].spriteName = "scenario_rank02";
                    }
                    else
                    {
                        ClearGrade[i].spriteName = "scenario_rank01";
                    }
                }
                break;

            case STAGE_STATE.NONE_CLEAR:
                if (gameObject.GetComponent<BoxCollider>() != null)
                {
                    gameObject.GetComponent<BoxCollider>().enabled = true;
                }

                ClearChecker.enabled = false;

                Background.spriteName = "scenario_stagepoint_glow";
                Background.width = 136;
                Background.height = 136;
                // Red 1, green about 0.12 and blue 0 give a red-orange tint. The CLEAR and LOCK
                // branches do not assign Background.color.
                Background.color = new Color(255f / 255f, 0.1164f, 0f);
                StagePoint.spriteName = "scenario_stagepoint04";

                for (int i = 0; i < ClearGrade.Length; i++)
                {

                    ClearGrade[i].spriteName = "scenario_rank01";

                }

                break;

            case STAGE_STATE.LOCK:
                if (gameObject.GetComponent<BoxCollider>() != null)
                {
                    // The collider stays enabled while locked, so a tap reaches
                    // OnClickMissionIcon, which shows the notification popup instead of entering.
                    gameObject.GetComponent<BoxCollider>().enabled = true;
                }

                ClearChecker.enabled = false;

                Background.spriteName = "scenario_stagepoint_bg";
                Background.width = 126;
                Background.height = 126;
                StagePoint.spriteName = "scenario_stagepoint04_x";

                StageState.enabled = true;

                StageState.spriteName = "scenario_stage_lock";

                for (int i = 0; i < ClearGrade.Length; i++)
                {

                    ClearGrade[i].spriteName = "scenario_rank01";

                }

                break;
        }

        // Stored after styling. OnClickMissionIcon relies on it to separate LOCK from the open
        // states.
        m_eStageState = eState;
    }

    /// <summary>
    /// Same flow as InitDarkRoadInfo, with three differences: records are keyed by nEliteDungeonID,
    /// the open condition is column 6 of the ELITE_DUNGEON_Dic row, and the stagepoint03 sprites
    /// are used.
    /// </summary>
    public void InitEliteInfo(int nWorldID, int nEliteDungeonID)
    {
        m_eStageType = STAGE_ICON_TYPE.ELITE;

        m_nWorldID = nWorldID;
        m_nStageID = nEliteDungeonID;

        StageState.enabled = false;

        STAGE_STATE eState = STAGE_STATE.LOCK;
        stMissionInfo missionInfo = new stMissionInfo();

        if (GAME.GetInstance().missionChecker.EliteDungeonInfoDic.ContainsKey(nEliteDungeonID))
        {
            missionInfo = GAME.GetInstance().missionChecker.EliteDungeonInfoDic[nEliteDungeonID];
            if (missionInfo.nRank == 0)
            {
                eState = STAGE_STATE.NONE_CLEAR;
            }
            else if (missionInfo.nRank > 0)
            {
                eState = STAGE_STATE.CLEAR;
            }
        }
        else if (!GAME.GetInstance().missionChecker.EliteDungeonInfoDic.ContainsKey(nEliteDungeonID))
        {
            int openCondition = SafeConvert.ToInt32(Data.GetInstance().ELITE_DUNGEON_Dic[nEliteDungeonID][6]);

            if (openCondition <= GAME.GetInstance().missionChecker.StageClearCnt)
            {
                eState = STAGE_STATE.NONE_CLEAR;
            }
            else if (openCondition > GAME.GetInstance().missionChecker.StageClearCnt)
            {
                eState = STAGE_STATE.LOCK;
            }
        }

        StageIndex.text = Data.GetString_UI("STRING_UI_SENARIO_CHAPTER_STAGE_007");

        switch (eState)
        {
            case STAGE_STATE.CLEAR:
                gameObject.GetComponent<BoxCollider>().enabled = true;
                ClearChecker.enabled = true;

                Background.spriteName = "scenario_stagepoint_bg";
                Background.width = 126;
                Background.height = 126;
                StagePoint.spriteName = "scenario_stagepoint03";

                for (int i = 0; i < ClearGrade.Length; i++)
                {
                    if (i < missionInfo.nRank)
                    {
                        ClearGrade[i].spriteName = "scenario_rank02";
                    }
                    else
                    {
                        ClearGrade[i].spriteName = "scenario_rank01";
                    }
                }

                break;
            case STAGE_STATE.NONE_CLEAR:
                gameObject.GetComponent<BoxCollider>().enabled = true;
                ClearChecker.enabled = false;

                Background.spriteName = "scenario_stagepoint_glow";
                Background.width = 136;
                Background.height = 136;
                Background.color = new Color(255f / 255f, 0.1164f, 0f);
                StagePoint.spriteName = "scenario_stagepoint03";

                for (int i = 0; i < ClearGrade.Length; i++)
                {
                    ClearGrade[i].spriteName = "scenario_rank01";
                }

                break;
            case STAGE_STATE.LOCK:
                // Left enabled while locked so the ELITE click branch can show its notification
                // popup.
                gameObject.GetComponent<BoxCollider>().enabled = true;
                ClearChecker.enabled = false;

                Background.spriteName = "scenario_stagepoint_bg";
                Background.width = 126;
                Background.height = 126;
                StagePoint.spriteName = "scenario_stagepoint03_x";

                StageState.enabled = true;
                StageState.spriteName = "scenario_stage_lock";

                for (int i = 0; i < ClearGrade.Length; i++)
                {
                    ClearGrade[i].spriteName = "scenario_rank01";
                }

                break;
        }

        m_eStageState = eState;
    }

    /// <summary>
    /// Sets the StageState sprite from column 10 of the stage's Mission_Stage_Dic row. Unknown
    /// stage IDs return early, and unlisted types leave the sprite unchanged. It reads m_nStageID,
    /// so it must run after InitIconInfo has set it.
    /// </summary>
    void InitMissionType()
    {
        if ( Data.GetInstance().Mission_Stage_Dic.ContainsKey( m_nStageID ) == false )
        {
            return;
        }

        string stageType = Data.GetInstance().Mission_Stage_Dic[m_nStageID][10];

        switch( stageType )
        {
            // Destrucion and Timeattack share one sprite. A string switch is case-sensitive, so
            // the data must match these strings exactly.
            case "Destrucion":
            case "Timeattack":
                StageState.spriteName = "stagetype_01";
                break;

            case "Boss":
                StageState.spriteName = "stagetype_02";
                break;
        }
    }

    /// <summary>
    /// Acts on the fields stored by the init methods. Each branch either shows why the stage cannot
    /// be entered, or hands the IDs to GAME and starts the next step.
    /// </summary>
    public void OnClickMissionIcon()
    {
        switch (m_eStageType)
        {
            case STAGE_ICON_TYPE.NORMAL:
			// Taps on scenario worlds above the DEF_SCENARIOMODE_RESTRICTION_WORLDID constant are
			// ignored.
			if (m_nWorldID > Data.GetConstInt("DEF_SCENARIOMODE_RESTRICTION_WORLDID"))
			{
				return;
			}
                // DRT-1962 월드 컨텐츠 파일 다운로드가 완료되었는지를 체크하고 완료되지 않았으면 모델 데이타 리소스 다운로드 진행
                if (ResManager.Instance.IsLocalResource() == false && TSContentsLoader.Instance.IsExsistLevel() == false) 
                {
                    // Reached when the resources are not local and IsExsistLevel returns false.
                    // The two-button popup offers to start the download or to close it.
                    string msg = Data.GetString_MSG("STRING_MSG_DOWNLOAD_LEVEL_CONFIRM2");
                    ShowStageDownloadPopup(gameObject.transform, msg, OnClickToStartDownload,true);
                }
                else
                {
                    // StageID and WorldID are set on GAME first because the request reads
                    // GAME.GetInstance().StageID back as its stage argument.
                    GAME.GetInstance().StageID = m_nStageID;
                    GAME.GetInstance().WorldID = m_nWorldID;
                    UINetManager.GetInstance().RequestPveTask(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_nWorldID, GAME.GetInstance().StageID, false);
                }
                break;


            case STAGE_ICON_TYPE.DARK:

                if (m_eStageState == STAGE_STATE.LOCK)
                {
                    // Any earlier notification popup is closed first so that only one shows. The
                    // new one is kept in ClearNotifyPopup so the next tap can close it.
                    if (MissionControl.GetInstance().ClearNotifyPopup != null)
                    {
                        MissionControl.GetInstance().ClearNotifyPopup.ClosePopup();
                    }
                    // The message is formatted with the world ID and a fixed second argument. The
                    // popup is placed at local offset (0, 220) under the MissionControl transform.
                    MissionControl.GetInstance().ClearNotifyPopup = PopupControl.SimplePopup(MissionControl.GetInstance().transform, new Vector3(0f, 220f), Data.GetString_UI("STRING_UI_MISSION_ENTER_STAGE", m_nWorldID, 10), 1f);
                }
                else
                {
                    GAME.GetInstance().WorldID = m_nWorldID;
                    GAME.GetInstance().DarkDungeonID = m_nStageID;
                  
                    // Hides the icon in slot 9 of the current plate's MissionIconInfos before the
                    // guerrilla info opens, so that list must hold at least ten icons.
                    MissionControl.GetInstance().CurrentPlate.MissionIconInfos[9].gameObject.SetActive(false);

                    AnimateUI.GetInstance().OpenGuerrillaInfo();
                }
                break;

            case STAGE_ICON_TYPE.ELITE:
                if (m_eStageState == STAGE_STATE.LOCK)
                {
                    if ( MissionControl.GetInstance().ClearNotifyPopup != null)
                    {
                        MissionControl.GetInstance().ClearNotifyPopup.ClosePopup();
                    }
                    
                    // Column 5 of the elite row, read with int.Parse, picks the message argument:
                    // 1 passes 5 and 2 passes 10. Any other number closes the earlier popup
                    // without opening a new one, and a non-numeric value throws FormatException.
                    if (int.Parse(Data.GetInstance().ELITE_DUNGEON_Dic[m_nStageID][5]) == 1)
                    {
                        MissionControl.GetInstance().ClearNotifyPopup = PopupControl.SimplePopup(MissionControl.GetInstance().transform, new Vector3(0f, 220f), Data.GetString_UI("STRING_UI_MISSION_ENTER_STAGE", m_nWorldID, 5), 1f);
                    }
                    else if (int.Parse(Data.GetInstance().ELITE_DUNGEON_Dic[m_nStageID][5]) == 2)
                    {
                        MissionControl.GetInstance().ClearNotifyPopup = PopupControl.SimplePopup(MissionControl.GetInstance().transform, new Vector3(0f, 220f), Data.GetString_UI("STRING_UI_MISSION_ENTER_STAGE", m_nWorldID, 10), 1f);
                    }
                    

                }
                else
                {
                    GAME.GetInstance().WorldID = m_nWorldID;
                    GAME.GetInstance().EliteDungeonID = m_nStageID;
                  
                    // Hides the reward progress and the slot-9 icon, then asks the server to open
                    // the elite dungeon for the account.
                    MissionControl.GetInstance().RewarProgress.gameObject.SetActive(false);
                    MissionControl.GetInstance().CurrentPlate.MissionIconInfos[9].gameObject.SetActive(false);
                    UINetManager.GetInstance().OnReqEliteDungeonOpen(GAME.GetInstance().accountInfo.accountID);
                }
                break;
        }
    }

    #region StartDownload section

    /// <summary>
    /// isTwoButton picks the popup kind, and handler becomes the confirm action.
    /// OnClickDownloadPopupClose is added to the cancel button, so popup.CancelButton must be
    /// non-null for either kind.
    /// </summary>
    void ShowStageDownloadPopup(Transform parent, string msg, PopupControl.ButtonClicked handler, bool isTwoButton = false)
    {
        var popup = isTwoButton ? PopupControl.TwoButton(parent) : PopupControl.OneButton(parent);
        popup.Message = msg;
        popup.SetConfirmBtn(handler);

        // DRT-1962 월드 컨텐츠 파일 다운로드 시 팝업의 닫기 버튼 클릭 시 동작을 처리 추가 
        EventDelegate.Add(popup.CancelButton.onClick, OnClickDownloadPopupClose);
    }

    /// <summary>
    /// Registers this icon's world for download before loading the Patcher scene. Loading a scene
    /// by name replaces the current one, so the world has to be registered first.
    /// </summary>
    public void OnClickToStartDownload()
    {
        TSContentsLoader.Instance.ReadyLevelDownload(m_nWorldID);
        Application.LoadLevel("Patcher");
    }

    public void OnClickDownloadPopupClose()
    {
        // Closing the download popup only resets the shortcut type to DEFAULT. No stage request is
        // sent.
        AnimateUI.GetInstance().ShortCutType = SHORTCUT_TYPE.DEFAULT;
    }


    #endregion
}
