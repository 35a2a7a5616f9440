/*
 * At startup, finds the account character with this icon's classtype; for a match it hides the
 * lock, shows the level, and shows the selection mark if that character is currently selected.
 */
using UnityEngine;

public class UI_LOMClassIconCtrl : MonoBehaviour {
    public UILabel Level;
    public UISprite Lock;
    public UISprite Selected;
    public int classtype;

    void Start()
    {
        // With no matching character, the lock and level keep their scene values.
        for (int i = 0; i < GAME.GetInstance().accountInfo.stCharInfo.Count; ++i)
        {
            if (GAME.GetInstance().accountInfo.stCharInfo[i].nClassType == classtype)
            {
                Lock.enabled = false;
                Level.text = GAME.GetInstance().accountInfo.stCharInfo[i].nLevel.ToString();
                if (GAME.GetInstance().getSelectedCharacterInfo().nCID == GAME.GetInstance().accountInfo.stCharInfo[i].nCID)
                {
                    Selected.gameObject.SetActive(true);
                }
            }
        }
    }
}
