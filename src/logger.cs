/// <summary>
/// Static info helper that forwards a message to Unity's Debug.Log.
/// </summary>
public class logger
{
	public logger()
	{

	}

	public static void info(string str)
	{
		UnityEngine.Debug.Log(str);
	}
}
