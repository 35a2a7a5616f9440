/*
 * Fills the character summary panel with the account name, the selected character's level and
 * class icon, its combat power divided by 10, and an experience bar. SetBaseInfo also shows the
 * class-extension marker when any account character has reached the second or third class level
 * limit. PlayerPrefs keys record that marker. OnExpChange can run alone whenever experience
 * changes, and SetWarPoint rewrites the power value.
 */
using UnityEngine;

public class CharacterBaseInfo : MonoBehaviour 
{
    public UILabel Name;
    public UILabel Level;
    public UILabel WarPointTitle;
    public UILabel WarPoint;
    public UISprite ClassIcon;
    public UISlider Exp;
    public GameObject CharExtendCheck;

    private long m_CurExp;
    private long m_NextExp;
    double m_CalcExp;   // 계산된 경험치

    public void SetBaseInfo()
    {
        OnExpChange();

        Name.text = GAME.GetInstance().accountInfo.strAccountName;
        Level.text = GAME.GetInstance().getSelectedCharacterInfo().nLevel.ToString();

        int classType = GAME.GetInstance().getSelectedCharacterInfo().nClassType;

        // The sprite name is built from the class number. For example, class 2 gives
        // info_character_class02.
        ClassIcon.spriteName = "info_character_class0" + classType;
        WarPointTitle.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_BATTLE_POWER");

        // The class type starts at 1 and is shifted to a 0-based index. The stored power is
        // divided by 10 for display.
        int nWarPoint = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1] / 10;

        WarPoint.text = nWarPoint.ToString();

        bool bClass2 = false;
        bool bClass3 = false;
        // One character at or above a threshold is enough to set its flag. The third-class check
        // is nested, so it only applies to characters that also passed the second-class level.
        for (int i = 0; i < GAME.GetInstance().accountInfo.stCharInfo.Count; i++)
        {
            if (GAME.GetInstance().accountInfo.stCharInfo[i].nLevel >= Data.GetConstInt("DEF_2ndCLASS_RESTRICTION_LEVEL"))
            {
                bClass2 = true;
                if (GAME.GetInstance().accountInfo.stCharInfo[i].nLevel >= Data.GetConstInt("DEF_3ndCLASS_RESTRICTION_LEVEL"))
                {
                    bClass3 = true;
                }
            }
        }

        if (bClass2)
        {
            // If the key is missing, it is created with the value check and the marker is shown.
            // Later calls show the marker only while the stored value is still check. This method
            // never hides the marker.
            if (!PlayerPrefs.HasKey("CharCheck1"))
            {
                PlayerPrefs.SetString("CharCheck1", "check");
                CharExtendCheck.SetActive(true);
            }
            else
            {
                if (PlayerPrefs.GetString("CharCheck1").Equals("check"))
                    CharExtendCheck.SetActive(true);
            }
        }

        if (bClass3)
        {
            if (!PlayerPrefs.HasKey("CharCheck2"))
            {
                PlayerPrefs.SetString("CharCheck2", "check");
                CharExtendCheck.SetActive(true);
            }
            else
            {
                if (PlayerPrefs.GetString("CharCheck2").Equals("check"))
                    CharExtendCheck.SetActive(true);
            }
        }

        // Saves any keys created above to disk.
        PlayerPrefs.Save();
    }

    public void OnExpChange()
    {
        m_CurExp = GAME.GetInstance().getSelectedCharacterInfo().nExp;

        // Example: 300 experience against a next-level requirement of 1200 gives a bar value of
        // 0.25. The requirement is read from the first column of the next level's experience data.
        // At the maximum level, the bar is shown empty.
        if (GAME.GetInstance().getSelectedCharacterInfo().nLevel + 1 <= Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
        {
            System.Collections.Generic.List<string> strData = Data.GetInstance().GetExpData(GAME.GetInstance().getSelectedCharacterInfo().nLevel + 1);

            m_NextExp = long.Parse(strData[0]);
            m_CalcExp = m_CurExp / (double)m_NextExp;

            Exp.value = (float)m_CalcExp;
        }
        else if (GAME.GetInstance().getSelectedCharacterInfo().nLevel + 1 > Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
        {
            Exp.value = 0f;
        }
    }

    public void SetWarPoint()
    {
        // Shows the stored power as it is, without the division by 10 that SetBaseInfo applies.
        WarPoint.text = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1].ToString();
    }
}
