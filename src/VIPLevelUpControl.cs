/*
 * A VIP level-up notice. Create loads the prefab, parents it at zero position and unit scale, then
 * calls Init. Init plays a sound and fills the title, grade text, message and the new grade's
 * benefit tooltip. Closing plays the panel's reverse tween, destroys the object after it, and
 * sends a refresh-new-flag request.
 */
using System.Collections.Generic;
using CALRERO;
using CALRERO.Attributes;
using UnityEngine;

public class VIPLevelUpControl : MonoBehaviour
{
    public GameObject RootPanel;
    public UILabel    Title;
    public UILabel    VIPLabel;
    public UILabel    InfoLabel;
    public GameObject CloseBtn;

    public static VIPLevelUpControl Create(Transform parent, int nVipGrade)
    {
        GameObject lvUpObj = (GameObject)ResManager.Instance.Load("UI/UI_VIPLevelUp");
        lvUpObj.transform.parent        = parent;
        lvUpObj.transform.localPosition = Vector3.zero;
        lvUpObj.transform.localScale    = Vector3.one;

        VIPLevelUpControl script = lvUpObj.GetComponent<VIPLevelUpControl>();
        script.Init(nVipGrade);
        return script;
    }

    public void Init(int vipGrade)
    {
        SoundManager.GetInstance().UISoundPlay("UI_SND_GAMEUI_BATTLE_COMPLETE", gameObject.transform);

        Title. text = Data.GetString_UI("STRING_UI_VIP_LEVELUP1");
        VIPLabel.text = Data.GetString_UI("STRING_UI_VIP_LEVELUP2", vipGrade);
        InfoLabel.text = Data. GetString_MSG("STRING_MSG_VIP_LEVELUP1", vipGrade);
        CloseBtn.UILabel_Text(Data.GetString_UI("STRING_UI_BAG_MENU_005"));

        // A grade missing from VIP_LEVEL_Dic makes the indexer throw. Column 1 is the tooltip key,
        // the same one the benefit popup uses.
        List<string> vipLevelData = Data.GetInstance().VIP_LEVEL_Dic[vipGrade];
        string benefitText = Data.GetString_TOOLTIP(vipLevelData[1]);
        RootPanel.GetChildComponent<UILabel>("DraggablePanel/Benefit").text = benefitText;
    }

    #region NGUI

    [UsedImplicitly]
    public void OnClickClose()
    {
        Destroy(gameObject, RootPanel.TweenPlayReverse());

        // The refresh request is sent when the popup closes, with no callback.
        UINetManager.GetInstance().OnRequestRefreshNewFlag(
            GAME.GetInstance().accountInfo.accountID,
            NetClient.GetInstance().chatChannelID,
            0,
            GAME.GetInstance().GetMinTime(),
            true,
            null);
    }

    #endregion
}
