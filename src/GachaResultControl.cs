/*
 * Shows gacha rewards one card at a time in a result popup. InitGachaResult stores the item and
 * soul lists, and PopNext reveals the next entry on each Next press. All items come first, then
 * all souls, and a press after the last one closes the popup. m_currentPosition is shared by both
 * lists and is reset to 0 when the item list runs out, so the souls start at their first entry.
 * InitSoulPartsEffect is a separate single-item mode: it shows an item as soul parts and, on
 * confirm, hands control back to the owner's ShopGachaResultControl before destroying this object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using CALRERO.Attributes;
using Ionic.Zlib;

public class GachaResultControl : MonoBehaviour
{
	public UIButton NextButton;		
	public UILabel NextButtonLabel;

	public UISprite ItemSlot;
	public UISprite ItemIcon;
	public UISprite ItemGrade;
	public UISprite SoulPartsMark;
	public UILabel ItemName;
	
	public GameObject MessageBack;
	public UILabel MessageLabel;	
	
	public UISprite SoulSlot;
	public UISprite PriceIcon;
	public UILabel PriceLabel;
	public SpeechInfo SoulSpeech;
	
	public GameObject ItemScaler;
	public GameObject SoulScaler;

	GameObject owner;

	Soul m_currentSoul;
	Item m_currentItem;
	/// <summary>
	/// Index into whichever list PopNext is currently walking; items and souls use it in turn.
	/// </summary>
	int m_currentPosition;

	int m_gachaID;
	int m_nextTryCount;
	// SOUL의 파츠로 뽑히는 경우..
	bool m_bFree;

	private List<Item> m_itemList;
	private List<Soul> m_soulList;

	GameObject m_popup;
	
	// resurrect effect.
	GameObject effectGO;

	// 첫번째 획득 연출의 경우 owner와 아이템을 전달.
	public void InitSoulPartsEffect( Item item, bool _bMultiGacha, GameObject owner)
	{
		// Only multi-draws play the appear sound here.
		if (_bMultiGacha)
		{
			SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_RAIDAPPEAR", gameObject.transform);
		}
		
		this.owner = owner;
		ItemScaler.SetActive( true );
		SoulScaler.SetActive( false );

		InitString();

		ItemGrade.enabled = false;
		SoulPartsMark.enabled = true;

		// Grade 0 is raised to 1 so the slot sprite always gets a valid two-digit suffix, e.g. 0
		// becomes itemslot02_01.
		if( item.nEnchantGrade == 0)
			item.nEnchantGrade = 1;

		ItemSlot.spriteName = string.Format("itemslot02_{0:D2}",item.nEnchantGrade);
		// Maps the item to its soul and reads that soul's table row: column 25 gives the atlas, 26
		// the sprite and 0 the naming key.
		int nSoulID = GAME.GetInstance().SoulMgr.GetSoulIDByItemBase(item.nItemID);
		List<string> soul = Data.GetInstance().SOUL_Dic[nSoulID];
		
		StringBuilder tempBuilder = new StringBuilder();
		tempBuilder.Append("Atlas/").Append( soul[25] );
		ItemIcon.atlas = ResManager.Instance.LoadAtlas( tempBuilder.ToString() );
		ItemIcon.spriteName = soul[26];
		ItemName.text = Data.GetString_NAMING( soul[0] ); 
		
		SoulSpeech.gameObject.SetActive( true);

		string idle = string.Empty;
		int nDialogueGroupID = int.Parse(Data.GetInstance().SOUL_Dic[nSoulID][3]);
		// Scans dialogue rows keyed 1 through Count for the soul's dialogue group from column 3.
		// If several rows match, the last one's column 2 wins, and with no match the speech gets
		// an empty key.
		for( int a = 1; a < Data.GetInstance().SOUL_GET_DIALOGUE_Dic.Count + 1; ++a )
		{			
			int i = int.Parse(Data.GetInstance().SOUL_GET_DIALOGUE_Dic[a][0]);
			if( nDialogueGroupID == i )
			{				
				idle = Data.GetInstance().SOUL_GET_DIALOGUE_Dic[a][2];				
			}
		}
		SoulSpeech.InitSpeech( Data.GetString_TOOLTIP( idle ) );
		
		Soul soulObject = GAME.GetInstance().SoulMgr.GetSkillSoulBySoulID( nSoulID, GAME.GetInstance().accountInfo.nSelectedCharIndex  );
		
		// When the selected character already has this soul active, the message bar shows the
		// holding message with the item count.
		if (soulObject != null && soulObject.bActivate) {
			MessageBack.SetActive(true);
			MessageLabel.text = Data.GetString_MSG("STRING_MSG_GACHA_HOLDINGSOUL",item.nItemCnt);
		} else {
			MessageBack.SetActive(false);
		}
		
		var tween = GetComponent<UITweener>();
		if (tween)
			tween.PlayForward();

		// The roll effect is parented to the item slot and centred at unit scale.
		effectGO = ResManager.Instance.Load("Effect/EF_UI_Gacha_Roll") as GameObject;
		effectGO.transform.parent = ItemSlot.transform;
		effectGO.transform.localPosition = Vector3.zero;
		effectGO.transform.localScale = Vector3.one;

		// In this mode Next confirms the effect instead of advancing through PopNext.
		NextButton.SetFunction(OnClickEffectConfirm);
	}
	
	//다중뽑기에 따른 갯수때문에 뽑기 결과값 갯수 다 받아옴.
	public void InitGachaResult( int gachaID, int tryCount, List<Item> itemList, List<Soul> soulList )
	{
		m_gachaID = gachaID;
		// The next try count is one above the given count but capped at 3, e.g. tryCount 5 gives
		// 3.
		m_nextTryCount = tryCount + 1;
		m_itemList = itemList;
		m_soulList = soulList;
		
		if( m_nextTryCount > 3 )
		{
			m_nextTryCount = 3;
		}
		
		InitString();

		// Speech is only set up for gacha 0 or the free case, and only from the first soul in the
		// list.
		if( gachaID == 0 || m_bFree )
		{
			if( soulList.Count > 0 )
			{
				SoulSpeech.gameObject.SetActive(true);

				string idle = string.Empty;
				int nDialogueGroupID = int.Parse(Data.GetInstance().SOUL_Dic[soulList[0].nSoulID][3]);
				for( int a = 1; a < Data.GetInstance().SOUL_GET_DIALOGUE_Dic.Count + 1; ++a )
				{			
					int i = int.Parse(Data.GetInstance().SOUL_GET_DIALOGUE_Dic[a][0]);
					if( nDialogueGroupID == i )
					{				
						idle = Data.GetInstance().SOUL_GET_DIALOGUE_Dic[a][2];				
					}
				}
				SoulSpeech.InitSpeech( Data.GetString_TOOLTIP( idle ) );
			}
			
		}

		// Shows the first result immediately.
		PopNext();

	}

	void PopNext()
	{
		if( m_itemList != null && m_itemList.Count > 0 )
		{
			SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", gameObject.transform);
			
			ItemScaler.SetActive( true );
			SoulScaler.SetActive( false );			
			
			SoulPartsMark.enabled = false;
			
			// Next is disabled for 0.2 s until SetNextEnabled turns it back on, so a quick double
			// press cannot skip a card.
			NextButton.collider.enabled = false;
			StartCoroutine( SetNextEnabled() );

			int nItemID = m_itemList[m_currentPosition].nItemID;

			int grade = 1;

			// Equipment uses its enchant grade and shows the grade badge, e.g. grade 3 gives
			// soulcard_rank_S03. Costumes and other items keep grade 1 and hide the badge.
			if( Data.GetInstance().ITEM_EQUIP_Dic.ContainsKey( nItemID ) )
			{
				grade = m_itemList[m_currentPosition].nEnchantGrade;

                ItemIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(nItemID, 0, grade, false));
				ItemIcon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(nItemID, 0, grade, true);

			
				ItemGrade.spriteName = "soulcard_rank_S0" + grade.ToString();
				ItemGrade.MakePixelPerfect();
			
				ItemGrade.gameObject.SetActive( true );
				MessageBack.SetActive(true);
				ItemName.text = ItemSharedControl.MakeItemCaption( nItemID, 1 );
			}
			else if (Data.GetInstance().ITEM_COSTUME_Dic.ContainsKey(nItemID))
			{
				List<string> itemCostume = Data.GetInstance().ITEM_COSTUME_Dic[nItemID];
				
				ItemIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + itemCostume[11]);
				ItemIcon.spriteName = itemCostume[12];
				// 코스튬은 등급표시 안함.
				ItemGrade.gameObject.SetActive( false );
				MessageBack.SetActive(false);
				
				// 아이템 이름 Display
				ItemName.text = ItemSharedControl.MakeItemCaption( nItemID, 1 );
			}
			else
			{
				List<string> itemBase = Data.GetInstance().ITEM_BASE_Dic[nItemID];

				ItemIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + itemBase[8]);
				ItemIcon.spriteName = itemBase[9].ToLower();	
				ItemGrade.gameObject.SetActive( false );
				MessageBack.SetActive(false);

				// Only plain items show their stack count in the caption; equipment and costumes
				// pass 1.
				ItemName.text = ItemSharedControl.MakeItemCaption( nItemID, m_itemList[m_currentPosition].nItemCnt );
			}
			
			ItemIcon.MakePixelPerfect();

			if( grade == 0)
				grade = 1;

			ItemSlot.spriteName = string.Format("itemslot02_{0:D2}", grade);

			// 카드 클릭시 상세 정보를 나타내기 위해.
			m_currentItem = m_itemList[m_currentPosition];

			effectGO = ResManager.Instance.Load("Effect/EF_UI_Gacha_Roll") as GameObject;
			effectGO.transform.parent = ItemSlot.transform;
			effectGO.transform.localPosition = Vector3.zero;
			effectGO.transform.localScale = Vector3.one;

			// After the last item the position returns to 0 and the list is dropped, so the next
			// call falls through to the soul list.
			if( ++m_currentPosition >= m_itemList.Count)
			{
				m_currentPosition = 0;
				m_itemList = null;
			}
		}
		else if( m_soulList != null && m_soulList.Count > 0 )
		{
			SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", gameObject.transform);
			
			ItemScaler.SetActive( false );
			SoulScaler.SetActive( true );
			SoulPartsMark.enabled = true;
			
			NextButton.collider.enabled = false;
			StartCoroutine( SetNextEnabled() );
						
			SoulScaler.GetComponentInChildren<SoulCardBtnInfo>().InitSoulCard(0,m_soulList[m_currentPosition],false);
			
			m_currentSoul = m_soulList[m_currentPosition];
			
			effectGO = ResManager.Instance.Load("Effect/EF_UI_Gacha_Roll") as GameObject;
			effectGO.transform.parent = SoulSlot.transform;
			effectGO.transform.localPosition = Vector3.zero;
			effectGO.transform.localScale = Vector3.one;

			// After the last soul the list is dropped, and the next call reaches ClosePopup.
			if( ++m_currentPosition >= m_soulList.Count )
			{
				m_soulList = null;
			}
		}
		else
		{
			ClosePopup();
		}
	}

	IEnumerator SetNextEnabled()
	{	
		yield return new WaitForSeconds(0.2f);
		
		NextButton.collider.enabled = true;
	}
	
	[UsedImplicitly]
	public void OnClickSoulCard()
	{		
		GameObject obj = (GameObject)ResManager.Instance.Load("UI/UI_SoulInfo");
		
		obj.transform.parent = gameObject.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		NGUITools.SetLayer(obj, 13);
		
		obj.GetComponent<SoulInfoControl>().InitSoulInfo(m_currentSoul,true);

		// While the info panel is open, the effect is moved far off screen. CoResurrectEffect
		// recentres it once the yield on GAME.WaitDestroy for the panel returns.
		if (effectGO)
		{
			effectGO.transform.position = new Vector3(10000,10000);
			StartCoroutine(CoResurrectEffect(obj));
		}
	}

	IEnumerator CoResurrectEffect(GameObject go)
	{
		yield return GAME.WaitDestroy(go);

		if (effectGO)
		{
			effectGO.transform.localPosition = Vector3.zero;
		}
	}
	
	[UsedImplicitly]
	void OnClickItemCard(){
		
	}	

	[UsedImplicitly]
	public void OnClickNext()
	{
		PopNext();
	}		

	// Item Resurrect effect confirm.
	[UsedImplicitly]
	public void OnClickEffectConfirm()
	{
		// Lets the owner's shop result continue, if the owner has one, before this popup removes
		// itself.
		ShopGachaResultControl currentProxy = owner.GetComponent<ShopGachaResultControl>();
		if( currentProxy )
		{
			currentProxy.ContinueMakeItem();
		}
		DestroyImmediate( gameObject );
	}

	public void ClosePopup()
	{
		// Clears SoulControl's reference to this popup before it is destroyed.
		SoulControl.GetInstance().GachaResultObject = null;
		
		DestroyImmediate (m_popup);
		m_itemList = null;
		m_soulList = null;
		DestroyImmediate (gameObject);
	}	

	void InitString()
	{
		MessageLabel.text = Data.GetString_UI("STRING_UI_GACHA_RESULT_001");
		NextButtonLabel.text = Data.GetString_UI("STRING_UI_CHALLENGE_CLEARWINDOW_LABEL_010");
	}
}
