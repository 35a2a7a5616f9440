/*
 * Shows a reward result window. InitItem sets the localized title, subtitle and button text and
 * hands the items to CommonResultItemCtrl, either as a list or as JSON. The JSON overload can
 * switch to the treasure shop wording and show achievement experience.
 */
using CALRERO;
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

/// <summary>
/// 아이템 수령 결과창
/// </summary>
public class CommonReward : MonoBehaviour
{
	public UILabel Title;
	public UILabel SubTitle;
	public UIButton OkBtn;

	public CommonResultItemCtrl ctrl;


	// 경험치
	public GameObject ExpGroup;
	public UILabel ExpValue;

	internal bool useCommonRewardCell;

    // 텍스트 다국어 처리
    void InitString(bool bTreasureShopOpen = false)
    {
        if (bTreasureShopOpen)
        {
            Title.text = Data.GetString_UI("STRING_UI_GACHASHOP_BUY_TITLE");
            SubTitle.text = Data.GetString_UI("STRING_UI_GACHASHOP_BUY_MESSAGE");
        }
        else
        {
            Title.text = Data.GetString_UI("STRING_UI_ITEM_GET_REWARD_01");
            SubTitle.text = Data.GetString_UI("STRING_UI_ITEM_GET_REWARD_02");
        }
        OkBtn.title.text = Data.GetString_UI("STRING_UI_BAG_LABEL_011");

    }

	public void InitItem(List<Item> _itemList)
    {
        // The list overload always uses the default reward wording.
        InitString();
		ctrl.InitItems(_itemList, true);
    }

    public void InitItem(JSONObject json, bool bTreasureShop = false, bool bAchievementReward = false)
    {
		// 업적일경우 경험치 출력 추가
		if(bAchievementReward && AnimateUI.GetInstance().Achievement.GetComponent<AchievementControl>().RewardExp != 0)
		{
			ExpGroup.SetActive(true);
			ExpValue.text = AnimateUI.GetInstance().Achievement.GetComponent<AchievementControl>().RewardExp.ToString();
		}

        InitString(bTreasureShop);
		ctrl.InitItems(json, true);
    }

    public void OnClickClose()
    {
        DestroyObject(gameObject);
    }
}
