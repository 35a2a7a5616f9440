/*
 * Shows a confirmation popup for automatic soul grade-up. InitAutoGradeUp sets the title and
 * button strings, then groups the soul manager's used-equipment list by the second part of each
 * key. It spawns one item cell per group with that group's summed count and shows the grade-up
 * price. OnClickAutoGradeUp stores the soul on the soul manager as the base soul and sends a
 * server request, and OnClickClose destroys the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using CALRERO;
using CALRERO.Attributes;

public class SoulAutoGradeUpControl : MonoBehaviour 
{

	public UILabel Title;
	public UILabel Description;
	public UILabel NeedGold;

	public UIButton ConfirmBtn;
	public UIButton CancelBtn;

	public AddItem	AddItemComponent;


	private Soul m_soul = new Soul();
	private List<GameObject> m_itemList = new List<GameObject>();

	private Dictionary<IntInt, int> m_usedItem = new Dictionary<IntInt, int>();

	public void InitAutoGradeUp(Soul _soul)
	{
		m_soul = _soul;
		InitString();

		m_usedItem = GAME.GetInstance().SoulMgr.UsedEquipItemList;

		Dictionary<int, int> temp = new Dictionary<int, int>();

		// Entries whose keys share the same second value merge into one cell, e.g. keys (1,500)→2
		// and (3,500)→5 give a single cell for 500 with count 7.
		foreach(KeyValuePair<IntInt, int> kvp in m_usedItem)
		{
			if(temp.ContainsKey(kvp.Key.second) == true)
			{
				temp[kvp.Key.second] += kvp.Value;
			}
			else if(temp.ContainsKey(kvp.Key.second) == false)
			{
				temp.Add(kvp.Key.second, kvp.Value);
			}
		}
		
		// ItemCount is set before SetItem, and the loop below indexes the returned list once per
		// merged entry, in the dictionary's enumeration order, so it needs at least temp.Count
		// objects.
		AddItemComponent.ItemCount = temp.Count;
		m_itemList = AddItemComponent.SetItem("UI/UI_AutoGradeUpItem" , Vector3.one);

		int index = 0;
		foreach(KeyValuePair<int, int> kvp in temp)
		{
			m_itemList[index].GetComponent<CommonResultItemCell>().InitAutoGradeUpItem(kvp.Key, kvp.Value);
			index++;
		}

		NeedGold.text = GAME.GetInstance().SoulMgr.GradeUpPrice.ToString();
	}

	[UsedImplicitly]
	public void OnClickAutoGradeUp()
	{
		// With a pending level-up stack, the level-up request is sent instead, tagged with
		// DelayType SOUL_AUTO_GRADEUP; in that case no grade-up request is sent from here.
		if(GAME.GetInstance().SoulMgr.SkillSoulLevelUpStack > 0)
		{
			GAME.GetInstance().SoulMgr.DelayType = SOUL_DELAY_TYPE.SOUL_AUTO_GRADEUP;
			GAME.GetInstance().SoulMgr.BaseSoul = m_soul;
			UINetManager.GetInstance().RequestSkillSoulLevelUp(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, m_soul.nSoulSeq, GAME.GetInstance().SoulMgr.SkillSoulLevelUpStack);
		}
		else
		{
			GAME.GetInstance().SoulMgr.BaseSoul = m_soul;
			UINetManager.GetInstance().RequestSkillSoulAutoGradeUp(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, m_soul.nSoulSeq);
		}
	}
	

	
	[UsedImplicitly] 
	public void OnClickClose()
	{
		DestroyImmediate(gameObject);
	}
	
	private void InitString()
	{
		Title.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_029");
		Description.text = Data.GetString_MSG("STRING_MSG_SOUL_058");
		
		ConfirmBtn.title.text = Data.GetString_UI("STRING_UI_BAG_LABEL_011");
		CancelBtn.title.text = Data.GetString_UI("STRING_UI_BAG_MENU_016");
	}
}
