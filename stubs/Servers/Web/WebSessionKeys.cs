// Stands in for the game's web API server: the session keys it shares with the socket game server. The
// game server hands a key out at login (scDORVAFENLogin.WebEncryption, which the client passes to
// HttpManager.SetCryptoKey); the web server decrypts that account's requests with it.
using System;
using System.Collections.Generic;

namespace Servers.Web
{
	public static class WebSessionKeys
	{
		static readonly Dictionary<long, string> keys = new Dictionary<long, string>();

		/// <summary>
		/// A fresh key for the account, replacing any earlier one (32 characters, within the
		/// packet's 64).
		/// </summary>
		public static string Issue(long aid)
		{
			string key = Guid.NewGuid().ToString("N");
			lock (keys)
				keys[aid] = key;
			return key;
		}

		/// <summary>
		/// The account's key, or null when none was handed out.
		/// </summary>
		public static string Of(long aid)
		{
			string key;
			lock (keys)
				return keys.TryGetValue(aid, out key) ? key : null;
		}
	}
}
