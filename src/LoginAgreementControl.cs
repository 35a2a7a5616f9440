/*
 * Shows two agreement texts, each with its own agree button. It writes a version number to
 * PlayerPrefs only after both buttons have been pressed, then removes its GameObject. The version
 * is derived from both texts, so changing either text means an earlier stored consent no longer
 * matches.
 */
using UnityEngine;

using CALRERO;
using CALRERO.Attributes;

public class LoginAgreementControl : MonoBehaviour
{
	public const string PREF_KEY = "USER_AGREED";

	public UILabel TitleLabel;
	public UILabel Agreement1;
	public UILabel Agreement2;
	public UIButton AgreeBtn1;
	public UIButton AgreeBtn2;

	public TextAsset AgreementText1;
	public TextAsset AgreementText2;

	/// <summary>
	/// Only InitString sets this value, so HasUserAgreed and SaveAgree read the int default or an
	/// older value if they run before Init.
	/// </summary>
	static int agreeVersion;

	bool agree1 = false;
	bool agree2 = false;

	public void Init(bool autoClose = false)
	{
		InitString();
		// InitString has to run first because it computes agreeVersion, which HasUserAgreed
		// compares against.
		if (autoClose && HasUserAgreed())
			Destroy(gameObject);
	}

	bool HasUserAgreed()
	{
		return PlayerPrefs.GetInt(PREF_KEY, 0) == agreeVersion;
	}

	void SelectButton(UIButton btn)
	{
		// Disabling the button means each agreement can be given only once.
		btn.isEnabled = false;
		btn.buttonLight.spriteName = "terms_icon01_x";
		btn.title.color = new Color(0.69803922f, 0.69803922f, 0.69803922f);
	}

	void SaveAgree()
	{
		if(agree1 && agree2)
		{	PlayerPrefs.SetInt(PREF_KEY, agreeVersion);
			PlayerPrefs.Save();
			Destroy(gameObject);
		}
	}

	public void OnClickAgree1()
	{
		SelectButton(AgreeBtn1);
		agree1 = true;

		SaveAgree();
	}

	public void OnClickAgree2()
	{
		SelectButton(AgreeBtn2);
		agree2 = true;

		SaveAgree();
	}

	void InitString()
	{	string agreement1 = AgreementText1.text;
		string agreement2 = AgreementText2.text;

		TitleLabel.text = Data.GetString_UI("STRING_UI_OPTION_BUTTON_TERMS");
		Agreement1.text = AgreementText1.text;
		Agreement2.text = agreement2;
		AgreeBtn1.title.text = Data.GetString_UI("STRING_UI_LOGIN_001");
		AgreeBtn2.title.text = Data.GetString_UI("STRING_UI_LOGIN_001");

		// This is the XOR of the two text hashes, so any edit to either text changes the version a
		// stored consent must match.
		agreeVersion = agreement1.GetHashCode() ^ agreement2.GetHashCode();
	}
}
