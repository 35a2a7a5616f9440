/*
 * Fills the sweep window with the selected character's class icon, the account name, VIP grade and
 * PVE points, then hands over to SweepInfo. Closing hides the window when MissionControl exists
 * and clears the popup's sweep flag; otherwise it destroys the window.
 */
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using CALRERO;

public class MissionSweepControl : MonoBehaviour
{
	// Component
	public UILabel CharacterName;
	public UILabel VIPGrade;
	public UILabel PvePoint;
	public UILabel Description;
	
	public UISprite CharacterClass;

	public MissionSweepModeInfo SweepInfo;

	public void InitSweep()
	{
		InitString();
		
		CharacterClass.spriteName = "clear_info_pc0" + GAME.GetInstance().getSelectedCharacterInfo().nClassType;
		CharacterName.text = GAME.GetInstance().accountInfo.strAccountName;
		// The builder is reused for both labels, so it is emptied before each one. The [FFC300]
		// and [-] tags colour only the grade number.
		StringBuilder sb = new StringBuilder(string.Empty);
		sb.Remove(0, sb.Length);
		sb.Append(Data.GetString_UI("STRING_UI_SWEEP_CHARACTER_LV"));
		sb.Append ("[FFC300] "); 
		sb.Append(GAME.GetInstance().accountInfo.nVipGrade);
		sb.Append ("[-]");
		VIPGrade.text = sb.ToString();

		sb.Remove(0, sb.Length);

		sb.Append(GAME.GetInstance().accountInfo.nPvePoint);
		sb.Append("/");
		sb.Append(GAME.GetInstance().accountInfo.nPveMaxPoint);
		PvePoint.text = sb.ToString();
			
		SweepInfo.InitSweepMode();
	}

	/// <summary>
	/// MissionPopupControl.GetInstance() must be non-null on the hide path.
	/// </summary>
	public void OnClickClose()
	{
		if(MissionControl.GetInstance() != null)
		{
			gameObject.SetActive(false);
			MissionPopupControl.GetInstance().IsSweepOpen = false;
		}
		else if(MissionControl.GetInstance() == null)
			DestroyImmediate(gameObject);
	}

	void InitString()
	{
		if(GAME.GetInstance().playSubMode != PLAY_SUB_MODE.ELITE)
		{
			Description.text = Data.GetString_UI("STRING_UI_SWEEP_LABEL_007");
		}
		else if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.ELITE)
		{
			Description.text = Data.GetString_UI("STRING_UI_SWEEP_LABEL_008");
		}
	}
}
