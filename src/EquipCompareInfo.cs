/*
 * Shows one item in a comparison panel: its name, icon, enchant level or grade sprite, and a grid
 * of option rows. InitEquipInfo branches on the item type, handling type 1 (equipment) and type 3
 * (costume) and leaving the panel untouched for any other type. An item ID of 0 hides the level,
 * grade and experience widgets. Option rows are rebuilt on each call: the AddItem grid is emptied,
 * sized to the option count, and each returned row is filled through ItemParamInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
	
public class EquipCompareInfo : MonoBehaviour
{
	public UILabel 		Title;
	public UILabel 		Name;
	public UILabel 		Level;
	public UISprite 	ItemIcon;
	public UISprite 	Grade;
	public UISprite 	Background;
	public UISlider 	EquipExp;
	public GameObject 	MainParam;
	public GameObject 	OptionGrid;
	private List<GameObject> m_listParam = new List<GameObject>();


	public void InitEquipInfo(Item item)
	{
		InitString();

		// ID 0 is treated as an empty slot and returns before any table lookup, so the name and
		// icon keep whatever they showed before.
		if(item.nItemID == 0)
		{
			EquipExp.gameObject.SetActive(false);
			Level.enabled = false;
			Grade.enabled = false;
			return;
		}

		if(1 == item.nItemType)
		{
			Name.text = Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[item.nItemID][(int)CALRERO.ITEM_BASE.NAME]);
			ItemIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(item.nItemID, item.nEnchantLevel, item.nEnchantGrade, false));
			ItemIcon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(item.nItemID, item.nEnchantLevel, item.nEnchantGrade, true);
			ItemIcon.MakePixelPerfect();
			Background.spriteName = "itemslot02_0" + item.nEnchantGrade;

			CALRERO.E_ITEM_EQUIP_TYPE equiptype = GAME.GetInstance().ItemMgr.GetItemEquipType(item.nItemID); 

			StringBuilder sb = new StringBuilder();
			// The level text starts as the label, the enchant level inside a color tag, and a
			// slash; the branches below either append to it or replace it.
			sb.Append(Data.GetString_UI("STRING_UI_BAG_LABEL_009")).Append(" [ffc300]").Append(item.nEnchantLevel).Append("[-] / ");
			if(equiptype == 0 || equiptype == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE) 
			{
				sb.Append(Data.GetConstInt("DEF_ITEM_MAX_ENCHANT_CNT"));
				Level.text = sb.ToString();
				Grade.enabled = false;
			}
			else if(equiptype == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY)
			{
				// Accessories show a grade sprite instead of the level, so the builder is cleared
				// and reused for the sprite name; for example, grade 3 gives soulcard_rank_S03.
				sb.Remove(0, sb.Length);
				sb.Append("soulcard_rank_S0").Append(item.nEnchantGrade);
				Grade.spriteName = sb.ToString();
				Grade.MakePixelPerfect();
				Level.enabled = false;
			}
			else if(equiptype == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_COSTUME)
			{
				Grade.enabled = false;
				Level.enabled = false;
			}
			else 
			{
				// Other equip types append a literal 5, so enchant level 2 reads as the label,
				// then [ffc300]2[-] / 5.
				sb.Append("5");
				Level.text = sb.ToString();
				sb.Remove(0, sb.Length);
				Grade.enabled = true;
				sb.Append("soulcard_rank_S0").Append(item.nEnchantGrade);
				Grade.spriteName = sb.ToString();
				Grade.MakePixelPerfect();
			}
			
			// Old rows are destroyed before resizing, so repeated calls do not stack rows.
			if(OptionGrid.GetComponent<AddItem>().ItemCount > 0)
			{
				OptionGrid.GetComponent<AddItem>().DestroyAllItem();
			}
			
			List<ItemOption> ItemOptionList = GAME.GetInstance().ItemMgr.GetOptionList(item);
			
			OptionGrid.GetComponent<AddItem>().ItemCount = ItemOptionList.Count;
			m_listParam = OptionGrid.GetComponent<AddItem>().SetItem("UI/UI_CompareParam", Vector3.one);
			
			for(int i=0; i<ItemOptionList.Count; i++)
			{
				m_listParam[i].GetComponent<ItemParamInfo>().InitItemParam(ItemOptionList[i], item.nItemID, item.nEnchantLevel, item.m_kBaseOptionList.Count, i);
			}
			
			EquipExp.gameObject.SetActive(false);
		}
		else if(3 == item.nItemType) // costume
		{
			EquipExp.gameObject.SetActive(false);
			Level.enabled = false;

			List<string> Item_Data = Data.GetInstance().ITEM_COSTUME_Dic[item.nItemID];
			Name.text = Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[item.nItemID][(int)CALRERO.ITEM_BASE.NAME]);
			ItemIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + Item_Data[11]);
			ItemIcon.spriteName = Item_Data[12].ToLower();
			ItemIcon.MakePixelPerfect();

			// The option grid is moved to MainParam's local position, so costume options sit where
			// the main parameters are for equipment.
			OptionGrid.transform.localPosition = MainParam.transform.localPosition;
			
			if(OptionGrid.GetComponent<AddItem>().ItemCount > 0)
			{
				OptionGrid.GetComponent<AddItem>().DestroyAllItem();
			}
			
			List<ItemOption> ItemOptionList = GAME.GetInstance().ItemMgr.GetOptionList(item);
			
			OptionGrid.GetComponent<AddItem>().ItemCount = ItemOptionList.Count;
			m_listParam = OptionGrid.GetComponent<AddItem>().SetItem("UI/UI_CompareParam", Vector3.one);
			
			for(int i=0; i<ItemOptionList.Count; i++)
			{
				m_listParam[i].GetComponent<ItemParamInfo>().InitItemParam(ItemOptionList[i], item.nItemID, item.nEnchantLevel, item.m_kBaseOptionList.Count, i);
			}
			
		}
	}
	
	void InitString()
	{

	}
}
