/*
 * Shows one seven-day shop package and handles buying it. InitData stores the package id, buy day
 * and item list, and shows the original price as twice the buy price, so 150 displays as 300.
 * OnClickBuy checks inventory and cash, then opens a confirmation popup whose confirm button calls
 * Sendbuy to send the purchase request.
 */
using UnityEngine;
using CALRERO.Attributes;

public class SevenDayShop : MonoBehaviour
{
    public UILabel itemName;
    public UILabel OriValue;
    public UILabel DiscountValue;
    public UISprite SellCheck;
    public GameObject GetBtn;
    public GameObject m_popup;

    Item[] items;
    int day;
    int pakageid;

    private GameObject m_confirmPopup;
    public GameObject ConfirmPopup { get { return m_confirmPopup; } }

    public void InitData(JSONObject json)
    {
        SellCheck.enabled = false;
        GetBtn.GetComponent<UIButton>().isEnabled = true;
        pakageid = json.GetInt("package_id");
        DiscountValue.text = json.GetInt("buy_price_value").ToString();
        itemName.text = Data.GetString_Localize(json.GetString("name_cn1"));
        GetBtn.GetComponentInChildren<UILabel>().text = Data.GetString_UI("STRING_UI_SHOP_BUTTON_001");
        OriValue.text = (json.GetInt("buy_price_value")*2).ToString();
        JSONObject item = json.Get("item_list");
        day = json.GetInt("buy_day");
         items = new Item[item.Count];
         for (int i = 0; i < item.Count; ++i)
         {
            Item itempart = new Item();
            itempart.nItemID = item[i].GetInt("item_id");
            itempart.nItemCnt = item[i].GetInt("item_num");
            itempart.nEnchantGrade = item[i].GetInt("item_grade");
            itempart.nEnchantLevel = item[i].GetInt("item_level");
            items[i] = itempart;

         }

         // The buy button is enabled only while day purchases are allowed and buy_count is below
         // max_buy_count. When days allow buying but the limit is reached, for example 1 of 1, the
         // sold check is shown.
         if(!(AnimateUI.GetInstance().m_SevendayEvent.GetComponent<SevenDayevent>().IsEnableGetByDayCount() && json.GetInt("buy_count") < json.GetInt("max_buy_count") ))
         {
             GetBtn.GetComponent<UIButton>().isEnabled = false;
             if (AnimateUI.GetInstance().m_SevendayEvent.GetComponent<SevenDayevent>().IsEnableGetByDayCount())
             {
                 SellCheck.enabled = true;
             }
         }

    }

    [UsedImplicitly]
    public void OnClickItem()
    {
        // The loaded popup receives the stored items, displayed name and buy day.
        m_popup = (GameObject)ResManager.Instance.Load("UI/UI_ShopPackagePopup");
        m_popup.GetComponent<ShopPackagePopupControl>().Init(transform, items, itemName.text,day);
    }

    [UsedImplicitly]
    public void OnClickBuy()
    {
        if (GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI())
        {
            return;
        }

        // The price is parsed back from the discount label, so that label must hold only the
        // integer set by InitData. Too little cash opens a message that leads to the ruby shop.
        if (GAME.GetInstance().accountInfo.nCash < int.Parse(DiscountValue.text))
        {
            HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().gameObject.transform, Data.GetString_MSG("STRING_MSG_LOBBY_003"), CALRERO.UI_ID.SHOP_RUBY);
            return;
        }

        var szDesc = string.Format(Data.GetString_MSG("STRING_MSG_7ENENT_BUY_001"), int.Parse(DiscountValue.text), day);
        var confirmWindow = PopupControl.TwoButton(AnimateUI.GetInstance().transform);
        confirmWindow.Message = szDesc;
        confirmWindow.SetConfirmBtn(Sendbuy, null);

        // Kept so other code can reach the open confirmation popup through ConfirmPopup.
        m_confirmPopup = confirmWindow.gameObject;
    }

    public void Sendbuy()
    {
        UINetManager.GetInstance().RequestSevendayEventPakage(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, pakageid);
    }

}
