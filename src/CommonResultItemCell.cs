/*
 * Fills one reward or result slot from the game's data tables. Each Init method builds sprite
 * names by appending a grade or tier number to a fixed prefix. It loads the icon atlas through
 * ResManager and shows or hides the sub-widgets that suit the item's class. The variants differ in
 * their input (a raw ID and grade, an Item, a Soul, or a ranking entry) and in how they pick the
 * grade: a zero grade becomes 1, and soul equipment takes its grade from column 1 of
 * SOUL_EQUIP_Dic. InitSubSoulCreate stores the Soul it shows so that OnClickSubSoulnfo can later
 * open a detail panel for that same Soul.
 */
using UnityEngine;
using System.Collections.Generic;
using CALRERO;
using System.Text;

public class CommonResultItemCell : MonoBehaviour
{
	public UISprite SlotBg;		//아이템의 배경(등급을 알려주는 슬롯)
	public UISprite Grade;		//아이템 장비의 등급
	public UISprite ItemIcon;	//아이템 아이콘
	public UISprite SoulEquipMark;		//영혼장비 표시
	public UISprite EmptyMark;	//빈보상칸을 표시해주는 폰트
	
	public UILabel ItemName;		//아이템 이름
	public UILabel SoulPartsCnt;	//영혼장비조각 획득량 표시
	public UILabel ItemCnt;			//갯수표시(지급용 아이템)
	public UILabel ItemTier;		//내성장비의 경우에만 해당하는 티어값 노출
	
	public UILabel SubSoulGrade;		// 영혼석
	public UILabel SubSoulLevel;		// 영혼석
	
	public GameObject ItemTierBG;	//내성장비의 경우 아이템티어 배경
	public GameObject ItemCntBG;	//지급용 아이템 배경
	
	public ItemTooltipTouch ItemTooltip;	// 툴팁
	
	/// <summary>
	/// Starts as a fresh Soul so OnClickSubSoulnfo has an object to pass even before
	/// InitSubSoulCreate replaces it.
	/// </summary>
	Soul m_soul = new Soul();
	
	/// <summary>
	/// Sets only the slot background and the icon; name, grade badge and count labels keep whatever
	/// they held. For example, grade 3 gives the background sprite "itemslot02_03".
	/// </summary>
	public void InitTooltipItem( ITEM_TOOLTIP_TYPE _eType, int _nItemID, int _nLevel, int _nGrade )
	{
		StringBuilder strBuilder = new StringBuilder();
		strBuilder.Append("itemslot02_0").Append(_nGrade);
		SlotBg.spriteName = strBuilder.ToString();
		
		// Remove(0, Length) empties the builder so the same instance can build the next name.
		strBuilder.Remove(0, strBuilder.Length);
		// GetItemIcon without the trailing true gives a name that, prefixed with "Atlas/", is
		// loaded as the atlas path; the call with true on the next line gives the sprite name
		// inside that atlas.
		strBuilder.Append("Atlas/").Append( GAME.GetInstance().ItemMgr.GetItemIcon(_nItemID, _nLevel, _nGrade) );
		ItemIcon.atlas = ResManager.Instance.LoadAtlas( strBuilder.ToString() );
		ItemIcon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(_nItemID, _nLevel, _nGrade, true);
	}

	/// <summary>
	/// The slot grade is 1 for items absent from SOUL_EQUIP_Dic, otherwise the parsed column 1 of
	/// their entry. The icon is always looked up with level 0 and grade 1, and a count of 5 is
	/// shown as " x5".
	/// </summary>
	public void InitAutoGradeUpItem(int _nItemID, int _nItemCnt)
	{
		StringBuilder strBuilder = new StringBuilder();
		
		int nItemGrade = 0;
		if (!Data.GetInstance().SOUL_EQUIP_Dic.ContainsKey(_nItemID))
		{
			nItemGrade = 1;
		}
		else if (Data.GetInstance().SOUL_EQUIP_Dic.ContainsKey(_nItemID))
		{
			// int.Parse throws if that table column is not a plain integer.
			nItemGrade = int.Parse(Data.GetInstance().SOUL_EQUIP_Dic[ _nItemID][1]);
		}

		strBuilder.Append("itemslot02_0").Append(nItemGrade);
		SlotBg.spriteName = strBuilder.ToString();

		strBuilder.Remove(0, strBuilder.Length);
		strBuilder.Append("Atlas/").Append(GAME.GetInstance().ItemMgr.GetItemIcon(_nItemID, 0, 1));
		ItemIcon.atlas = ResManager.Instance.LoadAtlas(strBuilder.ToString());
		ItemIcon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(_nItemID, 0, 1, true);
		
		strBuilder.Remove(0, strBuilder.Length);
		strBuilder.Append(" x").Append( _nItemCnt );
		
		ItemCnt.text = strBuilder.ToString();
	}

	/// <summary>
	/// Reads the SOUL_PASSIVE_Dic row for soul.nSoulID: column 11 is the atlas path suffix, column
	/// 12 the sprite and column 0 the naming key; an ID missing from the table throws.
	/// </summary>
	public void InitSubSoulCreate(Soul soul)
	{
		m_soul = soul;
		
		StringBuilder strBuilder = new StringBuilder();
		strBuilder.Append("itemslot02_0").Append(soul.nGrade);
		SlotBg.spriteName = strBuilder.ToString();
		
		strBuilder.Remove(0, strBuilder.Length);
		strBuilder.Append("Atlas/").Append( Data.GetInstance().SOUL_PASSIVE_Dic[soul.nSoulID][11]);
		ItemIcon.atlas = ResManager.Instance.LoadAtlas(strBuilder.ToString());
		ItemIcon.spriteName = Data.GetInstance().SOUL_PASSIVE_Dic[soul.nSoulID][12];
		
		ItemName.text = Data.GetString_NAMING(Data.GetInstance().SOUL_PASSIVE_Dic[soul.nSoulID][0]);
		SubSoulLevel.text = soul.nLevel.ToString();

		// The label is passed by ref so SoulMgr writes the grade text straight into SubSoulGrade.
		GAME.GetInstance().SoulMgr.GetGradeStrBySubSoulID(ref SubSoulGrade, soul.nSoulID);
	}
	
	/// <summary>
	/// An ID of 0 marks an empty slot: name, icon, badge, mark and both backgrounds are hidden, and
	/// the tooltip is reset to ID 0, grade 1. Negative IDs change nothing.
	/// </summary>
	public void InitBestRewardItem( int nItemID, int nItemGrade )
	{
		if ( nItemID == 0 )
		{
			ItemName.enabled = false;
			ItemIcon.enabled = false;
			Grade.enabled = false;
			SoulEquipMark.enabled = false;
			
			ItemCntBG.SetActive( false );
			ItemTierBG.SetActive( false );
			
			ItemTooltip.InitTooltipTouch( 0, 1 );
		}
		else if ( nItemID > 0 )
		{
			if( ItemCntBG != null )
			{
				ItemCntBG.SetActive( false );
			}
			
			// Column 2 of the item row holds the class string that decides the soul-equip grade
			// and the equipment branch below.
			List<string> itemBs = Data.GetInstance().ITEM_BASE_Dic[nItemID];
			
			ItemName.text = ItemSharedControl.MakeItemCaption(nItemID, 0);
			
			StringBuilder strBuilder = new StringBuilder();
			strBuilder.Append("Atlas/").Append( GAME.GetInstance().ItemMgr.GetItemIcon(nItemID, 0, nItemGrade) );
			ItemIcon.atlas = ResManager.Instance.LoadAtlas( strBuilder.ToString() );
			ItemIcon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(nItemID, 0, nItemGrade, true);
			// MakePixelPerfect resizes the icon to its sprite's native size, so the fixed 90x90
			// for the two named sprites must come after it.
			ItemIcon.MakePixelPerfect();
			if (ItemIcon.spriteName.Equals("icon_material_a08") || ItemIcon.spriteName.Equals("icon_boost_package"))
			{
				ItemIcon.width = 90;
				ItemIcon.height = 90;
			}
			
			if( SoulEquipMark != null )
			{
				SoulEquipMark.enabled = false;
				// The mark is hidden first, then SoulMgr gets both the icon and the mark to set
				// them for this item.
				GAME.GetInstance().SoulMgr.SetSoulEquipMark(nItemID, ItemIcon, SoulEquipMark, false);
			}
			
			// Grade 0 becomes 1, and soul equipment then overrides it with its table grade; this
			// final grade feeds the slot background, the badge and the tooltip.
			if( nItemGrade == 0 )
				nItemGrade = 1;
			
			// 슬롯 색 표시
			if( string.Equals( itemBs[2], "Soul_Equip" ) )
			{
				nItemGrade = int.Parse( Data.GetInstance().SOUL_EQUIP_Dic[nItemID][1] );
			}

			strBuilder.Remove(0, strBuilder.Length);
			strBuilder.Append("itemslot02_0").Append( nItemGrade );
			SlotBg.spriteName = strBuilder.ToString();
		
			if( string.Equals( itemBs[2], "ItemClass_Equip" )  )
			{
				// For tier 3 the label gets the color markup from GetTierColor(2), then "T3" and
				// NGUI's "[-]" color terminator, and the background sprite is "item_tier03".
				int nTierValue = GAME.GetInstance().ItemMgr.GetTierByItemID(nItemID);

				if( ItemTier != null )
				{
					ItemTier.color = Color.white;
					strBuilder.Remove(0, strBuilder.Length);
					strBuilder.Append( GAME.GetInstance().ItemMgr.GetTierColor(nTierValue-1) );
					strBuilder.Append("T").Append( nTierValue ).Append("[-]");
					ItemTier.text = strBuilder.ToString();
					
					strBuilder.Remove(0, strBuilder.Length);
					strBuilder.Append("item_tier0").Append( nTierValue );
					ItemTierBG.GetComponent<UISprite>().spriteName = strBuilder.ToString();
					ItemTierBG.GetComponent<UISprite>().MakePixelPerfect();
				}

				strBuilder.Remove(0, strBuilder.Length);
				// For example, grade 2 gives the badge sprite "soulcard_rank_S02".
				strBuilder.Append("soulcard_rank_S0").Append(nItemGrade);
				Grade.spriteName = strBuilder.ToString();
				Grade.MakePixelPerfect();
			}
			else
			{
				Grade.enabled = false;
				if (ItemTierBG != null )
				{
					ItemTierBG.SetActive(false);
				}
			}
			
			// The tooltip receives the adjusted grade, not the grade passed in.
			if( ItemTooltip != null )
				ItemTooltip.InitTooltipTouch( nItemID, nItemGrade );
		}
	}



	/// <summary>
	/// A layer of -1 leaves the cell's layer as it is. The grade comes from nEnchantGrade, and
	/// nEnchantLevel is passed to the icon lookup.
	/// </summary>
	public void InitItemInfoReward(Item item, int nlayer = -1)
	{
		if (nlayer != -1)
		{
			gameObject.layer = nlayer;
		}
		
		List<string> itemBs = Data.GetInstance().ITEM_BASE_Dic[item.nItemID];

		int nItemGrade = item.nEnchantGrade;

		if (nItemGrade == 0)
			nItemGrade = 1;

		// 슬롯 색 표시
		if (string.Equals(itemBs[2], "Soul_Equip"))
		{
			nItemGrade = int.Parse(Data.GetInstance().SOUL_EQUIP_Dic[item.nItemID][1]);
		}

		StringBuilder strBuilder = new StringBuilder();
		// The background is written only when there is no AnimateUI instance or its
		// m_SevendayEvent is null; otherwise the slot keeps its current background.
		if(!AnimateUI.GetInstance() || AnimateUI.GetInstance().m_SevendayEvent == null)
		{
			strBuilder.Append("itemslot02_0").Append(nItemGrade);
			SlotBg.spriteName = strBuilder.ToString();
		}

		strBuilder.Remove(0, strBuilder.Length);
		strBuilder.Append("Atlas/").Append(GAME.GetInstance().ItemMgr.GetItemIcon(item.nItemID, item.nEnchantLevel, nItemGrade));
		ItemIcon.atlas = ResManager.Instance.LoadAtlas(strBuilder.ToString());
		ItemIcon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(item.nItemID, item.nEnchantLevel, nItemGrade, true);

		// Equipment hides the soul mark and the parts count and shows the tier and grade. Every
		// other class hides the badge and both backgrounds and recenters the icon.
		if (string.Equals(itemBs[2], "ItemClass_Equip"))
		{
			SoulEquipMark.enabled = false;
			SoulPartsCnt.enabled = false;
			int nTierValue = GAME.GetInstance().ItemMgr.GetTierByItemID(item.nItemID);

			if (ItemTier != null)
			{
				ItemTier.color = Color.white;
				strBuilder.Remove(0, strBuilder.Length);
				strBuilder.Append(GAME.GetInstance().ItemMgr.GetTierColor(nTierValue - 1));
				strBuilder.Append("T").Append(nTierValue).Append("[-]");
				ItemTier.text = strBuilder.ToString();

				strBuilder.Remove(0, strBuilder.Length);
				strBuilder.Append("item_tier0").Append(nTierValue);
				ItemTierBG.GetComponent<UISprite>().spriteName = strBuilder.ToString();
				ItemTierBG.GetComponent<UISprite>().MakePixelPerfect();
			}

			strBuilder.Remove(0, strBuilder.Length);
			strBuilder.Append("soulcard_rank_S0").Append(nItemGrade);
			Grade.spriteName = strBuilder.ToString();
			Grade.MakePixelPerfect();

			if (ItemCntBG != null)
			{
				ItemCntBG.SetActive(false);
			}

			ItemIcon.MakePixelPerfect();
		}
		else
		{
			Grade.enabled = false;
			SoulEquipMark.enabled = false;
			
			if (ItemCntBG != null)
			{
				ItemCntBG.SetActive(false);
			}
			if (ItemTierBG != null)
			{
				ItemTierBG.SetActive(false);
			}

			ItemIcon.transform.localPosition = Vector3.zero;		
			GAME.GetInstance().SoulMgr.SetSoulEquipMark(item.nItemID, ItemIcon, SoulEquipMark, false);
			
			// A count of 3 on an item that IsCounting accepts gives "x3"; counts of 1 or less
			// leave the label's earlier text.
			if (item.nItemCnt > 1 && ItemSharedControl.IsCounting(item.nItemID))
			{
				strBuilder.Remove(0, strBuilder.Length);
				strBuilder.Append("x").Append(item.nItemCnt);
				
				SoulPartsCnt.text = strBuilder.ToString();
			}
		}

		
		if (item.nItemCnt > 1 && ItemSharedControl.IsCounting(item.nItemID))
		{
			strBuilder.Remove(0, strBuilder.Length);
			strBuilder.Append("x").Append(item.nItemCnt);
			
			SoulPartsCnt.text = strBuilder.ToString();
		}
		
		// The caption is built from both ID and count, so the count can affect the name text.
		ItemName.text = ItemSharedControl.MakeItemCaption(item.nItemID, item.nItemCnt);

		if (ItemTooltip != null)
			ItemTooltip.InitTooltipTouch(item.nItemID, nItemGrade);
	}

	
	/// <summary>
	/// nItemEA is the displayed count. The name comes straight from column 0 of the item row
	/// through GetString_NAMING rather than from MakeItemCaption.
	/// </summary>
	public void InitRankingReward( int nItemID, int nItemGrade, int nItemEA )
	{
		List<string> itemBs = Data.GetInstance().ITEM_BASE_Dic[nItemID];

		int nUsedItemGrade = nItemGrade;

		if (nUsedItemGrade == 0)
			nUsedItemGrade = 1;

		// 슬롯 색 표시
		if (string.Equals(itemBs[2], "Soul_Equip"))
		{
			nUsedItemGrade = int.Parse(Data.GetInstance().SOUL_EQUIP_Dic[nItemID][1]);
		}
			
		StringBuilder strBuilder = new StringBuilder();
		strBuilder.Append("itemslot02_0").Append(nUsedItemGrade);
		SlotBg.spriteName = strBuilder.ToString();
		
		strBuilder.Remove(0, strBuilder.Length);
		strBuilder.Append("Atlas/").Append( GAME.GetInstance().ItemMgr.GetItemIcon(nItemID, 0, nUsedItemGrade) );
		ItemIcon.atlas = ResManager.Instance.LoadAtlas( strBuilder.ToString() );
		ItemIcon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(nItemID, 0, nUsedItemGrade, true);

		if( string.Equals( itemBs[2], "ItemClass_Equip" )  )
		{
			// Both branches set the badge sprite, but only equipment that is not SOUL_EQUIP leaves
			// it enabled.
			E_ITEM_EQUIP_TYPE eEquipType = GAME.GetInstance().ItemMgr.GetItemEquipType( nItemID);
		
			if( eEquipType != E_ITEM_EQUIP_TYPE.SOUL_EQUIP )
			{
				Grade.enabled = true;

				strBuilder.Remove(0, strBuilder.Length);
				strBuilder.Append("soulcard_rank_S0").Append(nUsedItemGrade);
				Grade.spriteName = strBuilder.ToString();
				Grade.MakePixelPerfect();
			}
			else if( eEquipType == E_ITEM_EQUIP_TYPE.SOUL_EQUIP )
			{
				Grade.enabled = false;

				strBuilder.Remove(0, strBuilder.Length);
				strBuilder.Append("soulcard_rank_S0").Append(nUsedItemGrade);
				Grade.spriteName = strBuilder.ToString();
				Grade.MakePixelPerfect();
			}
				
			SoulEquipMark.enabled = false;
									
				if (ItemCntBG != null)
				{
					ItemTierBG.SetActive(false);
					ItemCntBG.SetActive(false);
				}
			
			ItemIcon.MakePixelPerfect();
		}
		else
		{
			Grade.enabled = false;
			SoulEquipMark.enabled = false;
			ItemIcon.transform.localPosition = Vector3.zero;
			GAME.GetInstance().SoulMgr.SetSoulEquipMark(nItemID, ItemIcon, SoulEquipMark, false);
			
			if (nItemEA > 1)
			{
				strBuilder.Remove(0, strBuilder.Length);
				strBuilder.Append("x").Append(nItemEA);
				
				SoulPartsCnt.text = strBuilder.ToString();
			}
		}
		
		ItemName.text = Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[nItemID][0]);

		if( ItemTooltip != null )
			ItemTooltip.InitTooltipTouch( nItemID, nUsedItemGrade );
	}

	/// <summary>
	/// true shows name, icon, count and badge and hides EmptyMark; false does the reverse and
	/// resets the tooltip to ID 0, grade 1. The tier and count backgrounds are not touched.
	/// </summary>
	public void SetComponentEnable(bool bEnable )
	{
		ItemName.enabled 		= bEnable;
		ItemIcon.enabled 		= bEnable;
		SoulPartsCnt.enabled 	= bEnable;
		Grade.enabled 			= bEnable;
		
		EmptyMark.enabled = !bEnable;
		
		
		if(!bEnable)
		{
			if( ItemTooltip != null )
				ItemTooltip.InitTooltipTouch( 0, 1 );
		}
	}
	
	/// <summary>
	/// Parents the object from ResManager.Load("UI/UI_StashSoulInfo") under SoulControl, resets its
	/// local position and scale, and hands it the Soul stored by InitSubSoulCreate.
	/// </summary>
	public void OnClickSubSoulnfo()
	{
		GameObject objectPrefab = (GameObject)ResManager.Instance.Load("UI/UI_StashSoulInfo");
		objectPrefab.transform.parent = SoulControl.GetInstance().gameObject.transform;
		objectPrefab.transform.localPosition = Vector3.zero;
		objectPrefab.transform.localScale = Vector3.one;
		objectPrefab.GetComponent<SubSoulInfoControl>().InitCreateSoulInfo(m_soul);
	}
}
