using UnityEngine;

/// <summary>
/// The small chat line beside the screen: the newest chat message, kept in a row like the chat
/// window's. A message that came while no box was shown is shown when one appears.
/// </summary>
public class ChatBoxControl : MonoBehaviour
{
	private static ChatBoxControl _instance;

	public UIChatMSGModule MsgRow;

	public static ChatBoxControl GetInstance()
	{
		return _instance;
	}

	private void Awake()
	{
		_instance = this;
	}

	private void Start()
	{
		NetClient net = NetClient.GetInstance();
		if (net.bChatNeedShow && net.chatMessage.Count > 0)
		{
			this.ShowMessage(net.chatMessage[net.chatMessage.Count - 1]);
		}
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public void ShowMessage(ChatData msg)
	{
		NetClient.GetInstance().bChatNeedShow = false;
		int nameEnd = msg.message.IndexOf(" : ");
		this.MsgRow.InitMsgInfo(msg, (nameEnd >= 0) ? msg.message.Substring(0, nameEnd) : string.Empty);
	}
}
