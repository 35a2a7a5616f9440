/*
 * Drives the Town's chat window against the game server while a second, bare connection plays
 * another player. The test makes that player's web account, connects a ChatPeer under the same aid
 * and name, then sends a channel line and a whisper through the UI and checks both ends, and
 * finally blocks the peer from one of his lines. ChatPeer logs in when it is built and reads on a
 * background thread. That thread fills the heard list and last-packet table, which callers read
 * under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class ChatTests
{
	const long PeerAid = 900;
	const string PeerName = "Bob";
	readonly GameSession session;

	public ChatTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// Gives each message module's text as shown, so checks include the channel prefix such as "[
	/// World ]".
	/// </summary>
	static IEnumerable<string> Lines(UIChatControl chat)
	{
		return chat.Msgctrl.GetComponentsInChildren<UIChatMSGModule>().Select(m => m.MainText.text);
	}

	static void Send(UIChatControl chat, string text)
	{
		chat.MsgInput.value = text;
		GameSession.Click(chat.MsgInputLabel.transform.parent);
	}

	[Fact]
	public void ChatSendsWhispersAndBlocksThroughTheGameServer()
	{
		session.EnterTown();
		AnimateUI town = AnimateUI.GetInstance();
		lock (session.Web)
			session.Web.Dispatch("create_account", PeerAid, JSONObject.CreateObject().Put("op", "createaccount").Put("username", PeerName));
		using (ChatPeer peer = new ChatPeer(GAME.GetInstance().Server.GameServer, PeerAid, PeerName))
		{
			GameSession.Click(town.SideFuncBtn.ChatBtn);
			Assert.True(GameSession.Until(() => UIChatControl.GetInstance() != null));
			UIChatControl chat = UIChatControl.GetInstance();
			GameSession.Click(chat.BtnList[(int)UIChatControl.ChatBtnType.ALL]);

			// A line to the channel comes back from the server to the list and reaches the other player.
			Send(chat, "Hello town");
			// One wait covers both ends: the list shows the prefixed line, while the peer hears
			// the bare "Hero1 : Hello town".
			Assert.True(GameSession.Until(() => Lines(chat).Contains("[ World ]Hero1 : Hello town") && peer.Heard("Hero1 : Hello town")));

			// A whisper reaches the player it names; the answer shows whom it came from.
			GameSession.Click(chat.BtnList[(int)UIChatControl.ChatBtnType.WHISP]);
			chat.ChannelInput.value = PeerName;
			Send(chat, "psst");
			// The peer hears a whisper as "sender@target : text"; the sender's list shows "To Bob"
			// instead.
			Assert.True(GameSession.Until(() => Lines(chat).Contains("[ Whisper ]To Bob : psst") && peer.Heard("Hero1@Bob : psst")));
			// Passing a target makes Chat send the whisper struct addressed to the player's name.
			peer.Chat(CHAT_TYPE.WHISP, "Bob@Hero1 : hi", GameSession.PlayerName);
			Assert.True(GameSession.Until(() => Lines(chat).Contains("[ Whisper ]From Bob : hi")));

			// Blocking the other player from his line: the block list shows him and his lines stop.
			GameSession.Click(chat.BtnList[(int)UIChatControl.ChatBtnType.ALL]);
			peer.Chat(CHAT_TYPE.CHAT, "Bob : sell gold");
			Assert.True(GameSession.Until(() => Lines(chat).Contains("[ World ]Bob : sell gold")));
			UIChatMSGModule line = chat.Msgctrl.GetComponentsInChildren<UIChatMSGModule>().Last();
			GameSession.Click(line);
			Assert.True(GameSession.Until(() => UnityEngine.Object.FindObjectOfType<UIChatUserInfo>() != null));
			GameSession.Click(UnityEngine.Object.FindObjectOfType<UIChatUserInfo>().transform.Find("BlockBtn"));
			Assert.True(GameSession.Until(() => town.m_ChatBlock != null));
			Assert.Equal(PeerName, town.m_ChatBlock.GetComponentInChildren<UILabel>().text);
			Assert.Equal(new[] { PeerAid }, session.Record.ChatBlocks);
			peer.Chat(CHAT_TYPE.CHAT, "Bob : cheap gold");
			// Waiting until the line reaches NetClient shows it arrived, so its absence from the
			// list comes from the block and not from timing.
			Assert.True(GameSession.Until(() => NetClient.GetInstance().chatMessage.Exists(m => m.message == "Bob : cheap gold")));
			Assert.DoesNotContain("[ World ]Bob : cheap gold", Lines(chat));

			GameSession.Click(town.m_ChatBlock.transform.Find("CloseBtn"));
			GameSession.Click(chat.CloseBtnObj.transform);
			Assert.True(GameSession.Until(() => town.m_ChatBlock == null && town.Chatting == null && UIChatControl.GetInstance() == null));
		}
	}

	/// <summary>
	/// Another player on the game server: a bare connection that logs in under a name, chats and
	/// keeps the chat lines it hears and the last packet of each kind (other jobs' tests send their
	/// requests through it).
	/// </summary>
	internal sealed class ChatPeer : IDisposable
	{
		readonly TcpClient tcp = new TcpClient();
		readonly List<string> heard = new List<string>();
		/// <summary>
		/// Keeps only the newest body per packet id; guarded by the lock on heard, like the heard
		/// list.
		/// </summary>
		readonly Dictionary<Protocol.ID, byte[]> last = new Dictionary<Protocol.ID, byte[]>();
		readonly long aid;

		public ChatPeer(string address, long aid, string name)
		{
			this.aid = aid;
			string ip;
			int port;
			CALRERO.CALRERO_Util.ParseIPPort(address, out ip, out port);
			tcp.Connect(ip, port);
			// The login goes out before the reader starts, so the first packets read answer it.
			Send(Protocol.ID.CS_GAMELOGIN, new csLogin { aid = aid, userName = name });
			// A background thread does not keep the test process alive; it ends when Dispose
			// closes the socket.
			new Thread(Read) { IsBackground = true }.Start();
		}

		public bool Heard(string message)
		{
			lock (heard)
				return heard.Contains(message);
		}

		/// <summary>The body of the last packet of that kind the server sent, or null.</summary>
		public byte[] Last(Protocol.ID pid)
		{
			byte[] body;
			lock (heard)
				return last.TryGetValue(pid, out body) ? body : null;
		}

		public void Chat(CHAT_TYPE type, string message, string target = null)
		{
			if (target == null)
				Send(Protocol.ID.CS_CHAT, new csChatClient { chatType = (int)type, channelID = 1, nAID = aid, message = message });
			else
				Send(Protocol.ID.CS_CHAT, new csChatWhispClient { chatType = (int)type, channelID = 1, nAID = aid, message = message, target = target });
		}

		public void Send<T>(Protocol.ID pid, T data) where T : struct
		{
			Packet packet = Packet.FromProtocol(pid, data);
			packet.Encrypt();
			// header.Size counts the whole packet, header included, so this writes all of it.
			tcp.GetStream().Write(packet.ToBytes(), 0, packet.header.Size);
		}

		void Read()
		{
			try
			{
				NetworkStream stream = tcp.GetStream();
				byte[] head = new byte[Header.SIZE];
				// Each round reads a fixed-size header, then a body of header.Size minus
				// Header.SIZE bytes, decrypts it and records it. A closed stream ends the loop,
				// and an exception ends the thread silently.
				while (Fill(stream, head))
				{
					Header header = new Header(head, 0);
					byte[] body = new byte[header.Size - Header.SIZE];
					if (!Fill(stream, body))
						return;
					Packet packet = Packet.FromBytes(header, body, 0);
					packet.Decrypt();
					lock (heard)
						last[(Protocol.ID)header.PID] = packet.RawBytes;
					// Only SC_CHAT bodies are decoded, as scChatClient, and their message appended
					// to heard.
					if (header.PID == (int)Protocol.ID.SC_CHAT)
					{
						lock (heard)
							heard.Add(CALRERO.CALRERO_Util.BytesToStruct<scChatClient>(packet.RawBytes).message);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		static bool Fill(NetworkStream stream, byte[] buffer)
		{
			// Read may return fewer bytes than asked, so this loops until the buffer is full. A
			// zero read means the connection closed, and the partly filled buffer is dropped by
			// returning false.
			for (int at = 0; at < buffer.Length; )
			{
				int n = stream.Read(buffer, at, buffer.Length - at);
				if (n == 0)
					return false;
				at += n;
			}
			return true;
		}

		public void Dispose()
		{
			tcp.Close();
		}
	}
}
