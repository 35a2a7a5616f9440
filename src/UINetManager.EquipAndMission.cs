/*
 * Applies server responses for equipping, unequipping, selling and refining items and for PVE
 * start, task, sweep, mission-result and mission-list screens. Each is a handler on the partial
 * UINetManager. Most handlers first call HttpErrorManager.CheckErrorAndFinishUI and stop if it
 * reports an error. They then copy values from the JSON result into shared singletons such as
 * GAME, its ItemMgr and missionChecker, and only after that spawn or refresh UI through AnimateUI,
 * InventoryControl and the mission managers. The equip handlers read the chosen Item from the
 * inventory info panels before destroying them, read the war point before and after ChangeStat,
 * and show the difference in a loaded popup. Mission handlers branch on GAME.playMode and on flags
 * such as IsClear or IsIngameMission to pick which result or reward screen to open.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class UINetManager : MonoBehaviour
{
    #region Net(Receive) ==========================================================================================================

    /// <summary>
    /// Moves the item shown in the InventoryControl EquipItemInfo panel off the selected character
    /// and back into ItemMgr's lists, then redraws the grid, recomputes war point and refreshes the
    /// home character. The panel must still exist here because the item is read from it before the
    /// panel is destroyed further down.
    /// </summary>
    private void ReceiveUnEquipItem(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        AnimateUI.GetInstance().m_bItemAction = true;

        // 인벤토리에 있는 아이템을 장비 해제해서 장비 아이템을 꺼낸다.
        EquipItemInfo currentEquipItemInfo = InventoryControl.GetInstance().EquipItemInfo.GetComponent<EquipItemInfo>();

        // The Item instance from the panel's ItemData is changed in place, so the same object is
        // removed from the character and handed to ItemMgr.
        Item equipItem = currentEquipItemInfo.ItemData;
        equipItem.bEqiup = false;
        // The list type is looked up from the item ID so AddItemInfo files the item under the
        // matching list.
        CALRERO.E_ITEM_LIST_TYPE eType = GAME.GetInstance().ItemMgr.GetItemListType(equipItem.nItemID);

        // 현재 캐릭터 장비창에서 입고있던 아이템을 빼고, 굴러다니는 아이템창으로 옮긴다.
        GAME.GetInstance().getSelectedCharacterInfo().DeleteItem(equipItem.nInvenSeq);
        GAME.GetInstance().ItemMgr.AddItemInfo(eType, equipItem, false);

        
        //해제 선택했던 아이템 정보, 아이템 리스트 삭제
        GameObject.DestroyObject(InventoryControl.GetInstance().EquipItemInfo);
        // Both info panels are destroyed before the tab is reselected, so the redrawn grid comes
        // up with no detail panel open.
        GameObject.DestroyObject(InventoryControl.GetInstance().InventoryItemInfo);
        // The weapon inventory type maps to tab grid 0, and every other inventory type maps to
        // grid 1.
        int  tabIndex = InventoryControl.GetInstance().m_eInvenType == CALRERO.INVEN_TYPE.INVEN_WEAPON ? 0 : 1;
        InventoryTabGrid tabGrid = InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().TabGrid[tabIndex].GetComponent<InventoryTabGrid>();
        // Reselecting the current main tab and sub tab redraws the grid from ItemMgr's lists,
        // which were updated above.
        tabGrid.SelectMainTab(GAME.GetInstance().ItemMgr.MainTabIndex, tabGrid.TabIndex);

        // 착용 전과 후의 전투력을 비교하고 상승폭을 차이 데이터에 참고한다.
        int nWarpointBeforeFit = 0, nWarpointAfterFit = 0;
        // CharWarpoint is indexed by class type minus one, so class type 1 reads element 0. This
        // read must come before ChangeStat, or it would already hold the new value.
        nWarpointBeforeFit = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1];

        // ChangeStat is called between the two reads, so their difference is the war point change
        // caused by the item list update above.
        GAME.GetInstance().ChangeStat();

        nWarpointAfterFit = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1];

        // The removed item goes in the first slot and null in the second, because nothing was put
        // on; ReceiveEquipItem passes the previous item and the new item in the same slots.
        GAME.GetInstance().ItemMgr.SetChangeItemToWarpoint(equipItem, null, nWarpointBeforeFit, nWarpointAfterFit);

        // The popup is loaded, reparented under AnimateUI and then given a local scale of one, so
        // reparenting does not leave it at a changed size.
        GameObject WarpointShow = (GameObject)ResManager.Instance.Load("UI/UI_WarpointShow");
        WarpointShow.transform.parent = AnimateUI.GetInstance().transform;
        WarpointShow.transform.localPosition = new Vector3(0, 133);
        WarpointShow.transform.localScale = Vector3.one;

        // The two war point values and two data list entries were filled by
        // SetChangeItemToWarpoint just above; the data list entries are passed in the order 1,
        // then 0.
        WarpointShow.GetComponent<WarpointShow>().InitData(GAME.GetInstance().ItemMgr.m_iWarPoint[0],
                                                           GAME.GetInstance().ItemMgr.m_iWarPoint[1],
                                                           GAME.GetInstance().ItemMgr.m_kWarPointDataList[1],
                                                           GAME.GetInstance().ItemMgr.m_kWarPointDataList[0]);

        // The inventory character, home character and joystick are refreshed only after the stats
        // were recalculated.
        InventoryControl.GetInstance().ChangeInvenCharacter();

        AnimateUI.GetInstance().m_kHomeCharacter.ChangeCharacter();
        AnimateUI.GetInstance().SetJoystic();
        

    }

    /// <summary>
    /// Equips the item from the InventoryItemInfo panel after the server confirms it. Any item
    /// shown in the EquipItemInfo panel is moved back to ItemMgr and taken off the character, and
    /// then the same grid, war point and character refresh as the unequip path runs.
    /// </summary>
    private void ReceiveEquipItem(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        AnimateUI.GetInstance().m_bItemAction = true;

        EquipItemInfo inventoryItemInfo = InventoryControl.GetInstance().InventoryItemInfo.GetComponent<EquipItemInfo>();

        Item equipItem = inventoryItemInfo.ItemData;
        equipItem.bEqiup = true;

        // The new item is added to the character's stItemList and deleted from ItemMgr by its
        // inventory sequence under its own list type.
        GAME.GetInstance().getSelectedCharacterInfo().stItemList.Add(equipItem);
        CALRERO.E_ITEM_LIST_TYPE eType = GAME.GetInstance().ItemMgr.GetItemListType(equipItem.nItemID);
        GAME.GetInstance().ItemMgr.DeleteItem(eType, equipItem.nInvenSeq);

        Item beforeequipItem = null;
        // When no EquipItemInfo panel is open, beforeequipItem stays null, and
        // SetChangeItemToWarpoint gets null as the removed item.
        if (InventoryControl.GetInstance().EquipItemInfo != null)
        {
            EquipItemInfo currentEquipItemInfo = InventoryControl.GetInstance().EquipItemInfo.GetComponent<EquipItemInfo>();
            Item currentitem = currentEquipItemInfo.ItemData;
            currentitem.bEqiup = false;
            // The old item is added to ItemMgr under eType, the list type computed for the new
            // item, and then removed from the character's list by object reference.
            GAME.GetInstance().ItemMgr.AddItemInfo(eType, currentitem, false);
            GAME.GetInstance().getSelectedCharacterInfo().stItemList.Remove(currentitem);
            beforeequipItem = currentitem;
        }
        
        GameObject.DestroyObject(InventoryControl.GetInstance().EquipItemInfo);
        GameObject.DestroyObject(InventoryControl.GetInstance().InventoryItemInfo);
        int tabIndex = InventoryControl.GetInstance().m_eInvenType == CALRERO.INVEN_TYPE.INVEN_WEAPON ? 0 : 1;
        InventoryTabGrid tabGrid = InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().TabGrid[tabIndex].GetComponent<InventoryTabGrid>();
        tabGrid.SelectMainTab(GAME.GetInstance().ItemMgr.MainTabIndex, tabGrid.TabIndex);


        // 착용 전과 후의 전투력을 비교하고 상승폭을 차이 데이터에 참고한다.
        int nWarpointBeforeFit = 0, nWarpointAfterFit = 0;
        nWarpointBeforeFit = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1];

        GAME.GetInstance().ChangeStat();

        nWarpointAfterFit = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1];

        GAME.GetInstance().ItemMgr.SetChangeItemToWarpoint(beforeequipItem, equipItem , nWarpointBeforeFit, nWarpointAfterFit);


        GameObject WarpointShow = (GameObject)ResManager.Instance.Load("UI/UI_WarpointShow");
        WarpointShow.transform.parent = AnimateUI.GetInstance().transform;
        WarpointShow.transform.localPosition = new Vector3(0, 133);
        WarpointShow.transform.localScale = Vector3.one;
        WarpointShow.GetComponent<WarpointShow>().InitData(GAME.GetInstance().ItemMgr.m_iWarPoint[0],
                                                           GAME.GetInstance().ItemMgr.m_iWarPoint[1],
                                                           GAME.GetInstance().ItemMgr.m_kWarPointDataList[1],
                                                           GAME.GetInstance().ItemMgr.m_kWarPointDataList[0]);

        InventoryControl.GetInstance().ChangeInvenCharacter();
        AnimateUI.GetInstance().m_kHomeCharacter.ChangeCharacter();
        AnimateUI.GetInstance().SetJoystic();
        // Unlike the unequip path, this also refreshes the inventory new flag on the side function
        // button.
        AnimateUI.GetInstance().SideFuncBtn.RefreshNewFlagInven();
       
    }
    

    /// <summary>
    /// Applies a sweep response. It updates account and character data, merges the reward items and
    /// lowers the remaining attempt count by SweepCnt. It then closes the sweep UI for the current
    /// play mode and opens either a level-up popup or a sweep reward popup, each filled with the
    /// gold, exp and items gained.
    /// </summary>
    private void ReceiveSweepResult(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        JSONObject json = data.result;
        JsonSetAccountInfo(json["account"], false);
        JSONObject Cjson = json["character"];
       
        JsonSetCharacterInfo(Cjson);

        //화폐를 add한다
        //item을 add한다
        //화폐,item들을 포함하여 sweep popup을 띄운다.
        //sweep popup의 도전횟수 감소처리를 한다.
        List<Item> mItemList = SetJsonAddItem(json["getitem"], "ReceiveSweepResult", true, true);

        // 같은 아이템은 개수를 합쳐서 하나로 표시한다.
        Dictionary<int, Item> mergedItems = new Dictionary<int, Item>();
        // Rewards with the same item ID are merged into the first Item object seen. For example,
        // ID 7 with count 2 followed by ID 7 with count 3 leaves one entry, the first object, with
        // count 5. The count is changed in place on that object.
        for (int i = 0; i < mItemList.Count; i++)
        {
            if (mergedItems.ContainsKey(mItemList[i].nItemID))
                mergedItems[mItemList[i].nItemID].nItemCnt += mItemList[i].nItemCnt;
            else if (!mergedItems.ContainsKey(mItemList[i].nItemID))
                mergedItems.Add(mItemList[i].nItemID, mItemList[i]);
        }

        // The list is refilled from the dictionary's values, one entry per item ID, in dictionary
        // enumeration order.
        mItemList.Clear();
        foreach (KeyValuePair<int, Item> pair in mergedItems)
        {
            mItemList.Add(pair.Value);
        }

        // The player's EXP and LEVEL are copied from the character JSON before SetBaseInfo is
        // called on the home character info. SetBaseInfo runs only when AnimateUI exists.
        GAME.GetInstance().Player.stat.EXP = Cjson.GetInt("exp");
        GAME.GetInstance().Player.stat.LEVEL = Cjson.GetInt("level");

        if (AnimateUI.GetInstance() != null)
        {
            AnimateUI.GetInstance().HomeCharacterInfo.GetComponent<CharacterBaseInfo>().SetBaseInfo();
        }

        //도전 횟수 차감
        GAME.GetInstance().missionChecker.RemainEngageCnt -= GetInstance().SweepCnt;

        //ui를 닫아준다.
        if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.HOME)
        {
            // In HOME mode the sweep panel is hidden and the mission popup is reset to its mission
            // tab. In SCENARIO mode the sweep control is destroyed at once and the result screen's
            // mission info is reopened.
            MissionControl.GetInstance().MissionSweep.gameObject.SetActive(false);
            MissionPopupControl.GetInstance().InitMissionPopup((int)CALRERO.TAB_MISSION_BTN.MISSION);

        }
        else if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.SCENARIO)
        {
            if (MissionRootMgr.GetInstance().SweepControl != null)
                GameObject.DestroyImmediate(MissionRootMgr.GetInstance().SweepControl.gameObject);


            MissionRootMgr.GetInstance().MissionResult.GetComponent<CommonResult>().OpenMissionInfo();
        }

        // The before values for key, ticket and their maxima are stored on missionChecker. The
        // same beforeinfo object also supplies beforegold, beforeexp, beforelevel and levelup
        // below.
        JSONObject gettingKey = json["beforeinfo"];
        GAME.GetInstance().missionChecker.BeforeKey = gettingKey.GetInt("beforekey");
        GAME.GetInstance().missionChecker.BeforeMaxKey = gettingKey.GetInt("beforekeymax");
        GAME.GetInstance().missionChecker.BeforeTicket = gettingKey.GetInt("beforeticket");
        GAME.GetInstance().missionChecker.BeforeMaxTicket = gettingKey.GetInt("beforeticketmax");

        // sweep popup 표시
        //sweep reward 에 표시할 정보: 경험치 획득량, 골드, 아이템 리스트
        //주의할점 레벨업을 했을시에는 경험치를 레벨업까지 필요한 경험치만큼을 레벨업을 한것으로 처리를 한다.
        int mGoldPlus = GAME.GetInstance().accountInfo.nGold - gettingKey.GetInt("beforegold");
        // Gold gained is the new account gold minus beforegold, so 1500 − 1200 gives 300. Exp
        // gained starts as the new exp minus beforeexp and is replaced below on a level-up or at
        // maximum level.
        int mExpPlus = Cjson.GetInt("exp") - gettingKey.GetInt("beforeexp");
        int endSlevel = Cjson.GetInt("level");

        if (gettingKey.GetInt("levelup") > 0)
        {
            // On a level-up, if the first exp data entry for the end level parses to 100,
            // beforeexp is 80 and exp is now 30, the gain becomes (100 − 80) + 30 = 50. int.Parse
            // throws if that entry is not a number.
            int mLevelup = int.Parse(Data.GetInstance().GetExpData(endSlevel)[0]) - gettingKey.GetInt("beforeexp");
            mExpPlus = Cjson.GetInt("exp") + mLevelup;
        }
        else if (gettingKey.GetInt("levelup") == 0)
        {
            // At the maximum level with no level-up, the gain shown is the whole current exp value
            // instead of a difference.
            if (endSlevel == Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
            {
                mExpPlus = Cjson.GetInt("exp");
            }
        }


        bool bLevelup = false;
        if (gettingKey.GetInt("levelup") > 0)
        {
            bLevelup = true;
        }

        if (bLevelup)
        {
            // With a level-up, the level-up popup carries the sweep rewards through
            // InitSweepLevelUpAlram, and no sweep reward popup is created. It is parented under
            // MissionControl in HOME mode or under MissionRootMgr in SCENARIO mode.
            GameObject LevelUpPopup = (GameObject)ResManager.Instance.Load("UI/UI_LevelUpAlram");
            if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.HOME)
                LevelUpPopup.transform.parent = MissionControl.GetInstance().transform;
            else if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.SCENARIO)
                LevelUpPopup.transform.parent = MissionRootMgr.GetInstance().transform;

            int beforeSlevel = gettingKey.GetInt("beforelevel");
            int aftereSlevel = Cjson.GetInt("level");

            LevelUpPopup.transform.localPosition = Vector3.zero;
            LevelUpPopup.transform.localScale = Vector3.one;
            LevelUpPopup.GetComponent<LevelUpArlamInfo>().InitSweepLevelUpAlram(beforeSlevel,aftereSlevel, Cjson.GetInt("Class"),mGoldPlus, GetInstance().SweepCnt, mExpPlus, mItemList);
            // m_bLevelUp is set on GAME, and in HOME mode the popup is also kept on
            // AnimateUI.LevelUpAlram.
            GAME.GetInstance().m_bLevelUp = true;

            if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.HOME)
                AnimateUI.GetInstance().LevelUpAlram = LevelUpPopup;

        }
        else if (!bLevelup)
        {
            // The reward popup stays inactive while its parent, layer and owner reference are set,
            // and it is activated before InitSweepReward fills it.
            GameObject mSweepReward = (GameObject)ResManager.Instance.Load("UI/UI_SweepReward");

            if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.HOME)
            {
                mSweepReward.transform.parent = MissionControl.GetInstance().transform;
                // Only in HOME mode is the popup moved to a fixed layer with NGUITools.SetLayer,
                // which sets that layer on the object and its children.
                NGUITools.SetLayer(mSweepReward, 17);
            }
            else if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.SCENARIO)
                mSweepReward.transform.parent = MissionRootMgr.GetInstance().transform;

            mSweepReward.transform.localPosition = Vector3.zero;
            mSweepReward.transform.localScale = Vector3.one;
            mSweepReward.SetActive(false);

            if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.HOME)
                MissionControl.GetInstance().SweepPopup = mSweepReward;
            else if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.SCENARIO)
                MissionRootMgr.GetInstance().SweepReward = mSweepReward.GetComponent<SweepRewardControl>();

            mSweepReward.SetActive(true);

            mSweepReward.GetComponent<SweepRewardControl>().InitSweepReward(mGoldPlus, mExpPlus, GetInstance().SweepCnt, mItemList);
            
            SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", gameObject.transform);
        }
    }

    /// <summary>
    /// Handles the end-of-mission response. If a reward box is pending and the mission was cleared,
    /// the response is only stored. Otherwise the handler closes options, removes battle objects
    /// and applies account and character data. It then opens the scenario reward popup on a clear
    /// or the common result screen on a failure.
    /// </summary>
    public void ReceiveMissionResult(WebRequest data)
    {
       

        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        if (GAME.GetInstance().missionChecker.m_bRewardBox && GetInstance().IsClear)
        {
            // The whole WebRequest is kept on missionChecker and m_bRewardBox is cleared, so none
            // of the result handling below runs in this call.
            GAME.GetInstance().missionChecker.m_kMissionClearWebPacket = data;
            GAME.GetInstance().missionChecker.m_bRewardBox = false;
            return;
        }
            

        JSONObject json = data.result;
        // FunctionBtnClear runs before any result UI is created.
        GAME.GetInstance().missionChecker.FunctionBtnClear();

        //옵션창을 닫는다.
        if (FindObjectOfType<OptionBtnDelegate>())
            FindObjectOfType<OptionBtnDelegate>().OnClickReturn();

        //이펙트 등 오브젝트 삭제
        if (GAME.GetInstance().Player.DiePopup != null)
        {
            GameObject.Destroy(GAME.GetInstance().Player.DiePopup);
        }

        // DestroyImmediate removes the battle object now rather than at the end of the frame, so
        // the GC.Collect that follows can reclaim what it held.
        GameObject.DestroyImmediate(GetInstance().IngameBattle);
        GC.Collect();

        GAME.GetInstance().GetComponent<MissionChecker>().bCounttime = false;

        // 결과를 설정(계정 정보, 캐릭터 정보, 보상 아이템 정보)
        JsonSetAccountInfo(json["account"], false);

        JsonSetCharacterInfo(json["character"]);
        
        JSONObject gettingKey = json["beforeinfo"];
        GAME.GetInstance().missionChecker.BeforeKey = gettingKey.GetInt("beforekey");
        GAME.GetInstance().missionChecker.BeforeMaxKey = gettingKey.GetInt("beforekeymax");
        GAME.GetInstance().missionChecker.BeforeTicket = gettingKey.GetInt("beforeticket");
        GAME.GetInstance().missionChecker.BeforeMaxTicket = gettingKey.GetInt("beforeticketmax");

       
        if (GetInstance().IsClear)
        {
            // Reward items are added to the inventory only on a clear, and the soul manager
            // refresh runs after they are added.
            SetJsonAddItem(json["getitem"], "ReceiveMissionResult", true, true);

            // ----- 피스를 소환했다면 피스 획득정보를 갱신해줘야 함
            GAME.GetInstance().SoulMgr.CheckSoulRefresh();

            // During a tutorial with saving on, the current passive step is sent to the server.
            if (TutorialManager.GetInstance().m_bIsTutorial && TutorialManager.GetInstance().m_kTutorialInfo.m_bSave)
                GetInstance().OnRequestTutorialSet(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, TutorialManager.GetInstance().m_kTutorialInfo.m_iPassiveStep);

            // 보상 정보를 미리 설정한 후에 보상 팝업을 띄운다.
            m_scenarioReward = (GameObject)ResManager.Instance.Load("UI/UI_ScenarioReward");
            MissionRootMgr.GetInstance().gameObject.SetActive(true);
            m_scenarioReward.transform.parent = MissionRootMgr.GetInstance().transform;

            m_scenarioReward.transform.localScale = Vector3.one;
            m_scenarioReward.transform.localPosition = Vector3.zero;

            m_scenarioReward.GetComponent<ScenarioRewardControl>().InitScenarioReward(json);
        }
        else if (!GetInstance().IsClear)
        {
            // 정보를 미리 설정한 후에 
            GameObject mCommonResultOpen = (GameObject)ResManager.Instance.Load("UI/UI_CommonResult");

            MissionRootMgr.GetInstance().gameObject.SetActive(true);
            mCommonResultOpen.transform.parent = MissionRootMgr.GetInstance().transform;

            mCommonResultOpen.transform.localScale = Vector3.one;
            mCommonResultOpen.transform.localPosition = Vector3.zero;



            // On a failure the common result screen receives the same JSON with true as its second
            // argument.
            mCommonResultOpen.GetComponent<CommonResult>().InitResultInfo(json, true);
            // 결과 창까지 표시한 경우 액티브 스텝은 초기화 될 것이므로 액티브 초기탬
            if (TutorialManager.GetInstance().m_bIsTutorial && TutorialManager.GetInstance().m_kTutorialInfo.m_iPassiveStep >= 5000 &&
                    TutorialManager.GetInstance().m_kTutorialInfo.m_iPassiveStep <= 11500)
            {
                // For passive steps 5000 to 11500, m_iTutorialStep is set to 999999 and the step
                // rounded down to its hundred is queued as an active tutorial. For example, 5203 %
                // 100 is 3, so 5200 is added.
                GAME.GetInstance().m_iTutorialStep = 999999;

                int fp = TutorialManager.GetInstance().m_kTutorialInfo.m_iPassiveStep % 100;
                TutorialManager.GetInstance().m_ActiveTutorialList.Add(TutorialManager.GetInstance().m_kTutorialInfo.m_iPassiveStep - fp);
            }
        }
    }

    /// <summary>
    /// Prepares a PVE stage start. On an error, the button that sent the request is re-enabled so
    /// it can be pressed again. Otherwise the handler resets buffs, key count, key charge time,
    /// gold, death flags and tutorial save, deletes the listed items, and starts the level load.
    /// </summary>
    private void ReceivePvePlayStart(WebRequest data)
    {
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
        {
            // 버튼 상태별 제어를 하기 위해서 다시 버튼을 활성화 시켜준다.(True)
            if (data.disabledButton)
                data.disabledButton.SetDisable(false);
			
            return;
        }

        JSONObject json = data.result;

        GAME.GetInstance().BuffListReset();

        // Key count and its remaining charge seconds come from the response; StartPveTime then
        // takes Time.time cast to int, dropping the fraction, so 12.7 becomes 12.
        GAME.GetInstance().accountInfo.nPvePoint = json.GetInt("key");
        GAME.GetInstance().accountInfo.InitPveTime(json.GetInt("keyremainchargesec"));

        // 스테이지 시작 전에 미리 체크
        GAME.GetInstance().StartPveTime = (int)Time.time;

        GAME.GetInstance().accountInfo.nGold = json.GetInt("gold");

        // Death, resurrection and mission-end flags are cleared so state from an earlier run does
        // not carry into the new stage.
        GAME.GetInstance().missionChecker.DieCount = 0;
        GAME.GetInstance().missionChecker.IsResurrection = false;
        GAME.GetInstance().missionChecker.bCharDie = false;
        GAME.GetInstance().missionChecker.bMissionEnd = false;

        if (TutorialManager.GetInstance().m_bIsTutorial)
        {
            // The tutorial step is saved only when no active tutorial step is running and saving
            // is on.
            if (TutorialManager.GetInstance().m_kTutorialInfo.m_iActiveStep == (int)CALRERO.TUTORIAL_ACTIVE_STEP.NONE && TutorialManager.GetInstance().m_kTutorialInfo.m_bSave)
                GetInstance().OnRequestTutorialSet(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, TutorialManager.GetInstance().m_kTutorialInfo.m_iPassiveStep);
        }
        

        JSONObject Djson = json["deletedlist"];

        // Items in deletedlist are removed through JsonDeleteItem.
        JsonDeleteItem(Djson);

        // StartLoadLevel is called last, after all stage state above is set.
        GAME.GetInstance().StartLoadLevel();
    }
    
    /// <summary>
    /// Loads a stage's remaining attempts, reset count and three task results into missionChecker,
    /// then reopens mission info in-game or the stage info or mission popup at home.
    /// </summary>
    private void ReceivePveTask(WebRequest data)
    {
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;

        JSONObject json = data.result;
        // The indicator is closed before the early return, so it does not stay on screen for
        // passive steps 16000 to 16006, which skip everything below.
        GAME.GetInstance().CloseIndicator(true);
        if(TutorialManager.GetInstance().m_iPassiveStep >= 16000 && TutorialManager.GetInstance().m_iPassiveStep <= 16006)
        {
            return;
        }


        MissionChecker checker = GAME.GetInstance().missionChecker;

        // Remaining attempts are the configured auto-clear count minus currentcount, so 10 − 3
        // gives 7. The result goes negative if currentcount exceeds the constant.
        int seatem = Data.GetConstInt("DEF_SENARIO_AUTOCLEAR_COUNT") - json.GetInt("currentcount");
        checker.RemainEngageCnt = seatem;

        JSONObject task = json["taskinfo"];

        checker.ResetInitCnt = task.GetInt("resetcount");

        string[] cleartask = new string[3];
        cleartask[0] = task.GetString("task1");
        cleartask[1] = task.GetString("task2");
        cleartask[2] = task.GetString("task3");

        for (int i = 0; i < 3; ++i)
        {
            // Only "Y" or "N" changes a flag; any other string leaves CheckTasks[i] as it was.
            // CheckTasks and TaskValues must hold at least three entries.
            if (cleartask[i] == "Y")
                checker.CheckTasks[i] = true;
            else if (cleartask[i] == "N")
                checker.CheckTasks[i] = false;
        }

        checker.TaskValues[0] = task.GetInt("task1value");
        checker.TaskValues[1] = task.GetInt("task2value");
        checker.TaskValues[2] = task.GetInt("task3value");

     //pve task 에 따른 보상 창 및 데이터 설정

        if (GetInstance().IsIngameMission)
        {
            // In-game, the mission root is activated and the result screen's mission info is
            // reopened. At home, stage info opens only when the mission popup is closed, and
            // otherwise the open popup is reset to its mission tab.
            MissionRootMgr.GetInstance().gameObject.SetActive(true);
            MissionRootMgr.GetInstance().MissionResult.GetComponent<CommonResult>().OpenMissionInfo();
        }
        else if (!GetInstance().IsIngameMission)
        {
            // 스테이지 정보창이 없을때만 (나가는 경우 한 번 더 나올것을 방지)
            if (!MissionPopupControl.GetInstance().IsOpen)
                AnimateUI.GetInstance().OpenStageInfo();
            else if (MissionPopupControl.GetInstance().IsOpen)
                MissionPopupControl.GetInstance().InitMissionPopup((int)CALRERO.TAB_MISSION_BTN.MISSION);
        }
    }

    /// <summary>
    /// Rebuilds mission progress from the server's rank lists: scenario info grouped by world, dark
    /// and elite dungeon info by stage, and world reward info sorted by world. It then chooses
    /// LastWorld and opens the mission screen that fits the play mode and shortcut type.
    /// </summary>
    private void ReceiveMissionModeInfo(WebRequest data)
    {
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;

        JSONObject json = data.result;
        JSONObject missionranklist = json["missionranklist"];
        JSONObject worldranklist = json["worldranklist"];
        JSONObject guerrilladungeonranklist = json["guerrilladungeonranklist"];
        JSONObject eliteDungeonList = json["elitedungeonranklist"];

        // 미션 시나리오 정보 리스트
        MissionChecker mc = GAME.GetInstance().missionChecker;

        // StageClearCnt is the number of entries in missionranklist.
        mc.StageClearCnt = missionranklist.Count;

        // Only ScenarioInfoDic is cleared. The dark and elite dungeon dictionaries below keep
        // entries that are absent from this response and overwrite entries whose stage ID appears
        // in it.
        GAME.GetInstance().missionChecker.ScenarioInfoDic.Clear();
        for (int i = 0; i < missionranklist.Count; i++)
        {
            CALRERO.stMissionInfo mInfo = new CALRERO.stMissionInfo(missionranklist[i]);

            // Scenario entries are grouped into one list per world ID, in response order.
            if (mc.ScenarioInfoDic.ContainsKey(mInfo.nWorldID))
                mc.ScenarioInfoDic[mInfo.nWorldID].Add(mInfo);
            else if (!mc.ScenarioInfoDic.ContainsKey(mInfo.nWorldID))
            {
                List<CALRERO.stMissionInfo> missionInfos = new List<CALRERO.stMissionInfo>();
                missionInfos.Add(mInfo);
                mc.ScenarioInfoDic.Add(mInfo.nWorldID, missionInfos);
            }
        }

        for (int i = 0; i < guerrilladungeonranklist.Count; i++)
        {
            CALRERO.stMissionInfo mInfo = new CALRERO.stMissionInfo(guerrilladungeonranklist[i]);

            if (mc.DarkDungeonInfoDic.ContainsKey(mInfo.nStageID))
                mc.DarkDungeonInfoDic[mInfo.nStageID] = mInfo;
            else if (!mc.DarkDungeonInfoDic.ContainsKey(mInfo.nStageID))
                mc.DarkDungeonInfoDic.Add(mInfo.nStageID, mInfo);
        }

        for (int i = 0; i < eliteDungeonList.Count; i++)
        {
            CALRERO.stMissionInfo mInfo = new CALRERO.stMissionInfo(eliteDungeonList[i]);

            if (mc.EliteDungeonInfoDic.ContainsKey(mInfo.nStageID))
                mc.EliteDungeonInfoDic[mInfo.nStageID] = mInfo;
            else if (!mc.EliteDungeonInfoDic.ContainsKey(mInfo.nStageID))
                mc.EliteDungeonInfoDic.Add(mInfo.nStageID, mInfo);
        }


        // 월드 대장전 보상 정보 리스트
        mc.MissionRewardInfos = new List<CALRERO.MissionRewardInfo>();
        for (int i = 0; i < worldranklist.Count; i++)
        {
            CALRERO.MissionRewardInfo info;
            info = new CALRERO.MissionRewardInfo();
            info.InitRewardInfo(worldranklist[i].GetInt("worldid"), worldranklist[i].GetInt("rank"), worldranklist[i].GetInt("reward1"), worldranklist[i].GetInt("reward2"));
            mc.MissionRewardInfos.Add(info);
        }

        // MissionRewardInfos is a new list on each call, sorted ascending by world ID. List.Sort
        // is not stable, so entries with equal world IDs may change order.
        mc.MissionRewardInfos.Sort((m1, m2) => m1.nWorldID.CompareTo(m2.nWorldID));
        
        // LastWorld comes from the response, except in guerrilla sub mode, where it takes
        // GAME.WorldID and the sub mode is reset to NONE. A pending direct scenario world then
        // overrides both and is consumed.
        if(GAME.GetInstance().playSubMode != CALRERO.PLAY_SUB_MODE.GUERILLA)
            mc.LastWorld = json.GetInt("lastworld");
        else if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.GUERILLA)
        {
            mc.LastWorld = GAME.GetInstance().WorldID;
            GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.NONE;
        }

        if(TSContentsLoader.Instance.IsDirectScenarioWorld)
        {
            TSContentsLoader.Instance.IsDirectScenarioWorld = false;
            mc.LastWorld = TSContentsLoader.Instance.IsSelectedWorldID;
        }

        // Coming from SCENARIO switches playMode to HOME and opens the mission plate. At HOME the
        // shortcut type picks the screen, and only the DARK_DUNGEON shortcut is reset to DEFAULT
        // here. Other play modes open nothing.
        if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.SCENARIO)
        {
            GAME.GetInstance().playMode = CALRERO.PLAY_MODE.HOME;
            AnimateUI.GetInstance().OpenMission(false);
            AnimateUI.GetInstance().OpenMissionPlate();
        }
        else if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.HOME)
        {
            if ( AnimateUI.GetInstance().ShortCutType == CALRERO.SHORTCUT_TYPE.NORMAL_DUNGEON 
              || AnimateUI.GetInstance().ShortCutType == CALRERO.SHORTCUT_TYPE.BOSS_DUNGEON )
            {
                AnimateUI.GetInstance().OpenMission(false);
                AnimateUI.GetInstance().OpenMissionPlate();
            }
            else if (AnimateUI.GetInstance().ShortCutType == CALRERO.SHORTCUT_TYPE.BOSS_RAID)
            {
					AnimateUI.GetInstance().OpenMission(false);
					AnimateUI.GetInstance().OpenRaidBridge(false);
            }
            else if (AnimateUI.GetInstance().ShortCutType == CALRERO.SHORTCUT_TYPE.DARK_DUNGEON)
            {
                AnimateUI.GetInstance().ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;
                AnimateUI.GetInstance().OpenMission(false);
                AnimateUI.GetInstance().OpenGuerrillaInfo();
            }
            else
           {
               AnimateUI.GetInstance().OpenMission(true);
           }
        }

        // IsBtnEventPass is set at the end whichever screen was opened.
        GAME.GetInstance().IsBtnEventPass = true;
    }
    #endregion

    #region Net(Send)

    /// <summary>
    /// Applies a sell result from already parsed JSON, with no error check here. The gold from
    /// "mygamemoney" goes to both the account and the upper gold display. Then ItemMgr.BaseItem is
    /// passed to SetSellItem, grid 1 is reselected at the current tab and the equip info panel is
    /// destroyed.
    /// </summary>
    private void ReceiveSellItem(JSONObject json)
    {
        SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_BUYSELL", gameObject.transform);
        int gold = json.GetInt("mygamemoney");
        GAME.GetInstance().accountInfo.nGold = gold;
        AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Gold", gold);


        GAME.GetInstance().ItemMgr.SetSellItem(GAME.GetInstance().ItemMgr.BaseItem);
        // Tab grid 1 is refreshed whatever the inventory type, while the equip handlers choose
        // grid 0 or 1.
        InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().TabGrid[1].GetComponent<InventoryTabGrid>().SelectTab(
            GAME.GetInstance().ItemMgr.CurrentTabIndex);
        InventoryControl.GetInstance().DestroyEquipItemInfo();
    }

    /// <summary>
    /// Requests nothing itself; it reads an item's detailed options and opens the refining window
    /// when any random option is not at level 10, and otherwise shows an error popup.
    /// </summary>
    private void ReceiveItemOption_Detail(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        JSONObject json = data.result;

        Item itemData = Item.FromJson(json["item_detail_option"]);
        bool enableRefine = false;

        // The loop stops at the first option whose level is not 10. An empty option list leaves
        // enableRefine false, so the error popup is shown.
        for(int i = 0; i < itemData.m_kRandomOptionList.Count; i++)
        {
            if(itemData.m_kRandomOptionList[i].nOptionLevel != 10)
            {
                enableRefine = true;
                break;
            }
        }

        if (enableRefine)
        {
            GameObject refine = (GameObject)ResManager.Instance.Load("UI/UI_WeaponRefining");
            refine.transform.parent = InventoryControl.GetInstance().Equip.transform;
            refine.transform.localScale = Vector3.one;
            refine.transform.localPosition = Vector3.zero;
            refine.GetComponent<WeaponRefining>().InitWeaponRefining(itemData);

            // The refining window is stored on InventoryControl, and then both info panels are
            // destroyed so only the refining window remains.
            InventoryControl.GetInstance().m_kRefiningObject = refine;

            GameObject.DestroyObject(InventoryControl.GetInstance().EquipItemInfo);
            GameObject.DestroyObject(InventoryControl.GetInstance().InventoryItemInfo);
        }
        else
        {
            // When every option is at level 10, a one-button popup shows the
            // STRING_MSG_ITEM_ERROR_27 message.
            PopupControl popup = PopupControl.OneButton(AnimateUI.GetInstance());
            popup.Message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_27");
        }
    }
    #endregion
}
