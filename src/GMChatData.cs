using System;

/// <summary>
/// One line of the GM consultation chat. An empty gmName marks the player's own line.
/// </summary>
public class GMChatData
{
	public EGMCCChat gmccType;
	public string message;
	public string gmName;
	public DateTime t;

	public GMChatData(EGMCCChat _gmccType, string _message, string _gmName)
	{
		gmccType = _gmccType;
		message = _message;
		gmName = _gmName;
		t = DateTime.Now;
	}
}
