/*
 * Draws a toggleable on-screen debug panel from the game singleton's account data. It shows the
 * CID and class type of the first two characters, the three selected-character entries, the
 * selected index and the CID of the selected character. It rereads every value on each GUI pass.
 */
using UnityEngine;

public class CharDEBUG : MonoBehaviour {
    private bool bShow = true;
    private void OnGUI() {
        if(GUI.Button(new Rect(150, 10, 50, 30), "토글")) {
            bShow = !bShow;
        }

        if(!bShow) return;

        GUI.contentColor = Color.yellow;
        // The placeholders are out of numeric order: {7} and {8} print before the list entries {4}
        // to {6}.
        string debugString = string.Format("CID:{0}({1}) CID:{2} ({3})\nnSelectedCharIndex:{7}\nSendJoin CID:{8}\nSelectedCharList {4} {5} {6}",
            GAME.GetInstance().accountInfo.stCharInfo[0].nCID, GAME.GetInstance().accountInfo.stCharInfo[0].nClassType,
            GAME.GetInstance().accountInfo.stCharInfo[1].nCID, GAME.GetInstance().accountInfo.stCharInfo[1].nClassType,
            GAME.GetInstance().accountInfo.SelectedCharList[0], GAME.GetInstance().accountInfo.SelectedCharList[1], GAME.GetInstance().accountInfo.SelectedCharList[2],
            GAME.GetInstance().accountInfo.nSelectedCharIndex,
            GAME.GetInstance().getSelectedCharacterInfo().nCID
            );
        GUI.Button(new Rect(10, 50, Screen.width * 0.4f, Screen.height * 0.8f), debugString);
    }
}
