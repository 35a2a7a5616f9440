/*
 * Fills one class detail card's labels from the UI string table and, when the create button is
 * clicked, requests a new character of that class. InitClassContent must run first, because it
 * stores the index that both the label choice and the create request depend on.
 */
using UnityEngine;

public class ClassContent : MonoBehaviour
{
    public UILabel ClassName;
    public UILabel WeaponTitle;
    public UILabel WeaponType;
    public UILabel Content;
    public UILabel CreateBtnBtnTitle;
    public UILabel Description;

    public UISprite ClassSprite;
    public GameObject ReturnBtn;

    /// <summary>
    /// Only values 0 and 1 lead to class-specific text or a create request.
    /// </summary>
    private int m_nClassIndex;

    public void InitClassContent(int nIndex)
    {
        m_nClassIndex = nIndex;

        InitString(nIndex);
    }

    public void OnClickCreate()
    {
        long accountID = GAME.GetInstance().accountInfo.accountID;

        // Index 0 sends class code 1 and index 1 sends class code 2. Any other index sends no
        // request.
        if (m_nClassIndex == 0)
        {
            UINetManager.GetInstance().RequestCreateCharacter(accountID, 1);
        }
        else if (m_nClassIndex == 1)
        {
            UINetManager.GetInstance().RequestCreateCharacter(accountID, 2);
        }
    }

    private void InitString(int nIndex)
    {
        WeaponTitle.text = Data.GetString_UI("STRING_UI_HERO_SELECT_002"); //무기
        // For indices other than 0 or 1, ClassName, WeaponType and Content keep their previous
        // text. The shared labels below are set in every case.
        if (nIndex == 0)
        {
            ClassName.text = Data.GetString_UI("STRING_UI_HERO_SELECT_009"); //강화형
            WeaponType.text = Data.GetString_UI("STRING_UI_HERO_SELECT_003"); //대형도끼
            Content.text = Data.GetString_UI("STRING_UI_HERO_SELECT_005");
        }
        else if (nIndex == 1)
        {
            ClassName.text = Data.GetString_UI("STRING_UI_HERO_SELECT_010"); //속성형
            WeaponType.text = Data.GetString_UI("STRING_UI_HERO_SELECT_004");//기사 대검
            Content.text = Data.GetString_UI("STRING_UI_HERO_SELECT_006");
        }
        ReturnBtn.GetComponentInChildren<UILabel>().text = Data.GetString_UI("STRING_UI_HERO_SELECT_007"); //뒤로 가기
        CreateBtnBtnTitle.text = Data.GetString_UI("STRING_UI_HERO_SELECT_008");
        Description.text = Data.GetString_UI("STRING_UI_HERO_SELECT_012");
    }
}
