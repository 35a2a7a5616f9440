using CALRERO.Attributes;

namespace CALRERO
{
/// <summary>
/// VIP_LEVEL, VIP_REWARDBOX and VIP_TYPE get implicit values from 0 in declaration order, so
/// inserting or reordering a member shifts every later code.
/// </summary>
public enum VIP_LEVEL
{
	VIP_LEVELUP_POINT,
	VIP_TOOLTIP,
}

/// <summary>
/// VIP_REWARDBOX names the fields of a reward box entry, keyed by VIP level and class.
/// </summary>
public enum VIP_REWARDBOX
{
	VIP_LEVEL,
	CLASS,
	ITEM_ID,
	ITEM_LEVEL,
	ITEM_GRADE,
	ITEM_COUNT,
}

/// <summary>
/// New perks go just before MAX, as the later ELITE and DARK entries were, so existing codes keep
/// their values.
/// </summary>
public enum VIP_TYPE
{
	BAGSLOT_ITEM,
	BAGSLOT_ITEM_ACC,
	BAGSLOT_PASSIVESOUL,
	SHOPCOUNT_GOLD,
	SHOPCOUNT_KEY,
	SHOPCOUNT_TIKET_N,
	SHOPRESET_COOSHOP,
	SHOPRESET_BATTLE,
	SHOPRESET_PVPSHOP,
	SHOPRESET_FELLOWSHOP,
	SHOPRESET_HONORSHOP,
	SHOPRESET_GUILDSHOP,
	SHOPRESET_BLACKMARKET,
	SHOP_OPEN_BLACKMARKET_1,
	SHOP_OPEN_BLACKMARKET_2,
	UNLOCK_1STCHARACTER,
	UNLOCK_2NDCHARACTER,
	UNLOCK_3RDCHARACTER,
	UNLOCK_SPECIALCHEST,
	UNLOCK_5SWEEP,
	DUNGEONCOUNT_RESET_NORMAL,
	DUNGEONCOUNT_RESET_DARK,
	DUNGEONCOUNT_RESET_CO_OP,
	DUNGEONCOUNT_RESET_EXPEDITION,
	DUNGEONCOUNT_MAX_NORMAL,
	DUNGEONCOUNT_MAX_ELITE,
	DUNGEONCOUNT_MAX_DARK,
	DUNGEONCOUNT_MAX_RANKING,
	DUNGEONCOUNT_MAX_1VS1REAL,
	DUNGEONCOUNT_MAX_CO_OP,
	EXPEDITION_HERO_MAX,
	EXPEDITION_HIRE_HIRE_MAX,
	UNLOCK_5SWEEP_ELITE,
	UNLOCK_5SWEEP_DARK,
	DUNGEONCOUNT_RESET_ELITE,
	UNLOCK_1STARSWEEP,
	SHOP_BUY_MAX_ORB,
	SHOP_BUY_MAX_BREAKSTONE,
	/// <summary>
	/// MAX equals the number of perks and can size arrays indexed by VIP_TYPE.
	/// </summary>
	MAX,
}

/// <summary>
/// Each value is a distinct power of two, so several kinds can be OR-ed into one mask; ALL sets
/// every bit below the sign bit.
/// </summary>
public enum eContentsType
{
	NONE = 0,
	PVE_SENARIO = 1,
	PVE_DARK = 2,
	PVE_ELITE = 4,
	PVE_BOSSRAID = 8,
	MATCH_OVERLORD = 16,
	EVENT_ARCHIVE_REWARD = 32,
	MATCH_1VS1 = 64,
	MATCH_FREE = 128,
	MATCH_GOLDEXPEDITION = 256,
	MATCH_PARTY = 512,
	MATCH_GUILD_WAR = 1024,
	MATCH_RUBY_PVP = 2048,
	EVENT_EVENT_REWARD = 4096,
	EVENT_PVP_ARCHIVE_REWARD = 8192,
	ALL = int.MaxValue,
}

#region Item Packet Define
/// <summary>
/// Shared with the game server, so client and server must agree on these numeric values.
/// </summary>
[SharedCode(SharedCodeElement.GameServer)]
	public enum eItemBuyPriceType
{
	/// <summary>
	/// Only PriceType_PayReal is pinned to 1; the rest count up from it, so their order is part of
	/// the wire format.
	/// </summary>
	None = 0,
	PriceType_PayReal	= 1,	//	실결제
	PriceType_PayCash,			//	캐쉬결제
	PriceType_PayGold,			//	게임 재화(골드) 결제
	PriceType_PayExpeditionPoint,	//	원정코인
	PriceType_PayGachaCoin,			//	가챠코인
	PriceType_PayGuildPoint,		//	길드 포인트
	PriceType_PayMedal,				//	결투 메달
	PriceType_HonorPoint,			//	명예 포인트
	PriceType_PartyDungeonPoint,	//	파티던전 포인트
	PriceType_CombatPoint,			//	대결전 포인트
	PriceType_RankingPoint,			//  ranking 포인트
	PriceType_PayStack,	//	stack
	PriceType_Crystal = PriceType_PayCash,
	PriceType_Gold = PriceType_PayGold,
}

[SharedCode(SharedCodeElement.GameServer)]
	public enum eShopSaleType
{
	RegularSale = 0,	//	기본 판매 상품
	BuyOnceSale = 1,    //  1회 제한 판매 => 영원히 1회제한
	Subscription = 2,   //  주간제한 판매 => 월요일0000 ~ 월요일0000
	/// <summary>
	/// Value 3 is held back so the codes after it keep their meaning.
	/// </summary>
	__unused		= 3,
	StackPrice = 4,     //  구입한 상품 레벨 가격이 증가하는 품목
	Subscription_Upgrade = 5, //   매주 업그레이드 된 상품을 판매 => 원소스 멀티유즈를 위해 0번타입을 복사함.
	Subscription_Week = 6,    //   구독형인데 각 아이템이 별개의 스텝으로 판매됨. => 원소스 멀티유즈를 위해 0번타입을 복사함.
	/// <summary>
	/// Package is 100, well apart from the sale codes 0 to 6.
	/// </summary>
	Package = 100,  //  기획에만 쓰임
}
#endregion
}
