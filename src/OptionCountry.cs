/*
 * Shows the country selection popup. Start initialises the child country grid and then fills the
 * strings. Select looks up the country code for the grid's selected index and opens the indicator.
 */
using UnityEngine;

public class OptionCountry : MonoBehaviour {

	public UILabel Title;
	public UILabel SubTitle;
	public UILabel ButtonLabel;
	
	private SelectCountryGridCtrl Grid;

	// Use this for initialization
	void Start () {
		Grid = GetComponentInChildren<SelectCountryGridCtrl>();
		Grid.InitGrid();
				
		
		InitString();
	}
	
	void InitString()
	{
		Title.text = Data.GetString_UI("STRING_UI_OPTION_042");
		SubTitle.text = Data.GetString_UI("STRING_UI_OPTION_COUNTRY_SELECT_DESC");
		ButtonLabel.text = Data.GetString_UI("STRING_UI_CHALLENGE_CLEARWINDOW_LABEL_010");
	}

	public void Close()
	{
		DestroyImmediate(gameObject);
	}
	
	public void Select()
	{
		string code = GAME.GetInstance().GetCountryCodeByIndex(Grid.SelectedIndex);
		GAME.GetInstance().OpenIndicator(0);
	}
	
}
