/*
 * Fills the four main-screen soul card slots from the selected character's equipped souls, sorted
 * by equip slot and padded with empty entries. It also fades and disables the cards as a group or
 * only the filled ones. Clicking a card fades them and opens the soul window on the equip tab.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SoulCardBtnControl : MonoBehaviour
{
	public GameObject[] SoulCards = new GameObject[4];
	
	bool m_bAlphaTog = true;
	public bool IsAlpha {
		get { return m_bAlphaTog; }
	}
	
	int m_nCardCnt;
	public int CardCount {
		get { return m_nCardCnt; }
	}
	
	public void InitMainSoulCard()
	{
		// Does nothing before login, so the cards keep whatever they showed before.
		if( GAME.GetInstance().IsLogin == false )
			return;
		
		int i = 0;
		List<Soul> stSoulList = GAME.GetInstance().accountInfo.stSoulList;
		List<Soul> stsoulList = new List<Soul>();
		for(int k = 0; k < stSoulList.Count; k++) {
			// A soul counts only if it has an equip slot, belongs to the selected character and is
			// an EQUIP card; i counts these matches.
			if(stSoulList[k].nEquipSlot > 0 
			   && stSoulList[k].nCID == GAME.GetInstance().getSelectedCharacterInfo().nCID 
			   && stSoulList[k].eCardType == CALRERO.SLOT_STATE.EQUIP) {
				stsoulList.Add(stSoulList[k]);
				i++;
			}
		}
		
		stsoulList.Sort(SoulListSort);
		
		// For example, 2 matches gives i = 2 padding entries and a card count of 2. With more than
		// four matches no padding is added, and only the first four are shown.
		i = 4 - i;
		m_nCardCnt = 4 - i;
		for(int j = 0; j < i; j++)
		{
			Soul stEmptySoul = new Soul();
			stEmptySoul.nCID = GAME.GetInstance().getSelectedCharacterInfo().nCID;
			stsoulList.Add(stEmptySoul);
		}
		
		for(int k = 0; k < 4; k++)
		{
			// Filled entries get a full card with their index; entries with equip slot 0 become
			// empty cards.
			if( stsoulList[k].nEquipSlot > 0 && stsoulList[k].nCID == GAME.GetInstance().getSelectedCharacterInfo().nCID)
				SoulCards[k].GetComponent<SoulCardBtnInfo>().InitSoulCard( k, stsoulList[k] );
			else if( stsoulList[k].nEquipSlot == 0 && stsoulList[k].nCID == GAME.GetInstance().getSelectedCharacterInfo().nCID)
				SoulCards[k].GetComponent<SoulCardBtnInfo>().InitEmptySoulCard(stsoulList[k]);
		}
	}
	
	public void OnClickSoulCardByMain() {
		AllCardAlpha(false);
		AnimateUI.GetInstance().OpenSoulWindow((int)CALRERO.SLOT_STATE.EQUIP);
	}

	/// <summary>
	/// Orders ascending by equip slot; equal slots compare as 0.
	/// </summary>
	private int SoulListSort(Soul s1, Soul s2) 
	{
		Soul stInfo1 = s1;
		Soul stInfo2 = s2;
		
		if(stInfo1.nEquipSlot < stInfo2.nEquipSlot)
			return -1;
		else if(stInfo1.nEquipSlot > stInfo2.nEquipSlot)
			return 1;
		
		return 0;
	}
	
	public void SetCardBoxCollider(bool bTog) {
		for(int i = 0; i < SoulCards.Length; i++) {
		}
	}
	
	/// <summary>
	/// True fades the cards forward and turns their colliders off so they can't be clicked; false
	/// reverses the fade and turns the colliders back on.
	/// </summary>
	public void AllCardAlpha(bool bTog) {
		for(int i = 0; i < SoulCards.Length; i++) {
			if( bTog ) {
				SoulCards[i].GetComponent<BoxCollider>().enabled = false;
				SoulCards[i].GetComponent<TweenAlpha>().PlayForward();
			} else if( !bTog ) {
				SoulCards[i].GetComponent<BoxCollider>().enabled = true;
				SoulCards[i].GetComponent<TweenAlpha>().PlayReverse();
			}
		}
	}
	
	/// <summary>
	/// Fades only the cards that hold a soul and leaves the colliders unchanged.
	/// </summary>
	public void SetEquipCardAlpha(bool bTog) {
		for(int i = 0; i < SoulCards.Length; i++) {
			if(SoulCards[i].GetComponent<SoulCardBtnInfo>().IsEmpty == false) {
				if(bTog == true)
					SoulCards[i].GetComponent<TweenAlpha>().PlayForward();
				else if(bTog == false)
					SoulCards[i].GetComponent<TweenAlpha>().PlayReverse();
			}
		}
	}
	
	public void SetEmptyCardAlpha(bool bTog) {
	}
	
}
