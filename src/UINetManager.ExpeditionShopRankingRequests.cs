/*
 * Sends requests to the game server and names the handler for each reply. Every public method
 * follows the same steps: it may show a waiting visual, builds a JSONObject with the ids and an
 * "op" string, and passes a WebRequest with a URL constant, a handler and that body to
 * HttpManager.send2. Several URL constants carry many actions, so within one URL only the op value
 * separates them. Some methods first write shared state that later code can read, such as PvpType,
 * RefreshRankList, RankRewardIndex, playSubMode and the LOM target ids. No method here reads a
 * reply, closes the indicator or returns anything; each one ends once send2 has been called.
 */
using UnityEngine;

using CALRERO;
using System;
using UnityEngine.UI;


public partial class UINetManager : MonoBehaviour
{
    #region[계정관련]

    /// <summary>
    /// Posts the three cids as cid1, cid2 and cid3 in argument order under the account URL, and
    /// ReceiveChangeCharacter gets the reply. The indicator opens before the body is built, so it
    /// shows even if building the request throws.
    /// </summary>
    public void OnReqCharacterGroupChange(long aid, long cid1, long cid2, long cid3)
    {
		GAME.GetInstance().OpenIndicator();

        JSONObject param = JSONObject.CreateObject().Put("aid", aid).Put("cid1", cid1).Put("cid2", cid2).Put("cid3", cid3)
                                                    .Put("op", "change_character_group");

        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_ACCOUNT,
            handler = ReceiveChangeCharacter,
            param = param
        });
    }

    #endregion

    #region [아이템관련]

    /// <summary>
    /// Asks for the inventory of one aid/cid pair with op getinven; the whole reply goes to
    /// ReceiveItemInfo.
    /// </summary>
    public void OnRequestItemInfo(long aID, long cID)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_ITEM,
            handler = ReceiveItemInfo,
            param = JSONObject.CreateObject().Put("aid", aID).Put("cid", cID).Put("op", "getinven")
        });
    }

    /// <summary>
    /// iitemCount goes out unchanged as makecount, with no range check here, so zero or negative
    /// counts reach the server as given; itemID goes under itemid.
    /// </summary>
    public void OnRequestMakeItem(long aID, long cID, int itemID, int iitemCount)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_ITEM,
            handler = ReceiveMakeItem,
            param = JSONObject.CreateObject().Put("aid", aID).Put("cid", cID).Put("itemid", itemID).Put("makecount", iitemCount).Put("op", "makeitem")
        });
    }

    /// <summary>
    /// The ItemID argument goes out under the key itemseq, not itemid as in OnRequestMakeItem, so a
    /// caller passing a value into this method is filling itemseq whatever the parameter is named.
    /// </summary>
    public void OnRequestEquipItem(long aID, long cID, int ItemID)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_ITEM,
            handler = ReceiveEquipItem,
            param = JSONObject.CreateObject().Put("aid", aID).Put("cid", cID).Put("itemseq", ItemID).Put("op", "equipitem")
        });
    }

    #endregion

    #region[골드원정대]

    /// <summary>
    /// playSubMode is set to EXPEDITION_DUNGEON before anything is sent, so the sub mode has
    /// already changed even if the request later fails. With bNeedIndicator true the indicator
    /// opens; with the default false the MATCH_WAIT battle popup opens instead, so one of the two
    /// waiting visuals is shown, never both.
    /// </summary>
    public void OnReqGoldExpedition_lobby(long aid, long cid, bool bNeedIndicator = false)
    {
        GAME.GetInstance().playSubMode = PLAY_SUB_MODE.EXPEDITION_DUNGEON;

        if (bNeedIndicator)
            GAME.GetInstance().OpenIndicator();
        else
            OpenBattlePopup(BATTLE_POPUP.MATCH_WAIT);

        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.GOLD_EXPEDITION,
            handler = ReceiveGoldExpedition_lobby,
            param = JSONObject.CreateObject().Put("aid", aid).Put("cid", cid)
                                            .Put("op", "lobby")
        });
    }

    public void OnReqGoldExpedition_SetGroup(long aid, long cid1, long cid2,long cid3)
    {
        GAME.GetInstance().OpenIndicator();

        // cid4 is always sent as 0, so this request can fill at most three group slots whatever
        // the caller holds.
        JSONObject param = JSONObject.CreateObject().Put("aid", aid).Put("cid1", cid1).Put("cid2", cid2).Put("cid3", cid3).Put("cid4", 0).Put("op", "set_ge_group");


        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.GOLD_EXPEDITION,
            handler = ReceiveGoldExpedition_SetGroup,
            param = param
        });
    }

    /// <summary>
    /// worldid, stageid and dungeonid are always in the body, so a call that omits them sends 0 for
    /// each: OnRequestPveCountReset(a, c, 2) posts pve_type 2, worldid 0, stageid 0, dungeonid 0.
    /// The WordID parameter is the one that fills worldid.
    /// </summary>
    public void OnRequestPveCountReset(long aID, long cID, int PveType , int WordID = 0, int StageID = 0, int DungeonID = 0)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_SCENARIO,
            handler = ReceiveResetCount,
            param = JSONObject.CreateObject().Put("aid", aID).Put("cid", cID).Put("pve_type", PveType).Put("worldid", WordID).Put("stageid", StageID).Put("dungeonid", DungeonID).Put("op", "pve_count_reset")
        });
    }

    public void RequestRankReward(long aID, long cID, int worldID, int rewardDiv)
    {
        GAME.GetInstance().OpenIndicator();
        // RankRewardIndex is written before the request goes out, so the shared MissionControl
        // instance already holds rewardDiv when the reply comes back. A second call made before
        // the first reply arrives replaces it, and both replies then see the later value.
        MissionControl.GetInstance().RankRewardIndex = rewardDiv;
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_SCENARIO,
            handler = ReceiveRankReward,
            param = JSONObject.CreateObject().Put("aid", aID).Put("cid", cID).Put("worldid", worldID).Put("rewarddiv", rewardDiv).Put("op", "mission_rank_reward")
        });
    }
    
    /// <summary>
    /// Only aid is sent, with no cid, so the registerlist reply covers the whole account rather
    /// than one character.
    /// </summary>
    public void OnReqGoldExpedition_Guild_MyList(long aID)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.GOLD_EXPEDITION,
            handler = ReceiveGoldExpedition_Guild_Mylist,
            param = JSONObject.CreateObject().Put("aid", aID)
                                            .Put("op", "registerlist")
        });
    }

    /// <summary>
    /// Registers the character named by cid under op mercenaryregister; the reply goes to
    /// ReceiveGoldExpedition_Guild_Reg.
    /// </summary>
    public void OnReqGoldExpedition_Guild_RegChar(long aID, long cid)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.GOLD_EXPEDITION,
            handler = ReceiveGoldExpedition_Guild_Reg,
            param = JSONObject.CreateObject().Put("aid", aID).Put("cid", cid)
                                             .Put("op", "mercenaryregister")
        });
    }

    /// <summary>
    /// Like the register list, this body holds only aid and the op, here mercenarylist, with
    /// ReceiveGoldExpedition_Guild_MercenaryList as the handler.
    /// </summary>
    public void OnReqGoldExpedition_Guild_MecenaryList(long aID)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.GOLD_EXPEDITION,
            handler = ReceiveGoldExpedition_Guild_MercenaryList,
            param = JSONObject.CreateObject().Put("aid", aID)
                                             .Put("op", "mercenarylist")
        });
    }

    /// <summary>
    /// The caller's own aid is the only own id sent; the three target values map to mercenary_gid,
    /// mercenary_cid and mercenary_aid. The parameter order is guildid, targetcID, targetaID, so
    /// swapping the last two at a call site posts the ids under the wrong keys without any error.
    /// </summary>
    public void OnReqGoldExpedition_Guild_Hire(long aID, long guildid, long targetcID, long targetaID)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.GOLD_EXPEDITION,
            handler = ReceiveGoldExpedition_Guild_Hire,
            param = JSONObject.CreateObject().Put("aid", aID)
                                             .Put("mercenary_gid", guildid)
                                             .Put("mercenary_cid", targetcID)
                                             .Put("mercenary_aid", targetaID)
                                             .Put("op", "mercenaryemploy")
        });
    }

    /// <summary>
    /// Sends aid and cid with op mercenarycall; the reply goes to
    /// ReceiveGoldExpedition_Guild_Income.
    /// </summary>
    public void OnReqGoldExpedition_Guild_Income(long aID, long cid)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.GOLD_EXPEDITION,
            handler = ReceiveGoldExpedition_Guild_Income,
            param = JSONObject.CreateObject().Put("aid", aID).Put("cid", cid)
                                            .Put("op", "mercenarycall")
        });
    }

    /// <summary>
    /// stageid goes under the key stage, next to aid and cid, with op stage.
    /// </summary>
    public void OnReqGoldExpedition_Stage(long aID, long cid, int stageid)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.GOLD_EXPEDITION,
            handler = ReceiveGoldExpedition_Stage,
            param = JSONObject.CreateObject().Put("aid", aID)
                                            .Put("stage", stageid)
                                            .Put("cid", cid)
                                            .Put("op", "stage")
        });
    }

    // 원정 시작
    public void OnReqGoldExpedition_Start(long aID, int Expeditionid, long cid, int boost1, int boost2, int boost3)
    {
        // Expeditionid goes under the same stage key used by OnReqGoldExpedition_Stage, and boost1
        // to boost3 are sent as given with op playstart. OnReqGoldExpedition_Result later posts
        // the same key set plus the battle data.
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.GOLD_EXPEDITION,
            handler = ReceiveGoldExpedition_Start,
            param = JSONObject.CreateObject().Put("aid", aID)
                                            .Put("stage", Expeditionid)
                                            .Put("cid", cid)
                                            .Put("boost1", boost1)
                                            .Put("boost2", boost2)
                                            .Put("boost3", boost3)
                                            .Put("op", "playstart")
        });
    }

    /// <summary>
    /// Unlike the start request, this opens neither the indicator nor a popup before sending.
    /// myinfo, enemyinfo and Dmg are nested as JSON objects under mycharinfo, enemycharinfo and
    /// maxdmg, and stage and boost keys repeat the layout of the start request.
    /// </summary>
    public void OnReqGoldExpedition_Result(long aID, long cID, int stageid, JSONObject myinfo, JSONObject enemyinfo, int boost1, int boost2, int boost3, JSONObject Dmg)
    {
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.GOLD_EXPEDITION,
            handler = ReceiveGoldExpedition_Result,
            param = JSONObject.CreateObject().Put("aid", aID)
                                            .Put("stage", stageid)
                                            .Put("cid", cID)
                                            .Put("boost1", boost1)
                                            .Put("boost2", boost2)
                                            .Put("boost3", boost3)
                                            .Put("mycharinfo", myinfo)
                                            .Put("enemycharinfo", enemyinfo)
                                            .Put("op", "playresult")
                                            .Put("maxdmg", Dmg)
        });
    }

    public void OnReqGoldExpedition_Reset(long aID)
    {
        // The MATCH_WAIT popup is the waiting visual here, the same one the lobby request shows by
        // default, instead of the indicator.
        OpenBattlePopup(BATTLE_POPUP.MATCH_WAIT);
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.GOLD_EXPEDITION,
            handler = ReceiveGoldExpedition_Reset,
            param = JSONObject.CreateObject().Put("aid", aID)
                                           .Put("op", "resetge")
        });
    }

    #endregion

    #region[상점 & 잡화상점]

    /// <summary>
    /// The shop type goes out as its integer enum value, so renumbering SHOP_TYPE changes which
    /// shop the server resets.
    /// </summary>
    public void OnRequestShopBuyCountReset(long aID, SHOP_TYPE Shoptype)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_SHOP,
            handler = ReceiveCommonShopReset,
            param = JSONObject.CreateObject().Put("aid", aID)
                                           .Put("shoptype", (int)Shoptype)
                                            .Put("op", "shop_buy_count_reset")
        });
    }

	/// <summary>
	/// Sends aid and chatchannel with op activecheck to its own URL, without opening the indicator
	/// and without setting the background flag.
	/// </summary>
	public void RequestBossRaidActiveCheck( long aid, int chatchannel )
	{
		HttpManager.GetInstance().send2( new WebRequest
		{
			url = HTTP.URL.RAID_ACTIVE_CHECK,
			handler = RespondBossRaidActiveCheck,
			param = JSONObject.CreateObject()
				.Put( "op", "activecheck" )
				.Put( "aid", aid )
				.Put("chatchannel", chatchannel)
		} );
	}

	/// <summary>
	/// The caller supplies the handler, so one shop_list request can feed different screens. It
	/// also sends billingtype as an integer, which OnRequestCommonShopList leaves out.
	/// </summary>
	public void RequestShopList( HttpManager.WebHandler handler, long aid, SHOP_TYPE shoptype, eBillingType billingtype )
	{
		GAME.GetInstance().OpenIndicator();
		HttpManager.GetInstance().send2( new WebRequest
		{
			url = HTTP.URL.REQUEST_SHOP,
			handler = handler,
			param = JSONObject.CreateObject()
				.Put( "op", "shop_list" )
				.Put( "aid", aid )
				.Put( "shoptype", (int)shoptype )
				.Put( "billingtype", (int)billingtype ),
		} );
	}

	public void RequestDrawGacha( long aid, long cid, GACHA_TYPE gacha_type, bool freeGacha )
	{
		GAME.GetInstance().OpenIndicator();
		// The free ops apply only to the two named gacha types: freeGacha true with
		// TreasureRateType_Normal_1 gives free_gacha, true with TreasureRateType_Special_1 gives
		// free_premium_gacha, and true with any other type, or any call with freeGacha false,
		// falls through to draw_gacha.
		string op = (freeGacha && gacha_type == GACHA_TYPE.TreasureRateType_Normal_1) ? "free_gacha"
				  : (freeGacha && gacha_type == GACHA_TYPE.TreasureRateType_Special_1) ? "free_premium_gacha"
				  : "draw_gacha";
		HttpManager.GetInstance().send2( new WebRequest
		{
			url = HTTP.URL.REQUEST_SHOP,
			handler = RespondDrawGacha,
			param = JSONObject.CreateObject()
				.Put( "op", op )
				.Put( "aid", aid )
				.Put( "cid", cid )
				.Put( "gacha_type", (int)gacha_type ),
		} );
	}

    /// <summary>
    /// Same op and URL as RequestShopList, but with the handler fixed to ReceiveCommonShopList and
    /// no billingtype key.
    /// </summary>
    public void OnRequestCommonShopList(long aID, SHOP_TYPE iShopType)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_SHOP,
            handler = ReceiveCommonShopList,
            param = JSONObject.CreateObject().Put("aid", aID)
                                            .Put("shoptype", (int)iShopType)
                                            .Put("op", "shop_list")
        });
    }

    /// <summary>
    /// Builds the same body as RequestBuyShopItem with op buy_shop_item, but the reply always goes
    /// to ReceiveCommonShopBuy instead of a handler the caller picks.
    /// </summary>
    public void OnRequestCommonShopBuy(long aID, long cID, int itemID, int count, SHOP_TYPE iShopType)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_SHOP,
            handler = ReceiveCommonShopBuy,
            param = JSONObject.CreateObject().Put("aid", aID).Put("cid", cID)
                                             .Put("shop_item_id", itemID)
                                             .Put("buy_count", count)
                                             .Put("shoptype", (int)iShopType)
                                             .Put("op", "buy_shop_item")
        });
    }

    #endregion

    #region[신고 & 차단]
    /// <summary>
    /// The list, add and remove requests share this URL and the ReceiveChatBlock handler, so that
    /// one handler receives all three kinds of reply; the requests differ only in op and in whether
    /// ignore_aid is present.
    /// </summary>
    public void RequestChatBlockList(long aID)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.CHAT_BLOCK_LIST,
            handler = ReceiveChatBlock,
            param = JSONObject.CreateObject().Put("aid", aID)
                                             .Put("op", "chat_ignore_list")
        });
    }

    /// <summary>
    /// TargetaID goes under ignore_aid with op chat_ignore_add.
    /// </summary>
    public void RequestChatBlockAdd(long aID, long TargetaID)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.CHAT_BLOCK_LIST,
            handler = ReceiveChatBlock,
            param = JSONObject.CreateObject().Put("aid", aID).Put("ignore_aid",TargetaID)
                                             .Put("op", "chat_ignore_add")
        });
    }

    /// <summary>
    /// Mirrors the add request, using op chat_ignore_remove for the same ignore_aid key.
    /// </summary>
    public void RequestChatBlockDelete(long aID, long TargetaID)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.CHAT_BLOCK_LIST,
            handler = ReceiveChatBlock,
            param = JSONObject.CreateObject().Put("aid", aID).Put("ignore_aid",  TargetaID)
                                             .Put("op", "chat_ignore_remove")
        });
    }
    #endregion

    #region[랭킹]
    /// <summary>
    /// Asks for rankCount entries starting at rankPos. PvpType and RefreshRankList are members
    /// shared by every ranking request here, so the most recent call's values are the ones in place
    /// when any ranking reply is handled.
    /// </summary>
    public void RequestPvpRanking(long aID, int rankPos, int rankCount, PVP_TYPE eType, bool bRefreshList = false)
    {
        GAME.GetInstance().OpenIndicator();

        PvpType = eType;
        RefreshRankList = bRefreshList;

        HttpManager.WebHandler handler = null;

        // The handler follows the type just stored: MATCH_1VS1 routes to ReceiveOneOnOne and
        // MATCH_FREE to ReceiveFreeBattle.
        if (PvpType == PVP_TYPE.MATCH_1VS1)
            handler = ReceiveOneOnOne;
        else if (PvpType == PVP_TYPE.MATCH_FREE)
            handler = ReceiveFreeBattle;

        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_PVP,
            handler = handler,
            param = JSONObject.CreateObject().Put("aid", aID).Put("rank_pos", rankPos).Put("rank_count", rankCount)
                                                              .Put("pvp_type", (int)eType)
                                                              .Put("op", "pvp_rank")
        });
    }

	/// <summary>
	/// Unlike RequestPvpRanking, the handler here is ReceiveFreeBattle for every eType: a
	/// MATCH_1VS1 last-week request still goes to ReceiveFreeBattle. The op is pvp_rank_lastweek.
	/// </summary>
	public void RequestPvpLastRanking( long aID, int rankPos, int rankCount, PVP_TYPE eType, bool bRefreshList = false )
	{
		GAME.GetInstance().OpenIndicator();
		PvpType = eType;
		RefreshRankList = bRefreshList;
		HttpManager.GetInstance().send2( new WebRequest
		{
			url = HTTP.URL.REQUEST_PVP,
			handler = ReceiveFreeBattle,
			param = JSONObject.CreateObject().Put( "aid", aID ).Put( "rank_pos", rankPos ).Put( "rank_count", rankCount )
															  .Put( "pvp_type", (int)eType )
															  .Put( "op", "pvp_rank_lastweek" )
		} );
	}

    /// <summary>
    /// eType goes under rank_type rather than pvp_type, and there is no rank_pos, so this request
    /// has no paging offset. gid and guild_name are always sent, as 0 and an empty string when the
    /// caller leaves them out.
    /// </summary>
    public void RequestGuildRanking(long aID, int rankCount, PVP_TYPE eType, long gID = 0, string guildName = "", bool bRefreshList = false)
    {
        GAME.GetInstance().OpenIndicator();

        PvpType = eType;
        RefreshRankList = bRefreshList;

        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_PVP,
            handler = ReceiveGuildRanking,
            param = JSONObject.CreateObject().Put("aid", aID).Put("rank_count", rankCount)
                                                              .Put("rank_type", (int)eType)
                                                              .Put("gid", gID)
                                                              .Put("guild_name", guildName)
                                                              .Put("op", "guild_rank")
        });
    }

    /// <summary>
    /// Same body layout as RequestGuildRanking, but with op guildwarpvp_rank and
    /// ReceiveGuildWarRanking as the handler.
    /// </summary>
    public void RequestGuildWarRanking(long aID, int rankCount, PVP_TYPE eType, long gID = 0, string guildName = "", bool bRefreshList = false)
    {
        GAME.GetInstance().OpenIndicator();

        PvpType = eType;
        RefreshRankList = bRefreshList;

        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_PVP,
            handler = ReceiveGuildWarRanking,
            param = JSONObject.CreateObject().Put("aid", aID).Put("rank_count", rankCount)
                                                              .Put("rank_type", (int)eType)
                                                              .Put("gid", gID)
                                                              .Put("guild_name", guildName)
                                                              .Put("op", "guildwarpvp_rank")
        });
    }

	/// <summary>
	/// This request and RequestGuildWarRanking use the same handler and body and differ only in op,
	/// so the handler gets both current and last-week guild war ranks.
	/// </summary>
	public void RequestGuildWarLastRanking( long aID, int rankCount, PVP_TYPE eType, long gID = 0, string guildName = "", bool bRefreshList = false )
	{
		GAME.GetInstance().OpenIndicator();

		PvpType = eType;
		RefreshRankList = bRefreshList;

		HttpManager.GetInstance().send2( new WebRequest
		{
			url = HTTP.URL.REQUEST_PVP,
			handler = ReceiveGuildWarRanking,
			param = JSONObject.CreateObject().Put( "aid", aID ).Put( "rank_count", rankCount )
															  .Put( "rank_type", (int)eType )
															  .Put( "gid", gID )
															  .Put( "guild_name", guildName )
															  .Put( "op", "guildwarpvp_rank_lastweek" )
		} );
	}

    public void RequestCharacterRank(long aID, long cID, PVP_TYPE eType)
    {
        GAME.GetInstance().OpenIndicator();

        // Only PvpType is updated here; RefreshRankList keeps whatever value the previous ranking
        // request stored.
        PvpType = eType;

        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_PVP,
            handler = ReceiveRankList,
            param = JSONObject.CreateObject().Put("aid", aID).Put("cid", cID)
                                                              .Put("rank_type", (int)eType)
                                                              .Put("op", "character_rank")
        });
    }

    #endregion

    public void RequestLOMStart(long aID, long targetaID, int useruby)
    {
        GAME.GetInstance().OpenIndicator();

        // The selected character's nCID is copied into missionChecker before the request goes out,
        // so it is already set when the reply arrives.
        GAME.GetInstance().missionChecker.EngageCID = GAME.GetInstance().getSelectedCharacterInfo().nCID;

        // isnpc is 1 when ExpeditionMgr's bNeedShowVisit is false and 0 when it is true; useruby
        // is sent unchanged under rubytry.
        int isnpc = 0;
        if (!ExpeditionMgr.GetInstance().bNeedShowVisit)
            isnpc = 1;

        // The target aid is stored on the MissionChecker component found on the GAME object, next
        // to EngageCID, before send2 runs.
        GAME.GetInstance().GetComponent<MissionChecker>().LOMTargetAID = targetaID;
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_OVERLOAD,
            handler = ReceiveLOMStart,
            param = JSONObject.CreateObject().Put("aid", aID).Put("target", targetaID)
                                             .Put("isnpc", isnpc)
                                             .Put("rubytry", useruby)
                                            .Put("op", "get_targetinfo")
        });
    }

	/// <summary>
	/// bIndicator sets two things at once: true opens the indicator and sends a foreground request,
	/// and false skips the indicator and sets background to true. A null handler falls back to
	/// ReceiveCheckRefresh. billing_type is always DMM, whatever the caller.
	/// </summary>
	public void OnRequestRefreshNewFlag( long aID, int chatchannel, int noticetime, int loginTime, bool bIndicator = true, HttpManager.WebHandler handler = null )
	{
		if ( bIndicator )
			GAME.GetInstance().OpenIndicator();

		HttpManager.GetInstance().send2( new WebRequest
		{
			url = HTTP.URL.REQUEST_BACKGROUND,
			handler = (null != handler) ? handler : ReceiveCheckRefresh,
			background = !bIndicator,
			param = JSONObject.CreateObject().Put( "aid", aID ).Put( "chatchannel", (0 == chatchannel) ? 1 : chatchannel )
															 .Put( "noticetime", noticetime )
															 .Put( "logintime", loginTime )
															.Put( "billing_type", (int)eBillingType.DMM )
															.Put( "op", "check_refresh" )
		} );
	}

	/// <summary>
	/// Opens no indicator and leaves the background flag unset; login_count is posted with op
	/// check_day_count.
	/// </summary>
	public void RequestRefreshDate( long aID, int _loginCount )
    {
        // m_bRefreshModeInfo is set to true only while playMode is HOME. In any other mode it is
        // left as it was, not cleared, so an earlier true survives.
        if( GAME.GetInstance().playMode == PLAY_MODE.HOME )
        {
            m_bRefreshModeInfo = true;
        }
        
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_BACKGROUND,
            handler = ReceiveRefreshDate,
            param = JSONObject.CreateObject().Put("aid", aID)
                                            .Put("login_count", _loginCount)
                                            .Put("op", "check_day_count")
        });
    }

    /// <summary>
    /// Marked background and opens no indicator, so tutorial steps are posted without any waiting
    /// visual.
    /// </summary>
    public void OnRequestTutorialSet(long aID, long cID, int iStep)
    {
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_BACKGROUND,
            handler = ReceiveTutorialSet,
            background = true,
            param = JSONObject.CreateObject().Put("aid", aID).Put("cid", cID)
                                             .Put("step", iStep)
                                             .Put("op", "tutorial_set")
        });
    }

    /// <summary>
    /// Background like the step request; only aid and op tutorial_end are sent.
    /// </summary>
    public void OnRequestTutorialEnd(long aID)
    {
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_BACKGROUND,
            handler = ReceiveTutorialEnd,
            background = true,
            param = JSONObject.CreateObject().Put("aid", aID)
                                             .Put("op", "tutorial_end")
        });
    }

    /// <summary>
    /// soulPartsList is nested whole under material_soul and posted to the shop URL with op
    /// blackmarket_soul_disassemble.
    /// </summary>
    public void RequestSoulDisassemble(long aID, long cID , JSONObject soulPartsList)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_SHOP,
            handler = ReceiveSoulDisassemble,
            param = JSONObject.CreateObject().Put("aid", aID).Put("cid", cID)
                                             .Put("material_soul", soulPartsList)
                                             .Put("op", "blackmarket_soul_disassemble")
        });
    }
    
    /// <summary>
    /// Background request with no indicator; only aid goes out, with op townuser_list.
    /// </summary>
    public void RequestTownUserList(long aID)
    {
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_BACKGROUND,
            handler = ReceiveTownUserList,
            background = true,
            param = JSONObject.CreateObject().Put("aid", aID)
                                             .Put("op", "townuser_list")
        });
    }

    /// <summary>
    /// Sends op "ExpRate_info" with its mixed case exactly as written, opens no indicator and
    /// leaves the background flag unset.
    /// </summary>
    public void RequestExpRateInfo(long aID)
    {
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_SCENARIO,
            handler = ReceiveExpRateInfo,
            param = JSONObject.CreateObject().Put("aid", aID)
                                             .Put("op","ExpRate_info")
        });
    }

    public void RequestPvpOpenTime(long aID)
    {
        // Overwrites PvpType with GET_PVP_TIME, replacing any type a ranking request stored
        // earlier. ColliderPanel is turned on instead of the indicator.
        PvpType = PVP_TYPE.GET_PVP_TIME;
        AnimateUI.GetInstance().ColliderPanel.SetActive(true);
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_PVP,
            handler = ReceivePvpTime,
            param = JSONObject.CreateObject().Put("aid", aID)
                                            .Put("op", "get_pvp_open")
        });
    }

    /// <summary>
    /// The seven-day list, reward and package requests all post to the event URL; the list has its
    /// own handler, while reward and package share ReceiveSevendayEventGetItem.
    /// </summary>
    public void RequestSevendayEventInfo(long aID, long cID)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_EVENT,
            handler = ReceiveSevendayEventInfo,
            param = JSONObject.CreateObject().Put("aid", aID).Put("cid", cID)
                                            .Put("op", "event_7day_list")
        });
    }

    /// <summary>
    /// eventID goes under event_id with op get_event_7day_reward, and the reply goes to
    /// ReceiveSevendayEventGetItem.
    /// </summary>
    public void RequestSevendayEventReward(long aID, long cID , int eventID)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_EVENT,
            handler = ReceiveSevendayEventGetItem,
            param = JSONObject.CreateObject().Put("aid", aID).Put("cid", cID).Put("event_id", eventID)
                                             .Put("op", "get_event_7day_reward")

        });
    }

    /// <summary>
    /// pakageID goes under package_id, and the reply goes to the same handler as the reward
    /// request, so that handler serves both reward claims and package purchases.
    /// </summary>
    public void RequestSevendayEventPakage(long aID, long cID, int pakageID)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_EVENT,
            handler = ReceiveSevendayEventGetItem,
            param = JSONObject.CreateObject().Put("aid", aID).Put("cid", cID).Put("package_id", pakageID)
                                             .Put("op", "buy_event_7day_package")

        });
    }
    
    /// <summary>
    /// pvpType arrives as a plain int and is sent unchanged under pvp_type, unlike the ranking
    /// requests, which convert a PVP_TYPE.
    /// </summary>
    public void RequestRankingRewardInfo(long aID , long cID , int pvpType)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_EVENT,
            handler = ReceiveRankRewardList,
            param = JSONObject.CreateObject().Put("aid", aID).Put("cid", cID).Put("pvp_type", pvpType)
                                             .Put("op", "pvp_achieve_list")

        });
    }

    /// <summary>
    /// Only aid and op overlord_list are sent to the overload URL, with ReceiveLOMLobby as the
    /// handler.
    /// </summary>
    public void RequestLOMLobby(long aID)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_OVERLOAD,
            handler = ReceiveLOMLobby,
            param = JSONObject.CreateObject().Put("aid", aID)
                                            .Put("op", "overlord_list")
        });
    }

    /// <summary>
    /// isNPC and isWIN are ints sent exactly as passed; Dmg is nested under maxdmg, the same key
    /// the expedition result request uses.
    /// </summary>
    public void RequestLOMResult(long aID, long cID, long targetaID, int isNPC, int isWIN, JSONObject Dmg )
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_OVERLOAD,
            handler = ReceiveLOMResult,
            param = JSONObject.CreateObject().Put("aid", aID).Put("cid",cID).Put("target",targetaID).Put("isnpc",isNPC).Put("iswin",isWIN).Put("maxdmg", Dmg)
                                            .Put("op", "overlord_result")
        });
    }

    /// <summary>
    /// Only aid and op overlord_top_rank are sent, with ReceiveLOMTopRank as the handler.
    /// </summary>
    public void RequestLOMTopRank(long aID)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_OVERLOAD,
            handler = ReceiveLOMTopRank,
            param = JSONObject.CreateObject().Put("aid", aID)
                                            .Put("op", "overlord_top_rank")
        });
    }

    /// <summary>
    /// The only request in this file with an explicit timeout, 40 seconds; every other WebRequest
    /// here keeps its default.
    /// </summary>
    public void RequestGetPvpAchieveReward(long aID , long cID , int eventIdx)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_EVENT,
            handler = ReceivePvpAcheiveReward,
            timeout = 40F,
            param = JSONObject.CreateObject()
                .Put("op", "get_pvp_achive_reward")
                .Put("aid", aID)
                .Put("cid", cID)
                .Put("user_event_idx", eventIdx)
        });
    }


	public void RequestGlobalNotice( HttpManager.WebHandler handler, int notice_idx = 0 )
	{
		GAME.GetInstance().OpenIndicator();
		JSONObject param = JSONObject.CreateObject().Put( "op", "global_notice" );
		// notice_idx 0 means the key is left out of the body entirely, so 0 is never sent as a
		// real index.
		if ( 0 != notice_idx )
		{
			param.Put( "notice_idx", notice_idx );
		}

		int platform_type = CALRERO.PlatformSupport.PlatformType;
		// A PlatformType of -1 is replaced by the integer value of eSDKType.WTF before sending, so
		// platform_type in the body is never -1.
		if( platform_type == -1 ) platform_type = (int)eSDKType.WTF;
		param.Put( "platform_type", platform_type  );

		// billing_type is fixed to DMM, and version comes from PlatformSupport.VersionCode at the
		// time of the call.
		param.Put( "billing_type", (int)eBillingType.DMM );
		param.Put( "version", CALRERO.PlatformSupport.VersionCode );

		HttpManager.GetInstance().send2( new WebRequest
		{
			url = HTTP.URL.GLOBAL_NOTICE,
			handler = handler,
			param = param
		} );
	}

	/// <summary>
	/// Same body as OnRequestCommonShopBuy, but the caller chooses the handler that gets the reply.
	/// </summary>
	public void RequestBuyShopItem( HttpManager.WebHandler handler, long aid, long cid, int shop_item_id, int buy_count, SHOP_TYPE shoptype )
	{
		GAME.GetInstance().OpenIndicator();
		HttpManager.GetInstance().send2( new WebRequest { 
			url = HTTP.URL.REQUEST_SHOP,
			handler = handler,
			param = JSONObject.CreateObject().Put( "op", "buy_shop_item" )
				.Put( "aid", aid )
				.Put( "cid", cid )
				.Put( "shop_item_id", shop_item_id )
				.Put( "buy_count", buy_count )
				.Put( "shoptype", (int)shoptype )
		} );
	}

	public void RequestGetVipReward( long aid, long cid, int vipLevel, Action extraCallback = null )
	{
		GAME.GetInstance().OpenIndicator();
		// extraCallback travels with the request as userdata to RespondGetVipReward; when a caller
		// omits it, userdata is null.
		HttpManager.GetInstance().send2( new WebRequest {
			url = HTTP.URL.REQUEST_SHOP,
			handler = RespondGetVipReward,
			userdata = extraCallback,
			param = JSONObject.CreateObject().Put( "op", "get_vip_reward" )
				.Put( "aid", aid )
				.Put( "cid", cid )
				.Put( "vip_level", vipLevel )
		} );
	}

	public void RequestShopCheapPackageList( bool background, long aid, long cid, eBillingType billingtype )
	{
		// The background flag works both ways: true skips the indicator and marks the request as
		// background, and false opens the indicator and sends a foreground request.
		if ( !background ) GAME.GetInstance().OpenIndicator();
		HttpManager.GetInstance().send2( new WebRequest {
			url = HTTP.URL.REQUEST_SHOP,
			handler = RespondShopCheapPackageList,
			background = background,
			param = JSONObject.CreateObject().Put( "op", "shop_cheap_package_list" )
				.Put( "aid", aid )
				.Put( "cid", cid )
				.Put( "billingtype", (int)billingtype )
		} );
	}
    
    /// <summary>
    /// Opens no indicator and leaves the background flag unset; aid goes out with op
    /// mission_clear_info.
    /// </summary>
    public void OnRequestMissionModeInfoDumy(long aID)
    {
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_SCENARIO,
            handler = ReceiveMissionModeInfoDumy,
            param = JSONObject.CreateObject().Put("aid", aID)
                                            .Put("op", "mission_clear_info")
        });
    }

    /// <summary>
    /// Opens no indicator; asks the item URL for the orb inventory with op orb_inven_list.
    /// </summary>
    public void OnRequestOrbInvenList(long aID)
    {
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_ITEM,
            handler = ReceiveOrbInvenList,
            param = JSONObject.CreateObject().Put("aid", aID)
                                            .Put("op", "orb_inven_list")
        });
    }

    /// <summary>
    /// Unlock sends the table id under ultimate_id, while equip, unequip and enchant send the owned
    /// entry under ultimate_seq.
    /// </summary>
    public void OnRequestUltimate_unlock(long aID , long cID , int ultimateID)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_ITEM,
            handler = ReceiveUltimateUnlock,
            param = JSONObject.CreateObject().Put("aid", aID)
                                             .Put("cid", cID)
                                             .Put("ultimate_id", ultimateID)
                                             .Put("op", "ultimate_unlock")
        });
    }

    /// <summary>
    /// ultimateSeq goes under ultimate_seq with op ultimate_equip.
    /// </summary>
    public void OnRequestUltimate_Equip(long aID, long cID, int ultimateSeq)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_ITEM,
            handler = ReceiveUltimateEquip,
            param = JSONObject.CreateObject().Put("aid", aID)
                                             .Put("cid", cID)
                                             .Put("ultimate_seq", ultimateSeq)
                                             .Put("op", "ultimate_equip")
        });
    }

    /// <summary>
    /// Same body as the equip request except for op ultimate_unequip.
    /// </summary>
    public void OnRequestUltimate_UnEquip(long aID, long cID, int UltimateSeq)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_ITEM,
            handler = ReceiveUltimateUnEquip,
            param = JSONObject.CreateObject().Put("aid", aID)
                                             .Put("cid", cID)
                                             .Put("ultimate_seq", UltimateSeq)
                                             .Put("op", "ultimate_unequip")
        });
    }

    /// <summary>
    /// TryCnt goes under try_count unchanged, with no range check here.
    /// </summary>
    public void OnRequestUltimate_Enchant(long aID, long cID, int UltimateSeq, int TryCnt)
    {
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_ITEM,
            handler = ReceiveUltimateEnchant,
            param = JSONObject.CreateObject().Put("aid", aID)
                                             .Put("cid", cID)
                                             .Put("ultimate_seq", UltimateSeq)
                                             .Put("try_count", TryCnt)
                                             .Put("op", "ultimate_enchant")
        });
    }

    /// <summary>
    /// OrbSeq and SlotNum are read in pairs by index, so SlotNum must be at least as long as
    /// OrbSeq; otherwise indexing throws IndexOutOfRangeException before anything is sent.
    /// </summary>
    public void OnRequestUltimate_OrbEquip(long aID, long cID, int UltimateSeq, int[] OrbSeq, int[] SlotNum)
    {
        JSONObject jsonArr = JSONObject.CreateObject();

        for (int i = 0; i < OrbSeq.Length; i++)
        {
            // A pair is kept only when both values are nonzero: OrbSeq {5, 0, 7} with SlotNum {1,
            // 2, 0} keeps only (5, 1), because the other two pairs each hold a zero.
            if (OrbSeq[i] != 0 && SlotNum[i] != 0)
            {
                JSONObject json = JSONObject.CreateObject();

                json.Put("orb_seq", OrbSeq[i]);
                json.Put("slot_num", SlotNum[i]);

                jsonArr.Put(json);
            }
        }

        // When no pair survives, the method returns before the indicator opens, so no request is
        // sent and no waiting visual appears.
        if (jsonArr.Count <= 0)
            return;

        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest
        {
            url = HTTP.URL.REQUEST_ITEM,
            handler = ReceiveUltimateOrbEquip,
            param = JSONObject.CreateObject().Put("aid", aID)
                                             .Put("cid", cID)
                                             .Put("ultimate_seq", UltimateSeq)
                                             .Put("orb_equip_info", jsonArr)
                                             .Put("op", "orb_equip")
        });
    }
}
