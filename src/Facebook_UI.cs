/*
 * Drives a three-tab panel: each tab handler gives only its own tab button the "btn_tab_now"
 * sprite and activates only its own content group. Two other buttons pass Facebook sharing and
 * friend invites to the SDK plugin singleton. Start opens the second tab first, and OnClose
 * destroys the whole panel.
 */
using UnityEngine;

public class Facebook_UI : MonoBehaviour {

    public GameObject   Tap1Group;
    public GameObject   Tap2Group;
    public GameObject   Tap3Group;
    /// <summary>
    /// Indexes 0 to 2 pair with Tap1Group to Tap3Group, and every tab handler writes all three
    /// entries, so the array needs three assigned buttons.
    /// </summary>
    public UIButton[] TopTap    = new UIButton[3];
    public UISprite[]   TopTapNews    = new UISprite[3];

    public void Start() {
        // The second tab shows first whatever active states the groups had in the editor.
        OnClickTopTap2();        
    }
    
    public void OnClickTopTap1() {
        TopTap[0].normalSprite   = "btn_tab_now";
        TopTap[1].normalSprite   = "btn_tab";
        TopTap[2].normalSprite   = "btn_tab";
        Tap1Group.SetActive(true);
        Tap2Group.SetActive(false);
        Tap3Group.SetActive(false);
    }

    public void OnClickTopTap2() {
        TopTap[0].normalSprite   = "btn_tab";
        TopTap[1].normalSprite   = "btn_tab_now";
        TopTap[2].normalSprite   = "btn_tab";
        Tap1Group.SetActive(false);
        Tap2Group.SetActive(true);
        Tap3Group.SetActive(false);
    }

    public void OnClickTopTap3() {
        TopTap[0].normalSprite   = "btn_tab";
        // The sprites are written in a different order here, but as in the other handlers only the
        // clicked tab ends up marked current.
        TopTap[2].normalSprite   = "btn_tab_now";
        TopTap[1].normalSprite   = "btn_tab";
        Tap1Group.SetActive(false);
        Tap2Group.SetActive(false);
        Tap3Group.SetActive(true);
    }

    public void OnClickEnjoyToFB()
    {
        SDK.Plugin.GetInstance().ShareToFB();
         Debug.LogError("OnClickEnjoyToFB---->>>");
    }

    public void OnClickInviteFBFriend() {
        SDK.Plugin.GetInstance().InviteFBFriend();
        Debug.LogError("OnClickInviteFBFriend---->>>");
    }


    public void OnClose() {
        // Removes the object this component sits on, and all three tab groups go with it.
        Destroy(gameObject);
    }
}
