/*
 * Renders one reward cell for the attendance, first-purchase and reward detail views: icon, slot
 * frame, grade badge, caption, count, VIP badge and check overlay. The JSON overload reads itemid,
 * itemgrade, itemea and viplevel and forwards them. m_iIndex keeps the cell's position, which
 * AttendEvent reads on click.
 */
using UnityEngine;
using CALRERO;

internal class EventItemInfo : MonoBehaviour
{
	public GameObject m_kCheckObject;
	public GameObject m_kVIPObject;
	public GameObject m_kBlackBG;

	public int m_iIndex;

	public void InitItemInfo ( JSONObject kJsonObject, bool bCheck, int iIndex )
	{
		InitItemInfo(kJsonObject.GetInt ( "itemid" ),
		             kJsonObject.GetInt ( "itemgrade" ),
		             kJsonObject.GetInt ( "itemea" ),
		             kJsonObject.GetInt ( "viplevel" ),
					 bCheck, iIndex);
	}

	public void InitItemInfo ( int itemID , int itemGrade , int itemCount, int vipLevel, bool bCheck, int iIndex )
	{
		m_iIndex = iIndex;

		UISprite kItemBaseSprite = CALRERO.GameObjectExtensions.SafeGetComponent<UISprite>(transform.Find("BaseBG"));
		UISprite kItemSprite = CALRERO.GameObjectExtensions.SafeGetComponent<UISprite>(transform.Find("Icon"));
		UISprite kItemSoulSprite = CALRERO.GameObjectExtensions.SafeGetComponent<UISprite>(transform.Find("SoulEquipMark"));
		UISprite kItemGradeSprite = CALRERO.GameObjectExtensions.SafeGetComponent<UISprite>(transform.Find("Grade"));
		UILabel kItemLabel = CALRERO.GameObjectExtensions.SafeGetComponent<UILabel> ( transform.Find("Label") );
		UILabel kCountLabel = CALRERO.GameObjectExtensions.SafeGetComponent<UILabel>( transform.Find("Count") );

		// Grade 0 is shown as rank 1; for Soul_Equip items the rank comes from column 1 of
		// SOUL_EQUIP_Dic instead.
		int itemRank = ( itemGrade == 0 ? 1 : itemGrade );

		if ( Data.GetInstance().ITEM_BASE_Dic[itemID][2].Equals("Soul_Equip") ) {

			itemRank = int.Parse( Data.GetInstance().SOUL_EQUIP_Dic[itemID][1] );
		}

		// The slot frame is only restyled on cells that carry a VIP object.
		if (kItemBaseSprite && m_kVIPObject != null)
		{
			kItemBaseSprite.spriteName = string.Format ("itemslot02_{0:D2}", itemRank);
		}

		if (kItemSprite)
		{
			kItemSprite.atlas = ResManager.Instance.LoadAtlas("Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(itemID, 0, itemRank, false));
			kItemSprite.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(itemID, 0, itemRank, true);
		}

		if (kItemSoulSprite)
		{
			kItemSoulSprite.enabled = false;
		}
		GAME.GetInstance().SoulMgr.SetSoulEquipMark(itemID, kItemSprite, kItemSoulSprite);

		if (kItemGradeSprite)
		{
			var itemType = GAME.GetInstance().ItemMgr.GetItemEquipType(itemID);
			// Grade badge only for items with a non-default equip type whose base class is
			// ItemClass_Equip; e.g. rank 2 gives rank_ES_c02.
			if (itemType != default(E_ITEM_EQUIP_TYPE)
				&& Data.GetInstance().ITEM_BASE_Dic[itemID][2].Equals("ItemClass_Equip"))
			{
				kItemGradeSprite.spriteName = string.Format("rank_ES_c{0:D2}", itemRank);
				kItemGradeSprite.MakePixelPerfect();
			}
			else
			{
				kItemGradeSprite.enabled = false;
			}
		}

		

		if ( kItemLabel != null ) {

			kItemLabel.text = ItemSharedControl.MakeItemCaption(itemID, itemCount);
		}

		if ( kCountLabel )
		{
			// Counts above 1 on countable items show as x5 for 5; otherwise the count label is
			// hidden.
			if (itemCount > 1 && ItemSharedControl.IsCounting(itemID))
			{
				kCountLabel.text = string.Format("x{0:D}", itemCount);
				kCountLabel.gameObject.SetActive(true);
			}
			else
			{
				kCountLabel.gameObject.SetActive(false);
			}
		}

		CheckObject(bCheck);

		if(m_kVIPObject != null)
		{
			// A nonzero vipLevel shows the badge with its level text; 0 hides it.
			if(vipLevel != 0)
			{
				m_kVIPObject.SetActive(true);
				UILabel kLevelTxt = m_kVIPObject.GetComponentInChildren<UILabel>();
				kLevelTxt.text = Data.GetString_UI("STRING_UI_VIP_INFOWINDOW_MSG_002",vipLevel);
			}
			else
			{
				m_kVIPObject.SetActive(false);
			}
		}

		// The tooltip receives the raw itemGrade rather than itemRank, so grade 0 stays 0 there.
		if ( kItemBaseSprite.GetComponent<ItemTooltipTouch>() != null ) {

			kItemBaseSprite.GetComponent<ItemTooltipTouch>().InitTooltipTouch(itemID, itemGrade);
		}
	}

	public void CheckObject ( bool bCheck )
	{
		// The black background follows the check mark and is only touched when a check object
		// exists.
		if ( m_kCheckObject != null ) {
		
			m_kCheckObject.SetActive ( bCheck );
			m_kBlackBG.SetActive ( bCheck );
		}
	}

	public void CheckVIP ( )
	{
		
		if ( m_kVIPObject != null ) {
			
			m_kVIPObject.SetActive ( true );
		}
	}
}
