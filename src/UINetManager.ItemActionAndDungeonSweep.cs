public partial class UINetManager : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Handles the server reply to an item operation named by the "op" request parameter. On an
    /// error it re-enables the buttons for that operation and returns. On success it updates gold
    /// and cash, removes consumed items, swaps the upgraded item into both the character list and
    /// the item manager list, recomputes war point, then runs the UI steps for that op.
    /// </summary>
    private void ReceiveItemAction(WebRequest data) {
        JSONObject result = data.result;
        string op = data.param.GetString("op");
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) {
            // Weapon and cape enchants share the WeaponEnchant panel; evolution and metalwork use
            // ArmorInfo.ActiveBtn with 1 and 2 respectively.
            if (op == "enchantweapon" || op == "enchantcape") {
                InventoryControl.GetInstance().EnchantInfo.GetComponent<WeaponEnchant>().ActiveBtn();
            } else if (op == "evolutionarmor") {
                InventoryControl.GetInstance().m_kArmorInfo.GetComponent<ArmorInfo>().ActiveBtn(1);
            } else if (op == "metalworkarmor") {
                InventoryControl.GetInstance().m_kArmorInfo.GetComponent<ArmorInfo>().ActiveBtn(2);
            } else if (op == "enchantarmor") {
                // For "enchantarmor", only these four result codes trigger a fresh item info
                // request for the selected character; any other error code just returns.
                switch (data.resultcode) {
                case HTTP.ERRORCODE.NOT_ENOUGH_USE_ITEM:
                case HTTP.ERRORCODE.ITEM_ENCHANCE_LEVEL_MAX:
                case HTTP.ERRORCODE.ITEM_ENCHANCE_TYPE_INVALIDE:
                case HTTP.ERRORCODE.ITEM_EQUIP_NOT_ENOUGH_LEVEL:
                    GetInstance().OnRequestItemInfo(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
                    break;
                }
            }
            return;
        }
        // The flag is set before any stats change; for an unequipped weapon or cape it is cleared
        // again further down.
        AnimateUI.GetInstance().m_bItemAction = true;
        int gold = result.GetInt("retgold");
        int ruby = result.GetInt("retruby");
        // Any nonzero "success" value counts as success, so 2 or -1 are treated the same as 1.
        bool success = result.GetInt("success") == 0 ? false : true;
        // The HUD counters are refreshed only when the home upper button exists, but the account
        // gold and cash below are always overwritten with the returned totals.
        if (AnimateUI.GetInstance().HomeUpperBtn != null) {
            AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Gold", gold);
            AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Cash", ruby);
        }
        GAME.GetInstance().accountInfo.nGold = gold;
        GAME.GetInstance().accountInfo.nCash = ruby;
        // Consumed materials are removed before the upgraded item is reinserted, so the delete
        // list cannot remove the fresh copy.
        JSONObject deletedList = result["deletedlist"];
        JsonDeleteItem(deletedList);
        JSONObject updatedJson = result["update_item_info"];
        Item updatedItem = Item.FromJson(updatedJson);
        // The item is matched by inventory sequence number, not item ID. If the character list
        // holds it, the old object is deleted and the new one is appended at the end, so its
        // position in stItemList changes.
        Item beforeItem = GAME.GetInstance().getSelectedCharacterInfo().GetItemToSeq(updatedItem.nInvenSeq);
        if (beforeItem != null) {
            GAME.GetInstance().getSelectedCharacterInfo().DeleteItem(updatedItem.nInvenSeq);
            GAME.GetInstance().getSelectedCharacterInfo().stItemList.Add(updatedItem);
            // The equipped item detail panel is re-initialised with mode 0 only if the inventory
            // and that panel are both open.
            if (InventoryControl.GetInstance() != null && InventoryControl.GetInstance().EquipItemInfo != null) {
                EquipItemInfo equipInfo = InventoryControl.GetInstance().EquipItemInfo.GetComponent<EquipItemInfo>();
                equipInfo.InitEquipItem(updatedItem, 0, false);
            }
        }
        // The item manager list to patch comes from the current main tab, but inventory type 0
        // always forces the equip list.
        CALRERO.E_ITEM_LIST_TYPE listType = (CALRERO.E_ITEM_LIST_TYPE)GAME.GetInstance().ItemMgr.MainTabIndex;
        if (InventoryControl.GetInstance() != null && InventoryControl.GetInstance().m_eInvenType == 0) {
            listType = CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP;
        }
        Item invenItem = GAME.GetInstance().ItemMgr.GetItemToSeq(listType, updatedItem.nInvenSeq);
        if (invenItem != null) {
            GAME.GetInstance().ItemMgr.DeleteItem(listType, updatedItem.nInvenSeq);
            GAME.GetInstance().ItemMgr.AddItemInfo(listType, updatedItem, false);
            if (InventoryControl.GetInstance() != null && InventoryControl.GetInstance().InventoryItemInfo != null) {
                EquipItemInfo invenInfo = InventoryControl.GetInstance().InventoryItemInfo.GetComponent<EquipItemInfo>();
                // The inventory detail panel is refreshed with mode 1 only when it shows this same
                // sequence number, so a panel showing another item is left alone.
                if (invenInfo.ItemData.nInvenSeq == updatedItem.nInvenSeq) {
                    invenInfo.InitEquipItem(updatedItem, 1, false);
                }
            }
        }
        // The item manager copy is preferred as the "before" item for later comparisons; the
        // character list copy is used only when the manager had none.
        beforeItem = invenItem != null ? invenItem : beforeItem;
        // A chat broadcast is sent only for a grade 5 weapon whose enchant level changed and is
        // now 12 or more. Going from 11 to 12 sends "<account>@ITEMLEVEL@12@<itemID>"; a failed
        // attempt that stays at 12 sends nothing.
        if (op == "enchantweapon" && updatedItem.nEnchantGrade == 5 && updatedItem.nEnchantLevel != beforeItem.nEnchantLevel && updatedItem.nEnchantLevel >= 12) {
            NetClient.GetInstance().SendChat(CHAT_TYPE.ITEM, GAME.GetInstance().accountInfo.strAccountName + "@ITEMLEVEL@" + updatedItem.nEnchantLevel.ToString() + "@" + updatedItem.nItemID.ToString(), GAME.CurrentAID, 0L, null);
        }
        if (AnimateUI.GetInstance() != null) {
            AnimateUI.GetInstance().SideFuncBtn.RefreshNewFlagInven();
        }
        int beforeWarpoint = 0;
        int afterWarpoint = 0;
        // War point is indexed by nClassType - 1, so class types are one-based: class type 2 reads
        // slot 1. The value is read just before and just after ChangeStat so the difference
        // reflects this item change.
        beforeWarpoint = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1];
        GAME.GetInstance().ChangeStat();
        afterWarpoint = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1];
        GAME.GetInstance().ItemMgr.SetChangeItemToWarpoint(beforeItem, updatedItem, beforeWarpoint, afterWarpoint);
        if (InventoryControl.GetInstance() != null) {
            InventoryControl.GetInstance().SetInvenCnt();
        }
        // Stays -1 unless the option add branch finds an index; it is passed to the result popup
        // at the end.
        int optionIndex = -1;
        // Armor ops close both item detail panels and rebuild the armor and character panels.
        // Evolution and metalwork also refresh the displayed character model and joystick. When
        // the inventory is closed, only stats are recomputed.
        if (op == "enchantarmor" || op == "evolutionarmor" || op == "metalworkarmor") {
            if (InventoryControl.GetInstance() != null) {
                UnityEngine.Object.DestroyObject(InventoryControl.GetInstance().EquipItemInfo);
                UnityEngine.Object.DestroyObject(InventoryControl.GetInstance().InventoryItemInfo);
                InventoryControl.GetInstance().m_kArmorInfo.GetComponent<ArmorInfo>().InitArmorInfo(updatedItem, false, true);
                InventoryControl.GetInstance().CharacterInfo.GetComponent<CharacterInfoControl>().InitCharacterInfo(CALRERO.INVEN_TYPE.MAX);
                if (op == "evolutionarmor" || op == "metalworkarmor") {
                    InventoryControl.GetInstance().ChangeInvenCharacter();
                    AnimateUI.GetInstance().m_kHomeCharacter.ChangeCharacter();
                    AnimateUI.GetInstance().SetJoystic();
                } else if (updatedItem.nEnchantLevel == 5) {
                    SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_ARMOR_REINFORCE", base.gameObject.transform);
                }
            } else {
                GAME.GetInstance().ChangeStat();
            }
        } else if (op == "enchantweapon" || op == "enchantcape") {
            // When the enchanted weapon or cape is not equipped, the pending war point change is
            // cleared and the action flag is reset, since the character's stats do not change.
            if (!updatedItem.bEqiup) {
                GAME.GetInstance().ItemMgr.SetChangWarpointClear();
                AnimateUI.GetInstance().m_bItemAction = false;
            }
            // The enchant panel stays open with the new item while its level is below the
            // DEF_ITEM_MAX_ENCHANT_CNT constant; reaching the cap destroys the panel.
            if (updatedItem.nEnchantLevel < Data.GetConstInt("DEF_ITEM_MAX_ENCHANT_CNT")) {
                InventoryControl.GetInstance().EnchantInfo.GetComponent<WeaponEnchant>().InitWeaponEnchant(updatedItem);
            } else {
                UnityEngine.Object.DestroyObject(InventoryControl.GetInstance().EnchantInfo);
            }
            InventoryControl.GetInstance().ChangeInvenCharacter();
            AnimateUI.GetInstance().m_kHomeCharacter.ChangeCharacter();
            AnimateUI.GetInstance().SetJoystic();
        } else if (op == "refiningoption") {
            InventoryControl.GetInstance().m_kRefiningObject.GetComponent<WeaponRefining>().StartAction(updatedItem);
        } else if (op == "optionadd" || op == "optionadd_reroll") {
            // A changed random option count means a new option was appended, so the index points
            // one past the old options, with base options counted first. Two base options and one
            // random option before the change give index 3.
            if (beforeItem.m_kRandomOptionList.Count != updatedItem.m_kRandomOptionList.Count) {
                optionIndex = beforeItem.m_kRandomOptionList.Count + beforeItem.m_kBaseOptionList.Count;
            } else if (InventoryControl.GetInstance().m_kOptionChange != null) {
                // On a reroll with the option change panel open, the rerolled option is found by
                // matching its sequence to rerollValues[1], again offset by the base option count.
                // No match leaves the index at -1.
                int[] rerollValues = new int[3];
                ItemOptionConvert optionConvert = InventoryControl.GetInstance().m_kOptionChange.GetComponent<ItemOptionConvert>();
                optionConvert.GetRerollValue(rerollValues);
                for (int idx = 0; idx < updatedItem.m_kRandomOptionList.Count; idx++) {
                    if (updatedItem.m_kRandomOptionList[idx].nOptionSeq == rerollValues[1]) {
                        optionIndex = idx + updatedItem.m_kBaseOptionList.Count;
                        break;
                    }
                }
            } else if (InventoryControl.GetInstance().m_kOptionReroll != null) {
                OptionConvert optionReroll = InventoryControl.GetInstance().m_kOptionReroll.GetComponent<OptionConvert>();
                optionIndex = optionReroll.m_iOptionIndex;
            }
            if (InventoryControl.GetInstance().m_kOptionChange != null) {
                ItemOptionConvert optionChange = InventoryControl.GetInstance().m_kOptionChange.GetComponent<ItemOptionConvert>();
                optionChange.StartActionToItemAdd(beforeItem, updatedItem, optionIndex);
            }
            InventoryControl.GetInstance().CharacterInfo.GetComponent<CharacterInfoControl>().InitCharacterInfo(CALRERO.INVEN_TYPE.MAX);
            UnityEngine.Object.DestroyObject(InventoryControl.GetInstance().EquipItemInfo);
            UnityEngine.Object.DestroyObject(InventoryControl.GetInstance().InventoryItemInfo);
        } else if (op == "option_allchange") {
            // The material used for the full option change is refreshed in the accessory list by
            // delete then add. The accessory tab (grid 1) is reselected. This branch returns
            // early, so it skips the shared tab refresh, result popup and CheckActionTab below.
            JSONObject materialJson = result["material_update_item"];
            Item materialItem = Item.FromJson(materialJson);
            GAME.GetInstance().ItemMgr.DeleteItem(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ACCESSORY, materialItem.nInvenSeq);
            GAME.GetInstance().ItemMgr.AddItemInfo(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ACCESSORY, materialItem, false);
            UnityEngine.Object.DestroyObject(InventoryControl.GetInstance().EquipItemInfo);
            UnityEngine.Object.DestroyObject(InventoryControl.GetInstance().InventoryItemInfo);
            ItemOptionConvert allChange = InventoryControl.GetInstance().m_kOptionChange.GetComponent<ItemOptionConvert>();
            allChange.StartActionToOptionChange(beforeItem, updatedItem);
            InventoryTabGrid accessoryTab = InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().TabGrid[1].GetComponent<InventoryTabGrid>();
            accessoryTab.SelectMainTab(GAME.GetInstance().ItemMgr.MainTabIndex, accessoryTab.TabIndex);
            InventoryControl.GetInstance().CharacterInfo.GetComponent<CharacterInfoControl>().InitCharacterInfo(CALRERO.INVEN_TYPE.MAX);
            return;
        }
        if (InventoryControl.GetInstance() != null) {
            // Inventory type 0 selects tab grid 0 and any other type selects grid 1; the grid is
            // then rebuilt for the current main tab.
            int tabIndex = InventoryControl.GetInstance().m_eInvenType == 0 ? 0 : 1;
            InventoryTabGrid tabGrid = InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().TabGrid[tabIndex].GetComponent<InventoryTabGrid>();
            tabGrid.SelectMainTab(GAME.GetInstance().ItemMgr.MainTabIndex, tabGrid.TabIndex);
            // The generic result popup is not shown for "enchantarmor", "optionadd" or
            // "refiningoption". "optionadd_reroll" and every other op still get it.
            if (op != "enchantarmor" && op != "optionadd" && op != "refiningoption") {
                UnityEngine.GameObject resultObj = (UnityEngine.GameObject)ResManager.Instance.Load("UI/UI_ItemResult");
                resultObj.transform.parent = AnimateUI.GetInstance().transform;
                resultObj.transform.localScale = UnityEngine.Vector3.one;
                resultObj.transform.localPosition = UnityEngine.Vector3.zero;
                resultObj.GetComponent<ItemActionResult>().InitItemActionResult(beforeItem, updatedItem, op, success, optionIndex);
            }
            InventoryControl.GetInstance().CheckActionTab(false);
        }
    }
    /// <summary>
    /// Handles two ops that share one reply handler. "disassemble" applies the result and shows the
    /// reward. "disassemble_info" only shows a preview popup. The disassemble cost is read for both
    /// but used only by the preview.
    /// </summary>
    private void ReceiveItemDissamble(WebRequest data) {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) {
            return;
        }
        JSONObject result = data.result;
        int cost = result.GetInt("disassemblecost");
        switch (data.param.OptString("op")) {
        case "disassemble":
            // Consumed items are removed before the obtained items are added and shown; the same
            // "getitem" node feeds both the inventory and the reward popup.
            JSONObject deletedList = result["deletedlist"];
            JsonDeleteItem(deletedList);
            SetJsonAddItem(result["getitem"], "disassemble", true, true);
            UnityEngine.Object.DestroyObject(InventoryControl.GetInstance().EquipItemInfo);
            UnityEngine.Object.DestroyObject(InventoryControl.GetInstance().InventoryItemInfo);
            UnityEngine.GameObject rewardObj = (UnityEngine.GameObject)ResManager.Instance.Load("UI/UI_CommonReward");
            rewardObj.transform.parent = AnimateUI.GetInstance().transform;
            rewardObj.transform.localScale = UnityEngine.Vector3.one;
            rewardObj.transform.localPosition = UnityEngine.Vector3.zero;
            rewardObj.GetComponent<CommonReward>().InitItem(result["getitem"], false, false);
            SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", base.gameObject.transform);
            // The tab grid and inventory count are refreshed after the item lists change, using
            // grid 0 for inventory type 0 and grid 1 otherwise.
            int tabIndex = InventoryControl.GetInstance().m_eInvenType == 0 ? 0 : 1;
            InventoryTabGrid tabGrid = InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().TabGrid[tabIndex].GetComponent<InventoryTabGrid>();
            tabGrid.SelectMainTab(GAME.GetInstance().ItemMgr.MainTabIndex, tabGrid.TabIndex);
            InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().SetInvenCnt();
            break;
        case "disassemble_info":
            // Builds a bracketed, comma-separated list of the item sequences in "deletedlist":
            // sequences 10 and 11 give "[10,11]", and an empty list gives "[]". Nothing is removed
            // from the inventory in this branch.
            string seqList = string.Empty;
            JSONObject deletedInfo = result["deletedlist"];
            for (int idx = 0; idx < deletedInfo.Count; idx++) {
                if (seqList.Length > 0) {
                    seqList = string.Format("{0},{1}", seqList, deletedInfo[idx].GetInt("itemseq"));
                } else {
                    seqList = string.Format("{0}", deletedInfo[idx].GetInt("itemseq"));
                }
            }
            seqList = string.Format("[{0}]", seqList);
            // The expected results are parsed into Item objects only for display; they are not
            // added to the item manager here.
            System.Collections.Generic.List<Item> smeltItems = new System.Collections.Generic.List<Item>();
            JSONObject getItems = result["getitem"];
            for (int idx = 0; idx < getItems.Count; idx++) {
                Item item = Item.FromJson(getItems[idx]);
                smeltItems.Add(item);
            }
            UnityEngine.GameObject smeltObj = (UnityEngine.GameObject)ResManager.Instance.Load("UI/UI_ItemSmelt");
            smeltObj.transform.parent = InventoryControl.GetInstance().transform;
            smeltObj.transform.localPosition = UnityEngine.Vector3.zero;
            smeltObj.transform.localScale = UnityEngine.Vector3.one;
            smeltObj.GetComponent<ItemSmelt>().InitSmeltInfo(smeltItems, cost, seqList);
            // An open grade sell popup is destroyed once the smelt preview is created.
            if (InventoryControl.GetInstance().GradeSellPopup != null) {
                UnityEngine.Object.DestroyObject(InventoryControl.GetInstance().GradeSellPopup);
            }
            break;
        }
    }
    /// <summary>
    /// Rebuilds the whole item manager from scratch. It is cleared first, then the account
    /// inventory and the character inventory are loaded in that order, and an open inventory window
    /// is closed after the reload.
    /// </summary>
    private void ReceiveItemInfo(WebRequest data) {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) {
            return;
        }
        JSONObject result = data.result;
        GAME.GetInstance().ItemMgr.ItemClear();
        SetJsonAddItem(result["accountinven"], "GetInven-accountinven", false, false);
        SetJsonAddItem(result["characterinven"], "GetInven-characterinven", false, false);
        if (AnimateUI.GetInstance().Inventory != null) {
            AnimateUI.GetInstance().CloseInventory();
        }
        if (AnimateUI.GetInstance() != null) {
            AnimateUI.GetInstance().SideFuncBtn.RefreshNewFlagInven();
        }
    }
    /// <summary>
    /// Only runs the shared error check; a successful reply changes no state here.
    /// </summary>
    private void ReceiveMakeItem(WebRequest data) {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) {
            return;
        }
    }
    /// <summary>
    /// Starts a guerrilla dungeon run. On an error it re-enables the engage button and returns. On
    /// success it resets mission state, stores the bonus soul, key and gold values, sets the level
    /// and mode, removes consumed items, and only then calls StartLoadLevel.
    /// </summary>
    private void ReceiveGuerrillaStart(WebRequest data) {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) {
            if (DarkDungeonControl.GetInstance() != null) {
                DarkDungeonControl.GetInstance().EngageBtn.isEnabled = true;
            }
            return;
        }
        JSONObject result = data.result;
        MissionChecker checker = GAME.GetInstance().missionChecker;
        // The death count and the resurrection, death and mission end flags are reset so the new
        // run does not inherit state from a previous one.
        checker.DieCount = 0;
        checker.IsResurrection = false;
        checker.bCharDie = false;
        checker.bMissionEnd = false;
        JSONObject bonusSoul = result["bonus_soul"];
        Soul soul = GetJsonSkillSoulInfo(result.Get("bonus_soul"), 0);
        // The soul is passed by ref, so SetReduceCoolTime can modify it for the selected class.
        GAME.GetInstance().SoulMgr.SetReduceCoolTime(ref soul, GAME.GetInstance().getSelectedCharacterInfo().nClassType);
        // The six bonus soul fields are copied one by one into the GAME service card fields from
        // the same "bonus_soul" node.
        GAME.GetInstance().PicServiceCard = bonusSoul.GetInt("soulid");
        GAME.GetInstance().ServiceCardGrade = bonusSoul.GetInt("grade");
        GAME.GetInstance().ServiceCardStarLevel = bonusSoul.GetInt("starlevel");
        GAME.GetInstance().ServiceCardBuff1 = bonusSoul.GetInt("special_buffid1");
        GAME.GetInstance().ServiceCardBuff2 = bonusSoul.GetInt("special_buffid2");
        GAME.GetInstance().ServiceCardUnique = bonusSoul.GetInt("special_buffid3");
        GAME.GetInstance().accountInfo.nPvePoint = result.GetInt("key");
        // The key count and its remaining recharge seconds are stored together; StartPveTime is
        // Time.time truncated to whole seconds, marking when that remaining time was received.
        GAME.GetInstance().accountInfo.InitPveTime(result.GetInt("keyremainchargesec"));
        GAME.GetInstance().StartPveTime = (int)UnityEngine.Time.time;
        GAME.GetInstance().accountInfo.nGold = result.GetInt("gold");
        // The level design name is entry 32 of the GUERILLA_DUNGEON_Dic row for the current
        // DarkDungeonID, so DarkDungeonID must already be set.
        GAME.GetInstance().LevelDesignName = Data.GetInstance().GUERILLA_DUNGEON_Dic[GAME.GetInstance().DarkDungeonID][32];
        GAME.GetInstance().playMode = CALRERO.PLAY_MODE.GUERILLA;
        // Play mode and stage are set before StartLoadLevel, which is called last.
        GAME.GetInstance().StageID = 0;
        JSONObject deletedList = result["deletedlist"];
        JsonDeleteItem(deletedList);
        GAME.GetInstance().StartLoadLevel();
    }
    /// <summary>
    /// Ends a guerrilla run. It closes the in-game UI, shows the mission root with a result popup,
    /// applies the account, character and item data, stores the before values, and finally fills
    /// the popup.
    /// </summary>
    private void ReceiveGuerrillaResult(WebRequest data) {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) {
            return;
        }
        JSONObject result = data.result;
        GAME.GetInstance().missionChecker.FunctionBtnClear();
        // The option menu is closed through its return handler only if one exists in the scene.
        if (UnityEngine.Object.FindObjectOfType<OptionBtnDelegate>() != null) {
            UnityEngine.Object.FindObjectOfType<OptionBtnDelegate>().OnClickReturn();
        }
        if (GAME.GetInstance().Player.DiePopup != null) {
            UnityEngine.Object.Destroy(GAME.GetInstance().Player.DiePopup);
        }
        // The indicator is destroyed immediately rather than at the end of the frame, and the
        // battle UI is deactivated before the mission root is shown.
        UnityEngine.Object.DestroyImmediate(GAME.GetInstance().Indicator);
        GetInstance().IngameBattle.SetActive(false);
        MissionRootMgr.GetInstance().gameObject.SetActive(true);
        UnityEngine.GameObject resultObj = (UnityEngine.GameObject)ResManager.Instance.Load("UI/UI_CommonResult");
        resultObj.transform.parent = MissionRootMgr.GetInstance().transform;
        resultObj.transform.localScale = UnityEngine.Vector3.one;
        resultObj.transform.localPosition = UnityEngine.Vector3.zero;
        JsonSetAccountInfo(result["account"], false);
        JsonSetCharacterInfo(result["character"]);
        SetJsonAddItem(result["getitem"], "ReceiveGuerrillaResult", true, true);
        JSONObject beforeInfo = result["beforeinfo"];
        // The before key and ticket values are stored on the mission checker before InitResultInfo
        // runs. The popup receives the negation of IsClear as its second argument.
        GAME.GetInstance().missionChecker.BeforeKey = beforeInfo.GetInt("beforekey");
        GAME.GetInstance().missionChecker.BeforeMaxKey = beforeInfo.GetInt("beforekeymax");
        GAME.GetInstance().missionChecker.BeforeTicket = beforeInfo.GetInt("beforeticket");
        GAME.GetInstance().missionChecker.BeforeMaxTicket = beforeInfo.GetInt("beforeticketmax");
        resultObj.GetComponent<CommonResult>().InitResultInfo(result, !GetInstance().IsClear);
    }
    /// <summary>
    /// Applies an elite dungeon sweep. It updates account and character data, merges rewards, bumps
    /// the engage count, closes the sweep control, refreshes the boss icon, and then shows either a
    /// level-up popup or a sweep reward popup.
    /// </summary>
    private void ReceiveEliteDungeonSweep(WebRequest data) {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) {
            return;
        }
        JSONObject result = data.result;
        JsonSetAccountInfo(result["account"], false);
        JSONObject character = result["character"];
        JsonSetCharacterInfo(character);
        System.Collections.Generic.List<Item> rewardItems = GetInstance().SetJsonAddItem(result["getitem"], "ReceiveEliteDungeonSweep", true, true);
        // Rewards with the same item ID are merged by adding their counts into the first Item
        // object seen. Entries for ID 500 with counts 3 and 2 become one item with count 5. The
        // list returned by SetJsonAddItem is then refilled with the merged items.
        System.Collections.Generic.Dictionary<int, Item> mergedItems = new System.Collections.Generic.Dictionary<int, Item>();
        for (int idx = 0; idx < rewardItems.Count; idx++) {
            if (mergedItems.ContainsKey(rewardItems[idx].nItemID)) {
                mergedItems[rewardItems[idx].nItemID].nItemCnt += rewardItems[idx].nItemCnt;
            } else if (!mergedItems.ContainsKey(rewardItems[idx].nItemID)) {
                mergedItems.Add(rewardItems[idx].nItemID, rewardItems[idx]);
            }
        }
        rewardItems.Clear();
        foreach (System.Collections.Generic.KeyValuePair<int, Item> pair in mergedItems) {
            rewardItems.Add(pair.Value);
        }
        GAME.GetInstance().Player.stat.EXP = character.GetInt("exp");
        GAME.GetInstance().Player.stat.LEVEL = character.GetInt("level");
        if (AnimateUI.GetInstance() != null) {
            AnimateUI.GetInstance().HomeCharacterInfo.GetComponent<CharacterBaseInfo>().SetBaseInfo();
        }
        // The mission info entry is read, updated with SweepCnt and written back to the dictionary
        // under the same EliteDungeonID.
        CALRERO.stMissionInfo missionInfo = GAME.GetInstance().missionChecker.EliteDungeonInfoDic[GAME.GetInstance().EliteDungeonID];
        missionInfo.SetEngageCnt(SweepCnt);
        GAME.GetInstance().missionChecker.EliteDungeonInfoDic[GAME.GetInstance().EliteDungeonID] = missionInfo;
        UIEliteDungeonLoby lobby = AnimateUI.GetInstance().EliteDungeon.GetComponent<UIEliteDungeonLoby>();
        // When MissionControl exists, its sweep view is only hidden; otherwise the lobby's sweep
        // control object is destroyed immediately.
        if (MissionControl.GetInstance() != null) {
            MissionControl.GetInstance().MissionSweep.gameObject.SetActive(false);
        } else if (MissionControl.GetInstance() == null && lobby.SweepControl != null) {
            UnityEngine.Object.DestroyImmediate(lobby.SweepControl.gameObject);
        }
        // CurrentBossIconIndex is one-based, so index 1 refreshes ItemList[0]. The icon's cap
        // comes from the VIP elite dungeon count for the account's VIP grade.
        lobby.BossIconCtrl.ItemList[lobby.CurrentBossIconIndex - 1].GetComponent<UIEliteDungeonBossIcon>().InitIconInfo(true, lobby.CurrentBossIconIndex - 1, missionInfo.nStageID, missionInfo.nEngageCnt, missionInfo.nRank, Data.GetVIPValue(CALRERO.VIP_TYPE.DUNGEONCOUNT_MAX_ELITE, GAME.GetInstance().accountInfo.nVipGrade), missionInfo.nResetInitCnt);
        JSONObject beforeInfo = result["beforeinfo"];
        GAME.GetInstance().missionChecker.BeforeKey = beforeInfo.GetInt("beforekey");
        GAME.GetInstance().missionChecker.BeforeMaxKey = beforeInfo.GetInt("beforekeymax");
        GAME.GetInstance().missionChecker.BeforeTicket = beforeInfo.GetInt("beforeticket");
        GAME.GetInstance().missionChecker.BeforeMaxTicket = beforeInfo.GetInt("beforeticketmax");
        // Gold gained is nGold, read after JsonSetAccountInfo has run, minus "beforegold". Moving
        // this line above that call would change the result.
        int gainGold = GAME.GetInstance().accountInfo.nGold - beforeInfo.GetInt("beforegold");
        int gainExp = character.GetInt("exp") - beforeInfo.GetInt("beforeexp");
        int level = character.GetInt("level");
        // After a level-up, EXP gained is the first GetExpData entry for the new level minus the
        // old EXP, plus the current EXP. An entry of 1000, an old EXP of 800 and a current EXP of
        // 150 give 200 + 150 = 350. At the max level with no level-up, the current EXP is used as
        // is.
        if (beforeInfo.GetInt("levelup") > 0) {
            int remainExp = int.Parse(Data.GetInstance().GetExpData(level)[0]) - beforeInfo.GetInt("beforeexp");
            gainExp = character.GetInt("exp") + remainExp;
        } else if (beforeInfo.GetInt("levelup") == 0 && level == Data.GetConstInt("DEF_CHARTER_MAX_LEVEL")) {
            gainExp = character.GetInt("exp");
        }
        bool levelUp = false;
        if (beforeInfo.GetInt("levelup") > 0) {
            levelUp = true;
        }
        // Exactly one popup is created. A level-up shows the level-up alarm, which also carries
        // the gold, EXP, sweep count and merged rewards, and marks m_bLevelUp.
        if (levelUp) {
            UnityEngine.GameObject alarmObj = (UnityEngine.GameObject)ResManager.Instance.Load("UI/UI_LevelUpAlram");
            alarmObj.transform.parent = lobby.transform;
            alarmObj.transform.localPosition = UnityEngine.Vector3.zero;
            alarmObj.transform.localScale = UnityEngine.Vector3.one;
            alarmObj.GetComponent<LevelUpArlamInfo>().InitSweepLevelUpAlram(beforeInfo.GetInt("beforelevel"), character.GetInt("level"), character.GetInt("Class"), gainGold, GetInstance().SweepCnt, gainExp, rewardItems);
            GAME.GetInstance().m_bLevelUp = true;
            AnimateUI.GetInstance().LevelUpAlram = alarmObj;
        } else if (!levelUp) {
            // The reward popup is kept inactive while its layer is set to 17 and it is stored on
            // the lobby, then activated and filled with the gold, EXP, sweep count and merged
            // rewards.
            UnityEngine.GameObject rewardObj = (UnityEngine.GameObject)ResManager.Instance.Load("UI/UI_SweepReward");
            rewardObj.transform.parent = lobby.transform;
            rewardObj.transform.localPosition = UnityEngine.Vector3.zero;
            rewardObj.transform.localScale = UnityEngine.Vector3.one;
            rewardObj.SetActive(false);
            NGUITools.SetLayer(rewardObj, 17);
            lobby.SweepPopup = rewardObj;
            rewardObj.SetActive(true);
            rewardObj.GetComponent<SweepRewardControl>().InitSweepReward(gainGold, gainExp, GetInstance().SweepCnt, rewardItems);
            SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", base.gameObject.transform);
        }
    }
    /// <summary>
    /// Applies a dark dungeon sweep with the same steps as the elite sweep. It uses
    /// DarkDungeonInfoDic keyed by DarkDungeonID, and DarkDungeonControl is the parent for popups
    /// and the owner of the sweep control.
    /// </summary>
    private void ReceiveDarkDungeonSweep(WebRequest data) {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) {
            return;
        }
        JSONObject result = data.result;
        JsonSetAccountInfo(result["account"], false);
        JSONObject character = result["character"];
        JsonSetCharacterInfo(character);
        System.Collections.Generic.List<Item> rewardItems = GetInstance().SetJsonAddItem(result["getitem"], "ReceiveDarkDungeonSweep", true, true);
        // Merges rewards by item ID, summing counts into the first Item object seen, then refills
        // the returned list with one entry per ID.
        System.Collections.Generic.Dictionary<int, Item> mergedItems = new System.Collections.Generic.Dictionary<int, Item>();
        for (int idx = 0; idx < rewardItems.Count; idx++) {
            if (mergedItems.ContainsKey(rewardItems[idx].nItemID)) {
                mergedItems[rewardItems[idx].nItemID].nItemCnt += rewardItems[idx].nItemCnt;
            } else if (!mergedItems.ContainsKey(rewardItems[idx].nItemID)) {
                mergedItems.Add(rewardItems[idx].nItemID, rewardItems[idx]);
            }
        }
        rewardItems.Clear();
        foreach (System.Collections.Generic.KeyValuePair<int, Item> pair in mergedItems) {
            rewardItems.Add(pair.Value);
        }
        GAME.GetInstance().Player.stat.EXP = character.GetInt("exp");
        GAME.GetInstance().Player.stat.LEVEL = character.GetInt("level");
        if (AnimateUI.GetInstance() != null) {
            AnimateUI.GetInstance().HomeCharacterInfo.GetComponent<CharacterBaseInfo>().SetBaseInfo();
        }
        // The dark dungeon entry is read, updated with SweepCnt and written back under the same
        // DarkDungeonID.
        CALRERO.stMissionInfo missionInfo = GAME.GetInstance().missionChecker.DarkDungeonInfoDic[GAME.GetInstance().DarkDungeonID];
        missionInfo.SetEngageCnt(SweepCnt);
        GAME.GetInstance().missionChecker.DarkDungeonInfoDic[GAME.GetInstance().DarkDungeonID] = missionInfo;
        if (MissionControl.GetInstance() != null) {
            MissionControl.GetInstance().MissionSweep.gameObject.SetActive(false);
        } else if (MissionControl.GetInstance() == null && DarkDungeonControl.GetInstance().SweepControl != null) {
            UnityEngine.Object.DestroyImmediate(DarkDungeonControl.GetInstance().SweepControl.gameObject);
        }
        // The dark dungeon panel is rebuilt with InitDarkDungeon(0) after the engage count is
        // stored, so it reads the updated entry.
        DarkDungeonControl.GetInstance().InitDarkDungeon(0);
        JSONObject beforeInfo = result["beforeinfo"];
        GAME.GetInstance().missionChecker.BeforeKey = beforeInfo.GetInt("beforekey");
        GAME.GetInstance().missionChecker.BeforeMaxKey = beforeInfo.GetInt("beforekeymax");
        GAME.GetInstance().missionChecker.BeforeTicket = beforeInfo.GetInt("beforeticket");
        GAME.GetInstance().missionChecker.BeforeMaxTicket = beforeInfo.GetInt("beforeticketmax");
        // Gold and EXP gains follow the same rules as the elite sweep: current gold minus
        // "beforegold", with the EXP adjustments for a level-up or for the max level.
        int gainGold = GAME.GetInstance().accountInfo.nGold - beforeInfo.GetInt("beforegold");
        int gainExp = character.GetInt("exp") - beforeInfo.GetInt("beforeexp");
        int level = character.GetInt("level");
        if (beforeInfo.GetInt("levelup") > 0) {
            int remainExp = int.Parse(Data.GetInstance().GetExpData(level)[0]) - beforeInfo.GetInt("beforeexp");
            gainExp = character.GetInt("exp") + remainExp;
        } else if (beforeInfo.GetInt("levelup") == 0 && level == Data.GetConstInt("DEF_CHARTER_MAX_LEVEL")) {
            gainExp = character.GetInt("exp");
        }
        bool levelUp = false;
        if (beforeInfo.GetInt("levelup") > 0) {
            levelUp = true;
        }
        if (levelUp) {
            UnityEngine.GameObject alarmObj = (UnityEngine.GameObject)ResManager.Instance.Load("UI/UI_LevelUpAlram");
            alarmObj.transform.parent = DarkDungeonControl.GetInstance().transform;
            alarmObj.transform.localPosition = UnityEngine.Vector3.zero;
            alarmObj.transform.localScale = UnityEngine.Vector3.one;
            alarmObj.GetComponent<LevelUpArlamInfo>().InitSweepLevelUpAlram(beforeInfo.GetInt("beforelevel"), character.GetInt("level"), character.GetInt("Class"), gainGold, GetInstance().SweepCnt, gainExp, rewardItems);
            GAME.GetInstance().m_bLevelUp = true;
            AnimateUI.GetInstance().LevelUpAlram = alarmObj;
        } else if (!levelUp) {
            // The reward popup is set to layer 17 while inactive and stored as
            // DarkDungeonControl's SweepPopup before being activated and filled.
            UnityEngine.GameObject rewardObj = (UnityEngine.GameObject)ResManager.Instance.Load("UI/UI_SweepReward");
            rewardObj.transform.parent = DarkDungeonControl.GetInstance().transform;
            rewardObj.transform.localPosition = UnityEngine.Vector3.zero;
            rewardObj.transform.localScale = UnityEngine.Vector3.one;
            rewardObj.SetActive(false);
            NGUITools.SetLayer(rewardObj, 17);
            DarkDungeonControl.GetInstance().SweepPopup = rewardObj;
            rewardObj.SetActive(true);
            rewardObj.GetComponent<SweepRewardControl>().InitSweepReward(gainGold, gainExp, GetInstance().SweepCnt, rewardItems);
            SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", base.gameObject.transform);
        }
    }
}
