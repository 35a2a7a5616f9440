using CALRERO;
using UnityEngine;

/// <summary>
/// The ruby battle lobby: the entry match against players of the same grade.
/// </summary>
public class RubyBattleRoby : MonoBehaviour
{
	public GameObject BlackBG;
	public UIButton EngageBtn;

	public void SetBlack(bool bBlack)
	{
		this.BlackBG.SetActive(bBlack);
	}

	public void OnClickEngage()
	{
		this.EngageBtn.isEnabled = false;
		GAME.GetInstance().playMode = PLAY_MODE.BATTLE;
		GAME.GetInstance().playSubMode = PLAY_SUB_MODE.BATTLE_RUBY;
		NetClient.GetInstance().SendMatchRuby(GAME.GetInstance().getSelectedCharacterInfo().nLevel, (int)PVP_TYPE.MATCH_RUBY_PVP);
	}

	public void OnClickClose()
	{
		AnimateUI.GetInstance().CloseRubyBattle();
	}
}
