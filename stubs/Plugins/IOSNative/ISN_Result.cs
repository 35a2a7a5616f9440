// Stand-in for the iOS native plug-in's result of a native call.
public class ISN_Result
{
	public bool IsSucceeded;

	public ISN_Result(bool succeeded)
	{
		IsSucceeded = succeeded;
	}
}
