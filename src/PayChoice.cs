/*
 * Shows a popup for choosing a payment method and hands the choice back through a parameterless
 * callback. OpenShopChoiceUI loads the prefab, parents it and fills its labels, then hides every
 * button. The caller fills button slots in order with SetEnablePay and registers the callback with
 * SetButtonCallBack. A click stores the chosen PayType in currentBtnType, invokes the callback and
 * destroys the popup. Open and close sounds play from Start and OnDestroy.
 */
using UnityEngine;
using System;

using CALRERO;

public class PayChoice : MonoBehaviour 
{
	public delegate void ButtonClicked();
	
	public enum PayType { IAPPT_DEFAULT = 0, IAPPT_MOL = 1, IAPPT_MOLCARD = 2,  IAPPT_PALPAL= 3,  IAPPT_MYCARD = 4, IAPPT_NULL = 5 };
	public GameObject[] UIButtons = null;
	public PayType currentBtnType = PayType.IAPPT_NULL;
	public PayType[] PayTypes = null;

	public GameObject MycardUI = null;
	public GameObject MolCardUI = null;
	public GameObject BasePanel = null;
	/// <summary>
	/// Next free slot in UIButtons and PayTypes, reset by DisableAllButton.
	/// </summary>
	private int icurrentBtnCount = 0;
	//델리게이트 핸들러
	System.Delegate confirmBtnHandler = null;	 

	/// <summary>
	/// Sized by IAPPT_NULL and indexed by enum value, so only types below IAPPT_NULL have a display
	/// string.
	/// </summary>
	public static string[] PayTypeName = new string[(int)PayType.IAPPT_NULL]
	{
		"STRING_UI_SHOP_AOS", 
		"STRING_UI_STORE_MOLWALLET", 
		"STRING_UI_STORE_MOLPIN", 
		"STRING_UI_STORE_PAYPAL", 
		"STRING_UI_STORE_MYCARD"
	};

	public static PayChoice OpenShopChoiceUI(Transform parent)
	{
		GameObject _res = ResManager.Instance.Load("UI/UI_ShopOC") as GameObject;
		PayChoice popup = _res != null ? _res.GetComponent<PayChoice>().InitPopup(parent) : null;
		popup.DisableAllButton();

		return popup;
	}

	/// <summary>
	/// Returns early when BasePanel is unset; otherwise it expects every label path to exist under
	/// both card panels.
	/// </summary>
	void UpdateLabelInfo()
	{
		if (BasePanel == null)
		{
			return;
		}
		UILabel Cashchanger = BasePanel.GetChildComponent<UILabel>("Sprite/STRING_UI_STORE_RECHARGECENTER");
		Cashchanger.text = Data.GetString_UI("STRING_UI_STORE_RECHARGECENTER");

		UILabel PrepaId = MycardUI.GetChildComponent<UILabel>("Sprite/Sprite/STRING_UI_STORE_REDEEM_PREPAID");
		PrepaId.text = Data.GetString_UI("STRING_UI_STORE_REDEEM_PREPAID");

		UILabel ExchangeRate = MycardUI.GetChildComponent<UILabel>("Sprite/STRING_UI_STORE_MOL_EXCHANGERATE");
		ExchangeRate.text = Data.GetString_UI("STRING_UI_STORE_MOL_EXCHANGERATE");

		UILabel Redeem = MycardUI.GetChildComponent<UILabel>("Sprite/RunBtn1/STRING_UI_STORE_REDEEM");
		Redeem.text = Data.GetString_UI("STRING_UI_STORE_REDEEM");

		PrepaId = MolCardUI.GetChildComponent<UILabel>("Sprite/Sprite/STRING_UI_STORE_REDEEM_PREPAID");
		PrepaId.text = Data.GetString_UI("STRING_UI_STORE_REDEEM_PREPAID");

		ExchangeRate = MolCardUI.GetChildComponent<UILabel>("Sprite/STRING_UI_STORE_MYCARD_EXCHANGERATE");
		ExchangeRate.text = Data.GetString_UI("STRING_UI_STORE_MYCARD_EXCHANGERATE");

		Redeem = MolCardUI.GetChildComponent<UILabel>("Sprite/RunBtn1/STRING_UI_STORE_REDEEM");
		Redeem.text = Data.GetString_UI("STRING_UI_STORE_REDEEM");
	}
	/// <summary>
	/// Must run before SetEnablePay, because it allocates PayTypes and rewinds the slot counter.
	/// </summary>
	public void DisableAllButton()
	{
		PayTypes = new PayType[UIButtons.Length];
		for (int i = 0; i < UIButtons.Length; i++ )
		{
			UIButtons[i].SetActive(false);
			PayTypes[i] = PayType.IAPPT_NULL;
		}
		icurrentBtnCount = 0;
	}
	/// <summary>
	/// Fills the next slot. Example: enabling IAPPT_MOL then IAPPT_PALPAL puts MOL in slot 0 and
	/// PALPAL in slot 1. More calls than UIButtons.Length run past the array.
	/// </summary>
	public void SetEnablePay(PayType pt)
	{
		UIButtons[icurrentBtnCount].SetActive(true);
		PayTypes[icurrentBtnCount] = pt;
		UIButtons[icurrentBtnCount].FindChild("Label").GetComponent<UILabel>().text = Data.GetString_UI(PayTypeName[(int)pt]);
		icurrentBtnCount++;
	}

	public void SetButtonCallBack(ButtonClicked handler)
	{ confirmBtnHandler = handler; }

	/// <summary>
	/// Does nothing when the handler is null or is not a ButtonClicked.
	/// </summary>
	private void InvokeButtonHandler(Delegate handler )
	{
		ButtonClicked func = handler as ButtonClicked;
		if(func != null)
		{ func(); }
	}

	/// <summary>
	/// The button name picks a slot index, and the type comes from whatever SetEnablePay stored
	/// there. An unknown name leaves currentBtnType unchanged but still runs the handler and closes
	/// the popup.
	/// </summary>
	public void _OnClickPayButton(GameObject btnObj)
	{
		if (btnObj.name == "RunBtn_default")//앱스토리
		{
			currentBtnType = PayTypes[0];
		}
		else if (btnObj.name == "RunBtn_molpwalley")//몰 골드
		{
			currentBtnType = PayTypes[1];
		}
		else if (btnObj.name == "RunBtn_molpin")//몰 카드
		{
			currentBtnType = PayTypes[2];
		}
		else if (btnObj.name == "RunBtn_paypal")//페이팔
		{
			currentBtnType = PayTypes[3];
		}
		else if (btnObj.name == "RunBtn_mycard")//마이 카드
		{
			currentBtnType = PayTypes[4];
		}
		// The handler takes no arguments, so it gets the choice by reading currentBtnType, which
		// is set before the call.
		InvokeButtonHandler(confirmBtnHandler);
		NGUITools.Destroy(gameObject);
	}
	/// <summary>
	/// Sets the type before showing the card panel; closing the panel only hides it and keeps the
	/// type.
	/// </summary>
	public void _OnOpenMycard()
	{
		currentBtnType = PayType.IAPPT_MYCARD;
		MycardUI.SetActive(true);
	}
	public void _closeMyCard()
	{
		MycardUI.SetActive(false);
	}

	public void _OnOpenMolcard()
	{
		currentBtnType = PayType.IAPPT_MOLCARD;
		MolCardUI.SetActive(true);
	}
	public void _closeMolCard()
	{
		MolCardUI.SetActive(false);
	}

	void Start()
	{
		_PlayUISound("UI_SND_COMMON_POPUP_OPEN");
	}

	private  void OnDestroy()
	{
		_PlayUISound("UI_SND_COMMON_POPUP_CLOSE");
	}
	private PayChoice InitPopup(Transform parent)
	{
		transform.parent = parent;
		transform.localPosition = Vector3.zero;
		transform.localScale =  Vector3.one;
		UpdateLabelInfo();
		return this;
	}

	/// <summary>
	/// Plays only after patching has completed and while SFX is on.
	/// </summary>
	private void _PlayUISound(string soundName)
	{
		if ( TSContentsLoader.Instance.IsPatcherComplete && OptionManager.Instance.SFX )
			SoundManager.GetInstance().UISoundPlay(soundName, transform );
	}

	public void ClosePayChoiceUI()
	{
		NGUITools.Destroy(gameObject);
	}
}
