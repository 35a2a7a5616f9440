using System;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace CALRERO
{
	/// <summary>
	/// Shared helpers: singletons, prefab creation, packet struct serialization, ids and formats.
	/// </summary>
	public static class CALRERO_Util
	{
		static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Returns the live T, or instantiates the prefab at path (Resources) and keeps it across
		/// scene loads.
		/// </summary>
		public static T UnityObjectSingleton<T>(string path, Transform parent = null) where T : Component
		{
			T inst = Object.FindObjectOfType<T>();
			if (inst != null)
				return inst;

			GameObject go = Object.Instantiate(Resources.Load(path)) as GameObject;
			if (go == null)
				return null;

			if (parent != null)
				go.transform.parent = parent;
			else
				Object.DontDestroyOnLoad(go);

			return go.GetComponent<T>();
		}

		/// <summary>
		/// Returns the live T, or adds it to a new object of the given name kept across scene loads.
		/// </summary>
		public static T UnityComponentSingleton<T>(string name) where T : Component
		{
			T inst = Object.FindObjectOfType<T>();
			if (inst != null)
				return inst;

			GameObject go = new GameObject(name);
			Object.DontDestroyOnLoad(go);
			return go.AddComponent<T>();
		}

		/// <summary>
		/// Loads a fresh clone of the prefab at path under parent, with the layout reset as NGUI
		/// widgets expect.
		/// </summary>
		public static GameObject CreatePrefab(this string path, Transform parent)
		{
			GameObject go = (GameObject)ResManager.Instance.Load(path);
			if (go == null)
				return null;

			go.transform.parent = parent;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			return go;
		}

		public static T CreatePrefab<T>(this string path, Component parent) where T : Component
		{
			GameObject go = CreatePrefab(path, parent != null ? parent.transform : null);
			return go != null ? go.GetComponent<T>() : null;
		}

		/// <summary>
		/// Splits "host:port". Without a port part, port is defaultPort.
		/// </summary>
		public static void ParseIPPort(string ipport, out string ip, out int port, int defaultPort = 0)
		{
			ip = ipport;
			port = defaultPort;
			if (string.IsNullOrEmpty(ipport))
				return;

			int colon = ipport.LastIndexOf(':');
			if (colon < 0)
				return;

			ip = ipport.Substring(0, colon);
			if (!int.TryParse(ipport.Substring(colon + 1), out port))
				port = defaultPort;
		}

		/// <summary>
		/// IDs are 8-byte signed integers on the wire (SimpleBinaryReader.Read_IDTYPE).
		/// </summary>
		public static long ToIDTYPE(this long id)
		{
			return id;
		}

		public static long[] NewIDTYPE(int count)
		{
			return new long[count];
		}

		public static T GetAttribute<T>(Enum value) where T : Attribute
		{
			FieldInfo field = value.GetType().GetField(value.ToString());
			if (field == null)
				return null;

			return (T)Attribute.GetCustomAttribute(field, typeof(T));
		}

		public static DateTime UnixEpoch(long seconds)
		{
			return Epoch.AddSeconds(seconds).ToLocalTime();
		}

		/// <summary>
		/// "1d 02:03:04", or "02:03:04" under a day.
		/// </summary>
		public static string FormatDayTime(TimeSpan span)
		{
			if (span.Days > 0)
				return string.Format("{0}d {1:00}:{2:00}:{3:00}", span.Days, span.Hours, span.Minutes, span.Seconds);

			return string.Format("{0:00}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
		}

		/// <summary>
		/// Bit n of the mask stands for DayOfWeek n (Sunday is bit 0).
		/// </summary>
		public static bool IsWeekdayInBits(DayOfWeek day, WeekdayBitMask bits)
		{
			return ((int)bits & (1 << (int)day)) != 0;
		}

		public static int GetVersionCode(int model, int major, int minor, int patch)
		{
			return ((model * 100 + major) * 100 + minor) * 100 + patch;
		}

		public static string GetVersionString(int model, int major, int minor, int patch)
		{
			return string.Format("{0}.{1}.{2}.{3}", model, major, minor, patch);
		}

		public static void Quit()
		{
			Application.Quit();
		}

		/// <summary>
		/// Marshals a [StructLayout(Sequential, Pack = 1)] struct to its packed bytes.
		/// </summary>
		public static byte[] StructToBytes<T>(T value) where T : struct
		{
			int size = Marshal.SizeOf(typeof(T));
			byte[] bytes = new byte[size];
			IntPtr ptr = Marshal.AllocHGlobal(size);
			try
			{
				for (int i = 0; i < size; ++i)
					Marshal.WriteByte(ptr, i, 0);

				Marshal.StructureToPtr(value, ptr, false);
				Marshal.Copy(ptr, bytes, 0, size);
			}
			finally
			{
				Marshal.FreeHGlobal(ptr);
			}
			return bytes;
		}

		/// <summary>
		/// The reverse of StructToBytes. Missing trailing bytes read as zero.
		/// </summary>
		public static T BytesToStruct<T>(byte[] bytes) where T : struct
		{
			int size = Marshal.SizeOf(typeof(T));
			IntPtr ptr = Marshal.AllocHGlobal(size);
			try
			{
				for (int i = 0; i < size; ++i)
					Marshal.WriteByte(ptr, i, 0);

				if (bytes != null)
					Marshal.Copy(bytes, 0, ptr, Math.Min(size, bytes.Length));

				return (T)Marshal.PtrToStructure(ptr, typeof(T));
			}
			finally
			{
				Marshal.FreeHGlobal(ptr);
			}
		}
	}
}
