/*
 * Fills one row of a soul ability list: grade decoration sprites for magic, rare and epic souls,
 * the buff's tooltip text, and a notice with shifted text placement when _nDummyStarLevel is above
 * _nStarLevel. Other grades keep the sprites already set.
 */
using CALRERO;
using UnityEngine;

public class SoulAbilityContentInfo : MonoBehaviour
{
    public UILabel Content;

    public UILabel NotOpenNotice;

    public UISprite GradeLine;

    public UISprite GradeDecoBig;

    public UISprite GradeDecoSmall;

    public UISprite GradeLight;

    public void InitSoulAbilityContent(int _nBuffID, int _nDummyStarLevel, int _nStarLevel, bool _bPreView, SOUL_GRADE _eGradeType)
    {
        if (_eGradeType == SOUL_GRADE.MAGIC)
        {
            GradeLine.spriteName = "soul_change_line02";
            GradeDecoBig.spriteName = "soul_change_frame01-1";
            GradeDecoSmall.spriteName = "soul_change_frame01-2";
            GradeLight.spriteName = "soul_change_light01";
        }
        else if (_eGradeType == SOUL_GRADE.RARE)
        {
            GradeLine.spriteName = "soul_change_line03";
            GradeDecoBig.spriteName = "soul_change_frame02-1";
            GradeDecoSmall.spriteName = "soul_change_frame02-2";
            GradeLight.spriteName = "soul_change_light02";
        }
        else if (_eGradeType == SOUL_GRADE.EPIC)
        {
            GradeLine.spriteName = "soul_change_line04";
            GradeDecoBig.spriteName = "soul_change_frame03-1";
            GradeDecoSmall.spriteName = "soul_change_frame03-2";
            GradeLight.spriteName = "soul_change_light03";
        }
        // Buff 0 blanks the text and hides the notice only when the star level is also 0; a
        // positive ID reads column 3 of the buff row as a tooltip key.
        if (_nBuffID == 0)
        {
            Content.text = string.Empty;
            if (_nStarLevel == 0)
            {
                NotOpenNotice.enabled = false;
            }
        }
        else if (_nBuffID > 0)
        {
            Content.text = Data.GetString_TOOLTIP(Data.GetInstance().BUFF_Dic[_nBuffID][3]);
        }
        // The decorations show only when the two star levels match.
        if (_nDummyStarLevel != _nStarLevel)
        {
            GradeDecoBig.enabled = false;
            GradeDecoSmall.enabled = false;
        }
        else if (_nDummyStarLevel == _nStarLevel)
        {
            GradeDecoBig.enabled = true;
            GradeDecoSmall.enabled = true;
        }
        // E.g. _nDummyStarLevel 3 over _nStarLevel 1 puts 3 into the guide message and moves the
        // content to y 10; the notice is switched on only for a positive buff ID, but its text is
        // set either way. Otherwise the notice text clears and the content sits at y 25.
        if (_nDummyStarLevel > _nStarLevel)
        {
            if (_nBuffID > 0)
            {
                NotOpenNotice.enabled = true;
            }
            NotOpenNotice.text = Data.GetString_MSG("STRING_MSG_SPECIALBUFF_SOULRANK_GUIDETEXT", _nDummyStarLevel);
            Content.transform.localPosition = new Vector3(0f, 10f);
        }
        else if (_nDummyStarLevel <= _nStarLevel)
        {
            NotOpenNotice.text = string.Empty;
            Content.transform.localPosition = new Vector3(0f, 25f);
        }
    }
}
