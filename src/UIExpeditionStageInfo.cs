/*
 * Expedition stage panel that shows the stage title, the enemy list, the party's HP and warpoints,
 * two reward items, the ticket cost and three boost toggles read from BOOSTER_Dic. InitStageData
 * must run before the toggles or the start button, since it sets nStageID and boostid and resets
 * the ExpeditionMgr buff flags, the checkmarks, functionMoney and the MissionChecker selection.
 * Each toggle keeps its checkmark, its ExpeditionMgr flag and MissionChecker in step, and adds or
 * removes its cash price from functionMoney. OnClickStart checks tickets and applies the HP boost
 * and healing, then either opens a buff selector or sends the start request.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.Globalization;



public class UIExpeditionStageInfo : MonoBehaviour
{
	public UISprite		StageIcon;
	public UILabel		StageTitle;
	public UILabel		RewardTitle;
	public UILabel		CharInfoTitle;
	public GameObject	Char1;
	public GameObject	Char2;
	public UISprite		CharIcon1;
	public UISlider		HPSlider1;
	public UILabel		WarpointTitle1;
	public UILabel		WarpointValue1;
	public UILabel		HPValueLabel1;
	public UISprite		CharIcon2;
	public UISlider		HPSlider2;
	public UILabel		WarpointTitle2;
	public UILabel		WarpointValue2;
	public UILabel		HPValueLabel2;
	public UILabel		EditSoul;
	public UILabel		StartBtn;
	public UILabel		ListTitle;
	public UILabel		TicketValue;

	public UILabel		ItemName1;
	public UILabel		ItemName2;
	public UISprite		ItemIcon1;
	public UISprite		ItemIcon2;
	public UISprite		ItemStar1;
	public UISprite		ItemStar2;
	public UISprite 	ItemSlot1;
	public UISprite 	ItemSlot2;
	/// <summary>
	/// Booster table key read from the stage row in InitStageData; every toggle and OnClickStart
	/// look it up again.
	/// </summary>
	int		boostid = 0;
	/// <summary>
	/// Running total of the cash prices of boosts toggled on that no owned item pays for, so each
	/// new toggle checks cash against everything already chosen.
	/// </summary>
	int		functionMoney = 0;
	int		functionTicket = 0;
	
	/// <summary>
	/// Index i of these arrays belongs to boost i, whose columns sit 3*i after the first boost's
	/// columns in the booster row.
	/// </summary>
	public UILabel[] FunctionTitle;
	public UILabel[] FuncCoin = new UILabel[3];
	public UISprite[] FuncPriceIcon = new UISprite[3];
	public UISprite[] FuncChecker = new UISprite[3];
	public UIExpeditionPCInfoCellCtrl Ctrl;
	/// <summary>
	/// Stage number from the JSON stage field; it is sent with the start request and matched
	/// against the in-game booster table.
	/// </summary>
	int nStageID = 0;


	void Start()
	{
		InitString();
	}

	void InitString()
	{
		EditSoul.text 		= Data.GetString_UI("STRING_UI_MISSION_INFOWINDOW_LABEL_004");
		StartBtn.text 		= Data.GetString_UI("STRING_UI_MISSION_INFOWINDOW_LABEL_006");
		RewardTitle.text 	= Data.GetString_UI("STRING_UI_EXPEDITION_MAX_REWARD");
		WarpointTitle1.text = Data.GetString_UI("STRING_UI_3PVE_INVITE_LAVEL_002");
		WarpointTitle2.text = Data.GetString_UI("STRING_UI_3PVE_INVITE_LAVEL_002");
	}

	/// <summary>
	/// Only MycharList entries 0 and 1 have widgets here; an entry with a zero nCid leaves that
	/// slot's objects as they were.
	/// </summary>
	public void InitMyCharInfo()
	{
		for(int i=0; i<3; i++)
		{
			if(0 != ExpeditionMgr.GetInstance().MycharList[i].nCid)
			{
				if(i == 0)
				{
					Char1.SetActive(true);
					// Class type 1 picks the pc01s icon, and any other class type picks pc02s.
					if(1 == ExpeditionMgr.GetInstance().MycharList[i].nClassType)
						CharIcon1.spriteName = "expedition_class_pc01s";
					else
						CharIcon1.spriteName = "expedition_class_pc02s";
					// The float cast keeps the division from being an integer one: 30 of 120 HP
					// gives 0.25 rather than 0.
					HPSlider1.value = ExpeditionMgr.GetInstance().MycharList[i].nCurHp / (float)ExpeditionMgr.GetInstance().MycharList[i].nMaxHp;
					HPValueLabel1.text = ExpeditionMgr.GetInstance().MycharList[i].nCurHp.ToString() + "/" + ExpeditionMgr.GetInstance().MycharList[i].nMaxHp.ToString();
					// The warpoint is shown after integer division by 10, so 1234 displays as 123.
					WarpointValue1.text = string.Format("{0}", ExpeditionMgr.GetInstance().MycharList[i].nWarPoint/10);
				}
				else if(i == 1)
				{
					Char2.SetActive(true);
					if(1 == ExpeditionMgr.GetInstance().MycharList[i].nClassType)
						CharIcon2.spriteName = "expedition_class_pc01s";
					else
						CharIcon2.spriteName = "expedition_class_pc02s";
					HPSlider2.value = ExpeditionMgr.GetInstance().MycharList[i].nCurHp / (float)ExpeditionMgr.GetInstance().MycharList[i].nMaxHp;
					HPValueLabel2.text = ExpeditionMgr.GetInstance().MycharList[i].nCurHp.ToString() + "/" + ExpeditionMgr.GetInstance().MycharList[i].nMaxHp.ToString();
					WarpointValue2.text = string.Format("{0}", ExpeditionMgr.GetInstance().MycharList[i].nWarPoint/10);
				}
			}
		}
	}

	/// <summary>
	/// Clears all three buff flags, their checkmarks, the price total and the MissionChecker boost
	/// selection first, so a reopened panel starts with no boosts chosen.
	/// </summary>
	public void InitStageData(JSONObject json)
	{
		ExpeditionMgr.GetInstance().bUseDFBuff = false;
		ExpeditionMgr.GetInstance().bUseHPBuff = false;
		ExpeditionMgr.GetInstance().bUseOFBuff = false;
		FuncChecker[0].enabled = FuncChecker[1].enabled = FuncChecker[2].enabled = false;
		functionMoney = 0;
		GAME.GetInstance().GetComponent<MissionChecker>().FunctionBtnClear();

		// nStageID comes from the server JSON, while the title, ticket cost and booster key come
		// from the EXPEDITION_Dic row for ExpeditionDungonIndex.
		nStageID = json.GetInt("stage");
		gameObject.GetComponent<BackButtonHandler>().enabled = true;

		List<string> Stage_Data = Data.GetInstance().EXPEDITION_Dic[GAME.GetInstance().ExpeditionDungonIndex];

		// Column 0 of the stage row is joined with a fixed " / 15 " and the localized stage label.
		StageTitle.text			= Stage_Data[0] + " / 15 " + Data.GetString_UI("STRING_UI_EXPEDITION_STAGE");

		ListTitle.text			= Data.GetString_UI("STRING_UI_EXPEDITION_ENEMY_INFO") + " - " + json.GetString("enemy_username");
		
		Ctrl.InitItems(json);

		InitRewardItem();

		// OnClickStart parses this text again as the required ticket amount, so it must stay a
		// plain integer.
		TicketValue.text		= Stage_Data[6];

		// Every child tweener plays forward to animate the panel in.
		UITweener[] tween = gameObject.GetComponentsInChildren<UITweener>();
		foreach(UITweener tw in tween)
		{
			tw.PlayForward();
		}

		gameObject.GetComponent<BackButtonHandler>().enabled = true;


		// Each pass reads the same booster key from column 22 and fills title i from that boost's
		// name and value columns.
		for(int i=0; i<3; i++)
		{
			boostid = int.Parse(Stage_Data[22]);
			FunctionTitle[i].text = GetFunctionName(boostid, i);
		}

		// Price icons and labels are filled once, for the key left in boostid.
		GetFunctionMoney(boostid);


		SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_PAGE_CHANGE2"	, this.gameObject.transform);
	}

	/// <summary>
	/// Fills the price icon and text for each of the three boosts. If the player owns an item with
	/// the boost's item ID, that item's icon and count are shown; otherwise the table's price type
	/// picks a gold or ruby icon and the price count is shown as text. An unknown key leaves every
	/// widget untouched.
	/// </summary>
	void GetFunctionMoney(int BoostId)
	{
		List<string> BoostInfo = null;

		if(Data.GetInstance().BOOSTER_Dic.ContainsKey(BoostId))
		{
			BoostInfo = Data.GetInstance().BOOSTER_Dic[BoostId];
		}
		else
			return;

		for(int i=0; i<3; i++)
		{
			// Columns repeat every 3 entries per boost, so i = 2 reads ELEMENT_ITEM_ID + 6.
			int indexValue = int.Parse( BoostInfo[(int)GameBooster.ElementType.ELEMENT_ITEM_ID + (i*3)]);

			Item item = GAME.GetInstance().ItemMgr.GetItemToID(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, indexValue);

			if(null != item) // 아이템이 존재하면
			{
				FuncPriceIcon[i].spriteName	= GAME.GetInstance().ItemMgr.GetItemIcon(indexValue, 0 , 1 , true) + "_mini";
				FuncCoin[i].text 			= string.Format(Data.GetString_UI("STRING_UI_MISSION_INFOWINDOW_LABEL_013"), item.nItemCnt);
			}
			else if(null == item) //아이템이 없을때
			{
				FuncPriceIcon[i].enabled 	= true;
				int index_ = (int)GameBooster.ElementType.ELEMENT_PRICE_TYPE + (i*3);

				// A price type other than these two strings keeps the previous sprite name.
				if(BoostInfo[index_].Equals("PriceType_PayGold"))
				{
					FuncPriceIcon[i].spriteName = "icon_coin_gold_mini";
				}
				else if(BoostInfo[index_].Equals("PriceType_PayCash"))
				{
					FuncPriceIcon[i].spriteName = "icon_ruby_mini";
				}

				index_ = (int)GameBooster.ElementType.ELEMENT_PRICE_COUNT + (i*3);
				FuncCoin[i].text = BoostInfo[index_];
			}
		}
	}

	/// <summary>
	/// Returns the localized name of boost Functionindex, with its integer value column substituted
	/// for {0}; a name format holding {0} and a value of 10 gives the name with 10 in place.
	/// Returns null when the key is missing.
	/// </summary>
	string GetFunctionName(int BoostId, int Functionindex)
	{
		List<string> BoostInfo = null;
		
		if(Data.GetInstance().BOOSTER_Dic.ContainsKey(BoostId))
		{
			BoostInfo = Data.GetInstance().BOOSTER_Dic[BoostId];
		}

		if(null != BoostInfo)
		{
			// Description
			string description = Data.GetString_NAMING(BoostInfo[(int)GameBooster.ElementType.ELEMENT_NAME + (Functionindex*3)]);
			return string.Format(description, int.Parse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_VALUE + (Functionindex*3)] ));
		}

		return null;
	}
	
	/// <summary>
	/// Toggles the first boost, which drives bUseOFBuff. Turning it off sends value 0 to
	/// MissionChecker; the price only counts toward functionMoney when no owned item covers it and
	/// it is paid in cash.
	/// </summary>
	public void OnClickFunction1Btn()
	{
		List<string> BoostInfo = null;
		if(Data.GetInstance().BOOSTER_Dic.ContainsKey(boostid))
		{
			BoostInfo = Data.GetInstance().BOOSTER_Dic[boostid];
		}

		// This item lookup decides whether the boost is paid: an owned item with this ID exempts
		// the boost from the cash check and from functionMoney.
		int itemid 	= int.Parse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_ITEM_ID]);
		Item item 	= GAME.GetInstance().ItemMgr.GetItemToID(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, itemid);

		if(null != BoostInfo)
		{
			if(FuncChecker[0].enabled)
			{
				FuncChecker[0].enabled = false;
				GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_SE_ID] ,0, 0 , false);
				ExpeditionMgr.GetInstance().bUseOFBuff = false;
				if(null == item && BoostInfo[(int)GameBooster.ElementType.ELEMENT_PRICE_TYPE].Equals("PriceType_PayCash"))
				{
					functionMoney -= int.Parse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_PRICE_COUNT]);
				}
			}
			else
			{
				// The new price plus all already selected paid boosts must fit in nCash; e.g. cash
				// 100, 60 selected and a price of 50 is refused. An owned item or a gold price
				// skips the check.
				if(GAME.GetInstance().accountInfo.nCash < (int.Parse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_PRICE_COUNT]) + functionMoney) 
				   && null == item && BoostInfo[(int)GameBooster.ElementType.ELEMENT_PRICE_TYPE].Equals("PriceType_PayCash"))
				{
					ShowLackOfCash();
					return;
				}
				
				// The checkmark's enabled state is what marks this toggle as on; a later click
				// reads it to decide between turning the boost on and off.
				FuncChecker[0].enabled = true;
				GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_SE_ID] ,int.Parse( BoostInfo[(int)GameBooster.ElementType.ELEMENT_VALUE]), 0, false );
				if(null == item && BoostInfo[(int)GameBooster.ElementType.ELEMENT_PRICE_TYPE].Equals("PriceType_PayCash"))
				{
					functionMoney += int.Parse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_PRICE_COUNT]);
				}
				ExpeditionMgr.GetInstance().bUseOFBuff = true;
			}
		}

	}
	
	/// <summary>
	/// Same toggle as the first boost, but for slot 1: every column is read at offset +3, and it
	/// drives bUseDFBuff.
	/// </summary>
	public void OnClickFunction2Btn()
	{
		List<string> BoostInfo = null;
		if(Data.GetInstance().BOOSTER_Dic.ContainsKey(boostid))
		{
			BoostInfo = Data.GetInstance().BOOSTER_Dic[boostid];
		}

		int itemid 	= int.Parse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_ITEM_ID + 3]);
		Item item 	= GAME.GetInstance().ItemMgr.GetItemToID(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, itemid);

		if(null != BoostInfo)
		{
			if(FuncChecker[1].enabled)
			{
				FuncChecker[1].enabled = false;
				GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_SE_ID + 3] ,0, 1, false);
				ExpeditionMgr.GetInstance().bUseDFBuff = false;
				
				if(null == item && BoostInfo[(int)GameBooster.ElementType.ELEMENT_PRICE_TYPE + 3].Equals("PriceType_PayCash"))
				{
					functionMoney -= int.Parse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_PRICE_COUNT + 3]);
				}
				
			}
			else
			{
				// Same cash rule as slot 0: the toggle is refused only when the boost is unowned
				// and cash-priced, and its price plus functionMoney exceeds nCash.
				if(GAME.GetInstance().accountInfo.nCash < int.Parse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_PRICE_COUNT + 3]) + functionMoney
				   && null == item && BoostInfo[(int)GameBooster.ElementType.ELEMENT_PRICE_TYPE + 3].Equals("PriceType_PayCash"))
				{
					ShowLackOfCash();
					return;
				}
				
				FuncChecker[1].enabled = true;
				GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_SE_ID + 3], int.Parse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_VALUE + 3]), 1, false);

				if(null == item && BoostInfo[(int)GameBooster.ElementType.ELEMENT_PRICE_TYPE + 3].Equals("PriceType_PayCash"))
				{
					functionMoney += int.Parse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_PRICE_COUNT + 3]);
				}

				ExpeditionMgr.GetInstance().bUseDFBuff = true;
				
			}
		}
		
	}
	
	/// <summary>
	/// Slot 2 version of the toggle: columns are read at offset +6, and it drives bUseHPBuff, which
	/// OnClickStart turns into extra HP.
	/// </summary>
	public void OnClickFunction3Btn()
	{
		List<string> BoostInfo = null;
		if(Data.GetInstance().BOOSTER_Dic.ContainsKey(boostid))
		{
			BoostInfo = Data.GetInstance().BOOSTER_Dic[boostid];
		}

		int itemid 	= int.Parse( BoostInfo[(int)GameBooster.ElementType.ELEMENT_ITEM_ID + 6]);
		Item item 	= GAME.GetInstance().ItemMgr.GetItemToID(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, itemid);

		if(null != BoostInfo)
		{
			if(FuncChecker[2].enabled)
			{
				FuncChecker[2].enabled = false;
				ExpeditionMgr.GetInstance().bUseHPBuff = false;
				GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_SE_ID + 6], 0, 2, false);

				if(null == item && BoostInfo[(int)GameBooster.ElementType.ELEMENT_PRICE_TYPE + 6].Equals("PriceType_PayCash"))
				{
					functionMoney -= int.Parse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_PRICE_COUNT + 6]);
				}
				
			}
			else
			{
				// The conditions are ordered differently from the other toggles but give the same
				// result, and short-circuiting parses the price only for unowned cash boosts.
				if(null == item && BoostInfo[(int)GameBooster.ElementType.ELEMENT_PRICE_TYPE + 6].Equals("PriceType_PayCash")
				   && GAME.GetInstance().accountInfo.nCash < ( int.Parse( BoostInfo[(int)GameBooster.ElementType.ELEMENT_PRICE_COUNT + 6]) + functionMoney))
				{
					ShowLackOfCash();
					return;
				}
				
				FuncChecker[2].enabled = true;
				GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_SE_ID + 6], int.Parse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_VALUE + 6]), 2, false);
				if(null == item && BoostInfo[(int)GameBooster.ElementType.ELEMENT_PRICE_TYPE + 6].Equals("PriceType_PayCash"))
				{
					functionMoney += int.Parse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_PRICE_COUNT + 6]);
				}

				ExpeditionMgr.GetInstance().bUseHPBuff = true;
			}
		}
	}
	
	/// <summary>
	/// Opens the lack-of-cash message under AnimateUI when it exists, otherwise under
	/// MissionRootMgr, and passes the ruby shop UI ID.
	/// </summary>
	void ShowLackOfCash()
	{
		HttpErrorManager.GetInstance().OpenWebMessage(null != AnimateUI.GetInstance() ? AnimateUI.GetInstance().transform : MissionRootMgr.GetInstance().transform, Data.GetString_MSG("STRING_MSG_LOBBY_003"), CALRERO.UI_ID.SHOP_RUBY);
	}

	/// <summary>
	/// Fills two reward slots from the stage row, choosing columns by the selected character's
	/// class. Class type 1 reads item and grade from columns 9/10 and 15/16; class type 2 reads
	/// them from 11/12 and 17/18.
	/// </summary>
	void InitRewardItem()
	{
		List<string> ItemInfo		= null;
		List<string> Expedition_info= null;
		
		int nItemIndex 		= 0;
		int grade 			= 0;

		int charcterindex = GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1;

		Expedition_info = Data.GetInstance().EXPEDITION_Dic[GAME.GetInstance().ExpeditionDungonIndex];
		
		nItemIndex = int.Parse(Expedition_info[9 + charcterindex*2]);
		grade 			= int.Parse(Expedition_info[10 + charcterindex*2]);
		ItemInfo = Data.GetInstance().ITEM_BASE_Dic[nItemIndex];
		ItemName1.text 	= Data.GetString_NAMING(ItemInfo[(int)CALRERO.ITEM_BASE.NAME]);
		
		// Non-equipment items take their atlas and sprite from columns 8 and 9 of their base row,
		// with a fixed slot frame and no star. Equipment builds its icon, frame and star from its
		// grade.
		if(!ItemInfo[(int)CALRERO.ITEM_BASE.ITEM_CLASS].Equals("ItemClass_Equip"))
		{
			ItemIcon1.atlas = ResManager.Instance.LoadAtlas("Atlas/" + ItemInfo[8]);
			ItemIcon1.spriteName = ItemInfo[9];
			ItemSlot1.spriteName = "itemslot02_01";
			ItemStar1.enabled = false;
		}
		else
		{
			ItemIcon1.atlas = ResManager.Instance.LoadAtlas("Atlas/" +GAME.GetInstance().ItemMgr.GetItemIcon(nItemIndex, 0, grade, false));
			ItemIcon1.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(nItemIndex, 0, grade, true);
			// The frame and star names append the raw grade text, so grade 3 gives itemslot02_03
			// and soulcard_rank_S03.
			ItemSlot1.spriteName = "itemslot02_0" + Expedition_info[10 + charcterindex*2];
			ItemStar1.spriteName = "soulcard_rank_S0" + Expedition_info[10 + charcterindex*2];
			ItemStar1.MakePixelPerfect();
		}

		// The tooltip gets the same item ID and grade as the icon.
		ItemSlot1.GetComponent<ItemTooltipTouch>().InitTooltipTouch(nItemIndex, grade);


		nItemIndex 	= int.Parse(Expedition_info[15  + charcterindex*2]);
		grade 			= int.Parse(Expedition_info[16  + charcterindex*2]);
		ItemInfo 		= Data.GetInstance().ITEM_BASE_Dic[nItemIndex];
		ItemName2.text 	= Data.GetString_NAMING(ItemInfo[(int)CALRERO.ITEM_BASE.NAME]);
		
		if(!ItemInfo[(int)CALRERO.ITEM_BASE.ITEM_CLASS].Equals("ItemClass_Equip"))
		{
			ItemIcon2.atlas = ResManager.Instance.LoadAtlas("Atlas/" + ItemInfo[8]);
			ItemIcon2.spriteName = ItemInfo[9];
			ItemSlot2.spriteName = "itemslot02_01";
			ItemStar2.enabled = false;
		}
		else
		{
			ItemIcon2.atlas = ResManager.Instance.LoadAtlas("Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(nItemIndex, 0, grade, false));
			ItemIcon2.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(nItemIndex, 0, grade, true);
			ItemSlot2.spriteName = "itemslot02_0" + Expedition_info[10 + charcterindex*2];
			ItemStar2.spriteName = "soulcard_rank_S0" + Expedition_info[10 + charcterindex*2];
			ItemStar2.MakePixelPerfect();
		}

		ItemSlot2.GetComponent<ItemTooltipTouch>().InitTooltipTouch(nItemIndex, grade);

	}
	
	/// <summary>
	/// Clears the MissionChecker boost selection first. Without AnimateUI it destroys the panel at
	/// once and re-enables a button on the mission result screen; otherwise it plays the tweens in
	/// reverse and disables back-button handling.
	/// </summary>
	public void OnClickClose()
	{
		GAME.GetInstance().GetComponent<MissionChecker>().FunctionBtnClear();

		if(null == AnimateUI.GetInstance())
		{
			if(GAME.GetInstance().missionChecker.ExpeditionClear == true)
			{
				// After a cleared expedition, the dungeon index is moved back by 5 before the
				// next-mission button is re-enabled.
				GAME.GetInstance().ExpeditionDungonIndex = GAME.GetInstance().ExpeditionDungonIndex - 5;
				MissionRootMgr.GetInstance().GetComponentInChildren<CommonResult>().NextMissionBtn.GetComponent<BoxCollider>().enabled = true;
			}
			else
				MissionRootMgr.GetInstance().GetComponentInChildren<CommonResult>().ExpeditionRestart.GetComponent<BoxCollider>().enabled = true;

			Destroy(gameObject);
			return ;
		}

		SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_PAGE_CHANGE3"	, this.gameObject.transform);
		gameObject.GetComponent<BackButtonHandler>().enabled = false;
		gameObject.GetComponentInChildren<TweenPosition>().PlayReverse();
		gameObject.GetComponentInChildren<TweenAlpha>().PlayReverse();
		
		gameObject.GetComponent<BackButtonHandler>().enabled = false;
	}

	public void OnClickEditSoul()
	{
		if(AnimateUI.GetInstance() != null)
		{
			AnimateUI.GetInstance().ClickSoul(0);
		}
	}

	/// <summary>
	/// Plays the first child position and alpha tweens forward, the reverse of what OnClickClose
	/// runs.
	/// </summary>
	public void StageMove()
	{
		gameObject.GetComponentInChildren<TweenPosition>().PlayForward();
		gameObject.GetComponentInChildren<TweenAlpha>().PlayForward();
	}

	/// <summary>
	/// Refuses when nPvpPoint is below the ticket cost shown. Otherwise it sets the scene to load
	/// from column 4 of the stage row, applies the boost and healing, and refuses again when the
	/// first character after sorting has 0 HP.
	/// </summary>
	public void OnClickStart()
	{
		if(GAME.GetInstance().accountInfo.nPvpPoint < int.Parse(TicketValue.text))
		{
			HttpErrorManager.GetInstance().OpenWebMessage(null != AnimateUI.GetInstance() ? AnimateUI.GetInstance().transform : MissionRootMgr.GetInstance().transform, Data.GetString_MSG("STRING_MSG_PVP_TICKET_SHORTAGE"), CALRERO.UI_ID.SHOP_TICKET);
		}
		else
		{
			GAME.GetInstance().LoadSceneName = Data.GetInstance().EXPEDITION_Dic[GAME.GetInstance().ExpeditionDungonIndex][4];
			List<string> BoostInfo = null;
			if(ExpeditionMgr.GetInstance().bUseHPBuff)
			{
				if(true == Data.GetInstance().BOOSTER_Dic.ContainsKey(boostid))
				{
					BoostInfo = Data.GetInstance().BOOSTER_Dic[boostid];
				}
				for(int i=0; i<3; i++)
				{
					if(0 != ExpeditionMgr.GetInstance().MycharList[i].nCid)
					{
						// The HP boost adds a percentage of max HP, parsed with the invariant
						// culture; a value of 20 on 500 max HP adds 100, and the result is clamped
						// to 0..nMaxHp.
						ExpeditionMgr.GetInstance().MycharList[i].nCurHp += (int)(ExpeditionMgr.GetInstance().MycharList[i].nMaxHp * float.Parse(BoostInfo[(int)GameBooster.ElementType.ELEMENT_VALUE + 6], CultureInfo.InvariantCulture)/100f);
						ExpeditionMgr.GetInstance().MycharList[i].nCurHp = Mathf.Clamp(ExpeditionMgr.GetInstance().MycharList[i].nCurHp, 0, ExpeditionMgr.GetInstance().MycharList[i].nMaxHp);
					}
				}
			}

			// The 0 HP check below reads only entry 0, so it relies on the order this sort
			// produces.
			ExpeditionMgr.GetInstance().sortCharlistbylive();

			if(ExpeditionMgr.GetInstance().MycharList[0].nCurHp == 0)
			{
				Transform transform = null;
				if(null != AnimateUI.GetInstance())
					transform = AnimateUI.GetInstance().transform;
				else
					transform = MissionRootMgr.GetInstance().transform;
				
				HttpErrorManager.GetInstance().OpenWebMessage(transform, Data.GetString_MSG("STRING_MSG_EXPEDITION_HP_ZERO"), CALRERO.UI_ID.NONE);
			}
			else
			{
				for(int i=0; i<3; i++)
				{
					if(0 != ExpeditionMgr.GetInstance().MycharList[i].nCid)
					{
						// Each member with a nonzero nCid heals 10% of max HP, truncated, so 333
						// max HP adds 33; the result is then clamped to nMaxHp.
						ExpeditionMgr.GetInstance().MycharList[i].nCurHp += (int)(ExpeditionMgr.GetInstance().MycharList[i].nMaxHp * 0.1f);
						ExpeditionMgr.GetInstance().MycharList[i].nCurHp = Mathf.Clamp(ExpeditionMgr.GetInstance().MycharList[i].nCurHp, 0, ExpeditionMgr.GetInstance().MycharList[i].nMaxHp);
					}
				}

				// The list is sorted again after healing, before the stage ID is stored.
				ExpeditionMgr.GetInstance().sortCharlistbylive();

				GAME.GetInstance().ExpeditionStageID = nStageID;

				// Rows are visited by key, from 1 up to Count. Only expedition rows whose column 1
				// equals nStageID open the buff selector, and doing so returns before the start
				// request is sent.
				for(int i=0; i<Data.GetInstance().INGAME_BOOSTER_Dic.Count; i++)
				{
					BoostInfo = Data.GetInstance().INGAME_BOOSTER_Dic[i + 1]; // 인덱스는 + 1
					if(false == BoostInfo[0].Equals("ContentType_Expedition"))
						continue;
					
					if(int.Parse(BoostInfo[1]) == nStageID)
					{
						GameObject BuffSelector = (GameObject)ResManager.Instance.Load("UI/UI_Present_BuffSelector");
						// With AnimateUI, the selector is parented to this panel, which stays
						// open; otherwise it goes under MissionRootMgr and this panel is
						// destroyed. If neither exists, the loop continues.
						if(AnimateUI.GetInstance() != null)
						{
							BuffSelector.transform.parent = gameObject.transform;
							BuffSelector.transform.localScale = Vector3.one;
							BuffSelector.transform.localPosition = Vector3.zero;
							return ;
						}
						else if(MissionRootMgr.GetInstance() != null)
						{
							BuffSelector.transform.parent = MissionRootMgr.GetInstance().transform;
							BuffSelector.transform.localScale = Vector3.one;
							BuffSelector.transform.localPosition = Vector3.zero;

							Destroy(gameObject);
							return ;
						}
					}
				}

				// Boost flags are sent as 1 or 0 from MissionChecker's BoostUseCheck slots 0 to 2,
				// which match the slot indices the toggles pass.
				GAME.GetInstance().playMode = CALRERO.PLAY_MODE.EXPEDITION;
				UINetManager.GetInstance().OnReqGoldExpedition_Start(GAME.GetInstance().accountInfo.accountID, nStageID, GAME.GetInstance().getSelectedCharacterInfo().nCID,
				                                                     GAME.GetInstance().GetComponent<MissionChecker>().BoostUseCheck[0] ? 1 : 0,
				                                                     GAME.GetInstance().GetComponent<MissionChecker>().BoostUseCheck[1] ? 1 : 0,
				                                                     GAME.GetInstance().GetComponent<MissionChecker>().BoostUseCheck[2] ? 1 : 0);

				ExpeditionMgr.GetInstance().SetMyCharFirstIndex();
			}
		}
	}
}
