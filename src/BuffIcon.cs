/*
 * Declares a buff icon's label and sprite references, with fields for its buff id, span time,
 * update flag, target time and a text buffer. It also has an entry method that takes a buff id and
 * a span time.
 */
using UnityEngine;
using System;
using System.Text;

public class BuffIcon : MonoBehaviour 
{
    public UILabel  SpanTime = null;
    public UISprite Icon = null;
    
    int     m_buffID = 0;
    int     m_nSpanTime = 0;

    bool    m_bUpdateTime = false;

    DateTime m_targetTime;
    StringBuilder TempBuffer = new StringBuilder(string.Empty);

    public void InitBuffIcon(int nBuffID, int nSpanTime)
    {
    }   
}
