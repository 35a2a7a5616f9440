using System;
using UnityEngine;

/// <summary>
/// One chat line: who sent it, what kind it is and when it arrived. Server notices also carry
/// their notice index and the repeat interval in seconds (0 shows once), and the coroutine that
/// repeats them.
/// </summary>
public class ChatData
{
	public CHAT_TYPE chatType;
	public string message;
	public long nAID;
	public long nCID;
	public int nIndex;
	public float time;
	public DateTime t;
	public Coroutine kCoroutine;

	public ChatData(CHAT_TYPE _chatType, string _message, long _nAID = 0, long _nCID = 0, float _time = 0)
	{
		chatType = _chatType;
		message = _message;
		nAID = _nAID;
		nCID = _nCID;
		time = _time;
		t = DateTime.Now;
	}
}
