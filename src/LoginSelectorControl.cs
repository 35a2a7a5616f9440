/*
 * Popup offering Facebook, guest and Google login buttons. Each button passes its platform code to
 * onSelect, and closing calls onCancel. In every case the popup then destroys itself.
 */
using UnityEngine;
using System;

public class LoginSelectorControl : MonoBehaviour
{
	const int GUEST = 101;
	const int FACEBOOK = 102;
	const int GOOGLE_PLUS = 103;

	public UILabel TitleLabel;
	public UILabel InfoLabel;
	public UIGrid ButtonGrid;
	public UIButton FacebookBtn;
	public UIButton GuestBtn;
	public UIButton GoogleBtn;

	internal Action<int> onSelect;
	internal Action onCancel;

	public void Init() {
		InitString();
	}

	/**
	 * 게스트 계정을 없앤다.
	 */
	public void InitWithoutGuest(){
		InitString();
		GuestBtn.gameObject.SetActive(false);
		// Repositioning closes the gap left by the hidden guest button.
		ButtonGrid.Reposition();
	}

	void ClosePopup()
	{
		Destroy(gameObject);
	}

	public void OnClickClose()
	{
		if(onCancel != null)
		{	onCancel();
		}
		ClosePopup();
	}

	public void OnClickFb()
	{
		if(onSelect != null)
		{	onSelect(FACEBOOK);
		}
		ClosePopup();
	}

	public void OnClickGp() {
		if(onSelect != null)
		{	onSelect(GOOGLE_PLUS);
		}
		ClosePopup();
	}

	public void OnClickGuest()
	{
		if(onSelect != null)
		{	onSelect(GUEST);
		}
		ClosePopup();
	}

	void InitString()
	{
		TitleLabel.text = Data.GetString_UI("STRING_UI_LOGIN_002");
		InfoLabel.text = Data.GetString_UI("STRING_UI_LOGIN_003");
	}
}
