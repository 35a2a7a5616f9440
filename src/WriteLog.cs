using UnityEngine;

/// <summary>
/// Log output of the shared helpers.
/// </summary>
public static class WriteLog
{
	public static void LogWarning(string message)
	{
		Debug.LogWarning(message);
	}
}
