/// <summary>
/// One stat bonus of a legendary weapon or orb: the parameter type (e.g. "ParameterType_AP") and
/// its value.
/// </summary>
public class GodWeaponOption
{
	public string m_szOptionType = string.Empty;
	public int m_iOptionValue;
}
