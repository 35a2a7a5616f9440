/*
 * Sets up one tile of the main mode menu and sends its clicks to the right screen or server
 * request. InitModeMainItem reads the tile's table row, styles it for scenario or battle play, and
 * decides from the selected character's level, tutorial progress, scenario clears and guild
 * membership whether the tile is locked. It fills LevelAlert, OpenNotice and TimeNotice to match,
 * and UpdateExpInfo adds the double-experience banner and its time ranges. OnClickMissionItemInfo
 * then reads the state Init left behind: m_nLimitLevel, m_eMode, m_ePlayMode and whether Lock is
 * enabled. So Init must run before any click is handled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using System.Linq;


public class ModeMainItemInfo : MonoBehaviour
{
    public UILabel TypeName;
    public UILabel OpenNotice;
    public UILabel LevelAlert;
    public UILabel TimeNotice;
    public UISprite TypeSprite;
    public UISprite TitleBG;
    public UISprite Lock;
    public UIButton ThisBtn;
    /// <summary>
    /// Minimum character level for this mode, parsed from column 3 of the mode's
    /// MAIN_BATTLE_WINDOW_Dic row in InitModeMainItem and checked again on click.
    /// </summary>
    private int m_nLimitLevel;
    public UIPlaySound ClickSound;
    /// <summary>
    /// Serialized so it can be set in the inspector, but InitModeMainItem overwrites it with the
    /// cast of nIndex.
    /// </summary>
    [SerializeField]
    private CALRERO.MAIN_MODE_ITEM_TYPE m_eMode;
    private int m_nPageIndex;
    /// <summary>
    /// Stays SCENARIO until InitModeMainItem runs; the click handler applies its level popup only
    /// when this is BATTLE.
    /// </summary>
    private CALRERO.PLAY_MODE m_ePlayMode = CALRERO.PLAY_MODE.SCENARIO;
    //TIME INFO
    public UISprite ExpTextBG;
    public UILabel ExpTextValue;
    public UILabel ExpTextTime;
    public UILabel NoticeLabel;

    #region Property
    public CALRERO.MAIN_MODE_ITEM_TYPE ModeType
    {
        get { return m_eMode; }
        set { m_eMode = value; }
    }

    public int PageIndex
    {
        get { return m_nPageIndex; }
    }
    #endregion

    /// <summary>
    /// Shows or hides the double-experience banner. When shown, it hides OpenNotice and writes the
    /// two times from m_expTimeList as "HH:MM ~ HH:MM" followed by a newline. When hidden, it only
    /// turns off the banner labels and leaves OpenNotice as the caller set it.
    /// </summary>
    private void UpdateExpInfo(bool bEnable)
    {
        if (bEnable)
        {
            ExpTextTime.enabled = true;
            ExpTextBG.enabled = true;
            ExpTextValue.enabled = true;
            NoticeLabel.enabled = true;
            OpenNotice.enabled = false;

            // name localize : 2배 경험치
            NoticeLabel.text = Data.GetString_NAMING("STRING_NAMING_DOUBLE_EXP");
            ExpTextValue.text = Data.GetString_NAMING("STRING_NAMING_DOUBLE_EXP_01");

            // Both values are read as seconds, converted the same way as the PvP open times in
            // InitModeMainItem.
            List<int> nExpTimeList = new List<int>();
            nExpTimeList.Add(GAME.GetInstance().m_expTimeList.first);
            nExpTimeList.Add(GAME.GetInstance().m_expTimeList.second);

            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < 2; i++)
            {
                TimeSpan timeInfo = TimeSpan.FromSeconds(nExpTimeList[i]);
                // TotalHours is not wrapped at 24. For example, 73800 seconds gives 20 hours and
                // 30 minutes ("20:30"), and 90000 seconds gives "25:00".
                int hour = (int)timeInfo.TotalHours;
                int minute = timeInfo.Minutes;

                sb.Append(hour >= 10 ? hour.ToString() : "0" + hour);
                sb.Append(":");
                sb.Append(minute >= 10 ? minute.ToString() : "0" + minute);

                // Even positions end with " ~ " and odd positions with a newline, so each pair of
                // values reads as one start-to-end range per line.
                sb.Append((i % 2 == 0) ? " ~ " : "\n");
            }
            ExpTextTime.text = sb.ToString();
        }
        else
        {
            ExpTextTime.enabled = false;
            ExpTextBG.enabled = false;
            ExpTextValue.enabled = false;
            NoticeLabel.enabled = false;
        }
    }

    /// <summary>
    /// Fills the tile from its table row. itemData[2] is both the string key for the title and the
    /// source of the GameObject's name. nIndex selects the enum value and the
    /// MAIN_BATTLE_WINDOW_Dic row, which gives the icon (column 4) and the level limit (column 3).
    /// The switch then picks the lock state and notices per mode, using the global game state.
    /// </summary>
    public void InitModeMainItem(int nIndex, List<string> itemData, CALRERO.PLAY_MODE eMode)
    {
        string name = itemData[2];
        // Keeps only the text after the last underscore, so "A_B_C" names the object "C". With no
        // underscore, LastIndexOf returns -1 and the whole key is kept.
        int point = name.LastIndexOf("_");
        name = name.Substring(point + 1);
        gameObject.name = name;

        // The index must line up with the enum's numeric values, since the same number both picks
        // the mode and keys the data table.
        m_eMode = (CALRERO.MAIN_MODE_ITEM_TYPE)nIndex;
        m_ePlayMode = eMode;
        TypeName.text = Data.GetString_UI(itemData[2]);
        TypeSprite.spriteName = Data.GetInstance().MAIN_BATTLE_WINDOW_Dic[nIndex][4];
        // int.Parse throws if the table cell is not an integer, which would stop the rest of the
        // setup.
        m_nLimitLevel = int.Parse(Data.GetInstance().MAIN_BATTLE_WINDOW_Dic[nIndex][3]);

        // Only SCENARIO and BATTLE restyle the title, the button sprites and the click sound; any
        // other play mode keeps the prefab's look.
        if (eMode == CALRERO.PLAY_MODE.SCENARIO)
        {
            TitleBG.spriteName = "subtitle02";
            ThisBtn.GetComponentInChildren<UISprite>().spriteName = "contents_main_cell01";
            ThisBtn.normalSprite = "contents_main_cell01";
            ThisBtn.hoverSprite = "contents_main_cell01";
            ThisBtn.pressedSprite = "contents_main_cell01_over";
            ThisBtn.disabledSprite = "contents_main_cell01";

            ClickSound.audioClip = ResManager.Instance.LoadOnly("Sound/SFX/UI/UI_SND_RANDOM_START_4", typeof(AudioClip)) as AudioClip;
        }
        else if (eMode == CALRERO.PLAY_MODE.BATTLE)
        {
            TitleBG.spriteName = "subtitle06";
            ThisBtn.GetComponentInChildren<UISprite>().spriteName = "contents_main_cell02";
            ThisBtn.normalSprite = "contents_main_cell02";
            ThisBtn.hoverSprite = "contents_main_cell02";
            ThisBtn.pressedSprite = "contents_main_cell02_over";
            ThisBtn.disabledSprite = "contents_main_cell02";

            ClickSound.audioClip = ResManager.Instance.LoadOnly("Sound/SFX/UI/UI_SND_COMMON_BUTTONPUSH4", typeof(AudioClip)) as AudioClip;
        }



        // One builder is shared by every branch below, and each branch writes from it at most
        // once.
        StringBuilder sb = new StringBuilder();
        switch (m_eMode)
        {
            // 오픈 시간 상이
            case CALRERO.MAIN_MODE_ITEM_TYPE.FREE:
            case CALRERO.MAIN_MODE_ITEM_TYPE.PARTY:
            case CALRERO.MAIN_MODE_ITEM_TYPE.GLADIATOR:
            case CALRERO.MAIN_MODE_ITEM_TYPE.ONE_ON_ONE:
            case CALRERO.MAIN_MODE_ITEM_TYPE.GUILD:
                // An unlocked PvP mode shows its open hours. A mode below the level limit is
                // locked and shows the required level instead.
                if (GAME.GetInstance().getSelectedCharacterInfo().nLevel >= m_nLimitLevel)
                {
                    //오픈 시간 컨디션
                    int n = 0;
                    List<int> ntimelist = new List<int>();

                    // Picks the PvpOpenTime slot for this mode: FREE 1, ONE_ON_ONE 2, GUILD 3,
                    // GLADIATOR 4, PARTY 6.
                    if (m_eMode == CALRERO.MAIN_MODE_ITEM_TYPE.FREE)
                        n = 1;
                    else if (m_eMode == CALRERO.MAIN_MODE_ITEM_TYPE.GLADIATOR)
                        n = 4;
                    else if (m_eMode == CALRERO.MAIN_MODE_ITEM_TYPE.ONE_ON_ONE)
                        n = 2;
                    else if (m_eMode == CALRERO.MAIN_MODE_ITEM_TYPE.GUILD)
                        n = 3;
                    else if (m_eMode == CALRERO.MAIN_MODE_ITEM_TYPE.PARTY)
                        n = 6;

                    // Each IntInt holds a start and an end in seconds, added to the list as a flat
                    // start, end, start, end sequence.
                    List<CALRERO.IntInt> timeInfo = GAME.GetInstance().PvpOpenTime[n];

                    for (int i = 0; i < timeInfo.Count; ++i)
                    {
                        ntimelist.Add(timeInfo[i].first);
                        ntimelist.Add(timeInfo[i].second);

                        // Slot 2 (ONE_ON_ONE) uses only its first window, so the list holds just
                        // one range.
                        if (n == 2)
                            break;
                    }

                    // When the first two windows are identical, the second is dropped so the same
                    // range is not printed twice. Only windows 0 and 1 are compared.
                    if (ntimelist.Count > 2 && ntimelist[0] == ntimelist[2] && ntimelist[1] == ntimelist[3])
                    {
                        ntimelist.RemoveAt(3);
                        ntimelist.RemoveAt(2);
                    }

                    // Same HH:MM formatting as UpdateExpInfo. For example, a list of 43200, 46800
                    // prints "12:00 ~ 13:00" plus a newline.
                    for (int i = 0; i < ntimelist.Count; i++)
                    {
                        TimeSpan timeInfo2 = TimeSpan.FromSeconds(ntimelist[i]);
                        int hour = (int)timeInfo2.TotalHours;
                        int minute = timeInfo2.Minutes;

                        sb.Append(hour >= 10 ? hour.ToString() : "0" + hour);
                        sb.Append(":");
                        sb.Append(minute >= 10 ? minute.ToString() : "0" + minute);

                        sb.Append((i % 2 == 0) ? " ~ " : "\n");
                    }


                    TimeNotice.text = sb.ToString();

                    // Without a guild, GUILD stays unlocked but shows the no-guild message in
                    // place of the hours; the click handler blocks entry with its own popup.
                    if (m_eMode == CALRERO.MAIN_MODE_ITEM_TYPE.GUILD && !GAME.GetInstance().guildInfo.bHaveGuild)
                    {
                        LevelAlert.enabled = true;
                        LevelAlert.text = Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_NOGUILDMEMBER");
                        OpenNotice.enabled = false;
                        TimeNotice.enabled = false;
                    }
                }
                else
                {
                    Lock.enabled = true;
                    ThisBtn.SetSpriteName("contents_main_cell_x", "contents_main_cell_x", null);
                    TitleBG.spriteName = "subtitle02_x";

                    // A limit above 99 shows a fixed message with no level in it. Lower limits are
                    // formatted into the "opens at level" string.
                    if(m_nLimitLevel > 99)
                        sb.AppendFormat(Data.GetString_UI("STRING_UI_AVATARMAKE_NAME_003"));
                    else
                        sb.AppendFormat(Data.GetString_UI("STRING_UI_BATTLE_FREEFORALL_OPEN"), m_nLimitLevel);

                    LevelAlert.text = sb.ToString();
                }
                break;
            case CALRERO.MAIN_MODE_ITEM_TYPE.RAID:
                // Raid is locked if any one of these fails: the level limit, having an entry for
                // key 1 in ScenarioInfoDic, and tutorial step 21000 being open.
                if (GAME.GetInstance().getSelectedCharacterInfo().nLevel < m_nLimitLevel || !GAME.GetInstance().missionChecker.ScenarioInfoDic.ContainsKey(1) ||
                    !TutorialManager.GetInstance().CheckOpen(21000, false))
                {
                    Lock.enabled = true;
                    ThisBtn.SetSpriteName("contents_main_cell_x", "contents_main_cell_x", null);
                    TitleBG.spriteName = "subtitle02_x";

                    LevelAlert.text = Data.GetString_UI("STRING_UI_BOSSRAID_ENTER", m_nLimitLevel, 2);
                    OpenNotice.enabled = false;
                    TimeNotice.enabled = false;
                } else if(GAME.GetInstance().missionChecker.ScenarioInfoDic.ContainsKey(1))
                {
                    // Entry needs exactly 10 clears recorded under key 1. Fewer locks the tile
                    // with the same message, and a count above 10 matches neither branch and
                    // leaves the prefab's labels unchanged.
                    if (GAME.GetInstance().missionChecker.ScenarioInfoDic[1].Count == 10)
                    {
                        //OpenNotice에 "입장 가능" 출력
                        OpenNotice.text = Data.GetString_UI("STRING_UI_MAIN_ENTER");
                        TimeNotice.enabled = false;
                        LevelAlert.enabled = false;
                    }
                    else if (GAME.GetInstance().missionChecker.ScenarioInfoDic[1].Count < 10)
                    {
                        // Lock.enabled is the flag OnClickMissionItemInfo reads to refuse entry
                        // and show the raid stage popup.
                        Lock.enabled = true;
                        ThisBtn.SetSpriteName("contents_main_cell_x", "contents_main_cell_x", null);
                        TitleBG.spriteName = "subtitle02_x";
                        
                        LevelAlert.text = Data.GetString_UI("STRING_UI_BOSSRAID_ENTER", m_nLimitLevel, 2);
                        OpenNotice.enabled = false;
                        TimeNotice.enabled = false;
                    }
                }
                else if (GAME.GetInstance().getSelectedCharacterInfo().nLevel >= m_nLimitLevel)
                {
                    //OpenNotice에 "입장 가능" 출력
                    OpenNotice.text = Data.GetString_UI("STRING_UI_MAIN_ENTER");
                    TimeNotice.enabled = false;
                    LevelAlert.enabled = false;
                }
                break;
            case CALRERO.MAIN_MODE_ITEM_TYPE.RANKING:
                if (GAME.GetInstance().getSelectedCharacterInfo().nLevel >= m_nLimitLevel)
                {
                    //OpenNotice에 "입장 가능" 출력
                    OpenNotice.text = Data.GetString_UI("STRING_UI_MAIN_ENTER");
                    TimeNotice.enabled = false;
                    LevelAlert.enabled = false;
                }
                else if (GAME.GetInstance().getSelectedCharacterInfo().nLevel < m_nLimitLevel)
                {
                    Lock.enabled = true;
                    ThisBtn.SetSpriteName("contents_main_cell_x", "contents_main_cell_x", null);
                    TitleBG.spriteName = "subtitle02_x";

                    sb.AppendFormat(Data.GetString_UI("STRING_UI_BATTLE_FREEFORALL_OPEN"), m_nLimitLevel);
                    LevelAlert.text = sb.ToString();

                    //시간 정보를 지운다
                    OpenNotice.enabled = false; 
                    TimeNotice.enabled = false;
                }
                break;
            case CALRERO.MAIN_MODE_ITEM_TYPE.SCENARIO:
                OpenNotice.text = Data.GetString_UI("STRING_UI_MAIN_ENTER");
                TimeNotice.enabled = false;
                LevelAlert.enabled = false;

                // Scenario is never locked; the double-experience banner appears only while
                // m_bPVE_SENARIO is set.
                UpdateExpInfo(GAME.GetInstance().m_bPVE_SENARIO);
                break;
            case CALRERO.MAIN_MODE_ITEM_TYPE.ELITE:
                {//UNLOCK
                    // Elite is locked if the level limit isn't met, the last cleared stage ID is
                    // below 5, or tutorial step 14100 isn't open.
                    if (GAME.GetInstance().getSelectedCharacterInfo().nLevel < m_nLimitLevel || (GAME.GetInstance().missionChecker.LastClearStageID < 5) ||
                        !TutorialManager.GetInstance().CheckOpen(14100, false))
                    {
                        Lock.enabled = true;
                        ThisBtn.SetSpriteName("contents_main_cell_x", "contents_main_cell_x", null);
                        TitleBG.spriteName = "subtitle02_x";

                        // The format receives the level limit together with 1 and 5.
                        sb.AppendFormat(Data.GetString_UI("STRING_UI_ELITEDUNGEON_ENTER_CONDITION"), m_nLimitLevel, 1, 5);
                        LevelAlert.text = sb.ToString();
                        OpenNotice.enabled = false;
                        TimeNotice.enabled = false;

                        UpdateExpInfo(false);
                    }
                    else
                    {
                        if (GAME.GetInstance().missionChecker.LastClearStageID >= 5)
                        {
                            OpenNotice.text = Data.GetString_UI("STRING_UI_MAIN_ENTER");
                            TimeNotice.enabled = false;
                            LevelAlert.enabled = false;
                        }

                        // Elite shows the banner only when unlocked and m_bPVE_ELITE is set. When
                        // locked, it is forced off above.
                        UpdateExpInfo(GAME.GetInstance().m_bPVE_ELITE);
                    }
                    break;
                }
            case CALRERO.MAIN_MODE_ITEM_TYPE.DARK:
                // Dark is locked first on the level limit and tutorial step 19100, then again on
                // the scenario clears under key 1.
                if (GAME.GetInstance().getSelectedCharacterInfo().nLevel < m_nLimitLevel || !TutorialManager.GetInstance().CheckOpen(19100, false))
                {
                    Lock.enabled = true;
                    ThisBtn.SetSpriteName("contents_main_cell_x", "contents_main_cell_x", null);
                    TitleBG.spriteName = "subtitle02_x";

                    LevelAlert.text = Data.GetString_UI("STRING_UI_DARKDUNGEON_ENTER", m_nLimitLevel, 1, 10);
                    OpenNotice.enabled = false;
                    TimeNotice.enabled = false;

                    UpdateExpInfo(false);
                }
                else
                {
                    // As with raid, exactly 10 clears under key 1 unlocks the tile, and fewer
                    // locks it.
                    if (GAME.GetInstance().missionChecker.ScenarioInfoDic.ContainsKey(1))
                    {
                        if (GAME.GetInstance().missionChecker.ScenarioInfoDic[1].Count == 10)
                        {
                            //OpenNotice에 "입장 가능" 출력
                            OpenNotice.text = Data.GetString_UI("STRING_UI_MAIN_ENTER");
                            TimeNotice.enabled = false;
                            LevelAlert.enabled = false;
                        }
                        else if (GAME.GetInstance().missionChecker.ScenarioInfoDic[1].Count < 10)
                        {
                            Lock.enabled = true;
                            ThisBtn.SetSpriteName("contents_main_cell_x", "contents_main_cell_x", null);
                            TitleBG.spriteName = "subtitle02_x";

                            OpenNotice.enabled = false;
                            TimeNotice.enabled = false;

                            LevelAlert.text = Data.GetString_UI("STRING_UI_DARKDUNGEON_ENTER", m_nLimitLevel, 1, 10);
                            // This break leaves the whole switch, so a dark tile locked for too
                            // few clears skips the banner update below.
                            break;
                        }
                    }
                    else if (!GAME.GetInstance().missionChecker.ScenarioInfoDic.ContainsKey(1))
                    {
                        Lock.enabled = true;
                        ThisBtn.SetSpriteName("contents_main_cell_x", "contents_main_cell_x", null);
                        TitleBG.spriteName = "subtitle02_x";

                        OpenNotice.enabled = false;
                        TimeNotice.enabled = false;

                        LevelAlert.text = Data.GetString_UI("STRING_UI_DARKDUNGEON_ENTER", m_nLimitLevel, 1, 10);
                    }

                    // Reached when unlocked or when key 1 is missing, so the banner can show even
                    // on a tile locked because key 1 is absent.
                    UpdateExpInfo(GAME.GetInstance().m_bPVE_DARK);
                }
                break;
            case CALRERO.MAIN_MODE_ITEM_TYPE.EXPEDITION:
                // Despite its name, totalLevel ends up as the highest nLevel among the account's
                // characters, not their sum. For example, levels 12, 30 and 25 give 30. With no
                // characters it stays 0.
                int totalLevel = 0;
                for (int i = 0; i < GAME.GetInstance().accountInfo.stCharInfo.Count; ++i)
                {
                    if (totalLevel < GAME.GetInstance().accountInfo.stCharInfo[i].nLevel)
                        totalLevel = GAME.GetInstance().accountInfo.stCharInfo[i].nLevel;
                    else if (totalLevel >= GAME.GetInstance().accountInfo.stCharInfo[i].nLevel)
                        continue;
                }

                // Expedition is checked against that highest level, not against the selected
                // character's level like the other modes.
                if (totalLevel >= m_nLimitLevel)
                {
                    //OpenNotice에 "입장 가능" 출력
                    OpenNotice.text = Data.GetString_UI("STRING_UI_MAIN_ENTER");
                    TimeNotice.enabled = false;
                    LevelAlert.enabled = false;
                }
                else if (totalLevel < m_nLimitLevel)
                {
                    Lock.enabled = true;
                    ThisBtn.SetSpriteName("contents_main_cell_x", "contents_main_cell_x", null);
                    TitleBG.spriteName = "subtitle02_x";

                    sb.AppendFormat(Data.GetString_UI("STRING_UI_BATTLE_FREEFORALL_OPEN"), m_nLimitLevel);
                    LevelAlert.text = sb.ToString();

                    //시간 정보를 지운다
                    OpenNotice.enabled = false;
                    TimeNotice.enabled = false;
                }
                break;
        }
    }

    //메인모드 버튼 클릭
    public void OnClickMissionItemInfo()
    {
        // The checks run in order and each returns early: full inventory, then the battle level
        // limit, then guild membership, then the lock set by InitModeMainItem. Only after all of
        // them pass is the mode opened.
        if (GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI())
            return;

        // For battle tiles the level check comes before the Lock check, so an under-level battle
        // tile shows this level popup rather than the lock popups.
        if (m_ePlayMode == CALRERO.PLAY_MODE.BATTLE && GAME.GetInstance().getSelectedCharacterInfo().nLevel < m_nLimitLevel)
        {
            // Any previous error popup is destroyed first, so only one popup is attached to
            // ModeBridgeControl at a time.
            if(ModeBridgeControl.GetInstance().ErrorPopup != null)
                UnityEngine.Object.DestroyImmediate(ModeBridgeControl.GetInstance().ErrorPopup);

            ModeBridgeControl.GetInstance().ErrorPopup = PopupControl.SimplePopup(ModeBridgeControl.GetInstance().transform, new Vector3(0f, 220f), Data.GetString_MSG("STRING_MSG_PVP_GLADIATOR_LEVELLIMIT", m_nLimitLevel), 1f).gameObject;
            return;
        }

        // Repeats the guild check that InitModeMainItem shows only as a label, since the guild
        // tile is not locked when there is no guild.
        if (m_eMode == CALRERO.MAIN_MODE_ITEM_TYPE.GUILD && !GAME.GetInstance().guildInfo.bHaveGuild)
        {
            PopupControl Popup = PopupControl.OneButton(AnimateUI.GetInstance().transform);
            Popup.Message = Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_NOGUILDMEMBER");
            return;
        }

        // Lock.enabled carries the result of InitModeMainItem's checks. Only DARK, ELITE and RAID
        // explain the lock with a popup.
        if (Lock.enabled)
        {
            if (m_eMode == CALRERO.MAIN_MODE_ITEM_TYPE.DARK)
            {
                if (ModeBridgeControl.GetInstance().ErrorPopup != null)
                    UnityEngine.Object.DestroyImmediate(ModeBridgeControl.GetInstance().ErrorPopup);

                ModeBridgeControl.GetInstance().ErrorPopup = PopupControl.SimplePopup(ModeBridgeControl.GetInstance().transform, new Vector3(0f, 220f), Data.GetString_UI("STRING_UI_ELITEDUNGEON_ENTER_STAGE", 1, 10), 1f).gameObject;
            }
            else if (m_eMode == CALRERO.MAIN_MODE_ITEM_TYPE.ELITE)
            {
                if (ModeBridgeControl.GetInstance().ErrorPopup != null)
                    UnityEngine.Object.DestroyImmediate(ModeBridgeControl.GetInstance().ErrorPopup);

                ModeBridgeControl.GetInstance().ErrorPopup = PopupControl.SimplePopup(ModeBridgeControl.GetInstance().transform, new Vector3(0f, 220f), Data.GetString_UI("STRING_UI_ELITEDUNGEON_ENTER_STAGE", 1, 5), 1f).gameObject;
            }
            else if (m_eMode == CALRERO.MAIN_MODE_ITEM_TYPE.RAID)
            {
                if (ModeBridgeControl.GetInstance().ErrorPopup != null)
                    UnityEngine.Object.DestroyImmediate(ModeBridgeControl.GetInstance().ErrorPopup);

                ModeBridgeControl.GetInstance().ErrorPopup = PopupControl.SimplePopup(ModeBridgeControl.GetInstance().transform, new Vector3(0f, 220f), Data.GetString_UI("STRING_UI_BOSSRAID_ENTER_001", 2), 1f).gameObject;
            }
            // Every locked tile stops here. Locked modes other than the three above return with no
            // feedback.
            return;
        }

        // Turns off the mode bridge's collider before opening anything, presumably so further taps
        // can't open a second screen.
        ModeBridgeControl.GetInstance().SetCollider(false);

        // Sets the chat button and chat panel depths to 2 before the new screen opens.
        AnimateUI.GetInstance().SideFuncBtn.ChatBtnPanel.depth = 2;
        AnimateUI.GetInstance().SideFuncBtn.ChatPanel.depth = 2;

        switch (m_eMode)
        {
            case CALRERO.MAIN_MODE_ITEM_TYPE.SCENARIO:
                AnimateUI.GetInstance().OpenMissionPlate();
                break;
            case CALRERO.MAIN_MODE_ITEM_TYPE.RAID:
                AnimateUI.GetInstance().OpenRaidBridge(false);
                break;
            case CALRERO.MAIN_MODE_ITEM_TYPE.DARK:
                // The world is reset only when arriving from a different shortcut, so an existing
                // dark dungeon shortcut keeps its WorldID.
                if (AnimateUI.GetInstance().ShortCutType != CALRERO.SHORTCUT_TYPE.DARK_DUNGEON)
                {
                    AnimateUI.GetInstance().ShortCutType = CALRERO.SHORTCUT_TYPE.DARK_DUNGEON;
                    // Integer division by 10 turns the stage clear count into a world index. For
                    // example, 23 clears gives world 2.
                    GAME.GetInstance().WorldID = GAME.GetInstance().missionChecker.StageClearCnt / 10;
                }
                AnimateUI.GetInstance().OpenGuerrillaInfo();
                break;
            case CALRERO.MAIN_MODE_ITEM_TYPE.ELITE:
                // Elite, party, ranking and expedition open through a server request rather than
                // opening a UI screen directly.
                UINetManager.GetInstance().OnReqEliteDungeonOpen(GAME.GetInstance().accountInfo.accountID);
                break;
            case CALRERO.MAIN_MODE_ITEM_TYPE.PARTY:
                UINetManager.GetInstance().RequestPartyDungeonClearList(GAME.GetInstance().accountInfo.accountID, (int)GAME.GetInstance().playSubMode);
                break;
            case CALRERO.MAIN_MODE_ITEM_TYPE.RANKING:
                UINetManager.GetInstance().RequestLOMLobby(GAME.GetInstance().accountInfo.accountID);
                break;
            case CALRERO.MAIN_MODE_ITEM_TYPE.ONE_ON_ONE:
                // Shows the indicator with 0 before opening the one-on-one screen.
                GAME.GetInstance().OpenIndicator(0);
                AnimateUI.GetInstance().OpenBattle1VS1();
                break;
            case CALRERO.MAIN_MODE_ITEM_TYPE.EXPEDITION:
                UINetManager.GetInstance().OnReqGoldExpedition_lobby(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, false);
                break;
            case CALRERO.MAIN_MODE_ITEM_TYPE.FREE:
                AnimateUI.GetInstance().OpenBattleFree();
                break;
            case CALRERO.MAIN_MODE_ITEM_TYPE.GLADIATOR:
                AnimateUI.GetInstance().OpenRubyBattle(false);
                break;
            case CALRERO.MAIN_MODE_ITEM_TYPE.GUILD:
                AnimateUI.GetInstance().OpenBattleGuild();
                break;
        }
    }

    int GetPlayableDarkDungeon()
    {
        Dictionary<int, List<string>> dungeonTable = Data.GetInstance().GUERILLA_DUNGEON_Dic;
        int maxClearRate = dungeonTable.Count;
        for (int i = 1; i < maxClearRate + 1; ++i)
        {
            int reqClearRate = CALRERO.SafeConvert.ToInt32(dungeonTable[i][5]);

            if (reqClearRate < GAME.GetInstance().missionChecker.StageClearCnt)
            {
            }
        }

        return 0;
    }
}
