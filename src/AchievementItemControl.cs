/*
 * Fills and drives one achievement row. SetData resets the row and looks up event_id in
 * ACHIVE_Dic, returning early when it is absent. From the server flags it chooses the button mode:
 * navigation shortcut when not cleared, reward claim when cleared, and disabled and complete when
 * already rewarded. It then finds the reward entry whose key column matches column 21 of the
 * achievement. It shows a currency icon or an item name, puts experience in the second slot (or
 * the first when that is free), and shifts the item label to leave room. The button's normal
 * sprite doubles as row state: RewardEnable reads it, and OnClickNavi maps the NaviType column to
 * a screen to open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Achievement item control.
/// </summary>
public class AchievementItemControl : MonoBehaviour {

	public UISprite BackgroundSprite;
	public UIButton ReceiveButton;
	
	public UISprite TypeIconSprite;
	public UILabel TitleLabel;
	
	public UISprite RewardSprite1;
	public UILabel RewardValue1;
	
	public UISprite RewardSprite2;
	public UILabel RewardValue2;

	public GameObject RewardItem1;
	public GameObject RewardItem2;
	public UILabel RewardLabel;

	public UISprite CompleteSprite;
	public UILabel CompleteLabel;

	public UISprite ClearSpr;

	/// <summary>
	/// m_achieveID is the event_id key into ACHIVE_Dic. EventID is the user_event_idx sent in
	/// reward requests.
	/// </summary>
	public int m_achieveID = 0;
	public int EventID = 0;

	private int m_currentValue = 0;
	private int m_maxValue = 0;
	public  int m_ExpValue = 0;
	private string m_title;

	private string NaviType;
	private int NaviID;

	private GameObject m_popup = null;
	
	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="itemdata">Itemdata.</param>
	public void SetData(JSONObject itemdata)
	{
		// Visible state is reset first, so an early return for an unknown id leaves an empty row
		// with an enabled button and earlier field values.
		RewardItem1.SetActive(false);
		RewardItem2.SetActive(false);
		RewardLabel.text = string.Empty;

		CompleteSprite.enabled = false;
		CompleteLabel.enabled = false;

		MakeButtonAbled();
		ReceiveButton.title.text = Data.GetString_UI("STRING_UI_ACHIEVE_LABEL_009");

		int nID = itemdata.GetInt("event_id");

		List<string> aAchieveinfo;
		if(Data.GetInstance().ACHIVE_Dic.TryGetValue(nID, out aAchieveinfo) == false)
			return;

		// Columns 25 and 26 hold the navigation type and target. int.Parse throws when column 26
		// is not an integer.
		NaviType = aAchieveinfo[25];
		NaviID  = int.Parse(aAchieveinfo[26]);

		m_achieveID = nID;
		m_currentValue = itemdata.GetInt("currentvalue1");
		m_maxValue = itemdata.GetInt("max_value1");
		EventID = itemdata.GetInt("user_event_idx");
		m_title = Data.GetString_NAMING(aAchieveinfo[0]);

		if(itemdata.GetString("clearflag") == "Y")
		{
			// A cleared row shows progress as max/max whatever currentvalue1 says.
			m_currentValue = m_maxValue;
			ClearSpr.enabled = true;
			
			// The btn_044 sprite set here is what RewardEnable checks to treat the row as
			// claimable.
			MakeButtonReward();

			ReceiveButton.SetFunction(OnClickReceive);
		}
		else
		{
			MakeButtonNavi();

			ClearSpr.enabled = false;
		}

		// A rewarded row overrides the cleared state: its button is disabled and it gets the
		// completed mark. MakeCompleted disables the button again, which is harmless.
		if(itemdata.GetString("rewardflag") == "Y")
		{
			// The naming text is formatted with the max value first, and the bracketed parts are
			// NGUI colour tags. Example: title "Clear {0} stages", max 10 and current 10 give
			// "Clear 10 stages [00ff00](10/10)[-]".
			TitleLabel.text = string.Format("{0:s} [00ff00]({1:d}/{2:d})[-]", string.Format(m_title, m_maxValue), m_currentValue, m_maxValue);
			CompleteLabel.text = Data.GetString_UI("STRING_UI_ACHIEVE_LABEL_006");

			ReceiveButton.title.text = Data.GetString_UI("STRING_UI_ACHIEVE_LABEL_006");
			MakeButtonDisabled();
			MakeCompleted();
		}
		else if(ClearSpr.enabled)
		{
			TitleLabel.text = string.Format("{0:s} [00ff00]({1:d}/{2:d})[-]", string.Format(m_title, m_maxValue), m_currentValue, m_maxValue);
		}
		else
		{
			// An unfinished row shows its count in red with the max in green. With current 3 and
			// max 10, the row reads "(3/10)".
			TitleLabel.text = string.Format("{0:s} [ff0000]({1:d}/[00ff00]{2:d}[ff0000])[-]", string.Format(m_title, m_maxValue), m_currentValue, m_maxValue);
		}


		// Column 3 of the achievement, lowercased, picks the type icon.
		TypeIconSprite.spriteName = "achievement_icon_" + aAchieveinfo[3].ToLower();


		List<string> aAchieveReward = null;
			// Reward keys are read as 1 through Count. When several entries match column 21, the
			// last one wins.
			for(int nLoop = 1; nLoop < Data.GetInstance().ACHIVE_REWARD_Dic.Count + 1; nLoop++)
			{
				if(Data.GetInstance().ACHIVE_REWARD_Dic[nLoop][0].Equals(aAchieveinfo[21]))
				{
					aAchieveReward = Data.GetInstance().ACHIVE_REWARD_Dic[nLoop];
				}
			}

			// Column 2 is the reward kind and column 12 the amount shown. A kind not listed leaves
			// both slots hidden and the label empty.
			switch(aAchieveReward[2])
			{
				case "Gold":
					RewardItem1.SetActive(true);
					RewardValue1.text = aAchieveReward[12];
					RewardSprite1.spriteName = "info_gold";
					RewardSprite1.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
					break;
				case "Key":
					RewardItem1.SetActive(true);
					RewardValue1.text = aAchieveReward[12];
					RewardSprite1.spriteName = "key_mini";
					RewardSprite1.MakePixelPerfect();
					break;
				case "Cash":
				RewardItem1.SetActive(true);
					RewardValue1.text = aAchieveReward[12];
					RewardSprite1.spriteName = "info_ruby";
					RewardSprite1.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
					break;
				case "Ticket":
				RewardItem1.SetActive(true);
					RewardValue1.text = aAchieveReward[12];
					RewardSprite1.spriteName = "ticket_mini";
					RewardSprite1.MakePixelPerfect();
					break;
				case "Item":
					// Items use no icon slot. Their name and amount go into RewardLabel, which
					// later decides where the label is placed.
					List<string> aItembaseinfo = Data.GetInstance().ITEM_BASE_Dic[int.Parse(aAchieveReward[3])];
					RewardLabel.text = Data.GetString_NAMING(aItembaseinfo[0]) + " " + aAchieveReward[12];
					break;
				case "Donationpoint":
					RewardItem1.SetActive(true);
					RewardValue1.text = aAchieveReward[12];
					RewardSprite1.spriteName = "icon_contribution_mini";
					RewardSprite1.MakePixelPerfect();
					break;
			}

			// The tooltip is set only when slot 1 holds a currency, using column 3 of the reward
			// entry as its id.
			if(RewardItem1.activeSelf)
				RewardItem1.GetComponentInChildren<ItemTooltipTouch>().InitTooltipTouch(int.Parse(aAchieveReward[3]));

		// Column 27 is the experience reward. A value of 0 adds no slot.
		m_ExpValue = int.Parse(aAchieveinfo[27]);

		if(0 != m_ExpValue)
		{

			if(RewardItem1.activeSelf)
			{
				RewardItem2.SetActive(true);
				RewardValue2.text = m_ExpValue.ToString();
				RewardSprite2.spriteName = "icon_exp_mini";
				RewardSprite2.MakePixelPerfect();
			}
			else
			{
				RewardItem1.SetActive(true);
				RewardValue1.text = m_ExpValue.ToString();
				RewardSprite1.spriteName = "icon_exp_mini";
				RewardSprite1.MakePixelPerfect();
			}
		}

		// The label moves left 80 units per visible slot: 936 with no slot, 856 with one, 776 with
		// two.
		if(RewardLabel.text != string.Empty)
		{
			if(RewardItem1.activeSelf == false)
			{
				RewardLabel.transform.localPosition = new Vector3(936f, 0f);

			}
			else if(RewardItem1.activeSelf == true && RewardItem2.activeSelf == false)
			{
				RewardLabel.transform.localPosition = new Vector3(856f, 0f);

			}
			else
			{
				RewardLabel.transform.localPosition = new Vector3(776f, 0f);
			}
		}
	}


	/// <summary>
	/// Makes the button abled.
	/// </summary>
	public void MakeButtonAbled()
	{
		ReceiveButton.title.alpha = 1f;
		ReceiveButton.isEnabled = true;
	}

	/// <summary>
	/// Makes the button disabled.
	/// </summary>
	public void MakeButtonDisabled()
	{
		ReceiveButton.title.alpha = 0.3f;
		ReceiveButton.isEnabled = false;
	}

	/// <summary>
	/// Makes the button navi.
	/// </summary>
	public void MakeButtonNavi()
	{
		ReceiveButton.title.text = Data.GetString_UI("STRING_UI_ACHIEVE_LABEL_SHORTCUT");
		ReceiveButton.SetFunction(OnClickNavi);
		ReceiveButton.SetSpriteName("btn_020", null, "btn_020_over");
	}

	public void MakeButtonReward()
	{
		ReceiveButton.SetSpriteName("btn_044", null, "btn_044_over");
	}

	public bool RewardEnable()
	{
		// Claimable means the button shows the reward sprite and the row is not yet complete.
		if(ReceiveButton.normalSprite == "btn_044" && CompleteSprite.enabled == false)
		{
			return true;
		}

		return false;
	}

	private bool bCheckRewardEnable()
	{
		// Slot 1 is visible only for a currency reward or for experience.
		if(RewardItem1.activeSelf)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Raises the click navi event.
	/// </summary>
	public void OnClickNavi()
	{
		// When the inventory is full, the window stays open and nothing else happens.
		if(GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI())
			return;

		// The achievement window is closed before navigating. If a tutorial is waiting, nothing
		// more happens after the close.
		AnimateUI.GetInstance().CloseAchievement();

		if(TutorialManager.GetInstance().CheckWaitTutorial())
		{
			return;
		}

		// NaviType comes from column 25. An unmatched value does nothing beyond the close above.
		switch(NaviType)
		{
			case "ADV_Main":
				AnimateUI.GetInstance().OpenMission(true);
				break;
				
			case "ADV_Scenario":
				AnimateUI.GetInstance().ShortCutType = CALRERO.SHORTCUT_TYPE.NORMAL_DUNGEON;
				
				// When scenario info is already loaded, the mission screen opens at end of frame.
				// Otherwise only the info request is sent from here.
				if(GAME.GetInstance().missionChecker.ScenarioInfoDic.Count > 0)
				{
					StartCoroutine("DelayOpenMission");
				}
				else if(GAME.GetInstance().missionChecker.ScenarioInfoDic.Count == 0)
				{
					UINetManager.GetInstance().RequestMissionModeInfo(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
				}
				
				break;
				
			case "ADV_Scenario_Target":
				// The _Target variants use NaviID from column 26 as the world id, while ADV_Dark
				// uses world 1.
				GAME.GetInstance().WorldID = NaviID;
				AnimateUI.GetInstance().ShortCutType = CALRERO.SHORTCUT_TYPE.NORMAL_DUNGEON;
				
				if(GAME.GetInstance().missionChecker.ScenarioInfoDic.Count > 0)
				{
					StartCoroutine("DelayOpenMission");
				}
				else if(GAME.GetInstance().missionChecker.ScenarioInfoDic.Count == 0)
				{
					UINetManager.GetInstance().RequestMissionModeInfo(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
				}
				
				break;
				
			case "ADV_Dark":
				GAME.GetInstance().WorldID = 1;
				AnimateUI.GetInstance().ShortCutType = CALRERO.SHORTCUT_TYPE.DARK_DUNGEON;
				
				if(GAME.GetInstance().missionChecker.ScenarioInfoDic.Count > 0)
				{
					StartCoroutine("DelayOpenMission");
				}
				else if(GAME.GetInstance().missionChecker.ScenarioInfoDic.Count == 0)
				{
					UINetManager.GetInstance().RequestMissionModeInfo(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
				}
				
				break;
				
			case "ADV_Dark_Target":
				GAME.GetInstance().WorldID = NaviID;
				AnimateUI.GetInstance().ShortCutType = CALRERO.SHORTCUT_TYPE.DARK_DUNGEON;
				
				if(GAME.GetInstance().missionChecker.ScenarioInfoDic.Count > 0)
				{
					StartCoroutine("DelayOpenMission");
				}
				else if(GAME.GetInstance().missionChecker.ScenarioInfoDic.Count == 0)
				{
					UINetManager.GetInstance().RequestMissionModeInfo(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
				}
				
				break;
				
			case "ADV_Elite":
				
				AnimateUI.GetInstance().ShortCutType = CALRERO.SHORTCUT_TYPE.ELITE_DUNGEON;
				// The elite shortcut always uses the fixed dungeon id set here.
				GAME.GetInstance().EliteDungeonID = 1001;
				if(GAME.GetInstance().missionChecker.ScenarioInfoDic.Count > 0)
				{
					StartCoroutine("DelayOpenMission");
				}
				else if(GAME.GetInstance().missionChecker.ScenarioInfoDic.Count == 0)
				{
					UINetManager.GetInstance().RequestMissionModeInfo(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
				}
				
				break;
			
			case "ADV_Bossraid":
				if(TutorialManager.GetInstance().CheckOpen(21000))
					AnimateUI.GetInstance().OpenRaidBridge();
				break;
				
			case "ADV_Party":
				
				GAME.GetInstance().OpenIndicator(0);
				AnimateUI.GetInstance().ShortCutType = CALRERO.SHORTCUT_TYPE.PARTY_DUNGEON;
				AnimateUI.GetInstance().OpenBattleParty_Direct();
				
				break;
				
			case "Battle_Main":
				AnimateUI.GetInstance().OpenBattleBridge();
				break;
				
			case "Battle_Ranking":
				GAME.GetInstance().OpenIndicator(0);
				AnimateUI.GetInstance().ShortCutType = CALRERO.SHORTCUT_TYPE.RANKING_BATTLE;
				AnimateUI.GetInstance().OpenLOM_Direct();
				
				break;
				
			case "Battle_1VS1Real":
				GAME.GetInstance().OpenIndicator(0);
				AnimateUI.GetInstance().ShortCutType = CALRERO.SHORTCUT_TYPE.ONE_ON_ONE;
				AnimateUI.GetInstance().OpenBattle1VS1_Direct();
				break;
				
			case "Battle_Freeforall":
				// Characters below the required level are sent to the battle bridge instead.
				if(GAME.GetInstance().getSelectedCharacterInfo().nLevel >= Data.GetConstInt("DEF_BATTLE_FREEFORALL_ENTER_LEVEL"))
				{
					AnimateUI.GetInstance().OpenBattleFree_Direct();
				}
				else
				{
					AnimateUI.GetInstance().OpenBattleBridge();
				}
				break;
				
			case "Battle_Expedition":
				// The required level comes from row 9, column 3 of MAIN_BATTLE_WINDOW_Dic. Lower
				// levels get a message instead of a request.
				if(GAME.GetInstance().getSelectedCharacterInfo().nLevel < int.Parse(Data.GetInstance().MAIN_BATTLE_WINDOW_Dic[9][3]))
				{
					HttpErrorManager.GetInstance().OpenWebMessage(gameObject.transform, Data.GetString_MSG("STRING_MSG_EXPEDITION_LEVEL_LIMIT"), CALRERO.UI_ID.NONE);
				}
				else
				{
					UINetManager.GetInstance().OnReqGoldExpedition_lobby(GAME.GetInstance().accountInfo.accountID, 
					                                                     GAME.GetInstance().getSelectedCharacterInfo().nCID, false);
				}
				
				break;
				
			case "UP_Gacha":
				AnimateUI.GetInstance().OpenTreasureBoxPopup();
				break;
				
			case "UP_Soul":
				AnimateUI.GetInstance().ClickSoul(0);
				break;
				
			case "UP_PSoul":
				AnimateUI.GetInstance().OpenSoulWindow(1);
				break;
				
			case "UP_Inven":
				AnimateUI.GetInstance().OpenInventory(CALRERO.INVEN_TYPE.INVEN_WEAPON, 0);
				break;
				
				
			case "UP_ACC":
				AnimateUI.GetInstance().OpenInventory(CALRERO.INVEN_TYPE.INVEN_ARMOR, 1);
				break;
				
			case "UP_Friend":
				AnimateUI.GetInstance().OnClickFriend();
			
				break;
				
			case "UP_Guild":
				AnimateUI.GetInstance().OpenGuildMain();
			
				break;
				
			case "UP_Shop":		
				AnimateUI.GetInstance().OpenShop(CALRERO.RegularShopTabs.Ruby);
				break;
				
			case "UP_Shop2":
				AnimateUI.GetInstance().OpenShop(CALRERO.RegularShopTabs.Key);
				break;
			case "UP_GACHASTORE":
				AnimateUI.GetInstance().RequestTreasureShopList();
				break;
		}
	}

	/// <summary>
	/// Makes the completed.
	/// </summary>
	public void MakeCompleted()
	{
		CompleteSprite.enabled = true;
		CompleteLabel.enabled = true;
		MakeButtonDisabled();
	}
	
	/// <summary>
	/// Raises the click receive event.
	/// </summary>
	public void OnClickReceive()
	{
		// The inventory check runs when the first reward slot is hidden or the reward is an item.
		if(!bCheckRewardEnable() || RewardLabel.text != string.Empty)
			if(GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI())
				return;

		// The request carries EventID, the max value, the achievement id and the experience shown
		// on this row.
		UINetManager.GetInstance().OnReqAchivementReceive(GAME.GetInstance().accountInfo.accountID,
		                                                  GAME.GetInstance().getSelectedCharacterInfo().nCID,
		                                                  EventID,
		                                                  m_maxValue,
		                                                  m_achieveID,
		                                                  m_ExpValue);
	}

	/**
	 *  대기자 슬롯 유료 구매 [확인] 버튼
	 * */
	public void OnClickSoulExtendConfirm()
	{
		// Each popup handler destroys m_popup immediately and clears the reference.
		DestroyImmediate(m_popup);
		m_popup = null;
		
		if(AnimateUI.GetInstance() != null)
		{
			StartCoroutine(MoveToSoul(AnimateUI.GetInstance()));
		}
	}

	/**
	 *  대기자 슬롯 유료 구매 [확인] 버튼
	 * */
	public void OnClickInvenExtendConfirm()
	{
		DestroyImmediate(m_popup);
		m_popup = null;
		
		if(AnimateUI.GetInstance() != null)
		{
			StartCoroutine(MoveToInventory(AnimateUI.GetInstance()));
		}
	}
	
	
	/**
	 *  빈슬롯을 위해 소울창으로 이동.
	 * */
	IEnumerator MoveToSoul(AnimateUI animateUI)
	{
		animateUI.CloseAchievement();
		// The window closes on this frame and the next screen opens one frame later.
		yield return null;
		animateUI.OpenSoulWindow(0);
	}
	
	/**
	 *  빈슬롯을 위해 인벤토리창으로 이동.
	 * */
	IEnumerator MoveToInventory(AnimateUI animateUI)
	{
		animateUI.CloseAchievement();
		yield return null;
		animateUI.OpenArmorWindow();
	}

	IEnumerator DelayOpenMission()
	{
		// The mission screen opens at the end of the current frame, after the close done in
		// OnClickNavi.
		yield return new WaitForEndOfFrame();

		AnimateUI.GetInstance().OpenMission(true);
	}

	IEnumerator DelayOpenGuerrillaDungeon()
	{
		yield return new WaitForEndOfFrame();
		
		AnimateUI.GetInstance().OpenGuerrillaInfo();
	}


	/// <summary>
	/// 대기자 슬롯 구매 취소 버튼
	/// </summary>
	public void OnClickCancel()
	{
		DestroyImmediate(m_popup);
		m_popup = null;
	}
}
