/*
 * Shows both indicator sprites for the current page and only NearPage for a neighbouring page;
 * InitMainPagePtn does nothing.
 */
using UnityEngine;

public class ModeMainPagePtnInfo : MonoBehaviour {
    public UISprite NearPage;

    public UISprite CurrentPage;

    public void InitMainPagePtn(int nPageIndex)
    {

    }

    public void SetCurrentPage()
    {
        CurrentPage.enabled = true;
        NearPage.enabled = true;
    }

    public void SetNearPage()
    {
        CurrentPage.enabled = false;
        NearPage.enabled = true;
    }
}
