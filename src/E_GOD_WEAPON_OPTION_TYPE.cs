/// <summary>
/// God weapon option kinds, weapon or orb; E_OPTION_MAX counts them as 2.
/// </summary>
internal enum E_GOD_WEAPON_OPTION_TYPE
{
	E_WEAPON_OPTION_TYPE,
	E_ORB_OPTION_TYPE,
	E_OPTION_MAX
}
