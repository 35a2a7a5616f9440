/*
 * Handles server responses for skill-soul and sub-soul upgrades, creation, grinding and equipping,
 * and for gold-expedition, mission-reward and retry-count results. Each handler passes the
 * WebRequest to HttpErrorManager.CheckErrorAndFinishUI and returns at once if it reports true, so
 * a failed call changes no account or soul state. Otherwise it reads data.result, copies returned
 * balances into GAME.GetInstance().accountInfo, refreshes the PointData counters and hands parsed
 * souls to SoulMgr. SoulMgr.DelayType holds an action queued while another request was pending. A
 * handler that finds a matching DelayType resets it and sends the next request, so one response
 * can start a star level-up, grade-up, equip, grind or level-up.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public partial class UINetManager : MonoBehaviour
{
	/// <summary>
	/// Applies a skill-soul level-up result, then runs whichever follow-up action SoulMgr.DelayType
	/// had queued while the level-up was in flight.
	/// </summary>
	void ReceiveSkillSoulLevelUp(WebRequest data)
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		JSONObject jsonRoot = data.result;
		
		// retgold and retruby are balances after the operation; they replace the local values
		// rather than being added to them.
		GAME.GetInstance().accountInfo.nGold = jsonRoot.GetInt( "retgold" );
		GAME.GetInstance().accountInfo.nCash = jsonRoot.GetInt( "retruby" );
		// The counters are refreshed from the values just stored, so the display matches
		// accountInfo.
		AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Gold", GAME.GetInstance().accountInfo.nGold );
		AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Cash", GAME.GetInstance().accountInfo.nCash );
		
		// active_soul_info is read as an array, and each entry is parsed with GetJsonSkillSoulInfo
		// using a second argument of 0.
		JSONObject activeJson = jsonRoot["active_soul_info"];
		List<Soul> resultSouls = new List<Soul>();
		// Starts as an empty Soul, so SetSkillSoulLevelUp still gets an object when no entry
		// belongs to the selected character.
		Soul currentSoul = new Soul();
		
		// 현재 선택되어있는 캐릭터 
		int charIndex = GAME.GetInstance().SoulMgr.SelectedCharIndex;
		for( int i = 0; i < activeJson.Count; i++ )
		{
			Soul soul = GetJsonSkillSoulInfo( activeJson[i], 0 );
			resultSouls.Add( soul );
			
			// Matches on the selected character's nCID; if several entries share it, the last one
			// in the array is kept.
			if( soul.nCID == GAME.GetInstance().accountInfo.stCharInfo[charIndex].nCID )
				currentSoul = soul;
		}
		
		GAME.GetInstance().SoulMgr.SetSkillSoulLevelUp( currentSoul, resultSouls );
		// Both level-up stacks are cleared once the result has been applied.
		GetInstance().SoulLevelUpStackBk = 0;
		GetInstance().SoulLevelUpGoldStackBk = 0;
		
		// When DelayType equals 0, nothing else was queued. If the active slots were changed
		// meanwhile, the layout from GetChangeEquipSoul(ACTIVE) is sent with RequestSkillSoulEquip
		// for the selected character.
		if(GAME.GetInstance().SoulMgr.DelayType == 0 )
		{
			// Each branch sets DelayType to MAX before sending its request, so the queued action
			// is used up by this one response.
			GAME.GetInstance().SoulMgr.DelayType = CALRERO.SOUL_DELAY_TYPE.MAX;
			// 스킬 소울이 변경이 일어났을 경우 
			if( GAME.GetInstance().SoulMgr.IsChangeSkillSoul == true ){
				JSONObject logJson = GAME.GetInstance().SoulMgr.GetChangeEquipSoul(CALRERO.SLOT_STATE.ACTIVE);
				GetInstance().RequestSkillSoulEquip(GAME.CurrentAID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, logJson);
			}
		}
		else if( GAME.GetInstance().SoulMgr.DelayType == CALRERO.SOUL_DELAY_TYPE.SOUL_STAR_LEVELUP )
		{
			GAME.GetInstance().SoulMgr.DelayType = CALRERO.SOUL_DELAY_TYPE.MAX;
			// BaseSoul.nSoulSeq names the soul being upgraded. Its result returns through
			// ReceiveSkillSoulStarLevelUp.
			GetInstance().RequestSkillSoulStarLevelUp(GAME.CurrentAID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, GAME.GetInstance().SoulMgr.BaseSoul.nSoulSeq);
		}
		else if( GAME.GetInstance().SoulMgr.DelayType == CALRERO.SOUL_DELAY_TYPE.SOUL_GRADEUP )
		{
			GAME.GetInstance().SoulMgr.DelayType = CALRERO.SOUL_DELAY_TYPE.MAX;
			GetInstance().RequestSkillSoulGradeUp(GAME.CurrentAID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, GAME.GetInstance().SoulMgr.BaseSoul.nSoulSeq);
		}
		// 소울 자동 승급
		else if( GAME.GetInstance().SoulMgr.DelayType == CALRERO.SOUL_DELAY_TYPE.SOUL_AUTO_GRADEUP )
		{
			GAME.GetInstance().SoulMgr.DelayType = CALRERO.SOUL_DELAY_TYPE.MAX;
			GetInstance().RequestSkillSoulAutoGradeUp(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, GAME.GetInstance().SoulMgr.BaseSoul.nSoulSeq);
		}
		// 소울 장착도 가능
		else if( GAME.GetInstance().SoulMgr.DelayType == CALRERO.SOUL_DELAY_TYPE.SOUL_EQUIP_ITEM )
		{
			GAME.GetInstance().SoulMgr.DelayType = CALRERO.SOUL_DELAY_TYPE.MAX;
			// The Dictionary indexer throws KeyNotFoundException if SelectEquipItemID is not a key
			// of SoulEquipItemDic, so the selection must be set before this action is queued.
			GetInstance().RequestSoulEquipItem(GAME.CurrentAID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID
							, GAME.GetInstance().SoulMgr.BaseSoul.nSoulSeq, GAME.GetInstance().SoulMgr.SoulEquipItemDic[GAME.GetInstance().SoulMgr.SelectEquipItemID].nInvenSeq);
		}
	}
	
	// 보조 소울 레벨업을 이곳으로 보낸다.
	void ReceiveSubSoulLevelUp(WebRequest data)
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		JSONObject jsonRoot = data.result;
		// Here passive_soul_info is a single object, unlike ReceiveSubSoulCreate, where the same
		// key holds a list.
		JSONObject activeJson = jsonRoot["passive_soul_info"];
		Soul currentSoul = GetJsonSubSoulInfo( activeJson );
		
		GAME.GetInstance().SoulMgr.SetSubSoulLevelUp( currentSoul, jsonRoot.GetInt( "ret_passive_exp" ) );
		// A queued grind is sent for the soul shown in SubSoulInfoControl, together with
		// SoulMgr.IsEquipSubSoul.
		if( GAME.GetInstance().SoulMgr.DelayType == CALRERO.SOUL_DELAY_TYPE.SUB_SOUL_GRIND )
		{
			GAME.GetInstance().SoulMgr.DelayType = CALRERO.SOUL_DELAY_TYPE.SOUL_LEVELUP;
			GetInstance().RequestSubSoulGrind(GAME.CurrentAID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, SubSoulInfoControl.GetInstance().SOUL.nSoulSeq, GAME.GetInstance().SoulMgr.IsEquipSubSoul);
		}
		// Whichever branch ran, DelayType is left at SOUL_LEVELUP when this handler ends.
		GAME.GetInstance().SoulMgr.DelayType = CALRERO.SOUL_DELAY_TYPE.SOUL_LEVELUP;
	}
	
	// 보조 소울 분해
	void ReceiveSubSoulGrind(WebRequest data)
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		JSONObject jsonRoot = data.result;
		SoundManager.GetInstance().UISoundPlay( "UI_SND_ETC_SOUL_DISMANTLE", base.gameObject.transform );
		// The grind popup is destroyed right after the sound starts, before the new passive exp is
		// applied.
		Object.DestroyImmediate( SoulControl.GetInstance().SubSoulGrindPopup );
		
		// SetSubSoulGrind receives the returned passive exp and UINetManager's IsEquippedSoul
		// flag.
		GAME.GetInstance().SoulMgr.SetSubSoulGrind( jsonRoot.GetInt( "ret_passive_exp" ), GetInstance().IsEquippedSoul );
		// 분해시 팝업이 같이 닫혀야 하기 때문에 닫는다 
		if( SoulControl.GetInstance().SoulInfoPopup != null )
			Object.DestroyImmediate( SoulControl.GetInstance().SoulInfoPopup );
		
		// If the ground soul was equipped, the passive slot layout from
		// GetChangeEquipSoul(PASSIVE) is sent again for the selected character.
		if( GetInstance().IsEquippedSoul == true )
		{
			JSONObject equipJson = GAME.GetInstance().SoulMgr.GetChangeEquipSoul(CALRERO.SLOT_STATE.PASSIVE);
			GetInstance().RequestSubSoulEquip( GAME.CurrentAID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, equipJson );
		}
	}
	
	void ReceiveSubSoulMultiGrind(WebRequest data)
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		JSONObject jsonRoot = data.result;
		
		// A multi-grind returns two values: the exp gained and the resulting passive exp.
		GAME.GetInstance().SoulMgr.SetSubSoulMultiGrind( jsonRoot.GetInt( "passive_soul_get_exp" ), jsonRoot.GetInt( "ret_passive_exp" ) );
		Object.DestroyImmediate( SoulControl.GetInstance().SubSoulGrindPopup );
	}
	
	// 강화를 위한 소울 생성 
	void ReceiveSkillSoulCreate(WebRequest data)
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) return;
		
		JSONObject jsonRoot = data.result;
		// The gacha presentation is parented under SoulControl. Its local position and scale are
		// then reset, so it sits at the parent's origin at unit scale.
		GameObject gachaObj = (GameObject)ResManager.Instance.Load( "UI/UI_GachaProcess" );
		gachaObj.transform.parent = SoulControl.GetInstance().transform;
		gachaObj.transform.localPosition = Vector3.zero;
		gachaObj.transform.localScale = Vector3.one;
		List<Item> itemlist = new List<Item>();
		List<Soul> soullist = new List<Soul>();
		
		Soul createSoul = new Soul();
		JSONObject soulJson = jsonRoot[ "active_soul_info" ];
		createSoul = GetJsonSkillSoulInfo( soulJson, 0 );
		GAME.GetInstance().SoulMgr.SetSkillSoulCreate( createSoul );
		soullist.Add( createSoul );
		// The gacha popup receives an empty item list and a one-element soul list holding only the
		// created soul.
		gachaObj.GetComponent<GachaProcessControl>().InitGachaProcess( 0, 0, itemlist, soullist );
		
		// Column 3 of the soul's SOUL_Dic row is parsed with int.Parse, which throws
		// FormatException on non-numeric text.
		int nOriginExp = int.Parse( Data.GetInstance().SOUL_Dic[createSoul.nSoulID][3] );
		// A chat message is broadcast only for the four listed values. It has the form
		// name@SOULCREATE@star@soulID; for account name A, star 5 and soul ID 200, the text is
		// A@SOULCREATE@5@200.
		if( nOriginExp == 1012 ||
			nOriginExp == 1016 ||
			nOriginExp == 1037 || 
			nOriginExp == 1038 ){
			
			NetClient.GetInstance().SendChat( CHAT_TYPE.ITEM, 
				GAME.GetInstance().accountInfo.strAccountName + "@SOULCREATE@" + createSoul.nStarLevel.ToString() + "@" + createSoul.nSoulID.ToString()
				, GAME.CurrentAID, 0, null );
		}
		
		
	}
	
	void ReceiveSubSoulCreate(WebRequest data)
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		JSONObject jsonRoot = data.result;
		// Every element of the passive_soul_info list is parsed into the list handed to
		// SetSubSoulCreate.
		List<JSONObject> soulJsonList = jsonRoot.Get( "passive_soul_info" ).list;
		List<Soul> changeSubSoulList = new List<Soul>();
		
		for( int i = 0; i < soulJsonList.Count; i++ )
		{
			Soul soul = new Soul();
			soul = GetJsonSubSoulInfo( soulJsonList[i] );
			changeSubSoulList.Add( soul );
		}
		
		// Stone, ruby and ruby_make_count replace local values; only the Cash counter is refreshed
		// on screen.
		GAME.GetInstance().accountInfo.nStone = jsonRoot.GetInt( "retstone" );
		GAME.GetInstance().accountInfo.nCash = jsonRoot.GetInt( "retruby" );
		GAME.GetInstance().SoulMgr.CreateCount = jsonRoot.GetInt( "ruby_make_count" );
		AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Cash", GAME.GetInstance().accountInfo.nCash );
		
		GAME.GetInstance().SoulMgr.SetSubSoulCreate( changeSubSoulList );
	}
	
	void ReceiveSkillSoulStarLevelUp(WebRequest data)
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		JSONObject jsonRoot = data.result;
		
		GAME.GetInstance().accountInfo.nGold = jsonRoot.GetInt( "retgold" );
		GAME.GetInstance().accountInfo.nCash = jsonRoot.GetInt( "retruby" );
		AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Gold", GAME.GetInstance().accountInfo.nGold );
		AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Cash", GAME.GetInstance().accountInfo.nCash );
		
		JSONObject activeJson = jsonRoot["active_soul_info"];
		// Capacity is preset to the array size, since every entry is added.
		List<Soul> resultSouls = new List<Soul>( activeJson.Count );
		// Starts as null and falls back to an empty Soul after the loop. SetSkillSoulStarLevelUp
		// therefore gets the same kind of object as in the other handlers.
		Soul currentSoul = null;
		
		// 현재 선택되어있는 캐릭터 
		int charIndex = GAME.GetInstance().SoulMgr.SelectedCharIndex;
		for( int i = 0; i < activeJson.Count; i++ )
		{
			Soul soul = GetJsonSkillSoulInfo( activeJson[i], 0 );
			resultSouls.Add( soul );
			
			if( soul.nCID == GAME.GetInstance().accountInfo.stCharInfo[charIndex].nCID )
				currentSoul = soul;
		}
		
		if( currentSoul == null )
			currentSoul = new Soul();
		
		GAME.GetInstance().SoulMgr.SetSkillSoulStarLevelUp( currentSoul, resultSouls );
		
		// A star level of 4 or more is broadcast as name@SOULSTAR@star@soulID.
		if( currentSoul.nStarLevel >= 4 )
			NetClient.GetInstance().SendChat( CHAT_TYPE.ITEM, 
				GAME.GetInstance().accountInfo.strAccountName + "@SOULSTAR@" + currentSoul.nStarLevel.ToString() + "@" + currentSoul.nSoulID.ToString()
				, GAME.CurrentAID, 0, null );
	}
	
	// 스킬 소울 승급 
	void ReceiveSKillSoulAutoGradeUp( WebRequest data )
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		JSONObject jsonRoot = data.result;
		GAME.GetInstance().accountInfo.nGold = jsonRoot.GetInt( "retgold" );
		GAME.GetInstance().accountInfo.nCash = jsonRoot.GetInt( "retruby" );
		// PointUpdateAll refreshes every counter instead of updating Gold and Cash one at a time.
		AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdateAll();
		
		
		// deleted_soul_equip_list entries are built with Item.FromJsonSoulEquip and passed to
		// SoulMgr with the upgraded souls.
		JSONObject deleteItems = jsonRoot["deleted_soul_equip_list"];
		List<Item> deleteItemList = new List<Item>( deleteItems.Count );
		Item deleteItem;
		for( int i = 0; i < deleteItems.Count; i++ )
		{
			deleteItem = Item.FromJsonSoulEquip( deleteItems[i] );
			deleteItemList.Add( deleteItem );
		}
		
		JSONObject activeJson = jsonRoot["active_soul_info"];
		List<Soul> resultSouls = new List<Soul>();
		Soul currentSoul = new Soul();
		
		// 현재 선택되어있는 캐릭터 
		int charIndex = GAME.GetInstance().SoulMgr.SelectedCharIndex;
		for( int i = 0; i < activeJson.Count; i++ )
		{
			Soul soul = GetJsonSkillSoulInfo( activeJson[i], 0 );
			resultSouls.Add( soul );
			
			if( soul.nCID == GAME.GetInstance().accountInfo.stCharInfo[charIndex].nCID )
				currentSoul = soul;
		}
		
		GAME.GetInstance().SoulMgr.SetSkillSoulAutoGradeUp( currentSoul, resultSouls, deleteItemList );		
		
		// A grade of 8 or more is broadcast as name@SOULGRADE@grade@soulID. For example, A at
		// grade 8 with soul 200 gives A@SOULGRADE@8@200.
		if( currentSoul.nGrade >= 8 )
			NetClient.GetInstance().SendChat( CHAT_TYPE.ITEM,
				GAME.GetInstance().accountInfo.strAccountName +"@SOULGRADE@" + currentSoul.nGrade.ToString() + "@" + currentSoul.nSoulID.ToString()
				, GAME.CurrentAID, 0, null );
	}
	
	
	/// <summary>
	/// Follows the auto grade-up handler, but with no deleted-equipment list and with separate Gold
	/// and Cash counter updates.
	/// </summary>
	void ReceiveSkillSoulGradeUp( WebRequest data )
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		JSONObject jsonRoot = data.result;
		GAME.GetInstance().accountInfo.nGold = jsonRoot.GetInt( "retgold" );
		GAME.GetInstance().accountInfo.nCash = jsonRoot.GetInt( "retruby" );
		AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Gold", GAME.GetInstance().accountInfo.nGold );
		AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Cash", GAME.GetInstance().accountInfo.nCash );
		
		JSONObject activeJson = jsonRoot["active_soul_info"];
		List<Soul> resultSouls = new List<Soul>();
		Soul currentSoul = new Soul();
		
		// 현재 선택되어있는 캐릭터 
		int charIndex = GAME.GetInstance().SoulMgr.SelectedCharIndex;
		for( int i = 0; i < activeJson.Count; i++ )
		{
			Soul soul = GetJsonSkillSoulInfo( activeJson[i], 0 );
			resultSouls.Add( soul );
			
			if( soul.nCID == GAME.GetInstance().accountInfo.stCharInfo[charIndex].nCID )
				currentSoul = soul;
		}
		
		GAME.GetInstance().SoulMgr.SetSkillSoulGradeUp( currentSoul, resultSouls );
		
		if( currentSoul.nGrade >= 8 )
			NetClient.GetInstance().SendChat( CHAT_TYPE.ITEM,
				GAME.GetInstance().accountInfo.strAccountName +"@SOULGRADE@" + currentSoul.nGrade.ToString() + "@" + currentSoul.nSoulID.ToString()
				, GAME.CurrentAID, 0, null );
	}
	
	void ReceiveEquipSkillSoul( WebRequest data )
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		// SendCS_SOUL_CHANGE is sent only when the active slots were actually changed.
		if( GAME.GetInstance().SoulMgr.IsChangeSkillSoul == true )
			NetClient.GetInstance().SendCS_SOUL_CHANGE();
		
		// 소울 편집 창으로 가기 위해서는
		if( GAME.GetInstance().SoulMgr.IsSoulShortcut == false ){
			if( GAME.GetInstance().SoulMgr.IsChangeSkillSoul == false ){
				// 배치에서 스킬 소울 갱신 처리 완료후 배치 캐릭터 Reset
				GAME.GetInstance().SoulMgr.BaseSoul = new Soul();
			}
		}
		
		// Cleared only after both checks above have read it. Clearing it earlier would skip
		// SendCS_SOUL_CHANGE and alter the BaseSoul reset.
		GAME.GetInstance().SoulMgr.IsChangeSkillSoul = false;
		// The null check lets this response arrive when no SoulControl instance exists.
		if( SoulControl.GetInstance() != null )
			SoulControl.GetInstance().SelectedSoul = new Soul();
	}
	
	void ReceiveEquipSubSoul( WebRequest data )
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		// The change notice goes out before IsChangeSubSoul is cleared on the next line; the order
		// matters.
		if( GAME.GetInstance().SoulMgr.IsChangeSubSoul == true )
			NetClient.GetInstance().SendCS_SOUL_CHANGE();
		
		GAME.GetInstance().SoulMgr.IsChangeSubSoul = false;
		
		// 강화소울이 true라면 강화소울 레벨업 패킷을 태운다 
		if( GAME.GetInstance().SoulMgr.DelayType == CALRERO.SOUL_DELAY_TYPE.SUB_SOUL_REINFORCE )
		{
			GAME.GetInstance().SoulMgr.DelayType = CALRERO.SOUL_DELAY_TYPE.SOUL_LEVELUP;
			GetInstance().RequestSubSoulLevelUp(GAME.CurrentAID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, 
				SubSoulInfoControl.GetInstance().SOUL.nSoulSeq, GAME.GetInstance().SoulMgr.SkillSoulLevelUpGoldStack, SubSoulInfoControl.GetInstance().SOUL.nOriginSoulID );
		}
	}
	
	void ReceiveBuffChange(WebRequest data)
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		JSONObject jsonRoot = data.result;
		
		GAME.GetInstance().accountInfo.nGold = jsonRoot.GetInt( "retgold" );
		GAME.GetInstance().accountInfo.nCash = jsonRoot.GetInt( "retruby" );
		AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Gold", GAME.GetInstance().accountInfo.nGold );
		AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Cash", GAME.GetInstance().accountInfo.nCash );
		
		JSONObject activeJson = jsonRoot["active_soul_info"];
		List<Soul> resultSouls = new List<Soul>();
		Soul currentSoul = new Soul();
		
		// 현재 선택되어있는 캐릭터 
		int charIndex = GAME.GetInstance().SoulMgr.SelectedCharIndex;
		for( int i = 0; i < activeJson.Count; i++ )
		{
			Soul soul = GetJsonSkillSoulInfo( activeJson[i], 0 );
			resultSouls.Add( soul );
			
			if( soul.nCID == GAME.GetInstance().accountInfo.stCharInfo[charIndex].nCID )
				currentSoul = soul;
		}
		
		GAME.GetInstance().SoulMgr.SetSkillSoulBuffChange( charIndex, currentSoul, resultSouls );
	}
	
	
	/*
	 * 원정대 보상 정보 로비 
	 * 
	 * */
	void ReceiveGoldExpedition_lobby( WebRequest data )
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		// JSON 처리 
		JSONObject jsonRoot = data.result;
		// Any battle popup is closed before the lobby is shown or refreshed.
		GetInstance().CloseBattlePopup();
		
		// The lobby is opened, and the selected character index backed up, only when no
		// ExpeditionBridge exists. In both cases the next line dereferences ExpeditionBridge, so
		// it must be set after OpenGoldExpeditionLoby.
		if( AnimateUI.GetInstance().ExpeditionBridge == null ){
			GAME.GetInstance().backupSelectedCharIndex();
			AnimateUI.GetInstance().OpenGoldExpeditionLoby();
		}
		
		AnimateUI.GetInstance().ExpeditionBridge.GetComponent<UIExpeditionLoby>().InitLobyInfo( jsonRoot );
	}
	
	/*
	 * 5명이 다모였을때만 반환해줌 
	 * 
	 * 이 다음 처리는 로비로 이동
	 * */
	void ReceiveGoldExpedition_SetGroup( WebRequest data )
	{
		// Only the error check runs; a successful response changes no state here.
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) return;
	}
	
	void ReceiveGoldExpedition_Guild_Mylist( WebRequest data )
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		JSONObject jsonRoot = data.result;
		// Opens the guild view before filling it, because InitMyList is called on
		// AnimateUI.ExpeditionGuild.
		AnimateUI.GetInstance().OpenExpeditionGuild();
		AnimateUI.GetInstance().ExpeditionGuild.GetComponent<UIExpeditionGuild>().InitMyList( jsonRoot );
	}
	
	void ReceiveGoldExpedition_Guild_Reg( WebRequest data )
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		// After a registration, the list is requested again, so ReceiveGoldExpedition_Guild_Mylist
		// rebuilds the view.
		GetInstance().OnReqGoldExpedition_Guild_MyList( GAME.CurrentAID );
	}
	
	void ReceiveGoldExpedition_Guild_MercenaryList( WebRequest data )
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		JSONObject jsonRoot = data.result;
		// Needs ExpeditionGuild to be open already, as it is after
		// ReceiveGoldExpedition_Guild_Mylist.
		AnimateUI.GetInstance().ExpeditionGuild.GetComponent<UIExpeditionGuild>().InitMercenaryList( jsonRoot );
	}
	
	void ReceiveGoldExpedition_Guild_Hire( WebRequest data )
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		JSONObject jsonRoot = data.result;
		GAME.GetInstance().accountInfo.nGold = jsonRoot.GetInt( "retgold" );
		GAME.GetInstance().accountInfo.nCash = jsonRoot.GetInt( "retruby" );
		// Unity's bool conversion is false for a null or destroyed object, so the counters are
		// skipped when there is no home bar.
		if( AnimateUI.GetInstance().HomeUpperBtn ){
			AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Gold", GAME.GetInstance().accountInfo.nGold );
			AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Cash", GAME.GetInstance().accountInfo.nCash );
		}
		
		AnimateUI.GetInstance().CloseExpeditionGuild();
	}
	
	/*
	 * 임무보상 받았을때 
	 * 
	 * */ 
	void ReceiveRankReward(WebRequest data)
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		JSONObject jsonRoot = data.result;
		// Account fields from the response are applied first, with false as the second argument.
		JsonSetAccountInfo( jsonRoot.Get("account"), false );
		CALRERO.MissionRewardInfo rewardinfo;
		rewardinfo = new CALRERO.MissionRewardInfo();
		MissionChecker checker = GAME.GetInstance().missionChecker;
		// Finds the first reward info for the current world. A RankRewardIndex of 1 uses bAllClear
		// and 2 uses bHalfClear. With index 1, bAllClear true gives InitRewardInfo(world,
		// nRankCnt, 1, 1) and false gives (…, 1, 0). With index 2, bHalfClear true gives (…, 1, 1)
		// and false gives (…, 0, 1).
		for( int i = 0; i < checker.MissionRewardInfos.Count; i++ )
		{
			CALRERO.MissionRewardInfo info = checker.MissionRewardInfos[i];
			if( info.nWorldID == GAME.GetInstance().WorldID ){
				if( MissionControl.GetInstance().RankRewardIndex == 1 ){
					if( info.bAllClear == true )
						info.InitRewardInfo( GAME.GetInstance().WorldID, info.nRankCnt, 1, 1 );
					else if( info.bAllClear == false )
						info.InitRewardInfo( GAME.GetInstance().WorldID, info.nRankCnt, 1, 0 );
				}
				else if( MissionControl.GetInstance().RankRewardIndex == 2 ){
					if( info.bHalfClear == true )
						info.InitRewardInfo( GAME.GetInstance().WorldID, info.nRankCnt, 1, 1 );
					else if( info.bHalfClear == false )
						info.InitRewardInfo( GAME.GetInstance().WorldID, info.nRankCnt, 0, 1 );
				}
				
				// The updated info is put back at the same index. The loop then stops, so only the
				// first matching entry changes.
				checker.MissionRewardInfos.RemoveAt( i );
				checker.MissionRewardInfos.Insert( i, info );
				// If no entry matches the world, rewardinfo stays the fresh instance made above
				// and is still passed to InitClearReward.
				rewardinfo = info;
				break;
			}
		}
		// Items are added to the inventory before the CommonReward popup shows the same getitem
		// data.
		SetJsonAddItem( jsonRoot["getitem"], "ReceiveRankReward", false, true );
		
		GameObject obj = (GameObject)ResManager.Instance.Load( "UI/UI_CommonReward" );
		obj.transform.parent = MissionControl.GetInstance().transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		obj.GetComponent<CommonReward>().InitItem( jsonRoot.Get("getitem"), false, false );
		SoundManager.GetInstance().UISoundPlay( "UI_SND_ETC_REWARD", base.gameObject.transform );
		
		// The mission plate, the reward progress and the reward window are refreshed after the
		// reward data is updated.
		MissionControl.GetInstance().CurrentPlate.SetMissionPlate( GAME.GetInstance().WorldID );
		MissionControl.GetInstance().RewarProgress.InitClearReward( rewardinfo );
		MissionControl.GetInstance().ClearReward.OnClickClose_RewardWindow();
		
		AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdateAll();
	}
	
	// 재도전 버튼 눌렀을때
	void ReceiveResetCount(WebRequest data)
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		JSONObject jsonRoot = data.result;
		int retruby = jsonRoot.GetInt( "retruby" );
		int currentcount = jsonRoot.GetInt( "currentresetcount" );
		
		MissionChecker checker = GAME.GetInstance().missionChecker;
		GAME.GetInstance().accountInfo.nCash = retruby;
		// 웨이브 초기화인 경우 
		if( GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.SCENARIO )
		{
			// IsCheck becomes true whenever the world already has a list, even if no stage in it
			// matched.
			bool IsCheck = false;
			if( checker.ScenarioInfoDic.ContainsKey( GAME.GetInstance().WorldID ) )
			{
				for( int i = 0; i < checker.ScenarioInfoDic[GAME.GetInstance().WorldID].Count; i++ )
				{
					if( checker.ScenarioInfoDic[GAME.GetInstance().WorldID][i].nStageID == GAME.GetInstance().StageID )
					{
						// The entry is read, changed and written back, so the list holds the new
						// nEngageCnt even if stMissionInfo is a value type.
						CALRERO.stMissionInfo info = checker.ScenarioInfoDic[GAME.GetInstance().WorldID][i];
						info.nEngageCnt = 0;
						checker.ScenarioInfoDic[GAME.GetInstance().WorldID][i] = info;
						break;
					}
				}
				// The remaining count comes from DEF_SENARIO_AUTOCLEAR_COUNT, and the server's
				// reset count is stored.
				checker.RemainEngageCnt = Data.GetConstInt( "DEF_SENARIO_AUTOCLEAR_COUNT" );
				checker.ResetInitCnt = currentcount;
				
				IsCheck = true;
			}
			
			if( IsCheck == false )
			{
				// When the world has no list, a new info is made for the current world and stage,
				// with engage count 0, the constant remaining count and the server's reset count.
				CALRERO.stMissionInfo info;
				info = new CALRERO.stMissionInfo();
				info.InitMissionInfo( GAME.GetInstance().WorldID, GAME.GetInstance().StageID, 0, Data.GetConstInt( "DEF_SENARIO_AUTOCLEAR_COUNT" ), currentcount );
				if( checker.ScenarioInfoDic.ContainsKey( GAME.GetInstance().WorldID ) ){
					checker.ScenarioInfoDic[GAME.GetInstance().WorldID].Add( info );
				}
				else if( !checker.ScenarioInfoDic.ContainsKey( GAME.GetInstance().WorldID ) )
				{
					List<CALRERO.stMissionInfo> InfoList = new List<CALRERO.stMissionInfo>();
					InfoList.Add( info );
					checker.ScenarioInfoDic.Add( info.nWorldID, InfoList );
				}
			}
			
			// The mission popup is rebuilt with argument 0 before the reset popup is destroyed.
			MissionPopupControl.GetInstance().InitMissionPopup(0);
			Object.DestroyImmediate( MissionPopupControl.GetInstance().ResetPopup );
			
			// 웨이브 화면에서 재도전 버튼 눌렀을 경우 
			if( GAME.GetInstance().playMode == CALRERO.PLAY_MODE.HOME )
			{
				if( MissionControl.GetInstance() != null && MissionControl.GetInstance().SweepPopup != null ){
					MissionControl.GetInstance().SweepPopup.GetComponent<SweepRewardControl>().SetSweepBtn();
				}
			}
			// 시나리오 화면에서 재도전 눌렀을 경우 
			else if( GAME.GetInstance().playMode == CALRERO.PLAY_MODE.SCENARIO )
			{
				if( MissionRootMgr.GetInstance() != null && MissionRootMgr.GetInstance().SweepReward != null ){
					MissionRootMgr.GetInstance().SweepReward.SetSweepBtn();
				}
			}
		}
		// 암흑던전 재도전 
		else if( GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.GUERILLA )
		{
			// Indexes the dark-dungeon dictionary by DarkDungeonID and writes the changed copy
			// back after clearing the engage count.
			CALRERO.stMissionInfo info = checker.DarkDungeonInfoDic[GAME.GetInstance().DarkDungeonID];
			info.nEngageCnt = 0;
			info.nResetInitCnt = currentcount;
			checker.DarkDungeonInfoDic[GAME.GetInstance().DarkDungeonID] = info;
			DarkDungeonControl.GetInstance().InitDarkDungeon(0);
			
			// 암흑던전의 재도전/소탕 창 판단 
			if( DarkDungeonControl.GetInstance().SweepPopup == null )
				Object.DestroyObject( DarkDungeonControl.GetInstance().ResetPopup );
			else if( DarkDungeonControl.GetInstance().SweepPopup != null ){
				Object.DestroyImmediate( DarkDungeonControl.GetInstance().SweepPopup.GetComponent<SweepRewardControl>().Popup );
				DarkDungeonControl.GetInstance().SweepPopup.GetComponent<SweepRewardControl>().SetBtnState_DarkRoad( true );
			}
		}
		// 정예던전 재도전 
		else if( GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.ELITE )
		{
			// Elite dungeons are reset the same way, keyed by EliteDungeonID.
			CALRERO.stMissionInfo info = checker.EliteDungeonInfoDic[GAME.GetInstance().EliteDungeonID];
			info.nEngageCnt = 0;
			info.nResetInitCnt = currentcount;
			checker.EliteDungeonInfoDic[GAME.GetInstance().EliteDungeonID] = info;
			UIEliteDungeonLoby loby = AnimateUI.GetInstance().EliteDungeon.GetComponent<UIEliteDungeonLoby>();
			loby.SelectBossIcon( loby.CurrentBossIconIndex, GAME.GetInstance().EliteDungeonID, true, 3, 0 );
			// CurrentBossIconIndex is 1-based, so an index of 1 refreshes ItemList[0]. The icon
			// gets the cleared engage count and the VIP elite count cap.
			loby.BossIconCtrl.ItemList[loby.CurrentBossIconIndex-1].GetComponent<UIEliteDungeonBossIcon>().InitIconInfo( true, loby.CurrentBossIconIndex-1, info.nStageID, info.nEngageCnt, info.nRank, Data.GetAccountVIPValue( CALRERO.VIP_TYPE.DUNGEONCOUNT_MAX_ELITE ), info.nResetInitCnt );
			
			// 정예던전의 재도전/소탕 창 판단 
			if( loby.SweepPopup == null )
				Object.DestroyImmediate( loby.ResetPopup );
			else if( loby.SweepPopup != null ){
				Object.DestroyImmediate( loby.SweepPopup.GetComponent<SweepRewardControl>().Popup );
				loby.SweepPopup.GetComponent<SweepRewardControl>().SetBtnState_Elite( true );
			}
		}
		
	}
	
	/*
	 * 키유니크 보냈을때 
	 * 
	 * */
	void ReceiveGoldExpedition_Guild_Income( WebRequest data )
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		JSONObject jsonRoot = data.result;
		// Only the gold balance is stored; the guild list is then requested again to show the new
		// state.
		GAME.GetInstance().accountInfo.nGold = jsonRoot.GetInt( "retgold" );
		
		GetInstance().OnReqGoldExpedition_Guild_MyList( GAME.CurrentAID );
	}
	
	void ReceiveGoldExpedition_Stage( WebRequest data )
	{
		if( HttpErrorManager.CheckErrorAndFinishUI(data) == true ) 
			return;
		
		JSONObject jsonRoot = data.result;
		
		// Target info goes to ExpeditionMgr before either stage-info view is filled.
		ExpeditionMgr.GetInstance().InitTargetInfo( jsonRoot );
		
		// If AnimateUI exists, the stage info inside ExpeditionBridge is filled. Otherwise
		// MissionRootMgr is activated and a new UI_ExpeditionStageInfo is placed at its origin and
		// filled with the same JSON.
		if( AnimateUI.GetInstance() )
		{
			AnimateUI.GetInstance().ExpeditionBridge.GetComponentInChildren<UIExpeditionStageInfo>().InitStageData( jsonRoot );
		}
		else
		{
			MissionRootMgr.GetInstance().gameObject.SetActive(true);
			GameObject obj = (GameObject) ResManager.Instance.Load( "UI/UI_ExpeditionStageInfo" );
			obj.transform.parent = MissionRootMgr.GetInstance().gameObject.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.GetComponent<UIExpeditionStageInfo>().InitStageData( jsonRoot );
		}
	}
}
