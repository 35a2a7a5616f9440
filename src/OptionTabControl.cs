/*
 * Switches an options panel between a settings tab and an info tab. InitGameSetTab fills a grid
 * with option rows on its first call, then loads the current OptionManager values into each row.
 * InitGameInfoTab shows or hides buttons based on account and language state. Each method shows
 * its own tab and hides the other, so they can be called in any order.
 */
using System.Collections.Generic;
using UnityEngine;
using CALRERO;

public class OptionTabControl : MonoBehaviour {

	public GameObject SetTab;

	public GameObject InfoTab;

	public UILabel VersionCaption;
	public UILabel VersionLabelCaption;
	public UILabel SNOCaption;
	public UILabel SNOLabelCaption;

	public UILabel TypeCaption;
	public UILabel TypeLabelCaption;

	public UIButton CopyBtn;

	public UIButton Connect1Button;
	public UISprite Connect1Sprite;

	public UIButton Connect2Button;
	public UISprite Connect2Sprite;

	public UIButton CouponBtn;
	public UIButton StaffBtn;
	public UIButton CSBtn;
	public UIButton HelpBtn;
	public UIButton LicenseBtn;
	public UIButton LobiBtn;
	public UIButton CommunityBtn;
	public UIButton LinkAccountBtn;
	public UIButton LogoutBtn;
	public UIButton DisconnectAccBtn;
	public UIButton LanguageBtn;

	public GameObject OptionGrid;
	/// <summary>
	/// Rows built by the grid on the first settings-tab open; if the grid's ItemCount is already
	/// nonzero before that, this stays empty and the row loop runs zero times.
	/// </summary>
	private List<GameObject> m_listOption = new List<GameObject> ();

	public void InitGameSetTab() { 
		SetTab.SetActive (true);
		InfoTab.SetActive (false);

		// ItemCount doubles as a built-once flag: four rows are created only while it is zero, and
		// later calls reuse m_listOption.
		if (OptionGrid.GetComponent<AddItem> ().ItemCount == 0) {
			OptionGrid.GetComponent<AddItem> ().ItemCount = 4;
			m_listOption = OptionGrid.GetComponent<AddItem> ().SetItem ("UI/UI_OptionContent", Vector3.one);
		}

		// Row position is cast to OPTION_CONTENT, so grid order must match enum order; the quality
		// row gets its level as an int with a false flag, the others an on/off flag and 0.
		for(int index = 0; index < m_listOption.Count; ++index) {
			if(index == (int)OPTION_CONTENT.QUALITY) {
				m_listOption [index].GetComponent<OptionContentInfo> ().InitOptionContent ((OPTION_CONTENT)index, false, (int)OptionManager.Instance.QUALITY);
			} else {
				m_listOption [index].GetComponent<OptionContentInfo> ().InitOptionContent ((OPTION_CONTENT)index, GetOptionValue(index), 0);
			}
		}

		// Label text is the platform type and the login token joined by an underscore.
		SNOLabelCaption.text = CALRERO.PlatformSupport.PlatformType+"_"+GAME.GetInstance ().Login_accToken;
	}

	/// <summary>
	/// Quality counts as on only at HIGH, and any index matching no branch returns false.
	/// </summary>
	bool GetOptionValue(int index) {
		if(index == (int)OPTION_CONTENT.QUALITY) {
			return OptionManager. Instance.QUALITY == QUALITY_CODE.HIGH;
		} else if(index == (int)OPTION_CONTENT.BGM) {
			return OptionManager. Instance.BGM == true;
		} else if(index == (int)OPTION_CONTENT.SFX) {
			return OptionManager. Instance.SFX == true;
		} else if(index == (int)OPTION_CONTENT.PUSH) {
			return OptionManager.Instance.PUSH == true;
		}

		return false;
	}

	public void InitGameInfoTab() { 
		SetTab.SetActive (false);
		InfoTab.SetActive (true);

		CouponBtn.gameObject.SetActive(GAME.GetInstance().m_couponOn);

		// Only the Japanese language code shows the Lobi button; every other language hides it.
		if(OptionManager.Instance.LANGCODE == LANG_CODE.ja) {
			LobiBtn.gameObject.SetActive(true);
		} else {
			LobiBtn.gameObject.SetActive(false);
		}
	}
	
}
