/*
 * Fills the lower panel of the elite dungeon screen. InitData looks up a dungeon row in
 * ELITE_DUNGEON_Dic, a list of strings read by fixed column index and parsed with int.Parse. From
 * that row it fills the battle points, play cost, clear times, three class-specific reward slots
 * and three booster buttons. The three SelectBuff handlers toggle a booster, keep a running cash
 * total in buffPrice and report each choice to MissionChecker. InitAllBuffBtn clears that
 * selection. The buff handlers depend on the boostid that InitData sets.
 */
using System.Collections.Generic;
using System.Text;
using CALRERO;
using UnityEngine;


//--------------------------------------------------
// 엘리트던전 하단
//--------------------------------------------------
public class UIEliteDungeonBot : MonoBehaviour
{
    public UILabel StartLabel;
    public UILabel ClearTime2;
    public UILabel ClearTime3;
	public UILabel PlayCost;
    public UILabel[] RewardExplain = new UILabel[3];
    public UILabel RewardTitle;
    public UILabel BattlePoint;
    public UILabel CurrentBattlePnt;
    public UILabel[] ItemTier = new UILabel[3];
    public UILabel[] BuffCost = new UILabel[3];

    public UISprite[] ItemIcon = new UISprite[3];
    public UISprite[] SoulEquipMark = new UISprite[3];
    public UISprite[] ItemGradeBG = new UISprite[3];
    public UISprite[] ItemGradeMark = new UISprite[3];	
    public UISprite[] ItemTierBG = new UISprite[3];
    public UISprite[] BuffSelect = new UISprite[3];
    public UISprite[] BuffTypeIcon = new UISprite[3];

    public UIButton[] BuffBtns = new UIButton[3];
    public Transform ClearTimeTran;

    /// <summary>
    /// Cash total of the boosters currently selected that are not owned and are priced in cash.
    /// Select adds to it, deselect subtracts, and InitAllBuffBtn resets it to 0.
    /// </summary>
    private int buffPrice;
    /// <summary>
    /// BOOSTER_Dic key, read from column 42 of the current dungeon row.
    /// </summary>
    private int boostid;
    private List<string> DungeonData;
    /// <summary>
    /// Becomes true after the first shift of the clear-time group, so later InitData calls do not
    /// move it again.
    /// </summary>
    private bool clearTimeShifted;

    void Start() 
    {
        InitString();
    }

    private void InitString()
    {
        RewardTitle.text = Data.GetString_UI("STRING_UI_ELITEDUNGEON_REWARD_TITLE");
    }

    void InitChangeableText()
    {
        // Integer division by 10, so 12345 shows as 1234. The result is compared with the
        // requirement in column 9.
        int myPoint = GAME.GetInstance().GetComponent<CharStatManager>().GetWarPointByCurChar() / 10;
        // The label turns red when the dungeon's requirement is above the player's value. An equal
        // or lower requirement takes the other color below.
        if( int.Parse(DungeonData[9]) > myPoint)
        {
            CurrentBattlePnt.color = Color.red;
        }
        else if (int.Parse(DungeonData[9]) <= myPoint)
        {
            CurrentBattlePnt.color = new Color(255, 195 / 255f, 0);
        }
        CurrentBattlePnt.text = myPoint.ToString();
        BattlePoint.text = DungeonData[9];
        PlayCost.text = DungeonData[8];
        // Titles come from GetFunctionName, which returns null when the booster row is missing.
        BuffBtns[0].title.text = GetFunctionName(boostid, 0);
        BuffBtns[1].title.text = GetFunctionName(boostid, 1);
        BuffBtns[2].title.text = GetFunctionName(boostid, 2);
        // Must follow the title setup: it fills each button's icon and cost from the same booster
        // row.
        GetFunctionMoney(boostid);
    }

    public void InitData(int ndungeonindex, int ndungeonid)
    {
        if (ndungeonid == 0)
        {
            // An id of 0 falls back to dungeon 1001.
            ndungeonid = 1001;
        }
        DungeonData = Data.GetInstance().ELITE_DUNGEON_Dic[ndungeonid];
        boostid = int.Parse(DungeonData[42]);
        InitChangeableText();
        InitRewardItem();
        ClearTime2.text = GAME.GetInstance().MakeTimeString(int.Parse(DungeonData[12]));
        ClearTime3.text = GAME.GetInstance().MakeTimeString(int.Parse(DungeonData[11]));

        if (!GAME.GetInstance().IsWideScreen && !clearTimeShifted)
        {
            // On non-wide screens the clear-time group shifts 60 units left. This happens only on
            // the first InitData call.
            ClearTimeTran.localPosition = new Vector3(ClearTimeTran.localPosition.x - 60f, ClearTimeTran.localPosition.y);
            clearTimeShifted = true;
        }
	}

    /// <summary>
    /// The booster row holds three triples starting at column 11: item id, price type and price
    /// (columns 11–13, 14–16 and 17–19). When ItemMgr finds the item, the player's owned count and
    /// its mini icon are shown. Otherwise the price icon and the listed price are shown. If boostid
    /// has no row, the method returns and leaves the previous icons and costs in place.
    /// </summary>
    void GetFunctionMoney(int BoostId)
    {
        List<string> BoosterData = null;

        if (Data.GetInstance().BOOSTER_Dic.ContainsKey(BoostId))
        {
            BoosterData = Data.GetInstance().BOOSTER_Dic[BoostId];
        }
        else
        { 
            return;
        }

        for (int i = 0; i < 3; i++)
        {
            // Slot i reads column 11 + 3i; for example, i = 1 reads column 14.
            int itemid = int.Parse(BoosterData[11 + i * 3]);
            Item item = GAME.GetInstance().ItemMgr.GetItemToID(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC,itemid );

            if (item != null)
            {
                BuffTypeIcon[i].spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(itemid, 0 , 1 , true ) + "_mini";
                BuffCost[i].text = string.Format(Data.GetString_UI("STRING_UI_MISSION_INFOWINDOW_LABEL_013"), item.nItemCnt);
            }
            else if (item == null)
            {
                BuffTypeIcon[i].enabled = true;

                int type = 12 + i * 3;
                // A price type other than the two matched here keeps the sprite name already set.
                if (BoosterData[type].Equals("PriceType_PayGold"))
                {
                    BuffTypeIcon[i].spriteName = "icon_coin_gold_mini";
                }
                else if (BoosterData[type].Equals("PriceType_PayCash"))
                {
                    BuffTypeIcon[i].spriteName = "icon_ruby_mini";
                }

                type = 13 + i * 3;
                BuffCost[i].text = BoosterData[type];
            }
        }
    }

    /// <summary>
    /// Naming keys sit in columns 2, 5 and 8, and the number formatted into each sits in columns 4,
    /// 7 and 10. For example, Functionindex 1 reads columns 5 and 7.
    /// </summary>
    string GetFunctionName(int BoostId, int Functionindex)
    {
        List<string> BoosterData = null;

        if (Data.GetInstance().BOOSTER_Dic.ContainsKey(BoostId))
        {
            BoosterData = Data.GetInstance().BOOSTER_Dic[BoostId];
        }

        if (BoosterData != null)
        {
            string title = Data.GetString_NAMING(BoosterData[2 + Functionindex * 3]);
            return string.Format(title, int.Parse(BoosterData[4 + Functionindex * 3]));
        }

        return null;
    }

    /// <summary>
    /// Loads the icon atlas under the "Atlas/" path, then sets the sprite. The atlas and sprite
    /// lookups use the grade as passed in. Grade 0 is raised to 1 afterwards, and only that
    /// adjusted value feeds the background, the rank mark and the tooltip.
    /// </summary>
    void SetRewardItem(int _nIndex, int _nItemID, int _nItemGrade) 
	{
        List<string> iteminfo = Data.GetInstance().ITEM_BASE_Dic[_nItemID];

        StringBuilder SB = new StringBuilder();
        
		SB.Append("Atlas/").Append(GAME.GetInstance().ItemMgr.GetItemIcon(_nItemID, 0, _nItemGrade, false));
		ItemIcon[_nIndex].atlas = ResManager.Instance.LoadAtlas(SB.ToString());
        ItemIcon[_nIndex].spriteName =GAME.GetInstance().ItemMgr.GetItemIcon(_nItemID, 0, _nItemGrade, true);
		
        if (_nItemGrade == 0)
        { 
            _nItemGrade = 1;
        }

        SB.Remove(0, SB.Length);
        SB.Append("itemslot02_0").Append(_nItemGrade);
        ItemGradeBG[_nIndex].spriteName = SB.ToString();

		//장착중인 소울카드 체크
        SoulEquipMark[_nIndex].enabled = false;

        // Equipment shows a tier label, a tier background and a rank mark. The label is colored by
        // GetTierColor(TierIndex - 1) and closed with the NGUI "[-]" color tag.
        if ( Data.GetInstance().ITEM_BASE_Dic[_nItemID][2].Equals("ItemClass_Equip"))
        {
            int TierIndex = GAME.GetInstance().ItemMgr.GetTierByItemID( _nItemID );
            ItemGradeMark[_nIndex].enabled = true;
            ItemTierBG[_nIndex].enabled = true;
            ItemTier[_nIndex].enabled = true;
            SB.Remove(0, SB.Length);
            SB.Append(GAME.GetInstance().ItemMgr.GetTierColor( TierIndex - 1 ));
            SB.Append("T").Append(TierIndex).Append("[-]");
            ItemTier[_nIndex].text = SB.ToString();
            SB.Remove(0, SB.Length);
            SB.Append("item_tier0").Append(TierIndex);
            ItemTierBG[_nIndex].spriteName = SB.ToString();
            ItemTierBG[_nIndex].MakePixelPerfect();
            SB.Remove(0, SB.Length);
            SB.Append("soulcard_rank_S0").Append(_nItemGrade);
            ItemGradeMark[_nIndex].spriteName = SB.ToString();
            ItemGradeMark[_nIndex].MakePixelPerfect();
        }
        else
        {
            // Non-equipment hides the tier widgets and lets SoulMgr set the soul mark. A
            // Soul_Equip item takes its tooltip grade from SOUL_EQUIP_Dic column 1, and a
            // Soul_Parts item moves its icon down to y = -18.
            ItemGradeMark[_nIndex].enabled = false;
            ItemTierBG[_nIndex].enabled = false;
            ItemTier[_nIndex].enabled = false;
           GAME.GetInstance().SoulMgr.SetSoulEquipMark(_nItemID, ItemIcon[_nIndex], SoulEquipMark[_nIndex], true);
            if (iteminfo[2].Equals("Soul_Equip"))
            {
               _nItemGrade = int.Parse(Data.GetInstance().SOUL_EQUIP_Dic[_nItemID][1]);
            }
            else if (iteminfo[2].Equals("Soul_Parts"))
            {
                ItemIcon[_nIndex].transform.localPosition = new Vector3(0, -18);
            }
		}

		// The tooltip receives the grade after any adjustment above.
		ItemGradeBG[_nIndex].GetComponent<ItemTooltipTouch>().InitTooltipTouch(_nItemID, _nItemGrade);
	}

	void InitRewardItem() 
	{
        List<string> iteminfo = null;
        int ItemId = 0;
        int ItemGrade = 0;
        // Class type converted to a zero-based offset.
        int CharClass = GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1;


        // Each slot stores an id/grade pair per class: slot 0 starts at column 17, slot 1 at 23,
        // slot 2 at 29. For example, class type 2 reads columns 19/20, 25/26 and 31/32.
        ItemId = int.Parse(DungeonData[17 + CharClass * 2]);
        ItemGrade = int.Parse(DungeonData[18 + CharClass * 2]);
        iteminfo = Data.GetInstance().ITEM_BASE_Dic[ItemId];
        RewardExplain[0].text = Data.GetString_NAMING(iteminfo[0]);
        SetRewardItem(0, ItemId, ItemGrade);

        ItemId = int.Parse(DungeonData[23 + CharClass * 2]);
        ItemGrade = int.Parse(DungeonData[24 + CharClass * 2]);
        iteminfo = Data.GetInstance().ITEM_BASE_Dic[ItemId];
        RewardExplain[1].text = Data.GetString_NAMING(iteminfo[0]);
        SetRewardItem(1, ItemId, ItemGrade);

        ItemId = int.Parse(DungeonData[29 + CharClass * 2]);
        ItemGrade = int.Parse(DungeonData[30 + CharClass * 2]);
        iteminfo = Data.GetInstance().ITEM_BASE_Dic[ItemId];
        RewardExplain[2].text = Data.GetString_NAMING(iteminfo[0]);
        SetRewardItem(2, ItemId, ItemGrade);
    }

    /// <summary>
    /// Hides every selection mark, sets buffPrice back to 0, and tells MissionChecker to clear its
    /// booster choices.
    /// </summary>
    public void InitAllBuffBtn()
    {
        BuffSelect[0].enabled = false;
        BuffBtns[0].enabled = true;
        BuffSelect[1].enabled = false;
        BuffBtns[1].enabled = true;
        BuffSelect[2].enabled = false;
        BuffBtns[2].enabled = true;
        buffPrice = 0;

        GAME.GetInstance().GetComponent<MissionChecker>().FunctionBtnClear();
    }

    /// <summary>
    /// Toggles booster slot 0. The row must exist, otherwise nothing changes. On select, the cash
    /// check runs first, then the price is added and MissionChecker gets the key from column 3 with
    /// the value from column 4. On deselect, the same key is reported with 0.
    /// </summary>
    public void SelectBuff1()
    {
        List<string> BoosterData = null;

        if (Data.GetInstance().BOOSTER_Dic.ContainsKey(boostid))
        {
            BoosterData = Data.GetInstance().BOOSTER_Dic[boostid];
        }
        else
        { 
            return;
        }
        int itemid = int.Parse(BoosterData[11]);
        Item item = GAME.GetInstance().ItemMgr.GetItemToID(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, itemid);

        if (!BuffSelect[0].enabled)
        {
            // The cash check only applies when the boost item is not owned and is priced in cash.
            // It compares the sum of boosts already picked plus this one, e.g. 30 + 50 against 70
            // cash refuses.
            if (buffPrice + int.Parse(BoosterData[13]) > GAME.GetInstance().accountInfo.nCash && item == null && BoosterData[12].Equals("PriceType_PayCash"))
            {
                HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().gameObject.transform, Data.GetString_MSG("STRING_MSG_LOBBY_003"), UI_ID.SHOP_RUBY);
                return;
            }
            // Only unowned, cash-priced boosters count toward buffPrice. The amount comes from
            // BuffCost[0].text, which GetFunctionMoney set to column 13 for such items.
            if (item == null && BoosterData[12].Equals("PriceType_PayCash"))
                buffPrice += int.Parse(BuffCost[0].text);
            BuffSelect[0].enabled = true;
            BuffBtns[0].tweenTarget.GetComponent<UISprite>().spriteName = "btn_buff_down";
            BuffBtns[0].normalSprite = "btn_buff_down";
            BuffBtns[0].hoverSprite = "btn_buff_down";
            GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(BoosterData[3], int.Parse(BoosterData[4]), 0, false);
        }
        else
        {
            if (item == null && BoosterData[12].Equals("PriceType_PayCash"))
                buffPrice -= int.Parse(BuffCost[0].text);
            BuffSelect[0].enabled = false;
            BuffBtns[0].tweenTarget.GetComponent<UISprite>().spriteName = "btn_buff";
            BuffBtns[0].normalSprite = "btn_buff";
            BuffBtns[0].hoverSprite = "btn_buff";
            GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(BoosterData[3], 0, 0, false);
        }
    }

    /// <summary>
    /// Same toggle as SelectBuff1 for slot 1, using item id column 14, price type column 15 and
    /// price column 16. MissionChecker gets the key from column 6 and the value from column 7.
    /// </summary>
    public void SelectBuff2()
    {
        List<string> BoosterData = null;

        if (Data.GetInstance().BOOSTER_Dic.ContainsKey(boostid))
        {
            BoosterData = Data.GetInstance().BOOSTER_Dic[boostid];
        }
        else
        {
            return;
        }
        int itemid = int.Parse(BoosterData[14]);
        Item item = GAME.GetInstance().ItemMgr.GetItemToID(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, itemid);

        if (!BuffSelect[1].enabled)
        {
            // Refuses when the total already picked plus this price exceeds the account's cash,
            // for unowned cash-priced boosters only.
            if (buffPrice + int.Parse(BoosterData[16]) > GAME.GetInstance().accountInfo.nCash && item == null && BoosterData[15].Equals("PriceType_PayCash"))
            {
                HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().gameObject.transform, Data.GetString_MSG("STRING_MSG_LOBBY_003"), UI_ID.SHOP_RUBY);
                return;
            }
            if (item == null && BoosterData[15].Equals("PriceType_PayCash"))
                buffPrice += int.Parse(BuffCost[1].text);
            BuffSelect[1].enabled = true;
            BuffBtns[1].tweenTarget.GetComponent<UISprite>().spriteName = "btn_buff_down";
            BuffBtns[1].normalSprite = "btn_buff_down";
            BuffBtns[1].hoverSprite = "btn_buff_down";
            GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(BoosterData[6], int.Parse(BoosterData[7]), 1, false);
        }
        else
        {
            if (item == null && BoosterData[15].Equals("PriceType_PayCash"))
                buffPrice -= int.Parse(BuffCost[1].text);
            BuffSelect[1].enabled = false;
            BuffBtns[1].tweenTarget.GetComponent<UISprite>().spriteName = "btn_buff";
            BuffBtns[1].normalSprite = "btn_buff";
            BuffBtns[1].hoverSprite = "btn_buff";
            GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(BoosterData[6], 0, 1, false);
        }
    }

    /// <summary>
    /// Same toggle for slot 2, using columns 17–19 for item, price type and price. MissionChecker
    /// gets the key from column 9 and the value from column 10.
    /// </summary>
    public void SelectBuff3()
    {
        List<string> BoosterData = null;

        if (Data.GetInstance().BOOSTER_Dic.ContainsKey(boostid))
        {
            BoosterData = Data.GetInstance().BOOSTER_Dic[boostid];
        }
        else
        { 
            return;
        }
        int itemid = int.Parse(BoosterData[17]);
        Item item = GAME.GetInstance().ItemMgr.GetItemToID(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, itemid);

        if (!BuffSelect[2].enabled)
        {
            if (buffPrice + int.Parse(BoosterData[19]) > GAME.GetInstance().accountInfo.nCash && item == null && BoosterData[18].Equals("PriceType_PayCash"))
            {
                HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().gameObject.transform, Data.GetString_MSG("STRING_MSG_LOBBY_003"), UI_ID.SHOP_RUBY);
                return;
            }
            if (item == null && BoosterData[18].Equals("PriceType_PayCash"))
                buffPrice += int.Parse(BuffCost[2].text);
            BuffSelect[2].enabled = true;
            BuffBtns[2].tweenTarget.GetComponent<UISprite>().spriteName = "btn_buff_down";
            BuffBtns[2].normalSprite = "btn_buff_down";
            BuffBtns[2].hoverSprite = "btn_buff_down";
            GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(BoosterData[9], int.Parse(BoosterData[10]), 2, false);
        }
        else
        {
            if (item == null && BoosterData[18].Equals("PriceType_PayCash"))
                buffPrice -= int.Parse(BuffCost[2].text);
            BuffSelect[2].enabled = false;
            BuffBtns[2].tweenTarget.GetComponent<UISprite>().spriteName = "btn_buff";
            BuffBtns[2].normalSprite = "btn_buff";
            BuffBtns[2].hoverSprite = "btn_buff";
            GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(BoosterData[9], 0, 2, false);
        }
    }
}
