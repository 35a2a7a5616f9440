/*
 * Handles server replies for ultimate weapons and their orbs, the treasure shop, party dungeon
 * clears and sweeps, and first-purchase events. Each handler first passes the reply to
 * HttpErrorManager.CheckErrorAndFinishUI and returns if that reports an error. Weapon replies are
 * parsed by GetGodWeaponItem, which calls GetGodWeaponOrbItem for each socketed orb. The parsed
 * weapon then goes into the selected character's stGodWeaponList, the AnimateUI weapon panel is
 * refreshed, and a WarpointShow popup shows warpoint before and after CalCharWarpoint. The shop
 * and party handlers store the reply on GAME or NetClient, then open or refresh an AnimateUI panel
 * or send a follow-up request.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

public partial class UINetManager : MonoBehaviour
{
	#region God Weapon

	//Response CS_REQ_ULTIMATE_UNLOCK
	private void ReceiveUltimateUnlock(WebRequest data)
	{
		// If CheckErrorAndFinishUI returns true, the handler stops here, so nothing below touches
		// character data or the UI.
		if(HttpErrorManager.CheckErrorAndFinishUI(data)) return;

		JSONObject result = data.result;
		GodWeaponItem kGodWeaponItem = GetGodWeaponItem(result["ultimate_info"]);
		// The unlocked weapon is appended with no DeleteEquipGodWeapon call first. The enchant and
		// orb handlers below do make that call before adding.
		GAME.GetInstance().getSelectedCharacterInfo().stGodWeaponList.Add(kGodWeaponItem);

		/// 궁극기 해금 연출
		if(AnimateUI.GetInstance().m_kGodWeapon != null)
		{
			GameObject kObj = (GameObject)(ResManager.Instance.Load("Effect/EF_UI_GodWeapon_Lvup_Finish"));
			// The effect is parented to m_kGodWeapon, so it is only shown while the weapon panel
			// is open.
			kObj.transform.parent = AnimateUI.GetInstance().m_kGodWeapon.transform;
			kObj.transform.localPosition = Vector3.zero;
			kObj.transform.localScale = Vector3.one;

			// Passing the base item ID, not the item ID, is the same pattern every handler in this
			// region follows when refreshing the panel.
			AnimateUI.GetInstance().m_kGodWeapon.GetComponent<GodWeapon>().SetWeaponInfo(kGodWeaponItem.m_iBaseItemID);
		}

		// CharWarpoint is indexed by class type minus one, so class type 1 reads index 0. This
		// read must come before CalCharWarpoint, which recalculates the array. Reading after it
		// would make before equal after.
		int iWPbefore = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1];

		GAME.GetInstance().GetComponent<CharStatManager>().CalCharWarpoint();

		int iWPafter = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1];

		//궁극기 해금 후 전투력 상승폭과 전투력을 표시해 줄 WarpointShow 출력
		GameObject kWarpUI = (GameObject)ResManager.Instance.Load("UI/UI_WarpointShow");
		// The popup is parented to the AnimateUI root, not the weapon panel, so this part runs
		// even when m_kGodWeapon is null.
		kWarpUI.transform.parent = AnimateUI.GetInstance().transform;
		kWarpUI.transform.localPosition = new Vector3(0,133,0);
		kWarpUI.transform.localScale = Vector3.one;

		// Both lists are passed empty, so InitData receives only the two warpoint values.
		List<string> kOptionNameList =new List<string>();
		List<string> kOptionValueList =new List<string>();

        kWarpUI.GetComponent<WarpointShow>().InitData(iWPbefore, iWPafter, kOptionNameList, kOptionValueList);

		/// 궁극기 해금 사운드
		SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_GODWEAPON_UNSEAL", gameObject.transform);
	}

	// 궁극기 생성
	public GodWeaponItem GetGodWeaponItem(JSONObject kGodWeaponJson)
	{
		// Builds a fresh item from the JSON alone. No local state is read except the item tables,
		// so the caller decides how it replaces an existing entry.
		GodWeaponItem kGodWeaponItem = new GodWeaponItem();

		// json 파싱.
		kGodWeaponItem.m_iUltimateSeq 	= kGodWeaponJson.GetInt("ultimate_inven_seq");
		kGodWeaponItem.m_iAID 			= kGodWeaponJson.GetLong("aid");
		kGodWeaponItem.m_iCID 			= kGodWeaponJson.GetLong("cid");
		kGodWeaponItem.m_iClassType	 	= kGodWeaponJson.GetInt("class_type");
		kGodWeaponItem.m_iItemID	 	= kGodWeaponJson.GetInt("item_id");
		kGodWeaponItem.m_iLevel	 		= kGodWeaponJson.GetInt("level");
		kGodWeaponItem.m_iStep	 		= kGodWeaponJson.GetInt("step");
		// Only the exact string "Y" counts as equipped. "N", "y" or an empty value all give false.
		kGodWeaponItem.m_bEquipFlag	 	= (kGodWeaponJson.GetString("equipflag") == "Y") ? true : false;

		// The item ID must be a key in ITEM_ULTIMATE_Dic. The first column of that row, converted
		// with SafeConvert, becomes the base item ID used for panel refreshes.
		kGodWeaponItem.m_iBaseItemID = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[kGodWeaponItem.m_iItemID][0]);

		// 궁극기 스텟 리스트
		JSONObject kGodWeaponOption = kGodWeaponJson.Get("option_list");

		// Each option_list entry becomes one GodWeaponOption. An empty array adds nothing.
		for(int i = 0; i < kGodWeaponOption.Count; i++)
		{
			GodWeaponOption kOption = new GodWeaponOption();

			kOption.m_szOptionType	= kGodWeaponOption[i].GetString("optiontype");
			kOption.m_iOptionValue	= kGodWeaponOption[i].GetInt("option_value");

			kGodWeaponItem.m_kOptionInfo.Add(kOption);
		}

		// 오브리스트
		JSONObject kGodWeaponOrb = kGodWeaponJson.Get("orb_slot");

		for(int i = 0; i < kGodWeaponOrb.Count; i++)
		{
			// Orbs are appended in the order the server sends them. The sort after the loop
			// reorders them, so the JSON order does not matter.
			GodWeaponOrbItem kOrb = GetGodWeaponOrbItem(kGodWeaponOrb[i]);

			// 궁극기쪽 리스트에 오브 추가
			kGodWeaponItem.m_kOrbList.Add(kOrb);
		}

		// 오브 슬롯 순서대로 정렬
		kGodWeaponItem.SortOrbItem();

		return kGodWeaponItem;
	}

	// 오브 생성
	private GodWeaponOrbItem GetGodWeaponOrbItem(JSONObject kOrbJson)
	{
		// Mirrors the weapon parser. The orb's options sit under "orb_option" instead of
		// "option_list", but each entry uses the same "optiontype" and "option_value" keys.
		GodWeaponOrbItem kOrb = new GodWeaponOrbItem();

		kOrb.m_iOrbInvenSeq 	= kOrbJson.GetInt("orb_inven_seq");
		kOrb.m_iAID 			= kOrbJson.GetLong("aid");
		kOrb.m_iOrbID 			= kOrbJson.GetInt("orb_id");
		kOrb.m_iExp 			= kOrbJson.GetInt("exp");
		// This sequence ties the orb to the weapon it is socketed in.
		kOrb.m_iUltimateSeq 	= kOrbJson.GetInt("ultimate_inven_seq");
		kOrb.m_iSlotNum 		= kOrbJson.GetInt("slot_num");

		// The orb ID must be a key in ITEM_ORB_Dic. Column 8 of that row is stored as the orb
		// type.
		kOrb.m_iOrbType		= CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_ORB_Dic[kOrb.m_iOrbID][8]);

		// orb 스텟
		JSONObject kOrbOption = kOrbJson.Get("orb_option");

		for(int i = 0; i < kOrbOption.Count; i++)
		{
			GodWeaponOption kOption = new GodWeaponOption();

			kOption.m_szOptionType	= kOrbOption[i].GetString("optiontype");
			kOption.m_iOptionValue	= kOrbOption[i].GetInt("option_value");

			kOrb.m_kOptionList.Add(kOption);
		}

		return kOrb;
	}

	// 궁극기 장착
	private void ReceiveUltimateEquip(WebRequest data)
	{
		if(HttpErrorManager.CheckErrorAndFinishUI(data)) return;

		JSONObject result = data.result;

		// Both values are weapon inventory sequences, read as integers through .i.
		int iLastItemSeq = result["before_equip"].i;
		int iItemSeq = result["after_equip"].i;

		// 이전에 장착되어 있던 아이템 장착 해제
		GodWeaponItem kGodWeaponItem = GAME.GetInstance().getSelectedCharacterInfo().GetGodWeaponToSeq(iLastItemSeq);

		// GetGodWeaponToSeq returns null when no local weapon has the sequence, for example when
		// nothing was equipped before. The unequip step is then skipped.
		if(kGodWeaponItem != null)
		{
			kGodWeaponItem.m_bEquipFlag = false;
		}

		// 장착할 아이템 장착
		GodWeaponItem kGodEquipItem = GAME.GetInstance().getSelectedCharacterInfo().GetGodWeaponToSeq(iItemSeq);

		// The same null guard applies to the new weapon. When it is null, the model change and
		// panel refresh below are skipped as well.
		if(kGodEquipItem != null)
		{
			kGodEquipItem.m_bEquipFlag = true;
		}

		// 장착중인 모델 변경
		if(kGodEquipItem != null)
			AnimateUI.GetInstance().ChangeGodWeapon(kGodEquipItem.m_iItemID);

		// 궁극기 정보 셋팅
		if(kGodEquipItem != null && AnimateUI.GetInstance().m_kGodWeapon != null)
		{
			AnimateUI.GetInstance().m_kGodWeapon.GetComponent<GodWeapon>().SetWeaponInfo(kGodEquipItem.m_iBaseItemID);
		}
	}

	// 궁극기 장착해제
	private void ReceiveUltimateUnEquip(WebRequest data)
	{
		if(HttpErrorManager.CheckErrorAndFinishUI(data)) return;

		JSONObject result = data.result;

		// Only before_equip is read, because an unequip has no new weapon.
		int iLastItemSeq = result["before_equip"].i;

		// 장착되어 있는 아이템 장착 해제
		GodWeaponItem kGodWeaponItem = GAME.GetInstance().getSelectedCharacterInfo().GetGodWeaponToSeq(iLastItemSeq);

		// The flag is cleared only when the weapon is found. The model reset to ID 0 just below
		// runs either way.
		if(kGodWeaponItem != null)
		{
			kGodWeaponItem.m_bEquipFlag = false;
		}

		// 기본템 장착
		AnimateUI.GetInstance().ChangeGodWeapon(0);
		// 궁극기 정보 셋팅
		if(kGodWeaponItem != null && AnimateUI.GetInstance().m_kGodWeapon != null)
		{
			AnimateUI.GetInstance().m_kGodWeapon.GetComponent<GodWeapon>().SetWeaponInfo(kGodWeaponItem.m_iBaseItemID);
		}
	}

	// 궁극기 인챈트
	private void ReceiveUltimateEnchant(WebRequest data)
	{
		if(HttpErrorManager.CheckErrorAndFinishUI(data)) return;

		JSONObject result = data.result;

		// 재화 변경
		int iLastGold 	= result.GetInt("retgold");
		// The server returns the new totals, so gold and ruby are overwritten, not reduced
		// locally. Ruby is stored in nCash.
		int iLastRuby 	= result.GetInt("retruby");

		GAME.GetInstance().accountInfo.nGold = iLastGold;
		GAME.GetInstance().accountInfo.nCash = iLastRuby;

		// 삭제되는 오브 아이템
		JSONObject kDeleteItem = result["deletedlist"];

		// 코어 및 갯수(인챈트 가격) 삭제
		JsonDeleteItem(kDeleteItem);

		// 인챈트 수치 및 경험치 변경됨.
		GodWeaponItem kGodWeaponItem = GetGodWeaponItem(result["ultimate_info"]);

		// The freshly parsed copy is added after DeleteEquipGodWeapon is called with its sequence.
		// Each handler that receives an updated weapon uses this same delete-then-add pair.
		GAME.GetInstance().getSelectedCharacterInfo().DeleteEquipGodWeapon(kGodWeaponItem.m_iUltimateSeq);
		GAME.GetInstance().getSelectedCharacterInfo().stGodWeaponList.Add(kGodWeaponItem);

		//인챈트 끝나면 궁극기 각성이펙트 리소스 주입 및 사운드 출력
		if(kGodWeaponItem.m_iLevel == Data.GetConstInt("DEF_ULTIMATE_ENCHANT_LIMIT"))
		{
			//인챈트 최대 레벨일 때 리소스 주입
			if(AnimateUI.GetInstance().m_kGodWeapon != null)
			{
				// Reached only when the level equals DEF_ULTIMATE_ENCHANT_LIMIT. The step-1 sound
				// is skipped in that case, and any other level and step combination plays no sound
				// here.
				GameObject kObj = (GameObject)(ResManager.Instance.Load("Effect/EF_UI_GodWeapon_Lvup_Finish"));
				kObj.transform.parent = AnimateUI.GetInstance().m_kGodWeapon.transform;
				kObj.transform.localPosition = Vector3.zero;
				kObj.transform.localScale = Vector3.one;
			}
		
			//최대 강화까지 성공했을 때의 사운드
			SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_GODWEAPON_POLISH3", gameObject.transform);
		}
		else if(kGodWeaponItem.m_iStep == 1) //디스트로이어면 2번째 사운드
		{
			//단계 강화까지 성공했을 때의 사운드
			SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_GODWEAPON_POLISH2", gameObject.transform);
		}

		// 궁극기 정보 셋팅
		if(AnimateUI.GetInstance().m_kGodWeapon != null)
		{
			GodWeapon kGodWeaponPanel = AnimateUI.GetInstance().m_kGodWeapon.GetComponent<GodWeapon>();
			
			// The panel is refreshed only when IsUpdate returns true.
			if(kGodWeaponPanel.IsUpdate())
			{
				kGodWeaponPanel.SetWeaponInfo(kGodWeaponItem.m_iBaseItemID);
			}
		}
		else
		{
			// With no weapon panel open, SendCS_LEVEL_CHANGE is sent instead of refreshing a
			// panel.
			NetClient.GetInstance().SendCS_LEVEL_CHANGE();
		}

		// Same capture, recalculate, capture order as the unlock handler.
		int iWPbefore = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1];

		GAME.GetInstance().GetComponent<CharStatManager>().CalCharWarpoint();

		int iWPafter = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1];

		GameObject kWarpUI = (GameObject)ResManager.Instance.Load("UI/UI_WarpointShow");

		// 궁극기의 강화 완료 연출 후 Warpoint 출력, AnimateUI에 직속 Warpshow 생성

		kWarpUI.transform.parent = AnimateUI.GetInstance().transform;
        kWarpUI.transform.localPosition = new Vector3(0, 133, 0);
		kWarpUI.transform.localScale = Vector3.one;

		List<string> kOptionNameList =new List<string>();
		List<string> kOptionValueList =new List<string>();

        kWarpUI.GetComponent<WarpointShow>().InitData(iWPbefore, iWPafter, kOptionNameList, kOptionValueList);

		// 출전중인 무기만 변경
		if(kGodWeaponItem.m_bEquipFlag)
		{
			bool bTransformFlag = false;

			// Checks the level against four thresholds. For example, i = 0 builds
			// "DEF_ULTIMATE_ENCHANT_EFFECT_LV01". The flag is set if the level equals any of them,
			// and the loop does not stop early.
			for(int i = 0; i < 4; i++)
			{
				string kConstString = string.Format("DEF_ULTIMATE_ENCHANT_EFFECT_LV0{0}", i+1);

				if(kGodWeaponItem.m_iLevel == Data.GetConstInt(kConstString))
				{
					bTransformFlag = true;
				}
			}

			// The model is rebuilt only for the equipped weapon and only at a threshold level.
			// Levels between thresholds keep the current model.
			if(bTransformFlag)
				AnimateUI.GetInstance().ChangeGodWeapon(kGodWeaponItem.m_iItemID);
		}
	}

	// 궁극기 장착 오브 장착+
	private void ReceiveUltimateOrbEquip(WebRequest data)
	{
		if(HttpErrorManager.CheckErrorAndFinishUI(data)) return;

		JSONObject result = data.result;

		// 궁극기 정보 수정하고,
		GodWeaponItem kGodWeaponItem = GetGodWeaponItem(result["ultimate_info"]);

		// The weapon entry is replaced first, so its socketed orbs come from the reply.
		GAME.GetInstance().getSelectedCharacterInfo().DeleteEquipGodWeapon(kGodWeaponItem.m_iUltimateSeq);
		GAME.GetInstance().getSelectedCharacterInfo().stGodWeaponList.Add(kGodWeaponItem);

		// 오브 리스트 보고, 오브 코어 삭제
		JSONObject kOrbList = result["orb_info"];

		// Each orb in orb_info is parsed only for its inventory sequence. That orb is then removed
		// from the ItemMgr orb inventory, because it now sits in the weapon.
		for(int i = 0; i < kOrbList.Count; i++)
		{
			GodWeaponOrbItem kOrbJsonItem = GetGodWeaponOrbItem(kOrbList[i]);

			GAME.GetInstance().ItemMgr.DeleteOrbItem(kOrbJsonItem.m_iOrbInvenSeq);
		}
		//오브 장착시 사운드
		SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_SOULCARDTOUCH", gameObject.transform);

		// 궁극기 정보 셋팅
		GAME.GetInstance().ItemMgr.SortOrbItem();
		// SortOrbItem has already run here, so the panel refresh happens after the orb inventory
		// is re-sorted.
		AnimateUI.GetInstance().m_kGodWeapon.GetComponent<GodWeapon>().SetWeaponInfo(kGodWeaponItem.m_iBaseItemID);

		int iWPbefore = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1];
		GAME.GetInstance().GetComponent<CharStatManager>().CalCharWarpoint();
		int iWPafter = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1];

		//궁극기에 오브 장착시 WarpPoint 출력 (AnimateUI에 직속 Warpshow 생성)
		GameObject kWarpUI = (GameObject)ResManager.Instance.Load("UI/UI_WarpointShow");

		//Warpshow UI 생성
		kWarpUI.transform.parent = AnimateUI.GetInstance().transform;
		kWarpUI.transform.localPosition = new Vector3(0,133,0);
		kWarpUI.transform.localScale = Vector3.one;

		List<string> kOptionNameList =new List<string>();
		List<string> kOptionValueList =new List<string>();

		// Warpshow 에 정보 보냄
		kWarpUI.GetComponent<WarpointShow>().InitData(iWPbefore, iWPafter, kOptionNameList, kOptionValueList);
	}

	// 궁극기 장착 오브 장착 해제
	private void ReceiveUltimateOrbUnEquip(WebRequest data)
	{
		if(HttpErrorManager.CheckErrorAndFinishUI(data)) return;

		JSONObject result = data.result;

		GodWeaponItem kGodWeaponItem = GetGodWeaponItem(result["ultimate_info"]);

		GAME.GetInstance().getSelectedCharacterInfo().DeleteEquipGodWeapon(kGodWeaponItem.m_iUltimateSeq);
		GAME.GetInstance().getSelectedCharacterInfo().stGodWeaponList.Add(kGodWeaponItem);

		// 장착 해제되는 오브 추가 해준다.
		JSONObject kOrbList = result["orb_info"];

		// The reverse of socketing: each orb in orb_info is added back to the ItemMgr orb
		// inventory.
		for(int i = 0; i < kOrbList.Count; i++)
		{
			GodWeaponOrbItem kOrbJsonItem = GetGodWeaponOrbItem(kOrbList[i]);

			GAME.GetInstance().ItemMgr.AddGodWeaponOrbItem(kOrbJsonItem);
		}

		// The orb inventory is sorted after the additions, so returned orbs take their sorted
		// place before the panel refresh.
		GAME.GetInstance().ItemMgr.SortOrbItem();

		// 궁극기 정보 셋팅
		AnimateUI.GetInstance().m_kGodWeapon.GetComponent<GodWeapon>().SetWeaponInfo(kGodWeaponItem.m_iBaseItemID);

		int iWPbefore = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1];
		GAME.GetInstance().GetComponent<CharStatManager>().CalCharWarpoint();
		int iWPafter = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1];

		//궁극기의 오브장착해제시 WarpPoint 출력 (AnimateUI에 직속 Warpshow 생성)
		GameObject kWarpUI = (GameObject)ResManager.Instance.Load("UI/UI_WarpointShow");

		//Warpshow UI 생성
        kWarpUI.transform.parent = AnimateUI.GetInstance().transform;
        kWarpUI.transform.localPosition = new Vector3(0, 133, 0);
		kWarpUI.transform.localScale = Vector3.one;

		List<string> kOptionNameList =new List<string>();
		List<string> kOptionValueList =new List<string>();

		// Warpshow 에 정보 보냄
        kWarpUI.GetComponent<WarpointShow>().InitData(iWPbefore, iWPafter, kOptionNameList, kOptionValueList);
	}

	// 궁극기 장착 오브 합성
	private void ReceiveUltimateOrbMix(WebRequest data)
	{
		if(HttpErrorManager.CheckErrorAndFinishUI(data)) return;

		JSONObject result = data.result;

		bool bChangeWPFlag = false;

		// The reply carries both the updated weapon and the single orb that resulted from the mix.
		GodWeaponItem kGodWeaponItem 	= GetGodWeaponItem(result["ultimate_info"]);
		GodWeaponOrbItem kOrbItem 		= GetGodWeaponOrbItem(result["orb_info"]);

		// 바뀌는 오브의 타입을 확인하기 위해 데이터 가져옴

		GodWeaponItem kSelectedWeapon = GAME.GetInstance().getSelectedCharacterInfo().GetGodWeaponToSeq(kGodWeaponItem.m_iUltimateSeq);

		// Finds the orb with the same inventory sequence inside the locally held weapon. The
		// lookup must happen before the list entry is replaced below; after that, it would find
		// the new data and the IDs would always match.
		GodWeaponOrbItem kSelectedOrbItem = kSelectedWeapon.m_kOrbList.Find( (item) => { return item.m_iOrbInvenSeq == kOrbItem.m_iOrbInvenSeq; } );

		// The flag is set only when the orb ID at that inventory sequence differs. If the mixed
		// orb keeps its ID, the warpoint popup is skipped.
		if(kSelectedOrbItem.m_iOrbID != kOrbItem.m_iOrbID)
		{
			bChangeWPFlag = true;
		}

		GAME.GetInstance().getSelectedCharacterInfo().DeleteEquipGodWeapon(kGodWeaponItem.m_iUltimateSeq);
		GAME.GetInstance().getSelectedCharacterInfo().stGodWeaponList.Add(kGodWeaponItem);

		// 오브 합성 이펙트 처리.

		GameObject kObj = (GameObject)(ResManager.Instance.Load("Effect/EF_UI_GodWeapon_Lvup_Finish"));
		kObj.transform.parent = AnimateUI.GetInstance().m_kGodWeapon.transform;
		kObj.transform.localPosition = Vector3.zero;
		kObj.transform.localScale = Vector3.one;
		
		SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", gameObject.transform);

		// 궁극기 정보 셋팅
		GodWeapon kGodWeaponPanel = AnimateUI.GetInstance().m_kGodWeapon.GetComponent<GodWeapon>();
		// DeleteMaterialOrbItem is called on the panel before the orb sort and the panel refresh.
		kGodWeaponPanel.DeleteMaterialOrbItem();
		
		GAME.GetInstance().ItemMgr.SortOrbItem();
		kGodWeaponPanel.SetWeaponInfo(kGodWeaponItem.m_iBaseItemID);

		// 타입이 교체 된 경우에만 변경..
		if(bChangeWPFlag)
		{
			int iWPbefore = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1];
			GAME.GetInstance().GetComponent<CharStatManager>().CalCharWarpoint();
			int iWPafter = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1];

			//궁극기의 오브 합성시 WarpPoint 출력 (AnimateUI에 직속 Warpshow 생성)
			GameObject kWarpUI = (GameObject)ResManager.Instance.Load("UI/UI_WarpointShow");

			//Warpshow UI 생성
            kWarpUI.transform.parent = AnimateUI.GetInstance().transform;
            kWarpUI.transform.localPosition = new Vector3(0, 133, 0);
			kWarpUI.transform.localScale = Vector3.one;

			List<string> kOptionNameList =new List<string>();
			List<string> kOptionValueList =new List<string>();

            kWarpUI.GetComponent<WarpointShow>().InitData(iWPbefore, iWPafter, kOptionNameList, kOptionValueList);
		}
	}
	#endregion // God Weapon

	#region Treasure_Shop

	private void ReceiveTreasureShopList(WebRequest data)
	{
		if(HttpErrorManager.CheckErrorAndFinishUI(data)) return;

		JSONObject result = data.result;

		// The whole reply object is stored as the shop list, and CloseTime is stamped with the
		// local clock when the reply arrives.
		GAME.GetInstance().TreasureShopList = result;

		//시간 DateTime 가져오기
		GAME.GetInstance().CloseTime = DateTime.Now;

		// The shop opens only after both values above are set.
		AnimateUI.GetInstance().OpenTreasureShop();
	}

	private void ReceiveTreasureShopBuy(WebRequest data)
	{
		if(HttpErrorManager.CheckErrorAndFinishUI(data)) return;

		JSONObject result = data.result;

		// Account data is applied before the point display refresh, so PointUpdateAll sees the new
		// cash.
		JsonSetAccountInfo(result["account"]);

		// The display is refreshed only when AnimateUI exists and a PointData component is found
		// under HomeUpperBtn.
		if(AnimateUI.GetInstance() != null && AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>())
		{
			//보물 상자를 샀을 때 Cash 정보가 갱신() 되도록 Cash 반영
			AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdateAll();
		}

		// 보물 상자 지급
		SetJsonAddItem(result["getitem"], "ReceiveTreasureShopBuy", true);

		//Obj 생성 후 보물상자 구매 완료 UI 출력
		GameObject kObj = (GameObject)(ResManager.Instance.Load("UI/UI_CommonReward"));

		kObj.transform.parent =AnimateUI.GetInstance().transform;
		kObj.transform.localScale = Vector3.one;
		kObj.transform.localPosition = Vector3.zero;

		// The second InitItem argument is true only when replace_box_item is a non-empty array.
		kObj.GetComponent<CommonReward>().InitItem(result["getitem"], result["replace_box_item"].Count == 0 ? false : true, false);

		//보물 상자 구매 할 때 UI_CommonReward가 뜨므로 그에 맞는 사운드 추가
		SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", gameObject.transform);

		// The shop panel gets the replacement boxes and the updated ruby purchase count.
		AnimateUI.GetInstance().TreasureShop.GetComponent<TreasureShopMain>().RenewalData(result["replace_box_item"], result.GetInt("ruby_buy_count"));
	}

	#endregion // Treasure_Shop

	#region Party PVE

	private void ReceivePartyDungeonClearList(WebRequest data)
	{
		if(HttpErrorManager.CheckErrorAndFinishUI(data)) return;

		JSONObject result = data.result;

		JSONObject kPartyDungeonClearList = result.Get("party_dungeon_clear_list");

		// The dictionary is cleared before refilling, so maps missing from this reply leave no
		// stale entry.
		GAME.GetInstance().missionChecker.PartyDungeonClearInfoDic.Clear();

		for(int i = 0; i < kPartyDungeonClearList.Count; i++)
		{
			// Each entry maps a map_index to its clear value.
			GAME.GetInstance().missionChecker.PartyDungeonClearInfoDic.Add(kPartyDungeonClearList[i].GetInt("map_index"), kPartyDungeonClearList[i].GetInt("clear"));
		}

		AnimateUI.GetInstance().OpenPartyDungeon();
	}

	private void ReceivePartyDungeonSweep(WebRequest data)
	{
		if(HttpErrorManager.CheckErrorAndFinishUI(data)) return;

		JSONObject result = data.result;

		// The sweep result is stored on NetClient before the follow-up play request goes out.
		NetClient.GetInstance().PartySweepResult = result;

		//해당 던전을 플레이하기 위해 Play 요청
		if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.HOME)
		{

			PartyDungeon partyDungeon = AnimateUI.GetInstance().m_kPartyDungeon.GetComponent<PartyDungeon>();
			// In HOME mode the map comes from the party dungeon panel's selection. In BATTLE mode
			// it comes from missionChecker.PartyMapIndex. Any other play mode sends nothing.
			NetClient.GetInstance().SendCS_Party_Sweep_Play(CALRERO.PARTY_MATCH_TYPE.NONE, CALRERO.PARTY_SUB_MATCH_TYPE.RANDOM, partyDungeon.SelectedDungeon);

		}
		else if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.BATTLE)
		{
			//파티 던전 승리 후 소탕 시 호출
			NetClient.GetInstance().SendCS_Party_Sweep_Play(CALRERO.PARTY_MATCH_TYPE.NONE, CALRERO.PARTY_SUB_MATCH_TYPE.RANDOM, GAME.GetInstance().missionChecker.PartyMapIndex);
		}
	}

	private void ReceivebuyEventInfo(WebRequest data)
	{
		if(HttpErrorManager.CheckErrorAndFinishUI(data)) return;

		JSONObject result = data.result;

		int totalCoin = result.GetInt("allCash");

		// The allCash total is passed unchanged to OpenFirstBuy1.
		AnimateUI.GetInstance().OpenFirstBuy1(totalCoin);
	}

	private void ReceiveFirstbuyInfo(WebRequest data)
	{
		if(HttpErrorManager.CheckErrorAndFinishUI(data)) return;

		JSONObject result = data.result;

		// Account info is applied with false as the second argument. Gold and Cash are then pushed
		// to the display from accountInfo, so they show the updated values.
		JsonSetAccountInfo(result["account"],false);
		(AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>()).PointUpdate("Gold", GAME.GetInstance().accountInfo.nGold);
		(AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>()).PointUpdate("Cash", GAME.GetInstance().accountInfo.nCash);
		SetJsonAddItem(result["getitem"], "ReceiveFirstbuyInfo");
	}
    #endregion // Party PVE
}
