// Stands in for the game's web API server (not rebuilt): a plain loopback HTTP server that speaks the
// client's request format and encryption (HttpManager, CryptProvider) and answers each op from a small
// in-memory player record (see WebOps and PlayerRecord). It also serves the patcher's files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using CALRERO;
using HTTP;

namespace Servers.Web
{
	public class WebApiServer
	{
		// The client's cipher settings (HttpManager.Awake): the fixed key placeholder stays as it is.
		const string IV = "ToN80QS/DWc/EkzT8AUapg==";
		const string StaticKey = "<STATIC_CRYPTO_KEY>";

		readonly HttpListener listener = new HttpListener();
		readonly string patchFolder;
		readonly Dictionary<string, URLAttribute> paths = new Dictionary<string, URLAttribute>();
		Thread thread;

		public int Port { get; private set; }
		public WebOps Ops { get; private set; }

		/// <summary>
		/// Listens on http://127.0.0.1:{port}/ and serves the patcher's files from patchFolder. The
		/// server list it hands out points the web server at this one and the game server at
		/// gameServer ("ip:port"); dataFolder is the game's Data folder, whose item tables the ops
		/// consult.
		/// </summary>
		public WebApiServer(int port, string patchFolder, string gameServer, string dataFolder)
		{
			Port = port;
			this.patchFolder = patchFolder;
			Ops = new WebOps("127.0.0.1:" + port, gameServer, new GameTables(dataFolder));
			foreach (URL url in Enum.GetValues(typeof(URL)))
			{
				URLAttribute attr = CALRERO_Util.GetAttribute<URLAttribute>(url);
				paths[attr.Value] = attr;
			}
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		public void Start()
		{
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true, Name = "WebApiServer" };
			thread.Start();
		}

		public void Stop()
		{
			listener.Close();
			if (thread != null)
				thread.Join(1000);
		}

		void Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Handle(context);
				}
				catch (Exception e)
				{
					Console.WriteLine("WebApiServer: " + e);
					context.Response.StatusCode = 500;
				}
				context.Response.Close();
			}
		}

		void Handle(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath.Trim('/');
			if (context.Request.HttpMethod == "GET" && path.StartsWith("patch/"))
			{
				string file = Path.Combine(patchFolder, Path.GetFileName(path));
				if (!File.Exists(file))
				{
					context.Response.StatusCode = 404;
					return;
				}
				Write(context, File.ReadAllBytes(file));
				return;
			}

			URLAttribute attr;
			if (context.Request.HttpMethod != "POST" || !paths.TryGetValue(path, out attr))
			{
				context.Response.StatusCode = 404;
				return;
			}

			string body;
			using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			Dictionary<string, string> form = ParseForm(body);
			string aidText, value;
			form.TryGetValue("aid", out aidText);
			form.TryGetValue("value", out value);
			long aid;
			long.TryParse(aidText, out aid);

			string key = attr.FixKey ? StaticKey : WebSessionKeys.Of(aid);
			JSONObject reply;
			if (key == null || string.IsNullOrEmpty(value))
			{
				reply = Unreadable("no session key for aid " + aid);
			}
			else
			{
				JSONObject param;
				try
				{
					param = new JSONObject(Crypt(key).Decrypt(value));
				}
				catch (Exception e)
				{
					param = null;
					reply = Unreadable(e.Message);
				}
				if (param != null)
				{
					string answer;
					lock (Ops)
						answer = Ops.Dispatch(path, aid, param).Print();
					reply = JSONObject.CreateObject().Put("returndata", Crypt(key).Encrypt(answer)).Put("result", 0);
				}
				else
				{
					reply = Unreadable("bad request");
				}
			}
			Write(context, Encoding.UTF8.GetBytes(reply.Print()));
		}

		/// <summary>
		/// A request the server cannot decrypt: answered in the clear, the client reads the code.
		/// </summary>
		static JSONObject Unreadable(string why)
		{
			Console.WriteLine("WebApiServer: unreadable request: " + why);
			return JSONObject.CreateObject().Put("resultcode", (int)ERRORCODE.ERROR_UNPACKING_ERROR);
		}

		static CryptProvider Crypt(string key)
		{
			CryptProvider crypt = new CryptProvider();
			crypt.SetKey(key);
			crypt.SetIV(IV);
			return crypt;
		}

		static Dictionary<string, string> ParseForm(string body)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0)
					form[Unescape(pair.Substring(0, eq))] = Unescape(pair.Substring(eq + 1));
			}
			return form;
		}

		static string Unescape(string text)
		{
			return Uri.UnescapeDataString(text.Replace('+', ' '));
		}

		static void Write(HttpListenerContext context, byte[] bytes)
		{
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		}
	}
}
