/*
 * Fills one soul card in the 1vs1 battle UI from the SOUL_Dic row for a soul ID: name, face sprite
 * from its atlas, grade background, level text and rank sprite.
 */
using UnityEngine;
using DeckCommand;
using Dic = System.Collections.Generic.Dictionary<string, object>;
using System.Collections.Generic;
using static Protocol;
using CALRERO;

public class Battle1vs1SoulInfo : MonoBehaviour
{
    public UILabel Name;
    public UISprite Face;
    public UISprite Grade;
    public UILabel labelLevel;
    public UISprite GradeBg;
    public void InitSoulInfo(int nSoulID, int level, int startlevel, int nGrade)
    {
        // A level of 0 is shown as 1.
        if (level == 0) level += 1;
        // The dictionary indexer throws KeyNotFoundException for an ID that is not in the table.
        List<string> Soul = Data.GetInstance().SOUL_Dic[nSoulID];
        Name.text = Data.GetString_NAMING(Soul[(int)SOUL.NAMING_CN]);
        Face.atlas = ResManager.Instance.LoadAtlas("Atlas/" + Soul[(int)SOUL.CARD_FACE_ATLAS]);
        Face.spriteName = Soul[(int)SOUL.CARD_FACE_UI];

        //소울 Grade 숫자 표시
        GradeBg.spriteName = "itemslot02_0" + GAME.GetInstance().SoulMgr.GetSoulGradeName(nGrade);

        labelLevel.text = level.ToString();

        // The sprite name comes from startlevel; 3 gives "soulcard_rank_ES03", and
        // MakePixelPerfect then sizes the sprite to that image.
        Grade.spriteName = "soulcard_rank_ES0" + startlevel.ToString();
        Grade.MakePixelPerfect();
      
    }
}
