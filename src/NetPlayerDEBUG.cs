/*
 * Draws a toggleable on-screen debug panel whose toggle sits 100 pixels right of the character
 * panel's toggle. It lists the local player's debug string, if there is a local player, then one
 * line for each networked player, rebuilt on each GUI pass.
 */
using UnityEngine;
using System.Text;

public class NetPlayerDEBUG : MonoBehaviour {

    private bool bShow = true;
    void OnGUI() {
        if(GUI.Button(new Rect(250, 10, 50, 30), "토글")) {
            bShow = !bShow;
        }

        if(!bShow) return;

        GUI.contentColor = Color.yellow;
        StringBuilder sb = new StringBuilder();
        if(NetClient.GetInstance().myPlayer != null) {
            sb.AppendLine(NetClient.GetInstance().myPlayer.GetDebugString());
        }
        foreach(NetPlayer netPlayer in NetClient.GetInstance().netPlayers.Values) {
            sb.AppendLine(netPlayer.GetDebugString());
        }
        GUI.Button(new Rect(10, 50, Screen.width * 0.5f, Screen.height * 0.8f), sb.ToString());
    }
}
