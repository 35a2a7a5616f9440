/*
 * Reads values out of the tables that the loading code fills. Text lookups fall back to the key
 * itself, constants come from the CONST table through SafeConvert, and there are VIP limits, shop
 * and sell prices, level-gap and PvP correction constants, word checks and the main menu list. The
 * static helpers reach the tables through GetInstance, so each needs its table loaded first.
 * Lookups using TryGetValue fall back to a default. Indexer lookups, as in GetVIPValue,
 * GetExpData, AssignSystemConst and GetMainMenu, throw KeyNotFoundException on a missing row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CALRERO;

public partial class Data
{
	// table id로 값 갖고오기
	private static string GetTableString(Dictionary<string, List<string>> dic, string key)
	{
		// A missing key returns the key itself, so an untranslated code shows as its raw code
		// instead of failing. Only column 0 of the row is used.
		List<string> lst;
		return dic.TryGetValue(key, out lst) ? lst[0] : key;
	}

	private static string GetTableStringFormat(Dictionary<string, List<string>> dic, string key, params object[] args)
	{
		// If the key is missing, the key itself becomes the format string. Example: a row text of
		// "{0} gold" with argument 500 gives "500 gold".
		return string.Format(GetTableString(dic, key), args);
	}

	/// <summary>
	/// Looks up strCode, then the fallback key; returns strCode when neither exists
	/// </summary>
	public static string GetStringDual(Dictionary<string, List<string>> dic, string strCode, string fallback)
	{
		List<string> lst;
		// The || short-circuits, so the fallback key is tried only when strCode is absent.
		return dic.TryGetValue(strCode, out lst) || dic.TryGetValue(fallback, out lst) ? lst[0] : strCode;
	}

	public static string GetString_MSG(string strCode)
	{
		return GetTableString(GetInstance().STRING_MSG_Dic, strCode);
	}

	public static string GetString_MSG(string strCode, params object[] args)
	{
		return GetTableStringFormat(GetInstance().STRING_MSG_Dic, strCode, args);
	}

	public static string GetString_NAMING(string strCode)
	{
		return GetTableString(GetInstance().STRING_NAMING_Dic, strCode);
	}

	public static string GetString_NAMING(string strCode, params object[] args)
	{
		return GetTableStringFormat(GetInstance().STRING_NAMING_Dic, strCode, args);
	}

	public static string GetString_PUSH(string strCode)
	{
		return GetTableString(GetInstance().STRING_PUSH_Dic, strCode);
	}

	public static string GetString_PUSH(string strCode, params object[] args)
	{
		return GetTableStringFormat(GetInstance().STRING_PUSH_Dic, strCode, args);
	}

	public static string GetString_TOOLTIP(string strCode)
	{
		return GetTableString(GetInstance().STRING_TOOLTIP_Dic, strCode);
	}

	public static string GetString_TOOLTIP(string strCode, params object[] args)
	{
		return GetTableStringFormat(GetInstance().STRING_TOOLTIP_Dic, strCode, args);
	}

	public static string GetString_UI(string strCode)
	{
		return GetTableString(GetInstance().STRING_UI_Dic, strCode);
	}

	public static string GetString_UI(string strCode, params object[] args)
	{
		return GetTableStringFormat(GetInstance().STRING_UI_Dic, strCode, args);
	}

	public static string GetString_INTRO(string strCode)
	{
		return GetTableString(GetInstance().STRING_INTRO_Dic, strCode);
	}

	public static string GetString_INTRO(string strCode, params object[] args)
	{
		return GetTableStringFormat(GetInstance().STRING_INTRO_Dic, strCode, args);
	}

	// name string 처리
	public static string GetString_Localize(string strCode)
	{
		// Only the second '#'-separated segment is looked up. Example: "X#NAME_01#Y" looks up
		// NAME_01 in STRING_NAMING. Text without a '#' comes back unchanged.
		string[] strSplit = strCode.Split('#');
		if (strSplit.Length > 1) {
			return GetTableString(GetInstance().STRING_NAMING_Dic, strSplit[1]);
		} else {
			return strCode;
		}
	}

	private static string InternalGetConst(string KeyValue)
	{
		List<string> lst;
		// Returns column 1 of the CONST row, or null when the key is missing. What that null
		// converts to is left to SafeConvert.
		return GetInstance().ETC_CONST_Dic.TryGetValue(KeyValue, out lst) ? lst[1] : null;
	}

	public static int GetConstInt(string key)
	{
		string s = InternalGetConst(key);
		return SafeConvert.ToInt32(s);
	}

	public static long GetConstLong(string key)
	{
		string s = InternalGetConst(key);
		return SafeConvert.ToInt64(s);
	}

	public static float GetConstFloat(string key)
	{
		string s = InternalGetConst(key);
		return SafeConvert.ToSingle(s);
	}

	public static double GetConstDouble(string key)
	{
		string s = InternalGetConst(key);
		return SafeConvert.ToDouble(s);
	}

	public static int GetVIPValue(VIP_TYPE eVIPType, int iVIPLevel)
	{
		// The key is the type's name from UIEnum.VIP_TYPE plus the level. The indexer throws
		// KeyNotFoundException when no row exists.
		return SafeConvert.ToInt32(GetInstance().VIP_FAVOR_Dic[new StringInt(UIEnum.VIP_TYPE[(int)eVIPType], iVIPLevel)][3]);
	}

	public static int GetVIPLevelUpExp(int vipLevel)
	{
		Dictionary<int, List<string>> dic = GetInstance().VIP_LEVEL_Dic;
		List<string> lst;
		// A level with no row gives 0.
		return dic.TryGetValue(vipLevel, out lst) ? SafeConvert.ToInt32(lst[0]) : 0;
	}

	public static int GetVIPMaxLevel()
	{
		Dictionary<int, List<string>> dic = GetInstance().VIP_LEVEL_Dic;
		// Returns the last key in the dictionary's enumeration order. For an empty table the loop
		// never runs and dic.Count gives 0.
		foreach (int key in dic.Keys.Reverse())
			return key;

		return dic.Count;
	}
	
	public static int GetAccountVIPValue(VIP_TYPE eVIPType)
	{
		return GetVIPValue(eVIPType, GAME.GetInstance().accountInfo.nVipGrade);
	}

	//商品阶段数量的金币付出
	public int CalcStackPrice(SHOP_CASHITEM stackField, int buyGroupId, int buyCount, int amount)
	{
		List<string> lst;
		// Prices are cumulative per purchase count, so buying amount more costs the difference
		// between two rows. Example: 100 at count 2 and 250 at count 5, with amount 3, gives 150.
		// A missing row counts as 0.
		int nSinglePrice = SHOP_CASHITEM_Dic.TryGetValue(new IntInt(buyGroupId, buyCount), out lst) ? SafeConvert.ToInt32(lst[(int)stackField]) : 0;
		int nMultiPrice = SHOP_CASHITEM_Dic.TryGetValue(new IntInt(buyGroupId, buyCount + amount), out lst) ? SafeConvert.ToInt32(lst[(int)stackField]) : 0;
		return nMultiPrice - nSinglePrice;
	}

	//물품 판매 가격
	public int CalcItemSellPrice(int ItemID, int amount)
	{
		List<string> itemTools;
		int nSinglePrice = 0;
		if (ITEM_BASE_Dic.TryGetValue(ItemID, out itemTools)) {
			// Column 7 of ITEM_BASE is the unit sell price; an unknown item gives 0.
			int singlePrice = SafeConvert.ToInt32(itemTools[7]);//해당 아이템의sell 
			nSinglePrice = (singlePrice) * amount;//갯수별 sell리턴			
		}
		return nSinglePrice;
	}

	//물품 아이디로(애매함) 최대 구매 가능 개수 계산
	public int GetMaxBuyCountByItemId(int item_id)
	{
		VIP_TYPE type = VIP_TYPE.BAGSLOT_ITEM;
		bool valid = true;
		// 타입 2차 분류
		switch (ItemManager.GetItemClass(item_id)) {
			case "ItemClass_Orb":							type = VIP_TYPE.SHOP_BUY_MAX_ORB;				break;
			default:										valid = false;									break;
		}

		// 타입 최종
		if (!valid) {
			valid = true;
			switch (ItemManager.GetItemType(item_id)) {
				case "ItemType_GetPvECoin":					type = VIP_TYPE.SHOPCOUNT_KEY;					break;
				case "ItemType_GetPvPCoin":					type = VIP_TYPE.SHOPCOUNT_TIKET_N;				break;
				case "ItemType_GetGold":					type = VIP_TYPE.SHOPCOUNT_GOLD;					break;
				case "ItemType_Ultimate":					type = VIP_TYPE.SHOP_BUY_MAX_BREAKSTONE;		break;
				default:									valid = false;									break;
			}
		}
		return valid ? GetAccountVIPValue(type) : -1;
	}

	// System Const 설정부
	[NonSerialized]
	public float[]	Att_MaxCPR;

	void AssignSystemConst()
	{
		// attacker earned max cp * rate
		Att_MaxCPR	= new float[3];
		for (int i = 0; i < 3; i++) {
			// Reads rows 1 to 3, column 0, parsed with the invariant culture so a '.' decimal
			// reads the same under any device locale. A missing row or unparsable text throws.
			Att_MaxCPR[i] = float.Parse(PC_CLASS_CONST_Dic[i + 1][0], CultureInfo.InvariantCulture);
		}
	}

	// 이름/문장 사용 가능 여부
	public static bool IsWordUsableName(string word)
	{
		if (string.IsNullOrEmpty(word))
			return false;

		return CheckNicknameRule(word) && CheckFilterWord(word);
	}

	public static bool IsWordUsableText(string word)
	{
		if (string.IsNullOrEmpty(word))
			return false;

		return CheckFilterWord(word);
	}

	// a name made only of digits is rejected
	private static bool CheckNicknameRule(string word)
	{
		int digitCount = 0;
		// Returns true at the first character that is neither a digit nor a letter. Otherwise the
		// name fails only when every character is a digit. Example: "1234" gives false, "12a4"
		// gives true (3 digits out of 4), and "12 4" gives true at the space.
		foreach (char ch in word) {
			UnicodeCategory category = char.GetUnicodeCategory(ch);
			if (category == UnicodeCategory.DecimalDigitNumber) {
				digitCount++;
			} else if (category != UnicodeCategory.UppercaseLetter
					&& category != UnicodeCategory.LowercaseLetter
					&& category != UnicodeCategory.OtherLetter) {
				return true;
			}
		}
		return digitCount != word.Length;
	}

	private static bool CheckFilterWord(string word)
	{
		return true;
	}

	public static string GetFilteredText(string text)
	{
		string result = text;
		if (string.IsNullOrEmpty(text))
			return result;

		// Each non-empty filter word is replaced by a single '*' whatever its length, and later
		// words are matched against the already-replaced text. Example: with "bad" in the table,
		// "badword" becomes "*word".
		foreach (KeyValuePair<int, List<string>> pair in GetInstance().STRING_FILTER_Dic) {
			string badWord = pair.Value[0];
			if (badWord != string.Empty && result.Contains(badWord))
				result = result.Replace(badWord, "*");
		}
		return result;
	}

	public static bool isCheckSensitiveChar(string text)
	{
		if (string.IsNullOrEmpty(text))
			return false;

		foreach (KeyValuePair<int, List<string>> pair in GetInstance().STRING_FILTER_Dic) {
			string badWord = pair.Value[0];
			// Uses the same matching as GetFilteredText but stops at the first hit.
			if (badWord != string.Empty && text.Contains(badWord))
				return true;
		}
		return false;
	}

	public List<string> GetExpData(int nLevel)
	{
		int maxLevel = GetConstInt("DEF_CHARTER_MAX_LEVEL");
		// Levels above DEF_CHARTER_MAX_LEVEL use the max-level row. A level with no row throws
		// KeyNotFoundException.
		return nLevel > maxLevel ? EXP_Dic[GetConstInt("DEF_CHARTER_MAX_LEVEL")] : EXP_Dic[nLevel];
	}

	// 레벨 차이 보정 상수
	public float GetConstByLevelGap(int LevelGap)
	{
		// Gaps below 2, including negatives, use constant 1. Gaps 2 to 10 use the constant named
		// by the gap, so gap 5 reads ..._CONST_5. Gaps of 11 or more use constant 11.
		if (LevelGap < 2)
			return GetConstFloat("DEF_PARAMETER_LEVELREVISION_CONST_1");
		if (LevelGap < 11)
			return GetConstFloat("DEF_PARAMETER_LEVELREVISION_CONST_" + LevelGap);
		return GetConstFloat("DEF_PARAMETER_LEVELREVISION_CONST_11");
	}

	// PvP 대상 보정 상수
	public float GetPvPConstValue(PLAY_SUB_MODE playsubmode, int nCharLevel)
	{
		GAME game = GAME.GetInstance();
		// Checked in this order: 1v1-like modes, free-for-all, then guild team; any other mode
		// gets 1. Example: level 30 in a 1v1-like mode reads
		// DEF_PARAMETER_TARGETREVISION_CONST_1VS1_33.
		if (game.is1VS1Like())
			return GetConstFloat("DEF_PARAMETER_TARGETREVISION_CONST_1VS1_" + GetPvPLevelBand(nCharLevel));

		if (game.playSubMode == PLAY_SUB_MODE.BATTLE_FREE)
			return GetConstFloat("DEF_PARAMETER_TARGETREVISION_CONST_FFA_" + GetPvPLevelBand(nCharLevel));

		if (game.playSubMode == PLAY_SUB_MODE.BATTLE_GUILD_TEAM) {
			// Uses the same boundaries as GetPvPLevelBand, except that every level up to 28 shares
			// step 1. Example: level 30 gives step 2.
			int step = nCharLevel <= 28 ? 1
					 : nCharLevel <= 33 ? 2
					 : nCharLevel <= 38 ? 3
					 : nCharLevel <= 43 ? 4
					 : 5;
			return GetConstFloat("DEF_GUILD_G3VS3_REVISION_CONST_" + step);
		}
		return 1f;
	}

	private static int GetPvPLevelBand(int nCharLevel)
	{
		// Returns the upper level of the band that nCharLevel falls in; anything above 43 maps to
		// 50.
		if (nCharLevel <= 18) return 18;
		if (nCharLevel <= 28) return 28;
		if (nCharLevel <= 33) return 33;
		if (nCharLevel <= 38) return 38;
		if (nCharLevel <= 43) return 43;
		return 50;
	}

	public static string FormatPrice(eItemBuyPriceType priceType, int value)
	{
		// N0 adds group separators and no decimals using the current culture. Example: 12345
		// becomes "12,345" under an English culture.
		return value.ToString("N0");
	}

	// 메인 메뉴 항목
	public SortedList<int, List<string>> GetMainMenu(int type)
	{
		SortedList<int, List<string>> menu = new SortedList<int, List<string>>();
		// Walks ids 1 to Count, so the ids must run from 1 without gaps, or a missing id throws.
		// Rows whose column 1 equals type are kept, sorted by id.
		for (int id = 1; id <= MAIN_BATTLE_WINDOW_Dic.Count; id++) {
			List<string> row = MAIN_BATTLE_WINDOW_Dic[id];
			if (SafeConvert.ToInt32(row[1]) == type)
				menu.Add(id, row);
		}
		return menu;
	}
}
