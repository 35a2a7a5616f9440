/*
 * Runs one two-button popup used for two prompts: InitReview sets it up as a store review request,
 * and InitMapping as an account link prompt. Each writes its texts and points the buttons'
 * UIButtonMessage at the matching handler. Every handler destroys the popup, and the review
 * handlers also record the answer in PlayerPrefs.
 */
using UnityEngine;

public class ReviewControl : MonoBehaviour 
{
    public UILabel Content;
    public UILabel GotoStoreTitle;
    public GameObject CloseBtn;
    public GameObject ExcuteBtn;

    public void InitReview()
    {
        Content.text = Data.GetString_MSG("STRING_MSG_POPUPGUIDE_REVIEW");
        GotoStoreTitle.text = Data.GetString_UI("STRING_UI_POPUPGUIDE_REVIEW_BUTTON");
        ExcuteBtn.GetComponent<UIButtonMessage>().functionName = "OnClickGotoStore";
        CloseBtn.GetComponent<UIButtonMessage>().functionName = "OnClickClose_Review";
    }

    public void InitMapping(bool IsOption)
    {
        Content.text = Data.GetString_MSG("STRING_MSG_POPUPGUIDE_ID_CONNECT");
        GotoStoreTitle.text = Data.GetString_UI("STRING_UI_POPUPGUIDE_ID_CONNECT_BUTTON");
        ExcuteBtn.GetComponent<UIButtonMessage>().functionName = "OnClickGotoMapping";
        CloseBtn.GetComponent<UIButtonMessage>().functionName = "OnClickClose_Mapping";

        // When opened from the options screen, the action button is hidden, leaving only close.
        if (IsOption)
            ExcuteBtn.SetActive(false);
    }

    public void OnClickGotoStore()
    {
        PlayerPrefs.SetInt("ReviewComplete", System.Convert.ToInt32(true));
        PlayerPrefs.Save();
        DestroyObject(this.gameObject);
        Application.OpenURL("http://storelink.example/review");
    }

    public void OnClickGotoMapping()
    {
        DestroyObject(this.gameObject);
        AnimateUI.GetInstance().OnOpenSettingWindow();
    }

    public void OnClickClose_Review()
    {
        PlayerPrefs.SetInt("ReviewComplete", System.Convert.ToInt32(false));
        // The skip is stored per character level, e.g. level 20 writes "ReviewSkip20" as 1, while
        // ReviewComplete is set to 0.
        PlayerPrefs.SetInt("ReviewSkip" + GAME.GetInstance().getSelectedCharacterInfo().nLevel, System.Convert.ToInt32(true));
        PlayerPrefs.Save();
        DestroyObject(this.gameObject);
    }

    public void OnClickClose_Mapping()
    {
        DestroyObject(this.gameObject);
    }
}
