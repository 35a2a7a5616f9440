using UnityEngine;

using NSYSTEM;

namespace CALRERO {
	//길드 랭킹 정보
	public struct GuildRankInfo {
		public long 	nGID;
		public int 		nGuildLevel;
		public int 		nPoint;
		public int 		nLastPoint;
		public int 		nRank;
		public long 	nMasterAID;
		public int 		nMarkIndex;
		public string	strGuildName;
		public string	strMasterName;

		/// <summary>
		/// This writes into a copy of the struct and returns it, so the caller has to use the
		/// return value.
		/// </summary>
		public GuildRankInfo Init(JSONObject json)
		{
			nGID 		= json.GetLong("gid");
			nGuildLevel = json.GetInt("guild_level");
			nPoint 		= json.GetInt("point");
			nLastPoint 	= json.GetInt("last_point");
			nRank 		= json.GetInt("rank");
			nMasterAID 	= json.GetLong("aid");
			nMarkIndex 	= json.GetInt("guild_mark");
			strGuildName= json.GetString("guild_name");
			strMasterName=json.GetString("username");

			return this;		
		}
	}

	//길드전 랭킹 정보
	public struct stGuildWarRankInfo {
		public long 	nGID;
		public int 		nGuildLevel;
		public int 		nGuildMark;
		public int 		nWin;
		public int 		nLose;
		public long 	nMasterAID;
		public int 		nPoint;
		public int 		nRank;
		public string	strGuildName;
		public string	strMasterName;

		public stGuildWarRankInfo(JSONObject json)
		{
			nGID 		= json.GetLong("gid");
			nGuildLevel = json.GetInt("guild_level");
			nGuildMark 	= json.GetInt("guild_mark");
			// The win count comes from first_value and the loss count from second_value.
			nWin 		= json.GetInt("first_value");
			nLose 		= json.GetInt("second_value");
			nMasterAID 	= json.GetLong("aid");
			nPoint 		= json.GetInt("point");
			nRank 		= json.GetInt("rank");
			strGuildName= json.GetString("guild_name");
			strMasterName=json.GetString("username");
		}
	}
	
	// 길드 공용 상점 정보
	public struct stCommonShopItem {
		public long 		nShopItemID;//상점 상품 아이디  
		public long 		nGroupID;	//그룹 아이디 
		public long 		nItemID;	//아이템 아이디 
		public long			nBonusItemID;//보너스 아이템 아이디 
		public int 			nItemCnt;	// 아이템 개수 
		public int 			nBonusItemCnt;	// 보너스 아이템 개수 
		public int 			nBuyPriceType;	// 구매 가격 타입 
		public int			nBuyPricaValue;//구매 가격 
		public int 			nBuyCnt;	//구매 회수  
		public int 			nMaxBuyCnt;	// 최대 구매 가능 회수 
		/// <summary>
		/// Both times being 0 means the item is always on sale.
		/// </summary>
		public int  		nSaleStartTime;	// 판매 시작 시간, 0 이면 언제나 오픈
		public int  		nSaleEndTime;	// 판매 종료 시간, 0 이면 언제나 오픈
		public int 			nSaleType;	// 할인 타입 
		public int 			nUseGuildLevel;	// 구매 가능한 길드 레벨  
		/// <summary>
		/// The item counts as sold out when the last purchase is reached.
		/// </summary>
		public bool 		bSoldOut;	// 매진 여부(마지막카운트는 때려도 매진)
		public float  		fSaleRate;	// 할인율 
		public string 		strNameCN1;	// 이름1 Windows-1250 
		public string 		strNameCN2;	// 이름2 Windows-1250 
		public string 		strTooltipCN;	// 팁 Windows-1250  
		public SHOP_TYPE 	eType;

		/// <summary>
		/// Sold-out state and shop type are not in the JSON; they start as false and MAX for the
		/// caller to set.
		/// </summary>
		public stCommonShopItem(JSONObject json)
		{
			this.nShopItemID	= json.GetLong("shop_item_id");
			this.nGroupID		= json.GetLong("group_id");
			this.nItemID		= json.GetLong("item_id");
			this.nBonusItemID	= json.GetLong("bonus_item_id");
			this.nItemCnt		= json.GetInt("item_num");
			this.nBonusItemCnt	= json.GetInt("bonus_item_num");
			this.nBuyPriceType  = json.GetInt("buy_price_type");
			this.nBuyPricaValue = json.GetInt("buy_price_value");
			this.nBuyCnt		= json.GetInt("buy_count");
			this.nMaxBuyCnt		= json.GetInt("max_buy_count");
			this.nSaleStartTime = json.GetInt("sale_starttime");
			this.nSaleEndTime 	= json.GetInt("sale_endtime");
			this.nSaleType 		= json.GetInt("sale_type");
			this.nUseGuildLevel = json.GetInt("use_guild_lv");
			this.fSaleRate 		= (float)json.GetDouble("sale_rate");
			this.strNameCN1		= json.GetString("name_cn1");
			this.strNameCN2		= json.GetString("name_cn2");
			this.strTooltipCN	= json.GetString("tooltip_cn");
			this.bSoldOut 		= false;
			this.eType			= SHOP_TYPE.MAX;
		}
	}

}
