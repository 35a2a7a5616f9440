/*
 * Builds the soul card lists. The skill tab fills two fixed grids, equipped and deactivated souls
 * from SoulMgr, with one card per soul, then finishes layout in a coroutine one frame later. The
 * sub tab uses a wrap content that reuses at most five card objects; its callback
 * SetSubSoulCardInfo fills each one from m_activateList by data index. m_activateList is shared by
 * both paths and holds whichever list was set most recently.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using CALRERO;

public class SoulGridControl : MonoBehaviour 
{
	//Grid
	public UIGrid ActivateGrid;
	public UIGrid DeactivateGrid;
	//AddItem
	public AddItem ActivateAdd;
	public AddItem DeactivateAdd;
	//Wrap
	public UIWrapContentExpansion WrapContent;
	//Separator
	public Transform Seperator;
	//List
	List<Soul> m_activateList = new List<Soul>();
	List<Soul> m_deactivateList = new List<Soul>();
	//ArrayList
	ArrayList m_SoulArray = new ArrayList();
	//Obj
	List<GameObject> m_activateObjs = new List<GameObject>();
	List<GameObject> m_deactivateObjs = new List<GameObject>();
	
	public ArrayList SoulArray
	{
		get {return m_SoulArray;}
	}

	public List<GameObject> ActivateObjs
	{
		get {return m_activateObjs;}
	}
	
	public List<GameObject> DeactivateObjs
	{
		get {return m_deactivateObjs;}
	}
	
	public void InitSubSoulGrid(List<Soul> equipList)
	{
		// Old cards are destroyed before new ones are created, so rebuilding never leaves
		// duplicates behind.
		if (m_activateObjs.Count > 0)
			ActivateAdd.DestroyAllItem();
		
		m_activateList = equipList;
		
		// At most five card objects are created and the wrap content reuses them. A list of 12
		// souls gives 5 objects; a list of 3 gives 3.
		int nCount = 5;
		
		if (m_activateList.Count < nCount)
			nCount = m_activateList.Count;
		
		ActivateAdd.ItemCount = nCount;
		m_activateObjs = ActivateAdd.SetItem("UI/UI_SubSoulCard", Vector3.one);
		
		// The first call enables the wrap and hooks the fill callback. Later calls re-sort the
		// existing items and reset the scroll view. Both paths pass the data range 0 to Count - 1.
		if (!WrapContent.enabled)
		{
			WrapContent.enabled = true;
			WrapContent.onInitializeItem = SetSubSoulCardInfo;
			WrapContent.RepositionChildrenToStartFromTop(gameObject.GetComponentInParent<UIPanel>(), 0, equipList.Count - 1, nCount);
		}
		else if (WrapContent.enabled)
		{
			WrapContent.RepositionChildrenToStartFromTop(gameObject.GetComponentInParent<UIPanel>(), 0, equipList.Count - 1, nCount);
			WrapContent.SortBasedOnScrollMovement();
			SoulControl.GetInstance().SubSoulGrid.GetComponentInParent<UIScrollView>().ResetPosition();
		}
		
		// With a single card, the wrap's UIGrid is enabled and repositioned to place that card.
		if (nCount == 1)
		{
			WrapContent.GetComponent<UIGrid>().enabled = true;
			WrapContent.GetComponent<UIGrid>().Reposition();
		}
	}
	
	public void InitSkillSoulGrid(int nIndex)
	{
		if (m_activateObjs.Count > 0)
			ActivateAdd.DestroyAllItem();
		
		if (m_deactivateObjs.Count > 0)
			DeactivateAdd.DestroyAllItem();
		
		m_activateList = GAME.GetInstance().SoulMgr.EquipSouls;
		m_deactivateList = GAME.GetInstance().SoulMgr.DeactivateSouls;
		
		ActivateAdd.ItemCount = m_activateList.Count;
		DeactivateAdd.ItemCount = m_deactivateList.Count;
		
		m_activateObjs = ActivateAdd.SetItem("UI/UI_SkillSoulCard", Vector3.one);
		m_deactivateObjs = DeactivateAdd.SetItem("UI/UI_SkillSoulCard", Vector3.one);
		
		// Cards are filled in list order, and the position i is passed as the card's index.
		for (int i = 0; i < m_activateList.Count; i++)
		{
			m_activateObjs[i].GetComponent<SoulCardInfo>().InitSkillSoulCard(m_activateList[i], i);
		}
		
		for (int i = 0; i < m_deactivateList.Count; i++)
		{
			m_deactivateObjs[i].GetComponent<SoulCardInfo>().InitSkillSoulCard(m_deactivateList[i], i);
		}
		
		ActivateGrid.Reposition();
		DeactivateGrid.Reposition();
		
		// A loading indicator that is still showing is closed once the cards exist.
		if (null != GAME.GetInstance().Indicator && GAME.GetInstance().Indicator.activeSelf)
			GAME.GetInstance().CloseIndicator(true);
		
		// The coroutine is started by its name as a string, so the method name must stay the same.
		StartCoroutine("DelayReposition", 0.8f);
	}
	
	/// <summary>
	/// Called by the wrap content for each recycled object. Data indexes past the end of the list
	/// are ignored, and that object keeps its previous contents.
	/// </summary>
	public void SetSubSoulCardInfo( GameObject _go, int _wrapIndex, int _realIndex, int _nDataIndex) 
	{
		if( m_activateList.Count > _nDataIndex ) 
		{
			_go.GetComponent<SoulCardInfo>().InitSubSoulCard(_nDataIndex, m_activateList[_nDataIndex]);
		}
	}
	
	/// <summary>
	/// Waits until the end of the frame so the newly created cards have been laid out before the
	/// skill table is repositioned. The scroll view is reset only when the skill tab is current. A
	/// pending soul shortcut is consumed once: its flag is cleared, the soul window is hidden, and
	/// soul info opens for ShortCutSoul.
	/// </summary>
	[System.Reflection.ObfuscationAttribute(Exclude = true)]
	IEnumerator DelayReposition(float fTime)
	{
		yield return new WaitForEndOfFrame();
		
		SoulControl.GetInstance().SkillSoulTable.Reposition();
		// Only x is reset to 0; y is kept and z becomes 0.
		Seperator.localPosition = new Vector3(0f, Seperator.localPosition.y);
		
		if (SLOT_STATE.ACTIVE == SoulControl.GetInstance().SoulFunc.SlotType)
			SoulControl.GetInstance().SkillSoulTable.GetComponentInParent<UIScrollView>().ResetPosition();
		
		if (true == GAME.GetInstance().SoulMgr.IsSoulShortcut)
		{
			GAME.GetInstance().SoulMgr.IsSoulShortcut = false;
			SoulControl.GetInstance().SoulWindow.SetActive(false);
			SoulControl.GetInstance().SoulInfo.gameObject.SetActive(true);
			SoulControl.GetInstance().SoulInfo.InitSoulInfo(GAME.GetInstance().SoulMgr.ShortCutSoul, false);
		}
	}
	
	/// <summary>
	/// Only deactivated cards have their selector switched off.
	/// </summary>
	public void DisableSelector()
	{
		for (int i = 0; i < m_deactivateObjs.Count; i++)
		{
			m_deactivateObjs[i].GetComponent<SoulCardInfo>().Selector.enabled = false;
		}
	}
	
	/// <summary>
	/// Enabling turns on every equipped card's collider. Disabling skips any card whose IsTouch is
	/// set, so a touched card stays clickable.
	/// </summary>
	public void SetCollider(bool bTog)
	{
		int nCount = m_activateObjs.Count;
		
		if (bTog)
		{
			for (int i = 0; i < nCount; i++)
				m_activateObjs[i].GetComponent<BoxCollider>().enabled = true;
		}
		else if (!bTog)
		{
			for (int i = 0; i < nCount; i++)
				if (!m_activateObjs[i].GetComponent<SoulCardInfo>().IsTouch)
					m_activateObjs[i].GetComponent<BoxCollider>().enabled = false;
		}
	}
}
