/*
 * Activates the class card at the given position in Classes, initialises its ClassContent with the
 * same index and sets the return button's label. The index must be within the Classes bounds.
 */
using UnityEngine;

public class ClassInfoControl : MonoBehaviour
{
    public GameObject[] Classes;
    public GameObject ReturnBtn;

    [HideInInspector]
    public int ClassIndex = 0;
    
    public void InitClassInfo(int nIndex)
    {
        ClassIndex = nIndex;
        Classes[nIndex].SetActive(true);
        Classes[nIndex].GetComponent<ClassContent>().InitClassContent(nIndex);
        ReturnBtn.GetComponentInChildren<UILabel>().text = Data.GetString_UI("STRING_UI_HERO_SELECT_007");
    }
}
