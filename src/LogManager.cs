using UnityEngine;

/// <summary>
/// Writes the web API's requests and errors to the log.
/// </summary>
public class LogManager
{
	private static LogManager _instance;

	public static LogManager GetInstance()
	{
		return _instance ?? (_instance = new LogManager());
	}

	public void Request(string url, string type, string message)
	{
		Debug.Log(string.Format("[{0}] {1}\n{2}", type, url, message));
	}
}
