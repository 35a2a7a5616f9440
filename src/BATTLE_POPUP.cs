/// <summary>
/// Battle popup kinds; only the match-wait popup is defined, value 0.
/// </summary>
public enum BATTLE_POPUP
{
	MATCH_WAIT
}
