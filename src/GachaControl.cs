/*
 * Runs the gacha main screen, with its normal, special and VIP buttons and one sub page for each.
 * InitGacha binds each button's child widgets, fills the fixed texts, hides or locks the VIP
 * entry, shows the special soul icons and starts a coroutine. Every 0.3 seconds that coroutine
 * rewrites the free-draw text and prices on the buttons. While a sub page is open, it also writes
 * to that page's widgets, which ChangePage caches in shared fields. Button clicks swap pages and
 * play animations through AnimateUI. myPopup stops a second popup or tooltip from opening while
 * one exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using CALRERO;
using CALRERO.Attributes;


public class GachaControl : MonoBehaviour
{
	public UILabel	Title;

	public GameObject	NormalBtnGO;
	public GameObject	SpecialBtnGO;
	public GameObject	VIPBtnGO;
	public Vector3		TwoButtonPosLeft;
	public Vector3		TwoButtonPosRight;

	public GameObject	NormalGachaPageGO;
	public GameObject	SpecialGachaPageGO;
	public GameObject	VIPGachaPageGO;

	public GameObject[]	SpecialSoulIcon;
	public GameObject[]	SpecialSoulIconMini;


	int	vipGrade;
	GameObject			myPopup;

	IEnumerator			corUpdateGachaInfo;
	bool				m_bNormal = true;

	GachaButton			normalBtn;
	GachaButton			specialBtn;
	GachaButton			vipBtn;
	GameObject			subMode;

	UILabel				freeCountLabel;
	UILabel				specialCountLabel;
	UISprite			priceTypeEna;
	UISprite			priceTypeDeca;
	UILabel				priceEna;
	UILabel				priceDeca;
	bool m_bTweenPass;

	static Dictionary<string, int>	extraGachaSpecialty_OrderFor_Gacha;

	/// <summary>
	/// When true, OnFinishedTween leaves the normal and special pages active instead of hiding
	/// them.
	/// </summary>
	public bool IsTweenFinishPass
	{
		get
		{
			return m_bTweenPass;
		}
		set
		{
			m_bTweenPass = value;
		}
	}

	/// <summary>
	/// Must run before anything else, because the update coroutine and InitString read the
	/// GachaButton fields bound here. InitString runs before the VIP check so that the locked-VIP
	/// text can overwrite the default Label2 text that InitString sets.
	/// </summary>
	public void InitGacha(int vipGrade)
	{
		this.vipGrade = vipGrade;
		normalBtn = GetGachaButton(NormalBtnGO);
		specialBtn = GetGachaButton(SpecialBtnGO);
		vipBtn = GetGachaButton(VIPBtnGO);
		InitString();

		// The VIP button is removed only when both the VIP ruby price is zero and no special souls
		// are listed. The two remaining buttons then move to the configured left and right
		// positions.
		if (GAME.GetInstance().gachaVipRubyPrice == 0 && GAME.GetInstance().gachaSpecialSoulList.Count == 0) {
			VIPBtnGO.SetActive(false);
			NormalBtnGO.transform.localPosition = TwoButtonPosLeft;
			SpecialBtnGO.transform.localPosition = TwoButtonPosRight;
		} else {
			if (vipGrade < GachaTraits.vipGachaUnlockLevel) {
				VIPBtnGO.FindChild("ShadeObject").SetActive(true);
				vipBtn.Label2.text = Data.GetString_UI("STRING_UI_GACHA_DESC_VIP", GachaTraits.vipGachaUnlockLevel);
			}
		}

		SetVIPSoulIcon();
		SetPageActive(false, false, false);
		// The enumerator is kept so OnEnable can resume it. Unity stops coroutines when the object
		// is deactivated, and restarting the same IEnumerator continues the loop from its last
		// yield.
		StartCoroutine(corUpdateGachaInfo = CoUpdateGachaInfo());
	}


	void OnEnable()
	{
		// Null until InitGacha has run, so an enable before initialization starts nothing.
		if (corUpdateGachaInfo != null)
			StartCoroutine(corUpdateGachaInfo);
	}

	void SetPageActive(bool normal, bool special, bool vip)
	{
		NormalGachaPageGO.SetActive(normal);
		SpecialGachaPageGO.SetActive(special);
		VIPGachaPageGO.SetActive(vip);
	}

	/// <summary>
	/// Slots past the end of the list are hidden, and list entries past the end of the slot arrays
	/// get a null slot and are skipped. For example, with 2 souls and 4 slots, slots 2 and 3 are
	/// hidden and slots 0 and 1 are filled. An entry with item id 0 leaves its slot's active state
	/// as it was.
	/// </summary>
	void SetVIPSoulIcon()
	{
		List<int> specialSoulList = GAME.GetInstance().gachaSpecialSoulList;
		int specialSoulCount = specialSoulList.Count;

		for (int i = specialSoulCount; i < SpecialSoulIcon.Length; ++i)	SpecialSoulIcon[i].SetActive(false);
		for (int i = specialSoulCount; i < SpecialSoulIconMini.Length; ++i)	SpecialSoulIconMini[i].SetActive(false);

		for (int i = 0; i < specialSoulCount; ++i) {
			GameObject	specialSoulIconGO = (i < SpecialSoulIcon.Length) ? SpecialSoulIcon[i] : null;
			GameObject	specialSoulIconMiniGO = (i < SpecialSoulIconMini.Length) ? SpecialSoulIconMini[i] : null;

			int		itemID = specialSoulList[i];
			if (itemID == 0) continue;

			if (specialSoulIconGO) {
				specialSoulIconGO.SetActive(true);

				UISprite icon = specialSoulIconGO.GetChildComponent<UISprite>("Icon");
				UILabel label = specialSoulIconGO.GetChildComponent<UILabel>("Label");

				SetItemSprite(icon, itemID, SOUL.CARD_FACE_ATLAS, SOUL.CARD_FACE_UI);
				label.text = ItemSharedControl.MakeItemCaption(itemID, 0);
			}

			if (specialSoulIconMiniGO) {
				specialSoulIconMiniGO.SetActive(true);

				UISprite icon = specialSoulIconMiniGO.GetChildComponent<UISprite>("Icon");
				SetItemSprite(icon, itemID, SOUL.SKILL_ICON_ATLAS, SOUL.CARD_FACE_BTN_A_UI);
			}
		}
	}

	/// <summary>
	/// Looks up the item's ITEM_BASE row, whose column 2 gives the item kind. Soul parts are
	/// resolved to their soul, and the atlas and sprite are read from the SOUL_Dic columns chosen
	/// by the two enum arguments. Other items use ITEM_BASE columns 8 and 9, with the sprite name
	/// lowercased. Both dictionary indexers throw KeyNotFoundException for an unknown id.
	/// </summary>
	static void SetItemSprite(UISprite spr, int itemid, SOUL atlasField, SOUL spriteField)
	{
		List<string>	itemBase = Data.GetInstance().ITEM_BASE_Dic[itemid];
		if (itemBase[2] == "Soul_Parts") {
			int soulid = GAME.GetInstance().SoulMgr.GetSoulIDByItemBase(itemid);
			spr.atlas		= ResManager.Instance.LoadAtlas("Atlas/" + Data.GetInstance().SOUL_Dic[soulid][(int)atlasField]);
			spr.spriteName	= Data.GetInstance().SOUL_Dic[soulid][(int)spriteField];
		} else {
			spr.atlas		= ResManager.Instance.LoadAtlas("Atlas/" + itemBase[8]);
			spr.spriteName	= itemBase[9].ToLower();
		}
	}

	GachaButton GetGachaButton(GameObject root)
	{
		return new GachaButton {
			Title		= root.GetChildComponent<UILabel>("GachaLabel"),
			FreeCount	= root.GetChildComponent<UILabel>("FreeCountLabel", false),
			Label1		= root.GetChildComponent<UILabel>("Label1", false),
			Label2		= root.GetChildComponent<UILabel>("Label2"),
			PriceIcon	= root.GetChildComponent<UISprite>("PriceSprite"),
			PriceLabel	= root.GetChildComponent<UILabel>("PriceLabel"),
		};
	}


	IEnumerator CoUpdateGachaInfo()
	{
		// One waiter instance is reused for every tick. The loop never ends on its own and stops
		// only when Unity stops the coroutine.
		WaitForSeconds	waiter = new WaitForSeconds(0.3f);
		while (true) {
			UpdateNormalGachaInfo(normalBtn);
			UpdateSpecialGachaInfo(specialBtn);
			UpdateVIPGachaInfo(vipBtn);
			
			yield return waiter;
		};
	}

	/// <summary>
	/// Handles three cases. When all daily free draws are used, it shows the "unfree" text at full
	/// price. When free draws remain but the cooldown has not passed, it shows the remaining time
	/// at full price. Otherwise the price becomes 0 and the text shows the count left: with
	/// dailyFreeMax 5 and usedFreeCount 2, that is 3 of 5.
	/// </summary>
	void UpdateNormalGachaInfo(GachaButton btn)
	{
		GachaTraits	gacha = GachaTraits.TraitsOf(GACHA_TYPE.TreasureRateType_Normal_1);
		
		string	str;
		int		price = gacha.price;
		if (gacha.usedFreeCount >= GachaTraits.dailyFreeMax) {
			// 무료 횟수 모두 사용
			str = Data.GetString_UI("STRING_UI_GACHA_DESC_UNFREE");
		} else {
			// 잔여 시간이 남아있다.
			TimeSpan	timeLeft = gacha.freeTimeOnUtc - DateTime.UtcNow;
			// A timeLeft of exactly zero falls to the free branch.
			if (TimeSpan.Zero < timeLeft) {
				str = Data.GetString_UI("STRING_UI_GACHA_DESC_REMAINTIME") + " " + CALRERO_Util.FormatDayTime(timeLeft);
			} else {
				price = 0;
				str = Data.GetString_UI("STRING_UI_GACHA_DESC_FREE_COUNT", GachaTraits.dailyFreeMax - gacha.usedFreeCount, GachaTraits.dailyFreeMax);
			}
		}

		btn.FreeCount.text	= str;
		UpdateSpecialCount(gacha);
		UpdatePrice(btn.PriceIcon, btn.PriceLabel, gacha.priceType, price);

		// The page fields belong to the current page only, so they are written just when the
		// normal page is open. The single draw reuses the possibly zero price, while the ten-draw
		// always shows its full price.
		if (subMode == NormalGachaPageGO) {
			if (freeCountLabel) {
				freeCountLabel.text = str;
			}

			GachaTraits	gacha10	= GachaTraits.TraitsOf(GACHA_TYPE.TreasureRateType_Normal_10);
			UpdatePrice(priceTypeEna, priceEna, gacha.priceType, price);
			UpdatePrice(priceTypeDeca, priceDeca, gacha10.priceType, gacha10.price);
		}
	}

	/// <summary>
	/// Unlike the normal gacha there is no daily cap. A draw is free whenever the cooldown has
	/// passed, and the text is then blank.
	/// </summary>
	void UpdateSpecialGachaInfo(GachaButton btn)
	{
		GachaTraits	gacha = GachaTraits.TraitsOf(GACHA_TYPE.TreasureRateType_Special_1);
		
		string	str;
		int		price = gacha.price;
		TimeSpan	timeLeft = gacha.freeTimeOnUtc - DateTime.UtcNow;
		if (TimeSpan.Zero < timeLeft) {
			str = Data.GetString_UI("STRING_UI_GACHA_DESC_REMAINTIME") + " " + CALRERO_Util.FormatDayTime(timeLeft);
		} else {
			price = 0;
			str = string.Empty;
		}

		btn.FreeCount.text	= str;
		UpdateSpecialCount(gacha);
		UpdatePrice(btn.PriceIcon, btn.PriceLabel, gacha.priceType, price);

		if (subMode == SpecialGachaPageGO) {
			if (freeCountLabel) {
				freeCountLabel.text = str;
			}

			GachaTraits	gacha10	= GachaTraits.TraitsOf(GACHA_TYPE.TreasureRateType_Special_10);
			UpdatePrice(priceTypeEna, priceEna, gacha.priceType, price);
			UpdatePrice(priceTypeDeca, priceDeca, gacha10.priceType, gacha10.price);
		}
	}

	/// <summary>
	/// The VIP gacha has no free-draw logic and only a single-draw price.
	/// </summary>
	void UpdateVIPGachaInfo(GachaButton btn)
	{
		GachaTraits	gacha = GachaTraits.TraitsOf(GACHA_TYPE.TreasureRateType_VIP);
		int price = gacha.price;
		UpdatePrice(btn.PriceIcon, btn.PriceLabel, gacha.priceType, price);

		if (subMode == VIPGachaPageGO) {
			UpdatePrice(priceTypeEna, priceEna, gacha.priceType, price);
		}
	}

	/// <summary>
	/// With specialCountMax 10 and specialCount 7, left is 2 and the 002 string shows 2. With
	/// specialCount 9 or more, left is 0 or below and the 003 string is shown. The normal and
	/// special updates both call this each tick, so the special gacha's value, written later in
	/// CoUpdateGachaInfo, is what remains in the label.
	/// </summary>
	void UpdateSpecialCount(GachaTraits gacha)
	{
		if (specialCountLabel) {
			int	left = gacha.specialCountMax - gacha.specialCount - 1;
			string	str = (0 < left) ? Data.GetString_UI("STRING_UI_GACHA_SPECIAL_002", left) : Data.GetString_UI("STRING_UI_GACHA_SPECIAL_003");
			specialCountLabel.text = str;
		}
	}

	/// <summary>
	/// The sprite and label can be null, either when a page lacks that child or when no page is
	/// open. PayCash shows the ruby icon, and any other price type shows gold. A price of 0 shows
	/// the free string instead of a formatted price.
	/// </summary>
	void UpdatePrice(UISprite spr, UILabel label, eItemBuyPriceType priceType, int price)
	{
		if (spr) {
			spr.spriteName = (priceType == eItemBuyPriceType.PriceType_PayCash) ? "icon_ruby_mini" : "icon_coin_gold_mini";
		}

		if (label) {
			label.text = (price == 0) ? Data.GetString_UI("STRING_UI_GACHA_DESC_FREE") : Data.FormatPrice(priceType, price);
		}
	}


	/// <summary>
	/// On page-in, an open sub page is reactivated and its animation replayed, otherwise the main
	/// view animates in. On page-out, the sub page uses its own out animation.
	/// </summary>
	public void OnPaging(bool pagein) {
		if (pagein) {
			AnimateUI.GetInstance().PlayForward(UI_ANIMATION.TREASURE_GACHA);
			
			if (subMode) {
				subMode.SetActive(true);
				AnimateUI.GetInstance().PlayForward(UI_ANIMATION.TREASURE_GACHA_SUB, true);
			} else {
				AnimateUI.GetInstance().PlayForward(UI_ANIMATION.TREASURE_GACHA_MAIN);
			}
		} else {
			AnimateUI.GetInstance().PlayReverse(UI_ANIMATION.TREASURE_GACHA);
			
			if (subMode) {
				AnimateUI.GetInstance().PlayForward(UI_ANIMATION.TREASURE_GACHA_SUB_OUT, true);
			} else {
				AnimateUI.GetInstance().PlayReverse(UI_ANIMATION.TREASURE_GACHA_MAIN);
			}
		}
	}


	void InitString() {
		Title.text					= Data.GetString_UI("STRING_UI_GACHA_TITLE_MAIN");
		
		normalBtn.Title.text		= Data.GetString_UI("STRING_UI_GACHA_TITLE_NORMAL");
		specialBtn.Title.text		= Data.GetString_UI("STRING_UI_GACHA_TITLE_SPECIAL");
		vipBtn.Title.text			= Data.GetString_UI("STRING_UI_GACHA_TITLE_VIP");
		
		normalBtn.Label1.text		= Data.GetString_UI("STRING_UI_GACHA_DESC_001");
		normalBtn.Label2.text		= Data.GetString_UI("STRING_UI_GACHA_DESC_002");
		specialBtn.Label1.text		= Data.GetString_UI("STRING_UI_GACHA_DESC_003");
		specialBtn.Label2.text		= Data.GetString_UI("STRING_UI_GACHA_DESC_004");
		vipBtn.Label2.text			= Data.GetString_UI("STRING_UI_GACHA_DESC_005");
		
		NormalGachaPageGO.UILabel_Text("Right/PageLabel", Data.GetString_UI("STRING_UI_GACHA_NORMAL_001"));
		NormalGachaPageGO.UILabel_Text("Right/NormalDrawEnaBtn/Label", Data.GetString_UI("STRING_UI_GACHA_TITLE_COUNT1"));
		NormalGachaPageGO.UILabel_Text("Right/NormalDrawDecaBtn/Label", Data.GetString_UI("STRING_UI_GACHA_TITLE_COUNT10"));
		
		SpecialGachaPageGO.UILabel_Text("Right/PageLabel", Data.GetString_UI("STRING_UI_GACHA_SPECIAL_001"));
		SpecialGachaPageGO.UILabel_Text("Right/SpecialDrawEnaBtn/Label", Data.GetString_UI("STRING_UI_GACHA_TITLE_COUNT1"));
		SpecialGachaPageGO.UILabel_Text("Right/SpecialDrawDecaBtn/Label", Data.GetString_UI("STRING_UI_GACHA_TITLE_COUNT10"));
		SpecialGachaPageGO.UILabel_Text("Right/Label2", Data.GetString_UI("STRING_UI_GACHA_SPECIAL_004"));
		SpecialGachaPageGO.UILabel_Text("Right/Label3", Data.GetString_UI("STRING_UI_GACHA_SPECIAL_005"));
		SpecialGachaPageGO.UILabel_Text("Right/Label4", Data.GetString_UI("STRING_UI_GACHA_SPECIAL_006"));
		
		VIPGachaPageGO.UILabel_Text("Right/VIPDrawEnaBtn/Label", Data.GetString_UI("STRING_UI_GACHA_TITLE_COUNT1"));
		VIPGachaPageGO.UILabel_Text("Right/TopLeftLabel", Data.GetString_UI("STRING_UI_GACHA_DESC_007"));
		VIPGachaPageGO.UILabel_Text("Right/TopRightLabel", Data.GetString_UI("STRING_UI_GACHA_DESC_008"));
	}

	/// <summary>
	/// Caches the new page's optional widgets in the fields that the update methods write to. Their
	/// texts are blanked so that values from an earlier visit don't show until the next coroutine
	/// tick. Passing null clears every cached field, so the update methods skip page output.
	/// </summary>
	void ChangePage(GameObject root) {
		subMode = root;
		if (subMode) {
			freeCountLabel		= subMode.GetChildComponent<UILabel>("Right/FreeCountLabel", false);
			specialCountLabel	= subMode.GetChildComponent<UILabel>("Right/Label1", false);
			priceTypeEna		= subMode.GetChildComponent<UISprite>("Right/PriceEnaSprite", false);
			priceTypeDeca		= subMode.GetChildComponent<UISprite>("Right/PriceDecaSprite", false);
			priceEna			= subMode.GetChildComponent<UILabel>("Right/PriceEnaSprite/PriceLabel", false);
			priceDeca			= subMode.GetChildComponent<UILabel>("Right/PriceDecaSprite/PriceLabel", false);

			if (freeCountLabel) {
				freeCountLabel.text = string.Empty;
			}
			if (priceEna) {
				priceEna.text = string.Empty;
			}
			if (priceDeca) {
				priceDeca.text = string.Empty;
			}
			if (specialCountLabel) {
				specialCountLabel.text = string.Empty;
			}
		} else {
			freeCountLabel		= null;
			specialCountLabel	= null;
			priceTypeEna		= null;
			priceTypeDeca		= null;
			priceEna			= null;
			priceDeca			= null;
		}
	}

	[UsedImplicitly]
	public void OnClickClose() {
		// From an open sub page this returns to the main view, and only from the main view does it
		// close the gacha screen.
		if (subMode) {
			AnimateUI.GetInstance().PlayForward(UI_ANIMATION.TREASURE_GACHA_MAIN);
			AnimateUI.GetInstance().PlayForward(UI_ANIMATION.TREASURE_GACHA_SUB_OUT, true);
			
			ChangePage(null);
		} else {
			AnimateUI.GetInstance().CloseTreasureGacha();
		}
	}

	[UsedImplicitly]
	public void OnClickNormal() {
		m_bNormal = true;
		SetPageActive(true, false, false);
		ChangePage(NormalGachaPageGO);
		AnimateUI.GetInstance().PlayForward(UI_ANIMATION.TREASURE_GACHA_SUB, true);
		AnimateUI.GetInstance().PlayReverse(UI_ANIMATION.TREASURE_GACHA_MAIN);
	}

	[UsedImplicitly]
	public void OnClickNormalDrawEna() {
		AnimateUI.GetInstance().DrawGachaBox(GACHA_TYPE.TreasureRateType_Normal_1);
	}

	[UsedImplicitly]
	public void OnClickNormalDrawDeca() {
		AnimateUI.GetInstance().DrawGachaBox(GACHA_TYPE.TreasureRateType_Normal_10);
	}

	[UsedImplicitly]
	public void OnClickSpecial() {
		m_bNormal = false;
		SetPageActive(false, true, false);
		ChangePage(SpecialGachaPageGO);
		AnimateUI.GetInstance().PlayForward(UI_ANIMATION.TREASURE_GACHA_SUB, true);
		AnimateUI.GetInstance().PlayReverse(UI_ANIMATION.TREASURE_GACHA_MAIN);
	}

	[UsedImplicitly]
	public void OnClickSpecialDrawEna() {
		AnimateUI.GetInstance().DrawGachaBox(GACHA_TYPE.TreasureRateType_Special_1);
	}

	[UsedImplicitly]
	public void OnClickSpecialDrawDeca() {
		AnimateUI.GetInstance().DrawGachaBox(GACHA_TYPE.TreasureRateType_Special_10);
	}

	/// <summary>
	/// Below the unlock grade, this opens one two-button popup that leads to the ruby shop. Keeping
	/// it in myPopup stops repeated clicks from stacking popups. At or above the grade, it opens
	/// the VIP page like the other buttons do.
	/// </summary>
	[UsedImplicitly]
	public void OnClickVIPDraw() {
		if (vipGrade < GachaTraits.vipGachaUnlockLevel) {
			if (myPopup == null) {
				PopupControl	popup = PopupControl.TwoButton(NGUIExtensions.FindUIRoot());
				popup.Message = Data.GetString_MSG("STRING_MSG_GACHA_009");
				popup.SetConfirmBtn(OnClickGoShop);

				myPopup = popup.gameObject;
			}
		} else {
			SetPageActive(false, false, true);
			ChangePage(VIPGachaPageGO);
			AnimateUI.GetInstance().PlayForward(UI_ANIMATION.TREASURE_GACHA_SUB, true);
			AnimateUI.GetInstance().PlayReverse(UI_ANIMATION.TREASURE_GACHA_MAIN);
		}
	}

	[UsedImplicitly]
	public void OnClickVIPDrawEna() {
		AnimateUI.GetInstance().DrawGachaBox(GACHA_TYPE.TreasureRateType_VIP);
	}

	[UsedImplicitly]
	public void OnClickGoShop() {
		AnimateUI.GetInstance().OpenShop(RegularShopTabs.Ruby);
	}

	[UsedImplicitly]
	public void OnFinishedTween()
	{
		// The VIP page is not touched here.
		if (m_bTweenPass == false)
		{
			NormalGachaPageGO.SetActive(false);
			SpecialGachaPageGO.SetActive(false);
		}
	}

	
	[UsedImplicitly]
	void OnSoulTooltip(GameObject self)
	{
		// An open popup or tooltip blocks a new tooltip.
		if (myPopup)		return;

		int		soulIndex;
		bool	isMini = false;
		// The icon's object name gives the slot index and tells mini icons apart, and any other
		// name is ignored.
		switch (self.name) {
			case "Soul1":		soulIndex = 0; break;
			case "Soul2":		soulIndex = 1; break;
			case "Soul3":		soulIndex = 2; break;
			case "Soul4":		soulIndex = 3; break;
			case "SoulMini1":	soulIndex = 0; isMini = true; break;
			case "SoulMini2":	soulIndex = 1; isMini = true; break;
			case "SoulMini3":	soulIndex = 2; isMini = true; break;
			case "SoulMini4":	soulIndex = 3; isMini = true; break;
			default:			return;
		}
		
		int itemId = GAME.GetInstance().gachaSpecialSoulList[soulIndex];

		if (itemId != 0) 
		{
			SoulTooltipControl	tooltip = CALRERO_Util.CreatePrefab<SoulTooltipControl>("UI/UI_SoulTooltip", self.transform);
			// The first slot gets its own offset and every other slot shares a second one,
			// separately for mini and full icons.
			Vector3 pos = isMini
				? (soulIndex == 0 ? new Vector3(-244f, 134f) : new Vector3(-241f, 135f))
				: (soulIndex == 0 ? new Vector3(-297f, 5f) : new Vector3(-281f, 19f));
			tooltip.InitSoulTooltip(itemId, pos);
			myPopup = tooltip.gameObject;
		}
	}
	
	
	/// <summary>
	/// Holds the child widgets of one main-screen button, as bound by GetGachaButton.
	/// </summary>
	sealed class GachaButton
	{
		public UILabel		Title;
		public UILabel		FreeCount;
		public UILabel		Label1;
		public UILabel		Label2;
		public UISprite		PriceIcon;
		public UILabel		PriceLabel;
	}
}
