/*
 * Builds the floating icon shown while a soul card is dragged. It plays a sound, then takes the
 * atlas and sprite from the active or the passive soul table, depending on the card's type.
 */
using UnityEngine;
using System;
using CALRERO;

public class DragSoulInfo : MonoBehaviour 
{
	public UISprite		SkillIcon;

	private Soul					m_soul;

	public void InitDragSoul(int nClassType, Soul soul)
	{
		m_soul				= soul;

		SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_POPUP_CLOSE", SoulControl.GetInstance().transform);

		// Any other card type leaves the icon's atlas and sprite unchanged.
		if(soul.eCardType == SLOT_STATE.ACTIVE) {
			SkillIcon.atlas		= ResManager.Instance.LoadAtlas("Atlas/" + Data.GetInstance().SOUL_Dic[soul.nSoulID][(int)SOUL.SKILL_BTN_ATLAS]);
			SkillIcon.spriteName= GAME.GetInstance().SoulMgr.GetSKillABtnByClass(m_soul.nSoulID, nClassType).ToUpper();
		}
		else if(soul.eCardType == SLOT_STATE.PASSIVE) {
			SkillIcon.atlas		   	= ResManager.Instance.LoadAtlas("Atlas/" + Data.GetInstance().SOUL_PASSIVE_Dic[soul.nSoulID][(int)PASSIVE_SOUL.SKILL_BTN_ATLAS]);
			SkillIcon.spriteName	= Data.GetInstance().SOUL_PASSIVE_Dic[soul.nSoulID][(int)PASSIVE_SOUL.SKILL_BTN_A_UI];
		}
	}
}
