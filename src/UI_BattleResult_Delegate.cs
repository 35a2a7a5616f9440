/*
 * Confirm button handler that makes the network client leave the current scene.
 */
using UnityEngine;

public class UI_BattleResult_Delegate : MonoBehaviour
{
	public void OnClickConfirm()
	{
		NetClient.GetInstance().leaveScene();
	}
}
