// Stand-in for the Unity engine (UnityEngine.SystemInfo, QualitySettings, RenderSettings, Caching,
// Profiler, TouchScreenKeyboard): facts of this desktop, and settings that keep what callers set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		public static string deviceModel { get { return "Desktop"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		/// <summary>
		/// Machine and user name joined by a dash, not Unity's hardware-derived identifier, so two
		/// users of one machine get different ids.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return Environment.MachineName + "-" + Environment.UserName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		/// <summary>
		/// Fixed at 4096 and 1024 MB, where Unity reports the machine's memory; the device model
		/// and graphics device name are fixed strings too.
		/// </summary>
		public static int systemMemorySize { get { return 4096; } }
		public static int graphicsMemorySize { get { return 1024; } }
		public static string graphicsDeviceName { get { return "None"; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
	}

	public sealed class QualitySettings
	{
		static int s_Level;

		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int GetQualityLevel() { return s_Level; }
		public static void SetQualityLevel(int index) { s_Level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = index; }
	}

	public sealed class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static FogMode fogMode { get; set; }
		public static float fogDensity { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
		public static Color ambientLight { get; set; }
		public static Material skybox { get; set; }
		public static float haloStrength { get; set; }
		public static float flareStrength { get; set; }
	}

	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3
	}

	/// <summary>Remembers the URL and version of each WWW.LoadFromCacheOrDownload that succeeded (nothing is stored on disk).</summary>
	public sealed class Caching
	{
		static readonly HashSet<string> s_Cached = new HashSet<string>();

		public static long maximumAvailableDiskSpace { get; set; }
		public static long spaceFree { get { return maximumAvailableDiskSpace - spaceOccupied; } }
		/// <summary>
		/// Always 0 since nothing is stored on disk, so spaceFree is just
		/// maximumAvailableDiskSpace.
		/// </summary>
		public static long spaceOccupied { get { return 0L; } }

		internal static void Add(string url, int version)
		{
			lock (s_Cached) s_Cached.Add(version + " " + url);
		}

		public static bool IsVersionCached(string url, int version)
		{
			lock (s_Cached) return s_Cached.Contains(version + " " + url);
		}

		public static bool ClearCache()
		{
			lock (s_Cached) s_Cached.Clear();
			return true;
		}

		public static bool CleanCache() { return ClearCache(); }
	}

	public sealed class Profiler
	{
		public static bool enabled { get; set; }
	}

	public sealed class TouchScreenKeyboard
	{
		public static bool visible { get { return false; } }
	}
}
