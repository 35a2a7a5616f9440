/*
 * Fills an NGUI item slot or detail panel from an Item and the static data tables, and picks the
 * layout from the item's class or equip type. InitItem is the path for bag slots. It stores the
 * item and styles the icon, background, grade and tier. For unequipped gear it compares the item
 * with the one in the matching character equip slot to show an upgrade arrow or a convert mark,
 * then registers OnClickItem. InitEquipItemInfo and SetOptionValue fill the detail rows, raising
 * weapon and cape values by the enchant rate. The click handlers and InitDestroyEffect read
 * m_item, so an Init method that stores it must run first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Collections;
using CALRERO;
using CALRERO.Attributes;

public class InventoryItemInfo : MonoBehaviour 
{
	#region UI
	public UILabel Name;
	public UILabel ReinforceTitle;
	public UILabel Variable;
	public UILabel Value;
	public UILabel SummonText;
	public UILabel ValueCompare;
	public UILabel ExtendPrice;
	public UILabel AllItemCnt;
	public UILabel Description;
	public UILabel MaterialDesc;

	public UISprite CompareArrow;
	public UISprite Convert;
	public UISprite Background;
	public UISprite SideBG;
	public UISprite Icon;
	public UISprite Grade;
	public UISprite EquipFlag;
	public UISprite Selected;
	public UISprite CurrentExp;

	public UISlider Exp;
	
	public GameObject Tier;
	public GameObject ParamGrid;
	public GameObject DestroyEffect;

	public UILabel Level;
	public GameObject LevelGroup;

	public UILabel ItemCount;
    public GameObject ItemInfoBtn;
	public GameObject 	  ReinforceInfo;
	#endregion

	public GameObject[] 		MainParameter;
	/// <summary>
	/// Option rows indexed 0 to 5 by SetOptionValue; each row needs at least two UILabel children,
	/// the option name first and its value second.
	/// </summary>
	public GameObject[]			m_kOptionObject;
	/// <summary>
	/// Popup destroyed by OnClickMakeCape and OnClickOpenMaterial.
	/// </summary>
	private GameObject			m_kPopup;


	#region Property
	[SerializeField]	// tho prop is private this allow it show on Inspector of editor
	private Item 				m_item;
	public Item ItemInfo
	{
		get { return m_item; }
	}

	private bool 				m_bTouch;
	public bool IsTouch
	{
		get { return m_bTouch; }
	}

	private int					m_nIndex;
	public int SelectIndex
	{
		set { m_nIndex = value; }
	}
	#endregion
	
	#region public interface
	/// <summary>
	/// Lays out a bag slot. Soul equip items set only the icon, card background and count, then
	/// return before the info button, name, equip flag and click handler are touched. Every other
	/// class falls through to the shared equip flag and click registration at the end.
	/// </summary>
	public void InitItem( Item item, bool bExtend = false )
	{
		// Unity's Destroy takes effect at the end of the frame, so the panel still exists while
		// the rest of this method runs.
		Destroy( gameObject.GetComponent<UIPanel>() );

		m_item = item;

		// Base row columns read here: 0 is the naming key, 2 the class string, 8 the atlas and 9
		// the sprite. The dictionary indexer throws if the ID has no row.
		List<string> itemTable = Data.GetInstance().ITEM_BASE_Dic[item.nItemID];

		//set Item data into the UI
		if ( itemTable[2].Equals("Soul_Equip") )
		{
			StringBuilder sbPath = new StringBuilder();
			sbPath.Append("Atlas/").Append(itemTable[8]);

			Icon.atlas = ResManager.Instance.LoadAtlas( sbPath.ToString() );
			Icon.spriteName = itemTable[9];
			Background.spriteName = "card02_set0" + Data.GetInstance().SOUL_EQUIP_Dic[m_item.nItemID][1];
            // The builder is cleared and reused for the count, so 5 items read "x5".
            sbPath.Remove(0, sbPath.Length);
            sbPath.Append("x").Append(item.nItemCnt);
			ItemCount.text = sbPath.ToString();
			return;
		}

		ItemInfoBtn.SetActive( true );
		Name.text = Data.GetString_NAMING( itemTable[0] );

		if ( itemTable[2].Equals("ItemClass_Costume") )		//코스튬 컬러는 이쪽에
		{
			// Costume icons come from costume table columns 11 (atlas) and 12 (sprite), not from
			// GetItemIcon.
			Icon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + Data.GetInstance().ITEM_COSTUME_Dic[item.nItemID][11]);
			Icon.spriteName = Data.GetInstance().ITEM_COSTUME_Dic[item.nItemID][12];
			Icon.transform.localPosition = Vector3.zero;
			// Grade 3 gives "itemslot02_03"; grade 0 falls back to the first slot frame.
			if ( item.nEnchantGrade != 0 )
			{
				Background.spriteName = "itemslot02_0" + item.nEnchantGrade;
			}
			else
			{
				Background.spriteName = "itemslot02_01";
			}

			Grade.enabled = false;
			LevelGroup.SetActive( false );
			Tier.SetActive( false );
		}
		else if ( itemTable[2].Equals("ItemClass_Info") || itemTable[2].Equals("ItemClass_Use")  )
		{
			// GetItemIcon is called twice: false yields the atlas name and true the sprite name.
			// The icon is raised by 22 to leave room for the right-aligned count below it.
			Icon.atlas = ResManager.Instance.LoadAtlas( "Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon ( item.nItemID, item.nEnchantLevel, item.nEnchantGrade, false ) );

			Icon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon( item.nItemID, item.nEnchantLevel, item.nEnchantGrade, true );
			Icon.gameObject.transform.localPosition = new Vector3(0.0f, 22.0f, 0.0f);
			
			Grade.gameObject.SetActive( false );

			LevelGroup.SetActive( false );

			ItemCount.text = "x" + item.nItemCnt.ToString();   
			ItemCount.pivot = UIWidget.Pivot.Right;
			ItemCount.transform.localPosition = new Vector3(66.0f, -22.0f);
			ItemCount.fontSize = 26;

			Tier.SetActive(false);
		}

		else
		{
			// Equip table column 6 is the required level; the name turns red only when it is
			// strictly above the selected character's level. int.Parse throws on a non-numeric
			// cell.
			int nReqLevel = int.Parse( Data.GetInstance().ITEM_EQUIP_Dic[m_item.nItemID][6] );
			if ( nReqLevel > GAME.GetInstance().getSelectedCharacterInfo().nLevel )
			{
				Name.color = Color.red;
			}
			else
			{
				Name.color = new Color(0.94f,0.86f,0.78f, 1.0f);
			}

			Level.text = item.nEnchantLevel.ToString();

			if ( item.nEnchantGrade != 0 )
			{
				Background.spriteName = "itemslot02_0" + item.nEnchantGrade;
			}
			else
			{
				Background.spriteName = "itemslot02_01";
			}

			Grade.spriteName = "soulcard_rank_S0" + item.nEnchantGrade;
			Grade.MakePixelPerfect();

			// Accessories hide the enchant level group but still show grade and tier.
			E_ITEM_EQUIP_TYPE type = GAME.GetInstance().ItemMgr.GetItemEquipType ( item.nItemID );
			if ( type == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY )
			{
				LevelGroup.SetActive( false );
			}

			Grade.MakePixelPerfect();

			Icon.atlas = ResManager.Instance.LoadAtlas( "Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon ( item.nItemID, item.nEnchantLevel, item.nEnchantGrade, false ) );
			Icon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon( item.nItemID, item.nEnchantLevel, item.nEnchantGrade, true );

			Tier.SetActive ( true );
			// Column 7 is the tier, and 99 is shown as tier 1. Tier 3 gives the color from
			// GetTierColor(2) followed by "T3", and the sprite "item_tier03".
			int nTier = int.Parse( Data.GetInstance().ITEM_EQUIP_Dic[item.nItemID][7] );
			nTier = (nTier == 99) ? 1 : nTier;
			Tier.GetComponentInChildren<UILabel>().text = string.Format( "{0}T{1}", GAME.GetInstance().ItemMgr.GetTierColor( nTier - 1 ), nTier );
			Tier.GetComponentInChildren<UISprite>().spriteName = string.Format( "item_tier0{0}", nTier );

			// Comparison runs only for unequipped items and only on slot prefabs that have an
			// arrow.
			if ( CompareArrow != null && item.bEqiup == false)
			{
				CompareArrow.enabled = true;
				int nEquipIndex = 0;
				// The equip slot index comes from getEquipItemIndex in the weapon inventory and
				// from GetTabItemType in the other inventories.
				if ( InventoryControl.GetInstance().m_eInvenType == CALRERO.INVEN_TYPE.INVEN_WEAPON )
				{
					nEquipIndex = GAME.GetInstance().ItemMgr.getEquipItemIndex( (INVEN_MAIN_TAB)GAME.GetInstance().ItemMgr.MainTabIndex, item.nItemID );
				}
				else
				{
					nEquipIndex = GAME.GetInstance().ItemMgr.GetTabItemType( (INVEN_MAIN_TAB)GAME.GetInstance().ItemMgr.MainTabIndex, item.nItemID );
				}

				// An empty equip slot gives a null SlotItem, which falls to the final else and
				// hides the arrow.
				GameObject[] EquipSlot = InventoryControl.GetInstance().CharacterInfo.GetComponent<CharacterInfoControl>().EquipSlot.GetComponent<EquipSlotControl>().EquipSlot;
				Item equipSlotItem = EquipSlot[nEquipIndex].GetComponent<EquipSlotInfo>().SlotItem;

				if ( equipSlotItem != null && type == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON )
				{
					int iAtt = 0;
					int iReAtt = 0;

					// The enchant row key is the growth ID plus the enchant level. Column 5 of
					// that row is a rate in hundredths of a percent.
					int iGrowthEquipID1 = GAME.GetInstance().ItemMgr.GetEquipGrowthID( equipSlotItem.nItemID );
					iGrowthEquipID1 += equipSlotItem.nEnchantLevel;

					// If the equipped weapon's growth row is missing, the compare arrow is hidden
					// and no comparison is made.
					if ( !Data.GetInstance().ITEM_ENCHANT_Dic.ContainsKey( iGrowthEquipID1 ) )
					{
						CompareArrow.enabled = false;
					}
					else
					{
						int rate1 = int.Parse( Data.GetInstance().ITEM_ENCHANT_Dic[iGrowthEquipID1][5] );
						// Attack is the first base option raised by rate/10000: value 100 with
						// rate 2500 gives 100 + 25 = 125.
						double dAttack = equipSlotItem.m_kBaseOptionList[0].nOptionValue + ( equipSlotItem.m_kBaseOptionList[0].nOptionValue * (rate1 * 0.0001f) );
						iAtt = System.Convert.ToInt32( dAttack );

						int iGrowthEquipID2 = GAME.GetInstance().ItemMgr.GetEquipGrowthID( m_item.nItemID );
						iGrowthEquipID2 += m_item.nEnchantLevel;

						rate1 = int.Parse( Data.GetInstance().ITEM_ENCHANT_Dic[iGrowthEquipID2][5] );
						dAttack = m_item.m_kBaseOptionList[0].nOptionValue + ( m_item.m_kBaseOptionList[0].nOptionValue * (rate1 * 0.0001f) );
						iReAtt = System.Convert.ToInt32( dAttack );

						// The arrow points up only when the bag item is strictly stronger; equal
						// or weaker hides it.
						if ( iAtt < iReAtt )
						{
							CompareArrow.spriteName = "itemslot_arrow_up";
						}
						else
						{
							CompareArrow.enabled = false;
						}
					}
				}
				else if ( equipSlotItem != null && ( type == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE || type == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY ) )
				{
					// Capes and accessories compare the raw tier values from equip table column 7
					// instead of attack.
					int nEquipSlotTier = int.Parse( Data.GetInstance().ITEM_EQUIP_Dic[equipSlotItem.nItemID][7] );
					int nInventoryTier = int.Parse( Data.GetInstance().ITEM_EQUIP_Dic[m_item.nItemID][7] );

					if ( nEquipSlotTier < nInventoryTier )
					{
						CompareArrow.spriteName = "itemslot_arrow_up";
					}
					else
					{
						CompareArrow.enabled = false;
					}
				}
				else
				{
					CompareArrow.enabled = false;
				}
			}


			// The convert mark applies only to unequipped accessories and always uses
			// getEquipItemIndex, whatever the inventory type.
			if ( Convert != null && item.bEqiup == false && type == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY )
			{
				int nEquipIndex = GAME.GetInstance().ItemMgr.getEquipItemIndex( (INVEN_MAIN_TAB)GAME.GetInstance().ItemMgr.MainTabIndex, item.nItemID );
				GameObject[] EquipSlot = InventoryControl.GetInstance().CharacterInfo.GetComponent<CharacterInfoControl>().EquipSlot.GetComponent<EquipSlotControl>().EquipSlot;
				Item equipSlotItem = EquipSlot[nEquipIndex].GetComponent<EquipSlotInfo>().SlotItem;

				if ( equipSlotItem != null )
				{
					// Both the equipped and the bag accessory need an enchant grade of at least 3;
					// otherwise the mark is hidden.
					if ( equipSlotItem.nEnchantGrade >= 3 && m_item.nEnchantGrade >= 3 )
					{
						int nEquipSlotOptionGrade = GAME.GetInstance().ItemMgr.GetOptionGrade( equipSlotItem, true );
						int nInventoryOptionGrade = GAME.GetInstance().ItemMgr.GetOptionGrade ( m_item, false );

						if ( nInventoryOptionGrade > nEquipSlotOptionGrade || equipSlotItem.m_kRandomOptionList.Count < 4 )    //옵션 순위가 높거나, 빈옵션이 있으면 교환가능
						{
							Convert.enabled = true;
						}
						else
						{
							Convert.enabled = false;
						}
					}
					else
					{
						Convert.enabled = false;
					}
				}
				else
				{
					Convert.enabled = false;
				}
			}
		}

		// Cleared first so a slot initialized again for an unequipped item drops an earlier flag.
		EquipFlag.enabled = false;
		if ( item.bEqiup )
		{
			EquipFlag.enabled = true;                                           
		}

		// Needs a UIEventTrigger on the same object. Soul equip slots returned earlier and never
		// reach this line.
		GetComponent<UIEventTrigger>().SetOnClick( OnClickItem ); 
	}

	/// <summary>
	/// Sets only the stored item and its icon; other widgets keep their prefab state.
	/// </summary>
	public void InitSoulEquipItem( Item item )
	{
		m_item = item;

		StringBuilder sbPath = new StringBuilder();
		sbPath.Append( "Atlas/" ).Append( GAME.GetInstance().ItemMgr.GetItemIcon( item.nItemID, item.nEnchantLevel, item.nEnchantGrade, false ) );

		Icon.atlas = ResManager.Instance.LoadAtlas( sbPath.ToString() );
		Icon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon( item.nItemID, item.nEnchantLevel, item.nEnchantGrade, true );
	}

	public void InitOrbInfo( Item item )
	{
		m_item = item;
	}

	/// <summary>
	/// Summon stone slot. The icon comes straight from base row columns 8 and 9. Text and tier are
	/// set only for the two gacha types; any other type leaves them as they were.
	/// </summary>
	public void InitSummonStoneInfo( Item item )
	{
		m_item = item;

		List<string> itemTable = Data.GetInstance().ITEM_BASE_Dic[item.nItemID];
		Background.spriteName = "itemslot02_01";
		Grade.gameObject.SetActive( false );

		Icon.atlas = ResManager.Instance.LoadAtlas( "Atlas/" + itemTable[8] );
		Icon.spriteName = itemTable[9];

		//소환석 상세 설명 
		if ( GAME.GetInstance().ItemMgr.getItemTypeBycode( item.nItemID ).Equals("ItemType_GetSoulGacha") )
		{
			Tier.SetActive(false);
			SummonText.text = Data.GetString_UI("STRING_UI_BAG_GACHAITEM_SOUL_DESC") ;
		}

		else if ( GAME.GetInstance().ItemMgr.getItemTypeBycode( item.nItemID ).Equals("ItemType_GetItemGacha") )
		{
			Tier.SetActive( true );
			// The tier digit is the last character of the naming key, so a key ending in "4" shows
			// "T 4".
			char[] charTierStr = itemTable[0].ToCharArray();
			string nTier = charTierStr[charTierStr.Length - 1].ToString();
			Tier.GetComponentInChildren<UILabel>().text ="T " + nTier;

			SummonText.text = Data.GetString_UI("STRING_UI_BAG_GACHAITEM_EQUIP_DESC");
		}
	}

	/// <summary>
	/// Does not store the item, so m_item keeps whatever an earlier Init set. The description is
	/// the naming string from costume table column 0.
	/// </summary>
	public void InitCostume( Item item )
	{
		Grade.enabled = false;
		Tier.SetActive( false );
		ReinforceTitle.enabled = false;
		Exp.gameObject.SetActive( false );

		if ( CompareArrow != null )
		{
			CompareArrow.enabled = false;
		}

		Icon.atlas = ResManager.Instance.LoadAtlas( "Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon ( item.nItemID, item.nEnchantLevel, item.nEnchantGrade, false ) );
		Icon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon( item.nItemID, item.nEnchantLevel, item.nEnchantGrade, true );

		Description.enabled = true;
		Description.text = Data.GetString_NAMING( Data.GetInstance().ITEM_COSTUME_Dic[item.nItemID][0] );
	}

	/// <summary>
	/// Fills the equipment detail panel. The enchant bar and title appear for weapons and capes
	/// only. Options go into six rows, and the tier badge or material description follows from the
	/// equip type.
	/// </summary>
	public void InitEquipItemInfo( Item item )
	{
		m_item = item;
		if ( ReinforceInfo != null )
		{
			ReinforceInfo.SetActive( true );
		}

		E_ITEM_EQUIP_TYPE type = GAME.GetInstance().ItemMgr.GetItemEquipType ( item.nItemID );
		GAME.GetInstance().ItemMgr.SetItemIcon( gameObject, m_item, type );

		if ( type == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON || type == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE )
		{
			// Enchant level 5 with a maximum of 10 fills the bar to 0.5, and the title reads the
			// UI string followed by "5 / 10" in two colors.
			Exp.value = item.nEnchantLevel / (float)Data.GetConstInt("DEF_ITEM_MAX_ENCHANT_CNT");
			string szTemp = Data.GetString_UI("STRING_UI_BAG_LABEL_009");
			szTemp = szTemp + "   [ffc300]{0:d}[-] / [f0dcc8]{1:D}[-]";
			ReinforceTitle.text = string.Format( szTemp, item.nEnchantLevel, Data.GetConstInt("DEF_ITEM_MAX_ENCHANT_CNT") ); 
		}
		else
		{
			ReinforceInfo.SetActive( false );
		} 

		
		// Base options fill rows from 0 and random options from row 2. Because the random call
		// runs second, rows 2 to 5 end up with random options even when the base list has more
		// than two entries.
		SetOptionValue( m_item.m_kBaseOptionList, type, 0);
		SetOptionValue( m_item.m_kRandomOptionList, type , 2 );

		if ( type != E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_NONE )
		{
			// Costumes return here with the tier hidden and no material description.
			if ( type == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_COSTUME )
			{
				Tier.SetActive( false );
				return;
			}

			List<string> listEquipTable = GAME.GetInstance().ItemMgr.GetEquipTable( item.nItemID );
			if ( listEquipTable != null )
			{
				int nTier = SafeConvert.ToInt32( listEquipTable[7] );
				Tier.SetActive( true );

				nTier = (nTier == 99) ? 1 : nTier;
				
				Tier.GetComponentInChildren<UILabel>().text = string.Format( "{0}T{1}", GAME.GetInstance().ItemMgr.GetTierColor( nTier - 1 ), nTier );
				Tier.GetComponentInChildren<UISprite>().spriteName = string.Format( "item_tier0{0}", nTier );
			}
		}
		else    //호칭 이팩트 제작 합성 제료
		{
			if ( MaterialDesc != null )
			{
				// The material description key is the base naming key with "_Desc" appended.
				string strID = string.Format( "{0}{1}", Data.GetInstance().ITEM_BASE_Dic[m_item.nItemID][0], "_Desc" );
				MaterialDesc.text = Data.GetString_NAMING( strID );

			}
			Tier.SetActive( false );
		}
	}

	/// <summary>
	/// Writes option i into row nStartCnt + i until row 5. Rows past the end of the list are
	/// skipped and keep their earlier text. A start of 0 allows six entries and a start of 2 allows
	/// four.
	/// </summary>
	void SetOptionValue( List<ItemOption> _kItemOptionList, E_ITEM_EQUIP_TYPE _eItemEquipType, int nStartCnt )
	{
		int nParamCnt = nStartCnt;	// 2또는 0~2 
		int i = 0;
		while ( nParamCnt < 6 ) //6보다 작을때 까지
		{
			if ( i < _kItemOptionList.Count )
			{

				string enchantOfBaseParam = string.Empty;
				// The shown value is the base value plus the added value.
				int optionValue = _kItemOptionList[i].nOptionValue + _kItemOptionList[i].nOptionAddValue;
				if ( _eItemEquipType == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON || _eItemEquipType == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE )
				{
					//강화 계산 처리
					int iGrowthEquipID = GAME.GetInstance().ItemMgr.GetEquipGrowthID( m_item.nItemID );
					iGrowthEquipID += m_item.nEnchantLevel;

					int enchantRate = int.Parse( Data.GetInstance().ITEM_ENCHANT_Dic[iGrowthEquipID][5] );            
					double enchantAdd = optionValue * (enchantRate * 0.0001f);   // 밸류 * (add/10000)
					int enchantValue = System.Convert.ToInt32( enchantAdd );

					enchantOfBaseParam = string.Format( "[1EFF00]+{0}({1}%)", enchantValue, System.Convert.ToInt32(enchantRate * 0.01f) );
				}

				// For every type except accessories, options at an index below the base list's
				// count get grade 5. This holds for both lists, and the grade is written onto the
				// option object the list holds.
				if ( _eItemEquipType != E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY ) //무기, 갑옷, 등 죄다 최상급
				{
					if ( i < m_item.m_kBaseOptionList.Count )
					{
						_kItemOptionList[i].nOptionGrade = 5;
					}
				}

				// The grade picks the color code that is prefixed to both labels.
				StringBuilder szColor =  new StringBuilder( GAME.GetInstance().ItemMgr.GetOptionGradeColor( _kItemOptionList[i].nOptionGrade ) );

				UILabel[] kOption = m_kOptionObject[nParamCnt].GetComponentsInChildren<UILabel>();

				kOption[0].text = szColor + GAME.GetInstance().ItemMgr.GetOptionStrByType( _kItemOptionList[i].szOptionType );
				kOption[1].text = szColor + GAME.GetInstance().ItemMgr.GetOptionValue( _kItemOptionList[i].szOptionType, optionValue ) + enchantOfBaseParam;
			}
			nParamCnt++;
			i++;
		}
	}

	/// <summary>
	/// For equipment and costumes, an equipped item opens the shared EquipItemInfo popup, created
	/// once and then reused. An unequipped item also shows the character's item for the same
	/// position, if any, in that popup with its close button hidden. It then shows itself in
	/// InventoryItemInfo with mode 1. Use and info items load a fresh InventoryItemInfo on every
	/// click.
	/// </summary>
	[UsedImplicitly]
	void OnClickItem()
	{
		InventoryControl INVEN = InventoryControl.GetInstance();

		string itemClass = GAME.GetInstance().ItemMgr.GetItemClassStrByID( m_item.nItemID );

		if ( itemClass == "ItemClass_Equip" || itemClass == "ItemClass_Costume")
		{
			if ( m_item.bEqiup )
			{
				if ( INVEN.EquipItemInfo == null )
				{
					GameObject objItemInfo = (GameObject)ResManager.Instance.Load("UI/UI_EquipItemInfo");
					objItemInfo.transform.parent = InventoryControl.GetInstance().Equip.transform;
					objItemInfo.transform.localScale = Vector3.one;
					objItemInfo.transform.localPosition = Vector3.zero;
					INVEN.EquipItemInfo = objItemInfo;
				}
				INVEN.EquipItemInfo.GetComponent<EquipItemInfo>().InitEquipItem( m_item, 0 , false );
			}
			else if ( !m_item.bEqiup )
			{
				E_ITEM_EQUIP_TYPE equip = GAME.GetInstance().ItemMgr.GetItemEquipType ( m_item.nItemID );
				string equipTypeCode = GAME.GetInstance().ItemMgr.getEquipPosBycode( m_item.nItemID );

				// pop is the character's item in the same equip position; null means nothing is
				// worn there, so only the bag item's panel appears.
				Item pop = GAME.GetInstance().getSelectedCharacterInfo().GetItemToType( equipTypeCode );

				if ( pop != null )
				{
					bool isAcc = ( equip == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY ) ? true : false;

					if ( INVEN.EquipItemInfo == null )
					{
						GameObject objItemInfo = (GameObject)ResManager.Instance.Load("UI/UI_EquipItemInfo");
						objItemInfo.transform.parent = InventoryControl.GetInstance().Equip.transform;
						objItemInfo.transform.localScale = Vector3.one;
						objItemInfo.transform.localPosition = Vector3.zero;
						objItemInfo.GetComponent<EquipItemInfo>().BlackBG.enabled = false;
						INVEN.EquipItemInfo = objItemInfo;
					}
					INVEN.EquipItemInfo.GetComponent<EquipItemInfo>().InitEquipItem( pop, 0 , isAcc );
					INVEN.EquipItemInfo.GetComponent<EquipItemInfo>().CloseBtn.SetActive( false );
				}

				if ( INVEN.InventoryItemInfo == null )
				{
					GameObject objItemInfo = (GameObject)ResManager.Instance.Load("UI/UI_InventoryItemInfo");
					objItemInfo.transform.parent = InventoryControl.GetInstance().Equip.transform;
					objItemInfo.transform.localScale = Vector3.one;
					objItemInfo.transform.localPosition = Vector3.zero;
					INVEN.InventoryItemInfo = objItemInfo;
				}
				INVEN.InventoryItemInfo.GetComponent<EquipItemInfo>().InitEquipItem( m_item , 1, false );
			}
 
		}
		else if ( itemClass == "ItemClass_Use" || itemClass == "ItemClass_Info" ) 
		{
			// Unlike the equipment path, this loads a new instance each time and overwrites the
			// stored reference.
			GameObject objItemInfo = (GameObject)ResManager.Instance.Load("UI/UI_InventoryItemInfo");
			objItemInfo.transform.parent = InventoryControl.GetInstance().Equip.transform;
			objItemInfo.transform.localScale = Vector3.one;
			objItemInfo.transform.localPosition = Vector3.zero;
			INVEN.InventoryItemInfo = objItemInfo;
			INVEN.InventoryItemInfo.GetComponent<EquipItemInfo>().InitETCItem( m_item , itemClass );
			return;
		}
	}

	/// <summary>
	/// Sends a use-item request with the account, the selected character and the item's inventory
	/// sequence, then closes the popup.
	/// </summary>
	[UsedImplicitly]
	private void OnClickMakeCape()
	{
		stCharacterInfo character = GAME.GetInstance().getSelectedCharacterInfo();
		UINetManager.GetInstance().RequestUseItem(GAME.GetInstance().accountInfo.accountID, character.nCID, m_item.nInvenSeq );
		Destroy( m_kPopup );
	}

	[UsedImplicitly]
	void OnClickOpenMaterial()
	{
		// Closes the popup before opening the material gain UI under the inventory root.
		Destroy( m_kPopup );

		GameObject soulPartsInfo = ( GameObject )ResManager.Instance.Load("UI/UI_SoulPartsGain");
		soulPartsInfo.transform.parent = InventoryControl.GetInstance().transform;
		soulPartsInfo.transform.localPosition = Vector3.zero;
		soulPartsInfo.transform.localScale = Vector3.one;
		soulPartsInfo.GetComponent<SoulPartsGainControl>().InitItemMaterialGain( m_item.nItemID );
	}

	[UsedImplicitly]
	void OnClickSoulEquipItem()
	{
		// Opens the soul equip popup under the soul screen, with slot 0 in ITEM_INFO mode, for
		// this item's ID.
		GameObject objSoulEquipInfo = (GameObject)ResManager.Instance.Load("UI/UI_SoulEquipInfo");
		objSoulEquipInfo.transform.parent = SoulControl.GetInstance().transform;
		objSoulEquipInfo.transform.localPosition = Vector3.zero;
		objSoulEquipInfo.transform.localScale = Vector3.one;
		objSoulEquipInfo.GetComponent<SoulEquipPopupInfo>().InitSoulEquipPopup( 0, m_item.nItemID, SOUL_EQUIP_SLOT_TYPE.ITEM_INFO );
	}

	/// <summary>
	/// Plays the first sound at once and the second two seconds later. The effect is parented to
	/// the icon. Wide screens center it; other screens offset it to (49,-7) for equipped items or
	/// (0,-7) otherwise.
	/// </summary>
	public void InitDestroyEffect()
	{
		GameObject objEffect = (GameObject)ResManager.Instance.Load("Effect/EF_UI_Inv_upgrade_start");
		SoundManager.GetInstance().UISoundPlay( "UI_SND_ITEM_EXPUP_1", gameObject.transform );
		// Unity stops this coroutine if the object is destroyed or deactivated before the delay
		// ends, and then the second sound never plays.
		StartCoroutine( DelayStartSound( "UI_SND_ITEM_UPGRADE" ) );
		objEffect.transform.parent = Icon.transform;
		objEffect.transform.localScale = Vector3.one;

		if ( GAME.GetInstance().IsWideScreen )
		{
			objEffect.transform.localPosition = Vector3.zero;
		}
		else if ( !GAME.GetInstance().IsWideScreen )
		{
			if ( m_item.bEqiup )
			{
				objEffect.transform.localPosition = new Vector3(49,-7);
			}
			else if ( !m_item.bEqiup )
			{
				objEffect.transform.localPosition = new Vector3(0,-7);
			}
		}
	}

	IEnumerator DelayStartSound( string name )
	{
		// WaitForSeconds uses scaled time, so a time scale of 0 holds the sound indefinitely.
		yield return new WaitForSeconds ( 2.0f );

		SoundManager.GetInstance().UISoundPlay( name, gameObject.transform );
	}
	#endregion 
}
