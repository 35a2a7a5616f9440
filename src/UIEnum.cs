/*
 * Static lookup tables of strings for UI code; the class holds no instance state. Callers index
 * each array by position, so inserting or reordering entries changes what every index means.
 * VIP_TYPE holds 38 identifiers, printed through NSYSTEM according to its own comment. Its
 * grouping is not strict: DUNGEONCOUNT_RESET_ELITE sits at index 34, apart from the other reset
 * entries at 20 to 23.
 */
using UnityEngine;
using NSYSTEM;


public class UIEnum : MonoBehaviour
{
   /// <summary>
   /// Seven equipment tab sprite names, numbered 01 to 07 in index order.
   /// </summary>
   public static string[] tabNames = new string[] { "equip_tabicon_01",
                                        "equip_tabicon_02",
                                        "equip_tabicon_03",
                                        "equip_tabicon_04",
                                        "equip_tabicon_05",
                                        "equip_tabicon_06",
													    "equip_tabicon_07"
                                        };


   /// <summary>
   /// Seven shop tab captions stored as literal text, not as string table keys, so they are shown
   /// as written.
   /// </summary>
   public static string[] shopTabNames = new string[] { "원보",
                                        "옥새",
                                        "금전",
                                        "조각",
                                        "소모품",
                                        "재료",
													    "세트"};


   /// <summary>
   /// Twelve ability label keys whose suffixes are not in numeric order. Index 1 holds key 009 and
   /// index 3 holds 004, so the index, not the suffix, selects the label.
   /// </summary>
   public static string[] statusName = new string[] {   "STRING_UI_HERO_ABILTIY_003",
												   "STRING_UI_HERO_ABILTIY_009",
												   "STRING_UI_HERO_ABILTIY_010",
												   "STRING_UI_HERO_ABILTIY_004",
												   "STRING_UI_HERO_ABILTIY_005",
												   "STRING_UI_HERO_ABILTIY_006",
												   "STRING_UI_HERO_ABILTIY_007",
												   "STRING_UI_HERO_ABILTIY_008",
												   "STRING_UI_HERO_ABILTIY_011",
												   "STRING_UI_HERO_ABILTIY_012",
												   "STRING_UI_HERO_ABILTIY_013",
											   "STRING_UI_HERO_ABILTIY_014"
												   };

	/// <summary>
	/// Nine label keys that mix hero ability and bag label entries, for a different stat layout
	/// than statusName.
	/// </summary>
	public static string[] NewStatusName = new string[] { "STRING_UI_HERO_ABILTIY_003",
												"STRING_UI_HERO_ABILTIY_006",
												"STRING_UI_BAG_LABEL_008",
												"STRING_UI_BAG_LABEL_007",
												"STRING_UI_HERO_ABILTIY_010",
												"STRING_UI_HERO_ABILTIY_011",
												"STRING_UI_HERO_ABILTIY_012",
												"STRING_UI_HERO_ABILTIY_013",
												"STRING_UI_HERO_ABILTIY_016"
												};

    //NSYSTEM을 통해 스트링을 찍음
    public static string[] VIP_TYPE = new string[] {
       "BAGSLOT_MAX_ITEM",
       "BAGSLOT_MAX_ACC",
       "BAGSLOT_MAX_PASSIVESOUL",
       "SHOP_BUY_MAX_GOLD",
       "SHOP_BUY_MAX_KEY",
       "SHOP_BUY_MAX_TIKET",
       "SHOP_RESET_CO_OP",
       "SHOP_RESET_BATTLE",
       "SHOP_RESET_PVP",
       "SHOP_RESET_FELLOW",
       "SHOP_RESET_HONOR",
       "SHOP_RESET_GUILD",
       "SHOP_RESET_BLACKMARKET",
       "SHOP_OPEN_BLACKMARKET_1",
       "SHOP_OPEN_BLACKMARKET_2",
       "UNLOCK_CHARACTER_1ST",
       "UNLOCK_CHARACTER_2ND",
       "UNLOCK_CHARACTER_3RD",
       "UNLOCK_SPECIALCHEST",
       "UNLOCK_5SWEEP",
       "DUNGEONCOUNT_RESET_NORMAL",
       "DUNGEONCOUNT_RESET_DARK",
       "DUNGEONCOUNT_RESET_CO_OP",
       "DUNGEONCOUNT_RESET_EXPEDITION",
       "DUNGEONCOUNT_MAX_NORMAL",
       "DUNGEONCOUNT_MAX_ELITE",
       "DUNGEONCOUNT_MAX_DARK",
       "DUNGEONCOUNT_MAX_RANKING",
       "DUNGEONCOUNT_MAX_1VS1REAL",
       "DUNGEONCOUNT_MAX_CO_OP",
       "EXPEDITION_HERO_REGI_MAX",
       "EXPEDITION_HERO_HIRE_MAX",
       "UNLOCK_5SWEEP_ELITE",
       "UNLOCK_5SWEEP_DARK",
       "DUNGEONCOUNT_RESET_ELITE",
       "UNLOCK_1STARSWEEP",
       "SHOP_BUY_MAX_ORB",
       "SHOP_BUY_MAX_BREAKSTONE", };
}
