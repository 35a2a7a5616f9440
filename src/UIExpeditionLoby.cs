/*
 * Drives the expedition lobby: it shows the stage path, the reset counter and the player's
 * three-slot party, and forwards button presses to the network layer. InitLobyInfo is the entry
 * point for a server reply; it rebuilds the party in CharInfoArray and the parallel charCidArray,
 * hands the order to ExpeditionMgr, sends the resulting group back with SetGroup and redraws the
 * slots. ChangeCharInfoArray swaps two slots and resends the group the same way. The two arrays
 * must stay index-aligned, since CharInfoArray feeds the display and charCidArray feeds the group
 * requests.
 */
using UnityEngine;
using CALRERO;
using CALRERO.Attributes;
using CALRERO_Common;

public class UIExpeditionLoby : MonoBehaviour {

	public UIButton ResetBtn;
	public UILabel ResetBtnLabel;
	public UILabel ResetBtnCost;
	public UILabel TitleLabel;
	public UILabel ShopBtnLabel;
	public UILabel GuildBtnLabel;

	public GameObject[] StageIcon = new GameObject[5];
	public ExpeditionCharInfo[] CharInfoArray = new ExpeditionCharInfo[3];

	public Transform LeftObj;
	public Transform StageIconObj;
	public GameObject[] CharInfo;
	public GameObject[] StageLine;

	/// <summary>
	/// CIDs in party order, kept aligned with CharInfoArray; a 0 marks an empty slot.
	/// </summary>
	private long[] charCidArray = new long[3];


	/// <summary>
	/// Read by the guild-hero cells to pick the rehire wording.
	/// </summary>
	public bool bHaveGuildMember;

	public int CurDungeonId;

	public UIButton GameGuideBtn;

	void Start(){
		InitString ();
	}

	void InitString(){
		ResetBtnLabel.text = Data.GetString_UI ("STRING_UI_EXPEDITION_RESTART");
		TitleLabel.text = Data.GetString_UI ("STRING_UI_EXPEDITION_TITLE");
		ShopBtnLabel.text = Data.GetString_UI ("STRING_UI_EXPEDITION_SHOP_TITLE");
		GuildBtnLabel.text = Data.GetString_UI ("STRING_UI_EXPEDITION_GUILD_HERO");
	}

	public void ResetData(){

		for(int i=0;i<StageLine.Length;i++){
			StageLine[i].GetComponent<UISprite>().color = Color.black;
		}

		for(int i=0;i<StageIcon.Length;i++){
			Destroy(StageIcon[i]);
		}
		StageIcon = new GameObject[5];
	}

	public void InitLobyInfo(JSONObject json){

		AnimateUI.GetInstance().IsUIIDMove = false;
		GAME.GetInstance().CloseIndicator (true);
		GAME.GetInstance().rollbackSelectedCharIndex();

		///remove ExpeditionMgr's list.
		ExpeditionMgr.GetInstance().ResetMyList();
		///remove Loby's list.
		for(int i=0;i<CharInfoArray.Length; i++){
			CharInfoArray[i].nCid = 0;
			charCidArray[i] = 0;
		}

		///set point and btns
		AnimateUI.GetInstance().HomeUpperBtn.SetExpeditionPointBtns();

		int resetcount = Data.GetAccountVIPValue(VIP_TYPE.DUNGEONCOUNT_RESET_EXPEDITION);
		// Remaining resets are the VIP allowance minus those used: an allowance of 3 with 1 used
		// shows 2/3 and keeps the button enabled; at 0 remaining it is disabled.
		int curremaincount = resetcount - json.GetInt("reset_count");
		ResetBtnCost.text = string.Format("[ffc300]{0}[f0dcc8]/{1}[-]", curremaincount, resetcount);
		ResetBtn.isEnabled = (curremaincount > 0) ? true : false;

		// The current stage is the one after the last cleared stage.
		CurDungeonId = json.GetInt("clear_stage") +1;
		InitStageIcon(CurDungeonId, json["stage_info"]);
		GAME.GetInstance().ExpeditionStageID = CurDungeonId;


		///my character InitInfo
		CharStatManager CharStatMgr =  GAME.GetInstance().GetComponent<CharStatManager>();
		int count = 0;
		JSONObject myinfo = json["my_character_info"];
		for(int i=0; i<myinfo.Count ; i++){
			// Class types are 1-based, so CharStat is indexed by class type minus one; current HP
			// is capped at the stat table's maximum.
			STAT charStatus =CharStatMgr.CharStat[myinfo[i].GetInt("class_type") - 1];

			CharInfoArray[count].nCid = myinfo[i].GetLong("cid");
			charCidArray[count] = CharInfoArray[count].nCid;

			CharInfoArray[count].nCurHp = Mathf.Min(charStatus.HPMax ,myinfo[i].GetInt("curhp"));
			CharInfoArray[count].nMaxHp = charStatus.HPMax;
			CharInfoArray[count].nLevel = myinfo[i].GetInt("level");
			CharInfoArray[count].nClassType = myinfo[i].GetInt("class_type");
			CharInfoArray[count].nWarPoint = myinfo[i].GetInt("warpoint");
			CharInfoArray[count].strName = GAME.GetInstance().accountInfo.strAccountName;

			count ++;
		}

		///set cidArray
		JSONObject reinfo = json["ge_character_group"];
		// Collects the non-zero saved group CIDs from keys cid1 and cid2, packed to the front of
		// recidarray.
		int recount = 0;
		long[] recidarray = new long[3];
		for(int i=1; i<3 ;i++){
			string ReCid = "cid"+i;
			if(reinfo.GetInt(ReCid) != 0){
				recidarray[recount] = reinfo.GetLong(ReCid);
				recount++;
			}else{
				continue;
			}
		}

		if(reinfo.GetLong("cid1") != 0){
			///확인하는 부분은 복잡하지만 로비 진입 시 첫 시작만 타므로 괜찮을것이다.
			if(count != recount){
				bool equipcheck = false;
				for(int i=0;i<3;i++){
					if(charCidArray[i] != 0){
						for(int j=0; j<3; j++){
							if(charCidArray[i] == recidarray[j]){
								equipcheck = true;
								break;
							}
						}
						if(!equipcheck){
							recidarray[recount] = charCidArray[i];
							recount++;
						}else{
							equipcheck = false;
						}
					}
				}
			}

			for(int i=0; i<3;i++){
				charCidArray[i] = recidarray[i];
			}

			// Reorders the character records to follow the CID order; a slot whose CID matches
			// none stays a default struct with nCid 0, which RefreshCharInfo hides.
			ExpeditionCharInfo[] TempCharInfoArray = new ExpeditionCharInfo[3];
			for(int i=0;i<3; i++){
				if(charCidArray[i] != 0){
					for(int j=0; j<3; j++){
						if(charCidArray[i] == CharInfoArray[j].nCid){
							TempCharInfoArray[i] = CharInfoArray[j];
							break;
						}
					}
				}
			}
			CharInfoArray = TempCharInfoArray;
		}else{
			ExpeditionCharInfo[] TempCharInfoArray = new ExpeditionCharInfo[3];
			int topindex = -1;
			int topstat = 0;
			for(int i=0; i<CharInfoArray.Length; i++){
				// No saved group: the currently selected character takes slot 0 and its CID in the
				// source array is zeroed so the picks below skip it.
				if(CharInfoArray[i].nCid == GAME.GetInstance().getSelectedCharacterInfo().nCID){
					TempCharInfoArray[0] = CharInfoArray[i];
					charCidArray[0] = CharInfoArray[i].nCid;
					CharInfoArray[i].nCid = 0;
					break;
				}
			}
			//이전 그룹에 아무도 등록되어 있지 않을 경우 ex) 기본 10레벨 캐릭터인 권아 
			for(int i=1;i<3;i++){
				for(int j=0;j<CharInfoArray.Length ;j++){
					if(CharInfoArray[j].nCid != 0 && CharInfoArray[j].nWarPoint >= topstat){
						topindex = j;
						topstat = CharInfoArray[j].nWarPoint;
					}
				}
				topstat = 0;
				if (topindex != -1) {
					TempCharInfoArray [i] = CharInfoArray [topindex];
					charCidArray [i] = CharInfoArray [topindex].nCid;
					CharInfoArray [topindex].nCid = 0;
				}
				topindex = -1;
			}
			CharInfoArray = TempCharInfoArray;
		}
		ExpeditionMgr.GetInstance().MycharList = CharInfoArray;
		ExpeditionMgr.GetInstance().sortCharlistbylive();
		// The array is read back from ExpeditionMgr after its sort, and the CIDs are rebuilt from
		// it so the group sent to the server matches that order.
		CharInfoArray = ExpeditionMgr.GetInstance().MycharList;
		for(int i=0;i<3;i++){
			charCidArray[i] = CharInfoArray[i].nCid;
		}
		UINetManager.GetInstance().OnReqGoldExpedition_SetGroup(GAME.GetInstance().accountInfo.accountID, charCidArray[0], charCidArray[1], charCidArray[2]);

		RefreshCharInfo();

		ExpeditionMgr.GetInstance().SetMyCharFirstIndex();

		// A shop shortcut opens the expedition shop right after the lobby is set up.
		if(AnimateUI.GetInstance().ShortCutType == SHORTCUT_TYPE.POINT_SHOP2){
			OnClickShop();
		}
	}

	public void ChangeCharInfoArray(int target1index, int target2index){
		ExpeditionCharInfo TempCharInfo = new ExpeditionCharInfo();
		long tempCidInfo = 0;

		// Both parallel arrays are swapped together so the displayed slots and the group sent to
		// the server stay aligned.
		tempCidInfo = charCidArray[target1index];
		TempCharInfo = CharInfoArray[target1index];
		
		CharInfoArray[target1index] = CharInfoArray[target2index];
		charCidArray[target1index] = charCidArray[target2index];
		CharInfoArray[target2index] = TempCharInfo;
		charCidArray[target2index] = tempCidInfo;


		UINetManager.GetInstance().OnReqGoldExpedition_SetGroup(GAME.GetInstance().accountInfo.accountID, charCidArray[0], charCidArray[1], charCidArray[2]);

		RefreshCharInfo();
		ExpeditionMgr.GetInstance().SetMyCharFirstIndex();
	}

	public void RefreshCharInfo(){
		for(int i=0;i<3;i++){
			if(CharInfoArray[i].nCid != 0)
			{
				CharInfo[i].SetActive(true);
				CharInfo[i].GetComponent<UIExpeditionCharIcon>().InitInfoByType(CharInfoArray[i].nClassType, CharInfoArray[i].nLevel, CharInfoArray[i].nCid, i, CharInfoArray[i].nCurHp,CharInfoArray[i].nMaxHp, CharInfoArray[i].strName, CharInfoArray[i].nWarPoint); 			
			}
			else
			{
				CharInfo[i].SetActive(false);
			}
		}
	}

	public void InitStageIcon(int curindex, JSONObject stageinfo){
		// Stage 0 is shown as stage 1.
		if(curindex == 0){
			curindex = 1;
		}

		///clear
		for(int i=0;i<5;i++){
			if(StageIcon[i]){
				Destroy(StageIcon[i]);
			}
		}

		///insert StageIcon to array for read it's value
		StageIcon.Initialize();

		///set start point for init Icon
		int start = 1;
		// Icons are shown in pages of five: stages 1 to 5, 6 to 10, and from 11 on the page
		// starting at 11.
		if(curindex < 6){
			start = 1;
		}else if(curindex < 11){
			start = 6;
		}else{
			start = 11;
		}
		
		///init and Arrange
		for(int i=0;i<5;i++){
			StageIcon[i] = (GameObject)ResManager.Instance.Load ("UI/UI_ExpeditionStageIcon");
			StageIcon[i].transform.parent = StageIconObj;
			StageIcon[i].transform.localScale = Vector3.one;

			// Stage info is zero-based, so stage start+i sits at index start+i-1.
			JSONObject enemypc = stageinfo[start+i-1]["enemy_main_charinfo"];

			// Status 2 marks cleared stages, 1 the current one and 0 later ones; a cleared icon
			// other than the first also turns the line leading into it red. With curindex 8 the
			// page starts at 6: stages 6 and 7 are cleared, StageLine[0] turns red, stage 8 is
			// current, 9 and 10 are later.
			if(curindex > (start +i)){
				StageIcon[i].GetComponent<UIExpeditionStageIcon>().InitStageIcon(enemypc.GetInt("level"), enemypc.GetInt("class_type"), 2, gameObject.transform, start+i);
				if(i > 0){
					StageLine[i-1].GetComponent<UISprite>().color = Color.red;
				}
			}else if(curindex == (start +i)){
				if(curindex != 16){
					StageIcon[i].GetComponent<UIExpeditionStageIcon>().InitStageIcon(enemypc.GetInt("level"), enemypc.GetInt("class_type"), 1, gameObject.transform, start+i);
				}

			}else {
				if(curindex != 16){
					StageIcon[i].GetComponent<UIExpeditionStageIcon>().InitStageIcon(enemypc.GetInt("level"), enemypc.GetInt("class_type"), 0, gameObject.transform, start+i);
				}
			}
		}
		
		///Resetpos
		ResetStageIconPos();
	}


	/// <summary>
	/// Resets the stage icon pos.
	/// </summary>
	public void ResetStageIconPos(){

		// Zigzag layout: x steps by 130 per icon and y alternates between 113 and -112.
		StageIcon[0].transform.localPosition = new Vector3(-89,113,0);
		StageIcon[1].transform.localPosition = new Vector3(41,-112,0);
		StageIcon[2].transform.localPosition = new Vector3(171,113,0);
		StageIcon[3].transform.localPosition = new Vector3(301,-112,0);
		StageIcon[4].transform.localPosition = new Vector3(431,113,0);
	}

	public void OnClickBackBtn(){
		AnimateUI.GetInstance().ShortCutType = SHORTCUT_TYPE.DEFAULT;
		AnimateUI.GetInstance().SideFuncBtn.ChatBtnPanel.depth = -1;
		AnimateUI.GetInstance().SideFuncBtn.ChatPanel.depth = -1;

		// Restores the selected character and reloads its data before the expedition screen
		// closes.
		GAME.GetInstance().rollbackSelectedCharIndex();
		GAME.GetInstance().accountInfo.convertCharDataByIndex(GAME.GetInstance().accountInfo.nSelectedCharIndex);
		GAME.GetInstance().SoulMgr.IsRefresh = true;
		AnimateUI.GetInstance().CloseExpeditionDungeon(true);
	}
	
	public void OnClickRule(){
		GameObject GoRule = (GameObject)ResManager.Instance.Load("UI/UI_CommonRule");
		GoRule.GetComponent<UIExpeditionRule>().InitInfo(COMMON_RULE_TYPE.EXPEDITION);
		GoRule.transform.parent = AnimateUI.GetInstance().transform;
		GoRule.transform.localScale = Vector3.one;
		GoRule.transform.localPosition = Vector3.zero;
		AnimateUI.GetInstance().CommonRule = GoRule;
	}
	
	public void OnClickShop(){
		AnimateUI.GetInstance().m_eShopType = SHOP_TYPE.SHOP_EXPEDITION;
		UINetManager.GetInstance().OnRequestCommonShopList(GAME.GetInstance().accountInfo.accountID, SHOP_TYPE.SHOP_EXPEDITION);
	}
	
	public void OnClickGuild(){
		if(GAME.GetInstance().guildInfo.bHaveGuild){
			UINetManager.GetInstance().OnReqGoldExpedition_Guild_MyList(GAME.GetInstance().accountInfo.accountID);
		}else{
			HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().transform, Data.GetString_MSG("STRING_MSG_EXPEDITION_GUILD_HERO_USE_ERROR"), UI_ID.NONE);
		}
	}
	
	public void OnClickReset(){
		PopupControl popup = PopupControl.TwoButton(transform);
		popup.SetDepth( 99 );
		popup.Message = Data.GetString_MSG( "STRING_MSG_EXPEDITION_START" );
		popup.SetConfirmBtn( OnClickSendReqReset );
		
	}

    [UsedImplicitly]
	void OnClickSendReqReset(){
		UINetManager.GetInstance().OnReqGoldExpedition_Reset(GAME.CurrentAID);
	}


	public void OpenStage(){
		///Send Server Package for get Info

		ExpeditionMgr.GetInstance().MycharList = CharInfoArray;
		UINetManager.GetInstance().OnReqGoldExpedition_Stage(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, CurDungeonId);

		int index = 0;
		// Each dungeon owns five consecutive indices, picked by the selected character's level
		// band: under 40, under 61, under 71, under 81, and 81 or more. Dungeon 3 at level 65
		// gives 15 - 2 = 13.
		if (GAME.GetInstance().getSelectedCharacterInfo().nLevel < 40) {
			index =  (CurDungeonId * 5) - 4;
		} else if (GAME.GetInstance().getSelectedCharacterInfo().nLevel < 61) {
			index = (CurDungeonId * 5) - 3;
		} else if (GAME.GetInstance().getSelectedCharacterInfo().nLevel < 71) {
			index = (CurDungeonId * 5) - 2;
		} else if (GAME.GetInstance().getSelectedCharacterInfo().nLevel < 81) {
			index = (CurDungeonId * 5) - 1;
		} else {
			index = (CurDungeonId * 5) - 0;
		}

		GAME.GetInstance().ExpeditionDungonIndex = index;
	}

	public struct ExpeditionCharInfo{
		public long nCid;
		public int nClassType;
		public int nLevel;
		public int nCurHp;
		public int nMaxHp;
		public int nWarPoint;
		public string strName;
	}

}
