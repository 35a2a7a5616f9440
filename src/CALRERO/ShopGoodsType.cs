/*
 * Holds one shop goods entry as a plain record of public fields, built by the static FromJson,
 * which reads each field from a JSONObject under a key that matches the field name, with
 * product_id the only exception. Nothing checks or relates the values, and callers read the fields
 * directly once FromJson returns.
 */
namespace CALRERO
{
    /*================= 
	    橱窗物品种类
	===================*/
    public class ShopGoodsType
    {
        #region 成员
        public int shop_item_id;
        public int group_id;
        public int buy_group_id;
        public int buy_count;
        public int max_buy_count;
        public int sale_rate;
        public string name_cn1;
        public string name_cn2;
        public string tooltip_cn;
        public int item_id;
        public int item_num;
        public int bonus_item_id;
        public int bonus_item_num;
        public eItemBuyPriceType buy_price_type;
        public int buy_price_value;
        public int sale_starttime;
        public int sale_endtime;
        public eShopSaleType sale_type;
        public int use_guild_lv;
        public string product_id;
        public int total_buy_count;
        public int DoubleSwitch;
        public int Discount;
        public string Shop_Icon_Atlas;
        #endregion

        #region static 
        /// <summary>
        /// Each call builds a fresh instance and fills it field by field, so separate results share
        /// no state and the order of the reads does not change the outcome.
        /// </summary>
        public static ShopGoodsType FromJson(JSONObject jo)
        {
            ShopGoodsType result = new ShopGoodsType();
            result.shop_item_id = jo.GetInt("shop_item_id");
            result.group_id = jo.GetInt("group_id");
            result.buy_group_id = jo.GetInt("buy_group_id");
            result.buy_count = jo.GetInt("buy_count");
            result.max_buy_count = jo.GetInt("max_buy_count");
            result.sale_rate = jo.GetInt("sale_rate");
            result.name_cn1 = jo.GetString("name_cn1");
            result.name_cn2 = jo.GetString("name_cn2");
            result.tooltip_cn = jo.GetString("tooltip_cn");
            result.item_id = jo.GetInt("item_id");
            result.item_num = jo.GetInt("item_num");
            result.bonus_item_id = jo.GetInt("bonus_item_id");
            result.bonus_item_num = jo.GetInt("bonus_item_num");
            // The cast accepts any integer, so a number outside the enum's named members is stored
            // unchanged rather than rejected; the same holds for sale_type below.
            result.buy_price_type = (eItemBuyPriceType)jo.GetInt("buy_price_type");
            result.buy_price_value = jo.GetInt("buy_price_value");
            result.sale_starttime = jo.GetInt("sale_starttime");
            result.sale_endtime = jo.GetInt("sale_endtime");
            result.sale_type = (eShopSaleType)jo.GetInt("sale_type");
            result.use_guild_lv = jo.GetInt("use_guild_lv");
            // This key is "productid", without the underscore of the field name, and it is read
            // with OptString while the other strings use GetString, so renaming the field does not
            // rename the key.
            result.product_id = jo.OptString("productid");
            result.total_buy_count = jo.GetInt("total_buy_count");
            result.DoubleSwitch = jo.GetInt("DoubleSwitch");
            result.Discount = jo.GetInt("Discount");
            result.Shop_Icon_Atlas = jo.GetString("Shop_Icon_Atlas");
            return result;
        }
        #endregion
    }
}   // namespace CALRERO
