/*
 * Drives one fighter's HP and MP sliders and a row of relation bubbles in the 1vs1 battle UI. An
 * InitPlayerInfo overload stores the current and maximum values. startShow then raises the HP
 * slider from its current value through the CoShowGauge coroutine, which at the end lights and
 * then silently clears each bubble. During the fight, addHP, addMP, SetCurHP, resetMP and
 * MaxHpchange update the shared CurHP, CurMP and maximum fields and redraw the matching slider as
 * current divided by maximum. BubbleOn and BubbleOff toggle the second child sprite of each
 * relation object and start the add or remove effect objects.
 */
using UnityEngine;
using System.Collections;
using DeckCommand;
using Dic = System.Collections.Generic.Dictionary<string, object>;
using System.Collections.Generic;
using static Protocol;
using CALRERO;

public class Battle1vs1PlayerInfo : MonoBehaviour
{
    public UISlider Hp;
    public UISlider Mp;
    /// <summary>
    /// Relations, BubbleAddEffect and BubbleRemoveEffect are indexed in parallel. BubbleOff and
    /// CoShowGauge loop over a fixed five, so each array needs at least five entries. Each relation
    /// object needs a second child with a UISprite whose enabled flag marks the bubble as lit.
    /// </summary>
    public GameObject[] Relations = new GameObject[5];
    public GameObject[] BubbleAddEffect;
    public GameObject[] BubbleRemoveEffect;
    [HideInInspector]
    public int CurHP;
    [HideInInspector]
    public int CurMP;
    /// <summary>
    /// Maximums are the divisors for every slider ratio; only the InitPlayerInfo overloads, resetMP
    /// and MaxHpchange set them.
    /// </summary>
    private int m_nMaxHP;
    private int m_nMaxMP;
    /// <summary>
    /// Compared against NIGHTMARE and WARRIOR to decide how the relation bubbles are shown.
    /// </summary>
    private int _nClassType;

    /// <summary>
    /// Sets the current values equal to the maximums without touching any slider; the sliders
    /// change only when startShow, a setter or the other overload runs.
    /// </summary>
    public void InitPlayerInfo(int nHP, int nMP, int nClassType)
    {
        m_nMaxHP = nHP;
        m_nMaxMP = nMP;
        CurHP = nHP;
        CurMP = nMP;
        _nClassType = nClassType;
    }
    
    public void InitPlayerInfo(int curHP,int MaxHp,int nMp,int MaxMp, int nClassTYpe,bool bchange = false)
    {
        m_nMaxHP = MaxHp;
        m_nMaxMP = MaxMp;

        // Only the LOAD_OF_MASTER sub mode ignores the given current HP and starts full; the
        // expedition branch and the default branch both keep curHP.
        if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.EXPEDITION_DUNGEON)
        {
            CurHP = curHP;
        }
        else if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.LOAD_OF_MASTER)
        {
            CurHP = MaxHp;
        }
        else
        {
            CurHP = curHP;
        }

        // An MP of -1 means full: with MaxMp 80 and nMp -1, CurMP becomes 80.
        if(nMp == -1)
        {
            CurMP = m_nMaxMP;
        }
        else
        {
            CurMP = nMp;
        }

        _nClassType = nClassTYpe;
        // With bchange the sliders jump straight to the new ratios instead of animating; for
        // example, 30 of 120 HP gives 0.25.
        if(bchange)
        {
            
            Mp.value = CurMP/(float)m_nMaxMP;
            Hp.value = CurHP/(float)m_nMaxHP;
            
            for(int i=0;i<Relations.Length;i++)
            {
                
                // A class other than NIGHTMARE or WARRIOR leaves the relation objects as they are.
                if(_nClassType == ((int)Protocol.Code.CLASS.NIGHTMARE))
                {
                    Relations[i].SetActive(false);
                }
                else if(_nClassType == ((int)Protocol.Code.CLASS.WARRIOR))
                {
                    // Unlike startShow, this branch reactivates the relation object first, because
                    // a NIGHTMARE class set earlier through this method deactivates it. The bubble
                    // is then shown unlit with its remove effect.
                    Relations[i].SetActive(true);
                    Relations[i].transform.GetChild(1).GetComponent<UISprite>().enabled = false;
                    BubbleRemoveEffect[i].SetActive(true);
                    BubbleRemoveEffect[i].GetComponent<EffectControllor>().StartCoroutine(BubbleRemoveEffect[i].GetComponent<EffectControllor>().ActiveCheck());
                }
            }
        }

    }

    public void startShow()
    {
        // The gauge starts at once and grows from the slider's current value.
        StartCoroutine(CoShowGauge(0.0f));
        for (int i = 0; i < Relations.Length; i++)
        {
            
            if (_nClassType == ((int)Protocol.Code.CLASS.NIGHTMARE))
            {
                Relations[i].SetActive(false);
            }
            else if (_nClassType == ((int)Protocol.Code.CLASS.WARRIOR))
            {
                // Warrior bubbles are set unlit with the remove effect, but the relation objects
                // are not reactivated here.
                Relations[i].transform.GetChild(1).GetComponent<UISprite>().enabled = false;
                
                BubbleRemoveEffect[i].SetActive(true);
                BubbleRemoveEffect[i].GetComponent<EffectControllor>().StartCoroutine(BubbleRemoveEffect[i].GetComponent<EffectControllor>().ActiveCheck());
            }
        }
    }

    public void BubbleOn( int nIndex)
    {
        // An already lit bubble returns early, so the add effect never replays for a bubble that
        // is on.
        if (Relations[nIndex].transform.GetChild(1).GetComponent<UISprite>().enabled)
            return;

        // Bubbles fill from the left: BubbleOn(2) lights 0, 1 and 2, while only index 2 gets the
        // add effect.
        for (int i = 0; i <= nIndex; i++)
        {
            Relations[i].transform.GetChild(1).GetComponent<UISprite>().enabled = true;
        }

        BubbleAddEffect[nIndex].SetActive(true);
        BubbleAddEffect[nIndex].GetComponent<EffectControllor>().StartCoroutine(BubbleAddEffect[nIndex].GetComponent<EffectControllor>().ActiveCheck());
    }

    public void BubbleOff(bool bneedeffect = true)
    {
        // Only lit bubbles are turned off, so the remove effect plays just for those that change;
        // passing false clears them with no effect.
        for (int i = 0; i < 5; i++)
        {
            if (Relations[i].transform.GetChild(1).GetComponent<UISprite>().enabled )
            {
                Relations[i].transform.GetChild(1).GetComponent<UISprite>().enabled = false;
                
                if(bneedeffect)
                {
                    BubbleRemoveEffect[i].SetActive(true);
                    BubbleRemoveEffect[i].GetComponent<EffectControllor>().StartCoroutine(BubbleRemoveEffect[i].GetComponent<EffectControllor>().ActiveCheck());
                }
            }
        }
    }

    /// <summary>
    /// Each pass raises both sliders by 0.01. While HP is still below CurHP/m_nMaxHP, it starts a
    /// fresh copy of itself after 0.001 seconds; from 0 toward 60 of 100 HP that takes about 60
    /// passes. MP rises at the same pace, so it is snapped to its own ratio only at the end.
    /// </summary>
    IEnumerator CoShowGauge(float delay)
    {
        yield return new WaitForSeconds(delay);

        Hp.value += 0.01f;
        Mp.value += 0.01f;

        if (Hp.value < (CurHP/(float)m_nMaxHP))
        {
            StartCoroutine(CoShowGauge(0.001f));
        }
        else
        {
            Mp.value = CurMP / (float)m_nMaxMP; 
            
            // Lighting 0 through 4 in turn plays each add effect once, then BubbleOff(false)
            // clears them all without remove effects.
            for (int i = 0; i < 5; i++)
                BubbleOn(i);
            
            BubbleOff(false);
        }
    }

    public void addHP(float added)
    {
        // The float is truncated toward zero before adding, so 25.9 adds 25 and -12.7 subtracts
        // 12. The result is clamped to 0..m_nMaxHP, so 90 plus 25 with a maximum of 100 shows a
        // full slider.
        CurHP += (int)added;
        CurHP = Mathf.Clamp(CurHP, 0, m_nMaxHP);
        Hp.value = CurHP/(float)m_nMaxHP;
    }
    
    public void SetCurHP(int ncurHP)
    {
        CurHP = ncurHP;
        // Clamped like addHP, so a value above the maximum shows as full and a negative one as
        // empty.
        CurHP = Mathf.Clamp(CurHP, 0, m_nMaxHP);
        Hp.value = CurHP / (float)m_nMaxHP;
    }

    public void addMP(float added)
    {
        CurMP += (int)added;
        CurMP = Mathf.Clamp(CurMP, 0, m_nMaxMP);
        Mp.value = CurMP/(float)m_nMaxMP;
    }

    /// <summary>
    /// Replaces both MP values as given; unlike addMP, no clamp is applied.
    /// </summary>
    public void resetMP(float curmp, float maxmp)
    {
        CurMP = (int)curmp;
        m_nMaxMP = (int)maxmp;
        Mp.value = CurMP/(float)m_nMaxMP;
    }

    /// <summary>
    /// Sets current and maximum HP together, also without clamping, and redraws the HP slider.
    /// </summary>
    public void MaxHpchange(int curHP, int maxHP)
    {
        this.CurHP = curHP;
        this.m_nMaxHP = maxHP;
        Hp.value = CurHP / (float)m_nMaxHP;
    }

    /// <summary>
    /// Swaps in another character's stats through the second InitPlayerInfo overload with bchange
    /// set, so sliders and bubbles refresh at once.
    /// </summary>
    public void changeCharacter(int hp, int maxhp, int mp, int maxmp, int classcode)
    {
        InitPlayerInfo(hp, maxhp, mp, maxmp, classcode, true);
    }
}
