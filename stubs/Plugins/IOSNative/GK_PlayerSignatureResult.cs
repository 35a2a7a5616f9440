// Stand-in for the iOS native plug-in's result of fetching the player's identity signature.
public class GK_PlayerSignatureResult : ISN_Result
{
	public GK_PlayerSignatureResult(bool succeeded) : base(succeeded)
	{
	}
}
