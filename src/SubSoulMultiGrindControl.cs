/*
 * Runs a popup that grinds many sub souls at once. Init clears SoulMgr.SelectedGrindSoulDic,
 * collects the current character's unequipped sub souls, sorts them with SoulSort_Sub5 and makes
 * one card per soul. Selecting or deselecting a card calls AddGrindExp or SubGrindExp, which keep
 * the dictionary keyed by soul sequence and a running exp total on screen. The grind button is
 * enabled only while at least one soul is selected. Grinding sends every selected sequence number
 * in a JSON array.
 */
using UnityEngine;
using System.Collections.Generic;

#region Sub Soul Multi Grind Control

public class SubSoulMultiGrindControl : MonoBehaviour {
	public UILabel Title;
	public UILabel ExpTitle;
	public UILabel Exp;
	public UILabel Description;
	public UIButton GrindBtn;
	public UIButton SelectAllBtn;
	public AddItem AddItemComponent;
	
	int m_nGrindExp = 0;
	List<Soul> m_soulList = new List<Soul>();
	List<GameObject> m_objList = new List<GameObject>();
	
	static SubSoulMultiGrindControl _instance = null;
    public static SubSoulMultiGrindControl GetInstance() { return _instance; }
    void OnEnable() { _instance = this; }
    void OnDisable() { if (_instance == this) { _instance = null; } }
    
    public void InitMultiGrind()
	{
		InitString();
		GAME.GetInstance().SoulMgr.SelectedGrindSoulDic.Clear();
		
		// UI 표시할 리스트 별도로 필터링
		List<Soul> list = GAME.GetInstance().SoulMgr.GetCurCharSubSoul();
		for(int i = 0; i < list.Count; i++)
		{
			// 장착중인 소울 제외
			if(list[i].nEquipSlot == 0)
			{
				m_soulList.Add(list[i]);
			}
		}
		m_soulList.Sort(GAME.GetInstance().SoulMgr.SoulSort_Sub5);
		
		AddItemComponent.ItemCount = m_soulList.Count;
		// The loop indexes both lists with i, so SetItem must return at least ItemCount objects.
		// Card i is paired with soul i.
		m_objList = AddItemComponent.SetItem("UI/UI_MultiGrindCard", Vector3.one);
		
		for(int i = 0; i < m_soulList.Count; ++i)
		{
			m_objList[i].GetComponent<SoulCardInfo>().InitSubSoulGrindCard(i, m_soulList[i]);
		}
		
		GrindBtn.isEnabled = false;
	}
	
	public void AddGrindExp(int _nSoulSeq, int _nExp)
	{
		m_nGrindExp += _nExp;
		// Dictionary.Add throws on a duplicate sequence, so a card must not be added again unless
		// SubGrindExp ran in between.
		GAME.GetInstance().SoulMgr.SelectedGrindSoulDic.Add(_nSoulSeq, _nExp);
		
		Exp.text = m_nGrindExp.ToString();
		if(GAME.GetInstance().SoulMgr.SelectedGrindSoulDic.Count > 0)
		{
			GrindBtn.isEnabled = true;
		}
	}
	
	public void SubGrindExp(int _nSoulSeq, int _nExp)
	{
		// The exp is subtracted even if the key was not in the dictionary, so add and subtract
		// calls must be paired.
		m_nGrindExp -= _nExp;
		GAME.GetInstance().SoulMgr.SelectedGrindSoulDic.Remove(_nSoulSeq);
		
		Exp.text = m_nGrindExp.ToString();
		if(GAME.GetInstance().SoulMgr.SelectedGrindSoulDic.Count == 0)
		{
			GrindBtn.isEnabled = false;
		}
	}
	
	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickMultiGrind()
	{
		JSONObject json = new JSONObject();
		// Only the keys, which are the soul sequences, are sent. The exp values are used only for
		// the on-screen total.
		foreach(KeyValuePair<int, int> pair in GAME.GetInstance().SoulMgr.SelectedGrindSoulDic)
		{
			json.Put(pair.Key);
		}
		
		UINetManager.GetInstance().RequestSubSoulMultiGrind(GAME.GetInstance().accountInfo.accountID
															, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID
															, json);
	}
	
	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickSelectAll()
	{
		for(int i = 0; i < m_objList.Count; i++)
		{
			// Only unselected cards are switched on and then clicked, so no soul is added to the
			// dictionary twice.
			if(m_objList[i].GetComponent<SoulCardInfo>().SelectGrindCardTog.value == false)
			{
				m_objList[i].GetComponent<SoulCardInfo>().SelectGrindCardTog.value = true;
				m_objList[i].GetComponent<SoulCardInfo>().OnClickGrindSoulCard();
			}
		}
	}
	
	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickClose()
	{
		DestroyImmediate(gameObject);
	}
	
	void InitString()
	{
		Title.text = Data.GetString_UI("STRING_UI_BAG_DISASSEMBLE_GRADE");
		Description.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_030");
		ExpTitle.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_019");
		GrindBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_002");
		SelectAllBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_LABEL_012");
		Exp.text = "0";
	}
}

#endregion
