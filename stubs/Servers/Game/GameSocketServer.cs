// Stands in for the game's socket game server (not rebuilt): a plain loopback server that speaks the
// client's own Packet format (Header, encrypted body, the game's packet structs) over TCP, and over UDP
// on the same port. It does the login and heartbeat, chat, coupons (redeemed on the web stand-in's
// records), the character reload (the war point of the web record), the PvP matches
// (GameSocketServer.Match.cs) and the party dungeons (GameSocketServer.Party.cs).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using CALRERO;

namespace Servers
{
	public partial class GameSocketServer : IDisposable
	{
		/// <summary>
		/// One account of the login: the platform token it signs in with, and the key of the web API
		/// session that the login hands to the client (HttpManager.SetCryptoKey).
		/// </summary>
		sealed class Account
		{
			public long AID;
			public string Token, WebKey;
			public int WinStreak, LoseStreak, RankPoint, Honor;
		}

		/// <summary>A TCP connection; the UDP end point is learned from its UDP login.</summary>
		sealed class Client
		{
			public Socket Tcp;
			public IPEndPoint Udp;
			public Account Account;
			public string Name = string.Empty;
			public uint Entity;
			public int Group, Channel;
			public Member Member;
			public Party Party;
		}

		readonly object gate = new object();
		readonly TcpListener listener;
		readonly UdpClient udp;
		readonly Timer ticker;
		readonly List<Client> clients = new List<Client>();
		readonly Dictionary<long, Account> accounts = new Dictionary<long, Account>();
		readonly Dictionary<string, Account> byToken = new Dictionary<string, Account>();
		long nextAID;
		uint nextEntity;
		bool stopped;

		/// <summary>Listens on 127.0.0.1 at port, TCP and UDP (0 picks a free port, see Port).</summary>
		public GameSocketServer(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, Port));
			Start(AcceptLoop);
			Start(UdpLoop);
			ticker = new Timer(_ => { lock (gate) Tick(); }, null, 1000, 1000);
		}

		public int Port { get; private set; }

		/// <summary>The web API stand-in's ops, whose records a coupon pays into and a withdrawal removes (set by the start).</summary>
		public Web.WebOps WebOps { get; set; }

		public void Dispose()
		{
			lock (gate)
			{
				stopped = true;
				ticker.Dispose();
				listener.Stop();
				udp.Close();
				foreach (Client c in clients.ToArray())
					c.Tcp.Close();
			}
		}

		static void Start(ThreadStart loop)
		{
			new Thread(loop) { IsBackground = true }.Start();
		}

		void AcceptLoop()
		{
			try
			{
				while (true)
				{
					Client c = new Client { Tcp = listener.AcceptSocket() };
					c.Tcp.NoDelay = true;
					lock (gate) clients.Add(c);
					Start(() => ReadLoop(c));
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>Reads 16-byte headers and their bodies, as Session writes them.</summary>
		void ReadLoop(Client c)
		{
			try
			{
				byte[] head = new byte[Header.SIZE];
				while (Fill(c.Tcp, head, head.Length))
				{
					Header header = new Header(head, 0);
					if (header.Identity != Protocol.AF_NETWORKPACKET_IDENTITY || header.Size < Header.SIZE)
						break;
					byte[] body = new byte[header.Size - Header.SIZE];
					if (!Fill(c.Tcp, body, body.Length))
						break;
					Packet packet = Packet.FromBytes(header, body, 0);
					packet.Decrypt();
					lock (gate) Handle(c, (Protocol.ID)header.PID, packet.RawBytes, false);
				}
			}
			catch (Exception e)
			{
				if (!stopped && !(e is SocketException || e is ObjectDisposedException))
					Console.Error.WriteLine("GameSocketServer: " + e);
			}
			lock (gate)
			{
				Leave(c);
				clients.Remove(c);
			}
			c.Tcp.Close();
		}

		static bool Fill(Socket socket, byte[] buffer, int size)
		{
			for (int pos = 0; pos < size; )
			{
				int n = socket.Receive(buffer, pos, size - pos, SocketFlags.None);
				if (n == 0)
					return false;
				pos += n;
			}
			return true;
		}

		/// <summary>UDP datagrams carry one packet each; the sender is known by its UDP login.</summary>
		void UdpLoop()
		{
			while (true)
			{
				try
				{
					IPEndPoint from = null;
					byte[] data = udp.Receive(ref from);
					if (data.Length < Header.SIZE)
						continue;
					Header header = new Header(data, 0);
					Packet packet = Packet.FromBytes(header, data, Header.SIZE);
					packet.Decrypt();
					lock (gate)
					{
						Client c = clients.Find(x => from.Equals(x.Udp));
						if ((Protocol.ID)header.PID == Protocol.ID.CS_UDP_LOGIN)
						{
							uint entity = Read<csUDPLogin>(packet.RawBytes).Entity;
							c = clients.Find(x => x.Entity == entity && x.Entity != 0);
							if (c != null)
								c.Udp = from;
						}
						if (c != null)
							Handle(c, (Protocol.ID)header.PID, packet.RawBytes, true);
					}
				}
				catch (SocketException)
				{
				}
				catch (ObjectDisposedException)
				{
					return;
				}
			}
		}

		static T Read<T>(byte[] body) where T : struct
		{
			return CALRERO_Util.BytesToStruct<T>(body);
		}

		static byte[] Frame<T>(Protocol.ID pid, T data) where T : struct
		{
			Packet packet = Packet.FromProtocol(pid, data);
			packet.Encrypt();
			return packet.ToBytes();
		}

		static byte[] Frame(Protocol.ID pid, byte[] body)
		{
			Packet packet = Packet.FromBytes(new Header { PID = (int)pid, Size = Header.SIZE + body.Length }, body, 0);
			packet.Encrypt();
			return packet.ToBytes();
		}

		void Send(Client c, byte[] frame, bool overUdp = false)
		{
			try
			{
				if (overUdp && c.Udp != null)
					udp.Send(frame, frame.Length, c.Udp);
				else
					c.Tcp.Send(frame);
			}
			catch (Exception)
			{
				// A dropped client is cleaned up by its read loop.
			}
		}

		void Send<T>(Client c, Protocol.ID pid, T data, bool overUdp = false) where T : struct
		{
			Send(c, Frame(pid, data), overUdp);
		}

		void Handle(Client c, Protocol.ID pid, byte[] body, bool overUdp)
		{
			switch (pid)
			{
				case Protocol.ID.CS_DORVAFEN_LOGIN_DEV: DorvafenLogin(c, Read<csDORVAFENLogin>(body)); break;
				case Protocol.ID.CS_DORVAFEN_EXIT_PLATFORM: ExitPlatform(c, Read<csDORVAFENExitPlatform>(body)); break;
				case Protocol.ID.CS_GAMELOGIN: GameLogin(c, Read<csLogin>(body)); break;
				case Protocol.ID.CS_PING: Send(c, Frame(Protocol.ID.SC_PONG, new byte[0]), overUdp); break;
				case Protocol.ID.CS_CHAT: Chat(c, body); break;
				case Protocol.ID.CS_DORVAFEN_COUPON: Coupon(c, Read<csDORVAFENCoupon>(body).couponKey); break;
				case Protocol.ID.CS_RELOAD_CHARACTER_DATA: ReloadCharacter(c, Read<csReloadCharacterData>(body).CID); break;
				case Protocol.ID.CS_CHANGE_CHAT_CHANNEL:
					int channel = Read<csChangeChatChannel>(body).channelID;
					if (channel > 0)
						c.Channel = channel;
					Send(c, Protocol.ID.SC_CHANGE_CHAT_CHANNEL, new scChangeChatChannel { channelID = channel > 0 ? channel : 0 });
					break;
				default:
					if (!HandleParty(c, pid, body))
						HandleMatch(c, pid, body, overUdp);
					break;
			}
		}

		/// <summary>
		/// The platform login: the auth token (a fresh one for a new dev account) names the account;
		/// the access token is handed back as the one to keep.
		/// </summary>
		void DorvafenLogin(Client c, csDORVAFENLogin login)
		{
			string token = string.IsNullOrEmpty(login.AuthToken) ? login.AccToken : login.AuthToken;
			if (string.IsNullOrEmpty(token))
			{
				Send(c, Protocol.ID.SC_DORVAFEN_LOGIN, new scDORVAFENLogin { Result = 1 });
				return;
			}
			Account account;
			if (!byToken.TryGetValue(token, out account))
			{
				account = NewAccount(++nextAID);
				account.Token = token;
				byToken[token] = account;
			}
			c.Account = account;
			Send(c, Protocol.ID.SC_DORVAFEN_LOGIN, new scDORVAFENLogin { Result = 0, AID = account.AID, resultStr = login.AccToken, WebEncryption = account.WebKey });
		}

		Account NewAccount(long aid)
		{
			Account account = new Account { AID = aid, WebKey = Web.WebSessionKeys.Issue(aid) };
			accounts[aid] = account;
			nextAID = Math.Max(nextAID, aid);
			return account;
		}

		/// <summary>Withdrawal: the account and its token are forgotten, and its web record with them.</summary>
		void ExitPlatform(Client c, csDORVAFENExitPlatform exit)
		{
			Account account;
			if (accounts.TryGetValue(exit.AID, out account))
			{
				accounts.Remove(exit.AID);
				if (account.Token != null)
					byToken.Remove(account.Token);
				if (WebOps != null)
				{
					lock (WebOps)
						WebOps.RemovePlayer(exit.AID);
				}
			}
			Send(c, Protocol.ID.SC_DORVAFEN_EXIT_PLATFORM, new scDORVAFENExitPlatform { Result = 0 });
		}

		/// <summary>The game login gives the connection its entity, a chat channel and its guild war plays of the day.</summary>
		void GameLogin(Client c, csLogin login)
		{
			Leave(c);
			if (!accounts.TryGetValue(login.aid, out c.Account))
				c.Account = NewAccount(login.aid);
			c.Name = login.userName ?? string.Empty;
			c.Group = login.ServerGroupID;
			c.Entity = ++nextEntity;
			if (c.Channel == 0)
				c.Channel = 1;
			Send(c, Protocol.ID.SC_LOGIN, new scLogin { Result = 0, Entity = c.Entity, winCount1VS1 = (uint)c.Account.WinStreak, loseCount1VS1 = (uint)c.Account.LoseStreak });
			Send(c, Protocol.ID.SC_CHANGE_CHAT_CHANNEL, new scChangeChatChannel { channelID = c.Channel });
			SendPlayCounts(c);
			SendGuildWarPlays(c);
		}

		/// <summary>
		/// A coupon of the logged-in account is redeemed on its web record; the answer is the web
		/// stand-in's error code (0 when paid).
		/// </summary>
		void Coupon(Client c, string code)
		{
			HTTP.ERRORCODE result = HTTP.ERRORCODE.COUPONCODE_INCORRECT;
			if (c.Account != null && WebOps != null)
			{
				lock (WebOps)
					result = WebOps.RedeemCoupon(c.Account.AID, code);
			}
			Send(c, Protocol.ID.SC_DORVAFEN_COUPON, new scDORVAFENCoupon { result = (int)result });
		}

		/// <summary>
		/// A character of the logged-in account changed its gear, soul, level or VIP level: the answer
		/// is its war point, worked out from its web record.
		/// </summary>
		void ReloadCharacter(Client c, long cid)
		{
			int warPoint = 0;
			if (c.Account != null && WebOps != null)
			{
				lock (WebOps)
					warPoint = WebOps.WarPoint(c.Account.AID, cid);
			}
			Send(c, Protocol.ID.SC_RELOAD_CHARACTER_DATA, new scReload_CharacterData { CID = cid, WarPoint = warPoint });
		}

		/// <summary>
		/// A whisper (the longer packet, with a target name) reaches the sender and the target, or
		/// tells the sender that no one of that name is logged in; any other chat reaches everyone
		/// logged in on the sender's channel, the sender included.
		/// </summary>
		void Chat(Client c, byte[] body)
		{
			csChatWhispClient chat = Read<csChatWhispClient>(body);
			bool whisper = body.Length >= Marshal.SizeOf(typeof(csChatWhispClient));
			if (whisper && !clients.Exists(to => to.Entity != 0 && to.Name == chat.target))
			{
				Send(c, Protocol.ID.SC_CHAT, new scChatClient { chatType = chat.chatType, message = "STRING_MSG_CHATTING_NO_CONNECT" });
				return;
			}
			byte[] frame = Frame(Protocol.ID.SC_CHAT, new scChatClient { chatType = chat.chatType, nAID = chat.nAID, nCID = chat.nCID, message = chat.message });
			foreach (Client to in clients)
			{
				if (to.Entity == 0)
					continue;
				if (to == c || (whisper ? to.Name == chat.target : to.Channel == c.Channel))
					Send(to, frame);
			}
		}
	}
}
