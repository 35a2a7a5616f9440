/*
 * Holds one class card's index and selection flag. A click plays a touch sound; for indices below
 * 2 it also disables every card's BoxCollider and asks LobbyControl to open the class info panel.
 * Cards with index 2 or higher only play the sound.
 */
using UnityEngine;

public class ClassSelectInfo : MonoBehaviour
{
    public UILabel Title;
    int m_nClassIndex;
    bool m_bSelected = false;

    public int ClassIndex
    {
        get { return m_nClassIndex; }
    }

    public bool IsSelected
    {
        set { m_bSelected = value; }
    }

    public void InitClassSelectInfo(int nIndex)
    {
        m_nClassIndex = nIndex;
    }

    public void OnClickSelect()
    {
        SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_SOULCARDTOUCH", this.gameObject.transform);
        if (m_nClassIndex < 2)
        {
            //모두 카드 터치 막기
            ClassSelectInfo[] Ary = this.gameObject.GetComponentInParent<ClassSelectControl>().Classes;
            // The colliders stay off until LobbyControl.CloseClassInfo turns them back on.
            for (int i = 0; i < Ary.Length; i++)
            {
                Ary[i].GetComponent<BoxCollider>().enabled = false;
            }

            LobbyControl.GetInstance().OpenClassInfo(m_nClassIndex);
        }
    }
}
