/*
 * Lazily created, scene-persistent component that talks to an Android Java push module: it fetches
 * the device push token, turns push on or off, and sends the token to the server through
 * NetClient. CheckSendDeviceToken sends only when the fetched token differs from the one stored by
 * SavePushToken.
 */
using UnityEngine;
using CALRERO;

public class PushPlugin : MonoBehaviour {

	private const string PREF_KEY_PUSH_TOKEN = "DeviceToken";
	private const string PUSH_MODULE = "com.mseedgames.darkblaze.push.PushModule";
	
	private static PushPlugin _instance;

	private string m_PushToken;

	internal static PushPlugin Instance
	{
		get
		{
			// Created on first access and kept across scene loads.
			if (_instance == null)
			{
				GameObject obj = new GameObject("PushPlugin");
				_instance = obj.AddComponent<PushPlugin>();
				DontDestroyOnLoad(obj);
			}

			return _instance;
		}
	}

	public void Init()
	{
		RefreshPushToken();
	}

	private void RefreshPushToken()
	{
		// Failures, such as running off Android, are swallowed and leave the token unchanged.
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass(PUSH_MODULE))
			{
				SetPushToken(jc.CallStatic<string>("getPushToken"));
			}
		}
		catch
		{}
	}

	public void SavePushToken()
	{
		PlayerPrefs.SetString(PREF_KEY_PUSH_TOKEN, m_PushToken);
		PlayerPrefs.Save();
	}

	public void SetPushActive(bool onoff)
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass(PUSH_MODULE))
			{
				jc.CallStatic("setPushActive", onoff);
			}

			// Enabling push fetches and sends the token at once, without comparing it to the saved
			// one.
			if (onoff)
			{
				RefreshPushToken();

				SendToken_Android();
			}
		}
		catch
		{}
	}

	public void CheckSendDeviceToken()
	{
		string prefSavedToken = PlayerPrefs.GetString(PREF_KEY_PUSH_TOKEN, string.Empty);
		// Needs a non-empty token that differs from the saved one; the saved value is not updated
		// here.
		if (prefSavedToken != m_PushToken && !string.IsNullOrEmpty(m_PushToken))
		{
			SendToken_Android();
		}
	}

	private void SendToken_Android()
	{
		NetClient.GetInstance().SendCS_Regist_PushToken(200, m_PushToken);
	}

	private void SendToken_iOS()
	{}

	public void SetPushToken(string token)
	{
		m_PushToken = token;
	}

}
