/*
 * Drops chat messages the chosen tab does not show or whose sender is blocked, then adds one row
 * per kept message under this transform. GM messages skip both checks. Rows sit in m_rows in
 * arrival order, which Clear and the trimming in AddRow rely on.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The message list of the chat window: one row (UIChatMSGModule) a message of the kinds the chosen
/// tab shows, the oldest dropped past MaxMsgCount.
/// </summary>
public class UIChatMsgCtrl : MonoBehaviour
{
	public int MaxMsgCount = 50;
	private List<GameObject> m_rows = new List<GameObject>();

	public void Clear()
	{
		for (int i = 0; i < this.m_rows.Count; i++)
		{
			Object.Destroy(this.m_rows[i]);
		}
		this.m_rows.Clear();
	}

	public void SetChatMsg(UIChatControl.ChatBtnType tab, ChatData msg, bool bInit, int layer)
	{
		// A player's line reads "name : text" ("sender@target : text" for a whisper); lines of a
		// blocked player are left out.
		int nameEnd = msg.message.IndexOf(" : ");
		// For "abc : hi" the separator is found at 3, so the name is "abc"; a message without " :
		// " gets an empty name and is never checked against the block list.
		string name = (nameEnd >= 0) ? msg.message.Substring(0, nameEnd) : string.Empty;
		if (!UIChatMsgCtrl.IsShown(tab, msg.chatType) || (name.Length > 0 && GAME.GetInstance().CheckBlockList(name, msg.chatType)))
		{
			return;
		}
		this.AddRow(layer).InitMsgInfo(msg, name);
	}

	public void SetGmChatMsg(GMChatData msg, bool bInit, int layer)
	{
		this.AddRow(layer).InitMsgInfo(msg);
	}

	private static bool IsShown(UIChatControl.ChatBtnType tab, CHAT_TYPE chatType)
	{
		switch (tab)
		{
		case UIChatControl.ChatBtnType.WORLD:
			return chatType == CHAT_TYPE.CHAT;
		case UIChatControl.ChatBtnType.GUILD:
			return chatType == CHAT_TYPE.GUILD || chatType == CHAT_TYPE.GUILD_LOGIN || chatType == CHAT_TYPE.GUILD_JOIN || chatType == CHAT_TYPE.GUILD_NOTICE || chatType == CHAT_TYPE.GUILDWAR_NOTI;
		case UIChatControl.ChatBtnType.PARTY_INFO:
			return chatType == CHAT_TYPE.PARTY_INFO || chatType == CHAT_TYPE.PARTY_MEMBER || chatType == CHAT_TYPE.PARTY_NOTICE;
		case UIChatControl.ChatBtnType.WHISP:
			return chatType == CHAT_TYPE.WHISP || chatType == CHAT_TYPE.WHISP_NOTICE;
		case UIChatControl.ChatBtnType.SYSTEM:
			return chatType == CHAT_TYPE.NOTICE || chatType == CHAT_TYPE.ITEM || chatType == CHAT_TYPE.NOTICE_LOCAL || chatType == CHAT_TYPE.GMCC_NOTI || chatType == CHAT_TYPE.FORCE_MSG;
		default:
			// Any tab not listed here shows every chat type.
			return true;
		}
	}

	private UIChatMSGModule AddRow(int layer)
	{
		// The front row is removed before the new one is added, which holds the count at
		// MaxMsgCount once it is reached: with 50, the 51st message drops the first.
		if (this.m_rows.Count >= this.MaxMsgCount)
		{
			Object.Destroy(this.m_rows[0]);
			this.m_rows.RemoveAt(0);
		}
		GameObject row = (GameObject)ResManager.Instance.Load("UI/UI_ChatMsg");
		row.transform.parent = base.transform;
		row.transform.localScale = Vector3.one;
		row.transform.localPosition = Vector3.zero;
		NGUITools.SetLayer(row, layer);
		this.m_rows.Add(row);
		// Repositioning after the add lays the new row out with the rest of the table.
		base.GetComponent<UITable>().Reposition();
		return row.GetComponent<UIChatMSGModule>();
	}
}
