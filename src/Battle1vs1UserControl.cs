/*
 * Fills a 1vs1 player panel with fixed count, level and rank values. For the opponent, it colors
 * the rank by comparing it with the two panels held by the parent Battle1vs1Control.
 */
using UnityEngine;
using CALRERO;
using static Protocol;

public class Battle1vs1UserControl : MonoBehaviour
{
    public UILabel Level;
    public UILabel Name;
    public UILabel Rank;
    public UISprite Nation;
    public UILabel Count;
    public GameObject[] SoulInfo = new GameObject[4];

    [HideInInspector]
    public int PlayerRank;

    public void InitUser(bool bPlayer)
    {
        // The count is wrapped in an NGUI cyan color tag: 5 becomes "[00ffff]5[-]" followed by the
        // localized label.
        string strRank = string.Format("[00ffff]{0:d}[-]" + Data.GetString_UI("STRING_UI_BATTLE_LABEL_014"), 5);
        this.Count.text = strRank;
        this.Level.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + 4;

        strRank = Data.GetString_UI("STRING_UI_BATTLE_CLEAR_008");
        if (bPlayer == true)
        {
            // Rank numbers are hard set, 999 for the player and 1024 otherwise, and fill the {0}
            // slot of the localized rank text.
            PlayerRank = 999;
            strRank = string.Format(strRank, PlayerRank);
            this.Rank.text = strRank;
        }
        else if (bPlayer == false)
        {
            PlayerRank = 1024;
            strRank = string.Format(strRank, PlayerRank);
            this.Rank.text = strRank;
            
            // Both panels are found through the parent control, so the left panel's PlayerRank
            // should be set before this runs. The rank turns red when this number is below the
            // left one, and orange-gold when it is above the right one.
            if (this.PlayerRank < NGUITools.FindInParents<Battle1vs1Control>(this.gameObject).LeftPlayerInfo.GetComponent<Battle1vs1UserControl>().PlayerRank)
            {
                Rank.color = Color.red;
            }
            else if (this.PlayerRank > NGUITools.FindInParents<Battle1vs1Control>(this.gameObject).RightPlayerInfo.GetComponent<Battle1vs1UserControl>().PlayerRank)
            {
                Rank.color = new Color(1.0f, 0.765f, 0.0f);
            }
        }
    }
}
