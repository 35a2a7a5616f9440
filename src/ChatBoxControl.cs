using UnityEngine;

/// <summary>
/// The small chat line beside the screen: the newest chat message, kept in a row like the chat
/// window's. A message that came while no box was shown is shown when one appears. Its button
/// opens the chat window.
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
		string name = (nameEnd >= 0) ? msg.message.Substring(0, nameEnd) : string.Empty;
		if (name.Length > 0 && GAME.GetInstance().CheckBlockList(name, msg.chatType))
		{
			return;
		}
		this.MsgRow.InitMsgInfo(msg, name);
	}

	/// <summary>
	/// Opens the chat window on the tab last chosen, over the lobby screen.
	/// </summary>
	public void OnClickOpenChat()
	{
		AnimateUI lobby = AnimateUI.GetInstance();
		if (lobby.Chatting != null)
		{
			return;
		}
		GameObject chat = (GameObject)ResManager.Instance.Load("UI/UI_Chat_S");
		chat.transform.parent = lobby.transform;
		chat.transform.localScale = Vector3.one;
		chat.transform.localPosition = Vector3.zero;
		lobby.Chatting = chat;
	}
}
