/*
 * Fills one soul slot from the soul's table row, plus its level, star level and grade.
 */
using UnityEngine;

public class UIExpeditionSoulInfo : MonoBehaviour
{
    public UILabel      SoulName;
    public UISprite     SoulIcon;
    public UILabel      Level;
    public UISprite     Star;
    public UISprite     SlotBg;
    
    public void InitSoulInfo(Soul soul)
    {
        var list = Data.GetInstance().SOUL_Dic[soul.nSoulID];
        SoulName.text = Data.GetString_NAMING(list[0]);

        // Entry 25 of the row names the atlas, which is loaded from under Atlas/. Entry 26 names
        // the sprite inside that atlas.
        SoulIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + list[25]);
        SoulIcon.spriteName = list[26];

        Level.text = soul.nLevel.ToString();
        // For example, star level 3 gives the sprite name soulcard_rank_ES03.
        Star.spriteName = "soulcard_rank_ES0" + soul.nStarLevel.ToString();

        int nGradeName = GAME.GetInstance().SoulMgr.GetSoulGradeName(soul.nGrade);
        SlotBg.spriteName = "itemslot02_0" + nGradeName.ToString();
    }
}
