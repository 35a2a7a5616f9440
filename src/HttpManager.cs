using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using CALRERO;
using CALRERO.Attributes;

#if LEVELUP
using HTTP;

public class HttpManager : MonoBehaviour
{
	public delegate void WebHandler(WebRequest data);
	
	public bool TimeoutNext;
	
	private CryptProvider crypto;
	private CryptProvider cryptoStatic;
	private int lastRequestID = 0;
	private List<InternalWebRequest> failedRequests;
	private GameObject popupObject = null;
	private Dictionary<string, string> postHeaders;
	
	// static
	
	private static HttpManager _instance = null;
	
	public static HttpManager GetInstance()
	{
		if (_instance == null)
		{
			GameObject go = Instantiate(Resources.Load("appBundle/Net/HttpManager")) as GameObject;
			_instance = go.GetComponent<HttpManager>();
		}
		
		return _instance;
	}
	
	void Awake()
	{
		Application.runInBackground = true;
		DontDestroyOnLoad(this);
		
		failedRequests = new List<InternalWebRequest>();
		
		postHeaders = new Dictionary<string, string>();
		postHeaders.Add("X-Soul-Version", PlatformSupport.Version);
		
		crypto = new CryptProvider();
		crypto.SetIV("ToN80QS/DWc/EkzT8AUapg==");
		
		cryptoStatic = new CryptProvider();
		cryptoStatic.SetKey("<STATIC_CRYPTO_KEY>");
		cryptoStatic.SetIV("ToN80QS/DWc/EkzT8AUapg==");
	}

	internal void _KillThis()
	{
		StopAllCoroutines();

		var inst = _instance;
		_instance = null;

		DestroyImmediate(inst.gameObject);
	}
	
	public void SetCryptoKey(string key)
	{
		crypto.SetKey(key);
	}
	
	static void LogHttpRequest(InternalWebRequest data)
	{
		StringBuilder url = new StringBuilder(getUrl(data.req.url));
		JSONObject form = data.req.param;
		int paramCount = AppendGETParam(url, form);
		AppendGETParam(url, paramCount > 0, "Debug", "1");
		
		string type = data.req.background ? "BackgroundRequest" : "Request";
		if (data.retryCount > 0)
			type += "_" + data.retryCount;
		
		string print = form.Print();
		LogManager.GetInstance().Request(url.ToString(), type, print);
	}
	
	static void LogHttpResponse(InternalWebRequest data)
	{
		string json = data.req.result.Print();
		
		JSONObject form = data.req.param;
	}
	
	static void LogHttpError(InternalWebRequest data, Exception e, string extra = null)
	{
		LogHttpError(data, e.GetType().Name, e.Message, extra);
	}
	
	static void LogHttpError(InternalWebRequest data, string id, string message, string extra = null)
	{
		if (id == null)
			id = data.req.url.ToString();
		
		JSONObject form = data.req.param;
		StringBuilder url = new StringBuilder(getUrl(data.req.url));
		int paramCount = AppendGETParam(url, form);
		
		Debug.LogWarning(url);
		LogManager.GetInstance().Request(url + "[ERROR]", id, message + (extra != null ? "\n" + extra : ""));
	}
	
	public void send2(WebRequest request)
	{
		InternalWebRequest data = new InternalWebRequest(request);
		IssueRequestID(data);
		LogHttpRequest(data);
		StartCoroutine(CoSendWithRetryCheck(data));
		
		if (AnimateUI.GetInstance() != null)
			AnimateUI.GetInstance().CheckNewFlag(request.param.OptString("op"));
	}
	
	void InternalShowRetryPopup(Transform parent)
	{
		if (GAME.GetInstance().bNeedExitGame == true)
			return;
		
		if (popupObject)
			return;
		
		PopupControl popup = PopupControl.TwoButton(parent);
		popup.SetDepth(popup.FrameDepth + 5);
		popup.Message = Data.GetString_MSG("STRING_MSG_EXCEPTION_NOANSWER");
		popup.SetConfirmBtn(OnResendBtn, Data.GetString_MSG("STRING_MSG_EXCEPTION_TRYAGAIN"));
		popup.SetCancelBtn(OnExitGameBtn, Data.GetString_MSG("STRING_MSG_EXCEPTION_DISCONNECT"));
		popupObject = popup.gameObject;
	}
	
	void OnResendBtn()
	{
		DestroyImmediate(popupObject);
		
		InternalWebRequest data = (failedRequests.Count > 0) ? failedRequests[0] : null;
		if (data != null)
		{
			data.retryCount++;
			LogHttpRequest(data);
			
			if (data.req.background == false)
				GAME.GetInstance().OpenIndicator();
			
			StartCoroutine(CoSendWithRetryCheck(data));
		}
	}
	
	void OnExitGameBtn()
	{
		CALRERO_Util.Quit();
	}
	
	public void ShowRetryPopup(bool forceRetry = false)
	{
		Transform root = null;
		if (forceRetry == false)
		{
			root = NGUIExtensions.FindUIRoot();
			
			if (root != null)
			{
				InternalShowRetryPopup(root);
				return;
			}
		}
		
		OnResendBtn();
	}
	
	static int AppendGETParam(StringBuilder sb, bool append, string key, string value)
	{
		if (append)
			sb.AppendFormat("&{0}={1}", WWW.EscapeURL(key), WWW.EscapeURL(value));
		else
			sb.AppendFormat("?{0}={1}", WWW.EscapeURL(key), WWW.EscapeURL(value));
		
		return 1;
	}
	
	static int AppendGETParam(StringBuilder sb, JSONObject form)
	{
		sb.Append("?");
	
		for (int i=0; i<form.Count; ++i)
		{
			JSONObject item = form.list[i];
			string key = form.keys[i];
			
			string val = item.IsString ? item.str :
						 item.type == JSONObject.Type.INTEGER ? item.ll.ToString() :
						 item.type == JSONObject.Type.REAL ? item.n.ToString() : item.Print();
			
			sb.AppendFormat("{0}={1}&", WWW.EscapeURL(key), WWW.EscapeURL(val));
		}
		
		sb.Length--;
		return form.Count;
	}
	
	WWW CreatePOST(WebRequest data)
	{
		WWWForm form = new WWWForm();
		
		URLAttribute attr = CALRERO_Util.GetAttribute<URLAttribute>(data.url);
		
		form.AddField("aid", GAME.CurrentAID.ToString());
		form.AddField("value", EncryptJson(data.param, attr.FixKey));
		
		StringBuilder url = new StringBuilder(getUrl(data.url));
		int paramCount = 0;
		
		return new WWW(url.ToString(), form.data, postHeaders);
	}
	
	WWW CreateGET(WebRequest data)
	{
		StringBuilder url = new StringBuilder(getUrl(data.url));
		int paramCount = AppendGETParam(url, data.param);
		
		return new WWW(url.ToString());
	}
	
	void IssueRequestID(InternalWebRequest data)
	{
		switch (data.req.url)
		{
		case URL.SERVER_LIST:
		case URL.GLOBAL_NOTICE:
		case URL.REQUEST_FRIEND_GLOBAL:
			return;
			
		case URL.LOGIN:
		{
			lastRequestID = 0;
			break;
		}
		}
		
		JSONObject reqid = data.req.param["reqid"];
		if (reqid == null)
		{
			data.initialTime = Time.realtimeSinceStartup;
			
			data.req.param.Put("reqid", lastRequestID);
			lastRequestID++;
		}
	}
	
	IEnumerator CoSendWithRetryCheck(InternalWebRequest data)
	{
		data.requestTime = Time.realtimeSinceStartup;
		
		// @tip POST only
		using (WWW www = CreatePOST(data.req))
		{
			data.www = www;
			data.httperror = null;
			data.disposed = false;
			
			IEnumerator timeoutChecker = CoTimeoutChecker(data);
			StartCoroutine(timeoutChecker);
			
			yield return www;
			
			if (data.disposed)
			{
				// @tip www.Dispose() called
				yield break;
			}
			
			StopCoroutine(timeoutChecker);
			
			data.req.roundTime = Time.realtimeSinceStartup - data.requestTime;
			
			data.httperror = data.www.error;
			
			if (data.www.isDone && string.IsNullOrEmpty(data.httperror))
			{
				bool succeeded = UnpackHttpResult(data);
				if (succeeded == true)
				{
					LogHttpResponse(data);
				}
				
				// 성공했든 패킷에러든 http 레벨에서는 성공했으므로,
				// 실패목록에서 제거하고 응답핸들러를 호출한다.
				failedRequests.Remove(data);
				data.InvokeHandler();
			}
			else
			{
				HandleWebFailure(data);
			}
		}
	}
	
	IEnumerator CoTimeoutChecker(InternalWebRequest data)
	{
		yield return new WaitForSeconds(data.req.timeout);
		
		try
		{
			if (data.www.isDone == true)
			{
				// @tip success
				yield break;
			}
			
			data.disposed = true;
			data.www.Dispose();
		}
		catch (NullReferenceException)
		{
			// @tip www null
			data.disposed = true;
		}
		
		data.req.roundTime = Time.realtimeSinceStartup - data.requestTime;
		
		// @tip timeout
		data.httperror = "Timeout";
		
		HandleWebFailure(data);
	}
	
	void HandleWebFailure(InternalWebRequest data)
	{
		LogHttpError(data, null, data.httperror, data.req.param.Print());
		data.req.resultcode = ERRORCODE.POST_DATA_ERROR;
		if (!failedRequests.Contains(data))
			failedRequests.Add(data);
		
		if (data.InvokeHandler() == false)
		{
			ShowRetryPopup();
		}
	}
	
	bool UnpackHttpResult(InternalWebRequest data)
	{
		string raw = data.www.text;
		
		JSONObject json = null;
		
		try
		{
			json = new JSONObject(raw);
			
			string ciphertext = json.GetString("returndata");
			int flags = json.OptInt("result", 0);
			
			URLAttribute attr = CALRERO_Util.GetAttribute<URLAttribute>(data.req.url);
			JSONObject decryptedJson = DecryptJson(ciphertext, flags, attr.FixKey);
			
			data.req.result = decryptedJson;
			data.req.resultcode = (ERRORCODE)decryptedJson.OptInt("resultcode", (int)ERRORCODE.ERROR_UNKNOWN);
		}
		catch (Exception e)
		{
			LogHttpError(data, e, raw);
			data.req.result = JSONObject.CreateNull();
			
			if (json == null)
				data.req.resultcode = ERRORCODE.POST_DATA_ERROR;
			else
				data.req.resultcode = (ERRORCODE)json.OptInt("resultcode", (int)ERRORCODE.ERROR_UNPACKING_ERROR);
			
			HandleCryptoException(e as CryptographicException);
			
			return false;
		}
		
		return true;
	}
	
	static bool HandleCryptoException(CryptographicException e)
	{
		if (e != null)
		{
			// @tip 패킷을 파싱할수 없는 경우
			NetClient.GetInstance().SetPreventReconnectFlag();
			
			GAME.GetInstance().bNeedExitGame = true;
			
			if (GAME.GetInstance().Indicator != null)
				GAME.GetInstance().CloseIndicator(true);
			
			Transform root = NGUIExtensions.FindUIRoot();
			if (root != null)
			{
				PopupControl popup = PopupControl.OneButton(root);
				popup.SetDepth(popup.FrameDepth + 5);
				popup.Message = Data.GetString_MSG("STRING_MSG_NAMELESS_ERROR");
				popup.SetConfirmBtn(GAME.GetInstance().ResetGameAndGoLogin);
			}
			else
			{
				GAME.GetInstance().ResetGameAndGoLogin();
			}
			
			return true;
		}
		
		return false;
	}
	
	static string getUrl(URL urlID)
	{
		URLAttribute attr = CALRERO_Util.GetAttribute<URLAttribute>(urlID);
		return string.Format("http://{0}/{1}", (attr.GlobalFlag ? GAME.GetInstance().Server.GlobalServer : GAME.GetInstance().Server.WebServer), attr.Value);
	}
	
	Evterex.Security.Cryptography.StringEncrypter CreateEncryptor(bool useStaticKey)
	{
		return new Evterex.Security.Cryptography.StringEncrypter(Evterex.Security.Cryptography.StringEncrypterKeyHashAlgorithm.SHA2_256, "<ENCRYPTER_PASSWORD>", "<ENCRYPTER_SALT>");
	}
	
	string EncryptJson(JSONObject json, bool useStaticKey)
	{
		string data = json.Print();
		string strenc;
		
		CryptProvider cp = useStaticKey ? cryptoStatic : crypto;
		strenc = cp.Encrypt(data);
		
		return strenc;
	}
	
	public JSONObject DecryptJson(string cipher, int flags, bool useStaticKey)
	{
		string resultString;
		
		bool inflation = flags == 1;
		CryptProvider cp = useStaticKey ? cryptoStatic : crypto;
		
		resultString = inflation ? cp.DecryptInflation(cipher) : cp.Decrypt(cipher);
		
		return new JSONObject(resultString, -2, false, false);
	}
}
#endif
