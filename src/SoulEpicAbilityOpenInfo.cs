/*
 * Shows an ability-unlock result. The result sound plays at once, the ability icon is filled in
 * 1.6 seconds later from the buff table, and closing destroys the whole popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SoulEpicAbilityOpenInfo : MonoBehaviour {
   
    #region Data

    public UISprite AbilityIcon;
    
    int m_nBuffID;
    
    #endregion

    #region Function

    public void InitSoulEquipAbilityOpen( int _nBuffID )
    {
        m_nBuffID = _nBuffID;
        SoundManager.GetInstance().UISoundPlayDelyaed("UI_SND_ITEM_RESULT", 0.0f, gameObject.transform );
        StartCoroutine( DelaySetAbilityIcon( 1.6f ) );
    }

    IEnumerator DelaySetAbilityIcon( float fTime )
    {
        // The icon sprite name is column 2 of the BUFF_Dic row for the stored buff ID.
        yield return new WaitForSeconds( fTime);
        AbilityIcon.atlas              = ResManager.Instance.LoadAtlas( "Atlas/SkillAbilityIconAtlas" );
        AbilityIcon.spriteName       = Data.GetInstance().BUFF_Dic[ m_nBuffID ][2];
    }

    public void OnClickClose()
    {
        DestroyImmediate( gameObject );
    }

    #endregion
}
