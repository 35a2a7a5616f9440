using UnityEngine;
using CALRERO;

public partial class NetClient : MonoBehaviour
{
	/// <summary>
	/// How PopupHandling reacts to a failure.
	/// </summary>
	public enum E_HANDLING
	{
		TICKET_SHORTAGE,
		GUILDWAR_TICKET_SHORTAGE,
		RECONNECT,
		GO_UI_BY_JOIN_FAIL,
		IN_TOWN,
		FORCE_TO_LOCAL_SERVER_SNAIL_LOGIN,
		ACCOUNT_ID_ALREADY_LINKED,
	}

	/// <summary>
	/// Confirms the pending platform change onto the account that is already linked to it.
	/// </summary>
	private void UseAlreadyLinkedID()
	{
		SendDORVAFENChangePlatformTypeForce(willChangePlatformType, willChangeAccessToken, string.Empty);
	}

	/// <summary>
	/// Shows the party dungeon sweep's rewards once the server has counted the play; the web
	/// reply kept in PartySweepResult holds "getitem", "exp", "gold" and "level".
	/// </summary>
	private void SetPartySweepResult()
	{
		m_bPartySweep = false;
		GAME.GetInstance().CloseIndicator();

		Transform parent = GAME.GetInstance().playMode == PLAY_MODE.BATTLE ? MissionRootMgr.GetInstance().transform : AnimateUI.GetInstance().transform;
		CommonResult result = "UI/UI_CommonResult".CreatePrefab<CommonResult>(parent);
		if (result != null)
		{
			result.InitPartyDungeon(m_partySweepResult, m_partySweepResult.OptInt("exp", 0), m_partySweepResult.OptInt("gold", 0), 0,
			                       m_partySweepResult.OptInt("level", 0), true);
		}
	}
}
