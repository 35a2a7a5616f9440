/*
 * Describes one purchasable shop entry and offers two factories that fill it from different
 * sources. FromJson_PackageItem reads a package object from the server, and FromShopGoodsType
 * copies a ShopGoodsType record and turns its main and bonus items into an item list. Each factory
 * fills only part of the fields, and the rest keep their defaults. For packages, shop_item_id and
 * the sale fields stay 0; for goods, package_id, grade, viplevel, OriginlValue, lefttime and
 * desciption are left unset.
 */
using System.Collections.Generic;

namespace CALRERO
{
    public class ShopItem
    {
        public int shop_item_id;
        public int buy_count; // 구매 가능 시간 횟수
        public int sale_rate;
        public int sale_starttime;
        public int sale_endtime;
        public eShopSaleType sale_type;
        public eItemBuyPriceType buy_price_type; // 가격 플래그
        public int buy_price_value;
        public int max_buy_count; // 리필 샵에서 남은 횟수 표시할 때 사용한다. ( max - cur)
        public int total_buy_count; // 0 이면 무한
        public int buy_group_id;
        public string desciption;
        public string name1;
        public string name2;
        public string tooltip;

        /// <summary>
        /// Both factories set itemName to the same value as name1.
        /// </summary>
        public string itemName;
        public string product_id;
        public int DoubleSwitch; // 1: 50% //2: 100% 구매 보상 두배
        public int Discount;  // 할인율 1: 10% / 2: 20% .....
        public int OriginlValue;
        public long lefttime;

        public string Shop_Icon_Atlas;
        public int package_id;
        public int grade;
        public int viplevel;
        public Item[] item_list;

        public ShopItem()
        {
        }

        static public ShopItem FromJson_PackageItem(JSONObject jitem)
        {
            ShopItem shop_item = new ShopItem();

            UnityEngine.Debug.Log("MMMMMMMMMMMMMM" + jitem.ToString());

            shop_item.package_id = jitem.GetInt("package_id");
            shop_item.buy_price_type = (eItemBuyPriceType)jitem.GetInt("buy_price_type");
            shop_item.buy_price_value = jitem.GetInt("buy_price_value");
            shop_item.buy_count = jitem.GetInt("buy_count");
            shop_item.max_buy_count = jitem.GetInt("max_buy_count");
            shop_item.grade = jitem.GetInt("grade");
            shop_item.viplevel = jitem.GetInt("vip_level");
            // Name1 and the description go through Data.GetString_Localize here, while name2 and
            // tooltip keep the raw strings.
            shop_item.name1 = Data.GetString_Localize(jitem.GetString("name_cn1"));
            shop_item.name2 = jitem.GetString("name_cn2");
            shop_item.itemName = shop_item.name1;
            shop_item.desciption = Data.GetString_Localize(jitem.GetString("detail_cn"));
            shop_item.tooltip = jitem.GetString("tooltip_cn");
            shop_item.product_id = jitem.GetString("productid");

            JSONObject itemArrayJson = jitem["item_list"];
            // Builds one Item per element of item_list, in array order, copying id, count, enchant
            // grade and enchant level.
            shop_item.item_list = new Item[itemArrayJson.Count];

            for (int j = 0; j < itemArrayJson.Count; ++j)
            {
                JSONObject obj = itemArrayJson[j];

                Item item = new Item();
                item.nItemID = obj.GetInt("item_id");
                item.nItemCnt = obj.GetInt("item_num");
                item.nEnchantGrade = obj.GetInt("item_grade");
                item.nEnchantLevel = obj.GetInt("item_level");

                shop_item.item_list[j] = item;
            }

            // This reassignment sets the final product_id, replacing the GetString result read
            // above.
            shop_item.product_id = jitem.OptString("productid");

            // DoubleSwitch and Discount are read only for real-money packages and stay 0 for other
            // price types.
            if (shop_item.buy_price_type == eItemBuyPriceType.PriceType_PayReal)
            {
                shop_item.DoubleSwitch = jitem.GetInt("DoubleSwitch");
                shop_item.Discount = jitem.GetInt("Discount");
            }

            shop_item.total_buy_count = jitem.GetInt("total_buy_count");
            shop_item.OriginlValue = jitem.GetInt("OriginlValue");
            shop_item.lefttime = jitem.GetLong("lefttime");
            shop_item.Shop_Icon_Atlas = jitem.GetString("Shop_Icon_Atlas");

            return shop_item;
        }

        static public ShopItem FromShopGoodsType(ShopGoodsType item)
        {
            List<Item> itemList = new List<Item>();

            // An id of 0 means no item, so the list holds zero, one or two entries, main item
            // first.
            if (item.item_id != 0)
            {
                Item player_item = new Item();
                player_item.nItemID = item.item_id;
                player_item.nItemCnt = item.item_num;

                itemList.Add(player_item);
            }

            if (item.bonus_item_id != 0)
            {
                Item player_item = new Item();
                player_item.nItemID = item.bonus_item_id;
                player_item.nItemCnt = item.bonus_item_num;

                itemList.Add(player_item);
            }

			// The max buy count comes from Data by the first item's id. When there is no item, or
			// that lookup returns 0 or less, the goods' own max_buy_count is used; a lookup of 0
			// with max_buy_count 3 gives 3.
			int maxBuyCount_In_Data = itemList.Count > 0 ? Data.GetInstance().GetMaxBuyCountByItemId(itemList[0].nItemID) : 0;
			if (maxBuyCount_In_Data <= 0) maxBuyCount_In_Data = item.max_buy_count;

            return new ShopItem()
            {
                shop_item_id = item.shop_item_id,
                buy_count = item.buy_count,
				max_buy_count = maxBuyCount_In_Data,
                buy_price_type = item.buy_price_type,
                buy_price_value = item.buy_price_value,
                buy_group_id = item.buy_group_id,
                sale_rate = item.sale_rate,
                sale_starttime = item.sale_starttime,
                sale_endtime = item.sale_endtime,
                sale_type = item.sale_type,
                name1 = item.name_cn1,
                name2 = item.name_cn2,
                tooltip = item.tooltip_cn,

                itemName = item.name_cn1,
                item_list = itemList.ToArray(),
                product_id = item.product_id,
                total_buy_count = item.total_buy_count,
                DoubleSwitch = item.DoubleSwitch,
                Discount = item.Discount,
                Shop_Icon_Atlas = item.Shop_Icon_Atlas
            };
        }
    }

}
