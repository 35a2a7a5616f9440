/*
 * Sends item, shop, party dungeon and event requests to the server and turns the JSON replies into
 * account, character, soul and item state on the GAME singleton, then refreshes the UI. Each
 * request method opens the indicator and calls send2 with a WebRequest whose handler is one of the
 * Receive methods, and that handler runs with the reply. Most handlers first call
 * HttpErrorManager.CheckErrorAndFinishUI and return early when it reports an error.
 * SetCharacterBaseInfo is the largest parse: it fills account data, rebuilds per-character soul
 * lists, adds both inventories, and then either refreshes the character selector or goes on to
 * tutorial and scene loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CALRERO;

/// <summary>
/// 움직일 필요가 없는 View의 코드 분리전 혼재되어 있으며 View에서 작성되는 코드는 
/// 플레이어의 상태에 따라 상이하게 변경될수 있기 때문에 완전히 독립된 공간에서 존재해야 한다.
/// Web Response 이벤트 핸들링 처리.
/// </summary>
public partial class UINetManager : MonoBehaviour
{
	#region network call
	/// <summary>
	/// OrbSeq and SlotNum are parallel arrays, so entry i pairs OrbSeq[i] with SlotNum[i]. The loop
	/// runs over OrbSeq.Length, so SlotNum must be at least that long or indexing throws. For
	/// example, OrbSeq {5, 9} with SlotNum {0, 2} appends {orb_seq:5, slot_num:0} and then
	/// {orb_seq:9, slot_num:2} to orb_equip_info. Empty arrays send it with no entries.
	/// </summary>
	public void OnRequestUltimate_OrbUnEquip(long aID, long cID, int UltimateSeq, int[] OrbSeq, int[] SlotNum)
	{
		JSONObject kOrbEquipInfo = JSONObject.CreateObject();
		for(int i = 0; i < OrbSeq.Length; ++i)
		{
			JSONObject kOrbInfo = JSONObject.CreateObject();
			kOrbInfo.Put("orb_seq", OrbSeq[i]);
			kOrbInfo.Put("slot_num", SlotNum[i]);
			kOrbEquipInfo.Put(kOrbInfo);
		}

		GAME.GetInstance().OpenIndicator();
		HttpManager.GetInstance().send2(new WebRequest
		{
			url = HTTP.URL.REQUEST_ITEM,
			handler = new HttpManager.WebHandler(ReceiveUltimateOrbUnEquip),
			param = JSONObject.CreateObject()
			.Put("aid", aID)
			.Put("cid", cID)
			.Put("ultimate_seq", UltimateSeq)
			.Put("orb_equip_info", kOrbEquipInfo)
			.Put("op", "orb_unequip")
		});
	}

	/// <summary>
	/// szMaterial is sent unparsed under "sourceseq", while the single orb is identified by orb_seq
	/// and ultimate_seq.
	/// </summary>
	public void OnRequestUltimate_OrbMix(long aID, long cID, int UltimateSeq, int OrbSeq, string szMaterial)
	{
		GAME.GetInstance().OpenIndicator();
		HttpManager.GetInstance().send2(new WebRequest
		{
			url = HTTP.URL.REQUEST_ITEM,
			handler = new HttpManager.WebHandler(ReceiveUltimateOrbMix),
			param = JSONObject.CreateObject()
			.Put("aid", aID)
			.Put("cid", cID)
			.Put("ultimate_seq", UltimateSeq)
			.Put("orb_seq", OrbSeq)
			.Put("sourceseq", szMaterial)
			.Put("op", "orb_mix")
		});
	}
	
	public void OnRequestTreasureShopList(long aid, long cid)
	{
		GAME.GetInstance().OpenIndicator();
		HttpManager.GetInstance().send2(new WebRequest
		{
			url = HTTP.URL.REQUEST_SHOP,
			handler = new HttpManager.WebHandler(ReceiveTreasureShopList),
			param = JSONObject.CreateObject()
			.Put("op", "treasure_box_list") 
			.Put("aid", aid)
			.Put("cid", cid)
		});
	}

	/// <summary>
	/// The list object is forwarded unchanged as "buy_slots". AnimateUI's IsUIIDMove flag is
	/// cleared before sending, and nothing in this method sets it back.
	/// </summary>
	public void OnRequestTreasureShopBuy(long aid, long cid, JSONObject list, int type)
	{
		GAME.GetInstance().OpenIndicator();
		AnimateUI.GetInstance().IsUIIDMove = false;
		HttpManager.GetInstance().send2(new WebRequest
		{
			url = HTTP.URL.REQUEST_SHOP,
			handler = new HttpManager.WebHandler(ReceiveTreasureShopBuy),
			param = JSONObject.CreateObject()
			.Put("op", "buy_treasure_box")
			.Put("aid", aid)
			.Put("cid", cid)
			.Put("buy_slots", list)
			.Put("box_type", type)
		});
	}

	// 파티 던전 리스트 요청 PVP_TYPE.PARTY_DUNGEON
	public void RequestPartyDungeonClearList(long _aid, int _pvpType)
	{
		GAME.GetInstance().OpenIndicator();
		// Only the account id and the pvp type identify this request; no character id is sent.
		HttpManager.GetInstance().send2(new WebRequest
		{
			url = HTTP.URL.REQUEST_PVP,
			handler = new HttpManager.WebHandler(ReceivePartyDungeonClearList),
			param = JSONObject.CreateObject()
			.Put("op", "party_dungeon_clearlist")
			.Put("aid", _aid)
			.Put("pvp_type", _pvpType)
		});
	}

	// 파티 던전 소탕 요청
	public void RequestPartyDungeonSweep(long _aID, long _cID, int _mapID, int _sweepCount)
	{
		GAME.GetInstance().OpenIndicator();
		// The sweep count is kept on the instance while the request is pending. A second sweep
		// request sent before the first reply overwrites it.
		m_nSweepCnt = _sweepCount;
		HttpManager.GetInstance().send2(new WebRequest
		{
			url = HTTP.URL.REQUEST_PVP,
			handler = new HttpManager.WebHandler(ReceivePartyDungeonSweep),
			param = JSONObject.CreateObject()
			.Put("op", "party_dungeon_sweep")
			.Put("aid", _aID)
			.Put("cid", _cID)
			.Put("mapid", _mapID)
			.Put("sweep_count", _sweepCount)
		});
	}

	/// <summary>
	/// Uses the event URL with op "event_buy_num", and ReceivebuyEventInfo handles the reply.
	/// </summary>
	public void RequestBuyEventInfo(long aID, long cID)
	{
		GAME.GetInstance().OpenIndicator();
		HttpManager.GetInstance().send2( new WebRequest
		{
			url = HTTP.URL.REQUEST_EVENT,
			handler = new HttpManager.WebHandler(ReceivebuyEventInfo),
			param = JSONObject.CreateObject()
			.Put("aid", aID)
			.Put("cid", cID)
			.Put("op", "event_buy_num")
		});
	}

	/// <summary>
	/// This method and the next two differ only in the op string: first, second or third buy
	/// reward. All three route to ReceiveFirstbuyInfo, so that handler gets the replies of all
	/// three ops.
	/// </summary>
	public void RequestBuyFirstInfo(long aID, long cID)
	{
		GAME.GetInstance().OpenIndicator();
		HttpManager.GetInstance().send2(new WebRequest
		{
			url = HTTP.URL.REQUEST_EVENT,
			handler = new HttpManager.WebHandler(ReceiveFirstbuyInfo),
			param = JSONObject.CreateObject()
			.Put("aid", aID)
			.Put("cid", cID)
			.Put("op", "get_firstbuy_reward")
		});
	}

	public void RequestBuySecondInfo(long aID, long cID)
	{
		GAME.GetInstance().OpenIndicator();
		HttpManager.GetInstance().send2(new WebRequest
		{
			url = HTTP.URL.REQUEST_EVENT,
			handler = new HttpManager.WebHandler(ReceiveFirstbuyInfo),
			param = JSONObject.CreateObject()
				.Put("aid", aID)
				.Put("cid", cID)
				.Put("op", "get_secondbuy_reward")
		});
	}
	public void RequestBuyThirdInfo(long aID, long cID)
	{
		GAME.GetInstance().OpenIndicator();
		HttpManager.GetInstance().send2(new WebRequest
		{
			url = HTTP.URL.REQUEST_EVENT,
			handler = new HttpManager.WebHandler(ReceiveFirstbuyInfo),
			param = JSONObject.CreateObject()
					.Put("aid", aID)
					.Put("cid", cID)
					.Put("op", "get_thirdbuy_reward")
		});
	}

	#endregion

	#region properties
	public GameObject ScenarioReward
	{
		get { return m_scenarioReward; }
	}
	/// <summary>
	/// PvpType and RefreshRankList pass values straight through to their fields with no validation.
	/// </summary>
	public PVP_TYPE PvpType
	{
		get { return m_ePvpType; }
		set { m_ePvpType = value; }
	}
	public bool RefreshRankList
	{
		get { return m_bRefreshRankList; }
		set { m_bRefreshRankList = value; }
	}

	#endregion

	/// <summary>
	/// retgold is taken as the new gold total and assigned, not added. sellprice is only the amount
	/// shown in the reward popup. For example, retgold 12000 and sellprice 500 set the gold label
	/// and accountInfo.nGold to 12000, and the popup shows a count of 500.
	/// </summary>
	private void ReceiveItemSell(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;
		
		JSONObject _kJsonObject = data.result;
		int iGold = _kJsonObject.GetInt("retgold");
		int iAmount = _kJsonObject.GetInt("sellprice");

		AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Gold", iGold);
		GAME.GetInstance().accountInfo.nGold = iGold;

		// Each entry of deletedlist either lowers a stack to the remaining count or removes the
		// item (see JsonDeleteItem).
		JSONObject kDeleteItemJson = _kJsonObject["deletedlist"];
		JsonDeleteItem(kDeleteItemJson);

		// 보유한 현재 리스트 갱신
		int index = 0;
		// The weapon inventory uses tab grid 0 and every other inventory type uses grid 1. That
		// grid is then re-selected with ItemMgr's MainTabIndex and its own TabIndex, so it redraws
		// without the sold items.
		if (InventoryControl.GetInstance().m_eInvenType == INVEN_TYPE.INVEN_WEAPON)
			index = 0;
		else
			index = 1;
		InventoryTabGrid gridTab = InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().TabGrid[index].GetComponent<InventoryTabGrid>();
		gridTab.SelectMainTab(GAME.GetInstance().ItemMgr.MainTabIndex, gridTab.TabIndex);

		InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().SetInvenCnt();

		// Closes every item-info and sell popup of the inventory after the sale.
		UnityEngine.Object.DestroyObject(InventoryControl.GetInstance().EquipItemInfo);
		UnityEngine.Object.DestroyObject(InventoryControl.GetInstance().InventoryItemInfo);
		UnityEngine.Object.DestroyObject(InventoryControl.GetInstance().GradeSellPopup);
		UnityEngine.Object.DestroyObject(InventoryControl.GetInstance().SellItemCntPopup);
		
		// The loaded reward object is parented under AnimateUI with zero local position and unit
		// scale before its data is set.
		GameObject prefab = (GameObject)ResManager.Instance.Load("UI/UI_AchievementReward");
		prefab.transform.parent			= AnimateUI.GetInstance().transform;
		prefab.transform.localPosition	= Vector3.zero;
		prefab.transform.localScale		= Vector3.one;

		SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", gameObject.transform);

		AchievementRewardControl kRewardControl = prefab.GetComponent<AchievementRewardControl>();
		// The popup is fed an Item built here: fixed item id, enchant grade 1, and a count equal
		// to the sell price. The other three arguments are passed as -1, -1 and 0.
		Item item		= new Item();
		item.nItemID	= 303000001;
		item.nEnchantGrade = 1;
		item.nItemCnt	= iAmount;
		kRewardControl.SetAchievementData(item, -1, -1, 0);
		
		InventoryControl.GetInstance().CharacterInfo.GetComponent<CharacterInfoControl>().InitCharacterInfo(INVEN_TYPE.MAX);
		InventoryControl.GetInstance().CheckActionTab(false);
	}

	/// <summary>
	/// Only the first entry of "getitem" is added, with bAddCount false. Any further entries in
	/// that array are not processed here.
	/// </summary>
	void ReceiveUseItem(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;
		
		JSONObject _kJsonObject = data.result;
		
		JSONObject addItemJson = _kJsonObject["getitem"];
		Item item = JsonAddItem(addItemJson[0], false);
		
		JSONObject kDeleteItemJson = _kJsonObject["deletedlist"];
		JsonDeleteItem(kDeleteItemJson);
		
		// 보유한 현재 리스트 갱신
		InventoryTabGrid gridTab = InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().TabGrid[0].GetComponent<InventoryTabGrid>();
		gridTab.SelectTab(1);
		UnityEngine.Object.DestroyObject(InventoryControl.GetInstance().EquipItemInfo);
		UnityEngine.Object.DestroyObject(InventoryControl.GetInstance().InventoryItemInfo);
		
		// The new info panel is stored back into InventoryControl.EquipItemInfo, so the next
		// Destroy call on that field removes this panel.
		GameObject prefab = (GameObject)ResManager.Instance.Load("UI/UI_EquipItemInfo");
		prefab.transform.parent = InventoryControl.GetInstance().Equip.transform;
		prefab.transform.localScale = Vector3.one;
		prefab.transform.localPosition = Vector3.zero;
		InventoryControl.GetInstance().EquipItemInfo = prefab;
		
		EquipItemInfo info = prefab.GetComponent<EquipItemInfo>();
		info.InitCreateItem(item);
		
	}
		
	/// <summary>
	/// soulequip_id_list is optional; when it is absent, skillList stays empty. cid, soulparts_ea
	/// and slot_num are read with the Opt getters, and the other fields with Get. The activation
	/// flag comes from level: level 0 gives false, level 3 gives true. _nClassType defaults to 0
	/// when the caller gives none.
	/// </summary>
	public Soul GetJsonSkillSoulInfo(JSONObject json, int _nClassType = 0)
	{
		List<int> skillList = new List<int>();
		JSONObject soulIDJson = json["soulequip_id_list"];
		if (soulIDJson) {
			for (int i = 0; i < soulIDJson.Count; i++)
			{
				skillList.Add(soulIDJson[i].i);
			}
		}

		Soul soulInfo = new Soul();
		soulInfo.InitSkillSoul(
			json.OptLong("cid"),
			json.GetInt("soulid"),
			json.GetInt("soulseq"),
			json.OptInt("soulparts_ea"),
			json.GetInt("level"),
			json.GetInt("grade"),
			json.GetInt("starlevel"),
			json.GetInt("special_buffid1"),
			json.GetInt("special_buffid2"),
			json.GetInt("special_buffid3"),
			json.OptInt("slot_num"),
			(json.GetInt("level") > 0),
			skillList,
			_nClassType);

		return soulInfo;
	}

	/// <summary>
	/// Unlike the skill soul parser, every field here is read with Get, including cid, and
	/// class_type comes from the JSON rather than from the caller.
	/// </summary>
	public Soul GetJsonSubSoulInfo(JSONObject json)
	{
		Soul soulInfo = new Soul();
		soulInfo.InitSubSoul(
			json.GetLong("cid"),
			json.GetInt("soulid"),
			json.GetInt("soulseq"),
			json.GetInt("class_type"),
			json.GetInt("level"),
			json.GetInt("slot_num")
		);
		return soulInfo;
	}

	/// <summary>
	/// Arguments are matched to SetAccountInfo by position only. Most are ints, so swapping two
	/// keys still compiles but stores values in the wrong fields. The keys "honorpoint" and
	/// "honor_point" are distinct fields with separate parameters.
	/// </summary>
	public void JsonSetAccountInfo(JSONObject _kJsonObject, bool bLogin = false)
	{
		JSONObject json = _kJsonObject;

		GAME.GetInstance().accountInfo.SetAccountInfo(
		// 계정 변수 관련
			json.GetInt("cash"),				// nCash,
			json.GetInt("gold"),				// nGold,
			json.GetInt("honorpoint"),			// nHonorPoint
			json.GetInt("stone"),				// nEnchantStone
			json.GetInt("characterslot"),		// iMaxCharCreateCount
			json.GetInt("charactercount"),		// iCreateCharCount	
			json.GetInt("key"),					// iKeyFillCount
			json.GetInt("keyfillmax"),			// iKeyFillMax
			json.GetInt("keyremainchargesec"),	// iKeyRemainChargeSec
			json.GetInt("ticket"),				// iTickFillCount
			json.GetInt("ticketfillmax"),		// iTickFillMax
			json.GetInt("ticketremainchargesec"),// iTickRemainChargeSec
			json.GetInt("servertime"),			// iServerTime
			json.GetInt("medal"),				// iEnchantGold
			json.GetInt("laststageid"),			// iStageID
			json.Get("vipinfo"),				// Vip Info
			json.GetInt("contribution_point"),	// iRaidCoin
			json.GetInt("honor_point"),			// iPvpCoin
			json.GetInt("partydungeon_point"),	// iPartyDungeonPoint
			json.GetInt("combat_point"),		// iCombatPoint
			json.GetInt("blackmarket_point"),   // 블랙마켓 포인트
			json.GetInt("overlord_point"),      // 군단전 포인트
			json.GetInt("expedition_point"),	// OX원정대 포인트
			json.GetString("accountname"),		// accountname
			json.GetString("countrycode"),		// countryCode
			json.GetString("friend_pvp_flag"),	// friendPvpFlag
			bLogin								// login
		);
		// 유저 ID 지정
		GAME.SetUserAID(GAME.CurrentAID);
			
		//상단바 포인트 갱신
		if (AnimateUI.GetInstance() != null && AnimateUI.GetInstance().HomeUpperBtn != null && AnimateUI.GetInstance().HomeUpperBtn.bIsMenu()) // 상단바
		{
 			// The top bar is only updated when AnimateUI exists, HomeUpperBtn is set and bIsMenu()
 			// is true. Both the "Contribution" and "DonationPoint" labels are fed
 			// nContributionPoint.
 			AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Gold", GAME.GetInstance().accountInfo.nGold);
  			AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Cash", GAME.GetInstance().accountInfo.nCash);
  			AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("HonorPoint", GAME.GetInstance().accountInfo.nHonorPoint);
			AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Expedition", GAME.GetInstance().accountInfo.ExpeditionPoint);
 			AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("LOM", GAME.GetInstance().accountInfo.LOMPoint);
			AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Contribution", GAME.GetInstance().accountInfo.nContributionPoint);
			AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("CombatPoint", GAME.GetInstance().accountInfo.nCombatPoint);
			AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("PartyPoint", GAME.GetInstance().accountInfo.nPartyDungeonPoint);
			AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("DonationPoint", GAME.GetInstance().accountInfo.nContributionPoint);
		}

		// With bLogin true, as SetCharacterBaseInfo passes it, the key timer is not restarted
		// here.
		if (!bLogin && AnimateUI.GetInstance() != null)
		{
			AnimateUI.GetInstance().SetKeyTimer();
		}
	}
	/*
	 * 캐릭터 정보 JSON 파싱
	 */
	public void JsonSetCharacterInfo(JSONObject json)
	{
		// Only the character whose nCID equals missionChecker.EngageCID takes values from the JSON
		// and is flagged "Y".
		int charCount = GAME.GetInstance().accountInfo.stCharInfo.Count;
		for (int i = 0; i < charCount; ++i)
		{
			//cur character info
			if(GAME.GetInstance().accountInfo.stCharInfo[i].nCID == GAME.GetInstance().missionChecker.EngageCID)
			{
				// The selected index is set before getSelectedCharacterInfo() is called, so that
				// call returns entry i. Reversing the two lines would write the JSON into the
				// previously selected character.
				GAME.GetInstance().accountInfo.nSelectedCharIndex = i;
				
				GAME.GetInstance().getSelectedCharacterInfo().SetCharacterInfo(
				json.GetLong("cid"),
				json.GetInt("level"),
				json.GetInt("Class"),
				json.GetInt("passivesoulexp"),
				json.GetLong("exp"),
				"Y",
				false);
			}
			else if(GAME.GetInstance().accountInfo.stCharInfo[i].nCID != GAME.GetInstance().missionChecker.EngageCID)
			{
				// Every other character keeps its own cid, level, class, skill exp and exp, since
				// the reply carries only the engaged character, and is marked "N".
				GAME.GetInstance().accountInfo.stCharInfo[i].SetCharacterInfo(
					GAME.GetInstance().accountInfo.stCharInfo[i].nCID,
					GAME.GetInstance().accountInfo.stCharInfo[i].nLevel,
					GAME.GetInstance().accountInfo.stCharInfo[i].nClassType,
					GAME.GetInstance().accountInfo.stCharInfo[i].nSkillExp,
					GAME.GetInstance().accountInfo.stCharInfo[i].nExp,
					"N",
					false);
			}
		}

		
	}

	/// <summary>
	/// All additions run between BeginSoulUpdate and EndSoulUpdate. Afterwards, every returned Item
	/// whose id maps to the soul-equip list type gets nItemCnt set to 1, and orb items are
	/// re-sorted once at the end rather than per item.
	/// </summary>
	public List<Item> SetJsonAddItem(JSONObject _kAddItemJson, string _kFuncName, bool bAddCount = false, bool bGetItem = true)
	{
		List<Item> itemList = new List<Item>();
		GAME.GetInstance().SoulMgr.BeginSoulUpdate();

		for (int i = 0; i < _kAddItemJson.Count; ++i)
		{
			Item item = JsonAddItem(_kAddItemJson[i], bAddCount, bGetItem);
			itemList.Add(item);
		}
		
		GAME.GetInstance().SoulMgr.EndSoulUpdate();

		for (int i = 0; i < itemList.Count; i++)
		{
			E_ITEM_LIST_TYPE eListType = GAME.GetInstance().ItemMgr.GetItemListType(itemList[i].nItemID);
			if (eListType == E_ITEM_LIST_TYPE.E_ITEM_LIST_SOUL_EQUIP)
			{
				itemList[i].nItemCnt = 1;
			}
		}
		
		GAME.GetInstance().ItemMgr.CheckOrbItemSorting();
		return itemList;
	}

	/// <summary>
	/// Delegates to GAME.AddItem with bAddCount, and returns the Item it produces.
	/// </summary>
	public Item JsonAddItem(JSONObject _kAddItemJson, bool bAddCount = false, bool bGetItem = true)
	{
		Item item = GAME.AddItem(_kAddItemJson, bAddCount);
		return item;
	}

	/// <summary>
	/// For each entry, itemid selects the item list type and itemseq locates the item in it. itemea
	/// is the remaining count, not an amount to subtract: itemea 3 sets the stack to 3, while
	/// itemea 0 or less deletes the item.
	/// </summary>
	private void JsonDeleteItem(JSONObject _kDeleteItemJson)
	{
		for (int i = 0; i < _kDeleteItemJson.Count; ++i)
		{
			int nSeq		= _kDeleteItemJson[i]["itemseq"].i;
			int nID			= _kDeleteItemJson[i]["itemid"].i;
			int nItemCnt	= _kDeleteItemJson[i]["itemea"].i;
			
			E_ITEM_LIST_TYPE eListType = GAME.GetInstance().ItemMgr.GetItemListType(nID);
			if (nItemCnt > 0)
			{
				Item item = GAME.GetInstance().ItemMgr.GetItemToSeq(eListType, nSeq);
				item.nItemCnt = nItemCnt;
			}
			else
			{
				GAME.GetInstance().ItemMgr.DeleteItem(eListType, nSeq);
			}
		}
	}

	#region Create-User
	void OnCreateAccountError(HTTP.ERRORCODE errorCode)
	{
	}
	#endregion

	#region Login

	/// <summary>
	/// The numeric resultcode is cast to HTTP.ERRORCODE. Only HTTP_ERRORCODE_NONE continues: it
	/// first requests the character base info and then starts level loading. Every other code is
	/// ignored.
	/// </summary>
	void ReceiveLoginRes(JSONObject json)
	{
		JSONObject kResultCode = json ["resultcode"];
		HTTP.ERRORCODE errorCode = (HTTP.ERRORCODE)kResultCode.i;

		switch( errorCode )
		{
			case HTTP.ERRORCODE.HTTP_ERRORCODE_NONE:			//! 에러 없음.
				{
					GetInstance().RequestCharBaseInfo();

					GAME.GetInstance().StartLoadLevel();
				}
				break;
			default:
				{
				} break;
		};
	}
	#endregion

	#region RequestCharacter

	/// <summary>
	/// A non-NONE result returns without any further handling. The "refresh_account" operation
	/// closes the indicator at once, and this reply follows a shorter path that stops before the
	/// event, tutorial and scene-loading steps.
	/// </summary>
	void SetCharacterBaseInfo(WebRequest data)
	{
		if (data.resultcode != HTTP.ERRORCODE.HTTP_ERRORCODE_NONE)
		{
			return;
		}

		JSONObject json = data.result;
		if (json.GetString("operation").Equals("refresh_account"))
		{
			GAME.GetInstance().CloseIndicator(true);
		}

		JSONObject accountObj	= json ["account"];
		JSONObject characterObj = json ["characterlist"];
		JSONObject charInvenObj	= json ["characterinven"];
		JSONObject accountInven = json ["accountinven"];
		
		GAME.GetInstance().m_ILoginCount = accountObj.OptInt("login_day");

		GAME.SetUserAID(accountObj.GetLong("aid"));
		
		// Guild info is requested only when "guildstate" is "Y" and bHaveGuild was false. The flag
		// is set first, so a later reply with the same state does not request again. Any other
		// state resets the guild buff info and clears the flag.
		if (accountObj.OptString("guildstate") == "Y")
		{
			if (GAME.GetInstance().guildInfo.bHaveGuild == false)
			{
				GAME.GetInstance().guildInfo.bHaveGuild = true;
				GetInstance().OnReqGuildInfo(string.Empty);
			}
		}
		else
		{
			//유저 기본정보는 킬때 무조건 한번만 읽으니까 꺼질때 초기화 시키자
			GAME.GetInstance().accountInfo.SetGuildBuffInfo();
			GAME.GetInstance().guildInfo.bHaveGuild = false;
		}
		
		// bLogin true here keeps JsonSetAccountInfo from restarting the key timer.
		// expedition_point is then written again directly from the account object.
		JsonSetAccountInfo(accountObj, true);	// 계정정보 파싱
		GAME.GetInstance().missionChecker.LastClearStageID = json.OptInt("lastclearstage");
        GAME.GetInstance().accountInfo.ExpeditionPoint = accountObj.GetInt("expedition_point");		// OX원정대 포인트 가져옴
		// The local start time is taken in UTC, and the server time string is combined with the
		// request's round trip time.
		GAME.GetInstance().GameStartTime = DateTime.UtcNow;
		GAME.GetInstance().SetServerLocalTime(json.OptString("time_string"), data.roundTime);

		//Soul List For Class + CID 값으로 파싱
		JSONObject skillSoulLists = json.Get("soul_list");
		// Both dictionaries map a character id to its soul lists. Dictionary.Add throws on a
		// duplicate cid, and the lookups below throw KeyNotFoundException for a character missing
		// from soul_list.
		Dictionary<long, JSONObject> ActiveSoulLists = new Dictionary<long, JSONObject>();
		for (int i = 0; i < skillSoulLists.Count; ++i) {
			ActiveSoulLists.Add(skillSoulLists[i].GetLong("cid"), skillSoulLists[i].Get("active_soul_list"));
		}
		Dictionary<long, JSONObject> PassiveSoulLists = new Dictionary<long, JSONObject>();
		for (int i = 0; i < skillSoulLists.Count; ++i) {
			PassiveSoulLists.Add(skillSoulLists[i].GetLong("cid"), skillSoulLists[i].Get("passive_soul_list"));
		}

		//캐릭터 정보 리스트
		int characterCount = characterObj.Count;
		
		// Both dictionaries are keyed by the character's position i in characterlist, not by cid.
		// Clearing them first lets the Add calls below succeed on a repeated load.
		GAME.GetInstance().SoulMgr.SkillSoulDic.Clear();
		GAME.GetInstance().SoulMgr.SubSoulDic.Clear();
		
		for (int i = 0; i < characterCount; ++i)
		{
			stCharacterInfo kCharInfo = new stCharacterInfo();
			
			//저장된 캐릭터 기본정보
			kCharInfo.SetCharacterInfo(characterObj[i].GetLong("cid"), characterObj[i].GetInt("level"), characterObj[i].GetInt("Class"), characterObj[i].GetInt("passivesoulexp"), characterObj[i].GetLong("exp"), characterObj[i].GetString("equipflag"), true);

			// A character with equipflag "Y" becomes the selected and engaged one. If several have
			// it, the last one wins; if none do, the earlier values stay.
			if(characterObj[i].GetString("equipflag") == "Y")
			{
				GAME.GetInstance().accountInfo.nSelectedCharIndex = i;
				GAME.GetInstance().missionChecker.EngageCID = characterObj[i].GetLong("cid");
			}
			
			kCharInfo.nPassiveSlotCount	= characterObj[i].GetInt("passiveslot");
			kCharInfo.nActiveSlotCount	= characterObj[i].GetInt("activeslot");

			// 착용 아이템 리스트
			JSONObject equipObj = characterObj[i]["equiplist"];
			for (int j = 0; j < equipObj.Count; ++j)
			{
				Item item = Item.FromJson(equipObj[j]);
				kCharInfo.stItemList.Add(item);
			}

			// 착용 중인 스킬 소울 리스트
			JSONObject equipSkillSoulObj = characterObj[i]["equip_active_soul"];
			// Each equipped skill soul has its cool time adjusted through SetReduceCoolTime by ref
			// before it is stored. Both dictionaries are keyed by nSoulSeq, so a repeated soulseq
			// throws.
			for (int j = 0; j < equipSkillSoulObj.Count; ++j)
			{
				Soul item = GetJsonSkillSoulInfo(equipSkillSoulObj[j], kCharInfo.nClassType);
				GAME.GetInstance().SoulMgr.SetReduceCoolTime(ref item, kCharInfo.nClassType);
				kCharInfo.EquipSkillSoulDic.Add(item.nSoulSeq, item);
				kCharInfo.EquipSlotIndexDic.Add(item.nSoulSeq, item.nEquipSlot);
			}

			// 착용 중인 서브 소울 리스트
			JSONObject equipSubSoulObj = characterObj[i]["equip_passive_soul"];
			for (int j = 0; j < equipSubSoulObj.Count; ++j)
			{
				Soul item = GetJsonSubSoulInfo(equipSubSoulObj[j]);
				kCharInfo.EquipSubSoulDic.Add(item.nSoulSeq, item);
			}

			// 스킬 소울, 서브 소울 정보 Json
			JSONObject skillSoulObj = ActiveSoulLists[kCharInfo.nCID];
			JSONObject subSoulObj	= PassiveSoulLists[kCharInfo.nCID];

			//스킬 장비 LIST = > GAMEManager로
			List<Soul> skillSoulEquipList = new List<Soul>();
			for (int j = 0; j < skillSoulObj.Count; ++j)
			{
				Soul item = new Soul();
				item = GetJsonSkillSoulInfo(skillSoulObj[j], kCharInfo.nClassType);
				skillSoulEquipList.Add(item);
			}

			// The list for index i is stored before CheckActivateSkillSoul(i) is called, so the
			// check sees this character's souls.
			GAME.GetInstance().SoulMgr.SkillSoulDic.Add(i, skillSoulEquipList);

			GAME.GetInstance().SoulMgr.CheckActivateSkillSoul(i);

			//서브 장비 LIST = > GAMEManager로
			List<Soul> subSoulEquipList = new List<Soul>();
			for (int j = 0; j < subSoulObj.Count; ++j)
			{
				Soul item = new Soul();
				item = GetJsonSubSoulInfo(subSoulObj[j]);
				subSoulEquipList.Add(item);
			}
			GAME.GetInstance().SoulMgr.SubSoulDic.Add(i, subSoulEquipList);
			
			// SoulEquipItemDic is cleared and refilled from the same top-level list on every pass
			// of the character loop, keyed by item id.
			JSONObject soulEquipItemList = json["soul_equip_item_list"];
			GAME.GetInstance().SoulMgr.SoulEquipItemDic.Clear();
			for (int j = 0; j < soulEquipItemList.Count; ++j)
			{
				
				Item kItem = Item.FromJsonSoulEquip(soulEquipItemList[j]);
				GAME.GetInstance().SoulMgr.SoulEquipItemDic.Add(kItem.nItemID, kItem);
			}
			GAME.GetInstance().SoulMgr.CreateCount = json.GetInt("ruby_make_count");
			// Class 1 reports CHAR1_LEVEL and class 2 reports CHAR2_LEVEL with the character's
			// level. Other classes report nothing.
			if (kCharInfo.nClassType == 1)
			{
				// 팔라딘 레벨 달성도 ( SOCIAL )
				SocialAchievementManager.Report( SocialAchievementManager.AchievementType.CHAR1_LEVEL, kCharInfo.nLevel );
			}
			else if (kCharInfo.nClassType == 2)
			{
				// 다크 나이트 레벨 달성도 ( SOCIAL )
				SocialAchievementManager.Report( SocialAchievementManager.AchievementType.CHAR2_LEVEL, kCharInfo.nLevel );
			}
			
			// equip_ultimate is optional; its presence is checked by key before it is read.
			if(characterObj[i].keys.Contains("equip_ultimate"))
			{
				JSONObject equipGodWeaponObj = characterObj[i]["equip_ultimate"];
			
				for (int j = 0; j < equipGodWeaponObj.Count; ++j)
				{
					var GodWeapon = GetGodWeaponItem(equipGodWeaponObj[j]);
					kCharInfo.stGodWeaponList.Add(GodWeapon);
				}
			}
			
			//캐릭터 부가정보 SET
			GAME.GetInstance().accountInfo.stCharInfo.Add(kCharInfo);

			// 네트워크 파트
			NetClient kClient = NetClient.GetInstance();
		}
		
		// Both inventories are added after all characters are built, with bAddCount and bGetItem
		// false.
		GetInstance().SetJsonAddItem(charInvenObj, "SetCharacterBase-CharInven", false, false);
		GetInstance().SetJsonAddItem(accountInven, "SetCharacterBase-AccountInven", false, false);
		
		// charactergroup is read by index as longs and appended to SelectedCharList.
		JSONObject char_groupObj = json ["charactergroup"];
		for (int i = 0; i < char_groupObj.Count; ++i)
		{
			GAME.GetInstance().accountInfo.SelectedCharList.Add( char_groupObj.GetLong(i) );
		}

		string action = json.GetString("operation");
		
		// If the selector is open, it is reinitialised, marked changed and closed. If it exists
		// but is hidden, a character explanation popup is created, and the selector is activated
		// only around reading nBuyCharType and hidden again afterwards. If m_CharSelector is null,
		// neither branch runs, and the method returns either way.
		if (action == "refresh_account")
		{
			if(AnimateUI.GetInstance().m_CharSelector && AnimateUI.GetInstance().m_CharSelector.activeSelf)
			{
				AnimateUI.GetInstance().m_CharSelector.SetActive(true);
				AnimateUI.GetInstance().m_CharSelector.GetComponent<UICharSelector>().SetOpenInfo();
				AnimateUI.GetInstance().m_CharSelector.GetComponent<UICharSelector>().IsChanged = true;
				AnimateUI.GetInstance().m_CharSelector.GetComponent<UICharSelector>().OnClickClose();
			}
			else if(AnimateUI.GetInstance().m_CharSelector && !AnimateUI.GetInstance().m_CharSelector.activeSelf)
			{
				GameObject prefab = (GameObject)ResManager.Instance.Load("UI/UI_CharExplain");
				prefab.transform.parent			= AnimateUI.GetInstance().transform;
				prefab.transform.localScale		= Vector3.one;
				prefab.transform.localPosition	= Vector3.zero;
				
				AnimateUI.GetInstance().m_CharSelector.SetActive(true);
				prefab.GetComponent<UICharExplain>().SetExplain(AnimateUI.GetInstance().m_CharSelector.GetComponent<UICharSelector>().nBuyCharType);
				AnimateUI.GetInstance().m_CharSelector.SetActive(false);
			}
			
			return;
		}
		// The remaining steps run only on the full load, not on refresh_account.
		GAME.GetInstance().accountInfo.UpdateVipObtainedRewards(json["vip_reward_list"]);
		ReceiveDailyEvent(json["my_daily_event"], json["event_daily_list"], json.GetInt("daily_check_ruby_price"));
		ReceivePackageInfo(json["packagelist"]);
		GAME.GetInstance().kFirstBuyList = json["firstpay_reward_list"];
		GachaTraits.UpdateGachaState(json["gacha_info"], DateTime.UtcNow);

		JSONObject kShopItemList = json["shopitemlist"];
		// The quick-buy info is set only when "shopitemlist" is present and is an array.
		if (kShopItemList != null && kShopItemList.IsArray)
			GAME.GetInstance().SetQuickBuyInfo(kShopItemList.list);

		GAME.GetInstance().bInSevendayEvent = json.GetInt("event_7day_flag") == 1 ? true : false;

		// tutorial 0 leaves m_bTutorial false and parses tutorial_info. Any other value marks the
		// tutorial done, sets the passive tutorial step to 999999 and applies the condition
		// tutorials from the active list.
		GAME.GetInstance().m_bTutorial = accountObj["tutorial"].i == 0 ? false:true;
		if(!GAME.GetInstance().m_bTutorial)
		{
			SetJsonTutorialInfo(json["tutorial_info"],true);
		}
		else
		{
			GAME.GetInstance().m_iPassiveTutorialStep = 999999;
			TutorialManager.GetInstance().SetConditionTutorial(TutorialManager.GetInstance().m_ActiveTutorialList);
		}
		
		GetInstance().RequestChatBlockList(GAME.CurrentAID);

		int nCurCharLevel = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
		// A character below level 2 goes to the Play_Tutorial scene when the "PlayTutorial" pref
		// key is missing or DirectPlayTutorialCutScene is set, and the return skips normal scene
		// routing. For example, a level 1 character on a fresh install enters the tutorial, while
		// a level 1 character with the key set goes on below.
		if (nCurCharLevel < 2)
		{
			if (!PlayerPrefs.HasKey("PlayTutorial") || GAME.GetInstance().DirectPlayTutorialCutScene)
			{
				GAME.GetInstance().playMode = PLAY_MODE.TUTORIAL;
				GAME.GetInstance().playSubMode = PLAY_SUB_MODE.TUTORIAL;
				GAME.GetInstance().LoadSceneName = "Play_Tutorial";
				NetClient.GetInstance().bMatching = false;

				GAME.GetInstance().StartLoadLevel();
				return;
			}
		}

		// From the INVEN or SOUL screens the "Loading" scene is loaded directly. Otherwise,
		// StageID 0 clears LoadSceneName and matching before LoadLevel, a positive StageID just
		// calls LoadLevel, and a negative StageID loads nothing.
		if (GAME.GetInstance().UIID == UI_ID.INVEN || GAME.GetInstance().UIID == UI_ID.SOUL)
		{
			Application.LoadLevel("Loading");
		}
		else
		{
			if (GAME.GetInstance().StageID == 0)
			{
				GAME.GetInstance().LoadSceneName = string.Empty;
				
				NetClient.GetInstance().bMatching = false;
				GAME.GetInstance().LoadLevel();
			}
			else if (GAME.GetInstance().StageID > 0)
			{
				GAME.GetInstance().LoadLevel();
			}
		}
	}

	/// <summary>
	/// The daily event object is always passed on. The event list replaces m_kEventDailyList only
	/// when it is not null, so a reply without it keeps the previous list, and the ruby price is
	/// always overwritten.
	/// </summary>
	void ReceiveDailyEvent(JSONObject _kDailyEvent, JSONObject _kDailyList, int _iRubyPrice)
	{
		/*
		 * 데일리 버튼 파싱시 NULL체크가 없어서 NULL인 경우 게임이 튕겼음.
		 * NULL 체크 문을 넣어 해결
		 */
		GAME.GetInstance().SetDailyEventInfo(_kDailyEvent);

		var kEventDailyList = _kDailyList;
		if (kEventDailyList != null)
			GAME.GetInstance().m_kEventDailyList = kEventDailyList;

		GAME.GetInstance().nDailyNeedRubyCnt = _iRubyPrice;
	}

	/// <summary>
	/// A null package list leaves the stored m_pobingPackageList unchanged.
	/// </summary>
	private void ReceivePackageInfo(JSONObject _obj)
	{
		if (_obj != null)
			GAME.GetInstance().m_pobingPackageList = _obj;
	}

	/// <summary>
	/// After a date change this resets the login day, daily events, all events and PVP open times.
	/// When AnimateUI exists, it also drops its achievement list and both package shop lists. It
	/// then asks for new flags with the account id, the chat channel, 0, GAME's minimum time and
	/// true.
	/// </summary>
	private void ReceiveRefreshDate(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;

		JSONObject json = data.result;

		GAME.GetInstance().m_ILoginCount = json.GetInt("login_day");
		ReceiveDailyEvent(json["my_daily_event"], json["event_daily_list"], json.GetInt("daily_check_ruby_price"));
		GAME.GetInstance().ClearAllEvent();

		GAME.GetInstance().PvpOpenTime.Clear();

		if (AnimateUI.GetInstance() != null)
		{
			AnimateUI.GetInstance().AchiveList = null;

			AnimateUI.GetInstance().CheapPackageShopList.Clear();
			AnimateUI.GetInstance().PackageShopList.Clear();
		}

		OnRequestRefreshNewFlag(GAME.GetInstance().accountInfo.accountID, NetClient.GetInstance().chatChannelID,
							0, GAME.GetInstance().GetMinTime(), true);
	}
	#endregion
}
