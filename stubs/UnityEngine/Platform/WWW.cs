// Stand-in for the Unity engine (UnityEngine.WWW): a real HTTP request (System.Net) made on a worker
// thread; a coroutine that yields it waits until isDone. file:// URLs read the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		readonly string m_Url;
		volatile bool m_Done;
		byte[] m_Bytes;
		string m_Error;
		Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
		HttpWebRequest m_Request;
		int? m_CacheVersion;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, null)
		{
		}

		WWW(string url, byte[] postData, Dictionary<string, string> headers, int? cacheVersion)
		{
			m_Url = url;
			m_CacheVersion = cacheVersion;
			Interlocked.Increment(ref Engine.s_RequestsInFlight);
			Thread worker = new Thread(() => Fetch(postData, headers));
			worker.IsBackground = true;
			worker.Start();
		}

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// Only 0 or 1 here, where Unity reports fractions while the transfer runs; uploadProgress
		/// is the same.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
		public float uploadProgress { get { return m_Done ? 1f : 0f; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done ? m_Bytes ?? new byte[0] : new byte[0]; } }
		public int bytesDownloaded { get { return bytes.Length; } }
		/// <summary>
		/// Always decoded as UTF-8, where Unity follows the charset named in the response's
		/// Content-Type.
		/// </summary>
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Dictionary<string, string> responseHeaders { get { return m_ResponseHeaders; } }
		/// <summary>
		/// Kept but never read by the fetch, which runs at its thread's default priority.
		/// </summary>
		public ThreadPriority threadPriority { get; set; }
		AssetBundle m_Bundle;

		/// <summary>A downloaded bundle: its assets load from the resources folder (see AssetBundle).</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (m_Bundle == null && m_Done && m_Error == null)
				{
					m_Bundle = new AssetBundle();
					m_Bundle.name = Path.GetFileName(new Uri(m_Url).AbsolutePath);
				}
				return m_Bundle;
			}
		}

		/// <summary>A texture of the downloaded image (a blank one: images are not decoded).</summary>
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(bytes);
				return t;
			}
		}

		void Fetch(byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (m_Url.StartsWith("file://"))
				{
					m_Bytes = File.ReadAllBytes(new Uri(m_Url).LocalPath);
					return;
				}
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(m_Url);
				m_Request = request;
				request.Method = postData != null ? "POST" : "GET";
				if (headers != null)
				{
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) request.ContentType = h.Value;
						else if (string.Equals(h.Key, "User-Agent", StringComparison.OrdinalIgnoreCase)) request.UserAgent = h.Value;
						else if (string.Equals(h.Key, "Accept", StringComparison.OrdinalIgnoreCase)) request.Accept = h.Value;
						else request.Headers[h.Key] = h.Value;
					}
				}
				if (postData != null)
				{
					if (request.ContentType == null) request.ContentType = "application/x-www-form-urlencoded";
					request.ContentLength = postData.Length;
					using (Stream s = request.GetRequestStream()) s.Write(postData, 0, postData.Length);
				}
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					Read(response);
				}
			}
			catch (WebException e)
			{
				HttpWebResponse response = e.Response as HttpWebResponse;
				if (response != null)
				{
					using (response)
					{
						m_Error = (int)response.StatusCode + " " + response.StatusDescription;
						try
						{
							Read(response);
						}
						catch (Exception)
						{
						}
					}
				}
				else
				{
					m_Error = e.Message;
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			finally
			{
				if (m_Error == null && m_CacheVersion.HasValue) Caching.Add(m_Url, m_CacheVersion.Value);
				m_Done = true;
				Interlocked.Decrement(ref Engine.s_RequestsInFlight);
			}
		}

		void Read(HttpWebResponse response)
		{
			Dictionary<string, string> h = new Dictionary<string, string>();
			foreach (string key in response.Headers.AllKeys) h[key.ToUpperInvariant()] = response.Headers[key];
			h["STATUS"] = "HTTP/" + response.ProtocolVersion + " " + (int)response.StatusCode + " " + response.StatusDescription;
			MemoryStream body = new MemoryStream();
			using (Stream s = response.GetResponseStream()) s.CopyTo(body);
			m_ResponseHeaders = h;
			m_Bytes = body.ToArray();
		}

		public void Dispose()
		{
			HttpWebRequest r = m_Request;
			if (r != null && !m_Done) r.Abort();
		}

		public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace("+", " ")); }
		public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0u); }

		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
		{
			// Always downloads, even when Caching already holds this URL and version, where Unity
			// serves its cached copy; the version is only recorded in Caching after a fetch
			// without error, and crc is ignored rather than checked.
			return new WWW(url, null, null, version);
		}
	}
}
