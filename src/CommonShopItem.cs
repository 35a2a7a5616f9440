/*
 * Builds one shop entry from a parsed JSON item and handles the player's attempt to buy it.
 * InitItemData fills the icon, price, currency icon, name, tooltip bubble, soul-parts progress and
 * remaining purchase count. A click goes to the handler for the stored shop type. That handler
 * checks the matching account point balance and opens either a one-button warning or a two-button
 * confirm popup. Confirming closes the popup, checks the inventory and sends a buy request for one
 * unit. RefreshBuyCount, ResetItem, Fold and the reset effect let the owning list update or
 * animate the entry afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using CALRERO.Attributes;
using CALRERO;

public class CommonShopItem : MonoBehaviour
{
	public UISprite PriceIcon;
	public UISprite ItemIcon;
	public UISprite ItemGradeBG;
	public UISprite SoldOutIcon;
	public UISprite SoulEquipMark;

	public UILabel ItemName;
	public UILabel ItemDesc;
	public UILabel Value;
	public UILabel ItemCnt;
	public UILabel SubMessage;
	
	public UILabel SoulPartsCount;	
	public UISlider SoulPartsProg;
	
	public GameObject ItemRoot;
	public GameObject SubMessageObj;
	
	public ItemTooltipTouch ItemTooltip;

	/// <summary>
	/// Copied from the ShopType passed to InitItemData; it picks the click handler and is sent with
	/// the buy request, so clicks before initialisation fall through every branch.
	/// </summary>
	CALRERO.SHOP_TYPE eType;						// 상점 타입
	float m_Salerate;
	/// <summary>
	/// Starts as max minus already bought, drops by one per RefreshBuyCount and returns to the max
	/// in ResetItem; only an exact value of 0 triggers SetSoldOut.
	/// </summary>
	int RemainCount;							// 구매 가능 물건 수
	int ItemGuildlevelLimit;					// 구입가능 길드 레벨
	/// <summary>
	/// Price in the shop's own currency; each ClickItem_ handler compares it against a different
	/// account point field.
	/// </summary>
	int priceValue;								// 구매에 필요한 Value
	bool bSoldout;

	public stCommonShopItem ShopItemInfo
	{
		get { return m_stShopItemInfo; }
	}
	stCommonShopItem m_stShopItemInfo = new stCommonShopItem();

	public E_ITEM_LIST_TYPE ItemListType
	{
		get { return m_eItemListType; }
	}
	E_ITEM_LIST_TYPE m_eItemListType = E_ITEM_LIST_TYPE.E_ITEM_LIST_SOUL_PARTS;
	
	[UsedImplicitly]
	public void OnClickShopItem()
	{
		// A click that arrives while the tooltip is showing only clears the tooltip flag, so the
		// first tap after a tooltip never starts a purchase.
		if(ItemIcon.GetComponent<ItemTooltipTouch>().IsTooltip)
		{
			ItemIcon.GetComponent<ItemTooltipTouch>().IsTooltip = false;
			return;
		}
		if( m_stShopItemInfo.bSoldOut )
		{
			return;
		}	

		// Shop types not listed here leave the click with no effect.
		if( eType == SHOP_TYPE.SHOP_GUILD )
		{
			ClickItem_Guild();
		}
		else if( eType == SHOP_TYPE.SHOP_EXPEDITION )
		{
			ClickItem_Expedition();
		}
		else if( eType == SHOP_TYPE.BATTLE_1VS1 )
		{
			ClickItem_Battle1vs1();
		}
		else if( eType == SHOP_TYPE.BATTLE_FREE )
		{
			ClickItem_BattleFree();
		}
		else if( eType == SHOP_TYPE.SHOP_PARTY )
		{
			ClickItem_Party();
		}
		else if( eType == SHOP_TYPE.SHOP_LOM )
		{
			ClickItem_LOM();
		}
		else if( eType == SHOP_TYPE.SHOP_BLACK_MARKET )
		{
			ClickItem_BlackMarket();
		}
	}

	void ClickItem_Guild()
	{
		// Guild purchases need enough contribution points and also a guild level at least
		// nUseGuildLevel; the point check is reported first.
		if(GAME.GetInstance().accountInfo.nContributionPoint < priceValue)
		{
			PopupControl popup = PopupControl.OneButton(AnimateUI.GetInstance());
			popup.Message = Data.GetString_MSG("STRING_MSG_GUILD_SHOP_NEEDMOREPOIINT");
		}
		else if(m_stShopItemInfo.nUseGuildLevel > GAME.GetInstance().guildInfo.nGuildLevel)
		{
			PopupControl popup = PopupControl.OneButton(AnimateUI.GetInstance());
			popup.Message = Data.GetString_MSG("STRING_MSG_GUILD_SHOP_NEEDMORELEVEL");
		}
		else // 변경 가능
		{
			PopupControl otb = PopupControl.TwoButton(AnimateUI.GetInstance());
			// Kept so CloseTwoBtnPopup can destroy the confirm popup from the confirm, cancel or
			// inventory-extend callbacks.
			TwoBtnPopup = otb.gameObject;

			otb.Message = Data.GetString_MSG("STRING_MSG_GUILD_SHOP_EXCHANGEPOINT", priceValue, ItemName.text);
			otb.SetConfirmBtn(OnClickBuyConfirm);
			otb.SetCancelBtn(OnClickBuyCancel);
		}
	}

	void ClickItem_Expedition()
	{
		if(GAME.GetInstance().accountInfo.ExpeditionPoint < priceValue)
		{
			PopupControl popup = PopupControl.OneButton(AnimateUI.GetInstance());
			popup.Message = Data.GetString_MSG("STRING_MSG_EXPEDITION_SHOP_NEEDMOREPOIINT");
		}
		else // 변경 가능
		{
			PopupControl otb = PopupControl.TwoButton(AnimateUI.GetInstance());
			TwoBtnPopup = otb.gameObject;

			otb.Message = Data.GetString_MSG("STRING_MSG_GUILD_SHOP_EXCHANGEPOINT", priceValue, ItemName.text);
			otb.SetConfirmBtn(OnClickBuyConfirm);
			otb.SetCancelBtn(OnClickBuyCancel);
		}
	}

	void ClickItem_LOM()
	{
		if(GAME.GetInstance().accountInfo.LOMPoint < priceValue)
		{
			PopupControl popup = PopupControl.OneButton(AnimateUI.GetInstance());
			popup.Message = Data.GetString_MSG("STRING_MSG_RANKING_SHOP_NEEDMOREPOINT");
		}
		else // 변경 가능
		{
			PopupControl otb = PopupControl.TwoButton(AnimateUI.GetInstance());
			TwoBtnPopup = otb.gameObject;
			otb.Message = Data.GetString_MSG("STRING_MSG_GUILD_SHOP_EXCHANGEPOINT", priceValue, ItemName.text);
			otb.SetConfirmBtn(OnClickBuyConfirm);
			otb.SetCancelBtn(OnClickBuyCancel);
		}
	}
	
	void ClickItem_Battle1vs1()
	{
		// Uses >=, so a balance exactly equal to the price is enough, the same as the strict <
		// test in the guild, expedition and ranking handlers.
		if(GAME.GetInstance().accountInfo.nCombatPoint >= priceValue)
		{
			PopupControl otb = PopupControl.TwoButton(AnimateUI.GetInstance());
			TwoBtnPopup = otb.gameObject;
			otb.Message = Data.GetString_MSG("STRING_MSG_1VS1REAL_SHOP_EXCHANGEPOINT", priceValue, ItemName.text);
			otb.SetConfirmBtn(OnClickBuyConfirm);
			otb.SetCancelBtn(OnClickBuyCancel);
		}
		else
		{
			PopupControl popup = PopupControl.OneButton(AnimateUI.GetInstance());
			popup.Message = Data.GetString_MSG("STRING_MSG_1VS1REAL_SHOP_NEEDMOREPOIINT");
		}
	}
	
	void ClickItem_Party()
	{
		if(GAME.GetInstance().accountInfo.nPartyDungeonPoint >= priceValue)
		{
			PopupControl otb = PopupControl.TwoButton(AnimateUI.GetInstance());
			TwoBtnPopup = otb.gameObject;
			otb.Message = Data.GetString_MSG("STRING_MSG_3PVE_SHOP_EXCHANGEPOINT", priceValue, ItemName.text);
			otb.SetConfirmBtn(OnClickBuyConfirm);
			otb.SetCancelBtn(OnClickBuyCancel);
		}
		else
		{
			PopupControl popup = PopupControl.OneButton(AnimateUI.GetInstance());
			popup.Message = Data.GetString_MSG("STRING_MSG_3PVE_SHOP_NEEDMOREPOIINT");
		}
	}

	void ClickItem_BattleFree()
	{
		if(GAME.GetInstance().accountInfo.nHonorPoint >= priceValue)
		{
			PopupControl otb = PopupControl.TwoButton(AnimateUI.GetInstance());
			TwoBtnPopup = otb.gameObject;
			otb.Message = Data.GetString_MSG("STRING_MSG_FREEFORALL_SHOP_EXCHANGEPOINT", priceValue, ItemName.text);
			otb.SetConfirmBtn(OnClickBuyConfirm);
			otb.SetCancelBtn(OnClickBuyCancel);
		}
		else
		{
			PopupControl popup = PopupControl.OneButton(AnimateUI.GetInstance());
			popup.Message = Data.GetString_MSG("STRING_MSG_FREEFORALL_SHOP_NEEDMOREPOIINT");
		}
	}
	
	void ClickItem_BlackMarket()
	{
		if(GAME.GetInstance().accountInfo.nBlackMarketPoint >= priceValue)
		{
			PopupControl otb = PopupControl.TwoButton(AnimateUI.GetInstance());
			TwoBtnPopup = otb.gameObject;
			otb.Message = Data.GetString_MSG("STRING_MSG_SHOP_BLACKMARKET_EXCHANGEPOINT", priceValue, ItemName.text);
			otb.SetConfirmBtn(OnClickBuyConfirm);
			otb.SetCancelBtn(OnClickBuyCancel);
		}
		else
		{
			PopupControl popup = PopupControl.OneButton(AnimateUI.GetInstance());
			popup.Message = Data.GetString_MSG("STRING_MSG_SHOP_BLACKMARKET_NEEDMOREPOIINT");
		}
	}
	
	[UsedImplicitly]
	public void OnClickInvenExtendConfirm()
	{
		CloseTwoBtnPopup();
	}

	[UsedImplicitly]
	public void OnClickBuyCancel()
	{
		CloseTwoBtnPopup();
	}	

	[UsedImplicitly]
	public void OnClickBuyConfirm()
	{
		// The popup is closed before the inventory check, so it disappears even when a full
		// inventory stops the purchase.
		CloseTwoBtnPopup();
		if( GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI() )
		{
			return;
		}
		// Always requests quantity 1 by shop item ID; this call does not change RemainCount, which
		// RefreshBuyCount adjusts separately.
		UINetManager.GetInstance().OnRequestCommonShopBuy(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID , (int)m_stShopItemInfo.nShopItemID, 1, eType);
	}	
	GameObject TwoBtnPopup = null;

	public void CloseTwoBtnPopup()
	{
		Destroy(TwoBtnPopup);
		TwoBtnPopup = null;
	}

	public void SetSoulPartsprog()
	{
		// Maps the item to a soul group, then reads column 3 of that group's SOUL_Dic row as the
		// group ID to look for among the selected character's souls.
		int groupid = GAME.GetInstance().SoulMgr.GetSoulIDByItemBase( (int)m_stShopItemInfo.nItemID);
		int goal = int.Parse(Data.GetInstance().SOUL_Dic[groupid][3]);
		int goalCount = 0;
		int nGetParts = 0;
		List<Soul> m_List = GAME.GetInstance().SoulMgr.SkillSoulDic[GAME.GetInstance().accountInfo.nSelectedCharIndex];
		// If several souls match, the last one wins; star level 0 takes the goal from the parts
		// table, while higher levels take column 1 of the evolution table keyed by (group, star
		// level).
		for(int i = 0; i < m_List.Count; i++)
		{
			if(m_List[i].nGroupID == goal)
			{
				nGetParts = m_List[i].nSoulParts;
				//진화상태에 따른 값 보정
				if(m_List[i].nStarLevel == 0)
				{
					goalCount = int.Parse(Data.GetInstance().SOUL_PARTS_Dic[goal][0]);
				}
				else if(m_List[i].nStarLevel > 0)
				{
					goalCount = int.Parse(Data.GetInstance().SOUL_EVOLUTION_Dic[new IntInt(goal,m_List[i].nStarLevel)][1]);
				}
			}
		}
		// Example: 12 parts owned against a goal of 30 gives a slider value of 0.4 and the text
		// "12/30".
		SoulPartsProg.value = nGetParts / (float)goalCount;
		System.Text.StringBuilder strbui = new System.Text.StringBuilder();
		strbui.Append(nGetParts).Append("/").Append(goalCount);
		SoulPartsCount.text = strbui.ToString();
	}

	/// <summary>
	/// Must run before the entry is clicked or refreshed, because it sets eType, priceValue,
	/// RemainCount and the item list type that the other methods read.
	/// </summary>
	public void InitItemData(JSONObject json, SHOP_TYPE ShopType)
	{
		//Common/stCommonShopItem 이미 파싱된 JSON을 파라미터로 받음
		m_stShopItemInfo = new stCommonShopItem(json);		
		m_stShopItemInfo.eType = ShopType;			// 상점 타입 설정
		eType = ShopType;							// 상점 타입 설정
		m_Salerate = json["sale_rate"].f;
		List<string> sym_value = new List<string>();
		System.Text.StringBuilder strbui = new System.Text.StringBuilder();

		// item base 	
		strbui.Append("Atlas/").Append(GAME.GetInstance().ItemMgr.GetItemIcon((int)m_stShopItemInfo.nItemID, 0, 1 ));	
		// The atlas path is "Atlas/" plus the GetItemIcon result; the sprite name comes from the
		// same call with the extra true argument.
		ItemIcon.atlas = ResManager.Instance.LoadAtlas(strbui.ToString());
		ItemIcon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon((int)m_stShopItemInfo.nItemID, 0, 1, true);

		ItemGradeBG.atlas = ResManager.Instance.LoadAtlas("Atlas/ShopGradeAtlas");
		// price
		Value.text = m_stShopItemInfo.nBuyPricaValue.ToString();
		priceValue = m_stShopItemInfo.nBuyPricaValue;
		// The currency icon follows the shop type; unknown types fall back to the guild
		// contribution icon.
		switch (ShopType)
		{
		    case SHOP_TYPE.BATTLE_1VS1:
				PriceIcon.spriteName = "icon_battle_mini";
                    break;
                case SHOP_TYPE.BATTLE_FREE:
					PriceIcon.spriteName = "icon_honor_mini";
                    break;
			case SHOP_TYPE.SHOP_EXPEDITION:
				PriceIcon.spriteName = "icon_expedition_mini";
					break;
                case SHOP_TYPE.SHOP_PARTY:
                	PriceIcon.spriteName = "icon_3pve_mini";
                    break;
                case SHOP_TYPE.SHOP_LOM:
					PriceIcon.spriteName = "icon_ranking_mini";
                    break;
                case SHOP_TYPE.SHOP_GUILD:
					PriceIcon.spriteName = "icon_contribution_mini";
                    break;
                case SHOP_TYPE.SHOP_BLACK_MARKET:
					PriceIcon.spriteName = "icon_souldust_mini";
					break;
                default:
					PriceIcon.spriteName = "icon_contribution_mini";
                    break;
            }
        //price icon 비율 유지
        PriceIcon.MakePixelPerfect();

        // counting item
        if( (int)m_stShopItemInfo.nItemID > 1 && ItemSharedControl.IsCounting((int)m_stShopItemInfo.nItemID) == true ) 
        {
	        // The builder is reused from the atlas path, so it is emptied before the count text is
	        // written.
	        strbui.Remove(0, strbui.Length);
	        strbui.Append("x").Append(m_stShopItemInfo.nItemCnt);
        	ItemCnt.text = strbui.ToString();
        }
        else
        {
        	ItemCnt.text = "";
        }
		
        // 이름		
        ItemName.text = Data.GetString_NAMING(m_stShopItemInfo.strNameCN1);

		SoulEquipMark.enabled = false;
		// SetSoulEquipMark decides the list type; only soul-parts items show the progress slider,
		// and every other type hides it.
		m_eItemListType = GAME.GetInstance().SoulMgr.SetSoulEquipMark((int)m_stShopItemInfo.nItemID, ItemIcon, SoulEquipMark, false);
		
		if( m_eItemListType == E_ITEM_LIST_TYPE.E_ITEM_LIST_SOUL_PARTS )
		{
			SoulPartsProg.gameObject.SetActive(true);
			SetSoulPartsprog();
		}
		else if( m_eItemListType != E_ITEM_LIST_TYPE.E_ITEM_LIST_SOUL_PARTS )
		{
			SoulPartsProg.gameObject.SetActive(false);
		}
		
		//아템 설명
		if(	m_stShopItemInfo.strNameCN2 != "xxx" )
		{
			ItemDesc.text = Data.GetString_NAMING(m_stShopItemInfo.strNameCN2);
		}
		//추천말풍선
		if(m_stShopItemInfo.strTooltipCN != "xxx")
		{
			SubMessageObj.SetActive(true);		
			// 길드상점 전용
			if(ShopType == SHOP_TYPE.SHOP_GUILD)
			{
				// In the guild shop the recommendation text is formatted with the required guild
				// level as an argument.
				SubMessage.text = Data.GetString_NAMING(m_stShopItemInfo.strTooltipCN, m_stShopItemInfo.nUseGuildLevel);	
			}
			else
			{
				SubMessage.text = Data.GetString_NAMING(m_stShopItemInfo.strTooltipCN);	
			}
		}
		else
		{
			SubMessageObj.SetActive(false);
		}
		// Rebuilds the widget collider after the labels and sprites have changed size.
		NGUITools.UpdateWidgetCollider(gameObject);		
		
		// Example: max 3 with 1 already bought leaves 2; max 3 with 3 bought leaves 0 and shows
		// the sold-out icon at once.
		RemainCount = (m_stShopItemInfo.nMaxBuyCnt - m_stShopItemInfo.nBuyCnt);
		SoldOutIcon.enabled = false;
		if(RemainCount==0)
		{
			SetSoldOut();	
		}	

		// Runs last, so ItemDesc ends up showing the remaining purchase count in place of any
		// description set earlier.
		SetItemDescText();

		ItemTooltip.InitTooltipTouch((int)m_stShopItemInfo.nItemID, 1);
	}
	
	void SetItemDescText()
	{
		// The NGUI colour tags tint only the label; with RemainCount 2 the text reads
		// "[ffc300]label[-] X2".
		ItemDesc.text = string.Format("[ffc300]{0}[-] X{1}", Data.GetString_NAMING("STRING_NAMING_SHOPITEM_BUY_COUNT"), RemainCount);
	}

	public void RefreshBuyCount()
	{
		// Example: with 1 left, one purchase brings it to 0 and marks the item sold out, which
		// then blocks further clicks in OnClickShopItem.
		RemainCount--;
		if(RemainCount==0)
		{
			SetSoldOut();	
		}	
		SetItemDescText();
	}
	
	void SetSoldOut()
	{
		m_stShopItemInfo.bSoldOut = true;
		SoldOutIcon.enabled = true;
	}

	/// <summary>
	/// Restores the full nMaxBuyCnt and ignores nBuyCnt, unlike InitItemData.
	/// </summary>
	public void ResetItem()
	{
		m_stShopItemInfo.bSoldOut = false;
		SoldOutIcon.enabled = false;
		RemainCount = m_stShopItemInfo.nMaxBuyCnt;
		SetItemDescText();
	}

	UITweener[] m_foldTweens;

	/// <summary>
	/// Folding drives tween group 49, unfolding group 48; noPlay only resets that group to its
	/// start state without animating.
	/// </summary>
	public void Fold(bool fold, bool noPlay)
	{
		int group = fold ? 49 : 48;

		// The child tweens are collected on the first call and reused afterwards.
		if (m_foldTweens == null)
			m_foldTweens = ItemRoot.GetComponentsInChildren<UITweener>();

		foreach (var tween in m_foldTweens)
		{
			// Every tween is stopped first, so a fold started while the opposite animation is
			// running cancels it.
			tween.enabled = false;

			if (tween.tweenGroup == group)
			{
				tween.Reset();
				
				if (!noPlay)
					tween.PlayForward();
			}
		}
	}

	GameObject effectGO = null;

	public void ClearResetEffect()
	{
		Destroy(effectGO);
	}

	/// <summary>
	/// Parents the loaded effect under ItemRoot at zero offset and unit scale; ClearResetEffect
	/// destroys only the most recently stored effect.
	/// </summary>
	public void PlayResetEffect()
	{
		effectGO = ResManager.Instance.Load("effect/EF_UI_Store_Resetfx") as GameObject;
		effectGO.transform.parent = ItemRoot.transform;
		effectGO.transform.localPosition = Vector3.zero;
		effectGO.transform.localScale = Vector3.one;
	}
}
