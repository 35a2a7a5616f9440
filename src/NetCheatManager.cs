/*
 * Shows a column of cheat buttons for the current account. Each button sends one fixed key and
 * value to the server through SendNetCheat. Labels join the key name with the value being sent, so
 * the same key appears more than once with different presets. SendNetCheat is static, so other
 * code can send the same request without an instance of this component.
 */
using UnityEngine;

public class NetCheatManager : MonoBehaviour
{
    void OnGUI()
    {
        Rect baseRect = new Rect(50, 50, 200, 24);
        // Post-incremented once per button, so each button takes the next 30-pixel row: the first
        // at y 50, the second at 80, the third at 110.
        int nextIndex = 0;
        if (GUI.Button(new Rect(baseRect.xMin, baseRect.yMin + 30 * nextIndex++, baseRect.width, baseRect.height),
                csNetCheat.E_NET_CHEAT_KEY.PC_ATTACK_DAMAGE + " 10000"))
        {
            SendNetCheat(GAME.CurrentAID, (int)csNetCheat.E_NET_CHEAT_KEY.PC_ATTACK_DAMAGE, 10000);
        }
        if (GUI.Button(new Rect(baseRect.xMin, baseRect.yMin + 30 * nextIndex++, baseRect.width, baseRect.height),
                csNetCheat.E_NET_CHEAT_KEY.NPC_ATTACK_DAMAGE + " 10000"))
        {
            SendNetCheat(GAME.CurrentAID, (int)csNetCheat.E_NET_CHEAT_KEY.NPC_ATTACK_DAMAGE, 10000);
        }
        if (GUI.Button(new Rect(baseRect.xMin, baseRect.yMin + 30 * nextIndex++, baseRect.width, baseRect.height),
                csNetCheat.E_NET_CHEAT_KEY.PARTY_RESULT_WIN.ToString()))
        {
            // No value is passed, so the default of 0 is sent with this key.
            SendNetCheat(GAME.CurrentAID, (int)csNetCheat.E_NET_CHEAT_KEY.PARTY_RESULT_WIN);
        }
        if (GUI.Button(new Rect(baseRect.xMin, baseRect.yMin + 30 * nextIndex++, baseRect.width, baseRect.height),
            csNetCheat.E_NET_CHEAT_KEY.PARTY_RESULT_LOSE.ToString()))
        {
            SendNetCheat(GAME.CurrentAID, (int)csNetCheat.E_NET_CHEAT_KEY.PARTY_RESULT_LOSE);
        }
        if (GUI.Button(new Rect(baseRect.xMin, baseRect.yMin + 30 * nextIndex++, baseRect.width, baseRect.height),
            csNetCheat.E_NET_CHEAT_KEY.GUILD_PLAYER_COUNT + " " + 1))
        {
            // GUILD_PLAYER_COUNT is offered with 1 here and with 3 below, each as its own button.
            SendNetCheat(GAME.CurrentAID, (int)csNetCheat.E_NET_CHEAT_KEY.GUILD_PLAYER_COUNT, 1);
        }
        if (GUI.Button(new Rect(baseRect.xMin, baseRect.yMin + 30 * nextIndex++, baseRect.width, baseRect.height),
            csNetCheat.E_NET_CHEAT_KEY.PARTY_PLAYER_COUNT + " " + 1))
        {
            // PARTY_PLAYER_COUNT is likewise offered with 1 here and with 2 below.
            SendNetCheat(GAME.CurrentAID, (int)csNetCheat.E_NET_CHEAT_KEY.PARTY_PLAYER_COUNT, 1);
        }
        if (GUI.Button(new Rect(baseRect.xMin, baseRect.yMin + 30 * nextIndex++, baseRect.width, baseRect.height),
            csNetCheat.E_NET_CHEAT_KEY.GUILD_PLAYER_COUNT + " " + 3))
        {
            SendNetCheat(GAME.CurrentAID, (int)csNetCheat.E_NET_CHEAT_KEY.GUILD_PLAYER_COUNT, 3);
        }
        if (GUI.Button(new Rect(baseRect.xMin, baseRect.yMin + 30 * nextIndex++, baseRect.width, baseRect.height),
            csNetCheat.E_NET_CHEAT_KEY.PARTY_PLAYER_COUNT + " " + 2))
        {
            SendNetCheat(GAME.CurrentAID, (int)csNetCheat.E_NET_CHEAT_KEY.PARTY_PLAYER_COUNT, 2);
        }
        if (GUI.Button(new Rect(baseRect.xMin, baseRect.yMin + 30 * nextIndex++, baseRect.width, baseRect.height),
            csNetCheat.E_NET_CHEAT_KEY.GUILD_SQUAD_ACCOUNT.ToString()))
        {
            SendNetCheat(GAME.CurrentAID, (int)csNetCheat.E_NET_CHEAT_KEY.GUILD_SQUAD_ACCOUNT);
        }
        
    }

    /// <summary>
    /// Builds the cheat request from the account id, key and value, then sends it on the current
    /// TCP session of the network client. The value defaults to 0 for keys that need no number.
    /// </summary>
    public static void SendNetCheat(long aid, int key, int value = 0)
    {
        csNetCheat request = new csNetCheat();
        // Converts the long account id to the id type the packet field uses.
        request.AID = CALRERO.CALRERO_Util.ToIDTYPE(aid);
        request.CheatKey = key;
        request.CheatValue = value;

        NetClient.GetInstance().currentSession.TcpSend(Packet.FromProtocol(
                Protocol.ID.CS_NET_CHEAT, request,
                Packet.Tag.TcpSnd
                ), false);
    }
}
