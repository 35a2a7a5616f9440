/*
 * Shows the outcome of a shop draw. Init sets up the retry button and starts a treasure-box
 * coroutine, which at its end begins placing item cells one at a time into the _cell slots under
 * ItemListRoot. Placement is a chain: ContinueMakeItem places one item and schedules its next call
 * after DelayItemDisplay. For a large enough stack of soul parts it opens a separate result popup
 * instead of scheduling the next step. A touch on the skip area, or either button, runs
 * KillDisplayEffect, which stops the box sequence, restores the normal view and sets
 * skipDisplaying so later steps run without waiting; two other entry points reuse the window for
 * sub-soul creation and soul grinding results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CALRERO;
using CALRERO.Attributes;
using UnityEngine;

public class ShopGachaResultControl : MonoBehaviour
{
	/// <summary>
	/// Scene references and timings for the box-opening sequence. The Delay fields are seconds that
	/// CoPlayOpenBoxEffect waits in order, and TreasureBox needs at least three entries because the
	/// box is picked by index 0, 1 or 2.
	/// </summary>
	[Serializable]
	public struct EffectParam
	{
		public GameObject Root;
		public GameObject WhiteBG;
		public GameObject[] TreasureBox;
		public GameObject Ready;
		public GameObject Open;
		public GameObject Result;
		public float DelayOpenBox;
		public float DelayOpenEffect;
		public float DelayWhiteBG;
		public float DelayAfterWhite;
		public float DelayItemDisplay;
		public float DelayItemShowDelay;
	}

	public GameObject RootObject;

	public GameObject BackgroundSmall;

	public GameObject BackgroundBig;

	public GameObject GachaAgainBtn;

	public UIButton ExitBtn;

	public Transform ItemListRoot;

	public GameObject SkipDisplayingTouch;

	public AudioSource ResultSound;

	[SerializeField]
	private EffectParam Effect;

	public Action onExitBtnClicked;

	public Action onGachaAgainBtnClicked;

	private GameObject backgroundObject;

	private GACHA_TYPE gachaType;

	/// <summary>
	/// Read from data in Init. A soul-parts item whose count reaches this value opens the
	/// soul-parts popup instead of continuing the chain.
	/// </summary>
	private int minSoulPartsToActiveSoul;

	/// <summary>
	/// Once true, CoDelayedContinueMakeItem skips its wait, so the remaining items are placed
	/// without delay.
	/// </summary>
	private bool skipDisplaying;

	/// <summary>
	/// Set when Init starts the box sequence so KillDisplayEffect can stop it.
	/// </summary>
	private IEnumerator corPlayOpenBox;

	/// <summary>
	/// The latest soul-parts popup; it is destroyed before a new one replaces it and when display
	/// is skipped or the window exits.
	/// </summary>
	private GameObject soulPartPopup;

	private int m_MaxCellCount;

	/// <summary>
	/// The next slot is named "_cell" plus this index. Init starts it at 1 for several items, so 10
	/// items fill _cell1 to _cell10, and at 0 for one item, matching the small background's _cell0.
	/// </summary>
	private int m_nCellIndex;

	/// <summary>
	/// Position in m_itemList of the next item to place.
	/// </summary>
	private int m_nIndex;

	private List<Item> m_itemList;

	public void Init(GACHA_TYPE gacha_type, List<Item> itemList)
	{
		m_itemList = itemList;
		gachaType = gacha_type;
		GachaTraits gachaTraits = GachaTraits.TraitsOf(gacha_type);
		m_nCellIndex = ((1 < itemList.Count) ? 1 : 0);
		m_MaxCellCount = Mathf.Min(itemList.Count, 10);
		ExitBtn.title.text = Data.GetString_UI("STRING_UI_GACHA_BUTTON_OUT");
		minSoulPartsToActiveSoul = Data.GetConstInt("DEF_GACHA_SOUL_COUNT_STAR_01");
		UISprite priceIcon = GameObjectExtensions.GetChildComponent<UISprite>(GachaAgainBtn, "PriceIcon");
		UILabel priceLabel = GameObjectExtensions.GetChildComponent<UILabel>(GachaAgainBtn, "PriceLabel");
		UILabel titleLabel = GameObjectExtensions.GetChildComponent<UILabel>(GachaAgainBtn, "Label");
		// Cash-priced draws show the ruby icon and any other price type shows the gold icon; the
		// title reads add-10 only for the two 10-pull types.
		string iconName = ((gachaTraits.priceType == eItemBuyPriceType.PriceType_PayCash) ? "icon_ruby_mini" : "icon_coin_gold_mini");
		string title = ((gacha_type == GACHA_TYPE.TreasureRateType_Normal_10 || gacha_type == GACHA_TYPE.TreasureRateType_Special_10) ? Data.GetString_UI("STRING_UI_GACHA_TITLE_ADD10") : Data.GetString_UI("STRING_UI_GACHA_TITLE_ADD1"));
		priceIcon.spriteName = iconName;
		priceLabel.text = Data.FormatPrice(gachaTraits.priceType, gachaTraits.price);
		titleLabel.text = title;
		InitItem(itemList);
		skipDisplaying = false;
		// Display state is reset before the box sequence starts, and that sequence later begins
		// the item chain.
		StartCoroutine(corPlayOpenBox = CoPlayOpenBoxEffect(itemList));
	}

	public void InitSubSoulMultiCreateResult(List<Soul> soulList)
	{
		SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", base.gameObject.transform);
		// No chain runs here, so the skip area is disabled and hidden, and the exit button closes
		// the window directly.
		SkipDisplayingTouch.GetComponent<BoxCollider>().enabled = false;
		SkipDisplayingTouch.SetActive(false);
		ExitBtn.title.text = Data.GetString_UI("STRING_UI_GACHA_BUTTON_OUT");
		ExitBtn.GetComponent<UIButton>().SetFunction(OnClickClose);
		GachaAgainBtn.SetActive(false);
		// Several souls go into _cell1 onward on the big background, while a single soul uses
		// _cell0 on the small one; an empty list changes neither background.
		if (1 < soulList.Count)
		{
			BackgroundSmall.SetActive(false);
			BackgroundBig.SetActive(true);
			for (int i = 0; i < soulList.Count; i++)
			{
				MakeSoulAt(soulList[i], ItemListRoot.Find("_cell" + (i + 1)));
			}
		}
		else if (soulList.Count == 1)
		{
			BackgroundSmall.SetActive(true);
			BackgroundBig.SetActive(false);
			MakeSoulAt(soulList[0], ItemListRoot.Find("_cell0"));
		}
	}

	public void InitSoulGrindResult(int nItemCnt)
	{
		SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", base.gameObject.transform);
		UIPanel uIPanel = base.gameObject.AddComponent<UIPanel>();
		uIPanel.depth = 5;
		NGUITools.SetLayer(base.gameObject, 12);
		ExitBtn.title.text = Data.GetString_UI("STRING_UI_GACHA_BUTTON_OUT");
		// A one-entry list with a fixed item ID, grade 1 and the ground count feeds the same chain
		// as a draw. Init does not run here, so in a new instance m_nCellIndex is still 0 and the
		// item lands in _cell0.
		Item item = new Item();
		item.nItemID = 303000037;
		item.nEnchantGrade = 1;
		item.nItemCnt = nItemCnt;
		m_itemList = new List<Item> { item };
		InitSoulDustWindow(nItemCnt);
		GachaAgainBtn.SetActive(false);
		ExitBtn.gameObject.transform.localPosition = new Vector3(0f, -277f, 0f);
		skipDisplaying = false;
		// Starts the chain directly without the box sequence, so KillDisplayEffect has no
		// coroutine to stop.
		StartCoroutine(CoDelayedContinueMakeItem(0f));
		CommonShopMain component = AnimateUI.GetInstance().CommonShop.GetComponent<CommonShopMain>();
		// Every shop entry of the soul-parts list type refreshes its progress after the grind.
		for (int i = 0; i < component.ItemCtrl.ItemList.Count; i++)
		{
			if (component.ItemCtrl.ItemList[i].GetComponent<CommonShopItem>().ItemListType == E_ITEM_LIST_TYPE.E_ITEM_LIST_SOUL_PARTS)
			{
				component.ItemCtrl.ItemList[i].GetComponent<CommonShopItem>().SetSoulPartsprog();
			}
		}
	}

	private void InitSoulDustWindow(int nItemCnt)
	{
		BackgroundSmall.SetActive(true);
		BackgroundBig.SetActive(false);
		StringBuilder stringBuilder = new StringBuilder();
		// The localized format string receives the ground count as its first argument.
		stringBuilder.AppendFormat(Data.GetString_UI("STRING_UI_SHOP_BLACKMARKET_DISASSEMBLE_RESULT"), nItemCnt);
		GameObjectExtensions.GetChildComponent<UILabel>(BackgroundSmall, "MessageLabel").gameObject.SetActive(true);
		GameObjectExtensions.GetChildComponent<UISprite>(BackgroundSmall, "MessageBG").gameObject.SetActive(true);
		GameObjectExtensions.GetChildComponent<UILabel>(BackgroundSmall, "MessageLabel").text = stringBuilder.ToString();
	}

	private void InitItem(List<Item> itemList)
	{
		bool flag = 1 < itemList.Count;
		BackgroundSmall.SetActive(!flag);
		BackgroundBig.SetActive(flag);
		backgroundObject = ((!flag) ? BackgroundSmall : BackgroundBig);
	}

	/// <summary>
	/// Shared by skip, exit and retry. If the box sequence was started, it is stopped and the view
	/// it would have restored at its end is restored at once, with its sound stopped.
	/// </summary>
	private void KillDisplayEffect()
	{
		SkipDisplayingTouch.SetActive(false);
		if (corPlayOpenBox != null)
		{
			StopCoroutine(corPlayOpenBox);
			corPlayOpenBox = null;
			Effect.Root.SetActive(false);
			RootObject.SetActive(true);
			Effect.WhiteBG.SetActive(false);
			ResultSound.Stop();
		}
		UnityEngine.Object.Destroy(soulPartPopup);
		skipDisplaying = true;
	}

	/// <summary>
	/// With skipDisplaying true the coroutine never yields, so StartCoroutine runs ContinueMakeItem
	/// immediately and the rest of the list is placed within the same call.
	/// </summary>
	private IEnumerator CoDelayedContinueMakeItem(float delaySecs)
	{
		if (!skipDisplaying)
		{
			yield return new WaitForSeconds(delaySecs);
		}
		ContinueMakeItem();
	}

	/// <summary>
	/// Waits, then creates the soul-parts popup, replacing any earlier one, and passes it whether
	/// this was a multi-item draw along with this window's object.
	/// </summary>
	private IEnumerator CoDelayedSoulPartsEffect(Item item, float delay, bool _bMultiGacha)
	{
		yield return new WaitForSeconds(delay);
		GachaResultControl gachaCon = CALRERO_Util.CreatePrefab<GachaResultControl>("UI/UI_GachaResult", this);
		if (soulPartPopup)
		{
			UnityEngine.Object.Destroy(soulPartPopup);
		}
		soulPartPopup = gachaCon.gameObject;
		gachaCon.InitSoulPartsEffect(item, _bMultiGacha, base.gameObject);
	}

	public void ContinueMakeItem()
	{
		// Once every item is placed, the skip area is hidden and the chain ends.
		if (m_nIndex < m_itemList.Count)
		{
			Item item = m_itemList[m_nIndex];
			MakeItemAt(item, ItemListRoot.Find("_cell" + m_nCellIndex));
			m_nCellIndex++;
			m_nIndex++;
			// Reads the item's type column from ITEM_BASE_Dic. A matching soul-parts stack hides
			// the skip area and opens the popup 0.3 s later, and this class schedules no further
			// step in that case.
			if (item.nItemCnt >= minSoulPartsToActiveSoul && Data.GetInstance().ITEM_BASE_Dic[item.nItemID][2].Equals("Soul_Parts"))
			{
				SkipDisplayingTouch.SetActive(false);
				StartCoroutine(CoDelayedSoulPartsEffect(item, 0.3f, 1 < m_itemList.Count));
			}
			else
			{
				StartCoroutine(CoDelayedContinueMakeItem(Effect.DelayItemDisplay));
			}
		}
		else
		{
			SkipDisplayingTouch.SetActive(false);
		}
	}

	/// <summary>
	/// Places a result cell at the slot's world position under ItemListRoot and keeps it hidden
	/// until DelayItemShowDelay passes; the card effect appears at once at the same spot.
	/// </summary>
	private void MakeItemAt(Item item, Transform location)
	{
		GameObject cellObject = ResManager.Instance.Load("UI/UI_CommonResultItemCell") as GameObject;
		cellObject.transform.parent = ItemListRoot;
		cellObject.transform.position = location.position;
		cellObject.transform.localScale = Vector3.one;
		cellObject.GetComponent<CommonResultItemCell>().InitItemInfoReward(item, -1);
		cellObject.SetActive(false);
		StartCoroutine(CoDelayedActive(cellObject, Effect.DelayItemShowDelay, true));
		GameObject effectObject = ResManager.Instance.Load("Effect/EF_UI_Shop_gacha_card") as GameObject;
		effectObject.transform.parent = ItemListRoot;
		effectObject.transform.position = location.position;
		effectObject.transform.localScale = Vector3.one;
	}

	private IEnumerator CoDelayedActive(GameObject go, float delay, bool active)
	{
		yield return new WaitForSeconds(delay);
		go.SetActive(active);
	}

	/// <summary>
	/// Unlike MakeItemAt, the cell shows at once and the card effect is parented to the cell at its
	/// local origin.
	/// </summary>
	private void MakeSoulAt(Soul soul, Transform location)
	{
		GameObject cellObject = ResManager.Instance.Load("UI/UI_SubSoulCreateResultCell") as GameObject;
		cellObject.transform.parent = ItemListRoot;
		cellObject.transform.position = location.position;
		cellObject.transform.localScale = Vector3.one;
		cellObject.GetComponent<CommonResultItemCell>().InitSubSoulCreate(soul);
		GameObject effectObject = ResManager.Instance.Load("Effect/EF_UI_Shop_gacha_card") as GameObject;
		effectObject.transform.parent = cellObject.transform;
		effectObject.transform.localPosition = Vector3.zero;
		effectObject.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Only one box is shown: normal draw types use entry 0, special types use entry 1 and any
	/// other type uses entry 2.
	/// </summary>
	private IEnumerator CoPlayOpenBoxEffect(List<Item> itemList)
	{
		Effect.Root.SetActive(true);
		for (int i = 0; i < Effect.TreasureBox.Length; i++)
		{
			Effect.TreasureBox[i].SetActive(false);
		}
		GameObject treasureBox = null;
		switch (gachaType)
		{
		case GACHA_TYPE.TreasureRateType_Normal_1:
		case GACHA_TYPE.TreasureRateType_Normal_10:
			treasureBox = Effect.TreasureBox[0];
			break;
		case GACHA_TYPE.TreasureRateType_Special_1:
		case GACHA_TYPE.TreasureRateType_Special_10:
			treasureBox = Effect.TreasureBox[1];
			break;
		default:
			treasureBox = Effect.TreasureBox[2];
			break;
		}
		Animator boxanim = treasureBox.GetComponent<Animator>();
		RootObject.SetActive(false);
		Effect.Ready.SetActive(true);
		treasureBox.SetActive(true);
		// The animator stays disabled through DelayOpenBox so the box holds still before it opens.
		boxanim.enabled = false;
		// The box sound plays only when sound effects are enabled in the options.
		if (OptionManager.Instance.SFX)
		{
			ResultSound.clip = (AudioClip)ResManager.Instance.LoadOnly("Sound/SFX/UI/UI_SND_ETC_TREASUREBOX_GET", typeof(AudioClip));
			ResultSound.Play();
		}
		yield return new WaitForSeconds(Effect.DelayOpenBox);
		boxanim.enabled = true;
		yield return new WaitForSeconds(Effect.DelayOpenEffect);
		Effect.Open.SetActive(true);
		yield return new WaitForSeconds(Effect.DelayWhiteBG);
		Effect.WhiteBG.SetActive(true);
		yield return new WaitForSeconds(Effect.DelayAfterWhite);
		Effect.WhiteBG.SetActive(false);
		treasureBox.SetActive(false);
		RootObject.SetActive(true);
		Effect.Root.SetActive(false);
		// Result is moved under this object so it stays visible after Effect.Root is hidden.
		Effect.Result.transform.parent = base.transform;
		Effect.Result.SetActive(true);
		NGUITools.SetLayer(Effect.Result, 17);
		// An empty list finishes without placing anything; otherwise the chain starts from the
		// first item.
		if (0 < itemList.Count)
		{
			m_nIndex = 0;
			StartCoroutine(CoDelayedContinueMakeItem(Effect.DelayItemDisplay));
		}
		SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", base.gameObject.transform);
	}

	public void ClosePopup()
	{
		NGUITools.Destroy(base.gameObject);
	}

	/// <summary>
	/// Display is stopped first; the exit handler runs if one is set, otherwise the window closes.
	/// </summary>
	[UsedImplicitly]
	public void OnExitBtn()
	{
		KillDisplayEffect();
		if (onExitBtnClicked != null)
		{
			onExitBtnClicked();
		}
		else
		{
			ClosePopup();
		}
	}

	[UsedImplicitly]
	public void OnGachaAgainBtn()
	{
		KillDisplayEffect();
		if (onGachaAgainBtnClicked != null)
		{
			onGachaAgainBtnClicked();
		}
		else
		{
			ClosePopup();
		}
	}

	/// <summary>
	/// Stops the sequence and places the next item right away; with skipDisplaying now set, every
	/// later step follows without waiting.
	/// </summary>
	[UsedImplicitly]
	public void OnTouchSkipDisplaying()
	{
		KillDisplayEffect();
		ContinueMakeItem();
	}

	[UsedImplicitly]
	public void OnClickClose()
	{
		ClosePopup();
	}
}
