/*
 * Builds a scrollable list of country cells from STRING_COUNTRY_Dic and highlights the account's
 * country. InitGrid recreates the cells in dictionary order and waits 0.2 seconds before
 * selecting. SelectedCountry updates the old and new cells and centres the new one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelectCountryGridCtrl : MonoBehaviour {

	private UICenterOnChild CenterCtrl;

	private List<GameObject> m_listCountry = new List<GameObject> ();
	public List<GameObject> CountryList {
		get { return m_listCountry; }
		set { m_listCountry = value; }
	}
	
	public int CurrentCountryIndex = 50;
	/// <summary>
	/// -1 means no cell has been selected yet.
	/// </summary>
	public int SelectedIndex = -1;

	// Use this for initialization
	void Start () {
	
	}

	public void InitGrid() {
		CenterCtrl = GetComponent<UICenterOnChild> ();

		gameObject.GetComponent<AddItem> ().DestroyAllItem();
		m_listCountry.Clear ();
		
		gameObject.GetComponent<AddItem> ().ItemCount = Data.GetInstance ().STRING_COUNTRY_Dic.Count;
		m_listCountry = gameObject.GetComponent<AddItem> ().SetItem ("UI/UI_CountrySelectCell", Vector3.one);

		gameObject.GetComponent<UIGrid> ().Reposition ();
		
		int index = 0;
		foreach(var info in Data.GetInstance().STRING_COUNTRY_Dic) {
			// Cell index follows dictionary enumeration order; the later selection relies on
			// GetCountryIndexByCode using the same order.
			m_listCountry[index].GetComponent<OptionSelectCountry>().InitCountry(index, info.Key, info.Value[0]);
			++index;
		}

		StartCoroutine (DelayActSelectCtry (GAME.GetInstance ().GetCountryIndexByCode (GAME.GetInstance ().GetAccountCountryCode ())));
	}

	IEnumerator DelayActSelectCtry(int index) {
		yield return new WaitForSeconds (0.2f);

		SelectedCountry (index);
	}

	public void SelectedCountry(int index) {
		// SelectCountry is called once on the previous cell and once on the new one; choosing the
		// current index again calls it twice on the same cell.
		if (SelectedIndex != -1) {
			m_listCountry [SelectedIndex].GetComponent<OptionSelectCountry> ().SelectCountry ();
		}

		SelectedIndex = index;
		m_listCountry [SelectedIndex].GetComponent<OptionSelectCountry> ().SelectCountry ();

		// CenterCtrl is set only in InitGrid, so InitGrid must run before any call here.
		CenterCtrl.OnCenter (m_listCountry[index], true);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
