/*
 * Static platform helpers: text-file reads and writes that swallow every exception, ownership of
 * the one live development login provider, the persistent data path, a boot timestamp, version
 * queries, and PlayerPrefs storage of the platform type and guest access token. ShowFakeLogin
 * replaces any provider that is already live, and SaveAccountInfo forwards the created account
 * name to it. The version properties ask DownloadManager for the app version parts and let
 * CALRERO_Util format them.
 */
using System;
using System.Diagnostics;
using System.IO;
using Lite;
using Ionic.Zlib;
using SDK;
using UnityEngine;
using Debug = System.Diagnostics.Debug;

namespace CALRERO
{
	internal static partial class PlatformSupport
	{

		private const string PLATFORM_TYPE_KEY = "DARKBLAZE_PLATFORM_TYPE_KEY";
		private const string GUEST_ACCESS_TOKEN_KEY = "DARKBLAZE_GUEST_ACCESS_TOKEN_KEY";
		private const string GUEST_AUTH_TOKEN_KEY = "DARKBLAZE_GUEST_AUTH_TOKEN_KEY";
		private const string SP_ACCESS_TOKEN_KEY = "DARKBLAZE_SP_ACCESS_TOKEN_KEY";
		internal const int BillingType = 21000;
		internal const int SnailLogOsType = 1;

		/// <summary>
		/// The single provider created by ShowFakeLogin; SaveAccountInfo reaches the login UI
		/// through it.
		/// </summary>
		private static DevLoginProvider __loginProvider;

		internal static int current_wp_version = 4;

		internal static int PlatformType = 103;

		static string _gameBootTime = string.Empty;

		public static ePlatformType LoginPlatformType = ePlatformType.EPlatformType_DropAccount;

		/// <summary>
		/// Any exception, such as a missing file, gives null; with onlyFirstLine an empty file also
		/// gives null from ReadLine.
		/// </summary>
		internal static string LoadTextFromFile(string fileName, bool ignoreException = false, bool onlyFirstLine = false)
		{
			try
			{
				using (StreamReader reader = new StreamReader(fileName))
				{
					return onlyFirstLine ? reader.ReadLine() : reader.ReadToEnd();
				}
			}
			catch (Exception)
			{
			}

			return null;
		}

		/// <summary>
		/// Replaces any existing content; errors are swallowed, so callers cannot tell whether the
		/// write happened.
		/// </summary>
		internal static void SaveTextToFile(string fileName, string data)
		{
			try
			{
				using (StreamWriter writer = new StreamWriter(fileName))
				{
					writer.Write(data);
				}
			}
			catch (Exception)
			{
			}
		}

		internal static void ShowFakeLogin(SDKCallback callback)
		{
			if (__loginProvider != null)
			{
				// Removes the previous login UI so two providers never answer the same flow.
				UnityEngine.MonoBehaviour.Destroy(__loginProvider.gameObject);
			}

			__loginProvider = DevLoginProvider.CreateUI(callback);
		}

		internal static void SaveAccountInfo(string userName)
		{
			// Does nothing when no login UI has been shown.
			if (__loginProvider != null)
			{
				__loginProvider.OnAccountCreated(userName);
			}
		}

		internal static void TakeScreenshot()
		{
		}

		internal static string GetPrivatePath(string path)
		{
			// An empty path gives the persistent data folder itself, which MultiUserImpl scans for
			// account files.
			return Path.Combine(UnityEngine.Application.persistentDataPath, path);
		}

		internal static void InitGameBootTime()
		{
			// Local time with dashes and an underscore instead of colons and spaces, so the value
			// fits in file names.
			_gameBootTime = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
		}

		internal static string GameBootTime
		{
			get { return _gameBootTime; }
		}

		/// <summary>
		/// Calls to this compile away unless DEBUG_LOG_FILE is defined.
		/// </summary>
		[Conditional("DEBUG_LOG_FILE")]
		public static void InstallDumpLog()
		{
		}

		internal static string Version
		{
			get
			{
				return GetVersionString();
			}
		}

		internal static int VersionCode
		{
			get
			{
				return GetVersionCode();
			}
		}

		internal static int UnifyPlatformType
		{
			get
			{
				return 103;
			}
		}

		public static void SavePlatformType(CALRERO.ePlatformType platformType)
		{
			PlayerPrefs.SetInt(PLATFORM_TYPE_KEY, (int)platformType);
			PlayerPrefs.Save();
		}

		public static CALRERO.ePlatformType GetSavedPlatformType()
		{
			// Gives -1 when nothing was saved or after ClearSavePlatformType, cast to the enum as
			// is.
			return (CALRERO.ePlatformType)PlayerPrefs.GetInt(PLATFORM_TYPE_KEY, -1);
		}

		public static void ClearSavePlatformType()
		{
			PlayerPrefs.DeleteKey(PLATFORM_TYPE_KEY);
			PlayerPrefs.Save();
		}

		public static void SaveGuestAccessToken(string accessToken)
		{
			// Null deletes the key; GetSavedGuestAccessToken then reads back an empty string.
			if (accessToken == null)
			{
				PlayerPrefs.DeleteKey(GUEST_ACCESS_TOKEN_KEY);
			}
			else
			{
				PlayerPrefs.SetString(GUEST_ACCESS_TOKEN_KEY, accessToken);
			}

			PlayerPrefs.Save();
		}

		public static string GetSavedGuestAccessToken()
		{
			return PlayerPrefs.GetString(GUEST_ACCESS_TOKEN_KEY, string.Empty);
		}

		public static void SaveAccessToken(string guestAccessToken)
		{
			// Stored only while the saved platform type is Guest; otherwise the token is dropped.
			if (GetSavedPlatformType() == CALRERO.ePlatformType.EPlatformType_Guest)
			{
				SaveGuestAccessToken(guestAccessToken);
			}
		}

		public static void ResetPlatform()
		{
			// After this GetSavedPlatformType returns -1 and no guest token remains.
			PlatformType = -1;
			SaveGuestAccessToken(null);
			ClearSavePlatformType();
		}

		private static string GetVersionString()
		{
			int model, major, minor, patch;
			DownloadManager.Instance.GetAppVersion(out model, out major, out minor, out patch);
			return CALRERO_Util.GetVersionString(model, major, minor, patch);
		}

		private static int GetVersionCode()
		{
			int model, major, minor, patch;
			DownloadManager.Instance.GetAppVersion(out model, out major, out minor, out patch);
			return CALRERO_Util.GetVersionCode(model, major, minor, patch);
		}
	}
}
