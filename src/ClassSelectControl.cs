/*
 * Drives the class selection screen. It sets the title and description labels, numbers each
 * ClassSelectInfo card by its array position, and highlights one card as selected while dimming
 * the others.
 */
using UnityEngine;

public class ClassSelectControl : MonoBehaviour
{
    public UILabel SwordMasterTitle;
    public UILabel WarrierTitle;
    public UILabel UnknownTitle;
    public UILabel Description;
    public ClassSelectInfo[] Classes;

    public void InitClassSelect()
    {
        InitString();

        for (int i = 0; i < Classes.Length;i++)
        {
            Classes[i].InitClassSelectInfo(i);
        }
    }

    public void SelectedClass(int nIndex)
    {
	    // Divisor that turns 0–255 channel values into Unity's 0–1 colour range, e.g. 135/255 ≈
	    // 0.53.
	    float ColorValue = 255f;
        
        for (int i = 0; i < Classes.Length; i++)
        {
            // The card at nIndex turns red and is flagged selected. Every other card gets the
            // muted brown and is unflagged.
            if (i != nIndex)
            {
                Classes[i].Title.color = new Color(135 / ColorValue, 115 / ColorValue, 90 / ColorValue);
                Classes[i].IsSelected = false;
            }
            else if(i == nIndex)
            {
                Classes[i].GetComponentInChildren<ClassSelectInfo>().Title.color = Color.red;
                Classes[i].IsSelected = true;
            }
        }
    }

    private void InitString()
    {
        WarrierTitle.text = Data.GetString_NAMING("STRING_NAMING_PC_001");
        SwordMasterTitle.text = Data.GetString_NAMING("STRING_NAMING_PC_002");
        Description.text = Data.GetString_UI("STRING_UI_HERO_SELECT_011");
    }
}
