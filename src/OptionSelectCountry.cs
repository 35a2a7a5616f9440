/*
 * Represents one country entry in the selection grid. InitCountry fills the label and flag and
 * hooks the button to Click, which reports this entry's index to the parent grid. SelectCountry
 * flips the selected flag and the highlight together.
 */
using UnityEngine;

public class OptionSelectCountry : MonoBehaviour {

	public UISprite m_Flag;
	public UILabel m_CountryName;
	public GameObject m_SelectBG;
	
	public int m_index;
	public bool m_bSelect;
	
	// Use this for initialization
	void Start () {		
	}
	
	public void InitCountry(int index, string FlagName, string CountryName)
	{
		m_CountryName.text = CountryName;
		m_index = index;
		m_Flag.spriteName = FlagName;
		
		EventDelegate.Add(gameObject.GetComponent<UIButton>().onClick, Click);
	}
	
	public void Click()
	{
		GameObject obj = NGUITools.FindInParents<SelectCountryGridCtrl>(gameObject).gameObject;
		obj.GetComponent<SelectCountryGridCtrl>().SelectedCountry(m_index);
	}
	
	public void SelectCountry()
	{
		// Each call inverts the state: an unselected entry becomes selected with its highlight
		// shown, and a selected one is cleared and its highlight hidden.
		if(m_bSelect)
		{
			m_bSelect = false;
			m_SelectBG.SetActive(false);
		}
		else
		{
			m_bSelect = true;
			m_SelectBG.SetActive(true);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
