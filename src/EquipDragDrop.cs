/*
 * Lets a soul card be dragged onto a skill slot. Each OnPress call flips m_bPress. The first call
 * spawns a pointer icon and freezes the matching scroll view, and Update then moves that icon to
 * the mouse every frame. The second call restores scrolling and raycasts through the icon. It
 * either equips the soul on a hit SkillSlotInfoAtHome or, if the card came from an equip slot,
 * clears that slot. InitDragDropSoul must run first, since without a soul OnPress does nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CALRERO;

public class EquipDragDrop : MonoBehaviour 
{
	private GameObject		m_iconPointer;
	/// <summary>
	/// Flipped by each OnPress call rather than read from a press state. True means a drag is in
	/// progress and m_iconPointer exists.
	/// </summary>
	private bool			m_bPress = false;

	private Soul			m_soul;

	public void InitDragDropSoul(Soul soul)
	{
		m_soul = soul;
	}

	void OnPress()
	{
		if(m_soul == null) {
			return;
		}

		if(m_bPress == false) {
			m_bPress = true;

			if(m_soul.eCardType == SLOT_STATE.ACTIVE) {
				// Scrolling is frozen so the drag doesn't also scroll the list that holds the
				// card. It is turned back on at release.
				SoulControl.GetInstance().SoulGrid.GetComponentInParent<UIScrollView>().enabled = false;
			}
			else if(m_soul.eCardType == SLOT_STATE.PASSIVE) {
				SoulControl.GetInstance().SubSoulGrid.GetComponentInParent<UIScrollView>().enabled = false;
			}

			Vector3 mousePosition	= Input.mousePosition;
			// Screen coordinates become 0..1 viewport space for UpperCam. For example, x 960 on a
			// 1920-wide screen becomes 0.5, and positions off the screen clamp to 0 or 1.
			mousePosition.x			= Mathf.Clamp01(mousePosition.x / Screen.width);
			mousePosition.y			= Mathf.Clamp01(mousePosition.y / Screen.height);

			m_iconPointer = (GameObject)ResManager.Instance.Load("UI/UI_SoulIconPointer");

			m_iconPointer.transform.parent 		= SoulControl.GetInstance().transform;
			m_iconPointer.transform.position	= SoulControl.GetInstance().UpperCam.ViewportToWorldPoint(mousePosition);
			m_iconPointer.transform.localScale	= Vector3.one;

			m_iconPointer.GetComponent<DragSoulInfo>().InitDragSoul(GAME.GetInstance().SoulMgr.SelectedClass, m_soul);

			if(TutorialManager.GetInstance().m_bIsTutorial == true) {
				m_iconPointer.GetComponent<UIPanel>().depth			= 1700;
				NGUITools.SetLayer(m_iconPointer, (int)CALRERO.LAYERS.UI_UpperEffect);
			}

			SoulControl.GetInstance().SelectedSoul						= m_soul;
		}
		else if(m_bPress == true) {
			m_bPress = false;

			if(m_soul.eCardType == SLOT_STATE.ACTIVE) {
				SoulControl.GetInstance().SoulGrid.GetComponentInParent<UIScrollView>().enabled = true;
			}
			else if(m_soul.eCardType == SLOT_STATE.PASSIVE) {
				SoulControl.GetInstance().SubSoulGrid.GetComponentInParent<UIScrollView>().enabled = true;
			}
			
			RaycastHit hit			= new RaycastHit();
			
			RaycastHit[] hits;
			Vector3 tmpScreenPos	= SoulControl.GetInstance().UpperCam.WorldToScreenPoint(m_iconPointer.transform.position);
			Ray mRay				= SoulControl.GetInstance().UpperCam.ScreenPointToRay(tmpScreenPos);
			hits					= Physics.RaycastAll(mRay);

			// A card taken off an equip slot is unequipped below even when the drop hits nothing.
			if(hits.Length > 0 || m_soul.nEquipSlot > 0)
			{
				SkillSlotInfoAtHome tmpSlotInfo	= null;
				
				// If several hits carry a SkillSlotInfoAtHome, the last one in the array wins.
				for(int i = 0; i < hits.Length; i++)
				{
					if(hits[i].collider.GetComponent<SkillSlotInfoAtHome>() != null) {
						hit	= hits[i];
						tmpSlotInfo	= hits[i].collider.GetComponent<SkillSlotInfoAtHome>();
					}
				}
				
				// In the tutorial, a drop on a slot is accepted only when the tutorial's object
				// name contains the hit's name with any "(Clone)" suffix removed. Otherwise the
				// icon is destroyed and nothing else happens.
				if(TutorialManager.GetInstance().m_bIsTutorial == true && hit.collider != null) {
					string str	= hit.collider.name;
					int el	= hit.collider.name.IndexOf("(Clone)");
					
					if(el != -1) {
						str	= hit.collider.name.Remove(el, (hit.collider.name.Length - el));
					}
					
					if(!TutorialManager.GetInstance().m_kTutorialInfo.m_szObjectName.Contains(str)) {
						GameObject.DestroyImmediate(m_iconPointer);
						return;
					}
				}
				
				if(hit.collider != null && tmpSlotInfo != null) {
					if(m_soul.eCardType == SLOT_STATE.ACTIVE) {
						tmpSlotInfo.OnClickSkillSlot_Equip();

						if(TutorialManager.GetInstance().m_bIsTutorial == true) {
							TutorialManager.GetInstance().SetSoulInfo(0, true);
						}
					}
					else if(m_soul.eCardType == SLOT_STATE.PASSIVE) {
						tmpSlotInfo.OnClickSubSkillSlot_Equip();

						if(TutorialManager.GetInstance().m_bIsTutorial == true) {
							TutorialManager.GetInstance().SetSoulInfo(0, false);
						}
					}
				}
				else if(tmpSlotInfo == null) {
					if(m_soul.nEquipSlot == 0) {	//	장착창에서 드래그 한것이 아니라면 0
						SoulControl.GetInstance().SelectedSoul	= new Soul();
					}
					else if(m_soul.nEquipSlot > 0) {
						// The parent SkillSlotInfoAtHome is the slot the card was dragged from. It
						// is reset to an empty Soul at m_soul.nEquipSlot, and the active or
						// passive strip is rebuilt. If there is no such parent, only the selection
						// is cleared.
						if(base.gameObject.GetComponentInParent<SkillSlotInfoAtHome>() == null) {
							SoulControl.GetInstance().SelectedSoul	= new Soul();
						}
						else if(base.gameObject.GetComponentInParent<SkillSlotInfoAtHome>() != null) {
							if(m_soul.eCardType == SLOT_STATE.ACTIVE) {
								base.gameObject.GetComponentInParent<SkillSlotInfoAtHome>().InitSkillSlot(new Soul(),
								                                                                          m_soul.nEquipSlot,
								                                                                          0,
								                                                                          false,
								                                                                          SLOT_STATE.ACTIVE,
								                                                                          0);
								GAME.GetInstance().SoulMgr.SetSkillSoulStrip();
							}
							else if(m_soul.eCardType == SLOT_STATE.PASSIVE) {
								base.gameObject.GetComponentInParent<SkillSlotInfoAtHome>().InitSubSkillSlot(new Soul(),
								                                                                             m_soul.nEquipSlot,
								                                                                             false,
								                                                                             SLOT_STATE.PASSIVE,
								                                                                             0);
								GAME.GetInstance().SoulMgr.SetSubSoulStrip();
							}

							// With m_soul cleared, later OnPress calls on this object return at
							// once.
							m_soul = null;
						}
					}
				}
			}

			// Every release path ends here except the tutorial rejection, which destroys the icon
			// itself and returns.
			GameObject.DestroyImmediate(m_iconPointer);
		}
	}

	void Update()
	{
		// The icon moves only while a drag is active, using the same viewport conversion as
		// OnPress.
		if(m_bPress == true) {
			Vector3 mousePosition	= Input.mousePosition;
			mousePosition.x			= Mathf.Clamp01(mousePosition.x / Screen.width);
			mousePosition.y			= Mathf.Clamp01(mousePosition.y / Screen.height);

			m_iconPointer.transform.position	= SoulControl.GetInstance().UpperCam.ViewportToWorldPoint(mousePosition);
		}
	}
}
