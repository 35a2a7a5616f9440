// Stands in for the game's web API server: the op table. Each Ops.<Group>.cs file is a part of this
// class and marks its handlers with [Op(path, op)]; the table finds them by reflection, so a new group
// of ops needs no other registration. A handler reads the request (Call.Param), works on the
// account's PlayerRecord and fills Call.Reply.
using System;
using System.Collections.Generic;
using System.Reflection;
using HTTP;

namespace Servers.Web
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class OpAttribute : Attribute
	{
		public string Path { get; private set; }
		public string Op { get; private set; }

		public OpAttribute(string path, string op)
		{
			Path = path;
			Op = op;
		}
	}

	public partial class WebOps
	{
		readonly Dictionary<string, Action<Call>> table = new Dictionary<string, Action<Call>>();
		readonly Dictionary<long, PlayerRecord> players = new Dictionary<long, PlayerRecord>();
		readonly string webServer;
		readonly string gameServer;
		readonly GameTables tables;

		public WebOps(string webServer, string gameServer, GameTables tables)
		{
			this.webServer = webServer;
			this.gameServer = gameServer;
			this.tables = tables;
			PlayerRecord.TicketPeriod = tables.Const("DEF_ENERGY_PVP_TIME_PERIOD", 0);
			foreach (MethodInfo method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				foreach (OpAttribute op in method.GetCustomAttributes(typeof(OpAttribute), false))
					table[op.Path + "/" + op.Op] = (Action<Call>)Delegate.CreateDelegate(typeof(Action<Call>), this, method);
			}
		}

		/// <summary>The game's data tables that the ops consult (the game server's skills read them too).</summary>
		public GameTables Tables
		{
			get { return tables; }
		}

		/// <summary>
		/// The account's record, or null before the account is made.
		/// </summary>
		public PlayerRecord Player(long aid)
		{
			PlayerRecord player;
			return players.TryGetValue(aid, out player) ? player : null;
		}

		/// <summary>
		/// Forgets the account's record (its deletion), so that its nickname is free again.
		/// </summary>
		public void RemovePlayer(long aid)
		{
			players.Remove(aid);
		}

		/// <summary>
		/// Answers one decrypted request of account aid (the form's "aid"). An op the stand-in does not know answers
		/// System_Unknown_Operation, which the client shows as an error.
		/// </summary>
		public JSONObject Dispatch(string path, long aid, JSONObject param)
		{
			string op = param.OptString("op");
			// The account is the one whose key the request came under; else the one it names.
			long id = aid != 0 ? aid : param.OptLong("aid");
			Call call = new Call(param, id, Player(id), op);
			Action<Call> handler;
			if (!table.TryGetValue(path + "/" + op, out handler))
			{
				Console.WriteLine("WebApiServer: unknown op " + path + "/" + op);
				call.Fail(ERRORCODE.System_Unknown_Operation);
			}
			else if (call.Player == null && path != "server_list" && path != "global_notice" && path != "create_account")
			{
				call.Fail(ERRORCODE.ACCOUNT_ID_NOT_FOUND);
			}
			else
			{
				if (call.Player != null)
				{
					RollDay(call.Player);
					call.Player.VipLevel = VipLevelOf(call.Player.VipPoints);
				}
				try
				{
					handler(call);
				}
				catch (Exception e)
				{
					Console.WriteLine("WebApiServer: " + path + "/" + op + ": " + e);
					call.Fail(ERRORCODE.SYSTEM_PARAM_ERROR);
				}
			}
			return call.Reply;
		}
	}

	/// <summary>
	/// One request: its parameters, its account (aid and record) and the reply being built (resultcode 0
	/// and the op's name as "operation" until a handler says otherwise).
	/// </summary>
	public class Call
	{
		public JSONObject Param { get; private set; }
		public long Aid { get; private set; }
		public PlayerRecord Player { get; private set; }
		public JSONObject Reply { get; private set; }

		public Call(JSONObject param, long aid, PlayerRecord player, string op)
		{
			Param = param;
			Aid = aid;
			Player = player;
			Reply = JSONObject.CreateObject().Put("resultcode", (int)ERRORCODE.SUCCESS).Put("operation", op);
		}

		public void Fail(ERRORCODE code)
		{
			Reply.Put("resultcode", (int)code);
		}

		public int Int(string key)
		{
			return Param.OptInt(key);
		}

		public long Long(string key)
		{
			return Param.OptLong(key);
		}

		public string Str(string key)
		{
			return Param.OptString(key);
		}

		/// <summary>
		/// The character named by "cid", or the selected one.
		/// </summary>
		public CharacterRecord Character
		{
			get { return Player.Character(Long("cid")); }
		}

		public void Put(string key, JSONObject value)
		{
			Reply.Put(key, value);
		}

		public void Put(string key, long value)
		{
			Reply.Put(key, value);
		}

		public void Put(string key, string value)
		{
			Reply.Put(key, value);
		}

		public void Put(string key, bool value)
		{
			Reply.Put(key, value);
		}
	}
}
