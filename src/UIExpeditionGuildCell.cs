/*
 * Fills one row of the expedition guild-hero list and turns its button presses into server
 * requests. InitCellInfo picks one of three layouts from a type code (0 registered hero with
 * income, 1 own hero not yet registered, 2 another member's hero for hire) and stores the type,
 * CID and, for type 2, the ally id that the click handlers later send. The hire handler reads
 * level and price back from the labels InitCellInfo wrote, so it relies on that call having run
 * first. Confirmations go through a two-button popup whose confirm callback issues the request.
 */
using CALRERO;
using UnityEngine;
using System;
using CALRERO_Common;

public class UIExpeditionGuildCell : MonoBehaviour {

	public UISprite CharIcon;
	public UILabel Level;
	public UILabel RegistBtnLabel;
	public UILabel HireBtnLabel;
	public UISprite HireValueIcon;
	public UILabel HireValue;
	public UILabel IncomeTitle;
	public UILabel IncomeValue;
	public UILabel IncomeTimeTitle;
	public UILabel IncomeTimeValue;
	public UISlider HPGage;
	public UILabel HPValue;
	public UILabel WarpoitTitle;
	public UILabel WarpointValue;
	public UILabel Name;
	public GameObject Income;
	public GameObject HPObj;
	public GameObject RegistBtn;
	public GameObject HireBtn;

	GameObject TwoBtnPop;
	GameObject OneBtnPop;

	/// <summary>
	/// Layout code from InitCellInfo; OnclickRegistrationBtn uses it to choose between collecting
	/// income at once (0) and asking before registering.
	/// </summary>
	int celltype;
	long ncid;
	/// <summary>
	/// Set only for type 2, from the regtime argument, which the list controller fills with the
	/// entry's aid; Hire sends it.
	/// </summary>
	long naid;

	void Start(){
		InitString ();
	}

	void InitString(){
		HireBtnLabel.text = Data.GetString_UI ("STRING_UI_EXPEDITION_GUILD_HERO_HIRE");
		IncomeTitle.text = Data.GetString_UI ("STRING_UI_EXPEDITION_GUILD_HERO_REGISTRATION_INCOME");
		IncomeTimeTitle.text = Data.GetString_UI ("STRING_UI_EXPEDITION_GUILD_HERO_REGISTRATION_TIME");
		WarpoitTitle.text = Data.GetString_UI ("STRING_UI_HERO_ABILTIY_BATTLE_POWER");
	}

	public void InitCellInfo(int type, long cid, int classtype, int level, int Maxhp, int warpoint, int incomevalue, int regtime, string name){
		celltype = type;
		ncid = cid;

		if(type == 0){
			Income.SetActive(true);
			HPObj.SetActive(false);
			RegistBtn.SetActive(true);
			HireBtn.SetActive(false);
			RegistBtnLabel.text = Data.GetString_UI("STRING_UI_EXPEDITION_GUILD_HERO_SUMMON");
			IncomeValue.text = "[ffc300]" + incomevalue.ToString() + " [f0dcc8]" + Data.GetString_NAMING("STRING_NAMING_GAMEMONEY_001");
			SetSpanTime(regtime);
		}

		else if(type == 1){
			Income.SetActive(false);
			HPObj.SetActive(true);
			HPObj.transform.localPosition = Vector3.zero;
			RegistBtn.SetActive(true);
			HireBtn.SetActive(false);
			RegistBtnLabel.text = Data.GetString_UI("STRING_UI_EXPEDITION_GUILD_HERO_REGISTER");
			WarpointValue.text = warpoint.ToString();
			HPValue.text = Maxhp.ToString();
		}

		else if(type == 2){
			naid = regtime;
			Income.SetActive(false);
			HPObj.SetActive(true);
			RegistBtn.SetActive(false);
			HireBtn.SetActive(true);
			WarpointValue.text = warpoint.ToString();
			HPValue.text = Maxhp.ToString();
			// If the first AllianceCharInfo entry already has a non-zero CID, the price is the
			// ruby constant; otherwise it is the gold amount passed as incomevalue. OnClickHireBtn
			// later tells the two apart by the sprite name set here.
			if(ExpeditionMgr.GetInstance().AllianceCharInfo[0].nCID != 0){
				HireValueIcon.spriteName = "ruby_mini";
				HireValue.text = Data.GetConstInt("DEF_EXPEDITION_HIRE_RUBY_COST").ToString();
			}
			else{
				HireValueIcon.spriteName = "gold_mini";
				HireValue.text = incomevalue.ToString();
			}
			Name.text = name;
		}

		Level.text = level.ToString();
		// The class type is appended to the sprite name, e.g. class 3 gives expedition_class_pc03.
		CharIcon.spriteName = "expedition_class_pc0" + classtype.ToString();
	}

	void SetSpanTime(int nLastAccess){
		string sBuf = string.Empty;

		// Both times are derived from the same server clock, so the span depends only on
		// nLastAccess; the branches below show days/hours/minutes, hours/minutes or minutes alone,
		// e.g. a span of 0 days 2 hours 5 minutes takes the second branch.
		DateTime AccessTime = CALRERO_Util.UnixEpoch(GAME.GetInstance().accountInfo.nServerTime - nLastAccess);
		DateTime TimeNow = CALRERO_Util.UnixEpoch(GAME.GetInstance().accountInfo.nServerTime);
		TimeSpan t = TimeNow - AccessTime;

		if(t.Days > 0){
			IncomeTimeValue.text = sBuf + t.Days + Data.GetString_UI("STRING_UI_FRIEND_LABEL_040" ) + " " + t.Hours + Data.GetString_UI("STRING_UI_FRIEND_LABEL_041") + " " + t.Minutes + Data.GetString_UI("STRING_UI_FRIEND_LABEL_042");
		}else if(t.Days == 0 && t.Hours > 0){
			IncomeTimeValue.text = sBuf + " " + t.Hours + Data.GetString_UI("STRING_UI_FRIEND_LABEL_041") + " " + t.Minutes + Data.GetString_UI("STRING_UI_FRIEND_LABEL_042");
		}else if(t.Days == 0 && t.Hours == 0 && t.Minutes > 0){
			IncomeTimeValue.text = sBuf + " " + t.Minutes + Data.GetString_UI("STRING_UI_FRIEND_LABEL_042");
		}else if(t.Days == 0 && t.Hours == 0 && t.Minutes == 0){
			IncomeTimeValue.text = sBuf + " " + t.Minutes + Data.GetString_UI("STRING_UI_FRIEND_LABEL_042");
		}
	}

	private void OpenPopup( string Msg, PopupControl.ButtonClicked confirmHandler, string BtnName = null ) {
		// Unity's bool conversion treats a destroyed object as false, so any earlier popup still
		// alive is removed first and at most one tracked two-button popup exists per cell.
		if (TwoBtnPop != false) Destroy( TwoBtnPop );
		PopupControl popup = PopupControl.TwoButton( transform );
		popup.Message = Msg;
		popup.SetConfirmBtn( confirmHandler, BtnName );
		TwoBtnPop = popup.gameObject;
	}

	private void OneBtnPopup(string Msg){
		if (OneBtnPop != false) Destroy( OneBtnPop );
		PopupControl popup = PopupControl.OneButton (transform);
		popup.Message = Msg;

		OneBtnPop = popup.gameObject;
	}

	public void OnclickRegistrationBtn(){
		/// if type is 0, income can regist immediately.
		if(celltype == 0){
			UINetManager.GetInstance().OnReqGoldExpedition_Guild_Income(GAME.GetInstance().accountInfo.accountID, ncid);
		}else{
			OpenPopup(Data.GetString_MSG("STRING_MSG_EXPEDITION_GUILD_HERO_RESISTER"), Registration);
		}
	}

	public void OnClickHireBtn(){
		bool bcheck = false;
		for(int i=0;i<GAME.GetInstance().accountInfo.stCharInfo.Count;i++){

			// Hiring is allowed when at least one of the account's characters is at or above the
			// hero's level, which is read back from the Level label.
			if(GAME.GetInstance().accountInfo.stCharInfo[i].nLevel >= int.Parse(Level.text)){
				bcheck = true;
			}

		}
		if(bcheck == true){
			// The currency is inferred from the icon chosen in InitCellInfo; a shortage shows the
			// matching error and returns before any popup opens.
			if(HireValueIcon.spriteName.Equals("ruby_mini")){
				if(GAME.GetInstance().accountInfo.nCash < int.Parse(HireValue.text)){
					HttpErrorManager.ShowPropertyShortage(eItemBuyPriceType.PriceType_PayCash);
					return;
				}
			}else{
				if(GAME.GetInstance().accountInfo.nGold < int.Parse(HireValue.text)){
					HttpErrorManager.ShowPropertyShortage(eItemBuyPriceType.PriceType_PayGold);
					return;
				}
			}

			// The lobby's bHaveGuildMember only changes the confirmation text; both popups confirm
			// into Hire.
			if(AnimateUI.GetInstance().ExpeditionBridge.GetComponent<UIExpeditionLoby>().bHaveGuildMember){
				OpenPopup(Data.GetString_MSG("STRING_MSG_EXPEDITION_GUILD_HERO_REHIRE"), Hire);
			}else{
				OpenPopup(Data.GetString_MSG("STRING_MSG_EXPEDITION_GUILD_HERO_HIRE"), Hire);
			}
		}else{
			OneBtnPopup(Data.GetString_MSG("STRING_MSG_EXPEDITION_GUILD_HERO_HIRE_LEVEL_LIMIT"));
		}
	}

	void Registration(){
		UINetManager.GetInstance().OnReqGoldExpedition_Guild_RegChar(GAME.GetInstance().accountInfo.accountID, ncid);
	}

	void Hire(){
		UINetManager.GetInstance().OnReqGoldExpedition_Guild_Hire(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().guildInfo.nGuildID,ncid, naid);
	}
}
