/*
 * Configures one option row. InitOptionContent sets the title and toggle captions, binds the click
 * handlers and marks the current choice for quality, music, sound effects or push alerts. Each
 * handler writes the new value to OptionManager and refreshes the toggles, and the push handlers
 * also tell the push plugin. The toggle for the current choice is set to false and the others to
 * true.
 */
using UnityEngine;

public class OptionContentInfo : MonoBehaviour {

	public UILabel Title;
	
	public UIToggle[] TogBtn = new UIToggle[3];
	public UIEventTrigger[] TogEvent = new UIEventTrigger[3];

	/// <summary>
	/// Quality uses all three toggles, while the other contents hide the third and use two.
	/// nQualityType is read only for quality, and bSelect only for the two-toggle contents.
	/// </summary>
	public void InitOptionContent(CALRERO.OPTION_CONTENT eContent, bool bSelect, int nQualityType)
	{
		switch(eContent)
		{
			case CALRERO.OPTION_CONTENT.QUALITY:
				// The third toggle is shown again here because the other contents hide it on this
				// same row.
				TogBtn[2].gameObject.SetActive(true);
				Title.text = Data.GetString_UI("STRING_UI_OPTION_004");
				TogBtn[0].title.text = Data.GetString_UI("STRING_UI_OPTION_010");			
				TogBtn[1].title.text = Data.GetString_UI("STRING_UI_OPTION_010_1");
				TogBtn[2].title.text = Data.GetString_UI("STRING_UI_OPTION_011");				
				TogEvent[0].SetOnClick(OnClickQuality_High);
				TogEvent[1].SetOnClick(OnClickQuality_Middle);
				TogEvent[2].SetOnClick(OnClickQuality_Low);
				
				QuailtyToggle(nQualityType);
				break;
			case CALRERO.OPTION_CONTENT.BGM:
				TogBtn[2].gameObject.SetActive(false);
				Title.text = Data.GetString_UI("STRING_UI_OPTION_005");
				TogBtn[0].title.text = Data.GetString_UI("STRING_UI_OPTION_012");
				TogBtn[1].title.text = Data.GetString_UI("STRING_UI_OPTION_013");
				TogEvent[0].SetOnClick(OnClickBGM_On);				
				TogEvent[1].SetOnClick(OnClickBGM_Off);				
				ButtonToggle(bSelect);
				break;
			case CALRERO.OPTION_CONTENT.EFFECT_SOUND:
				TogBtn[2].gameObject.SetActive(false);
				Title.text = Data.GetString_UI("STRING_UI_OPTION_006");
				TogBtn[0].title.text = Data.GetString_UI("STRING_UI_OPTION_012");
				TogBtn[1].title.text = Data.GetString_UI("STRING_UI_OPTION_013");				
				TogEvent[0].SetOnClick(OnClickEffectSound_On);				
				TogEvent[1].SetOnClick(OnClickEffectSound_Off);				
				ButtonToggle(bSelect);
				break;
			case CALRERO.OPTION_CONTENT.PUSH_ALRAM:
				TogBtn[2].gameObject.SetActive(false);
				Title.text = Data.GetString_UI("STRING_UI_OPTION_008");
				TogBtn[0].title.text = Data.GetString_UI("STRING_UI_OPTION_012");
				TogBtn[1].title.text = Data.GetString_UI("STRING_UI_OPTION_013");
				TogEvent[0].SetOnClick(OnClickPushAlram_On);				
				TogEvent[1].SetOnClick(OnClickPushAlram_Off);
				ButtonToggle(bSelect);
				break;
		}
	}

	// 퀄리티 설정
	public void OnClickQuality_High()
	{
		OptionManager.Instance.QUALITY = QUALITY_CODE.HIGH;
		QuailtyToggle(2);
	}
	public void OnClickQuality_Middle()
	{
		OptionManager.Instance.QUALITY = QUALITY_CODE.MIDDLE;
		QuailtyToggle(1);
	}
	public void OnClickQuality_Low()
	{
		OptionManager.Instance.QUALITY = QUALITY_CODE.LOW;
		QuailtyToggle(0);
	}	
	// BGM사운드 설정
	public void OnClickBGM_On()
	{
		OptionManager.Instance.BGM = true;
		ButtonToggle(true);
		
	}
	public void OnClickBGM_Off()
	{
		OptionManager.Instance.BGM = false;
		ButtonToggle(false);
	}
	// 이펙트 설정
	public void OnClickEffectSound_On()
	{
		OptionManager.Instance.SFX = true;
		ButtonToggle(true);
	}
	public void OnClickEffectSound_Off()
	{
		OptionManager.Instance.SFX = false;
		ButtonToggle(false);
	}	
	// 진동 설정
	public void OnClickVibration_On()
	{
		ButtonToggle(true);
	}
	public void OnClickVibration_Off()
	{
		ButtonToggle(false);
	}
	// 푸쉬알림 설정
	public void OnClickPushAlram_On()
	{
		OptionManager.Instance.PUSH = true;
		ButtonToggle(true);
		
		// 플러그인 처리.
		PushPlugin.Instance.SetPushActive( true );
	}
	public void OnClickPushAlram_Off()
	{
		OptionManager.Instance.PUSH = false;
		ButtonToggle(false);
		
		// 플러그인 처리.
		PushPlugin.Instance.SetPushActive( false );
	}
	
	//////////////////////////////////////////////////////////////////
	// Toggle
	
	void QuailtyToggle(int ntype)
	{
		// ntype 0, 1 and 2 mean low, middle and high, which sit in toggles 2, 1 and 0. For
		// example, ntype 2 (high) clears toggle 0 and sets toggles 1 and 2. Any value other than 0
		// or 1 is treated as high.
		if(ntype == 0) {TogBtn[0].value = true; TogBtn[1].value = true; 	TogBtn[2].value = false;}
		else if(ntype == 1) {TogBtn[0].value = true; TogBtn[1].value = false;	TogBtn[2].value = true;}
		else {TogBtn[0].value = false; TogBtn[1].value = true;	TogBtn[2].value = true;}
	}
	
	void ButtonToggle(bool bTog)
	{
		// When bTog is true, the first (on) toggle is marked by setting it false and the second is
		// set true. When bTog is false, the reverse happens.
		TogBtn[0].value = !bTog;
		TogBtn[1].value = bTog;
	}
}
