/*
 * Runs the treasure gacha shop with a gold tab and a ruby tab. Start subtracts the time since the
 * shop was last closed from the server's remaining time, then opens the last used tab after a
 * frame. Each tab switch clears the selection and total and refills the slots from the cached shop
 * JSON. The ruby tab also shows progress toward the special box. Buying asks for confirmation and
 * sends the selected slots, and RenewalData merges the reply into the cache. Update counts the
 * timer down and closes the shop at zero.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TreasureShopMain : MonoBehaviour {

	/// <summary>
	/// The values are the gacha type codes sent with purchase requests. SPECIAL is used only by
	/// OnClickTreasureBox.
	/// </summary>
	private enum GachaType {
		TREASURE_BOX_GOLD	= 30, 
		TREASURE_BOX_CASH	= 40, 
		TREASURE_BOX_SPECIAL= 41
	}

	public UIButton GoldTap;
	public UIButton RubyTap;
	public UIButton BuyBtn;

	public UILabel RemainTimeTitle;
	public UILabel RemainTime;
	public UILabel ShopExplain;
	public UILabel TreasureFlagTitle;
	public UILabel BuyCount;
	public UILabel TreasureExplain;
	public UILabel TotalCost;
	public UILabel CountLabel;
	public UISlider BuyCountSlider;

	public GameObject[] ItemList;
	public UISprite ItemBg;
	public UISprite MoneyTypeIcon;
	public UISprite BoxIcon;
	public UISprite EmptyTreasureImg;

	public GameObject TreasureGroup;
	public GameObject TreasureReady;
	public GameObject TreasureBox;

	private int TotalMoney = 0;
	private int nBuyCount = 0;

	private List<int> SelectIndex = new List<int>();

	private JSONObject ListData;
	/// <summary>
	/// Remaining shop time in seconds. Update counts it down, and it is written back to the shared
	/// shop list on close.
	/// </summary>
	private double nRemainTime;
	private double gaptime;
	private int LastMin = -1;

	private GameObject m_popup;

	void Start () 
	{
		// OnClickClose sets CloseTime, so reopening the shop subtracts the time it was closed. For
		// example, 7200 seconds left and 600 seconds closed gives 6600.
		TimeSpan timeDiff = DateTime.Now - GAME.GetInstance().CloseTime;
		gaptime = timeDiff.TotalSeconds;

		InitString();
		InitData();
		StartCoroutine("DelaySetDefaultTap");
	}

	void InitString()
	{
		GoldTap.title.text	= Data.GetString_UI("STRING_UI_GACHASHOP_TAB_GOLD");
		RubyTap.title.text	= Data.GetString_UI("STRING_UI_GACHASHOP_TAB_RUBY");
		BuyBtn.title.text	= Data.GetString_UI("STRING_UI_GACHASHOP_BUYCHECK");
		ShopExplain.text	= Data.GetString_UI("STRING_UI_GACHASHOP_GUIDE_001");
		TreasureFlagTitle.text	= Data.GetString_UI("STRING_UI_GACHASHOP_SPECIAL");
		RemainTimeTitle.text	= Data.GetString_UI("STRING_UI_GACHASHOP_TIME_MAIN");
	}

	void InitData()
	{
		ListData = GAME.GetInstance().TreasureShopList;

		nBuyCount = ListData.GetInt("ruby_buy_count");
		nRemainTime = ListData.GetInt("shopremainsec");
		nRemainTime -= gaptime;

		// gaptime is zeroed after use so the closed time is subtracted only once.
		gaptime = 0;
	}

	IEnumerator DelaySetBuyCount()
	{
		yield return new WaitForEndOfFrame();

		// The slider fills toward the special-box threshold. For example, 3 purchases with a
		// threshold of 10 gives 0.3 and the label "3/10". CheckTreasureBox starts this only below
		// the threshold.
		BuyCountSlider.value	= nBuyCount / (float)Data.GetConstInt("DEF_GACHASTORE_SPEICAL_COUNT_01");
		BuyCount.text			= nBuyCount + "/" + Data.GetConstInt("DEF_GACHASTORE_SPEICAL_COUNT_01");
	}

	IEnumerator DelaySetDefaultTap()
	{
		yield return new WaitForEndOfFrame();
		if(GAME.GetInstance().CurTapTypeGold == true) {
			OnClickGoldTap();
		}
		else {
			OnClickRubyTap();
		}

		GAME.GetInstance().CloseIndicator(true);
	}

	void ChangeGoldType()
	{
		EmptyTreasureImg.enabled = true;
		// Switching tabs drops any selection and resets the total, since the selected slots belong
		// to the other tab's items.
		SelectIndex.RemoveRange(0, SelectIndex.Count);
		GAME.GetInstance().CurTapTypeGold							= true;
		ItemBg.spriteName											= "RS_box01";
		TreasureGroup.SetActive(false);
		BuyBtn.SetSpriteName("btn_087");
		ShopExplain.gameObject.SetActive(true);
		
		MoneyTypeIcon.spriteName									= "icon_coin_gold_mini";
		MoneyTypeIcon.MakePixelPerfect();
		
		GoldTap.GetComponentInChildren<UISprite>().depth			= 1;
		RubyTap.GetComponentInChildren<UISprite>().depth			= 0;
		
		TotalMoney													= 0;
		TotalCost.text												= "0";
	}

	void ChangeRubyType()
	{
		EmptyTreasureImg.enabled = false;
		SelectIndex.RemoveRange(0, SelectIndex.Count);
		GAME.GetInstance().CurTapTypeGold							= false;
		ItemBg.spriteName											= "RS_box02";
		TreasureGroup.SetActive(true);
		CheckTreasureBox();
		BuyBtn.SetSpriteName("btn_088");
		ShopExplain.gameObject.SetActive(false);
		
		MoneyTypeIcon.spriteName									= "icon_ruby_mini";
		MoneyTypeIcon.MakePixelPerfect();
		
		GoldTap.GetComponentInChildren<UISprite>().depth			= 0;
		RubyTap.GetComponentInChildren<UISprite>().depth			= 1;
		
		TotalMoney													= 0;
		TotalCost.text												= "0";
	}

	public void OnClickGoldTap()
	{
		GoldTap.SetDisable(true);
		RubyTap.SetDisable(false);
		
		ChangeGoldType();
		RenewalItem();
	}

	public void OnClickRubyTap()
	{
		GoldTap.SetDisable(false);
		RubyTap.SetDisable(true);

		ChangeRubyType();
		RenewalItem();
	}

	public void OnClickBuyBtn()
	{
		// A purchase stops early if nothing is selected or the inventory is full; the
		// full-inventory check shows its own UI.
		if(SelectIndex.Count == 0) {
			return;
		}

		if (GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI()) {
			return;
		}

		string szMsg;

		if(GAME.GetInstance().CurTapTypeGold == true) {
			szMsg = "STRING_MSG_SHOP_011";

			// Only the balance of the current tab's currency is checked. A shortage shows the
			// matching message instead of the confirmation popup.
			if(TotalMoney > GAME.GetInstance().accountInfo.nGold)
			{
				HttpErrorManager.ShowPropertyShortage(CALRERO.eItemBuyPriceType.PriceType_PayGold);
				return;
			}
		}
		else {
			szMsg = "STRING_MSG_SHOP_010";

			if(TotalMoney > GAME.GetInstance().accountInfo.nCash)
			{
				HttpErrorManager.ShowPropertyShortage(CALRERO.eItemBuyPriceType.PriceType_PayCash);
				return;
			}
		}

		PopupControl Popup		= PopupControl.TwoButton(GetComponentInParent<ShopControl>());
		Popup.transform.localPosition	= Vector3.zero;
		Popup.transform.parent			= transform;
		Popup.transform.localScale	= Vector3.one;
		// BuyItem runs only when the popup's confirm button is pressed.
		Popup.SetConfirmBtn(BuyItem);

		Popup.Message			= string.Format(Data.GetString_MSG(szMsg), TotalMoney);
		m_popup = Popup.gameObject;
	}

	public void BuyItem()
	{
		JSONObject SendData	= new JSONObject();
		
		for(int i = 0; i < SelectIndex.Count; i++)
		{
			// SendData becomes a JSON array of the selected buyslot numbers, in selection order.
			SendData.Put(SelectIndex[i]);
		}

		int nGachaType = 0;
		if(GAME.GetInstance().CurTapTypeGold == true) {
			nGachaType		= (int)GachaType.TREASURE_BOX_GOLD;
		}
		else {
			nGachaType		= (int)GachaType.TREASURE_BOX_CASH;
		}
		
		UINetManager.GetInstance().OnRequestTreasureShopBuy(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, SendData, nGachaType);
	}

	public void OnClickTreasureBox()
	{
		if (GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI()) {
			return;
		}

		int nGachaType = (int)GachaType.TREASURE_BOX_SPECIAL;
		UINetManager.GetInstance().OnRequestTreasureShopBuy(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, null, nGachaType);
	}

	public void OnClickClose()
	{
		if(GAME.GetInstance().TreasureShopList != null) {
			// The remaining time is saved back truncated to whole seconds, along with the close
			// time, so the next Start can subtract the elapsed time.
			GAME.GetInstance().TreasureShopList.Put("shopremainsec", (int)nRemainTime);
		}
		GAME.GetInstance().CloseTime		= DateTime.Now;
		AnimateUI.GetInstance().CloseTreasureShop();
	}

	public void AddBuyItem(int index, int cost)
	{
		TotalMoney					+= cost;
		SelectIndex.Add(index);
		TotalCost.text				= TotalMoney.ToString();
	}

	public void RemoveBuyItem(int index, int cost)
	{
		TotalMoney					-= cost;
		SelectIndex.Remove(index);
		TotalCost.text				= TotalMoney.ToString();
	}

	private void RenewalItem()
	{
		for(int i = 0; i < ItemList.Length; i++)
		{
			// Every slot is cleared first, so slots missing from the tab's data stay empty.
			ItemList[i].GetComponent<TreasureShopItem>().ClearInfo();
		}

		if(GAME.GetInstance().CurTapTypeGold == true) {
			//Gold
			JSONObject ItemData		= ListData.Get("gold_treasure");
			int costData			= ListData.GetInt("gold_box_need_gold");

			for(int i = 0; i < ItemData.Count; i++) {
				// Each item's buyslot picks its widget, and every item on a tab shares one price
				// from the shop data.
				UpdateItemInfo(ItemData[i].GetInt("buyslot"), ItemData[i], costData);
			}
		}
		else {
			//Ruby
			JSONObject ItemData		= ListData.Get("ruby_treasure");
			int costData			= ListData.GetInt("ruby_box_need_ruby");
	
			for(int i = 0; i < ItemData.Count; i++){
				UpdateItemInfo(ItemData[i].GetInt("buyslot"), ItemData[i], costData);
			}
		}
	}

	public void RenewalData(JSONObject ReData, int RubyCount)
	{
		// Each returned item replaces the cached entry with the same buyslot on the current tab
		// and redraws that slot. Returned items with no match are ignored.
		for(int i = 0; i < ReData.Count; i++)
		{
			if(GAME.GetInstance().CurTapTypeGold == true) {
				for(int j = 0; j < ListData.Get("gold_treasure").Count; j++)
				{
					if(ListData.Get("gold_treasure")[j].GetInt("buyslot") == ReData[i].GetInt("buyslot"))
					{
						ListData.Get("gold_treasure")[j]	= ReData[i];
						UpdateItemInfo(ListData.Get("gold_treasure")[j].GetInt("buyslot"), ListData.Get("gold_treasure")[j], ListData.GetInt("gold_box_need_gold"));
						break;
					}
				}
			}
			else {
				for(int j = 0; j < ListData.Get("ruby_treasure").Count; j++)
				{
					if(ListData.Get("ruby_treasure")[j].GetInt("buyslot") == ReData[i].GetInt("buyslot"))
					{
						ListData.Get("ruby_treasure")[j]	= ReData[i];
						UpdateItemInfo(ListData.Get("ruby_treasure")[j].GetInt("buyslot"), ListData.Get("ruby_treasure")[j], ListData.GetInt("ruby_box_need_ruby"));
						break;
					}
				}
			}
		}

		if(GAME.GetInstance().CurTapTypeGold == false) {
			// On the ruby tab, the server's purchase count is always taken. An empty reply leaves
			// the selection in place, while a non-empty one clears it.
			if(ReData.Count == 0) {
				nBuyCount					= RubyCount;
			}
			else {
				SelectIndex.RemoveRange(0, SelectIndex.Count);
				nBuyCount					= RubyCount;
				
				TotalMoney					= 0;
				TotalCost.text				= "0";
			}
			
			ListData.Put("ruby_buy_count", nBuyCount);
			CheckTreasureBox();
		}
		else {
			SelectIndex.RemoveRange(0, SelectIndex.Count);
			
			TotalMoney					= 0;
			TotalCost.text				= "0";
		}
		
		// The updated cache is stored back on GAME, so InitData on a reopened shop starts from it.
		GAME.GetInstance().TreasureShopList = ListData;
	}

	public void UpdateItemInfo(int slot, JSONObject iteminfo, int cost)
	{
		Item item				= new Item();
		item.nItemID			= iteminfo.GetInt("itemid");
		item.nEnchantGrade		= iteminfo.GetInt("grade");
		item.nEnchantLevel		= iteminfo.GetInt("level");
		item.nItemCnt			= iteminfo.GetInt("amount");
		// buyslot is 1-based: slot 1 fills ItemList[0].
		ItemList[slot - 1].GetComponent<TreasureShopItem>().InitItem(item, cost, slot);
		ItemList[slot - 1].GetComponent<TreasureShopItem>().ReFillEffect();
		ItemList[slot - 1].GetComponentInChildren<ItemTooltipTouch>().InitTooltipTouch(item.nItemID, item.nEnchantGrade);
	}

	private void CheckTreasureBox()
	{			
		// Below the threshold the progress view is shown. At or above it, the box appears with the
		// integer quotient of purchases over the threshold; for example, 25 purchases with a
		// threshold of 10 shows 2.
		if(nBuyCount < Data.GetConstInt("DEF_GACHASTORE_SPEICAL_COUNT_01")) {
			TreasureReady.SetActive(true);
			TreasureBox.SetActive(false);
			StartCoroutine("DelaySetBuyCount");
			
			BoxIcon.gameObject.transform.localPosition	= new Vector3(364, -67);
			TreasureExplain.text		= Data.GetString_UI("STRING_UI_GACHASHOP_GUIDE_002");
			
			CountLabel.text				= "";
		}
		else {
			TreasureReady.SetActive(false);
			TreasureBox.SetActive(true);
			
			BoxIcon.gameObject.transform.localPosition	= new Vector3(364, -92);
			TreasureExplain.text		= Data.GetString_UI("STRING_UI_GACHASHOP_SPECIAL_OPEN");
			CountLabel.text				= string.Format(Data.GetString_UI("STRING_UI_GACHASHOP_SPECIAL_OPENCOUNT"), nBuyCount / Data.GetConstInt("DEF_GACHASTORE_SPEICAL_COUNT_01"));
		}
	}

	public void UpdateTimeInfo()
	{
		double value		= nRemainTime;
		// For example, 5000 seconds gives 1 hour and 23 minutes. The label is redrawn only when
		// the minute changes.
		int hours			= (int)value / 3600;
		int min				= ((int)value - (hours * 3600)) / 60;

		if(LastMin != min) {
			LastMin				= min;
			RemainTime.text		= string.Format(Data.GetString_UI("STRING_UI_GACHASHOP_TIME_SUB"), hours, min);
		}
	}

	void Update () 
	{
		// At zero the cached list is dropped, a new flag is raised on the main UI, and a message
		// opens before the shop closes. OnClickClose then skips saving the time because the list
		// is null.
		if(nRemainTime > 0) {
			nRemainTime			-= Time.deltaTime;
			UpdateTimeInfo();
		}
		else {
			GAME.GetInstance().TreasureShopList = null;
			AnimateUI.GetInstance().bCheckNewFlag = true;
			HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().transform, Data.GetString_MSG("STRING_MSG_GACHASHOP_001"), CALRERO.UI_ID.NONE);
			OnClickClose();
		}
	}
}
