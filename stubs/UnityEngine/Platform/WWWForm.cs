// Stand-in for the Unity engine (UnityEngine.WWWForm): form fields encoded as a URL-encoded body, or
// as multipart/form-data when binary data is added.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<string> m_Names = new List<string>();
		readonly List<byte[]> m_Values = new List<byte[]>();
		readonly List<string> m_Files = new List<string>();
		readonly List<string> m_Types = new List<string>();
		readonly string m_Boundary = "----stand-in-boundary-" + System.Guid.NewGuid().ToString("N");
		bool m_Multipart;

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e) { Add(fieldName, e.GetBytes(value ?? ""), null, null); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_Multipart = true;
			Add(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
		}

		void Add(string name, byte[] value, string file, string type)
		{
			m_Names.Add(name);
			m_Values.Add(value);
			m_Files.Add(file);
			m_Types.Add(type);
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				MemoryStream body = new MemoryStream();
				for (int i = 0; i < m_Names.Count; i++)
				{
					if (m_Multipart)
					{
						string head = "--" + m_Boundary + "\r\nContent-Disposition: form-data; name=\"" + m_Names[i] + "\""
							+ (m_Files[i] != null ? "; filename=\"" + m_Files[i] + "\"\r\nContent-Type: " + m_Types[i] : "\r\nContent-Type: text/plain; charset=\"utf-8\"")
							+ "\r\n\r\n";
						Write(body, head);
						body.Write(m_Values[i], 0, m_Values[i].Length);
						Write(body, "\r\n");
					}
					else
					{
						Write(body, (i > 0 ? "&" : "") + WWW.EscapeURL(m_Names[i]) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(m_Values[i])));
					}
				}
				if (m_Multipart) Write(body, "--" + m_Boundary + "--\r\n");
				return body.ToArray();
			}
		}

		/// <summary>
		/// Values are read back as UTF-8 before escaping. Unity escapes the stored bytes, so a
		/// value added in another Encoding differs here.
		/// </summary>
		static void Write(MemoryStream s, string text)
		{
			byte[] b = Encoding.UTF8.GetBytes(text);
			s.Write(b, 0, b.Length);
		}
	}
}
