/*
 * Holds one price-and-state record per GACHA_TYPE value in a static table. Init fills that table
 * on the first TraitsOf call, taking prices from the GACHA_Dic rows in Data and the daily free
 * limit from a constant. UpdateGachaState writes server state into the records, turning relative
 * seconds into absolute UTC times. IsFreeGachaAvail then checks those times and counts against the
 * clock. dailyFreeMax reads 0 until some TraitsOf call has run Init.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CALRERO 
{
	public sealed class GachaTraits
	{
		private static int _dailyFreeMax;
		private static int _vipGachaUnlockLevel;

		public static int dailyFreeMax{ get{ return _dailyFreeMax; } }
		
		public static int vipGachaUnlockLevel { get { return _vipGachaUnlockLevel; } }

		private GACHA_TYPE _type;
		private eItemBuyPriceType _priceType;
		private int _price;
		private int _specialCount;
		private int _specialCountMax;

		public GACHA_TYPE type { get { return _type; } }

		public eItemBuyPriceType priceType { get { return _priceType; } }
		public int price { get { return _price; } }

		public int specialCount { get { return _specialCount; } }
		public int specialCountMax { get { return _specialCountMax; } }

		/// 사용한 회수 0 ~
		public int usedFreeCount;

		/// 무료 사용할 수 있는 시간.
		public DateTime freeTimeOnUtc;

		private GachaTraits (GACHA_TYPE type)
		{
			this._type = type;

			// Takes the first row whose column 1 equals the type number. With no match the price
			// fields keep their defaults, and a non-numeric cell makes Int32.Parse throw.
			foreach(List<string> d in Data.GetInstance().GACHA_Dic.Values)
			{
				if (Int32.Parse(d[1]) == (int)type)
				{
					int value1 = Int32.Parse(d[3]);
					int value2 = Int32.Parse(d[4]);

					// A zero in column 4 means a gold price taken from column 3; otherwise column
					// 4 is a crystal price. For example, 300 and 0 give 300 gold.
					this._priceType = value2 == 0 ? eItemBuyPriceType.PriceType_Gold : eItemBuyPriceType.PriceType_Crystal;
					this._price = value2 == 0 ? value1 : value2;

					break;
				}
			}
		}
		
		private static GachaTraits[] _gachaData;

		private static void Init()
		{
			if (_gachaData != null) return;

			Array values = Enum.GetValues(typeof(GACHA_TYPE));

			_gachaData = new GachaTraits[values.Length];

			for (int i = 0; i < values.Length; ++i)
			{
				_gachaData[i] = new GachaTraits(((GACHA_TYPE)values.GetValue(i)));
			}

			// 기본 무료 사용 횟수
			_dailyFreeMax = Data.GetConstInt("DEF_GACHA_DAYFREE_COUNT");
			
			// VIP 레벨 확인으로 열리는 가챠
			_vipGachaUnlockLevel = 0;
		}

		public static GachaTraits TraitsOf(GACHA_TYPE gachaType)
		{
			Init();
			// Value 1 maps to slot 0 of a table filled in Enum.GetValues order, which is sorted by
			// value. Lookups therefore line up while the values run 1, 2, 3, and out-of-range
			// values return null.
			int idx = (int)gachaType - 1;
			return 0 <= idx && idx < _gachaData.Length ? _gachaData[idx] : null;
		}

		public static bool IsFreeGachaAvail(GachaTraits gacha)
		{
			if (gacha.type == GACHA_TYPE.TreasureRateType_Normal_1) { // 일반 무료
				// Example: with a limit of 5, 4 uses and a past freeTimeOnUtc give true, while 5
				// uses give false whatever the time.
				return gacha.usedFreeCount < _dailyFreeMax && gacha.freeTimeOnUtc <= DateTime.UtcNow;
			}

			if (gacha.type == GACHA_TYPE.TreasureRateType_Special_1) { // 프리미엄 무료
				return gacha.freeTimeOnUtc <= DateTime.UtcNow;
			}

			return false;
		}

		/// Gacha 무료 방문에 대한 알림 표시해야하는지의 여부, semi static 함수
		public static bool IsFreeGachaAvail()
		{
			return IsFreeGachaAvail(GachaTraits.TraitsOf(GACHA_TYPE.TreasureRateType_Normal_1)) ||
					IsFreeGachaAvail(GachaTraits.TraitsOf(GACHA_TYPE.TreasureRateType_Special_1));
		}

		public static void UpdateGachaState(JSONObject json, DateTime baseTime)
		{
			int normal_use_freecount = json.GetInt("use_freecount");
			int normal_free_left_time = json.GetInt("free_left_time");
			int normal_premium_left_time = json.GetInt("premium_left_time");
			
			int normal_special_count = json.OptInt("normal_special_count");
			int normal_special_max_count = json.OptInt("normal_special_max_count");
			
			int premium_special_count = json.OptInt("premium_special_count");
			int premium_special_max_count = json.OptInt("premium_special_max_count");

			
			GachaTraits normal_gacha = GachaTraits.TraitsOf(CALRERO.GACHA_TYPE.TreasureRateType_Normal_1);
			normal_gacha.freeTimeOnUtc = baseTime.AddSeconds(normal_free_left_time);
			normal_gacha.usedFreeCount = normal_use_freecount;
			normal_gacha._specialCount = normal_special_count;
			normal_gacha._specialCountMax = normal_special_max_count;

			GachaTraits premium_gacha = GachaTraits.TraitsOf(CALRERO.GACHA_TYPE.TreasureRateType_Special_1);
			premium_gacha.freeTimeOnUtc = baseTime.AddSeconds(normal_premium_left_time);
			// The premium record counts as used once while its cooldown still runs, and as unused
			// when the left time is 0 or less.
			premium_gacha.usedFreeCount = 0 < normal_premium_left_time ? 1 : 0;
			premium_gacha._specialCount = premium_special_count;
			premium_gacha._specialCountMax = premium_special_max_count;
		}
	}
}
